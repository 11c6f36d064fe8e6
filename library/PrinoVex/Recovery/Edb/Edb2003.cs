/*
 * Reads an Exchange 2003 EDB store and reports its mailboxes, folders, mails, appointments,
 * contacts, distribution lists, tasks, notes, journals and attachments to subscribers through
 * events. A constructor checks the key and fills one shared ApplicationVariables object, which the
 * helper, the tables and both offset hashes all read. Scan then loads the catalog, mailbox and
 * folder tables and walks the folder tree, raising mailbox and folder events. Items are read in
 * one of two ways: a whole folder at a time (processFolderItems, getFolder, readFolderMessages,
 * the process* handlers, raiseGenericMsgEvent) or one ID at a time (the Get* and read* methods).
 * Both ways record message and attachment offsets in two DBHash maps, and GetAttachment consults
 * those maps later. Serialize and DeSerialize save and restore this state in a fixed order, and
 * StopProcess sets a shared flag that makes every loop return early.
 */
using PrinoVex.Recovery.Edb;
using EdbEngine;
using TORTEZA.FileSystemItems;
using TORTEZA.Reader;
using TORTEZA.Reader.Reader2;
using TORTEZA.SysMessagingItems;
using TORTEZA.SysReader2Helper;
using System;
using System.Configuration;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using TORTEZA.MailExaminerCommon;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.CompilerServices;
using log4net;
using TORTEZA.MessagingHelper;

namespace PrinoVex.Recovery.Edb
{
    /// <summary>
    /// Implementation of EDB Engine.
    /// </summary>
    [Serializable]
    public class Edb2003 : IEDBEngine, IReader2
    {
        #region Private Fields

        /// <summary>
        /// Shared engine state: paths, page geometry, table-name and table maps, mailbox and
        /// public-folder tables, scan-object flags, generation flags and the stop flag. The same
        /// instance is handed to EdbHelper, DBHash and EdbTable objects. DeSerialize swaps in a
        /// restored instance, so every holder of the old one must be re-pointed at the new one.
        /// </summary>
        private ApplicationVariables m_appVariables;
        /// <summary>
        /// Subscriber hooks for everything the engine reports. Every raise site checks for null
        /// first. An unsubscribed event means that kind of item may still be read, but it is not
        /// delivered, and the list methods then leave it out of their counts.
        /// </summary>
        public event MailboxFound eGetMailbox;
        public event FolderFound eGetFolder;
        public event MailFound eGetMail;
        public event AttachmentFound eGetAttachment;
        public event UpdatePercentage eGetPercentage;
        public event FolderItemsCompletion eFolderItemsCompletion;
        public event DistributionListFound eventDistListFound;
        internal bool m_PreviewAll;
        /// <summary>
        /// Folder total counted by getTotalFolderCount before an advance-scan folder walk.
        /// readFoldersForAdvanceScan divides the running count in m_currentFolderCountInEDB by it
        /// to place progress in the 50 to 100 percent band.
        /// </summary>
        internal int m_totalFoldersInEDB;
        internal int m_currentFolderCountInEDB;
        /// <summary>
        /// Message offsets keyed by message ID. raiseGenericMsgEvent stores one after each item it
        /// reports from a folder read. GetAttachment reads an entry of this type when resolving an
        /// attachment ID. Serialize writes this hash and DeSerialize reads it back.
        /// </summary>
        internal DBHash m_masterMessageOffsetHash;
        /// <summary>
        /// Attachment offsets keyed by attachment ID, or by message ID plus attachment ID for IDs
        /// containing "STMATTACH". The attachment-event methods add an entry only when its key is
        /// absent, so the first offset recorded for an ID wins.
        /// </summary>
        internal DBHash m_masterAttachmentOffsetHash;
        internal Dictionary<string, object> m_duplicateMail;
        /// <summary>
        /// Map from embedded-attachment ID to the offset of its embedded message, built for one
        /// item at a time. Every checkEmbededAttachment call replaces it with an empty table. The
        /// attachment-event methods copy from it, so they must run after checkEmbededAttachment for
        /// the same item.
        /// </summary>
        internal Hashtable m_embededAttachmentOffset;
        /// <summary>
        /// Attachment filter for the current folder read or scan. Scan and getFolder take it from
        /// the get parameters, and the row handlers pass it to the attachment-event methods. A null
        /// filter leaves all attachment data in place.
        /// </summary>
        private AttachFilterOptions m_AttachFilter;
        /// <summary>
        /// Source EDB path given to the constructor. Scan copies it into
        /// m_appVariables.m_strEdbPath before measuring the file and reading tables.
        /// </summary>
        public string m_strEdbPath;
        bool g_bVerifyUnicode = true;
        #endregion

        #region Public Event
        /// <summary>
        /// Raised by raiseCalendarEvent during folder reads when the scan object wants calendars,
        /// and by GetCalendarList for requested IDs.
        /// </summary>
        public event CalendarFound eventCalendarFound;

        /// <summary>
        /// Raised by raiseContactEvent during folder reads and by GetContactList for requested IDs.
        /// raiseDistListEvent also tests this event for null before it stamps a distribution list.
        /// </summary>
        public event ContactFound eventContactFound;

        public event TaskFound eventTaskFound;

        public event NoteFound eventNoteFound;

        public event JournalFound eventJournalFound;
        #endregion

        public bool VerifyUnicode
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return g_bVerifyUnicode; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { g_bVerifyUnicode = value; }
        }



        #region Public Properties
        internal static log4net.ILog m_objLogFile;
        /// <summary>
        /// Identity of this reader instance. Every MailboxID, FolderID, item ID, attachment ID and
        /// .eml file name built here embeds it. Serialize writes it, so a restored engine produces
        /// the same IDs as the one that was saved.
        /// </summary>
        internal Guid m_GUID;
        public Guid m_ReaderGuid
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return m_GUID; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { m_GUID = value; }
        }

        /// <summary>
        /// Destination folder for generated .eml and .ics files. Mail file paths are built as this
        /// folder plus the reader GUID and message ID. Scan returns false while this is empty.
        /// </summary>
        internal string m_strFolderPath = null;
        public string m_strDestFolderPath
        {
           [MethodImpl(MethodImplOptions.NoInlining)]
            get { return m_strFolderPath; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { m_strFolderPath = value; }
        }

        /// <summary>
        /// Backing field for m_strSrcFilePath. Each constructor sets it from the source path it
        /// receives, and the deserializing constructor takes it from the restored EDB path.
        /// </summary>
        internal string m_strSrcFile = null;
        public string m_strSrcFilePath
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return m_strSrcFile; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { m_strSrcFile = value; }
        }
        #endregion

        /// <summary>
        /// Creates the class-wide log4net logger named "EDB Engine" once, before the first instance
        /// is built.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static Edb2003()
        {
            m_objLogFile = log4net.LogManager.GetLogger("EDB Engine");
        }

        #region Public Contructors
        /// <summary>
        /// Constructor without source or destination paths.
        /// </summary>
        /// <param name="p_strkey"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Edb2003(String p_strkey)
        {
            // Key-only constructor. It sets no source, STM or destination path, no page size and
            // no reader GUID, so m_ReaderGuid stays Guid.Empty. Scan returns false until
            // m_strDestFolderPath is assigned or DeSerialize restores state.
            m_appVariables = new ApplicationVariables();

            m_PreviewAll = false;
            m_totalFoldersInEDB = 0;
            m_currentFolderCountInEDB = 0;
            m_masterMessageOffsetHash = null;
            m_masterAttachmentOffsetHash = null;
            m_duplicateMail = new Dictionary<string, object>();
            m_embededAttachmentOffset = null;
            m_AttachFilter = null;
            m_strEdbPath = "";

            // A null or empty key throws ArgumentNullException. Any key other than the one fixed
            // expected string throws a plain Exception. Either way no engine object is returned.
            if (string.IsNullOrEmpty(p_strkey))
            {
                throw new ArgumentNullException(p_strkey);
            }

            if (!"LICENSE_KEY_PLACEHOLDER".Equals(p_strkey))
            {
                throw new System.Exception();
            }

            // Tags the shared state with the 2003 format version before any helper or hash is
            // built from it.
            m_appVariables.m_formatVersion = (int)FormatVersion.EXCHANGE2003;
            
            // Loads log4net settings from the application configuration and reads an optional
            // DBPath app setting. Any failure here is ignored, and DBPath keeps its default.
            try
            {
                log4net.Config.XmlConfigurator.Configure();
                if (ConfigurationManager.AppSettings["DBPath"] != null)
                    m_appVariables.DBPath = ConfigurationManager.AppSettings["DBPath"].ToString();
            }
            catch (Exception p_e) { }

            // The helper and both offset hashes are created after DBPath is known and share this
            // m_appVariables instance. The hash names match the upper-cased type names that
            // GetAttachment switches on.
            m_appVariables.m_objHelper    = new EdbHelper(m_appVariables);
            m_masterMessageOffsetHash   = new DBHash(m_appVariables, "EDBMESSAGEOFFSET");
            m_masterAttachmentOffsetHash= new DBHash(m_appVariables, "ATTACHMENTOFFSET");
            
        }

        /// <summary>
        /// Supporting constructor
        /// </summary>
        /// <param name="p_strEdbPath"></param>
        /// <param name="p_stmPath"></param>
        /// <param name="p_strDestFolderPath"></param>
        /// <param name="p_edbPageSize"></param>
        /// <param name="p_strkey"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Edb2003(String p_strEdbPath, String p_stmPath,
                       String p_strDestFolderPath, int p_edbPageSize, String p_strkey)
        {
            // Path constructor. After the key check it generates a reader GUID and copies the EDB,
            // STM and destination paths into both the fields and m_appVariables, then sets the
            // page geometry.
            m_appVariables = new ApplicationVariables();

            m_PreviewAll = false;
            m_totalFoldersInEDB = 0;
            m_currentFolderCountInEDB = 0;
            m_masterMessageOffsetHash = null;
            m_masterAttachmentOffsetHash = null;
            m_duplicateMail = new Dictionary<string, object>();
            m_embededAttachmentOffset = null;
            m_AttachFilter = null;
            m_strEdbPath = "";
             if (string.IsNullOrEmpty(p_strkey))
            {
                throw new ArgumentNullException(p_strkey);
            }

            if (!"LICENSE_KEY_PLACEHOLDER".Equals(p_strkey))
            {
                throw new System.Exception();
            }

            // Each engine gets a new GUID so IDs from two open stores do not collide. It must be
            // set before m_appVariables.m_ReaderGuid copies it below.
            m_ReaderGuid = System.Guid.NewGuid();

            m_appVariables.m_formatVersion = (int)FormatVersion.EXCHANGE2003;
            m_appVariables.m_ReaderGuid = m_ReaderGuid;
            m_appVariables.m_strDestFolderPath = p_strDestFolderPath;
            m_strDestFolderPath = p_strDestFolderPath;
            m_strEdbPath = p_strEdbPath;

            m_strSrcFilePath = p_strEdbPath;
            m_appVariables.m_strEdbPath = p_strEdbPath;
            m_appVariables.strStmPath = p_stmPath;
            m_appVariables.m_intPageSize = p_edbPageSize;
            // Each page starts with a 40-byte header, so the usable body is the page size minus
            // 40. For example, a 4096-byte page leaves a 4056-byte body.
            m_appVariables.m_intHeaderSize = 40;
            m_appVariables.m_intPgBodySize = m_appVariables.m_intPageSize - m_appVariables.m_intHeaderSize;

            try
            {
                log4net.Config.XmlConfigurator.Configure();
                if (ConfigurationManager.AppSettings["DBPath"] != null)
                    m_appVariables.DBPath = ConfigurationManager.AppSettings["DBPath"].ToString();
            }
            catch (Exception p_e) { }

            m_appVariables.m_objHelper    = new EdbHelper(m_appVariables);
            m_masterMessageOffsetHash   = new DBHash(m_appVariables, "EDBMESSAGEOFFSET");
            m_masterAttachmentOffsetHash= new DBHash(m_appVariables, "ATTACHMENTOFFSET");
            
        }

        /// <summary>
        /// Builds the engine from a CreateParam. Size and offset tables come from its EDBFile
        /// object when one is supplied, the first extra file path is taken as the STM path, and a
        /// new reader GUID is generated. Unlike the path constructor, this one creates the two
        /// offset hashes before the EdbHelper.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Edb2003(TORTEZA.MailExaminerCommon.CreateParam p_objCreateParams, int p_edbPageSize,
                        string p_strkey)
        {
            m_appVariables = new ApplicationVariables();

            m_PreviewAll = false;
            m_totalFoldersInEDB = 0;
            m_currentFolderCountInEDB = 0;
            m_masterMessageOffsetHash = null;
            m_masterAttachmentOffsetHash = null;
            m_duplicateMail = new Dictionary<string, object>();
            m_embededAttachmentOffset = null;
            m_AttachFilter = null;
            m_strEdbPath = "";
            if (string.IsNullOrEmpty(p_strkey))
            {
                throw new ArgumentNullException(p_strkey);
            }

            if (!"LICENSE_KEY_PLACEHOLDER".Equals(p_strkey))
            {
                throw new System.Exception();
            }

            // Size and offset tables are read only from a supplied file object. Without one, those
            // m_appVariables fields keep their defaults.
            if (!(null == p_objCreateParams.m_objFileObject))
            {
                AssignFileSysParams(p_objCreateParams);
            }

            m_ReaderGuid = System.Guid.NewGuid();
            m_appVariables.m_formatVersion = (int)FormatVersion.EXCHANGE2003;
            m_appVariables.m_ReaderGuid = m_ReaderGuid;
            m_appVariables.m_strDestFolderPath  = p_objCreateParams.m_strDestinationPath;
            m_strDestFolderPath                 = p_objCreateParams.m_strDestinationPath;
            m_strEdbPath = p_objCreateParams.m_strSourcePath;
            m_strSrcFilePath        = p_objCreateParams.m_strSourcePath;

            m_masterMessageOffsetHash   = new DBHash(m_appVariables, "EDBMESSAGEOFFSET");
            m_masterAttachmentOffsetHash= new DBHash(m_appVariables, "ATTACHMENTOFFSET");

            m_appVariables.m_strEdbPath = p_objCreateParams.m_strSourcePath;
            // Only element 0 of m_ExtraFilesPath is used. A null or empty list leaves strStmPath
            // unset, and an element that is not a string becomes null through the as cast.
            if (p_objCreateParams.m_ExtraFilesPath != null && p_objCreateParams.m_ExtraFilesPath.Count > 0)
                m_appVariables.strStmPath = p_objCreateParams.m_ExtraFilesPath[0] as String;

            // Page geometry is set after the hashes are built, but the hashes hold the same
            // m_appVariables instance, so they see these values.
            m_appVariables.m_intPageSize = p_edbPageSize;
            m_appVariables.m_intHeaderSize = 40;
            m_appVariables.m_intPgBodySize = m_appVariables.m_intPageSize - m_appVariables.m_intHeaderSize;

            try
            {
                log4net.Config.XmlConfigurator.Configure();
                if (ConfigurationManager.AppSettings["DBPath"] != null)
                    m_appVariables.DBPath = ConfigurationManager.AppSettings["DBPath"].ToString();
            }
            catch (Exception p_e) { }

            m_appVariables.m_objHelper = new EdbHelper(m_appVariables);
        }

        /// <summary>
        /// Copies the file's actual size and its offset and size arrays into m_appVariables. STM
        /// offsets and sizes are copied only when non-null. If the file object is not an EDBFile,
        /// the cast throws before anything is copied; the error is logged and the fields keep their
        /// defaults.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AssignFileSysParams(TORTEZA.MailExaminerCommon.CreateParam p_objCreateParam)
        {
            EDBFile l_objFileObj = null;
            try
            {
                l_objFileObj = (EDBFile)p_objCreateParam.m_objFileObject;
                m_appVariables.m_lngFileSize    = l_objFileObj.ActualSize;
                m_appVariables.m_lngOffsets     = l_objFileObj.Offsets;
                m_appVariables.m_lngSizes       = l_objFileObj.Sizes;
                if (null != l_objFileObj.STMOffsets)
                    m_appVariables.m_lngSTMOffsets = l_objFileObj.STMOffsets;

                if (null != l_objFileObj.STMSizes)
                    m_appVariables.m_lngSTMSizes = l_objFileObj.STMSizes;
            }
            catch (System.Exception l_e)
            {
                ObjectHolder.m_objLogFile.Error(l_e.Message);
                ObjectHolder.m_objLogFile.Error(l_e.StackTrace);
            }
        }


        /// <summary>
        /// Creates the engine from a previously serialized state.
        /// </summary>
        /// <param name="p_objDeSerialiseParams"></param>
        /// <param name="p_edbPageSize"></param>
        /// <param name="p_strkey"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Edb2003(TORTEZA.MailExaminerCommon.DeSerialiseParams p_objDeSerialiseParams, int p_edbPageSize, String p_strkey)
        {
            // Deserializing constructor. It sets defaults and page geometry, restores state from
            // the session file, then fixes the destination and source paths and rebuilds the
            // helper and hashes.
            m_appVariables = new ApplicationVariables();

            m_PreviewAll = false;
            m_totalFoldersInEDB = 0;
            m_currentFolderCountInEDB = 0;
            m_masterMessageOffsetHash = null;
            m_masterAttachmentOffsetHash = null;
            m_duplicateMail = new Dictionary<string, object>();
            m_embededAttachmentOffset = null;
            m_AttachFilter = null;
            m_strEdbPath = "";
            if (string.IsNullOrEmpty(p_strkey))
            {
                throw new ArgumentNullException(p_strkey);
            }

            if (!"LICENSE_KEY_PLACEHOLDER".Equals(p_strkey))
            {
                throw new System.Exception();
            }

            m_appVariables.m_formatVersion = (int)FormatVersion.EXCHANGE2003;
            m_appVariables.m_intPageSize = p_edbPageSize;
            m_appVariables.m_intHeaderSize = 40;
            m_appVariables.m_intPgBodySize = m_appVariables.m_intPageSize - m_appVariables.m_intHeaderSize;

            // DeSerialize replaces m_appVariables with the stored object once it starts reading.
            // The page settings set just above therefore survive only when it returns early for an
            // empty or missing file path; otherwise the saved geometry applies.
            DeSerialize(p_objDeSerialiseParams.m_strDeserialiseFilePath);
            // A destination that is given and already exists is used. Otherwise files go to a
            // fixed subfolder of the user's application-data folder, which is not created here.
            if (!string.IsNullOrEmpty(p_objDeSerialiseParams.m_strDestinationPath) &&
                    Directory.Exists(p_objDeSerialiseParams.m_strDestinationPath))
                m_appVariables.m_strDestFolderPath = p_objDeSerialiseParams.m_strDestinationPath;
            else
                m_appVariables.m_strDestFolderPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\BRASATRO";

            m_strDestFolderPath = m_appVariables.m_strDestFolderPath;

            // A non-empty source path overrides the restored EDB path, so a saved session can be
            // opened against a store file that has moved.
            if (!string.IsNullOrEmpty(p_objDeSerialiseParams.m_strSourcePath))
                m_appVariables.m_strEdbPath = p_objDeSerialiseParams.m_strSourcePath;

            m_strSrcFilePath = m_appVariables.m_strEdbPath;

            try
            {
                log4net.Config.XmlConfigurator.Configure();
                if (ConfigurationManager.AppSettings["DBPath"] != null)
                    m_appVariables.DBPath = ConfigurationManager.AppSettings["DBPath"].ToString();
            }
            catch (Exception p_e) { }

            // The helper is rebuilt over the restored state. Both offset hashes are replaced with
            // new DBHash objects over the same m_appVariables, so the hash objects DeSerialize
            // loaded are not kept.
            m_appVariables.m_objHelper = new EdbHelper(m_appVariables);

            m_masterMessageOffsetHash = new DBHash(m_appVariables, "EDBMESSAGEOFFSET");
            m_masterAttachmentOffsetHash = new DBHash(m_appVariables, "ATTACHMENTOFFSET");
        }

        #endregion Public Contructors

        #region Public Methods

        /// <summary>
        /// Writes the engine state to f_filePath with BinaryFormatter, in a fixed order: the
        /// subtype string "2003", the reader GUID, the message-offset hash, the attachment-offset
        /// hash, then m_appVariables. DeSerialize reads the same order, so a change here must be
        /// mirrored there. Returns false for an empty path, for a failure opening or writing, or
        /// when m_appVariables alone fails to serialize.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Serialize(String f_filePath)
        {
            Stream objStream = null;
            try
            {
                BinaryFormatter objFormat = new BinaryFormatter();
                if (string.IsNullOrEmpty(f_filePath))
                    return false;

                objStream = System.IO.File.Open(f_filePath, System.IO.FileMode.Create);
                objFormat.Serialize(objStream, "2003");
                objFormat.Serialize(objStream, this.m_ReaderGuid);
                objFormat.Serialize(objStream, this.m_masterMessageOffsetHash);
                objFormat.Serialize(objStream, this.m_masterAttachmentOffsetHash);
                // The stream, helper and database-manager references are cleared so they are not
                // part of the graph written for m_appVariables. They are recreated after the write
                // whether or not it succeeded.
                m_appVariables.m_objStream = null;
                m_appVariables.m_objE01Stream = null;
                m_appVariables.m_objVMDKStream = null;
                m_appVariables.m_objHelper = null;
                m_appVariables.dbManager = null;
                bool bSerialised = true;
                try
                {
                    // The mailbox count is logged at Error level only to trace the save. A null
                    // hshMailbox would throw here and mark the save as failed.
                    ObjectHolder.m_objLogFile.Error("Number of mailboxes : " + m_appVariables.hshMailbox.Count);
                    objFormat.Serialize(objStream, m_appVariables);
                }
                catch (System.Exception l_e)
                {
                    bSerialised = false;
                    ObjectHolder.m_objLogFile.Error(l_e.Message);
                    ObjectHolder.m_objLogFile.Error(l_e.StackTrace.ToString());
                }
                // The runtime objects are rebuilt on both outcomes of the inner try so the engine
                // keeps working after a save. A new DbObjects is assigned too, and the database
                // manager is reopened over DBPath in memory store mode. An exception here reaches
                // the outer catch, which returns false.
                m_appVariables.m_objStream = new StreamObject();
                m_appVariables.m_objHelper = new EdbHelper(m_appVariables);
                m_appVariables.m_objDB = new DbObjects();
                m_appVariables.dbManager = new DatabaseManager(m_appVariables.DBPath, PrinoVex.Archiving.Engine.DataAccessLayer.StoreType.MEMORY);
                return bSerialised;
            }
            catch (Exception e)
            {
                ObjectHolder.m_objLogFile.Error(e.Message);
                ObjectHolder.m_objLogFile.Error(e.StackTrace.ToString());
                return false;
            }
            finally
            {
                // The file is closed on every path. On the early return for an empty path
                // objStream is still null, so nothing is closed.
                if (objStream != null)
                    objStream.Close();
            }
        }


        /// <summary>
        /// Restores the state written by Serialize, reading the same five objects in order, and
        /// re-points the restored hashes at the restored m_appVariables. Returns true only when the
        /// saved state came from an advance scan and its DBPath database file still exists; in that
        /// case a DatabaseManager is reopened over that file. A null, empty or missing path returns
        /// false without touching the current state.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool DeSerialize(String f_filePath)
        {
           Stream objStream = null;
           bool blnIsAdvanceScanDB = false;
            try
            {
                BinaryFormatter objFormat = new BinaryFormatter();
                // SessionBinder is installed before any read, so it resolves the type of every
                // object taken from the stream.
                objFormat.Binder = new EdbEngine.SessionBinder();
                if (string.IsNullOrEmpty(f_filePath))
                    return false;

                if (!System.IO.File.Exists(f_filePath))
                    return false;

                // The current state is dropped before reading. If a read then throws, the catch
                // returns false and these fields stay null.
                m_appVariables = null;
                m_masterMessageOffsetHash = null;
                m_masterAttachmentOffsetHash = null;

                objStream = System.IO.File.Open(f_filePath, System.IO.FileMode.Open);

                // The format string is read only to move past it in the stream; its value is not
                // checked against "2003".
                string sFormatVersion = (string)objFormat.Deserialize(objStream);

                m_ReaderGuid = (System.Guid)objFormat.Deserialize(objStream);

                // The two hashes were written as separate formatter calls, so each comes back as
                // its own graph with its own copy of anything it referenced. The assignments below
                // make both hashes point at the one restored m_appVariables.
                m_masterMessageOffsetHash = (DBHash)objFormat.Deserialize(objStream);
                m_masterAttachmentOffsetHash = (DBHash)objFormat.Deserialize(objStream);

                m_appVariables = (ApplicationVariables)objFormat.Deserialize(objStream);
                m_masterMessageOffsetHash.m_appVariables = m_appVariables;
                m_masterAttachmentOffsetHash.m_appVariables = m_appVariables;

                ObjectHolder.m_objLogFile.Error("Number of mailboxes : " + m_appVariables.hshMailbox.Count);
                m_appVariables.m_objStream = new StreamObject();
                // Clears the stop flag inside the restored state, so a session saved after
                // StopProcess can be read from again.
                raiseStopEvent(false);
                m_appVariables.m_objHelper = new EdbHelper(m_appVariables);

                // A fresh StreamObject and helper are always created. The database manager is
                // reopened only for advance-scan sessions, and only when the DBPath file exists.
                if (m_appVariables.m_bIsAdvanceScan)
                {
                    if (!System.IO.File.Exists(m_appVariables.DBPath))
                        blnIsAdvanceScanDB = false;
                    else
                    {
                        m_appVariables.dbManager = new DatabaseManager(m_appVariables.DBPath, PrinoVex.Archiving.Engine.DataAccessLayer.StoreType.MEMORY);
                        blnIsAdvanceScanDB = true;
                    }
                }
                return blnIsAdvanceScanDB;
            }

            catch (Exception e)
            {
                ObjectHolder.m_objLogFile.Error(e.Message);
                ObjectHolder.m_objLogFile.Error(e.StackTrace.ToString());
                return false;
            }
            finally
            {
                if (objStream != null)
                    objStream.Close();
            }
        }

        /// <summary>
        /// Reports mailboxes from state already loaded by Scan or DeSerialize and returns how many
        /// it raised. In a public-folder scan only the public store held under key 0 is reported,
        /// marked as public. Otherwise each entry of hshMailbox is reported. Names containing "/o"
        /// are skipped, a test that also covers "/ou". With no eGetMailbox subscriber nothing is
        /// raised or counted. An exception is logged and the count so far is returned.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public uint GetAllMailBoxes()
        {
            uint l_mailBoxCount = 0;
            try
            {
                if (m_appVariables.isPublicFolderScan)
                {
                    EDBPublicFolder l_objIDBPublicFolder = (EDBPublicFolder)m_appVariables.hshEDBPublicFolder[0];
                    if (null != l_objIDBPublicFolder)
                    {
                        if (null != eGetMailbox)
                        {
                            TORTEZA.SysMessagingItems.Mailbox l_objMailbox = new TORTEZA.SysMessagingItems.Mailbox(new MailboxID(m_ReaderGuid.ToString(), l_objIDBPublicFolder.strPublicFolderId), l_objIDBPublicFolder.Name);
                            l_objMailbox.m_isPublicStore = true;
                            if (!l_objMailbox.m_strMailboxName.Contains("/o") && !l_objMailbox.m_strMailboxName.Contains("/ou"))
                            {
                                eGetMailbox(l_objMailbox);
                                l_mailBoxCount++;
                            }
                        }
                    }
                }
                else
                {  
                    // Enumerates hshMailbox keys directly, so mailboxes are reported in that
                    // table's key order, not in store order.
                    foreach (System.String l_MailboxKey in m_appVariables.hshMailbox.Keys)
                    {
                        EdbMailbox l_Mailbox = (EdbMailbox)m_appVariables.hshMailbox[l_MailboxKey];
                        if (null != eGetMailbox)
                        {
                            TORTEZA.SysMessagingItems.Mailbox l_objMailbox = new TORTEZA.SysMessagingItems.Mailbox(new MailboxID(m_ReaderGuid.ToString(), l_Mailbox.strMailBoxId), l_Mailbox.strMailBoxName);
                            if (!l_objMailbox.m_strMailboxName.Contains("/o") && !l_objMailbox.m_strMailboxName.Contains("/ou"))
                            {
                                eGetMailbox(l_objMailbox);
                                l_mailBoxCount++;
                            }
                        }
                    }
                }
            }
            catch (Exception p_e)
            {
                ObjectHolder.m_objLogFile.Error(p_e.Message);
                ObjectHolder.m_objLogFile.Error(p_e.StackTrace.ToString());
            }
            return l_mailBoxCount;
        }

        /// <summary>
        /// Raises again the folder tree of one mailbox by calling readMailboxFolders in deserialize
        /// mode. That mode reads only the given key and raises no mailbox event. Folders arrive
        /// through eGetFolder, and the returned count stays 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public uint GetAllFolders(TORTEZA.SysMessagingItems.MailboxID p_objMailBoxId)
        {
            uint l_folderCnt = 0;
            try
            {
                readMailboxFolders(m_appVariables.isPublicFolderScan, false, true, p_objMailBoxId.m_strMailboxID);
            }
            catch (Exception p_e)
            {
                ObjectHolder.m_objLogFile.Error(p_e.Message);
                ObjectHolder.m_objLogFile.Error(p_e.StackTrace.ToString());
            }
            return l_folderCnt;
        }

        /// <summary>
        /// Resolves one attachment ID to an Attachment. Ordinary IDs are looked up in the master
        /// attachment hash. An AttachmentOffset entry is read from its own table. An
        /// EdbMessageOffset entry is read from the fixed table "1-23" when its table name is "Msg",
        /// and from its own table otherwise. An ID with no entry is also tried against "1-23". IDs
        /// containing "STMATTACH" instead re-read the owning mail and return its attachment with
        /// the same ID string. Errors are logged and null is returned.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Attachment GetAttachment(AttachmentID p_attachmentID)
        {
            Attachment l_attachment = null;
            try
            {
                // A null ID goes to the else branch. The exception from dereferencing it is caught
                // and null is returned.
                if ((null != p_attachmentID) && !p_attachmentID.m_strAttachmentID.Contains("STMATTACH"))
                {
                    var l_obj = this.m_masterAttachmentOffsetHash[p_attachmentID.m_strAttachmentID];
                    if (null != l_obj)
                    {
                        // The entry's runtime type name, upper-cased, chooses the reader; an
                        // AttachmentOffset object gives "ATTACHMENTOFFSET". An entry of any other
                        // type leaves the result null.
                        switch (l_obj.GetType().Name.ToUpper())
                        {
                            case "ATTACHMENTOFFSET":
                                AttachmentOffset l_attachOffset = l_obj as AttachmentOffset;
                                if (null != l_attachOffset)
                                {
                                    // A stop request returns null before the table read starts.
                                    if (m_appVariables.isStopEventRaised) { return l_attachment; }
                                // A false result from the reader discards whatever it produced, so
                                // a partly read attachment is never returned from this branch.
                                if (!EdbAttachment.GetAttachment(l_attachOffset.m_attachmentId, false, l_attachOffset.m_TableName, out l_attachment, m_appVariables))
                                    l_attachment = null;
                                }
                                break;
                            case "EDBMESSAGEOFFSET":
                                EdbMessageOffset l_edbMsgOffset = l_obj as EdbMessageOffset;
                                if (null != l_edbMsgOffset)
                                {
                                    // The return values of these two reads are not checked;
                                    // whatever they wrote to l_attachment is used.
                                    if (l_edbMsgOffset.m_TableName == "Msg")
                                        EdbAttachment.GetAttachment(p_attachmentID.m_strAttachmentID, false, "1-23", out l_attachment, m_appVariables);
                                    else
                                        EdbAttachment.GetAttachment(p_attachmentID.m_strAttachmentID, false, l_edbMsgOffset.m_TableName, out l_attachment, m_appVariables);
                                }
                                break;
                        }
                    }
                    // Attachment Not Found
                    else
                    {
                        EdbAttachment.GetAttachment(p_attachmentID.m_strAttachmentID, false, "1-23", out l_attachment, m_appVariables);
                    }
                    if (null != l_attachment)
                    {
                        // The caller's ID replaces the ID the reader set, so the result carries
                        // exactly the ID that was asked for.
                        l_attachment.Attachment_ID = p_attachmentID;
                        // An embedded message comes back wrapped in an EmailItemWorker. It is
                        // unwrapped to its mail object, and that mail's own embedded attachments
                        // are processed, which also rebuilds m_embededAttachmentOffset.
                        if (l_attachment.IsEmbeded)
                        {
                            l_attachment.EmbeddedMessage = ((((EmailItemWorker)((l_attachment.EmbeddedMessage)))).m_oMail);
                            GenericMessageItem l_genericItem = l_attachment.EmbeddedMessage as GenericMessageItem;
                            checkEmbededAttachment(ref l_genericItem);
                        }
                    }
                }
                else
                {
                    //Get Mail from Attachment
                    MailID l_objMailId                        = p_attachmentID.m_objItemID as MailID;
                    // GetMail runs the full readMail path with no get parameters. As a side effect
                    // it may write an .eml file and raise eGetAttachment for every attachment of
                    // that mail.
                    TORTEZA.SysMessagingItems.Mail l_objMailItem  = GetMail(l_objMailId);
                    if (null != l_objMailItem)
                    {
                        foreach (TORTEZA.SysMessagingItems.Attachment l_objAttachment in l_objMailItem.Attachments)
                        {
                            // The first attachment whose ID string equals the requested one is
                            // returned. If none matches, or the mail was not found, the result is
                            // null.
                            if ((null != l_objAttachment.Attachment_ID) && (l_objAttachment.Attachment_ID.m_strAttachmentID == p_attachmentID.m_strAttachmentID))
                            {
                                l_attachment = l_objAttachment;
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception p_e)
            {
                ObjectHolder.m_objLogFile.Error(p_e.Message);
                ObjectHolder.m_objLogFile.Error(p_e.StackTrace.ToString());
            }
            return l_attachment;
        }
        
        /// <summary>
        /// Fetches each ID through GetAttachment, raises eGetAttachment for it and counts each
        /// raise. Nothing is fetched without a subscriber or when the array is null or empty. Null
        /// entries are skipped, a stop request ends the loop, and a failure on one ID is logged
        /// without ending the rest. A null result from GetAttachment is still raised and counted.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public uint GetAttachmentsFromAttachmentIds(AttachmentID[] p_objAttachmentIds)
        {
            uint l_attachmentCount = 0;
            try
            {
                
                {
                    if (null != eGetAttachment)
                    {
                        if (((p_objAttachmentIds != null) &&
                                (p_objAttachmentIds.Length > 0)))
                        {
                            //Loop here for each AttachmentId
                            foreach (AttachmentID l_attachmentID in p_objAttachmentIds)
                            {
                                if (m_appVariables.isStopEventRaised)
                                {
                                    break;
                                }
                                if (null != l_attachmentID)
                                {
                                    try
                                    {
                                        Attachment l_attachment = null;
                                        l_attachment = GetAttachment(l_attachmentID);
                                        eGetAttachment(l_attachment);
                                        l_attachment = null;
                                        l_attachmentCount++;

                                    }
                                    catch (Exception p_exception)
                                    {
                                        ObjectHolder.m_objLogFile.Error(p_exception.Message);
                                        ObjectHolder.m_objLogFile.Error(p_exception.StackTrace.ToString());
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception p_e)
            {
                ObjectHolder.m_objLogFile.Error(p_e.Message);
                ObjectHolder.m_objLogFile.Error(p_e.StackTrace.ToString());
                return 0;
            }
            finally
            {
            }
            
            return l_attachmentCount;
        }

        #region  Reader2 Methods
        /// <summary>
        /// Reads one journal item by ID. It finds the folder, loads the folder's view table on
        /// first use, selects the row whose Id matches and lets the folder build the item. Embedded
        /// attachments are then resolved, attachments are raised with the JournalSingleParty class,
        /// and the item gets the caller's ID, folder path and folder type. Returns null when
        /// stopped, when any of the three IDs is empty, or when no row matches.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private JournalItem readJournal(JournalID p_objJournalId,
                                           TORTEZA.MailExaminerCommon.GetParams p_oGetParams)
        {
            JournalItem l_objJournalItem = null;

            string l_messageID = string.Empty;
            string l_folderId = string.Empty;
            string l_mailBoxId = string.Empty;

            EdbMessageOffset l_edbMsgOffset = null;
            EdbFolder l_folder = null;
            AttachFilterOptions l_objAttachFilter = null;
            GenericMessageItem l_genericItem = null;
            System.Collections.ArrayList l_attachOffsetList = null;
            try
            {
                // The attachment filter is optional. Without get parameters, attachments are
                // raised with their data intact.
                if (null != p_oGetParams)
                    l_objAttachFilter = p_oGetParams.AttachFilter;
                if (null != p_objJournalId)
                {
                    l_messageID = p_objJournalId.strJournalID;
                    l_folderId = p_objJournalId.m_objFolderID.m_strFolderID;
                    l_mailBoxId = p_objJournalId.m_objFolderID.m_objMailboxId.m_strMailboxID;

                    // The stop check comes after the IDs are read, so a null FolderID inside
                    // p_objJournalId throws first; that exception is caught and null is returned.
                    if (m_appVariables.isStopEventRaised)
                        return l_objJournalItem;


                    if (!string.IsNullOrEmpty(l_messageID)
                        && !string.IsNullOrEmpty(l_folderId)
                        && !string.IsNullOrEmpty(l_mailBoxId))
                    {
                        l_folder = findFolder(l_mailBoxId, l_folderId);
                        if (null != l_folder)
                        {
                            // The view table is loaded lazily and kept on the folder for later
                            // lookups. If getViewTable leaves it null, the item is simply not
                            // found.
                            if (null == l_folder.m_dtabItems)
                                l_folder.getViewTable();
                            if (null != l_folder.m_dtabItems)
                            {
                                // The row is chosen with a Select on Id in which single quotes are
                                // doubled, so an ID such as a'b is matched as 'a''b' instead of
                                // ending the literal. Only the first matching row is used.
                                if (l_folder.m_dtabItems.Rows.Count > 0)
                                {
                                    // Got the record from Mail view table in edb
                                    DataRow[] l_selectedRows = l_folder.m_dtabItems.Select("Id = '" + l_messageID.Replace("'", "''") + "'");
                                    if (null != l_selectedRows && l_selectedRows.Length > 0)
                                    {
                                        l_folder.GetJournal(l_selectedRows[0], out l_genericItem, out l_edbMsgOffset, out l_attachOffsetList);
                                    }
                                }
                            }
                        }

                        // Returning here keeps the attachment and ID steps away from a null item.
                        if (null == l_genericItem) return null;

                        // checkEmbededAttachment must run before the attachment event, because it
                        // rebuilds m_embededAttachmentOffset and raiseAttachmentEventObj copies
                        // embedded offsets from that map.
                        checkEmbededAttachment(ref l_genericItem);

                        if ((null != l_folder) && (null != l_attachOffsetList))
                        {
                            raiseAttachmentEventObj(l_genericItem,
                                                   p_objJournalId.m_objFolderID.m_objMailboxId.m_strMailboxID,
                                                   l_folder.strFolderID,
                                                   l_messageID, l_attachOffsetList, IPMClassType.JournalSingleParty, l_objAttachFilter);
                        }

                        l_objJournalItem = l_genericItem as JournalItem;
                        // The caller's JournalID object is attached to the item, so the folder
                        // type set next is written into the caller's FolderID as well.
                        l_objJournalItem.Journal_ID = p_objJournalId;
                        if (null != l_folder)
                            l_objJournalItem.FolderPath = l_folder.FolderPath;
                        SetFolderTypeInFolderID(ref l_objJournalItem.Journal_ID.m_objFolderID, l_folder.strContainerClass);
                    }
                }
            }
            catch (Exception p_e)
            {
                ObjectHolder.m_objLogFile.Error(p_e.Message);
                ObjectHolder.m_objLogFile.Error(p_e.StackTrace.ToString());
            }
            finally
            {
                l_messageID = null;
                l_edbMsgOffset = null;
                l_folder = null;
                l_objAttachFilter = null;
            }
            return l_objJournalItem;
        }

        /// <summary>
        /// Reads one sticky note by ID with the same folder, view-table and row lookup as
        /// readJournal. Attachments are raised with the StickyNote class. No filter is applied.
        /// When no row matches, the result is still null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private NoteItem readNote(NoteID p_objNoteId,
                                           TORTEZA.MailExaminerCommon.GetParams p_oGetParams)
        {
            NoteItem l_objNoteItem = null;

            string l_messageID = string.Empty;
            string l_folderId = string.Empty;
            string l_mailBoxId = string.Empty;

            EdbMessageOffset l_edbMsgOffset = null;
            GenericMessageItem l_genericItem = null;
            System.Collections.ArrayList l_attachOffsetList = null;
            EdbFolder l_folder = null;
            AttachFilterOptions l_objAttachFilter = null;
            try
            {
                if (null != p_oGetParams)
                    l_objAttachFilter = p_oGetParams.AttachFilter;
                if (null != p_objNoteId)
                {
                    l_messageID = p_objNoteId.strNoteID;
                    l_folderId = p_objNoteId.m_objFolderID.m_strFolderID;
                    l_mailBoxId = p_objNoteId.m_objFolderID.m_objMailboxId.m_strMailboxID;

                    // A stop request returns null before any folder or table access.
                    if (m_appVariables.isStopEventRaised)
                        return l_objNoteItem;


                    if (!string.IsNullOrEmpty(l_messageID)
                        && !string.IsNullOrEmpty(l_folderId)
                        && !string.IsNullOrEmpty(l_mailBoxId))
                    {
                        l_folder = findFolder(l_mailBoxId, l_folderId);
                        if (null != l_folder)
                        {
                            if (null == l_folder.m_dtabItems)
                                l_folder.getViewTable();
                            if (null != l_folder.m_dtabItems)
                            {
                                if (l_folder.m_dtabItems.Rows.Count > 0)
                                {
                                    // Got the record from Mail view table in edb
                                    DataRow[] l_selectedRows = l_folder.m_dtabItems.Select("Id = '" + l_messageID.Replace("'", "''") + "'");
                                    if (null != l_selectedRows && l_selectedRows.Length > 0)
                                    {
                                        l_folder.GetNote(l_selectedRows[0], out l_genericItem, out l_edbMsgOffset, out l_attachOffsetList);
                                    }
                                }
                            }
                        }
                        // Embedded messages are unwrapped and their offsets recorded before
                        // attachments are raised, because the event step reads those offsets.
                        checkEmbededAttachment(ref l_genericItem);

                        if ((null != l_folder) && (null != l_attachOffsetList))
                        {
                            raiseAttachmentEventObj(l_genericItem,
                                                   p_objNoteId.m_objFolderID.m_objMailboxId.m_strMailboxID,
                                                   l_folder.strFolderID,
                                                   l_messageID, l_attachOffsetList, IPMClassType.StickyNote, l_objAttachFilter);
                        }

                        // The item gets the caller's ID, the folder path and a folder type derived
                        // from the folder's container class.
                        l_objNoteItem = l_genericItem as NoteItem;
                        l_objNoteItem.Note_ID = p_objNoteId;
                        if (null != l_folder)
                            l_objNoteItem.FolderPath = l_folder.FolderPath;
                        SetFolderTypeInFolderID(ref l_objNoteItem.Note_ID.m_objFolderID, l_folder.strContainerClass);
                    }
                }
            }
            catch (Exception p_e)
            {
                ObjectHolder.m_objLogFile.Error(p_e.Message);
                ObjectHolder.m_objLogFile.Error(p_e.StackTrace.ToString());
            }
            finally
            {
                l_messageID = null;
                l_edbMsgOffset = null;
                l_folder = null;
                l_objAttachFilter = null;
            }
            return l_objNoteItem;
        }

        /// <summary>
        /// Reads one task by ID like readJournal, with one extra step. When the get parameters
        /// carry an email filter, applyFilter decides whether the task qualifies, and a rejected
        /// task returns null before any attachment is raised. A filter error is logged and the task
        /// is kept.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private TaskItem readTask(TaskID p_objTaskId,
                                           TORTEZA.MailExaminerCommon.GetParams p_oGetParams)
        {
            TaskItem l_objTaskItem = null;

            string l_messageID = string.Empty;
            string l_folderId = string.Empty;
            string l_mailBoxId = string.Empty;

            EdbMessageOffset l_edbMsgOffset = null;
            EdbFolder l_folder = null;
            AttachFilterOptions l_objAttachFilter = null;
            GenericMessageItem l_genericItem = null;
            System.Collections.ArrayList l_attachOffsetList = null;
            try
            {
                if (null != p_objTaskId)
                {
                    if (null != p_oGetParams)
                        l_objAttachFilter = p_oGetParams.AttachFilter;

                    l_messageID = p_objTaskId.strTaskID;
                    l_folderId = p_objTaskId.m_objFolderID.m_strFolderID;
                    l_mailBoxId = p_objTaskId.m_objFolderID.m_objMailboxId.m_strMailboxID;
                    if (!string.IsNullOrEmpty(l_messageID)
                        && !string.IsNullOrEmpty(l_folderId)
                        && !string.IsNullOrEmpty(l_mailBoxId))
                    {
                        // Here the stop check follows the empty-ID test, so empty IDs return null
                        // even after a stop request.
                        if (m_appVariables.isStopEventRaised)
                            return l_objTaskItem;

                        l_folder = findFolder(l_mailBoxId, l_folderId);
                        if (null != l_folder)
                        {
                            if (null == l_folder.m_dtabItems)
                                l_folder.getViewTable();
                            if (null != l_folder.m_dtabItems)
                            {
                                if (l_folder.m_dtabItems.Rows.Count > 0)
                                {
                                    // Got the record from Mail view table in edb
                                    DataRow[] l_selectedRows = l_folder.m_dtabItems.Select("Id = '" + l_messageID.Replace("'", "''") + "'");
                                    if (null != l_selectedRows && l_selectedRows.Length > 0)
                                    {
                                        l_folder.GetTask(l_selectedRows[0], out l_genericItem, out l_edbMsgOffset, out l_attachOffsetList);
                                    }
                                }
                            }
                        }

                        if (null == l_genericItem) return null;

                        //Apply Filter
                        SysReader2CommanMethods l_objSysReader2Helper = null;
                        try
                        {
                            // The filter runs only when ObjectFilter exists and bIsEmailFilter is
                            // set. An exception inside applyFilter leaves the task accepted.
                            if (null != p_oGetParams && null != p_oGetParams.ObjectFilter && p_oGetParams.ObjectFilter.bIsEmailFilter)
                            {
                                bool l_isFilterSatisfied = false;
                                l_objSysReader2Helper = new SysReader2CommanMethods();
                                l_objSysReader2Helper.applyFilter(ref l_isFilterSatisfied, p_oGetParams, l_genericItem, MailItemType.Task);
                                if (!l_isFilterSatisfied)
                                {
                                    return null;
                                }
                            }
                        }
                        catch (Exception L_e)
                        {
                            ObjectHolder.m_objLogFile.Error(L_e.Message + "[GetMail:ApplyFilter]");
                            ObjectHolder.m_objLogFile.Error(L_e.StackTrace.ToString());
                        }
                        finally
                        {
                            l_objSysReader2Helper = null;
                        }
                        //End of Filter
                        checkEmbededAttachment(ref l_genericItem);

                        // Attachments are raised with the Task class only after the filter passes,
                        // so rejected tasks raise no attachment events.
                        if ((null != l_folder) && (null != l_attachOffsetList))
                        {
                                raiseAttachmentEventObj(l_genericItem,
                                                        p_objTaskId.m_objFolderID.m_objMailboxId.m_strMailboxID,
                                                       l_folder.strFolderID,
                                                       l_messageID, l_attachOffsetList, IPMClassType.Task, l_objAttachFilter);
                        }

                        l_objTaskItem = l_genericItem as TaskItem;
                        l_objTaskItem.Task_ID = p_objTaskId;

                        if (null != l_folder)
                            l_objTaskItem.FolderPath = l_folder.FolderPath;

                        SetFolderTypeInFolderID(ref l_objTaskItem.Task_ID.m_objFolderID, l_folder.strContainerClass);
                    }
                }
            }
            catch (Exception p_e)
            {
                ObjectHolder.m_objLogFile.Error(p_e.Message);
                ObjectHolder.m_objLogFile.Error(p_e.StackTrace.ToString());
            }
            finally
            {
                l_messageID = null;
                l_edbMsgOffset = null;
                l_folder = null;
                l_objAttachFilter = null;
            }
            return l_objTaskItem;
        }

        /// <summary>
        /// Reads one appointment by ID. After the same lookup and optional email filter as
        /// readTask, an item with a RecurrenceState is marked recurring and passed to
        /// setRecuurence, and every appointment has setTimeZone applied. In recovery mode an .ics
        /// file is written to the destination folder. Returns null when stopped, when an ID is
        /// empty, when no row matches, or when the filter rejects the item.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private AppointmentItem readCalendar(AppointmentID p_objCalendarId,
                                            TORTEZA.MailExaminerCommon.GetParams p_oGetParams)
        {
            AppointmentItem                 l_objCalItem = null;

            string                          l_messageID = string.Empty;
            string                          l_folderId = string.Empty;
            string                          l_mailBoxId = string.Empty;

            EdbMessageOffset                l_edbMsgOffset=null;
            GenericMessageItem              l_genericItem = null;
            System.Collections.ArrayList    l_attachOffsetList=null;
            EdbFolder                       l_folder = null;
            AttachFilterOptions             l_objAttachFilter = null;

            try
            {
                if (null != p_oGetParams)
                    l_objAttachFilter = p_oGetParams.AttachFilter;
                if (null != p_objCalendarId)
                {
                    l_messageID     = p_objCalendarId.strCalendarID;
                    l_folderId      = p_objCalendarId.m_objFolderID.m_strFolderID;
                    l_mailBoxId     = p_objCalendarId.m_objFolderID.m_objMailboxId.m_strMailboxID;

                    if (m_appVariables.isStopEventRaised)
                        return l_objCalItem;


                    if (  !string.IsNullOrEmpty(l_messageID)
                        && !string.IsNullOrEmpty(l_folderId)
                        && !string.IsNullOrEmpty(l_mailBoxId))
                    {
                        l_folder = findFolder(l_mailBoxId, l_folderId);
                        if (null != l_folder)
                        {
                            if (null == l_folder.m_dtabItems)
                                l_folder.getViewTable();
                            if (null != l_folder.m_dtabItems)
                            {
                                if (l_folder.m_dtabItems.Rows.Count > 0)
                                {
                                    // Got the record from Mail view table in edb
                                    DataRow[] l_selectedRows = l_folder.m_dtabItems.Select("Id = '" + l_messageID.Replace("'", "''") + "'");
                                    if (null != l_selectedRows && l_selectedRows.Length > 0)
                                    {
                                        l_folder.GetCalendar(l_selectedRows[0], out l_genericItem, out l_edbMsgOffset, out l_attachOffsetList);
                                    }
                                }
                            }
                        }

                        // No item means no filter, no recurrence work and no .ics file.
                        if (null == l_genericItem) return null;
                        //Apply Filter
                        SysReader2CommanMethods     l_objSysReader2Helper = null;
                        try
                        {
                            // As with tasks, a filter exception is logged and the appointment goes
                            // on to be returned.
                            if (null != p_oGetParams && null != p_oGetParams.ObjectFilter && p_oGetParams.ObjectFilter.bIsEmailFilter)
                            {
                                bool l_isFilterSatisfied = false;
                                l_objSysReader2Helper = new SysReader2CommanMethods();
                                l_objSysReader2Helper.applyFilter(ref l_isFilterSatisfied, p_oGetParams, l_genericItem, MailItemType.Calendar);
                                if (!l_isFilterSatisfied) return null;
                                
                            }
                        }
                        catch (Exception L_e)
                        {
                            ObjectHolder.m_objLogFile.Error(L_e.Message + "[GetMail:ApplyFilter]");
                            ObjectHolder.m_objLogFile.Error(L_e.StackTrace.ToString());
                        }
                        //End Of Filter

                        if (null == l_objSysReader2Helper)
                            l_objSysReader2Helper = new SysReader2CommanMethods();

                        // Embedded attachments are resolved before the cast, so the appointment
                        // carries unwrapped embedded messages.
                        checkEmbededAttachment(ref l_genericItem);

                         l_objCalItem = l_genericItem as AppointmentItem;
                         if (null != l_objCalItem)
                         {
                             // A non-null RecurrenceState is the only recurrence test here.
                             // IsRecurring is set before setRecuurence receives the item.
                             if (null != l_objCalItem.RecurrenceState)
                             {
                                 l_objCalItem.IsRecurring = true;
                                 l_objSysReader2Helper.setRecuurence(l_objCalItem);
                             }
                             l_objSysReader2Helper.setTimeZone(ref l_objCalItem);
                         }

                        // Attachments are raised with the Appointment class after the time zone is
                        // set, so attachment subscribers see the item already adjusted.
                        if ((null != l_folder) && (null != l_attachOffsetList))
                        {
                                raiseAttachmentEventObj(l_objCalItem, p_objCalendarId.m_objFolderID.m_objMailboxId.m_strMailboxID,
                                                       l_folder.strFolderID,
                                                       l_messageID, l_attachOffsetList, IPMClassType.Appointment, l_objAttachFilter);
                        }

                        if (null != l_objCalItem)
                            l_objCalItem.Appointment_ID = p_objCalendarId;

                        if (null != l_folder)
                            l_objCalItem.FolderPath = l_folder.FolderPath;

                        // The folder type goes into the caller's FolderID through the
                        // Appointment_ID just assigned.
                        SetFolderTypeInFolderID(ref l_objCalItem.Appointment_ID.m_objFolderID, l_folder.strContainerClass);

                        if (null != p_oGetParams && null != l_objCalItem)
                        {
                            // Only recovery mode writes an .ics file; other modes return the item
                            // without one.
                            if (p_oGetParams.EnumMode.Equals(TORTEZA.MailExaminerCommon.Mode.RecoveryMode))
                            {
                                l_objSysReader2Helper = new SysReader2CommanMethods();
                                l_objSysReader2Helper.CreateIcsFile(ref l_objCalItem, m_strDestFolderPath);
                                l_objSysReader2Helper = null;
                            }
                        }
                        l_objSysReader2Helper = null;
                    }
                }
            }
            catch (Exception p_e)
            {
                ObjectHolder.m_objLogFile.Error(p_e.Message);
                ObjectHolder.m_objLogFile.Error(p_e.StackTrace.ToString());
            }
            finally
            {
                l_messageID = null;
                l_edbMsgOffset = null;
                l_folder = null;
                l_objAttachFilter = null;
            }
            return l_objCalItem;
        }

        /// <summary>
        /// Reads one contact by ID with the same lookup as readJournal and no filter. Attachments
        /// are raised with the Contact class. The contact gets the caller's ID, the folder path in
        /// FoldePath, and a folder type from the container class.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private ContactItem readContact(ContactID p_objContactId,
                                       TORTEZA.MailExaminerCommon.GetParams p_oGetParams)
        {
            ContactItem l_objContactItem = null;

            string l_messageID = string.Empty;
            string l_folderId = string.Empty;
            string l_mailBoxId = string.Empty;

            GenericMessageItem l_genericItem = null;
            EdbMessageOffset l_edbMsgOffset = null;
            System.Collections.ArrayList l_attachOffsetList = null;
            EdbFolder l_folder = null;
            AttachFilterOptions l_objAttachFilter = null;
            try
            {
                if (null != p_oGetParams)
                    l_objAttachFilter = p_oGetParams.AttachFilter;
                if (null != p_objContactId)
                {
                    l_messageID = p_objContactId.strContactID;
                    l_folderId = p_objContactId.m_objFolderID.m_strFolderID;
                    l_mailBoxId = p_objContactId.m_objFolderID.m_objMailboxId.m_strMailboxID;

                    if (m_appVariables.isStopEventRaised)
                        return l_objContactItem;

                    if (!string.IsNullOrEmpty(l_messageID)
                        && !string.IsNullOrEmpty(l_folderId)
                        && !string.IsNullOrEmpty(l_mailBoxId))
                    {
                        l_folder = findFolder(l_mailBoxId, l_folderId);
                        if (null != l_folder)
                        {
                            if (null == l_folder.m_dtabItems)
                                l_folder.getViewTable();
                            if (null != l_folder.m_dtabItems)
                            {
                                if (l_folder.m_dtabItems.Rows.Count > 0)
                                {
                                    // Got the record from Mail view table in edb
                                    DataRow[] l_selectedRows = l_folder.m_dtabItems.Select("Id = '" + l_messageID.Replace("'", "''") + "'");
                                    if (null != l_selectedRows && l_selectedRows.Length > 0)
                                    {
                                        l_folder.GetContact(l_selectedRows[0], out l_genericItem, out l_edbMsgOffset, out l_attachOffsetList);
                                    }
                                }
                            }
                        }
                        // An unmatched ID returns null before embedded attachments or attachment
                        // events are touched.
                        if (null == l_genericItem) return null;
                        checkEmbededAttachment(ref l_genericItem);

                        if ((null != l_folder) && (null != l_attachOffsetList))
                        {

                            raiseAttachmentEventObj(l_genericItem, p_objContactId.m_objFolderID.m_objMailboxId.m_strMailboxID,
                                                   l_folder.strFolderID,
                                                   l_messageID, l_attachOffsetList, IPMClassType.Contact, l_objAttachFilter);
                        }

                        l_objContactItem = l_genericItem as ContactItem;
                        l_objContactItem.Contact_ID = p_objContactId;
                        if (null != l_folder)
                            l_objContactItem.FoldePath = l_folder.FolderPath;
                        SetFolderTypeInFolderID(ref l_objContactItem.Contact_ID.m_objFolderID, l_folder.strContainerClass);
                    }
                }
            }
            catch (Exception p_e)
            {
                ObjectHolder.m_objLogFile.Error(p_e.Message);
                ObjectHolder.m_objLogFile.Error(p_e.StackTrace.ToString());
            }
            finally
            {
                l_messageID = null;
                l_edbMsgOffset = null;
                l_folder = null;
                l_objAttachFilter = null;
            }
            return l_objContactItem;
        }

        /// <summary>
        /// Reads one distribution list by ID. It reuses the folder's GetContact reader and then
        /// casts the result to DistListItem. Attachments are raised with the DistributionList
        /// class. If the row builds an item that is not a DistListItem, the method ends with a null
        /// result.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private DistListItem readDistList(DistributionListID p_objContactId, TORTEZA.MailExaminerCommon.GetParams p_oGetParams)
        {
            DistListItem l_objContactItem = null;

            string l_messageID = string.Empty;
            string l_folderId = string.Empty;
            string l_mailBoxId = string.Empty;

            GenericMessageItem l_genericItem = null;
            EdbMessageOffset l_edbMsgOffset = null;
            System.Collections.ArrayList l_attachOffsetList = null;
            EdbFolder l_folder = null;
            AttachFilterOptions l_objAttachFilter = null;
            try
            {
                if (null != p_oGetParams)
                    l_objAttachFilter = p_oGetParams.AttachFilter;
                if (null != p_objContactId)
                {
                    l_messageID = p_objContactId.strDistributionListID;
                    l_folderId = p_objContactId.m_objFolderID.m_strFolderID;
                    l_mailBoxId = p_objContactId.m_objFolderID.m_objMailboxId.m_strMailboxID;

                    if (m_appVariables.isStopEventRaised)
                        return l_objContactItem;

                    if (!string.IsNullOrEmpty(l_messageID)
                        && !string.IsNullOrEmpty(l_folderId)
                        && !string.IsNullOrEmpty(l_mailBoxId))
                    {
                        l_folder = findFolder(l_mailBoxId, l_folderId);
                        if (null != l_folder)
                        {
                            if (null == l_folder.m_dtabItems)
                                l_folder.getViewTable();
                            if (null != l_folder.m_dtabItems)
                            {
                                if (l_folder.m_dtabItems.Rows.Count > 0)
                                {
                                    // Got the record from Mail view table in edb
                                    DataRow[] l_selectedRows = l_folder.m_dtabItems.Select("Id = '" + l_messageID.Replace("'", "''") + "'");
                                    if (null != l_selectedRows && l_selectedRows.Length > 0)
                                    {
                                        l_folder.GetContact(l_selectedRows[0], out l_genericItem, out l_edbMsgOffset, out l_attachOffsetList);
                                    }
                                }
                            }
                        }
                        if (null == l_genericItem) return null;
                        checkEmbededAttachment(ref l_genericItem);

                        if ((null != l_folder) && (null != l_attachOffsetList))
                        {

                            raiseAttachmentEventObj(l_genericItem, p_objContactId.m_objFolderID.m_objMailboxId.m_strMailboxID,
                                                   l_folder.strFolderID,
                                                   l_messageID, l_attachOffsetList, IPMClassType.DistributionList, l_objAttachFilter);
                        }

                        l_objContactItem = l_genericItem as DistListItem;
                        l_objContactItem.DistList_ID = p_objContactId;
                        if (null != l_folder)
                            l_objContactItem.FolderPath = l_folder.FolderPath;
                        SetFolderTypeInFolderID(ref l_objContactItem.DistList_ID.m_objFolderID, l_folder.strContainerClass);
                    }
                }
            }
            catch (Exception p_e)
            {
                ObjectHolder.m_objLogFile.Error(p_e.Message);
                ObjectHolder.m_objLogFile.Error(p_e.StackTrace.ToString());
            }
            finally
            {
                l_messageID = null;
                l_edbMsgOffset = null;
                l_folder = null;
                l_objAttachFilter = null;
            }
            return l_objContactItem;
        }
        /// <summary>
        /// Reads one mail by ID. Besides returning it, the method may raise attachment events and
        /// write an .eml file. The steps are: find the folder and row, build the item, apply an
        /// email filter if one is requested, set the folder type on the caller's MailID, resolve
        /// embedded attachments, raise attachment events, write the .eml when it is missing and the
        /// mode allows, then fill in the ID, paths and MD5. Returns null when stopped, when an ID
        /// is empty, when no row matches, or when the filter rejects the mail.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private TORTEZA.SysMessagingItems.Mail readMail(MailID p_objMailId,
                                            TORTEZA.MailExaminerCommon.GetParams p_oGetParams)
        {
            TORTEZA.SysMessagingItems.Mail      m_objMail = null;

            string                          l_messageID    = string.Empty;
            string                          l_folderId     = string.Empty;
            string                          l_mailBoxId    = string.Empty;
            string                          l_emlFilePath  = string.Empty;

            EdbFolder                       l_folder       = null;
            AttachFilterOptions             l_objAttachFilter = null;
            GenericMessageItem              l_genericItem  = null;
            EdbMessageOffset                l_edbMsgOffset = null;

            System.Collections.ArrayList    l_attachOffsetList = null;


            try
            {
                if (null != p_objMailId)
                {
                    // The attachment filter is applied later, inside raiseAttachmentEvent, where
                    // it may clear attachment data before subscribers and the .eml writer see it.
                    if (null != p_oGetParams)
                            l_objAttachFilter = p_oGetParams.AttachFilter;


                    l_messageID = p_objMailId.m_strMailID;
                    l_folderId = p_objMailId.m_objFolderID.m_strFolderID;
                    l_mailBoxId = p_objMailId.m_objFolderID.m_objMailboxId.m_strMailboxID;

                    if (m_appVariables.isStopEventRaised)
                        return m_objMail;

                    if (!string.IsNullOrEmpty(l_messageID)
                        && !string.IsNullOrEmpty(l_folderId)
                        && !string.IsNullOrEmpty(l_mailBoxId))
                    {
                        l_folder = findFolder(l_mailBoxId, l_folderId);
                        if (null != l_folder)
                        {
                            if (null == l_folder.m_dtabItems)
                                l_folder.getViewTable();
                            if (null != l_folder.m_dtabItems)
                            {
                                // The row is found by Id with single quotes doubled, and
                                // GetMessageAsObject builds the mail from the first match.
                                if (l_folder.m_dtabItems.Rows.Count > 0)
                                {
                                    // Got the record from Mail view table in edb
                                    DataRow[] l_selectedRows = l_folder.m_dtabItems.Select("Id = '" + l_messageID.Replace("'", "''") + "'");
                                    if (null != l_selectedRows && l_selectedRows.Length > 0)
                                    {
                                        l_folder.GetMessageAsObject(l_selectedRows[0], true, out l_genericItem, out l_edbMsgOffset, out l_attachOffsetList);
                                    }
                                }
                            }
                        }

                        // Without an item nothing else runs: no filter, no file and no events.
                        if (null == l_genericItem) return null;

                        //Apply Filter
                        SysReader2CommanMethods l_objSysReader2Helper = null;
                        try
                        {
                            // The filter applies only when ObjectFilter exists and bIsEmailFilter
                            // is set. An exception in applyFilter is logged and the mail is kept.
                            if (null != p_oGetParams && null != p_oGetParams.ObjectFilter && p_oGetParams.ObjectFilter.bIsEmailFilter)
                            {
                                bool l_isFilterSatisfied = false;
                                l_objSysReader2Helper = new SysReader2CommanMethods();
                                l_objSysReader2Helper.applyFilter(ref l_isFilterSatisfied, p_oGetParams, l_genericItem, MailItemType.Mail);
                                if (!l_isFilterSatisfied) 
                                {
                                    return null;
                                }
                            }
                        }
                        catch (Exception l_e)
                        {
                            ObjectHolder.m_objLogFile.Error(l_e.Message + "[GetMail:ApplyFilter]");
                            ObjectHolder.m_objLogFile.Error(l_e.StackTrace.ToString());
                        }
                        finally
                        {
                            l_objSysReader2Helper = null;
                        }
                        //End of Filter

                        l_emlFilePath = m_strDestFolderPath + "\\" + m_ReaderGuid + "_" + l_messageID + ".eml";
                        // The .eml path built just above is the destination folder, a backslash,
                        // the reader GUID, an underscore, the message ID and ".eml", for example
                        // C:\out\<guid>_1a2b.eml. A stop request at this point returns null before
                        // any event is raised or file written.
                        if (m_appVariables.isStopEventRaised)
                            return m_objMail;

                        // This changes the FolderID inside the caller's MailID, so the caller sees
                        // the new folder type. The returned mail keeps a reference to that same ID
                        // object. Unknown container classes map to Mail.
                        switch (l_folder.strContainerClass)
                        {
                            case "IPF.Appointment":
                                ((TORTEZA.SysMessagingItems.GenericItemID)(p_objMailId)).m_objFolderID.m_FolderType = (int)TORTEZA.SysMessagingItems.FolderType.Meeting_Request;
                                break;
                            case "IPF.Contact":
                                ((TORTEZA.SysMessagingItems.GenericItemID)(p_objMailId)).m_objFolderID.m_FolderType = (int)TORTEZA.SysMessagingItems.FolderType.Contact;
                                break;
                            case "IPF.Journal":
                                ((TORTEZA.SysMessagingItems.GenericItemID)(p_objMailId)).m_objFolderID.m_FolderType = (int)TORTEZA.SysMessagingItems.FolderType.Journal;
                                break;
                            case "IPF.StickyNote":
                                ((TORTEZA.SysMessagingItems.GenericItemID)(p_objMailId)).m_objFolderID.m_FolderType = (int)TORTEZA.SysMessagingItems.FolderType.StickyNote;
                                break;
                            case "IPF.Task":
                                ((TORTEZA.SysMessagingItems.GenericItemID)(p_objMailId)).m_objFolderID.m_FolderType = (int)TORTEZA.SysMessagingItems.FolderType.Task;
                                break;
                            default:
                                ((TORTEZA.SysMessagingItems.GenericItemID)(p_objMailId)).m_objFolderID.m_FolderType = (int)TORTEZA.SysMessagingItems.FolderType.Mail;
                                break;
                        }
                        checkEmbededAttachment(ref l_genericItem);

                        // Attachment events are raised before the .eml is written. They also
                        // rebuild each attachment's ID and may clear its data under the attachment
                        // filter.
                        if (null != l_attachOffsetList)
                            raiseAttachmentEvent(ref l_genericItem,
                                                                p_objMailId.m_objFolderID.m_objMailboxId.m_strMailboxID,
                                                                l_folder.strFolderID,
                                                       l_messageID, l_attachOffsetList, l_objAttachFilter);

                        try
                        {
                            // An existing .eml is never overwritten. With no get parameters (as
                            // from GetMail), or in recovery mode, a missing file is written; in
                            // other modes it is not, although m_strEMLFilePath is still set to the
                            // path below.
                            if (!File.Exists(l_emlFilePath))
                            {
                                bool blnGenarateEmlFiles = false;
                                if (p_oGetParams == null) blnGenarateEmlFiles = true;
                                if (p_oGetParams != null && p_oGetParams.EnumMode.Equals(TORTEZA.MailExaminerCommon.Mode.RecoveryMode)) blnGenarateEmlFiles = true;
                                if (blnGenarateEmlFiles)
                                {
                                    TORTEZA.SysMessagingItems.Mail l_objMail1 = l_genericItem as TORTEZA.SysMessagingItems.Mail;
                                    MailManipulator l_objEMLHandler = new MailManipulator();
                                    if (null != l_objMail1) l_objEMLHandler.convertEmailItemToEml(ref l_objMail1, l_emlFilePath, m_strDestFolderPath);
                                }
                            }
                        }
                        catch (Exception L_e)
                        {
                            ObjectHolder.m_objLogFile.Error(L_e.Message);
                            ObjectHolder.m_objLogFile.Error(L_e.StackTrace.ToString());
                        }
                        // The ID, .eml path and folder path are set before the MD5 is computed, so
                        // the hash is taken over the finished item.
                        m_objMail = l_genericItem as TORTEZA.SysMessagingItems.Mail;
                        m_objMail.m_objMailID = p_objMailId;
                        m_objMail.m_strEMLFilePath = l_emlFilePath;
                        m_objMail.m_strFolderPath = l_folder.FolderPath;
                        MailManipulator l_objMailManipulator = new MailManipulator();
                        if (null != m_objMail) m_objMail.MD5 = l_objMailManipulator.GetMD5Value(m_objMail);
                        l_objMailManipulator = null;
                    }
                }
            }
            catch (Exception p_e)
            {
                ObjectHolder.m_objLogFile.Error(p_e.Message);
                ObjectHolder.m_objLogFile.Error(p_e.StackTrace.ToString());
            }
            finally
            {
                l_messageID         = null;
                l_emlFilePath       = null;
                l_edbMsgOffset      = null;
                l_folder            = null;
                l_objAttachFilter   = null;
            }
            return m_objMail;
        }

        /// <summary>
        /// Reads a mail with no get parameters: no object filter, no attachment filter, and an .eml
        /// written when missing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public TORTEZA.SysMessagingItems.Mail GetMail(MailID p_objMailId)
        {
            TORTEZA.SysMessagingItems.Mail l_objMail = null;
            l_objMail = readMail(p_objMailId, null);
            return l_objMail;
        }
        /// <summary>
        /// Reads each mail through GetMail and raises eGetMail for each non-null one, counting each
        /// raise. The stop check comes after the read, so a mail read while a stop was requested is
        /// dropped rather than raised. A failure on one ID is logged and the loop continues. The
        /// outer handlers return 0 only for failures outside the loop.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public uint GetMailList(MailID[] p_objMailId)
        {
            uint l_mailListCount = 0;
            try
            {
                TORTEZA.SysMessagingItems.Mail l_objMessage = null;
                try
                {
                    // A null or empty array returns 0 without reading anything.
                    if (((p_objMailId != null)
                            && (p_objMailId.Length > 0)))
                    {
                        foreach (MailID l_mailId in p_objMailId)
                        {
                            try
                            {
                                if (null != l_mailId)
                                {

                                    l_objMessage = GetMail(l_mailId);
                                    if (m_appVariables.isStopEventRaised)
                                    {
                                        break;
                                    }

                                    if (null != l_objMessage)
                                    {
                                        if (null != eGetMail)
                                        {
                                            eGetMail(l_objMessage);
                                            l_mailListCount++;
                                        }
                                    }
                                }
                            }
                            catch (Exception l_e)
                            {
                                ObjectHolder.m_objLogFile.Error(l_e.Message);
                                ObjectHolder.m_objLogFile.Error(l_e.StackTrace.ToString());
                            }
                        }
                    }
                }
                catch (Exception l_e)
                {
                    ObjectHolder.m_objLogFile.Error(l_e.Message);
                    ObjectHolder.m_objLogFile.Error(l_e.StackTrace);
                    return 0;
                }
                finally
                {
                }
            }
            catch (Exception p_e)
            {
                ObjectHolder.m_objLogFile.Error(p_e.Message);
                ObjectHolder.m_objLogFile.Error(p_e.StackTrace.ToString());
                return 0;
            }
            finally
            {
            }
            return l_mailListCount;
        }

        /// <summary>
        /// Reads every item of one folder and returns how many were reported. The folder's cached
        /// view table is dropped, then getFolder does the reading. Afterwards
        /// eFolderItemsCompletion is raised with the folder ID and count unless a stop was
        /// requested, even when the folder was not found and the count is 0. Finally
        /// GC.SuppressFinalize is called on the first non-null of the file, VMDK and E01 stream
        /// objects.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private uint processFolderItems(FolderID p_objFolderIds, TORTEZA.MailExaminerCommon.GetParams p_oGetparams)
        {
            EdbFolder l_edbFolder = null;
            uint l_uiFolderItemCnt = 0;
            try
            {
                ClsFolderCompletion l_objFolderCompletion = null;
                if (null != p_objFolderIds)
                {
                    // The lookup uses the mailbox ID inside the FolderID. In a public-folder scan
                    // findFolder ignores it.
                    l_edbFolder = findFolder(p_objFolderIds.m_objMailboxId.m_strMailboxID, p_objFolderIds.m_strFolderID);
                    if (null != l_edbFolder)
                    {
                        // Clearing m_dtabItems steers getFolder into readFolderMessages, which
                        // reads the rows afresh and raises per-item events, instead of the
                        // ID-based ProcessMsgItems path.
                        l_edbFolder.m_dtabItems = null;
                        ThreadParams l_threadParams = new ThreadParams(l_edbFolder);
                        // Processes the Message 
                        l_uiFolderItemCnt = getFolder(l_threadParams, p_oGetparams);
                    }
                }
                l_objFolderCompletion = new ClsFolderCompletion();
                l_objFolderCompletion.m_objFolderID = p_objFolderIds;
                l_objFolderCompletion.m_uiFolderItemsCnt = l_uiFolderItemCnt;
                // The completion event carries the same FolderID object the caller passed in,
                // together with the item count.
                if ((null != eFolderItemsCompletion) && !(m_appVariables.isStopEventRaised))
                {
                    // Raises th Event to notify the completion of folder.
                    eFolderItemsCompletion(l_objFolderCompletion);
                }

                // Only the first non-null stream, in the order file, VMDK, E01, is passed to
                // SuppressFinalize.
                if (null != m_appVariables.m_objStream.m_objFileStream)
                    GC.SuppressFinalize(m_appVariables.m_objStream);
                else if (null != m_appVariables.m_objVMDKStream)
                    GC.SuppressFinalize(m_appVariables.m_objVMDKStream);
                else if (null != m_appVariables.m_objE01Stream)
                    GC.SuppressFinalize(m_appVariables.m_objE01Stream);
                
            }
            catch (Exception p_e)
            {
                ObjectHolder.m_objLogFile.Error(p_e.Message);
                ObjectHolder.m_objLogFile.Error(p_e.StackTrace.ToString());
                return 0;
            }
            finally
            {
            }
            return l_uiFolderItemCnt;
        }

        /// <summary>
        /// Public entry for reading a folder without get parameters. No filters are applied and the
        /// scan object is not rebuilt; .eml generation follows the shared flag as it stands.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public uint GetFolderItems(FolderID p_objFolderIds)
        {
            uint l_uiFolderItemCnt = 0;
            try
            {
                l_uiFolderItemCnt = processFolderItems(p_objFolderIds, null);
            }
            catch (Exception p_e)
            {
                ObjectHolder.m_objLogFile.Error(p_e.Message);
                ObjectHolder.m_objLogFile.Error(p_e.StackTrace.ToString());
                return 0;
            }
            finally
            {
            }
            return l_uiFolderItemCnt;
        }

        /// <summary>
        /// Maps a mailbox ID and folder ID to an EdbFolder. In a public-folder scan the first entry
        /// of hshEDBPublicFolder is used and the mailbox ID is ignored. Otherwise the mailbox is
        /// looked up by ID and the folder within it. An unknown mailbox throws inside; it is logged
        /// and null is returned. An unknown folder also gives null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private EdbFolder findFolder(String p_mailboxID, String p_folderID)
        {
            EdbFolder l_edbFolder = null;
            try
            {
                if (m_appVariables.isPublicFolderScan)
                {
                    foreach (DictionaryEntry l_publicKey in m_appVariables.hshEDBPublicFolder)
                    {
                        EDBPublicFolder l_Mailbox = (EDBPublicFolder)l_publicKey.Value;
                        l_edbFolder = (EdbFolder)l_Mailbox.PublicFolders[p_folderID];
                        break;
                    }
                }
                else
                {
                    EdbMailbox l_Mailbox = (EdbMailbox)m_appVariables.hshMailbox[p_mailboxID];
                    l_edbFolder = (EdbFolder)l_Mailbox.MailBoxFolders[p_folderID];
                }
            }
            catch (Exception p_e)
            {
                ObjectHolder.m_objLogFile.Error(p_e.Message);
                ObjectHolder.m_objLogFile.Error(p_e.StackTrace.ToString());
            }
            return l_edbFolder;
        }

        /// <summary>
        /// Sorts the rows of a folder view table into ID lists by the Type column, then fetches
        /// each list through the matching Get*List method and sums the counts. Calendar takes
        /// IPM.Appointment, IPM.Meeting and the meeting-request NDR class. Journal takes
        /// IPM.Activity and IPM.Journal. Contacts, distribution lists, tasks and sticky notes each
        /// take their own class. IPM.Note and every other class become mail. Column 0 of each row
        /// is the item ID.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private uint ProcessMsgItems(DataTable p_messagesFound, String p_sMailboxId, String p_sFolderId, TORTEZA.MailExaminerCommon.GetParams p_oGetParams)
        {
            uint l_mailListCount=0;
            AppointmentID              l_objCalendarId = null;
            MailID                     l_objMailId = null;
            ContactID                  l_objContactId = null;
            TaskID                     l_objTaskId = null;
            NoteID                     l_objNoteId = null;
            JournalID                  l_objJournalId = null;
            DistributionListID         l_objDistId = null;


            List<MailID>               l_lstMailId = null;
            List<AppointmentID>        l_lstCalendarId = null;
            List<ContactID>            l_lstContactId = null;
            List<TaskID>               l_lstTaskId = null;
            List<NoteID>               l_lstNoteId = null;
            List<JournalID>            l_lstJournalId = null;
            List<DistributionListID>   l_lstDistId = null;

            object[] l_itemArray = null;
            String l_class = null;

            try
            {
                // A stop request returns 0 before any row is read. One requested inside the loop
                // ends the sorting, and the check after the loop then returns 0 before anything is
                // fetched.
                if (m_appVariables.isStopEventRaised)
                    return l_mailListCount;

                foreach (DataRow l_dataRow in p_messagesFound.Rows)
                {
                    if (m_appVariables.isStopEventRaised)
                    {
                        break;
                    }

                    l_itemArray = null;
                    l_itemArray = l_dataRow.ItemArray;
                    // The Type column is cast to string. A DBNull there throws into the catch, and
                    // the rows already sorted are not fetched, so the method returns 0.
                    l_class = (String)l_dataRow["Type"];

                    // Matching is exact and case-sensitive, so classes such as "IPM.Note.SMIME" or
                    // "ipm.task" fall to the default branch and are read as mail.
                    switch (l_class)
                    {
                        case "IPM.Appointment":
                        case "IPM.Meeting":
                        case "REPORT.IPM.Schedule.Meeting.Request.NDR":
                            {
                                if (null == l_lstCalendarId)
                                    l_lstCalendarId = new List<AppointmentID>();

                                l_objCalendarId = new AppointmentID(m_ReaderGuid.ToString(), p_sMailboxId, p_sFolderId, l_itemArray[0].ToString());
                                l_lstCalendarId.Add(l_objCalendarId); 
                                break;
                            }
                        case "IPM.DistList":
                        {
                            if (null == l_lstDistId)
                                l_lstDistId = new List<DistributionListID>();

                            l_objDistId = new DistributionListID(m_ReaderGuid.ToString(), p_sMailboxId, p_sFolderId, l_itemArray[0].ToString());
                            l_lstDistId.Add(l_objDistId);
                            break;
                        }
                        case "IPM.Contact":
                            {
                                if (null == l_lstContactId)
                                    l_lstContactId = new List<ContactID>();

                                l_objContactId = new ContactID(m_ReaderGuid.ToString(), p_sMailboxId, p_sFolderId,l_itemArray[0].ToString());
                                l_lstContactId.Add(l_objContactId); 
                                break;
                            }
                        case "IPM.Task":
                            {
                                if (null == l_lstTaskId)
                                    l_lstTaskId = new List<TaskID>();

                                l_objTaskId = new TaskID(m_ReaderGuid.ToString(), p_sMailboxId, p_sFolderId,l_itemArray[0].ToString());
                                l_lstTaskId.Add(l_objTaskId);
                                break;
                            }
                        case "IPM.Activity":
                        case "IPM.Journal":
                            {
                                if (null == l_lstJournalId)
                                    l_lstJournalId = new List<JournalID>();

                                l_objJournalId = new JournalID(m_ReaderGuid.ToString(), p_sMailboxId, p_sFolderId, l_itemArray[0].ToString());
                                l_lstJournalId.Add(l_objJournalId);
                                break;
                            }
                        case "IPM.StickyNote":
                            {
                                if (null == l_lstNoteId)
                                    l_lstNoteId = new List<NoteID>();

                                l_objNoteId = new NoteID(m_ReaderGuid.ToString(), p_sMailboxId, p_sFolderId, l_itemArray[0].ToString());
                                l_lstNoteId.Add(l_objNoteId);
                                break;
                            }
                        case "IPM.Note":
                            {
                                if (null == l_lstMailId)
                                    l_lstMailId = new List<MailID>();

                                l_objMailId = new MailID(m_ReaderGuid.ToString(), p_sMailboxId, p_sFolderId, l_itemArray[0].ToString());
                                l_lstMailId.Add(l_objMailId);
                                break;
                            }
                        default:
                        {
                            if (null == l_lstMailId)
                                l_lstMailId = new List<MailID>();

                            l_objMailId = new MailID(m_ReaderGuid.ToString(), p_sMailboxId, p_sFolderId, l_itemArray[0].ToString());
                            l_lstMailId.Add(l_objMailId);
                            break;
                        }
                            
                         }
                    }
                if (m_appVariables.isStopEventRaised)
                        return l_mailListCount;
                // With get parameters every non-empty list is fetched and counted. Without them
                // only the mail list is fetched, through GetMailList(MailID[]), so non-mail rows
                // are sorted but never read. For example, rows IPM.Note, IPM.Task and IPM.Post
                // with parameters give two mail IDs and one task ID, and the result is the mails
                // raised plus the tasks raised.
                if (p_oGetParams != null)
                {
                    if (null != l_lstMailId)
                        l_mailListCount = GetMailList(p_oGetParams, l_lstMailId.ToArray());

                    if (null != l_lstCalendarId)
                        l_mailListCount += GetCalendarList(p_oGetParams, l_lstCalendarId.ToArray());

                    if (null != l_lstContactId)
                        l_mailListCount += GetContactList(p_oGetParams, l_lstContactId.ToArray());

                    if (null != l_lstDistId)
                        l_mailListCount += GetDistributionItemsList(p_oGetParams, l_lstDistId.ToArray());

                    if (null != l_lstTaskId)
                        l_mailListCount += GetTaskList(p_oGetParams, l_lstTaskId.ToArray());

                    if (null != l_lstJournalId)
                        l_mailListCount += GetJournalList(p_oGetParams, l_lstJournalId.ToArray());

                    if (null != l_lstNoteId)
                        l_mailListCount += GetNoteList(p_oGetParams, l_lstNoteId.ToArray());
                }
              else
                {
                    if (null != l_lstMailId)
                        l_mailListCount = GetMailList(l_lstMailId.ToArray());
                }
            
        }
        catch (Exception p_e)
        {
                ObjectHolder.m_objLogFile.Error(p_e.Message);
                ObjectHolder.m_objLogFile.Error(p_e.StackTrace);
            }
            finally
            {
                l_lstMailId= null;
                l_itemArray= null;
            }
            return l_mailListCount;
        }

        /// <summary>
        /// Turns every row of a table into a TaskID, with column 0 as the item ID, and fetches all
        /// of them through GetTaskList. Returns how many tasks were raised. The array is sized to
        /// the row count. A stop during the loop returns 0 before the fetch, so a partly filled
        /// array is never passed on.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private uint processMsgTask(DataTable p_messagesFound, String p_sMailboxId, String p_sFolderId, TORTEZA.MailExaminerCommon.GetParams p_oGetParams)
        {
            uint l_iTaskCount = 0;
            TaskID[] l_objTaskId=null;
            object[] l_itemArray = null;
            int l_iIndex = 0;
            try
            {
                if (m_appVariables.isStopEventRaised)
                    return l_iTaskCount;
                l_objTaskId = new TaskID[p_messagesFound.Rows.Count];
 
                foreach (DataRow l_dataRow in p_messagesFound.Rows)
                {
                    if (m_appVariables.isStopEventRaised)
                    {
                        break;
                    }

                    l_itemArray = null;
                    l_itemArray = l_dataRow.ItemArray;
                    // IDs combine this reader's GUID, the given mailbox and folder IDs, and the
                    // row's first column.
                    l_objTaskId[l_iIndex++] = new TaskID(m_ReaderGuid.ToString(), p_sMailboxId, p_sFolderId, l_itemArray[0].ToString());

                }  
                   if (m_appVariables.isStopEventRaised)
                    return l_iTaskCount;
                l_iTaskCount = GetTaskList(p_oGetParams, l_objTaskId);
             
            }
            catch (Exception p_e)
            {
                ObjectHolder.m_objLogFile.Error(p_e.Message + " [ProcessMsgMail :] ");
                ObjectHolder.m_objLogFile.Error(p_e.StackTrace.ToString());
            }
            finally
            {
                l_objTaskId = null;
                l_itemArray = null;
            }
            return l_iTaskCount;
        }

        /// <summary>
        /// Journal counterpart of processMsgTask: one JournalID per row, then GetJournalList with
        /// the same parameters. A stop at any point before the fetch returns 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private uint processMsgJournal(DataTable p_messagesFound, String p_sMailboxId, String p_sFolderId, TORTEZA.MailExaminerCommon.GetParams p_oGetParams)
        {
            uint l_iJournalCount = 0;
            JournalID[] l_objJournalId = null;
            object[] l_itemArray = null;
            int l_iIndex = 0;
            try
            {
                if (m_appVariables.isStopEventRaised)
                    return l_iJournalCount;
                l_objJournalId = new JournalID[p_messagesFound.Rows.Count];

                foreach (DataRow l_dataRow in p_messagesFound.Rows)
                {
                    if (m_appVariables.isStopEventRaised)
                    {
                        break;
                    }

                    l_itemArray = null;
                    l_itemArray = l_dataRow.ItemArray;
                    l_objJournalId[l_iIndex++] = new JournalID(m_ReaderGuid.ToString(), p_sMailboxId, p_sFolderId, l_itemArray[0].ToString());

                }
                   if (m_appVariables.isStopEventRaised)
                    return l_iJournalCount;
                l_iJournalCount = GetJournalList(p_oGetParams, l_objJournalId);

            }
            catch (Exception p_e)
            {
                ObjectHolder.m_objLogFile.Error(p_e.Message + " [ProcessMsgMail :] ");
                ObjectHolder.m_objLogFile.Error(p_e.StackTrace.ToString());
            }
            finally
            {
                l_objJournalId = null;
                l_itemArray = null;
            }
            return l_iJournalCount;
        }
        /// <summary>
        /// Sticky-note counterpart of processMsgTask: one NoteID per row from column 0, then
        /// GetNoteList. A stop before the fetch returns 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private uint processMsgStickyNote(DataTable p_messagesFound, String p_sMailboxId, String p_sFolderId, TORTEZA.MailExaminerCommon.GetParams p_oGetParams)
        {
            uint l_iNoteItemCount = 0;
            NoteID[] l_objNoteId = null;
            object[] l_itemArray = null;
            int l_iIndex = 0;
            try
            {
                if (m_appVariables.isStopEventRaised)
                    return l_iNoteItemCount;
                l_objNoteId = new NoteID[p_messagesFound.Rows.Count];

                foreach (DataRow l_dataRow in p_messagesFound.Rows)
                {
                    if (m_appVariables.isStopEventRaised)
                    {
                        break;
                    }

                    l_itemArray = null;
                    l_itemArray = l_dataRow.ItemArray;
                    l_objNoteId[l_iIndex++] = new NoteID(m_ReaderGuid.ToString(), p_sMailboxId, p_sFolderId, l_itemArray[0].ToString());

                }
                   if (m_appVariables.isStopEventRaised)
                    return l_iNoteItemCount;
                l_iNoteItemCount = GetNoteList(p_oGetParams, l_objNoteId);

            }
            catch (Exception p_e)
            {
                ObjectHolder.m_objLogFile.Error(p_e.Message + " [ProcessMsgMail :] ");
                ObjectHolder.m_objLogFile.Error(p_e.StackTrace.ToString());
            }
            finally
            {
                l_objNoteId = null;
                l_itemArray = null;
            }
            return l_iNoteItemCount;
        }

        /// <summary>
        /// Calendar counterpart of processMsgTask: one AppointmentID per row, then GetCalendarList,
        /// which also handles recurrence, time zone and .ics files through readCalendar.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private uint processMsgCalendar(DataTable p_messagesFound, String p_sMailboxId, String p_sFolderId, TORTEZA.MailExaminerCommon.GetParams p_oGetParams)
        {
            uint l_iCalendarCount = 0;
            AppointmentID[] l_objCalendarId = null;
            object[] l_itemArray = null;
            int l_iIndex = 0;
            try
            {
                if (m_appVariables.isStopEventRaised)
                    return l_iCalendarCount;
                l_objCalendarId = new AppointmentID[p_messagesFound.Rows.Count];

                foreach (DataRow l_dataRow in p_messagesFound.Rows)
                {
                    if (m_appVariables.isStopEventRaised)
                    {
                        break;
                    }
                    l_itemArray = null;
                    l_itemArray = l_dataRow.ItemArray;
                    l_objCalendarId[l_iIndex++] = new AppointmentID(m_ReaderGuid.ToString(), p_sMailboxId, p_sFolderId, l_itemArray[0].ToString());
                    
                }
                   if (m_appVariables.isStopEventRaised)
                    return l_iCalendarCount;
                l_iCalendarCount = GetCalendarList(p_oGetParams, l_objCalendarId);
             
            }
            catch (Exception p_e)
            {
                ObjectHolder.m_objLogFile.Error(p_e.Message + " [ProcessMsgMail :] ");
                ObjectHolder.m_objLogFile.Error(p_e.StackTrace.ToString());
            }
            finally
            {
                l_objCalendarId = null;
                l_itemArray = null;
            }
            return l_iCalendarCount;
        }

        /// <summary>
        /// Contact counterpart of processMsgTask: one ContactID per row from column 0, then
        /// GetContactList.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private uint processMsgContact(DataTable p_messagesFound, String p_sMailboxId, String p_sFolderId, TORTEZA.MailExaminerCommon.GetParams p_oGetParams)
        {
            uint l_iContactCount = 0;
            ContactID[] l_objContactId = null;
            object[] l_itemArray = null;
            int l_iIndex = 0;
            try
            {
                if (m_appVariables.isStopEventRaised)
                    return l_iContactCount;
                l_objContactId = new ContactID[p_messagesFound.Rows.Count];

                foreach (DataRow l_dataRow in p_messagesFound.Rows)
                {
                    if (m_appVariables.isStopEventRaised)
                    {
                        break;
                    }
                    l_itemArray = null;
                    l_itemArray = l_dataRow.ItemArray;
                    l_objContactId[l_iIndex++] = new ContactID(m_ReaderGuid.ToString(), p_sMailboxId, p_sFolderId, l_itemArray[0].ToString());

                }
                   if (m_appVariables.isStopEventRaised)
                    return l_iContactCount;
                l_iContactCount = GetContactList(p_oGetParams, l_objContactId);
             
            }
            catch (Exception p_e)
            {
                ObjectHolder.m_objLogFile.Error(p_e.Message + " [ProcessMsgMail :] ");
                ObjectHolder.m_objLogFile.Error(p_e.StackTrace.ToString());
            }
            finally
            {
                l_objContactId= null;
                l_itemArray = null;
            }
            return l_iContactCount;
        }

        /// <summary>
        /// Mail counterpart of processMsgTask. It builds one MailID per row and uses GetMailList
        /// with the get parameters when they are given, so filters and mode apply; otherwise it
        /// uses the parameterless GetMailList, which writes missing .eml files.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private uint processMsgMail(DataTable p_messagesFound, String p_sMailboxId, String p_sFolderId, TORTEZA.MailExaminerCommon.GetParams p_oGetParams)
        {
            uint l_iMailCount = 0;
            MailID[] l_objMailId = null;
            object[] l_itemArray = null;
            int l_iIndex = 0;
            try
            {
                if (m_appVariables.isStopEventRaised)
                    return l_iMailCount;
                l_objMailId = new MailID[p_messagesFound.Rows.Count];

                foreach (DataRow l_dataRow in p_messagesFound.Rows)
                {


                    if (m_appVariables.isStopEventRaised)
                    {
                        break;
                    }
                    
                     l_itemArray = null;
                    l_itemArray = l_dataRow.ItemArray;
                    l_objMailId[l_iIndex++] = new MailID(m_ReaderGuid.ToString(), p_sMailboxId, p_sFolderId, l_itemArray[0].ToString());

                }
                    

                if (m_appVariables.isStopEventRaised)
                    return l_iMailCount;
                // The overload chosen here decides whether the filter and recovery-mode rules
                // apply to these mails.
                if (p_oGetParams != null)
                    l_iMailCount = GetMailList(p_oGetParams, l_objMailId);
                else
                    l_iMailCount = GetMailList(l_objMailId);
             
            }
            catch (Exception p_e)
            {
                ObjectHolder.m_objLogFile.Error(p_e.Message + " [ProcessMsgMail :] ");
                ObjectHolder.m_objLogFile.Error(p_e.StackTrace.ToString());
            }
            finally
            {
                l_objMailId = null;
                l_itemArray = null;
            }
            return l_iMailCount;
        }
        
        /// <summary>
        /// Reads one folder described by a ThreadParams. It refreshes m_AttachFilter from the
        /// parameters and, when an object filter is given, rebuilds the shared scan object from its
        /// item-type choices. A folder whose view table is already loaded with rows is read through
        /// ProcessMsgItems by ID. Otherwise readFolderMessages reads the rows directly: recovery
        /// mode switches on .eml generation, and PreviewAll and the filter are passed along.
        /// Returns the count from whichever path ran.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private uint getFolder(object p_threadData, TORTEZA.MailExaminerCommon.GetParams p_oGetParams)
        {
            ThreadParams l_threadParams = (ThreadParams)p_threadData;
            EdbFolder l_uiFolder = l_threadParams.edbFolder;
            var l_mailListCount = (uint)0;
            
            String l_uiMessageType = null;
            
            try
            {
                if (l_uiFolder != null)
                {
                    TORTEZA.SysReader2Helper.SysReader2CommanMethods l_objSysReader2Helpers = new TORTEZA.SysReader2Helper.SysReader2CommanMethods();
                    TORTEZA.SysReader2Helper.scanObject l_scanObject = new TORTEZA.SysReader2Helper.scanObject();
                    // The filter is reset per folder so one set by an earlier call does not carry
                    // over when this call has none.
                    m_AttachFilter = null;
                    if (null != p_oGetParams)
                        m_AttachFilter = p_oGetParams.AttachFilter;

                    if (null != p_oGetParams && null != p_oGetParams.ObjectFilter) 
                        {
                            // The scan object decides which item kinds readFolderMessages will
                            // process. Without an object filter, the one set by Scan or an earlier
                            // folder read stays in force.
                            l_objSysReader2Helpers.GetScanObject(p_oGetParams.ObjectFilter.ObjChkItemType, ref l_scanObject);
                            m_appVariables.m_oScanObject = l_scanObject;

                       }
                     l_objSysReader2Helpers = null;
                     
                    if (m_appVariables.isStopEventRaised)
                        return l_mailListCount;

                    // A loaded, non-empty view table chooses the ID-based path. An empty or
                    // missing table chooses the row reader.
                    if (l_uiFolder.m_dtabItems != null && l_uiFolder.m_dtabItems.Rows.Count > 0)
                    {
                        l_mailListCount = ProcessMsgItems(l_uiFolder.m_dtabItems, l_uiFolder.strMailboxId, l_uiFolder.strFolderID, p_oGetParams);
                    }
                    else
                    {
                        // The shared .eml flag is only ever set to true in this class, so after
                        // one recovery-mode read, later reads on this engine also write .eml
                        // files.
                        if (null != p_oGetParams)
                            if (p_oGetParams.EnumMode.Equals(TORTEZA.MailExaminerCommon.Mode.RecoveryMode))
                                m_appVariables.m_generateEmlFile = true;

                        ThreadParams objThreadParam = new ThreadParams(l_uiFolder);
                        if (null != p_oGetParams)
                            objThreadParam.PreviewAll = p_oGetParams.PreviewAll;
                        // objGetParams is passed only when an object filter exists. Without one,
                        // readFolderMessages processes mail with no parameters.
                        if (null != p_oGetParams && null != p_oGetParams.ObjectFilter)
                            objThreadParam.objGetParams = p_oGetParams;
                        l_mailListCount = readFolderMessages(objThreadParam);
                    }

                }
            } 
            catch (Exception p_e)
            {
                ObjectHolder.m_objLogFile.Error(p_e.Message);
                ObjectHolder.m_objLogFile.Error(p_e.StackTrace.ToString());
            }
            finally
            {
                l_uiMessageType = null;
            }
            return l_mailListCount;
        }

        /// <summary>
        /// Re-reads one message from a saved offset. The offset's table name is mapped to a table
        /// ID, the table is taken from m_hshEDBTable, given a fresh MsgParam and asked to read at
        /// the offset. An unknown table name throws at the unboxing cast and is logged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void getMessageFromOffset(EdbMessageOffset p_edbMsgOffset,
                                          String p_messageId)
        {
            try
            {
                if (m_appVariables.isStopEventRaised)
                    return;

                int l_iTableId = (int)m_appVariables.m_hshTabNameMap[p_edbMsgOffset.m_TableName];
                EdbTable l_objMsgTable = (EdbTable)m_appVariables.m_hshEDBTable[l_iTableId];
                MsgParam l_objParam = new MsgParam();
                l_objMsgTable.m_objParam = l_objParam;
                if (null != l_objMsgTable)
                    l_objMsgTable.getMessageFromOffset(p_edbMsgOffset);
            }
            catch (Exception p_e)
            {
                ObjectHolder.m_objLogFile.Error(p_e.Message);
                ObjectHolder.m_objLogFile.Error(p_e.StackTrace.ToString());
            }

        }

        #endregion  Reader2 methods

        /// <summary>
        /// Returns the same "2003" subtype string that Serialize writes at the head of a session
        /// file.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetReaderSubType()
        {
            return "2003";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public System.Guid GetReaderGuid()
        {
            return m_ReaderGuid;
        }

        #region Public IReader Methods

        /// <summary>
        /// Runs a full scan and returns true on success. It records the thread count, scan object
        /// and attachment filter, switches on .eml generation in recovery mode, and logs the file
        /// size. An advance scan hands the work to the helper's ProcessAdvanceScan, with progress
        /// forwarded, and then walks the folders. A normal scan reads the catalog to learn table
        /// names, decides between public and private store, loads the Mailbox and Folders tables,
        /// optionally loads a CSV field mapping, and walks the folders. Progress is reported at 40,
        /// 60 and 100 percent on the normal path.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
         public bool Scan(ScanParams p_objScanParams)
        {
            // This line reads p_objScanParams before the try, so a null argument throws to the
            // caller instead of returning false.
            m_appVariables.m_SkipSystemFolder = p_objScanParams.m_bSkipSystemFolders;
            bool l_result = false;
            SysReader2CommanMethods l_objSysReader2Helpers = null;
            scanObject l_scanObject = null;
            try
            {
                ObjectHolder.m_objLogFile.Info("Scan->Start");
                // Scan needs a destination folder. With none set, as after the key-only
                // constructor, it returns false before changing anything else.
                if (string.IsNullOrEmpty(m_strDestFolderPath))
                    return false;
                m_AttachFilter = null;
                if (null != p_objScanParams.m_objGetParams)
                    m_AttachFilter = p_objScanParams.m_objGetParams.AttachFilter;


                m_appVariables.m_strEdbPath = m_strEdbPath;
                m_appVariables.m_totalNumThreads = p_objScanParams.m_iNumOfThreadsInPool;
                l_objSysReader2Helpers = new SysReader2CommanMethods();
                l_scanObject = new scanObject();

                // The scan object built from m_ObjScanObjectList decides which item kinds the
                // folder readers process later, until a get-parameter filter replaces it.
                l_objSysReader2Helpers.GetScanObject(p_objScanParams.m_ObjScanObjectList, ref l_scanObject);
                m_appVariables.m_oScanObject = l_scanObject;
                l_objSysReader2Helpers = null;

                if (p_objScanParams.m_objMode == TORTEZA.MailExaminerCommon.Mode.RecoveryMode)
                    m_appVariables.m_generateEmlFile = true;


                if (!string.IsNullOrEmpty((m_appVariables.m_strEdbPath)))
                {
                    System.IO.FileInfo l_objFinfo = new System.IO.FileInfo(m_appVariables.m_strEdbPath);
                    // 1073741824 is 2 to the 30th power, so this gives whole gibibytes rounded
                    // down; a 3.5 GiB file logs 3.
                    long l_iFileSize = l_objFinfo.Length / 1073741824;
                    ObjectHolder.m_objLogFile.Error("Exchange version : 2003");
                    ObjectHolder.m_objLogFile.Error("File Size : " + l_iFileSize);
                   
                    // Large mode makes readFolderMessages commit the database transaction during
                    // advance scans and release each folder's cached view table after reading it.
                    if (l_iFileSize >= 0)
                        m_appVariables.m_bIsLargeFile = true;
                }

                // The advance-scan flags are set before ProcessAdvanceScan runs. The in-progress
                // flag is cleared afterwards on both outcomes, but not when ProcessAdvanceScan
                // throws.
                if (p_objScanParams.m_objScanType == ScanType.AdvanceScan)
                {
                    m_appVariables.m_bIsAdvanceScanInProgress = true;
                    m_appVariables.m_bIsAdvanceScan = true;
                    // Process scan status event handler subscription
                    m_appVariables.m_objHelper.updateScanStatus += EdbEngine_UpdateScanStatus;

                    // On success the folder tree is walked in advance mode, which counts all
                    // folders first so progress can be scaled. Then 100 percent is reported and a
                    // full garbage collection is forced.
                    if (m_appVariables.m_objHelper.ProcessAdvanceScan())
                    {
                        ObjectHolder.m_objLogFile.Info("Before folder operation in advance scan");
                        l_result = true;
                        readMailboxFolders(m_appVariables.isPublicFolderScan, true, false, null);
                        if (null != eGetPercentage) eGetPercentage(100);
                        GC.Collect();
                    }
                    else
                    {
                        l_result = false;
                    }
                    m_appVariables.m_bIsAdvanceScanInProgress = false;
                }
                else
                {
                    // MSysObjects is the ESE catalog table, read here from its fixed root page.
                    // The table-name checks below look in m_hshTabNameMap and m_hshEDBTable after
                    // this read.
                    EdbTable l_objTable = new EdbTable(m_appVariables);
                    l_objTable.m_strTableName = "MSysObjects";
                    l_objTable.m_i32RootPgNo = (int)EdbSystemTable.EDB_SYSTABLE.MSYS_OBJECTS;
                    l_objTable.ReadTable(true);
                    if (null != eGetPercentage) eGetPercentage(40);

                    // A store without a table named "Mailbox" is treated as a public-folder store.
                    // Its single public-folder object is stored under key 0, which is where
                    // GetAllMailBoxes, findFolder, readMailboxFolders and getTotalFolderCount look
                    // for it.
                    if (!m_appVariables.m_hshTabNameMap.ContainsKey("Mailbox"))
                        m_appVariables.isPublicFolderScan = true;
                    else
                        m_appVariables.isPublicFolderScan = false;

                    if (m_appVariables.isPublicFolderScan)
                    {
                        EDBPublicFolder l_objPublicFolder = new EDBPublicFolder(m_appVariables);
                        m_appVariables.hshEDBPublicFolder[0] = l_objPublicFolder;
                    }

                    if (!m_appVariables.isPublicFolderScan)
                    {
                        if (m_appVariables.m_hshTabNameMap.ContainsKey("Mailbox"))
                        {
                            int l_iMailboxTableId = (int)m_appVariables.m_hshTabNameMap["Mailbox"];
                            // The mailbox table is read only when its ID is present in
                            // m_hshEDBTable. If it is missing, hshMailbox keeps whatever it held
                            // and the count below is logged.
                            if (m_appVariables.m_hshEDBTable.ContainsKey(l_iMailboxTableId))
                            {
                                EdbTable l_objMailboxTable = (EdbTable)m_appVariables.m_hshEDBTable[l_iMailboxTableId];
                                l_objMailboxTable.ReadTable(true);
                            }
                        }
                        else
                        {
                            throw new EdbException(0xE0000033, "Could find Mailbox repository");
                        }

                        // An empty mailbox table is only logged; the scan goes on and simply
                        // reports no mailboxes.
                        if (m_appVariables.hshMailbox.Count == 0)
                        {
                            ObjectHolder.m_objLogFile.Error("No Mailboxes found");
                        }
                        else
                        {
                            ObjectHolder.m_objLogFile.Error("Mailboxes " + m_appVariables.hshMailbox.Count.ToString());
                        }
                    }

                    if (null != eGetPercentage) eGetPercentage(60);

                    string l_stringConfigPath = "";
                    System.IO.StreamReader l_reader=null;

                    try
                    {
                        // ReadFromCSV is an optional app setting. A missing value converts to
                        // false, and a value that is not a boolean throws; the exception is
                        // logged. Either way the scan continues.
                        bool blnReadFromCsv = System.Convert.ToBoolean(ConfigurationManager.AppSettings.Get("ReadFromCSV"));

                        if (blnReadFromCsv)
                        {
                            l_stringConfigPath= m_appVariables.m_strEdbPath;
                            // The extension is swapped by removing the last dot and the three
                            // characters after it, so priv1.edb becomes priv1.CSV. A path with no
                            // dot makes Remove throw, and the catch logs it.
                            l_stringConfigPath = l_stringConfigPath.Remove(l_stringConfigPath.LastIndexOf("."), 4);
                            l_stringConfigPath += ".CSV";
                            if (File.Exists(l_stringConfigPath))
                            {
                                l_reader = new System.IO.StreamReader(l_stringConfigPath);
                                while (!(l_reader.EndOfStream))
                                {
                                    string l_stringLine = l_reader.ReadLine();
                                    // Each line needs at least three comma-separated columns.
                                    // Column 0 upper-cased maps to column 2 in the first mapping,
                                    // column 1 upper-cased maps to column 2 in the second and to
                                    // column 0 in the third. A short line throws and ends the CSV
                                    // load there, keeping the mappings already added.
                                    string[] l_stringSplit = l_stringLine.Split(',');
                                    m_appVariables.fromFieldMapping_1.Add(l_stringSplit[0].ToUpper(), l_stringSplit[2]);
                                    m_appVariables.fromFieldMapping_2.Add(l_stringSplit[1].ToUpper(), l_stringSplit[2]);
                                    m_appVariables.fromFieldMapping_3.Add(l_stringSplit[1].ToUpper(), l_stringSplit[0]);
                                }
                            }                             
                        }
                        
                    }
                    catch(Exception l_e)
                    {
                        ObjectHolder.m_objLogFile.Error(l_e.Message);
                        ObjectHolder.m_objLogFile.Error(l_e.StackTrace.ToString());
                    }
                    finally
                    {
                        // The reader is closed in finally, so an exception in the middle of the
                        // file still releases it.
                        if(null != l_stringConfigPath)
                            l_stringConfigPath=null;
                        if(null != l_reader)
                        {
                            l_reader.Close();
                            l_reader.Dispose();
                        }
                    }
                    // Both store kinds need the Folders table. Without it the scan throws an
                    // EdbException, which the outer catch turns into a false result.
                    if(m_appVariables.m_hshTabNameMap.ContainsKey("Folders"))
                    {
                        int l_iMailboxTableId = (int)m_appVariables.m_hshTabNameMap["Folders"];
                        if (m_appVariables.m_hshEDBTable.ContainsKey(l_iMailboxTableId))
                        {
                            EdbTable l_objFoldersTable = (EdbTable)m_appVariables.m_hshEDBTable[l_iMailboxTableId];
                            l_objFoldersTable.ReadTable(true);
                        }
                    }
                    else
                    {
                        throw new EdbException(0xE0000065, "Could find Folder repository");
                    }

                    // This raises mailbox and folder events for the whole tree. Items are not read
                    // here; they are read later through GetFolderItems.
                    readMailboxFolders(m_appVariables.isPublicFolderScan, false, false, null);
                    if (null != eGetPercentage) eGetPercentage(100);
                    l_result = true;
                }
            }
            catch (Exception p_e)
            {
                ObjectHolder.m_objLogFile.Error(p_e.Message);
                ObjectHolder.m_objLogFile.Error(p_e.StackTrace.ToString());
                l_result = false;
            }
            finally
            {
            }
            return l_result;
        }

        /// <summary>
        /// Walks the folder tree and raises folder events. For a public store it reports the store
        /// as a mailbox, except on deserialize calls, then walks the two top folders with the fixed
        /// IDs tested below, building paths such as \\StoreName\TopFolder. For a private store it
        /// reads the mailboxes named in the MailboxName setting, or all mailboxes, or, on a
        /// deserialize call, only p_mailboxKey. In advance mode the folder total is counted first.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void readMailboxFolders(bool p_isPublicStore, bool p_isAdvanceScan, bool p_isDeserializeCall, string p_mailboxKey)
        {
            EDBPublicFolder l_objIDBPublicFolder = null;
            TORTEZA.SysMessagingItems.Mailbox l_objMailbox=null;
            EdbFolder l_edbFolder = null;
            EdbFolder l_edbNonIPMFolder = null;

            try
            {
                if (m_appVariables.isStopEventRaised)
                    return;

                // Counting must finish before any folder event so that progress can be computed as
                // a fraction of the total.
                if (p_isAdvanceScan)
                    getTotalFolderCount(p_isPublicStore);

                if (p_isPublicStore)
                {
                    try
                    {
                        ObjectHolder.m_objLogFile.Error("Reading Public Folders 2003");
                        l_objIDBPublicFolder = (EDBPublicFolder)m_appVariables.hshEDBPublicFolder[0];
                        if (null != l_objIDBPublicFolder)
                        {
                            if (m_appVariables.isStopEventRaised)
                                return;
                         
                            if (!p_isDeserializeCall)
                            {
                                if (null != eGetMailbox)
                                {
                                    l_objMailbox = new TORTEZA.SysMessagingItems.Mailbox(new MailboxID(m_ReaderGuid.ToString(), l_objIDBPublicFolder.strPublicFolderId), l_objIDBPublicFolder.Name);
                                    l_objMailbox.m_isPublicStore = true;
                                    eGetMailbox(l_objMailbox);
                                }
                            }
                            // Each top folder is optional here; a missing one is logged at Info
                            // level and its subtree skipped. getTotalFolderCount, by contrast,
                            // counts nothing unless both are present.
                            if (!l_objIDBPublicFolder.PublicFolders.Contains("0100000000000006"))
                                ObjectHolder.m_objLogFile.Info("IPM Folder not found.");

                            if (!l_objIDBPublicFolder.PublicFolders.Contains("0100000000000009"))
                                ObjectHolder.m_objLogFile.Info("NON_IPM Folder not found.");

                            if (l_objIDBPublicFolder.PublicFolders.Contains("0100000000000006"))
                            {
                                l_edbFolder = (EdbFolder)l_objIDBPublicFolder.PublicFolders["0100000000000006"];
                                // Top folder paths are two backslashes, the store name, a
                                // backslash and the folder name. Subfolders append a backslash and
                                // their own name as the walk descends.
                                l_edbFolder.FolderPath = "\\\\" + l_objIDBPublicFolder.Name + "\\" + l_edbFolder.strFolderName;
                                raiseFolderEvent(l_edbFolder, l_objIDBPublicFolder.strPublicFolderId,
                                                            l_objIDBPublicFolder.Name, l_objIDBPublicFolder.strPublicFolderId);

                                // Top folders pass their own folder ID as the parent of their
                                // children, while the top folder itself was raised with the store
                                // ID as its parent.
                                addSubNodesForPublicFolders(l_edbFolder.FolderPath, ref l_edbFolder.alistSubFolderIds,
                                                            l_edbFolder.strFolderID, ref l_objIDBPublicFolder, p_isAdvanceScan);
                            }

                            if (l_objIDBPublicFolder.PublicFolders.Contains("0100000000000009"))
                            {
                                l_edbNonIPMFolder = (EdbFolder)l_objIDBPublicFolder.PublicFolders["0100000000000009"];
                                ObjectHolder.m_objLogFile.Error("Completed Reading Folders 1");
                                l_edbNonIPMFolder.FolderPath = "\\\\" + l_objIDBPublicFolder.Name + "\\" + l_edbNonIPMFolder.strFolderName;
                                raiseFolderEvent(l_edbNonIPMFolder, l_objIDBPublicFolder.strPublicFolderId,
                                                            l_objIDBPublicFolder.Name, l_objIDBPublicFolder.strPublicFolderId);
                                addSubNodesForPublicFolders(l_edbNonIPMFolder.FolderPath, ref l_edbNonIPMFolder.alistSubFolderIds,
                                                          l_edbNonIPMFolder.strFolderID, ref l_objIDBPublicFolder, p_isAdvanceScan);
                            }
                        }
                        ObjectHolder.m_objLogFile.Error("Completed Reading Folders 2");
                    }
                    catch (System.Exception p_e)
                    {
                        ObjectHolder.m_objLogFile.Error(p_e.Message);
                        ObjectHolder.m_objLogFile.Error(p_e.StackTrace.ToString());

                    }
                    finally
                    {
                        l_objIDBPublicFolder = null;
                        l_objMailbox = null;
                        l_edbFolder = null;
                        l_edbNonIPMFolder = null;
                    }
                }
                else
                {
                    string[] l_arrBoxName = null;
                    try
                    {
                        // MailboxName is a comma-separated list compared case-insensitively with
                        // whole mailbox names. Spaces around commas are kept, so "A, B" looks for
                        // a mailbox named " B". A missing or empty setting means all mailboxes.
                        string l_mailBoxName = System.Configuration.ConfigurationManager.AppSettings.Get("MailboxName");
                        if (!String.IsNullOrEmpty(l_mailBoxName))
                            l_arrBoxName = l_mailBoxName.Split(',');
                    }
                    catch (Exception p_e)
                    {
                    }

                    if (!p_isDeserializeCall)
                    {
                        if (null != l_arrBoxName)
                        {
                            // Each listed name scans every mailbox, so a name listed twice is read
                            // and reported twice.
                            foreach (String l_mailBox in l_arrBoxName)
                            {

                                foreach (System.Object l_keyMailbox in m_appVariables.hshMailbox.Keys)
                                {
                                    String l_key = (String)l_keyMailbox;
                                    EdbMailbox l_objMailBox = (EdbMailbox)m_appVariables.hshMailbox[l_key];
                                    if (l_objMailBox.strMailBoxName.Equals(l_mailBox, StringComparison.OrdinalIgnoreCase))
                                        readPrivateStoreMailbox(l_key, p_isAdvanceScan, p_isDeserializeCall);
                                }
                            }
                        }
                        else
                        {
                            ObjectHolder.m_objLogFile.Error("Mailbox Count " + m_appVariables.hshMailbox.Count);
                            foreach (System.Object l_keyMailbox in m_appVariables.hshMailbox.Keys)
                            {
                                String l_key = (String)l_keyMailbox;
                                readPrivateStoreMailbox(l_key, p_isAdvanceScan, p_isDeserializeCall);
                            }
                        }
                    }
                    else
                    {
                        // A deserialize call reads only the given key and raises no mailbox event.
                        readPrivateStoreMailbox(p_mailboxKey, p_isAdvanceScan, p_isDeserializeCall);
                    }
                }
            }
            catch (System.Exception p_e)
            {
                ObjectHolder.m_objLogFile.Error(p_e.Message);
                ObjectHolder.m_objLogFile.Error(p_e.StackTrace.ToString());

            }
            finally
            {
                l_objIDBPublicFolder = null;
                l_objMailbox = null;
                l_edbFolder = null;
                l_edbNonIPMFolder = null;
            } // end of Method readMailBoxFolders

        }
        /// <summary>
        /// Reports one private mailbox and walks its folders. The mailbox event is skipped on
        /// deserialize calls and for names containing "/o", and such names are not walked at all.
        /// The name used in paths loses its last character when it contains a NUL anywhere, and is
        /// then trimmed, so "Sales\0" becomes "Sales" and its top folders get paths such as
        /// \\Sales\Inbox.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void readPrivateStoreMailbox(string key, bool p_isAdvanceScan, bool p_isDeserializeCall)
        {
            try
            {
                // A key missing from hshMailbox yields null, and the first use of the name throws;
                // the exception is logged and nothing is reported.
                EdbMailbox l_objMailbox = (EdbMailbox)m_appVariables.hshMailbox[key];

                if (m_appVariables.isStopEventRaised)
                    return;

                if (!p_isDeserializeCall)
                {
                    if (null != eGetMailbox)
                    {
                        TORTEZA.SysMessagingItems.Mailbox l_objMBOX = null;
                        if (!l_objMailbox.strMailBoxName.Contains("/o") && !l_objMailbox.strMailBoxName.Contains("/ou"))
                        {
                            l_objMBOX = new TORTEZA.SysMessagingItems.Mailbox(new MailboxID(m_ReaderGuid.ToString(), l_objMailbox.strMailBoxId), l_objMailbox.strMailBoxName);
                            eGetMailbox(l_objMBOX);
                        }
                    }
                }
                String l_MailBoxName;

                if (l_objMailbox.strMailBoxName.Contains("\0"))
                {
                    l_MailBoxName = l_objMailbox.strMailBoxName.Remove(l_objMailbox.strMailBoxName.Length - 1);
                }
                else
                    l_MailBoxName = l_objMailbox.strMailBoxName;

                l_MailBoxName = l_MailBoxName.Trim();
                if (!l_MailBoxName.Contains("/o") && !l_MailBoxName.Contains("/ou"))//get the root folders
                {
                    // Only the mailbox's listed top-level folder IDs are walked. IDs not found in
                    // MailBoxFolders give null and are skipped. addSubNodes then follows each
                    // folder's own list of subfolder IDs.
                    if (l_objMailbox.alistSubFolderIds.Count != 0)
                    {
                        for (int o = 0; o < l_objMailbox.alistSubFolderIds.Count; o++)
                        {

                            EdbFolder mailbox = (EdbFolder)l_objMailbox.MailBoxFolders[l_objMailbox.alistSubFolderIds[o].ToString()];
                            if (null != mailbox)
                            {
                                mailbox.FolderPath = "\\\\" + l_MailBoxName + "\\" + mailbox.strFolderName;
                                // Events for top folders use the raw mailbox name, which may still
                                // contain the NUL, while the path uses the cleaned name.
                                raiseFolderEvent(mailbox, l_objMailbox.strMailBoxId,
                                                      l_objMailbox.strMailBoxName, l_objMailbox.strMailBoxId);

                                addSubNodes(mailbox.FolderPath, ref mailbox.alistSubFolderIds, l_MailBoxName, mailbox.strFolderID, ref l_objMailbox, p_isAdvanceScan);
                            }  // end of IF mailbox != null
                        } // end of Foreach
                    }
                }   // end of if l_mailBoxName.Contains
            } // end of try
            catch (Exception p_e)
            {
                ObjectHolder.m_objLogFile.Error(p_e.Message);
                ObjectHolder.m_objLogFile.Error(p_e.StackTrace.ToString());
            }
        } // end of Method ReadPrivateStoreMailBox
        
        /// <summary>
        /// Adds to m_totalFoldersInEDB the number of folders the folder walk will report, without
        /// raising any event. For a public store it counts nothing unless both top folders exist,
        /// and then counts the two plus all their descendants. For a private store it counts each
        /// listed top folder of each mailbox plus its descendants. The total is added to and never
        /// reset here, so a second call doubles it. Exceptions end the counting without being
        /// logged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void getTotalFolderCount(bool p_isPublicStore)
        {
            try
            {
                if (p_isPublicStore)
                {
                    try
                    {
                        EDBPublicFolder l_objIDBPublicFolder = (EDBPublicFolder)m_appVariables.hshEDBPublicFolder[0];
                        if (null != l_objIDBPublicFolder)
                        {
                            if (!l_objIDBPublicFolder.PublicFolders.Contains("0100000000000006"))
                                return;

                            if (!l_objIDBPublicFolder.PublicFolders.Contains("0100000000000009"))
                                return;

                            EdbFolder l_edbIPMFolder = (EdbFolder)l_objIDBPublicFolder.PublicFolders["0100000000000006"];
                            EdbFolder l_edbNonIPMFolder = (EdbFolder)l_objIDBPublicFolder.PublicFolders["0100000000000009"];
                            m_totalFoldersInEDB++;
                            m_totalFoldersInEDB++;
                            addSubNodesForPublicFolders(ref l_edbIPMFolder.alistSubFolderIds, ref l_objIDBPublicFolder);
                            addSubNodesForPublicFolders(ref l_edbNonIPMFolder.alistSubFolderIds, ref l_objIDBPublicFolder);
                        }
                    }
                    catch (Exception p_e)
                    {

                    }
                }
                else
                {
                    // A stop request ends the count. Mailboxes already visited stay counted.
                    foreach (System.Object l_keyMailbox in m_appVariables.hshMailbox.Keys)
                    {
                        if (m_appVariables.isStopEventRaised)
                            return;

                        String l_key = (String)l_keyMailbox;
                        EdbMailbox l_objMailbox = (EdbMailbox)m_appVariables.hshMailbox[l_key];

                        try
                        {
                            if (l_objMailbox.alistSubFolderIds.Count != 0)
                            {
                                for (int o = 0; o < l_objMailbox.alistSubFolderIds.Count; o++)
                                {
                                    EdbFolder mailbox = (EdbFolder)l_objMailbox.MailBoxFolders[l_objMailbox.alistSubFolderIds[o].ToString()];
                                    if (null != mailbox)
                                    {
                                        m_totalFoldersInEDB++;
                                        addSubNodes(ref mailbox.alistSubFolderIds, ref l_objMailbox);
                                    }
                                }
                            }
                        }
                        catch (Exception p_e)
                        {

                        }
                    } // end of Foreach
                }


            } // end of Try

            catch (Exception p_e)
            {


            }


        } // end of Method getTotalFolderCount

        /// <summary>
        /// Recursive counter for public folders. Each child ID present in PublicFolders adds one,
        /// and that child's own children are counted depth first. For example, a folder whose
        /// children are A and B, where A has one child, adds 3. A stop request returns at once, and
        /// an error on one child is ignored so the next child is tried.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void addSubNodesForPublicFolders(ref System.Collections.ArrayList p_alistSubNodeIds, ref EDBPublicFolder p_objMailbox)
        {
            for (int o = 0; o < p_alistSubNodeIds.Count; o++)
            {
                try
                {
                    if (m_appVariables.isStopEventRaised)
                        return;

                    if (p_objMailbox.PublicFolders.Contains(p_alistSubNodeIds[o].ToString()))
                    {
                        
                        EdbFolder l_folderObject = (EdbFolder)p_objMailbox.PublicFolders[p_alistSubNodeIds[o]];

                        if (null != l_folderObject)
                        {
                            m_totalFoldersInEDB++;

                            if (l_folderObject.alistSubFolderIds.Count != 0)
                                addSubNodesForPublicFolders(ref l_folderObject.alistSubFolderIds, ref p_objMailbox);
                        }
                    }
                }
                catch (Exception p_e)
                {

                }
            }
        }

        /// <summary>
        /// Private-store counterpart of the counter above. Here a stop request or an error ends the
        /// walk of the whole list instead of only the current child.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void addSubNodes(ref System.Collections.ArrayList p_alistSubNodeIds, ref EdbMailbox p_objMailbox)
        {
            try
            {
                for (int o = 0; o < p_alistSubNodeIds.Count; o++)
                {
                    if (m_appVariables.isStopEventRaised)
                        break;

                    if (p_objMailbox.MailBoxFolders.Contains(p_alistSubNodeIds[o].ToString()))
                    {
                        EdbFolder l_folderObject = (EdbFolder)p_objMailbox.MailBoxFolders[p_alistSubNodeIds[o]];
                        if (null != l_folderObject)
                        {
                            m_totalFoldersInEDB++;

                            if (l_folderObject.alistSubFolderIds.Count != 0)
                                addSubNodes(ref l_folderObject.alistSubFolderIds, ref p_objMailbox);
                        }
                    }
                }
            }
            catch (Exception p_e)
            {

            }

        } // end of Method addSubNodes

        /// <summary>
        /// Public folder walk that raises events. Each child found gets its parent's path plus a
        /// backslash and its name, is raised with the parent folder ID, and then has its own
        /// children walked. Events therefore arrive parent first, depth first: a parent \\Store\Top
        /// with child Sales gives \\Store\Top\Sales before any of Sales' children. An error on one
        /// child is logged and the walk moves to the next.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void addSubNodesForPublicFolders(string p_currentFolderPath, ref System.Collections.ArrayList p_alistSubNodeIds, string p_parentFolderId, ref EDBPublicFolder p_objMailbox, bool p_isAdvanceScan)
        {
            ObjectHolder.m_objLogFile.Debug("Folder Count" + p_alistSubNodeIds.Count.ToString());
            ObjectHolder.m_objLogFile.Debug("Folder Path" + p_currentFolderPath);
            ObjectHolder.m_objLogFile.Debug("Mailbox" + p_objMailbox.PublicFolders.Count.ToString());
            for (int o = 0; o < p_alistSubNodeIds.Count; o++)
            {
                try
                {
                    if (m_appVariables.isStopEventRaised)
                        return;

                    if (p_objMailbox.PublicFolders.Contains(p_alistSubNodeIds[o].ToString()))
                    {
                        EdbFolder l_folderObject = (EdbFolder)p_objMailbox.PublicFolders[p_alistSubNodeIds[o]];
                        if (null != l_folderObject)
                        {
                            l_folderObject.FolderPath = p_currentFolderPath + "\\" + l_folderObject.strFolderName;

                            raiseFolderEvent(l_folderObject, p_objMailbox.strPublicFolderId,
                                                 p_objMailbox.Name, p_parentFolderId);

                            if (l_folderObject.alistSubFolderIds.Count != 0)
                                addSubNodesForPublicFolders(l_folderObject.FolderPath, ref l_folderObject.alistSubFolderIds, l_folderObject.strFolderID, ref p_objMailbox, p_isAdvanceScan);
                        }

                    }
                }
                catch (Exception p_e)
                {
                    ObjectHolder.m_objLogFile.Error(p_e.Message);
                    ObjectHolder.m_objLogFile.Error(p_e.StackTrace.ToString());
                }
            }
        }

        /// <summary>
        /// Private-store counterpart of the walk above, with the same parent-first, depth-first
        /// order and path building. Events are tagged with the mailbox ID and name. A stop request
        /// ends the loop at the current level, and an error is logged and ends this level's walk.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void addSubNodes(string p_currentFolderPath, ref System.Collections.ArrayList p_alistSubNodeIds, string mailBoxName, string p_parentFolderId, ref EdbMailbox p_objMailbox, bool p_isAdvanceScan)
        {
            try
            {
                ObjectHolder.m_objLogFile.Debug("Folder Count" + p_alistSubNodeIds.Count.ToString());
                ObjectHolder.m_objLogFile.Debug("Folder Path" + p_currentFolderPath);
                ObjectHolder.m_objLogFile.Debug("Mailbox" + p_objMailbox.strMailBoxName);


                for (int o = 0; o < p_alistSubNodeIds.Count; o++)
                {
                    if (m_appVariables.isStopEventRaised)
                        break;

                    if (p_objMailbox.MailBoxFolders.Contains(p_alistSubNodeIds[o].ToString()))
                    {
                        EdbFolder l_folderObject = (EdbFolder)p_objMailbox.MailBoxFolders[p_alistSubNodeIds[o]];
                        if (null != l_folderObject)
                        {
                            l_folderObject.FolderPath = p_currentFolderPath + "\\" + l_folderObject.strFolderName;

                            raiseFolderEvent(l_folderObject, p_objMailbox.strMailBoxId,
                                                 p_objMailbox.strMailBoxName, p_parentFolderId);

                            if (l_folderObject.alistSubFolderIds.Count != 0)
                                addSubNodes(l_folderObject.FolderPath, ref l_folderObject.alistSubFolderIds, mailBoxName, l_folderObject.strFolderID, ref p_objMailbox, p_isAdvanceScan);
                        }
                    }
                }

            }
            catch (Exception p_e)
            {
                ObjectHolder.m_objLogFile.Error(p_e.Message);
                ObjectHolder.m_objLogFile.Error(p_e.StackTrace.ToString());

            }
        } // end of Method addSubNodes

        /// <summary>
        /// Reads all items of one folder during an advance scan. It stores a completion record in
        /// m_HashFolderIdNdItemCount under the folder ID, raises eFolderItemsCompletion and reports
        /// progress. The record's FolderID gets its type from the container class: IPF.Note becomes
        /// Mail and unknown classes become OtherFolder, which differs from SetFolderTypeInFolderID,
        /// where anything unknown becomes Mail.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void readFoldersForAdvanceScan(EdbFolder p_edbFolder)
        {
            ThreadParams l_ThreadParams = null;
            uint l_iNumberOfItems=0;
            try
            {

                if (null != p_edbFolder)
                {

                    ClsFolderCompletion l_objFolderCompletion;
                    try
                    {
                        l_ThreadParams = new ThreadParams(p_edbFolder);
                        l_iNumberOfItems= readFolderMessages(l_ThreadParams);


                        l_objFolderCompletion = new ClsFolderCompletion();
                        l_objFolderCompletion.m_objFolderID             = new FolderID(m_ReaderGuid.ToString(), p_edbFolder.strMailboxId, p_edbFolder.strFolderID);
                        l_objFolderCompletion.m_uiFolderItemsCnt        = l_iNumberOfItems;

                        TORTEZA.SysMessagingItems.FolderID l_objFolderId = l_objFolderCompletion.m_objFolderID as TORTEZA.SysMessagingItems.FolderID;
                        // Adding a folder ID that is already stored throws. The catch logs it, and
                        // that folder's completion event and progress step are skipped.
                        m_appVariables.m_HashFolderIdNdItemCount.Add(p_edbFolder.strFolderID, l_objFolderCompletion);
                        // The record is stored before its FolderID type is set, but it is the same
                        // object, so the stored record carries the type as well.
                        switch (p_edbFolder.strContainerClass)
                            {
                                case "IPF.Appointment":
                                    l_objFolderId.m_FolderType = (int)FolderType.Meeting_Request;
                                    break;
                                case "IPF.Contact":
                                    l_objFolderId.m_FolderType = (int)FolderType.Contact;
                                    break;
                                case "IPF.Journal":
                                    l_objFolderId.m_FolderType = (int)FolderType.Journal;
                                    break;
                                case "IPF.StickyNote":
                                    l_objFolderId.m_FolderType = (int)FolderType.StickyNote;
                                    break;
                                case "IPF.Task":
                                    l_objFolderId.m_FolderType = (int)FolderType.Task;
                                    break;
                                case "IPF.Note":
                                    l_objFolderId.m_FolderType = (int)FolderType.Mail;
                                    break;
                                default:
                                    l_objFolderId.m_FolderType = (int)FolderType.OtherFolder;
                                    break;
                            }
                        if ((null != eFolderItemsCompletion))
                        {
                            // Raises th Event to notify the completion of folder.
                            eFolderItemsCompletion(l_objFolderCompletion);
                        }
                        m_currentFolderCountInEDB++;
                        // Progress fills the 50 to 100 percent band in integer math. With 20
                        // folders counted and the 5th finished, 5*50/20 = 12, so 62 is reported. A
                        // total of zero makes the division throw, and the catch logs it.
                        int l_progress = ((m_currentFolderCountInEDB * 50) / m_totalFoldersInEDB);
                        if (null != eGetPercentage)
                            eGetPercentage(50 + l_progress);
                    }
                    catch (System.Exception p_e)
                    {
                        ObjectHolder.m_objLogFile.Error(p_e.Message);
                        ObjectHolder.m_objLogFile.Error(p_e.StackTrace.ToString());

                    }

                }
            }
            catch (Exception p_e)
            {
                ObjectHolder.m_objLogFile.Error(p_e.Message);
                ObjectHolder.m_objLogFile.Error(p_e.StackTrace.ToString());
            }
            finally
            {
                l_ThreadParams = null;
            }

        }

        /// <summary>
        /// Builds a Folder for an EdbFolder, sets its type from the container class on both the
        /// folder and its ID, and raises eGetFolder. During an advance scan, if a completion record
        /// for this folder was stored earlier, eFolderItemsCompletion is raised with it right after
        /// the folder, so subscribers get the folder before its item count. Nothing happens without
        /// an eGetFolder subscriber or after a stop request.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void raiseFolderEvent(EdbFolder p_edbFolder, string p_mailboxID, string p_mailboxName, string p_parentFolderId)
        {
            TORTEZA.SysMessagingItems.Folder l_objFolder = null;
            ClsFolderCompletion l_objFolderCompletion = null;
            try
            {
                if (m_appVariables.isStopEventRaised)
                    return;

                if (null != eGetFolder)
                {
                    // The folder is identified by this reader's GUID, the given mailbox ID and the
                    // folder's own ID; the system-folder flag is copied from the EdbFolder.
                    l_objFolder = new TORTEZA.SysMessagingItems.Folder(new FolderID(m_ReaderGuid.ToString(), p_mailboxID, p_edbFolder.strFolderID), p_mailboxName, p_parentFolderId, p_edbFolder.strFolderName, p_edbFolder.IsSystemFolder);

                    l_objFolder.m_folderPath = p_edbFolder.FolderPath;

                    // Unknown and null container classes both map to Mail, the same as in
                    // SetFolderTypeInFolderID.
                    switch (p_edbFolder.strContainerClass)
                    {
                        case "IPF.Appointment":
                            l_objFolder.m_FolderType = FolderType.Meeting_Request;
                            l_objFolder.m_objFolderID.m_FolderType = (int)FolderType.Meeting_Request;
                            break;
                        case "IPF.Contact":
                            l_objFolder.m_FolderType = FolderType.Contact;
                            l_objFolder.m_objFolderID.m_FolderType = (int)FolderType.Contact;
                            break;
                        case "IPF.Journal":
                            l_objFolder.m_FolderType = FolderType.Journal;
                            l_objFolder.m_objFolderID.m_FolderType = (int)FolderType.Journal;
                            break;
                        case "IPF.StickyNote":
                            l_objFolder.m_FolderType = FolderType.StickyNote;
                            l_objFolder.m_objFolderID.m_FolderType = (int)FolderType.StickyNote;
                            break;
                        case "IPF.Task":
                            l_objFolder.m_FolderType = FolderType.Task;
                            l_objFolder.m_objFolderID.m_FolderType = (int)FolderType.Task;
                            break;
                        default:
                            l_objFolder.m_FolderType = FolderType.Mail;
                            l_objFolder.m_objFolderID.m_FolderType = (int)FolderType.Mail;
                            break;
                    }
                    eGetFolder(l_objFolder);

                    if (m_appVariables.m_HashFolderIdNdItemCount.ContainsKey(p_edbFolder.strFolderID))
                    {
                        if (m_appVariables.m_bIsAdvanceScan)
                        {
                            l_objFolderCompletion = new ClsFolderCompletion();
                            l_objFolderCompletion = (ClsFolderCompletion)m_appVariables.m_HashFolderIdNdItemCount[p_edbFolder.strFolderID];
                            if ((null != eFolderItemsCompletion))
                                eFolderItemsCompletion(l_objFolderCompletion);
                        }
                    }
                }
            }
            catch (Exception p_e)
            {
                ObjectHolder.m_objLogFile.Error(p_e.Message);
                ObjectHolder.m_objLogFile.Error(p_e.StackTrace.ToString());
            }
            finally
            {
                l_objFolder = null;
                l_objFolderCompletion = null;
            }

        }

        /// <summary>
        /// Forwards an object to eGetFolder subscribers and logs any exception they throw. Unlike
        /// the mailbox forwarder below, it does not check the stop flag.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void f_objFolderTab_eGetFolder(object p_obj)
        {

            try
            {
                if (null != eGetFolder) eGetFolder(p_obj);
            }
            catch (Exception p_e)
            {
                ObjectHolder.m_objLogFile.Error(p_e.Message);
                ObjectHolder.m_objLogFile.Error(p_e.StackTrace);
            }

        }

        /// <summary>
        /// Forwards an object to eGetMailbox subscribers unless a stop was requested. Exceptions
        /// thrown by subscribers are logged here and not passed on.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void f_objMailboxTab_eGetMailbox(object p_obj)
        {
            try
            {
                if (m_appVariables.isStopEventRaised)
                    return;

                if (eGetMailbox != null) eGetMailbox(p_obj);
            }
            catch (Exception p_e)
            {
                ObjectHolder.m_objLogFile.Error(p_e.Message);
                ObjectHolder.m_objLogFile.Error(p_e.StackTrace);
            }

        }
        #endregion

        /// <summary>
        /// Subscribed to the helper's updateScanStatus by Scan. It passes the percentage on to
        /// eGetPercentage and ignores any exception a subscriber throws.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void EdbEngine_UpdateScanStatus(int p_intPer)
        {
            try
            {
                if(null != eGetPercentage)eGetPercentage(p_intPer);
            }
            catch (Exception p_e)
            {
                
            }
        }

        /// <summary>
        /// Stamps a journal item with a JournalID for this reader, mailbox, folder and message,
        /// sets its folder path and folder type, then raises eventJournalFound only when the scan
        /// object asks for journals. With no subscriber, or after a stop request, the item is left
        /// untouched.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void raiseJournalEvent(string p_mailboxID, string p_folderId, string p_messageID, JournalItem p_JournalItem, string p_folderPath, string p_containerClass)
        {
            try
            {
                if (m_appVariables.isStopEventRaised)
                    return;

                if (null != eventJournalFound)
                {
                    p_JournalItem.Journal_ID = new JournalID(m_ReaderGuid.ToString(), p_mailboxID, p_folderId, p_messageID);
                    p_JournalItem.FolderPath = p_folderPath;

                    TORTEZA.SysMessagingItems.FolderID l_objFolderId = ((TORTEZA.SysMessagingItems.GenericItemID)(p_JournalItem.Journal_ID)).m_objFolderID;
                    SetFolderTypeInFolderID(ref l_objFolderId, p_containerClass);

                    if ((null != m_appVariables.m_oScanObject) && (m_appVariables.m_oScanObject.m_bJournal))
                        if (null != eventJournalFound) eventJournalFound(p_JournalItem);
                }
            }
            catch (Exception p_e)
            {
                ObjectHolder.m_objLogFile.Error(p_e.Message);
                ObjectHolder.m_objLogFile.Error(p_e.StackTrace.ToString());
            }
        }

        /// <summary>
        /// Note counterpart of raiseJournalEvent. The NoteID, folder path and folder type are set
        /// whenever a subscriber exists, and the event fires only when the scan object's m_bNote is
        /// set.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void raiseNoteEvent(string p_mailboxID, string p_folderId, string p_messageID, NoteItem p_NoteItem, string p_folderPath, string p_containerClass)
        {
            try
            {
                if (m_appVariables.isStopEventRaised)
                    return;

                if (null != eventNoteFound)
                {
                    p_NoteItem.Note_ID = new NoteID(m_ReaderGuid.ToString(), p_mailboxID, p_folderId, p_messageID );
                    p_NoteItem.FolderPath = p_folderPath;
                    TORTEZA.SysMessagingItems.FolderID l_objFolderId = ((TORTEZA.SysMessagingItems.GenericItemID)(p_NoteItem.Note_ID)).m_objFolderID;
                    SetFolderTypeInFolderID(ref l_objFolderId, p_containerClass);

                    if ((null != m_appVariables.m_oScanObject) && (m_appVariables.m_oScanObject.m_bNote))
                        if (null != eventNoteFound) eventNoteFound(p_NoteItem);
                }
            }
            catch (Exception p_e)
            {
                ObjectHolder.m_objLogFile.Error(p_e.Message);
                ObjectHolder.m_objLogFile.Error(p_e.StackTrace.ToString());
            }
        }

        /// <summary>
        /// Task counterpart of raiseJournalEvent, gated by the scan object's m_bTask flag. The
        /// folder type is written through the new TaskID's FolderID.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void raiseTaskEvent(string p_mailboxID, string p_folderId, string p_messageID,
           TaskItem p_TaskItem, string p_folderPath, string p_containerClass)
        {
            try
            {
                if (m_appVariables.isStopEventRaised)
                    return;

                if (null != eventTaskFound)
                {
                    p_TaskItem.Task_ID = new TaskID(m_ReaderGuid.ToString(), p_mailboxID, p_folderId, p_messageID );
                    p_TaskItem.FolderPath = p_folderPath;
                    TORTEZA.SysMessagingItems.FolderID l_objFolderId = ((TORTEZA.SysMessagingItems.GenericItemID)(p_TaskItem.Task_ID)).m_objFolderID;
                    SetFolderTypeInFolderID(ref l_objFolderId, p_containerClass);

                    if ((null != m_appVariables.m_oScanObject) && (m_appVariables.m_oScanObject.m_bTask))
                        if (null != eventTaskFound) eventTaskFound(p_TaskItem);
                }
            }
            catch (Exception p_e)
            {
                ObjectHolder.m_objLogFile.Error(p_e.Message);
                ObjectHolder.m_objLogFile.Error(p_e.StackTrace.ToString());
            }
        }

        /// <summary>
        /// Calendar counterpart of raiseJournalEvent, gated by m_bCalendar. It stamps the item with
        /// a fresh AppointmentID, replacing any ID the reader set.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void raiseCalendarEvent(string p_mailboxID, string p_folderId,
            string p_messageID, AppointmentItem p_CalItem, string p_folderPath, string p_containerClass)
        {
            try
            {
                if (m_appVariables.isStopEventRaised)
                    return;

                if (null != eventCalendarFound)
                {
                    p_CalItem.Appointment_ID = new AppointmentID(m_ReaderGuid.ToString(), p_mailboxID, p_folderId, p_messageID);
                    p_CalItem.FolderPath = p_folderPath;
                    TORTEZA.SysMessagingItems.FolderID l_objFolderId = ((TORTEZA.SysMessagingItems.GenericItemID)(p_CalItem.Appointment_ID)).m_objFolderID;
                    SetFolderTypeInFolderID(ref l_objFolderId, p_containerClass);

                    if ((null != m_appVariables.m_oScanObject) && (m_appVariables.m_oScanObject.m_bCalendar))
                        if (null != eventCalendarFound) eventCalendarFound(p_CalItem);
                }
            }
            catch (Exception p_e)
            {
                ObjectHolder.m_objLogFile.Error(p_e.Message);
                ObjectHolder.m_objLogFile.Error(p_e.StackTrace.ToString());
            }
        }

        

        /// <summary>
        /// Contact counterpart of raiseJournalEvent, gated by m_bContact. The folder path goes into
        /// FoldePath.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void raiseContactEvent(string p_mailboxID, string p_folderId,string p_messageID,
            ContactItem p_ContactItem, string p_folderPath, string p_containerClass)
        {
            try
            {
                if (m_appVariables.isStopEventRaised)
                    return;

                if (null != eventContactFound)
                {
                    p_ContactItem.Contact_ID = new ContactID(m_ReaderGuid.ToString(), p_mailboxID, p_folderId, p_messageID);
                    p_ContactItem.FoldePath = p_folderPath;
                    TORTEZA.SysMessagingItems.FolderID l_objFolderId = ((TORTEZA.SysMessagingItems.GenericItemID)(p_ContactItem.Contact_ID)).m_objFolderID;
                    SetFolderTypeInFolderID(ref l_objFolderId, p_containerClass);

                    if ((null != m_appVariables.m_oScanObject) && (m_appVariables.m_oScanObject.m_bContact))
                        if (null != eventContactFound) eventContactFound(p_ContactItem);
                    
                }
            }
            catch (Exception p_e)
            {
                ObjectHolder.m_objLogFile.Error(p_e.Message);
                ObjectHolder.m_objLogFile.Error(p_e.StackTrace.ToString());
            }
        }

        /// <summary>
        /// Distribution-list counterpart. The item is stamped with a DistributionListID, folder
        /// path and type when eventContactFound has a subscriber, and eventDistListFound is raised
        /// when the scan object's m_bDistList is set and that event has a subscriber.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void raiseDistListEvent(string p_mailboxID,string p_folderId, string p_messageID,
            DistListItem p_ContactItem, string p_folderPath, string p_containerClass)
        {
            try
            {
                if (m_appVariables.isStopEventRaised)
                    return;

                if (null != eventContactFound)
                {
                    p_ContactItem.DistList_ID = new DistributionListID(m_ReaderGuid.ToString(), p_mailboxID,p_folderId, p_messageID);
                    p_ContactItem.FolderPath = p_folderPath;
                    TORTEZA.SysMessagingItems.FolderID l_objFolderId = ((TORTEZA.SysMessagingItems.GenericItemID)(p_ContactItem.DistList_ID)).m_objFolderID;
                    SetFolderTypeInFolderID(ref l_objFolderId, p_containerClass);

                    if ((null != m_appVariables.m_oScanObject) && (m_appVariables.m_oScanObject.m_bDistList))
                        if (null != eventDistListFound) eventDistListFound(p_ContactItem);

                }
            }
            catch (Exception p_e)
            {
                ObjectHolder.m_objLogFile.Error(p_e.Message);
                ObjectHolder.m_objLogFile.Error(p_e.StackTrace.ToString());
            }
        }

        /// <summary>
        /// Finishes a mail found during a folder read and delivers it. When .eml generation is on,
        /// the mail is first written to p_emlFilePath. It then gets its MailID, .eml path, folder
        /// path, folder type and MD5. It is raised only when the scan object wants mail, and, when
        /// the get parameters carry an email filter, only if applyFilter accepts it. A filter
        /// exception is logged, and that mail is not raised.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void raiseEmailEvent(string p_mailboxID, string p_folderId, string p_messageID,
            TORTEZA.SysMessagingItems.Mail p_emailItem, string p_emlFilePath, string p_folderPath, string p_containerClass, TORTEZA.MailExaminerCommon.GetParams p_objGetParams)
        {
            MailManipulator l_objMailHelper = null;
            TORTEZA.SysReader2Helper.SysReader2CommanMethods l_objSysReader2Helper = null;
            bool l_isFilterSatisfied = false;
            try
            {
                if (m_appVariables.isStopEventRaised)
                    return;

                if (null != p_emailItem)
                {
                    // The path was built by processMail under the same flag, so with generation on
                    // it is never empty here.
                    if (m_appVariables.m_generateEmlFile)
                    {
                        MailManipulator l_objEMLHandler = new MailManipulator();
                        if (null != p_emailItem) l_objEMLHandler.convertEmailItemToEml(ref p_emailItem, p_emlFilePath, m_strDestFolderPath);
                    }
                    p_emailItem.m_objMailID = new MailID(m_ReaderGuid.ToString(), p_mailboxID, p_folderId, p_messageID);
                    p_emailItem.m_strEMLFilePath = p_emlFilePath;
                    p_emailItem.m_strFolderPath = p_folderPath;

                    TORTEZA.SysMessagingItems.FolderID l_objFolderId = ((TORTEZA.SysMessagingItems.GenericItemID)(p_emailItem.m_objMail_ID)).m_objFolderID;
                    SetFolderTypeInFolderID(ref l_objFolderId, p_containerClass);
                    l_objMailHelper = new MailManipulator();

                    // The MD5 is computed after the ID and paths are set and before the filter, so
                    // rejected mails are hashed too.
                    if (null != p_emailItem) p_emailItem.MD5 = l_objMailHelper.GetMD5Value(p_emailItem);
                    l_objMailHelper = null;

                    if ((null != m_appVariables.m_oScanObject) && (m_appVariables.m_oScanObject.m_bMail))
                    {
                        // With parameters but without the email-filter flag, the mail is raised
                        // unfiltered. With no parameters, or no object filter, it goes straight to
                        // the else branch and is raised.
                        if (null != p_objGetParams && null != p_objGetParams.ObjectFilter)
                        {
                            try
                            {
                                if (null != p_emailItem && null != p_objGetParams && null != p_objGetParams.ObjectFilter && p_objGetParams.ObjectFilter.bIsEmailFilter)
                                {
                                    l_objSysReader2Helper = new SysReader2CommanMethods();
                                    l_objSysReader2Helper.applyFilter(ref l_isFilterSatisfied, p_objGetParams, p_emailItem, MailItemType.Mail);
                                    if (l_isFilterSatisfied)
                                    {
                                        if (null != eGetMail) eGetMail(p_emailItem);
                                    }

                                }
                                else
                                    if (null != eGetMail) eGetMail(p_emailItem);
                            }
                            catch (Exception p_e)
                            {
                                ObjectHolder.m_objLogFile.Error(p_e.Message + "[GetMail:ApplyFilter]");
                                ObjectHolder.m_objLogFile.Error(p_e.StackTrace.ToString());
                            }
                            finally
                            {
                                l_objSysReader2Helper = null;
                            }
                        }
                        else
                        {
                            if (null != eGetMail)
                                eGetMail(p_emailItem);
                        }
                    }
                }
            }
            catch (Exception p_e)
            {
                ObjectHolder.m_objLogFile.Error(p_e.Message);
                ObjectHolder.m_objLogFile.Error(p_e.StackTrace.ToString());
            }
        }

        /// <summary>
        /// Maps a folder container class to the folder type stored on a FolderID. IPF.Appointment
        /// becomes Meeting_Request; IPF.Contact, IPF.Journal, IPF.StickyNote and IPF.Task become
        /// their own types; anything else, including null, becomes Mail. Matching is exact and
        /// case-sensitive. Callers pass the FolderID held by an item's ID, so that shared object is
        /// what changes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void SetFolderTypeInFolderID(ref TORTEZA.SysMessagingItems.FolderID p_objFolderID, string p_containerClass)
        {
            try
            {
                switch (p_containerClass)
                {
                    case "IPF.Appointment":
                        p_objFolderID.m_FolderType = (int)FolderType.Meeting_Request;
                        break;
                    case "IPF.Contact":
                        p_objFolderID.m_FolderType = (int)FolderType.Contact;
                        break;
                    case "IPF.Journal":
                        p_objFolderID.m_FolderType = (int)FolderType.Journal;
                        break;
                    case "IPF.StickyNote":
                        p_objFolderID.m_FolderType = (int)FolderType.StickyNote;
                        break;
                    case "IPF.Task":
                        p_objFolderID.m_FolderType = (int)FolderType.Task;
                        break;
                    default:
                        p_objFolderID.m_FolderType = (int)FolderType.Mail;
                        break;
                }
            }
            catch (Exception p_e)
            {
                ObjectHolder.m_objLogFile.Error(p_e.Message);
                ObjectHolder.m_objLogFile.Error(p_e.StackTrace.ToString());
            }
        }

        /// <summary>
        /// Reads every row returned by the folder's GetFolderItems and processes it according to
        /// its Type, counting the items handled. Each kind is processed only when the shared scan
        /// object asks for it, so with no scan object nothing is processed or counted. After the
        /// loop, an advance scan of a large file commits the database transaction, an advance scan
        /// in progress reports the raw row count instead, and a large file drops the folder's
        /// cached view table.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private uint readFolderMessages(object p_threadDataObject)
        {
           
            var l_iMailListCount = (uint)0;
            EdbFolder l_edbFolder = null;
            TORTEZA.MailExaminerCommon.GetParams l_oGetParams = null;
            
            int l_dataRowCount = 0;
            
            object[] l_arrItemArray = null;
            System.Data.DataTable l_dtblResult=null;
            try
            {
                ThreadParams l_threadData = (ThreadParams)p_threadDataObject;
                l_edbFolder = l_threadData.edbFolder;
                l_oGetParams = l_threadData.objGetParams;

                if (null != l_edbFolder)
                {
                    if (m_appVariables.isStopEventRaised)
                        return l_iMailListCount;

                    l_dtblResult = l_edbFolder.GetFolderItems();
                    if (null != l_dtblResult) l_dataRowCount = l_dtblResult.Rows.Count;
                    if (null != l_dtblResult && null != l_dtblResult.Rows)
                    {
                        bool l_flag;
                        foreach (DataRow l_dataRow in l_dtblResult.Rows)
                        {
                            l_flag = false;
                            // Each row has its own try, so a failure is logged and the loop goes
                            // on with the next row.
                            try
                            {
                                if (m_appVariables.isStopEventRaised)
                                {
                                    break;
                                }

                                l_arrItemArray = l_dataRow.ItemArray;
                                // Rows whose first column, the item ID, is null or empty are
                                // skipped without being counted.
                                if ((null != l_arrItemArray[0]) && !String.IsNullOrEmpty(l_arrItemArray[0].ToString()))
                                {
                                    string l_class = (string)l_dataRow["Type"];
                                    if (!string.IsNullOrEmpty(l_class))
                                    {
                                        // The class is upper-cased before matching, so "IPM.Note"
                                        // and "ipm.note" both go to mail. IPM.POST is read as
                                        // mail, IPM.ACTIVITY as journal, and distribution lists go
                                        // through processContact. Classes such as
                                        // "REPORT.IPM.Note.NDR" fall to the default branch and are
                                        // read as mail.
                                        switch (l_class.ToUpper())
                                        {
                                            case "IPF.NOTE":
                                            case "IPM.NOTE":
                                            case "IPM.POST":
                                                if ((null != m_appVariables.m_oScanObject) && (m_appVariables.m_oScanObject.m_bMail))
                                                    l_flag = processMail(l_edbFolder, l_dataRow, l_oGetParams);

                                                if (l_flag) l_iMailListCount++;
                                                break;
                                            case "IPF.APPOINTMENT":
                                            case "IPM.APPOINTMENT":
                                                if ((null != m_appVariables.m_oScanObject) && (m_appVariables.m_oScanObject.m_bCalendar))
                                                    l_flag = processCalendar(l_edbFolder, l_dataRow);

                                                if (l_flag) l_iMailListCount++;
                                                break;
                                            case "IPM.DISTLIST":
                                            case "IPF.CONTACT":
                                            case "IPM.CONTACT":
                                            case "IPM.DistList":
                                                if ((null != m_appVariables.m_oScanObject) && (m_appVariables.m_oScanObject.m_bContact))
                                                    l_flag = processContact(l_edbFolder, l_dataRow);

                                                if (l_flag) l_iMailListCount++;
                                                break;
                                            case "IPF.STICKYNOTE":
                                            case "IPM.STICKYNOTE":
                                                if ((null != m_appVariables.m_oScanObject) && (m_appVariables.m_oScanObject.m_bNote))
                                                    l_flag = processStickyNote(l_edbFolder, l_dataRow);

                                                if (l_flag) l_iMailListCount++;
                                                break;
                                            case "IPM.ACTIVITY":
                                            case "IPF.JOURNAL":
                                            case "IPM.JOURNAL":
                                                if ((null != m_appVariables.m_oScanObject) && (m_appVariables.m_oScanObject.m_bJournal))
                                                    l_flag = processJournal(l_edbFolder, l_dataRow);

                                                if (l_flag) l_iMailListCount++;
                                                break;
                                            case "IPF.TASK":
                                            case "IPM.TASK":
                                                if ((null != m_appVariables.m_oScanObject) && (m_appVariables.m_oScanObject.m_bTask))
                                                    l_flag = processTask(l_edbFolder, l_dataRow);

                                                if (l_flag) l_iMailListCount++;
                                                break;
                                            default:
                                                if ((null != m_appVariables.m_oScanObject) && (m_appVariables.m_oScanObject.m_bMail))
                                                l_flag = processMail(l_edbFolder, l_dataRow, l_oGetParams);

                                                if (l_flag) l_iMailListCount++;
                                                break;
                                        } // end of switch
                                    }
                                    else
                                    {
                                        // A row whose Type is empty is read as mail when mail is
                                        // wanted.
                                        if ((null != m_appVariables.m_oScanObject) && (m_appVariables.m_oScanObject.m_bMail))
                                        {
                                            l_flag = processMail(l_edbFolder, l_dataRow, l_oGetParams);

                                            if (l_flag)
                                                l_iMailListCount++;
                                        }
                                    }
                                }
                                l_arrItemArray = null;
                            }
                            catch (Exception p_e)
                            {
                                ObjectHolder.m_objLogFile.Error(p_e.Message);
                                ObjectHolder.m_objLogFile.Error(p_e.StackTrace.ToString());
                            }
                        }
                    }
                    // Rows written during a large-file advance scan are committed in one
                    // transaction per folder, here, after the whole folder is read.
                    if (m_appVariables.m_bIsLargeFile && m_appVariables.m_bIsAdvanceScan)
                    {
                        
                       if (null != m_appVariables.dbManager)m_appVariables.dbManager.CommitTransaction();
                    }
                    // During an advance scan in progress the result is the number of rows read,
                    // not the number of items processed.
                    if (m_appVariables.m_bIsAdvanceScanInProgress)
                        l_iMailListCount = Convert.ToUInt16(l_dataRowCount);

                    // Dropping the cached table after reading keeps a large store from holding
                    // every folder's view table in memory; the next ID lookup loads it again.
                    if ((m_appVariables.m_bIsLargeFile))
                    {
                        if (l_edbFolder.m_dtabItems != null)
                        {
                            l_edbFolder.m_dtabItems.Rows.Clear();
                            l_edbFolder.m_dtabItems = null;
                        }
                        
                    }
                }
            }
            catch (Exception p_e)
            {

            }
            finally
            {
                l_dataRowCount = 0;
                l_arrItemArray = null;
                l_edbFolder = null;
                l_dtblResult = null;
            }
            return l_iMailListCount;
        }

        /// <summary>
        /// Array-based twin of the DataRow overload below. It builds a journal item from the item
        /// array, resolves embedded attachments, raises attachments with the JournalSingleParty
        /// class, then reports the item through raiseGenericMsgEvent. Returns true only when
        /// GetJournal succeeded and no stop arrived. Column 0 is the message ID.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool processJournal(EdbFolder p_edbFolder, object[] p_itemArray )
        {
            bool l_return = false;
            GenericMessageItem              l_mailItem          = null;
            EdbMessageOffset                l_edbMsgOffset      = null;
            System.Collections.ArrayList    l_attachOffsetList  = null;
            try
            {
                if (p_edbFolder.GetJournal(p_itemArray, out l_mailItem, out l_edbMsgOffset,
                                                                out l_attachOffsetList))
                {
                    if (m_appVariables.isStopEventRaised)
                        return false;
                    if(null != l_mailItem)
                        checkEmbededAttachment(ref l_mailItem);

                    if (null != l_attachOffsetList)
                    {
                        raiseAttachmentEventObj(l_mailItem, p_edbFolder.strMailboxId,
                                               p_edbFolder.strFolderID, p_itemArray[0].ToString(), l_attachOffsetList, TORTEZA.SysMessagingItems.IPMClassType.JournalSingleParty, m_AttachFilter);
                    }
                    if (m_appVariables.isStopEventRaised)
                        return false;
                    raiseGenericMsgEvent(p_edbFolder, p_itemArray, string.Empty, l_mailItem, l_edbMsgOffset, null);

                    l_return = true;
                }
            }
            catch (Exception p_e)
            {
                ObjectHolder.m_objLogFile.Error(p_e.Message);
                ObjectHolder.m_objLogFile.Error(p_e.StackTrace.ToString());
            }
           
            return l_return;
        }

        /// <summary>
        /// Handles one journal row for readFolderMessages. The stop flag is checked both before
        /// attachments and before the item event, so a stop between the two leaves the attachments
        /// raised but the item unreported and uncounted.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool processJournal(EdbFolder p_edbFolder, DataRow p_dataRow)
        {
            bool l_ret = false;
            GenericMessageItem              l_mailItem          = null ;
            EdbMessageOffset                l_edbMsgOffset      = null;
            System.Collections.ArrayList    l_attachOffsetList  = null;
            try
            {
                if (p_edbFolder.GetJournal(p_dataRow, out l_mailItem, out l_edbMsgOffset,
                                                                out l_attachOffsetList))
                {
                    if (m_appVariables.isStopEventRaised)
                        return false;
                    // Resolving embedded attachments first fills m_embededAttachmentOffset, which
                    // the attachment event copies into the master hash for embedded entries.
                    if(null != l_mailItem)
                        checkEmbededAttachment(ref l_mailItem);

                    if (null != l_attachOffsetList)
                    {
                        raiseAttachmentEventObj(l_mailItem, p_edbFolder.strMailboxId,
                                               p_edbFolder.strFolderID, p_dataRow.ItemArray[0].ToString(), l_attachOffsetList, TORTEZA.SysMessagingItems.IPMClassType.JournalSingleParty, m_AttachFilter);
                    }
                    if (m_appVariables.isStopEventRaised)
                        return false;
                    raiseGenericMsgEvent(p_edbFolder, p_dataRow.ItemArray,string.Empty, l_mailItem, l_edbMsgOffset, null);

                    l_ret = true;
                }
            }
            catch (Exception p_e)
            {
                ObjectHolder.m_objLogFile.Error(p_e.Message);
                ObjectHolder.m_objLogFile.Error(p_e.StackTrace.ToString());
            }
            return l_ret;
        }

        /// <summary>
        /// Array-based sticky-note handler, the same as processJournal with the StickyNote class. A
        /// false result from GetNote means nothing is raised and false is returned.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool processStickyNote(EdbFolder p_edbFolder, object[] p_itemArray)
        {
            bool l_ret = false;
            GenericMessageItem              l_mailItem          = null;
            EdbMessageOffset                l_edbMsgOffset      = null;
            System.Collections.ArrayList    l_attachOffsetList  = null;
            try
            {
                if (p_edbFolder.GetNote(p_itemArray, out l_mailItem, out l_edbMsgOffset,
                                                                out l_attachOffsetList))
                {
                    if (m_appVariables.isStopEventRaised)
                        return false;
                    if (null != l_mailItem)
                        checkEmbededAttachment(ref l_mailItem);

                    if (null != l_attachOffsetList)
                    {
                        raiseAttachmentEventObj(l_mailItem, p_edbFolder.strMailboxId,
                                               p_edbFolder.strFolderID, p_itemArray[0].ToString(), l_attachOffsetList, TORTEZA.SysMessagingItems.IPMClassType.StickyNote, m_AttachFilter);
                    }
                    if (m_appVariables.isStopEventRaised)
                        return false;
                    raiseGenericMsgEvent(p_edbFolder, p_itemArray,string.Empty, l_mailItem, l_edbMsgOffset, null);

                    l_ret = true;
                }
            }
            catch (Exception p_e)
            {
                ObjectHolder.m_objLogFile.Error(p_e.Message);
                ObjectHolder.m_objLogFile.Error(p_e.StackTrace.ToString());
            }
            finally
            {
            }

            return l_ret;
        }

        /// <summary>
        /// Row-based sticky-note handler used by readFolderMessages. Attachments are raised before
        /// the note itself, and raiseGenericMsgEvent stores the note's message offset.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool processStickyNote(EdbFolder p_edbFolder, DataRow p_DataRow)
        {
            bool l_ret = false;
            GenericMessageItem              l_mailItem = null;
            EdbMessageOffset                l_edbMsgOffset =null;
            System.Collections.ArrayList    l_attachOffsetList=null;
            try
            {
                if (p_edbFolder.GetNote(p_DataRow, out l_mailItem, out l_edbMsgOffset,
                                                                out l_attachOffsetList))
                {
                    if (m_appVariables.isStopEventRaised)
                        return false;
                    if (null != l_mailItem)
                        checkEmbededAttachment(ref l_mailItem);

                    if (null != l_attachOffsetList)
                    {
                        raiseAttachmentEventObj(l_mailItem, p_edbFolder.strMailboxId,
                                               p_edbFolder.strFolderID, p_DataRow.ItemArray[0].ToString(), l_attachOffsetList, TORTEZA.SysMessagingItems.IPMClassType.StickyNote, m_AttachFilter);
                    }
                    if (m_appVariables.isStopEventRaised)
                        return false;
                    raiseGenericMsgEvent(p_edbFolder, p_DataRow.ItemArray,string.Empty, l_mailItem, l_edbMsgOffset, null);

                    l_ret = true;
                }
            }
            catch (Exception p_e)
            {
                ObjectHolder.m_objLogFile.Error(p_e.Message);
                ObjectHolder.m_objLogFile.Error(p_e.StackTrace.ToString());
            }
            finally
            {
            }

            return l_ret;
        }

        /// <summary>
        /// Array-based task handler with the same order as the others: build, resolve embedded
        /// attachments, raise attachments with the Task class, then raise the item and store its
        /// offset.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool processTask(EdbFolder p_edbFolder, object[] p_itemArray)
        {
            bool l_ret = false;
            GenericMessageItem              l_mailItem           = null;
            EdbMessageOffset                l_edbMsgOffset       = null;
            System.Collections.ArrayList    l_attachOffsetList   = null;
            try
            {
                if (p_edbFolder.GetTask(p_itemArray, out l_mailItem, out l_edbMsgOffset,
                                                                out l_attachOffsetList))
                {
                    if (m_appVariables.isStopEventRaised)
                        return false;
                    if (null != l_mailItem)
                        checkEmbededAttachment(ref l_mailItem);

                    if (null != l_attachOffsetList)
                    {
                      
                            raiseAttachmentEventObj(l_mailItem, p_edbFolder.strMailboxId,
                                                   p_edbFolder.strFolderID, p_itemArray[0].ToString(), l_attachOffsetList, TORTEZA.SysMessagingItems.IPMClassType.Task, m_AttachFilter);
                       
                    }
                    if (m_appVariables.isStopEventRaised)
                        return false;
                    raiseGenericMsgEvent(p_edbFolder, p_itemArray,string.Empty, l_mailItem, l_edbMsgOffset, null);

                    l_ret = true;
                }
            }
            catch (Exception p_e)
            {
                ObjectHolder.m_objLogFile.Error(p_e.Message);
                ObjectHolder.m_objLogFile.Error(p_e.StackTrace.ToString());
            }
            finally
            {
            }

            return l_ret;
        }

        /// <summary>
        /// Row-based task handler used by readFolderMessages. It returns true once the item has
        /// been passed to raiseGenericMsgEvent, even if the scan object then suppresses the task
        /// event.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool processTask(EdbFolder p_edbFolder, DataRow p_DataRow)
        {
            bool l_ret = false;
            GenericMessageItem              l_mailItem = null;
            EdbMessageOffset                l_edbMsgOffset = null;
            System.Collections.ArrayList    l_attachOffsetList = null;

            try
            {
                if (p_edbFolder.GetTask(p_DataRow, out l_mailItem, out l_edbMsgOffset,
                                                                out l_attachOffsetList))
                {
                    if (m_appVariables.isStopEventRaised)
                        return false;

                    if (null != l_mailItem)
                        checkEmbededAttachment(ref l_mailItem);

                    if (null != l_attachOffsetList)
                    {
                        raiseAttachmentEventObj(l_mailItem, p_edbFolder.strMailboxId,
                                               p_edbFolder.strFolderID, p_DataRow.ItemArray[0].ToString(), l_attachOffsetList, TORTEZA.SysMessagingItems.IPMClassType.Task, m_AttachFilter);
                    }
                    if (m_appVariables.isStopEventRaised)
                        return false;
                    raiseGenericMsgEvent(p_edbFolder, p_DataRow.ItemArray,string.Empty, l_mailItem, l_edbMsgOffset, null);

                    l_ret = true;
                }
            }
            catch (Exception p_e)
            {
                ObjectHolder.m_objLogFile.Error(p_e.Message);
                ObjectHolder.m_objLogFile.Error(p_e.StackTrace.ToString());
            }
            finally
            {
            }

            return l_ret;
        }

        /// <summary>
        /// Array-based calendar handler. Besides the usual steps it writes an .ics file when both
        /// .eml and ICS generation are on and the item is an AppointmentItem. The appointment
        /// reference is taken before embedded attachments are resolved, but it points to the same
        /// object.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool processCalendar(EdbFolder p_edbFolder, object[] p_itemArray)
        {
            bool l_ret = false;
            GenericMessageItem              l_mailItem = null;
            EdbMessageOffset                l_edbMsgOffset = null;
            System.Collections.ArrayList    l_attachOffsetList = null;
            try
            {
                if (p_edbFolder.GetCalendar(p_itemArray, out l_mailItem, out l_edbMsgOffset,
                                                                out l_attachOffsetList))
                {
                    if (m_appVariables.isStopEventRaised)
                        return false;
                    TORTEZA.SysMessagingItems.AppointmentItem l_objAppointment = l_mailItem as TORTEZA.SysMessagingItems.AppointmentItem;
                    if (null != l_mailItem)
                        checkEmbededAttachment(ref l_mailItem);

                    if (m_appVariables.m_generateEmlFile && null != l_objAppointment && m_appVariables.m_generateICSFile)
                    {
                        TORTEZA.SysReader2Helper.SysReader2CommanMethods l_obj1 = new TORTEZA.SysReader2Helper.SysReader2CommanMethods();
                        l_obj1.CreateIcsFile(ref l_objAppointment, m_strDestFolderPath);
                        l_obj1 = null;
                    }
                    if (null != l_attachOffsetList)
                    {
                        
                            raiseAttachmentEventObj(l_mailItem, p_edbFolder.strMailboxId,
                                                   p_edbFolder.strFolderID, p_itemArray[0].ToString(), l_attachOffsetList, TORTEZA.SysMessagingItems.IPMClassType.Appointment, m_AttachFilter);
                        
                    }
                    if (m_appVariables.isStopEventRaised)
                        return false;
                    raiseGenericMsgEvent(p_edbFolder, p_itemArray, string.Empty, l_mailItem, l_edbMsgOffset, null);

                    l_ret = true;
                }
            }
            catch (Exception p_e)
            {
                ObjectHolder.m_objLogFile.Error(p_e.Message);
                ObjectHolder.m_objLogFile.Error(p_e.StackTrace.ToString());
            }
            finally
            {
            }

            return l_ret;
        }

        /// <summary>
        /// Row-based calendar handler used by readFolderMessages. The .ics file, when enabled, is
        /// written before any attachment or item event is raised.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool processCalendar(EdbFolder p_edbFolder, DataRow p_dataRow)
        {
            bool l_ret = false;
            GenericMessageItem              l_mailItem = null;
            EdbMessageOffset                l_edbMsgOffset = null;
            System.Collections.ArrayList    l_attachOffsetList = null;
            try
            {
                if (p_edbFolder.GetCalendar(p_dataRow, out l_mailItem, out l_edbMsgOffset,
                                                                out l_attachOffsetList))
                {
                    if (m_appVariables.isStopEventRaised)
                        return false;

                    TORTEZA.SysMessagingItems.AppointmentItem l_objAppointment = l_mailItem as TORTEZA.SysMessagingItems.AppointmentItem;
                    if (null != l_mailItem)
                        checkEmbededAttachment(ref l_mailItem);

                    
                    // Both shared flags must be on. m_generateEmlFile is set by Scan in recovery
                    // mode or by getFolder; m_generateICSFile is not set in this class.
                    if (m_appVariables.m_generateEmlFile && null != l_objAppointment && m_appVariables.m_generateICSFile)
                    {
                        TORTEZA.SysReader2Helper.SysReader2CommanMethods l_obj1 = new TORTEZA.SysReader2Helper.SysReader2CommanMethods();
                        l_obj1.CreateIcsFile(ref l_objAppointment, m_strDestFolderPath);
                        l_obj1 = null;
                    }
                    if (null != l_attachOffsetList)
                    {
                        
                            raiseAttachmentEventObj(l_mailItem, p_edbFolder.strMailboxId,
                                                  p_edbFolder.strFolderID, p_dataRow.ItemArray[0].ToString(), l_attachOffsetList, TORTEZA.SysMessagingItems.IPMClassType.Appointment, m_AttachFilter);
                        
                    }
                    if (m_appVariables.isStopEventRaised)
                        return false;
                    raiseGenericMsgEvent(p_edbFolder, p_dataRow.ItemArray,string.Empty, l_mailItem, l_edbMsgOffset, null);

                    l_ret = true;
                }
                else
                {
                  
                }
            }
            catch (Exception p_e)
            {
                ObjectHolder.m_objLogFile.Error(p_e.Message);
                ObjectHolder.m_objLogFile.Error(p_e.StackTrace.ToString());
            }
            finally
            {
            }

            return l_ret;
        }

        /// <summary>
        /// Array-based contact handler. The row may hold a contact or a distribution list;
        /// raiseGenericMsgEvent tells them apart by the item's runtime type.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool processContact(EdbFolder p_edbFolder, object[] p_itemArray)
        {
            bool l_ret = false;
            GenericMessageItem              l_mailItem = null;
            EdbMessageOffset                l_edbMsgOffset = null;
            System.Collections.ArrayList    l_attachOffsetList = null;
            try
            {
                if (p_edbFolder.GetContact(p_itemArray, out l_mailItem,
                                                                out l_edbMsgOffset,out l_attachOffsetList))
                {
                    if (m_appVariables.isStopEventRaised)
                        return false;
                    if (null != l_mailItem)
                        checkEmbededAttachment(ref l_mailItem);

                    if (null != l_attachOffsetList)
                    {
                            raiseAttachmentEventObj(l_mailItem, p_edbFolder.strMailboxId,
                                                   p_edbFolder.strFolderID, p_itemArray[0].ToString(), l_attachOffsetList,IPMClassType.Contact, m_AttachFilter);
                    }
                    if (m_appVariables.isStopEventRaised)
                        return false;
                        raiseGenericMsgEvent(p_edbFolder, p_itemArray, string.Empty, l_mailItem, l_edbMsgOffset, null);

                    l_ret = true;
                }
            }
            catch (Exception p_e)
            {
                ObjectHolder.m_objLogFile.Error(p_e.Message);
                ObjectHolder.m_objLogFile.Error(p_e.StackTrace.ToString());
            }
            finally
            {
            }

            return l_ret;
        }

        /// <summary>
        /// Row-based contact handler used by readFolderMessages for both contact and
        /// distribution-list rows.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool processContact(EdbFolder p_edbFolder, DataRow p_dataRow)
        {
            bool l_ret = false;
            GenericMessageItem              l_mailItem = null;
            EdbMessageOffset                l_edbMsgOffset = null;
            System.Collections.ArrayList    l_attachOffsetList = null;
            try
            {
                if (p_edbFolder.GetContact(p_dataRow, out l_mailItem,
                                                                  out l_edbMsgOffset,out l_attachOffsetList))
                {
                    if (m_appVariables.isStopEventRaised)
                        return false;
                    if (null != l_mailItem)
                        checkEmbededAttachment(ref l_mailItem);

                    if (null != l_attachOffsetList)
                    {
                            raiseAttachmentEventObj(l_mailItem, p_edbFolder.strMailboxId,
                                                  p_edbFolder.strFolderID, p_dataRow.ItemArray[0].ToString(), l_attachOffsetList, IPMClassType.Contact, m_AttachFilter);
                    }
                    if (m_appVariables.isStopEventRaised)
                        return false;
                    raiseGenericMsgEvent(p_edbFolder, p_dataRow.ItemArray,string.Empty, l_mailItem, l_edbMsgOffset, null);

                    l_ret = true;
                }
            }
            catch (Exception p_e)
            {
                ObjectHolder.m_objLogFile.Error(p_e.Message);
                ObjectHolder.m_objLogFile.Error(p_e.StackTrace.ToString());
            }
            finally
            {
            }

            return l_ret;
        }

        /// <summary>
        /// Array-based mail handler. It builds the mail, computes the .eml path when generation is
        /// on, resolves embedded attachments, raises attachment events, then raises the mail
        /// through raiseGenericMsgEvent with the get parameters. Any exception gives false without
        /// logging.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool processMail(EdbFolder p_edbFolder, object[] p_itemArray, TORTEZA.MailExaminerCommon.GetParams p_objGetParams)
        {
            String l_emlFilePath = string.Empty;
            GenericMessageItem              l_mailItem = null;
            EdbMessageOffset                l_edbMsgOffset = null;
            System.Collections.ArrayList    l_attachOffsetList = null;
            bool l_ret = false;
            try
            {
                if (p_edbFolder.GetMessageAsObject(p_itemArray, true, out l_mailItem,
                                             out l_edbMsgOffset, out l_attachOffsetList))
                {
                    if (null != l_mailItem)
                    {
                        if (m_appVariables.m_generateEmlFile)
                            l_emlFilePath = m_strDestFolderPath + "\\" + m_ReaderGuid + "_" + p_itemArray[0].ToString() + ".eml";

                        if (m_appVariables.isStopEventRaised)
                            return false;
                        if (null != l_mailItem)
                            checkEmbededAttachment(ref l_mailItem);
                        if (null != l_attachOffsetList)
                        {
                                raiseAttachmentEvent(ref l_mailItem, p_edbFolder.strMailboxId,
                                                           p_edbFolder.strFolderID, p_itemArray[0].ToString(), l_attachOffsetList, m_AttachFilter);
                        }
                        if (m_appVariables.isStopEventRaised)
                            return false;
                            raiseGenericMsgEvent(p_edbFolder, p_itemArray, l_emlFilePath, l_mailItem, l_edbMsgOffset, p_objGetParams);

                        l_ret = true;
                    }
                    else
                        l_ret = false;
                }
                else
                    l_ret = false;
            }
            catch (Exception p_e)
            {
                l_ret = false;
            }
            finally
            {
                l_emlFilePath = null;
                l_mailItem = null;
            }
            return l_ret;
        }

        /// <summary>
        /// Row-based mail handler used by readFolderMessages, with the same steps as the array
        /// overload. When the folder cannot build the message, SetMailProperties is called on a
        /// fresh EmailItemWorker for the row's message ID, and the method returns false on that
        /// path whatever follows. Any exception gives false without logging.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool processMail(EdbFolder p_edbFolder, DataRow p_DataRow, TORTEZA.MailExaminerCommon.GetParams p_objGetParams)
        {
            String l_emlFilePath = string.Empty;
            GenericMessageItem              l_mailItem = null;
            EdbMessageOffset                l_edbMsgOffset =null;
            System.Collections.ArrayList    l_attachOffsetList=null;
            bool l_ret = false;
            try
            {
                if (p_edbFolder.GetMessageAsObject(p_DataRow, true, out l_mailItem,
                                               out l_edbMsgOffset, out l_attachOffsetList))
                {
                    if (null != l_mailItem)
                    {
                        if (m_appVariables.m_generateEmlFile)
                            l_emlFilePath = m_strDestFolderPath + "\\" + m_ReaderGuid + "_" + p_DataRow.ItemArray[0].ToString() + ".eml";

                        if (m_appVariables.isStopEventRaised)
                            return false;
                        if (null != l_mailItem)
                            checkEmbededAttachment(ref l_mailItem);

                        // raiseAttachmentEvent rebuilds each attachment ID with this mailbox,
                        // folder and message, so attachments are tied to this mail before the mail
                        // itself is raised.
                        if (null != l_attachOffsetList)
                        {
                                raiseAttachmentEvent(ref l_mailItem, p_edbFolder.strMailboxId,
                                                  p_edbFolder.strFolderID, p_DataRow.ItemArray[0].ToString(), l_attachOffsetList, m_AttachFilter);
                        }
                        if (m_appVariables.isStopEventRaised)
                            return false;
                        raiseGenericMsgEvent(p_edbFolder, p_DataRow.ItemArray, l_emlFilePath, l_mailItem, l_edbMsgOffset, p_objGetParams);

                        l_ret = true;
                    }
                    else
                        l_ret = false;

                }
                else
                {
                    string l_messageId = p_DataRow.ItemArray[0].ToString();
                    string l_parentId = p_DataRow.ItemArray[2].ToString();
                    MsgParam l_objParam = new MsgParam();
                    bool l_blnIsMsg = false;
                    EmailItemWorker l_objEmailItemWorker = new EmailItemWorker(m_appVariables);

                    p_edbFolder.SetMailProperties(l_messageId, l_objParam,
                                                     ref l_objEmailItemWorker, ref l_blnIsMsg);

                    if (null != l_mailItem)
                    {
                        if (m_appVariables.isStopEventRaised) return false;

                        if (null != l_mailItem)
                            checkEmbededAttachment(ref l_mailItem);

                        if (null != l_attachOffsetList)
                        {
                            
                                raiseAttachmentEvent(ref l_mailItem, p_edbFolder.strMailboxId,
                                                  p_edbFolder.strFolderID, p_DataRow.ItemArray[0].ToString(), l_attachOffsetList, m_AttachFilter);
                        }
                        if (m_appVariables.isStopEventRaised)
                            return false;
                        raiseGenericMsgEvent(p_edbFolder, p_DataRow.ItemArray, l_emlFilePath, l_mailItem, l_edbMsgOffset, p_objGetParams);

                        l_ret = true;


                        l_ret = false;
                    }
                }
            }
            catch (Exception p_e)
            {
                l_ret = false;
            }
            finally
            {
                l_emlFilePath = null;
                l_mailItem = null;
            }
            return l_ret;
        }

        /// <summary>
        /// Sends a built item to the matching raise*Event by its exact runtime type name,
        /// upper-cased; TORTEZA.SysMessagingItems.TaskItem, for example, becomes
        /// "TORTEZA.SYSMESSAGINGITEMS.TASKITEM". Column 0 is passed as the message ID together with
        /// the folder's IDs, path and class. A subclass with another name matches no case and
        /// raises nothing. Afterwards the message offset is stored under the message ID in
        /// m_masterMessageOffsetHash, overwriting any earlier entry, whether or not an event was
        /// raised. A null item throws at the switch, and no offset is stored.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void raiseGenericMsgEvent(EdbFolder p_edbFolder, object[] p_itemArray, string f_emlFilePath,
                            GenericMessageItem f_genericMessageItem, EdbMessageOffset f_edbMessageOffset, TORTEZA.MailExaminerCommon.GetParams p_objGetParam)
        {
            try
            {
                switch (f_genericMessageItem.GetType().ToString().ToUpper())
                {
                    case "TORTEZA.SYSMESSAGINGITEMS.MAIL":
                        {
                            TORTEZA.SysMessagingItems.Mail l_objMail = f_genericMessageItem as TORTEZA.SysMessagingItems.Mail;
                            if (null != l_objMail) raiseEmailEvent(p_edbFolder.strMailboxId,
                                                                    p_edbFolder.strFolderID,
                                                                    p_itemArray[0].ToString(),
                                                                    l_objMail, f_emlFilePath,
                                                                    p_edbFolder.FolderPath, p_edbFolder.strContainerClass, p_objGetParam);
                            break;
                        }

                    case "TORTEZA.SYSMESSAGINGITEMS.APPOINTMENTITEM":
                        TORTEZA.SysMessagingItems.AppointmentItem l_objApp = f_genericMessageItem as TORTEZA.SysMessagingItems.AppointmentItem;
                        raiseCalendarEvent(p_edbFolder.strMailboxId, p_edbFolder.strFolderID,
                                               p_itemArray[0].ToString(), l_objApp, p_edbFolder.FolderPath, p_edbFolder.strContainerClass);

                        break;

                    case "TORTEZA.SYSMESSAGINGITEMS.DISTLISTITEM":
                    case "TORTEZA.SYSMESSAGINGITEMS.CONTACTITEM":
                        {
                            // Both casts are tried so one case covers contacts and distribution
                            // lists; the ContactItem cast is checked first.
                            TORTEZA.SysMessagingItems.ContactItem l_objCondact = f_genericMessageItem as TORTEZA.SysMessagingItems.ContactItem;
                            TORTEZA.SysMessagingItems.DistListItem l_objListItem = f_genericMessageItem as TORTEZA.SysMessagingItems.DistListItem;
                            if (null != l_objCondact)
                                raiseContactEvent(p_edbFolder.strMailboxId, p_edbFolder.strFolderID,
                                                p_itemArray[0].ToString(), l_objCondact, p_edbFolder.FolderPath, p_edbFolder.strContainerClass);
                            else
                                if (null != l_objListItem)
                                    raiseDistListEvent(p_edbFolder.strMailboxId, p_edbFolder.strFolderID,
                                        p_itemArray[0].ToString(), l_objListItem, p_edbFolder.FolderPath, p_edbFolder.strContainerClass);
                            break;
                        }

                    case "TORTEZA.SYSMESSAGINGITEMS.TASKITEM":
                        {
                            TaskItem l_objTaskItem = f_genericMessageItem as TORTEZA.SysMessagingItems.TaskItem;
                            raiseTaskEvent(p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_itemArray[0].ToString(), l_objTaskItem, p_edbFolder.FolderPath, p_edbFolder.strContainerClass);
                            break;
                        }
                    case "TORTEZA.SYSMESSAGINGITEMS.JOURNALITEM":
                        {
                            TORTEZA.SysMessagingItems.JournalItem l_objJournalItem = f_genericMessageItem as TORTEZA.SysMessagingItems.JournalItem;
                            raiseJournalEvent(p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_itemArray[0].ToString(), l_objJournalItem, p_edbFolder.FolderPath, p_edbFolder.strContainerClass);
                            break;
                        }
                    case "TORTEZA.SYSMESSAGINGITEMS.NOTEITEM":
                        {
                            TORTEZA.SysMessagingItems.NoteItem l_objNoteItem = f_genericMessageItem as TORTEZA.SysMessagingItems.NoteItem;
                            raiseNoteEvent(p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_itemArray[0].ToString(), l_objNoteItem, p_edbFolder.FolderPath, p_edbFolder.strContainerClass);
                            break;
                        }
                }
                // This entry is what lets GetAttachment later resolve attachments of this message
                // when their own offset is missing.
                m_masterMessageOffsetHash[p_itemArray[0].ToString()] = f_edbMessageOffset;
            }
            catch (Exception p_e)
            {
                ObjectHolder.m_objLogFile.Error(p_e.Message);
                ObjectHolder.m_objLogFile.Error(p_e.StackTrace.ToString());
            }

        }

        /// <summary>
        /// Walks an item's attachments, unwrapping embedded messages and summing sizes. An embedded
        /// attachment whose EmbeddedMessage is an EmailItemWorker has its offset recorded in
        /// m_embededAttachmentOffset under the attachment ID. A mail inside replaces the wrapper,
        /// adds its Size and is walked recursively; other item kinds take
        /// m_embededMsgOtherThanMail. A plain attachment adds the length of its data. For example,
        /// a 1000-byte file plus an embedded mail of Size 5000 holding a 200-byte file gives 1000 +
        /// 5000 + 200 = 6200.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private int processEmbededAttachment(GenericMessageItem p_oGenericItem, int p_attachmentSize)
        {
            try
            {
                if (p_oGenericItem.Attachments != null)
                {
                    for (int L_attachmentCount = 0; L_attachmentCount < p_oGenericItem.Attachments.Count; L_attachmentCount++)
                    {
                        Attachment L_attachment = (Attachment)p_oGenericItem.Attachments[L_attachmentCount];


                        if (null != L_attachment)
                        {
                            //Handling for embedded attachments.
                            if (L_attachment.IsEmbeded)
                            {
                                // An embedded attachment whose message was already unwrapped is no
                                // longer an EmailItemWorker, so a second pass skips it and adds
                                // nothing.
                                EmailItemWorker L_objEmailItemWorker = L_attachment.EmbeddedMessage as EmailItemWorker;
                                if (null != L_objEmailItemWorker)
                                {
                                    m_embededAttachmentOffset[L_attachment.Attachment_ID.m_strAttachmentID] = L_objEmailItemWorker.m_edbMessageOffset;

                                    if (null != L_objEmailItemWorker.m_oMail)
                                    {
                                        L_attachment.EmbeddedMessage = L_objEmailItemWorker.m_oMail;
                                        Mail l_objMail = (Mail)L_attachment.EmbeddedMessage;
                                        // The embedded mail's Size counts toward the total, and
                                        // the recursive call then adds its attachments on top.
                                        p_attachmentSize += l_objMail.Size;
                                        p_attachmentSize = processEmbededAttachment(l_objMail, p_attachmentSize);
                                    }
                                    else //case of calendar|contact|note|task|journal
                                        L_attachment.EmbeddedMessage = L_objEmailItemWorker.m_embededMsgOtherThanMail;
                                }
                            }//end of IF l_attachment.IsEmbeded
                            //Dont add embedded attachment Size, as its containert will have the size added
                            else
                            {
                                if (null != L_attachment.AsArray)
                                    p_attachmentSize += L_attachment.AsArray.Length;
                            }
                        }
                    }
                }
            }
            catch (System.Exception p_e)
            {
                ObjectHolder.m_objLogFile.Error(p_e.Message);
                ObjectHolder.m_objLogFile.Error(p_e.StackTrace.ToString());
            }
            return p_attachmentSize;
        }

        /// <summary>
        /// Starts a new m_embededAttachmentOffset for one item and returns the size total from
        /// processEmbededAttachment. Because the map is replaced on every call, it holds only the
        /// latest item's embedded offsets, which is why callers raise attachment events right after
        /// this call. A null item makes the walk throw inside processEmbededAttachment, which logs
        /// it and returns 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private int checkEmbededAttachment(ref GenericMessageItem p_oGenericMsgItem)
        {
            int l_attachmentSize = 0;
            try
            {
                m_embededAttachmentOffset = new System.Collections.Hashtable();
                l_attachmentSize = processEmbededAttachment(p_oGenericMsgItem, 0);
                
            }
            catch (System.Exception p_e)
            {
                ObjectHolder.m_objLogFile.Error(p_e.Message);
                ObjectHolder.m_objLogFile.Error(p_e.StackTrace.ToString());
            }
            return l_attachmentSize;
        }

        /// <summary>
        /// Prepares and raises every attachment of a mail, then records attachment offsets. For
        /// each attachment: an embedded one has its embedded-message offset copied into the master
        /// hash if absent; its ID is rebuilt with this reader, mailbox, folder and mail; embedded
        /// ones get the .eml extension and others a FileSize from their data length; the filter may
        /// clear the data; and eGetAttachment is raised. Offsets from p_attachOffsetList are then
        /// added when absent. A stop request ends either loop.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void raiseAttachmentEvent(ref GenericMessageItem      p_genericItem,
            string p_mailBoxId, string p_folderId, string p_mailId, System.Collections.ArrayList p_attachOffsetList, AttachFilterOptions p_oAttachFilter)
        {
            try
            {
                if (p_genericItem.Attachments != null)
                {
                    for (int L_attachmentCount = 0; L_attachmentCount < p_genericItem.Attachments.Count; L_attachmentCount++)
                    {
                        if (m_appVariables.isStopEventRaised)
                        {
                            break;
                        }

                        //Handling for embedded attachments.
                        if (((TORTEZA.SysMessagingItems.Attachment)((p_genericItem.Attachments)[L_attachmentCount])).IsEmbeded)
                        {
                            // The key is taken from the attachment's ID before that ID is rebuilt
                            // below, so it matches the key processEmbededAttachment used in
                            // m_embededAttachmentOffset.
                            if (!m_masterAttachmentOffsetHash.ContainsKey(((TORTEZA.SysMessagingItems.Attachment)((p_genericItem.Attachments)[L_attachmentCount])).Attachment_ID.m_strAttachmentID))
                                m_masterAttachmentOffsetHash[((TORTEZA.SysMessagingItems.Attachment)((p_genericItem.Attachments)[L_attachmentCount])).Attachment_ID.m_strAttachmentID] = m_embededAttachmentOffset[((TORTEZA.SysMessagingItems.Attachment)((p_genericItem.Attachments)[L_attachmentCount])).Attachment_ID.m_strAttachmentID];
                        }

                        // The old ID string is passed into the new AttachmentID together with the
                        // reader, mailbox, folder and mail IDs.
                        string l_attachId = ((TORTEZA.SysMessagingItems.Attachment)((p_genericItem.Attachments)[L_attachmentCount])).Attachment_ID.m_strAttachmentID;

                        ((TORTEZA.SysMessagingItems.Attachment)((p_genericItem.Attachments)[L_attachmentCount])).Attachment_ID = new AttachmentID(m_ReaderGuid.ToString(), p_mailBoxId, p_folderId, p_mailId, l_attachId);
                        if (((TORTEZA.SysMessagingItems.Attachment)((p_genericItem.Attachments)[L_attachmentCount])).IsEmbeded)
                            ((TORTEZA.SysMessagingItems.Attachment)((p_genericItem.Attachments)[L_attachmentCount])).Extension = ".eml";
                        else
                        {
                            if (((TORTEZA.SysMessagingItems.Attachment)((p_genericItem.Attachments)[L_attachmentCount])).AsArray != null)
                            {
                                ((TORTEZA.SysMessagingItems.Attachment)((p_genericItem.Attachments)[L_attachmentCount])).FileSize =
                                ((TORTEZA.SysMessagingItems.Attachment)((p_genericItem.Attachments)[L_attachmentCount])).AsArray.Length;
                            }
                        }
                        // ExcludeAll clears every attachment's data. ExcludeSpecific clears it
                        // when the extension appears as a substring of ExtToExclude, compared in
                        // lower case, so ".doc" is excluded by a list of ".docx;.pdf". The
                        // attachment is still raised, only without data, and FileSize keeps the
                        // size set above.
                        if (null != p_oAttachFilter)
                        {
                            if (p_oAttachFilter.ExcludeAll)
                            {
                                ((TORTEZA.SysMessagingItems.Attachment)((p_genericItem.Attachments)[L_attachmentCount])).AsArray = null;
                            }
                            if (p_oAttachFilter.ExcludeSpecific)
                                if (!string.IsNullOrEmpty(((TORTEZA.SysMessagingItems.Attachment)((p_genericItem.Attachments)[L_attachmentCount])).Extension) && p_oAttachFilter.ExtToExclude.ToLower().Contains(((TORTEZA.SysMessagingItems.Attachment)((p_genericItem.Attachments)[L_attachmentCount])).Extension.ToLower()))
                                {
                                    ((TORTEZA.SysMessagingItems.Attachment)((p_genericItem.Attachments)[L_attachmentCount])).AsArray = null;
                                }
                        }
                        if (null != eGetAttachment) eGetAttachment((TORTEZA.SysMessagingItems.Attachment)((p_genericItem.Attachments)[L_attachmentCount]));
                    }
                }
                // Offsets are recorded after the events, so subscribers receive attachments before
                // their offsets can be looked up by GetAttachment.
                if (null != p_attachOffsetList)
                {
                    foreach (AttachmentOffset l_offset in p_attachOffsetList)
                    {
                        if (m_appVariables.isStopEventRaised)
                        {
                            break;
                        }
                        // Offsets for IDs containing "STMATTACH" are keyed by message ID plus
                        // attachment ID, so message 12 with attachment STMATTACH1 is stored under
                        // "12STMATTACH1". All other offsets are keyed by attachment ID alone.
                        if (l_offset.m_attachmentId.Contains("STMATTACH"))
                        {
                            // Then the mailId and attachId should be combined since it'sunique goes twice otherwise
                            if (!m_masterAttachmentOffsetHash.ContainsKey((l_offset.m_messageId + l_offset.m_attachmentId)))
                                m_masterAttachmentOffsetHash[l_offset.m_messageId + l_offset.m_attachmentId] = l_offset;
                        }
                        // IF attachments and embeded attahcments will not have same key.
                        // If both attachements and embedded attachments count is equal to zero
                        // all attachments link will appear as duplicates.
                        else if (!m_masterAttachmentOffsetHash.ContainsKey(l_offset.m_attachmentId))
                            m_masterAttachmentOffsetHash[l_offset.m_attachmentId] = l_offset;
                    }
                }
            }
            catch (Exception p_e)
            {
                ObjectHolder.m_objLogFile.Error(p_e.Message);
                ObjectHolder.m_objLogFile.Error(p_e.StackTrace.ToString());
            }
        }
        /// <summary>
        /// Version of raiseAttachmentEvent for non-mail items. The rebuilt AttachmentID also
        /// carries the item's class type, contact photos are never stripped by the filter, and
        /// every offset is keyed by attachment ID alone, whether it is an STM attachment or not.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void raiseAttachmentEventObj(GenericMessageItem p_GenericItem, string p_mailBoxId, string p_folderId, string p_mailId, System.Collections.ArrayList p_attachOffsetList, TORTEZA.SysMessagingItems.IPMClassType p_objType, AttachFilterOptions p_oAttachFilter)
        {
            try
            {
                TORTEZA.SysMessagingItems.Mail l_objMail = null;
                if (p_GenericItem.Attachments != null)
                {
                    for (int L_attachmentCount = 0; L_attachmentCount < p_GenericItem.Attachments.Count; L_attachmentCount++)
                    {
                        if (m_appVariables.isStopEventRaised)
                        {
                            break;
                        }

                        if (((TORTEZA.SysMessagingItems.Attachment)((p_GenericItem.Attachments)[L_attachmentCount])).IsEmbeded)
                        {
                            l_objMail = (TORTEZA.SysMessagingItems.Mail)(((TORTEZA.SysMessagingItems.Attachment)((p_GenericItem.Attachments)[L_attachmentCount])).EmbeddedMessage);
                            // The offset comes from the map that checkEmbededAttachment built for
                            // this same item; an ID not in that map stores a null entry.
                            if (!m_masterAttachmentOffsetHash.ContainsKey(((TORTEZA.SysMessagingItems.Attachment)((p_GenericItem.Attachments)[L_attachmentCount])).Attachment_ID.m_strAttachmentID))
                                m_masterAttachmentOffsetHash[((TORTEZA.SysMessagingItems.Attachment)((p_GenericItem.Attachments)[L_attachmentCount])).Attachment_ID.m_strAttachmentID] = m_embededAttachmentOffset[((TORTEZA.SysMessagingItems.Attachment)((p_GenericItem.Attachments)[L_attachmentCount])).Attachment_ID.m_strAttachmentID];
                        }

                        string l_attachId = ((TORTEZA.SysMessagingItems.Attachment)((p_GenericItem.Attachments)[L_attachmentCount])).Attachment_ID.m_strAttachmentID;

                        ((TORTEZA.SysMessagingItems.Attachment)((p_GenericItem.Attachments)[L_attachmentCount])).Attachment_ID = new AttachmentID(m_ReaderGuid.ToString(), p_mailBoxId, p_folderId, p_mailId, l_attachId, p_objType);
                        if (((TORTEZA.SysMessagingItems.Attachment)((p_GenericItem.Attachments)[L_attachmentCount])).IsEmbeded)
                            ((TORTEZA.SysMessagingItems.Attachment)((p_GenericItem.Attachments)[L_attachmentCount])).Extension = ".eml";
                        else
                        {
                            if (((TORTEZA.SysMessagingItems.Attachment)((p_GenericItem.Attachments)[L_attachmentCount])).AsArray != null)
                            {
                                ((TORTEZA.SysMessagingItems.Attachment)((p_GenericItem.Attachments)[L_attachmentCount])).FileSize =
                                ((TORTEZA.SysMessagingItems.Attachment)((p_GenericItem.Attachments)[L_attachmentCount])).AsArray.Length;
                            }
                        }
                        if (null != p_oAttachFilter)
                        {
                            // Contact photos keep their data whatever the filter says. For other
                            // attachments ExcludeAll and ExcludeSpecific work exactly as in
                            // raiseAttachmentEvent, including the substring match on the
                            // extension.
                            if (((TORTEZA.SysMessagingItems.Attachment)((p_GenericItem.Attachments)[L_attachmentCount])).AttachmentContactPhoto == false)
                            {
                                if (p_oAttachFilter.ExcludeAll)
                                {
                                    ((TORTEZA.SysMessagingItems.Attachment)((p_GenericItem.Attachments)[L_attachmentCount])).AsArray = null;
                                }
                                if (p_oAttachFilter.ExcludeSpecific)
                                    if (!string.IsNullOrEmpty(((TORTEZA.SysMessagingItems.Attachment)((p_GenericItem.Attachments)[L_attachmentCount])).Extension) && p_oAttachFilter.ExtToExclude.ToLower().Contains(((TORTEZA.SysMessagingItems.Attachment)((p_GenericItem.Attachments)[L_attachmentCount])).Extension.ToLower()))
                                    {
                                        ((TORTEZA.SysMessagingItems.Attachment)((p_GenericItem.Attachments)[L_attachmentCount])).AsArray = null;
                                    }
                            }
                        }
                        if (null != eGetAttachment) eGetAttachment((TORTEZA.SysMessagingItems.Attachment)((p_GenericItem.Attachments)[L_attachmentCount]));
                    }
                }
                if (null != p_attachOffsetList)
                {
                    foreach (AttachmentOffset l_offset in p_attachOffsetList)
                    {
                        if (m_appVariables.isStopEventRaised)
                        {
                            break;
                        }
                        // Attachments of embedded calendar items are not raised during the scan,
                        // so their offsets are stored here only when not already present.
                        if (!m_masterAttachmentOffsetHash.ContainsKey(l_offset.m_attachmentId))
                            m_masterAttachmentOffsetHash[l_offset.m_attachmentId] = l_offset;
                    }
                }
            }
            catch (Exception p_e)
            {
                ObjectHolder.m_objLogFile.Error(p_e.Message);
                ObjectHolder.m_objLogFile.Error(p_e.StackTrace.ToString());
            }
        }
        /// <summary>
        /// Requests a cooperative stop by setting the shared flag. Running loops notice it at their
        /// next check and return early. The method always returns true.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool StopProcess()
        {
            raiseStopEvent(true);
            return true;
        }
        /// <summary>
        /// Clears the stop flag so the same engine can scan or read again after StopProcess.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Reset()
        {
            raiseStopEvent(false);
        }



        /// <summary>
        /// The flag lives in m_appVariables, so a DeSerialize that replaces that object also
        /// replaces the flag; DeSerialize clears it after restoring. A null m_appVariables throws
        /// here, and the exception is logged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void raiseStopEvent(bool p_raiseEvent)
        {
            try
            {
                m_appVariables.isStopEventRaised = p_raiseEvent;


            }
            catch (Exception p_e)
            {
                ObjectHolder.m_objLogFile.Error(p_e.Message);
                ObjectHolder.m_objLogFile.Error(p_e.StackTrace.ToString());
            }

        }

        /// <summary>
        /// Public wrapper over readJournal. Any exception gives null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public JournalItem GetJournal(TORTEZA.MailExaminerCommon.GetParams p_objGetParams, JournalID p_objJournalID)
        {
            JournalItem l_journalItem = null;
            try
            {
                l_journalItem = readJournal(p_objJournalID, p_objGetParams);
            }
            catch
            {

            }
            return l_journalItem;
        }

        /// <summary>
        /// Public wrapper over readNote. Any exception gives null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public NoteItem GetNote(TORTEZA.MailExaminerCommon.GetParams p_objGetParams, NoteID p_objNoteID)
        {
            NoteItem l_objNoteItem = null;
            try
            {
                l_objNoteItem = readNote(p_objNoteID, p_objGetParams);
            }
            catch
            {

            }
            return l_objNoteItem;
        }


        /// <summary>
        /// Public wrapper over readTask, so the email filter in the parameters applies. Any
        /// exception gives null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public TaskItem GetTask(TORTEZA.MailExaminerCommon.GetParams p_objGetParams, TaskID p_objTaskID)
        {
            TaskItem l_taskItem = null;
            try
            {
                l_taskItem = readTask(p_objTaskID, p_objGetParams);
            }
            catch
            {

            }
            return l_taskItem;
        }


        /// <summary>
        /// Public wrapper over readContact. Any exception gives null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ContactItem GetContact(TORTEZA.MailExaminerCommon.GetParams p_objGetParams, ContactID p_objContactID)
        {
            ContactItem l_contactItem = null;
            try
            {
                l_contactItem = readContact(p_objContactID, p_objGetParams);

            }
            catch
            {

            }
            return l_contactItem;
        }

        /// <summary>
        /// Public wrapper over readCalendar, so the filter, recurrence, time zone and recovery-mode
        /// .ics rules apply. Any exception gives null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public AppointmentItem GetCalendar(TORTEZA.MailExaminerCommon.GetParams p_objGetParams, AppointmentID p_objCalendarID)
        {
            AppointmentItem l_calendarItem = null;
            try
            {
                l_calendarItem = readCalendar(p_objCalendarID, p_objGetParams);

            }
            catch
            {

            }
            return l_calendarItem;
        }


        /// <summary>
        /// Reads a mail with the caller's parameters, so the object filter, the attachment filter
        /// and the mode decide what is returned and whether an .eml is written.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public TORTEZA.SysMessagingItems.Mail GetMail(TORTEZA.MailExaminerCommon.GetParams p_objGetParams, MailID p_objMailId)
        {
            TORTEZA.SysMessagingItems.Mail l_objMail = null;
            int l_iRecords = 0;
            try
            {
                l_objMail = readMail(p_objMailId, p_objGetParams);
            }
            catch
            {
            }
            return l_objMail;
        }

        /// <summary>
        /// Reads each contact and raises eventContactFound, counting only non-null results that
        /// have a subscriber. The stop flag is not checked here, but each read returns null once it
        /// is set. A null array throws into the catch, and 0 is returned.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public uint GetContactList(TORTEZA.MailExaminerCommon.GetParams p_objGetParams, ContactID[] p_objContactIDs)
        {
            uint l_retValue = 0;
            ContactItem l_objContact = null;
            try
            {
                foreach (ContactID l_objContactId in p_objContactIDs)
                {
                    l_objContact = GetContact(p_objGetParams, l_objContactId);
                    if (null != l_objContact && null != eventContactFound) { eventContactFound(l_objContact); l_retValue++; }
                }
            }
            catch
            {
            }
            return l_retValue;
        }

        /// <summary>
        /// Calendar counterpart of GetContactList, raising eventCalendarFound for each appointment
        /// read. A reader exception ends the loop and keeps the count reached so far.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public uint GetCalendarList(TORTEZA.MailExaminerCommon.GetParams p_objGetParams, AppointmentID[] p_objCalendarIDs)
        {
            uint l_retValue = 0;
            AppointmentItem l_objCalendar = null;
            try
            {
                foreach (AppointmentID l_objCalendarId in p_objCalendarIDs)
                {
                    l_objCalendar = GetCalendar(p_objGetParams, l_objCalendarId);
                    if (null != l_objCalendar && null != eventCalendarFound) { eventCalendarFound(l_objCalendar); l_retValue++; }
                }
            }
            catch
            {
            }
            return l_retValue;
        }

        /// <summary>
        /// Note counterpart of GetContactList, raising eventNoteFound for each note read.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public uint GetNoteList(TORTEZA.MailExaminerCommon.GetParams p_objGetParams, NoteID[] p_objNotesIDs)
        {
            uint l_retValue = 0;
            NoteItem l_objNotes = null;
            try
            {
                foreach (NoteID l_objNotesId in p_objNotesIDs)
                {
                    l_objNotes = GetNote(p_objGetParams, l_objNotesId);
                    if (null != l_objNotes && null != eventNoteFound) { eventNoteFound(l_objNotes); l_retValue++; }
                }
            }
            catch
            {
            }
            return l_retValue;
        }

        /// <summary>
        /// Task counterpart of GetContactList. Tasks rejected by the email filter come back null
        /// and are neither raised nor counted.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public uint GetTaskList(TORTEZA.MailExaminerCommon.GetParams p_objGetParams, TaskID[] p_objTaskIDs)
        {
            uint l_retValue = 0;
            TaskItem l_objTask = null;
            try
            {
                foreach (TaskID l_objTaskId in p_objTaskIDs)
                {
                    l_objTask = GetTask(p_objGetParams, l_objTaskId);
                    if (null != l_objTask && null != eventTaskFound) { eventTaskFound(l_objTask); l_retValue++; }
                }
            }
            catch
            {
            }
            return l_retValue;
        }

        /// <summary>
        /// Journal counterpart of GetContactList, raising eventJournalFound for each journal read.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public uint GetJournalList(TORTEZA.MailExaminerCommon.GetParams p_objGetParams, JournalID[] p_objJournalIDs)
        {
            uint l_retValue = 0;
            JournalItem l_objJournal = null;
            try
            {
                foreach (JournalID l_objJournalId in p_objJournalIDs)
                {
                    l_objJournal = GetJournal(p_objGetParams, l_objJournalId);
                    if (null != l_objJournal && null != eventJournalFound) { eventJournalFound(l_objJournal); l_retValue++; }
                }
            }
            catch
            {
            }
            return l_retValue;
        }

        /// <summary>
        /// Public wrapper over readDistList. Any exception gives null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DistListItem GetDistributionList(TORTEZA.MailExaminerCommon.GetParams p_objGetParams, DistributionListID p_objDistributionListID)
        {
            DistListItem l_distributionListItem = null;
            try
            {
                l_distributionListItem = readDistList(p_objDistributionListID, p_objGetParams);
            }
            catch
            {
            }
            return l_distributionListItem;
        }

        /// <summary>
        /// Reads each distribution list and raises eventDistListFound, counting only non-null
        /// results that have a subscriber. A null array returns 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public uint GetDistributionItemsList(TORTEZA.MailExaminerCommon.GetParams p_objGetParams, DistributionListID[] p_objMailId)
        {
            uint l_retValue = 0;
            DistListItem l_objMail = null;
            try
            {
                foreach (DistributionListID l_mailId in p_objMailId)
                {
                    l_objMail = GetDistributionList(p_objGetParams, l_mailId);
                    if (null != l_objMail)
                    {
                        if (null != eventDistListFound)
                        {
                            eventDistListFound(l_objMail);
                            l_retValue++;
                        }
                    }
                }
            }
            catch
            {
            }
            return l_retValue;
        }

        /// <summary>
        /// Like GetMailList(MailID[]), but reads with the given parameters. The stop check after
        /// each read drops that mail and ends the loop.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public uint GetMailList(TORTEZA.MailExaminerCommon.GetParams p_objGetParams, MailID[] p_objMailId)
        {
            uint l_retValue = 0;
            TORTEZA.SysMessagingItems.Mail l_objMail = null;
            try
            {
                foreach (MailID l_mailId in p_objMailId)
                {
                    l_objMail = GetMail(p_objGetParams, l_mailId);
                    if (m_appVariables.isStopEventRaised)
                    {
                        break;
                    }
                    if (null != l_objMail)
                    {
                        if (null != eGetMail)
                        {
                            eGetMail(l_objMail);
                            l_retValue++;
                        }
                    }
                }
            }
            catch
            {
            }
            return l_retValue;
        }
        /// <summary>
        /// Reads a folder with the caller's parameters, so the object filter, attachment filter,
        /// PreviewAll and recovery mode all apply. processFolderItems catches its own errors and
        /// returns 0 on failure.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public uint GetFolderItems(TORTEZA.MailExaminerCommon.GetParams p_objGetParams, FolderID p_objFolderIds)
        {
            uint l_uiFolderItemCnt = 0;
            l_uiFolderItemCnt = processFolderItems(p_objFolderIds, p_objGetParams);
            return l_uiFolderItemCnt;
        }
        #endregion
    }
}
