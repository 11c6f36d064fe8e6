/*
 * Decodes a sender field from a raw byte record into an EdbRecipient holding a display name and an
 * email address. Both readers take a name length byte at index 4 and the name from index 5,
 * followed by a byte that is either the length of an address or, at 65 or above, the start of
 * zero-terminated strings tried as addresses. GetFromValueWithCodePage first reads a little-endian
 * Int16 marker at index 0 to pick other layouts and encodings, and otherwise uses the code page it
 * is given. Both readers return false when an exception occurs.
 */
using System;
using System.Linq;
using System.Text;

using System.IO;
using Microsoft.Win32;
using System.Diagnostics;

using log4net;
using log4net.Config;
namespace PrinoVex.Recovery.Edb
{
    class FromFieldReader
    {
        //Reads the From value when data is ASCII
        internal static bool GetFromValue(byte[] p_btData, out EdbRecipient objFrom)
        {
            bool boolRet = false;
            int intCount = 0;

            objFrom = null;
            try
            {
                using (Stream stream = new MemoryStream(p_btData))
                using (BinaryReader br = new BinaryReader(stream))
                {
                    System.Text.ASCIIEncoding enc = new System.Text.ASCIIEncoding();
                    // The first four bytes are not used by this reader.
                    stream.Position = 4;

                    int intFrmCount = 5;
                    intCount = br.ReadByte();

                    if (intCount > 0)
                    {
                        objFrom = new EdbRecipient();
                        objFrom.strName = enc.GetString(p_btData, intFrmCount, intCount);
                    }
                    br.BaseStream.Position = br.BaseStream.Position + intCount;
                    byte btVal = br.ReadByte();
                    int intLength = 0;
                    // A value below 65 is read as the address length. From 65 up it is taken as
                    // the first character of a zero-terminated address, so the reader steps back
                    // one byte to include it.
                    if (btVal < 65)
                    {
                        intLength = btVal;
                        byte[] btTemp = br
                            .ReadBytes(intLength);
                        string strEmail = enc.GetString(btTemp);

                        if (strEmail.Contains("@") && strEmail.Contains("."))
                        {
                            if (objFrom == null) objFrom = new EdbRecipient();
                            objFrom.strEmail = strEmail;
                        }
                    }
                    else
                    {
                        System.Text.StringBuilder stb = new System.Text.StringBuilder();
                        br.BaseStream.Position = br.BaseStream.Position - 1;
                        string strEmail = "";
                        byte bt1 = br.ReadByte();
                        // Bytes become characters one by one, each byte value turned into the code
                        // point with the same number.
                        while (bt1 != 0 && stream.Position < stream.Length)
                        {
                            stb.Append(char.ConvertFromUtf32(bt1));
                            bt1 = br.ReadByte();
                        }
                        strEmail = stb.ToString();
                        if (strEmail.Contains("@") && strEmail.Contains("."))
                        {
                            if (objFrom == null) objFrom = new EdbRecipient();
                            objFrom.strEmail = strEmail;
                        }

                        stb.Length = 0;
                        // A second zero-terminated string is read next and, if it contains @,
                        // replaces any address found before, even without a dot. If the first
                        // string ran to the end of the data, this ReadByte throws and the method
                        // returns false with objFrom as filled so far.
                        bt1 = br.ReadByte();
                        while (bt1 != 0 && stream.Position < stream.Length)
                        {
                            stb.Append(char.ConvertFromUtf32(bt1));
                            bt1 = br.ReadByte();
                        }
                        strEmail = stb.ToString();
                        if (strEmail.Contains("@"))
                        {
                            if (objFrom == null) objFrom = new EdbRecipient();
                            objFrom.strEmail = strEmail;
                        }
                    }
                    // True means the layout was read to this point, not that anything was found;
                    // objFrom stays null when neither a name nor an address was set.
                    boolRet = true;
                }
            }
            catch (Exception e)
            {
            }
            return boolRet;
        }

        /// <summary>
        /// The Int16 at index 0 selects the layout: 13489 or 1252 gives a name at index 3, 13488 a
        /// UTF-16 name, and a negative value a UTF-8 name at index 5. Any other value falls through
        /// to the GetFromValue layout using the given code page, or ASCII when the code page is 0
        /// or less.
        /// </summary>
        internal static bool GetFromValueWithCodePage(byte[] p_btData, out EdbRecipient objFrom, int p_intInternetCodePageId)
        {
            bool boolRet = false;
            int intCount = 0, intLength = 0;
            objFrom = null;
            try

            {
                string t = BitConverter.ToString(p_btData).Replace("-", "");
                EdbEngine.ObjectHolder.m_objLogFile.Debug("from bytes : " + t);
                using (Stream stream = new MemoryStream(p_btData))
                using (BinaryReader br = new BinaryReader(stream))
                {

                    Encoding encoding;

                    // Encoding.GetEncoding throws for an unknown code page, and the outer catch
                    // turns that into a false result.
                    if (p_intInternetCodePageId > 0)
                    {
                        encoding = Encoding.GetEncoding(p_intInternetCodePageId);
                        EdbEngine.ObjectHolder.m_objLogFile.Debug("Internet code page id : " + p_intInternetCodePageId);
                    }
                    else
                    {
                        encoding = new System.Text.ASCIIEncoding();
                        EdbEngine.ObjectHolder.m_objLogFile.Debug("Using ASCII by default");
                    }
                    string strValue = "";
                    // objFrom is created before the layout is read, so it is non-null on every
                    // return after this line.
                    objFrom = new EdbRecipient();
                    int sn_0 = br.ReadInt16();
                    if (sn_0 == 13489 || sn_0 == 1252)
                    {
                        // The length byte sits at index 2, and the name is read from index 3 with
                        // one byte fewer than that length; for example, length 4 decodes bytes 3
                        // to 5.
                        int frmOfst = 3;
                        intLength = br.ReadByte();
                        strValue = encoding.GetString(p_btData, frmOfst, intLength - 1);
                        objFrom.strName = strValue;
                    }
                    else if (sn_0 == 13488)
                    {
                        // The length byte at index 2 counts bytes, not characters; the name is
                        // decoded as little-endian UTF-16 with zero characters removed.
                        encoding = new System.Text.UnicodeEncoding();
                        int frmOfst = 3;
                        stream.Position = 2;
                        intLength = br.ReadByte();
                        strValue = encoding.GetString(p_btData, frmOfst, intLength);
                        strValue = strValue.Replace("\0", "");
                        objFrom.strName = strValue;
                        return true;
                    }
                    else if (sn_0 < 0)
                    {
                        // A negative marker means byte 1 has its high bit set. The length byte is
                        // then at index 4: 0 means the name runs from index 5 to the end of the
                        // data; otherwise that many bytes are decoded and cut at the first zero
                        // character.
                        encoding = new System.Text.UTF8Encoding();
                        stream.Position = 4;
                        intLength = br.ReadByte();
                        if (intLength == 0)
                        {
                            strValue = encoding.GetString(p_btData, (int)stream.Position,
                                p_btData.Length - (int)stream.Position);
                            strValue = strValue.Replace("\0", "");
                            objFrom.strName = strValue;
                        }
                        else
                        {
                            strValue = encoding.GetString(p_btData, (int)stream.Position, intLength);
                            int intNullIndex = strValue.IndexOf('\0');
                            if (intNullIndex >= 0)
                                strValue = strValue.Substring(0, intNullIndex);
                            strValue = strValue.Replace("\0", "");
                            objFrom.strName = strValue;
                        }
                        stream.Position = 3;
                        return true;
                    }
                    stream.Position = 4;

                    int intFrmCount = 5;
                    // strValue is non-empty only after the 13489/1252 branch; in that case
                    // intCount stays 0 and the method returns true with the decoded name.
                    if (strValue == "")
                        intCount = br.ReadByte();
                    // Here the name is one byte shorter than the count; for example, count 4
                    // decodes bytes 5 to 7 and leaves byte 8 unread. A name containing @ is not
                    // kept as the name, and a count of 0 returns false.
                    if (intCount > 0)
                    {
                        strValue = encoding.GetString(p_btData, intFrmCount,intCount - 1);
                        if (strValue.Contains("@"))
                        {
                            objFrom.strName = "";
                        }
                        else
                            objFrom.strName = strValue;

                    }
                    else if (intCount == 0)
                        return strValue != "";

                    // Skips past the counted bytes, so the next byte read is at index 5 plus the
                    // count.
                    br.BaseStream.Position = br.BaseStream.Position + intCount;

                    byte btVal = br.ReadByte();
                    intLength = 0;
                    // Below 65 the byte is an address length, and the address is decoded with the
                    // chosen encoding.
                    if (btVal < 65)
                    {
                        intLength = btVal;
                        byte[] btTemp = br
                            .ReadBytes(intLength);
                        string strEmail = encoding.GetString(btTemp);

                        if (strEmail.Contains("@") && strEmail.Contains("."))
                        {
                            objFrom.strEmail = strEmail;
                        }
                        else
                        {
                            // If that text lacks @ or a dot, the bytes after it are scanned as
                            // characters until a zero, the end of the data, or collected text
                            // containing / or =. The scan only starts when at least two bytes
                            // remain.
                            System.Text.StringBuilder stb = new System.Text.StringBuilder();
                            byte ba = 0;
                            if (br.BaseStream.Position + 1 < br.BaseStream.Length)
                            {
                                ba = br.ReadByte();
                                while (ba != 0)
                                {
                                    stb.Append(char.ConvertFromUtf32(ba));
                                    if (br.BaseStream.Position == br.BaseStream.Length)
                                    {
                                        break;
                                    }
                                    ba = br.ReadByte();
                                    if (stb.ToString().Contains("/") || stb.ToString().Contains("="))
                                    {
                                        break;
                                    }
                                }
                            }
                            strEmail = stb.ToString();
                            if (strEmail.Contains("@") && strEmail.Contains("."))
                            {
                                objFrom.strEmail = strEmail;
                            }
                            stb.Length = 0;
                        }
                    }
                    else
                    {

                        System.Text.StringBuilder stb = new System.Text.StringBuilder();
                        // From 65 up, the reader steps back two bytes, to the last byte the count
                        // skip passed over (index 8 for count 4). It then reads three
                        // zero-terminated strings.
                        br.BaseStream.Position = br.BaseStream.Position - 2;
                        string strEmail = "";
                        byte bt1 = br.ReadByte();
                        while (bt1 != 0 && stream.Position < stream.Length)
                        {
                            stb.Append(char.ConvertFromUtf32(bt1));
                            bt1 = br.ReadByte();
                        }
                        strEmail = stb.ToString();

                        if (strEmail.Contains("@") && strEmail.Contains("."))
                        {
                            objFrom.strEmail = strEmail;
                        }

                        stb.Length = 0;
                        bt1 = br.ReadByte();
                        while (bt1 != 0 && stream.Position < stream.Length)
                        {
                            stb.Append(char.ConvertFromUtf32(bt1));
                            bt1 = br.ReadByte();
                        }
                        strEmail = stb.ToString();
                        if (strEmail.Contains("@") && strEmail.Contains("."))
                        {
                            objFrom.strEmail = strEmail;
                        }
                        stb.Length = 0;
                        bt1 = br.ReadByte();
                        while (bt1 != 0 && stream.Position < stream.Length)
                        {
                            stb.Append(char.ConvertFromUtf32(bt1));
                            bt1 = br.ReadByte();
                        }
                        strEmail = stb.ToString();
                        // The third string becomes the address only if none was found yet, or
                        // becomes the name if it has no @ and no name is set.
                        if (strEmail.Contains("@") && string.IsNullOrEmpty(objFrom.strEmail))
                        {
                            objFrom.strEmail = strEmail;
                        }
                        if (!strEmail.Contains("@") && string.IsNullOrEmpty(objFrom.strName))
                        {
                            objFrom.strName = strEmail;
                        }
                    }
                    // If nothing was found, the decoded name is used even when it held @ and was
                    // cleared above.
                    if (string.IsNullOrEmpty(objFrom.strEmail) && string.IsNullOrEmpty(objFrom.strName))
                    {
                        objFrom.strName = strValue;
                    }
                    boolRet = true;
                }
            }
            catch (Exception e)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(e.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(e.StackTrace);
            }
            return boolRet;
        }

        /// <summary>
        /// Guesses whether bytes are UTF-16 text. Odd lengths give false; otherwise the result is
        /// true when every odd-indexed byte before index 15 is 0 or 1, and failing that, true if
        /// any odd-indexed byte before the last is 0. For example, 41 00 42 00 gives true and 41 42
        /// 43 gives false.
        /// </summary>
        private static bool IsUnicode(byte[] p_objData)
        {
            bool boolUnicode = true;
            if (p_objData.Length % 2 == 0)
            {
                int intMaxLen = 0;
                if (p_objData.Length > 15)
                    intMaxLen = 15;
                else
                    intMaxLen = p_objData.Length;
                for (int index = 1; index < intMaxLen; index += 2)
                {
                    if (p_objData[index] != 0 && p_objData[index] != 1)
                    {
                        boolUnicode = false;
                        break;
                    }
                }
                if (boolUnicode == false)
                {
                    for (int index = 1; index < p_objData.Length - 1; index += 2)
                    {
                        if (p_objData[index] == 0)
                        {
                            boolUnicode = true;
                            break;
                        }
                    }
                }
            }
            else
                boolUnicode = false;
            return boolUnicode;
        }
    }
}
