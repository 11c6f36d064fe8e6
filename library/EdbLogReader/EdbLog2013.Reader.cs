/*
 * Recovers mails from the transaction log files that sit beside a database. Scan reads the
 * database's catalog and mailbox tables, then searches every log file for each Message_ table's
 * record marker, checks each hit and decodes the record there. ProcessMail files each decoded mail
 * under year and month folders of one YearWise mailbox, and keeps only the record's file, offset
 * and size as a row of m_objDataTable. GetFolderItems, GetMail and GetAttachment later select rows
 * from that table and decode the record again from the log file. Serialize and DeSerialize save
 * and restore the folder dictionaries, the row table and m_appVariables in one fixed order, and
 * the stop flag in m_appVariables ends the loops early.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization.Formatters.Binary;

using TORTEZA.Reader;
using TORTEZA.Reader.Reader2;
using TORTEZA.MailExaminerCommon;
using TORTEZA.SysReader2Helper;
using TORTEZA.SysMessagingItems;
using PrinoVex.Recovery.Edb;

using EdbEngine;

namespace EdbLogReader
{
    /// <summary>
    /// The reader part of EdbLog2013, by the pattern of EdbLog2003: mails are recovered from the
    /// records of the Message_ tables in the transaction logs, read as the 2013 engine reads
    /// them, and filed under the mailbox "YearWise" in a folder per year and month.
    /// </summary>
    public partial class EdbLog2013
    {
        #region Members

        /// <summary>
        /// Lock object that ReadLogRecord holds, so that only one record at a time is decoded
        /// through the shared table objects.
        /// </summary>
        private object mlock = new object();

        /// <summary>
        /// Backing field of m_ReaderGuid. Its text is the first part of every mailbox, mail and
        /// attachment id this reader builds.
        /// </summary>
        internal Guid m_GUID;

        internal string m_strDestPath;

        internal string m_strSrcFile;

        /// <summary>
        /// mailboxes as key and their top folders as list
        /// </summary>
        internal Dictionary<MailboxID, List<Folder>> m_objMailBoxFolderList = new Dictionary<MailboxID, List<Folder>>();

        /// <summary>
        /// folder and its subfolders
        /// </summary>
        internal Dictionary<string, List<Folder>> m_objInnerFolderlist = new Dictionary<string, List<Folder>>();

        /// <summary>
        /// mailbox objects by mailbox id
        /// </summary>
        internal Dictionary<MailboxID, Mailbox> m_objMailBoxObjList = new Dictionary<MailboxID, Mailbox>();

        /// <summary>
        /// record ids, their folders, record params and the tables of the records
        /// </summary>
        internal DataTable m_objDataTable = MakeDataTable();

        #endregion

        #region Implementation of IReader2

        /// <summary>
        /// Raises the mails filed in the given folder, or in all folders for the folder "All".
        /// </summary>
        public override uint GetFolderItems(GetParams p_objGetParams, FolderID p_objFolderIds)
        {
            // Starts empty so that the returned count and the completion count are 0 when either
            // argument is null.
            DataRow[] resultSet = new DataRow[0];
            try
            {
                if (p_objGetParams != null && p_objFolderIds != null)
                {
                    // Only the folder made by RaiseMailBoxEvent has the unique id "All", and it
                    // selects every row. Any other folder is matched on both columns, so a month
                    // folder gets its own rows through FolderID, and a year folder gets the rows
                    // of all its months through ParentFolderID.
                    if (p_objFolderIds.m_strUniqueFolderID == "All")
                        resultSet = m_objDataTable.Select();
                    else
                        resultSet = m_objDataTable.Select("FolderID ='" + EscapeFilterValue(p_objFolderIds.m_strFolderID) + "' OR ParentFolderID ='" + EscapeFilterValue(p_objFolderIds.m_strFolderID) + "'");
                    // Each row is decoded again from its log file here, so this is the slow part
                    // of the call. The stop flag is checked before every row.
                    foreach (DataRow row in resultSet)
                    {
                        if (m_appVariables.isStopEventRaised)
                            break;
                        // A row whose record no longer decodes as a Mail is skipped without being
                        // raised. The completion count below still includes it.
                        Mail objMail = GetItemFromRecordParams(row["TableName"] as string, row["RecordParam"] as LogRecordParams) as Mail;
                        if (objMail != null)
                            RaiseItemEvent(objMail, p_objFolderIds, row["RecordID"] as string, p_objGetParams);
                    }
                }
                // The completion is also raised when the arguments were null, with a count of 0.
                // It is not raised if an exception left the try block earlier.
                ClsFolderCompletion objCompletion = new ClsFolderCompletion();
                objCompletion.m_objFolderID = p_objFolderIds;
                // This is the number of rows selected, not the number of mails raised. Rows that
                // fail to decode or are dropped by the filter still count.
                objCompletion.m_uiFolderItemsCnt = (uint)resultSet.Length;
                if (eFolderItemsCompletion != null && m_appVariables.isStopEventRaised == false)
                    eFolderItemsCompletion(objCompletion);
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace);
            }
            return (uint)resultSet.Length;
        }

        /// <summary>
        /// Reads the mail with the given id from the records found while scanning; null when the
        /// user filters drop it.
        /// </summary>
        public override Mail GetMail(GetParams p_objGetParams, MailID p_objMailId)
        {
            // Stays null if no row has this record id. When several rows share the id, the last
            // one that decodes wins.
            Mail objMail = null;
            try
            {
                if (p_objGetParams != null && p_objMailId != null)
                {
                    // Quotes in the id are doubled before it goes into the filter text. For
                    // example, O'Neil becomes 'O''Neil'.
                    foreach (DataRow row in m_objDataTable.Select("RecordID ='" + EscapeFilterValue(p_objMailId.m_strMailID) + "'"))
                    {
                        objMail = GetItemFromRecordParams(row["TableName"] as string, row["RecordParam"] as LogRecordParams) as Mail;
                        if (objMail == null)
                            continue;
                        // The ids are rebuilt for the folder the caller asked about, so the
                        // attachments carry ids that GetAttachment can match.
                        SetItemIds(objMail, p_objMailId.m_objFolderID, p_objMailId.m_strMailID);
                        if (p_objGetParams.ObjectFilter != null && p_objGetParams.ObjectFilter.bIsEmailFilter)
                        {
                            // applyFilter sets this flag by ref. Because it starts as false, the
                            // mail is returned only if the filter sets it to true.
                            bool bApplyFilter = false;
                            new SysReader2CommanMethods().applyFilter(ref bApplyFilter, p_objGetParams, objMail, MailItemType.EmailMailItem);
                            if (bApplyFilter == false)
                                return null;
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace);
            }
            return objMail;
        }

        #endregion

        #region Reader2 Functions

        public override bool DeSerialize(string p_strDeSerialiseFilePath)
        {
            // Declared outside the try so that the finally block can close the file on every path,
            // including the early return.
            Stream objFileStream = null;
            try
            {
                BinaryFormatter objBinFormatter = new BinaryFormatter();
                // The session file is read through EdbEngine.SessionBinder, which decides the
                // types the formatter resolves.
                objBinFormatter.Binder = new EdbEngine.SessionBinder();
                if (String.IsNullOrEmpty(p_strDeSerialiseFilePath) || !File.Exists(p_strDeSerialiseFilePath))
                    return false;
                objFileStream = File.Open(p_strDeSerialiseFilePath, FileMode.Open);
                // The first object is the subtype text that Serialize writes first. It is read and
                // discarded. The reads after it must follow Serialize's write order exactly, or
                // the casts fail and false is returned.
                objBinFormatter.Deserialize(objFileStream);
                m_ReaderGuid = (Guid)objBinFormatter.Deserialize(objFileStream);
                m_objMailBoxFolderList = (Dictionary<MailboxID, List<Folder>>)objBinFormatter.Deserialize(objFileStream);
                m_objMailBoxObjList = (Dictionary<MailboxID, Mailbox>)objBinFormatter.Deserialize(objFileStream);
                m_objDataTable = (DataTable)objBinFormatter.Deserialize(objFileStream);
                m_objInnerFolderlist = (Dictionary<string, List<Folder>>)objBinFormatter.Deserialize(objFileStream);
                m_appVariables = (ApplicationVariables)objBinFormatter.Deserialize(objFileStream);

                // Objects which are not serialized
                m_appVariables.m_objStream = new StreamObject();
                // These members are not restored from the file and are built again here. The stop
                // flag is cleared so that a session saved after StopProcess can run again.
                m_appVariables.isStopEventRaised = false;
                m_appVariables.m_objHelper = new EdbHelper(m_appVariables);
                m_appVariables.dbManager = new EdbEngine.DatabaseManager(m_appVariables.DBPath, PrinoVex.Archiving.Engine.DataAccessLayer.StoreType.SYSTEM);
                return true;
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace);
                return false;
            }
            finally
            {
                if (objFileStream != null) objFileStream.Close();
            }
        }

        public override bool Serialize(string p_strSerialiseFilePath)
        {
            Stream objFileStream = null;
            try
            {
                BinaryFormatter objBinFormatter = new BinaryFormatter();
                if (String.IsNullOrEmpty(p_strSerialiseFilePath)) return false;
                // FileMode.Create replaces any existing session file at this path.
                objFileStream = File.Open(p_strSerialiseFilePath, FileMode.Create);
                // The same text GetReaderSubType returns. DeSerialize reads this object first and
                // skips it.
                objBinFormatter.Serialize(objFileStream, "2013");
                objBinFormatter.Serialize(objFileStream, m_ReaderGuid);
                objBinFormatter.Serialize(objFileStream, m_objMailBoxFolderList);
                objBinFormatter.Serialize(objFileStream, m_objMailBoxObjList);
                objBinFormatter.Serialize(objFileStream, m_objDataTable);
                objBinFormatter.Serialize(objFileStream, m_objInnerFolderlist);
                objBinFormatter.Serialize(objFileStream, m_appVariables);
                return true;
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace);
                return false;
            }
            finally
            {
                if (objFileStream != null) objFileStream.Close();
            }
        }

        public override uint GetAllFolders(MailboxID p_objMailBoxId)
        {
            uint objFolderCnt = 0;
            try
            {
                // All mailbox keys are walked, and Equals decides which ones match. Each matching
                // mailbox's top folders are raised, each followed by its subfolders from
                // m_objInnerFolderlist.
                foreach (KeyValuePair<MailboxID, List<Folder>> mailBoxFolders in m_objMailBoxFolderList)
                {
                    if (!mailBoxFolders.Key.Equals(p_objMailBoxId))
                        continue;
                    foreach (Folder value in mailBoxFolders.Value)
                    {
                        RaiseFolder(value);
                        objFolderCnt++;
                        // Year folders have entries here, while the "All" folder has none and is
                        // raised alone. For example, a mailbox whose mails fall in March and May
                        // 2019 raises All, 2019, March and May, and returns 4.
                        if (m_objInnerFolderlist.ContainsKey(value.m_objFolderID.m_strFolderID))
                            foreach (Folder objInner in m_objInnerFolderlist[value.m_objFolderID.m_strFolderID])
                            {
                                RaiseFolder(objInner);
                                objFolderCnt++;
                            }
                    }
                }
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace);
            }
            return objFolderCnt;
        }

        public override uint GetAllMailBoxes()
        {
            uint iMailBoxCnt = 0;
            foreach (Mailbox objMailBox in m_objMailBoxObjList.Values)
            {
                // A mailbox is counted only when a handler receives it, so the result is 0 when
                // nothing is subscribed.
                if (eGetMailbox != null)
                {
                    eGetMailbox(objMailBox);
                    iMailBoxCnt++;
                }
            }
            return iMailBoxCnt;
        }

        /// <summary>
        /// The attachment comes with its mail, which is read again from its record.
        /// </summary>
        public override Attachment GetAttachment(AttachmentID p_objAttachmentID)
        {
            try
            {
                // The attachment id's item part holds the mail's folder and record id, which is
                // enough to find the record again.
                MailID objMailId = new MailID();
                objMailId.m_objFolderID = p_objAttachmentID.m_objItemID.m_objFolderID;
                objMailId.m_strMailID = p_objAttachmentID.m_objItemID.m_strGenericID;
                // GetMail returns null when its params are null, so a fresh GetParams is passed
                // here.
                Mail objMail = GetMail(new GetParams(), objMailId);
                // After GetMail, SetItemIds has rebuilt the attachment ids while keeping each
                // m_strAttachmentID, so that part alone identifies the attachment.
                if (objMail != null && objMail.Attachments != null)
                    foreach (Attachment objAttachment in objMail.Attachments)
                        if (objAttachment.Attachment_ID != null && objAttachment.Attachment_ID.m_strAttachmentID == p_objAttachmentID.m_strAttachmentID)
                            return objAttachment;
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace);
            }
            return null;
        }

        /// <summary>
        /// Reads no items for the given folder and returns 0
        /// </summary>
        public override uint GetFolderItems(FolderID p_objFolderIds)
        {
            return 0;
        }

        public override Guid GetReaderGuid()
        {
            return m_ReaderGuid;
        }

        /// <summary>
        /// Matches the text Serialize writes at the start of a session file.
        /// </summary>
        public override string GetReaderSubType()
        {
            return "2013";
        }

        public override void Reset()
        {
            // Only clears the stop flag. Folders, mailboxes and rows found so far are kept.
            m_appVariables.isStopEventRaised = false;
        }

        public override bool StopProcess()
        {
            // Each loop in this class checks this flag, and so do ReadLogRecord and the completion
            // event. Work already under way ends at its next check rather than at once.
            m_appVariables.isStopEventRaised = true;
            return true;
        }

        /// <summary>
        /// Reads the catalog, the mailboxes and their property name mappings from the database,
        /// then the records of each mailbox's Message_ table from every log file beside it.
        /// </summary>
        public override bool Scan(ScanParams p_objScanParams)
        {
            try
            {
                // Without any log file there is nothing to recover, and the scan fails before the
                // database is touched.
                string[] fileNames = EdbLogCommon.getAllLogFiles(m_strEdbPath);
                if (fileNames == null || fileNames.Length == 0)
                    return false;
                // The records are read as the 2013 engine reads them.
                m_appVariables.m_formatVersion = (int)FormatVersion.EXCHANGE2013;
                // The catalog is read from the fixed root page set here, before any other table is
                // looked up by name.
                EdbTable objMsysTable = new EdbTable(m_appVariables);
                objMsysTable.m_strTableName = "MSysObjects";
                objMsysTable.m_i32RootPgNo = 24;
                objMsysTable.ReadTable(true);
                // GetTableObject returns null for a name that is not in m_hshTabNameMap. A missing
                // Mailbox table ends the scan with false.
                EdbTable objMailboxTable = GetTableObject("Mailbox");
                if (objMailboxTable == null)
                    return false;
                objMailboxTable.ReadTable(true);
                List<EdbTable> lstMessageTables = new List<EdbTable>();
                // Each mailbox id names its own tables by suffix. For example, id 101 gives
                // ExtendedPropertyNameMapping_101 and Message_101. A mailbox without a Message_
                // table is left out of the log search.
                foreach (string strMailboxId in m_appVariables.hshMailbox.Keys)
                {
                    EdbTable objMapping = GetTableObject("ExtendedPropertyNameMapping_" + strMailboxId);
                    if (objMapping != null)
                        objMapping.ReadTable(true);
                    EdbTable objMessages = GetTableObject("Message_" + strMailboxId);
                    if (objMessages != null)
                        lstMessageTables.Add(objMessages);
                }
                // The YearWise mailbox and its "All" folder must exist before any record is read,
                // because ProcessMail looks the mailbox up in m_objMailBoxFolderList.
                RaiseMailBoxEvent();
                // Each log file is an equal share of the progress. The (int) cast truncates, so
                // with 3 files the first two steps report 33 and then 66.
                double dPerc = (double)100 / fileNames.Length, dDone = 0;
                foreach (string strFile in fileNames)
                {
                    if (m_appVariables.isStopEventRaised)
                        break;
                    // The whole log file is loaded into memory, and every Message_ table's marker
                    // is searched in the same bytes.
                    byte[] btLog = File.ReadAllBytes(strFile);
                    foreach (EdbTable objTable in lstMessageTables)
                    {
                        // The marker is built from the table's id and root page, so the hits found
                        // in a log belong to one table.
                        byte[] objRecordMarker = EdbLogCommon.CreateRecordMarker(objTable.m_i32TableId, objTable.m_i32RootPgNo);
                        // The stop flag is passed as its value at the time of the call.
                        List<int> lstPositions = EdbLogCommon.Locate(btLog, objRecordMarker, m_appVariables.isStopEventRaised);
                        if (lstPositions != null)
                            ValidateNReadRecordMarkers(strFile, btLog, lstPositions, objTable, objRecordMarker);
                    }
                    dDone += dPerc;
                    if (eGetPercentage != null)
                        eGetPercentage((int)dDone);
                }
                return true;
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace);
                return false;
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// The value is written by Serialize and restored by DeSerialize, so ids built from it stay
        /// the same in a reopened session.
        /// </summary>
        public override Guid m_ReaderGuid
        {
            get { return m_GUID; }
            set { m_GUID = value; }
        }

        public override string m_strDestFolderPath
        {
            get { return m_strDestPath; }
            set { m_strDestPath = value; }
        }

        public override string m_strSrcFilePath
        {
            get { return m_strSrcFile; }
            set { m_strSrcFile = value; }
        }

        #endregion

        #region private methods

        private static DataTable MakeDataTable()
        {
            // One row per recovered record. RecordParam keeps the file, offset and size needed to
            // read the record again, and TableName picks the table that decodes it.
            DataTable objDataTable = new DataTable("RecordData");
            objDataTable.Columns.Add("RecordID", typeof(string));
            objDataTable.Columns.Add("FolderID", typeof(string));
            objDataTable.Columns.Add("ParentFolderID", typeof(string));
            objDataTable.Columns.Add("RecordParam", typeof(LogRecordParams));
            objDataTable.Columns.Add("TableName", typeof(string));
            return objDataTable;
        }

        private static string EscapeFilterValue(string p_strValue)
        {
            // Doubling single quotes keeps an id from ending the quoted literal in a
            // DataTable.Select filter. A null value is passed through unchanged.
            return p_strValue == null ? p_strValue : p_strValue.Replace("'", "''");
        }

        private EdbTable GetTableObject(string p_strTableName)
        {
            // Table names map to an index, and the index maps to the table object. An unknown
            // name, or an entry that is not an EdbTable, gives null.
            if (!m_appVariables.m_hshTabNameMap.ContainsKey(p_strTableName))
                return null;
            return m_appVariables.m_hshEDBTable[(int)m_appVariables.m_hshTabNameMap[p_strTableName]] as EdbTable;
        }

        private void RaiseFolder(Folder p_objFolder)
        {
            if (eGetFolder != null)
                eGetFolder(p_objFolder);
        }

        /// <summary>
        /// Reads the item stored at the position given by the record params, with the named table.
        /// </summary>
        private GenericMessageItem GetItemFromRecordParams(string p_strTableName, LogRecordParams p_objParam)
        {
            // Only positions are kept in the row table, so the bytes are read from the log file
            // again on every call. If the file has moved or changed, the record no longer decodes.
            return ReadLogRecord(p_strTableName, EdbLogCommon.readData(p_objParam.FilePath, p_objParam.RecordStartPosition, p_objParam.RecordSize), p_objParam);
        }

        /// <summary>
        /// Decodes a record's data part with the named table.
        /// </summary>
        private GenericMessageItem ReadLogRecord(string p_strTableName, byte[] p_btData, LogRecordParams p_objParam)
        {
            try
            {
                // The lock makes concurrent callers wait for one another. When the stop flag is
                // set, the method returns null without decoding.
                lock (mlock)
                {
                    if (m_appVariables.isStopEventRaised == false)
                        return GetTableObject(p_strTableName).GetLogRecord(new BinaryReader(new MemoryStream(p_btData)), p_objParam);
                }
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace);
            }
            return null;
        }

        /// <summary>
        /// Gives the mail and its attachments the ids of the folder the mail is filed in.
        /// </summary>
        private void SetItemIds(Mail p_objMail, FolderID p_objFolderID, string p_strMailID)
        {
            // For example, reader guid G, mailbox M, folder F and record R give a mail id built
            // from G, M, F and R. Each attachment keeps its own attachment id and takes the same
            // four parts.
            p_objMail.m_objMail_ID = new MailID(m_ReaderGuid.ToString(), p_objFolderID.m_objMailboxId.m_strMailboxID, p_objFolderID.m_strFolderID, p_strMailID);
            if (p_objMail.Attachments != null)
                foreach (Attachment objAttach in p_objMail.Attachments)
                    if (objAttach.Attachment_ID != null)
                        objAttach.Attachment_ID = new AttachmentID(m_ReaderGuid.ToString(), p_objFolderID.m_objMailboxId.m_strMailboxID, p_objFolderID.m_strFolderID,
                            p_strMailID, objAttach.Attachment_ID.m_strAttachmentID);
        }

        /// <summary>
        /// Applies the user filters to the mail and raises the mail found event.
        /// </summary>
        private void RaiseItemEvent(Mail p_objMail, FolderID p_objFolderID, string p_strMailID, GetParams p_objGetParams)
        {
            SetItemIds(p_objMail, p_objFolderID, p_strMailID);
            // Starts as true, so without an email filter every mail is raised. With a filter,
            // applyFilter decides.
            bool bApplyFilter = true;
            if (p_objGetParams != null && p_objGetParams.ObjectFilter != null && p_objGetParams.ObjectFilter.bIsEmailFilter)
                new SysReader2CommanMethods().applyFilter(ref bApplyFilter, p_objGetParams, p_objMail, MailItemType.EmailMailItem);
            // The stop flag is checked again, so no mail is raised after StopProcess.
            if (bApplyFilter && eGetMail != null && m_appVariables.isStopEventRaised == false)
                eGetMail(p_objMail);
        }

        /// <summary>
        /// Raises the default mailbox for the year wise filing, with its folder "All".
        /// </summary>
        private void RaiseMailBoxEvent()
        {
            Mailbox objMailBox = new Mailbox();
            // A new mailbox guid on each call, so a second scan adds a second YearWise mailbox
            // under a different key instead of colliding.
            objMailBox.m_objMailboxID = new MailboxID(m_ReaderGuid.ToString(), Guid.NewGuid().ToString());
            objMailBox.m_strMailboxName = "YearWise";
            m_objMailBoxObjList.Add(objMailBox.m_objMailboxID, objMailBox);
            if (eGetMailbox != null)
                eGetMailbox(objMailBox);

            Folder objAllFolders = NewFolder(objMailBox, null, "All", "All");
            // GetFolderItems recognises this unique id and returns every row for this folder.
            objAllFolders.m_objFolderID.m_strUniqueFolderID = "All";
            // The mailbox is stored before it is raised. ProcessMail later appends the year
            // folders to this same list.
            m_objMailBoxFolderList.Add(objMailBox.m_objMailboxID, new List<Folder> { objAllFolders });
            RaiseFolder(objAllFolders);
        }

        private Folder NewFolder(Mailbox p_objMailbox, Folder p_objParent, string p_strName, string p_strPath)
        {
            Folder objFolder = new Folder();
            objFolder.m_objFolderID = new FolderID();
            // Each folder gets a new guid. Rows and subfolder lists refer to folders only through
            // this id, so it must not change after creation.
            objFolder.m_objFolderID.m_strFolderID = Guid.NewGuid().ToString();
            objFolder.m_objFolderID.m_objMailboxId = p_objMailbox.m_objMailboxID;
            // Top folders have no parent id. A month's parent id is its year's folder id, which
            // ProcessMail stores as the row's ParentFolderID.
            objFolder.m_parentFolderID = p_objParent == null ? null : p_objParent.m_objFolderID.m_strFolderID;
            objFolder.m_strFolderName = p_strName;
            objFolder.m_folderPath = p_strPath;
            objFolder.m_strMailboxName = p_objMailbox.m_strMailboxName;
            objFolder.m_FolderType = FolderType.OrdinaryFolder;
            return objFolder;
        }

        /// <summary>
        /// Files the mail under the folder of its sent month inside the folder of its year.
        /// </summary>
        private void ProcessMail(Mail p_objMail, string p_strTableName, LogRecordParams p_objLogRecordParams)
        {
            Mailbox objMailbox = null;
            // The loop leaves the last mailbox enumerated. In the shown code, mailboxes are added
            // only by RaiseMailBoxEvent.
            foreach (Mailbox objEach in m_objMailBoxObjList.Values)
                objMailbox = objEach;
            List<Folder> lstFolders = m_objMailBoxFolderList[objMailbox.m_objMailboxID];
            string strYear = p_objMail.SentOn.Year.ToString();
            // The month name follows the current culture. For example, a mail sent on 5 March 2019
            // under an English culture goes to 2019 and then March, with the path 2019\March.
            string strMonth = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(p_objMail.SentOn.Month);

            // Year folders are found by name among the mailbox's top folders, next to "All". A new
            // year gets an empty month list keyed by its folder id, which the next lines rely on.
            Folder objYear = lstFolders.Find(x => x.m_strFolderName.Equals(strYear));
            if (objYear == null)
            {
                objYear = NewFolder(objMailbox, null, strYear, strYear);
                lstFolders.Add(objYear);
                m_objInnerFolderlist.Add(objYear.m_objFolderID.m_strFolderID, new List<Folder>());
                RaiseFolder(objYear);
            }
            List<Folder> lstMonths = m_objInnerFolderlist[objYear.m_objFolderID.m_strFolderID];
            Folder objMonth = lstMonths.Find(x => x.m_strFolderName.Equals(strMonth));
            if (objMonth == null)
            {
                objMonth = NewFolder(objMailbox, objYear, strMonth, strYear + "\\" + strMonth);
                lstMonths.Add(objMonth);
                RaiseFolder(objMonth);
            }
            // A mail without an id gets a new guid, so it can still be selected by RecordID. That
            // id exists only in this row table.
            string strMailID = p_objMail.m_objMailID == null ? Guid.NewGuid().ToString() : p_objMail.m_objMailID.m_strMailID;
            // Values are given in the column order of MakeDataTable: record id, month folder, year
            // folder, record params and table name.
            m_objDataTable.Rows.Add(strMailID, objMonth.m_objFolderID.m_strFolderID, objMonth.m_parentFolderID, p_objLogRecordParams, p_strTableName);
        }

        /// <summary>
        /// Validates each record marker position and reads the record found there: before the
        /// marker the page number and the key of the scattered data, after it the two parts of the
        /// key length, the record size, the key (starting with 0x7F) and the record.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ValidateNReadRecordMarkers(string p_strFileName, byte[] p_btLog, List<int> p_Positions, EdbTable p_objTable, byte[] p_objRecordMarker)
        {
            // The key must begin with this byte, and it also bounds the first two bytes of the
            // record in the check below.
            const byte segment = 0x7F;
            foreach (int iPosition in p_Positions)
            {
                try
                {
                    if (m_appVariables.isStopEventRaised)
                        break;
                    // Bytes up to 32 before the marker are read below, and the length fields sit
                    // at offsets 8 to 13 after it, so hits too near either end are skipped.
                    if (iPosition < 32 || iPosition + 14 > p_btLog.Length)
                        continue;
                    // The key length is the sum of two 16-bit fields. A sum that wraps below zero,
                    // or any size that is not positive, is rejected by the next check.
                    short iKeyLength = (short)(BitConverter.ToInt16(p_btLog, iPosition + 8) + BitConverter.ToInt16(p_btLog, iPosition + 10));
                    short intDataSize = BitConverter.ToInt16(p_btLog, iPosition + 12);
                    // The record starts after the 14 header bytes and the key. For example, fields
                    // of 3 and 2 give a 5-byte key, and a size of 200 means the record spans
                    // offsets marker+19 to marker+218.
                    int intStartAtOffset = iPosition + 14 + iKeyLength;
                    // Requiring positive sizes and the full record inside the buffer also
                    // guarantees that the key byte at marker+14 and the two record bytes read next
                    // are in range.
                    if (intDataSize <= 0 || iKeyLength <= 0 || intStartAtOffset + intDataSize > p_btLog.Length)
                        continue;
                    // The key must start with 0x7F, the record's first byte must be below 0x7F and
                    // its second byte at least 0x7F. Hits that fail these checks are treated as
                    // false matches.
                    if (p_btLog[iPosition + 14] != segment || p_btLog[intStartAtOffset] >= segment || p_btLog[intStartAtOffset + 1] < segment)
                        continue;

                    LogRecordParams objParam = new LogRecordParams();
                    objParam.FilePath = p_strFileName;
                    objParam.RecordStartPosition = intStartAtOffset;
                    objParam.RecordSize = intDataSize;
                    // Four bytes of page number and eight bytes of scattered data key are taken
                    // from before the marker. This is why positions under 32 were skipped.
                    objParam.EdbPageNo = p_btLog[(iPosition - 32)..(iPosition - 28)];
                    objParam.ScatteredDataKey = p_btLog[(iPosition - 28)..(iPosition - 20)];
                    objParam.MSGRecordMarker = p_objRecordMarker;
                    // Any search for scattered data begins right after this record's last byte.
                    objParam.ScatteredDataSearchStartPostion = intStartAtOffset + intDataSize;

                    // The record is decoded from the in-memory copy of the log. Later reads go
                    // through GetItemFromRecordParams and the file on disk.
                    Mail objMail = ReadLogRecord(p_objTable.m_strTableName, p_btLog[intStartAtOffset..(intStartAtOffset + intDataSize)], objParam) as Mail;
                    if (objMail != null)
                        ProcessMail(objMail, p_objTable.m_strTableName, objParam);
                }
                catch (Exception exp)
                {
                    // A failure on one position is logged at Info level and the loop moves on to
                    // the next hit.
                    ObjectHolder.m_objLogFile.Info(exp.Message);
                }
            }
        }

        #endregion
    }
}
