/*
 * Gathers leaf page numbers for database tables, grouped by each table's FDP number, and then
 * reads those pages for one named table. AddToCollection puts a page number and its key into a
 * per-FDP LeafNodeDictionaryCollection held in a caller-supplied Hashtable. The static methods
 * then sort and commit those collections. ReadTableLeafPages maps a table name to its FDP through
 * the ApplicationVariables maps, collects page numbers from that table's collection, and hands
 * them to the EdbTable to read. Adding, sorting and committing lock the shared
 * ObjectHolder_locker, and failures are logged and returned as false instead of thrown.
 */
using System;

using System.Collections;

using Oyster.Math;

using PrinoVex.Recovery.Edb;

namespace EdbEngine
{
    [Serializable]
    class ObjectHolder
    {
        /// <summary>
        /// Supplies the shared lock object and the stop flag used by the instance method.
        /// </summary>
        ApplicationVariables m_appVariables;

        /// <summary>
        /// Shared by the instance and static methods for error and info logging.
        /// </summary>
        internal static log4net.ILog m_objLogFile = log4net.LogManager.GetLogger("");

        internal ObjectHolder( ApplicationVariables p_appVariables )
        {
            m_appVariables = null;
            m_appVariables = p_appVariables;
        }

        /// <summary>
        /// Builds an attachment ID by appending the count in decimal, so a count of 3 gives
        /// "STMATTACH3".
        /// </summary>
        internal static string generateSTMAttachmentID ( int p_count )
        {
            return "STMATTACH" + p_count;
        }

        /// <summary>
        /// Adds a page number under a key to the collection for an FDP, creating that collection
        /// the first time the FDP is seen. Returns true only if the add goes through without an
        /// exception and, for an existing collection, only if Add reports success.
        /// </summary>
        private bool AddToCollection(int p_intPageNumber, int p_intFDPNo, IntX p_ixFinalKey, ref Hashtable p_hshTableIDs)
        {
            bool l_boolSuccess = false;

            LeafNodeDictionaryCollection<IntX, int> l_TableCollection = null;

            try
            {
                // Uses the same lock as the static sort and commit methods, so adds cannot run at
                // the same time as those passes.
                lock (m_appVariables.ObjectHolder_locker)
                {
                    if (!p_hshTableIDs.ContainsKey(p_intFDPNo))
                    {
                        try
                        {
                            // The new collection is stored in the Hashtable only after its first
                            // entry is added. If Add throws, the FDP stays absent and the next
                            // call tries to create it again.
                            l_TableCollection = new LeafNodeDictionaryCollection<IntX, int>(m_appVariables);
                            l_TableCollection.Add(p_intFDPNo, p_ixFinalKey, p_intPageNumber);
                            p_hshTableIDs.Add(p_intFDPNo, l_TableCollection);
                            // In this branch, success is set once creation, the first add and the
                            // store all finish without an exception.
                            l_boolSuccess = true;
                        }
                        catch (Exception ex)
                        {
                            m_objLogFile.Error("Error updating leaf page collection");
                            m_objLogFile.Error(ex.StackTrace);
                        }
                    }
                    else
                    {
                        try
                        {
                            // A stored null value makes the method return false without logging
                            // anything.
                            l_TableCollection = (LeafNodeDictionaryCollection<IntX, int>)p_hshTableIDs[p_intFDPNo];

                            if (l_TableCollection != null)
                            {
                                if (l_TableCollection.Add(p_intFDPNo, p_ixFinalKey, p_intPageNumber))
                                {
                                    l_boolSuccess = true;
                                }
                                else
                                {
                                    // A false result from Add is logged at Info level, and nothing
                                    // is thrown.
                                    l_boolSuccess = false;
                                    m_objLogFile.Info("Error updating leaf page collection");
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            l_boolSuccess = false;
                            m_objLogFile.Error(ex.Message);
                            m_objLogFile.Error(ex.StackTrace);
                        }
                    }//else
                }//lock    
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(ex.Message);
                m_objLogFile.Error(ex.StackTrace);
            }

            return l_boolSuccess;
        }

        #region public static

        //call this function only after the scanning process has ended
        public static bool CommitTransaction(Hashtable p_hshPages, ApplicationVariables p_appVariables)
        {
            bool l_boolSuccess = false;

            try
            {
                lock (p_appVariables.ObjectHolder_locker)
                {
                    foreach (LeafNodeDictionaryCollection<IntX, int> l_Collection in p_hshPages.Values)
                    {
                        if (p_appVariables.isStopEventRaised)
                        {
                            break;
                        }

                        l_Collection.Commit();
                        break;
                    }

                    l_boolSuccess = true;
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(ex.Message);
                m_objLogFile.Error(ex.StackTrace);
            }

            return l_boolSuccess;
        }

        //call this function only after the scanning process has ended
        public static bool SortAllKeysArrayLists(Hashtable p_hshPages, ApplicationVariables m_appVariables)
        {
            // A null or empty table returns true right away, without taking the lock.
            if (p_hshPages == null || p_hshPages.Count == 0)
            {
                return true;
            }

            bool l_boolSuccess = false;

            try
            {
                lock (m_appVariables.ObjectHolder_locker)
                {
                    // Each collection is sorted in turn. Once the stop flag is raised, the
                    // remaining collections are skipped but the method still reports success.
                    foreach (LeafNodeDictionaryCollection<IntX, int> l_Collection in p_hshPages.Values)
                    {
                        if (m_appVariables.isStopEventRaised)
                        {
                            break;
                        }
                        l_Collection.SortAllArrayLists();
                    }

                    l_boolSuccess = true;
                }
            }
            catch (Exception ex)
            {
                l_boolSuccess = false;

                m_objLogFile.Error(ex.Message);
                m_objLogFile.Error(ex.StackTrace);
            }

            return l_boolSuccess;
        }

        /// <summary>
        /// Returns true when the table name is not mapped; that case is only logged. It also
        /// returns true when no page numbers are collected. Unlike the other methods, it does not
        /// take the shared lock.
        /// </summary>
        public static bool ReadTableLeafPages(string p_strTableName, ApplicationVariables p_appVariables)
        {
            bool l_boolSuccess = true;

            LeafNodeDictionaryCollection<IntX, int> l_LeafIDCollection = null;

            ArrayList l_arlLeafPageIDs = new ArrayList();

            int l_intPageNo = 0, l_i = 0, l_intTableFDP = 0;
            int l_s, l_n;
            IntX key;

            EdbTable l_EDBTable = null;

            try
            {
                if (p_appVariables.m_hshTabNameMap.ContainsKey(p_strTableName))
                {
                    l_intTableFDP = (int)p_appVariables.m_hshTabNameMap[p_strTableName];

                    if (p_appVariables.m_hshEDBTable.ContainsKey(l_intTableFDP))
                    {
                        l_EDBTable = (EdbTable)p_appVariables.m_hshEDBTable[l_intTableFDP];
                    }

                    l_LeafIDCollection = (LeafNodeDictionaryCollection<IntX, int>)p_appVariables.m_hshLeafPages[l_intTableFDP];

                    l_arlLeafPageIDs.Clear();

                    // Walks the collection's key buckets in index order and stops at the first
                    // null bucket. Each key's page number is taken from Search, so the list
                    // follows the order of the stored keys.
                    for (l_i = 0; l_i < l_LeafIDCollection.g_iTotalCollectionCount; l_i++)
                    {
                        if (p_appVariables.isStopEventRaised)
                        {
                            break;
                        }

                        if (l_LeafIDCollection.m_arlLocalKeys != null)
                        {
                            if (l_LeafIDCollection.m_arlLocalKeys[l_i] == null)
                            {
                                break;
                            }

                            for (l_n = 0; l_n < l_LeafIDCollection.m_arlLocalKeys[l_i].Count; l_n++)
                            {
                                key = (IntX)l_LeafIDCollection.m_arlLocalKeys[l_i][l_n];

                                // Only the page number output is used. The second output is
                                // ignored.
                                l_LeafIDCollection.Search(key, out l_intPageNo, out l_s);

                                l_arlLeafPageIDs.Add(l_intPageNo);
                            }//n
                        }//if != null
                        else
                        {
                            // With no local key buckets, the page list comes straight from
                            // GetAllLeafPages, and the loop ends after one pass.
                            l_arlLeafPageIDs = l_LeafIDCollection.GetAllLeafPages();
                            break;
                        }
                    }//i

                    if (l_arlLeafPageIDs.Count != 0 && l_arlLeafPageIDs != null)
                    {
                        // The table name is set on the EdbTable before Init and
                        // ReadLeafPagesForTable run on the gathered list.
                        l_EDBTable.m_strTableName = p_strTableName;
                        l_EDBTable.Init(l_arlLeafPageIDs);

                        if (!l_EDBTable.ReadLeafPagesForTable(ref l_arlLeafPageIDs))
                        {
                            l_boolSuccess = false;
                            m_objLogFile.Info("Error in reading " + p_strTableName + "table");
                        }
                        else
                        {
                            l_boolSuccess = true;
                        }
                    }
                }
                else
                {
                    m_objLogFile.Error(p_strTableName + " table not found");
                }
            }
            catch (Exception ex)
            {
                l_boolSuccess = false;
                m_objLogFile.Error(ex.Message);
                m_objLogFile.Error(ex.StackTrace);
            }

            return l_boolSuccess;
        }
        #endregion
    }
}
