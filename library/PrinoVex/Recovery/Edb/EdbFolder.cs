/*
 * Holds one folder of a mailbox or of the public folder tree, read from an EDB mail store, and
 * recovers the items stored in it. SetFields copies a decoded property row into the folder and
 * registers it in its mailbox's MailBoxFolders or in the public folder tree. AddChildFolder,
 * AddChildFolder_2013 or AddChildFolderForPublicFolder then link it under its parent, and they
 * create dummy parents for ids not seen yet. getViewTable and GetFolderItems load the folder's
 * item rows into m_dtabItems, and the property setters later search those rows. Each Get method
 * picks a body table from the format version, page size and scan type, marks the item index in a
 * shared map, calls EdbTable.FindRecord, and reads the recovered object back through
 * GetGenericMessage, which also removes the map entries. Nearly all state is shared through the
 * ApplicationVariables instance and the static per-kind maps, so folders of one scan see each
 * other's entries.
 */
using System;
using System.Collections;
using System.Data;
using TORTEZA.SysMessagingItems;
using TORTEZA.SysReader2Helper;
using System.Collections.Generic;
using TORTEZA.MessagingHelper;
using System.Text;
using System.Threading;
using System.Globalization;
using EdbEngine;

namespace PrinoVex.Recovery.Edb
{
    #region Folder

    /// <summary>
    /// One folder of a mailbox or of the public folder tree. It holds the folder's properties, its
    /// child folder ids and the item table loaded for it, and recovers its items through shared
    /// maps keyed by message index.
    /// </summary>
    [Serializable]
    public class EdbFolder
    {
        private int                     counter                 = 0;

        /// <summary>
        /// The constructor assigns a fresh GUID here, so two instances built for the same folder
        /// id, such as a dummy parent and the real folder that later replaces it, still have
        /// different internal ids.
        /// </summary>
        internal Guid    InternalFolderId
        {       
            get { return m_guidInternalFolderId; }       
            set { m_guidInternalFolderId = value; }         
        }
         
        /// <summary>
        /// Raw text of the "SpecialFolderNumber" column, which only the two-argument SetFields
        /// reads in this class. AddChildFolder_2013 receives the child's value, and it compares a
        /// parent's value with "1" when it decides whether that parent hands its children to the
        /// mailbox root.
        /// </summary>
        public string    SpecialFolderNumber
        {
            get { return m_strSpecialFolderNumber; }
            set { m_strSpecialFolderNumber = value; }
        }

        public string FolderPath
        {
            get { return m_strFolderPath; }
            set { m_strFolderPath = value; }
        }
        
        /// <summary>
        /// Signature of the PopulateItemCount event. The int is a count that
        /// f_objViewTable_PopulateItems passes on unchanged to every attached handler.
        /// </summary>
        public delegate void PopulateFolderItems(int count);

        /// <summary>
        /// Shared scan state that every folder of a run receives through the constructor: the
        /// format version, page size and scan flags, the message and alternate maps with their
        /// lock, the mailbox and public folder tables, and the database objects. Most methods here
        /// dereference it without a null check, so a folder built with null fails in those methods
        /// and only logs the error.
        /// </summary>
        public ApplicationVariables     m_appVariables          = null;

        public int                      logCount;

        public UInt32                   m_FolderItemCount;

        private Guid                    m_guidInternalFolderId;

        private string                  m_strSpecialFolderNumber;

        private string                  m_strFolderPath;

        /// <summary>
        /// Item rows of this folder's view table. GetFolderItems sets it only before 2013 and only
        /// with a non-empty table, and getViewTable clears it and drops it when another folder
        /// becomes current. The property setters filter it with DataTable.Select. When it is null
        /// and persistence is on they query the persisted database instead; when it is null and
        /// persistence is off, no row is found.
        /// </summary>
        internal  DataTable             m_dtabItems;

        /// <summary>
        /// Folder id to EdbFolder table, used only by the two-argument AddChildFolder. The
        /// constructor gives each instance its own empty table, so parents and dummies recorded
        /// through it belong to this folder's table unless the internal setter installs a shared
        /// one.
        /// </summary>
        private   Hashtable             m_hshAllFolderList;

        /// <summary>
        /// Ids of this folder's children. The AddChildFolder methods append to the parent's list.
        /// When SetFields registers a real folder under an id already held by a dummy, the dummy's
        /// list is appended to this one before the dummy entry is dropped.
        /// </summary>
        public ArrayList                alistSubFolderIds;

        private Hashtable m_hshPsuedoIndexControl;


        /// <summary>
        /// Only code inside the assembly can replace the table, through the internal setter;
        /// everyone else can read it and change its contents.
        /// </summary>
        public Hashtable hshAllFolderList
        {
            get { return m_hshAllFolderList; }
            internal set { m_hshAllFolderList = value; }
        }


        public Hashtable hshPsuedoIndexControl
        {
            get { return m_hshPsuedoIndexControl; }
            internal set { m_hshPsuedoIndexControl = value; }
        }

        private string                  m_strFolderName;

        public string                   strFolderName
        {
            get { return m_strFolderName; }
            set { m_strFolderName = value; }
        }

        private string                  m_strFolderID;

        public string                   strFolderID
        {
            get { return m_strFolderID; }
            set { m_strFolderID = value; }
        }

        private bool                  m_strSystemFolder;

        /// <summary>
        /// Set from the "B679b" column by the two-argument SetFields, and forced to true by
        /// AddChildFolder and AddChildFolder_2013 under the rules there. The backing field is the
        /// bool named m_strSystemFolder.
        /// </summary>
        public bool                   IsSystemFolder
        {
            get { return m_strSystemFolder; }
            set { m_strSystemFolder = value; }
        }

        /// <summary>
        /// Public field that is also wrapped by strMailboxId. GetFolderItems reads the field
        /// directly, while the table-name code reads the property, and both see the same value. It
        /// keys hshMailbox and forms the 2013 "Message_" and "ExtendedPropertyNameMapping_" table
        /// names.
        /// </summary>
        public string                  m_strMailboxId;

        public string                   strMailboxId
        {
            get { return m_strMailboxId; }
            set { m_strMailboxId = value; }
        }

        private int                     m_intFolderType;

        /// <summary>
        /// Filled from the "L3601" column with Convert.ToInt32. Text that is not a decimal number
        /// throws, is logged at Info level by SetFields, and leaves the previous value, which
        /// starts at 0.
        /// </summary>
        public int                      intFolderType
        {
            get { return m_intFolderType; }
            set { m_intFolderType = value; }
        }

        private string                  m_strContainerClass;

        /// <summary>
        /// Set from the "ContainerClass" or "S3613" column with NUL characters removed; no other
        /// cleaning is applied.
        /// </summary>
        public string                   strContainerClass
        {
            get { return m_strContainerClass; }
            set { m_strContainerClass = value; }
        }        

        private int                     m_intContentCount;

        public int                      ContentCount
        {
            get { return m_intContentCount; }
            set { m_intContentCount = value; }
        }

        private int                     m_intContentUnreadCount;

        public int                      ContentUnreadCount
        {
            get { return m_intContentUnreadCount; }
            set { m_intContentUnreadCount = value; }
        }

        private int                     m_intSubFolderCount;

        public int                      SubFolderCount
        {
            get { return m_intSubFolderCount; }
            set { m_intSubFolderCount = value; }
        }

        private int                     m_intDeletedMsgCnt;

        public int                      DeletedMsgCount
        {
            get { return m_intDeletedMsgCnt; }
            set { m_intDeletedMsgCnt = value; }
        }

        private int                     m_intDeletedFolderCount;
        public int                      DeletedFolderCount
        {
            get { return m_intDeletedFolderCount; }
            set { m_intDeletedFolderCount = value; }
        }

        private string                  m_strParentNodeId;

        /// <summary>
        /// Parent id text as read from "ParentFolderId" or "Q6749". SetFields can replace it with
        /// the mailbox id, and AddChildFolder and AddChildFolder_2013 read it, on both the child
        /// and the parent, to decide where children are listed.
        /// </summary>
        public string                   strParentNodeId
        {
            get { return m_strParentNodeId; }
            set { m_strParentNodeId = value; }
        }

        private UInt64                  m_i64RowVersion;

        public UInt64                   RowVersion
        {
            get { return m_i64RowVersion; }
            set { m_i64RowVersion = value; }
        }       

        private int                     m_intInternetArticleNumber;

        public int                      InternetArticleNumber
        {
            get { return m_intInternetArticleNumber; }
            set { m_intInternetArticleNumber = value; }
        }

        /// <summary>
        /// True only for placeholders that the AddChildFolder methods create when a child names a
        /// parent id that is not registered yet. Such a folder holds only the name "Dummy" plus the
        /// parent id and the child id list, until SetFields of the real folder takes over that list
        /// and replaces the entry.
        /// </summary>
        internal bool                      m_boolIsDummy;

        /// <summary>
        /// Raised only through f_objViewTable_PopulateItems in this class, which does nothing when
        /// no handler is attached.
        /// </summary>
        public event PopulateFolderItems PopulateItemCount;
        
        /// <summary>
        /// Each folder gets a new InternalFolderId. Dummy folders are placeholders for parents that
        /// have not been read yet.
        /// </summary>
        internal EdbFolder(bool p_boolIsDummy, ApplicationVariables p_appVariables)
        {
            m_appVariables = null;
            logCount = 1;
            m_FolderItemCount = 0;
            // Each folder gets its own empty folder table, pseudo-index table and child list at
            // construction, so no list is shared between two folders unless one is assigned later
            // through a setter or the public field.
            m_hshAllFolderList = new Hashtable();
            m_hshPsuedoIndexControl = new Hashtable();
            m_appVariables = p_appVariables;
            m_boolIsDummy = p_boolIsDummy;
            alistSubFolderIds = new ArrayList();
            InternalFolderId = default(Guid);
            // This overwrites the default assigned on the line before, so every folder, dummy or
            // real, ends up with its own GUID.
            InternalFolderId = Guid.NewGuid();
        }

        /// <summary>
        /// Recovers one item of this folder as an EML file, and returns true only when FindRecord
        /// succeeds. p_strEmlPath stays empty unless the map entry holds the path afterwards. If
        /// the index is already in the shared message map, nothing is recovered and the result is
        /// false with an empty path.
        /// </summary>
        public bool GetMessageAsEML(string p_strMessageIndex, bool p_blIsPartial, out string p_strEmlPath)
        {
            bool        blOperation   = false;
            p_strEmlPath        = "";
            // Passed by reference to FindRecord as the assumed message class. Unlike the object
            // methods, no row column replaces it here, so every EML request starts from
            // "IPM.Note".
            string      strIdentifier = "IPM.Note";
            string      strTableName = "";
            try
            {
                // While the request runs, the index is recorded as an EML recovery. FindRecord
                // then leaves the EML path in the map. The entry is removed afterwards in every
                // case.
                if (!m_appVariables.m_hshMessageMap.Contains(p_strMessageIndex))
                {
                    MsgParam objParam = new MsgParam();
                    // The partial flag reaches FindRecord inside objParam, together with sender
                    // and subject when the item table holds the row.
                    objParam.boolIsPartial = p_blIsPartial;
                    try
                    {
                        // Sender and subject are extras only. Without a loaded table, without a
                        // matching row, or on any error in this block, objParam keeps its defaults
                        // and recovery still goes ahead.
                        if (null != m_dtabItems)
                        {
                            // The filter matches on both the folder id and the item id. When
                            // several rows match, only the first is used.
                            DataRow[] strRow = m_dtabItems.Select("FolderID = '" + this.strFolderID + "' and Id = '" + p_strMessageIndex + "'");

                            if (strRow != null && strRow.Length != 0)
                            {
                                DataRow objItemRow = strRow[0];

                                // ToString turns a DBNull value into an empty string, so a row
                                // with no sender or subject passes "" rather than failing.
                                objParam.strFrom = objItemRow["From"].ToString();
                                objParam.strSubject = objItemRow["Subject"].ToString();
                            }
                        }
                    }
                    catch (Exception e)
                    {
                    }
                    // This throws if another thread added the same index after the Contains check
                    // above. The outer catch logs it and returns false.
                    lock (m_appVariables.lock_hshMessageMap)
                    {
                        m_appVariables.m_hshMessageMap.Add(p_strMessageIndex, enmMessageRecoveryAs.RECOVER_AS_EML);
                    }

                    // The body table is picked from page size and scan type only. There is no 2013
                    // branch here, so any page size other than 32768 selects the shared "Msg"
                    // table. For example, a public scan of folder F with page size 32768 reads
                    // "Body-" plus the formatted id of F.
                    if (m_appVariables.m_intPageSize == 32768)
                    {
                        if (m_appVariables.isPublicFolderScan)
                            strTableName = "Body-" + EdbMailbox.GetFormattedId(this.strFolderID);
                        else
                            strTableName = "Body-" + EdbMailbox.GetFormattedId(strMailboxId);
                    }
                    else
                        strTableName = "Msg";

                    // The raw p_strMessageIndex is both the lookup index and the map key here. No
                    // trimming is done and no second column is used, unlike the object methods.
                    blOperation = EdbTable.FindRecord(strTableName, p_strMessageIndex, ref objParam, ref strIdentifier, m_appVariables);

                    lock (m_appVariables.lock_hshMessageMap)
                    {
                        // The path is read only when FindRecord reported success and the entry is
                        // still present, and the value under the key is read as the path string.
                        if (blOperation && m_appVariables.m_hshMessageMap.Contains(p_strMessageIndex))
                        {
                            p_strEmlPath = (string)m_appVariables.m_hshMessageMap[p_strMessageIndex];                            
                        }
                        m_appVariables.m_hshMessageMap.Remove(p_strMessageIndex);
                    }
                }
            }
            catch (Exception exp)
            {
                // Errors are logged with the index and not passed on. The caller sees only the
                // boolean and whatever path had been set before the error.
                ObjectHolder.m_objLogFile.Error(exp.Message + " MessageIndex : " + p_strMessageIndex);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace);
            }
            return blOperation;
        }
        
        /// <summary>
        /// Recovers one mail item from a raw item array. Column 0 is the map key, column 1 is the
        /// lookup index for 2013, and column 3 is the message class before 2013. True means
        /// FindRecord succeeded; the three outputs are filled only when GetGenericMessage then
        /// finds a recovered object for the key.
        /// </summary>
        public bool GetMessageAsObject(Object[] p_itemArray, bool p_blIsPartial, out GenericMessageItem p_genericMessageItem,
                                       out EdbMessageOffset p_edbMessageOffset, out ArrayList p_attachOffsetList)
        {
            bool        blOperation     = false;
            p_genericMessageItem        = null;
            // All outputs start null, so a skipped or failed call hands back nulls and the caller
            // must check them as well as the result.
            p_edbMessageOffset          = null;
            p_attachOffsetList          = null;
            string      strIdentifier   = string.Empty;
            string strMessageIndex      = string.Empty;
            string strPaassiveMsgIndx   = string.Empty;
            // Passed by reference to FindRecord, which receives this class as its starting guess
            // and can change it.
            string strMessageClass      = "IPM.Note";
            string strTableName = "";

            try
            {
                // A null column 0 leaves the key empty. The method then returns false without
                // touching any map.
                if (null != p_itemArray[0])
                    strMessageIndex = p_itemArray[0].ToString();

                // Before 2013 the message class is taken from item column 3 when it is present;
                // otherwise it stays "IPM.Note".
                if (m_appVariables.m_formatVersion != EdbEngine.FormatVersion.EXCHANGE2013.GetHashCode())
                {
                    if ((p_itemArray.Length > 3) && (null != p_itemArray[3]) && (!string.IsNullOrEmpty(p_itemArray[3].ToString())))
                        strMessageClass = p_itemArray[3].ToString();
                }

                // For 2013, column 1 is read without a length check, so the array needs at least
                // two entries. A shorter array throws, and the catch logs it and returns false.
                if ((m_appVariables.m_formatVersion == EdbEngine.FormatVersion.EXCHANGE2013.GetHashCode()) && (p_itemArray[1] != null))
                    strPaassiveMsgIndx = p_itemArray[1].ToString();

                if (!string.IsNullOrEmpty(strMessageIndex))
                {
                    // An index already in the shared map is being processed by another request and
                    // is skipped. In that case the method returns false with null outputs.
                    if (!m_appVariables.m_hshMessageMap.Contains(strMessageIndex))
                    {
                        MsgParam objParam = new MsgParam();
                        objParam.boolIsPartial = p_blIsPartial;

                        // The map entry marks the index as wanted before FindRecord runs.
                        // FindRecord is expected to replace it with the recovered object, which is
                        // then read under the same lock.
                        lock (m_appVariables.lock_hshMessageMap)
                        {
                            // The indexer is used rather than Add. An entry another thread stored
                            // for the same key between the Contains check and this point is
                            // therefore overwritten instead of raising an exception.
                            m_appVariables.m_hshMessageMap[strMessageIndex] = enmMessageRecoveryAs.RECOVER_AS_EDB_MESSAGE_OBJ;
                        }

                        if (m_appVariables.m_formatVersion != (int)EdbEngine.FormatVersion.EXCHANGE2013)
                        {
                            // This selects the source table for item bodies. With a page size of
                            // 32768 each mailbox, or each folder in a public scan, has its own
                            // "Body-" table. Otherwise the shared "Msg" table is used. For 2013
                            // the "Message_" table of the mailbox is used.
                            if (m_appVariables.m_intPageSize == 32768)
                            {
                                if (m_appVariables.isPublicFolderScan)
                                    strTableName = "Body-" + EdbMailbox.GetFormattedId(this.strFolderID);
                                else
                                    strTableName = "Body-" + EdbMailbox.GetFormattedId(strMailboxId);
                            }
                            else
                                strTableName = "Msg";
                        }
                        else
                        {
                            // For 2013 the table is the mailbox's "Message_" table whatever the
                            // page size. For example, mailbox id "X" gives "Message_X", and unlike
                            // the "Body-" names GetFormattedId is not applied.
                            strTableName = "Message_" + strMailboxId; 
                        }
                        // For 2013 the record is looked up by the second item column when that
                        // column is present. The first column stays the key for the map.
                        if ((m_appVariables.m_formatVersion == EdbEngine.FormatVersion.EXCHANGE2013.GetHashCode()) &&
                            (!string.IsNullOrEmpty(strPaassiveMsgIndx)))
                            blOperation = EdbTable.FindRecord(strTableName, strPaassiveMsgIndx, ref objParam, ref strMessageClass, m_appVariables);
                        else
                            blOperation = EdbTable.FindRecord(strTableName, strMessageIndex, ref objParam, ref strMessageClass, m_appVariables);

                        lock (m_appVariables.lock_hshMessageMap)
                        {
                            // GetGenericMessage runs while the lock is held, and it removes the
                            // key from both maps before the lock is released.
                            if (blOperation && m_appVariables.m_hshMessageMap.Contains(strMessageIndex))
                            {
                                //  Get Generic(Appointment/ContactItem/EmailItemWorker/TaskItem) 
                                GetGenericMessage(strMessageIndex, ref p_genericMessageItem, 
                                    ref p_edbMessageOffset, ref p_attachOffsetList, ref objParam, 
                                    ref m_appVariables.m_hshMessageMap, enmHashMap.MAIL);   
                        
                            }
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                // A failure after FindRecord also reports false, even when the record itself was
                // recovered.
                blOperation = false;
                ObjectHolder.m_objLogFile.Error(exp.Message + " MessageIndex : " + strMessageIndex);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace);
            }
            return blOperation;
        }
        
        /// <summary>
        /// DataRow form of the mail recovery. The message class comes from a "Type" column when the
        /// row has one, or else from column 2 or the first string starting with "ipm". The map key
        /// is column 0 trimmed to the text after its last '-'.
        /// </summary>
        public bool GetMessageAsObject(DataRow p_dataRow, bool p_blIsPartial, out GenericMessageItem p_genericMessageItem,
                                       out EdbMessageOffset p_edbMessageOffset, out ArrayList p_attachOffsetList )
        {
            bool        blOperation     = false;
            p_genericMessageItem        = null;
            p_edbMessageOffset          = null;
            p_attachOffsetList          = null;
            string      strIdentifier   = string.Empty;
            string strMessageIndex      = string.Empty;
            string strPassiveMsgIdx     = string.Empty;
            string strMessageClass      = "IPM.Note";
            string strTableName = "";
            try
            {
                if (null != p_dataRow.ItemArray[0])
                    strMessageIndex = p_dataRow.ItemArray[0].ToString();

                if (m_appVariables.m_formatVersion != EdbEngine.FormatVersion.EXCHANGE2013.GetHashCode())
                {
                    // Without a "Type" column, column 2 is used. If that does not start with
                    // "ipm", the first string field of the row that does is used instead.
                    if (p_dataRow != null && p_dataRow.Table.Columns.Contains("Type"))
                        strMessageClass = (string)p_dataRow["Type"];
                    else
                    {
                        // Column 2 is only a first guess, and the scan below replaces it when it
                        // does not start with "ipm". For example, with string columns "7", "x",
                        // "3", "IPM.Task", column 2 gives "3" and the scan then finds "IPM.Task".
                        // An empty column 2 keeps "IPM.Note", which already starts with "ipm", so
                        // no scan runs.
                        if ((p_dataRow.ItemArray.Length > 2) && (null != p_dataRow.ItemArray[2]) && (!string.IsNullOrEmpty(p_dataRow.ItemArray[2].ToString())))
                            strMessageClass = p_dataRow.ItemArray[2].ToString();
                        try
                        {
                            if (!string.IsNullOrEmpty(strMessageClass) && (!strMessageClass.StartsWith("ipm", StringComparison.OrdinalIgnoreCase)))
                            {
                                // Only values whose runtime type is exactly string are checked, in
                                // column order, and the first match wins. Any error during the
                                // scan is swallowed and leaves the class found so far.
                                foreach (object obj in p_dataRow.ItemArray)
                                {
                                    if (obj != null && obj.GetType() == typeof(string))
                                    {
                                        string strItem = obj.ToString();
                                        if (strItem.StartsWith("ipm", StringComparison.OrdinalIgnoreCase))
                                        {
                                            strMessageClass = strItem;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        catch
                        {
                        }
                    }
                }

                // For 2013, column 1 is the lookup index, while the map key still comes from
                // column 0.
                if ((m_appVariables.m_formatVersion == EdbEngine.FormatVersion.EXCHANGE2013.GetHashCode()) && (p_dataRow.ItemArray[1] != null))
                    strPassiveMsgIdx = p_dataRow.ItemArray[1].ToString();

                if (!string.IsNullOrEmpty(strMessageIndex))
                {
                    if (!m_appVariables.m_hshMessageMap.Contains(strMessageIndex))
                    {
                        MsgParam objParam = new MsgParam();
                        objParam.boolIsPartial = p_blIsPartial;

                        lock (m_appVariables.lock_hshMessageMap)
                        {
                            // The stored key is trimmed to the part after the last '-', so it
                            // matches the key GetGenericMessage looks up.
                            if (strMessageIndex.Contains("-"))
                                strMessageIndex = strMessageIndex.Remove(0, strMessageIndex.LastIndexOf("-") + 1);
                            m_appVariables.m_hshMessageMap[strMessageIndex] = enmMessageRecoveryAs.RECOVER_AS_EDB_MESSAGE_OBJ;
                        }
                        // The table choice is the same as in the raw-array overload: "Body-"
                        // tables for page size 32768, "Msg" for other sizes, and "Message_" plus
                        // the mailbox id for 2013.
                        if (m_appVariables.m_formatVersion != EdbEngine.FormatVersion.EXCHANGE2013.GetHashCode())
                        {
                            if (m_appVariables.m_intPageSize == 32768)
                            {
                                if (m_appVariables.isPublicFolderScan)
                                    strTableName = "Body-" + EdbMailbox.GetFormattedId(this.strFolderID);
                                else
                                    strTableName = "Body-" + EdbMailbox.GetFormattedId(strMailboxId);
                            }
                            else
                                strTableName = "Msg";
                        }
                        else
                        {
                            strTableName = "Message_" + strMailboxId; 
                        }
                        // Outside 2013, or when column 1 is empty, FindRecord gets the trimmed
                        // key. For example, a column 0 of "12-345" makes both the map key and the
                        // lookup index "345".
                        if ((m_appVariables.m_formatVersion == EdbEngine.FormatVersion.EXCHANGE2013.GetHashCode()) &&
                            (!string.IsNullOrEmpty(strPassiveMsgIdx)))
                            blOperation = EdbTable.FindRecord(strTableName, strPassiveMsgIdx, ref objParam, ref strMessageClass, m_appVariables);
                        else
                            blOperation = EdbTable.FindRecord(strTableName, strMessageIndex, ref objParam, ref strMessageClass, m_appVariables);

                        lock (m_appVariables.lock_hshMessageMap)
                        {
                            if (blOperation && m_appVariables.m_hshMessageMap.Contains(strMessageIndex))
                            {
                                //  Get Generic(Appointment/ContactItem/EmailItemWorker/TaskItem) 
                                GetGenericMessage(strMessageIndex, ref p_genericMessageItem, 
                                    ref p_edbMessageOffset, ref p_attachOffsetList, ref objParam,
                                    ref m_appVariables.m_hshMessageMap, enmHashMap.MAIL);
                            }
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                blOperation = false;
                ObjectHolder.m_objLogFile.Error(exp.Message + " MessageIndex : " + strMessageIndex);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace);
            }
            return blOperation;
        }

        /// <summary>
        /// Finds the recovered object stored for a message index, fills its properties from the
        /// view table, and returns the item, its offsets and its attachment offsets. Afterwards the
        /// index is cleared from both maps.
        /// </summary>
        internal void GetGenericMessage(string p_strMessageIndex, ref GenericMessageItem p_genericMessageItem,
                                        ref EdbMessageOffset p_edbMessageOffset, ref ArrayList p_attachOffsetList,
                                        ref MsgParam objParam,
                                        ref Hashtable p_hashMap, enmHashMap p_hashMapValue)
        {
            string str = p_strMessageIndex; 
            try
            {
                // Keys are reduced to the text after the last '-'. For example, "12-345" becomes
                // "345". The original index is restored below for the per-kind map cleanup.
                if (p_strMessageIndex.Contains("-"))
                    p_strMessageIndex = p_strMessageIndex.Remove(0, p_strMessageIndex.LastIndexOf("-") + 1);
            }
            catch (Exception exp)
            { }
           // The alternate map is checked first for every item kind. The per-kind map is used only
           // when the alternate map holds no object of the requested type.
           EmailItemWorker      emailItemWorker = m_appVariables.m_hshAlternateMap[p_strMessageIndex] as EmailItemWorker;
           EdbCalendar          edbCalendar     = m_appVariables.m_hshAlternateMap[p_strMessageIndex] as EdbCalendar;
           EdbJounal            edbJournal      = m_appVariables.m_hshAlternateMap[p_strMessageIndex] as EdbJounal;
           EdbTask              edbTask         = m_appVariables.m_hshAlternateMap[p_strMessageIndex] as EdbTask;
           EdbContact           edbContact      = m_appVariables.m_hshAlternateMap[p_strMessageIndex] as EdbContact;
           EdbNote              edbNote         = m_appVariables.m_hshAlternateMap[p_strMessageIndex] as EdbNote;
                
            // Only the kind named by p_hashMapValue is looked up in p_hashMap, and only when the
            // alternate map gave nothing of that type. The value is cast with 'as', so an absent
            // key, or an entry that still holds the enum marker, gives null.
            switch(p_hashMapValue)
            {
                case enmHashMap.MAIL:
                    if ( emailItemWorker == null )
                    {
                        emailItemWorker    = p_hashMap[p_strMessageIndex] as EmailItemWorker;
                    }
                    break;
                case enmHashMap.CALENDAR:
                    if ( edbCalendar == null )
                         edbCalendar = p_hashMap[p_strMessageIndex] as EdbCalendar;
                    break;
                case enmHashMap.JOURNAL:
                    if ( edbJournal == null )
                         edbJournal     = p_hashMap[p_strMessageIndex] as EdbJounal;
                    break;
                case enmHashMap.TASK:
                    if ( edbTask == null )
                         edbTask        = p_hashMap[p_strMessageIndex] as EdbTask;
                    break;
                case enmHashMap.CONTACT:
                    if ( edbContact == null )
                         edbContact        = p_hashMap[p_strMessageIndex] as EdbContact; 
                    break;
                case enmHashMap.NOTE:
                    if ( edbNote == null )
                         edbNote        = p_hashMap[p_strMessageIndex] as EdbNote; 
                    break; 
            }
            // The view table setters below therefore search with the full id. For example, they
            // search for "12-345", not "345".
            p_strMessageIndex = str;
            // The first object found in the order mail, calendar, journal, task, contact, note
            // decides the outputs, and other objects found under the same key are ignored. If none
            // is found, the three outputs keep the values the caller passed in.
            if (null != emailItemWorker)
            {                
                // Mail gets its view table properties, and objParam's sender and subject are used,
                // before the item is handed out.
                SetMailProperties(p_strMessageIndex, objParam, ref emailItemWorker);
                // The outputs are the worker's inner mail item and its message and attachment
                // offsets, not the worker object itself.
                p_genericMessageItem    = (GenericMessageItem)emailItemWorker.m_oMail;  
                p_edbMessageOffset      = emailItemWorker.m_edbMessageOffset;
                p_attachOffsetList      = emailItemWorker.m_attachOffsetList; 
            }
            else if (null != edbCalendar)
            {                
                // Calendars get their view table start time, end time and subject before the
                // appointment is handed out.
                SetCalendarProperties(p_strMessageIndex, ref edbCalendar);
                p_genericMessageItem    = (GenericMessageItem)edbCalendar.m_oCalendar;
                p_edbMessageOffset      = edbCalendar.m_edbMessageOffset;
                p_attachOffsetList      = edbCalendar.m_attachOffsetList;
            }
            else if (null != edbJournal)
            {
                // Journals get their view table subject, and an empty Type then takes the entry
                // id.
                SetJournalProperties(p_strMessageIndex, ref edbJournal); 
                p_genericMessageItem    = (GenericMessageItem)edbJournal.m_oJournal;
                p_edbMessageOffset      = edbJournal.m_edbMessageOffset;
                p_attachOffsetList      = edbJournal.m_attachOffsetList;
            }
            else if (null != edbTask)
            {
                // Tasks get their view table subject. Recurrence is handled afterwards by GetTask.
                SetTaskProperties(p_strMessageIndex, ref edbTask);
                p_genericMessageItem    = (GenericMessageItem)edbTask.m_oTaskItem;
                p_edbMessageOffset      = edbTask.m_edbMessageOffset;
                p_attachOffsetList      = edbTask.m_attachOffsetList;
            }
            else if (null != edbContact)
            {
                // A contact entry carries either a contact or a distribution list. Only a contact
                // gets a FullName built when it has none; a distribution list is returned as it
                // is.
                if (edbContact.m_oContact != null)
                {
                    checkContactFullName(edbContact.m_oContact);
                    p_genericMessageItem = (GenericMessageItem)edbContact.m_oContact;
                }
                else
                    p_genericMessageItem = (GenericMessageItem)edbContact.m_oDistList;
                p_edbMessageOffset    = edbContact.m_edbMessageOffset;
                p_attachOffsetList    = edbContact.m_attachOffsetList;
            }
            else if (null != edbNote)
            {
                // Notes get no view table properties here. GetNote completes the subject and
                // creation time afterwards.
                p_genericMessageItem  = (GenericMessageItem)edbNote.m_oNoteItem;
                p_edbMessageOffset    = edbNote.m_edbMessageOffset;
                p_attachOffsetList    = edbNote.m_attachOffsetList;
            }
            // The alternate map is cleaned under the trimmed key that was used for its lookup. For
            // example, "12-345" is cleaned as "345".
            string iStrMsgIndx = string.Empty;
            if (p_strMessageIndex.Contains("-"))
                iStrMsgIndx = p_strMessageIndex.Substring(p_strMessageIndex.LastIndexOf('-') + 1);
            else
                iStrMsgIndx = p_strMessageIndex;

            // Both entries are removed after use, so a later request for the same index runs a
            // fresh lookup instead of getting this object again.
            if (m_appVariables.m_hshAlternateMap.ContainsKey(iStrMsgIndx))
                m_appVariables.m_hshAlternateMap.Remove(iStrMsgIndx); 
            // The per-kind map is cleaned under the key as passed. That is the key the Get methods
            // used when they set the marker.
            if (p_hashMap.ContainsKey(p_strMessageIndex))
                p_hashMap.Remove(p_strMessageIndex);
        }

        /// <summary>
        /// Builds FullName only when it is empty, from Title, FirstName, MiddleName, LastName and
        /// Suffix in that order, with a space before each part after Title. For example, Title
        /// "Dr", FirstName "Ann" and LastName "Lee" give "Dr Ann Lee". A contact that already has a
        /// FullName is left unchanged, and errors are only logged.
        /// </summary>
        private void checkContactFullName(ContactItem p_objContact)
        {
            try
            {
                if (string.IsNullOrEmpty(p_objContact.FullName))
                {
                    if (!string.IsNullOrEmpty(p_objContact.Title))
                        p_objContact.FullName = p_objContact.FullName + p_objContact.Title;
                    if (!string.IsNullOrEmpty(p_objContact.FirstName))
                        p_objContact.FullName = p_objContact.FullName + " " + p_objContact.FirstName;
                    if (!string.IsNullOrEmpty(p_objContact.MiddleName))
                        p_objContact.FullName = p_objContact.FullName + " " + p_objContact.MiddleName;
                    if (!string.IsNullOrEmpty(p_objContact.LastName))
                        p_objContact.FullName = p_objContact.FullName + " " + p_objContact.LastName;
                    if (!string.IsNullOrEmpty(p_objContact.Suffix))
                        p_objContact.FullName = p_objContact.FullName + " " + p_objContact.Suffix;
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
        }

        /// <summary>
        /// Before 2013, looks up this item's view table row and applies it to the recovered mail.
        /// When the row comes from m_dtabItems, it also writes the row's sender and subject into
        /// objParam.
        /// </summary>
        private void SetMailProperties(string p_strMessageIndex, MsgParam objParam, ref EmailItemWorker p_emailItemWorker)
        {
            try
            {
                DataRow[]                   strRow      = null;
                DataRow                     objItemRow  = null;
                ViewTableMailProperties     objView     = null;
                
                if (m_appVariables.m_formatVersion != EdbEngine.FormatVersion.EXCHANGE2013.GetHashCode())
                {
                    // Rows come from the persisted database when no in-memory item table is
                    // loaded. Otherwise they come from m_dtabItems. For 2013 no view table
                    // properties are applied.
                    if (m_dtabItems == null && (m_appVariables.m_blPersist))
                    {
                        // The persisted lookup is keyed by folder id and item index. The DataSet
                        // overload of getMailTableProperties keeps only the last row returned.
                        DataSet dataSet = m_appVariables.dbManager.getRowFromDB(this.strFolderID, p_strMessageIndex);
                        objView = getMailTableProperties(dataSet);
                    }
                    else if (null != m_dtabItems)
                    {
                        // The filter matches on folder and item id, and only the first match is
                        // used. No match leaves objView null.
                        strRow = m_dtabItems.Select("FolderID = '" + this.strFolderID + "' and Id = '" + p_strMessageIndex + "'");
                        if (strRow != null)
                        {
                            if (strRow.Length != 0)
                            {
                                objItemRow = strRow[0];

                                objParam.strFrom = objItemRow["From"].ToString();
                                // ToString turns DBNull into an empty string, so a missing sender
                                // or subject becomes "".
                                objParam.strSubject = objItemRow["Subject"].ToString();

                                objView = getMailTableProperties(objItemRow);
                            }
                        }
                    }
                    // This is called even when no row matched, in which case objView is null.
                    p_emailItemWorker.SetPropertiesFromViewTable(objView);
                }            
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace);
            }
        }

        /// <summary>
        /// Same lookup as the private overload, but it hands the caller's f_bIsMessageFound to
        /// SetPropertiesFromViewTable by reference. This method never assigns the flag itself, and
        /// for 2013 it leaves the flag untouched.
        /// </summary>
        internal void SetMailProperties(string p_strMessageIndex, MsgParam objParam, 
                                        ref EmailItemWorker p_emailItemWorker, ref bool f_bIsMessageFound)
        {
            try
            {
                DataRow[]                   strRow      = null;
                DataRow                     objItemRow  = null;
                ViewTableMailProperties     objView     = null;
                
                if (m_appVariables.m_formatVersion != EdbEngine.FormatVersion.EXCHANGE2013.GetHashCode())
                {
                    if (m_dtabItems == null && (m_appVariables.m_blPersist))
                    {
                        DataSet dataSet = m_appVariables.dbManager.getRowFromDB(this.strFolderID, p_strMessageIndex);
                        objView = getMailTableProperties(dataSet);
                    }
                    else if (null != m_dtabItems)
                    {
                        strRow = m_dtabItems.Select("FolderID = '" + this.strFolderID + "' and Id = '" + p_strMessageIndex + "'");
                        if (strRow != null)
                        {
                            if (strRow.Length != 0)
                            {
                                objItemRow = strRow[0];

                                objParam.strFrom = objItemRow["From"].ToString();
                                objParam.strSubject = objItemRow["Subject"].ToString();

                                objView = getMailTableProperties(objItemRow);
                            }
                        }
                    }
                    p_emailItemWorker.SetPropertiesFromViewTable(objView, ref f_bIsMessageFound);
                }
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace);
            }
        }


        /// <summary>
        /// When the set has several rows, the last one wins, because each row replaces the result.
        /// </summary>
        private ViewTableMailProperties getMailTableProperties(DataSet p_dtSet)
        {
            ViewTableMailProperties     objView     = null;
            try
            {
                // Only the first table of the set is read. A set with no tables throws, and null
                // is returned. A table with no rows also returns null.
                DataTable objItemTable = p_dtSet.Tables[0];
                foreach (DataRow objItemRow in objItemTable.Rows)
                {
                    if (null != objItemRow)
                    {
                        // A new object is made for each row. Fields missing from the last row
                        // therefore stay unset, even when earlier rows had them.
                        objView = new ViewTableMailProperties();

                        // DateTime.Parse uses the current culture, so text in another layout
                        // throws. The catch then returns objView with only the fields set before
                        // the failure.
                        if (objItemRow.Table.Columns.Contains("Date") && objItemRow["Date"] != null && (objItemRow["Date"] != DBNull.Value))
                            objView.Date = DateTime.Parse(objItemRow["Date"].ToString());
                        if (objItemRow.Table.Columns.Contains("Subject") && objItemRow["Subject"] != null)
                            objView.Subject = objItemRow["Subject"].ToString();
                        if (objItemRow.Table.Columns.Contains("From") && objItemRow["From"] != null)
                            objView.From = objItemRow["From"].ToString();
                        if (objItemRow.Table.Columns.Contains("MessageID") && objItemRow["MessageID"] != null)
                            objView.MessageID = objItemRow["MessageID"].ToString();
                        // Size text is converted with Convert.ToInt32; for example, "20480" gives
                        // 20480. Text that is not a whole number throws, with the same partial
                        // result as above.
                        if (objItemRow.Table.Columns.Contains("Size") && objItemRow["Size"] != null && !string.IsNullOrEmpty(objItemRow["Size"].ToString()))
                            objView.Size = Convert.ToInt32(objItemRow["Size"].ToString());
                        // Read is true only for text equal to "TRUE" ignoring case. Any other
                        // non-empty text, such as "1", gives false, and empty text leaves the
                        // default.
                        if (objItemRow.Table.Columns.Contains("Read") && objItemRow["Read"] != null && !string.IsNullOrEmpty(objItemRow["Read"].ToString()))
                        {
                            if (objItemRow["Read"].ToString().ToUpper() == "TRUE")
                                objView.Read = true;
                            else
                                objView.Read = false;
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace);
            }
            return objView;
        }

        /// <summary>
        /// Row form of the mail lookup. A null row gives null; otherwise the fields are filled as
        /// in the DataSet form, plus Importance.
        /// </summary>
        private ViewTableMailProperties getMailTableProperties(DataRow p_dtRow)
        {
            ViewTableMailProperties objView = null;
            try
            {
                if (null != p_dtRow)
                {
                    objView = new ViewTableMailProperties();
                    if (p_dtRow.Table.Columns.Contains("Date") && p_dtRow["Date"] != null && (p_dtRow["Date"] != DBNull.Value))
                        objView.Date = DateTime.Parse(p_dtRow["Date"].ToString());
                    if (p_dtRow.Table.Columns.Contains("Subject") && p_dtRow["Subject"] != null)
                        objView.Subject = p_dtRow["Subject"].ToString();
                    if (p_dtRow.Table.Columns.Contains("From") && p_dtRow["From"] != null)
                        objView.From = p_dtRow["From"].ToString();
                    if (p_dtRow.Table.Columns.Contains("MessageID") && p_dtRow["MessageID"] != null)
                        objView.MessageID = p_dtRow["MessageID"].ToString();
                    if (p_dtRow.Table.Columns.Contains("Size") && p_dtRow["Size"] != null && !string.IsNullOrEmpty(p_dtRow["Size"].ToString()))
                        objView.Size = Convert.ToInt32(p_dtRow["Size"].ToString());
                    if (p_dtRow.Table.Columns.Contains("Read") && p_dtRow["Read"] != null && !string.IsNullOrEmpty(p_dtRow["Read"].ToString()))
                    {
                        if (p_dtRow["Read"].ToString().ToUpper() == "TRUE")
                            objView.Read = true;
                        else
                            objView.Read = false;
                    }
                    // Importance is converted to an int and back to text, so a value of 2 or "2"
                    // gives "2". A value that does not convert throws, and the partly filled
                    // object is returned.
                    if (p_dtRow.Table.Columns.Contains("Importance") && p_dtRow["Importance"] != null && !string.IsNullOrEmpty(p_dtRow["Importance"].ToString()))
                        objView.Importance = Convert.ToInt32(p_dtRow["Importance"]).ToString();
                }
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace);
            }
            return objView;
        }


        /// <summary>
        /// Calendar version of the DataSet mail lookup: the last row wins, and a table with no rows
        /// gives null.
        /// </summary>
        private ViewTableCalendarProperties getCalendarTableProperties(DataSet p_dtSet)
        {
            ViewTableCalendarProperties     objView     = null;
            try
            {
                DateTime dt;
                DataTable objItemTable = p_dtSet.Tables[0];
                foreach (DataRow objItemRow in objItemTable.Rows)
                {
                    if (null != objItemRow)
                    {
                        objView = new ViewTableCalendarProperties();

                        // Start and end times are read for every format except 2010; for 2010 only
                        // the subject is set.
                        if (m_appVariables.m_formatVersion != EdbEngine.FormatVersion.EXCHANGE2010.GetHashCode())
                        {
                            // A start or end time is parsed only when the column exists and holds
                            // a value that is neither null nor DBNull. Parsing uses the current
                            // culture.
                            if (objItemRow.Table.Columns.Contains("Start Time") && objItemRow["Start Time"] != null && (objItemRow["Start Time"] != DBNull.Value))
                            {
                                dt = DateTime.Parse(objItemRow["Start Time"].ToString());
                                objView.StartTime = dt;
                            }
                            if (objItemRow.Table.Columns.Contains("End Time") && objItemRow["End Time"] != null && (objItemRow["End Time"] != DBNull.Value))
                            {
                                dt = DateTime.Parse(objItemRow["End Time"].ToString());
                                objView.EndTime = dt;
                            }
                        }
                        // Subject is read without checking that the column exists. A table without
                        // it throws, and the object is returned with the start and end times
                        // already set.
                        if (objItemRow["Subject"] != null)
                            objView.Subject = objItemRow["Subject"].ToString();
                    }
                }
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace);
            }
            return objView;
        }

        /// <summary>
        /// Row form of the calendar lookup. A null row gives null, and the 2010 rule of the DataSet
        /// form applies here too.
        /// </summary>
        private ViewTableCalendarProperties getCalendarTableProperties(DataRow p_dtRow)
        {
            ViewTableCalendarProperties objView = null;
            try
            {
                if (null != p_dtRow)
                {
                    objView = new ViewTableCalendarProperties();

                    if (m_appVariables.m_formatVersion != EdbEngine.FormatVersion.EXCHANGE2010.GetHashCode())
                    {
                        DateTime dt;
                        if (p_dtRow.Table.Columns.Contains("Start Time") && p_dtRow["Start Time"] != null && (p_dtRow["Start Time"] != DBNull.Value))
                        {
                            dt = DateTime.Parse(p_dtRow["Start Time"].ToString());
                            objView.StartTime = dt;
                        }
                        if (p_dtRow.Table.Columns.Contains("End Time") && p_dtRow["End Time"] != null && (p_dtRow["End Time"] != DBNull.Value))
                        {
                            dt = DateTime.Parse(p_dtRow["End Time"].ToString());
                            objView.EndTime = dt;
                        }
                    }
                    if (p_dtRow["Subject"] != null)
                        objView.Subject = p_dtRow["Subject"].ToString();
                }
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace);
            }
            return objView;
        }

        /// <summary>
        /// Reader form of the calendar lookup. Its column names have spaces turned into '_' and a
        /// "1" suffix, the form getCreateTableQuery produces. GetColValue turns a missing column
        /// into null, so a missing date is skipped instead of failing.
        /// </summary>
        private ViewTableCalendarProperties getCalendarTableProperties(IDataReader f_objData)
        {
            ViewTableCalendarProperties objView = null;
            try
            {
                objView = new ViewTableCalendarProperties();
                objView.Id = GetColValue(f_objData, "Id1");
                objView.Type = GetColValue(f_objData, "Type1");
                objView.FolderId = GetColValue(f_objData, "Folder_Id1");
                objView.Subject = GetColValue(f_objData, "Subject1");
                if (!string.IsNullOrEmpty(GetColValue(f_objData, "Start_Time1")))
                    objView.StartTime = DateTime.Parse(GetColValue(f_objData, "Start_Time1"));
                if (!string.IsNullOrEmpty(GetColValue(f_objData, "Date1")))
                    objView.Date = DateTime.Parse(GetColValue(f_objData, "Date1"));
                if (!string.IsNullOrEmpty(GetColValue(f_objData, "End_Time1")))
                    objView.EndTime = DateTime.Parse(GetColValue(f_objData, "End_Time1"));
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace);
            }
            return objView;
        }

        /// <summary>
        /// Row form of the task lookup. Only Subject is taken, and a null row gives null.
        /// </summary>
        private ViewTableTaskProperties getTaskTableProperties(DataRow p_dtRow)
        {
            ViewTableTaskProperties     objView     = null;
            try
            {
                if (null != p_dtRow)
                {
                    objView = new ViewTableTaskProperties();

                    if (p_dtRow.Table.Columns.Contains("Subject") && p_dtRow["Subject"] != null)
                        objView.Subject = p_dtRow["Subject"].ToString();
                }
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace);
            }
            return objView;
        }

        /// <summary>
        /// Reader form of the task lookup. Only "Subject1" is read, and the object is created even
        /// when that column is missing, with a null subject.
        /// </summary>
        private ViewTableTaskProperties getTaskTableProperties(IDataReader f_objData)
        {
            ViewTableTaskProperties     objView     = null;
            try
            {
                objView = new ViewTableTaskProperties();
                objView.Subject = GetColValue(f_objData, "Subject1");
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace);
            }
            return objView;
        }

        /// <summary>
        /// DataSet form of the task lookup. It reads "Subject1" from each row of the first table,
        /// so the last row wins. Unlike the mail and calendar DataSet forms, it returns an empty
        /// object, not null, when the table has no rows.
        /// </summary>
        private ViewTableTaskProperties getTaskTableProperties(DataSet f_objData)
        {
            ViewTableTaskProperties     objView     = null;
            try
            {
                objView = new ViewTableTaskProperties();
                foreach (DataRow dr in f_objData.Tables[0].Rows)
                {
                    // Each row overwrites Subject, so with rows "A" and then "B" the result is
                    // "B".
                    objView.Subject = dr["Subject1"].ToString();
                }
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace);
            }
            return objView;
        }

        /// <summary>
        /// Row form of the journal lookup. Only Subject is taken, and a null row gives null.
        /// </summary>
        private ViewTableJournalProperties getJournalTableProperties(DataRow p_dtRow)
        {
            ViewTableJournalProperties  objView     = null;
            try
            {
                if (null != p_dtRow)
                {
                    objView = new ViewTableJournalProperties();

                    if (p_dtRow.Table.Columns.Contains("Subject") && p_dtRow["Subject"] != null)
                        objView.Subject = p_dtRow["Subject"].ToString();
                }
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace);
            }
            return objView;
        }

        /// <summary>
        /// Reader form of the journal lookup. Only "Subject1" is read, and a missing column gives a
        /// null subject.
        /// </summary>
        private ViewTableJournalProperties getJournalTableProperties(IDataReader f_objData)
        {
            ViewTableJournalProperties      objView     = null;
            try
            {
                objView = new ViewTableJournalProperties();
                objView.Subject = GetColValue(f_objData, "Subject1");
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace);
            }
            return objView;
        }
        
        /// <summary>
        /// DataSet form of the journal lookup. As in the task version, the last row's "Subject1"
        /// wins and a table with no rows still gives an object. A missing column throws, and the
        /// object keeps the subject read so far.
        /// </summary>
        private ViewTableJournalProperties getJournalTableProperties(DataSet f_objData)
        {
            ViewTableJournalProperties objView = null;
            try
            {
                objView = new ViewTableJournalProperties();
                foreach (DataRow dr in f_objData.Tables[0].Rows)
                {
                    objView.Subject = dr["Subject1"].ToString();
                }
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace);
            }
            return objView;
        }

        /// <summary>
        /// Reader form of the mail lookup. Text fields are copied as read, and Size, Date and Read
        /// are converted only when text is present. Read uses Convert.ToBoolean, so "True" or
        /// "false" in any case parse while "1" throws. The object is then returned with the fields
        /// set before the failure.
        /// </summary>
        private ViewTableMailProperties getMailTableProperties(IDataReader f_objData)
        {
            ViewTableMailProperties     objView     = null;
            try
            {
                objView = new ViewTableMailProperties();
                objView.Id = GetColValue(f_objData, "Id1");
                objView.From = GetColValue(f_objData, "From1");
                objView.Subject = GetColValue(f_objData, "Subject1");
                objView.Type = GetColValue(f_objData, "Type1");
                objView.FolderID = GetColValue(f_objData, "FolderID1");
                objView.HasAttachment = GetColValue(f_objData, "Has_Attachment1");
                objView.Importance = GetColValue(f_objData, "Importance1");
                objView.FollowUp = GetColValue(f_objData, "FollowUp1");
                objView.Sensitivity = GetColValue(f_objData, "Sensitivity1");
                objView.MessageID = GetColValue(f_objData, "MessageID1");
                if (!string.IsNullOrEmpty(GetColValue(f_objData, "Size1")))
                    objView.Size = Convert.ToInt32(GetColValue(f_objData, "Size1"));
                if (!string.IsNullOrEmpty(GetColValue(f_objData, "Date1")))
                    objView.Date = DateTime.Parse(GetColValue(f_objData, "Date1"));
                if (!string.IsNullOrEmpty(GetColValue(f_objData, "Read1")))
                    objView.Read = Convert.ToBoolean(GetColValue(f_objData, "Read1"));
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace);
            }
            return objView;
        }

        /// <summary>
        /// Returns null for a null reader, a missing column (the error is swallowed) or DBNull.
        /// Otherwise it returns the value as text.
        /// </summary>
        private string GetColValue(IDataReader f_objData, string colName)
        {
            string value = null;
            try
            {
                // Values come from the row the reader is positioned on. getRowFromDB moves to the
                // first row before it returns its reader.
                if (f_objData != null && f_objData[colName] != null && f_objData[colName] != DBNull.Value)
                    value = f_objData[colName].ToString();
            }
            catch (Exception exp)
            { }
            return value;
        }

        #region GetCalendar

        /// <summary>
        /// Recovers an appointment from a raw item array. The class defaults to "IPM.Appointment",
        /// and before 2013 it is taken from column 2. The recovered appointment then gets its
        /// recurrence and time zone data completed before it is returned.
        /// </summary>
        public bool GetCalendar(Object[] p_itemArray, out GenericMessageItem p_genericMessageItem,
                                out EdbMessageOffset p_edbMessageOffset, out ArrayList p_attachOffsetList)
        {
            bool        blOperation     = false;
            string      strIdentifier   = "IPM.Appointment";
            p_genericMessageItem        = null;
            p_edbMessageOffset          = null;
            p_attachOffsetList          = null;
            string      strTableName    = "";
            string      strMessageIndex      = string.Empty;
            string strPassMsgIndex      = string.Empty;

            try
            {
                // A null column 0 leaves the key empty, so the method returns false without
                // touching the calendar map.
                if (null != p_itemArray[0])
                    strMessageIndex = p_itemArray[0].ToString();
                    
                if (m_appVariables.m_formatVersion != EdbEngine.FormatVersion.EXCHANGE2013.GetHashCode())
                {
                    // Before 2013, any non-empty text in column 2 replaces the default class
                    // before it is passed to FindRecord.
                    if ((p_itemArray.Length > 2) && (null != p_itemArray[2]) && (!string.IsNullOrEmpty(p_itemArray[2].ToString())))
                        strIdentifier = p_itemArray[2].ToString();
                }

                // For 2013, column 1 is the lookup index, read without a length check.
                if ((m_appVariables.m_formatVersion == EdbEngine.FormatVersion.EXCHANGE2013.GetHashCode()) && (p_itemArray[1] != null))
                    strPassMsgIndex = p_itemArray[1].ToString();

                if (!string.IsNullOrEmpty(strMessageIndex))
                {
                    // The calendar, contact, journal, note and task maps are updated without
                    // taking a lock, unlike the message map.
                    if (!EdbCalendar.m_hshCalendarMap.Contains(strMessageIndex))
                    {
                        if (m_appVariables.m_formatVersion != EdbEngine.FormatVersion.EXCHANGE2013.GetHashCode())
                        {
                            if (m_appVariables.m_intPageSize == 32768)
                            {
                                if (m_appVariables.isPublicFolderScan)
                                    strTableName = "Body-" + EdbMailbox.GetFormattedId(this.strFolderID);
                                else
                                    strTableName = "Body-" + EdbMailbox.GetFormattedId(strMailboxId);
                            }
                            else
                                strTableName = "Msg";
                        }
                        else
                        {
                            strTableName = "Message_" + strMailboxId;
                        }
                        // The calendar, contact, journal, note and task methods take no partial
                        // flag, so objParam keeps its defaults.
                        MsgParam objParam = new MsgParam();
                        {
                            // The marker is stored under the untrimmed key. The same key is later
                            // passed to GetGenericMessage, which trims it only for the alternate
                            // map.
                            EdbCalendar.m_hshCalendarMap[strMessageIndex] = enmMessageRecoveryAs.RECOVER_AS_EDB_MESSAGE_OBJ;
                        }
                        if ((m_appVariables.m_formatVersion == EdbEngine.FormatVersion.EXCHANGE2013.GetHashCode()) &&
                            (!string.IsNullOrEmpty(strPassMsgIndex)))
                            blOperation = EdbTable.FindRecord(strTableName, strPassMsgIndex, ref objParam, ref strIdentifier, m_appVariables);
                        else
                            blOperation = EdbTable.FindRecord(strTableName, strMessageIndex, ref objParam, ref strIdentifier, m_appVariables);
                        
                        // The outputs are filled only when FindRecord succeeded and the calendar
                        // map still holds the key.
                        if (blOperation && EdbCalendar.m_hshCalendarMap.Contains(strMessageIndex))
                        {
                            //  Get Generic(Appointment/ContactItem/EmailItemWorker/TaskItem) 
                            GetGenericMessage(strMessageIndex, ref p_genericMessageItem, 
                                ref p_edbMessageOffset, ref p_attachOffsetList, ref objParam,
                                ref EdbCalendar.m_hshCalendarMap, enmHashMap.CALENDAR);
                        }
                        // Both helpers are created even when nothing was recovered, but they are
                        // used only for an appointment.
                        SysReader2CommanMethods reader2Helper = new SysReader2CommanMethods();
                        MailManipulator objManipulate = new MailManipulator();
                        // 'as' gives null when nothing was recovered or the item is not an
                        // appointment, and the steps below are then skipped.
                        AppointmentItem tmpApp = p_genericMessageItem as AppointmentItem;
                        // Appointments with recurrence state are marked as recurring. Every
                        // appointment gets time zone handling, and a recurrence string is built
                        // when none was recovered.
                        if (tmpApp != null)
                        {
                            if (tmpApp.RecurrenceState != null)
                            {
                                tmpApp.IsRecurring = true;
                                reader2Helper.setRecuurence(tmpApp);
                            }
                            reader2Helper.setTimeZone(ref tmpApp);
                            if (string.IsNullOrEmpty(tmpApp.RecurrenceString))
                                objManipulate.SetRecurrenceString(ref tmpApp);
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace);
            }
            return blOperation;
        }

        /// <summary>
        /// DataRow form of GetCalendar. The class comes from "Type", column 2 or the first "ipm"
        /// string, as in the mail row overload, but here the key is column 0 without trimming.
        /// </summary>
        public bool GetCalendar(DataRow p_dataRow, out GenericMessageItem p_genericMessageItem,
                                out EdbMessageOffset p_edbMessageOffset, out ArrayList p_attachOffsetList )
        {
            bool        blOperation     = false;
            string      strIdentifier   = "IPM.Appointment";
            p_genericMessageItem        = null;
            p_edbMessageOffset          = null;
            p_attachOffsetList          = null;
            string      strTableName    = "";
            string      strMessageIndex      = string.Empty;
            string strPassiveMsgIndx    = string.Empty;

            try
            {
                if (null != p_dataRow.ItemArray[0])
                    strMessageIndex = p_dataRow.ItemArray[0].ToString();

                if (m_appVariables.m_formatVersion != EdbEngine.FormatVersion.EXCHANGE2013.GetHashCode())
                {
                    // A DBNull "Type" value fails the string cast. The catch logs it and the
                    // method returns false.
                    if (p_dataRow != null && p_dataRow.Table.Columns.Contains("Type"))
                        strIdentifier = (string)p_dataRow["Type"];
                    else
                    {
                        if ((p_dataRow.ItemArray.Length > 2) && (null != p_dataRow.ItemArray[2]) && (!string.IsNullOrEmpty(p_dataRow.ItemArray[2].ToString())))
                            strIdentifier = p_dataRow.ItemArray[2].ToString();
                        try
                        {
                            if (!string.IsNullOrEmpty(strIdentifier) && (!strIdentifier.StartsWith("ipm", StringComparison.OrdinalIgnoreCase)))
                            {
                                foreach (object obj in p_dataRow.ItemArray)
                                {
                                    if (obj != null && obj.GetType() == typeof(string))
                                    {
                                        string strItem = obj.ToString();
                                        if (strItem.StartsWith("ipm", StringComparison.OrdinalIgnoreCase))
                                        {
                                            strIdentifier = strItem;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        catch
                        {
                        }
                    }
                }

                // For 2013, column 1 is the lookup index and column 0 stays the map key.
                if ((m_appVariables.m_formatVersion == EdbEngine.FormatVersion.EXCHANGE2013.GetHashCode()) && (p_dataRow.ItemArray[1] != null))
                    strPassiveMsgIndx = p_dataRow.ItemArray[1].ToString();

                if (!string.IsNullOrEmpty(strMessageIndex))
                {
                    if (!EdbCalendar.m_hshCalendarMap.Contains(strMessageIndex))
                    {
                        if (m_appVariables.m_formatVersion != EdbEngine.FormatVersion.EXCHANGE2013.GetHashCode())
                        {
                            if (m_appVariables.m_intPageSize == 32768)
                            {
                                if (m_appVariables.isPublicFolderScan)
                                    strTableName = "Body-" + EdbMailbox.GetFormattedId(this.strFolderID);
                                else
                                    strTableName = "Body-" + EdbMailbox.GetFormattedId(strMailboxId);
                            }
                            else
                                strTableName = "Msg";
                        }
                        else
                        {
                            strTableName = "Message_" + strMailboxId; 
                        }
                        MsgParam objParam = new MsgParam();

                        {
                            EdbCalendar.m_hshCalendarMap[strMessageIndex] = enmMessageRecoveryAs.RECOVER_AS_EDB_MESSAGE_OBJ;
                        }
                        if ((m_appVariables.m_formatVersion == EdbEngine.FormatVersion.EXCHANGE2013.GetHashCode()) &&
                            (!string.IsNullOrEmpty(strPassiveMsgIndx)))
                            blOperation = EdbTable.FindRecord(strTableName, strPassiveMsgIndx, ref objParam, ref strIdentifier, m_appVariables);
                        else
                            blOperation = EdbTable.FindRecord(strTableName, strMessageIndex, ref objParam, ref strIdentifier, m_appVariables);
                        
                        if (blOperation && EdbCalendar.m_hshCalendarMap.Contains(strMessageIndex))
                        {
                            //  Get Generic(Appointment/ContactItem/EmailItemWorker/TaskItem) 
                            GetGenericMessage(strMessageIndex, ref p_genericMessageItem, 
                                ref p_edbMessageOffset, ref p_attachOffsetList, ref objParam,
                                ref EdbCalendar.m_hshCalendarMap, enmHashMap.CALENDAR);
                        }
                        SysReader2CommanMethods reader2Helper = new SysReader2CommanMethods();
                        MailManipulator objManipulate = new MailManipulator();
                        AppointmentItem tmpApp = p_genericMessageItem as AppointmentItem;
                        if (tmpApp != null)
                        {
                            if (tmpApp.RecurrenceState != null)
                            {
                                tmpApp.IsRecurring = true;
                                reader2Helper.setRecuurence(tmpApp);
                            }
                            reader2Helper.setTimeZone(ref tmpApp);
                            if (string.IsNullOrEmpty(tmpApp.RecurrenceString))
                                objManipulate.SetRecurrenceString(ref tmpApp);
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace);
            }
            return blOperation;
        }

        /// <summary>
        /// Before 2013, reads start time, end time and subject for this item from the view table
        /// and applies them to the recovered calendar. For 2010 the lookup methods fill only the
        /// subject.
        /// </summary>
        private void SetCalendarProperties(string p_strMessageIndex, ref EdbCalendar p_objEdbCalendar)
        {
            try
            {
                DataRow[]   strRow      = null;
                DataRow     objItemRow  = null;
                DataSet     dataSet     = null;

                ViewTableCalendarProperties     objView     = null;
                
                if (m_appVariables.m_formatVersion != EdbEngine.FormatVersion.EXCHANGE2013.GetHashCode())
                {
                    if (m_dtabItems == null && (m_appVariables.m_blPersist))
                    {
                        // The lookup uses the folder id field and the full item index. The DataSet
                        // form keeps the last row returned.
                        dataSet = m_appVariables.dbManager.getRowFromDB(m_strFolderID, p_strMessageIndex);
                        objView = getCalendarTableProperties(dataSet);
                    }
                    else if (null != m_dtabItems)
                    {
                        // This lookup filters on Id only, so a row with the same Id from another
                        // folder in the table can match. The mail and task lookups also filter on
                        // FolderID.
                        strRow = m_dtabItems.Select("Id = '" + p_strMessageIndex + "'");
                        if (strRow != null)
                        {
                            if (strRow.Length != 0)
                            {
                                objItemRow = strRow[0];

                                objView = getCalendarTableProperties(objItemRow);
                            }
                        }
                    }
                    // A null calendar is skipped. A null objView is still passed on when no row
                    // matched.
                    if(p_objEdbCalendar != null)
                        p_objEdbCalendar.SetPropertiesFromViewTable(objView);
                }
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace);
            }
        }

        #endregion GetCalendar

        /// <summary>
        /// Builds a query on the folder's "Tab" table and moves to the first row. The command is
        /// created under lock_Transaction because the command object lives in the shared
        /// m_appVariables. The caller owns and must close the returned reader.
        /// </summary>
        private IDataReader getRowFromDB(string p_query)
        {
            IDataReader     objReader   = null;
            try
            {
                // The caller's condition is appended after "where". For example, folder id F and
                // p_query "Id1 = '5'" give "select * from TabF where Id1 = '5'".
                string strQuery = "select * from Tab" + m_strFolderID + " where " + p_query;
                lock (m_appVariables.lock_Transaction)
                {
                    m_appVariables.m_objCommand = m_appVariables.m_objConnection.CreateCommand();
                    m_appVariables.m_objCommand.CommandText = strQuery;
                    objReader = m_appVariables.m_objCommand.ExecuteReader();
                }
                // Read moves to the first row and its result is ignored. An empty result therefore
                // still returns a reader, one with no current row.
                if (null != objReader)
                    objReader.Read();
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace);
            }
            // When the command fails, the reader stays null.
            return objReader;
        }

        /// <summary>
        /// Recovers a contact or distribution list from a raw item array. Column 1 has two roles:
        /// before 2013 it is the message class, with "IPM.Contact" as the default, and for 2013 it
        /// is the lookup index.
        /// </summary>
        public bool GetContact(Object[] p_itemArray, out GenericMessageItem p_genericMessageItem,
                               out EdbMessageOffset p_edbMessageOffset, out ArrayList p_attachOffsetList)
        {
            bool        blOperation     = false;
            string      strIdentifier   = "IPM.Contact";
            p_genericMessageItem        = null;
            p_edbMessageOffset          = null;
            p_attachOffsetList          = null;
            string      strTableName    = "";
            string      strMessageIndex      = string.Empty;
            string strPassiveMsgIndex   = string.Empty;

            try
            {
                if (null != p_itemArray[0])
                    strMessageIndex = p_itemArray[0].ToString();

                if (m_appVariables.m_formatVersion != EdbEngine.FormatVersion.EXCHANGE2013.GetHashCode())
                {
                    // Before 2013 the class is read from column 1 here, not from column 2 as in
                    // the calendar and row overloads.
                    if ((p_itemArray.Length > 1) && (null != p_itemArray[1]) && (!string.IsNullOrEmpty(p_itemArray[1].ToString())))
                    {
                        strIdentifier = p_itemArray[1].ToString();
                    }
                }

                if ((m_appVariables.m_formatVersion == EdbEngine.FormatVersion.EXCHANGE2013.GetHashCode()) && (p_itemArray[1] != null))
                    strPassiveMsgIndex = p_itemArray[1].ToString();
                if (!string.IsNullOrEmpty(strMessageIndex))
                {
                    if (!EdbContact.m_hshContactMap.Contains(strMessageIndex))
                    {
                        if (m_appVariables.m_formatVersion != EdbEngine.FormatVersion.EXCHANGE2013.GetHashCode())
                        {
                            if (m_appVariables.m_intPageSize == 32768)
                            {
                                if (m_appVariables.isPublicFolderScan)
                                    strTableName = "Body-" + EdbMailbox.GetFormattedId(this.strFolderID);
                                else
                                    strTableName = "Body-" + EdbMailbox.GetFormattedId(strMailboxId);
                            }
                            else
                                strTableName = "Msg";
                        }
                        else
                        {
                            strTableName = "Message_" + strMailboxId; 
                        }
                        MsgParam objParam = new MsgParam();
                        {
                            // The marker is stored under the untrimmed key, without a lock.
                            EdbContact.m_hshContactMap[strMessageIndex] = enmMessageRecoveryAs.RECOVER_AS_EDB_MESSAGE_OBJ;
                        }
                        if ((m_appVariables.m_formatVersion == EdbEngine.FormatVersion.EXCHANGE2013.GetHashCode()) &&
                            (!string.IsNullOrEmpty(strPassiveMsgIndex)))
                            blOperation = EdbTable.FindRecord(strTableName, strPassiveMsgIndex, ref objParam, ref strIdentifier, m_appVariables);
                        else
                            blOperation = EdbTable.FindRecord(strTableName, strMessageIndex, ref objParam, ref strIdentifier, m_appVariables);
                        // The outputs are filled only when FindRecord succeeded and the contact
                        // map still holds the key. A contact's FullName is built there when it is
                        // empty.
                        if (blOperation && EdbContact.m_hshContactMap.Contains(strMessageIndex))
                        {
                            //  Get Generic(Appointment/ContactItem/EmailItemWorker/TaskItem) 
                            GetGenericMessage(strMessageIndex, ref p_genericMessageItem, 
                                ref p_edbMessageOffset, ref p_attachOffsetList, ref objParam,
                                ref EdbContact.m_hshContactMap, enmHashMap.CONTACT);
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace);
            }
            return blOperation;
        }

        /// <summary>
        /// DataRow form of GetContact. The class comes from "Type", column 2 or the first "ipm"
        /// string, so column 2 is used here rather than column 1 as in the raw-array form.
        /// </summary>
        public bool GetContact(DataRow p_dataRow, out GenericMessageItem p_genericMessageItem,
                               out EdbMessageOffset p_edbMessageOffset, out ArrayList p_attachOffsetList)
        {
            bool        blOperation     = false;
            string      strIdentifier   = "IPM.Contact";
            p_genericMessageItem        = null;
            p_edbMessageOffset          = null;
            p_attachOffsetList          = null;
            string      strTableName    = "";
            string      strMessageIndex      = string.Empty;
            string strPassiveMsgIndex   = string.Empty;

            try
            {
                if (null != p_dataRow.ItemArray[0])
                    strMessageIndex = p_dataRow.ItemArray[0].ToString();

                if (m_appVariables.m_formatVersion != EdbEngine.FormatVersion.EXCHANGE2013.GetHashCode())
                {
                    // A DBNull "Type" value fails the cast, and the method then returns false
                    // after logging.
                    if (p_dataRow != null && p_dataRow.Table.Columns.Contains("Type"))
                        strIdentifier = (string)p_dataRow["Type"];
                    else
                    {
                        if ((p_dataRow.ItemArray.Length > 2) && (null != p_dataRow.ItemArray[2]) && (!string.IsNullOrEmpty(p_dataRow.ItemArray[2].ToString())))
                        {
                            strIdentifier = p_dataRow.ItemArray[2].ToString();
                        }
                        try
                        {
                            if (!string.IsNullOrEmpty(strIdentifier) && (!strIdentifier.StartsWith("ipm", StringComparison.OrdinalIgnoreCase)))
                            {
                                foreach (object obj in p_dataRow.ItemArray)
                                {
                                    if (obj != null && obj.GetType() == typeof(string))
                                    {
                                        string strItem = obj.ToString();
                                        if (strItem.StartsWith("ipm", StringComparison.OrdinalIgnoreCase))
                                        {
                                            strIdentifier = strItem;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        catch
                        {
                        }
                    }
                }
                if ((m_appVariables.m_formatVersion == EdbEngine.FormatVersion.EXCHANGE2013.GetHashCode()) && (p_dataRow.ItemArray[1] != null))
                    strPassiveMsgIndex = p_dataRow.ItemArray[1].ToString();
                if (!string.IsNullOrEmpty(strMessageIndex))
                {
                    if (!EdbContact.m_hshContactMap.Contains(strMessageIndex))
                    {
                        if (m_appVariables.m_formatVersion != EdbEngine.FormatVersion.EXCHANGE2013.GetHashCode())
                        {
                            if (m_appVariables.m_intPageSize == 32768)
                            {
                                if (m_appVariables.isPublicFolderScan)
                                    strTableName = "Body-" + EdbMailbox.GetFormattedId(this.strFolderID);
                                else
                                    strTableName = "Body-" + EdbMailbox.GetFormattedId(strMailboxId);
                            }
                            else
                                strTableName = "Msg";
                        }
                        else
                        {
                            strTableName = "Message_" + strMailboxId; 
                        }
                        MsgParam objParam = new MsgParam();
                        {
                            EdbContact.m_hshContactMap[strMessageIndex] = enmMessageRecoveryAs.RECOVER_AS_EDB_MESSAGE_OBJ;
                        }
                        if ((m_appVariables.m_formatVersion == EdbEngine.FormatVersion.EXCHANGE2013.GetHashCode()) &&
                            (!string.IsNullOrEmpty(strPassiveMsgIndex)))
                            blOperation = EdbTable.FindRecord(strTableName, strPassiveMsgIndex, ref objParam, ref strIdentifier, m_appVariables);
                        else
                            blOperation = EdbTable.FindRecord(strTableName, strMessageIndex, ref objParam, ref strIdentifier, m_appVariables);
                        if (blOperation && EdbContact.m_hshContactMap.Contains(strMessageIndex))
                        {
                            //  Get Generic(Appointment/ContactItem/EmailItemWorker/TaskItem) 
                            GetGenericMessage(strMessageIndex, ref p_genericMessageItem, 
                                ref p_edbMessageOffset, ref p_attachOffsetList, ref objParam,
                                ref EdbContact.m_hshContactMap, enmHashMap.CONTACT);
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace);
            }
            return blOperation;
        }

        /// <summary>
        /// Recovers a journal entry from a raw item array. The class defaults to "IPM.Journal" and
        /// comes from column 4 before 2013, and column 1 is the 2013 lookup index.
        /// </summary>
        public bool GetJournal(Object[] p_itemArray, out GenericMessageItem p_genericMessageItem,
                               out EdbMessageOffset p_edbMessageOffset, out ArrayList p_attachOffsetList)
        {
            bool        blOperation     = false; 
            string      strIdentifier   = "IPM.Journal";
            string      strTableName    = "";
            p_genericMessageItem        = null;
            p_edbMessageOffset          = null;
            p_attachOffsetList          = null;
            string      strMessageIndex      = string.Empty;
            string strPassiveMsgIndex   = string.Empty;

            try
            {
                if (null != p_itemArray[0])
                    strMessageIndex = p_itemArray[0].ToString();

                if (m_appVariables.m_formatVersion != EdbEngine.FormatVersion.EXCHANGE2013.GetHashCode())
                {
                    // Before 2013, any non-empty text in column 4 replaces the default class.
                    if ((p_itemArray.Length > 4) && (null != p_itemArray[4]) && (!string.IsNullOrEmpty(p_itemArray[4].ToString())))
                        strIdentifier = p_itemArray[4].ToString();
                }

                if ((m_appVariables.m_formatVersion == EdbEngine.FormatVersion.EXCHANGE2013.GetHashCode()) && (p_itemArray[1] != null))
                    strPassiveMsgIndex = p_itemArray[1].ToString();

                if (!string.IsNullOrEmpty(strMessageIndex))
                {
                    if (!EdbJounal.m_hshJournalMap.Contains(strMessageIndex))
                    {
                        if (m_appVariables.m_formatVersion != EdbEngine.FormatVersion.EXCHANGE2013.GetHashCode())
                        {
                            if (m_appVariables.m_intPageSize == 32768)
                            {
                                if (m_appVariables.isPublicFolderScan)
                                    strTableName = "Body-" + EdbMailbox.GetFormattedId(this.strFolderID);
                                else
                                    strTableName = "Body-" + EdbMailbox.GetFormattedId(strMailboxId);
                            }
                            else
                                strTableName = "Msg";
                        }
                        else
                        {
                            strTableName = "Message_" + strMailboxId; 
                        }
                        MsgParam objParam = new MsgParam();
                        {
                            // The marker is stored under the untrimmed key, without a lock.
                            EdbJounal.m_hshJournalMap[strMessageIndex] = enmMessageRecoveryAs.RECOVER_AS_EDB_MESSAGE_OBJ;
                        }
                        if ((m_appVariables.m_formatVersion == EdbEngine.FormatVersion.EXCHANGE2013.GetHashCode()) &&
                            (!string.IsNullOrEmpty(strPassiveMsgIndex)))
                            blOperation = EdbTable.FindRecord(strTableName, strPassiveMsgIndex, ref objParam, ref strIdentifier, m_appVariables);
                        else
                            blOperation = EdbTable.FindRecord(strTableName, strMessageIndex, ref objParam, ref strIdentifier, m_appVariables);
                        // Journal properties, including the Type fallback to the entry id, are
                        // applied inside GetGenericMessage.
                        if (blOperation && EdbJounal.m_hshJournalMap.Contains(strMessageIndex))
                        {
                            //  Get Generic(Appointment/ContactItem/EmailItemWorker/TaskItem) 
                            GetGenericMessage(strMessageIndex, ref p_genericMessageItem, 
                                ref p_edbMessageOffset, ref p_attachOffsetList, ref objParam,
                                ref EdbJounal.m_hshJournalMap, enmHashMap.JOURNAL);                        
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace);
            }
            return blOperation;
        }

        /// <summary>
        /// DataRow form of GetJournal, with the same class search as the other row overloads.
        /// </summary>
        public bool GetJournal(DataRow p_dataRow, out GenericMessageItem p_genericMessageItem,
                               out EdbMessageOffset p_edbMessageOffset, out ArrayList p_attachOffsetList)
        {
            bool        blOperation     = false; 
            string      strIdentifier   = "IPM.Journal";
            string      strTableName    = "";
            p_genericMessageItem        = null;
            p_edbMessageOffset          = null;
            p_attachOffsetList          = null;
            string      strMessageIndex      = string.Empty;
            string strPassiveMsgIndex   = string.Empty;

            try
            {
                if (null != p_dataRow.ItemArray[0])
                    strMessageIndex = p_dataRow.ItemArray[0].ToString();

                if (m_appVariables.m_formatVersion != EdbEngine.FormatVersion.EXCHANGE2013.GetHashCode())
                {
                    if (p_dataRow != null && p_dataRow.Table.Columns.Contains("Type"))
                        strIdentifier = (string)p_dataRow["Type"];
                    else
                    {
                        if ((p_dataRow.ItemArray.Length > 2) && (null != p_dataRow.ItemArray[2]) && (!string.IsNullOrEmpty(p_dataRow.ItemArray[2].ToString())))
                            strIdentifier = p_dataRow.ItemArray[2].ToString();
                        try
                        {
                            if (!string.IsNullOrEmpty(strIdentifier) && (!strIdentifier.StartsWith("ipm", StringComparison.OrdinalIgnoreCase)))
                            {
                                foreach (object obj in p_dataRow.ItemArray)
                                {
                                    if (obj != null && obj.GetType() == typeof(string))
                                    {
                                        string strItem = obj.ToString();
                                        if (strItem.StartsWith("ipm", StringComparison.OrdinalIgnoreCase))
                                        {
                                            strIdentifier = strItem;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        catch
                        {
                        }
                    }
                }
                if ((m_appVariables.m_formatVersion == EdbEngine.FormatVersion.EXCHANGE2013.GetHashCode()) && (p_dataRow.ItemArray[1] != null))
                    strPassiveMsgIndex = p_dataRow.ItemArray[1].ToString();

                if (!string.IsNullOrEmpty(strMessageIndex))
                {
                    if (!EdbJounal.m_hshJournalMap.Contains(strMessageIndex))
                    {
                        if (m_appVariables.m_formatVersion != EdbEngine.FormatVersion.EXCHANGE2013.GetHashCode())
                        {
                            if (m_appVariables.m_intPageSize == 32768)
                            {
                                if (m_appVariables.isPublicFolderScan)
                                    strTableName = "Body-" + EdbMailbox.GetFormattedId(this.strFolderID);
                                else
                                    strTableName = "Body-" + EdbMailbox.GetFormattedId(strMailboxId);
                            }
                            else
                                strTableName = "Msg";
                        }
                        else
                        {
                            strTableName = "Message_" + strMailboxId; 
                        }
                        MsgParam objParam = new MsgParam();
                        {
                            EdbJounal.m_hshJournalMap[strMessageIndex] = enmMessageRecoveryAs.RECOVER_AS_EDB_MESSAGE_OBJ;
                        }
                        if ((m_appVariables.m_formatVersion == EdbEngine.FormatVersion.EXCHANGE2013.GetHashCode()) &&
                            (!string.IsNullOrEmpty(strPassiveMsgIndex)))
                            blOperation = EdbTable.FindRecord(strTableName, strPassiveMsgIndex, ref objParam, ref strIdentifier, m_appVariables);
                        else
                            blOperation = EdbTable.FindRecord(strTableName, strMessageIndex, ref objParam, ref strIdentifier, m_appVariables);
                        if (blOperation && EdbJounal.m_hshJournalMap.Contains(strMessageIndex))
                        {
                            //  Get Generic(Appointment/ContactItem/EmailItemWorker/TaskItem) 
                            GetGenericMessage(strMessageIndex, ref p_genericMessageItem, 
                                ref p_edbMessageOffset, ref p_attachOffsetList, ref objParam,
                                ref EdbJounal.m_hshJournalMap, enmHashMap.JOURNAL);                        
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace);
            }
            return blOperation;
        }

        /// <summary>
        /// Before 2013, applies the view table subject to the recovered journal, and then gives an
        /// empty Type the entry id.
        /// </summary>
        private void SetJournalProperties(string p_strMessageIndex, ref EdbJounal p_objEdbJournal)
        {
            try
            {
                DataRow[]   strRow      = null;
                DataRow     objItemRow  = null;
                DataSet     dataSet     = null;
                
                ViewTableJournalProperties objView = null;
                
                if (m_appVariables.m_formatVersion != EdbEngine.FormatVersion.EXCHANGE2013.GetHashCode())
                {
                    if (m_dtabItems == null && (m_appVariables.m_blPersist))
                    {
                        dataSet = m_appVariables.dbManager.getRowFromDB(m_strFolderID, p_strMessageIndex);
                        objView = getJournalTableProperties(dataSet);
                    }
                    else if (null != m_dtabItems)
                    {
                        // Like the calendar lookup, this filter matches on Id only, and the first
                        // matching row wins.
                        strRow = m_dtabItems.Select("Id = '" + p_strMessageIndex + "'");

                        if (strRow != null)
                        {
                            if (strRow.Length != 0)
                            {
                                objItemRow = strRow[0];

                                objView = getJournalTableProperties(objItemRow);
                            }
                        }
                    }
                    if (p_objEdbJournal != null)
                        p_objEdbJournal.SetPropertiesFromViewTable(objView);
                    // When the journal type is empty, it is set to the entry id.
                    if (string.IsNullOrEmpty(p_objEdbJournal.m_oJournal.Type))
                        p_objEdbJournal.m_oJournal.Type = p_objEdbJournal.m_oJournal.EntryID;
                }
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace);
            }
        }
        
        /// <summary>
        /// Recovers a sticky note from a raw item array. The class defaults to "IPM.StickyNote" and
        /// comes from column 5 before 2013. After recovery, an empty subject and a missing creation
        /// time are filled from columns 3 and 4.
        /// </summary>
        public bool GetNote(Object[] p_itemArray, out GenericMessageItem p_genericMessageItem,
                            out EdbMessageOffset p_edbMessageOffset, out ArrayList p_attachOffsetList)
        {
            bool        blOperation     = false;
            string      strIdentifier   = "IPM.StickyNote";
            string      strTableName    = "";
            p_genericMessageItem        = null;
            p_edbMessageOffset          = null;
            p_attachOffsetList          = null;
            string      strMessageIndex      = string.Empty;
            string strPassiveMsgIndex   = string.Empty;

            try
            {
                if (null != p_itemArray[0])
                    strMessageIndex = p_itemArray[0].ToString();

                if (m_appVariables.m_formatVersion != EdbEngine.FormatVersion.EXCHANGE2013.GetHashCode())
                {
                    // Before 2013, any non-empty text in column 5 replaces the default class.
                    if ((p_itemArray.Length > 5) && (null != p_itemArray[5]) && (!string.IsNullOrEmpty(p_itemArray[5].ToString())))
                        strIdentifier = p_itemArray[5].ToString();
                }

                if ((m_appVariables.m_formatVersion == EdbEngine.FormatVersion.EXCHANGE2013.GetHashCode()) && (p_itemArray[1] != null))
                    strPassiveMsgIndex = p_itemArray[1].ToString();

                if (!string.IsNullOrEmpty(strMessageIndex))
                {
                    if (!EdbNote.f_hshNoteMap.Contains(strMessageIndex))
                    {
                        if (m_appVariables.m_formatVersion != EdbEngine.FormatVersion.EXCHANGE2013.GetHashCode())
                        {
                            if (m_appVariables.m_intPageSize == 32768)
                            {
                                if (m_appVariables.isPublicFolderScan)
                                    strTableName = "Body-" + EdbMailbox.GetFormattedId(this.strFolderID);
                                else
                                    strTableName = "Body-" + EdbMailbox.GetFormattedId(strMailboxId);
                            }
                            else
                                strTableName = "Msg";
                        }
                        else
                        {
                            strTableName = "Message_" + strMailboxId; 
                        }
                        MsgParam objParam = new MsgParam();
                        {
                            EdbNote.f_hshNoteMap[strMessageIndex] = enmMessageRecoveryAs.RECOVER_AS_EDB_MESSAGE_OBJ;
                        }
                        if ((m_appVariables.m_formatVersion == EdbEngine.FormatVersion.EXCHANGE2013.GetHashCode()) &&
                            (!string.IsNullOrEmpty(strPassiveMsgIndex)))
                            blOperation = EdbTable.FindRecord(strTableName, strPassiveMsgIndex, ref objParam, ref strIdentifier, m_appVariables);
                        else
                            blOperation = EdbTable.FindRecord(strTableName, strMessageIndex, ref objParam, ref strIdentifier, m_appVariables);
                        // The outputs are filled only when FindRecord succeeded and the note map
                        // still holds the key.
                        if (blOperation && EdbNote.f_hshNoteMap.Contains(strMessageIndex))
                        {
                            //  Get Generic(Appointment/ContactItem/EmailItemWorker/TaskItem) 
                            GetGenericMessage(strMessageIndex, ref p_genericMessageItem, 
                                ref p_edbMessageOffset, ref p_attachOffsetList, ref objParam,
                                ref EdbNote.f_hshNoteMap, enmHashMap.NOTE);                        
                        }
                        if (null != p_genericMessageItem)
                        {
                            // 'as' skips the completion below when the recovered item is not a
                            // NoteItem.
                            NoteItem ni = p_genericMessageItem as NoteItem;
                            if (ni != null)
                            {
                                if (string.IsNullOrEmpty(ni.Subject))
                                {
                                    // An empty note subject falls back to item column 3.
                                    if (p_itemArray != null && p_itemArray.Length > 3)
                                        ni.Subject = p_itemArray[3].ToString();
                                }
                                // A note with no creation time takes it from item column 4.
                                // DateTime.Parse throws on unparsable text, and the outer catch
                                // logs it and returns false.
                                if (ni.CreationTime == DateTime.MinValue)
                                    ni.CreationTime = DateTime.Parse(p_itemArray[4].ToString());                               
                            }     
                        }                                         
                    }
                }
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace);
            }
            return blOperation;
        }

        /// <summary>
        /// DataRow form of GetNote. Subject and creation time fall back to columns 3 and 4 of the
        /// row.
        /// </summary>
        public bool GetNote(DataRow p_dataRow, out GenericMessageItem p_genericMessageItem,
                            out EdbMessageOffset p_edbMessageOffset, out ArrayList p_attachOffsetList)
        {
            bool        blOperation     = false;
            string      strIdentifier   = "IPM.StickyNote";
            string      strTableName    = "";
            p_genericMessageItem        = null;
            p_edbMessageOffset          = null;
            p_attachOffsetList          = null;
            string      strMessageIndex      = string.Empty;
            string strPassiveMsgIndex   = string.Empty;

            try
            {
                if (null != p_dataRow.ItemArray[0])
                    strMessageIndex = p_dataRow.ItemArray[0].ToString();

                if (m_appVariables.m_formatVersion != EdbEngine.FormatVersion.EXCHANGE2013.GetHashCode())
                {
                    if (p_dataRow != null && p_dataRow.Table.Columns.Contains("Type"))
                        strIdentifier = (string)p_dataRow["Type"];
                    else
                    {
                        if ((p_dataRow.ItemArray.Length > 2) && (null != p_dataRow.ItemArray[2]) && (!string.IsNullOrEmpty(p_dataRow.ItemArray[2].ToString())))
                            strIdentifier = p_dataRow.ItemArray[2].ToString();
                        try
                        {
                            if (!string.IsNullOrEmpty(strIdentifier) && (!strIdentifier.StartsWith("ipm", StringComparison.OrdinalIgnoreCase)))
                            {
                                foreach (object obj in p_dataRow.ItemArray)
                                {
                                    if (obj != null && obj.GetType() == typeof(string))
                                    {
                                        string strItem = obj.ToString();
                                        if (strItem.StartsWith("ipm", StringComparison.OrdinalIgnoreCase))
                                        {
                                            strIdentifier = strItem;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        catch
                        {
                        }
                    }
                }
                if ((m_appVariables.m_formatVersion == EdbEngine.FormatVersion.EXCHANGE2013.GetHashCode()) && (p_dataRow.ItemArray[1] != null))
                    strPassiveMsgIndex = p_dataRow.ItemArray[1].ToString();

                if (!string.IsNullOrEmpty(strMessageIndex))
                {
                    if (!EdbNote.f_hshNoteMap.Contains(strMessageIndex))
                    {
                        if (m_appVariables.m_formatVersion != EdbEngine.FormatVersion.EXCHANGE2013.GetHashCode())
                        {
                            if (m_appVariables.m_intPageSize == 32768)
                            {
                                if (m_appVariables.isPublicFolderScan)
                                    strTableName = "Body-" + EdbMailbox.GetFormattedId(this.strFolderID);
                                else
                                    strTableName = "Body-" + EdbMailbox.GetFormattedId(strMailboxId);
                            }
                            else
                                strTableName = "Msg";
                        }
                        else
                        {
                            strTableName = "Message_" + strMailboxId; 
                        }
                        MsgParam objParam = new MsgParam();
                        {
                            EdbNote.f_hshNoteMap[strMessageIndex] = enmMessageRecoveryAs.RECOVER_AS_EDB_MESSAGE_OBJ;
                        }
                        if ((m_appVariables.m_formatVersion == EdbEngine.FormatVersion.EXCHANGE2013.GetHashCode()) &&
                            (!string.IsNullOrEmpty(strPassiveMsgIndex)))
                            blOperation = EdbTable.FindRecord(strTableName, strPassiveMsgIndex, ref objParam, ref strIdentifier, m_appVariables);
                        else
                            blOperation = EdbTable.FindRecord(strTableName, strMessageIndex, ref objParam, ref strIdentifier, m_appVariables);
                        if (blOperation && EdbNote.f_hshNoteMap.Contains(strMessageIndex))
                        {
                            //  Get Generic(Appointment/ContactItem/EmailItemWorker/TaskItem) 
                            GetGenericMessage(strMessageIndex, ref p_genericMessageItem, 
                                ref p_edbMessageOffset, ref p_attachOffsetList, ref objParam,
                                ref EdbNote.f_hshNoteMap, enmHashMap.NOTE);                        
                        }
                        if (null != p_genericMessageItem)
                        {
                            NoteItem ni = p_genericMessageItem as NoteItem;
                            if (ni != null)
                            {
                                if (string.IsNullOrEmpty(ni.Subject))
                                {
                                    if (p_dataRow.ItemArray != null && p_dataRow.ItemArray.Length > 3)
                                        ni.Subject = p_dataRow.ItemArray[3].ToString();
                                }
                                // Parsing uses DateTime.Parse with the current culture. On failure
                                // the catch below logs the error without resetting blOperation, so
                                // the method can return true with the note already in the outputs.
                                if (ni.CreationTime == DateTime.MinValue)
                                    ni.CreationTime = DateTime.Parse(p_dataRow.ItemArray[4].ToString());
                            }
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace);
            }
            return blOperation;
        }

        /// <summary>
        /// Recovers a task from a raw item array. The class defaults to "IPM.Task" and comes from
        /// column 7 before 2013. A task with recurrence state is marked recurring after recovery.
        /// </summary>
        public bool GetTask(Object[] p_itemArray, out GenericMessageItem p_genericMessageItem,
                            out EdbMessageOffset p_edbMessageOffset, out ArrayList p_attachOffsetList)
        {
            bool        blOperation     = false;           
            string      strIdentifier   = "IPM.Task"; 
            string      strTableName    = "";
            p_genericMessageItem        = null;
            p_edbMessageOffset          = null;
            p_attachOffsetList          = null;
            string      strMessageIndex      = string.Empty;
            string strPassiveMsgIndex   = string.Empty;

            try
            {
                if (null != p_itemArray[0])
                    strMessageIndex = p_itemArray[0].ToString();

                if (m_appVariables.m_formatVersion != EdbEngine.FormatVersion.EXCHANGE2013.GetHashCode())
                {
                    // Before 2013, any non-empty text in column 7 replaces the default class.
                    if ((p_itemArray.Length > 7) && (null != p_itemArray[7]) && (!string.IsNullOrEmpty(p_itemArray[7].ToString())))
                        strIdentifier = p_itemArray[7].ToString();
                }

                if ((m_appVariables.m_formatVersion == EdbEngine.FormatVersion.EXCHANGE2013.GetHashCode()) && (p_itemArray[1] != null))
                    strPassiveMsgIndex = p_itemArray[1].ToString();

                if (!string.IsNullOrEmpty(strMessageIndex))
                {
                    if (!EdbTask.m_hshTaskMap.Contains(strMessageIndex))
                    {
                        if (m_appVariables.m_formatVersion != EdbEngine.FormatVersion.EXCHANGE2013.GetHashCode())
                        {
                            if (m_appVariables.m_intPageSize == 32768)
                            {
                                if (m_appVariables.isPublicFolderScan)
                                    strTableName = "Body-" + EdbMailbox.GetFormattedId(this.strFolderID);
                                else
                                    strTableName = "Body-" + EdbMailbox.GetFormattedId(strMailboxId);
                            }
                            else
                                strTableName = "Msg";
                        }
                        else
                        {
                            strTableName = "Message_" + strMailboxId; 
                        }
                        MsgParam objParam = new MsgParam();
                        {
                            EdbTask.m_hshTaskMap[strMessageIndex] = enmMessageRecoveryAs.RECOVER_AS_EDB_MESSAGE_OBJ;
                        }
                        if ((m_appVariables.m_formatVersion == EdbEngine.FormatVersion.EXCHANGE2013.GetHashCode()) &&
                            (!string.IsNullOrEmpty(strPassiveMsgIndex)))
                            blOperation = EdbTable.FindRecord(strTableName, strPassiveMsgIndex, ref objParam, ref strIdentifier, m_appVariables);
                        else
                            blOperation = EdbTable.FindRecord(strTableName, strMessageIndex, ref objParam, ref strIdentifier, m_appVariables);
                        if (blOperation && EdbTask.m_hshTaskMap.Contains(strMessageIndex))
                        {
                            //  Get Generic(Appointment/ContactItem/EmailItemWorker/TaskItem) 
                            GetGenericMessage(strMessageIndex, ref p_genericMessageItem, 
                                ref p_edbMessageOffset, ref p_attachOffsetList, ref objParam,
                                ref EdbTask.m_hshTaskMap, enmHashMap.TASK);                        
                        }
                        SysReader2CommanMethods reader2Helper = new SysReader2CommanMethods();
                        // 'as' skips the recurrence step when nothing was recovered or the item is
                        // not a TaskItem.
                        TaskItem objTaskItem = p_genericMessageItem as TaskItem;
                        if (objTaskItem != null)
                        {
                            // Only RecurrenceState decides here. Tasks get no time zone step,
                            // unlike appointments in GetCalendar.
                            if (objTaskItem.RecurrenceState != null)
                            {
                                objTaskItem.IsRecurring = true;
                                reader2Helper.setRecuurence(objTaskItem);
                            }
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace);
            }
            return blOperation;
        }

        /// <summary>
        /// DataRow form of GetTask, with the same class search as the other row overloads.
        /// </summary>
        public bool GetTask(DataRow p_dataRow, out GenericMessageItem p_genericMessageItem,
                            out EdbMessageOffset p_edbMessageOffset, out ArrayList p_attachOffsetList)
        {
            bool        blOperation     = false;           
            string      strIdentifier   = "IPM.Task"; 
            string      strTableName    = "";
            p_genericMessageItem        = null;
            p_edbMessageOffset          = null;
            p_attachOffsetList          = null;
            string      strMessageIndex      = string.Empty;
            string strPassiveMsgIndex   = string.Empty;

            try
            {
                if (null != p_dataRow.ItemArray[0])
                    strMessageIndex = p_dataRow.ItemArray[0].ToString();

                if (m_appVariables.m_formatVersion != EdbEngine.FormatVersion.EXCHANGE2013.GetHashCode())
                {
                    if (p_dataRow != null && p_dataRow.Table.Columns.Contains("Type"))
                        strIdentifier = (string)p_dataRow["Type"];
                    else
                    {
                        if ((p_dataRow.ItemArray.Length > 2) && (null != p_dataRow.ItemArray[2]) && (!string.IsNullOrEmpty(p_dataRow.ItemArray[2].ToString())))
                            strIdentifier = p_dataRow.ItemArray[2].ToString();
                        try
                        {
                            if (!string.IsNullOrEmpty(strIdentifier) && (!strIdentifier.StartsWith("ipm", StringComparison.OrdinalIgnoreCase)))
                            {
                                foreach (object obj in p_dataRow.ItemArray)
                                {
                                    if (obj != null && obj.GetType() == typeof(string))
                                    {
                                        string strItem = obj.ToString();
                                        if (strItem.StartsWith("ipm", StringComparison.OrdinalIgnoreCase))
                                        {
                                            strIdentifier = strItem;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        catch
                        {
                        }
                    }
                }
                if ((m_appVariables.m_formatVersion == EdbEngine.FormatVersion.EXCHANGE2013.GetHashCode()) && (p_dataRow.ItemArray[1] != null))
                    strPassiveMsgIndex = p_dataRow.ItemArray[1].ToString();

                if (!string.IsNullOrEmpty(strMessageIndex))
                {
                    if (!EdbTask.m_hshTaskMap.Contains(strMessageIndex))
                    {
                        if (m_appVariables.m_formatVersion != EdbEngine.FormatVersion.EXCHANGE2013.GetHashCode())
                        {
                            if (m_appVariables.m_intPageSize == 32768)
                            {
                                if (m_appVariables.isPublicFolderScan)
                                    strTableName = "Body-" + EdbMailbox.GetFormattedId(this.strFolderID);
                                else
                                    strTableName = "Body-" + EdbMailbox.GetFormattedId(strMailboxId);
                            }
                            else
                                strTableName = "Msg";
                        }
                        else
                        {
                            strTableName = "Message_" + strMailboxId; 
                        }
                        MsgParam objParam = new MsgParam();
                        {
                            EdbTask.m_hshTaskMap[strMessageIndex] = enmMessageRecoveryAs.RECOVER_AS_EDB_MESSAGE_OBJ;
                        }
                        if ((m_appVariables.m_formatVersion == EdbEngine.FormatVersion.EXCHANGE2013.GetHashCode()) &&
                            (!string.IsNullOrEmpty(strPassiveMsgIndex)))
                            blOperation = EdbTable.FindRecord(strTableName, strPassiveMsgIndex, ref objParam, ref strIdentifier, m_appVariables);
                        else
                            blOperation = EdbTable.FindRecord(strTableName, strMessageIndex, ref objParam, ref strIdentifier, m_appVariables);
                        if (blOperation && EdbTask.m_hshTaskMap.Contains(strMessageIndex))
                        {
                            //  Get Generic(Appointment/ContactItem/EmailItemWorker/TaskItem) 
                            GetGenericMessage(strMessageIndex, ref p_genericMessageItem, 
                                ref p_edbMessageOffset, ref p_attachOffsetList, ref objParam,
                                ref EdbTask.m_hshTaskMap, enmHashMap.TASK);                        
                        }
                        SysReader2CommanMethods reader2Helper = new SysReader2CommanMethods();
                        TaskItem objTaskItem = p_genericMessageItem as TaskItem;
                        if (objTaskItem != null)
                        {
                            if (objTaskItem.RecurrenceState != null)
                            {
                                objTaskItem.IsRecurring = true;
                                reader2Helper.setRecuurence(objTaskItem);
                            }
                            reader2Helper = null;
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace);
            }
            return blOperation;
        }

        /// <summary>
        /// Before 2013, applies the view table subject to the recovered task. The in-memory lookup
        /// filters on both folder id and item id.
        /// </summary>
        private void SetTaskProperties(string p_strMessageIndex, ref EdbTask p_objEdbTask)
        {
            DataRow[]   strRow      = null;
            DataRow     objItemRow  = null;
            DataSet     dataSet     = null;

            ViewTableTaskProperties objView = null;
            try
            {
                if (m_appVariables.m_formatVersion != EdbEngine.FormatVersion.EXCHANGE2013.GetHashCode())
                {
                    if (m_dtabItems == null && (m_appVariables.m_blPersist))
                    {
                        dataSet = m_appVariables.dbManager.getRowFromDB(this.strFolderID, p_strMessageIndex);
                        objView = getTaskTableProperties(dataSet);
                    }
                    else if (null != m_dtabItems)
                    {
                        strRow = m_dtabItems.Select("FolderID = '" + strFolderID + "' and Id = '" + p_strMessageIndex + "'");

                        if (strRow != null)
                        {
                            if (strRow.Length != 0)
                            {
                                objItemRow = strRow[0];

                                objView = getTaskTableProperties(objItemRow);
                            }
                        }
                    }
                    // A null task is skipped, while a null objView is still passed on.
                    if (p_objEdbTask != null)
                        p_objEdbTask.SetPropertiesFromViewTable(objView);
                }
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace);
            }
        }
        
        /// <summary>
        /// Copies folder properties from one decoded row into this folder, keyed by column name,
        /// then registers the folder in its mailbox or in the public folder tree. It stops reading
        /// columns when a stop is requested, and returns false if registration fails.
        /// </summary>
        internal bool SetFields(ref Dictionary<string, ArrayList> p_dictColVal)
        {
            bool        blOperation     = false;
            try
            {
                System.Collections.ArrayList arrVal;
                // Columns are handled in the dictionary's enumeration order. Both names of a
                // property, such as "DisplayName" and "S3001", write the same field, so whichever
                // is handled last wins.
                foreach (string i64colname in p_dictColVal.Keys)
                {
                    // A stop request ends the column loop, but registration below still runs with
                    // the fields read so far.
                    if (m_appVariables.isStopEventRaised)
                    {
                        break;
                    }
                  
                    arrVal = p_dictColVal[i64colname];
               
                    try
                    {
                        // Only the first element of a column's list is used. A null list or a null
                        // first element skips the column. An empty list throws, and the inner
                        // catch logs it at Info level before the loop goes on.
                        if (null != arrVal && null != arrVal[0])
                        {
                            string strVal = null;                           
                                    // Byte-array columns are turned into uppercase hex with no
                                    // dashes. For example, bytes {0x01, 0xAB} give "01AB", so
                                    // binary ids compare as plain strings.
                                    if (arrVal[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                        strVal = System.BitConverter.ToString((byte[])arrVal[0]).Replace("-", "");
                                    else
                                        strVal = arrVal[0].ToString();
                            switch (i64colname)
                            {
                                case "L3601":
                                    intFolderType = Convert.ToInt32(strVal);
                                    break;
                                case "DisplayName":
                                case "S3001":
                                    strFolderName = strVal;
                                    // NUL characters are removed from the name. Line breaks and
                                    // path separators stay in this overload.
                                    strFolderName = strFolderName.Replace("\0", "");
                                    break;
                                case "FolderId":
                                case "Q6748":
                                    // Binary ids arrive here already as hex text, so folder ids
                                    // compare as plain strings with parent ids and mailbox ids.
                                    strFolderID = strVal;
                                    break;
                                case "ParentFolderId":
                                case "Q6749":
                                    strParentNodeId = strVal;
                                    break;
                                case "ContainerClass":
                                case "S3613":
                                    strContainerClass = strVal;
                                    strContainerClass = strContainerClass.Replace("\0", "");                                     
                                    break;
                                case "Q6764":
                                    // In public folder scans the column's own value is ignored.
                                    // The mailbox id comes from m_publicFolderMailboxID, or is
                                    // "0000000000000000" when that is empty.
                                    if(m_appVariables.isPublicFolderScan)
                                    {
                                        if (!string.IsNullOrEmpty(m_appVariables.m_publicFolderMailboxID))
                                            strMailboxId = m_appVariables.m_publicFolderMailboxID;
                                        else
                                            strMailboxId = "0000000000000000";
                                    }
                                    else
                                    {
                                        // Outside public scans, the column's own text is the
                                        // mailbox id. It must match a key of hshMailbox for the
                                        // folder to be registered below.
                                        strMailboxId = strVal;
                                    }
                                    break;
                            }
                        }
                    }
                    catch (Exception exp)
                    {
                        // A bad column loses only that column, and the remaining columns are still
                        // read.
                        ObjectHolder.m_objLogFile.Info(exp.Message);
                        ObjectHolder.m_objLogFile.Info(exp.StackTrace.ToString());
                    }
                }                          
                // A null id also passes this test, unlike in the other overload. An empty id
                // throws, is logged, and leaves the method returning false.
                if (strFolderID != "")
                {
                    // The public tree is read from the entry with key 0 of hshEDBPublicFolder.
                    if (m_appVariables.isPublicFolderScan)
                    {
                        EDBPublicFolder objPublicFolder = (EDBPublicFolder)m_appVariables.hshEDBPublicFolder[0];
                        // An entry already held under this id hands its child ids to this folder
                        // and is then replaced by it.
                        if (objPublicFolder.PublicFolders.ContainsKey(strFolderID))
                        {
                            EdbFolder objCopyFolder = (EdbFolder)objPublicFolder.PublicFolders[strFolderID];
                            alistSubFolderIds.AddRange(objCopyFolder.alistSubFolderIds);
                            objPublicFolder.PublicFolders.Remove(strFolderID);
                        }
                        objPublicFolder.PublicFolders[strFolderID] = this;
                        // Public folders are linked through AddChildFolderForPublicFolder, and its
                        // result is not checked here.
                        AddChildFolderForPublicFolder(strParentNodeId, strFolderID);
                    }
                    else if (m_appVariables.hshMailbox.Contains(strMailboxId))
                    {
                        EdbMailbox objMailbox = (EdbMailbox)m_appVariables.hshMailbox[strMailboxId];
                        if (objMailbox.MailBoxFolders.ContainsKey(strFolderID))
                        {
                            EdbFolder objCopyFolder = (EdbFolder)objMailbox.MailBoxFolders[strFolderID];
                            alistSubFolderIds.AddRange(objCopyFolder.alistSubFolderIds);
                            objMailbox.MailBoxFolders.Remove(strFolderID);
                        }
                        // The folder is stored before it is linked, because AddChildFolder and
                        // AddChildFolder_2013 read the child back from MailBoxFolders by its id.
                        objMailbox.MailBoxFolders[strFolderID] = this;
                        if (m_appVariables.m_formatVersion != (int)EdbEngine.FormatVersion.EXCHANGE2013)
                            AddChildFolder(strMailboxId, strParentNodeId, strFolderID);
                        else
                            AddChildFolder_2013(strMailboxId, strParentNodeId, strFolderID, SpecialFolderNumber);
                    }
                    else
                    {
                        // The folder then stays out of every tree, yet the method still returns
                        // true.
                        ObjectHolder.m_objLogFile.Info("Mailbox ID " + strMailboxId + 
                                                           " not found for folder " + strFolderName);
                    }
                }               
                else
                {
                    // Raised for an empty id and caught below, so the caller sees false.
                    throw new EdbException(0xE0000066, "Could not find ID for Folder : " + strFolderName);
                }
                blOperation = true;
            }
            catch (EdbException exp)
            {
                // Errors this method raises itself are logged at Info level and all other
                // exceptions at Error level. Both leave the result false.
                ObjectHolder.m_objLogFile.Info(exp.m_uintErrorCode.ToString() + exp.m_strErrorMsg);
                ObjectHolder.m_objLogFile.Info(exp.StackTrace.ToString());
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace);
            }
            return blOperation;
        }

        /// <summary>
        /// Overload used with a fallback mailbox id. It also reads SpecialFolderNumber and the
        /// system flag, cleans names further, invents ids for folders that lack them, and reparents
        /// orphans before registering the folder.
        /// </summary>
        internal bool SetFields(ref Dictionary<string, ArrayList> p_dictColVal, string p_mailboxId)
        {
            bool blOperation = false;            
            try
            {
                System.Collections.ArrayList arrVal;
                foreach (string i64colname in p_dictColVal.Keys)
                {
                    if (m_appVariables.isStopEventRaised)
                    {
                        break;
                    }
                    arrVal = p_dictColVal[i64colname];
                    try
                    {
                        if (null != arrVal && null != arrVal[0])
                        {
                            string strVal = null;                            
                                    if (arrVal[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                        strVal = System.BitConverter.ToString((byte[])arrVal[0]).Replace("-", "");
                                    else
                                        strVal = arrVal[0].ToString();
                            switch (i64colname)
                            {
                                // Stored as the raw column text, and passed later to
                                // AddChildFolder_2013.
                                case "SpecialFolderNumber":
                                    SpecialFolderNumber = strVal;
                                    break;
                                case "L3601":
                                    intFolderType = Convert.ToInt32(strVal);
                                    break;
                                case "DisplayName":
                                case "S3001":
                                    // Line breaks and NUL are stripped, and path separators become
                                    // "_". This keeps the folder name usable as one path segment;
                                    // for example, "A/B" becomes "A_B".
                                    strFolderName = strVal;
                                    strFolderName = strFolderName.Replace("\0", "");
                                    strFolderName = strFolderName.Replace("\n", "");
                                    strFolderName = strFolderName.Replace("\r", "");
                                    strFolderName = strFolderName.Replace("\v", "");
                                    strFolderName = strFolderName.Replace("\\", "_");
                                    strFolderName = strFolderName.Replace("/", "_");
                                    break;
                                case "FolderId":
                                case "Q6748":
                                    strFolderID = strVal;
                                    break;
                                // The flag is inverted: a value of "true" makes IsSystemFolder
                                // false, and any other value makes it true.
                                case "B679b":
                                    if (strVal.ToLower() == "true")
                                        IsSystemFolder = false;
                                    else
                                        IsSystemFolder = true;
                                    break;
                                case "ParentFolderId":
                                case "Q6749":
                                    strParentNodeId = strVal;
                                    break;
                                case "ContainerClass":
                                case "S3613":
                                    strContainerClass = strVal;
                                    strContainerClass = strContainerClass.Replace("\0", "");                                     
                                    break;
                                case "Q6764":
                                    if(m_appVariables.isPublicFolderScan)
                                    {
                                        if (!string.IsNullOrEmpty(m_appVariables.m_publicFolderMailboxID))
                                            strMailboxId = m_appVariables.m_publicFolderMailboxID;
                                        else
                                            strMailboxId = "0000000000000000";
                                    }
                                     else
                                    {
                                        strMailboxId = strVal;
                                    }
                                    break;
                            }
                        }
                    }
                    catch (Exception exp)
                    {
                        // A bad column is logged at Info level and skipped, and the loop carries
                        // on with the next column.
                        ObjectHolder.m_objLogFile.Info(exp.Message);
                        ObjectHolder.m_objLogFile.Info(exp.StackTrace.ToString());
                    }
                }
                // A folder with no id still gets a GUID id, a generated name and a parent. With no
                // parent id its parent becomes the mailbox, so it still appears in the tree.
                if (strFolderID == null || strFolderID == "")
                {
                    // The generated id is the 36-character GUID text with dashes.
                    // GetFolderTableName therefore rejects it later and gives an empty table name.
                    strFolderID = Guid.NewGuid().ToString();
                    if (string.IsNullOrEmpty(strFolderName))
                        strFolderName = "Folder - " + strFolderID;
                    // In public scans, a folder with neither a folder id nor a mailbox id takes
                    // "0100000000000006". That is the same id under which the "Public Root" folder
                    // is created below.
                    if(m_appVariables.isPublicFolderScan &&  string.IsNullOrEmpty(strMailboxId))
                        strMailboxId = "0100000000000006";
                    if (string.IsNullOrEmpty(strParentNodeId))
                        strParentNodeId = strMailboxId; 
                }
                // An unknown mailbox id creates a placeholder mailbox named "<id> - Mailbox", so
                // the folder has a mailbox to be registered in. This is not done for public folder
                // scans.
                if (strMailboxId != null && !m_appVariables.hshMailbox.ContainsKey(strMailboxId) && !m_appVariables.isPublicFolderScan)
                {
                    // The placeholder holds only its id and name. The ContainsKey check above
                    // keeps Add from throwing on a duplicate key.
                    EdbMailbox objMailbox = new EdbMailbox(m_appVariables);
                    objMailbox.strMailBoxId = strMailboxId;
                    objMailbox.strMailBoxName = strMailboxId + " - Mailbox";
                    m_appVariables.hshMailbox.Add(strMailboxId, objMailbox);
                }
                //for 2013 some folders does not contain its properties folder id entry 
                if (m_appVariables.m_formatVersion == EdbEngine.FormatVersion.EXCHANGE2013.GetHashCode())
                {
                    // This fallback runs after the placeholder step, so a mailbox id found only
                    // here does not get a placeholder mailbox.
                    if (string.IsNullOrEmpty(strMailboxId))
                    {
                        strMailboxId = p_mailboxId;
                    }
                }

                // A null strParentNodeId counts as not zero. An empty string counts as zero,
                // because the loop never clears the flag.
                bool isParentIdZero         = strParentNodeId != null && CheckIfParentIdIsZero(strParentNodeId);

                // Before 2013, a folder whose id equals its mailbox id and whose parent id is all
                // zeros is renamed "Orphan". It gets a fresh GUID id and is reparented under the
                // mailbox. m_dictOrphanFolders maps the old id to the new one.
                if ((strMailboxId.Equals(strFolderID) && (m_appVariables.m_formatVersion != (int)EdbEngine.FormatVersion.EXCHANGE2013) && isParentIdZero))
                {
                    // Example: mailbox M, folder id M and an all-zero parent give a new GUID G as
                    // the id, M as the parent, the name "Orphan", and the entry M to G.
                    Guid oGuid = System.Guid.NewGuid();
                    // Dictionary.Add throws if this id was recorded before. The catch then logs
                    // the error, and the folder is not registered.
                    m_appVariables.m_dictOrphanFolders.Add(strFolderID, oGuid.ToString());
                    strFolderID = oGuid.ToString();
                    strParentNodeId = strMailboxId;
                    strFolderName = "Orphan";
                }

                // For 2013, every folder with an all-zero parent is reparented under the mailbox.
                // A new GUID is used only when the folder id equals the mailbox id. Here
                // m_dictOrphanFolders maps the folder id to the mailbox id, not an old id to a new
                // one.
                if (m_appVariables.m_formatVersion == (int)EdbEngine.FormatVersion.EXCHANGE2013 && isParentIdZero)
                {
                    if (strMailboxId.Equals(strFolderID))
                    {
                        Guid oGuid = System.Guid.NewGuid();                       
                        strFolderID = oGuid.ToString();                       
                    }
                    strParentNodeId = strMailboxId;
                    if(string.IsNullOrEmpty(strFolderName))
                        strFolderName = "Orphan";
                    // Dictionary.Add throws if this folder id is already recorded. The outer catch
                    // would then log the error and return false before the folder is registered.
                    m_appVariables.m_dictOrphanFolders.Add(strFolderID, strParentNodeId);
                }
                if (strFolderID != "")
                {
                    if (m_appVariables.isPublicFolderScan)
                    {
                        // As in the other overload, the public tree is read from the entry with
                        // key 0.
                        EDBPublicFolder objPublicFolder = (EDBPublicFolder)m_appVariables.hshEDBPublicFolder[0];
                        if (strFolderID != null)
                        {
                            // The public root "0100000000000006" is created on demand, so public
                            // folders always have a root node to attach to.
                            if (!objPublicFolder.PublicFolders.ContainsKey("0100000000000006"))
                            {
                                // The root is a plain, non-dummy folder whose folder id and
                                // mailbox id are both "0100000000000006".
                                EdbFolder oEdbFolder = new EdbFolder(false, m_appVariables);
                                oEdbFolder.strFolderName = "Public Root";
                                oEdbFolder.strFolderID = "0100000000000006";
                                oEdbFolder.strMailboxId = "0100000000000006";
                                objPublicFolder.PublicFolders["0100000000000006"] = oEdbFolder;
                            }
                            // If a dummy for this id was created earlier when a child arrived
                            // before its parent, the dummy's children are taken over and the dummy
                            // is replaced by this folder.
                            if (objPublicFolder.PublicFolders.ContainsKey(strFolderID))
                            {
                                EdbFolder objCopyFolder = (EdbFolder)objPublicFolder.PublicFolders[strFolderID];
                                alistSubFolderIds.AddRange(objCopyFolder.alistSubFolderIds);
                                objPublicFolder.PublicFolders.Remove(strFolderID);
                            }
                            objPublicFolder.PublicFolders[strFolderID] = this;
                            AddChildFolderForPublicFolder(strParentNodeId, strFolderID);
                        }
                    }
                    else if (m_appVariables.hshMailbox.Contains(strMailboxId))
                    {
                        EdbMailbox objMailbox = (EdbMailbox)m_appVariables.hshMailbox[strMailboxId];
                        // Same takeover for mailbox folders: children that a dummy placeholder
                        // collected under this id are kept when the real folder arrives.
                        if (objMailbox.MailBoxFolders.ContainsKey(strFolderID))
                        {
                            EdbFolder objCopyFolder = (EdbFolder)objMailbox.MailBoxFolders[strFolderID];
                            alistSubFolderIds.AddRange(objCopyFolder.alistSubFolderIds);
                            objMailbox.MailBoxFolders.Remove(strFolderID);
                        }
                        // A folder whose parent is still unknown at this point is placed under its
                        // mailbox.
                        if (string.IsNullOrEmpty(strParentNodeId))
                        {
                            strParentNodeId = strMailboxId;
                        }
                        // The folder is stored before it is linked, because both linking methods
                        // look the child up in MailBoxFolders to read its name and parent.
                        objMailbox.MailBoxFolders[strFolderID] = this;
                        
                        // A folder with an empty name is registered in MailBoxFolders but never
                        // linked to a parent.
                        if (!string.IsNullOrEmpty(strFolderName))
                        {
                            if (m_appVariables.m_formatVersion != (int)EdbEngine.FormatVersion.EXCHANGE2013)
                                AddChildFolder(strMailboxId, strParentNodeId, strFolderID);
                            else

                                AddChildFolder_2013(strMailboxId, strParentNodeId, strFolderID, SpecialFolderNumber);
                        }
                    }
                    else
                    {
                        // The folder then stays out of every tree, yet the method still returns
                        // true.
                        ObjectHolder.m_objLogFile.Info("Mailbox ID " + strMailboxId + 
                                                           " not found for folder " + strFolderName);
                    }
                }               
                else
                {
                    throw new EdbException(0xE0000066, "Could not find ID for Folder : " + strFolderName);
                }
                blOperation = true;
            }
            catch (EdbException exp)
            {
                ObjectHolder.m_objLogFile.Info(exp.m_uintErrorCode.ToString() + exp.m_strErrorMsg);
                ObjectHolder.m_objLogFile.Info(exp.StackTrace.ToString());
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace);
            }
            return blOperation;
        }

        /// <summary>
        /// Returns true when every character is '0', and also for an empty string. For example,
        /// "0000000000000000" gives true and "0000000000000001" gives false.
        /// </summary>
        private bool CheckIfParentIdIsZero(string strParentNodeId)
        {
            bool isZero = true;
            char c;
            // The loop stops at the first character that is not '0'.
            foreach(char ch in strParentNodeId)
            {
                c = ch;
                if (c != '0')
                {
                    isZero = false;
                    break;
                }
            }
            return isZero;
        }

        /// <summary>
        /// Loads the item table for this folder and remembers it as the current view table folder.
        /// When the current folder changes, the previous folder's table is cleared to free memory.
        /// </summary>
        internal void getViewTable()
        {
            try
            {
                EdbFolder tempFlder = null;
                // viewTableFolderID is null until the first folder is loaded. That first folder
                // then becomes current without anything being cleared.
                if (m_appVariables.viewTableFolderID != null)
                {
                    if (m_appVariables.viewTableFolderID.m_strFolderID != strFolderID)
                    {
                        // In public scans only the first entry of hshEDBPublicFolder is searched,
                        // since the loop breaks after one pass.
                        if (m_appVariables.isPublicFolderScan)
                        {
                            foreach (DictionaryEntry pair in m_appVariables.hshEDBPublicFolder)
                            {
                                EDBPublicFolder objPublicFolder = (EDBPublicFolder)pair.Value;
                                tempFlder = (EdbFolder)objPublicFolder.PublicFolders[m_appVariables.viewTableFolderID.m_strFolderID];
                                break;
                            }
                        }
                        else
                        {
                            // The previous folder is found through the mailbox id and folder id
                            // stored in viewTableFolderID.
                            EdbMailbox ed = (EdbMailbox)m_appVariables.hshMailbox[m_appVariables.viewTableFolderID.m_objMailboxId.m_strMailboxID];
                            tempFlder = (EdbFolder)ed.MailBoxFolders[m_appVariables.viewTableFolderID.m_strFolderID];
                        }
                        // A previous folder that is no longer in its table gives null, and nothing
                        // is cleared.
                        if (tempFlder != null && tempFlder.m_dtabItems != null)
                        {
                            // Clear empties the DataTable object itself, so any other holder of
                            // the same table also sees it empty. Dropping the reference then lets
                            // the memory go.
                            tempFlder.m_dtabItems.Clear();
                            tempFlder.m_dtabItems = null;
                        }
                        GetFolderItems();
                        // The table is read first, and then this folder is recorded as current
                        // with its mailbox and folder ids, for comparison on the next call.
                        m_appVariables.viewTableFolderID = new FolderID("", this.strMailboxId, this.strFolderID);
                    }
                    else
                    {
                        // When this folder is already current, its items are read again without
                        // the table being cleared first.
                        GetFolderItems();
                    } 
                }
                else
                {
                    GetFolderItems();
                    m_appVariables.viewTableFolderID = new FolderID("", this.strMailboxId, this.strFolderID);
                }
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace);
            }
        }

        /// <summary>
        /// Reads the view table for this folder and returns its rows, or null. Before 2013 there is
        /// one header table per folder or mailbox. For 2013 the message and property-name tables of
        /// the whole mailbox are read once, and other folders wait for that read.
        /// </summary>
        public DataTable GetFolderItems()
        {
            DataTable objViewTable = null;
            string tableName = "";
            ArrayList strTableName = new ArrayList();
            // The event is never set, so each WaitOne returns after its 500 ms timeout and only
            // paces the polling loop below.
            ManualResetEvent waitForMailboxReadViewTable = new ManualResetEvent(false);
            EdbMailbox objPopulatingMailbox = null;
            try
            {
                if (m_appVariables.m_formatVersion != (int)EdbEngine.FormatVersion.EXCHANGE2013)
                    m_appVariables.FolderIdToMailboxMap[this.strFolderID] = this.m_strMailboxId;
                if (m_appVariables.m_formatVersion != (int)EdbEngine.FormatVersion.EXCHANGE2013)
                {
                    // With a page size of 32768, the header table is named per folder in public
                    // scans and per mailbox otherwise. Any other size uses GetFolderTableName; for
                    // example, the id "010000000000000A" gives "1-A" and so stops the read below.
                    if(m_appVariables.m_intPageSize == 32768)
                    {
                        if (m_appVariables.isPublicFolderScan)
                            tableName = "MsgHeader-" + EdbMailbox.GetFormattedId(this.strFolderID);
                        else
                            tableName = "MsgHeader-" + EdbMailbox.GetFormattedId(this.strMailboxId);
                    }
                    else
                        tableName = this.GetFolderTableName();
                    // The name "1-A" makes the method return early without reading anything.
                    if ("1-A" == tableName)
                    {
                        return objViewTable;
                    }
                    strTableName.Add(tableName);
                }
                else
                {
                    // For 2013 the tables belong to the mailbox. With no mailbox id nothing is
                    // read, and null is returned.
                    if (!string.IsNullOrEmpty(m_strMailboxId))
                    {
                        EdbMailbox objMailbox = (m_appVariables.hshMailbox[m_strMailboxId] as EdbMailbox);
                        if (objMailbox != null)
                        {
                            if (objMailbox.m_isViewTablePopulation)
                            {
                                // The flag is polled every 500 ms until the thread filling this
                                // mailbox's table finishes. The flag is set below and cleared
                                // after the read.
                                while (objMailbox.m_isViewTablePopulation)
                                    waitForMailboxReadViewTable.WaitOne(500, false);
                            }
                            // The first folder of a mailbox to get here reads the mailbox tables.
                            // Later folders find m_dtabItems set and reuse it.
                            if (null == objMailbox.m_dtabItems)
                            {
                                 // Setting the flag before the read makes other folders of this
                                 // mailbox wait in the loop above. objPopulatingMailbox lets the
                                 // finally block clear the flag even after an exception.
                                 objMailbox.m_isViewTablePopulation = true;
                                objPopulatingMailbox = objMailbox;
                                strTableName.Add("Message_" + m_strMailboxId);
                                strTableName.Add("ExtendedPropertyNameMapping_" + m_strMailboxId);
                            }
                            else
                            {
                                // The shared table is handed out only when no read is under way.
                                if (!objMailbox.m_isViewTablePopulation)
                                    objViewTable = objMailbox.m_dtabItems;
                            }
                        }
                    }
                }
                if (!(null == strTableName))
                {
                    foreach (string s in strTableName)
                    {
                        // A name missing from m_hshTabNameMap, or an id missing from
                        // m_hshEDBTable, is skipped, and no result is taken for it.
                        if (m_appVariables.m_hshTabNameMap.ContainsKey(s))
                        {
                            int tableId = (int)m_appVariables.m_hshTabNameMap[s];
                            if (m_appVariables.m_hshEDBTable.ContainsKey(tableId))
                            {
                                EdbTable objTable = (EdbTable)m_appVariables.m_hshEDBTable[tableId];
                                // For 2013, the mailbox id is set on the table only for the
                                // message table read, not for the property-name table, and it is
                                // cleared right after the read.
                                if (m_appVariables.m_formatVersion == EdbEngine.FormatVersion.EXCHANGE2013.GetHashCode())
                                    if (!objTable.m_strTableName.StartsWith("ExtendedPropertyNameMapping_"))
                                        objTable.strMailboxIdFor2013 = m_strMailboxId;
                                // An advanced scan reads the table's leaf pages through
                                // ObjectHolder. Otherwise the table reads itself through
                                // ReadTable(true).
                                if (m_appVariables.m_bIsAdvanceScan)
                                    ObjectHolder.ReadTableLeafPages(objTable.m_strTableName, m_appVariables);
                                else
                                    objTable.ReadTable(true);
                                objTable.strMailboxIdFor2013 = null;

                                // For 2013, the whole mailbox table is used when no table exists
                                // for this folder id. Otherwise the table filled for this folder
                                // id is taken.
                                if (m_appVariables.m_formatVersion == (int)EdbEngine.FormatVersion.EXCHANGE2013
                                    && !m_appVariables.hshFidDatatableMap.ContainsKey(strFolderID))
                                {
                                    objViewTable = ((EdbMailbox)m_appVariables.hshMailbox[m_strMailboxId]).m_dtabItems;
                                }
                                else if (m_appVariables.hshFidDatatableMap.ContainsKey(strFolderID))
                                    objViewTable = (DataTable)m_appVariables.hshFidDatatableMap[strFolderID];
                            }
                        }
                    }
                }
                else
                {
                    throw new EdbException(0xE0000069, "Could not find view table : " + tableName + "for table name " + strFolderName);
                }
                // The populating flag of this folder's mailbox is also cleared here, on top of the
                // finally block.
                if (m_appVariables.hshMailbox != null && m_appVariables.hshMailbox.Count > 0)
                    ((EdbMailbox)m_appVariables.hshMailbox[m_strMailboxId]).m_isViewTablePopulation = false;
                // These map entries are only needed while the table is read, and are dropped
                // afterwards so entries do not pile up across folders.
                m_appVariables.FolderIdToMailboxMap.Remove(this.strFolderID);
                m_appVariables.hshFidDatatableMap.Remove(strFolderID);
            }
            catch (EdbException exp)
            {
                ObjectHolder.m_objLogFile.Info(exp.Message);
                ObjectHolder.m_objLogFile.Info(exp.StackTrace.ToString());
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace);
            }
            finally
            {
                // The finally block runs on every exit, including the early return for "1-A" and
                // caught errors.
                if (objPopulatingMailbox != null)
                    objPopulatingMailbox.m_isViewTablePopulation = false;
                // Before 2013, only a non-empty table replaces m_dtabItems, so a failed or empty
                // read keeps earlier rows.
                if (m_appVariables.m_formatVersion != (int)EdbEngine.FormatVersion.EXCHANGE2013)
                {
                    if (objViewTable != null && objViewTable.Rows.Count > 0)
                    {
                        m_dtabItems = objViewTable;
                    }
                }
            }
            return objViewTable;
        }


        /// <summary>
        /// The parameter strFolderID hides the field of the same name. The value passed in names
        /// the folder table that dbManager writes to.
        /// </summary>
        private void SubmitDTToDatabase(string strFolderID, DataTable f_dtabFolderRecords)
        {
            DTField[] fieldInfo = null;
            IDbTransaction Txn = null;
            try
            {
                // Rows are written only while an advanced scan is in progress and persistence is
                // on.
                if (m_appVariables.m_bIsAdvanceScanInProgress)                   
                {
                    if (m_appVariables.m_blPersist)
                    {
                        m_appVariables.dbManager.InsertToFolderTableInTransaction(f_dtabFolderRecords, strFolderID);
                    }       
                }
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace);
            }
        }
        
        /// <summary>
        /// Builds one insert statement for row into the "Tab" table of strFolderID, with the values
        /// in f_fieldInfo order. For example, fields Subject (String) and Size (Int32) with values
        /// "It's" and 10 give "insert into TabX values ('It''s',10)" for folder X.
        /// </summary>
        private string getInsertQuery(string strFolderID, DTField[] f_fieldInfo, DataRow row)
        {
            StringBuilder strBuilder = new StringBuilder();
            try
            {
                string strRowValue = string.Empty;
                // String values have NUL removed and quotes doubled; other values are written as
                // they are. The trailing comma is then replaced by ')'.
                strBuilder.Append("insert into Tab" + strFolderID + " values (");                
                for (int i = 0; i < f_fieldInfo.Length; i++)
                {                    
                    if (f_fieldInfo[i].ColType.ToString().ToUpper() == "STRING")
                    {
                        strRowValue = row[f_fieldInfo[i].ColName].ToString();
                        strRowValue = strRowValue.Replace("\0", "");
                        strRowValue = strRowValue.Replace("'", "''");
                        strBuilder.Append("'" + strRowValue + "',");
                    }
                    else
                    {
                        strBuilder.Append(row[f_fieldInfo[i].ColName] + ",");
                    }
                }
                // After at least one field, the last character is a comma, and it becomes the
                // closing parenthesis.
                strBuilder.Replace(',', ')', strBuilder.Length - 1, 1);

            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace);
            }
            return strBuilder.ToString();

        }
        
        /// <summary>
        /// Builds the create statement for a folder's "Tab" table. String columns are declared
        /// Text, and columns of every other type are declared int.
        /// </summary>
        private string getCreateTableQuery(string strFolderID, DTField[] f_fieldInfo)
        {
            StringBuilder strBuilder = new StringBuilder();
            try
            {
                strBuilder.Append("create table Tab" + strFolderID + " (");
                
                for (int i = 0; i < f_fieldInfo.Length; i++)
                {
                    if (f_fieldInfo[i].ColType.ToString().ToUpper() == "STRING")
                    {
                        // Column names get spaces replaced by '_' and a "1" suffix. For example,
                        // "Start Time" becomes "Start_Time1", which is the form the IDataReader
                        // readers use.
                        strBuilder.Append(f_fieldInfo[i].ColName.Replace(" ", "_") + "1 Text,");
                    }
                    else
                    {
                        strBuilder.Append(f_fieldInfo[i].ColName.Replace(" ", "_") + "1 int,");
                    }
                }
                // The trailing comma becomes the closing parenthesis. For example, "(Subject1
                // Text,Size1 int," ends as "(Subject1 Text,Size1 int)".
                strBuilder.Replace(',', ')', strBuilder.Length - 1, 1);
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace);
            }
            return strBuilder.ToString();
        }
        
        /// <summary>
        /// Makes one DTField per column, holding the column name and the short type name, such as
        /// "String" or "Int32". The query builders compare that type name in upper case.
        /// </summary>
        private DTField[] getDTField(DataTable f_dtabFolderRecords)
        {
            DTField[] fieldInfo = null;
            try
            {
                fieldInfo = new DTField[f_dtabFolderRecords.Columns.Count];
                for (int i = 0; i < f_dtabFolderRecords.Columns.Count; i++)
                {
                    fieldInfo[i] = new DTField(f_dtabFolderRecords.Columns[i].ColumnName,
                                               f_dtabFolderRecords.Columns[i].DataType.Name.ToString());
                }
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace);
            }
            return fieldInfo;
        }

        /// <summary>
        /// Forwards an item count to PopulateItemCount. With no handler attached, the count is
        /// dropped.
        /// </summary>
        void f_objViewTable_PopulateItems(int count)
        {
            if (null != PopulateItemCount)
            {
                PopulateItemCount(count);
            }
        }



        /// <summary>
        /// Builds the table name from a 16-character hex id. The first two characters and the part
        /// from index 4 on are each parsed as hex and printed without leading zeros. For example,
        /// "0100000000000A1B" gives "1-A1B". Any other length gives "".
        /// </summary>
        private string GetFolderTableName()
        {
            string            strTableName            = "";
            string            strFolderIdentifier     = ""; 
            string            strFolderIndex          = ""; 
            try
            {
                if (strFolderID.Length == 16)
                {
                    strFolderIdentifier = strFolderID.Substring(0, 2);
                    ObjectHolder.m_objLogFile.Info("Name " + strFolderID);                    
                    // Characters 2 and 3 of the id play no part in the name, and the index part is
                    // the last 12 characters.
                    UInt64 nFolderIndex = UInt64.Parse(strFolderID.Substring(4, strFolderID.Length - 4), System.Globalization.NumberStyles.AllowHexSpecifier);
                    ObjectHolder.m_objLogFile.Info("stage 1");
                    // ToString("X") gives upper-case hex without leading zeros.
                    strFolderIndex = nFolderIndex.ToString("X");
                    UInt64 n = UInt64.Parse(strFolderIdentifier, System.Globalization.NumberStyles.AllowHexSpecifier);
                    ObjectHolder.m_objLogFile.Info("stage 2");
                    strFolderIdentifier = n.ToString("X");
                    // Only the prefix is lower-cased. For example, "0A00000000000A1B" gives
                    // "a-A1B".
                    strFolderIdentifier = strFolderIdentifier.ToLower();
                    strTableName = strFolderIdentifier + '-' + strFolderIndex;
                    ObjectHolder.m_objLogFile.Info("Final " + strTableName);                    
                }
                else
                {
                    // Raised for any other length and caught below, so the result is empty. Text
                    // that is not hex throws FormatException and also gives an empty result.
                    throw new EdbException(0xE0000068, "Folder ID string length size not 16.");
                }
            }
            catch (EdbException exp)
            {
                ObjectHolder.m_objLogFile.Info(exp.Message);
                ObjectHolder.m_objLogFile.Info(exp.StackTrace.ToString());
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace);
            }
            return strTableName;
        }
                
        /// <summary>
        /// Links a child under a parent using this folder's hshAllFolderList, and uses a dummy
        /// parent when the parent is unknown. Returns false when the parent id is empty.
        /// </summary>
        private bool AddChildFolder(string p_strParentFolderId, string p_strChildFolderId)
        {
        
            bool isDone = false;
            EdbFolder objEdbFlder = null;
            try
            {
                // An empty parent id throws and is caught below, so the method returns false. A
                // null id passes this test.
                if (p_strParentFolderId == "")
                    throw new EdbException(0xE0000067, "Parent folder Id could not be found");

                // Here p_strParentFolderId is first looked up as a mailbox id. Only a child named
                // "Top of Information Store" is linked to the mailbox.
                if (m_appVariables.hshMailbox.ContainsKey(p_strParentFolderId))
                {
                    EdbMailbox objMailBox = (EdbMailbox)m_appVariables.hshMailbox[p_strParentFolderId];
                    // The child is looked up in this folder's own table. If it is not there,
                    // reading its name throws, and the method logs it and returns false.
                    EdbFolder objChildFolder = (EdbFolder)this.hshAllFolderList[p_strChildFolderId];
                    if (objChildFolder.m_strFolderName == "Top of Information Store")
                    {
                        if(!objMailBox.alistSubFolderIds.Contains (p_strChildFolderId))
                                objMailBox.alistSubFolderIds.Add(p_strChildFolderId);
                    }
                }
                else if (this.hshAllFolderList.ContainsKey(p_strParentFolderId))
                {
                    // A known parent gets the child once, and a repeated id is not added again.
                    objEdbFlder = (EdbFolder)this.hshAllFolderList[p_strParentFolderId];
                    if(!objEdbFlder.alistSubFolderIds.Contains (p_strChildFolderId))
                                objEdbFlder.alistSubFolderIds.Add(p_strChildFolderId);
                }
                else
                {
                    // An unknown parent gets a dummy in this folder's table, which holds the child
                    // until it is replaced.
                    objEdbFlder = new EdbFolder(true, m_appVariables);
                    objEdbFlder.m_strFolderName = "Dummy" + p_strParentFolderId;
                    objEdbFlder.alistSubFolderIds.Add(p_strChildFolderId);
                    this.hshAllFolderList[p_strParentFolderId] = objEdbFlder;
                }
                isDone = true;
            }
            catch (EdbException exp)
            {
                ObjectHolder.m_objLogFile.Info(exp.m_uintErrorCode.ToString() + exp.m_strErrorMsg);
                ObjectHolder.m_objLogFile.Info(exp.StackTrace.ToString());

            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Info(exp.Message);
                ObjectHolder.m_objLogFile.Info(exp.StackTrace);
            }
            return isDone;
        }

        /// <summary>
        /// Links a public folder under its parent. If the parent is not known yet, a dummy parent
        /// is created to hold the child until the real folder replaces it.
        /// </summary>
        private bool AddChildFolderForPublicFolder(string p_strParentFolderId, string p_strChildFolderId)
        {

            bool isDone = false;
            EdbFolder objEdbFlder = null;
            try
            {
                // A stop request returns false before anything is linked.
                if (m_appVariables.isStopEventRaised) return isDone;
                if (p_strParentFolderId == "")
                    throw new EdbException(0xE0000067, "Parent folder Id could not be found");

                EDBPublicFolder objPublicFolder = (EDBPublicFolder)m_appVariables.hshEDBPublicFolder[0];

                // The ids "0100000000000006" and "0100000000000009" are always attached at the
                // public store root. Their parent id is ignored, and no duplicate check is made.
                if (p_strChildFolderId == "0100000000000006" || p_strChildFolderId == "0100000000000009")
                    objPublicFolder.alistSubFolderIds.Add(p_strChildFolderId);
                else if (objPublicFolder.PublicFolders.ContainsKey(p_strParentFolderId))
                {
                    objEdbFlder = (EdbFolder)objPublicFolder.PublicFolders[p_strParentFolderId];
                    if (!objEdbFlder.alistSubFolderIds.Contains(p_strChildFolderId))
                        objEdbFlder.alistSubFolderIds.Add(p_strChildFolderId);
                }
                else
                {
                    // The dummy is stored under the parent id. When the real parent arrives,
                    // SetFields takes over its child list.
                    objEdbFlder = new EdbFolder(true, m_appVariables);
                    objEdbFlder.m_strFolderName = "Dummy" + p_strParentFolderId;
                    objEdbFlder.alistSubFolderIds.Add(p_strChildFolderId);
                    objPublicFolder.PublicFolders[p_strParentFolderId] = objEdbFlder;
                }
                isDone = true;
            }
            catch (EdbException exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.m_uintErrorCode.ToString() + exp.m_strErrorMsg);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace.ToString());

            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Info(exp.Message);
                ObjectHolder.m_objLogFile.Info(exp.StackTrace);
            }
            return isDone;
        }

        /// <summary>
        /// Links a child folder under its parent within one mailbox. It uses dummy parents for ids
        /// not seen yet, and rearranges the tree when system folders are skipped.
        /// </summary>
        private bool AddChildFolder(string p_strMailboxId, string p_strParentFolderId, string p_strChildFolderId)
        {
            bool                isDone      = false;
            EdbFolder           objEdbFlder = null;
            
            try
            {
                // A stop request returns false before anything is linked.
                if (m_appVariables.isStopEventRaised) return isDone;
                if (p_strParentFolderId == "")
                    throw new EdbException(0xE0000067, "Parent folder Id could not be found");

               // An unknown mailbox links nothing, yet the method still returns true.
               if (m_appVariables.hshMailbox.ContainsKey(p_strMailboxId))
               {
                    EdbMailbox objMailbox = null;
                    EdbFolder objChild = null;
                   
                    objMailbox = (EdbMailbox)m_appVariables.hshMailbox[p_strMailboxId];
                    // The child must already be in MailBoxFolders, and SetFields stores it there
                    // before calling. Otherwise reading its name throws, and the method returns
                    // false.
                    objChild = (EdbFolder)objMailbox.MailBoxFolders[p_strChildFolderId];
                    ObjectHolder.m_objLogFile.Info("Folder name " + objChild.m_strFolderName);
                    // A folder whose parent id equals the mailbox id sits directly under the
                    // mailbox, and is treated as a system folder whatever its earlier flag was.
                    if (objMailbox.strMailBoxId.Equals(p_strParentFolderId))
                    {
                        if (!objChild.IsSystemFolder)
                        {
                            objChild.IsSystemFolder = true;
                        }
                    }
                    // When system folders are skipped, direct children of the mailbox are attached
                    // nowhere. A child of a top-level folder is moved up to the mailbox, also the
                    // children that a dummy placeholder collected before that folder arrived.
                    if (m_appVariables.m_SkipSystemFolder)
                    {
                        if (objMailbox.strMailBoxId.Equals(p_strParentFolderId))
                        {
                            // The child's own sub-folder ids, such as those taken over from a
                            // dummy in SetFields, are added to the mailbox root without a
                            // duplicate check.
                            objMailbox.alistSubFolderIds.AddRange(objChild.alistSubFolderIds);
                        }
                        else if (objMailbox.MailBoxFolders.ContainsKey(p_strParentFolderId))
                        {
                            objEdbFlder = (EdbFolder)objMailbox.MailBoxFolders[p_strParentFolderId];
                            // Example: with mailbox M, a top-level folder P whose parent is M, and
                            // a child C of P, C is listed under M instead of under P.
                            if (objEdbFlder.strParentNodeId != null && objEdbFlder.strParentNodeId.Equals(objMailbox.strMailBoxId))
                            {
                                objMailbox.alistSubFolderIds.Add(p_strChildFolderId);
                            }                           
                            else if (!objEdbFlder.alistSubFolderIds.Contains(p_strChildFolderId))                               
                                objEdbFlder.alistSubFolderIds.Add(p_strChildFolderId);
                        }
                        else
                        {
                            // An unknown parent gets a dummy in the mailbox's folder table, and
                            // the dummy holds the child until SetFields of the real parent takes
                            // over.
                            objEdbFlder = new EdbFolder(true, m_appVariables);
                            objEdbFlder.m_strFolderName = "Dummy" + p_strParentFolderId;
                            objEdbFlder.alistSubFolderIds.Add(p_strChildFolderId);
                            objMailbox.MailBoxFolders[p_strParentFolderId] = objEdbFlder;
                        }
                    }
                    else
                    {
                        if (objMailbox.strMailBoxId.Equals(p_strParentFolderId))
                        {
                            // Without skipping, a direct child of the mailbox is listed at the
                            // mailbox root, once.
                            if (!objMailbox.alistSubFolderIds.Contains(p_strChildFolderId))
                                objMailbox.alistSubFolderIds.Add(p_strChildFolderId);
                        }
                        else if (objMailbox.MailBoxFolders.ContainsKey(p_strParentFolderId))
                        {
                            objEdbFlder = (EdbFolder)objMailbox.MailBoxFolders[p_strParentFolderId];
                            if (!objEdbFlder.alistSubFolderIds.Contains(p_strChildFolderId))
                                objEdbFlder.alistSubFolderIds.Add(p_strChildFolderId);
                        }
                        else
                        {
                            // An unknown parent gets a dummy in the mailbox's folder table,
                            // holding the child until the real parent is registered.
                            objEdbFlder = new EdbFolder(true, m_appVariables);
                            objEdbFlder.m_strFolderName = "Dummy" + p_strParentFolderId;
                            objEdbFlder.alistSubFolderIds.Add(p_strChildFolderId);
                            objMailbox.MailBoxFolders[p_strParentFolderId] = objEdbFlder;
                        }
                    }
                }
                isDone = true;
            }
            catch (EdbException exp)
            {                
                ObjectHolder.m_objLogFile.Error(exp.m_uintErrorCode.ToString() + exp.m_strErrorMsg);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace.ToString());
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Info(exp.Message);
                ObjectHolder.m_objLogFile.Info(exp.StackTrace);
            }
            return isDone;
        }

        /// <summary>
        /// Variant for 2013. The parent and system-folder decisions use markers inside the ids and
        /// SpecialFolderNumber rather than the mailbox id.
        /// </summary>
        private bool AddChildFolder_2013(string p_strMailboxId, string p_strParentFolderId, string p_strChildFolderId, string p_SpecialFolderNumber)
        {
            bool                isDone      = false;
            EdbFolder           objEdbFlder = null;
            
            try
            {
                // A stop request returns false before anything is linked.
                if (m_appVariables.isStopEventRaised) return isDone;
                if (p_strParentFolderId == "")
                    throw new EdbException(0xE0000067, "Parent folder Id could not be found");

               if (m_appVariables.hshMailbox.ContainsKey(p_strMailboxId))
               {
                    EdbMailbox objMailbox = null;
                    EdbFolder objChild = null;
                   
                    objMailbox = (EdbMailbox)m_appVariables.hshMailbox[p_strMailboxId];
                    // This throws if the child has not yet been stored in MailBoxFolders, so
                    // SetFields must store the folder before calling here.
                    objChild = (EdbFolder)objMailbox.MailBoxFolders[p_strChildFolderId];
                    ObjectHolder.m_objLogFile.Info("Folder name " + objChild.m_strFolderName);
                    // The parent may be missing. The Hashtable indexer then gives null, and the
                    // checks below treat the parent as absent.
                    objEdbFlder = (EdbFolder)objMailbox.MailBoxFolders[p_strParentFolderId];
                    // The child is marked as a system folder when its own parent id contains
                    // "0000000100000100", or when its parent is already a system folder and the
                    // parent id does not contain "0000000A00000100". So system status passes down
                    // the tree, but not through a parent whose id contains "0000000A00000100".
                    if (objChild.m_strParentNodeId.Contains("0000000100000100") ||
                        (objEdbFlder != null && objEdbFlder.IsSystemFolder && !p_strParentFolderId.Contains("0000000A00000100")))
                    {
                        objChild.IsSystemFolder = true;
                    }
                    // With system folders skipped, a child whose parent id contains
                    // "0000000100000100" is attached nowhere. A child of a folder whose id
                    // contains "0000000A00000100" is lifted to the mailbox root instead of going
                    // under that folder.
                    if (m_appVariables.m_SkipSystemFolder)
                    {
                        if (objChild.m_strParentNodeId.Contains("0000000100000100"))
                        {
                        }
                        else if (objMailbox.MailBoxFolders.ContainsKey(p_strParentFolderId))
                        {
                            objEdbFlder = (EdbFolder)objMailbox.MailBoxFolders[p_strParentFolderId];
                            // A child whose own id contains "0000000A00000100" is not attached
                            // anywhere in this mode.
                            if (objChild.m_strFolderID.Contains("0000000A00000100"))
                            {
                            }
                            else if (p_strParentFolderId.Contains("0000000A00000100"))
                                objMailbox.alistSubFolderIds.Add(p_strChildFolderId);
                            else
                                objEdbFlder.alistSubFolderIds.Add(p_strChildFolderId);
                        }
                        else
                        {
                            // An unknown parent gets a dummy in the mailbox's folder table,
                            // holding the child until it is replaced.
                            objEdbFlder = new EdbFolder(true, m_appVariables);
                            objEdbFlder.m_strFolderName = "Dummy" + p_strParentFolderId;
                            objEdbFlder.alistSubFolderIds.Add(p_strChildFolderId);
                            objMailbox.MailBoxFolders[p_strParentFolderId] = objEdbFlder;
                        }
                    }
                    else
                    {
                        objEdbFlder = (EdbFolder)objMailbox.MailBoxFolders[p_strParentFolderId];
                        // A parent with an empty name and SpecialFolderNumber "1" hands its
                        // children to the mailbox root. This holds only when the parent id does
                        // not contain "0000000A00000100".
                        if (objEdbFlder != null && objEdbFlder.m_strFolderName == "" && objEdbFlder.m_strSpecialFolderNumber == "1" && !p_strParentFolderId.Contains("0000000A00000100"))
                        {
                            if (!objMailbox.alistSubFolderIds.Contains(p_strChildFolderId))
                                objMailbox.alistSubFolderIds.Add(p_strChildFolderId);
                        }
                        else if (objEdbFlder != null && p_strParentFolderId.Contains("0000000A00000100"))
                        {
                            if (!objMailbox.alistSubFolderIds.Contains(p_strChildFolderId))
                                objEdbFlder.alistSubFolderIds.Add(p_strChildFolderId);
                        }
                        else if (objMailbox.MailBoxFolders.ContainsKey(p_strParentFolderId))
                        {
                            // Otherwise a known parent gets the child once. A parent that is not
                            // in the table yet gets a new dummy below.
                            objEdbFlder = (EdbFolder)objMailbox.MailBoxFolders[p_strParentFolderId];
                            if (!objEdbFlder.alistSubFolderIds.Contains(p_strChildFolderId))
                            {
                                objEdbFlder.alistSubFolderIds.Add(p_strChildFolderId);
                            }
                        }
                        else
                        {

                            // The dummy is stored under the parent id, and SetFields of the real
                            // parent later takes over its child list.
                            objEdbFlder = new EdbFolder(true, m_appVariables);
                            objEdbFlder.m_strFolderName = "Dummy" + p_strParentFolderId;
                            objEdbFlder.alistSubFolderIds.Add(p_strChildFolderId);
                            objMailbox.MailBoxFolders[p_strParentFolderId] = objEdbFlder;
                        }
                    }
                   // Folders recorded as orphans in SetFields are also listed at the mailbox root,
                   // so they stay reachable even when their parent link goes nowhere.
                   if(m_appVariables.m_dictOrphanFolders.ContainsKey(p_strChildFolderId))
                   {
                       objMailbox.alistSubFolderIds.Add(p_strChildFolderId);
                   }
                }
                isDone = true;
            }
            catch (EdbException exp)
            {                
                ObjectHolder.m_objLogFile.Error(exp.m_uintErrorCode.ToString() + exp.m_strErrorMsg);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace.ToString());
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Info(exp.Message);
                ObjectHolder.m_objLogFile.Info(exp.StackTrace);
            }
            return isDone;
        }
    } // End class EdbFolder 

    #endregion Folder

} // namespace
