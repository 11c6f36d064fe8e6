/*
 * Finds a single record in a table's B+ tree by its hex key, and reads long-value records from
 * leaf pages. FindRecord turns the caller's record index into a search key, picks a table from the
 * shared ApplicationVariables maps, and finds up to two candidate leaf pages. It gets them either
 * from the prebuilt leaf-page collection (advance scan) or by walking the tree from the table's
 * root page. ReadLeafPageGivenRecordKey and both GetLongLeafPageRecGivenIdxKey overloads then walk
 * a leaf page's tag array the same way. Tag 0 supplies the common key prefix, and every later
 * tag's full key is rebuilt by GetLocalPageKey and compared with the search key. Errors are logged
 * and swallowed, so callers only see a false or empty result.
 */
#region

using System;
using System.IO;
using EdbEngine;
using Oyster.Math;
#endregion

namespace PrinoVex.Recovery.Edb
{
    internal partial class EdbTable
    {
        /// <summary>
        /// Builds the search key, finds the candidate leaf pages and reads the matching record,
        /// returning true only when ReadLeafPageGivenRecordKey matches a key on one of them.
        /// p_objParam is put on the table as m_objParam for the duration of the read and cleared
        /// again in the finally block, so read code that uses that field only sees it during this
        /// call.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static bool FindRecord(string p_strTableName, string p_strRecordIndex, ref MsgParam p_objParam, ref string p_strType, ApplicationVariables p_appVariables)
        {
            bool blRecFound = false;
            string strRecIdx = "";
            int i32TabId = 0;
            EdbTable objEdbTbl = null;
            int i32LeafPgNo = 0;
            int i32LeafPgNo2 = 0;
            B_PlusTree objBTree = null;
            LeafNodeDictionaryCollection<IntX, int> objLeafRecs2 = null;

            try
            {
                // A raised stop event ends the search before any key or table work is done.
                if (p_appVariables.isStopEventRaised)
                    return false;
                // Only the part after the last dash is kept, so "ABC-0012" becomes "0012"; an
                // index without a dash is used unchanged.
                if (p_strRecordIndex.Contains("-"))
                {
                    p_strRecordIndex = p_strRecordIndex.Remove(0, (p_strRecordIndex.LastIndexOf("-")) + 1);
                }
                // For formats other than EXCHANGE2013 the key gets a "7F" prefix, plus a "08"
                // suffix unless pages are 32768 bytes. With 8192-byte pages "0012" becomes
                // "7F001208"; with 32768-byte pages it becomes "7F0012".
                if (p_appVariables.m_formatVersion != (int)EdbEngine.FormatVersion.EXCHANGE2013)
                {
                    if (p_appVariables.m_intPageSize == 32768)
                        strRecIdx = "7F" + p_strRecordIndex;
                    else
                        strRecIdx = "7F" + p_strRecordIndex + "08";
                }
                else
                    strRecIdx = p_strRecordIndex;

               ObjectHolder.m_objLogFile.Info("Find!!!");
               ObjectHolder.m_objLogFile.Info("Wrapper Test Statement");
               ObjectHolder.m_objLogFile.Info("Wrapper " + strRecIdx);

                // An unknown table name is reported through the EdbException path and the method
                // returns false, before any hashtable cast is attempted.
                if (p_appVariables.m_hshTabNameMap.Contains(p_strTableName) == false)
                    throw new EdbException(3758096535U, "Could not find " + p_strTableName + " table");

                //Get the Table entry from hash table giver tablename
                i32TabId = (int)p_appVariables.m_hshTabNameMap[p_strTableName];

                // Read the table
                objEdbTbl = (EdbTable)p_appVariables.m_hshEDBTable[i32TabId];
                objBTree = new B_PlusTree(p_appVariables);
                // This is set before any page is read so that the table's record-reading code can
                // use the caller's parameter object.
                objEdbTbl.m_objParam = p_objParam;

                if (p_appVariables.m_hshTabNameMap.Contains(p_strTableName) == true)
                {
                    //Begin searching
                    if (p_appVariables.m_bIsAdvanceScan)
                    {
                        if (p_strTableName == "Msg")
                           ObjectHolder.m_objLogFile.Info("Msg found!!!");
                        // In advance scan the table id selects the leaf-page collection built
                        // earlier for this table, so the tree is not read again.
                        objLeafRecs2 = (LeafNodeDictionaryCollection<IntX, int>)p_appVariables.m_hshLeafPages[i32TabId];
                        // The hex key is parsed as a base-16 big integer, and Search returns two
                        // candidate leaf page numbers through its out parameters.
                        objLeafRecs2.Search(IntX.Parse(strRecIdx, 16), out i32LeafPgNo, out i32LeafPgNo2);
                    }
                    else
                    {
                        if (p_strTableName == "Msg")
                           ObjectHolder.m_objLogFile.Info("Msg found!!!");
                        // Without advance scan the table is read first, so that m_i32RootPgNo is
                        // set before the tree descent starts from it.
                        objEdbTbl.ReadTable(false);
                        ObjectHolder.m_objLogFile.Info("Search root " + objEdbTbl.m_i32RootPgNo.ToString());
                        // SearchLeafPage takes the key by ref, so strRecIdx may have changed when
                        // it is compared on the leaf page below.
                        i32LeafPgNo = objBTree.SearchLeafPage(objEdbTbl.m_i32RootPgNo, ref strRecIdx);
                        ObjectHolder.m_objLogFile.Info("Rec found " + p_strTableName + " page " + i32LeafPgNo.ToString());
                        // A leaf page number of 0 means the descent found no page; this is turned
                        // into an EdbException, which is logged, and the method returns false.
                        if (i32LeafPgNo == 0)
                            throw new EdbException(3758096393U, "Could not find record with key " + p_strRecordIndex);
                    }
                    // The first candidate page is searched first, and the second candidate is read
                    // only when it gave no match.
                    blRecFound = objEdbTbl.ReadLeafPageGivenRecordKey(i32LeafPgNo, ref strRecIdx, ref objBTree, ref p_strType);
                    if (blRecFound == false)
                    {
                            blRecFound = objEdbTbl.ReadLeafPageGivenRecordKey(i32LeafPgNo2, ref strRecIdx, ref objBTree, ref p_strType);                            
                    }
                    
                }
                else
                {
                    switch (p_strTableName)
                    {
                        case "Msg":
                            throw new EdbException(3758096535U, "Could not find " + p_strTableName + " table");

                        default:
                            throw new EdbException(3758096392U, "Could not find " + p_strTableName + " table");
                    }

                }
            }
            catch (EdbException objEx)
            {
                // Every exception is logged here and then swallowed, so blRecFound stays false for
                // any failure before or during the leaf read.
                ObjectHolder.m_objLogFile.Info(objEx.m_uintErrorCode.ToString() + " : " + objEx.m_strErrorMsg);
                ObjectHolder.m_objLogFile.Info(objEx.Message);
                ObjectHolder.m_objLogFile.Info(objEx.StackTrace.ToString());
            }
            catch (Exception objException)
            {
                ObjectHolder.m_objLogFile.Info(objException.Message);
                ObjectHolder.m_objLogFile.Info(objException.StackTrace);
            }
            finally
            {
                // The parameter object is detached in all cases, so a later lookup on the same
                // cached table does not see it.
                if (objEdbTbl != null)
                {
                    objEdbTbl.m_objParam = null;
                }
            }
            return blRecFound;
        }

        /// <summary>
        /// Works like the overload above but does not strip a dashed prefix, does not check the
        /// stop event and does not set m_objParam. It reads the table only when its page list is
        /// still unloaded, and it logs when neither candidate page holds the key.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static bool FindRecord(string p_strTableName, string p_strRecordIndex, ref string p_strType, ApplicationVariables p_appVariables)
        {
            #region -- Local variables --

            //Local variables
            bool blRecFound = false;
            string strRecIdx = "";
            int i32TabId = 0;
            EdbTable objEdbTbl = null;
            int i32LeafPgNo = 0;
            int i32LeafPgNo2 = 0;
            B_PlusTree objBTree = null;
            LeafNodeDictionaryCollection<IntX, int> objLeafRecs2 = null;
            #endregion

            try
            {
                // Builds the key the same way as the other overload: "0012" gives "7F001208", or
                // "7F0012" with 32768-byte pages, and is left unchanged for EXCHANGE2013.
                if (p_appVariables.m_formatVersion != (int)EdbEngine.FormatVersion.EXCHANGE2013)
                {
                    if (p_appVariables.m_intPageSize == 32768)
                        strRecIdx = "7F" + p_strRecordIndex;
                    else
                        strRecIdx = "7F" + p_strRecordIndex + "08";
                }
                else
                    strRecIdx = p_strRecordIndex;

                // The table id is read before the name is checked. For a missing name the
                // Hashtable indexer returns null, and unboxing it to int throws
                // NullReferenceException, which the general catch logs, so the method returns
                // false.
                i32TabId = (int)p_appVariables.m_hshTabNameMap[p_strTableName];

                objEdbTbl = (EdbTable)p_appVariables.m_hshEDBTable[i32TabId];


                if (p_strTableName == "Msg")
                    ObjectHolder.m_objLogFile.Info("Wrapper " + strRecIdx);
                if (p_appVariables.m_hshTabNameMap.Contains(p_strTableName) == true)
                {
                    objBTree = new B_PlusTree(p_appVariables);
                    if (p_appVariables.m_bIsAdvanceScan)
                    {
                        if (p_strTableName == "Msg")
                           ObjectHolder.m_objLogFile.Info("Msg found!!!");
                        i32TabId = (int)p_appVariables.m_hshTabNameMap[p_strTableName];

                        objLeafRecs2 = (LeafNodeDictionaryCollection<IntX, int>)p_appVariables.m_hshLeafPages[i32TabId];
                        objLeafRecs2.Search(IntX.Parse(strRecIdx, 16), out i32LeafPgNo, out i32LeafPgNo2);
                    }
                    else
                    {
                        if (p_strTableName == "Msg")
                           ObjectHolder.m_objLogFile.Info("Found!!!");
                        // A table whose page list is already loaded is reused as it is, and
                        // ReadTable only runs when that list is null.
                        if (objEdbTbl.m_arlPages == null)
                        {
                            objEdbTbl.ReadTable(false);
                        }
                        if (p_strTableName == "Msg")
                           ObjectHolder.m_objLogFile.Info("Root " + objEdbTbl.m_i32RootPgNo.ToString());
                        // The descent starts at the root page number set by ReadTable or by an
                        // earlier read, and 0 means no leaf page was found.
                        i32LeafPgNo = objBTree.SearchLeafPage(objEdbTbl.m_i32RootPgNo, ref strRecIdx);
                        if (i32LeafPgNo == 0)
                            throw new EdbException(3758096393U, "Could not find record with key " + p_strRecordIndex);
                    }
                    // The second candidate is only tried after the first page reports no match.
                    blRecFound = objEdbTbl.ReadLeafPageGivenRecordKey(i32LeafPgNo, ref strRecIdx, ref objBTree, ref p_strType);
                    if (blRecFound == false)
                    {
                        blRecFound = objEdbTbl.ReadLeafPageGivenRecordKey(i32LeafPgNo2, ref strRecIdx, ref objBTree, ref p_strType);
                        if (blRecFound == false)
                        {
                           ObjectHolder.m_objLogFile.Info("Record not found in second page also...");
                        }
                    }
                }
                else
                {
                    switch (p_strTableName)
                    {
                        case "Msg":
                            throw new EdbException(3758096535U, "Could not find " + p_strTableName + " table");

                        default:
                            throw new EdbException(3758096392U, "Could not find " + p_strTableName + " table");
                    }

                }
            }
            catch (EdbException objEx)
            {
                ObjectHolder.m_objLogFile.Info(objEx.m_uintErrorCode.ToString() + " : " + objEx.m_strErrorMsg);
                ObjectHolder.m_objLogFile.Info(objEx.Message);
                ObjectHolder.m_objLogFile.Info(objEx.StackTrace.ToString());
            }
            catch (Exception objException)
            {
                ObjectHolder.m_objLogFile.Info(objException.Message);
                ObjectHolder.m_objLogFile.Info(objException.StackTrace);
            }
            return blRecFound;
        }

        #region -- ReadLeafPageGivenRecordKey(...) --

        /// <summary>
        /// This function searches the given leaf page for the
        /// record with the search key and reads that record
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool ReadLeafPageGivenRecordKey(int f_intPageNo, ref string f_strSearchKey, ref B_PlusTree p_objTree, ref string f_strType)
        {
            //Local Variables
            bool blRecFound = false;
            // Walks the tags of one leaf page and reads the first record whose rebuilt key equals
            // f_strSearchKey. It returns GetTableRecord's result, or false when the page has no
            // such key or a stop event is raised. f_strType is passed through to GetTableRecord by
            // ref.
            EdbPage objLeafPg = m_appVariables.m_objHelper.GetEdbPageInstance(f_intPageNo, m_appVariables);
            // The tag array is read backwards from the end of the page body, 4 bytes per tag. With
            // a body size of 100, tag 0 is read at offset 96 and tag 1 at offset 92.
            int intLeafPageBodyLen = 4;
            int i = 0;
            short intRecOffset = 0;
            short sizRecord = 0;
            short intTagFlag = 0;
            Stream objPgStrm = null;
            BinaryReader objPgReader = null;
            byte[] chSlotFlags = new byte[4];
            byte[] pageBody = objLeafPg.pageBody;
            string strCommonKey = "";
            string strLocalKey = "";

            try
            {
                objPgStrm = new MemoryStream(pageBody);
                objPgReader = new BinaryReader(objPgStrm);

                //Iterate through the page tags
                while (i < objLeafPg.m_pgHead.TagMicFree)
                {
                    try
                    {
                        // The stop event is checked for each tag, so a long page can be abandoned
                        // partway through.
                        if (m_appVariables.isStopEventRaised)
                        {
                            break;
                        }

                        //Read Offset, Flag and Size of the tag
                        objPgReader.BaseStream.Seek(m_appVariables.m_intPgBodySize - intLeafPageBodyLen, SeekOrigin.Begin);
                        // The 4 tag bytes are decoded by ScanPageTag into a record offset, a flag
                        // and a size; a tag it rejects is skipped.
                        chSlotFlags = objPgReader.ReadBytes(4);
                        if (ScanPageTag(ref chSlotFlags, out intRecOffset, out intTagFlag, out sizRecord, m_appVariables.m_intPageSize))
                        {
                            // Tags whose offset does not lie within the page size are skipped, so
                            // that no record read starts outside the page.
                            if (intRecOffset < m_appVariables.m_intPageSize)
                            {
                                // Tag 0 holds no record to match; it only gives the common key
                                // that later tags prefix with part of their key.
                                if (i == 0)
                                {
                                    //Gets the prefix of all the records in the page
                                    strCommonKey = p_objTree.GetCommonPageKey(ref pageBody, intRecOffset, intTagFlag, sizRecord);
                                }
                                else
                                {
                                    strLocalKey = GetLocalPageKey(ref objLeafPg, ref intRecOffset, ref intTagFlag, ref sizRecord, ref strCommonKey);
                                    // When the search key carries the "08" suffix added by
                                    // FindRecord, the local key is extended to match. Search
                                    // "7F001208" (8 chars) against local "7F0012" (6 chars)
                                    // compares "7F001208".
                                    if (f_strSearchKey.Length == strLocalKey.Length + 2)
                                    {
                                        strLocalKey += "08";
                                    }
                                    // The comparison is an exact ordinal string match of hex text,
                                    // so both keys must use the same letter case and zero padding.
                                    if (f_strSearchKey == strLocalKey)
                                    {
                                        blRecFound = GetTableRecord(ref objLeafPg, ref intRecOffset, ref intTagFlag, ref sizRecord, ref f_strType, f_intPageNo);
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception objException)
                    {
                        // An error on one tag is logged and the loop goes on to the next tag,
                        // because the counters below are updated outside this try.
                        ObjectHolder.m_objLogFile.Info(objException.Message);
                        ObjectHolder.m_objLogFile.Info(objException.StackTrace);
                    }
                    // Moving 4 bytes further back selects the next tag, and i counts tags up to
                    // the page's TagMicFree value.
                    intLeafPageBodyLen += 4;
                    i++;
                }//End of while
            }
            catch (Exception objException)
            {
                ObjectHolder.m_objLogFile.Info(objException.Message);
                ObjectHolder.m_objLogFile.Info(objException.StackTrace);
            }
            finally
            {
                if (objPgStrm != null)
                {
                    objPgStrm.Close();
                    objPgStrm = null;
                }

                if (objPgReader != null)
                {
                    objPgReader.Close();
                    objPgReader = null;
                }
                chSlotFlags = null;
                pageBody = null;
            }
            return blRecFound;
        }

        #endregion -- ReadLeafPageGivenRecordKey(...) --

		#region -- GetLocalPageKey(...) --
       
        /// <summary>
        /// This function gets the local page key on the
        /// basis of the values of parameters passed to 
        /// this function
        /// </summary>
        /// <returns>A string indentifying the local page key</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string GetLocalPageKey(ref EdbPage objEdbPg, ref short p_intRecOffset, ref short p_i16TagFlg, ref short p_i16Size, ref string m_strCommonKey)
        {
            //Local variables
            short i16CommPrefKeySize = 0;
            // Rebuilds the full hex key of the record at p_intRecOffset from its own key bytes and
            // a prefix of m_strCommonKey. It returns an empty string when no bytes are read or an
            // error occurs before the key is assembled.
            short strKeySize = 0;
            byte[] chKeys = null;
            byte[] bTemp = null;
            string strTemp = "";
            string strKey = "";
            Stream pageStream = null;
            Stream strmLocalBytes = null;
            BinaryReader pageReader = null;
            BinaryReader bReader = null;
            try
            {
                pageStream = new MemoryStream(objEdbPg.pageBody);
                pageReader = new BinaryReader(pageStream);
                pageReader.BaseStream.Seek(p_intRecOffset, SeekOrigin.Begin);
                // Up to p_i16Size bytes are copied from the record offset, and all further reads
                // use this local copy rather than the page stream.
                bTemp = pageReader.ReadBytes(p_i16Size);

                //Only if any bytes were read
                if (bTemp.Length != 0)
                {
                    //Initializes the memory stream and binary reader
                    strmLocalBytes = new MemoryStream(bTemp);
                    bReader = new BinaryReader(strmLocalBytes);

                    // With 32768- or 16384-byte pages the tag flag comes from the record's first 2
                    // bytes, via GetPageTagFlag, and replaces the caller's flag by ref.
                    if ((m_appVariables.m_intPageSize == 32768) || (m_appVariables.m_intPageSize == 16384))
                    {
                        ushort ui16PgTagFlag = bReader.ReadUInt16();
                        p_i16TagFlg = (short)GetPageTagFlag(ref ui16PgTagFlag);
                        // The stream is moved back 2 bytes so that the same bytes are then read
                        // again as the key-size field(s) below.
                        bReader.BaseStream.Position = bReader.BaseStream.Position - 2;
                    }

                    //Determine if the prefix exists
                    if ((short)(p_i16TagFlg & 4) == 4)
                        i16CommPrefKeySize = (short)(bReader.ReadInt16() & 8191);// The first two bytes are the common key size
                    //Read the remaining
                    strKeySize = (short)(bReader.ReadInt16() & 8191);
                    if (strKeySize < 0)
                        throw new EdbException(3758096388U, "Invalid key-size value in record");

                    //Read the key value
                    if (strKeySize != 0)
                    {
                        // When flag bit 4 is set, the first Int16 masked to its low 13 bits is the
                        // common prefix length in bytes, and the next masked Int16 is the local
                        // key length.
                        chKeys = bReader.ReadBytes(strKeySize);
                        // The key bytes become uppercase hex without separators: {0x7F, 0x01}
                        // gives "7F-01", which becomes "7F01".
                        strTemp = BitConverter.ToString(chKeys);
                        strTemp = strTemp.Replace("-", "");
                    }
                    //If common key size > 0, then prepend it
                    if (i16CommPrefKeySize != 0)
                        strKey = m_strCommonKey.Substring(0, i16CommPrefKeySize * 2);
                    //Join the strTemp and strKeyValue
                    strKey = strKey + strTemp;
                }
            }

            catch (EdbException objEx)
            {
                ObjectHolder.m_objLogFile.Info("Error :" + objEx.m_uintErrorCode.ToString() + " " + objEx.m_strErrorMsg);
                ObjectHolder.m_objLogFile.Info(objEx.StackTrace.ToString());
            }
            catch (Exception objException)
            {
                ObjectHolder.m_objLogFile.Error(objException.Message);
                ObjectHolder.m_objLogFile.Error(objException.StackTrace);
            }
            finally
            {
                chKeys = null;
                bTemp = null;

                if (pageStream != null)
                {
                    pageStream.Close();
                    pageStream = null;
                }

                if (bReader != null)
                {
                    bReader.Close();
                    bReader = null;
                }

                if (strmLocalBytes != null)
                {
                    strmLocalBytes.Close();
                    strmLocalBytes = null;
                }

                if (pageReader != null)
                {
                    pageReader.Close();
                    pageReader = null;
                }
            }
            // A common prefix of 3 bytes takes the first 6 hex characters of m_strCommonKey and
            // puts them before the local hex; a common key shorter than that throws, which is
            // logged, and the result is then empty.
            return strKey;
        }

        #endregion -- GetLocalPageKey(...) --

        #region -- GetLongLeafPageRecGivenIdxKey(...) --
        /// <summary>
        /// This function searchs for a leaf page record with the 
        /// strSearchKey key
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool GetLongLeafPageRecGivenIdxKey(int p_intPageNo, ref string p_strSearchKey, ref B_PlusTree p_objTree, ref string p_strColType, ref bool p_blIsCompressed, string p_strColName, out int p_intLongValSize, out string p_strData)
        {
            //Local Variables
            bool blSucceed = false;
            // The out values start empty and 0, so a search without a match returns false with no
            // data.
            p_strData = "";
            p_intLongValSize = 0;
            Stream objPgStrm = null;
            BinaryReader objPgReader = null;
            byte[] chSlotFlags = null;
            byte[] pageBody = null;

            try
            {
                // The leaf page is loaded here by page number, while the other overload receives
                // an already loaded page.
                EdbPage objLeafPg = m_appVariables.m_objHelper.GetEdbPageInstance(p_intPageNo,m_appVariables);
                int intLeafPageBodyLen = 4;
                int i = 0;
                short intRecOffset = 0;
                short intTagFlag = 0;
                short sizRecord = 0;

                chSlotFlags = new byte[4];
                pageBody = objLeafPg.pageBody;
                string strFirstFixedKey = "";
                string p_strSubKey = "";
                objPgStrm = new MemoryStream(pageBody);
                objPgReader = new BinaryReader(objPgStrm);


                //Iterate through the page tags
                while (i < objLeafPg.m_pgHead.TagMicFree)
                {
                    try
                    {
                        //Read Offset, Flag and Size of the tag

                        objPgReader.BaseStream.Seek(m_appVariables.m_intPgBodySize - (intLeafPageBodyLen), System.IO.SeekOrigin.Begin);
                        chSlotFlags = objPgReader.ReadBytes(4);
                        // The tags are decoded and filtered in the same way as in
                        // ReadLeafPageGivenRecordKey, tag 0 giving the common key.
                        if (ScanPageTag(ref chSlotFlags, out intRecOffset, out intTagFlag, out sizRecord, m_appVariables.m_intPageSize))
                        {
                            if (intRecOffset < m_appVariables.m_intPageSize)
                            {
                                if (i == 0)
                                {
                                    //Gets the prefix of all the records in the page
                                    strFirstFixedKey = p_objTree.GetCommonPageKey(ref pageBody, intRecOffset, intTagFlag, sizRecord);
                                }
                                else
                                {
                                    //Get key 
                                    p_strSubKey = GetLocalPageKey(ref objLeafPg, ref intRecOffset, ref intTagFlag, ref sizRecord, ref strFirstFixedKey);
                                    // For the table named "1-23" every rebuilt key is logged.
                                    if (m_strTableName == "1-23")
                                    {
                                        ObjectHolder.m_objLogFile.Info("Full Key ->" + p_strSubKey);
                                    }
                                    // Shorter keys are left-padded with zeros up to the search
                                    // key's length: "1A" against "001A" becomes "001A". Keys that
                                    // are longer or of equal length are not changed.
                                    if (p_strSubKey.Length < p_strSearchKey.Length)
                                    {
                                        while (p_strSubKey.Length != p_strSearchKey.Length)
                                        {
                                            p_strSubKey = "0" + p_strSubKey;

                                        }
                                    }
                                    if (p_strSearchKey == p_strSubKey)
                                    {
                                        // The long value is read as a string, and its size and
                                        // compressed flag come back through the ref parameters.
                                        p_strData = GetLongValueRecord(ref objLeafPg, ref intRecOffset, ref intTagFlag, ref sizRecord, ref p_strColType, ref p_intLongValSize, ref p_blIsCompressed, p_strColName);
                                        blSucceed = true;
                                        break;
                                    }
                                }
                            }
                        }
                        // Here the counters are updated inside the try, so an exception on any tag
                        // ends the walk through the break below instead of skipping that tag.
                        intLeafPageBodyLen += 4;
                        i++;
                    }
                    catch (Exception objException)
                    {
                        ObjectHolder.m_objLogFile.Info(objException.Message);
                        ObjectHolder.m_objLogFile.Info(objException.StackTrace);
                        break;
                    }
                }//End of while
            }
            catch (Exception objException)
            {
                ObjectHolder.m_objLogFile.Info(objException.Message);
                ObjectHolder.m_objLogFile.Info(objException.StackTrace);
            }
            finally
            {
                if (objPgStrm != null)
                {
                    objPgStrm.Close();
                    objPgStrm = null;
                }

                if (objPgReader != null)
                {
                    objPgReader.Close();
                    objPgReader = null;
                }
                chSlotFlags = null;
                pageBody = null;
            }
            return blSucceed;
        }

        /// <summary>
        /// This function searchs for a leaf page record with the 
        /// strSearchKey key
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool GetLongLeafPageRecGivenIdxKey(ref EdbPage f_objLeafPg, int p_intPageNo, ref string p_strSearchKey, ref B_PlusTree p_objTree, ref string p_strColType, ref bool p_blIsCompressed, string p_strColName, out int p_intLongValSize, out string p_strData, out byte[] p_longData, bool p_bIsChunkOfSameData)
        {
            //Local Variables
            bool blSucceed = false;
            // Same tag walk as the overload above, but on the page passed in by ref. For binary
            // column types it also returns the raw bytes through p_longData.
            p_strData = "";
            p_intLongValSize = 0;
            Stream objPgStrm = null;
            BinaryReader objPgReader = null;
            byte[] chSlotFlags = null;
            byte[] pageBody = null;
            byte[] data = null;

            try
            {
                int intLeafPageBodyLen = 4;
                int i = 0;
                short intRecOffset = 0;
                short intTagFlag = 0;
                short sizRecord = 0;

                chSlotFlags = new byte[4];
                // The page body comes from the caller's EdbPage, so this method does no page
                // loading of its own.
                pageBody = f_objLeafPg.pageBody;
                string strKey = "";
                string strSubKey = "";

                objPgStrm = new MemoryStream(pageBody);
                objPgReader = new BinaryReader(objPgStrm);


                //Iterate through the page tags
                while (i < f_objLeafPg.m_pgHead.TagMicFree)
                {
                    try
                    {
                        //Read Offset, Flag and Size of the tag

                        objPgReader.BaseStream.Seek(m_appVariables.m_intPgBodySize - (intLeafPageBodyLen), System.IO.SeekOrigin.Begin);
                        chSlotFlags = objPgReader.ReadBytes(4);
                        if (ScanPageTag(ref chSlotFlags, out intRecOffset, out intTagFlag, out sizRecord, m_appVariables.m_intPageSize))
                        {
                            if (intRecOffset < m_appVariables.m_intPageSize)
                            {
                                if (i == 0)
                                {
                                    //Gets the prefix of all the records in the page
                                    strKey = p_objTree.GetCommonPageKey(ref pageBody, intRecOffset, intTagFlag, sizRecord);
                                }
                                else
                                {
                                    //Get key 
                                    strSubKey = GetLocalPageKey(ref f_objLeafPg, ref intRecOffset, ref intTagFlag, ref sizRecord, ref strKey);
                                    if (m_strTableName == "1-23")
                                    {
                                        ObjectHolder.m_objLogFile.Info("Full Key ->" + strSubKey);
                                    }
                                    // The rebuilt key is zero-padded on the left to the search
                                    // key's length before comparing, as in the other overload.
                                    if (strSubKey.Length < p_strSearchKey.Length)
                                    {
                                        while (strSubKey.Length != p_strSearchKey.Length)
                                        {
                                            strSubKey = "0" + strSubKey;
                                        }
                                    }
                                    if (p_strSearchKey == strSubKey)
                                    {
                                        // Only the column types "JET_coltypBinary" and
                                        // "JET_coltypLongBinary" take the byte path, which also
                                        // gives back the raw data and passes p_bIsChunkOfSameData
                                        // through.
                                        if (p_strColType == "JET_coltypBinary" || p_strColType == "JET_coltypLongBinary")
                                        {
                                            // The byte reader also returns a string, and its byte
                                            // output is held in data until the finally block.
                                            p_strData = GetLongValueRecordInBytes(ref f_objLeafPg, ref intRecOffset, ref intTagFlag, ref sizRecord, ref p_strColType, ref p_intLongValSize, ref p_blIsCompressed, p_strColName, out data, p_bIsChunkOfSameData);
                                        }
                                        else
                                        {
                                            p_strData = GetLongValueRecord(ref f_objLeafPg, ref intRecOffset, ref intTagFlag, ref sizRecord, ref p_strColType, ref p_intLongValSize, ref p_blIsCompressed, p_strColName);
                                        }
                                        blSucceed = true;
                                        break;
                                    }
                                }
                            }
                        }
                        intLeafPageBodyLen += 4;
                        i++;
                    }
                    catch (Exception objException)
                    {
                        ObjectHolder.m_objLogFile.Info(objException.Message);
                        ObjectHolder.m_objLogFile.Info(objException.StackTrace);
                        // An exception on any tag stops the walk, and blSucceed keeps its value
                        // from before.
                        break;
                    }
                }//End of while
            }
            catch (Exception objException)
            {
                ObjectHolder.m_objLogFile.Info(objException.Message);
                ObjectHolder.m_objLogFile.Info(objException.StackTrace);
            }
            finally
            {
                if (objPgStrm != null)
                {
                    objPgStrm.Close();
                    objPgStrm = null;
                }

                if (objPgReader != null)
                {
                    objPgReader.Close();
                    objPgReader = null;
                }
                chSlotFlags = null;
                pageBody = null;
                // The out byte array is assigned in finally, so it is always set: null unless a
                // binary column matched and its reader produced bytes.
                p_longData = data;
            }
            return blSucceed;
        }

        #endregion
    }
}
