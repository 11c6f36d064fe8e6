/*
 * Reads a 2010-format EDB store and hands its mailboxes, folders, items and attachments to callers
 * through events and by-id lookups. Scan reads the system object table, then the mailbox and
 * folder tables, and walks each folder tree with readMailboxFolders, raising eGetMailbox and
 * eGetFolder. GetFolderItems then reads a folder's rows through readFolderMessages and the
 * per-type process methods, which raise item and attachment events. Along the way
 * raiseGenericMsgEvent and the attachment raisers record offsets in two DBHash tables;
 * GetAttachment uses them to fetch single attachments, and Serialize and DeSerialize persist them
 * with the shared ApplicationVariables. Most loops poll the shared isStopEventRaised flag, and
 * most methods log and swallow exceptions, returning null, false or zero.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using TORTEZA.MailExaminerCommon;
using TORTEZA.Reader;
using log4net;
using TORTEZA.SysMessagingItems;
using System.IO;
using TORTEZA.MessagingHelper;
using TORTEZA.SysReader2Helper;
using TORTEZA.FileSystemItems;
using System.Configuration;
using Oyster.Math;
using TORTEZA.Exceptions;
using static PrinoVex.Archiving.Engine.DataAccessLayer;
using Reader2 = TORTEZA.Reader.Reader2;

namespace PrinoVex.Recovery.Edb
{
    using EdbEngine;

    /// <summary>
    /// One instance serves one store file. Its reader GUID is the first part of every mailbox,
    /// folder, item and attachment id it hands out. Its ApplicationVariables hold the parsed
    /// tables, the scan options, the output settings and the stop flag, and every method reads and
    /// writes that shared state. The typed Get and List methods from the reader interfaces all
    /// funnel into the private read methods and raise methods further down.
    /// </summary>
    [Serializable]
    public class Edb2010 : IEDBEngine, Reader2.IReader2, IReader
    {
        #region Variables

        #region Private Variables

        /// <summary>
        /// Shared state passed to EdbHelper, DBHash and EdbTable objects. DeSerialize replaces it
        /// wholesale with the stored object, which is why the constructors and DeSerialize build
        /// the helper again from it afterwards. Any object that keeps a reference to the old
        /// instance would not see the replacement.
        /// </summary>
        private ApplicationVariables m_appVariables = new ApplicationVariables();

        #endregion Private Variables

        #region Public Variables

        internal bool m_PreviewAll = false;

        /// <summary>
        /// Total number of folders counted by getTotalFolderCount at the start of an advance-scan
        /// folder walk. readFoldersForAdvanceScan uses it as the divisor when it turns finished
        /// folders into a percentage between 50 and 100.
        /// </summary>
        internal int m_totalFoldersInEDB;

        /// <summary>
        /// Number of folders finished so far during an advance scan. It is the numerator of the
        /// progress percentage computed in readFoldersForAdvanceScan and is only ever incremented.
        /// </summary>
        internal int m_currentFolderCountInEDB;

        /// <summary>
        /// Maps an item id, taken from column 0 of its row, to the EdbMessageOffset where that item
        /// was read. raiseGenericMsgEvent fills it for every item it dispatches, and Serialize
        /// writes it out so a later session can find the items again.
        /// </summary>
        internal DBHash m_masterMessageOffsetHash;

        /// <summary>
        /// Maps an attachment id to either an AttachmentOffset for an ordinary attachment or an
        /// EdbMessageOffset for an embedded message. GetAttachment branches on which of the two
        /// types it finds. Every writer checks ContainsKey first, so the first offset recorded for
        /// an id is the one kept.
        /// </summary>
        internal DBHash m_masterAttachmentOffsetHash;

        /// <summary>
        /// Per-message scratch table. checkEmbededAttachment recreates it, processEmbededAttachment
        /// fills it with the offsets of embedded messages keyed by their short attachment ids, and
        /// the two attachment raisers copy entries from it into m_masterAttachmentOffsetHash. It
        /// only ever holds the entries of the most recent message.
        /// </summary>
        internal Hashtable m_embededAttachmentOffset;

        /// <summary>
        /// Attachment filter applied by the process methods during folder reads. Scan and getFolder
        /// reset it from their GetParams on every call, so it is null whenever no filter was
        /// passed, and a filter from an earlier call does not carry over.
        /// </summary>
        private AttachFilterOptions m_AttachFilter = null;

        /// <summary>
        /// Store file path as given to the constructor. Scan copies it into
        /// m_appVariables.m_strEdbPath before reading, so the shared state always sees this value
        /// when a scan starts.
        /// </summary>
        public string m_strEdbPath = "";

        private bool g_bVerifyUnicode = true;

        /// <summary>
        /// Reader identity. Its string form is the first component of every MailboxID, FolderID,
        /// item id and AttachmentID built here. Serialize persists it, so ids issued before a save
        /// stay valid after DeSerialize.
        /// </summary>
        internal Guid m_GUID;

        /// <summary>
        /// Destination folder. EML files are written here as the reader GUID, an underscore and the
        /// item id with the .eml extension, and ICS files are created here too.
        /// </summary>
        internal string m_strFolderPath;

        internal string m_strSrcFile;

        /// <summary>
        /// Created once by the static constructor for the whole type. Instance methods log through
        /// ObjectHolder.m_objLogFile instead.
        /// </summary>
        internal static ILog m_objLogFile;

        #endregion Public Variables

        #endregion Variables

        #region Events

        /// <summary>
        /// These delegates are invoked synchronously on the calling thread while reads are in
        /// progress. Each raise site checks for a subscriber before invoking, and several counting
        /// methods only count items that were actually raised, so a caller with no subscriber gets
        /// zero counts.
        /// </summary>
        public event MailboxFound eGetMailbox;
        public event FolderFound eGetFolder;
        public event MailFound eGetMail;
        public event AttachmentFound eGetAttachment;
        public event UpdatePercentage eGetPercentage;
        public event FolderItemsCompletion eFolderItemsCompletion;
        public event Reader2.DistributionListFound eventDistListFound;

        #endregion Events

        #region Properties

        public bool VerifyUnicode
        {
            get
            {
                return g_bVerifyUnicode;
            }
            set
            {
                g_bVerifyUnicode = value;
            }
        }

        /// <summary>
        /// Property view of m_GUID. Assigning it does not update m_appVariables.m_ReaderGuid; the
        /// constructors set that copy separately, so code that changes the GUID must set both.
        /// </summary>
        public Guid m_ReaderGuid
        {
            get
            {
                return m_GUID;
            }
            set
            {
                m_GUID = value;
            }
        }

        /// <summary>
        /// Setting this changes only this object's copy. m_appVariables.m_strDestFolderPath is a
        /// separate value, and the constructors assign both so the helpers and this class agree on
        /// where files go.
        /// </summary>
        public string m_strDestFolderPath
        {
            get
            {
                return m_strFolderPath;
            }
            set
            {
                m_strFolderPath = value;
            }
        }

        /// <summary>
        /// Like the destination property, this only changes this object's copy; the shared state
        /// keeps its own EDB path in m_appVariables.m_strEdbPath.
        /// </summary>
        public string m_strSrcFilePath
        {
            get
            {
                return m_strSrcFile;
            }
            set
            {
                m_strSrcFile = value;
            }
        }

        #endregion Properties

        #region Functions

        #region Public Member Functions

        #region IEDBEngine Members

        /// <summary>
        /// A static constructor runs once, before the type is first used, so every instance shares
        /// the single logger fetched here.
        /// </summary>
        static Edb2010()
        {
            m_objLogFile = LogManager.GetLogger("EDB Engine");
        }

        /// <summary>
        /// Constructor of Edb2010
        /// </summary>
        public Edb2010(string p_strkey)
        {
            // Each constructor checks the key before touching any state. A null or empty key
            // throws ArgumentNullException, and any value other than the fixed string compared on
            // the next step throws a plain Exception, so no instance can be built without it.
            if (String.IsNullOrEmpty(p_strkey))
                throw new ArgumentNullException(p_strkey);
            if (!"{01B5D572-D8B6-4ae0-95A2-01AA812F54B4}".Equals(p_strkey))
                throw new Exception();
            // The format version is stored as the integer returned by GetHashCode on the enum
            // value, and all constructors set it the same way.
            m_appVariables.m_formatVersion = FormatVersion.EXCHANGE2010.GetHashCode();
            try
            {
                // log4net reads its settings from the application configuration. A configured
                // DBPath then overrides the default path in ApplicationVariables. Any error in
                // this block is ignored, so a missing or malformed configuration does not stop
                // construction.
                log4net.Config.XmlConfigurator.Configure();
                if (ConfigurationManager.AppSettings["DBPath"] != null)
                    m_appVariables.DBPath = ConfigurationManager.AppSettings["DBPath"].ToString();
            }
            catch (Exception exp)
            { }
            // The helper and both offset tables are created after the configuration step, from the
            // same m_appVariables, so they are built only once DBPath has its final value.
            m_appVariables.m_objHelper = new EdbHelper(m_appVariables);
            m_masterMessageOffsetHash = new DBHash(m_appVariables, "EDBMESSAGEOFFSET");
            m_masterAttachmentOffsetHash = new DBHash(m_appVariables, "ATTACHMENTOFFSET");
        }

        /// <summary>
        /// Builds a reader for an EDB file at a path with a known page size. The path, the
        /// destination and a fresh reader GUID are stored both on this object and on
        /// m_appVariables, because the class reads its own copies while the helpers get the shared
        /// state.
        /// </summary>
        public Edb2010(string p_strEdbPath, string p_strDestFolderPath, int p_edbPageSize, string p_strkey)
        {
            if (String.IsNullOrEmpty(p_strkey))
                throw new ArgumentNullException(p_strkey);
            if (!"{01B5D572-D8B6-4ae0-95A2-01AA812F54B4}".Equals(p_strkey))
                throw new Exception();
            m_appVariables.m_formatVersion = FormatVersion.EXCHANGE2010.GetHashCode();
            // A new GUID per instance keeps the ids from two readers over the same file distinct
            // from each other.
            m_ReaderGuid = Guid.NewGuid();
            m_appVariables.m_ReaderGuid = m_ReaderGuid;
            m_appVariables.m_strDestFolderPath = p_strDestFolderPath;
            m_strDestFolderPath = p_strDestFolderPath;
            m_strEdbPath = p_strEdbPath;
            m_strSrcFilePath = p_strEdbPath;
            m_appVariables.m_strEdbPath = p_strEdbPath;
            string sFilePath = System.IO.Path.GetDirectoryName(p_strEdbPath);
            string sFileName = System.IO.Path.GetFileName(p_strEdbPath);
            // The companion .stm path is the EDB path with its extension swapped:
            // D:\data\priv1.edb becomes D:\data\priv1.stm. Only an all-lower or all-upper .edb is
            // matched, Replace changes every occurrence in the file name, and any other name
            // leaves the .stm path equal to the EDB path.
            if (sFileName.Contains(".edb") == true)
            {
                sFileName = sFileName.Replace(".edb", ".stm");
            }
            else if (sFileName.Contains(".EDB") == true)
            {
                sFileName = sFileName.Replace(".EDB", ".STM");
            }
            m_appVariables.strStmPath = Path.Combine(sFilePath, sFileName);
            m_appVariables.m_intPageSize = p_edbPageSize;
            // The page body size is the page size less the fixed header of 80, so a page size of
            // 32768 gives 32688 and one of 8192 gives 8112.
            m_appVariables.m_intHeaderSize = 80;
            m_appVariables.m_intPgBodySize = m_appVariables.m_intPageSize - m_appVariables.m_intHeaderSize;
            try
            {
                log4net.Config.XmlConfigurator.Configure();
                if (ConfigurationManager.AppSettings["DBPath"] != null)
                    m_appVariables.DBPath = ConfigurationManager.AppSettings["DBPath"].ToString();
            }
            catch (Exception exp)
            { }
            m_appVariables.m_objHelper = new EdbHelper(m_appVariables);
            m_masterMessageOffsetHash = new DBHash(m_appVariables, "EDBMESSAGEOFFSET");
            m_masterAttachmentOffsetHash = new DBHash(m_appVariables, "ATTACHMENTOFFSET");
        }

        /// <summary>
        /// Same setup as the path constructor, but the source and destination come from
        /// CreateParam. When CreateParam carries a file object, its size and offset lists are
        /// copied into the shared state first through AssignFileSysParams.
        /// </summary>
        public Edb2010(CreateParam p_objCreateParam, int p_edbPageSize, string p_strkey)
        {
            if (String.IsNullOrEmpty(p_strkey))
                throw new ArgumentNullException(p_strkey);
            if (!"{01B5D572-D8B6-4ae0-95A2-01AA812F54B4}".Equals(p_strkey))
                throw new Exception();
            if (null != p_objCreateParam.m_objFileObject)
            {
                // Runs before the format version and paths are set. Because AssignFileSysParams is
                // not inside a try block, a failure there propagates out of the constructor.
                AssignFileSysParams(p_objCreateParam);
            }
            m_appVariables.m_formatVersion = FormatVersion.EXCHANGE2010.GetHashCode();
            m_ReaderGuid = Guid.NewGuid();
            m_appVariables.m_ReaderGuid = m_ReaderGuid;
            m_appVariables.m_strDestFolderPath = p_objCreateParam.m_strDestinationPath;
            m_strDestFolderPath = p_objCreateParam.m_strDestinationPath;
            m_strEdbPath = p_objCreateParam.m_strSourcePath;
            m_strSrcFilePath = p_objCreateParam.m_strSourcePath;
            m_appVariables.m_strEdbPath = p_objCreateParam.m_strSourcePath;
            string sFilePath = System.IO.Path.GetDirectoryName(p_objCreateParam.m_strSourcePath);
            string sFileName = System.IO.Path.GetFileName(p_objCreateParam.m_strSourcePath);
            if (sFileName.Contains(".edb") == true)
            {
                sFileName = sFileName.Replace(".edb", ".stm");
            }
            else if (sFileName.Contains(".EDB") == true)
            {
                sFileName = sFileName.Replace(".EDB", ".STM");
            }
            m_appVariables.strStmPath = Path.Combine(sFilePath, sFileName);
            m_appVariables.m_intPageSize = p_edbPageSize;
            m_appVariables.m_intHeaderSize = 80;
            m_appVariables.m_intPgBodySize = m_appVariables.m_intPageSize - m_appVariables.m_intHeaderSize;
            try
            {
                log4net.Config.XmlConfigurator.Configure();
                if (ConfigurationManager.AppSettings["DBPath"] != null)
                    m_appVariables.DBPath = ConfigurationManager.AppSettings["DBPath"].ToString();
            }
            catch (Exception exp)
            { }
            m_appVariables.m_objHelper = new EdbHelper(m_appVariables);
            m_masterMessageOffsetHash = new DBHash(m_appVariables, "EDBMESSAGEOFFSET");
            m_masterAttachmentOffsetHash = new DBHash(m_appVariables, "ATTACHMENTOFFSET");
        }

        /// <summary>
        /// Casts the file object to EDBFile, so any other type throws InvalidCastException to the
        /// constructor's caller. The actual size and the Offsets and Sizes lists go into the shared
        /// state for the code that reads the file.
        /// </summary>
        private void AssignFileSysParams(CreateParam p_objCreateParam)
        {
            EDBFile objEDBFileObj = null;
            objEDBFileObj = (EDBFile)p_objCreateParam.m_objFileObject;
            m_appVariables.m_lngFileSize = objEDBFileObj.ActualSize;
            m_appVariables.m_lngOffsets = objEDBFileObj.Offsets;
            m_appVariables.m_lngSizes = objEDBFileObj.Sizes;
        }

        /// <summary>
        /// A Edb2010 constructor that accepts a DeSerialiseParams
        /// Use DeSerialize method to load already scanned Mailboxes
        /// </summary>
        /// <param name="p_objDeSerialiseParams">objDeSerialiseParams</param>
        /// <param name="p_edbPageSize">Page size</param>
        /// <param name="p_strkey">Key</param>
        public Edb2010(DeSerialiseParams p_objDeSerialiseParams, int p_edbPageSize, string p_strkey)
        {
            // Same key check as the other constructors. It runs before the saved state is loaded,
            // so a wrong key never opens the saved file.
            if (String.IsNullOrEmpty(p_strkey))
                throw new ArgumentNullException(p_strkey);
            if (!"{01B5D572-D8B6-4ae0-95A2-01AA812F54B4}".Equals(p_strkey))
                throw new Exception();
            m_appVariables.m_formatVersion = FormatVersion.EXCHANGE2010.GetHashCode();
            // These values go into the current m_appVariables, but DeSerialize on the next step
            // replaces that object with the one stored in the file. The page geometry that takes
            // effect is therefore the one that was saved.
            m_appVariables.m_intPageSize = p_edbPageSize;
            m_appVariables.m_intHeaderSize = 80;
            m_appVariables.m_intPgBodySize = m_appVariables.m_intPageSize - m_appVariables.m_intHeaderSize;
            // Loads the reader GUID, both offset tables and the shared state from a file written
            // by Serialize. Its boolean result is not checked here.
            DeSerialize(p_objDeSerialiseParams.m_strDeserialiseFilePath);
            // The destination from the parameters is used only when it is non-empty and the
            // directory exists. Otherwise a fixed subfolder of the roaming application data folder
            // is used.
            if (!String.IsNullOrEmpty(p_objDeSerialiseParams.m_strDestinationPath) && Directory.Exists(p_objDeSerialiseParams.m_strDestinationPath))
                m_appVariables.m_strDestFolderPath = p_objDeSerialiseParams.m_strDestinationPath;
            else
                m_appVariables.m_strDestFolderPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\BRASATRO";
            m_strDestFolderPath = m_appVariables.m_strDestFolderPath;
            // An empty source path keeps the EDB path that was stored in the file; a given one
            // replaces it in the loaded state.
            if (!String.IsNullOrEmpty(p_objDeSerialiseParams.m_strSourcePath))
                m_appVariables.m_strEdbPath = p_objDeSerialiseParams.m_strSourcePath;
            m_strSrcFilePath = m_appVariables.m_strEdbPath;
            try
            {
                log4net.Config.XmlConfigurator.Configure();
                if (ConfigurationManager.AppSettings["DBPath"] != null)
                    m_appVariables.DBPath = ConfigurationManager.AppSettings["DBPath"].ToString();
            }
            catch (Exception exp)
            { }
            // DeSerialize already built a helper. This builds it again, and the next two lines
            // assign new DBHash instances under the same names in place of the offset tables that
            // DeSerialize had loaded.
            m_appVariables.m_objHelper = new EdbHelper(m_appVariables);
            m_masterMessageOffsetHash = new DBHash(m_appVariables, "EDBMESSAGEOFFSET");
            m_masterAttachmentOffsetHash = new DBHash(m_appVariables, "ATTACHMENTOFFSET");
        }

        /// <summary>
        /// Call this function after completing the Scan at least once. It will serialize the Mailbox, Folders and Offsets
        /// for the Messages and attachments to the file specified.
        /// </summary>
        /// <param name="f_filePath">Path of the file to persist the scanned EDB</param>
        /// <returns>Status</returns>
        public bool Serialize(string f_filePath)
        {
            Stream s = null;
            try
            {
                System.Runtime.Serialization.Formatters.Binary.BinaryFormatter b = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                // An empty path returns false before any file is touched. The finally block still
                // runs, with s still null.
                if (String.IsNullOrEmpty(f_filePath))
                    return false;
                // FileMode.Create truncates an existing file. The records are written in a fixed
                // order: format tag, reader GUID, message offsets, attachment offsets, then
                // ApplicationVariables. DeSerialize reads them back in the same order, so the two
                // methods must change together.
                s = File.Open(f_filePath, FileMode.Create);
                b.Serialize(s, "2010");
                b.Serialize(s, m_ReaderGuid);
                b.Serialize(s, m_masterMessageOffsetHash);
                b.Serialize(s, m_masterAttachmentOffsetHash);
                // Streams, the helper and the database manager are cleared so that these live
                // objects are not written into the file. A failure while writing the shared state
                // only marks the result false; it does not abort the cleanup below.
                m_appVariables.m_objStream = null;
                m_appVariables.m_objE01Stream = null;
                m_appVariables.m_objVMDKStream = null;
                m_appVariables.m_objHelper = null;
                m_appVariables.dbManager = null;
                bool bSerialised = true;
                try
                {
                    b.Serialize(s, m_appVariables);
                }
                catch (Exception ex)
                {
                    bSerialised = false;
                    ObjectHolder.m_objLogFile.Error(ex.Message);
                    ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
                }
                // Rebuilt whether or not writing succeeded, so the instance keeps working after
                // the call. It gets a fresh StreamObject and a new DbObjects, while the E01 and
                // VMDK stream fields stay null.
                m_appVariables.m_objStream = new StreamObject();
                m_appVariables.m_objHelper = new EdbHelper(m_appVariables);
                m_appVariables.m_objDB = new DbObjects();
                // The database manager is reopened on DBPath as a temporary store, the same way
                // DeSerialize opens it after an advance scan.
                m_appVariables.dbManager = new DatabaseManager(m_appVariables.DBPath,StoreType.Temp);
                return bSerialised;
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
                return false;
            }
            finally
            {
                if (s != null)
                    s.Close();
            }
        }

        /// <summary>
        /// Call this function to deserialize an already scanned edb for a fast operation
        /// </summary>
        /// <param name="f_filePath">Path of the file to deserialize</param>
        /// <returns>Status</returns>
        public bool DeSerialize(string f_filePath)
        {
            Stream s = null;
            bool retVal = false;
            try
            {
                System.Runtime.Serialization.Formatters.Binary.BinaryFormatter b = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                // Type lookups while reading go through SessionBinder, which decides which types
                // the stored records are read back as.
                b.Binder = new EdbEngine.SessionBinder();
                if (String.IsNullOrEmpty(f_filePath))
                    return false;
                if (!File.Exists(f_filePath))
                    return false;
                // The current state is dropped before reading. The fields are then assigned in the
                // order Serialize wrote them.
                m_appVariables = null;
                m_masterMessageOffsetHash = null;
                m_masterAttachmentOffsetHash=null;
                s = File.Open(f_filePath, FileMode.Open);
                // The first record is the format tag; it is read only to move the stream past it.
                string s1 = (string)b.Deserialize(s);
                m_ReaderGuid = (Guid)b.Deserialize(s);
                m_masterMessageOffsetHash = (DBHash)b.Deserialize(s);
                m_masterAttachmentOffsetHash = (DBHash)b.Deserialize(s);
                m_appVariables = (ApplicationVariables)b.Deserialize(s);
                // Live objects that Serialize left out are recreated: a new StreamObject here and
                // the helper a few steps below.
                m_appVariables.m_objStream = new StreamObject();
                if (File.Exists(m_appVariables.DBPath))
                {
                    ExceptionHolder holder = new ExceptionHolder();
                }
                // Loading clears the stop flag, so a stop requested before the load no longer
                // applies to the loaded reader.
                raiseStopEvent(false);
                m_appVariables.m_objHelper = new EdbHelper(m_appVariables);
                // The result is true only for a state saved from an advance scan whose DBPath file
                // still exists, and in that case a DatabaseManager is opened on that file. A state
                // saved from a normal scan loads but still returns false.
                if (m_appVariables.m_bIsAdvanceScan == true)
                {
                    if (!File.Exists(m_appVariables.DBPath))
                    {
                        retVal = false;
                    }
                    else
                    {
                        m_appVariables.dbManager = new DatabaseManager(m_appVariables.DBPath,StoreType.Temp);
                        retVal = true;
                    }
                }
                return retVal;
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
                return false;
            }
            finally
            {
                if (s != null)
                    s.Close();
            }
        }

        public uint GetAllMailBoxes()
        {
            // Counts only the mailboxes actually raised, so with no eGetMailbox subscriber the
            // result is 0 even when the store has mailboxes.
            uint iFoundMailBoxes = 0;
            try
            {
                Mailbox tmpMailBox;
                // A public-folder store is shown as one mailbox flagged m_isPublicStore, built
                // from the single EDBPublicFolder kept under key 0. A private store raises one
                // mailbox per hshMailbox entry, without the name filter that
                // readPrivateStoreMailbox applies during the folder walk.
                if (m_appVariables.isPublicFolderScan)
                {
                    EDBPublicFolder objPublicFolder = (EDBPublicFolder)m_appVariables.hshEDBPublicFolder[0];
                    if (objPublicFolder != null)
                    {
                        if (eGetMailbox != null)
                        {
                            tmpMailBox = new Mailbox(new MailboxID(m_ReaderGuid.ToString(), objPublicFolder.strPublicFolderId), objPublicFolder.Name);
                            tmpMailBox.m_isPublicStore = true;
                            eGetMailbox(tmpMailBox);
                            iFoundMailBoxes++;
                        }
                    }
                }
                else
                {
                    foreach (string key in m_appVariables.hshMailbox.Keys)
                    {
                        EdbMailbox objMailBox = (EdbMailbox)m_appVariables.hshMailbox[key];
                        if (eGetMailbox != null)
                        {
                            tmpMailBox = new Mailbox(new MailboxID(m_ReaderGuid.ToString(), objMailBox.strMailBoxId), objMailBox.strMailBoxName);
                            eGetMailbox(tmpMailBox);
                            iFoundMailBoxes++;
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace.ToString());
            }
            return iFoundMailBoxes;
        }

        public uint GetAllFolders(MailboxID p_objMailBoxId)
        {
            uint retValue = 0;
            try
            {
                // Passing true as the deserialize flag makes readMailboxFolders skip the mailbox
                // event. For a private store it then walks only the mailbox whose id is given,
                // while a public store is walked whole. Folders reach the caller only through
                // eGetFolder, and the method always returns 0.
                readMailboxFolders(m_appVariables.isPublicFolderScan, false, true, p_objMailBoxId.m_strMailboxID);
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace.ToString());
            }
            return retValue;
        }

        public Attachment GetAttachment(AttachmentID p_attachmentID)
        {
            Attachment retAttachment = null;
            try
            {
                if (p_attachmentID == null)
                    return retAttachment;
                // The id is looked up in the offset table that the attachment raisers filled
                // during folder reads. The runtime type of the stored value decides how, and from
                // which table, the attachment is read.
                object objOffset = m_masterAttachmentOffsetHash[p_attachmentID.m_strAttachmentID];
                if (objOffset != null)
                {
                    // The branch is chosen by the upper-cased short type name of the stored
                    // offset, so only these two exact types are handled; any other type leaves the
                    // result null.
                    switch (objOffset.GetType().Name.ToUpper())
                    {
                        case "ATTACHMENTOFFSET":
                            AttachmentOffset f_attachOffset = objOffset as AttachmentOffset;
                            if (f_attachOffset == null)
                                break;
                            // A pending stop returns null before any read is made.
                            if (m_appVariables.isStopEventRaised)
                                return retAttachment;
                            // A failed read returns null rather than a partly filled attachment.
                            if (!EdbAttachment.GetAttachment(f_attachOffset.m_attachmentId, false, f_attachOffset.m_TableName, out retAttachment, m_appVariables))
                                retAttachment = null;
                            break;
                        // An EdbMessageOffset is stored for embedded messages. Its table name
                        // "Msg" is passed on as "1-23", and any other table name is passed on
                        // unchanged.
                        case "EDBMESSAGEOFFSET":
                            EdbMessageOffset f_messageOffset = objOffset as EdbMessageOffset;
                            if (f_messageOffset == null)
                                break;
                            if (f_messageOffset.m_TableName == "Msg")
                            {
                                EdbAttachment.GetAttachment(p_attachmentID.m_strAttachmentID, false, "1-23", out retAttachment, m_appVariables);
                            }
                            else
                            {
                                EdbAttachment.GetAttachment(p_attachmentID.m_strAttachmentID, false, f_messageOffset.m_TableName, out retAttachment, m_appVariables);
                            }
                            break;
                    }
                }
                else
                {
                    // With no recorded offset, the table is derived from the id alone. With a page
                    // size of 32768 it is "Body-" plus a formatted id, taken from the folder id in
                    // a public scan and from the mailbox id otherwise. Any other page size uses
                    // "Msg", which is again passed on as "1-23".
                    string objMailBoxId = p_attachmentID.m_objItemID.m_objFolderID.m_strFolderID;
                    string sTableName = null;
                    string SPAMailId = p_attachmentID.m_objItemID.m_objFolderID.m_objMailboxId.m_strMailboxID;
                    if (m_appVariables.m_intPageSize == 32768)
                    {
                        if (m_appVariables.isPublicFolderScan)
                            sTableName = "Body-" + EdbMailbox.GetFormattedId(objMailBoxId);
                        else
                            sTableName = "Body-" + EdbMailbox.GetFormattedId(SPAMailId);
                    }
                    else
                        sTableName = "Msg";
                    if (sTableName == "Msg")
                        EdbAttachment.GetAttachment(p_attachmentID.m_strAttachmentID, false, "1-23", out retAttachment, m_appVariables);
                    else
                        EdbAttachment.GetAttachment(p_attachmentID.m_strAttachmentID, false, sTableName, out retAttachment, m_appVariables);
                }
                // The returned attachment is stamped with the caller's id. An embedded message is
                // unwrapped from its EmailItemWorker and run through checkEmbededAttachment, so
                // its own embedded attachments are unwrapped too.
                if (retAttachment != null)
                {
                    retAttachment.Attachment_ID = p_attachmentID;
                    if (retAttachment.IsEmbeded)
                    {
                        retAttachment.EmbeddedMessage = ((EmailItemWorker)retAttachment.EmbeddedMessage).m_oMail;
                        GenericMessageItem eItem = retAttachment.EmbeddedMessage as GenericMessageItem;
                        checkEmbededAttachment(ref eItem);
                    }
                }
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace.ToString());
            }
            return retAttachment;
        }

        public uint GetAttachmentsFromAttachmentIds(AttachmentID[] p_objAttachmentIds)
        {
            uint iCnt = 0;
            try
            {
                // Without an eGetAttachment subscriber nothing is read and 0 is returned.
                if (eGetAttachment == null)
                    return iCnt;
                if (p_objAttachmentIds != null && p_objAttachmentIds.Length > 0)
                {
                    // Null ids are skipped, and one id's failure is logged while the loop goes on.
                    // The count includes ids whose lookup returned null, since the event is raised
                    // with whatever GetAttachment returned.
                    foreach (AttachmentID attachId in p_objAttachmentIds)
                    {
                        // A stop ends the loop before the next id; attachments already raised stay
                        // counted.
                        if (m_appVariables.isStopEventRaised)
                        {
                            break;
                        }
                        if (attachId != null)
                        {
                            try
                            {
                                Attachment att = null;
                                att = GetAttachment(attachId);
                                eGetAttachment(att);
                                att = null;
                                iCnt++;
                            }
                            catch (Exception exp)
                            {
                                ObjectHolder.m_objLogFile.Error(exp.Message);
                                ObjectHolder.m_objLogFile.Error(exp.StackTrace.ToString());
                            }
                        }
                    }
                }
            }
            catch (Exception err)
            {
                ObjectHolder.m_objLogFile.Error(err.Message);
                ObjectHolder.m_objLogFile.Error(err.StackTrace.ToString());
                return 0;
            }
            finally
            { }
            return iCnt;
        }

        /// <summary>
        /// Reads the journal item and raises the events for its attachments
        /// </summary>
        /// <param name="p_objJournalId">Journal ID</param>
        /// <param name="p_oGetParams">Get parameters with the attachment filter</param>
        /// <returns>Journal item</returns>
        private JournalItem readJournal(JournalID p_objJournalId, GetParams p_oGetParams)
        {
            JournalItem f_retObject = null;
            string f_strMessageId = string.Empty;
            string f_strFolderId_1 = string.Empty;
            string f_strMailboxId_1 = string.Empty;
            EdbMessageOffset f_edbMessageOffset = null;
            EdbFolder f_edbFolderObj = null;
            AttachFilterOptions f_objAFilter = null;
            GenericMessageItem f_messageObj = null;
            ArrayList f_attachOffsetList = null;
            try
            {
                if (p_oGetParams != null)
                    f_objAFilter = p_oGetParams.AttachFilter;
                // A null id returns null, and so do a pending stop and an id whose message, folder
                // or mailbox part is empty.
                if (p_objJournalId != null)
                {
                    f_strMessageId = p_objJournalId.strJournalID;
                    f_strFolderId_1 = p_objJournalId.m_objFolderID.m_strFolderID;
                    f_strMailboxId_1 = p_objJournalId.m_objFolderID.m_objMailboxId.m_strMailboxID;
                    if (m_appVariables.isStopEventRaised)
                        return f_retObject;
                    if (!string.IsNullOrEmpty(f_strMessageId) && !string.IsNullOrEmpty(f_strFolderId_1) && !string.IsNullOrEmpty(f_strMailboxId_1))
                    {
                        // The folder's item table is loaded with getViewTable on first access and
                        // then reused by later lookups in the same folder until something clears
                        // it.
                        f_edbFolderObj = findFolder(f_strMailboxId_1, f_strFolderId_1);
                        if (f_edbFolderObj != null)
                        {
                            if (f_edbFolderObj.m_dtabItems == null)
                                f_edbFolderObj.getViewTable();
                            if ((f_edbFolderObj.m_dtabItems != null) && (f_edbFolderObj.m_dtabItems.Rows.Count > 0))
                            {
                                // Rows are matched on the Id column by a DataTable filter
                                // expression built from the message id. The row is read only when
                                // at least one matches, and only the first match is used.
                                DataRow[] foundRows = f_edbFolderObj.m_dtabItems.Select("Id = '" + f_strMessageId + "'");
                                if (foundRows != null && foundRows.Length > 0)
                                    f_edbFolderObj.GetJournal(foundRows[0], out f_messageObj, out f_edbMessageOffset, out f_attachOffsetList);
                            }
                        }
                        // A message that could not be found or read returns null before any
                        // attachment event is raised.
                        if (f_messageObj == null)
                            return null;
                        // Embedded attachments must be unwrapped first, because that step fills
                        // m_embededAttachmentOffset, which raiseAttachmentEventObj reads for this
                        // same message.
                        checkEmbededAttachment(ref f_messageObj);
                        if (f_edbFolderObj != null && f_attachOffsetList != null)
                        {
                            // Attachment events are raised before the item is returned, and the
                            // attachments' offsets are recorded so that later GetAttachment calls
                            // can find them.
                            raiseAttachmentEventObj(f_messageObj, p_objJournalId.m_objFolderID.m_objMailboxId.m_strMailboxID, f_edbFolderObj.strFolderID, f_strMessageId, f_attachOffsetList, IPMClassType.IPM_JOURNAL, f_objAFilter);
                        }
                        f_retObject = f_messageObj as JournalItem;
                        // The caller's id replaces the one the read produced, and its folder type
                        // is then set from the folder's container class.
                        f_retObject.Journal_ID = p_objJournalId;
                        if (f_edbFolderObj != null)
                            f_retObject.FolderPath = f_edbFolderObj.FolderPath;
                        SetFolderTypeInFolderID(ref f_retObject.Journal_ID.m_objFolderID, f_edbFolderObj.strContainerClass);
                    }
                }
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace.ToString());
            }
            finally
            {
                // Only local references are cleared here. The folder's item table stays cached on
                // the EdbFolder for later lookups.
                f_strMessageId = null;
                f_edbMessageOffset = null;
                f_edbFolderObj = null;
                f_objAFilter = null;
            }
            return f_retObject;
        }

        /// <summary>
        /// Reads the sticky note and raises the events for its attachments
        /// </summary>
        /// <param name="p_objNoteId">Note ID</param>
        /// <param name="p_oGetParams">Get parameters with the attachment filter</param>
        /// <returns>Note item</returns>
        private NoteItem readNote(NoteID p_objNoteId, GetParams p_oGetParams)
        {
            NoteItem f_retObject = null;
            string f_strMessageId = string.Empty;
            string f_strFolderId_1 = string.Empty;
            string f_strMailboxId_1 = string.Empty;
            EdbMessageOffset f_edbMessageOffset = null;
            GenericMessageItem f_messageObj = null;
            ArrayList f_attachOffsetList = null;
            EdbFolder f_edbFolderObj = null;
            AttachFilterOptions f_objAFilter = null;
            try
            {
                if (p_oGetParams != null)
                    f_objAFilter = p_oGetParams.AttachFilter;
                if (p_objNoteId != null)
                {
                    f_strMessageId = p_objNoteId.strNoteID;
                    f_strFolderId_1 = p_objNoteId.m_objFolderID.m_strFolderID;
                    f_strMailboxId_1 = p_objNoteId.m_objFolderID.m_objMailboxId.m_strMailboxID;
                    if (m_appVariables.isStopEventRaised)
                        return f_retObject;
                    if (!string.IsNullOrEmpty(f_strMessageId) && !string.IsNullOrEmpty(f_strFolderId_1) && !string.IsNullOrEmpty(f_strMailboxId_1))
                    {
                        f_edbFolderObj = findFolder(f_strMailboxId_1, f_strFolderId_1);
                        if (f_edbFolderObj != null)
                        {

                            if (f_edbFolderObj.m_dtabItems == null)
                                f_edbFolderObj.getViewTable();
                            if ((f_edbFolderObj.m_dtabItems != null) && (f_edbFolderObj.m_dtabItems.Rows.Count > 0))
                            {
                                // Same lookup as readJournal, reading the matching row with
                                // GetNote.
                                DataRow[] foundRows = f_edbFolderObj.m_dtabItems.Select("Id = '" + f_strMessageId + "'");
                                if (foundRows != null && foundRows.Length > 0)
                                    f_edbFolderObj.GetNote(foundRows[0], out f_messageObj, out f_edbMessageOffset, out f_attachOffsetList);
                            }
                        }
                        checkEmbededAttachment(ref f_messageObj);
                        if (f_edbFolderObj != null && f_attachOffsetList != null)
                        {
                            // Attachment ids for notes carry IPM_Note as their item type.
                            raiseAttachmentEventObj(f_messageObj, p_objNoteId.m_objFolderID.m_objMailboxId.m_strMailboxID, f_edbFolderObj.strFolderID, f_strMessageId, f_attachOffsetList, IPMClassType.IPM_Note, f_objAFilter);
                        }
                        f_retObject = f_messageObj as NoteItem;
                        // The caller's id, the folder path and the folder type replace what the
                        // read produced, as in readJournal.
                        f_retObject.Note_ID = p_objNoteId;
                        if (f_edbFolderObj != null)
                            f_retObject.FolderPath = f_edbFolderObj.FolderPath;
                        SetFolderTypeInFolderID(ref f_retObject.Note_ID.m_objFolderID, f_edbFolderObj.strContainerClass);
                    }
                }
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace.ToString());
            }
            finally
            {
                f_strMessageId = null;
                f_edbMessageOffset = null;
                f_edbFolderObj = null;
                f_objAFilter = null;
            }
            return f_retObject;
        }

        /// <summary>
        /// Reads the task, applies the object filter and raises the events for its attachments
        /// </summary>
        /// <param name="p_objTaskId">Task ID</param>
        /// <param name="p_oGetParams">Get parameters with the filters</param>
        /// <returns>Task item</returns>
        private TaskItem readTask(TaskID p_objTaskId, GetParams p_oGetParams)
        {
            TaskItem f_retObject = null;
            string f_strMessageId = string.Empty;
            string f_strFolderId_1 = string.Empty;
            string f_strMailboxId_1 = string.Empty;
            EdbMessageOffset f_edbMessageOffset = null;
            EdbFolder f_edbFolderObj = null;
            AttachFilterOptions f_objAFilter = null;
            GenericMessageItem f_messageObj = null;
            ArrayList f_attachOffsetList = null;
            try
            {
                if (p_objTaskId != null)
                {
                    if (p_oGetParams != null)
                        f_objAFilter = p_oGetParams.AttachFilter;
                    f_strMessageId = p_objTaskId.strTaskID;
                    f_strFolderId_1 = p_objTaskId.m_objFolderID.m_strFolderID;
                    f_strMailboxId_1 = p_objTaskId.m_objFolderID.m_objMailboxId.m_strMailboxID;
                    if (!string.IsNullOrEmpty(f_strMessageId) && !string.IsNullOrEmpty(f_strFolderId_1) && !string.IsNullOrEmpty(f_strMailboxId_1))
                    {
                        // Here the stop flag is checked only after the id parts are validated;
                        // readJournal checks it before.
                        if (m_appVariables.isStopEventRaised)
                            return f_retObject;
                        f_edbFolderObj = findFolder(f_strMailboxId_1, f_strFolderId_1);
                        if (f_edbFolderObj != null)
                        {
                            if (f_edbFolderObj.m_dtabItems == null)
                                f_edbFolderObj.getViewTable();
                            if ((f_edbFolderObj.m_dtabItems != null) && (f_edbFolderObj.m_dtabItems.Rows.Count > 0))
                            {
                                DataRow[] foundRows = f_edbFolderObj.m_dtabItems.Select("Id = '" + f_strMessageId + "'");
                                if (foundRows != null && foundRows.Length > 0)
                                    f_edbFolderObj.GetTask(foundRows[0], out f_messageObj, out f_edbMessageOffset, out f_attachOffsetList);
                            }
                        }
                        if (f_messageObj == null)
                            return null;

                        #region filter object processing

                        SysReader2CommanMethods obj = null;
                        try
                        {
                            // The object filter applies only when its email-filter flag is set. A
                            // task that does not match returns null before any attachment event is
                            // raised, so a filtered-out item records no attachment offsets.
                            if (p_oGetParams != null && p_oGetParams.ObjectFilter != null && p_oGetParams.ObjectFilter.bIsEmailFilter == true)
                            {
                                bool isMatching = false;
                                obj = new SysReader2CommanMethods();
                                obj.applyFilter(ref  isMatching, p_oGetParams, f_messageObj, MailItemType.IPM_TASK);
                                if (isMatching == false)
                                    return null;
                            }
                        }
                        catch (Exception ex)
                        {
                            // An error inside the filter is logged and the task is kept as if it
                            // had matched.
                            ObjectHolder.m_objLogFile.Error(ex.Message + "[GetMail:ApplyFilter]");
                            ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
                        }
                        finally
                        {
                            obj = null;
                        }
                        #endregion

                        // Unwrapping comes after filtering, so embedded attachments of rejected
                        // tasks are never processed.
                        checkEmbededAttachment(ref f_messageObj);
                        if (f_edbFolderObj != null && f_attachOffsetList != null)
                        {
                            raiseAttachmentEventObj(f_messageObj, p_objTaskId.m_objFolderID.m_objMailboxId.m_strMailboxID, f_edbFolderObj.strFolderID, f_strMessageId, f_attachOffsetList, IPMClassType.IPM_Task, f_objAFilter);
                        }
                        f_retObject = f_messageObj as TaskItem;
                        f_retObject.Task_ID = p_objTaskId;
                        if (f_edbFolderObj != null)
                            f_retObject.FolderPath = f_edbFolderObj.FolderPath;
                        SetFolderTypeInFolderID(ref f_retObject.Task_ID.m_objFolderID, f_edbFolderObj.strContainerClass);
                    }
                }
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace.ToString());
            }
            finally
            {
                f_strMessageId = null;
                f_edbMessageOffset = null;
                f_edbFolderObj = null;
                f_objAFilter = null;
            }
            return f_retObject;
        }

        /// <summary>
        /// To read the Calendar detials of the mailbox
        /// </summary>
        /// <param name="p_objCalendarId">Calendar ID object for the mail reading</param>
        /// <param name="p_oGetParams"> To apply filter</param>
        /// <returns>Calender item of mailbox</returns>
        private AppointmentItem readCalendar(AppointmentID p_objCalendarId, GetParams p_oGetParams)
        {
            AppointmentItem f_retObject = null;
            string f_strMessageId = string.Empty;
            string f_strMailboxId_1 = string.Empty;
            string f_strFolderId_1 = string.Empty;
            GenericMessageItem f_messageObj = null;
            EdbMessageOffset f_edbMessageOffset = null;
            ArrayList f_attachOffsetList = null;
            EdbFolder f_edbFolderObj = null;
            AttachFilterOptions f_objAFilter = null;
            try
            {
                if (p_oGetParams != null)
                    f_objAFilter = p_oGetParams.AttachFilter;
                if (p_objCalendarId != null)
                {
                    f_strMessageId = p_objCalendarId.strCalendarID;
                    f_strFolderId_1 = p_objCalendarId.m_objFolderID.m_strFolderID;
                    f_strMailboxId_1 = p_objCalendarId.m_objFolderID.m_objMailboxId.m_strMailboxID;
                    if (m_appVariables.isStopEventRaised)
                        return f_retObject;
                    if (!string.IsNullOrEmpty(f_strMessageId) && !string.IsNullOrEmpty(f_strFolderId_1) && !string.IsNullOrEmpty(f_strMailboxId_1))
                    {
                        f_edbFolderObj = findFolder(f_strMailboxId_1, f_strFolderId_1);
                        if (f_edbFolderObj != null)
                        {
                            if (f_edbFolderObj.m_dtabItems == null)
                                f_edbFolderObj.getViewTable();
                            if ((f_edbFolderObj.m_dtabItems != null) && (f_edbFolderObj.m_dtabItems.Rows.Count > 0))
                            {
                                DataRow[] foundRows = f_edbFolderObj.m_dtabItems.Select("Id = '" + f_strMessageId + "'");
                                if (foundRows != null && foundRows.Length > 0)
                                    f_edbFolderObj.GetCalendar(foundRows[0], out f_messageObj, out f_edbMessageOffset, out f_attachOffsetList);
                            }
                        }
                        if (f_messageObj == null)
                            return null;

                        #region filter object processing

                        SysReader2CommanMethods obj = null;
                        try
                        {
                            // Same object filter as readTask, applied with the Appointment item
                            // type.
                            if (p_oGetParams != null && p_oGetParams.ObjectFilter != null && p_oGetParams.ObjectFilter.bIsEmailFilter == true)
                            {
                                bool isMatching = false;
                                obj = new SysReader2CommanMethods();
                                obj.applyFilter(ref  isMatching, p_oGetParams, f_messageObj, MailItemType.Appointment);
                                if (isMatching == false)
                                    return null;
                            }
                        }
                        catch (Exception ex)
                        {
                            ObjectHolder.m_objLogFile.Error(ex.Message + "[GetMail:ApplyFilter]");
                            ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
                        }
                        finally
                        {
                        }
                        // The helper is created here when the filter step did not create one,
                        // because the recurrence and time zone steps below need it.
                        if (null == obj)
                            obj = new SysReader2CommanMethods();

                        #endregion
                        checkEmbededAttachment(ref f_messageObj);
                        f_retObject = f_messageObj as AppointmentItem;
                        // An item with a RecurrenceState is marked recurring and passed to
                        // setRecuurence before its time zone is set, so both steps work on the
                        // same object.
                        if (f_retObject != null && f_retObject.RecurrenceState != null)
                        {
                            f_retObject.IsRecurring = true;
                            obj.setRecuurence(f_retObject);
                        }

                        if (f_retObject != null)
                            obj.setTimeZone(ref f_retObject);
                        if (f_edbFolderObj != null && f_attachOffsetList != null)
                        {
                            // Attachment events for appointments are raised with the item after
                            // the recurrence and time zone steps have run.
                            raiseAttachmentEventObj(f_retObject, p_objCalendarId.m_objFolderID.m_objMailboxId.m_strMailboxID, f_edbFolderObj.strFolderID, f_strMessageId, f_attachOffsetList, IPMClassType.IPM_Appointment, f_objAFilter);
                        }
                        if (f_retObject != null)
                            f_retObject.Appointment_ID = p_objCalendarId;
                        if (f_edbFolderObj != null)
                            f_retObject.FolderPath = f_edbFolderObj.FolderPath;
                        SetFolderTypeInFolderID(ref f_retObject.Appointment_ID.m_objFolderID, f_edbFolderObj.strContainerClass);
                        if (p_oGetParams != null && f_retObject != null)
                        {
                            if (p_oGetParams.EnumMode.Equals(Mode.TORTEZA))
                            {
                                obj = new SysReader2CommanMethods();
                                obj = null;
                            }
                        }
                        obj = null;
                    }
                }
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace.ToString());
            }
            finally
            {
                f_strMessageId = null;
                f_edbMessageOffset = null;
                f_edbFolderObj = null;
                f_objAFilter = null;
            }
            return f_retObject;
        }

        /// <summary>
        /// Reads the contact and raises the events for its attachments
        /// </summary>
        /// <param name="p_objContactId">Contact ID</param>
        /// <param name="p_oGetParams">Get parameters with the attachment filter</param>
        /// <returns>Contact item</returns>
        private ContactItem readContact(ContactID p_objContactId, GetParams p_oGetParams)
        {
            ContactItem f_retObject = null;
            string f_strMessageId = string.Empty;
            string f_strFolderId_1 = string.Empty;
            string f_strMailboxId_1 = string.Empty;
            GenericMessageItem f_messageObj = null;
            EdbMessageOffset f_edbMessageOffset = null;
            ArrayList f_attachOffsetList = null;
            EdbFolder f_edbFolderObj = null;
            AttachFilterOptions f_objAFilter = null;
            try
            {
                if (p_oGetParams != null)
                    f_objAFilter = p_oGetParams.AttachFilter;
                if (p_objContactId != null)
                {
                    f_strMessageId = p_objContactId.strContactID;
                    f_strFolderId_1 = p_objContactId.m_objFolderID.m_strFolderID;
                    f_strMailboxId_1 = p_objContactId.m_objFolderID.m_objMailboxId.m_strMailboxID;
                    if (m_appVariables.isStopEventRaised)
                        return f_retObject;
                    if (!string.IsNullOrEmpty(f_strMessageId) && !string.IsNullOrEmpty(f_strFolderId_1) && !string.IsNullOrEmpty(f_strMailboxId_1))
                    {
                        f_edbFolderObj = findFolder(f_strMailboxId_1, f_strFolderId_1);
                        if (f_edbFolderObj != null)
                        {
                            if (f_edbFolderObj.m_dtabItems == null)
                                f_edbFolderObj.getViewTable();
                            if ((f_edbFolderObj.m_dtabItems != null) && (f_edbFolderObj.m_dtabItems.Rows.Count > 0))
                            {
                                // Same lookup as readJournal, reading the matching row with
                                // GetContact.
                                DataRow[] foundRows = f_edbFolderObj.m_dtabItems.Select("Id = '" + f_strMessageId + "'");
                                if (foundRows != null && foundRows.Length > 0)
                                    f_edbFolderObj.GetContact(foundRows[0], out f_messageObj, out f_edbMessageOffset, out f_attachOffsetList);
                            }
                        }
                        if (f_messageObj == null)
                            return null;
                        checkEmbededAttachment(ref f_messageObj);
                        if (f_edbFolderObj != null && f_attachOffsetList != null)
                        {
                            raiseAttachmentEventObj(f_messageObj, p_objContactId.m_objFolderID.m_objMailboxId.m_strMailboxID, f_edbFolderObj.strFolderID, f_strMessageId, f_attachOffsetList, IPMClassType.IPM_Contact, f_objAFilter);
                        }
                        f_retObject = f_messageObj as ContactItem;
                        // ContactItem names its path member FoldePath, as used here and in
                        // raiseContactEvent.
                        f_retObject.Contact_ID = p_objContactId;
                        if (f_edbFolderObj != null)
                            f_retObject.FoldePath = f_edbFolderObj.FolderPath;
                        SetFolderTypeInFolderID(ref f_retObject.Contact_ID.m_objFolderID, f_edbFolderObj.strContainerClass);
                    }
                }
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace.ToString());
            }
            finally
            {
                f_strMessageId = null;
                f_edbMessageOffset = null;
                f_edbFolderObj = null;
                f_objAFilter = null;
            }
            return f_retObject;
        }

        private DistListItem readDistList(DistributionListID p_objContactId, GetParams p_oGetParams)
        {
            DistListItem f_retObject = null;
            string f_strMessageId = string.Empty;
            string f_strFolderId_1 = string.Empty;
            string f_strMailboxId_1 = string.Empty;
            GenericMessageItem f_messageObj = null;
            EdbMessageOffset f_edbMessageOffset = null;
            ArrayList f_attachOffsetList = null;
            EdbFolder f_edbFolderObj = null;
            AttachFilterOptions f_objAFilter = null;
            try
            {
                if (p_oGetParams != null)
                    f_objAFilter = p_oGetParams.AttachFilter;
                if (p_objContactId != null)
                {
                    f_strMessageId = p_objContactId.strDistributionListID;
                    f_strFolderId_1 = p_objContactId.m_objFolderID.m_strFolderID;
                    f_strMailboxId_1 = p_objContactId.m_objFolderID.m_objMailboxId.m_strMailboxID;
                    if (m_appVariables.isStopEventRaised)
                        return f_retObject;
                    if (!string.IsNullOrEmpty(f_strMessageId) && !string.IsNullOrEmpty(f_strFolderId_1) && !string.IsNullOrEmpty(f_strMailboxId_1))
                    {
                        f_edbFolderObj = findFolder(f_strMailboxId_1, f_strFolderId_1);
                        if (f_edbFolderObj != null)
                        {
                            if (f_edbFolderObj.m_dtabItems == null)
                                f_edbFolderObj.getViewTable();
                            if ((f_edbFolderObj.m_dtabItems != null) && (f_edbFolderObj.m_dtabItems.Rows.Count > 0))
                            {
                                DataRow[] foundRows = f_edbFolderObj.m_dtabItems.Select("Id = '" + f_strMessageId + "'");
                                // Distribution lists are read with GetContact, like contacts, and
                                // the result is cast to DistListItem further down.
                                if (foundRows != null && foundRows.Length > 0)
                                    f_edbFolderObj.GetContact(foundRows[0], out f_messageObj, out f_edbMessageOffset, out f_attachOffsetList);
                            }
                        }
                        if (f_messageObj == null)
                            return null;
                        checkEmbededAttachment(ref f_messageObj);
                        if (f_edbFolderObj != null && f_attachOffsetList != null)
                        {
                            // Attachment ids for distribution lists carry IPM_DistList as their
                            // item type.
                            raiseAttachmentEventObj(f_messageObj, p_objContactId.m_objFolderID.m_objMailboxId.m_strMailboxID, f_edbFolderObj.strFolderID, f_strMessageId, f_attachOffsetList, IPMClassType.IPM_DistList, f_objAFilter);
                        }
                        f_retObject = f_messageObj as DistListItem;
                        f_retObject.DistList_ID = p_objContactId;
                        if (f_edbFolderObj != null)
                            f_retObject.FolderPath = f_edbFolderObj.FolderPath;
                        SetFolderTypeInFolderID(ref f_retObject.DistList_ID.m_objFolderID, f_edbFolderObj.strContainerClass);
                    }
                }
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace.ToString());
            }
            finally
            {
                f_strMessageId = null;
                f_edbMessageOffset = null;
                f_edbFolderObj = null;
                f_objAFilter = null;
            }
            return f_retObject;
        }

        /// <summary>
        /// Reads the mail, applies the object filter, raises the events for its attachments and writes the eml file
        /// </summary>
        /// <param name="p_objMailId">Mail ID</param>
        /// <param name="p_oGetParams">Get parameters with the filters and the mode</param>
        /// <returns>Mail item</returns>
        private Mail readMail(MailID p_objMailId, GetParams p_oGetParams)
        {
            Mail f_retObject = null;
            string f_emlFilePath = string.Empty;
            string f_strMailId = string.Empty;
            string f_folderID = string.Empty;
            string f_mailboxID = string.Empty;
            EdbFolder f_oEdbFolder = null;
            AttachFilterOptions f_objAFilter = null;
            GenericMessageItem f_GenericObj = null;
            EdbMessageOffset f_edbMessageOffset = null;
            ArrayList f_attachOffsetList = null;
            try
            {
                if (p_objMailId != null)
                {
                    // The attachment filter is taken from the parameters and passed to
                    // raiseAttachmentEvent below.
                    if (p_oGetParams != null)
                        f_objAFilter = p_oGetParams.AttachFilter;
                    f_strMailId = p_objMailId.m_strMailID;
                    f_folderID = p_objMailId.m_objFolderID.m_strFolderID;
                    f_mailboxID = p_objMailId.m_objFolderID.m_objMailboxId.m_strMailboxID;
                    if (m_appVariables.isStopEventRaised)
                        return f_retObject;
                    if (!String.IsNullOrEmpty(f_strMailId) && !String.IsNullOrEmpty(f_folderID) && !String.IsNullOrEmpty(f_mailboxID))
                    {
                        f_oEdbFolder = findFolder(f_mailboxID, f_folderID);
                        if (f_oEdbFolder != null)
                        {
                            if (f_oEdbFolder.m_dtabItems == null)
                                f_oEdbFolder.getViewTable();
                            if ((f_oEdbFolder.m_dtabItems != null) && (f_oEdbFolder.m_dtabItems.Rows.Count > 0))
                            {
                                DataRow[] foundRows = f_oEdbFolder.m_dtabItems.Select("Id = '" + f_strMailId + "'");
                                // The row is read with GetMessageAsObject and the flag true, the
                                // same call processMail makes during folder reads.
                                if (foundRows != null && foundRows.Length > 0)
                                    f_oEdbFolder.GetMessageAsObject(foundRows[0], true, out f_GenericObj, out f_edbMessageOffset, out f_attachOffsetList);
                            }
                        }
                        if (f_GenericObj == null)
                            return null;

                        #region filter object processing

                        SysReader2CommanMethods obj = null;
                        try
                        {
                            // Same object filter as readTask, applied with the IPM_NOTE item type;
                            // a filter error is logged and the mail is kept.
                            if (p_oGetParams != null && p_oGetParams.ObjectFilter != null && p_oGetParams.ObjectFilter.bIsEmailFilter == true)
                            {
                                bool isMatching = false;
                                obj = new SysReader2CommanMethods();
                                obj.applyFilter(ref  isMatching, p_oGetParams, f_GenericObj, MailItemType.IPM_NOTE);
                                if (isMatching == false)
                                    return null;
                            }
                        }
                        catch (Exception ex)
                        {
                            ObjectHolder.m_objLogFile.Error(ex.Message + "[GetMail:ApplyFilter]");
                            ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
                        }
                        finally
                        {
                            obj = null;
                        }

                        #endregion

                        // The EML path is the destination folder, a backslash, the reader GUID, an
                        // underscore and the mail id: destination C:\out, GUID g and id 42 give
                        // C:\out\g_42.eml. It is built even when no file is written and is
                        // returned in m_strEMLFilePath either way.
                        f_emlFilePath = m_strDestFolderPath + "\\" + m_ReaderGuid + "_" + f_strMailId + ".eml";
                        if (m_appVariables.isStopEventRaised)
                            return f_retObject;
                        // The caller's MailID is updated in place with the folder type. Classes
                        // not listed, including IPF.Note and an empty class, fall to IPF_Note.
                        switch (f_oEdbFolder.strContainerClass)
                        {
                            case "IPF.Appointment":
                                p_objMailId.m_objFolderID.m_FolderType = (int)TORTEZA.SysMessagingItems.FolderType.IPF_Appointment;
                                break;
                            case "IPF.Contact":
                                p_objMailId.m_objFolderID.m_FolderType = (int)TORTEZA.SysMessagingItems.FolderType.IPF_Contact;
                                break;
                            case "IPF.Journal":
                                p_objMailId.m_objFolderID.m_FolderType = (int)TORTEZA.SysMessagingItems.FolderType.IPF_Journal;
                                break;
                            case "IPF.StickyNote":
                                p_objMailId.m_objFolderID.m_FolderType = (int)TORTEZA.SysMessagingItems.FolderType.IPF_StickyNote;
                                break;
                            case "IPF.Task":
                                p_objMailId.m_objFolderID.m_FolderType = (int)TORTEZA.SysMessagingItems.FolderType.IPF_Task;
                                break;
                            default:
                                p_objMailId.m_objFolderID.m_FolderType = (int)TORTEZA.SysMessagingItems.FolderType.IPF_Note;
                                break;
                        }
                        checkEmbededAttachment(ref f_GenericObj);
                        // Attachment ids are rebuilt and offsets recorded before the EML file is
                        // written, so the file sees the rebuilt attachments.
                        if (f_attachOffsetList != null)
                            raiseAttachmentEvent(ref f_GenericObj, p_objMailId.m_objFolderID.m_objMailboxId.m_strMailboxID, f_oEdbFolder.strFolderID, f_strMailId, f_attachOffsetList, f_objAFilter);
                        try
                        {
                            // An existing file is left as it is. A new one is written only when no
                            // GetParams were passed or when the mode is the one Scan also uses to
                            // turn on EML output. A write error is logged and the mail is still
                            // returned.
                            if (!File.Exists(f_emlFilePath))
                            {
                                bool create = false;
                                if (p_oGetParams == null)
                                    create = true;
                                if (p_oGetParams != null && p_oGetParams.EnumMode.Equals(Mode.TORTEZA))
                                    create = true;
                                if (create)
                                {
                                    Mail f_oMail = f_GenericObj as Mail;
                                    MailManipulator f_mailManipulator = new MailManipulator();
                                    if (f_oMail != null)
                                        f_mailManipulator.convertEmailItemToEml(ref f_oMail, f_emlFilePath, m_strDestFolderPath);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            ObjectHolder.m_objLogFile.Error(ex.Message);
                            ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
                        }
                        f_retObject = f_GenericObj as Mail;
                        f_retObject.m_objMailID = p_objMailId;
                        f_retObject.m_strEMLFilePath = f_emlFilePath;
                        f_retObject.m_strFolderPath = f_oEdbFolder.FolderPath;
                        // The MD5 value is computed by MailManipulator from the finished item,
                        // after its id and paths are set.
                        MailManipulator m = new MailManipulator();
                        if (f_retObject != null)
                            f_retObject.MD5 = m.GetMD5Value(f_retObject);
                        m = null;
                    }
                }
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace.ToString());
            }
            finally
            {
                f_emlFilePath = null;
                f_strMailId = null;
                f_edbMessageOffset = null;
                f_oEdbFolder = null;
                f_objAFilter = null;
            }
            return f_retObject;
        }

        public Mail GetMail(MailID p_objMailId)
        {
            Mail retMail = null;
            // Reads without filters. With no GetParams, readMail writes the EML file when it is
            // missing.
            retMail = readMail(p_objMailId, null);
            return retMail;
        }

        public uint GetMailList(MailID[] p_objMailId)
        {
            uint iMailFound = 0;
            try
            {
                if (p_objMailId != null && p_objMailId.Length > 0)
                {
                    foreach (MailID mailId in p_objMailId)
                    {
                        try
                        {
                            if (mailId != null)
                            {
                                // The stop flag is checked after the read, so a mail read just as
                                // a stop arrives is dropped rather than raised. Only mails
                                // actually raised are counted.
                                Mail mail = GetMail(mailId);
                                if (m_appVariables.isStopEventRaised)
                                {
                                    break;
                                }
                                if (mail != null)
                                {
                                    if (eGetMail != null)
                                    {
                                        eGetMail(mail);
                                        iMailFound++;
                                    }
                                }
                            }
                        }
                        catch (Exception exp)
                        {
                            ObjectHolder.m_objLogFile.Error(exp.Message);
                            ObjectHolder.m_objLogFile.Error(exp.StackTrace.ToString());
                        }
                    }
                }
            }
            catch (Exception err)
            {
                ObjectHolder.m_objLogFile.Error(err.Message);
                ObjectHolder.m_objLogFile.Error(err.StackTrace.ToString());
                return 0;
            }
            finally
            { }
            return iMailFound;
        }

        /// <summary>
        /// This method process all the items found in a folder
        /// <param name="p_objFolderIds">Folder ID</param>
        /// </summary>
        private uint processFolderItems(FolderID p_objFolderIds, GetParams p_oGetparams)
        {
            EdbFolder edbFolder = null;
            uint iFolderItemsAreFound = 0;
            ClsFolderCompletion folderCompletionObj = new ClsFolderCompletion();
            try
            {
                if (p_objFolderIds != null)
                {
                    // The folder is found by mailbox id and folder id among the folders the scan
                    // loaded.
                    edbFolder = findFolder(p_objFolderIds.m_objMailboxId.m_strMailboxID, p_objFolderIds.m_strFolderID);
                    if (edbFolder != null)
                    {
                        // The cached item table is cleared first, so getFolder finds it empty and
                        // reads the folder from the store through readFolderMessages instead of
                        // replaying cached rows through ProcessMsgItems.
                        edbFolder.m_dtabItems = null;
                        ThreadParams threadData = new ThreadParams(edbFolder);
                        iFolderItemsAreFound = getFolder(threadData, p_oGetparams);
                    }
                }
                // The completion event is raised even when the folder was not found, then with a
                // count of 0, unless a stop is pending.
                folderCompletionObj.m_objFolderID = p_objFolderIds as FolderID;
                folderCompletionObj.m_uiFolderItemsCnt = iFolderItemsAreFound;
                if (eFolderItemsCompletion != null && !m_appVariables.isStopEventRaised)
                    eFolderItemsCompletion(folderCompletionObj);
                // GC.SuppressFinalize stops the runtime from running the finalizer of the object
                // passed. Only the first non-null source stream, checked in this order, is
                // affected.
                if (null != m_appVariables.m_objStream.m_objFileStream)
                    GC.SuppressFinalize(m_appVariables.m_objStream);
                else if (null != m_appVariables.m_objVMDKStream)
                    GC.SuppressFinalize(m_appVariables.m_objVMDKStream);
                else if (null != m_appVariables.m_objE01Stream)
                    GC.SuppressFinalize(m_appVariables.m_objE01Stream);
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace.ToString());
                return 0;
            }
            finally
            {
            }
            return iFolderItemsAreFound;
        }

        public uint GetFolderItems(FolderID p_objFolderIds)
        {
            uint itemsFound = 0;
            try
            {
                // Without GetParams the item kinds read are governed by the scan object stored by
                // the last Scan, and items are raised without an object filter.
                itemsFound = processFolderItems(p_objFolderIds, null);
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace.ToString());
                return 0;
            }
            finally
            {
            }
            return itemsFound;
        }

        private EdbFolder findFolder(string p_mailboxID, string p_folderID)
        {
            EdbFolder arrFolder = null;
            try
            {
                // In a public-folder scan the mailbox id is ignored and the folder is looked up in
                // the first public store entry; the loop stops after that one entry.
                if (m_appVariables.isPublicFolderScan)
                {
                    foreach (DictionaryEntry entry in m_appVariables.hshEDBPublicFolder)
                    {
                        EDBPublicFolder publicFolder = (EDBPublicFolder)entry.Value;
                        arrFolder = (EdbFolder)publicFolder.PublicFolders[p_folderID];
                        break;
                    }
                }
                else
                {
                    // For a private store the mailbox is found by id and the folder by id within
                    // it. If a lookup fails with an exception, the error is logged and null is
                    // returned.
                    EdbMailbox mailBox = (EdbMailbox)m_appVariables.hshMailbox[p_mailboxID];
                    arrFolder = (EdbFolder)mailBox.MailBoxFolders[p_folderID];
                }
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace.ToString());
            }
            return arrFolder;
        }

        private uint ProcessMsgItems(DataTable p_messagesFound, string p_sMailboxId, string p_sFolderId, GetParams p_oGetParams)
        {
            uint iPreMsgFound = 0;
            AppointmentID tmpCalendarItem = null;
            MailID tmpMailItem = null;
            ContactID tmpContactItem = null;
            TaskID tmpTaskItem = null;
            NoteID tmpNoteItem = null;
            JournalID tmpJournalItem = null;
            DistributionListID tmpDistItem = null;
            List<MailID> tmpMailItems = null;
            List<AppointmentID> tmpCalendarItems = null;
            List<ContactID> tmpContactItems = null;
            List<TaskID> tmpTaskItems = null;
            List<NoteID> tmpNoteItems = null;
            List<JournalID> tmpJournalItems = null;
            List<DistributionListID> tmpDistListItems = null;
            object[] arrMessage = null;
            string msgType = null;
            try
            {
                if (m_appVariables.isStopEventRaised)
                    return iPreMsgFound;
                // Rows are grouped by their Type column into per-type id lists, with column 0 as
                // the item id. IPM.Meeting joins appointments, IPM.Activity joins journals, and
                // any other type, IPM.Note included, is treated as mail.
                foreach (DataRow dr in p_messagesFound.Rows)
                {
                    // A stop ends the grouping, and the check right after the loop then returns 0
                    // without reading anything.
                    if (m_appVariables.isStopEventRaised)
                        break;
                    arrMessage = null;
                    arrMessage = dr.ItemArray;
                    msgType = (string)dr["Type"];
                    switch (msgType)
                    {
                        case "IPM.Appointment":
                        case "IPM.Meeting":
                            if (null == tmpCalendarItems)
                                tmpCalendarItems = new List<AppointmentID>();
                            tmpCalendarItem = new AppointmentID(m_ReaderGuid.ToString(), p_sMailboxId, p_sFolderId, arrMessage[0].ToString());
                            tmpCalendarItems.Add(tmpCalendarItem);
                            break;
                        case "IPM.DistList":
                            if (null == tmpDistListItems)
                                tmpDistListItems = new List<DistributionListID>();
                            tmpDistItem = new DistributionListID(m_ReaderGuid.ToString(), p_sMailboxId, p_sFolderId, arrMessage[0].ToString());
                            tmpDistListItems.Add(tmpDistItem);
                            break;
                        case "IPM.Contact":
                            if (null == tmpContactItems)
                                tmpContactItems = new List<ContactID>();
                            tmpContactItem = new ContactID(m_ReaderGuid.ToString(), p_sMailboxId, p_sFolderId, arrMessage[0].ToString());
                            tmpContactItems.Add(tmpContactItem);
                            break;
                        case "IPM.Task":
                            if (null == tmpTaskItems)
                                tmpTaskItems = new List<TaskID>();
                            tmpTaskItem = new TaskID(m_ReaderGuid.ToString(), p_sMailboxId, p_sFolderId, arrMessage[0].ToString());
                            tmpTaskItems.Add(tmpTaskItem);
                            break;
                        case "IPM.Activity":
                        case "IPM.Journal":
                            if (null == tmpJournalItems)
                                tmpJournalItems = new List<JournalID>();
                            tmpJournalItem = new JournalID(m_ReaderGuid.ToString(), p_sMailboxId, p_sFolderId, arrMessage[0].ToString());
                            tmpJournalItems.Add(tmpJournalItem);
                            break;
                        case "IPM.StickyNote":
                            if (null == tmpNoteItems)
                                tmpNoteItems = new List<NoteID>();
                            tmpNoteItem = new NoteID(m_ReaderGuid.ToString(), p_sMailboxId, p_sFolderId, arrMessage[0].ToString());
                            tmpNoteItems.Add(tmpNoteItem);
                            break;
                        case "IPM.Note":
                            if (null == tmpMailItems)
                                tmpMailItems = new List<MailID>();
                            tmpMailItem = new MailID(m_ReaderGuid.ToString(), p_sMailboxId, p_sFolderId, arrMessage[0].ToString());
                            tmpMailItems.Add(tmpMailItem);
                            break;
                        default:
                            if (null == tmpMailItems)
                                tmpMailItems = new List<MailID>();
                            tmpMailItem = new MailID(m_ReaderGuid.ToString(), p_sMailboxId, p_sFolderId, arrMessage[0].ToString());
                            tmpMailItems.Add(tmpMailItem);
                            break;
                    }
                }
                if (m_appVariables.isStopEventRaised)
                    return iPreMsgFound;
                // With GetParams every list is read through its typed list method in a fixed
                // order: mail, appointments, contacts, distribution lists, tasks, journals, notes.
                // Without GetParams only mail is read and the other lists are dropped. So 3 mails
                // and 2 tasks give up to 5 items with parameters, but up to 3 without.
                if (p_oGetParams != null)
                {
                    if (null != tmpMailItems)
                        iPreMsgFound = this.GetMailList(p_oGetParams, tmpMailItems.ToArray());
                    if (null != tmpCalendarItems)
                        iPreMsgFound += this.GetCalendarList(p_oGetParams, tmpCalendarItems.ToArray());
                    if (null != tmpContactItems)
                        iPreMsgFound += this.GetContactList(p_oGetParams, tmpContactItems.ToArray());
                    if (null != tmpDistListItems)
                        iPreMsgFound += this.GetDistributionItemsList(p_oGetParams, tmpDistListItems.ToArray());
                    if (null != tmpTaskItems)
                        iPreMsgFound += this.GetTaskList(p_oGetParams, tmpTaskItems.ToArray());
                    if (null != tmpJournalItems)
                        iPreMsgFound += this.GetJournalList(p_oGetParams, tmpJournalItems.ToArray());
                    if (null != tmpNoteItems)
                        iPreMsgFound += this.GetNoteList(p_oGetParams, tmpNoteItems.ToArray());
                }
                else
                {
                    if (null != tmpMailItems)
                        iPreMsgFound = this.GetMailList(tmpMailItems.ToArray());
                }
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace);
            }
            finally
            {
                tmpMailItems = null;
                arrMessage = null;
            }
            return iPreMsgFound;
        }

        private uint processMsgTask(DataTable p_messagesFound, string p_sMailboxId, string p_sFolderId, GetParams p_oGetParams)
        {
            uint iPreMsgFound = 0;
            TaskID[] tmpTaskItems = null;
            object[] arrMessage = null;
            int iCount = 0;
            try
            {
                if (m_appVariables.isStopEventRaised)
                    return iPreMsgFound;
                // The array is sized to the row count up front. If a stop breaks the loop early,
                // the check after the loop returns, so the unfilled slots are never passed on.
                tmpTaskItems = new TaskID[p_messagesFound.Rows.Count];
                foreach (DataRow dr in p_messagesFound.Rows)
                {
                    if (m_appVariables.isStopEventRaised)
                        break;
                    arrMessage = null;
                    arrMessage = dr.ItemArray;
                    // Column 0 of each row is the task id; the mailbox and folder ids come from
                    // the caller.
                    tmpTaskItems[iCount++] = new TaskID(m_ReaderGuid.ToString(), p_sMailboxId, p_sFolderId, arrMessage[0].ToString());
                }
                if (m_appVariables.isStopEventRaised)
                    return iPreMsgFound;
                iPreMsgFound = GetTaskList(p_oGetParams, tmpTaskItems);
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message + " [ProcessMsgMail :] ");
                ObjectHolder.m_objLogFile.Error(exp.StackTrace.ToString());
            }
            finally
            {
                tmpTaskItems = null;
                arrMessage = null;
            }
            return iPreMsgFound;
        }

        private uint processMsgJournal(DataTable p_messagesFound, string p_sMailboxId, string p_sFolderId, GetParams p_oGetParams)
        {
            uint iPreMsgFound = 0;
            JournalID[] tmpJournalItems = null;
            object[] arrMessage = null;
            int iCount = 0;
            try
            {
                if (m_appVariables.isStopEventRaised)
                    return iPreMsgFound;
                // Same pattern as processMsgTask, building JournalIDs and reading them through
                // GetJournalList.
                tmpJournalItems = new JournalID[p_messagesFound.Rows.Count];
                foreach (DataRow dr in p_messagesFound.Rows)
                {
                    if (m_appVariables.isStopEventRaised)
                        break;
                    arrMessage = null;
                    arrMessage = dr.ItemArray;
                    tmpJournalItems[iCount++] = new JournalID(m_ReaderGuid.ToString(), p_sMailboxId, p_sFolderId, arrMessage[0].ToString());
                }
                if (m_appVariables.isStopEventRaised)
                    return iPreMsgFound;
                iPreMsgFound = GetJournalList(p_oGetParams, tmpJournalItems);
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message + " [ProcessMsgMail :] ");
                ObjectHolder.m_objLogFile.Error(exp.StackTrace.ToString());
            }
            finally
            {
                tmpJournalItems = null;
                arrMessage = null;
            }
            return iPreMsgFound;
        }

        private uint processMsgStickyNote(DataTable p_messagesFound, string p_sMailboxId, string p_sFolderId, GetParams p_oGetParams)
        {
            uint iPreMsgFound = 0;
            NoteID[] tmpNoteItems = null;
            object[] arrMessage = null;
            int iCount = 0;
            try
            {
                if (m_appVariables.isStopEventRaised)
                    return iPreMsgFound;
                // Same pattern as processMsgTask, building NoteIDs and reading them through
                // GetNoteList.
                tmpNoteItems = new NoteID[p_messagesFound.Rows.Count];
                foreach (DataRow dr in p_messagesFound.Rows)
                {
                    if (m_appVariables.isStopEventRaised)
                        break;
                    arrMessage = null;
                    arrMessage = dr.ItemArray;
                    tmpNoteItems[iCount++] = new NoteID(m_ReaderGuid.ToString(), p_sMailboxId, p_sFolderId, arrMessage[0].ToString());
                }
                if (m_appVariables.isStopEventRaised)
                    return iPreMsgFound;
                iPreMsgFound = GetNoteList(p_oGetParams, tmpNoteItems);
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message + " [ProcessMsgMail :] ");
                ObjectHolder.m_objLogFile.Error(exp.StackTrace.ToString());
            }
            finally
            {
                tmpNoteItems = null;
                arrMessage = null;
            }
            return iPreMsgFound;
        }

        private uint processMsgCalendar(DataTable p_messagesFound, string p_sMailboxId, string p_sFolderId, GetParams p_oGetParams)
        {
            uint iPreMsgFound = 0;
            AppointmentID[] tmpCalendarItems = null;
            object[] arrMessage = null;
            int iCount = 0;
            try
            {
                if (m_appVariables.isStopEventRaised)
                    return iPreMsgFound;
                // Same pattern as processMsgTask, building AppointmentIDs and reading them through
                // GetCalendarList.
                tmpCalendarItems = new AppointmentID[p_messagesFound.Rows.Count];
                foreach (DataRow dr in p_messagesFound.Rows)
                {
                    if (m_appVariables.isStopEventRaised)
                        break;
                    arrMessage = null;
                    arrMessage = dr.ItemArray;
                    tmpCalendarItems[iCount++] = new AppointmentID(m_ReaderGuid.ToString(), p_sMailboxId, p_sFolderId, arrMessage[0].ToString());
                }
                if (m_appVariables.isStopEventRaised)
                    return iPreMsgFound;
                iPreMsgFound = GetCalendarList(p_oGetParams, tmpCalendarItems);
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message + " [ProcessMsgMail :] ");
                ObjectHolder.m_objLogFile.Error(exp.StackTrace.ToString());
            }
            finally
            {
                tmpCalendarItems = null;
                arrMessage = null;
            }
            return iPreMsgFound;
        }

        private uint processMsgContact(DataTable p_messagesFound, string p_sMailboxId, string p_sFolderId, GetParams p_oGetParams)
        {
            uint iPreMsgFound = 0;
            ContactID[] tmpContactItems = null;
            object[] arrMessage = null;
            int iCount = 0;
            try
            {
                if (m_appVariables.isStopEventRaised)
                    return iPreMsgFound;
                // Same pattern as processMsgTask, building ContactIDs and reading them through
                // GetContactList.
                tmpContactItems = new ContactID[p_messagesFound.Rows.Count];
                foreach (DataRow dr in p_messagesFound.Rows)
                {
                    if (m_appVariables.isStopEventRaised)
                        break;
                    arrMessage = null;
                    arrMessage = dr.ItemArray;
                    tmpContactItems[iCount++] = new ContactID(m_ReaderGuid.ToString(), p_sMailboxId, p_sFolderId, arrMessage[0].ToString());
                }
                if (m_appVariables.isStopEventRaised)
                    return iPreMsgFound;
                iPreMsgFound = GetContactList(p_oGetParams, tmpContactItems);
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message + " [ProcessMsgMail :] ");
                ObjectHolder.m_objLogFile.Error(exp.StackTrace.ToString());
            }
            finally
            {
                tmpContactItems = null;
                arrMessage = null;
            }
            return iPreMsgFound;
        }

        private uint processMsgMail(DataTable p_messagesFound, string p_sMailboxId, string p_sFolderId, GetParams p_oGetParams)
        {
            uint iPreMsgFound = 0;
            MailID[] tmpMailItems = null;
            object[] arrMessage = null;
            int iCount = 0;
            try
            {
                if (m_appVariables.isStopEventRaised)
                    return iPreMsgFound;
                // Same pattern as processMsgTask, building MailIDs from column 0 of each row.
                tmpMailItems = new MailID[p_messagesFound.Rows.Count];
                foreach (DataRow dr in p_messagesFound.Rows)
                {
                    if (m_appVariables.isStopEventRaised)
                        break;
                    arrMessage = null;
                    arrMessage = dr.ItemArray;
                    tmpMailItems[iCount++] = new MailID(m_ReaderGuid.ToString(), p_sMailboxId, p_sFolderId, arrMessage[0].ToString());
                }
                if (m_appVariables.isStopEventRaised)
                    return iPreMsgFound;
                // Without GetParams the unfiltered GetMailList is used, which also writes missing
                // EML files through readMail.
                if (p_oGetParams != null)
                    iPreMsgFound = GetMailList(p_oGetParams, tmpMailItems);
                else
                    iPreMsgFound = GetMailList(tmpMailItems);
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message + " [ProcessMsgMail :] ");
                ObjectHolder.m_objLogFile.Error(exp.StackTrace.ToString());
            }
            finally
            {
                tmpMailItems = null;
                arrMessage = null;
            }
            return iPreMsgFound;
        }

        private uint getFolder(object p_threadData, GetParams p_oGetParams)
        {
            // The argument must be a ThreadParams. The cast is outside the try block, so any other
            // type throws to the caller.
            ThreadParams threadData = (ThreadParams)p_threadData;
            EdbFolder folder = threadData.edbFolder;
            uint mailsBuilt = 0;
            try
            {
                if (folder != null)
                {
                    SysReader2CommanMethods objCMethodsBase = new SysReader2CommanMethods();
                    scanObject objScan = new scanObject();
                    // The attachment filter is reset for every folder, so a filter from an earlier
                    // call does not carry over to this one.
                    m_AttachFilter = null;
                    if (p_oGetParams != null)
                        m_AttachFilter = p_oGetParams.AttachFilter;
                    // An object filter replaces the scan object stored by Scan with one built from
                    // the filter's item-type list. That scan object stays in the shared state for
                    // later calls as well.
                    if (p_oGetParams != null && p_oGetParams.ObjectFilter != null)
                    {
                        objCMethodsBase.GetScanObject(p_oGetParams.ObjectFilter.ObjChkItemType, ref  objScan);
                        m_appVariables.m_oScanObject = objScan;
                    }
                    objCMethodsBase = null;
                    if (m_appVariables.isStopEventRaised)
                        return mailsBuilt;
                    // Rows already cached on the folder are turned into ids and read by id. A
                    // folder with a container class has every item type dispatched; one without a
                    // class is read only as mail, and only when mail is enabled.
                    if (folder.m_dtabItems != null && folder.m_dtabItems.Rows.Count > 0)
                    {
                        if (!string.IsNullOrEmpty(folder.strContainerClass))
                        {
                            mailsBuilt = ProcessMsgItems(folder.m_dtabItems, folder.strMailboxId, folder.strFolderID, p_oGetParams);
                        }
                        else
                        {
                            if (null != m_appVariables.m_oScanObject && m_appVariables.m_oScanObject.m_bMail)
                            {
                                mailsBuilt = processMsgMail(folder.m_dtabItems, folder.strMailboxId, folder.strFolderID, p_oGetParams);
                            }
                        }
                    }
                    else
                    {
                        // Otherwise the folder is read from the store row by row. In the mode that
                        // Scan also uses for EML output, EML generation is switched on here, and
                        // nothing in this method switches it back off.
                        if (p_oGetParams != null)
                            if (p_oGetParams.EnumMode.Equals(Mode.TORTEZA))
                                m_appVariables.m_generateEmlFile = true;
                        ThreadParams threadParamsObj = new ThreadParams(folder);
                        if (p_oGetParams != null)
                            threadParamsObj.objGetParams = p_oGetParams;
                        mailsBuilt = readFolderMessages(threadParamsObj);
                    }
                }
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace.ToString());
            }
            finally
            { }
            return mailsBuilt;
        }

        private void getMessageFromOffset(EdbMessageOffset p_edbMsgOffset, string p_messageId)
        {
            try
            {
                if (m_appVariables.isStopEventRaised)
                    return;
                // The offset's table name maps to a table number through m_hshTabNameMap, and that
                // number maps to the EdbTable. A fresh MsgParam is attached to the table before it
                // reads from the offset.
                int mapTableNum = (int)m_appVariables.m_hshTabNameMap[p_edbMsgOffset.m_TableName];
                EdbTable tmpTable = (EdbTable)m_appVariables.m_hshEDBTable[mapTableNum];
                MsgParam msgParam = new MsgParam();
                tmpTable.m_objParam = msgParam;
                if (tmpTable != null)
                    tmpTable.getMessageFromOffset(p_edbMsgOffset);
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace.ToString());
            }
        }

        #endregion IEDBEngine Members

        #region IReader2 Members

        /// <summary>
        /// Gets the reader subtype.
        /// </summary>
        /// <returns>reader subtype</returns>
        public string GetReaderSubType()
        {
            // The same tag that Serialize writes as the first record of its file.
            return "2010";
        }

        /// <summary>
        /// get the guid of the reader
        /// </summary>
        /// <returns>guid</returns>
        public Guid GetReaderGuid()
        {
            return m_ReaderGuid;
        }

        #endregion IReader2 Members

        #region IEDBEngine Members

        public bool Scan(ScanParams p_objScanParams)
        {
            // Stored before the try block, so a null ScanParams throws to the caller instead of
            // returning false.
            m_appVariables.m_SkipSystemFolder = p_objScanParams.m_bSkipSystemFolders;
            bool blScan = false;
            SysReader2CommanMethods obj = null;
            scanObject objUserScanObject = null;
            try
            {
                ObjectHolder.m_objLogFile.Info("Scan->Start");
                // A reader without a destination folder does not scan at all and returns false.
                if (string.IsNullOrEmpty(m_strDestFolderPath))
                {
                    return false;
                }
                m_AttachFilter = null;
                if (p_objScanParams.m_objGetParams != null)
                    m_AttachFilter = p_objScanParams.m_objGetParams.AttachFilter;
                m_appVariables.m_strEdbPath = m_strEdbPath;
                // The thread-pool size is only stored in the shared state here.
                m_appVariables.m_totalNumThreads = p_objScanParams.m_iNumOfThreadsInPool;
                obj = new SysReader2CommanMethods();
                objUserScanObject = new scanObject();
                // The requested item types become the scan object that decides which item kinds
                // readFolderMessages processes and which item events the raise methods fire.
                obj.GetScanObject(p_objScanParams.m_ObjScanObjectList, ref objUserScanObject);
                m_appVariables.m_oScanObject = objUserScanObject;
                obj = null;
                // In this mode EML files are generated for mail read during folder reads, through
                // raiseEmailEvent.
                if (p_objScanParams.m_objMode == Mode.TORTEZA)
                    m_appVariables.m_generateEmlFile = true;
                if (!string.IsNullOrEmpty(m_appVariables.m_strEdbPath))
                {
                    FileInfo f = new FileInfo(m_appVariables.m_strEdbPath);
                    // The size is logged in whole gigabytes by integer division: a 3.5 GB file
                    // logs 3 and anything under 1 GB logs 0. A missing file makes FileInfo.Length
                    // throw, and the scan returns false.
                    long fileSize = f.Length / (1024 * 1024 * 1024);
                    ObjectHolder.m_objLogFile.Error("Exchange version : 2010");
                    ObjectHolder.m_objLogFile.Error("File Size : " + fileSize);
                    // A length is never negative, so this test passes for every file and
                    // m_bIsLargeFile is set whenever a path is present. The flag makes
                    // readFolderMessages commit the database transaction and release each folder's
                    // item table after reading it.
                    if (fileSize >= 0)
                    {
                        m_appVariables.m_bIsLargeFile = true;
                    }
                }
                // An advance scan hands the page reading to EdbHelper.ProcessAdvanceScan and
                // forwards its progress through EdbEngine_UpdateScanStatus. Only on success are
                // folders walked, with the advance flag set, which counts them first for progress.
                if (p_objScanParams.m_objScanType == ScanType.Advance)
                {
                    m_appVariables.m_bIsAdvanceScanInProgress = true;
                    m_appVariables.m_bIsAdvanceScan = true;
                    m_appVariables.m_objHelper.updateScanStatus += new EdbHelper.ScanStatusUpdateHandler(EdbEngine_UpdateScanStatus);
                    if (m_appVariables.m_objHelper.ProcessAdvanceScan())
                    {
                        ObjectHolder.m_objLogFile.Info("Before folder operation in advance scan");
                        blScan = true;
                        readMailboxFolders(m_appVariables.isPublicFolderScan, true, false, null);
                        if (eGetPercentage != null)
                            eGetPercentage(100);
                        GC.Collect();
                    }
                    else
                    {
                        blScan = false;
                    }
                    // While the in-progress flag is set, readFolderMessages returns a folder's row
                    // count instead of the number of items it raised; it is cleared here once the
                    // advance scan finishes.
                    m_appVariables.m_bIsAdvanceScanInProgress = false;
                }
                else
                {
                    //Read MSysObject
                    EdbTable f_MSysObjectTable = new EdbTable(m_appVariables);
                    // The system object table is read from its fixed root page. The steps after it
                    // find tables through m_hshTabNameMap and m_hshEDBTable, looking them up only
                    // after this read.
                    f_MSysObjectTable.m_strTableName = "MSysObjects";
                    f_MSysObjectTable.m_i32RootPgNo = 24;
                    f_MSysObjectTable.ReadTable(true);
                    if (eGetPercentage != null)
                        eGetPercentage(40);
                    ObjectHolder.m_objLogFile.Info("MSysObjects Reading Completed");
                    // A store with a Mailbox table is treated as private. Without one it is
                    // scanned as a public-folder store, represented by a single EDBPublicFolder
                    // stored under key 0.
                    if (m_appVariables.m_hshTabNameMap.ContainsKey("Mailbox"))
                        m_appVariables.isPublicFolderScan = false;
                    else
                        m_appVariables.isPublicFolderScan = true;
                    if (m_appVariables.isPublicFolderScan)
                    {
                        EDBPublicFolder objPublicFolder = new EDBPublicFolder(m_appVariables);
                        m_appVariables.hshEDBPublicFolder[0] = objPublicFolder;
                    }

                    if (!m_appVariables.isPublicFolderScan)
                    {
                        if (m_appVariables.m_hshTabNameMap.ContainsKey("Mailbox"))
                        {
                            int iMappedTableNum = (int)m_appVariables.m_hshTabNameMap["Mailbox"];
                            if (m_appVariables.m_hshEDBTable.ContainsKey(iMappedTableNum))
                            {
                                EdbTable objEdbTable = (EdbTable)m_appVariables.m_hshEDBTable[iMappedTableNum];
                                // Reading the Mailbox table is what fills hshMailbox, whose count
                                // is logged next.
                                objEdbTable.ReadTable(true);
                            }
                        }
                        else
                        {
                            throw new EdbException(0xE0000033, "Could find Mailbox repository");
                        }
                        if (m_appVariables.hshMailbox.Count == 0)
                        {
                            ObjectHolder.m_objLogFile.Error("No Mailboxes found");
                        }
                        else
                        {
                            ObjectHolder.m_objLogFile.Error("Mailboxes " + m_appVariables.hshMailbox.Count);
                        }
                    }
                    ObjectHolder.m_objLogFile.Info("Mailboxes Table Reading Completed");
                    if (eGetPercentage != null)
                        eGetPercentage(60);
                    string f_CSVFile = "";
                    StreamReader f_objReader = null;
                    try
                    {
                        // Optional field mappings: when the ReadFromCSV setting is true, a .CSV
                        // file beside the EDB is read. A missing setting converts to false, and a
                        // non-boolean value throws and is logged.
                        bool f_blRead = Convert.ToBoolean(ConfigurationManager.AppSettings.Get("ReadFromCSV"));
                        if (f_blRead)
                        {
                            f_CSVFile = m_appVariables.m_strEdbPath;
                            // The path drops four characters starting at the last dot and appends
                            // .CSV, so D:\db\store.edb becomes D:\db\store.CSV. An extension
                            // shorter than four characters makes Remove throw, which is logged and
                            // skips the file.
                            f_CSVFile = f_CSVFile.Remove(f_CSVFile.LastIndexOf('.'), 4);
                            f_CSVFile += ".CSV";
                            if (File.Exists(f_CSVFile))
                            {
                                f_objReader = new StreamReader(f_CSVFile);
                                while (!f_objReader.EndOfStream)
                                {
                                    string f_strLine = f_objReader.ReadLine();
                                    // Each line needs at least three comma-separated fields.
                                    // Fields 0 and 1, upper-cased, map to field 2, and field 1
                                    // also maps to field 0. A line that throws, such as one with
                                    // fewer fields, ends the reading there, and the lines read
                                    // before it stay mapped.
                                    string[] f_strSplitArr = f_strLine.Split(new char[] { ',' });
                                    m_appVariables.fromFieldMapping_1.Add(f_strSplitArr[0].ToUpper(), f_strSplitArr[2]);
                                    m_appVariables.fromFieldMapping_2.Add(f_strSplitArr[1].ToUpper(), f_strSplitArr[2]);
                                    m_appVariables.fromFieldMapping_3.Add(f_strSplitArr[1].ToUpper(), f_strSplitArr[0]);
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        ObjectHolder.m_objLogFile.Error(ex.Message);
                        ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
                    }
                    finally
                    {
                        if (f_CSVFile != null)
                            f_CSVFile = null;
                        if (f_objReader != null)
                        {
                            f_objReader.Close();
                            f_objReader.Dispose();
                        }
                    }
                    // Each mailbox's folder table is named "Folders-" plus its formatted id; a
                    // mailbox without one is passed over silently. A public store reads the single
                    // Folders table instead and throws when it is missing.
                    if (m_appVariables.hshMailbox.Count != 0)
                    {
                        foreach (string key in m_appVariables.hshMailbox.Keys)
                        {
                            EdbMailbox f_objMailbox = (EdbMailbox)m_appVariables.hshMailbox[key];
                            string f_strHashValue = EdbMailbox.GetFormattedId(f_objMailbox.strMailBoxId);
                            //Read Folder Tables
                            if (m_appVariables.m_hshTabNameMap.ContainsKey("Folders-" + f_strHashValue))
                            {
                                int iMappedTableNum = (int)m_appVariables.m_hshTabNameMap["Folders-" + f_strHashValue];
                                if (m_appVariables.m_hshEDBTable.ContainsKey(iMappedTableNum))
                                {
                                    EdbTable objEdbTable = (EdbTable)m_appVariables.m_hshEDBTable[iMappedTableNum];
                                    objEdbTable.ReadTable(true);
                                }
                            }
                        }
                    }
                    else if (m_appVariables.isPublicFolderScan)
                    {
                        if (m_appVariables.m_hshTabNameMap.ContainsKey("Folders"))
                        {
                            int iMappedTableNum = (int)m_appVariables.m_hshTabNameMap["Folders"];
                            if (m_appVariables.m_hshEDBTable.ContainsKey(iMappedTableNum))
                            {
                                EdbTable objEdbTable = (EdbTable)m_appVariables.m_hshEDBTable[iMappedTableNum];
                                objEdbTable.ReadTable(true);
                            }
                        }
                        else
                        {
                            throw new EdbException(0xE0000065, "Could find Folder repository");
                        }
                    }
                    // RemoveEmptyMailbox runs after the folder tables are read and before the
                    // folder walk, so the walk sees only the mailboxes that remain.
                    m_appVariables.m_objHelper.RemoveEmptyMailbox(); ;
                    ObjectHolder.m_objLogFile.Info("Folder Table Reading Completed");
                    // The normal scan walks folders without the advance flag, raising mailbox and
                    // folder events; items are not read here but through the GetFolderItems calls
                    // that follow.
                    readMailboxFolders(m_appVariables.isPublicFolderScan, false, false, null);
                    if (eGetPercentage != null)
                        eGetPercentage(100);
                    blScan = true;
                }
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace.ToString());
                blScan = false;
            }
            finally
            { }
            return blScan;
        }

        /// <summary>
        /// Read mailbox details
        /// </summary>
        /// <param name="p_isPublicStore">A bool to tell if the scan is public folder or private</param>
        /// <param name="p_isAdvanceScan">A bool when it is an advance scan</param>
        /// <param name="p_isDeserializeCall">A bool if this function is called by deserialize</param>
        /// <param name="p_mailboxKey">A string containing the mailboxID if deserialize</param>
        public void readMailboxFolders(bool p_isPublicStore, bool p_isAdvanceScan, bool p_isDeserializeCall, string p_mailboxKey)
        {
            EDBPublicFolder eDBPublicFolder = null;
            Mailbox tmpMailBox = null;
            EdbFolder tmpNode, tmpNode1 = null;
            try
            {
                if (m_appVariables.isStopEventRaised)
                    return;
                // In an advance scan the folders are counted first, and that total feeds the
                // progress percentage in readFoldersForAdvanceScan.
                if (p_isAdvanceScan)
                    getTotalFolderCount(p_isPublicStore);
                if (p_isPublicStore)
                {
                    try
                    {
                        ObjectHolder.m_objLogFile.Error("Reading Public Folders 2010");
                        eDBPublicFolder = (EDBPublicFolder)m_appVariables.hshEDBPublicFolder[0];
                        if (eDBPublicFolder != null)
                        {
                            if (m_appVariables.isStopEventRaised)
                                return;
                            // The public store is raised as a mailbox unless this is a deserialize
                            // call, so GetAllFolders gets folders only.
                            if (!p_isDeserializeCall)
                            {
                                if (eGetMailbox != null)
                                {
                                    tmpMailBox = new Mailbox(new MailboxID(m_ReaderGuid.ToString(), eDBPublicFolder.strPublicFolderId), eDBPublicFolder.Name);
                                    tmpMailBox.m_isPublicStore = true;
                                    eGetMailbox(tmpMailBox);
                                }
                            }
                            // Two fixed folder ids are checked. Each missing one is only logged,
                            // and each present one becomes a root of the walk.
                            if (!eDBPublicFolder.PublicFolders.Contains("0100000000000006"))
                            {
                                ObjectHolder.m_objLogFile.Info("IPM Folder not found.");
                            }
                            if (!eDBPublicFolder.PublicFolders.Contains("0100000000000009"))
                            {
                                ObjectHolder.m_objLogFile.Info("NON_IPM Folder not found.");
                            }
                            if (eDBPublicFolder.PublicFolders.Contains("0100000000000006"))
                            {
                                tmpNode = (EdbFolder)eDBPublicFolder.PublicFolders["0100000000000006"];
                                // A root's path is two backslashes, the store name, a backslash
                                // and the folder name: store Public and folder Docs give
                                // \\Public\Docs. The root is raised with the store id as its
                                // parent id.
                                tmpNode.FolderPath = "\\\\" + eDBPublicFolder.Name + "\\" + tmpNode.strFolderName;
                                raiseFolderEvent(tmpNode, eDBPublicFolder.strPublicFolderId, eDBPublicFolder.Name, eDBPublicFolder.strPublicFolderId);
                                addSubNodesForPublicFolders(tmpNode.FolderPath, ref tmpNode.alistSubFolderIds, tmpNode.strFolderID, ref eDBPublicFolder, p_isAdvanceScan);
                            }
                            if (eDBPublicFolder.PublicFolders.Contains("0100000000000009"))
                            {
                                tmpNode1 = (EdbFolder)eDBPublicFolder.PublicFolders["0100000000000009"];
                                ObjectHolder.m_objLogFile.Error("Completed Reading Folders 1");
                                tmpNode1.FolderPath = "\\\\" + eDBPublicFolder.Name + "\\" + tmpNode1.strFolderName;
                                raiseFolderEvent(tmpNode1, eDBPublicFolder.strPublicFolderId, eDBPublicFolder.Name, eDBPublicFolder.strPublicFolderId);
                                addSubNodesForPublicFolders(tmpNode1.FolderPath, ref tmpNode1.alistSubFolderIds, tmpNode1.strFolderID, ref eDBPublicFolder, p_isAdvanceScan);
                            }
                        }
                        ObjectHolder.m_objLogFile.Error("Completed Reading Folders 2");
                    }
                    catch (Exception exp)
                    {
                        ObjectHolder.m_objLogFile.Error(exp.Message);
                        ObjectHolder.m_objLogFile.Error(exp.StackTrace.ToString());
                    }
                }
                else
                {
                    string[] mailboxList = null;
                    try
                    {
                        // An optional MailboxName setting limits the walk to a comma-separated
                        // list of names, compared ignoring case. A name listed twice walks that
                        // mailbox twice, and the parts are not trimmed, so a space after a comma
                        // stops that name from matching.
                        string mailbox=ConfigurationManager.AppSettings.Get("MailboxName");
                        if (!string.IsNullOrEmpty(mailbox))
                            mailboxList = mailbox.Split(new char[] { ',' });
                    }
                    catch (Exception e)
                    { 
                    }
                    if (!p_isDeserializeCall)
                    {
                        if (mailboxList != null)
                        {
                            foreach (string name in mailboxList)
                            {
                                foreach (object hashKeyVar in m_appVariables.hshMailbox.Keys)
                                {
                                    string key = (string)hashKeyVar;
                                    EdbMailbox objMailbox = (EdbMailbox)m_appVariables.hshMailbox[key];
                                    if (objMailbox.strMailBoxName.Equals(name, StringComparison.OrdinalIgnoreCase))
                                        readPrivateStoreMailbox(key, p_isAdvanceScan, p_isDeserializeCall);
                                }
                            }
                        }
                        else
                        {
                            foreach (object hashKeyVar in m_appVariables.hshMailbox.Keys)
                            {
                                string key = (string)hashKeyVar;
                                readPrivateStoreMailbox(key, p_isAdvanceScan, p_isDeserializeCall);
                            }
                        }
                    }
                    else
                    {
                        // A deserialize call walks only the mailbox whose key it was given,
                        // without raising it as a mailbox.
                        readPrivateStoreMailbox(p_mailboxKey, p_isAdvanceScan, p_isDeserializeCall);
                    }
                }
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace.ToString());
            }
            finally
            {
                eDBPublicFolder = null;
                tmpMailBox = null;
                tmpNode = null;
                tmpNode1 = null;
            }
        }

        private void readPrivateStoreMailbox(string key, bool p_isAdvanceScan, bool p_isDeserializeCall)
        {
            try
            {
                string strSinglePart;
                EdbMailbox objMailbox = (EdbMailbox)m_appVariables.hshMailbox[key];
                if (m_appVariables.isStopEventRaised)
                    return;
                if (!p_isDeserializeCall)
                {
                    if (eGetMailbox != null)
                    {
                        // A mailbox whose name contains /o is neither raised nor walked. The /ou
                        // test adds nothing, since every name containing /ou also contains /o.
                        if (!(objMailbox.strMailBoxName.Contains("/o")) && !(objMailbox.strMailBoxName.Contains("/ou")))
                        {
                            Mailbox tmpMailBox = new Mailbox(new MailboxID(m_ReaderGuid.ToString(), objMailbox.strMailBoxId), objMailbox.strMailBoxName);
                            eGetMailbox(tmpMailBox);
                        }
                    }
                }
                // A name containing a NUL has only its last character removed, wherever the NUL
                // sits: User1 followed by a NUL gives User1. The result is trimmed and used as the
                // first segment of each folder path.
                if (objMailbox.strMailBoxName.Contains("\0"))
                {
                    strSinglePart = objMailbox.strMailBoxName.Remove(objMailbox.strMailBoxName.Length - 1);
                }
                else
                    strSinglePart = objMailbox.strMailBoxName;
                strSinglePart = strSinglePart.Trim();
                if (!(strSinglePart.Contains("/o")) && !(strSinglePart.Contains("/ou")))
                {
                    // Top-level folders come from the mailbox's own sub-folder id list. Each gets
                    // a path such as \\User1\Inbox and is raised with the mailbox id as its parent
                    // before its children are walked. The event carries the raw mailbox name, not
                    // the trimmed one.
                    if (objMailbox.alistSubFolderIds.Count != 0)
                    {
                        for (int j = 0; j < objMailbox.alistSubFolderIds.Count; j++)
                        {
                            EdbFolder tmpNode = (EdbFolder)objMailbox.MailBoxFolders[objMailbox.alistSubFolderIds[j].ToString()];
                            if (tmpNode != null)
                            {
                                tmpNode.FolderPath = "\\\\" + strSinglePart + "\\" + tmpNode.strFolderName;
                                raiseFolderEvent(tmpNode, objMailbox.strMailBoxId, objMailbox.strMailBoxName, objMailbox.strMailBoxId);
                                addSubNodes(tmpNode.FolderPath, ref tmpNode.alistSubFolderIds, strSinglePart, tmpNode.strFolderID, ref objMailbox, p_isAdvanceScan);
                            }
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace.ToString());
            }
        }

        /// <summary>
        /// Counts the folders of the store for the progress of an advance scan
        /// </summary>
        /// <param name="p_isPublicStore">A bool to tell if the store is public or private</param>
        public void getTotalFolderCount(bool p_isPublicStore)
        {
            try
            {
                // Public store: both fixed roots must exist or nothing is counted; otherwise the
                // total is 2 plus all their descendants. Private store: every top-level folder
                // plus its descendants, for every mailbox, including mailboxes the walk later
                // skips by name or by the MailboxName setting.
                if (p_isPublicStore)
                {
                    try
                    {
                        EDBPublicFolder eDBPublicFolder = (EDBPublicFolder)m_appVariables.hshEDBPublicFolder[0];
                        if (eDBPublicFolder != null)
                        {
                            if (!eDBPublicFolder.PublicFolders.Contains("0100000000000006"))
                            {
                                return;
                            }
                            if (!eDBPublicFolder.PublicFolders.Contains("0100000000000009"))
                            {
                                return;
                            }
                            EdbFolder tmpNode = (EdbFolder)eDBPublicFolder.PublicFolders["0100000000000006"];
                            EdbFolder tmpNode1 = (EdbFolder)eDBPublicFolder.PublicFolders["0100000000000009"];
                            m_totalFoldersInEDB++;
                            m_totalFoldersInEDB++;
                            addSubNodesForPublicFolders(ref tmpNode.alistSubFolderIds, ref eDBPublicFolder);
                            addSubNodesForPublicFolders(ref tmpNode1.alistSubFolderIds, ref eDBPublicFolder);
                        }
                    }
                    catch
                    { }
                }
                else
                {
                    foreach (object hashKeyVar in m_appVariables.hshMailbox.Keys)
                    {
                        if (m_appVariables.isStopEventRaised)
                        {
                            break;
                        }
                        string key = (string)hashKeyVar;
                        EdbMailbox objMailbox = (EdbMailbox)m_appVariables.hshMailbox[key];
                        try
                        {
                            if (objMailbox.alistSubFolderIds.Count != 0)
                            {
                                for (int j = 0; j < objMailbox.alistSubFolderIds.Count; j++)
                                {
                                    EdbFolder tmpNode = (EdbFolder)objMailbox.MailBoxFolders[objMailbox.alistSubFolderIds[j].ToString()];
                                    if (tmpNode != null)
                                    {
                                        m_totalFoldersInEDB++;
                                        addSubNodes(ref tmpNode.alistSubFolderIds, ref objMailbox);
                                    }
                                }
                            }
                        }
                        catch
                        { }
                    }
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Counts the sub folders of a public folder
        /// </summary>
        /// <param name="p_alistSubNodeIds">sub node ids of the Node</param>
        /// <param name="p_objMailbox">Public folder store object</param>
        public void addSubNodesForPublicFolders(ref ArrayList p_alistSubNodeIds, ref EDBPublicFolder p_objMailbox)
        {
            for (int j = 0; j < p_alistSubNodeIds.Count; j++)
            {
                try
                {
                    if (m_appVariables.isStopEventRaised)
                        return;
                    // Only ids present in the store are counted. Each found folder adds 1 and then
                    // its descendants, depth first: children A and B, with C under A, add 3.
                    if (p_objMailbox.PublicFolders.Contains(p_alistSubNodeIds[j].ToString()))
                    {
                        EdbFolder tmpNode = (EdbFolder)p_objMailbox.PublicFolders[p_alistSubNodeIds[j]];
                        if (tmpNode != null)
                        {
                            m_totalFoldersInEDB++;
                            if (tmpNode.alistSubFolderIds.Count != 0)
                                addSubNodesForPublicFolders(ref tmpNode.alistSubFolderIds, ref p_objMailbox);
                        }
                    }
                }
                catch
                { }
            }
        }

        /// <summary>
        /// Counts the sub folders of a mailbox folder
        /// </summary>
        /// <param name="p_alistSubNodeIds">sub node ids of the Node</param>
        /// <param name="p_objMailbox">Mailbox object</param>
        public void addSubNodes(ref ArrayList p_alistSubNodeIds, ref EdbMailbox p_objMailbox)
        {
            try
            {
                // Same depth-first count for a mailbox's folders. A stop breaks the loop and
                // leaves a partial total.
                for (int j = 0; j < p_alistSubNodeIds.Count; j++)
                {
                    if (m_appVariables.isStopEventRaised)
                    {
                        break;
                    }
                    if (p_objMailbox.MailBoxFolders.Contains(p_alistSubNodeIds[j].ToString()))
                    {
                        EdbFolder tmpNode = (EdbFolder)p_objMailbox.MailBoxFolders[p_alistSubNodeIds[j]];
                        if (tmpNode != null)
                        {
                            m_totalFoldersInEDB++;
                            if (tmpNode.alistSubFolderIds.Count != 0)
                                addSubNodes(ref tmpNode.alistSubFolderIds, ref p_objMailbox);
                        }
                    }
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Adds the children to the folders found in the public folder store
        /// </summary>
        /// <param name="p_currentFolderPath">Node name</param>
        /// <param name="p_alistSubNodeIds">sub node ids of the Node</param>
        /// <param name="p_parentFolderId">Parent folder</param>
        /// <param name="p_objMailbox">Public folder store object</param>
        /// <param name="p_isAdvanceScan">A bool when it is an advance scan</param>
        public void addSubNodesForPublicFolders(string p_currentFolderPath, ref ArrayList p_alistSubNodeIds, string p_parentFolderId, ref EDBPublicFolder p_objMailbox, bool p_isAdvanceScan)
        {
            ObjectHolder.m_objLogFile.Debug("Folder Count" + p_alistSubNodeIds.Count);
            ObjectHolder.m_objLogFile.Debug("Folder Path" + p_currentFolderPath);
            ObjectHolder.m_objLogFile.Debug("Mailbox" + p_objMailbox.PublicFolders.Count);
            for (int j = 0; j < p_alistSubNodeIds.Count; j++)
            {
                try
                {
                    if (m_appVariables.isStopEventRaised)
                        return;
                    // Each child present in the store gets its path by appending its name to the
                    // parent's path, is raised with the parent's id, and is walked before its next
                    // sibling, so folder events arrive in depth-first order. \\Public\Docs with
                    // child Plans gives \\Public\Docs\Plans.
                    if (p_objMailbox.PublicFolders.Contains(p_alistSubNodeIds[j].ToString()))
                    {
                        EdbFolder tmpNode = (EdbFolder)p_objMailbox.PublicFolders[p_alistSubNodeIds[j]];
                        if (tmpNode != null)
                        {
                            tmpNode.FolderPath = p_currentFolderPath + "\\" + tmpNode.strFolderName;
                            raiseFolderEvent(tmpNode, p_objMailbox.strPublicFolderId, p_objMailbox.Name, p_parentFolderId);
                            if (tmpNode.alistSubFolderIds.Count != 0)
                                addSubNodesForPublicFolders(tmpNode.FolderPath, ref tmpNode.alistSubFolderIds, tmpNode.strFolderID, ref p_objMailbox, p_isAdvanceScan);
                        }
                    }
                }
                catch (Exception exp)
                {
                    // The try block is inside the loop, so an error on one child is logged and its
                    // next sibling is still tried.
                    ObjectHolder.m_objLogFile.Error(exp.Message);
                    ObjectHolder.m_objLogFile.Error(exp.StackTrace.ToString());
                }
            }
        }

        /// <summary>
        /// Adds the children to the folders found in the mailbox
        /// </summary>
        /// <param name="p_currentFolderPath">Node name</param>
        /// <param name="p_alistSubNodeIds">sub node ids of the Node</param>
        /// <param name="mailBoxName">Mailbox</param>
        /// <param name="p_parentFolderId">Parent folder</param>
        /// <param name="p_objMailbox">Mailbox object</param>
        /// <param name="p_isAdvanceScan">A bool when it is an advance scan</param>
        public void addSubNodes(string p_currentFolderPath, ref ArrayList p_alistSubNodeIds, string mailBoxName, string p_parentFolderId, ref EdbMailbox p_objMailbox, bool p_isAdvanceScan)
        {
            try
            {
                ObjectHolder.m_objLogFile.Debug("Folder Count" + p_alistSubNodeIds.Count);
                ObjectHolder.m_objLogFile.Debug("Folder Path" + p_currentFolderPath);
                ObjectHolder.m_objLogFile.Debug("Mailbox" + p_objMailbox.strMailBoxName);
                // Same depth-first walk as the public version, but the try block encloses the
                // whole loop, so an error on one child ends the walk of its remaining siblings at
                // this level.
                for (int j = 0; j < p_alistSubNodeIds.Count; j++)
                {
                    if (m_appVariables.isStopEventRaised)
                    {
                        break;
                    }
                    if (p_objMailbox.MailBoxFolders.Contains(p_alistSubNodeIds[j].ToString()))
                    {
                        EdbFolder tmpNode = (EdbFolder)p_objMailbox.MailBoxFolders[p_alistSubNodeIds[j]];
                        if (tmpNode != null)
                        {
                            // The child's path is the parent's path, a backslash and its name:
                            // \\User1\Inbox with child Projects gives \\User1\Inbox\Projects.
                            tmpNode.FolderPath = p_currentFolderPath + "\\" + tmpNode.strFolderName;
                            raiseFolderEvent(tmpNode, p_objMailbox.strMailBoxId, p_objMailbox.strMailBoxName, p_parentFolderId);
                            if (tmpNode.alistSubFolderIds.Count != 0)
                                addSubNodes(tmpNode.FolderPath, ref tmpNode.alistSubFolderIds, mailBoxName, tmpNode.strFolderID, ref p_objMailbox, p_isAdvanceScan);
                        }
                    }
                }
            }
            catch(Exception e)
            {
                ObjectHolder.m_objLogFile.Error(e.Message);
                ObjectHolder.m_objLogFile.Error(e.StackTrace.ToString());
            }
        }

        private void readFoldersForAdvanceScan(EdbFolder p_edbFolder)
        {
            ThreadParams threadData = null;
            uint fItemsFound = 0;
            try
            {
                if (p_edbFolder != null)
                {
                    try
                    {
                        threadData = new ThreadParams(p_edbFolder);
                        // The folder's items are read from the store, and the item count is
                        // recorded by folder id so that raiseFolderEvent can replay the completion
                        // later. Add throws for a folder id that is already recorded, which is
                        // logged.
                        fItemsFound = readFolderMessages(threadData);
                        ClsFolderCompletion objFCompltn = new ClsFolderCompletion();
                        objFCompltn.m_objFolderID = new FolderID(m_ReaderGuid.ToString(), p_edbFolder.strMailboxId, p_edbFolder.strFolderID);
                        objFCompltn.m_uiFolderItemsCnt = fItemsFound;
                        FolderID objFldr = objFCompltn.m_objFolderID as FolderID;
                        m_appVariables.m_HashFolderIdNdItemCount.Add(p_edbFolder.strFolderID, objFCompltn);
                        switch (p_edbFolder.strContainerClass)
                        {
                            case "IPF.Appointment":
                                objFldr.m_FolderType = (int)TORTEZA.SysMessagingItems.FolderType.IPF_Appointment;
                                break;
                            case "IPF.Contact":
                                objFldr.m_FolderType = (int)TORTEZA.SysMessagingItems.FolderType.IPF_Contact;
                                break;
                            case "IPF.Journal":
                                objFldr.m_FolderType = (int)TORTEZA.SysMessagingItems.FolderType.IPF_Journal;
                                break;
                            case "IPF.StickyNote":
                                objFldr.m_FolderType = (int)TORTEZA.SysMessagingItems.FolderType.IPF_StickyNote;
                                break;
                            case "IPF.Task":
                                objFldr.m_FolderType = (int)TORTEZA.SysMessagingItems.FolderType.IPF_Task;
                                break;
                            case "IPF.Note":
                                objFldr.m_FolderType = (int)TORTEZA.SysMessagingItems.FolderType.IPF_Note;
                                break;
                            default:
                                // Classes not listed get the literal 9 here, while the other
                                // folder-type switches fall back to IPF_Note; IPF.Note is listed
                                // explicitly in this one.
                                objFldr.m_FolderType = 9;
                                break;
                        }
                        if (eFolderItemsCompletion != null)
                            eFolderItemsCompletion(objFCompltn);
                        m_currentFolderCountInEDB++;
                        // Progress runs from 50 to 100. With 12 folders counted, the 3rd finished
                        // gives 3 * 50 / 12 = 12 in integer arithmetic, reported as 62.
                        int iPrePerComp = (m_currentFolderCountInEDB * 50 / m_totalFoldersInEDB);
                        if (eGetPercentage != null)
                            eGetPercentage(50 + iPrePerComp);
                    }
                    catch (Exception exp)
                    {
                        ObjectHolder.m_objLogFile.Error(exp.Message);
                        ObjectHolder.m_objLogFile.Error(exp.StackTrace.ToString());
                    }
                }
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace.ToString());
            }
            finally
            {
                threadData = null;
            }
        }

        /// <summary>
        /// Raises Folder Found event
        /// </summary>
        /// <param name="p_edbFolder">Folder</param>
        /// <param name="p_mailboxID">mailbox id</param>
        /// <param name="p_mailboxName">mailbox name</param>
        /// <param name="p_parentFolderId">parent folder</param>
        private void raiseFolderEvent(EdbFolder p_edbFolder, string p_mailboxID, string p_mailboxName, string p_parentFolderId)
        {
            Folder objFolder = null;
            ClsFolderCompletion folderCompletionObj = null;
            try
            {
                if (m_appVariables.isStopEventRaised)
                    return;
                if (eGetFolder != null)
                {
                    // The Folder is built from the reader GUID, the mailbox id, the folder's id
                    // and name, the parent id and the system-folder flag, and carries the path
                    // computed by the walk.
                    objFolder = new Folder(new FolderID(m_ReaderGuid.ToString(), p_mailboxID, p_edbFolder.strFolderID), p_mailboxName, p_parentFolderId, p_edbFolder.strFolderName, p_edbFolder.IsSystemFolder);
                    objFolder.m_folderPath = p_edbFolder.FolderPath;
                    // The folder type is set on both the Folder and its FolderID, so item ids
                    // built from that FolderID carry it as well.
                    switch (p_edbFolder.strContainerClass)
                    {
                        case "IPF.Appointment":
                            objFolder.m_FolderType = TORTEZA.SysMessagingItems.FolderType.IPF_Appointment;
                            objFolder.m_objFolderID.m_FolderType = (int)TORTEZA.SysMessagingItems.FolderType.IPF_Appointment;
                            break;
                        case "IPF.Contact":
                            objFolder.m_FolderType = TORTEZA.SysMessagingItems.FolderType.IPF_Contact;
                            objFolder.m_objFolderID.m_FolderType = (int)TORTEZA.SysMessagingItems.FolderType.IPF_Contact;
                            break;
                        case "IPF.Journal":
                            objFolder.m_FolderType = TORTEZA.SysMessagingItems.FolderType.IPF_Journal;
                            objFolder.m_objFolderID.m_FolderType = (int)TORTEZA.SysMessagingItems.FolderType.IPF_Journal;
                            break;
                        case "IPF.StickyNote":
                            objFolder.m_FolderType = TORTEZA.SysMessagingItems.FolderType.IPF_StickyNote;
                            objFolder.m_objFolderID.m_FolderType = (int)TORTEZA.SysMessagingItems.FolderType.IPF_StickyNote;
                            break;
                        case "IPF.Task":
                            objFolder.m_FolderType = TORTEZA.SysMessagingItems.FolderType.IPF_Task;
                            objFolder.m_objFolderID.m_FolderType = (int)TORTEZA.SysMessagingItems.FolderType.IPF_Task;
                            break;
                        default:
                            objFolder.m_FolderType = TORTEZA.SysMessagingItems.FolderType.IPF_Note;
                            objFolder.m_objFolderID.m_FolderType = (int)TORTEZA.SysMessagingItems.FolderType.IPF_Note;
                            break;
                    }
                    eGetFolder(objFolder);
                    // In an advance scan, a folder whose item count was recorded has its
                    // completion event replayed right after its folder event, so callers learn the
                    // count without reading the folder again.
                    if (m_appVariables.m_HashFolderIdNdItemCount.ContainsKey(p_edbFolder.strFolderID))
                    {
                        if (m_appVariables.m_bIsAdvanceScan)
                        {
                            folderCompletionObj = new ClsFolderCompletion();
                            folderCompletionObj = (ClsFolderCompletion)m_appVariables.m_HashFolderIdNdItemCount[p_edbFolder.strFolderID];
                            if (eFolderItemsCompletion != null)
                                eFolderItemsCompletion(folderCompletionObj);
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace.ToString());
            }
            finally
            {
                objFolder = null;
                folderCompletionObj = null;
            }
        }

        /// <summary>
        /// Raises getfolderevent
        /// </summary>
        /// <param name="p_obj">Folder object</param>
        private void f_objFolderTab_eGetFolder(object p_obj)
        {
            // Forwards a folder object to eGetFolder; unlike the mailbox forwarder below, it does
            // not check the stop flag.
            try
            {
                if (eGetFolder != null)
                    eGetFolder(p_obj);
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace);
            }
        }

        /// <summary>
        /// Raises get mailboxevent
        /// </summary>
        /// <param name="p_obj">Mailbox object</param>
        private void f_objMailboxTab_eGetMailbox(object p_obj)
        {
            try
            {
                if (m_appVariables.isStopEventRaised)
                    return;
                if (eGetMailbox != null)
                    eGetMailbox(p_obj);
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace);
            }
        }

        internal void EdbEngine_UpdateScanStatus(int p_intPer)
        {
            try
            {
                // Handler for EdbHelper progress during an advance scan. Errors from subscribers
                // are ignored, so a failing handler cannot stop the scan.
                if (eGetPercentage != null)
                    eGetPercentage(p_intPer);
            }
            catch
            { }
        }

        private void raiseJournalEvent(string p_mailboxID, string p_folderId, string p_messageID, JournalItem p_JournalItem, string p_folderPath, string p_containerClass)
        {
            try
            {
                // The item's id, path and folder type are set only when there is a subscriber, and
                // the item is raised only when the scan object enables journals.
                if (m_appVariables.isStopEventRaised)
                    return;
                if (eventJournalFound != null)
                {
                    p_JournalItem.Journal_ID = new JournalID(m_ReaderGuid.ToString(), p_mailboxID, p_folderId, p_messageID);
                    p_JournalItem.FolderPath = p_folderPath;
                    FolderID obj = p_JournalItem.Journal_ID.m_objFolderID as FolderID;
                    // The as-cast and the ref pass a local reference to the same FolderID object,
                    // so the folder type set there lands on the item's id.
                    SetFolderTypeInFolderID(ref obj, p_containerClass);
                    if (null != m_appVariables.m_oScanObject && m_appVariables.m_oScanObject.m_bJournal)
                        if (eventJournalFound != null)
                            eventJournalFound(p_JournalItem as JournalItem);
                }
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace.ToString());
            }
        }

        private void raiseNoteEvent(string p_mailboxID, string p_folderId, string p_messageID, NoteItem p_NoteItem, string p_folderPath, string p_containerClass)
        {
            try
            {
                // Same pattern as raiseJournalEvent, gated by the note flag of the scan object.
                if (m_appVariables.isStopEventRaised)
                    return;
                if (eventNoteFound != null)
                {
                    p_NoteItem.Note_ID = new NoteID(m_ReaderGuid.ToString(), p_mailboxID, p_folderId, p_messageID);
                    p_NoteItem.FolderPath = p_folderPath;
                    FolderID obj = p_NoteItem.Note_ID.m_objFolderID as FolderID;
                    SetFolderTypeInFolderID(ref obj, p_containerClass);
                    if (null != m_appVariables.m_oScanObject && m_appVariables.m_oScanObject.m_bNote)
                        if (eventNoteFound != null)
                            eventNoteFound(p_NoteItem as NoteItem);
                }
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace.ToString());
            }
        }

        private void raiseTaskEvent(string p_mailboxID, string p_folderId, string p_messageID, TaskItem p_TaskItem, string p_folderPath, string p_containerClass)
        {
            try
            {
                // Same pattern as raiseJournalEvent, gated by the task flag of the scan object.
                if (m_appVariables.isStopEventRaised)
                    return;
                if (eventTaskFound != null)
                {
                    p_TaskItem.Task_ID = new TaskID(m_ReaderGuid.ToString(), p_mailboxID, p_folderId, p_messageID);
                    p_TaskItem.FolderPath = p_folderPath;
                    FolderID obj = p_TaskItem.Task_ID.m_objFolderID as FolderID;
                    SetFolderTypeInFolderID(ref obj, p_containerClass);
                    if (null != m_appVariables.m_oScanObject && m_appVariables.m_oScanObject.m_bTask)
                        if (eventTaskFound != null)
                            eventTaskFound(p_TaskItem as TaskItem);
                }
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace.ToString());
            }
        }

        private void raiseCalendarEvent(string p_mailboxID, string p_folderId, string p_messageID, AppointmentItem p_CalItem, string p_folderPath, string p_containerClass)
        {
            try
            {
                // Same pattern as raiseJournalEvent, gated by the calendar flag of the scan
                // object.
                if (m_appVariables.isStopEventRaised)
                    return;
                if (eventCalendarFound != null)
                {
                    p_CalItem.Appointment_ID = new AppointmentID(m_ReaderGuid.ToString(), p_mailboxID, p_folderId, p_messageID);
                    p_CalItem.FolderPath = p_folderPath;
                    FolderID obj = p_CalItem.Appointment_ID.m_objFolderID as FolderID;
                    SetFolderTypeInFolderID(ref obj, p_containerClass);
                    if (null != m_appVariables.m_oScanObject && m_appVariables.m_oScanObject.m_bCalendar)
                        if (eventCalendarFound != null)
                            eventCalendarFound(p_CalItem as AppointmentItem);
                }
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace.ToString());
            }
        }

        private void raiseContactEvent(string p_mailboxID, string p_folderId, string p_messageID, ContactItem p_ContactItem, string p_folderPath, string p_containerClass)
        {
            try
            {
                // Same pattern as raiseJournalEvent, gated by the contact flag; the path goes into
                // FoldePath.
                if (m_appVariables.isStopEventRaised)
                    return;
                if (eventContactFound != null)
                {
                    p_ContactItem.Contact_ID = new ContactID(m_ReaderGuid.ToString(), p_mailboxID, p_folderId, p_messageID);
                    p_ContactItem.FoldePath = p_folderPath;
                    FolderID obj = p_ContactItem.Contact_ID.m_objFolderID as FolderID;
                    SetFolderTypeInFolderID(ref obj, p_containerClass);
                    if (null != m_appVariables.m_oScanObject && m_appVariables.m_oScanObject.m_bContact)
                        if (eventContactFound != null)
                            eventContactFound(p_ContactItem as ContactItem);
                }
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace.ToString());
            }
        }

        private void raiseDistListEvent(string p_mailboxID, string p_folderId, string p_messageID, DistListItem p_ContactItem, string p_folderPath, string p_containerClass)
        {
            try
            {
                // A distribution list reaches here through processContact, which runs only when
                // contacts are enabled, so raising it needs both the contact flag and the
                // m_bDistList flag.
                if (m_appVariables.isStopEventRaised)
                    return;
                if (eventDistListFound != null)
                {
                    p_ContactItem.DistList_ID = new DistributionListID(m_ReaderGuid.ToString(), p_mailboxID, p_folderId, p_messageID);
                    p_ContactItem.FolderPath = p_folderPath;
                    FolderID obj = p_ContactItem.DistList_ID.m_objFolderID as FolderID;
                    SetFolderTypeInFolderID(ref obj, p_containerClass);
                    if (null != m_appVariables.m_oScanObject && m_appVariables.m_oScanObject.m_bDistList)
                        if (eventDistListFound != null)
                            eventDistListFound(p_ContactItem as DistListItem);
                }
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace.ToString());
            }
        }
        /// <summary>
        /// Raises Email Message Found event
        /// </summary>
        /// <param name="p_mailboxID">mailbox id</param>
        /// <param name="p_folderId">folder id</param>
        /// <param name="p_messageID">mail id</param>
        /// <param name="p_emailItem">parsed mail item</param>
        /// <param name="p_emlFilePath">path of the saved eml file</param>
        /// <param name="p_folderPath">Folder path to append</param>
        /// <param name="p_containerClass">container class of the folder</param>
        /// <param name="p_objGetParams">Get parameters with the object filter</param>
        private void raiseEmailEvent(string p_mailboxID, string p_folderId, string p_messageID, Mail p_emailItem, string p_emlFilePath, string p_folderPath, string p_containerClass, GetParams p_objGetParams)
        {
            MailManipulator a = null;
            bool blMatching = false;
            SysReader2CommanMethods obj = null;
            try
            {
                if (m_appVariables.isStopEventRaised)
                    return;
                if (p_emailItem != null)
                {
                    // The EML file is written before the object filter runs, so a mail the filter
                    // rejects still leaves its file on disk.
                    if (m_appVariables.m_generateEmlFile)
                    {
                        MailManipulator a1 = new MailManipulator();
                        if (p_emailItem != null)
                            a1.convertEmailItemToEml(ref p_emailItem, p_emlFilePath, m_strDestFolderPath);
                    }
                    // The id, EML path and folder path are assigned, then the folder type, then
                    // the MD5 value, so the MD5 is computed from the item with these set.
                    p_emailItem.m_objMailID = new MailID(m_ReaderGuid.ToString(), p_mailboxID, p_folderId, p_messageID);
                    p_emailItem.m_strEMLFilePath = p_emlFilePath;
                    p_emailItem.m_strFolderPath = p_folderPath;
                    FolderID f_obj = p_emailItem.m_objMail_ID.m_objFolderID as FolderID;
                    SetFolderTypeInFolderID(ref f_obj, p_containerClass);
                    a = new MailManipulator();
                    if (p_emailItem != null)
                        p_emailItem.MD5 = a.GetMD5Value(p_emailItem);
                    a = null;
                    // Mail is raised only when the scan object enables it. With an object filter
                    // whose email flag is set, only matching mail is raised; with a filter lacking
                    // that flag, or with no filter, every mail is. An error in the filter drops
                    // the mail.
                    if (null != m_appVariables.m_oScanObject && m_appVariables.m_oScanObject.m_bMail)
                    {
                        if (p_objGetParams != null && p_objGetParams.ObjectFilter != null)
                        {
                            try
                            {
                                if (p_emailItem != null && p_objGetParams != null && p_objGetParams.ObjectFilter != null && p_objGetParams.ObjectFilter.bIsEmailFilter == true)
                                {
                                    obj = new SysReader2CommanMethods();
                                    obj.applyFilter(ref  blMatching, p_objGetParams, p_emailItem, MailItemType.IPM_NOTE);
                                    if (blMatching == true)
                                    {
                                        if (eGetMail != null)
                                            eGetMail(p_emailItem);
                                    }
                                    return;
                                }
                                else
                                {
                                    if (eGetMail != null)
                                        eGetMail(p_emailItem);
                                }
                            }
                            catch (Exception ex)
                            {
                                ObjectHolder.m_objLogFile.Error(ex.Message + "[GetMail:ApplyFilter]");
                                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
                                return;
                            }
                            finally
                            {
                                obj = null;
                            }
                        }
                        else
                        {
                            if (eGetMail != null)
                                eGetMail(p_emailItem);
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace.ToString());
            }
        }

        private static void SetFolderTypeInFolderID(ref FolderID p_objFolderID, string p_containerClass)
        {
            try
            {
                // Container classes map one to one to folder types. Anything else, including
                // IPF.Note and null, becomes IPF_Note. A null FolderID throws, and the error is
                // logged.
                switch (p_containerClass)
                {
                    case "IPF.Appointment":
                        p_objFolderID.m_FolderType = (int)TORTEZA.SysMessagingItems.FolderType.IPF_Appointment;
                        break;
                    case "IPF.Contact":
                        p_objFolderID.m_FolderType = (int)TORTEZA.SysMessagingItems.FolderType.IPF_Contact;
                        break;
                    case "IPF.Journal":
                        p_objFolderID.m_FolderType = (int)TORTEZA.SysMessagingItems.FolderType.IPF_Journal;
                        break;
                    case "IPF.StickyNote":
                        p_objFolderID.m_FolderType = (int)TORTEZA.SysMessagingItems.FolderType.IPF_StickyNote;
                        break;
                    case "IPF.Task":
                        p_objFolderID.m_FolderType = (int)TORTEZA.SysMessagingItems.FolderType.IPF_Task;
                        break;
                    default:
                        p_objFolderID.m_FolderType = (int)TORTEZA.SysMessagingItems.FolderType.IPF_Note;
                        break;
                }
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace.ToString());
            }
        }

        /// <summary>
        /// This method read messages of the current folder
        /// </summary>
        /// <param name="p_threadDataObject">object passed to thread method</param>
        private uint readFolderMessages(Object p_threadDataObject)
        {
            uint iFolderItemsAreFound = 0;
            string msgType = null;
            int mCnt = 0;
            try
            {
                // The argument must be a ThreadParams; its GetParams, possibly null, are passed on
                // to processMail for the object filter.
                ThreadParams threadDataObj = (ThreadParams)p_threadDataObject;
                EdbFolder edbFolder = threadDataObj.edbFolder;
                if (edbFolder != null)
                {
                    if (m_appVariables.isStopEventRaised)
                        return iFolderItemsAreFound;
                    DataTable dtTmpFolder = edbFolder.GetFolderItems();
                    // The count is the row count, halved in a public-folder scan, so 10 rows give
                    // 5. It is logged here and becomes the return value while an advance scan
                    // runs.
                    if (dtTmpFolder != null  && !m_appVariables.isPublicFolderScan)
                        mCnt = dtTmpFolder.Rows.Count;
                    else if(dtTmpFolder != null  && m_appVariables.isPublicFolderScan)
                        mCnt = dtTmpFolder.Rows.Count / 2;
                    ObjectHolder.m_objLogFile.Error("Item Count : " + mCnt);
                    if (dtTmpFolder != null == true)
                    {
                        bool blMatching = false;
                        if (dtTmpFolder.Rows != null)
                        {
                            // Every row is tried independently: an error is logged and the next
                            // row is read.
                            foreach (System.Data.DataRow f_DataRow in dtTmpFolder.Rows)
                            {
                                blMatching = false;
                                try
                                {
                                    if (m_appVariables.isStopEventRaised)
                                    {
                                        break;
                                    }
                                    Object[] messageItemArray = f_DataRow.ItemArray;
                                    string strMsgId = messageItemArray[3].ToString();
                                    // Rows with an empty column 0, the item id, are skipped and
                                    // not counted.
                                    if (messageItemArray[0] != null && !string.IsNullOrEmpty(messageItemArray[0].ToString()))
                                    {
                                        // A DBNull Type makes the cast throw, and that row is
                                        // logged and skipped.
                                        msgType = (string)f_DataRow["Type"];
                                        if (!string.IsNullOrEmpty(msgType))
                                        {
                                            // The upper-cased Type picks a handler, and each
                                            // handler runs only when the scan object enables its
                                            // kind. IPM.POST and unknown types count as mail,
                                            // IPM.DISTLIST goes through the contact path under the
                                            // contact flag, and a row with an empty Type is read
                                            // as mail.
                                            switch (msgType.ToUpper())
                                            {
                                                case "IPM.NOTE":
                                                case "IPF.NOTE":
                                                case "IPM.POST":
                                                    if (null == m_appVariables.m_oScanObject || !m_appVariables.m_oScanObject.m_bMail)
                                                        break;
                                                    if (!blMatching)
                                                    {
                                                        blMatching = processMail(edbFolder, f_DataRow, threadDataObj.objGetParams);
                                                        if (blMatching)
                                                            iFolderItemsAreFound++;
                                                    }
                                                    break;
                                                case "IPM.APPOINTMENT":
                                                case "IPF.APPOINTMENT":
                                                    if (null == m_appVariables.m_oScanObject || !m_appVariables.m_oScanObject.m_bCalendar)
                                                        break;
                                                    if (!blMatching)
                                                    {
                                                        blMatching = processCalendar(edbFolder, f_DataRow);
                                                        if (blMatching)
                                                            iFolderItemsAreFound++;
                                                    }
                                                    break;
                                                case "IPM.CONTACT":
                                                case "IPF.CONTACT":
                                                case "IPM.DISTLIST":
                                                    if ((null == m_appVariables.m_oScanObject || !m_appVariables.m_oScanObject.m_bContact))
                                                        break;
                                                    if (!blMatching)
                                                    {
                                                        blMatching = processContact(edbFolder, f_DataRow);
                                                        if (blMatching)
                                                            iFolderItemsAreFound++;
                                                    }
                                                    break;
                                                case "IPF.STICKYNOTE":
                                                case "IPM.STICKYNOTE":
                                                    if ((null == m_appVariables.m_oScanObject || !m_appVariables.m_oScanObject.m_bNote))
                                                        break;
                                                    if (!blMatching)
                                                    {
                                                        blMatching = processStickyNote(edbFolder, f_DataRow);
                                                        if (blMatching)
                                                            iFolderItemsAreFound++;
                                                    }
                                                    break;
                                                case "IPM.ACTIVITY":
                                                case "IPM.JOURNAL":
                                                case "IPF.JOURNAL":
                                                    if ((null == m_appVariables.m_oScanObject || !m_appVariables.m_oScanObject.m_bJournal))
                                                        break;
                                                    if (!blMatching)
                                                    {
                                                        blMatching = processJournal(edbFolder, f_DataRow);
                                                        if (blMatching)
                                                            iFolderItemsAreFound++;
                                                    }
                                                    break;
                                                case "IPM.TASK":
                                                case "IPF.TASK":
                                                    if ((null == m_appVariables.m_oScanObject || !m_appVariables.m_oScanObject.m_bTask))
                                                        break;
                                                    if (!blMatching)
                                                    {
                                                        blMatching = processTask(edbFolder, f_DataRow);
                                                        if (blMatching)
                                                            iFolderItemsAreFound++;
                                                    }
                                                    break;
                                                default:
                                                    if (null == m_appVariables.m_oScanObject || !m_appVariables.m_oScanObject.m_bMail)
                                                        break;
                                                    if (!blMatching)
                                                    {
                                                        blMatching = processMail(edbFolder, f_DataRow, threadDataObj.objGetParams);
                                                        if (blMatching)
                                                            iFolderItemsAreFound++;
                                                    }
                                                    break;
                                            }
                                        }
                                        else
                                        {
                                            if (null != m_appVariables.m_oScanObject && m_appVariables.m_oScanObject.m_bMail)
                                            {
                                                blMatching = processMail(edbFolder, f_DataRow, threadDataObj.objGetParams);
                                                if (blMatching)
                                                    iFolderItemsAreFound++;
                                            }
                                        }
                                    }
                                    messageItemArray = null;
                                }
                                catch (Exception exp)
                                {
                                    ObjectHolder.m_objLogFile.Error(exp.Message);
                                    ObjectHolder.m_objLogFile.Error(exp.StackTrace.ToString());
                                }
                            }
                        }
                    }
                    // For large files the database manager's transaction is committed once per
                    // folder, after all its rows.
                    if (m_appVariables.m_bIsLargeFile && m_appVariables.dbManager != null )
                    {
                        m_appVariables.dbManager.CommitTransaction();
                    }
                    // While an advance scan is running, the return value is the row count (halved
                    // for public stores) rather than the number of items raised.
                    if (m_appVariables.m_bIsAdvanceScanInProgress)
                        iFolderItemsAreFound = Convert.ToUInt32(mCnt);
                    // In large-file mode the folder's cached item table is emptied and released;
                    // the next read of this folder through readJournal and the other readers
                    // rebuilds it with getViewTable.
                    if (m_appVariables.m_bIsLargeFile)
                    {
                        if (edbFolder.m_dtabItems != null)
                        {
                            edbFolder.m_dtabItems.Rows.Clear();
                            edbFolder.m_dtabItems = null;
                        }
                    }
                }
            }
            finally
            {
            }
            return iFolderItemsAreFound;
        }

        private bool processJournal(EdbFolder p_edbFolder, object[] p_itemArray)
        {
            bool isMailFound = false;
            GenericMessageItem eMessage = null;
            EdbMessageOffset objEdbMessageOffset = null;
            ArrayList f_attachOffsetList = null;
            try
            {
                // Returns true once the journal is read and handed to raiseGenericMsgEvent,
                // whether or not an event was actually raised. A stop after the read returns
                // false.
                if (p_edbFolder.GetJournal(p_itemArray, out eMessage, out objEdbMessageOffset, out f_attachOffsetList))
                {
                    if (m_appVariables.isStopEventRaised)
                        return false;
                    if (eMessage != null)
                        checkEmbededAttachment(ref eMessage);
                    if (f_attachOffsetList != null)
                    {
                        raiseAttachmentEventObj(eMessage, p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_itemArray[0].ToString(), f_attachOffsetList, IPMClassType.IPM_JOURNAL, m_AttachFilter);
                    }
                    if (m_appVariables.isStopEventRaised)
                        return false;
                    raiseGenericMsgEvent(p_edbFolder, p_itemArray, string.Empty, eMessage, objEdbMessageOffset, null);
                    isMailFound = true;
                }
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace.ToString());
            }
            finally
            { }
            return isMailFound;
        }

        private bool processJournal(EdbFolder p_edbFolder, System.Data.DataRow p_DataRow)
        {
            bool isMailFound = false;
            GenericMessageItem eMessage = null;
            EdbMessageOffset objEdbMessageOffset = null;
            ArrayList f_attachOffsetList = null;
            try
            {
                // Row-based twin of the array overload; readFolderMessages calls this one. Column
                // 0 of the row supplies the item id for attachments and events.
                if (p_edbFolder.GetJournal(p_DataRow, out eMessage, out objEdbMessageOffset, out f_attachOffsetList))
                {
                    if (m_appVariables.isStopEventRaised)
                        return false;
                    if (eMessage != null)
                        checkEmbededAttachment(ref eMessage);
                    if (f_attachOffsetList != null)
                    {
                        raiseAttachmentEventObj(eMessage, p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_DataRow.ItemArray[0].ToString(), f_attachOffsetList, IPMClassType.IPM_JOURNAL, m_AttachFilter);
                    }
                    if (m_appVariables.isStopEventRaised)
                        return false;
                    raiseGenericMsgEvent(p_edbFolder, p_DataRow.ItemArray, string.Empty, eMessage, objEdbMessageOffset, null);
                    isMailFound = true;
                }
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace.ToString());
            }
            finally
            { }
            return isMailFound;
        }

        private bool processStickyNote(EdbFolder p_edbFolder, object[] p_itemArray)
        {
            bool isMailFound = false;
            GenericMessageItem eMessage = null;
            EdbMessageOffset objEdbMessageOffset = null;
            ArrayList f_attachOffsetList = null;
            try
            {
                // Same steps as processJournal, reading with GetNote; attachment ids carry
                // IPM_Note.
                if (p_edbFolder.GetNote(p_itemArray, out eMessage, out objEdbMessageOffset, out f_attachOffsetList))
                {
                    if (m_appVariables.isStopEventRaised)
                        return false;
                    if (eMessage != null)
                        checkEmbededAttachment(ref eMessage);
                    if (f_attachOffsetList != null)
                    {
                        raiseAttachmentEventObj(eMessage, p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_itemArray[0].ToString(), f_attachOffsetList, IPMClassType.IPM_Note, m_AttachFilter);
                    }
                    if (m_appVariables.isStopEventRaised)
                        return false;
                    raiseGenericMsgEvent(p_edbFolder, p_itemArray, string.Empty, eMessage, objEdbMessageOffset, null);
                    isMailFound = true;
                }
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace.ToString());
            }
            finally
            { }
            return isMailFound;
        }

        private bool processStickyNote(EdbFolder p_edbFolder, System.Data.DataRow p_DataRow)
        {
            bool isMailFound = false;
            GenericMessageItem eMessage = null;
            EdbMessageOffset objEdbMessageOffset = null;
            ArrayList f_attachOffsetList = null;
            try
            {
                // Row-based twin of the array overload above, reading with GetNote.
                if (p_edbFolder.GetNote(p_DataRow, out eMessage, out objEdbMessageOffset, out f_attachOffsetList))
                {
                    if (m_appVariables.isStopEventRaised)
                        return false;
                    if (eMessage != null)
                        checkEmbededAttachment(ref eMessage);
                    if (f_attachOffsetList != null)
                    {
                        raiseAttachmentEventObj(eMessage, p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_DataRow.ItemArray[0].ToString(), f_attachOffsetList, IPMClassType.IPM_Note, m_AttachFilter);
                    }
                    if (m_appVariables.isStopEventRaised)
                        return false;
                    raiseGenericMsgEvent(p_edbFolder, p_DataRow.ItemArray, string.Empty, eMessage, objEdbMessageOffset, null);
                    isMailFound = true;
                }
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace.ToString());
            }
            finally
            { }
            return isMailFound;
        }

        private bool processTask(EdbFolder p_edbFolder, object[] p_itemArray)
        {
            bool isMailFound = false;
            GenericMessageItem eMessage = null;
            EdbMessageOffset objEdbMessageOffset = null;
            ArrayList f_attachOffsetList = null;
            try
            {
                // Same steps as processJournal, reading with GetTask; attachment ids carry
                // IPM_Task.
                if (p_edbFolder.GetTask(p_itemArray, out eMessage, out objEdbMessageOffset, out f_attachOffsetList))
                {
                    if (m_appVariables.isStopEventRaised)
                        return false;
                    if (eMessage != null)
                        checkEmbededAttachment(ref eMessage);
                    if (f_attachOffsetList != null)
                    {
                        raiseAttachmentEventObj(eMessage, p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_itemArray[0].ToString(), f_attachOffsetList, IPMClassType.IPM_Task, m_AttachFilter);
                    }
                    if (m_appVariables.isStopEventRaised)
                        return false;
                    raiseGenericMsgEvent(p_edbFolder, p_itemArray, string.Empty, eMessage, objEdbMessageOffset, null);
                    isMailFound = true;
                }
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace.ToString());
            }
            finally
            { }
            return isMailFound;
        }

        private bool processTask(EdbFolder p_edbFolder, System.Data.DataRow p_DataRow)
        {
            bool isMailFound = false;
            GenericMessageItem eMessage = null;
            EdbMessageOffset objEdbMessageOffset = null;
            ArrayList f_attachOffsetList = null;
            try
            {
                // Row-based twin of the array overload above, reading with GetTask.
                if (p_edbFolder.GetTask(p_DataRow, out eMessage, out objEdbMessageOffset, out f_attachOffsetList))
                {
                    if (m_appVariables.isStopEventRaised)
                        return false;
                    if (eMessage != null)
                        checkEmbededAttachment(ref eMessage);
                    if (f_attachOffsetList != null)
                    {
                        raiseAttachmentEventObj(eMessage, p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_DataRow.ItemArray[0].ToString(), f_attachOffsetList, IPMClassType.IPM_Task, m_AttachFilter);
                    }
                    if (m_appVariables.isStopEventRaised)
                        return false;
                    raiseGenericMsgEvent(p_edbFolder, p_DataRow.ItemArray, string.Empty, eMessage, objEdbMessageOffset, null);
                    isMailFound = true;
                }
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace.ToString());
            }
            finally
            { }
            return isMailFound;
        }

        private bool processCalendar(EdbFolder p_edbFolder, object[] p_itemArray)
        {
            bool isMailFound = false;
            GenericMessageItem eMessage = null;
            EdbMessageOffset objEdbMessageOffset = null;
            ArrayList f_attachOffsetList = null;
            try
            {
                if (p_edbFolder.GetCalendar(p_itemArray, out eMessage, out objEdbMessageOffset, out f_attachOffsetList))
                {
                    if (m_appVariables.isStopEventRaised)
                        return false;
                    AppointmentItem apptItem = eMessage as AppointmentItem;
                    if (eMessage != null)
                        checkEmbededAttachment(ref eMessage);
                    // An ICS file is created only when EML output and ICS output are both switched
                    // on and the item is an AppointmentItem; it goes to the destination folder.
                    if (m_appVariables.m_generateEmlFile && apptItem != null && m_appVariables.m_generateICSFile)
                    {
                        
                        SysReader2CommanMethods objC = new SysReader2CommanMethods();
                        objC.CreateIcsFile(ref apptItem, m_strDestFolderPath);
                        objC = null;
                    }
                    if (f_attachOffsetList != null)
                    {
                        raiseAttachmentEventObj(eMessage, p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_itemArray[0].ToString(), f_attachOffsetList, IPMClassType.IPM_Appointment, m_AttachFilter);
                    }
                    if (m_appVariables.isStopEventRaised)
                        return false;
                    raiseGenericMsgEvent(p_edbFolder, p_itemArray, string.Empty, eMessage, objEdbMessageOffset, null);
                    isMailFound = true;
                }
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace.ToString());
            }
            finally
            { }
            return isMailFound;
        }

        private bool processCalendar(EdbFolder p_edbFolder, System.Data.DataRow p_DataRow)
        {
            bool isMailFound = false;
            GenericMessageItem eMessage = null;
            EdbMessageOffset objEdbMessageOffset = null;
            ArrayList f_attachOffsetList = null;
            try
            {
                // Row-based twin of the array overload above, with the same ICS rule.
                if (p_edbFolder.GetCalendar(p_DataRow, out eMessage, out objEdbMessageOffset, out f_attachOffsetList))
                {
                    if (m_appVariables.isStopEventRaised)
                        return false;
                    AppointmentItem apptItem = eMessage as AppointmentItem;
                    if (eMessage != null)
                        checkEmbededAttachment(ref eMessage);
                    if (m_appVariables.m_generateEmlFile && apptItem != null && m_appVariables.m_generateICSFile)
                    {
                        SysReader2CommanMethods objC = new SysReader2CommanMethods();
                        objC.CreateIcsFile(ref apptItem, m_strDestFolderPath);
                        objC = null;
                    }
                    if (f_attachOffsetList != null)
                    {
                        raiseAttachmentEventObj(eMessage, p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_DataRow.ItemArray[0].ToString(), f_attachOffsetList, IPMClassType.IPM_Appointment, m_AttachFilter);
                    }
                    if (m_appVariables.isStopEventRaised)
                        return false;
                    raiseGenericMsgEvent(p_edbFolder, p_DataRow.ItemArray, string.Empty, eMessage, objEdbMessageOffset, null);
                    isMailFound = true;
                }
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace.ToString());
            }
            finally
            { }
            return isMailFound;
        }

        private bool processContact(EdbFolder p_edbFolder, object[] p_itemArray)
        {
            bool isMailFound = false;
            GenericMessageItem eMessage = null;
            EdbMessageOffset objEdbMessageOffset = null;
            ArrayList f_attachOffsetList = null;
            try
            {
                // Same steps as processJournal, reading with GetContact; distribution lists come
                // through here too and are told apart in raiseGenericMsgEvent.
                if (p_edbFolder.GetContact(p_itemArray, out eMessage, out objEdbMessageOffset, out f_attachOffsetList))
                {
                    if (m_appVariables.isStopEventRaised)
                        return false;
                    if (eMessage != null)
                        checkEmbededAttachment(ref eMessage);
                    if (f_attachOffsetList != null)
                    {
                        raiseAttachmentEventObj(eMessage, p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_itemArray[0].ToString(), f_attachOffsetList, IPMClassType.IPM_Contact, m_AttachFilter);
                    }
                    if (m_appVariables.isStopEventRaised)
                        return false;
                    raiseGenericMsgEvent(p_edbFolder, p_itemArray, string.Empty, eMessage, objEdbMessageOffset, null);
                    isMailFound = true;
                }
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace.ToString());
            }
            finally
            { }
            return isMailFound;
        }

        private bool processContact(EdbFolder p_edbFolder, System.Data.DataRow p_DataRow)
        {
            bool isMailFound = false;
            GenericMessageItem eMessage = null;
            EdbMessageOffset objEdbMessageOffset = null;
            ArrayList f_attachOffsetList = null;
            try
            {
                // Row-based twin of the array overload above, reading with GetContact.
                if (p_edbFolder.GetContact(p_DataRow, out eMessage, out objEdbMessageOffset, out f_attachOffsetList))
                {
                    if (m_appVariables.isStopEventRaised)
                        return false;
                    if (eMessage != null)
                        checkEmbededAttachment(ref eMessage);
                    if (f_attachOffsetList != null)
                    {
                        raiseAttachmentEventObj(eMessage, p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_DataRow.ItemArray[0].ToString(), f_attachOffsetList, IPMClassType.IPM_Contact, m_AttachFilter);
                    }
                    if (m_appVariables.isStopEventRaised)
                        return false;
                    raiseGenericMsgEvent(p_edbFolder, p_DataRow.ItemArray, string.Empty, eMessage, objEdbMessageOffset, null);
                    isMailFound = true;
                }
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace.ToString());
            }
            finally
            { }
            return isMailFound;
        }

        private bool processMail(EdbFolder p_edbFolder, object[] p_itemArray, GetParams p_objGetParams)
        {
            string emlFilePath = string.Empty;
            GenericMessageItem eMessage = null;
            EdbMessageOffset objEdbMessageOffset = null;
            ArrayList f_attachOffsetList = null;
            bool isMailFound=false;
            try
            {
                // A successful read that still yields a null message counts as not found.
                if (p_edbFolder.GetMessageAsObject(p_itemArray, true, out eMessage, out objEdbMessageOffset, out f_attachOffsetList))
                {
                    if (eMessage != null)
                    {
                        // The EML path is built only when EML output is on; otherwise an empty
                        // path is passed on, and raiseEmailEvent writes no file.
                        if (m_appVariables.m_generateEmlFile)
                            emlFilePath = m_strDestFolderPath + "\\" + m_ReaderGuid + "_" + p_itemArray[0].ToString() + ".eml";
                        if (m_appVariables.isStopEventRaised)
                            return false;
                        if (eMessage != null)
                            checkEmbededAttachment(ref eMessage);
                        if (f_attachOffsetList != null)
                        {
                            raiseAttachmentEvent(ref eMessage, p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_itemArray[0].ToString(), f_attachOffsetList, m_AttachFilter);
                        }
                        if (m_appVariables.isStopEventRaised)
                            return false;
                        raiseGenericMsgEvent(p_edbFolder, p_itemArray, emlFilePath, eMessage, objEdbMessageOffset, p_objGetParams);
                        isMailFound = true;
                    }
                    else
                        isMailFound = false;
                }
                else
                    isMailFound = false;
            }
            catch
            {
                isMailFound = false;
            }
            finally
            {
                emlFilePath = null;
                eMessage = null;
            }
            return isMailFound;
        }

        private bool processMail(EdbFolder p_edbFolder, System.Data.DataRow p_DataRow, GetParams p_objGetParams)
        {
            string emlFilePath = string.Empty;
            GenericMessageItem eMessage = null;
            EdbMessageOffset objEdbMessageOffset = null;
            ArrayList f_attachOffsetList = null;
            bool isMailFound = false;
            try
            {
                // Row-based twin of the array overload above; readFolderMessages calls this one
                // with the GetParams of its thread data.
                if (p_edbFolder.GetMessageAsObject(p_DataRow, true, out eMessage, out objEdbMessageOffset, out f_attachOffsetList))
                {
                    if (eMessage != null)
                    {
                        if (m_appVariables.m_generateEmlFile)
                            emlFilePath = m_strDestFolderPath + "\\" + m_ReaderGuid + "_" + p_DataRow.ItemArray[0].ToString() + ".eml";
                        if (m_appVariables.isStopEventRaised)
                            return false;
                        if (eMessage != null)
                            checkEmbededAttachment(ref eMessage);
                        if (f_attachOffsetList != null)
                        {
                            raiseAttachmentEvent(ref eMessage, p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_DataRow.ItemArray[0].ToString(), f_attachOffsetList, m_AttachFilter);
                        }
                        if (m_appVariables.isStopEventRaised)
                            return false;
                        raiseGenericMsgEvent(p_edbFolder, p_DataRow.ItemArray, emlFilePath, eMessage, objEdbMessageOffset, p_objGetParams);
                        isMailFound = true;
                    }
                    else
                        isMailFound = false;
                }
                else
                    isMailFound = false;
            }
            catch
            {
                isMailFound = false;
            }
            finally
            {
                emlFilePath = null;
                eMessage = null;
            }
            return isMailFound;
        }

        /// <summary>
        /// Raises the event that fits the type of the read item and stores its message offset
        /// </summary>
        /// <param name="p_edbFolder">folder of the item</param>
        /// <param name="p_itemArray">values of the item read from database</param>
        /// <param name="f_emlFilePath">eml file path</param>
        /// <param name="f_genericMessageItem">read item</param>
        /// <param name="f_edbMessageOffset">message offset of the item</param>
        /// <param name="p_objGetParams">Get parameters with the object filter</param>
        private void raiseGenericMsgEvent(EdbFolder p_edbFolder, object[] p_itemArray, string f_emlFilePath, GenericMessageItem f_genericMessageItem, EdbMessageOffset f_edbMessageOffset, GetParams p_objGetParams)
        {
            try
            {
                // Dispatch is by exact runtime type name, upper-cased. A subclass of these item
                // types matches no case and raises nothing, though its offset is still stored
                // below.
                switch (f_genericMessageItem.GetType().ToString().ToUpper())
                {
                    case "TORTEZA.SYSMESSAGINGITEMS.MAIL":
                        Mail eMessage = f_genericMessageItem as Mail;
                        if (eMessage != null)
                            raiseEmailEvent(p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_itemArray[0].ToString(), eMessage, f_emlFilePath, p_edbFolder.FolderPath, p_edbFolder.strContainerClass, p_objGetParams);
                        break;
                    case "TORTEZA.SYSMESSAGINGITEMS.APPOINTMENTITEM":
                        AppointmentItem apptItem = f_genericMessageItem as AppointmentItem;
                        raiseCalendarEvent(p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_itemArray[0].ToString(), apptItem, p_edbFolder.FolderPath, p_edbFolder.strContainerClass);
                        break;
                    case "TORTEZA.SYSMESSAGINGITEMS.DISTLISTITEM":
                    case "TORTEZA.SYSMESSAGINGITEMS.CONTACTITEM":
                        ContactItem conItem = f_genericMessageItem as ContactItem;
                        DistListItem dlItem = f_genericMessageItem as DistListItem;
                        // The cast to ContactItem is tried first, and DistListItem is used only
                        // when that cast yields null.
                        if (conItem != null)
                            raiseContactEvent(p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_itemArray[0].ToString(), conItem, p_edbFolder.FolderPath, p_edbFolder.strContainerClass);
                        else if (dlItem != null)
                            raiseDistListEvent(p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_itemArray[0].ToString(), dlItem, p_edbFolder.FolderPath, p_edbFolder.strContainerClass);
                        break;
                    case "TORTEZA.SYSMESSAGINGITEMS.TASKITEM":
                        TaskItem taskItem = f_genericMessageItem as TaskItem;
                        raiseTaskEvent(p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_itemArray[0].ToString(), taskItem, p_edbFolder.FolderPath, p_edbFolder.strContainerClass);
                        break;
                    case "TORTEZA.SYSMESSAGINGITEMS.JOURNALITEM":
                        JournalItem journalItem = f_genericMessageItem as JournalItem;
                        raiseJournalEvent(p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_itemArray[0].ToString(), journalItem, p_edbFolder.FolderPath, p_edbFolder.strContainerClass);
                        break;
                    case "TORTEZA.SYSMESSAGINGITEMS.NOTEITEM":
                        NoteItem noteItem = f_genericMessageItem as NoteItem;
                        raiseNoteEvent(p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_itemArray[0].ToString(), noteItem, p_edbFolder.FolderPath, p_edbFolder.strContainerClass);
                        break;
                }

                // The offset is assigned under column 0 for every item, after its event, so a
                // later read of the same id overwrites the earlier entry.
                m_masterMessageOffsetHash[p_itemArray[0].ToString()] = f_edbMessageOffset;
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace.ToString());
            }
        }

        private void raiseAttachmentEventObj(GenericMessageItem p_GenericItem, string p_mailBoxId, string p_folderId, string p_mailId, ArrayList p_attachOffsetList, IPMClassType p_objType, AttachFilterOptions p_oAttachFilter)
        {
            try
            {
                Mail objMail = null;
                if (p_GenericItem.Attachments != null)
                {
                    for (int j = 0; j < p_GenericItem.Attachments.Count; j++)
                    {
                        if (m_appVariables.isStopEventRaised)
                        {
                            break;
                        }
                        else
                        {
                            // Embedded attachments take their offset from
                            // m_embededAttachmentOffset, which checkEmbededAttachment filled for
                            // this same message; it must run first, or null is stored. The lookup
                            // uses the short id, before the id is rebuilt on the next steps.
                            if (((Attachment)p_GenericItem.Attachments[j]).IsEmbeded)
                            {
                                objMail = (Mail)((Attachment)p_GenericItem.Attachments[j]).EmbeddedMessage;
                                if (!(m_masterAttachmentOffsetHash.ContainsKey(((Attachment)p_GenericItem.Attachments[j]).Attachment_ID.m_strAttachmentID)))
                                {
                                    m_masterAttachmentOffsetHash[((Attachment)p_GenericItem.Attachments[j]).Attachment_ID.m_strAttachmentID] = m_embededAttachmentOffset[((Attachment)p_GenericItem.Attachments[j]).Attachment_ID.m_strAttachmentID];
                                }
                            }

                            // The id is rebuilt from the reader GUID, mailbox, folder and item
                            // ids, the short attachment id and the item type, so each attachment
                            // id handed out names its full place in the store.
                            string f_strAttachId = ((Attachment)p_GenericItem.Attachments[j]).Attachment_ID.m_strAttachmentID;
                            ((Attachment)p_GenericItem.Attachments[j]).Attachment_ID = new AttachmentID(m_ReaderGuid.ToString(), p_mailBoxId, p_folderId, p_mailId, f_strAttachId, p_objType);
                            // Embedded messages get the .eml extension. Ordinary attachments get
                            // their FileSize from the length of their content array, when they
                            // have one.
                            if (((Attachment)p_GenericItem.Attachments[j]).IsEmbeded)
                                ((Attachment)p_GenericItem.Attachments[j]).Extension = ".eml";
                            else
                            {
                                if (((Attachment)p_GenericItem.Attachments[j]).AsArray != null)
                                {
                                    ((Attachment)p_GenericItem.Attachments[j]).FileSize = ((Attachment)p_GenericItem.Attachments[j]).AsArray.Length;
                                }
                            }
                            // Contact photos are exempt from the filter. ExcludeAll drops every
                            // other attachment's content. ExcludeSpecific drops it when the
                            // extension appears anywhere in ExtToExclude, ignoring case, so with
                            // .exe;.zip both a .zip and a .ex attachment lose their content. The
                            // event is still raised with the remaining data.
                            if (p_oAttachFilter != null)
                            {
                                if (!((Attachment)p_GenericItem.Attachments[j]).AttachmentContactPhoto)
                                {
                                    if (p_oAttachFilter.ExcludeAll)
                                    {
                                        ((Attachment)p_GenericItem.Attachments[j]).AsArray = null;
                                    }
                                    if (p_oAttachFilter.ExcludeSpecific)
                                        if (!string.IsNullOrEmpty(((Attachment)p_GenericItem.Attachments[j]).Extension) && p_oAttachFilter.ExtToExclude.ToLower().Contains(((Attachment)p_GenericItem.Attachments[j]).Extension.ToLower()))
                                        {
                                            ((Attachment)p_GenericItem.Attachments[j]).AsArray = null;
                                        }
                                }
                            }
                            if (eGetAttachment != null)
                                eGetAttachment((Attachment)p_GenericItem.Attachments[j]);
                        }
                    }
                }
                // Offsets of ordinary attachments arrive in a separate list and are added only for
                // ids not yet stored, so the first offset recorded for an id is kept.
                if (p_attachOffsetList != null)
                {
                    foreach (AttachmentOffset attachmentOffset in p_attachOffsetList)
                    {
                        if (m_appVariables.isStopEventRaised)
                        {
                            break;
                        }
                        if (!(m_masterAttachmentOffsetHash.ContainsKey(attachmentOffset.m_attachmentId)))
                        {
                            m_masterAttachmentOffsetHash[attachmentOffset.m_attachmentId] = attachmentOffset;
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace.ToString());
            }
            finally
            {
            }
        }

        private int processEmbededAttachment(GenericMessageItem p_oGenericItem, int p_attachmentSize)
        {
            try
            {
                // Walks the attachments recursively, replacing each EmailItemWorker wrapper with
                // the message it carries and summing sizes as it goes.
                if (p_oGenericItem.Attachments != null)
                {
                    for (int i = 0; i < p_oGenericItem.Attachments.Count; i++)
                    {
                        Attachment attach = (Attachment)p_oGenericItem.Attachments[i];
                        if (attach != null)
                        {
                            if (attach.IsEmbeded)
                            {
                                EmailItemWorker eEmbededMessageValue = attach.EmbeddedMessage as EmailItemWorker;
                                if (eEmbededMessageValue != null)
                                {
                                    // The embedded message's offset is recorded under its short
                                    // attachment id for the attachment raisers to copy.
                                    m_embededAttachmentOffset[attach.Attachment_ID.m_strAttachmentID] = eEmbededMessageValue.m_edbMessageOffset;
                                    if (eEmbededMessageValue.m_oMail != null)
                                    {
                                        // A wrapper holding a Mail is replaced by that Mail, whose
                                        // own attachments are then processed recursively. A
                                        // wrapper without a Mail is replaced by its other-message
                                        // object and not descended into.
                                        attach.EmbeddedMessage = eEmbededMessageValue.m_oMail;
                                        Mail eEmbedMessageObject = (Mail)attach.EmbeddedMessage;
                                        // Sizes add up across levels: a 100-byte file plus an
                                        // embedded mail of Size 500 that holds a 50-byte file
                                        // gives 100 + 500 + 50 = 650.
                                        p_attachmentSize += eEmbedMessageObject.Size;
                                        p_attachmentSize = processEmbededAttachment(eEmbedMessageObject, p_attachmentSize);
                                    }
                                    else
                                        attach.EmbeddedMessage = eEmbededMessageValue.m_embededMsgOtherThanMail;
                                }
                            }
                            else
                            {
                                if (attach.AsArray != null)
                                    p_attachmentSize += attach.AsArray.Length;
                            }
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace.ToString());
            }
            return p_attachmentSize;
        }

        private int checkEmbededAttachment(ref GenericMessageItem p_oGenericMsgItem)
        {
            int iAttachmentSize = 0;
            try
            {
                // Recreating the table drops the entries of the previous message, so the
                // attachment raisers must run for one message before checkEmbededAttachment is
                // called for the next.
                m_embededAttachmentOffset = new Hashtable();
                iAttachmentSize = processEmbededAttachment(p_oGenericMsgItem, 0);
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace.ToString());
            }
            return iAttachmentSize;
        }

        private void raiseAttachmentEvent(ref GenericMessageItem p_genericItem, string p_mailBoxId, string p_folderId, string p_mailId, ArrayList p_attachOffsetList, AttachFilterOptions p_oAttachFilter)
        {
            try
            {
                // Mail variant of raiseAttachmentEventObj. The rebuilt id carries no item type,
                // and contact photos are not exempt from the filter.
                if (p_genericItem.Attachments != null)
                {
                    for (int j = 0; j < p_genericItem.Attachments.Count; j++)
                    {
                        if (m_appVariables.isStopEventRaised)
                        {
                            break;
                        }
                        else
                        {
                            if (((Attachment)p_genericItem.Attachments[j]).IsEmbeded)
                            {
                                if (!(m_masterAttachmentOffsetHash.ContainsKey(((Attachment)p_genericItem.Attachments[j]).Attachment_ID.m_strAttachmentID)))
                                {
                                    m_masterAttachmentOffsetHash[((Attachment)p_genericItem.Attachments[j]).Attachment_ID.m_strAttachmentID] = m_embededAttachmentOffset[((Attachment)p_genericItem.Attachments[j]).Attachment_ID.m_strAttachmentID];
                                }
                            }

                            string f_strAttachId = ((Attachment)p_genericItem.Attachments[j]).Attachment_ID.m_strAttachmentID;
                            ((Attachment)p_genericItem.Attachments[j]).Attachment_ID = new AttachmentID(m_ReaderGuid.ToString(), p_mailBoxId, p_folderId, p_mailId, f_strAttachId);
                            if (((Attachment)p_genericItem.Attachments[j]).IsEmbeded)
                                ((Attachment)p_genericItem.Attachments[j]).Extension = ".eml";
                            else
                            {
                                if (((Attachment)p_genericItem.Attachments[j]).AsArray != null)
                                {
                                    ((Attachment)p_genericItem.Attachments[j]).FileSize = ((Attachment)p_genericItem.Attachments[j]).AsArray.Length;
                                }
                            }
                            // Same filter rules as raiseAttachmentEventObj: ExcludeAll drops all
                            // content, and ExcludeSpecific drops it when the extension appears
                            // anywhere in ExtToExclude, ignoring case.
                            if (p_oAttachFilter != null)
                            {
                                if (p_oAttachFilter.ExcludeAll)
                                {
                                    ((Attachment)p_genericItem.Attachments[j]).AsArray = null;
                                   
                                }
                                if (p_oAttachFilter.ExcludeSpecific)
                                    if (!string.IsNullOrEmpty(((Attachment)p_genericItem.Attachments[j]).Extension) && p_oAttachFilter.ExtToExclude.ToLower().Contains(((Attachment)p_genericItem.Attachments[j]).Extension.ToLower()))
                                    {
                                        ((Attachment)p_genericItem.Attachments[j]).AsArray = null;
                                    }
                            }
                            if (eGetAttachment != null)
                                eGetAttachment((Attachment)p_genericItem.Attachments[j]);
                        }
                    }
                }
                // As in raiseAttachmentEventObj, ordinary attachment offsets are added only for
                // ids not yet stored.
                if (p_attachOffsetList != null)
                {
                    foreach (AttachmentOffset attachmentOffset in p_attachOffsetList)
                    {
                        if (m_appVariables.isStopEventRaised)
                        {
                            break;
                        }
                        else
                        {
                            if (!(m_masterAttachmentOffsetHash.ContainsKey(attachmentOffset.m_attachmentId)))
                            {
                                m_masterAttachmentOffsetHash[attachmentOffset.m_attachmentId] = attachmentOffset;
                            }

                        }
                    }
                }
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace.ToString());
            }
            finally
            { }
        }

        public bool StopProcess()
        {
            // Sets the shared flag that loops and readers poll. Work in progress ends at its next
            // check, and nothing runs again until Reset or DeSerialize clears the flag. The result
            // is always true.
            raiseStopEvent(true);
            return true;
        }

        public void Reset()
        {
            // Clears the stop flag so that reads and scans can run again.
            raiseStopEvent(false);
        }

        internal void raiseStopEvent(bool p_raiseEvent)
        {
            try
            {
                // The single place where the stop flag in the shared state is written.
                m_appVariables.isStopEventRaised = p_raiseEvent;
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace.ToString());
            }
        }

        /// <summary>
        /// Raised for typed items found during folder reads, through the raise methods, and by the
        /// typed list methods below.
        /// </summary>
        public event Reader2.CalendarFound eventCalendarFound;
        public event Reader2.ContactFound eventContactFound;
        public event Reader2.TaskFound eventTaskFound;
        public event Reader2.NoteFound eventNoteFound;
        public event Reader2.JournalFound eventJournalFound;


        public JournalItem GetJournal(GetParams p_objGetParams, JournalID p_objJournalID)
        {
            JournalItem Item = null;
            try
            {
                // Errors are already logged inside readJournal; anything that still escapes is
                // dropped and null is returned.
                Item = readJournal(p_objJournalID, p_objGetParams);
            }
            catch
            {
            }
            finally
            {
            }
            return Item;
        }

        public NoteItem GetNote(GetParams p_objGetParams, NoteID p_objNoteID)
        {
            NoteItem Item = null;
            try
            {
                // Thin wrapper over readNote, returning null on any escaped error.
                Item = readNote(p_objNoteID, p_objGetParams);
            }
            catch
            {
            }
            finally
            {
            }

            return Item;
        }

        public TaskItem GetTask(GetParams p_objGetParams, TaskID p_objTaskID)
        {
            TaskItem Item = null;
            try
            {
                // Thin wrapper over readTask, which applies the object filter before returning.
                Item = readTask(p_objTaskID, p_objGetParams);
            }
            catch
            {
            }
            finally
            {
            }

            return Item;
        }

        public ContactItem GetContact(GetParams p_objGetParams, ContactID p_objContactID)
        {
            ContactItem Item = null;
            try
            {
                // Thin wrapper over readContact, returning null on any escaped error.
                Item = readContact(p_objContactID, p_objGetParams);
            }
            catch
            {
            }
            finally
            {
            }
            return Item;
        }

        public AppointmentItem GetCalendar(GetParams p_objGetParams, AppointmentID p_objCalendarID)
        {
            AppointmentItem calendarItem = null;
            try
            {
                // Thin wrapper over readCalendar, which also applies recurrence and time zone
                // settings.
                calendarItem = readCalendar(p_objCalendarID, p_objGetParams);
            }
            catch
            {
            }
            return calendarItem;
        }

        public Mail GetMail(GetParams p_objGetParams, MailID p_objMailId)
        {
            Mail retMail = null;
            try
            {
                // Reads with the given parameters, so EML writing and filtering follow them rather
                // than the defaults of GetMail without parameters.
                retMail = readMail(p_objMailId, p_objGetParams);
            }
            catch
            {
            }
            return retMail;
        }

        public uint GetContactList(GetParams p_objGetParams, ContactID[] p_objContactIDs)
        {
            uint iContactFound = 0;
            ContactItem eItem = null;
            try
            {
                // Counts only items raised to a subscriber. An exception from a read or a handler
                // ends the loop and the count so far is returned, and a null array gives 0. A
                // pending stop makes each read return null, so the remaining ids pass without
                // events.
                foreach (ContactID Id in p_objContactIDs)
                {
                    eItem = GetContact(p_objGetParams, Id);
                    if (eItem != null)
                    {
                        if (eventContactFound != null)
                        {
                            eventContactFound(eItem);
                            iContactFound++;
                        }
                    }
                }
            }
            catch
            { }
            return iContactFound;
        }

        public uint GetCalendarList(GetParams p_objGetParams, AppointmentID[] p_objCalendarIDs)
        {
            uint iCalendarFound = 0;
            AppointmentItem eItem = null;
            try
            {
                // Same pattern as GetContactList, raising eventCalendarFound.
                foreach (AppointmentID Id in p_objCalendarIDs)
                {
                    eItem = GetCalendar(p_objGetParams, Id);
                    if (eItem != null)
                    {
                        if (eventCalendarFound != null)
                        {
                            eventCalendarFound(eItem);
                            iCalendarFound++;
                        }
                    }
                }

            }
            catch
            { }
            return iCalendarFound;
        }

        public uint GetNoteList(GetParams p_objGetParams, NoteID[] p_objNotesIDs)
        {
            uint iContactFound = 0;
            NoteItem eItem = null;
            try
            {
                // Same pattern as GetContactList, raising eventNoteFound.
                foreach (NoteID Id in p_objNotesIDs)
                {
                    eItem = GetNote(p_objGetParams, Id);
                    if (eItem != null)
                    {
                        if (eventNoteFound != null)
                        {
                            eventNoteFound(eItem);
                            iContactFound++;
                        }
                    }
                }

            }
            catch
            { }
            return iContactFound;
        }

        public uint GetTaskList(GetParams p_objGetParams, TaskID[] p_objTaskIDs)
        {
            uint iContactFound = 0;
            TaskItem eItem = null;
            try
            {
                // Same pattern as GetContactList, raising eventTaskFound.
                foreach (TaskID Id in p_objTaskIDs)
                {
                    eItem = GetTask(p_objGetParams, Id);
                    if (eItem != null)
                    {
                        if (eventTaskFound != null)
                        {
                            eventTaskFound(eItem);
                            iContactFound++;
                        }
                    }
                }

            }
            catch
            { }
            return iContactFound;
        }

        public uint GetJournalList(GetParams p_objGetParams, JournalID[] p_objJournalIDs)
        {
            uint iContactFound = 0;
            JournalItem eItem = null;
            try
            {
                // Same pattern as GetContactList, raising eventJournalFound.
                foreach (JournalID Id in p_objJournalIDs)
                {
                    eItem = GetJournal(p_objGetParams, Id);
                    if (eItem != null)
                    {
                        if (eventJournalFound != null)
                        {
                            eventJournalFound(eItem);
                            iContactFound++;
                        }
                    }
                }

            }
            catch
            { }
            return iContactFound;
        }

        public uint GetDistributionItemsList(GetParams p_objGetParams, DistributionListID[] p_objMailId)
        {
            uint iMailFound = 0;
            DistListItem tmpMail = null;
            try
            {
                // Same pattern as GetContactList, raising eventDistListFound.
                foreach (DistributionListID distId in p_objMailId)
                {
                    tmpMail = GetDistributionList(p_objGetParams, distId);
                    if (tmpMail != null)
                    {
                        if (eventDistListFound != null)
                        {
                            eventDistListFound(tmpMail);
                            iMailFound++;
                        }
                    }
                }
            }
            catch { }

            return iMailFound;
        }

        public uint GetMailList(GetParams p_objGetParams, MailID[] p_objMailId)
        {
            uint iMailFound = 0;
            Mail tmpMail = null;
            try
            {
                foreach (MailID mailId in p_objMailId)
                {
                    // The stop flag is checked after each read, so the mail read when a stop
                    // arrives is not raised, and the loop ends there.
                    tmpMail = GetMail(p_objGetParams, mailId);
                    if (m_appVariables.isStopEventRaised)
                    {
                        break;
                    }
                    if (tmpMail != null)
                    {
                        if (eGetMail != null)
                        {
                            eGetMail(tmpMail);
                            iMailFound++;
                        }
                    }
                }

            }
            catch { }
            return iMailFound;
        }

        public uint GetFolderItems(GetParams p_objGetParams, FolderID p_objFolderIds)
        {
            uint iFolderItemsAreFound = 0;
            // Unlike the overload without GetParams, there is no try block here;
            // processFolderItems catches its own errors and returns 0.
            iFolderItemsAreFound = processFolderItems(p_objFolderIds, p_objGetParams);
            return iFolderItemsAreFound;
        }

        public DistListItem GetDistributionList(GetParams p_objGetParams, DistributionListID p_objDistributionListID)
        {
            DistListItem Item = null;
            try
            {
                // Thin wrapper over readDistList, returning null on any escaped error.
                Item = readDistList(p_objDistributionListID, p_objGetParams);
            }
            catch
            {
            }
            finally
            {
            }
            return Item;
        }
        #endregion

        #endregion Public Member Functions

        #endregion Functions
    }
}
