/*
 * Reads table data out of an EDB database file page by page, working on the shared state in
 * m_appVariables: page sizes, the stop flag, the page helper and the registries of tables and
 * columns. ReadTable and getFolderItemCount walk the table's B+ tree from its root page to a list
 * of leaf page numbers. ReadLeafPagesForTable then reads each leaf page's tag array from the end
 * of the page body, and ScanPageTag turns each 4-byte tag into a record offset, size and flag.
 * Records of the MSysObjects catalog go to GetMSysObjectRecord, which fills the shared table and
 * column registries; records of every other table go to GetTableRecord. getFolderItemCount counts
 * items from the tag counts of the leaf pages and does not decode any record.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Collections.Generic;
using EdbEngine;

namespace PrinoVex.Recovery.Edb
{
    internal partial class EdbTable
    {
        #region Methods

        /// <summary>
        /// Looks up an item identifier in a row's column values. For every format except
        /// EXCHANGE2013, it returns the first value stored under p_keyToSearch. For EXCHANGE2013 it
        /// ignores p_keyToSearch: it uses the first "MessageId" value if that column exists, and
        /// otherwise builds the identifier from "Inid" plus f_strMailboxId. Any exception is logged
        /// and the method returns an empty string.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private string getItemID(ref Dictionary<string, ArrayList> p_dictColVal, string p_keyToSearch, string f_strMailboxId)
        {
            string l_strRetVal = string.Empty;
            try
            {
                if (p_dictColVal != null)
                {
                    ArrayList l_arlTempList;

                    // The Dictionary indexer throws KeyNotFoundException when p_keyToSearch is
                    // missing, and an empty list throws on index 0. Both exceptions land in the
                    // catch below, so the caller gets an empty string.
                    if (m_appVariables.m_formatVersion != (int)EdbEngine.FormatVersion.EXCHANGE2013)
                    {
                        l_arlTempList = p_dictColVal[p_keyToSearch];

                        if (l_arlTempList != null)
                            l_strRetVal = l_arlTempList[0].ToString();
                    }
                    else
                    {
                        l_arlTempList = null;

                        if (p_dictColVal.ContainsKey("MessageId"))
                        {
                            l_arlTempList = p_dictColVal["MessageId"];

                            if (l_arlTempList != null)
                                l_strRetVal = l_arlTempList[0].ToString();
                        }
                        else if (p_dictColVal.ContainsKey("Inid"))
                        {
                            l_arlTempList = p_dictColVal["Inid"];
                            if (l_arlTempList != null)
                            {
                                // The Inid value is parsed as an int and formatted as uppercase
                                // hex before it goes to the helper, so 255 becomes "FF". The
                                // mailbox id is appended only in this branch, not in the MessageId
                                // branch.
                                int i32MessageId = Convert.ToInt32(l_arlTempList[0].ToString());
                                l_strRetVal = m_appVariables.m_objHelper.GetEdb2013RecordIndex(i32MessageId.ToString("X"), true) + f_strMailboxId;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return l_strRetVal;
        }

        /// <summary>
        /// Method to scan the page tag
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static bool ScanPageTag(ref byte[] f_btTag, out short f_i16RecOff, out short f_i16ValFlg, out short f_i16Size, int p_intPageSize)
        {
            // Splits a 4-byte little-endian page tag into record offset, size and flag. The out
            // values are zeroed first, so callers get zeros when the method fails. It returns
            // false only when an exception occurs, for example when f_btTag holds fewer than 4
            // bytes.
            bool l_blrVal = false;

            f_i16RecOff = 0;

            f_i16ValFlg = 0;

            f_i16Size = 0;

            try
            {
                // For 16 KB and 32 KB pages, the offset and the size each take 15 bits, and the
                // flag is left at 0. GetMSysObjectRecord reads the flag back from the record
                // itself for these page sizes. Example: bytes {0x10, 0x00, 0x34, 0x82} give offset
                // ((0x82 & 0x7f) << 8) | 0x34 = 0x0234 = 564 and size 0x0010 = 16.
                if (p_intPageSize == 32768 || p_intPageSize == 16384)
                {
                    f_i16RecOff = (short)(f_btTag[3] & 0x7f);
                    f_i16RecOff = (short)(f_i16RecOff << 8);
                    f_i16RecOff = (short)(f_i16RecOff | f_btTag[2]);

                    f_i16Size = (short)(f_btTag[1] & 0x7f);
                    f_i16Size = (short)(f_i16Size << 8);
                    f_i16Size = (short)(f_i16Size | f_btTag[0]);

                    l_blrVal = true;
                }
                else
                {
                    // For other page sizes, the offset takes the low 13 bits of bytes 2 and 3, the
                    // flag takes the top 3 bits of byte 3, and the size takes all 16 bits of bytes
                    // 0 and 1. Example: byte 3 = 0xA1 and byte 2 = 0x20 give offset 0x0120 = 288
                    // and flag (0xA0 >> 5) = 5.
                    f_i16RecOff = (short)(f_btTag[3] & 0x1f);
                    f_i16RecOff = (short)(f_i16RecOff << 8);

                    f_i16RecOff = (short)(f_i16RecOff | f_btTag[2]);

                    f_i16ValFlg = (short)(f_btTag[3] & 0xE0);
                    f_i16ValFlg = (short)(f_i16ValFlg >> 5);

                    f_i16Size = f_btTag[1];
                    f_i16Size = (short)(f_i16Size << 8);
                    f_i16Size = (short)(f_i16Size | f_btTag[0]);

                    l_blrVal = true;
                }
            }
            catch (Exception)
            {
                l_blrVal = false;
            }
            return l_blrVal;
        }

        /// <summary>
        /// Method to read all leaf pages
        /// for a given table
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal bool ReadLeafPagesForTable(ref ArrayList p_objLeafPgLst)
        {
            // Decodes every record on each page in p_objLeafPgLst by reading the page's tag array
            // from the end of the body. MSysObjects records go to GetMSysObjectRecord and all
            // other records go to GetTableRecord. Errors on one tag or one page are logged, and
            // the loop moves on. The method returns true unless the outer loop itself throws. A
            // null list processes nothing and still returns true.
            bool l_blrVal = false;
            string l_strDataType = null;
            EdbPage l_objCurPage = default(EdbPage);

            // m_intItemCount is reset to 0 here, so the count starts from zero for each read of
            // the leaf list.
            m_intItemCount = Convert.ToInt32(0);
            try
            {
                if (p_objLeafPgLst != null)
                {
                    int l_totalitems = 0;
                    // The stop flag is checked before each page and again before each tag, so a
                    // stop request ends the work within one record.
                    foreach (object objPa in p_objLeafPgLst)
                    {
                        Stream ms = null; //to access page data 
                        BinaryReader br = null;//to read from stream 

                        byte[] l_btTag = null;
                        byte[] l_bytePageData = null;

                        if (m_appVariables.isStopEventRaised)
                        {
                            break;
                        }
                        try
                        {
                            int currPageNo = Convert.ToInt32(objPa);
                            l_objCurPage = m_appVariables.m_objHelper.GetEdbPageInstance(currPageNo, m_appVariables);
                            l_totalitems += l_objCurPage.m_pgHead.TagMicFree;
                            // A page whose TagMicFree is above 7000 is skipped without reading any
                            // of its tags.
                            if (l_objCurPage.m_pgHead.TagMicFree > 7000)
                                continue;

                            // Tags are stored back to front at the end of the page body. Starting
                            // at 8 skips tag 0 in the last 4 bytes, and each later tag sits 4
                            // bytes lower. With a body size of 1000, tags 1, 2, 3 are read at
                            // positions 992, 988 and 984.
                            int l_iCurOffset = 8;
                            int l_iRecordNo = 1; //// Record No starts from 1                        
                            short l_i16TagArrOffset = 0;
                            short l_i16TagFlag = 0;
                            short l_i16Size = 0;
                            l_btTag = new byte[4]; // 4 byte record tag                    
                            l_bytePageData = l_objCurPage.pageBody;
                            ms = new MemoryStream(l_bytePageData);
                            br = new BinaryReader(ms);
                            //// In first iteration it will read last tag array and then it will proceed from higher to lower offset index 
                            for (l_iRecordNo = 1; l_iRecordNo < l_objCurPage.m_pgHead.TagMicFree; l_iRecordNo++)
                            {
                                try
                                {
                                    if (m_appVariables.isStopEventRaised)
                                    {
                                        break;
                                    }
                                    br.BaseStream.Seek(m_appVariables.m_intPgBodySize - l_iCurOffset, SeekOrigin.Begin);

                                    l_btTag = br.ReadBytes(4);

                                    if (ScanPageTag(ref l_btTag, out l_i16TagArrOffset, out l_i16TagFlag, out l_i16Size, m_appVariables.m_intPageSize))
                                    {
                                        // Only offsets that fall inside the page size are handed
                                        // on to a record parser. Other tags are skipped quietly.
                                        if (l_i16TagArrOffset < m_appVariables.m_intPageSize)
                                        {
                                            if (m_strTableName == "MSysObjects")
                                                GetMSysObjectRecord(ref l_objCurPage, l_i16TagArrOffset, l_i16Size, l_i16TagFlag);
                                            else
                                                GetTableRecord(ref l_objCurPage, ref l_i16TagArrOffset, ref l_i16TagFlag, ref l_i16Size, ref l_strDataType, currPageNo);
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    ObjectHolder.m_objLogFile.Info(ex.Message);
                                    ObjectHolder.m_objLogFile.Info(ex.StackTrace.ToString());
                                    ObjectHolder.m_objLogFile.Info("REC_COUNT " + l_objCurPage.m_pgHead.TagMicFree.ToString());
                                    ObjectHolder.m_objLogFile.Info("REC_NO " + l_iCurOffset.ToString());
                                }
                                // The offset is advanced after the try/catch, so a tag that throws
                                // does not stop the walk from moving on to the next tag.
                                l_iCurOffset = l_iCurOffset + 4; /// 4 Bytes of TagArray
                            }
                        }
                        catch (Exception ex)
                        {
                            ObjectHolder.m_objLogFile.Info(ex.Message);
                            ObjectHolder.m_objLogFile.Info(ex.StackTrace.ToString());
                            continue;
                        }
                        finally
                        {
                            // The stream and reader are closed and pageBody is set to null after
                            // each page, so only one page body is held at a time while the list is
                            // walked.
                            l_btTag = null;
                            l_bytePageData = null;
                            if (ms != null)
                            {
                                ms.Close();
                                ms = null;
                            }
                            if (br != null)
                            {
                                br.Close();
                                br = null;
                            }

                            l_objCurPage.pageBody = null;
                        }
                    }
                }
                l_blrVal = true;
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return l_blrVal;
        }

        /// <summary>
        /// Reloads a single record from a saved location: the page named by m_PageNo, with the
        /// stored offset, flag, size and message type. These are passed to GetTableRecord by ref,
        /// so any change that method makes to them is written straight into p_edbMsgOffset's
        /// fields. The method returns GetTableRecord's result, or false if an exception is logged.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal bool getMessageFromOffset(EdbMessageOffset p_edbMsgOffset)
        {
            bool isValueFetched = false;
            try
            {

                EdbPage objEdbPage = m_appVariables.m_objHelper.GetEdbPageInstance(p_edbMsgOffset.m_PageNo, m_appVariables);

                if (GetTableRecord(ref objEdbPage, ref p_edbMsgOffset.m_recOffset, ref p_edbMsgOffset.m_valFlag, ref p_edbMsgOffset.m_recSize, ref p_edbMsgOffset.m_MessageType, p_edbMsgOffset.m_PageNo))
                    isValueFetched = true;
                else
                    isValueFetched = false;
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return isValueFetched;
        }

        /// <summary>
        /// Does all neccessary actions to read a perticular table
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal bool ReadTable(bool p_blIsDeepRead)
        {
            // Prepares this table, and reads its records on a deep read. The leaf list is built
            // only when p_blIsDeepRead is true and the table name is not one of the excluded
            // names. Init always runs, even with a null list. The method returns true unless the
            // stop flag is already set or an exception is logged.
            bool l_blrVal = false;
            B_PlusTree l_objBplusTree = null;
            ArrayList l_objLeafLst = null;
            try
            {
                if (m_appVariables.isStopEventRaised)
                    return (false);
                l_objBplusTree = new B_PlusTree(m_appVariables);
                // To Count how many items are present 
                m_intItemCount = Convert.ToInt32(0);
                if (p_blIsDeepRead)
                {
                    // For "Msg", "1-23", "1-24", "1-A" and any "Body-" table, the leaf list stays
                    // null. Init then receives null, and ReadLeafPagesForTable walks nothing.
                    if (m_strTableName != "Msg" && m_strTableName != "1-23" && m_strTableName != "1-24" && m_strTableName != "1-A"
                        && !m_strTableName.StartsWith("Body-"))
                        l_objLeafLst = l_objBplusTree.TraverseBTree(m_i32RootPgNo);
                }

                Init(l_objLeafLst);
                if (m_appVariables.isStopEventRaised)
                    return (false);
                if (p_blIsDeepRead)
                    ReadLeafPagesForTable(ref l_objLeafLst);
                l_blrVal = true;
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            finally
            {
                // The leaf list is cleared in finally, so it is released even when Init or the
                // leaf read throws.
                if (l_objLeafLst != null)
                {
                    l_objLeafLst.Clear();
                    l_objLeafLst = null;
                }
            }
            return l_blrVal;
        }

        /// <summary>
        /// Counts this table's items without decoding any record. It builds the leaf list with the
        /// same excluded names as ReadTable, but it always traverses, because there is no deep-read
        /// flag. It calls Init and then adds up the tag counts of the leaves. p_itemCount is 0
        /// whenever the method returns false.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal bool getFolderItemCount(out uint p_itemCount)
        {
            B_PlusTree l_objBplusTree = null;
            ArrayList l_objLeafLst = null;
            bool l_blrVal = false;
            p_itemCount = 0;
            try
            {
                if (m_appVariables.isStopEventRaised)
                    return (false);
                l_objBplusTree = new B_PlusTree(m_appVariables);
                m_intItemCount = Convert.ToInt32(0);
                if (m_strTableName != "Msg" && m_strTableName != "1-23" && m_strTableName != "1-24" && m_strTableName != "1-A"
                && !m_strTableName.StartsWith("Body-"))
                    l_objLeafLst = l_objBplusTree.TraverseBTree(m_i32RootPgNo);

                Init(l_objLeafLst);
                if (m_appVariables.isStopEventRaised)
                    return (false);
                p_itemCount = collectAllItemCountForFolder(ref l_objLeafLst);
                l_blrVal = true;
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            finally
            {
                if (l_objLeafLst != null)
                {
                    l_objLeafLst.Clear();
                    l_objLeafLst = null;
                }
            }
            return l_blrVal;
        }

        /// <summary>
        /// Sums TagMicFree - 1 over every leaf page, leaving out tag 0 as ReadLeafPagesForTable
        /// does. Example: leaves with TagMicFree 5 and 12 give 4 + 11 = 15. A page that fails to
        /// load is logged and adds nothing, and a stop request ends the sum early with the partial
        /// total.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private uint collectAllItemCountForFolder(ref ArrayList f_objLeafLst)
        {
            uint l_currentItemCountForFolder = 0;

            if (f_objLeafLst != null)
            {
                EdbPage l_objCurPage;
                int l_iCurPgNo;

                foreach (object l_objLeafPgNo in f_objLeafLst)
                {
                    if (m_appVariables.isStopEventRaised)
                    {
                        break;
                    }
                    try
                    {
                        l_iCurPgNo = Convert.ToInt32(l_objLeafPgNo);
                        l_objCurPage = m_appVariables.m_objHelper.GetEdbPageInstance(l_iCurPgNo, m_appVariables);
                        l_currentItemCountForFolder = l_currentItemCountForFolder + (uint)(l_objCurPage.m_pgHead.TagMicFree - 1);
                    }
                    catch (Exception ex)
                    {
                        ObjectHolder.m_objLogFile.Error(ex.Message);
                        ObjectHolder.m_objLogFile.Error(ex.StackTrace);
                    }
                }
            }
            return l_currentItemCountForFolder;
        }

        /// <summary>
        /// Returns the page tag flag (3 bits)
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static int GetPageTagFlag(ref ushort p_ui16Tag)
        {
            // Isolates the top 3 bits of a 16-bit tag value. Example: 0xA123 & 0xE000 = 0xA000,
            // and shifting right by 13 gives 5. The result is always in the range 0 to 7.
            ushort l_retVal = 0;
            try
            {
                l_retVal = (ushort)(p_ui16Tag & 0xE000);

                l_retVal >>= 13;
            }
            catch (Exception)
            {
            }
            return l_retVal;
        }

        /// <summary>
        /// Extract MSysObject records from
        /// the leaf pages to deduce table
        /// names and other dependencies
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool GetMSysObjectRecord(ref EdbPage p_strtPage, int p_intRecOffset, int p_intSize, short p_i16TagFlg)
        {
            // Parses one MSysObjects catalog record at p_intRecOffset and registers what it
            // describes in the shared m_hshEDBTable registry. Object type 1 creates or updates a
            // table with its name, root page and template name. Type 2 builds a column and
            // attaches it to its table. Type 4 sets a table's long value root and id. It returns
            // true once the record is fully handled. It returns false when the tag flag has bit 2
            // set, when a tagged column id is added twice, or on any exception, which is swallowed
            // without logging.
            bool isRecFound = false;
            EdbTable l_objEDBTable = null;
            EdbColumn l_objColumn = null;
            int l_b = 0;
            byte[] l_by = p_strtPage.pageBody;
            byte[] l_by3 = null;
            short l_i16LastFieldFixedDataSize = 0;
            short l_i16NumOfVarDataItems = 0;
            Stream l_objStream = new MemoryStream(l_by);
            BinaryReader l_objReader = new BinaryReader(l_objStream);
            string EDBTableRecord = null;
            short l_i16VarDataSize = 0;
            byte[] temp = null;
            byte l_iNumOfVarSegmentMap = 0;
            byte l_i16NumOfFixDataItem = 0;
            short l_i16FirstVarDataOffset = 0;
            string[] l_strArrVarDataSize = null;
            ushort[] l_ui16StructArrVarDataSize = null;
            int l_iTableId = 0;
            short l_sObjType = 0;
            int l_ilColType = 0;
            int l_iColLen = 0;
            int l_iflag = 0;
            int l_iLcId = 0;
            byte l1ColumnDataType = 0;
            short l1Identifier = 0;
            int l_iRootPgNo = 0;
            int l_iforColId = 0;

            try
            {
                /// Read n tag IN 32 KB page 
                l_objReader.BaseStream.Seek(p_intRecOffset, SeekOrigin.Begin);
                // On 16 KB and 32 KB pages, ScanPageTag leaves the flag at 0, so the flag is read
                // from the top 3 bits of the record's first ushort. The stream then steps back 2
                // bytes so that the same ushort is read again as record data.
                if (m_appVariables.m_intPageSize == 32768 || m_appVariables.m_intPageSize == 16384)
                {
                    ushort l_ui16Tag = l_objReader.ReadUInt16();
                    p_i16TagFlg = (short)GetPageTagFlag(ref l_ui16Tag);
                    l_objReader.BaseStream.Position = l_objReader.BaseStream.Position - 2;
                }
                // The reader is closed here and again in finally. The finally block skips a second
                // Close call only if the reference is null, and it is not null at this point.
                if ((short)(p_i16TagFlg & 0x0002) == 2)
                {
                    l_objReader.Close();
                    return false;
                }
                // When flag bit 4 is set, the record starts with one more 2-byte field before the
                // size word. This field also shifts l_b, and with it the start of the variable
                // offset table, by 2 bytes.
                if ((short)(p_i16TagFlg & 0x0004) == 4)
                    l_i16LastFieldFixedDataSize = (short)(l_objReader.ReadInt16() & 0x1fff);

                l_i16VarDataSize = l_objReader.ReadInt16();

                l_i16VarDataSize = (short)(l_i16VarDataSize & 0x1fff);

                // The bytes counted by the low 13 bits of the size word are read and set aside.
                // This moves the stream to the header bytes that follow them.
                temp = l_objReader.ReadBytes(l_i16VarDataSize);

                l_iNumOfVarSegmentMap = l_objReader.ReadByte();

                l_i16NumOfFixDataItem = l_objReader.ReadByte();

                // The second header byte holds the number of the last variable column, so
                // subtracting 127 gives the count. Example: 0x83 (131) + 1 - 128 = 4 variable
                // items. A byte below 127 gives a negative count, the array allocation below
                // throws, and the method returns false.
                l_i16NumOfVarDataItems = (short)(l_i16NumOfFixDataItem + 1 - 128);

                l_i16FirstVarDataOffset = l_objReader.ReadInt16();

                if ((short)(p_i16TagFlg & 0x0004) == 4)
                    l_b = 4 + l_i16VarDataSize;
                else
                    l_b = 2 + l_i16VarDataSize;

                int l_iColId;
                // The first header byte is the number of fixed columns. They are read one after
                // another at their own widths, in column order. Columns beyond 10 are not read,
                // and the later absolute seek makes that harmless.
                for (l_iColId = 1; l_iColId <= l_iNumOfVarSegmentMap; l_iColId++)
                {
                    if (m_appVariables.isStopEventRaised)
                    {
                        break;
                    }
                    switch (l_iColId)
                    {
                        case 1:
                            l_iTableId = l_objReader.ReadInt32();
                            EDBTableRecord = l_iTableId + ",";
                            break;
                        case 2:
                            l_sObjType = l_objReader.ReadInt16();
                            EDBTableRecord = EDBTableRecord + l_sObjType + ",";
                            // Type 1 is a table row. An existing entry is reused, so a placeholder
                            // made by an earlier column or long value row gets its name and root
                            // page filled in here. Type 2 starts a new column object. Other types
                            // get no object.
                            if (l_sObjType == 1)
                            {
                                if (!m_appVariables.m_hshEDBTable.Contains(l_iTableId))
                                {
                                    l_objEDBTable = new EdbTable(m_appVariables);
                                    l_objEDBTable.m_i32TableId = l_iTableId;
                                    l_objEDBTable.m_arlVarColIdx = new ArrayList();
                                    l_objEDBTable.m_arlColIdx = new ArrayList();
                                    l_objEDBTable.m_arlColumns = new ArrayList();
                                    l_objEDBTable.m_arlVarColumns = new ArrayList();
                                    l_objEDBTable.m_hshAllColumns = new Hashtable();
                                    l_objEDBTable.m_hshVarColumns = new Hashtable();
                                    l_objEDBTable.m_hshTaggedColumns = new Hashtable();
                                    m_appVariables.m_hshEDBTable.Add(l_objEDBTable.m_i32TableId, l_objEDBTable);
                                }
                                else
                                {
                                    l_objEDBTable = (EdbTable)m_appVariables.m_hshEDBTable[l_iTableId];
                                    l_objEDBTable.m_i32TableId = l_iTableId;
                                }
                            }
                            else
                                if (l_sObjType == 2)
                                {
                                    l_objColumn = new EdbColumn();
                                }
                            break;
                        case 3:
                            l_iforColId = l_objReader.ReadInt32();
                            EDBTableRecord = EDBTableRecord + l_iforColId + ",";
                            if (l_sObjType == 2)
                            {
                                l_objColumn.m_i32ColOrder = l_iforColId;
                            }
                            break;
                        case 4:
                            l_ilColType = l_objReader.ReadInt32();
                            EDBTableRecord = EDBTableRecord + l_ilColType + ",";

                            if (l_sObjType == 1) //// For table Type
                            {
                                // Fixed column 4 holds different data for each object type. It is
                                // the root page for a table, the type id for a column, and,
                                // through l_ilColType, the long value root for type 4.
                                l_objEDBTable.m_i32RootPgNo = l_ilColType;
                            }
                            else
                                if (l_sObjType == 2)
                                {
                                    l_objColumn.m_strColType = GetDatatype(l_ilColType);
                                    l_objColumn.m_intTypeId = l_ilColType;
                                }
                            break;
                        case 5:
                            l_iColLen = l_objReader.ReadInt32();
                            EDBTableRecord = EDBTableRecord + l_iColLen + ",";
                            if (l_sObjType == 2)
                                l_objColumn.m_i32Length = l_iColLen;
                            break;
                        case 6:
                            l_iflag = l_objReader.ReadInt32();
                            EDBTableRecord = EDBTableRecord + l_iflag + ",";
                            if (l_sObjType == 2)
                                l_objColumn.m_i32Flag = l_iflag;
                            break;
                        case 7:
                            l_iLcId = l_objReader.ReadInt32();
                            EDBTableRecord = EDBTableRecord + l_iLcId + ",";
                            if (l_sObjType == 2)
                                l_objColumn.m_intLocale = l_iLcId;
                            break;
                        case 8:
                            l1ColumnDataType = l_objReader.ReadByte();
                            EDBTableRecord = EDBTableRecord + l1ColumnDataType + ",";
                            break;
                        case 9:
                            l1Identifier = l_objReader.ReadInt16();
                            EDBTableRecord = EDBTableRecord + l1Identifier + ",";
                            break;
                        case 10:
                            l_iRootPgNo = l_objReader.ReadInt32();
                            EDBTableRecord = EDBTableRecord + l_iRootPgNo + ",";
                            break;
                    }
                }

                // Trailing commas pad EDBTableRecord to 10 fixed fields when the record has fewer
                // fixed columns.
                for (; l_iColId <= 10; l_iColId++)
                {
                    EDBTableRecord += ",";
                }

                l_strArrVarDataSize = new string[l_i16NumOfVarDataItems];
                l_ui16StructArrVarDataSize = new ushort[l_i16NumOfVarDataItems];
                // The variable offset table sits at the record offset plus l_b plus the first
                // variable offset. Each entry is a cumulative end offset, so the sizes come from
                // the differences between entries.
                l_objReader.BaseStream.Seek(p_intRecOffset + l_b + l_i16FirstVarDataOffset, SeekOrigin.Begin);
                ushort l_ui16VarDataSize = 0;
                ushort l_ui16PrevVarDataSize = 0;
                for (int nI = 0; nI < l_i16NumOfVarDataItems; nI++)
                {
                    if (m_appVariables.isStopEventRaised)
                    {
                        break;
                    }
                    l_ui16VarDataSize = l_objReader.ReadUInt16();
                    // Entries with bit 0x8000 set are empty: their size stays 0 and the previous
                    // end is not updated. Example: entries 5, 12, 0x800C, 20 give sizes 5, 7, 0,
                    // 8.
                    if ((ushort)(l_ui16VarDataSize & 0x8000) == (ushort)0x8000)
                    {
                        continue;
                    }
                    else
                        if (nI == 0)
                            l_ui16StructArrVarDataSize[nI] = l_ui16VarDataSize;
                        else
                            l_ui16StructArrVarDataSize[nI] = (ushort)(l_ui16VarDataSize - l_ui16PrevVarDataSize);
                    l_ui16PrevVarDataSize = l_ui16VarDataSize;
                }

                ASCIIEncoding dataASCII = new ASCIIEncoding();

                UnicodeEncoding dataUnicode = new UnicodeEncoding();

                // Variable values follow the offset table directly, so they are read in sequence
                // from where the offset loop stopped. A column's fourth value, at index 3, is
                // decoded as UTF-16, and every other value is decoded as ASCII.
                for (int nI = 0; nI < l_i16NumOfVarDataItems; nI++)
                {
                    if (m_appVariables.isStopEventRaised)
                    {
                        break;
                    }
                    l_by3 = l_objReader.ReadBytes(l_ui16StructArrVarDataSize[nI]);
                    if ((l_sObjType == 2 && nI == 3))
                        l_strArrVarDataSize[nI] = dataUnicode.GetString(l_by3);
                    else
                        l_strArrVarDataSize[nI] = dataASCII.GetString(l_by3);
                }

                EDBTableRecord = EDBTableRecord + l_strArrVarDataSize[0];

                if (l_sObjType == 1)///// For Table Only
                {
                    l_objEDBTable.m_strTableName = l_strArrVarDataSize[0];
                    if (l_i16NumOfVarDataItems >= 3)
                        l_objEDBTable.m_strTemplateTabName = l_strArrVarDataSize[2];
                    // The name-to-id map lets other code find a table id from a table name. A
                    // later row with the same name overwrites the id.
                    m_appVariables.m_hshTabNameMap[l_objEDBTable.m_strTableName] = l_objEDBTable.m_i32TableId; /// To get table ID through table name.
                }
                else
                    if (l_sObjType == 2) ///// for Column Only
                    {
                        l_objColumn.m_strColName = l_strArrVarDataSize[0];
                        if (l_i16NumOfVarDataItems >= 4)
                            l_objColumn.m_strDefualt = l_strArrVarDataSize[3];
                        // Column ids from 256 to 65535 are tagged, and ids from 128 to 255 are
                        // variable. All other ids set neither flag and are counted only in the
                        // general lists.
                        if (l_iforColId >= 256 && l_iforColId <= 65535)
                            l_objColumn.m_blIsTagged = true;
                        else
                            if (l_iforColId >= 128 && l_iforColId <= 255)
                            l_objColumn.m_blIsVariable = true;
                        // A column row can arrive before its table row. If the table id is not
                        // registered yet, a placeholder table is registered with empty
                        // collections, and the loop runs again to attach the column. The index
                        // lists stay sorted and free of duplicates. m_arlColumns and the counters
                        // grow on every call, even for a column id seen before.
                        while (true)
                        {
                            if (m_appVariables.m_hshEDBTable.Contains(l_iTableId))
                            {
                                l_objEDBTable = (EdbTable)m_appVariables.m_hshEDBTable[l_iTableId];
                                if (!l_objEDBTable.m_arlColIdx.Contains(l_iforColId))
                                {
                                    l_objEDBTable.m_arlColIdx.Add(l_iforColId);
                                    l_objEDBTable.m_arlColIdx.Sort();
                                }
                                l_objEDBTable.m_arlColumns.Add(l_objColumn);
                                l_objEDBTable.m_hshAllColumns[l_iforColId] = l_objColumn;
                                if (l_objColumn.m_blIsVariable)
                                {
                                    try
                                    {
                                        l_objEDBTable.m_arlVarColumns.Add(l_objColumn);
                                        l_objEDBTable.m_hshVarColumns[l_iforColId] = l_objColumn;
                                        if (!l_objEDBTable.m_arlVarColIdx.Contains(l_iforColId))
                                        {
                                            l_objEDBTable.m_arlVarColIdx.Add(l_iforColId);
                                            l_objEDBTable.m_arlVarColIdx.Sort();
                                        }
                                        l_objEDBTable.m_i32VarColCnt++;
                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Info(ex.Message);
                                        ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                }
                                else
                                    if (l_objColumn.m_blIsTagged)
                                    {
                                        try
                                        {
                                            // Hashtable.Add throws on a duplicate key, so a second
                                            // tagged column with the same id makes the method
                                            // return false before m_i32TagColCnt and m_intColCnt
                                            // are incremented. The finally block still runs.
                                            l_objEDBTable.m_hshTaggedColumns.Add(l_iforColId, l_objColumn);
                                        }
                                        catch
                                        {
                                            return false;
                                        }
                                        l_objEDBTable.m_i32TagColCnt++;
                                    }
                                l_objEDBTable.m_intColCnt++;
                                break;
                            }
                            l_objEDBTable = new EdbTable(m_appVariables);
                            l_objEDBTable.m_i32TableId = l_iTableId;
                            l_objEDBTable.m_arlColumns = new ArrayList();
                            l_objEDBTable.m_arlVarColumns = new ArrayList();
                            l_objEDBTable.m_arlColIdx = new ArrayList();
                            l_objEDBTable.m_arlVarColIdx = new ArrayList();
                            l_objEDBTable.m_hshTaggedColumns = new Hashtable();
                            l_objEDBTable.m_hshAllColumns = new Hashtable();
                            l_objEDBTable.m_hshVarColumns = new Hashtable();
                            m_appVariables.m_hshEDBTable.Add(l_objEDBTable.m_i32TableId, l_objEDBTable);

                        }
                    }
                else
                    if (l_sObjType == 4) ///// For Long Value Type Only
                        while (true)
                        {
                            // Long value rows use the same placeholder pattern as column rows.
                            // They record fixed column 4 as the long value root and fixed column 3
                            // as the long value id on the owning table.
                            if (m_appVariables.m_hshEDBTable.Contains(l_iTableId))
                            {
                                l_objEDBTable = (EdbTable)m_appVariables.m_hshEDBTable[l_iTableId];
                                l_objEDBTable.m_i32LongValueRoot = l_ilColType;
                                l_objEDBTable.m_i32LongValueId = l_iforColId;
                                break;
                            }
                            l_objEDBTable = new EdbTable(m_appVariables);
                            l_objEDBTable.m_i32TableId = l_iTableId;
                            l_objEDBTable.m_arlColumns = new ArrayList();
                            l_objEDBTable.m_arlVarColumns = new ArrayList();
                            l_objEDBTable.m_arlColIdx = new ArrayList();
                            l_objEDBTable.m_arlVarColIdx = new ArrayList();
                            l_objEDBTable.m_hshTaggedColumns = new Hashtable();
                            l_objEDBTable.m_hshAllColumns = new Hashtable();
                            l_objEDBTable.m_hshVarColumns = new Hashtable();
                            m_appVariables.m_hshEDBTable.Add(l_objEDBTable.m_i32TableId, l_objEDBTable);

                        }
                isRecFound = true;
            }
            catch (Exception)
            {
            }
            finally
            {
                if (l_objReader != null)
                {
                    l_objReader.Close();
                    l_objReader = null;
                }
                if (l_objStream != null)
                {
                    l_objStream.Close();
                    l_objStream = null;
                }
                l_by = null;
                l_by3 = null;
                temp = null;
            }
            return isRecFound;
        }

        /// <summary>
        /// Returns data types based withtheir enum
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private string GetDatatype(int p_i32TypeId)
        {
            // Maps a numeric column type id to its JET column type name. Ids 0 to 17 each have a
            // name, and any other id returns an empty string. GetMSysObjectRecord stores this name
            // as the column's type string next to the raw id.
            switch (p_i32TypeId)
            {
                case 0:
                    return "JET_coltypNil";

                case 1:
                    return "JET_coltypBit";

                case 2:
                    return "JET_coltypUnsignedByte";

                case 3:
                    return "JET_coltypShort";

                case 4:
                    return "JET_coltypLong";

                case 5:
                    return "JET_coltypCurrency";

                case 6:
                    return "JET_coltypIEEESingle";

                case 7:
                    return "JET_coltypIEEEDouble";

                case 8:
                    return "JET_coltypDateTime";

                case 9:
                    return "JET_coltypBinary";

                case 10:
                    return "JET_coltypText";

                case 11:
                    return "JET_coltypLongBinary";

                case 12:
                    return "JET_coltypLongText";

                case 13:
                    return "JET_coltypSLV";

                case 14:
                    return "JET_coltypUnsignedLong";

                case 15:
                    return "JET_coltypLongLong";

                case 16:
                    return "JET_coltypGUID";

                case 17:
                    return "JET_coltypUnsignedShort";

                default:
                    return "";
            }
        }
        #endregion
    }
}
