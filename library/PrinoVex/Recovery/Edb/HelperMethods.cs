/*
 * Turns recipient byte blobs into semicolon-terminated To, CC and BCC lists. ExtractRecepients2013
 * walks a count-prefixed list of length-prefixed property records and lets ReadRecipient_2013 pick
 * out the type, name and address tags through the shared helper on p_objAppVar.
 * ExtractRecipientsObject, ExtractRecipientsEmailItem and ExtractRecipientsEmailItem_old first
 * find where the recipient entries start. They then cut each entry by its declared length and
 * data-type byte, and pass the slice to a TraverseRecord overload that scans for a name and an
 * address. All extractors append to the strings they are given, so callers supply the starting
 * values. Most parsing steps log exceptions through ObjectHolder.m_objLogFile instead of throwing,
 * which leaves partial lists on damaged input.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Runtime.CompilerServices;
using EdbEngine;

namespace PrinoVex.Recovery.Edb
{
    /// <summary>
    /// Holds no fields of its own; state lives in the arguments and in ObjectHolder's log. Steps
    /// that need lower-level reading go through the m_objHelper of the ApplicationVariables
    /// argument, or, in one TraverseRecord overload, through a fresh local one.
    /// </summary>
    class HelperMethods
    {
        #region .........Exchange 2013/2016 Recipients ........................

        /// <summary>
        /// The blob read here starts with one ignored byte and a one-byte entry count. Each entry
        /// then has a size-flag byte, a length field whose width comes from the flag's low nibble,
        /// and that many record bytes. ReadRecipient_2013 decodes each record, and the type it
        /// returns picks which ref string gets the display text. This method has no try block, so a
        /// read past the end of p_btData throws to the caller, with the strings holding whatever
        /// was appended before.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ExtractRecepients2013(ref byte[] p_btData, ref string p_strTo, ref string p_strCC, ref string p_strBCC, EdbEngine.ApplicationVariables p_objAppVar)
        {
            string strVal = "";
            short i16Val = 0;
            ushort ushrtLen = 0;
            short i16RecType = 0;
            byte[] btRecord = null;
            MemoryStream objMem = null;
            BinaryReader objBin = null;

            objMem = new MemoryStream(p_btData);
            objBin = new BinaryReader(objMem);

            // The leading byte is stepped over without being read.
            objMem.Position += 1;

            // The count is a single unsigned byte, so at most 255 entries are read; the ToString
            // and Convert round trip yields the same number.
            i16Val = Convert.ToInt16(objBin.ReadByte().ToString());

            while (i16Val > 0)
            {
                // Only the low four bits choose the length width. For example, a flag of 0x42
                // gives 0x42 & 0x0F = 2, so a 16-bit little-endian length follows.
                switch (Convert.ToInt16(objBin.ReadByte().ToString()) & (0x0F))
                {
                    case 0x1:
                        {
                            ushrtLen = Convert.ToUInt16(objBin.ReadByte().ToString());
                            break;
                        }
                    case 0x2:
                        {
                            ushrtLen = Convert.ToUInt16(objBin.ReadUInt16());
                            break;
                        }
                    case 0x4:
                        {
                            // The four-byte length is cast to ushort, keeping only its low 16
                            // bits, so 0x00010010 becomes 0x0010 and just 16 bytes are taken.
                            ushrtLen = (ushort)objBin.ReadUInt32();
                            break;
                        }
                    // Any other nibble leaves ushrtLen as it was: zero for the first entry, and
                    // the previous entry's length afterwards.
                    default:
                        break;
                }
                btRecord = new byte[(int)ushrtLen];
                // ReadBytes returns a shorter array when the stream ends early, so the record may
                // be shorter than ushrtLen; this array replaces the one allocated just above.
                btRecord = objBin.ReadBytes(ushrtLen);

                // The record is parsed in its own stream, so the outer position is already at the
                // next entry's flag byte.
                i16RecType = ReadRecipient_2013(btRecord, out strVal, p_objAppVar);

                // Type 1 goes to To, 2 to CC and 3 to BCC. Any other value, including the 0
                // returned when no type tag was seen, drops the entry. Each value gets a trailing
                // ';', so two To entries give "a;b;".
                switch (i16RecType)
                {
                    case 1:
                        {
                            p_strTo = p_strTo + strVal + ";";
                            break;
                        }
                    case 2:
                        {
                            p_strCC = p_strCC + strVal + ";";
                            break;
                        }
                    case 3:
                        {
                            p_strBCC = p_strBCC + strVal + ";";
                            break;
                        }
                }
                // The loop runs exactly as many times as the header count, whatever the records
                // contain.
                i16Val--;
            }
        }

        /// <summary>
        /// Reads one recipient record: a 6-byte prefix, a 16-bit tag count, then for each tag a
        /// 16-bit length marker, tag and value type. A 0x1818 marker means the value sits inline as
        /// a 32-bit number; 0x4848 means the helper's ReadRecord decodes a string for that value
        /// type from the whole record. Tags 0x0C15, 0x3001/0x3A20 and 0x39FE fill the type, name
        /// and address. The out string becomes "Name&lt;address&gt;", the name alone, the address
        /// alone, or empty.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static short ReadRecipient_2013(byte[] p_btRecord, out string p_strRecepient, ApplicationVariables p_objAppVar)
        {
            short i16RecipType = 0;
            MemoryStream objMem = null;
            BinaryReader objBin = null;
            ushort ushrttagcount = 0;
            ushort ushrtLen = 0;
            ushort ushrttag = 0;
            ushort ushrtvalType = 0;

            uint uintVal = 0;
            DateTime objDate = DateTime.Now;

            TORTEZA.SysMessagingItems.Recurrence objRec = new TORTEZA.SysMessagingItems.Recurrence();

            string strVal = "";
            string strRecipientName = "";
            string strRecipientAddress = "";

            objMem = new MemoryStream(p_btRecord);
            objBin = new BinaryReader(objMem);
            // Assigned before the loop so the out parameter has a value even when every tag fails.
            p_strRecepient = "";

            objMem.Position += 6;

            // The count drives the loop below; each pass consumes one tag whether or not it
            // parses.
            ushrttagcount = objBin.ReadUInt16();

            while (ushrttagcount > 0)
            {
                try
                {
                    // The helper decides where each tag header starts; this method only reads from
                    // the position it returns.
                    objMem.Position = p_objAppVar.m_objHelper.GetNextValidPosition(objBin);

                    // uintVal and strVal are not reset between tags, so a tag whose marker is
                    // neither 0x1818 nor 0x4848 takes the value left by an earlier tag.
                    ushrtLen = objBin.ReadUInt16();
                    ushrttag = objBin.ReadUInt16();
                    ushrtvalType = objBin.ReadUInt16();

                    if (ushrtLen == 0x1818)
                    {
                        // Stepping back two bytes makes the 32-bit read start at the value-type
                        // word. If that word is 0x0001 and the next two bytes are 0x0000, uintVal
                        // is 1, which as a recipient type selects To.
                        objBin.BaseStream.Position -= 2;
                        uintVal = objBin.ReadUInt32();
                    }
                    else if (ushrtLen == 0x4848)
                    {
                        // ReadRecord is given the array rather than objBin, so it cannot move
                        // objBin's position.
                        p_objAppVar.m_objHelper.ReadRecord(p_btRecord, ushrtvalType, out strVal);
                    }
                    switch (ushrttag)
                    {
                        // Only the low 16 bits of uintVal survive the cast to short.
                        case 0x0C15:            //Recipient Type
                            {
                                i16RecipType = (short)uintVal;
                                break;
                            }
                        // Both tags write the same field, so whichever appears later in the record
                        // wins.
                        case 0x3001:
                        case 0x3A20:            //Recipient Name
                            {
                                strRecipientName = strVal;
                                break;
                            }
                        case 0x39FE:            //Recipient Mail Address
                            {
                                strRecipientAddress = strVal;
                                break;
                            }
                    }

                }
                catch (Exception Err)
                {
                    // A failed tag is only logged; the counter still drops below and the loop
                    // moves on to the next tag.
                    ObjectHolder.m_objLogFile.Error(Err.Message);
                    ObjectHolder.m_objLogFile.Error(Err.StackTrace);
                }

                // Both marker kinds end 8 bytes past the tag header start. The 0x1818 path already
                // consumed the extra two bytes in its 32-bit read, and the others skip them here.
                if (ushrtLen != 0x1818)
                    objBin.BaseStream.Position += 2;

                ushrttagcount--;
            }

            if (!string.IsNullOrEmpty(strRecipientName))
                p_strRecepient = strRecipientName;

            if (!string.IsNullOrEmpty(strRecipientAddress))
            {
                if (string.IsNullOrEmpty(strRecipientName))
                    p_strRecepient = strRecipientAddress;
                else
                    p_strRecepient = p_strRecepient + "<" + strRecipientAddress + ">";
            }

            // Zero when no 0x0C15 tag was read, which ExtractRecepients2013 treats as belonging to
            // no list.
            return i16RecipType;
        }

        #endregion

        /// <summary>
        /// Same entry walk as ExtractRecipientsObject, but results go into the To, CC and BCC
        /// properties of the Mail item. Here the rule that reclassifies 0xBB/0xDB entries as 0xD1
        /// covers more next-type bytes. Returns true once at least one entry was accepted by
        /// TraverseRecord. An unknown data-type byte stops the walk but keeps entries already
        /// added.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool ExtractRecipientsEmailItem_old(ref byte[] p_btData, ref TORTEZA.SysMessagingItems.Mail p_emailItem, EdbEngine.ApplicationVariables p_objAppVar)
        {
            bool bIsRecipientExtracted = false;
            Stream bufferStream = null;
            BinaryReader binReader = null;
            byte[] btArNxtRecipInfo = null;

            try
            {
                bufferStream = new MemoryStream(p_btData);
                binReader = new BinaryReader(bufferStream);


                // Header: recipient count, then a second 16-bit word. Reading both leaves the
                // stream at offset 4 when searchSpecifiedChars is called.
                short nRecipCount = binReader.ReadInt16();
                short nColumnCount = binReader.ReadInt16();

                // One criterion, the two-byte value 1252. The helper's first hit lands in
                // lPosfound[0], and the value -1 selects the else branch below.
                SearchCriteria SrchCriteria = new SearchCriteria();
                SrchCriteria.i16charsTosearch = new short[] { 1252 };
                SrchCriteria.bIsUnicodeChar = new bool[] { true };
                SrchCriteria.bsearchDir = new bool[] { true };
                SrchCriteria.bResetPos = new bool[] { false };
                SrchCriteria.lPosfound = null;

                p_objAppVar.m_objHelper.searchSpecifiedChars(ref bufferStream, ref binReader, ref SrchCriteria);

                int intOffsetToRecipData = 0;
                if (SrchCriteria.lPosfound != null && SrchCriteria.lPosfound[0] != -1)
                {
                    // Entries are taken to start one byte before the reported position.
                    intOffsetToRecipData = (int)SrchCriteria.lPosfound[0] - 1;
                    binReader.BaseStream.Seek(intOffsetToRecipData, SeekOrigin.Begin);
                }
                else if (SrchCriteria.lPosfound != null && SrchCriteria.lPosfound[0] == -1)
                {
                    // Without a hit, the 16-bit word at offset 4 is read and four bytes per unit
                    // are skipped from offset 6, so a word of 3 moves to offset 18. If lPosfound
                    // stays null, neither branch runs and the walk starts wherever the search left
                    // the stream.
                    bufferStream.Position = 4;
                    intOffsetToRecipData = (int)binReader.ReadInt16();
                    intOffsetToRecipData = intOffsetToRecipData * 4;  //based on Number of columns
                    binReader.BaseStream.Seek(intOffsetToRecipData, SeekOrigin.Current);
                }

                // Each entry header is a recipient-type byte, two skipped bytes, a 16-bit detail
                // length and a data-type byte.
                for (int nIndex = 0; nIndex < nRecipCount; nIndex++)
                {
                    byte nRecipType = binReader.ReadByte();
                    binReader.BaseStream.Seek(2, SeekOrigin.Current);

                    Int16 nRecipDetail = binReader.ReadInt16();

                    byte nDataType = binReader.ReadByte();
                    switch (nDataType)
                    {
                        case 0xD1:
                        case 0xB1:
                        case 0x91:
                            {
                                // For these types nRecipDetail counts the type byte, three skipped
                                // bytes and the slice. A detail of 40 skips 3 and reads 36 bytes,
                                // so 40 bytes follow the length field.
                                binReader.BaseStream.Seek(3, SeekOrigin.Current);
                                btArNxtRecipInfo = binReader.ReadBytes(nRecipDetail - 3 - 1);
                                break;
                            }
                        case 0xBB:
                        case 0xDB:
                        case 0x10:
                        case 0x9B:
                        case 0x30:
                            {
                                // The byte after the type is consumed, then nRecipDetail - 2 bytes
                                // are read, so the entry again spans nRecipDetail bytes after the
                                // length; the slice starts after nNextRecType.
                                byte nNextRecType = binReader.ReadByte();

                                // The listed type/next-byte pairs, and any next byte of 0x05, set
                                // nDataType to 0xD1 so TraverseRecord parses the slice name-first.
                                if ((nDataType == 0xDB && nNextRecType == 0x01) || (nNextRecType == 0x05) || (nDataType == 0xBB && nNextRecType == 0x01) || (nDataType == 0xDB && nNextRecType == 0x00) || (nDataType == 0xDB && nNextRecType == 0x04) || (nDataType == 0xBB && nNextRecType == 0x04))
                                {
                                    nDataType = 0xD1;
                                }

                                btArNxtRecipInfo = binReader.ReadBytes(nRecipDetail - 1 - 1);
                                break;
                            }
                        case 0x18:
                            {
                                // A zero-terminated byte run precedes the slice. nValLen counts it
                                // with its terminator, so "ab\0" gives 3 and the slice is
                                // nRecipDetail - 4 bytes.
                                byte nAlternateInfo = binReader.ReadByte();

                                int nValLen = 1;
                                while (nAlternateInfo != 0)
                                {
                                    nAlternateInfo = binReader.ReadByte();
                                    nValLen++;
                                }

                                btArNxtRecipInfo = binReader.ReadBytes(nRecipDetail - nValLen - 1);
                                break;
                            }
                        // Any unrecognised data type ends the whole walk at once; entries already
                        // added stay in the item.
                        default:
                            return bIsRecipientExtracted;
                    }

                    EdbRecipient recip = null;
                    string strRecipName = "";
                    string strRecipMAil = "";
                    // nDataType is passed by ref, and its value chooses the parsing branch inside
                    // TraverseRecord.
                    if (TraverseRecord(ref btArNxtRecipInfo, ref nDataType, out strRecipName, out strRecipMAil, p_objAppVar))
                    {
                        recip = new EdbRecipient();

                        recip.strName = strRecipName;
                        recip.strEmail = strRecipMAil;

                        // The address is preferred, and the name is used only when the address is
                        // empty. An entry with neither adds nothing but still counts as extracted.
                        switch (nRecipType)
                        {
                            case 0x01:
                                {
                                    if (!string.IsNullOrEmpty(recip.strEmail))
                                    {
                                        p_emailItem.To = p_emailItem.To + recip.strEmail + ";";
                                    }
                                    else if (!string.IsNullOrEmpty(recip.strName))
                                    {
                                        p_emailItem.To = p_emailItem.To + recip.strName + ";";
                                    }
                                    break;
                                }
                            case 0x02:
                                {
                                    if (!string.IsNullOrEmpty(recip.strEmail))
                                    {
                                        p_emailItem.CC = p_emailItem.CC + recip.strEmail + ";";
                                    }
                                    else if (!string.IsNullOrEmpty(recip.strName))
                                    {
                                        p_emailItem.CC = p_emailItem.CC + recip.strName + ";";
                                    }
                                    break;
                                }
                            case 0x03:
                                {
                                    if (!string.IsNullOrEmpty(recip.strEmail))
                                    {
                                        p_emailItem.BCC = p_emailItem.BCC + recip.strEmail + ";";
                                    }
                                    else if (!string.IsNullOrEmpty(recip.strName))
                                    {
                                        p_emailItem.BCC = p_emailItem.BCC + recip.strName + ";";
                                    }
                                    break;
                                }
                        }
                        bIsRecipientExtracted = true;
                    }
                }
            }

            catch (Exception exp)
            {
                // Errors, including reads past the end, are logged, and the method returns
                // whatever flag was set before the failure.
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace);
            }

            finally
            {
                // Closing in finally releases the streams on every path, including the early
                // return for an unknown data type.
                if (bufferStream != null)
                {
                    bufferStream.Close();
                    bufferStream = null;
                }

                if (binReader != null)
                {
                    binReader.Close();
                    binReader = null;
                }

                btArNxtRecipInfo = null;
            }

            return bIsRecipientExtracted;
        }

        /// <summary>
        /// Parses the same entry layout as ExtractRecipientsEmailItem_old and appends each accepted
        /// recipient to the matching ref string, preferring the address over the name. Only a 0xDB
        /// type followed by 0x01, or any type followed by 0x05, is reparsed as 0xD1. Other
        /// 0xBB/0xDB entries go to TraverseRecord's second branch under their own type. Returns
        /// true if any entry was accepted before the walk ended or failed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool ExtractRecipientsObject(ref byte[] p_btData, ref string p_sTo, ref string p_sCC, ref string p_sBCC, EdbEngine.ApplicationVariables p_objAppVar)
        {
            bool bIsRecipientExtracted = false;
            Stream bufferStream = null;
            BinaryReader binReader = null;
            byte[] btArNxtRecipInfo = null;

            try
            {
                bufferStream = new MemoryStream(p_btData);
                binReader = new BinaryReader(bufferStream);


                short nRecipCount = binReader.ReadInt16();
                short nColumnCount = binReader.ReadInt16();

                SearchCriteria SrchCriteria = new SearchCriteria();
                SrchCriteria.i16charsTosearch = new short[] { 1252 };
                SrchCriteria.bIsUnicodeChar = new bool[] { true };
                SrchCriteria.bsearchDir = new bool[] { true };
                SrchCriteria.bResetPos = new bool[] { false };
                SrchCriteria.lPosfound = null;

                // Called with the stream at offset 4 after the two header words; lPosfound[0] then
                // picks one of the two positioning branches below.
                p_objAppVar.m_objHelper.searchSpecifiedChars(ref bufferStream, ref binReader, ref SrchCriteria);

                int intOffsetToRecipData = 0;
                if (SrchCriteria.lPosfound != null && SrchCriteria.lPosfound[0] != -1)
                {
                    intOffsetToRecipData = (int)SrchCriteria.lPosfound[0] - 1;
                    binReader.BaseStream.Seek(intOffsetToRecipData, SeekOrigin.Begin);
                }
                else if (SrchCriteria.lPosfound != null && SrchCriteria.lPosfound[0] == -1)
                {
                    bufferStream.Position = 4;
                    intOffsetToRecipData = (int)binReader.ReadInt16();
                    intOffsetToRecipData = intOffsetToRecipData * 4;  //based on Number of columns
                    binReader.BaseStream.Seek(intOffsetToRecipData, SeekOrigin.Current);
                }

                for (int nIndex = 0; nIndex < nRecipCount; nIndex++)
                {
                    byte nRecipType = binReader.ReadByte();
                    binReader.BaseStream.Seek(2, SeekOrigin.Current);

                    Int16 nRecipDetail = binReader.ReadInt16();

                    byte nDataType = binReader.ReadByte();
                    switch (nDataType)
                    {
                        case 0xD1:
                        case 0xB1:
                        case 0x91:
                            {
                                binReader.BaseStream.Seek(3, SeekOrigin.Current);
                                btArNxtRecipInfo = binReader.ReadBytes(nRecipDetail - 3 - 1);
                                break;
                            }
                        case 0xBB:
                        case 0xDB:
                        case 0x10:
                        case 0x9B:
                        case 0x30:
                            {
                                byte nNextRecType = binReader.ReadByte();

                                // This rule is narrower than the one in
                                // ExtractRecipientsEmailItem_old, so the same blob can take a
                                // different TraverseRecord branch here.
                                if ((nDataType == 0xDB && nNextRecType == 0x01) || (nNextRecType == 0x05))
                                {
                                    nDataType = 0xD1;
                                }

                                btArNxtRecipInfo = binReader.ReadBytes(nRecipDetail - 1 - 1);
                                break;
                            }
                        case 0x18:
                            {
                                byte nAlternateInfo = binReader.ReadByte();

                                int nValLen = 1;
                                while (nAlternateInfo != 0)
                                {
                                    nAlternateInfo = binReader.ReadByte();
                                    nValLen++;
                                }

                                btArNxtRecipInfo = binReader.ReadBytes(nRecipDetail - nValLen - 1);
                                break;
                            }
                        default:
                            return bIsRecipientExtracted;
                    }

                    EdbRecipient recip = null;
                    string strRecipName = "";
                    string strRecipMAil = "";
                    // Uses the overload without an email marker or type output.
                    if (TraverseRecord(ref btArNxtRecipInfo, ref nDataType, out strRecipName, out strRecipMAil, p_objAppVar))
                    {
                        recip = new EdbRecipient();

                        recip.strName = strRecipName;
                        recip.strEmail = strRecipMAil;

                        // Semicolon-terminated as in the other extractors: two CC entries with
                        // addresses append "a@x;b@x;" to p_sCC.
                        switch (nRecipType)
                        {
                            case 0x01:
                                {
                                    if (!string.IsNullOrEmpty(recip.strEmail))
                                        p_sTo = p_sTo + recip.strEmail + ";";
                                    else if (!string.IsNullOrEmpty(recip.strName))
                                        p_sTo = p_sTo + recip.strName + ";";
                                    break;
                                }
                            case 0x02:
                                {
                                    if (!string.IsNullOrEmpty(recip.strEmail))
                                        p_sCC = p_sCC + recip.strEmail + ";";
                                    else if (!string.IsNullOrEmpty(recip.strName))
                                        p_sCC = p_sCC + recip.strName + ";";
                                    break;
                                }
                            case 0x03:
                                {
                                    if (!string.IsNullOrEmpty(recip.strEmail))
                                        p_sBCC = p_sBCC + recip.strEmail + ";";
                                    else if (!string.IsNullOrEmpty(recip.strName))
                                        p_sBCC = p_sBCC + recip.strName + ";";
                                    break;
                                }
                        }
                        bIsRecipientExtracted = true;
                    }
                }
            }

            catch (Exception exp)
            {
                // Logged only; the ref strings keep the entries appended before the failure.
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace);
            }

            finally
            {
                if (bufferStream != null)
                {
                    bufferStream.Close();
                    bufferStream = null;
                }

                if (binReader != null)
                {
                    binReader.Close();
                    binReader = null;
                }

                btArNxtRecipInfo = null;
            }

            return bIsRecipientExtracted;
        }

        /// <summary>
        /// True when every character encodes as one UTF-8 byte, so all codes are below 0x80. "Ann"
        /// gives 3 == 3, while "Zoë" needs 4 bytes for 3 characters. An empty string counts as
        /// ASCII.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool IsASCII(string value)
        {
            return Encoding.UTF8.GetByteCount(value) == value.Length;
        }

        /// <summary>
        /// Decodes one recipient slice into a name and an address, with p_intFlag choosing the
        /// layout. For 0xD1, 0xB1 and 0x91 the slice starts with a single-byte name and a two-byte
        /// name, and the address is hunted after them; that address is lowercased and blanked
        /// unless it contains '@'. For 0x18, 0xBB, 0xDB, 0x10, 0x9B and 0x30 the slice starts with
        /// a two-byte address string. Any other flag returns false with both outputs empty.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool TraverseRecord(ref byte[] p_btRec, ref byte p_intFlag, out string p_strName, out string p_strEmail, EdbEngine.ApplicationVariables p_objAppVar)
        {
            bool blnIsTraversed = false;
            p_strName = "";
            p_strEmail = "";

            Stream bufferStream = null;
            BinaryReader recBinRead = null;

            try
            {
                bufferStream = new MemoryStream(p_btRec);
                recBinRead = new BinaryReader(bufferStream);

                if (p_intFlag == 0xD1 || p_intFlag == 0xb1 || p_intFlag == 0x91)
                {
                    StringBuilder sbStr = new StringBuilder();

                    //Fetch Non Unicode Name.
                    byte nNetChr = recBinRead.ReadByte();
                    // Each byte becomes the character with the same code (0 to 255), stopping at a
                    // zero byte or the end of the slice.
                    while (nNetChr != 0 && bufferStream.Position < bufferStream.Length)
                    {
                        sbStr.Append(char.ConvertFromUtf32(nNetChr));
                        nNetChr = recBinRead.ReadByte();
                    }
                    p_strName = sbStr.ToString();
                    sbStr.Length = 0;

                    // The two-byte read continues right after the single-byte name's terminator.
                    short nCurrChar = recBinRead.ReadInt16();
                    while (nCurrChar != 0 && bufferStream.Position < bufferStream.Length - 1)
                    {
                        sbStr.Append((char)nCurrChar);
                        nCurrChar = recBinRead.ReadInt16();
                    }

                    string strTemp = sbStr.ToString();
                    // The two-byte string replaces the name only when it is pure ASCII. An empty
                    // result counts too, so a zero word here leaves the name empty.
                    if (IsASCII(strTemp))
                    {
                        p_strName = strTemp;
                    }

                    // Set before the address hunt, so a record with a name but no findable address
                    // still counts as traversed.
                    blnIsTraversed = true;

                    //Fetch Unicode String.
                    try
                    {
                        // lPosCheck marks the point after the two names and is used by the
                        // fallback search below.
                        long lPosCheck = recBinRead.BaseStream.Position;
                        if (bufferStream.Position < bufferStream.Length - 1)
                            nCurrChar = recBinRead.ReadInt16();

                        // If the next word is not 0x000C, one more zero-terminated two-byte string
                        // is skipped and the word after it is tested instead.
                        if (nCurrChar != 0x000c)
                        {
                            while (nCurrChar != 0 && bufferStream.Position < bufferStream.Length - 1)
                            {
                                nCurrChar = recBinRead.ReadInt16();
                            }
                            if (bufferStream.Position < bufferStream.Length - 1)
                                nCurrChar = recBinRead.ReadInt16();
                        }

                        //Read Email ID.
                        if (nCurrChar == 0x000c)
                        {
                            // Nine bytes are skipped only when at least nine remain (Position <
                            // Length - 8); the address string follows.
                            if (bufferStream.Position < bufferStream.Length - 8)
                                recBinRead.BaseStream.Seek(9, SeekOrigin.Current);

                            sbStr.Length = 0;
                            if (bufferStream.Position < bufferStream.Length - 1)
                                nCurrChar = recBinRead.ReadInt16();
                            while (nCurrChar != 0 && bufferStream.Position < bufferStream.Length - 1)
                            {
                                sbStr.Append((char)nCurrChar);
                                nCurrChar = recBinRead.ReadInt16();
                            }
                            p_strEmail = sbStr.ToString();

                            // Without '@', the next zero-terminated string is tried once as the
                            // address.
                            if (!p_strEmail.Contains("@"))
                            {
                                sbStr.Length = 0;
                                nCurrChar = recBinRead.ReadInt16();
                                while (nCurrChar != 0 && bufferStream.Position < bufferStream.Length - 1)
                                {
                                    sbStr.Append((char)nCurrChar);
                                    nCurrChar = recBinRead.ReadInt16();
                                }
                                p_strEmail = sbStr.ToString();
                            }
                            p_strEmail = p_strEmail.ToLower();
                            if (!p_strEmail.Contains("@"))
                            {
                                p_strEmail = "";
                            }
                        }

                        //Find SMTP ID
                        if (p_strEmail == "")
                        {
                            // Fallback: from lPosCheck, 7 bytes are skipped, a 16-bit length is
                            // read, and that many bytes are skipped before the address string. A
                            // length of 10 puts the string 19 bytes past lPosCheck.
                            recBinRead.BaseStream.Position = lPosCheck;
                            recBinRead.BaseStream.Position = recBinRead.BaseStream.Position + 7;
                            int nLen = 0;
                            if (bufferStream.Position < bufferStream.Length - 1)
                                nLen = recBinRead.ReadInt16();

                            recBinRead.BaseStream.Position = recBinRead.BaseStream.Position + nLen;
                            if (bufferStream.Position < bufferStream.Length - 1)
                                nCurrChar = recBinRead.ReadInt16();

                            sbStr.Length = 0;

                            while (nCurrChar != 0 && bufferStream.Position < bufferStream.Length - 1)
                            {
                                sbStr.Append((char)nCurrChar);
                                nCurrChar = recBinRead.ReadInt16();
                            }
                            p_strEmail = sbStr.ToString();
                            // Unlike the first attempt, this result is not lowercased.
                            if (!p_strEmail.Contains("@"))
                            {
                                p_strEmail = "";
                            }
                        }

                    }
                    catch (Exception ex)
                    {
                        // Failures in the address hunt are logged at Info level and keep the name
                        // and the true result already set.
                        ObjectHolder.m_objLogFile.Info(ex.Message);
                        ObjectHolder.m_objLogFile.Info(ex.StackTrace.ToString());
                    }
                }
                else if (p_intFlag == 0x18 || p_intFlag == 0xBB || p_intFlag == 0xDB || p_intFlag == 0x10 || p_intFlag == 0x9B || p_intFlag == 0x30)
                {
                    StringBuilder sbStr = new StringBuilder();

                    // lPosCheck holds the slice start, offset 0, so the single-byte fallback below
                    // can reread from the beginning.
                    long lPosCheck = recBinRead.BaseStream.Position;
                    // Starting at -1 lets an empty or one-byte slice skip the loop and leave an
                    // empty address.
                    short nCurrChar = -1;
                    if (bufferStream.Position < bufferStream.Length - 1)
                        nCurrChar = recBinRead.ReadInt16();
                    while (nCurrChar != 0 && bufferStream.Position < bufferStream.Length - 1)
                    {
                        sbStr.Append((char)nCurrChar);
                        nCurrChar = recBinRead.ReadInt16();
                    }

                    p_strEmail = sbStr.ToString();

                    // Lowercasing is applied only when '@' is present; otherwise the text is kept
                    // as read for the test below.
                    if (p_strEmail.Contains("@"))
                        p_strEmail = p_strEmail.ToLower();

                    // 0x40 is the code of '@'. The two searches look for it as a two-byte and as a
                    // single-byte character, and the fallback below needs both lPosfound[0] values
                    // to differ from -1.
                    SearchCriteria SrchCriteria = new SearchCriteria();
                    SrchCriteria.i16charsTosearch = new short[] { 0x40 };
                    SrchCriteria.bIsUnicodeChar = new bool[] { true };
                    SrchCriteria.bsearchDir = new bool[] { true };
                    SrchCriteria.bResetPos = new bool[] { false };
                    SrchCriteria.lPosfound = null;

                    p_objAppVar.m_objHelper.searchSpecifiedChars(ref bufferStream, ref recBinRead, ref SrchCriteria);

                    SearchCriteria SrchCriteria2 = new SearchCriteria();
                    SrchCriteria2.i16charsTosearch = new short[] { 0x40 };
                    SrchCriteria2.bIsUnicodeChar = new bool[] { false };
                    SrchCriteria2.bsearchDir = new bool[] { true };
                    SrchCriteria2.bResetPos = new bool[] { false };
                    SrchCriteria2.lPosfound = null;

                    p_objAppVar.m_objHelper.searchSpecifiedChars(ref bufferStream, ref recBinRead, ref SrchCriteria2);

                    // When the two-byte read gave no '@' and both searches hit, the slice is
                    // reread from its start as single-byte text and lowercased, with no further
                    // '@' check.
                    if (!p_strEmail.Contains("@") && SrchCriteria.lPosfound[0] != -1 && SrchCriteria2.lPosfound[0] != -1)
                    {
                        recBinRead.BaseStream.Position = lPosCheck;
                        sbStr.Length = 0;
                        byte nNetChar = 0;
                        if (bufferStream.Position < bufferStream.Length)
                            nNetChar = recBinRead.ReadByte();

                        while (nNetChar != 0 && bufferStream.Position < bufferStream.Length)
                        {
                            sbStr.Append(char.ConvertFromUtf32(nNetChar));
                            nNetChar = recBinRead.ReadByte();
                        }
                        p_strEmail = sbStr.ToString();
                        p_strEmail = p_strEmail.ToLower();
                    }

                    // Reached even when no address was found, so this layout returns true for any
                    // slice that parses without an exception.
                    blnIsTraversed = true;
                }
            }
            catch (Exception Err)
            {
                // An exception outside the inner address try lands here and returns false unless
                // blnIsTraversed was already set.
                ObjectHolder.m_objLogFile.Error(Err.Message);
                ObjectHolder.m_objLogFile.Error(Err.StackTrace);
            }

            finally
            {
                // Both the stream and the reader are closed; the byte array belongs to the caller
                // and is left as is.
                if (bufferStream != null)
                {
                    bufferStream.Close();
                    bufferStream = null;
                }

                if (recBinRead != null)
                {
                    recBinRead.Close();
                    recBinRead = null;
                }
            }
            return blnIsTraversed;
        }

        /// <summary>
        /// Variant used by ExtractRecipientsEmailItem that also reports a type string. For 0xD1,
        /// 0xB1, 0x91, 0xBB and 0xDB it reads single-byte and two-byte names from the slice start,
        /// then scans forward for the first short-character run containing '@'. Only when both name
        /// and address are still empty does it fall back to the 0x000C hunt of the other overload.
        /// For 0x18, 0x10, 0x9B and 0x30, p_EmailMarker chooses the path: marker 0 reads one string
        /// as both name and address. Any other marker reads an address, then p_strType found
        /// between two copies of it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool TraverseRecord(ref byte[] p_btRec, ref byte p_intFlag, byte p_EmailMarker, out string p_strName, out string p_strEmail, out string p_strType, EdbEngine.ApplicationVariables p_objAppVar)
        {
            // A fresh ApplicationVariables with its own EdbHelper is built here and used only for
            // the IsUnicode test; the other helper calls go through p_objAppVar.
            ApplicationVariables m_objAppVar = new ApplicationVariables();
            m_objAppVar.m_objHelper = new EdbHelper(m_objAppVar);

            bool blnIsTraversed = false;
            p_strName = "";
            p_strEmail = "";
            p_strType = "";

            Stream bufferStream = null;
            BinaryReader recBinRead = null;

            try
            {
                bufferStream = new MemoryStream(p_btRec);
                recBinRead = new BinaryReader(bufferStream);
                // 0xBB and 0xDB match this test, so they never reach the else branch below even
                // though it lists them.
                if (p_intFlag == 0xD1 || p_intFlag == 0xb1 || p_intFlag == 0x91 || p_intFlag == 0xBB || p_intFlag == 0xDB)
                {
                    StringBuilder sbStr = new StringBuilder();

                    //Fetch Non Unicode Name.
                    byte nNetChr = recBinRead.ReadByte();
                    while (nNetChr != 0 && bufferStream.Position < bufferStream.Length)
                    {
                        sbStr.Append(char.ConvertFromUtf32(nNetChr));
                        nNetChr = recBinRead.ReadByte();
                    }
                    p_strName = sbStr.ToString();
                    // Both names are read from offset 0, so the same bytes are seen twice. For
                    // "A\0B\0\0\0" the single-byte pass gives "A" and the two-byte pass gives
                    // "AB", which replaces it as pure ASCII.
                    bufferStream.Position = 0;

                    sbStr.Length = 0;
                    short nCurrChar = recBinRead.ReadInt16();
                    // The nCurrChar > 0 test also stops at any word of 0x8000 or above, since
                    // those are negative as short.
                    while (nCurrChar != 0 && bufferStream.Position < bufferStream.Length - 1 && nCurrChar > 0)
                    {
                        sbStr.Append(char.ConvertFromUtf32(nCurrChar));
                        nCurrChar = recBinRead.ReadInt16();
                    }

                    string strTemp = sbStr.ToString();
                    if (IsASCII(strTemp))
                    {
                        p_strName = strTemp;
                    }

                    // A name holding '@' is treated as the address, and the next two-byte string
                    // becomes the name instead.
                    if (p_strName.Contains("@"))
                    {
                        p_strEmail = p_strName;

                        sbStr.Length = 0;
                        nCurrChar = recBinRead.ReadInt16();
                        while (nCurrChar != 0 && bufferStream.Position < bufferStream.Length - 1)
                        {
                            sbStr.Append((char)nCurrChar);
                            nCurrChar = recBinRead.ReadInt16();
                        }
                        p_strName = sbStr.ToString();
                    }

                    StringBuilder sbEml = new StringBuilder();
                    // lPosCheck saves the point after the names; the scan below moves the stream,
                    // and the position is restored afterwards.
                    long lPosCheck = recBinRead.BaseStream.Position;
                    // Each pass reads one word and collects characters while they stay between 1
                    // and 254, stopping at the first run that contains '@'.
                    while (bufferStream.Position < bufferStream.Length - 1)
                    {
                        try
                        {
                            sbEml.Remove(0, sbEml.Length);
                            if (bufferStream.Position < bufferStream.Length - 1)
                                nCurrChar = recBinRead.ReadInt16();
                            if (bufferStream.Position == bufferStream.Length)
                            {
                                break;
                            }

                            // A word above 255 makes the reader step back one byte and reread the
                            // word starting one byte later. If that is still above 255, bytes are
                            // skipped up to the next zero byte.
                            if (nCurrChar > 255)
                            {
                                recBinRead.BaseStream.Position = recBinRead.BaseStream.Position - 1;
                                nCurrChar = recBinRead.ReadInt16();
                                if (nCurrChar > 255)
                                {
                                    byte netEmailByte = recBinRead.ReadByte();
                                    while (netEmailByte != 0 && bufferStream.Position < bufferStream.Length - 1)
                                    {
                                        netEmailByte = recBinRead.ReadByte();
                                    }
                                }
                            }

                            // A zero, negative or 255-and-above value ends the run, and a read
                            // failure inside the run also just ends it.
                            while (nCurrChar != 0 && bufferStream.Position < bufferStream.Length - 1 && nCurrChar > 0 && nCurrChar < 255)
                            {
                                try
                                {
                                    sbEml.Append((char)nCurrChar);
                                    nCurrChar = recBinRead.ReadInt16();
                                }
                                catch
                                {
                                    break;
                                }
                            }

                            if (sbEml.ToString().Contains("@"))
                            {
                                p_strEmail = sbEml.ToString();
                                if (p_strEmail.Contains(":"))
                                {
                                    int iIndex = p_strEmail.LastIndexOf(":");
                                    p_strEmail = p_strEmail.Remove(0, iIndex + 1);
                                }
                                p_strEmail = p_strEmail.Trim();
                                break;
                            }

                        }
                        catch
                        {
                            break;
                        }
                    }

                    // The position goes back to lPosCheck so the fallback hunt below starts after
                    // the names.
                    recBinRead.BaseStream.Position = lPosCheck;

                    // Any name or address ends the method here with true; the remaining hunt runs
                    // only when both are empty.
                    if (!string.IsNullOrEmpty(p_strName) || !string.IsNullOrEmpty(p_strEmail))
                        return true;

                    blnIsTraversed = true;

                    //Fetch Unicode String.
                    try
                    {
                        // Same 0x000C hunt and 7-byte-skip fallback as in the other TraverseRecord
                        // overload, starting from the restored position; from here the method
                        // returns true whatever the hunt finds.
                        long lPosCheck1 = recBinRead.BaseStream.Position;
                        if (bufferStream.Position < bufferStream.Length - 1)
                            nCurrChar = recBinRead.ReadInt16();

                        if (nCurrChar != 0x000c)
                        {
                            while (nCurrChar != 0 && bufferStream.Position < bufferStream.Length - 1)
                            {
                                nCurrChar = recBinRead.ReadInt16();
                            }
                            if (bufferStream.Position < bufferStream.Length - 1)
                                nCurrChar = recBinRead.ReadInt16();
                        }

                        //Read Email ID.
                        if (nCurrChar == 0x000c)
                        {
                            if (bufferStream.Position < bufferStream.Length - 8)
                                recBinRead.BaseStream.Seek(9, SeekOrigin.Current);

                            sbStr.Length = 0;
                            if (bufferStream.Position < bufferStream.Length - 1)
                                nCurrChar = recBinRead.ReadInt16();
                            while (nCurrChar != 0 && bufferStream.Position < bufferStream.Length - 1)
                            {
                                sbStr.Append((char)nCurrChar);
                                nCurrChar = recBinRead.ReadInt16();
                            }
                            p_strEmail = sbStr.ToString();

                            if (!p_strEmail.Contains("@"))
                            {
                                sbStr.Length = 0;
                                nCurrChar = recBinRead.ReadInt16();
                                while (nCurrChar != 0 && bufferStream.Position < bufferStream.Length - 1)
                                {
                                    sbStr.Append((char)nCurrChar);
                                    nCurrChar = recBinRead.ReadInt16();
                                }
                                p_strEmail = sbStr.ToString();
                            }
                            p_strEmail = p_strEmail.ToLower();
                            if (!p_strEmail.Contains("@"))
                            {
                                p_strEmail = "";
                            }
                        }

                        //Find SMTP ID
                        if (p_strEmail == "")
                        {
                            recBinRead.BaseStream.Position = lPosCheck1;
                            recBinRead.BaseStream.Position = recBinRead.BaseStream.Position + 7;
                            int nLen = 0;
                            if (bufferStream.Position < bufferStream.Length - 1)
                                nLen = recBinRead.ReadInt16();

                            recBinRead.BaseStream.Position = recBinRead.BaseStream.Position + nLen;
                            if (bufferStream.Position < bufferStream.Length - 1)
                                nCurrChar = recBinRead.ReadInt16();

                            sbStr.Length = 0;

                            while (nCurrChar != 0 && bufferStream.Position < bufferStream.Length - 1)
                            {
                                sbStr.Append((char)nCurrChar);
                                nCurrChar = recBinRead.ReadInt16();
                            }
                            p_strEmail = sbStr.ToString();
                            if (!p_strEmail.Contains("@"))
                            {
                                p_strEmail = "";
                            }
                        }

                    }
                    catch (Exception ex)
                    {
                        // Hunt failures are logged at Debug level only.
                        ObjectHolder.m_objLogFile.Debug(ex.Message);
                        ObjectHolder.m_objLogFile.Debug(ex.StackTrace.ToString());
                    }
                }
                else if (p_intFlag == 0x18 || p_intFlag == 0xBB || p_intFlag == 0xDB || p_intFlag == 0x10 || p_intFlag == 0x9B || p_intFlag == 0x30)
                {
                    StringBuilder sbStr = new StringBuilder();

                    // p_EmailMarker is the byte that ExtractRecipientsEmailItem reads after its
                    // two header words.
                    if (p_EmailMarker == 0)
                    {
                        // IsUnicode looks at the whole record. Its answer decides whether
                        // characters are two-byte, stopping at zero or a negative word, or
                        // single-byte.
                        if (m_objAppVar.m_objHelper.IsUnicode(ref p_btRec))
                        {
                            short nCurrChar = recBinRead.ReadInt16();
                            while (nCurrChar != 0 && bufferStream.Position < bufferStream.Length - 1 && nCurrChar > 0)
                            {
                                sbStr.Append((char)nCurrChar);
                                nCurrChar = recBinRead.ReadInt16();
                            }
                        }
                        else
                        {
                            byte nCurrChar = recBinRead.ReadByte();
                            while (nCurrChar != 0 && bufferStream.Position < bufferStream.Length)
                            {
                                sbStr.Append((char)nCurrChar);
                                nCurrChar = recBinRead.ReadByte();
                            }
                        }

                        // The one string serves as both name and address, so the caller gets the
                        // same text twice.
                        p_strName = sbStr.ToString();
                        p_strEmail = p_strName;

                    }
                    else
                    {
                        // lPosCheck keeps the slice start for the single-byte fallback at the end
                        // of this branch.
                        long lPosCheck = recBinRead.BaseStream.Position;

                        short nCurrChar = -1;
                        if (bufferStream.Position < bufferStream.Length - 1)
                            nCurrChar = recBinRead.ReadInt16();
                        while (nCurrChar != 0 && bufferStream.Position < bufferStream.Length - 1)
                        {
                            sbStr.Append((char)nCurrChar);
                            nCurrChar = recBinRead.ReadInt16();
                        }

                        p_strEmail = sbStr.ToString();

                        if (p_strEmail.Contains("@"))
                            p_strEmail = p_strEmail.ToLower();

                        // Only text up to the first ':' is removed here, unlike the last-':' rule
                        // in the first branch.
                        if (p_strEmail.Contains(":"))
                        {
                            p_strEmail = p_strEmail.Remove(0, p_strEmail.IndexOf(":") + 1);
                        }

                        long pos = 0;
                        try
                        {
                            pos = recBinRead.BaseStream.Position;
                            // The address becomes UTF-16LE bytes, and both arrays become uppercase
                            // hex strings without separators, so each byte is two hex characters.
                            byte[] btarr = Encoding.Unicode.GetBytes(p_strEmail);
                            string hex = BitConverter.ToString(p_btRec).Replace("-", "");
                            string hex1 = BitConverter.ToString(btarr).Replace("-", "");
                            // Hex indexes are halved to byte offsets. A missing pattern gives -1 /
                            // 2 = 0 in integer division, so btnxt then covers the whole record.
                            int posNxt = hex.IndexOf("2B1FA4BEA310");
                            posNxt = posNxt / 2;
                            recBinRead.BaseStream.Position = posNxt;

                            // btnxt is the record from the pattern onward; the main reader is put
                            // back at pos right after.
                            byte[] btnxt = recBinRead.ReadBytes((int)(p_btRec.Length - recBinRead.BaseStream.Position));
                            recBinRead.BaseStream.Position = pos;

                            MemoryStream bstrm = new MemoryStream(btnxt);
                            BinaryReader brdr = new BinaryReader(bstrm);
                            string tmp = BitConverter.ToString(btnxt).Replace("-", "");

                            // Finds the first copy of the address in btnxt and moves past it plus
                            // two bytes. For a 9-character address found at byte 4, that is 4 + 18
                            // + 2 = 24.
                            int pos1 = tmp.IndexOf(hex1);
                            pos1 = pos1 / 2;
                            brdr.BaseStream.Position = pos1;
                            brdr.BaseStream.Position = brdr.BaseStream.Position + (hex1.Length / 2);
                            brdr.BaseStream.Position = brdr.BaseStream.Position + 2;

                            long postmp = brdr.BaseStream.Position;
                            byte[] bttemp = brdr.ReadBytes((int)(btnxt.Length - brdr.BaseStream.Position));
                            string tmp2 = BitConverter.ToString(bttemp).Replace("-", "");
                            // The type text runs from there up to the next copy of the address. If
                            // there is none, pos2 is 0 and p_strType comes out empty.
                            int pos2 = tmp2.IndexOf(hex1);
                            pos2 = pos2 / 2;
                            brdr.BaseStream.Position = postmp;
                            p_strType = Encoding.Unicode.GetString(brdr.ReadBytes(pos2));

                            // Embedded NUL characters left by the UTF-16 decode are removed.
                            if (p_strType.Contains("\0"))
                                p_strType = p_strType.Replace("\0", "");
                        }
                        catch (Exception exp)
                        {
                            // On any failure the main reader returns to where it was before the
                            // type lookup, so the '@' searches start from the usual place.
                            recBinRead.BaseStream.Position = pos;

                            ObjectHolder.m_objLogFile.Error("mail type");
                            ObjectHolder.m_objLogFile.Error(exp.Message);
                            ObjectHolder.m_objLogFile.Error(exp.StackTrace);
                        }



                        // Same pair of searches for 0x40 as in the other overload. The single-byte
                        // reread from lPosCheck runs only when the address lacks '@' and both
                        // searches hit.
                        SearchCriteria SrchCriteria = new SearchCriteria();
                        SrchCriteria.i16charsTosearch = new short[] { 0x40 };
                        SrchCriteria.bIsUnicodeChar = new bool[] { true };
                        SrchCriteria.bsearchDir = new bool[] { true };
                        SrchCriteria.bResetPos = new bool[] { false };
                        SrchCriteria.lPosfound = null;

                        p_objAppVar.m_objHelper.searchSpecifiedChars(ref bufferStream, ref recBinRead, ref SrchCriteria);

                        SearchCriteria SrchCriteria2 = new SearchCriteria();
                        SrchCriteria2.i16charsTosearch = new short[] { 0x40 };
                        SrchCriteria2.bIsUnicodeChar = new bool[] { false };
                        SrchCriteria2.bsearchDir = new bool[] { true };
                        SrchCriteria2.bResetPos = new bool[] { false };
                        SrchCriteria2.lPosfound = null;

                        p_objAppVar.m_objHelper.searchSpecifiedChars(ref bufferStream, ref recBinRead, ref SrchCriteria2);

                        if (!p_strEmail.Contains("@") && SrchCriteria.lPosfound[0] != -1 && SrchCriteria2.lPosfound[0] != -1)
                        {
                            recBinRead.BaseStream.Position = lPosCheck;
                            sbStr.Length = 0;
                            byte nNetChar = 0;
                            if (bufferStream.Position < bufferStream.Length)
                                nNetChar = recBinRead.ReadByte();

                            while (nNetChar != 0 && bufferStream.Position < bufferStream.Length)
                            {
                                sbStr.Append(char.ConvertFromUtf32(nNetChar));
                                nNetChar = recBinRead.ReadByte();
                            }
                            p_strEmail = sbStr.ToString();
                            p_strEmail = p_strEmail.ToLower();
                        }
                    }
                    // Set for both sub-cases of this branch, whether or not an address was found.
                    blnIsTraversed = true;
                }
            }
            catch (Exception Err)
            {
                // Any exception before blnIsTraversed is set returns false with whatever outputs
                // were filled so far.
                ObjectHolder.m_objLogFile.Error(Err.Message);
                ObjectHolder.m_objLogFile.Error(Err.StackTrace);
            }
            return blnIsTraversed;
        }

        #region .....Recipient Code for 2010,2007................

        /// <summary>
        /// Walks recipient entries like ExtractRecipientsObject, with three differences. An extra
        /// header byte is passed to TraverseRecord as p_EmailMarker, zero bytes before the
        /// recipient type or data type are skipped, and 0x38 entries are read as 0xD1. Each
        /// returned name and address is compacted and stripped of angle brackets. A name is built
        /// from the address when none was found, and the entry is then appended to the Mail item's
        /// To, CC or BCC list.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool ExtractRecipientsEmailItem(ref byte[] p_btData, ref TORTEZA.SysMessagingItems.Mail p_emailItem, EdbEngine.ApplicationVariables p_objAppVar)
        {
            bool bIsRecipientExtracted = false;
            Stream bufferStream = null;
            BinaryReader binReader = null;
            byte[] btArNxtRecipInfo = null;

            try
            {
                bufferStream = new MemoryStream(p_btData);
                binReader = new BinaryReader(bufferStream);


                short nRecipCount = binReader.ReadInt16();
                short nColumnCount = binReader.ReadInt16();
                // Fifth header byte; reading it puts the stream at offset 5 before the search, and
                // it becomes the p_EmailMarker argument.
                byte strAppendStr = binReader.ReadByte();


                SearchCriteria SrchCriteria = new SearchCriteria();
                SrchCriteria.i16charsTosearch = new short[] { 1252 };
                SrchCriteria.bIsUnicodeChar = new bool[] { true };
                SrchCriteria.bsearchDir = new bool[] { true };
                SrchCriteria.bResetPos = new bool[] { false };
                SrchCriteria.lPosfound = null;

                // Called one byte later than in the other extractors, at offset 5.
                p_objAppVar.m_objHelper.searchSpecifiedChars(ref bufferStream, ref binReader, ref SrchCriteria);

                int intOffsetToRecipData = 0;
                if (SrchCriteria.lPosfound != null && SrchCriteria.lPosfound[0] != -1)
                {
                    intOffsetToRecipData = (int)SrchCriteria.lPosfound[0] - 1;
                    binReader.BaseStream.Seek(intOffsetToRecipData, SeekOrigin.Begin);
                }
                else if (SrchCriteria.lPosfound != null && SrchCriteria.lPosfound[0] == -1)
                {
                    // The fallback rereads offset 4, so the header byte above is the low byte of
                    // this word.
                    bufferStream.Position = 4;
                    intOffsetToRecipData = (int)binReader.ReadInt16();
                    intOffsetToRecipData = intOffsetToRecipData * 4;  //based on Number of columns
                    binReader.BaseStream.Seek(intOffsetToRecipData, SeekOrigin.Current);
                }

                for (int nIndex = 0; nIndex < nRecipCount; nIndex++)
                {
                    byte nRecipType = binReader.ReadByte();
                    // A zero recipient type is replaced by the next byte; the same happens below
                    // for a zero data type.
                    if (nRecipType == 0 && nIndex != nRecipCount)
                    {
                        nRecipType = binReader.ReadByte(); // in some .edbs this is probably some unknown mapi stf
                    }
                    binReader.BaseStream.Seek(2, SeekOrigin.Current);

                    Int16 nRecipDetail = binReader.ReadInt16();

                    byte nDataType = binReader.ReadByte();
                    if (nDataType == 0 && nIndex != nRecipCount)
                    {
                        nDataType = binReader.ReadByte(); // in some .edbs this is proabably some unknown maipi stf
                    }
                    // Cleared for every entry so a slice from the previous entry is never reused.
                    btArNxtRecipInfo = null;

                    switch (nDataType)
                    {
                        case 0xD1:
                        case 0xB1:
                        case 0x91:
                            {
                                binReader.BaseStream.Seek(3, SeekOrigin.Current);
                                btArNxtRecipInfo = binReader.ReadBytes(nRecipDetail - 3 - 1);
                                break;
                            }
                        case 0xBB:
                        case 0xDB:
                        case 0x10:
                        case 0x9B:
                        case 0x30:
                        case 0x38:
                            {
                                byte nNextRecType = binReader.ReadByte();

                                if ((nDataType == 0xDB && nNextRecType == 0x01) || (nNextRecType == 0x05))
                                {
                                    nDataType = 0xD1;
                                }

                                // 0x38 takes the 0xD1 name-first path of TraverseRecord after its
                                // next byte is consumed.
                                if (nDataType == 0x38) nDataType = 0xD1;
                                // An odd detail length reads one byte fewer than the even rule: a
                                // detail of 41 reads 41 - 3 = 38 bytes, and an even 40 reads 40 -
                                // 2 = 38.
                                if (nRecipDetail % 2 != 0)
                                    btArNxtRecipInfo = binReader.ReadBytes(nRecipDetail - 3);
                                else
                                    btArNxtRecipInfo = binReader.ReadBytes(nRecipDetail - 1 - 1);
                                break;
                            }
                        case 0x18:
                            {
                                byte nAlternateInfo = binReader.ReadByte();

                                int nValLen = 1;
                                while (nAlternateInfo != 0)
                                {
                                    nAlternateInfo = binReader.ReadByte();
                                    nValLen++;
                                }

                                btArNxtRecipInfo = binReader.ReadBytes(nRecipDetail - nValLen - 1);
                                break;
                            }
                        default:
                            return bIsRecipientExtracted;
                    }

                    EdbRecipient recip = null;
                    string strRecipName = "";
                    string strRecipMAil = "";
                    string strRecipType = "";
                    // Uses the overload with p_EmailMarker and a type output.
                    if (TraverseRecord(ref btArNxtRecipInfo, ref nDataType, (byte)strAppendStr, out strRecipName, out strRecipMAil, out strRecipType, p_objAppVar))
                    {

                        // Spaces are removed before the bracket handling, so the index arithmetic
                        // below works on the compacted strings.
                        strRecipName = strRecipName.Replace(" ", "");
                        strRecipMAil = strRecipMAil.Replace(" ", "");
                        if (strRecipName.Contains("<"))
                        {
                            int iLength = strRecipName.IndexOf(">") - strRecipName.IndexOf("<");
                            if (strRecipName.IndexOf("<") == 0)
                            {
                                strRecipName = strRecipName.Remove(strRecipName.IndexOf("<"), iLength);
                            }
                            else
                            {
                                strRecipName = strRecipName.Remove(strRecipName.IndexOf("<") - 1, iLength + 2);
                            }
                        }


                        if (strRecipMAil.Contains("<"))
                        {
                            strRecipMAil = strRecipMAil.Remove(0, strRecipMAil.IndexOf("<") + 1);
                            strRecipMAil = strRecipMAil.Remove(strRecipMAil.IndexOf(">"), 1);
                        }

                        // Debug log of each parsed name and address pair.
                        ObjectHolder.m_objLogFile.Debug("name : " + strRecipName);
                        ObjectHolder.m_objLogFile.Debug("address : " + strRecipMAil);

                        recip = new EdbRecipient();
                        // name extraction
                        try
                        {
                            if (!string.IsNullOrEmpty(strRecipMAil) && string.IsNullOrEmpty(strRecipName))
                            {
                                string sNameFromEmail = null;
                                if (!(strRecipMAil.IndexOf("@") == -1))
                                {
                                    sNameFromEmail = strRecipMAil.Substring(0, strRecipMAil.IndexOf("@"));
                                    if (!(sNameFromEmail.IndexOf(".") == -1))
                                    {
                                        strRecipName = sNameFromEmail.Substring(sNameFromEmail.IndexOf(".") + 1);
                                        strRecipName += ",";
                                        strRecipName += sNameFromEmail.Substring(0,sNameFromEmail.IndexOf("."));
                                    }
                                }
                            }
                        }
                        catch (Exception exp)
                        {
                            // Failures in the name derivation are logged at Debug level, and the
                            // entry is still added with the name as it stood.
                            ObjectHolder.m_objLogFile.Debug("settings..!!!");
                            ObjectHolder.m_objLogFile.Debug(exp.Message);
                            ObjectHolder.m_objLogFile.Debug(exp.StackTrace);
                        }
                        recip.strName = strRecipName;
                        recip.strEmail = strRecipMAil;
                       
                        switch (nRecipType)
                        {
                            case 0x01:
                                {
                                    // An address of just "." falls back to the name; the CC and
                                    // BCC cases follow the same rule.
                                    if (!string.IsNullOrEmpty(recip.strEmail) && recip.strEmail != ".")
                                    {
                                        p_emailItem.To = p_emailItem.To + recip.strEmail + ";";
                                    }
                                    else if (!string.IsNullOrEmpty(recip.strName))
                                    {
                                        p_emailItem.To = p_emailItem.To + recip.strName + ";";
                                    }
                                    break;
                                }
                            case 0x02:
                                {
                                    if (!string.IsNullOrEmpty(recip.strEmail) && recip.strEmail != ".")
                                    {
                                        p_emailItem.CC = p_emailItem.CC + recip.strEmail + ";";
                                    }
                                    else if (!string.IsNullOrEmpty(recip.strName))
                                    {
                                        p_emailItem.CC = p_emailItem.CC + recip.strName + ";";
                                    }
                                    break;
                                }
                            case 0x03:
                                {
                                    if (!string.IsNullOrEmpty(recip.strEmail) && recip.strEmail != ".")
                                    {
                                        p_emailItem.BCC = p_emailItem.BCC + recip.strEmail + ";";
                                    }
                                    else if (!string.IsNullOrEmpty(recip.strName))
                                    {
                                        p_emailItem.BCC = p_emailItem.BCC + recip.strName + ";";
                                    }
                                    break;
                                }
                        }
                        // Set even when the entry had neither address nor name and nothing was
                        // appended.
                        bIsRecipientExtracted = true;
                    }
                }
            }

            catch (Exception exp)
            {
                // Logged only; entries appended before the failure remain in the Mail item.
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace);
            }

            // False when no entry was accepted, including when the first entry has an unknown data
            // type.
            return bIsRecipientExtracted;
        }
         
        #endregion


    }
}
