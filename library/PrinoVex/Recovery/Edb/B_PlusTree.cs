/*
 * Finds the leaf pages of a tree of database pages. TraverseBTree descends from a root page with
 * ReadBranchPageAdvance, which reads each page's tag array, decodes branch records with
 * GetBranchPageRecord and recurses into child pages. TraverseLinkList then adds pages reached
 * through previous and next page links. SearchLeafPage instead follows one path, taking the first
 * record whose key is greater than a hex search key. Pages come from the helper in m_appVariables,
 * whose sizes fix where tags sit and whose stop flag ends loops early, and the recursive methods
 * share m_setBranchPath to stop on cycles.
 */
using System;
using System.IO;
using System.Collections;
using Microsoft.Win32;
using System.Diagnostics;
using System.Runtime.InteropServices;
using log4net;
using log4net.Config;
using Oyster.Math;
using System.Collections.Generic;
namespace PrinoVex.Recovery.Edb
{
    class B_PlusTree
    {
        /// <summary>
        /// Shared settings and services: the page-loading helper, the page and body sizes that
        /// place the tag array, and the stop flag checked in several of the loops.
        /// </summary>
        EdbEngine.ApplicationVariables m_appVariables;
        public string m_strEdbPath;
        public bool boolLeafFound;
        /// <summary>
        /// Page numbers on the current recursion path, shared by ReadBranchPageAdvance,
        /// ReadBranchPage and SearchLeafPage. Each adds its page on entry and removes it in finally
        /// only if that call added it, so a cycle in child pointers ends with an empty list or 0
        /// instead of endless recursion.
        /// </summary>
        private readonly HashSet<int> m_setBranchPath = new HashSet<int>();
        /// <summary>
        /// Static logger used by TraverseBTree to record failures of the whole walk.
        /// </summary>
        internal static log4net.ILog m_objLogFile = log4net.LogManager.GetLogger("");

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="p_appVariables">ApplicationVariables Instance</param>
        internal B_PlusTree(EdbEngine.ApplicationVariables p_appVariables)
        {
            m_appVariables = p_appVariables;
            boolLeafFound = false;
        }

        /// <summary>
        /// Collects the leaf pages below the root page and follows their linked list.
        /// </summary>
        /// <param name="p_intRootId">Root page number</param>
        internal ArrayList TraverseBTree(int p_intRootId)
        {
            ArrayList objArrayList = null;
            try
            {
                objArrayList = ReadBranchPageAdvance(p_intRootId);
                // The link walk appends pages to the same list in place. Its bool result is
                // ignored, so a failed walk still returns the leaves found by the descent.
                TraverseLinkList(ref objArrayList);
            }
            catch (Exception e)
            {
                // Errors are logged, and whatever list was assigned so far is returned; that list
                // is null if the first call failed.
                m_objLogFile.Error(e.Message);
                m_objLogFile.Error(e.StackTrace);
            }
            return objArrayList;
        }

        /// <summary>
        /// Lists the children of one branch page that carry both flag bits of 2050, the same test
        /// the descent uses to recognise a leaf. It does not recurse, and any exception is
        /// swallowed so the caller gets the list built so far.
        /// </summary>
        private ArrayList ReadParentOfLeaf(int p_intPage)
        {
            ArrayList objArrayList = null;
            int count = 1;
            try
            {
                objArrayList = new ArrayList();
                EdbPage objPage = m_appVariables.m_objHelper.GetEdbPageInstance(p_intPage, m_appVariables);
                // Tags are 4 bytes each, stored backwards from the end of the page body, with tag
                // i at m_intPgBodySize - 4*(i+1). Starting at 8 with count 1 skips tag 0, so with
                // TagMicFree 4, tags 1 to 3 are read at body size minus 8, 12 and 16.
                int offset = 8;
                Int16 i16TagOff = 0;
                Int16 i16Size = 0;
                Int16 i16TagFlag = 0;
                byte[] btTemp = new byte[4];
                byte[] btPage = (byte[])objPage.pageBody;
                Stream stream = new MemoryStream(btPage);
                BinaryReader br = new BinaryReader(stream);
                while (count < objPage.m_pgHead.TagMicFree)
                {
                    br.BaseStream.Seek(m_appVariables.m_intPgBodySize - offset, SeekOrigin.Begin);
                    btTemp = br.ReadBytes(4);
                    i16TagOff = 0;
                    if (EdbTable.ScanPageTag(ref btTemp, out i16TagOff, out i16TagFlag, out i16Size, m_appVariables.m_intPageSize))
                    {
                        // A zero offset, or one at or beyond the page size, is skipped rather than
                        // read as a record.
                        if (i16TagOff < m_appVariables.m_intPageSize && i16TagOff > 0)
                        {
                            BranchRecord objBrnRecord = GetBranchPageRecord(ref                 btPage, i16TagOff, ref i16TagFlag, i16Size);
                            EdbPage objChildPage = m_appVariables.m_objHelper.GetEdbPageInstance(objBrnRecord.m_intChildPgNo, m_appVariables);
                            // 2050 is 2048 plus 2, and both bits must be set for the child to be
                            // listed.
                            if ((objChildPage.m_pgHead.Flags & 2050) == 2050)
                            {
                                objArrayList.Add(objBrnRecord.m_intChildPgNo);
                            }                            
                        }
                    }
                    offset += 4;
                    count++;
                }

            }
            catch (Exception e)
            {

            }
            return objArrayList;
        }



        /// <summary>
        /// Extends a list of leaf pages in place by following page links. For each entry it walks
        /// PreviousPageNumber back until 0 or a page already listed, appending each new page.
        /// Because appended pages lie beyond index, the for loop later visits them too. It returns
        /// true unless an exception occurs, including when the list is null.
        /// </summary>
        internal bool TraverseLinkList(ref ArrayList p_objPglst)
        {

            EdbPage objPage = new EdbPage();
            int intPreviousPage = 0;
            int intNextPage = 0;
            bool boolRet = false;
            try
            {
                try
                {
                    if (p_objPglst != null)
                    {
                        for (int index = 0; index < p_objPglst.Count; index++)
                        {
                            intPreviousPage = 0;
                            intNextPage = 0;

                            // Caps the outer loop at 1001 entries; together with the inner caps,
                            // which stop each chain walk after 1001 added pages, very long chains
                            // still end.
                            if (index > 1000)
                                break;
                            if (m_appVariables.isStopEventRaised)
                                break;

                            // Entries are unboxed with (int), so only boxed int values may be
                            // placed in this list.
                            objPage = m_appVariables.m_objHelper.GetEdbPageInstance((int)p_objPglst[index], m_appVariables);//Page matches so get next and previous pages
                            // The walk stops at page 0 or at a page already in the list, which
                            // also ends a chain that links back into the list.
                            while (!p_objPglst.Contains(objPage.m_pgHead.PreviousPageNumber) && objPage.m_pgHead.PreviousPageNumber != 0)
                            {
                                intPreviousPage++;
                                // This breaks only the inner loop; the check at the top of the for
                                // loop then ends the outer one.
                                if (m_appVariables.isStopEventRaised)
                                    break;

                                p_objPglst.Add(objPage.m_pgHead.PreviousPageNumber);
                                objPage = m_appVariables.m_objHelper.GetEdbPageInstance(objPage.m_pgHead.PreviousPageNumber, m_appVariables);
                                if (intPreviousPage > 1000)
                                    break;
                            }
                            // Forward links are followed only from the entry that is last in the
                            // list at this point, and stop at page 0 or at a page already listed.
                            if (index + 1 == p_objPglst.Count)
                            {
                                objPage = m_appVariables.m_objHelper.GetEdbPageInstance((int)p_objPglst[index], m_appVariables);
                                while (!p_objPglst.Contains(objPage.m_pgHead.NextPageNumber) && objPage.m_pgHead.NextPageNumber != 0)
                                {
                                    intNextPage++;
                                    if (m_appVariables.isStopEventRaised)
                                        break;

                                    p_objPglst.Add(objPage.m_pgHead.NextPageNumber);
                                    objPage = m_appVariables.m_objHelper.GetEdbPageInstance(objPage.m_pgHead.NextPageNumber, m_appVariables);
                                    if (intNextPage > 1000)
                                        break;
                                }
                            }
                        }
                    }
                    boolRet = true;

                }
                catch (Exception e)
                {
                    EdbEngine.ObjectHolder.m_objLogFile.Error(e.Message);
                    EdbEngine.ObjectHolder.m_objLogFile.Error(e.StackTrace);

                }
            }
            finally
            {
                // Releases the body buffer of the last page loaded so objPage no longer holds it.
                objPage.pageBody = null;

            }
            return boolRet;

        }

        /// <summary>
        /// This method reads the given page and iterates through its sub branch pages
        /// recursively, collecting the leaf page numbers it finds.
        /// </summary>
        /// <param name="p_intNodeId">Page No. to read</param>
        /// <returns>Arraylist of complete set of Leaf pages</returns>
        private ArrayList ReadBranchPageAdvance(int p_intNodeId)
        {
            ArrayList lsLeafPg = null;
            ArrayList lsLeafpgRet = null;
            int count = 1;
            System.IO.Stream stream = null;
            BinaryReader br = null;
            byte[] btTemp = null;
            byte[] btPage = null;
            EdbPage objPage = new EdbPage();
            EdbPage objChildPage = new EdbPage();
            bool boolOnPath = false;
            try
            {
                lsLeafPg = new ArrayList();
                // Add returns false when this page is already on the current recursion path, so a
                // cycle yields an empty list here.
                boolOnPath = m_setBranchPath.Add(p_intNodeId);
                if (!boolOnPath)
                    return lsLeafPg;
                objPage = m_appVariables.m_objHelper.GetEdbPageInstance(p_intNodeId, m_appVariables);
                int offset = 8;
                Int16 i16TagOff = 0;
                Int16 i16Size = 0;
                Int16 i16TagFlag = 0;
                btTemp = new byte[4];
                btPage = (byte[])objPage.pageBody;
                stream = new MemoryStream(btPage);
                br = new BinaryReader(stream);
                // A page whose Flags contain both bits of 2050 is itself taken as a leaf and
                // returned alone, without reading its tags.
                if ((objPage.m_pgHead.Flags & 2050) == 2050)
                {
                    lsLeafPg.Add(p_intNodeId);
                    
                    return lsLeafPg;
                }

                // TagMicFree serves as the tag count. Tag 0 is skipped and tag i is read from
                // m_intPgBodySize - 4*(i+1).
                while (count < objPage.m_pgHead.TagMicFree)
                {
                    br.BaseStream.Seek(m_appVariables.m_intPgBodySize - offset, SeekOrigin.Begin);
                    btTemp = br.ReadBytes(4);
                    i16TagOff = 0;
                    // ScanPageTag decodes offset, flag and size from the 4 tag bytes for this page
                    // size. A false result, or an offset that is zero or not below the page size,
                    // skips the tag.
                    if (EdbTable.ScanPageTag(ref btTemp, out i16TagOff, out i16TagFlag, out i16Size, m_appVariables.m_intPageSize))
                    {
                        if (i16TagOff < m_appVariables.m_intPageSize && i16TagOff > 0)
                        {
                            // On a stop request the loop ends and the leaves found so far are
                            // returned.
                            if (m_appVariables.isStopEventRaised)
                                break;
                                    BranchRecord objBrnRecord = GetBranchPageRecord(ref                 btPage, i16TagOff, ref i16TagFlag, i16Size);
                                    objChildPage = m_appVariables.m_objHelper.GetEdbPageInstance(objBrnRecord.m_intChildPgNo, m_appVariables);

                                    // A child with bit 1 set, or with bit 2 clear, is treated as
                                    // another branch and descended into. A child with bit 2 set
                                    // and bit 1 clear is added only if bit 2048 is also set;
                                    // otherwise it is skipped.
                                    if ((objChildPage.m_pgHead.Flags & 1) == 1 || (objChildPage.m_pgHead.Flags & 2) != 2)
                                    {
                                        lsLeafpgRet =         ReadBranchPageAdvance(objBrnRecord.m_intChildPgNo);
                                        // Child results are appended in tag order, so leaves come
                                        // out in the order their branch records appear in the tag
                                        // array.
                                        lsLeafPg.AddRange(lsLeafpgRet);
                                    }
                                    else if ((objChildPage.m_pgHead.Flags & 2050) == 2050)
                                    {
                                        lsLeafPg.Add(objBrnRecord.m_intChildPgNo);
                                    }                        
                        }
                    }
                    offset += 4;
                    count++;
                }

            }
            catch (Exception e)
            {
                   
            }
            finally
            {
                if (stream != null)
                {
                    stream.Close();
                    stream = null;
                }
                if (br != null)
                {
                    br.Close();
                    br = null;
                }
                // AddRange has already copied these entries into lsLeafPg, so clearing the last
                // child list leaves the result intact.
                if (lsLeafpgRet != null)
                {
                    lsLeafpgRet.Clear();
                    lsLeafpgRet = null;
                }
                objPage.pageBody = null;
                objChildPage.pageBody = null;
                btTemp = null;
                // The page is removed from the path only if this call added it, so a call that
                // returned early on a cycle leaves the ancestor's entry in place.
                if (boolOnPath)
                    m_setBranchPath.Remove(p_intNodeId);
                btPage = null;
            }
            return lsLeafPg;

        }

        /// <summary>
        /// This method reads the given page and iterates through its sub branch pages
        /// recursively. Once a leaf page is found, it collects that leaf page and the
        /// pages linked after it, and unwinds the recursion.
        /// </summary>
        /// <param name="p_intNodeId">Page No. to read</param>
        /// <returns>Arraylist of complete set of Leaf pages</returns>
        private ArrayList ReadBranchPage(int p_intNodeId, ref bool p_boolisUnwind)
        {
            ArrayList lsLeafPg = null;
            byte[] btTemp = null;
            byte[] btPage = null;
            System.IO.Stream stream = null;
            BinaryReader br = null;
            int count = 1;
            bool boolOnPath = false;
            try
            {
                lsLeafPg = new ArrayList();
                boolOnPath = m_setBranchPath.Add(p_intNodeId);
                if (!boolOnPath)
                    return lsLeafPg;
                EdbPage objPage = m_appVariables.m_objHelper.GetEdbPageInstance(p_intNodeId,m_appVariables);
                int offset = 8;
                Int16 i16TagOff = 0;
                Int16 i16Size = 0;
                Int16 i16TagFlag = 0;
                btTemp = new byte[4];
                btPage = (byte[])objPage.pageBody;
                stream = new MemoryStream(btPage);
                br = new BinaryReader(stream);
                // When the page itself is a leaf, it is listed first, followed by the page numbers
                // reached through NextPageNumber until 0. A next number is added only while the
                // page linking to it has the 2050 bits, but the walk continues to the chain's end.
                // Setting p_boolisUnwind tells every caller to stop scanning.
                if ((objPage.m_pgHead.Flags & 2050) == 2050)
                {
                    lsLeafPg.Add(p_intNodeId);

                    objPage = m_appVariables.m_objHelper.GetEdbPageInstance(p_intNodeId,m_appVariables);
                    while(objPage.m_pgHead.NextPageNumber != 0)
                    {
                        if ((objPage.m_pgHead.Flags & 2050) == 2050)
                        {
                            lsLeafPg.Add(objPage.m_pgHead.NextPageNumber);
                        }
                        objPage = m_appVariables.m_objHelper.GetEdbPageInstance(objPage.m_pgHead.NextPageNumber,m_appVariables);
                    }
                    p_boolisUnwind = true;
                    return lsLeafPg;
                }

                while (count < objPage.m_pgHead.TagMicFree)
                {
                    br.BaseStream.Seek(m_appVariables.m_intPgBodySize - offset, SeekOrigin.Begin);

                    btTemp = br.ReadBytes(4);
                    i16TagOff = 0;
                    if (EdbTable.ScanPageTag(ref btTemp, out i16TagOff, out i16TagFlag, out i16Size, m_appVariables.m_intPageSize))
                    {
                        if (i16TagOff < m_appVariables.m_intPageSize && i16TagOff > 0)
                        {
                                    BranchRecord objBrnRecord = GetBranchPageRecord(ref                 btPage, i16TagOff, ref i16TagFlag, i16Size);
                                    EdbPage objChildPage = m_appVariables.m_objHelper.GetEdbPageInstance(objBrnRecord.m_intChildPgNo, m_appVariables);
                                    // This uses the same branch test as ReadBranchPageAdvance.
                                    // After the recursive call, a set unwind flag ends this page's
                                    // scan, so only the first leaf run found is passed back up.
                                    if ((objChildPage.m_pgHead.Flags & 1) == 1 || (objChildPage.m_pgHead.Flags & 2) != 2)
                                    {
                                        ArrayList lsLeafpgRet = ReadBranchPage(objBrnRecord.m_intChildPgNo, ref p_boolisUnwind);
                                        lsLeafPg.AddRange(lsLeafpgRet);
                                        if (p_boolisUnwind)
                                            break;
                                    }
                                    else if ((objChildPage.m_pgHead.Flags & 2050) == 2050)
                                    {
                                        // The first leaf child found is listed with the pages
                                        // linked after it, skipping numbers already present. The
                                        // unwind flag is then set and the loop ends, so later
                                        // records on this page are not read.
                                        lsLeafPg.Add(objBrnRecord.m_intChildPgNo);
                                        objChildPage =  m_appVariables.m_objHelper.GetEdbPageInstance(objBrnRecord.m_intChildPgNo,m_appVariables);
                                        EdbEngine.ObjectHolder.m_objLogFile.Info("Child " + objBrnRecord.m_intChildPgNo.ToString());
                                        while(objChildPage.m_pgHead.NextPageNumber != 0)
                                        {
                                            if ((objChildPage.m_pgHead.Flags & 2050) == 2050)
                                            {
                                                if(!lsLeafPg.Contains(objChildPage.m_pgHead.NextPageNumber))
                                                lsLeafPg.Add(objChildPage.m_pgHead.NextPageNumber);
                                            }
                                            objChildPage = m_appVariables.m_objHelper.GetEdbPageInstance(objChildPage.m_pgHead.NextPageNumber,m_appVariables);
                                            
                                        }
                                        p_boolisUnwind = true;
                                        break;
                                    }
                          
                        }
                    }
                    offset += 4;
                    count++;
                }

            }
            catch (EdbException e)
            {
                // Failures from GetBranchPageRecord arrive as EdbException and are logged with
                // this page number; in both catch cases the partial list is still returned.
                EdbEngine.ObjectHolder.m_objLogFile.Error(e.Message + "at page : " + p_intNodeId.ToString());
                EdbEngine.ObjectHolder.m_objLogFile.Error(e.StackTrace.ToString());
            }
            catch (Exception e)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error("Error occurred while reading branch page : " + p_intNodeId.ToString());
                EdbEngine.ObjectHolder.m_objLogFile.Error(e.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(e.StackTrace);
            }
            finally
            {
                if (boolOnPath)
                    m_setBranchPath.Remove(p_intNodeId);
                btTemp = null;
                btPage = null;
                if (stream != null)
                {
                    stream.Close();
                    stream = null;
                }
                if (br != null)
                {
                    br.Close();
                    br = null;
                }

            }

            return lsLeafPg;
        }

        /// <summary>
        /// This method will read the branch page record and return BranchRecord object
        /// </summary>
        /// <param name="p_btPageBody">Page Body</param>
        /// <param name="p_intRecOffset">Tag Offset of the branch page</param>
        /// <param name="p_i16TagFlg">Tag Flag value of the branch page</param>
        /// <param name="p_i16Size">Size of the branch page</param>
        /// <returns>BranchRecord object</returns>
        private BranchRecord GetBranchPageRecord(ref byte[] p_btPageBody, int p_intRecOffset, ref Int16 p_i16TagFlg,
            Int16 p_i16Size)
        {
            Stream stream = null;
            BinaryReader br = null;
            BranchRecord objBrnRcd = null;
            byte[] btTemp = null;
            try
            {
                stream = new MemoryStream(p_btPageBody);
                br = new BinaryReader(stream);
                objBrnRcd = new BranchRecord();
                br.BaseStream.Seek(p_intRecOffset, SeekOrigin.Begin);
                // For 32768 and 16384 byte pages, the tag flag is read from the record's first
                // UInt16 via GetPageTagFlag and the position is moved back 2, so the size fields
                // below are still read from the record start. The updated flag goes back to the
                // caller through the ref parameter.
                if (m_appVariables.m_intPageSize == 32768
                || m_appVariables.m_intPageSize == 16384)
                {
                    UInt16 uiTagOff = br.ReadUInt16();
                    p_i16TagFlg = (Int16)EdbTable.GetPageTagFlag(ref uiTagOff);
                    br.BaseStream.Position = br.BaseStream.Position - 2;
                }
                // Bit 4 of the tag flag marks a record that begins with a common key size. The low
                // 13 bits (mask 0x1FFF) give how many leading bytes of the page's common key
                // belong to this key; for example, 0x2003 gives 3.
                if ((Int16)(p_i16TagFlg & 4) == 4)
                    objBrnRcd.m_ui16CommonPgKeySize = (UInt16)(br.ReadUInt16() & 0x1FFF);
                objBrnRcd.m_ui16LocalPgKeySz = (UInt16)(br.ReadUInt16() & 0x1FFF);
                btTemp = new byte[(int)objBrnRcd.m_ui16LocalPgKeySz];
                btTemp = br.ReadBytes((int)objBrnRcd.m_ui16LocalPgKeySz);
                // The key becomes an uppercase hex string without separators; for example, bytes
                // AB 01 give AB-01 and then AB01.
                objBrnRcd.m_strLocalPgKey = BitConverter.ToString(btTemp);
                objBrnRcd.m_strLocalPgKey = objBrnRcd.m_strLocalPgKey.Replace("-", "");
                // The child page number follows the key as a little-endian Int32; with local size
                // 2, key AB 01 and then bytes 07 00 00 00, the record points to page 7.
                objBrnRcd.m_intChildPgNo = br.ReadInt32();
            }
            catch (Exception ex)
            {
                // Any read failure, such as running past the page body, is rethrown as
                // EdbException 0xE0000005 carrying the record offset.
                throw new EdbException(0xE0000005u, "Error occurred while reading branch record offset : " + p_intRecOffset.ToString() + Environment.NewLine + "Error: " + ex.Message);
            }
            finally
            {
                btTemp = null;
                if (stream != null)
                {
                    stream.Close();
                    stream = null;
                }
                if (br != null)
                {
                    br.Close();
                    br = null;
                }
            }
            return objBrnRcd;
        }

        /// <summary>
        /// Returns default(EdbPage) whatever the page number and reads nothing; the traversal
        /// methods load pages through m_appVariables.m_objHelper instead.
        /// </summary>
        private EdbPage GetEdbPageInstance(int p_intPgNum)
        {
            return default(EdbPage);
        }

        /// <summary>
        /// This method is used to get the leaf page number of the sub branch
        /// page number. This method gets called when we want to search message 
        /// whose mailbox number and message id is known.We then receive the leaf
        /// page number and this makes to expose only one leaf page to read messages.
        /// </summary>
        /// <param name="p_intBranchPgNo">Sub branch page number</param>
        /// <param name="p_strSearchKey">Key to search</param>
        /// <returns></returns>
        internal int SearchLeafPage(int p_intBranchPgNo, ref string p_strSearchKey)
        {
            int intPgNo = 0;
            // Unlike the other scans, this one starts at tag 0, at m_intPgBodySize - 4, because
            // tag 0 is read as the page's common key.
            int offset = 4;
            string strCom = "";
            Int16 i16TagOff = 0;
            Int16 i16Size = 0;
            Int16 i16TagFlag = 0;
            byte[] btTemp = null;
            byte[] btPage = null;
            Stream stream = null;
            BinaryReader br = null;
            int count = 0;
            bool boolOnPath = false;
            try
            {
                // A page already on the recursion path returns 0, the same value as not found.
                boolOnPath = m_setBranchPath.Add(p_intBranchPgNo);
                if (!boolOnPath)
                    return intPgNo;
                EdbPage objPage = m_appVariables.m_objHelper.GetEdbPageInstance(p_intBranchPgNo,m_appVariables);
                btTemp = new byte[4];
                btPage = (byte[])objPage.pageBody;
                stream = new MemoryStream(btPage);
                br = new BinaryReader(stream);
                EdbEngine.ObjectHolder.m_objLogFile.Info("In Search Leaf " + objPage.m_pgHead.TagMicFree);
                // A leaf page reached directly is the answer.
                if ((objPage.m_pgHead.Flags & 2050) == 2050)
                {
                    EdbEngine.ObjectHolder.m_objLogFile.Info("In Search Leaf 1 " + objPage.m_pgHead.TagMicFree);
                    return p_intBranchPgNo;
                }

                while (count < objPage.m_pgHead.TagMicFree)
                {
                    EdbEngine.ObjectHolder.m_objLogFile.Info("In Search Leaf 2 " + count + " " + objPage.m_pgHead.TagMicFree);

                    if (m_appVariables.isStopEventRaised)
                        break;
                    br.BaseStream.Seek(m_appVariables.m_intPgBodySize - offset, SeekOrigin.Begin);
                    btTemp = br.ReadBytes(4);
                    if (EdbTable.ScanPageTag(ref btTemp, out i16TagOff, out i16TagFlag, out i16Size, m_appVariables.m_intPageSize))
                    {
                        // A tag offset at or above the page size ends the scan; a zero offset is
                        // not excluded here.
                        if (i16TagOff < m_appVariables.m_intPageSize)
                        {
                            BranchRecord objBrnRec = null;
                            if (count == 0)
                            {
                                // The common key is read only when page flag bit 1 is clear;
                                // otherwise strCom stays empty.
                                if (!((objPage.m_pgHead.Flags & 1) == 1))
                                    strCom = GetCommonPageKey(ref btPage, i16TagOff, i16TagFlag, i16Size);
                               
                            }
                            else
                            {
                                string strLocalKey = "";
                                objBrnRec = GetBranchPageRecord(ref   btPage, i16TagOff, ref i16TagFlag,
                                        i16Size);

                                // An empty local key on the last tag acts as the entry for keys
                                // beyond every other record, so the search descends into its
                                // child.
                                if (objBrnRec.m_strLocalPgKey == "" && count == objPage.m_pgHead.TagMicFree - 1)
                                {
                                    EdbEngine.ObjectHolder.m_objLogFile.Info("**************Key Less entry**********");
                                    intPgNo = SearchLeafPage(objBrnRec.m_intChildPgNo, ref p_strSearchKey);
                                    break;
                                }

                                // Bit 4 of the flag, as updated by GetBranchPageRecord on large
                                // pages, means the key starts with the first m_ui16CommonPgKeySize
                                // bytes of the common key. Each byte is two hex characters, hence
                                // the doubling.
                                if ((Int16)(i16TagFlag & 4) == 4)
                                    strLocalKey = strCom.Substring(0, objBrnRec.m_ui16CommonPgKeySize * 2);


                                strLocalKey += objBrnRec.m_strLocalPgKey;

                                try
                                {
                                    // The first record whose full key is greater than the search
                                    // key decides the child. For example, with keys 10 and 20 and
                                    // an empty last key, search 15 descends at 20 and search 25
                                    // reaches the key-less entry.
                                    if (IsSearchKeyGreaterThanLocalPageKey(p_strSearchKey, strLocalKey))
                                    {
                                        intPgNo = SearchLeafPage(objBrnRec.m_intChildPgNo, ref p_strSearchKey);
                                        break;
                                    }
                                }
                                catch (EdbException e)
                                {
                                    // A comparison failure on one record is logged and the scan
                                    // moves on to the next tag.
                                    EdbEngine.ObjectHolder.m_objLogFile.Error(e.m_strErrorMsg);
                                    EdbEngine.ObjectHolder.m_objLogFile.Error(e.StackTrace.ToString());
                                }
                     }

                        }
                        else
                        {
                            break;
                        }
                    }
                    count++;
                    offset += 4;
                }


            }
            catch (EdbException e)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(e.m_uintErrorCode.ToString() + " : "
                                                          + e.m_strErrorMsg + " Page No :" +
                                                          p_intBranchPgNo.ToString());
                EdbEngine.ObjectHolder.m_objLogFile.Error(e.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(e.StackTrace.ToString());

            }
            catch (Exception e)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(e.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(e.StackTrace);
            }
            finally
            {
                if (boolOnPath)
                    m_setBranchPath.Remove(p_intBranchPgNo);
                btTemp = null;
                btPage = null;
                if (stream != null)
                {
                    stream.Close();
                    stream = null;
                }
                if (br != null)
                {
                    br.Close();
                    br = null;
                }
            }
            return intPgNo;
        }

        /// <summary>
        /// This method compares the local key and requested search key. If the local key
        /// is greater then it signifies that the boundary of this or sub leaf page is crossed
        /// and hence iteration stops.
        /// </summary>
        /// <param name="p_strIndexKey">Key which is being searched for</param>
        /// <param name="p_strLocalPgKey">Local page key to compare p_strIndexKey to</param>
        /// <returns>true if p_strLocalPgKey is greater than p_strIndexKey else false</returns>
        private bool IsSearchKeyGreaterThanLocalPageKey(string p_strIndexKey, string p_strLocalPgKey)
        {
            bool boolGreater = false;
            ulong ulngIndxKey = 0;
            ulong ulngLocalPgKey = 0;
            string strSrcHex = "";
            string strDstHex = "";
            try
            {
                // Only the local key is padded. Appending 0 digits until the lengths match
                // compares the keys as left-aligned byte strings; for example, search 0105 against
                // local 02 becomes 0105 against 0200, so the local key is greater.
                if (p_strLocalPgKey.Length < p_strIndexKey.Length)
                {
                    while (!(p_strLocalPgKey.Length == p_strIndexKey.Length))
                    {
                        p_strLocalPgKey = p_strLocalPgKey + "0";
                    }
                }
                // Both strings are parsed as base-16 big integers, so keys of any length compare
                // numerically. An invalid hex string throws, and the exception is rethrown as
                // EdbException 0xE0000007.
                Oyster.Math.IntX a = Oyster.Math.IntX.Parse(p_strIndexKey, 16);
                Oyster.Math.IntX b = Oyster.Math.IntX.Parse(p_strLocalPgKey, 16);
                if(b == a)
                    EdbEngine.ObjectHolder.m_objLogFile.Info("Keys are equal!!");
                // Equal keys return false, so a record whose key equals the search key is passed
                // over.
                if (b > a)
                    boolGreater = true;
                else
                    boolGreater = false;

            }
            catch (Exception e)
            {
                throw new EdbException(0xE0000007u, "Error occurred while comparing keys : Idx key - " + p_strIndexKey + " Local Key - " + p_strLocalPgKey + Environment.NewLine + e.Message);
            }
            return boolGreater;
        }
        
        /// <summary>
        /// This method gets the common page key hex string
        /// </summary>
        /// <param name="p_btPageBody">Page body</param>
        /// <param name="p_intRecOffset">Tag Offset of the common page key</param>
        /// <param name="p_i16TagFlg">tag flag of the common page key</param>
        /// <param name="p_i16Size">Record size of the common page key</param>
        /// <returns>Common page key hex string</returns>
        internal string GetCommonPageKey(ref byte[] p_btPageBody, int p_intRecOffset, Int16 p_i16TagFlg,
            Int16 p_i16Size)
        {
            Stream stream = null;
            BinaryReader br = null;
            string strComPgKey = null;
            byte[] btTemp = null;
            try
            {
                stream = new MemoryStream(p_btPageBody);
                br = new BinaryReader(stream);
                // The whole tag, p_i16Size bytes from the offset, is the common key, returned as
                // uppercase hex without separators. ReadBytes returns fewer bytes if the body ends
                // first.
                br.BaseStream.Seek(p_intRecOffset, SeekOrigin.Begin);
                btTemp = new byte[p_i16Size];
                btTemp = br.ReadBytes(p_i16Size);
                strComPgKey = BitConverter.ToString(btTemp);
                strComPgKey = strComPgKey.Replace("-", "");
            }
            catch (Exception e)
            {
                // Any failure becomes EdbException 0xE0000006, without the inner message.
                throw new EdbException(0xE0000006u, "Error occurred while reading common page key.");
            }
            finally
            {
                br.Close();
                btTemp = null;
            }
            return strComPgKey;
        }

    }
    
    
}
