/*
 * Stores key-to-value entries either in memory or through a database, with the mode picked once in
 * the constructor from the EDB file size and kept in the m_blPersist flag of the application
 * variables. In memory, entries fill up to ten dictionaries one after another. Each dictionary is
 * paired with an ArrayList of its keys, which SortAllArrayLists orders so Search can binary-search
 * them. In database mode, Add hands each entry to dbManager and records the table id, and the
 * first Search loads that table's rows once into a cached dictionary and list. Search compares
 * keys as hexadecimal numbers parsed into IntX values, so callers add entries, then sort, then
 * search.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Configuration;
using Oyster.Math;
using EdbEngine;

namespace PrinoVex.Recovery.Edb
{
    [Serializable()]
    internal class LeafNodeDictionaryCollection<TKey, TValue>
    {
        #region
        internal EdbEngine.ApplicationVariables m_appVariables = null;
        /// <summary>
        /// Slot i holds the i-th dictionary. Slots beyond m_iCurrentDictInUse stay null until
        /// InitNextDict fills them, and all stay null in database mode because initDictionary is
        /// not called there.
        /// </summary>
        internal Dictionary<TKey, TValue>[] m_DictArrList = null;
        /// <summary>
        /// Parallel to m_DictArrList: list i holds the keys of dictionary i in insertion order
        /// until SortAllArrayLists sorts it, and it gives the search order for Search and
        /// SearchTest.
        /// </summary>
        internal ArrayList[] m_arlLocalKeys = null;
        /// <summary>
        /// Number of dictionary slots. With MAX_LIMIT entries each, the in-memory mode holds at
        /// most 10 × 20,000,000 = 200,000,000 entries before Add reports the last dictionary
        /// reached.
        /// </summary>
        internal int g_iTotalCollectionCount = 10;
        /// <summary>
        /// Counts in-memory entries across all dictionaries: raised by addDictKeyVal, lowered by
        /// Remove and reset by Clear. A database-mode Add leaves it unchanged.
        /// </summary>
        internal int m_iTotalCount = 0;
        /// <summary>
        /// Index of the dictionary receiving new entries; each successful InitNextDict moves it up
        /// by one.
        /// </summary>
        internal int m_iCurrentDictInUse = 0;

        private bool IsTableIdSet = false;
        /// <summary>
        /// Table id from the most recent database-mode Add; Search and GetAllLeafPages read the
        /// rows for this id.
        /// </summary>
        private int m_iTableId = 0;
        internal static string strConnString = "";
        /// <summary>
        /// Built over the same arrays by initDictionary. GetEnumerator, Clear and Remove go through
        /// it, and it stays null in database mode.
        /// </summary>
        internal PrinoVexDictEnum<TKey, TValue> m_SysIEnum = null;


        #endregion
        #region _____ PROPERTIES _____

        public int Count
        {
            get { return m_iTotalCount; }
        }

        /// <summary>
        /// Returns default(TValue) when the key is absent, so a missing key and a stored default
        /// value look the same.
        /// </summary>
        public TValue this[TKey key]
        {
            get
            {
                TValue outValue = default(TValue);
                TryGetValue(key, out outValue);
                return outValue;
            }
        }

        #endregion


        #region ____ Cache ____

        /// <summary>
        /// Database rows keyed by their first column parsed as a hexadecimal IntX. It is built on
        /// the first database-mode Search, and later calls reuse it without rereading the table.
        /// </summary>
        Dictionary<Oyster.Math.IntX, TValue> m_objPrevDictCollection = null;
        /// <summary>
        /// The first-column values of the same rows in the order returned, duplicates included.
        /// Search binary-searches this list, so the rows must arrive in ascending hexadecimal
        /// order.
        /// </summary>
        ArrayList m_objPrevLstCollection = null;
        int m_intTransactionSize = 0;
        /// <summary>
        /// Entries allowed per dictionary before Add moves on to the next one.
        /// </summary>
        int MAX_LIMIT = 20000000;

        #endregion

        #region _____ CONSTRUCTOR _____
        public LeafNodeDictionaryCollection(EdbEngine.ApplicationVariables p_appVariables)
        {
            m_DictArrList = null;
            m_arlLocalKeys = null;
            m_appVariables = p_appVariables;
            // Init runs here, so the storage mode and m_blPersist are fixed when the object is
            // constructed.
            Init();
            
        }
        #endregion

        #region ____ METHODS ____

        /// <summary>
        /// Runs in database mode only: picks the database file path and creates the file.
        /// </summary>
        private void CreateDb()
        {
            string appDirectoryPath = "";
            // A database path set in the configuration (DBPath) is kept.
            if (string.IsNullOrEmpty(m_appVariables.DBPath))
            try
            {
                // A missing UseAppDirectoryPath setting makes ToString throw, and a value other
                // than true or false makes Boolean.Parse throw. Both fall to the catch, which uses
                // the destination folder just as the false case does.
                appDirectoryPath= System.Configuration.ConfigurationManager.AppSettings["UseAppDirectoryPath"].ToString();

                if (Boolean.Parse(appDirectoryPath))
                {
                    // True puts the file under a DataBase folder below the current directory,
                    // named after the reader GUID, e.g. <current>/DataBase/<guid>.db.
                    m_appVariables.DBPath = System.IO.Path.Combine(System.IO.Directory.GetCurrentDirectory(), "DataBase", m_appVariables.m_ReaderGuid + ".db");
                }else
                {
                    m_appVariables.DBPath = System.IO.Path.Combine(m_appVariables.m_strDestFolderPath, m_appVariables.m_ReaderGuid + ".db");
                }
                
            }
            catch (Exception ex)
            {
                m_appVariables.DBPath = System.IO.Path.Combine(m_appVariables.m_strDestFolderPath, m_appVariables.m_ReaderGuid + ".db");
            }

            try
            {
                // An existing file is reused as is. Creation errors are swallowed, leaving DBPath
                // set whether or not the file exists.
                if (!System.IO.File.Exists(m_appVariables.DBPath))
                {
                    m_appVariables.dbManager.CreateDatabase(m_appVariables.DBPath);
                }

            }
            catch (Exception ex)
            {
            }
        }

        private void Init()
        {
            System.IO.FileInfo objFileInfo = new System.IO.FileInfo(m_appVariables.m_strEdbPath);
            // Integer division yields whole gigabytes, so a 3.7 GB file gives 3 and any file under
            // 1 GB gives 0.
            long fileSize = objFileInfo.Length/(1024*1024*1024);
            if (fileSize < 0)
            {
                m_appVariables.m_blPersist = false;
                initDictionary();
            }
            else
            {
                // m_blPersist lives on the application variables, so the choice made here also
                // steers every other object that reads the same flag.
                m_appVariables.m_blPersist = true;
                CreateDb();
            }
            objFileInfo = null;
        }

        /// <summary>
        /// Resets the counts and allocates both slot arrays, but creates only the first dictionary
        /// and key list; InitNextDict fills later slots on demand.
        /// </summary>
        private void initDictionary()
        {
            m_iTotalCount = 0;
            m_iCurrentDictInUse = 0;

            m_DictArrList = new Dictionary<TKey, TValue>[g_iTotalCollectionCount];
            m_arlLocalKeys = new ArrayList[g_iTotalCollectionCount];

            m_DictArrList[m_iCurrentDictInUse] = new Dictionary<TKey, TValue>();
            m_arlLocalKeys[m_iCurrentDictInUse] = new ArrayList();

            m_SysIEnum = new PrinoVexDictEnum<TKey, TValue>(m_DictArrList, m_arlLocalKeys);

        }

        public static bool createDBConnetion(EdbEngine.ApplicationVariables m_appVariables)
        {
            bool retestring = false;
            try
            {
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
                retestring = false;
            }
            return retestring;
        }

        internal void ExecuteQueryWrapper(string query)
        {
        }

        /// <summary>
        /// Scans the dictionaries from oldest to current and stops at the first hit, so if a key
        /// sits in two dictionaries the older value wins. In database mode the arrays are null; the
        /// exception is logged and the result is false.
        /// </summary>
        public bool TryGetValue(TKey key, out TValue value)
        {
            bool found = false;
            value = default(TValue);

            try
            {
                for (int i = 0; i <= m_iCurrentDictInUse; i++)
                {
                    if (m_DictArrList[i].Count > 0)
                    {
                        found = m_DictArrList[i].TryGetValue(key, out value);
                        if (found)
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Info(ex.Message);
                ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                return false;
            }
            return found;
        }

        public bool ContainsKey(TKey key)
        {
            TValue outValue = default(TValue);
            bool found = false;
            // Only the in-memory dictionaries are consulted; in database mode found stays false.
            if (!m_appVariables.m_blPersist)
            {
                try
                {
                    found = TryGetValue(key, out outValue);
                }
                catch (Exception ex)
                {
                    ObjectHolder.m_objLogFile.Info(ex.Message);
                    ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                    return false;
                }
            }
            else
            {
            }
            return found;
        }

        public void Commit()
        {
            try
            {
                // Commits only in database mode, and only when the command has a transaction; any
                // failure is ignored.
                if (m_appVariables.m_blPersist && null != m_appVariables.m_objCommand.Transaction)
                    m_appVariables.m_objCommand.Transaction.Commit();
            }
            catch { }
        }

       
        /// <summary>
        /// In memory, tabId is ignored. In database mode it becomes m_iTableId, which Search and
        /// GetAllLeafPages later read.
        /// </summary>
        public bool Add(int tabId, TKey key, TValue value)
        {
            bool retValue = false;
            string Iscomplete = "";
            int count = 0;
            TValue outValue = default(TValue);
            try
            {
                if (!m_appVariables.m_blPersist)
                {
                    // Fills the current dictionary up to MAX_LIMIT entries, then opens the next
                    // slot. Once all ten slots are used, the entry is dropped and logged, and
                    // false is returned.
                    if (m_DictArrList[m_iCurrentDictInUse].Count < MAX_LIMIT)
                        retValue = addDictKeyVal(key, value);
                    else
                    {
                        if (InitNextDict())
                        {
                            retValue = addDictKeyVal(key, value);
                            ObjectHolder.m_objLogFile.Fatal("New dictionary added. New count : " + m_iCurrentDictInUse.ToString());
                        }
                        else
                        {
                            ObjectHolder.m_objLogFile.Fatal("last dictionary reached");
                        }
                    }
                }else
                    {
                        try
                        {
                                Iscomplete = "";
                                count = 0;
                                m_iTableId = tabId;
                                // Success is reported once dbManager returns without throwing; if
                                // it throws, the exception is logged and false is returned.
                                bool Result = m_appVariables.dbManager.AddPageOffsetToDataBase(tabId, key, value);

                                retValue = true;
                                if (count != 1)
                                {
                                    ObjectHolder.m_objLogFile.Info("Error in inserting record :");
                                    ObjectHolder.m_objLogFile.Info("Table : " + m_iTableId.ToString() +
                                        "\tkey : " + key.ToString() + "\tvalue : " + value.ToString());
                                }
                        }

                        catch (Exception ex)
                        {
                            ObjectHolder.m_objLogFile.Info(ex.Message);
                            ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                        }
                    }

                
            }
            catch (Exception ex)
            {
                retValue = false;
                ObjectHolder.m_objLogFile.Info(ex.Message);
                ObjectHolder.m_objLogFile.Info(ex.StackTrace);

            }

            return retValue;
        }

        /// <summary>
        /// Advances only while a slot remains. With 10 slots, the move from slot 8 to 9 succeeds,
        /// and a call at slot 9 returns false without changing anything.
        /// </summary>
        private bool InitNextDict()
        {
            bool retValue = false;

            try
            {
                if (m_iCurrentDictInUse + 1 < g_iTotalCollectionCount)
                {
                    m_iCurrentDictInUse++;
                    m_DictArrList[m_iCurrentDictInUse] = new Dictionary<TKey, TValue>();
                    m_arlLocalKeys[m_iCurrentDictInUse] = new ArrayList();
                    retValue = true;
                }
            }
            catch (Exception ex)
            {
                
            }
            return retValue;
        }
        private bool addDictKeyVal(TKey key, TValue value)
        {
            bool insertRetun = false;
            try
            {
                // The dictionary and its key list are updated together, so key list i matches
                // dictionary i. A key already in the current dictionary makes Add throw before the
                // list changes, and this is logged as a collection error. Only the current
                // dictionary is checked, not earlier ones.
                m_DictArrList[m_iCurrentDictInUse].Add(key, value);
                m_arlLocalKeys[m_iCurrentDictInUse].Add(key);
                m_iTotalCount++;
                insertRetun = true;
            }
            catch (Exception ex)
            {
                // On out-of-memory the entry is retried in a fresh dictionary, recursing until it
                // fits or no slot is left.
                if (ex.GetType().ToString().CompareTo("System.OutOfMemoryException") == 0)
                {
                    if (InitNextDict())
                    {
                        insertRetun = addDictKeyVal(key, value);
                        ObjectHolder.m_objLogFile.Fatal("New dictionary added. New count : " + m_iCurrentDictInUse.ToString());
                    }
                    else
                    {
                        ObjectHolder.m_objLogFile.Fatal("last dictionary reached");
                    }
                }
                else
                {
                    ObjectHolder.m_objLogFile.Error("Collection error");
                    ObjectHolder.m_objLogFile.Error(ex.Message);
                    ObjectHolder.m_objLogFile.Error(ex.StackTrace);
                }
            }
            return insertRetun;
        }

        public void SortAllArrayLists()
        {
            if (!m_appVariables.m_blPersist)
            {
                int i = 0;
                try
                {
                    for (i = 0; i <= m_iCurrentDictInUse; i++)
                    {
                        if (m_appVariables.isStopEventRaised)
                            break;
                        // The binary search in Search needs each list in ascending hexadecimal
                        // order, so this must run after the last Add and before searching. A stop
                        // event leaves the later lists unsorted.
                        m_arlLocalKeys[i].Sort();
                    }
                }
                catch (Exception ex)
                {
                    ObjectHolder.m_objLogFile.Info(ex.Message);
                    ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                }
            }
        }
        
        /// <summary>
        /// Finds the entries around a key. In memory it takes the first key not below the requested
        /// one, returning its value as value1 and the value of the key before it as value2.
        /// </summary>
        public bool Search(TKey key, out TValue value1, out TValue value2)
        {
            value1 = default(TValue);
            value2 = default(TValue);
            bool found = false;
            int index = 0;
            int i = 0;

            // first check current dictinary in memory
            if (!m_appVariables.m_blPersist)
            {
                try
                {
                    // An exact match in the current dictionary returns true with value2 left at
                    // default. Keys in older dictionaries are reached only through the binary
                    // search below.
                    if (m_DictArrList[m_iCurrentDictInUse].TryGetValue(key, out value1))
                        return true;
                    for (i = 0; i <= m_iCurrentDictInUse; i++)
                    {
                        if (m_appVariables.isStopEventRaised)
                            break;
                        // The high bound is Count, one past the end, so SearchKey returns Count
                        // when the key exceeds every stored key. A non-empty list yields an index
                        // from 0 to Count, and the loop ends at the first list that gives a result
                        // other than -1.
                        index = SearchKey(0, m_arlLocalKeys[i].Count, m_arlLocalKeys[i], key);
                        if (index != -1)
                            break;
                    }

                    if (index != -1)
                    {

                        // Past the end, the last two keys are used: the last for value1 and the
                        // one before it for value2. Example: keys 0A, 1F, 3C and key 40 give index
                        // 3, value1 from 3C and value2 from 1F.
                        if (index == m_arlLocalKeys[i].Count)
                        {
                            key = (TKey)m_arlLocalKeys[i][index-1];
                            value1 = m_DictArrList[i][key];
                            key = (TKey)m_arlLocalKeys[i][index - 2];
                            value2 = m_DictArrList[i][key];
                            found = true;
                            return found;
                        }
                        // Example: keys 0A, 1F, 3C and key 20 give index 2, value1 from 3C and
                        // value2 from 1F. For key 05 the index is 0 and value2 stays default.
                        key = (TKey)m_arlLocalKeys[i][index];
                        value1 = m_DictArrList[i][key];
                        if (index - 1 >= 0)
                        {
                            key = (TKey)m_arlLocalKeys[i][index - 1];
                            value2 = m_DictArrList[i][key];
                        }
                    }
                    else
                        ObjectHolder.m_objLogFile.Info("Wrong Index from Arraylist, SearchKey fail");
                }
                catch (Exception ex)
                {
                    ObjectHolder.m_objLogFile.Info(ex.Message);
                    ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                }

            }
            else
            {

                //  Check in db


                string strQuery = "";
                try
                {
                    ArrayList value1Collection = new ArrayList();
                    if (m_appVariables.isStopEventRaised)
                        return false;
                    // The cache is loaded once from the rows of m_iTableId. Each first column is
                    // parsed as hexadecimal, and the first row wins when two rows parse to the
                    // same number.
                    if (m_objPrevDictCollection == null && null == m_objPrevLstCollection)
                    {
                        m_objPrevDictCollection = new Dictionary<Oyster.Math.IntX, TValue>();
                        m_objPrevLstCollection = new ArrayList();
                        DataSet ds = m_appVariables.dbManager.SearchLocalKeytoTheDataBase(m_iTableId);
                        foreach (DataRow row in ds.Tables[0].Rows)
                        {
                            if (m_appVariables.isStopEventRaised)
                                break;
                            if (!m_objPrevDictCollection.ContainsKey(Oyster.Math.IntX.Parse(row[0].ToString(), 16)))
                            {
                                object value1Object = row[1];
                                // Column 1 is converted to Int32 and then cast to TValue, which
                                // succeeds only when TValue is int. Otherwise the exception is
                                // logged and the defaults are returned.
                                m_objPrevDictCollection.Add(Oyster.Math.IntX.Parse(row[0].ToString(), 16), (TValue)Convert.ChangeType(value1Object, TypeCode.Int32));
                            }
                            m_objPrevLstCollection.Add(row[0]);
                        }
                            
                        
                    }

                    // Here the high bound is Count - 1, so a key above every stored key maps to
                    // the last element rather than past the end. An empty table makes the lookups
                    // fail, and both values stay default.
                    index = SearchKey(0, m_objPrevLstCollection.Count - 1, m_objPrevLstCollection, key);

                    string key1 = "";
                    string key2 = "";

                    // Unlike the in-memory path, value1 comes from the key before the index and
                    // value2 from the key at it. At index 0 only value1 is set, from the first
                    // key. Example: rows 0A, 1F, 3C and key 20 give index 2, value1 from 1F and
                    // value2 from 3C.
                    if (index == 0)
                    {
                        key1 = (string)m_objPrevLstCollection[index];
                    }
                    else
                    {
                       key1 = (string)m_objPrevLstCollection[index - 1];
                        key2 = (string)m_objPrevLstCollection[index];
                    }

                    if (m_appVariables.isStopEventRaised)
                        return false;
                    if (!string.IsNullOrEmpty(key1))
                        m_objPrevDictCollection.TryGetValue(Oyster.Math.IntX.Parse(key1, 16), out value1);
                    if (!string.IsNullOrEmpty(key2))
                        m_objPrevDictCollection.TryGetValue(Oyster.Math.IntX.Parse(key2, 16), out value2);
                }
                catch (Exception ex)
                {
                    ObjectHolder.m_objLogFile.Info(ex.Message);
                    ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                }
            }
            return found;
        }
        
        /// <summary>
        /// Binary search on m_arlLocalKeys
        /// </summary>
        /// <param name="p_intLow"></param>
        /// <param name="p_intHigh"></param>
        /// <param name="p_arlKeys"></param>
        /// <param name="p_Key"></param>
        /// <returns></returns>
        private int SearchKey(int p_intLow, int p_intHigh, ArrayList p_arlKeys, TKey p_Key)
        {
            // Lower-bound search: returns the first index in the range whose key, read as
            // hexadecimal, is at least p_Key, or p_intHigh when none is. Each call halves the
            // range and recurses until low equals high. Example: keys 0A, 1F, 3C, key 20, range
            // 0..3. Mid 1 holds 1F (31), below 32, so low becomes 2; mid 2 holds 3C (60), so high
            // becomes 2, and the result is 2.
            int retValue = -1;
            string key1 = p_Key.ToString();
            IntX data = IntX.Parse(key1, 16);
            try
            {
                // Returns -1 when the stop event is raised or a stored key cannot be read or
                // parsed. The requested key is parsed before the try, so a bad requested key
                // throws to the caller.
                if (m_appVariables.isStopEventRaised)
                    return retValue;
                if (p_intLow == p_intHigh)
                    return p_intLow;
                if (IntX.Parse(p_arlKeys[p_intLow + ((p_intHigh - p_intLow) / 2)].ToString(),16) >= data)
                    p_intHigh = p_intLow + ((p_intHigh - p_intLow) / 2);
                else
                    p_intLow = p_intLow + ((p_intHigh - p_intLow) / 2) + 1;

                return SearchKey(p_intLow, p_intHigh, p_arlKeys, p_Key);
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Info(ex.Message);
                ObjectHolder.m_objLogFile.Info(ex.StackTrace);
            }
            return retValue;
        }
        
        public ArrayList GetAllLeafPages()
        {
            ArrayList retValue = new ArrayList();
            long outValue = 0;
            try
            {
                if (m_appVariables.isStopEventRaised)
                    return retValue;
                // Returns column 1 of every row for the last table id. The unboxing cast requires
                // that column to come back as Int64, and any failure returns the values gathered
                // so far.
                DataSet ds = m_appVariables.dbManager.GetAllLeafPagesForTabIdFromDataBase(m_iTableId);
                foreach(DataRow row in ds.Tables[0].Rows)
                {
                    if (m_appVariables.isStopEventRaised)
                        break;
                    outValue = (long)row[1];
                    retValue.Add(outValue); 
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Info(ex.Message);
                ObjectHolder.m_objLogFile.Info(ex.StackTrace);
            }
            return retValue;
        }

        public static  void CloseCollection()
        {
        }

        /// <summary>
        /// Does the same in-memory lower-bound lookup as Search, without the exact-match shortcut
        /// or the past-the-end case, and also returns the value of the following key as value3.
        /// </summary>
        public bool SearchTest(TKey key, out TValue value1, out TValue value2, out TValue value3)
        {
            value1 = default(TValue);
            value2 = default(TValue);
            value3 = default(TValue);
            bool found = false;
            int index = 0;
            int i = 0;
            bool collectionsearch = false;
            // first check current dictinary in memory
            if (!m_appVariables.m_blPersist)
            {
                try
                {
                    for (i = 0; i <= m_iCurrentDictInUse; i++)
                    {
                        index = SearchKey(0, m_arlLocalKeys[i].Count, m_arlLocalKeys[i], key);
                        if (index != -1)
                            break;
                    }


                    if (index != -1)
                    {
                        key = (TKey)m_arlLocalKeys[i][index];
                        value1 = m_DictArrList[i][key];
                        if (index - 1 >= 0)
                        {
                            key = (TKey)m_arlLocalKeys[i][index - 1];
                            value2 = m_DictArrList[i][key];
                        }
                        // Example: keys 0A, 1F, 3C and key 1F give index 1, value1 from 1F, value2
                        // from 0A and value3 from 3C.
                        if (index + 1 <= m_arlLocalKeys[i].Count - 1)
                        {
                            key = (TKey)m_arlLocalKeys[i][index + 1];
                            value3 = m_DictArrList[i][key];
                        }

                    }
                    else
                        ObjectHolder.m_objLogFile.Info("Wrong Index from Arraylist, SearchKey fail");

                }
                catch (Exception ex)
                {
                    ObjectHolder.m_objLogFile.Info(ex.Message);
                    ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                }
            }
            else
            {               
                string strInClause = "";
                int result = 0;

                try
                {
                    ArrayList tempLocalKeyCollection = new ArrayList();
                    ArrayList tempTextKeyCollection = new ArrayList();

                    Dictionary<Oyster.Math.IntX, TValue> ldtIndexCollection = new Dictionary<Oyster.Math.IntX, TValue>();
                    try
                    {
                        string QueryStr = "select * from Tab" + m_iTableId;

                        lock (m_appVariables.lock_Transaction)
                        {
                        }

                        tempLocalKeyCollection.Sort(new CustomComparer());                                 
                        index = SearchKey(0, tempLocalKeyCollection.Count - 1, tempLocalKeyCollection, key);
                        string rKey1 = "";
                        string rKey2 = "";
                        if (index == 0)
                            rKey1 = (string)tempLocalKeyCollection[index];
                        else
                        {
                            rKey1 = (string)tempLocalKeyCollection[index - 1];
                            rKey2 = (string)tempLocalKeyCollection[index];
                        }

                        QueryStr = "select * from Tab" + m_iTableId;
                        
                        lock (m_appVariables.lock_Transaction)
                        {
                        }
                    }
                    catch (Exception ex)
                    {
                        ObjectHolder.m_objLogFile.Info(ex.Message);
                        ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                    }
                }
                catch (Exception ex)
                {
                    ObjectHolder.m_objLogFile.Info(ex.Message);
                    ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                }
            }
            return found;
        }

        public PrinoVexDictEnum<TKey,TValue> GetEnumerator()
        {
            // Returns the same enumerator instance on every call; it is null in database mode.
            return m_SysIEnum;
        }
        public void Clear()
        {
            try
            {
                // Clearing goes through the enumerator, which holds the same dictionary arrays as
                // this collection.
                m_SysIEnum.Clear();
                m_iTotalCount = 0;
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Info(ex.Message);
                ObjectHolder.m_objLogFile.Info(ex.StackTrace);
            }
        }


        public bool Remove(TKey key)
        {
            bool retValue = false;

            try
            {
                // The count drops only when the enumerator reports a removal, and never below
                // zero.
                retValue = m_SysIEnum.Remove(key);
                if (retValue)
                    if (m_iTotalCount > 0)
                        m_iTotalCount--;

            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Info(ex.Message);
                ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                return false;
            }
            return retValue;
        }
        #endregion
    }
    /// <summary>
    /// Orders objects by the numeric value of their text read as hexadecimal, so "A" (10) comes
    /// after "9" and "10" (16) comes after "F". Items whose text is not hexadecimal make Compare
    /// throw.
    /// </summary>
    public class CustomComparer : IComparer
    {

        private Comparer _comparer;

        public int Compare(object x, object y)
        {

            return _comparer.Compare(IntX.Parse(x.ToString(), 16), IntX.Parse(y.ToString(), 16));

        }

        public CustomComparer()
        {

            _comparer = new Comparer(System.Globalization.CultureInfo.CurrentCulture);

        }

    }
}
