/*
 * Reads an Exchange 2007 EDB store and reports mailboxes, folders, items and attachments through
 * events, all sharing one ApplicationVariables object. Scan runs first: either the helper's
 * advanced scan, or a quick scan that reads the catalog, Mailbox and Folders tables and then walks
 * each folder tree depth-first. GetFolderItems then reads a folder's rows, dispatches each by
 * message class, and records item and attachment offsets in two DBHash tables keyed by id, which
 * single-item lookups and GetAttachment reuse. Serialize and DeSerialize carry those tables and
 * the shared state to a later instance; StopProcess sets a stop flag that every loop checks.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System.Data;
using System.Collections;
using System.Configuration;
using TORTEZA.Reader;
using TORTEZA.SysMessagingItems;
using TORTEZA.FileSystemItems;
using TORTEZA.MailExaminerCommon;
using TORTEZA.Reader.Reader2;
using TORTEZA.SysReader2Helper;
using EdbEngine;
namespace PrinoVex.Recovery.Edb
{
    /// <summary>
    ///     Contains information about Exchange 2007 EDB file and engine operations
    ///     on that EDB
    /// </summary>
    [Serializable]
    public class Edb2007: IEDBEngine, IReader2, IReader
    {
        #region Class Members
        /// <summary>
        /// Running total of folders, filled by getTotalFolderCount and its counting overloads of
        /// addSubNodes before an advanced-scan walk. It is the denominator of the progress figure
        /// in readFoldersForAdvanceScan and is never reset here, so a second count on the same
        /// instance adds to the first.
        /// </summary>
        internal int m_totalFoldersInEDB;
        /// <summary>
        /// Number of folders whose messages readFoldersForAdvanceScan has finished; together with
        /// m_totalFoldersInEDB it gives the second half of the progress range, from 50 to 100.
        /// </summary>
        internal int m_currentFolderCountInEDB;
        /// <summary>Represents a hash table containing all message offset object </summary>
        internal DBHash m_masterMessageOffsetHash = null;
        /// <summary>Represents a hash table containing all attachment offset object </summary>
        internal DBHash m_masterAttachmentOffsetHash = null;
        /// <summary>
        /// Maps an attachment id to the message offset of its embedded message.
        /// checkEmbededAttachment replaces it with a new table for every item, so it only ever
        /// holds entries for the item processed last, and the attachment-event methods must run
        /// after that call for the same item to find their entries.
        /// </summary>
        internal Hashtable m_embededAttachmentOffset = null;
        /// <summary>
        /// Attachment filter used by the scan-path process methods; getFolder and Scan overwrite it
        /// from the GetParams they receive, or set it to null when none is given.
        /// </summary>
        private AttachFilterOptions m_AttachFilter = null;
        /// <summary>
        ///     Represents EDB Application variables
        /// </summary>
        /// 
        [NonSerialized]
        private ApplicationVariables m_appVariables;

        /// <summary>
        /// Source EDB path kept on the reader itself; Scan copies it into the shared variables
        /// before reading, so a path changed here takes effect on the next Scan.
        /// </summary>
        public string m_strEdbPath = "";
        /// <summary>
        ///     Represents the flag VerifyUnicode is set or not
        /// </summary>
        private bool g_bVerifyUnicode = true ;

        ///<summary>
        ///    Represents a GUID of the reader instatece 
        /// </summary>
        internal Guid m_GUID;

        ///<summary>
        ///    Represents a destination folder path
        ///</summary>
        internal string m_strFolderPath;

        ///<summary>
        ///    Represents a source file path
        ///</summary>
        internal string m_strSrcFile;

        #region Class IReader Members

        ///<Summary>
        //// Represents the log object.
        ///<Summary>
        [NonSerialized]
        internal static log4net.ILog m_objLogFile = log4net.LogManager.GetLogger("EDB Engine");
#endregion

        #endregion

        #region IReader Events

        /// <summary>
        /// Raised once per mailbox by GetAllMailBoxes and by the folder walk in Scan; the public
        /// store is reported as a single mailbox flagged m_isPublicStore.
        /// </summary>
        public event MailboxFound eGetMailbox;

        /// <summary>
        /// Raised once per folder by raiseFolderEvent, parents before their children, because the
        /// walk is pre-order.
        /// </summary>
        public event FolderFound eGetFolder;

        /// <summary>
        /// Raised per mail by the GetMailList overloads and by raiseEmailEvent during a folder
        /// read; handlers receive the item after its id, EML path and MD5 are set.
        /// </summary>
        public event MailFound eGetMail;

        /// <summary>
        /// Raised for every attachment of a processed item after its id, extension and size are
        /// filled in and the filter has been applied; GetAttachmentsFromAttachmentIds also raises
        /// it, possibly with null.
        /// </summary>
        public event AttachmentFound eGetAttachment;

        /// <summary>
        /// Progress in percent. A quick scan reports 40, 60 and 100; an advanced scan forwards the
        /// helper's figures and then 50 plus the share of folders read.
        /// </summary>
        public event UpdatePercentage eGetPercentage;

        /// <summary>
        /// Raised when a folder's items have been read, carrying the folder id and the count
        /// returned by the read; during an advanced scan raiseFolderEvent raises it again with the
        /// stored counts.
        /// </summary>
        public event FolderItemsCompletion eFolderItemsCompletion;

        #endregion
        #region IReader2 Eent Members

        /// <summary>
        /// Like the other IReader2 events below, raised from two places: the raise*Event methods
        /// during a folder read, gated by the scan object's type flags, and the Get*List methods
        /// for items fetched by id.
        /// </summary>
        public event CalendarFound eventCalendarFound;

        public event ContactFound eventContactFound;

        public event TaskFound eventTaskFound;

        public event NoteFound eventNoteFound;

        public event JournalFound eventJournalFound;


        public event TORTEZA.Reader.Reader2.DistributionListFound eventDistListFound;



        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets g_bVerifyUnicode, which starts as true.
        /// </summary>
        public bool VerifyUnicode
        {
            get { return g_bVerifyUnicode; }
            set { g_bVerifyUnicode = value; }
        }


        /// <summary>
        /// Reader identity written into every id this class builds and into EML file names. The
        /// path-based constructors make a new GUID, while DeSerialize restores the saved one so ids
        /// handed out in an earlier session still resolve.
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
        /// Destination for generated EML and ICS files; Scan returns false at once when it is
        /// empty.
        /// </summary>
        public string m_strDestFolderPath
        {
            get
            {
                return this.m_strFolderPath;
            }
            set
            {
                m_strFolderPath = value ;                
            }
        }

        /// <summary>
        /// Source file path as reported to callers; the constructors set it to the same value as
        /// m_strEdbPath.
        /// </summary>
        public string m_strSrcFilePath
        {
            get 
            {
                return this.m_strSrcFile;
            }
            set
            {
                m_strSrcFile = value;
            }
        }
        #endregion
        #region Constructors

        /// <summary>
        /// Default public constructor, to start creating EDB object with mandatory 
        /// parameters like EDB file path and output folder path etc.
        /// </summary>
        public Edb2007(string p_strkey)
        {
            // Every constructor rejects a null or empty key with ArgumentNullException, which is
            // given the key itself as its parameter name, and any key other than the fixed string
            // with a plain Exception. This constructor sets neither a path, a page size nor a
            // reader GUID, so those keep their defaults.
            if (string.IsNullOrEmpty(p_strkey))
                throw new ArgumentNullException(p_strkey);
            else if (!p_strkey.Equals("{01B5D572-D8B6-4ae0-95A2-01AA812F54B4}"))
                throw new Exception();

            // One ApplicationVariables instance is created here and handed to the helper and both
            // offset tables, so all of them read and write the same state.
            m_appVariables = new ApplicationVariables();
            this.m_appVariables.m_formatVersion = (int)FormatVersion.EXCHANGE2007;

            ///<Summary>
            /// Configuration of log file, w.r.to DLL path and Name...
            ///<Summary>
            try
            {
                // Logging setup and the optional DBPath setting are read inside a try whose catch
                // is empty, so a missing or broken configuration leaves the defaults in place and
                // construction carries on.
                log4net.Config.XmlConfigurator.Configure();

                // DBPath names the database that the advanced scan and DeSerialize open through
                // DatabaseManager.
                if (System.Configuration.ConfigurationManager.AppSettings["DBPath"] != null)
                    m_appVariables.DBPath = System.Configuration.ConfigurationManager.AppSettings["DBPath"].ToString();
            }
            catch (Exception ep)
            {
            }

            // The helper and the two offset tables are built last, once the shared variables hold
            // the format version and DBPath, and each receives the same ApplicationVariables
            // instance.
            m_appVariables.m_objHelper = new EdbHelper(m_appVariables);
            m_masterMessageOffsetHash = new DBHash(m_appVariables, "EDBMESSAGEOFFSET");
            m_masterAttachmentOffsetHash = new DBHash(m_appVariables, "ATTACHMENTOFFSET");
        }

        /// <summary>
        /// Builds a reader for a given EDB file, output folder and page size, and derives the
        /// companion STM path and the page body size.
        /// </summary>
        public Edb2007(string p_strEdbPath, string p_strDestFolderPath, int p_edbPageSize, string p_strkey)
        {
            if (string.IsNullOrEmpty(p_strkey))
                throw new ArgumentNullException(p_strkey);
            else if (!p_strkey.Equals("{01B5D572-D8B6-4ae0-95A2-01AA812F54B4}"))
                throw new Exception();

              m_appVariables = new ApplicationVariables();
              this.m_appVariables.m_formatVersion = (int)FormatVersion.EXCHANGE2007;

              // A fresh GUID per instance, so ids from two readers over the same file do not
              // collide; it is mirrored into the shared variables for code that only sees those.
              this.m_ReaderGuid = Guid.NewGuid();
              this.m_appVariables.m_ReaderGuid = m_ReaderGuid; 

            this.m_appVariables.m_strDestFolderPath = p_strDestFolderPath;
            m_strDestFolderPath = p_strDestFolderPath;

            // The same path is kept in three places: the reader field, the public property, and
            // the shared variables that the table readers use.
            m_strEdbPath = p_strEdbPath;
            m_strSrcFilePath = p_strEdbPath;
            m_appVariables.m_strEdbPath = p_strEdbPath;
            
            // The STM path sits beside the EDB file with the extension swapped, e.g.
            // C:\data\priv1.edb gives C:\data\priv1.stm. Only all-lowercase or all-uppercase
            // ".edb" is replaced; a mixed-case name such as Priv1.Edb is kept as is, so strStmPath
            // then equals the EDB path. Replace changes every occurrence, so a.edb.edb becomes
            // a.stm.stm.
            string folderPath = Path.GetDirectoryName(m_appVariables.m_strEdbPath);
            string fileName = Path.GetFileName(m_appVariables.m_strEdbPath);

            if (fileName.Contains(".edb"))
            {
                fileName = fileName.Replace(".edb", ".stm");
            }
            else if (fileName.Contains(".EDB"))
            {
                fileName = fileName.Replace(".EDB", ".STM");
            }

            m_appVariables.strStmPath = Path.Combine(folderPath, fileName);


            // Each page carries a 40-byte header, so the usable body is the page size minus 40;
            // for an 8192-byte page that is 8152 bytes.
            m_appVariables.m_intPageSize = p_edbPageSize;
            m_appVariables.m_intHeaderSize = 40;
            m_appVariables.m_intPgBodySize = m_appVariables.m_intPageSize - m_appVariables.m_intHeaderSize;

            ///<Summary>
            /// Configuration of log file, w.r.to DLL path and Name...
            ///<Summary>
            try
            {
                log4net.Config.XmlConfigurator.Configure();

                if (ConfigurationManager.AppSettings["DBPath"] != null)
                    m_appVariables.DBPath = ConfigurationManager.AppSettings["DBPath"].ToString();
            }
            catch (Exception ep)
            {
            }

            m_appVariables.m_objHelper = new EdbHelper(m_appVariables);
            m_masterMessageOffsetHash = new DBHash(m_appVariables, "EDBMESSAGEOFFSET");
            m_masterAttachmentOffsetHash = new DBHash(m_appVariables, "ATTACHMENTOFFSET");
        }

        /// <summary>
        /// Constructs ainstance of the class and assigns file object.
        /// </summary>
        /// <param name="p_objCreateParam"></param>
        /// <param name="p_edbPageSize"></param>
        public Edb2007(CreateParam p_objCreateParam, int p_edbPageSize, string p_strkey)
        {
            // Same key check as the other constructors; this overload takes its paths from a
            // CreateParam and, when present, file-system details of the source.
            if (string.IsNullOrEmpty(p_strkey))
                throw new ArgumentNullException(p_strkey);
            else if (!p_strkey.Equals("{01B5D572-D8B6-4ae0-95A2-01AA812F54B4}"))
                throw new Exception();

              m_appVariables = new ApplicationVariables();


             // The file object is cast to EDBFile inside AssignFileSysParams, so any other type
             // throws InvalidCastException out of the constructor.
             if (null != p_objCreateParam.m_objFileObject)
             {
                 AssignFileSysParams(p_objCreateParam);
             }
             
             this.m_appVariables.m_formatVersion = (int)FormatVersion.EXCHANGE2007;

              this.m_ReaderGuid = Guid.NewGuid();
              this.m_appVariables.m_ReaderGuid = m_ReaderGuid; 
            // Destination and source come from the CreateParam; unlike the string overload, the
            // STM path below is derived from m_strSourcePath directly.
            this.m_appVariables.m_strDestFolderPath = p_objCreateParam.m_strDestinationPath;
            m_strDestFolderPath = p_objCreateParam.m_strDestinationPath;

            m_strEdbPath = p_objCreateParam.m_strSourcePath;
            m_strSrcFilePath = p_objCreateParam.m_strSourcePath;
            m_appVariables.m_strEdbPath = p_objCreateParam.m_strSourcePath;

            // Same STM derivation as the path-based constructor: only lower- or uppercase ".edb"
            // in the file name is replaced.
            string folderPath = Path.GetDirectoryName(p_objCreateParam.m_strSourcePath);
            string fileName = Path.GetFileName(p_objCreateParam.m_strSourcePath);

            if (fileName.Contains(".edb"))
            {
                fileName = fileName.Replace(".edb", ".stm");
            }
            else if (fileName.Contains(".EDB"))
            {
                fileName = fileName.Replace(".EDB", ".STM");
            }

            m_appVariables.strStmPath = Path.Combine(folderPath, fileName);


            // Page size and body size as in the path-based constructor: size minus the 40-byte
            // header.
            m_appVariables.m_intPageSize = p_edbPageSize;
            m_appVariables.m_intHeaderSize = 40;
            m_appVariables.m_intPgBodySize = m_appVariables.m_intPageSize - m_appVariables.m_intHeaderSize;

            ///<Summary>
            /// Configuration of log file, w.r.to DLL path and Name...
            ///<Summary>
            try
            {
                log4net.Config.XmlConfigurator.Configure();

                if (ConfigurationManager.AppSettings["DBPath"] != null)
                    m_appVariables.DBPath = ConfigurationManager.AppSettings["DBPath"].ToString();
            }
            catch (Exception ep)
            {
            }

            m_appVariables.m_objHelper = new EdbHelper(m_appVariables);
            m_masterMessageOffsetHash = new DBHash(m_appVariables, "EDBMESSAGEOFFSET");
            m_masterAttachmentOffsetHash = new DBHash(m_appVariables, "ATTACHMENTOFFSET");
        }

        /// <summary>
        /// Constructs ainstance of the class and assigns file object.
        /// </summary>
        /// <param name="p_objDeSerialiseParams"></param>
        /// <param name="p_edbPageSize"></param>
        public Edb2007(TORTEZA.MailExaminerCommon.DeSerialiseParams p_objDeSerialiseParams, int p_edbPageSize, string p_strkey)
        {
            // Restores a reader saved by Serialize. The key is checked first, as in the other
            // constructors.
            if (string.IsNullOrEmpty(p_strkey))
                throw new ArgumentNullException(p_strkey);
            else if (!p_strkey.Equals("{01B5D572-D8B6-4ae0-95A2-01AA812F54B4}"))
                throw new Exception();

            m_appVariables = new ApplicationVariables();


            this.m_appVariables.m_formatVersion = (int)FormatVersion.EXCHANGE2007;

            // These page values go into a fresh ApplicationVariables that DeSerialize replaces
            // with the saved one, so after a successful restore the saved values apply; they
            // survive only when DeSerialize returns early because the path is empty or the file is
            // missing.
            m_appVariables.m_intPageSize = p_edbPageSize;
            m_appVariables.m_intHeaderSize = 40;
            m_appVariables.m_intPgBodySize = m_appVariables.m_intPageSize - m_appVariables.m_intHeaderSize;

            // DeSerialize also clears the stop flag and creates a new helper on the restored
            // variables.
            DeSerialize(p_objDeSerialiseParams.m_strDeserialiseFilePath);
            
            // The destination is taken from the parameters only when it names an existing
            // directory; otherwise output goes to a CDTPL folder under the user's application-data
            // folder.
            if(!string.IsNullOrEmpty(p_objDeSerialiseParams.m_strDestinationPath) && Directory.Exists(p_objDeSerialiseParams.m_strDestinationPath))
            m_appVariables.m_strDestFolderPath = p_objDeSerialiseParams.m_strDestinationPath;
            else m_appVariables.m_strDestFolderPath = System.Environment.GetFolderPath (System.Environment.SpecialFolder.ApplicationData) + @"\CDTPL";
            m_strDestFolderPath = m_appVariables.m_strDestFolderPath;
            // A new source path replaces the saved EDB path only when one is given, so a moved EDB
            // file can be reopened with the saved offsets.
            if (!string.IsNullOrEmpty(p_objDeSerialiseParams.m_strSourcePath))
                m_appVariables.m_strEdbPath = p_objDeSerialiseParams.m_strSourcePath;
            m_strSrcFilePath = m_appVariables.m_strEdbPath;


            ///<Summary>
            /// Configuration of log file, w.r.to DLL path and Name...
            ///<Summary>
            try
            {
                log4net.Config.XmlConfigurator.Configure();

                if (ConfigurationManager.AppSettings["DBPath"] != null)
                    m_appVariables.DBPath = ConfigurationManager.AppSettings["DBPath"].ToString();
            }
            catch (Exception ep)
            {
            }

            // As in the other constructors, the helper and both offset tables are built on
            // m_appVariables, which here is the deserialized instance.
            m_appVariables.m_objHelper = new EdbHelper(m_appVariables);
            m_masterMessageOffsetHash = new DBHash(m_appVariables, "EDBMESSAGEOFFSET");
            m_masterAttachmentOffsetHash = new DBHash(m_appVariables, "ATTACHMENTOFFSET");
        }

        /// <summary>
        /// Assigns the file system parameters in app variables.
        /// </summary>
        /// <param name="p_objCreateParam"></param>
        private void AssignFileSysParams(CreateParam p_objCreateParam)
        {
            // Copies the source's actual size and its offset and size arrays into the shared
            // variables.
            EDBFile objEdb = null;


            // Throws InvalidCastException when the file object is not an EDBFile; the calling
            // constructor does not catch it.
            objEdb = (EDBFile)p_objCreateParam.m_objFileObject;

            m_appVariables.m_lngFileSize = objEdb.ActualSize;
            m_appVariables.m_lngOffsets = objEdb.Offsets;
            m_appVariables.m_lngSizes = objEdb.Sizes;
        }
        #endregion
        #region Public interface functions

        /// <summary>
        /// Writes five objects in a fixed order: the "2007" tag, the reader GUID, the message
        /// offset table, the attachment offset table and the shared variables. DeSerialize reads
        /// them back in the same order, so both methods must change together. Returns false on an
        /// empty path or any failure.
        /// </summary>
        public bool Serialize(string f_filePath)
        {
            Stream fileStream = null;

            try
            {
                BinaryFormatter binFormat = new BinaryFormatter();

                // The empty-path check comes before the file is opened, so no file is created in
                // that case.
                if (string.IsNullOrEmpty(f_filePath))
                    return false;

                // FileMode.Create overwrites an existing file of the same name.
                fileStream = File.Open(f_filePath, FileMode.Create);


                // DeSerialize reads this tag back only to move past it; it does not compare the
                // value.
                binFormat.Serialize(fileStream, "2007");
                binFormat.Serialize(fileStream, m_ReaderGuid);
                binFormat.Serialize(fileStream, m_masterMessageOffsetHash);
                binFormat.Serialize(fileStream, m_masterAttachmentOffsetHash);
                // Live stream, helper and database objects are detached from the shared variables
                // before they are written, and only m_objStream, the helper and dbManager are
                // rebuilt afterwards; the E01 and VMDK streams stay null after a call.
                m_appVariables.m_objStream = null;
                m_appVariables.m_objE01Stream = null;
                m_appVariables.m_objVMDKStream = null;
                m_appVariables.m_objHelper = null;
                m_appVariables.dbManager = null;
                bool bSerialised = true;
                // A failure writing the shared variables is logged and turns the result into
                // false, but control still reaches the rebuilding steps below, so the reader
                // remains usable.
                try
                {
                    binFormat.Serialize(fileStream, m_appVariables);
                }
                catch (Exception e4)
                {
                    bSerialised = false;
                    ObjectHolder.m_objLogFile.Error(e4.Message);
                    ObjectHolder.m_objLogFile.Error(e4.StackTrace.ToString());

                }
                m_appVariables.m_objStream = new StreamObject();
                m_appVariables.m_objHelper = new EdbHelper(m_appVariables);
                // dbManager is rebuilt with the ADO store on DBPath whether or not the reader had
                // one before the call.
                m_appVariables.dbManager = new DatabaseManager(m_appVariables.DBPath, PrinoVex.Archiving.Engine.DataAccessLayer.StoreType.ADO);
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
                // Runs on every exit; fileStream is still null on the early empty-path return, so
                // nothing is closed then.
                if (fileStream != null)
                    fileStream.Close();
            }
        }

        /// <summary>
        /// Reads the serialised file and assigns the metadata for application variables.
        /// </summary>
        /// <param name="f_filePath"></param>
        /// <returns></returns>
        public bool DeSerialize(string f_filePath)
        {
            // Reads back what Serialize wrote, in the same order, and wires the restored objects
            // together. Returns true only for a restored advanced-scan session whose database file
            // exists.
            Stream fileStream = null;
            bool retVal = false;

            try
            {
                BinaryFormatter oBinFormat = new BinaryFormatter();
                // The SessionBinder from EdbEngine controls how the formatter resolves the types
                // named in the file.
                oBinFormat.Binder = new EdbEngine.SessionBinder();

                // The empty-path and missing-file checks return before any field is cleared, so
                // the current state is kept in those cases.
                if (string.IsNullOrEmpty(f_filePath))
                    return false;

                if (!File.Exists(f_filePath))
                    return false;
                // Fields are cleared before reading; if reading fails after this, the catch
                // returns false and these fields can stay null.
                m_appVariables = null;
                m_masterMessageOffsetHash = null;
                m_masterAttachmentOffsetHash = null;

                fileStream = File.Open(f_filePath, FileMode.Open);

                // The tag is read only to advance the stream to the GUID; its value is not used.
                string p_Ext = (string)oBinFormat.Deserialize(fileStream);
                this.m_ReaderGuid = (Guid)oBinFormat.Deserialize(fileStream); ;
                this.m_masterMessageOffsetHash = (DBHash)oBinFormat.Deserialize(fileStream);
                this.m_masterAttachmentOffsetHash = (DBHash)oBinFormat.Deserialize(fileStream);
                this.m_appVariables = (ApplicationVariables)oBinFormat.Deserialize(fileStream);
                // Each Serialize call wrote a separate object graph, so the tables' own
                // m_appVariables are separate copies; pointing them at the restored instance makes
                // all three share one state again.
                m_masterMessageOffsetHash.m_appVariables = this.m_appVariables;
                m_masterAttachmentOffsetHash.m_appVariables = this.m_appVariables;
                // The stream was nulled before saving, so a new StreamObject is needed before any
                // page can be read.
                this.m_appVariables.m_objStream = new StreamObject();

                // A stop requested in the saved session is cleared so the restored reader can run.
                raiseStopEvent(false);
                m_appVariables.m_objHelper = new EdbHelper(m_appVariables);
                // retVal is set only inside this branch: a restored session that was not an
                // advanced scan returns false even though every object was loaded.
                if (m_appVariables.m_bIsAdvanceScan)
                {
                    ObjectHolder.m_objLogFile.Error("Advance Scan ");
                    // The advanced scan's database must still exist at the saved DBPath; without
                    // it the restore reports false and dbManager stays unset.
                    if (!File.Exists(m_appVariables.DBPath))
                    {
                        ObjectHolder.m_objLogFile.Error("Database for advance scan is not available. ");

                        retVal = false;
                    }
                    else
                    {
                        m_appVariables.dbManager = new DatabaseManager(m_appVariables.DBPath, PrinoVex.Archiving.Engine.DataAccessLayer.StoreType.ADO);
                        retVal = true;
                    }
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());

                retVal = false;
            }
            finally
            {
                if (fileStream != null)
                    fileStream.Close();
            }
            return retVal;
        }

        /// <summary>
        /// Raises eGetMailbox for each mailbox and returns how many were raised; with no handler
        /// attached nothing is raised and 0 is returned. Exceptions are logged and the count so far
        /// is returned.
        /// </summary>
        public UInt32 GetAllMailBoxes()
        {
            UInt32 p_nMailBoxCnt = 0;
            try
            {
                EDBPublicFolder oPF;
                TORTEZA.SysMessagingItems.Mailbox oMailbox;
                EdbMailbox objMailbox;
                // A public-folder store is reported as one mailbox, built from the EDBPublicFolder
                // that Scan stores under key 0.
                if (m_appVariables.isPublicFolderScan)
                    {
                        oPF = (EDBPublicFolder)m_appVariables.hshEDBPublicFolder[0];
                        if (oPF != null)
                        {
                            if (null != eGetMailbox)
                            {
                                oMailbox = new TORTEZA.SysMessagingItems.Mailbox(new TORTEZA.SysMessagingItems.MailboxID(m_ReaderGuid.ToString(), oPF.strPublicFolderId), oPF.Name);
                                // The flag tells consumers this mailbox is the public store rather
                                // than a user mailbox.
                                oMailbox.m_isPublicStore = true;

                                eGetMailbox(oMailbox);
                                p_nMailBoxCnt++;
                            }
                        }
                    }
                    else
                    {
                        // For a private store one mailbox is raised per entry in hshMailbox, with
                        // the reader GUID and the stored mailbox id.
                        foreach (string strKey in m_appVariables.hshMailbox.Keys)
                        {
                            objMailbox = (EdbMailbox)m_appVariables.hshMailbox[strKey];
                            if (null != eGetMailbox)
                            {
                                oMailbox = new TORTEZA.SysMessagingItems.Mailbox(new TORTEZA.SysMessagingItems.MailboxID(m_ReaderGuid.ToString(), objMailbox.strMailBoxId), objMailbox.strMailBoxName);

                                eGetMailbox(oMailbox);
                                p_nMailBoxCnt++;
                            }
                        }
                    }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }
            return p_nMailBoxCnt;
        }

        /// <summary>
        /// Re-walks the folders of one mailbox and raises eGetFolder for each; the returned count
        /// stays 0 here because folders are reported through the event. The deserialize flag keeps
        /// the mailbox event from being raised again and limits a private-store walk to the given
        /// mailbox.
        /// </summary>
        public UInt32 GetAllFolders(MailboxID p_objMailBoxId)
        {
            UInt32 p_uiFolderCnt = 0;
            try
            {
                readMailboxFolders(m_appVariables.isPublicFolderScan, false, true, p_objMailBoxId.m_strMailboxID);
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }
            return p_uiFolderCnt;
        }

        /// <summary>
        /// Resolves an attachment by id through the master attachment table. An AttachmentOffset
        /// entry is read by its own attachment id and table; an EdbMessageOffset entry, stored for
        /// embedded messages, is read by the requested id from table "1-23" when its table is "Msg"
        /// and from its own table otherwise; an id not in the table is tried against "1-23".
        /// Returns null on a failed read, a stop request or an exception.
        /// </summary>
        public Attachment GetAttachment(AttachmentID p_attachmentID)
        {
            Attachment oAttachment = null;
            try
            {
                if (p_attachmentID != null)
                {
                    object objAttachmentOffset = m_masterAttachmentOffsetHash[p_attachmentID.m_strAttachmentID];

                    if (objAttachmentOffset != null)
                    {
                        // The switch compares the entry's runtime class name in upper case, so an
                        // AttachmentOffset gives "ATTACHMENTOFFSET" and an EdbMessageOffset gives
                        // "EDBMESSAGEOFFSET"; any other class matches no case and leaves
                        // oAttachment null.
                        switch (objAttachmentOffset.GetType().Name.ToUpper())
                        {
                            case "ATTACHMENTOFFSET":
                                AttachmentOffset obj2007AttachmentOffset = objAttachmentOffset as AttachmentOffset;

                                if (obj2007AttachmentOffset == null)
                                    break;
                                // A stop request returns null before any read.
                                if (m_appVariables.isStopEventRaised)
                                    return oAttachment;

                                // A false result from the reader discards whatever was written to
                                // the out parameter.
                                if (!EdbAttachment.GetAttachment(obj2007AttachmentOffset.m_attachmentId, false, obj2007AttachmentOffset.m_TableName, out oAttachment, m_appVariables))
                                    oAttachment = null;

                                break;
                            case "EDBMESSAGEOFFSET":
                                EdbMessageOffset objMsgOffset = objAttachmentOffset as EdbMessageOffset;

                                if (objMsgOffset == null)
                                    break;

                                // Table "Msg" is read as "1-23"; every other table name from the
                                // offset is used as it stands.
                                if (objMsgOffset.m_TableName == "Msg")
                                    EdbAttachment.GetAttachment(p_attachmentID.m_strAttachmentID, false, "1-23", out oAttachment, m_appVariables);
                                else
                                    EdbAttachment.GetAttachment(p_attachmentID.m_strAttachmentID, false, objMsgOffset.m_TableName, out oAttachment, m_appVariables);
                                
                                break;                            
                        }
                        
                    }
                    else
                    {
                        EdbAttachment.GetAttachment(p_attachmentID.m_strAttachmentID, false, "1-23", out oAttachment, m_appVariables);
                    }

                    if (null != oAttachment)
                    {
                        // The caller's id replaces the one the reader produced, so the returned
                        // attachment carries the same id it was asked for.
                        oAttachment.Attachment_ID = p_attachmentID;

                        if (oAttachment.IsEmbeded)
                        {
                            // The embedded message arrives wrapped in an EmailItemWorker; the
                            // wrapper is replaced by its mail and that mail's own embedded
                            // attachments are unwrapped too. An exception here is logged below and
                            // the attachment is returned as it stands.
                            oAttachment.EmbeddedMessage = ((EmailItemWorker)oAttachment.EmbeddedMessage).m_oMail;
                            GenericMessageItem objGenericItem = oAttachment.EmbeddedMessage as GenericMessageItem;

                            checkEmbededAttachment(ref objGenericItem);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }
            return oAttachment;
        }

        /// <summary>
        /// Fetches each attachment by id through GetAttachment and raises eGetAttachment for it,
        /// returning how many were raised. Nothing happens without a handler, and a stop request
        /// ends the loop before the next id.
        /// </summary>
        public UInt32 GetAttachmentsFromAttachmentIds(AttachmentID[] p_objAttachmentIds)
        {
            UInt32 p_dwCount = 0;
            try
            {
                Attachment attachment = null;
                try
                {
                    if (eGetAttachment != null)
                    {
                        if (p_objAttachmentIds != null && p_objAttachmentIds.Length > 0)
                        {
                            foreach (AttachmentID p_attachmentID in p_objAttachmentIds)
                            {
                                if (m_appVariables.isStopEventRaised)
                                {
                                    break;
                                }
                                if (p_attachmentID != null)
                                {
                                    try
                                    {
                                        attachment = null;
                                        attachment = this.GetAttachment(p_attachmentID);
                                        // The event is raised even when GetAttachment returned
                                        // null, and the count includes those calls; an exception
                                        // from one id is logged and the loop moves on.
                                        eGetAttachment(attachment);
                                        attachment = null;
                                        p_dwCount++;
                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Error(ex.Message);
                                        ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    ObjectHolder.m_objLogFile.Error(ex.Message);
                    ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
                    // An exception outside the per-id handling discards the partial count and
                    // returns 0.
                    return 0;
                }
                finally
                {
                }
            }
            finally
            {
            }
            return p_dwCount;
        }

        /// <summary>
        /// Fetches one journal item by id, following the same steps as the other read methods: find
        /// the folder, build its item view if needed, select the row whose Id matches, decode it,
        /// unwrap embedded attachments, raise attachment events, then stamp the id, folder path and
        /// folder type. Returns null when any id part is empty, the folder or row is missing, a
        /// stop is requested, or an exception occurs.
        /// </summary>
        private JournalItem readJournal(JournalID p_objJournalId, GetParams p_oGetParams)
        {
            JournalItem objJournalItem = null;
            string p_strJournalID = string.Empty;
            string p_strParentID = string.Empty;
            string p_strMailboxId = string.Empty;
            EdbMessageOffset p_objMessageOffset = null;
            EdbFolder objEdbFolder = null;
            AttachFilterOptions oAttachFilter = null;
            GenericMessageItem oItem = null;
            System.Collections.ArrayList oAttachmentOffset = null;

            try
            {
                if (p_oGetParams != null)
                {
                    oAttachFilter = p_oGetParams.AttachFilter;
                }

                // A null id skips all work and null is returned; the three id parts are copied
                // before the stop check.
                if (p_objJournalId != null)
                {
                    p_strJournalID = p_objJournalId.strJournalID;
                    p_strParentID = p_objJournalId.m_objFolderID.m_strFolderID;
                    p_strMailboxId = p_objJournalId.m_objFolderID.m_objMailboxId.m_strMailboxID;

                    if (m_appVariables.isStopEventRaised)
                        return objJournalItem;

                    // All three parts are needed: the mailbox and folder ids locate the folder,
                    // and the item id selects the row.
                    if (!string.IsNullOrEmpty(p_strJournalID) && !string.IsNullOrEmpty(p_strParentID) && !string.IsNullOrEmpty(p_strMailboxId))
                    {
                        objEdbFolder = findFolder(p_strMailboxId, p_strParentID);

                        if (objEdbFolder != null)
                        {
                            // The folder's view table is built only on first use and then reused
                            // by later lookups in the same folder.
                            if (objEdbFolder.m_dtabItems == null)
                                objEdbFolder.getViewTable();

                            if (objEdbFolder.m_dtabItems != null && objEdbFolder.m_dtabItems.Rows.Count > 0)
                            {
                                // Single quotes are doubled for the DataTable filter expression,
                                // so an id a'b becomes the filter Id = 'a''b'. Only the first
                                // matching row is decoded.
                                DataRow[] SelectedRows = objEdbFolder.m_dtabItems.Select("Id = '" + p_strJournalID.Replace("'", "''") + "'");

                                if (SelectedRows != null && SelectedRows.Length > 0)
                                    objEdbFolder.GetJournal(SelectedRows[0], out oItem, out p_objMessageOffset, out oAttachmentOffset);
                            }
                        }

                        // No matching row, or a failed decode, leaves oItem null and the method
                        // returns null.
                        if (oItem == null)
                            return null;

                        // Must run before the attachment events: it fills
                        // m_embededAttachmentOffset, which the event method reads to record
                        // embedded offsets.
                        checkEmbededAttachment(ref oItem);

                        if (objEdbFolder != null && oAttachmentOffset != null)
                        {
                            // Attachment ids built here carry the journal's class so GetAttachment
                            // callers can tell which kind of item owns them.
                            raiseAttachmentEventObj(oItem, p_objJournalId.m_objFolderID.m_objMailboxId.m_strMailboxID, objEdbFolder.strFolderID, p_strJournalID, oAttachmentOffset, IPMClassType.IPM_ACTIVITY, oAttachFilter);
                        }
                        
                        // When the decoded item is not a JournalItem, the cast gives null, the
                        // next line throws, the catch logs it and null is returned.
                        objJournalItem = oItem as JournalItem;
                        objJournalItem.Journal_ID = p_objJournalId;

                        if (objEdbFolder != null)
                            objJournalItem.FolderPath = objEdbFolder.FolderPath;

                        // The folder id is passed by reference so its folder type is set from the
                        // folder's container class.
                        SetFolderTypeInFolderID(ref objJournalItem.Journal_ID.m_objFolderID, objEdbFolder.strContainerClass);
                    }
                }
            }
            catch (Exception ex1)
            {
                ObjectHolder.m_objLogFile.Error(ex1.Message);
                ObjectHolder.m_objLogFile.Error(ex1.StackTrace.ToString());
            }
            finally
            {
                p_strJournalID = null;
                p_objMessageOffset = null;
                objEdbFolder = null;
                oAttachFilter = null;
            }
            return objJournalItem;
        }

        /// <summary>
        /// Fetches one note by id with the same folder lookup, row selection and post-processing as
        /// readJournal; no object filter is applied to notes.
        /// </summary>
        private NoteItem readNote(NoteID p_objNoteId, GetParams p_oGetParams)
        {
            NoteItem objNoteItem = null;
            string p_strNoteID = string.Empty;
            string p_strParentID = string.Empty;
            string p_strMailboxId = string.Empty;
            EdbMessageOffset p_objMessageOffset = null;
            GenericMessageItem oItem = null;
            System.Collections.ArrayList oAttachmentOffset = null;
            EdbFolder objEdbFolder = null;
            AttachFilterOptions oAttachFilter = null;
            try
            {
                if (p_oGetParams != null)
                {
                    oAttachFilter = p_oGetParams.AttachFilter;
                }

                if (p_objNoteId != null)
                {
                    p_strNoteID = p_objNoteId.strNoteID;
                    p_strParentID = p_objNoteId.m_objFolderID.m_strFolderID;
                    p_strMailboxId = p_objNoteId.m_objFolderID.m_objMailboxId.m_strMailboxID;

                    if (m_appVariables.isStopEventRaised)
                        return objNoteItem;
                    // All three id parts must be non-empty; otherwise the method returns null
                    // without touching the folder.
                    if (!string.IsNullOrEmpty(p_strNoteID) && !string.IsNullOrEmpty(p_strParentID) && !string.IsNullOrEmpty(p_strMailboxId))
                    {
                        objEdbFolder = findFolder(p_strMailboxId, p_strParentID);

                        if (objEdbFolder != null)
                        {
                            if (objEdbFolder.m_dtabItems == null)
                                objEdbFolder.getViewTable();

                            if (objEdbFolder.m_dtabItems != null && objEdbFolder.m_dtabItems.Rows.Count > 0)
                            {
                                // Same quote-doubling as in readJournal; the first row whose Id
                                // matches is decoded.
                                DataRow[] SelectedRows = objEdbFolder.m_dtabItems.Select("Id = '" + p_strNoteID.Replace("'", "''") + "'");

                                if (SelectedRows != null && SelectedRows.Length > 0)
                                    objEdbFolder.GetNote(SelectedRows[0], out oItem, out p_objMessageOffset, out oAttachmentOffset);
                            }
                        }

                        // Unwraps embedded messages and records their offsets before the
                        // attachment events that read them.
                        checkEmbededAttachment(ref oItem);

                        if (objEdbFolder != null && oAttachmentOffset != null)
                        {
                            raiseAttachmentEventObj(oItem, p_objNoteId.m_objFolderID.m_objMailboxId.m_strMailboxID, objEdbFolder.strFolderID, p_strNoteID, oAttachmentOffset, IPMClassType.IPM_STICKYNOTE, oAttachFilter);
                        }

                        // A decoded item that is not a NoteItem makes the cast null; the
                        // assignment below then throws and is logged, and null is returned.
                        objNoteItem = oItem as NoteItem;
                        objNoteItem.Note_ID = p_objNoteId;

                        if (objEdbFolder != null)
                            objNoteItem.FolderPath = objEdbFolder.FolderPath;

                        // Sets the folder type on the caller's folder id from the folder's
                        // container class.
                        SetFolderTypeInFolderID(ref objNoteItem.Note_ID.m_objFolderID, objEdbFolder.strContainerClass);
                    }
                }
            }
            catch (Exception ex1)
            {
                ObjectHolder.m_objLogFile.Error(ex1.Message);
                ObjectHolder.m_objLogFile.Error(ex1.StackTrace.ToString());
            }
            finally
            {
                p_strNoteID = null;
                p_objMessageOffset = null;
                objEdbFolder = null;
                oAttachFilter = null;
            }
            return objNoteItem;
        }

        /// <summary>
        /// Fetches one task by id like readJournal, with one extra step: when the GetParams carry
        /// an email filter, the task must pass it or null is returned.
        /// </summary>
        private TaskItem readTask(TaskID p_objTaskId, GetParams p_oGetParams)
        {
            TaskItem objTaskItem = null;
            string p_strTaskID = string.Empty;
            string p_strParentID = string.Empty;
            string p_strMailboxId = string.Empty;
            EdbMessageOffset p_objMessageOffset = null;
            EdbFolder objEdbFolder = null;
            AttachFilterOptions oAttachFilter = null;
            GenericMessageItem oItem = null;
            System.Collections.ArrayList oAttachmentOffset = null;

            try
            {
                if (p_objTaskId != null)
                {
                    if (p_oGetParams != null)
                    {
                        oAttachFilter = p_oGetParams.AttachFilter;
                    }


                    p_strTaskID = p_objTaskId.strTaskID;
                    p_strParentID = p_objTaskId.m_objFolderID.m_strFolderID;
                    p_strMailboxId = p_objTaskId.m_objFolderID.m_objMailboxId.m_strMailboxID;

                    // The id parts are checked before the stop flag here, so a stop request with
                    // an incomplete id also returns null.
                    if (!string.IsNullOrEmpty(p_strTaskID) && !string.IsNullOrEmpty(p_strParentID) && !string.IsNullOrEmpty(p_strMailboxId))
                    {
                        if (m_appVariables.isStopEventRaised)
                            return objTaskItem;
                        objEdbFolder = findFolder(p_strMailboxId, p_strParentID);

                        if (objEdbFolder != null)
                        {
                            if (objEdbFolder.m_dtabItems == null)
                                objEdbFolder.getViewTable();

                            if (objEdbFolder.m_dtabItems != null && objEdbFolder.m_dtabItems.Rows.Count > 0)
                            {
                                // Quote-doubled filter on the Id column; only the first match is
                                // decoded.
                                DataRow[] SelectedRows = objEdbFolder.m_dtabItems.Select("Id = '" + p_strTaskID.Replace("'", "''") + "'");

                                if (SelectedRows != null && SelectedRows.Length > 0)
                                    objEdbFolder.GetTask(SelectedRows[0], out oItem, out p_objMessageOffset, out oAttachmentOffset);
                            }
                        }

                        if (oItem == null)
                            return null;

                        SysReader2CommanMethods oCommonMtds = null;

                        try
                        {
                            // The filter runs only when bIsEmailFilter is set; applyFilter writes
                            // its verdict into the bool passed by reference, and false rejects the
                            // task.
                            if (p_oGetParams != null && p_oGetParams.ObjectFilter != null && p_oGetParams.ObjectFilter.bIsEmailFilter)
                            {
                                bool p_dwCount = false;
                                oCommonMtds = new SysReader2CommanMethods();
                                oCommonMtds.applyFilter(ref p_dwCount, p_oGetParams, oItem, MailItemType.Task);
                                if (!p_dwCount)
                                    return null;

                            }
                        }
                        catch (Exception ex)
                        {
                            // An exception inside the filter is logged and the task is kept, as if
                            // it had passed.
                            ObjectHolder.m_objLogFile.Error(ex.Message + "[GetMail:ApplyFilter]");
                            ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
                        }
                        finally
                        {
                            oCommonMtds = null;
                        }

                        // Embedded messages are unwrapped after filtering, so rejected tasks never
                        // reach this work.
                        checkEmbededAttachment(ref oItem);

                        if (objEdbFolder != null && oAttachmentOffset != null)
                        {
                            raiseAttachmentEventObj(oItem, p_objTaskId.m_objFolderID.m_objMailboxId.m_strMailboxID, objEdbFolder.strFolderID, p_strTaskID, oAttachmentOffset, IPMClassType.IPM_TASK, oAttachFilter);
                        }
                        
                        // A decoded item that is not a TaskItem makes the next assignment throw;
                        // the catch logs it and null is returned.
                        objTaskItem = oItem as TaskItem;
                        objTaskItem.Task_ID = p_objTaskId;

                        if (objEdbFolder != null)
                            objTaskItem.FolderPath = objEdbFolder.FolderPath;

                        SetFolderTypeInFolderID(ref objTaskItem.Task_ID.m_objFolderID, objEdbFolder.strContainerClass);
                    }
                }
            }
            catch (Exception ex1)
            {
                ObjectHolder.m_objLogFile.Error(ex1.Message);
                ObjectHolder.m_objLogFile.Error(ex1.StackTrace.ToString());
            }
            finally
            {
                p_strTaskID = null;
                p_objMessageOffset = null;
                objEdbFolder = null;
                oAttachFilter = null;
            }
            return objTaskItem;
        }

        /// <summary>
        /// Fetches one appointment by id: the usual folder lookup and row decode, the optional
        /// email filter, recurrence and time-zone handling, attachment events, and an ICS file when
        /// the GetParams ask for Generate mode.
        /// </summary>
        private AppointmentItem readCalendar(AppointmentID p_objCalendarId, GetParams p_oGetParams)
        {
            AppointmentItem objCalendarItem = null;
            string p_strCalendarID = string.Empty;
            string p_strParentID = string.Empty;
            string p_strMailboxId = string.Empty;
            GenericMessageItem p_objCalendar = null;
            EdbMessageOffset p_objMessageOffset = null;
            System.Collections.ArrayList oAttachmentOffset = null;
            EdbFolder objEdbFolder = null;
            AttachFilterOptions oAttachFilter = null;
            try
            {
                if (p_oGetParams != null)
                {
                    oAttachFilter = p_oGetParams.AttachFilter;
                }

                if (p_objCalendarId != null)
                {
                    p_strCalendarID = p_objCalendarId.strCalendarID;
                    p_strParentID = p_objCalendarId.m_objFolderID.m_strFolderID;
                    p_strMailboxId = p_objCalendarId.m_objFolderID.m_objMailboxId.m_strMailboxID;

                    if (m_appVariables.isStopEventRaised)
                        return objCalendarItem;
                    if (!string.IsNullOrEmpty(p_strCalendarID) && !string.IsNullOrEmpty(p_strParentID) && !string.IsNullOrEmpty(p_strMailboxId))
                    {
                        objEdbFolder = findFolder(p_strMailboxId, p_strParentID);

                        if (objEdbFolder != null)
                        {
                            if (objEdbFolder.m_dtabItems == null)
                                objEdbFolder.getViewTable();

                            if (objEdbFolder.m_dtabItems != null && objEdbFolder.m_dtabItems.Rows.Count > 0)
                            {
                                // Quote-doubled filter on Id; the first matching row is decoded by
                                // the folder's calendar reader.
                                DataRow[] SelectedRows = objEdbFolder.m_dtabItems.Select("Id = '" + p_strCalendarID.Replace("'", "''") + "'");

                                if (SelectedRows != null && SelectedRows.Length > 0)
                                    objEdbFolder.GetCalendar(SelectedRows[0], out p_objCalendar, out p_objMessageOffset, out oAttachmentOffset);
                            }
                        }

                        if (p_objCalendar == null)
                            return null;

                        SysReader2CommanMethods oCommonMtds = null;
                        try
                        {
                            // Same filter step as readTask; a rejected appointment returns null,
                            // and a filter exception is logged and the appointment kept.
                            if (p_oGetParams != null && p_oGetParams.ObjectFilter != null && p_oGetParams.ObjectFilter.bIsEmailFilter)
                            {
                                bool p_dwCount = false;
                                oCommonMtds = new SysReader2CommanMethods();
                                oCommonMtds.applyFilter(ref p_dwCount, p_oGetParams, p_objCalendar, MailItemType.Calendar);
                                if (!p_dwCount)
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
                        // The helper is needed below for recurrence and time zone even when no
                        // filter ran, so one is created if the filter step did not create one.
                        if (null == oCommonMtds)
                            oCommonMtds = new SysReader2CommanMethods();

                        // Embedded messages are unwrapped before the item is cast, so the
                        // appointment passed on already holds unwrapped attachments.
                        checkEmbededAttachment(ref p_objCalendar);

                        objCalendarItem = p_objCalendar as AppointmentItem;

                        if (objCalendarItem != null)
                        {
                            // A non-null RecurrenceState marks the appointment as recurring and
                            // lets the helper fill in its recurrence details.
                            if (null != objCalendarItem.RecurrenceState)
                            {
                                objCalendarItem.IsRecurring = true;
                                oCommonMtds.setRecuurence(objCalendarItem);
                            }

                            // Time-zone data is applied to every appointment that decoded
                            // successfully, recurring or not.
                            oCommonMtds.setTimeZone(ref objCalendarItem);
                        }

                        if (objEdbFolder != null && oAttachmentOffset != null)
                        {
                            raiseAttachmentEventObj(objCalendarItem, p_objCalendarId.m_objFolderID.m_objMailboxId.m_strMailboxID, objEdbFolder.strFolderID, p_strCalendarID, oAttachmentOffset, IPMClassType.IPM_APPOINTMENT, oAttachFilter);
                        }
                        // The id is set only for a real appointment; a non-appointment item leaves
                        // objCalendarItem null and the next lines throw, which the catch logs
                        // before null is returned.
                        if (objCalendarItem != null)
                            objCalendarItem.Appointment_ID = p_objCalendarId;

                        if (objEdbFolder != null)
                            objCalendarItem.FolderPath = objEdbFolder.FolderPath;

                        SetFolderTypeInFolderID(ref objCalendarItem.Appointment_ID.m_objFolderID, objEdbFolder.strContainerClass);
                        
                        if (p_oGetParams != null && objCalendarItem != null)
                        {
                            // An ICS file is written to the destination folder only in Generate
                            // mode; without GetParams no file is written.
                            if ((p_oGetParams.EnumMode).Equals(TORTEZA.MailExaminerCommon.Mode.Generate))
                            {
                                oCommonMtds = new SysReader2CommanMethods();
                                oCommonMtds.CreateIcsFile(ref objCalendarItem, m_strDestFolderPath);
                                oCommonMtds = null;
                            }
                        }
                        oCommonMtds = null;

                    }
                }
            }
            catch (Exception ex1)
            {
                ObjectHolder.m_objLogFile.Error(ex1.Message);
                ObjectHolder.m_objLogFile.Error(ex1.StackTrace.ToString());
            }
            finally
            {
                p_strCalendarID = null;
                p_objMessageOffset = null;
                objEdbFolder = null;
                oAttachFilter = null;
            }
            return objCalendarItem;
        }

        /// <summary>
        /// Fetches one contact by id with the same folder lookup, row decode, embedded-attachment
        /// handling and id stamping as readJournal; no object filter is applied.
        /// </summary>
        private ContactItem readContact(ContactID p_objContactId, GetParams p_oGetParams)
        {
            ContactItem objContactItem = null;
            string p_strContactID = string.Empty;
            string p_strParentID = string.Empty;
            string p_strMailboxId = string.Empty;
            GenericMessageItem p_objContact = null;
            EdbMessageOffset p_objMessageOffset = null;
            System.Collections.ArrayList oAttachmentOffset = null;
            EdbFolder objEdbFolder = null;
            AttachFilterOptions oAttachFilter = null;
            try
            {
                if (p_oGetParams != null)
                {
                    oAttachFilter = p_oGetParams.AttachFilter;
                }

                if (p_objContactId != null)
                {
                    p_strContactID = p_objContactId.strContactID;
                    p_strParentID = p_objContactId.m_objFolderID.m_strFolderID;
                    p_strMailboxId = p_objContactId.m_objFolderID.m_objMailboxId.m_strMailboxID;

                    if (m_appVariables.isStopEventRaised)
                        return objContactItem;
                    if (!string.IsNullOrEmpty(p_strContactID) && !string.IsNullOrEmpty(p_strParentID) && !string.IsNullOrEmpty(p_strMailboxId))
                    {
                        objEdbFolder = findFolder(p_strMailboxId, p_strParentID);

                        if (objEdbFolder != null)
                        {
                            if (objEdbFolder.m_dtabItems == null)
                                objEdbFolder.getViewTable();

                            if (objEdbFolder.m_dtabItems != null && objEdbFolder.m_dtabItems.Rows.Count > 0)
                            {
                                // Quote-doubled filter on Id; the first matching row is decoded by
                                // the folder's contact reader.
                                DataRow[] SelectedRows = objEdbFolder.m_dtabItems.Select("Id = '" + p_strContactID.Replace("'", "''") + "'");

                                if (SelectedRows != null && SelectedRows.Length > 0)
                                    objEdbFolder.GetContact(SelectedRows[0], out p_objContact, out p_objMessageOffset, out oAttachmentOffset);
                            }
                        }

                        if (p_objContact == null)
                            return null;

                        // Unwraps embedded messages and records their offsets before the
                        // attachment events read them.
                        checkEmbededAttachment(ref p_objContact);

                        if (objEdbFolder != null && oAttachmentOffset != null)
                        {
                            raiseAttachmentEventObj(p_objContact, p_objContactId.m_objFolderID.m_objMailboxId.m_strMailboxID, objEdbFolder.strFolderID, p_strContactID, oAttachmentOffset, IPMClassType.IPM_CONTACT, oAttachFilter);
                        }

                        // A decoded item that is not a ContactItem makes the cast null; the next
                        // line throws, the catch logs it and null is returned.
                        objContactItem = p_objContact as ContactItem;
                        objContactItem.Contact_ID = p_objContactId;

                        if (objEdbFolder != null)
                            objContactItem.FoldePath = objEdbFolder.FolderPath;

                        SetFolderTypeInFolderID(ref objContactItem.Contact_ID.m_objFolderID, objEdbFolder.strContainerClass);
                    }
                }
            }
            catch (Exception ex1)
            {
                ObjectHolder.m_objLogFile.Error(ex1.Message);
                ObjectHolder.m_objLogFile.Error(ex1.StackTrace.ToString());
            }
            finally
            {
                p_strContactID = null;
                p_objMessageOffset = null;
                objEdbFolder = null;
                oAttachFilter = null;
            }
            return objContactItem;
        }

        /// <summary>
        /// Fetches one distribution list by id. Its row is decoded with the folder's contact
        /// reader, and the result is accepted only when it casts to DistListItem.
        /// </summary>
        private DistListItem readDistList(DistributionListID p_objContactId, GetParams p_oGetParams)
        {
            DistListItem objDistListItem = null;
            string p_strContactID = string.Empty;
            string p_strParentID = string.Empty;
            string p_strMailboxId = string.Empty;
            GenericMessageItem p_objContact = null;
            EdbMessageOffset p_objMessageOffset = null;
            System.Collections.ArrayList oAttachmentOffset = null;
            EdbFolder objEdbFolder = null;
            AttachFilterOptions oAttachFilter = null;
            try
            {
                if (p_oGetParams != null)
                {
                    oAttachFilter = p_oGetParams.AttachFilter;
                }

                if (p_objContactId != null)
                {
                    p_strContactID = p_objContactId.strDistributionListID;
                    p_strParentID = p_objContactId.m_objFolderID.m_strFolderID;
                    p_strMailboxId = p_objContactId.m_objFolderID.m_objMailboxId.m_strMailboxID;

                    if (m_appVariables.isStopEventRaised)
                        return objDistListItem;

                    if (!string.IsNullOrEmpty(p_strContactID) && !string.IsNullOrEmpty(p_strParentID) && !string.IsNullOrEmpty(p_strMailboxId))
                    {
                        objEdbFolder = findFolder(p_strMailboxId, p_strParentID);

                        if (objEdbFolder != null)
                        {
                            if (objEdbFolder.m_dtabItems == null)
                                objEdbFolder.getViewTable();

                            if (objEdbFolder.m_dtabItems != null && objEdbFolder.m_dtabItems.Rows.Count > 0)
                            {
                                // Same quote-doubled Id filter as the other read methods.
                                DataRow[] SelectedRows = objEdbFolder.m_dtabItems.Select("Id = '" + p_strContactID.Replace("'", "''") + "'");

                                // Distribution lists share the contact decoder; the item type it
                                // returns decides whether the cast below succeeds.
                                if (SelectedRows != null && SelectedRows.Length > 0)
                                    objEdbFolder.GetContact(SelectedRows[0], out p_objContact, out p_objMessageOffset, out oAttachmentOffset);
                            }
                        }

                        if (p_objContact == null)
                            return null;

                        checkEmbededAttachment(ref p_objContact);

                        if (objEdbFolder != null && oAttachmentOffset != null)
                        {
                            raiseAttachmentEventObj(p_objContact, p_objContactId.m_objFolderID.m_objMailboxId.m_strMailboxID, objEdbFolder.strFolderID, p_strContactID, oAttachmentOffset, IPMClassType.IPM_DISTLIST, oAttachFilter);
                        }
                        
                        // When the contact decoder returns a plain ContactItem, this cast gives
                        // null and the next line throws; the catch logs it and null is returned.
                        objDistListItem = p_objContact as DistListItem;
                        objDistListItem.DistList_ID = p_objContactId;

                        if (objEdbFolder != null)
                            objDistListItem.FolderPath = objEdbFolder.FolderPath;

                        SetFolderTypeInFolderID(ref objDistListItem.DistList_ID.m_objFolderID, objEdbFolder.strContainerClass);
                    }
                }
            }
            catch (Exception ex1)
            {
                ObjectHolder.m_objLogFile.Error(ex1.Message);
                ObjectHolder.m_objLogFile.Error(ex1.StackTrace.ToString());
            }
            finally
            {
                p_strContactID = null;
                p_objMessageOffset = null;
                objEdbFolder = null;
                oAttachFilter = null;
            }
            return objDistListItem;
        }

        /// <summary>
        /// Fetches one mail by id: folder lookup and row decode, the optional email filter, the
        /// folder type written onto the caller's folder id, attachment events, an EML file when
        /// allowed, then id, EML path, folder path and MD5 are stamped on the returned mail.
        /// </summary>
        private Mail readMail(MailID p_objMailId, GetParams p_oGetParams)
        {
            Mail objMailItem = null;
            string p_strEMLFilePath = string.Empty;
            string p_strMessageID = string.Empty;
            string p_strParentID = string.Empty;
            string p_strMailboxId = string.Empty;
            EdbFolder objEdbFolder = null;
            AttachFilterOptions oAttachFilter = null;
            GenericMessageItem oItem = null;
            EdbMessageOffset p_objMessageOffset = null;
            System.Collections.ArrayList oAttachmentOffset = null;
            try
            {
                if (p_objMailId != null)
                {
                    if (p_oGetParams != null)
                    {
                        oAttachFilter = p_oGetParams.AttachFilter;
                    }

                    p_strMessageID = p_objMailId.m_strMailID;
                    p_strParentID = p_objMailId.m_objFolderID.m_strFolderID;
                    p_strMailboxId = p_objMailId.m_objFolderID.m_objMailboxId.m_strMailboxID;

                    // A stop request before the lookup returns null.
                    if (m_appVariables.isStopEventRaised)
                        return objMailItem;
                    if (!string.IsNullOrEmpty(p_strMessageID) && !string.IsNullOrEmpty(p_strParentID) && !string.IsNullOrEmpty(p_strMailboxId))
                    {
                        objEdbFolder = findFolder(p_strMailboxId, p_strParentID);

                        if (objEdbFolder != null)
                        {
                            if (objEdbFolder.m_dtabItems == null)
                                objEdbFolder.getViewTable();

                            if (objEdbFolder.m_dtabItems != null && objEdbFolder.m_dtabItems.Rows.Count > 0)
                            {
                                // Quote-doubled Id filter; the folder's message decoder reads the
                                // first matching row.
                                DataRow[] SelectedRows = objEdbFolder.m_dtabItems.Select("Id = '" + p_strMessageID.Replace("'", "''") + "'");

                                if (SelectedRows != null && SelectedRows.Length > 0)
                                    objEdbFolder.GetMessageAsObject(SelectedRows[0], true, out oItem, out p_objMessageOffset, out oAttachmentOffset);
                            }
                        }

                        if (oItem == null)
                            return null;

                        SysReader2CommanMethods oCommonMtds = null;

                        try
                        {
                            // Same filter step as readTask; a rejected mail returns null and a
                            // filter exception lets the mail through.
                            if (p_oGetParams != null && p_oGetParams.ObjectFilter != null && p_oGetParams.ObjectFilter.bIsEmailFilter)
                            {
                                bool p_dwCount = false;
                                oCommonMtds = new SysReader2CommanMethods();
                                oCommonMtds.applyFilter(ref p_dwCount, p_oGetParams, oItem, MailItemType.Mail);
                                if (!p_dwCount)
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
                            oCommonMtds = null;
                        }

                        // The EML path is dest\GUID_id.eml, e.g. C:\out\{guid}_1234.eml. It is
                        // stored on the mail whether or not a file is written below.
                        p_strEMLFilePath = m_strDestFolderPath + @"\" + m_ReaderGuid + "_" + p_strMessageID + ".eml";
                        if (m_appVariables.isStopEventRaised)
                            return objMailItem;

                        // objEdbFolder cannot be null here, because oItem is only set when the
                        // folder was found. The mapping matches SetFolderTypeInFolderID: unknown
                        // classes count as mail.
                        switch (objEdbFolder.strContainerClass)
                        {
                            case "IPF.Appointment":
                                p_objMailId.m_objFolderID.m_FolderType = (int)FolderType.Calendar;
                                break;

                            case "IPF.Contact":
                                p_objMailId.m_objFolderID.m_FolderType = (int)FolderType.Contacts;
                                break;

                            case "IPF.Journal":
                                p_objMailId.m_objFolderID.m_FolderType = (int)FolderType.Journal;
                                break;

                            case "IPF.StickyNote":
                                p_objMailId.m_objFolderID.m_FolderType = (int)FolderType.Notes;
                                break;

                            case "IPF.Task":
                                p_objMailId.m_objFolderID.m_FolderType = (int)FolderType.Tasks;
                                break;

                            default:
                                p_objMailId.m_objFolderID.m_FolderType = (int)FolderType.Mail;
                                break;
                        }

                        // Unwrapping embedded messages first fills m_embededAttachmentOffset,
                        // which raiseAttachmentEvent reads to record embedded offsets.
                        checkEmbededAttachment(ref oItem);

                        if (oAttachmentOffset != null)
                            raiseAttachmentEvent(ref oItem, p_objMailId.m_objFolderID.m_objMailboxId.m_strMailboxID, objEdbFolder.strFolderID, p_strMessageID, oAttachmentOffset, oAttachFilter);

                        try
                        {
                            
                            // An existing EML file is reused and not written again, so repeated
                            // fetches of the same mail do not rewrite it.
                            if (!File.Exists(p_strEMLFilePath))
                            {
                                bool bRaiseEvent = false;
                                // The file is written when there are no GetParams at all or when
                                // they ask for Generate mode; other modes only record the path.
                                if (p_oGetParams == null)
                                    bRaiseEvent = true;
                                if (p_oGetParams != null && (p_oGetParams.EnumMode).Equals(Mode.Generate))
                                    bRaiseEvent = true;
                                if (bRaiseEvent)
                                {
                                    TORTEZA.SysMessagingItems.Mail objItem = oItem as TORTEZA.SysMessagingItems.Mail;
                                    TORTEZA.MessagingHelper.MailManipulator objMailMan = new TORTEZA.MessagingHelper.MailManipulator();

                                    if (null != objItem)
                                        objMailMan.convertEmailItemToEml(ref objItem, p_strEMLFilePath, m_strDestFolderPath);
                                }
                            }
                        }
                        catch (Exception e4)
                        {
                            ObjectHolder.m_objLogFile.Error(e4.Message);
                            ObjectHolder.m_objLogFile.Error(e4.StackTrace.ToString());
                        }
                        // A decoded item that is not a Mail leaves objMailItem null and the next
                        // line throws; the catch logs it and null is returned.
                        objMailItem = oItem as TORTEZA.SysMessagingItems.Mail;
                        objMailItem.m_objMailID = p_objMailId;
                        objMailItem.m_strEMLFilePath = p_strEMLFilePath;
                        objMailItem.m_strFolderPath = objEdbFolder.FolderPath;
                        TORTEZA.MessagingHelper.MailManipulator objManipulator = new TORTEZA.MessagingHelper.MailManipulator();
                        // The MD5 is computed after the id, EML path and folder path are set on
                        // the mail.
                        if (null != objMailItem)
                            objMailItem.MD5 = objManipulator.GetMD5Value(objMailItem);
                        objManipulator = null;
                    }
                }
            }
            catch (Exception ex1)
            {
                ObjectHolder.m_objLogFile.Error(ex1.Message);
                ObjectHolder.m_objLogFile.Error(ex1.StackTrace.ToString());
            }
            finally
            {
                p_strEMLFilePath = null;
                p_strMessageID = null;
                p_objMessageOffset = null;
                objEdbFolder = null;
                oAttachFilter = null;
            }
            return objMailItem;
        }

        /// <summary>
        /// Fetches a mail without GetParams: no filter, no attachment filter, and an EML file is
        /// written when none exists yet.
        /// </summary>
        public Mail GetMail(MailID p_objMailId)
        {
            Mail objMailItem = null;
            objMailItem = readMail(p_objMailId, null);

            return objMailItem;
        }

        /// <summary>
        /// Fetches each mail by id and raises eGetMail for it, returning how many were raised. A
        /// null or empty array returns 0; an exception for one id is logged and the loop continues.
        /// </summary>
        public UInt32 GetMailList(MailID[] p_objMailId)
        {
            UInt32 dwCount = 0;
            Mail objMailItem = null;
            try
            {
                if (p_objMailId != null && p_objMailId.Length > 0)
                {
                    foreach (MailID oMailId in p_objMailId)
                    {
                        try
                        {
                            if (oMailId != null)
                            {
                                objMailItem = GetMail(oMailId);
                                // The stop check comes after the fetch, so the mail read when a
                                // stop arrives is dropped without being raised.
                                if (m_appVariables.isStopEventRaised)
                                    break;
                                if (null != objMailItem)
                                {
                                    // Mails are counted only when a handler receives them; with no
                                    // handler the method returns 0 after reading every mail.
                                    if (null != eGetMail)
                                    {
                                        eGetMail(objMailItem);
                                        dwCount++;
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            ObjectHolder.m_objLogFile.Error(ex.Message);
                            ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
                return 0;
            }
            return dwCount;
        }

        /// <summary>
        /// Reads every item of one folder and then raises eFolderItemsCompletion with the count,
        /// returning that count. An unknown folder still raises the completion with 0; a stop
        /// request suppresses it.
        /// </summary>
        private UInt32 processFolderItems(FolderID p_objFolderIds, GetParams p_oGetparams)
        {
            EdbFolder objEdbFolder = null;
            UInt32 p_FldItemsCnt = 0;
            ClsFolderCompletion obj2007FldCompletion = new ClsFolderCompletion();

            try
            {                
                if (p_objFolderIds != null && p_objFolderIds.m_strFolderID != null)
                {
                    objEdbFolder = findFolder(p_objFolderIds.m_objMailboxId.m_strMailboxID, p_objFolderIds.m_strFolderID);

                    if (objEdbFolder != null)
                    {
                        // Clearing the cached item table sends getFolder down its
                        // readFolderMessages branch, so the folder is read from the store rather
                        // than from an earlier view.
                        objEdbFolder.m_dtabItems = null;
                        ThreadParams p_threadPara = new ThreadParams(objEdbFolder);
                        p_FldItemsCnt = getFolder(p_threadPara, p_oGetparams);
                    }
                }

                obj2007FldCompletion.m_objFolderID = p_objFolderIds;
                obj2007FldCompletion.m_uiFolderItemsCnt = p_FldItemsCnt;
                // The completion is raised even when the folder was not found, so callers always
                // get an answer for the id they asked about, unless a stop was requested.
                if (eFolderItemsCompletion != null && !m_appVariables.isStopEventRaised)
                    this.eFolderItemsCompletion(obj2007FldCompletion);

                // The first stream object present, checked in the order file stream, VMDK, E01, is
                // excluded from finalization by the runtime.
                if (null != m_appVariables.m_objStream.m_objFileStream)
                    GC.SuppressFinalize(this.m_appVariables.m_objStream);
                else if (null != m_appVariables.m_objVMDKStream)
                    GC.SuppressFinalize(m_appVariables.m_objVMDKStream);
                else if (null != m_appVariables.m_objE01Stream)
                    GC.SuppressFinalize(m_appVariables.m_objE01Stream);
                


            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
                // Any exception discards the count and returns 0.
                return 0;
            }
            finally
            {

            }
            return p_FldItemsCnt;
        }

        /// <summary>
        /// Reads one folder's items without GetParams: no filter, no attachment filter, and the
        /// scan object from the last Scan decides which item types are raised.
        /// </summary>
        public UInt32 GetFolderItems(FolderID p_objFolderIds)
        {
            UInt32 dwCount = 0;
            {
                try
                {
                    dwCount = processFolderItems(p_objFolderIds, null);
                }
                catch (Exception ex)
                {
                    ObjectHolder.m_objLogFile.Error(ex.Message);
                    ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
                    return 0;
                }
                finally
                {

                }
            }
            return dwCount;
        }

        /// <summary>
        /// Looks up a folder object by mailbox and folder id, or returns null. For a public store
        /// only the first entry of hshEDBPublicFolder is searched and the mailbox id is ignored;
        /// for a private store the mailbox is found first and then its folder.
        /// </summary>
        private EdbFolder findFolder(string p_mailboxID, string p_folderID)
        {
            EdbFolder objEdbFolder = null;

            try
            {
                EDBPublicFolder oEdbPublicFolder = null;
                EdbMailbox objMailbox;

                if (m_appVariables.isPublicFolderScan)
                {
                    foreach (DictionaryEntry item in m_appVariables.hshEDBPublicFolder)
                    {
                        oEdbPublicFolder = (EDBPublicFolder)item.Value;
                        objEdbFolder = (EdbFolder)oEdbPublicFolder.PublicFolders[p_folderID];
                        // The loop ends after its first entry; Scan only ever stores the public
                        // store under key 0.
                        break;
                    }
                }
                else
                {
                    objMailbox = (EdbMailbox)m_appVariables.hshMailbox[p_mailboxID];
                    // When the mailbox lookup yields null, this member access throws; the catch
                    // logs it and null is returned.
                    objEdbFolder = (EdbFolder)objMailbox.MailBoxFolders[p_folderID];
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }

            return objEdbFolder;
        }

        /// <summary>
        /// Builds a TaskID from the first column of each row and fetches them all through
        /// GetTaskList, returning how many were raised. A stop request during the loop returns 0
        /// before anything is fetched.
        /// </summary>
        private UInt32 processMsgTask(DataTable p_messagesFound, string p_sMailboxId, string p_sFolderId, GetParams p_oGetParams)
        {
            UInt32 p_ItemCount = 0;
            TaskID[] p_objTaskId = null;
            object[] itemArray = null;
            int i = 0;

            try
            {
                if (m_appVariables.isStopEventRaised)
                    return p_ItemCount;

                // The array is sized to the row count; if the loop is stopped early the remaining
                // slots stay null, but the check after the loop returns before they are used.
                p_objTaskId = new TaskID[p_messagesFound.Rows.Count];
                foreach (DataRow dr in p_messagesFound.Rows)
                {
                    if (m_appVariables.isStopEventRaised)
                    {
                        break;
                    }
                    itemArray = null;
                    itemArray = dr.ItemArray;
                    // The first column of each row holds the item id used throughout this class.
                    p_objTaskId[i++] = new TaskID(m_ReaderGuid.ToString(), p_sMailboxId, p_sFolderId, itemArray[0].ToString());
                }

                if (m_appVariables.isStopEventRaised)
                    return p_ItemCount;

                p_ItemCount = GetTaskList(p_oGetParams, p_objTaskId);
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message + " [ProcessMsgMail :] ");
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }
            finally
            {
                p_objTaskId = null;
                itemArray = null;
            }

            return p_ItemCount;
        }

        /// <summary>
        /// Same as processMsgTask for journal items: ids from the first column, then
        /// GetJournalList.
        /// </summary>
        private UInt32 processMsgJournal(DataTable p_messagesFound, string p_sMailboxId, string p_sFolderId, GetParams p_oGetParams)
        {
            UInt32 p_ItemCount = 0;
            JournalID[] p_objJournalId = null;
            object[] itemArray = null;

            int i = 0;

            try
            {
                if (m_appVariables.isStopEventRaised)
                    return p_ItemCount;

                p_objJournalId = new JournalID[p_messagesFound.Rows.Count];
                foreach (DataRow dr in p_messagesFound.Rows)
                {
                    if (m_appVariables.isStopEventRaised)
                    {
                        break;
                    }

                    itemArray = null;
                    itemArray = dr.ItemArray;
                    // Journal ids take the same first-column value as every other item type.
                    p_objJournalId[i++] = new JournalID(m_ReaderGuid.ToString(), p_sMailboxId, p_sFolderId, itemArray[0].ToString());
                }

                if (m_appVariables.isStopEventRaised)
                    return p_ItemCount;

                p_ItemCount = GetJournalList(p_oGetParams, p_objJournalId);
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message + " [ProcessMsgMail :] ");
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }
            finally
            {
                p_objJournalId = null;
                itemArray = null;
            }

            return p_ItemCount;
        }


        /// <summary>
        /// Same as processMsgTask for sticky notes: ids from the first column, then GetNoteList.
        /// </summary>
        private UInt32 processMsgStickyNote(DataTable p_messagesFound, string p_sMailboxId, string p_sFolderId, GetParams p_oGetParams)
        {
            UInt32 p_ItemCount = 0;
            NoteID[] p_objNoteId = null;
            object[] itemArray = null;
            int i = 0;

            try
            {
                if (m_appVariables.isStopEventRaised)
                    return p_ItemCount;

                p_objNoteId = new NoteID[p_messagesFound.Rows.Count];
                foreach (DataRow dr in p_messagesFound.Rows)
                {
                    if (m_appVariables.isStopEventRaised)
                    {
                        break;
                    }
                    itemArray = null;
                    itemArray = dr.ItemArray;
                    p_objNoteId[i++] = new NoteID(m_ReaderGuid.ToString(), p_sMailboxId, p_sFolderId, itemArray[0].ToString());
                }

                if (m_appVariables.isStopEventRaised)
                    return p_ItemCount;
                p_ItemCount = GetNoteList(p_oGetParams, p_objNoteId);
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message + " [ProcessMsgMail :] ");
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }
            finally
            {
                p_objNoteId = null;
                itemArray = null;
            }
            return p_ItemCount;
        }

        /// <summary>
        /// Same as processMsgTask for appointments: ids from the first column, then
        /// GetCalendarList, which applies the calendar steps of readCalendar to each.
        /// </summary>
        private UInt32 processMsgCalendar(DataTable p_messagesFound, string p_sMailboxId, string p_sFolderId, GetParams p_oGetParams)
        {
            UInt32 p_ItemCount = 0;

            AppointmentID[] p_objCalendarId = null;
            object[] itemArray = null;
            int i = 0;

            try
            {
                if (m_appVariables.isStopEventRaised)
                    return p_ItemCount;

                p_objCalendarId = new AppointmentID[p_messagesFound.Rows.Count];
                foreach (DataRow dr in p_messagesFound.Rows)
                {
                    if (m_appVariables.isStopEventRaised)
                    {
                        break;
                    }

                    itemArray = null;
                    itemArray = dr.ItemArray;
                    p_objCalendarId[i++] = new AppointmentID(m_ReaderGuid.ToString(), p_sMailboxId, p_sFolderId, itemArray[0].ToString());
                }

                if (m_appVariables.isStopEventRaised)
                    return p_ItemCount;

                p_ItemCount = GetCalendarList(p_oGetParams, p_objCalendarId);
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message + " [ProcessMsgMail :] ");
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }
            finally
            {
                p_objCalendarId = null;
                itemArray = null;
            }

            return p_ItemCount;
        }

        /// <summary>
        /// Same as processMsgTask for contacts: ids from the first column, then GetContactList.
        /// </summary>
        private UInt32 processMsgContact(DataTable p_messagesFound, string p_sMailboxId, string p_sFolderId, GetParams p_oGetParams)
        {
            UInt32 p_ItemCount = 0;
            ContactID[] p_objContactId = null;
            object[] itemArray = null;
            int i = 0;

            try
            {
                if (m_appVariables.isStopEventRaised)
                    return p_ItemCount;

                p_objContactId = new ContactID[p_messagesFound.Rows.Count];
                foreach (DataRow dr in p_messagesFound.Rows)
                {
                    if (m_appVariables.isStopEventRaised)
                    {

                        break;
                    }

                    itemArray = null;
                    itemArray = dr.ItemArray;
                    p_objContactId[i++] = new ContactID(m_ReaderGuid.ToString(), p_sMailboxId, p_sFolderId, itemArray[0].ToString());
                }

                if (m_appVariables.isStopEventRaised)
                    return p_ItemCount;

                p_ItemCount = GetContactList(p_oGetParams, p_objContactId);
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message + " [ProcessMsgMail :] ");
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }
            finally
            {
                p_objContactId = null;
                itemArray = null;
            }

            return p_ItemCount;
        }

        /// <summary>
        /// Builds a MailID for every row and fetches them, using the GetParams overload of
        /// GetMailList when parameters exist and the parameterless one otherwise; getFolder calls
        /// this for a cached folder with no container class.
        /// </summary>
        private UInt32 processMsgMail(DataTable p_messagesFound, string p_sMailboxId, string p_sFolderId, GetParams p_oGetParams)
        {
            UInt32 p_mailCount = 0;
            MailID[] objMailID = null;
            object[] itemArray = null;
            int i = 0;

            try
            {
                if (m_appVariables.isStopEventRaised)
                    return p_mailCount;

                objMailID = new MailID[p_messagesFound.Rows.Count];
                foreach (DataRow dr in p_messagesFound.Rows)
                {
                    if (m_appVariables.isStopEventRaised)
                    {
                        break;
                    }

                    itemArray = null;
                    itemArray = dr.ItemArray;
                    objMailID[i++] = new MailID(m_ReaderGuid.ToString(), p_sMailboxId, p_sFolderId, itemArray[0].ToString());
                }

                if (m_appVariables.isStopEventRaised)
                    return p_mailCount;
                // The two overloads differ in filtering and in whether EML files are written, as
                // set out in readMail.
                if (p_oGetParams != null)
                    p_mailCount = GetMailList(p_oGetParams, objMailID);
                else
                    p_mailCount = GetMailList(objMailID);
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message + " [ProcessMsgMail :] ");
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }
            finally
            {
                objMailID = null;
                itemArray = null;
            }

            return p_mailCount;
        }
        /// <summary>
        /// Sorts a folder's rows into id lists by their Type column and fetches each list through
        /// its Get*List method, returning the summed number of items raised. Each list is created
        /// on first use. Without GetParams only mail ids are fetched and the other lists are
        /// dropped.
        /// </summary>
        private UInt32 ProcessMsgItems(DataTable p_messagesFound, string p_sMailboxId, string p_sFolderId, GetParams p_oGetParams)
        {
            UInt32 p_mailCount = 0;

            AppointmentID objCalendarID = null;
            MailID objMailID = null;
            ContactID objContactID = null;
            TaskID objTaskID = null;
            NoteID objNoteID = null;
            JournalID objJournalID = null;
            DistributionListID objDistributionListID=null;
            System.Collections.Generic.List<MailID> objMailIDs = null;
            System.Collections.Generic.List<AppointmentID> objCalendarIDs = null;
            System.Collections.Generic.List<ContactID> objContactIDs = null;
            System.Collections.Generic.List<TaskID> objTaskIDs = null;
            System.Collections.Generic.List<NoteID> objNoteIDs = null;
            System.Collections.Generic.List<JournalID> objJournalIDs = null;
            System.Collections.Generic.List<DistributionListID> objDistributionListIDs=null;
            object[] itemArray = null;
            string itemType = null;

            try
            {
                if (m_appVariables.isStopEventRaised)
                    return p_mailCount;

                foreach (DataRow dr in p_messagesFound.Rows)
                {
                    if (m_appVariables.isStopEventRaised)
                    {
                        break;
                    }
                    
                    itemArray = null;
                    itemArray = dr.ItemArray;
                    // A Type cell holding DBNull makes this cast throw; the catch below logs it
                    // and the method returns 0, since no list has been fetched yet.
                    itemType = (string)dr["Type"];

                    // Matching is case-sensitive here, unlike readFolderMessages. Appointments and
                    // meetings go to calendar, Activity and Journal to journal, and every unlisted
                    // class, including IPM.Note, to mail. Each case ends with continue, which
                    // moves on to the next row.
                    switch (itemType)
                    {
                        case "IPM.Appointment":
                        case "IPM.Meeting":
                            {
                                if (null == objCalendarIDs)
                                    objCalendarIDs = new System.Collections.Generic.List<AppointmentID>();
                                objCalendarID = new AppointmentID(m_ReaderGuid.ToString(), p_sMailboxId, p_sFolderId, itemArray[0].ToString());
                                objCalendarIDs.Add(objCalendarID);
                                continue;
                            }
                        case "IPM.DistList":
                            {
                                if (null == objDistributionListIDs)
                                    objDistributionListIDs=new System.Collections.Generic.List<DistributionListID>();
                                objDistributionListID = new DistributionListID(m_ReaderGuid.ToString(), p_sMailboxId, p_sFolderId, itemArray[0].ToString());
                                objDistributionListIDs.Add(objDistributionListID);
                                continue;

                            }
                        case "IPM.Contact":
                            {
                                if (null == objContactIDs)
                                    objContactIDs = new System.Collections.Generic.List<ContactID>();
                                objContactID = new ContactID(m_ReaderGuid.ToString(), p_sMailboxId, p_sFolderId, itemArray[0].ToString());
                                objContactIDs.Add(objContactID);
                                continue;
                            }
                        case "IPM.Task":
                            {
                                if (null == objTaskIDs)
                                    objTaskIDs = new System.Collections.Generic.List<TaskID>();
                                objTaskID = new TaskID(m_ReaderGuid.ToString(), p_sMailboxId, p_sFolderId, itemArray[0].ToString());
                                objTaskIDs.Add(objTaskID);
                                continue;
                            }
                        case "IPM.Activity":
                        case "IPM.Journal":
                            {
                                if (null == objJournalIDs)
                                    objJournalIDs = new System.Collections.Generic.List<JournalID>();
                                objJournalID = new JournalID(m_ReaderGuid.ToString(), p_sMailboxId, p_sFolderId, itemArray[0].ToString());
                                objJournalIDs.Add(objJournalID);
                                continue;
                            }
                        case "IPM.StickyNote":
                            {
                                if (null == objNoteIDs)
                                    objNoteIDs = new System.Collections.Generic.List<NoteID>();
                                objNoteID = new NoteID(m_ReaderGuid.ToString(), p_sMailboxId, p_sFolderId, itemArray[0].ToString());
                                objNoteIDs.Add(objNoteID);
                                continue;
                            }
                        case "IPM.Note":
                            {
                                if (null == objMailIDs)
                                    objMailIDs = new System.Collections.Generic.List<MailID>();
                                objMailID = new MailID(m_ReaderGuid.ToString(), p_sMailboxId, p_sFolderId, itemArray[0].ToString());
                                objMailIDs.Add(objMailID);
                                continue;
                            }
                        default:
                            {
                                if (null == objMailIDs)
                                    objMailIDs = new System.Collections.Generic.List<MailID>();
                                objMailID = new MailID(m_ReaderGuid.ToString(), p_sMailboxId, p_sFolderId, itemArray[0].ToString());
                                objMailIDs.Add(objMailID);
                                continue;
                            }
                    }


                }

                if (m_appVariables.isStopEventRaised)
                    return p_mailCount;
                if (p_oGetParams != null)
                {
                    // The mail count is assigned rather than added, so it starts the sum; e.g. one
                    // note, one contact and two tasks, all found and handled, give 1 + 1 + 2 = 4.
                    if (null != objMailIDs)
                        p_mailCount = GetMailList(p_oGetParams, objMailIDs.ToArray());
                    if (null != objCalendarIDs)
                        p_mailCount += GetCalendarList(p_oGetParams, objCalendarIDs.ToArray());
                    if (null != objContactIDs)
                        p_mailCount += GetContactList(p_oGetParams, objContactIDs.ToArray());
                    // Distribution lists go through GetDistributionItemsList, which decodes them
                    // with the contact reader.
                    if (null != objDistributionListIDs)
                        p_mailCount +=GetDistributionItemsList(p_oGetParams,objDistributionListIDs.ToArray());
                    if (null != objTaskIDs)
                        p_mailCount += GetTaskList(p_oGetParams, objTaskIDs.ToArray());
                    if (null != objJournalIDs)
                        p_mailCount += GetJournalList(p_oGetParams, objJournalIDs.ToArray());
                    if (null != objNoteIDs)
                        p_mailCount += GetNoteList(p_oGetParams, objNoteIDs.ToArray());
                }
                else
                {
                    // Without GetParams only mails are fetched; appointments, contacts and other
                    // collected ids are not read.
                    if (null != objMailIDs)
                        p_mailCount = GetMailList(objMailIDs.ToArray());
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace );
            }
            finally
            {
                objMailIDs = null;
                itemArray = null;
            }

            return p_mailCount;
        }

        /// <summary>
        /// Reads one folder's items and returns the count raised. It first takes the attachment
        /// filter from the GetParams and, when an object filter is present, replaces the shared
        /// scan object with one built from that filter's item types; those flags then decide which
        /// item types later steps raise.
        /// </summary>
        private uint getFolder(object p_threadData, GetParams p_oGetParams)
        {
            ThreadParams threadParams = (ThreadParams)p_threadData;
            EdbFolder objEdbFolder = threadParams.edbFolder;

            UInt32 p_dwCount = 0;

            try
            {
                if (objEdbFolder != null)
                {
                    SysReader2CommanMethods oMethods = new SysReader2CommanMethods();
                    scanObject oScanObject = new scanObject();

                    m_AttachFilter = null;
                    if (null != p_oGetParams)
                        m_AttachFilter = p_oGetParams.AttachFilter;


                    if (null != p_oGetParams && p_oGetParams.ObjectFilter != null)
                    {
                        oMethods.GetScanObject(p_oGetParams.ObjectFilter.ObjChkItemType, ref oScanObject);
                        // This replaces the scan object Scan set up, so the item types chosen here
                        // also apply to later folder reads on this reader.
                        m_appVariables.m_oScanObject = oScanObject;
                    }
                    oMethods = null;

                    if (m_appVariables.isStopEventRaised)
                        return p_dwCount;
                    // A folder whose item table is already loaded is dispatched from that table
                    // instead of being read again.
                    if (null != objEdbFolder.m_dtabItems && null != objEdbFolder.m_dtabItems.Rows && objEdbFolder.m_dtabItems.Rows.Count > 0)
                    {
                        //Item Scaned before..
                        string sContClass = objEdbFolder.strContainerClass;

                        // A folder with a container class is dispatched per row by item type; one
                        // without is treated as mail only, and only when the scan object allows
                        // mail.
                        if (!String.IsNullOrEmpty(sContClass))
                        {
                            p_dwCount = ProcessMsgItems(objEdbFolder.m_dtabItems, objEdbFolder.strMailboxId, objEdbFolder.strFolderID, p_oGetParams);
                        }
                        else
                        {
                            if (null != m_appVariables.m_oScanObject && m_appVariables.m_oScanObject.m_bMail)
                                p_dwCount = processMsgMail(objEdbFolder.m_dtabItems, objEdbFolder.strMailboxId, objEdbFolder.strFolderID, p_oGetParams);
                        }
                    }
                    else
                    {
                        // In Generate mode the shared EML flag is switched on before reading;
                        // nothing here switches it off again.
                        if (null != p_oGetParams)
                            if ((p_oGetParams.EnumMode).Equals(Mode.Generate))
                                m_appVariables.m_generateEmlFile = true;

                        // A new ThreadParams carries the GetParams to readFolderMessages, which
                        // reads them from objGetParams.
                        ThreadParams td = new ThreadParams(objEdbFolder);
                        if (null != p_oGetParams)
                            td.objGetParams = p_oGetParams;
                        p_dwCount = readFolderMessages(td);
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
            }
            return p_dwCount;
        }

        /// <summary>
        /// Reads a message back from a saved offset: the offset's table name is mapped to a table
        /// number, the table object is fetched, given a fresh MsgParam, and asked to read the
        /// message. A table name missing from the map makes the cast to int throw; the catch logs
        /// it.
        /// </summary>
        private void getMessageFromOffset(EdbMessageOffset f_edbMsgOffset, string f_messageId)
        {
            try
            {
                if (m_appVariables.isStopEventRaised)
                    return;
                int tableNumber = (int)m_appVariables.m_hshTabNameMap[f_edbMsgOffset.m_TableName];

                EdbTable edbTable = (EdbTable)m_appVariables.m_hshEDBTable[tableNumber];

                MsgParam objMsgParam = new MsgParam();

                // The table receives a new MsgParam before each read so no parameters carry over
                // from the previous message.
                edbTable.m_objParam = objMsgParam;
                if (edbTable != null)
                    edbTable.getMessageFromOffset(f_edbMsgOffset);
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }
            finally
            {

            }
        }

        #endregion
        #region Public Interface Functions
        /// <summary>
        /// Returns the same tag that Serialize writes first.
        /// </summary>
        public string GetReaderSubType()
        {
            return "2007";
        }

        public Guid GetReaderGuid()
        {
            return m_ReaderGuid;
        }


        /// <summary>
        /// Catalogs the store before any folder items are read. An advanced scan hands the work to
        /// the helper and then walks the folders with counting; a quick scan reads the catalog,
        /// Mailbox and Folders tables, optionally loads a CSV field mapping, and walks the folders
        /// raising mailbox and folder events. Returns true on success and false on any logged
        /// failure.
        /// </summary>
        public Boolean Scan(ScanParams p_objScanParams)
        {
            // This runs before the try, so a null ScanParams throws out of Scan instead of
            // returning false.
            m_appVariables.m_SkipSystemFolder = p_objScanParams.m_bSkipSystemFolders;
            bool rtVal = false;
            SysReader2CommanMethods oMethod = null;
            scanObject oScanObject = null;

            try
            {
                ObjectHolder.m_objLogFile.Info("Scan->Start");
                {
                    // Output files need a destination, so the scan stops here with false when none
                    // was set.
                    if (string.IsNullOrEmpty(m_strDestFolderPath))
                        return false;
                }

                m_AttachFilter = null;
                if (null != p_objScanParams.m_objGetParams)
                    m_AttachFilter = p_objScanParams.m_objGetParams.AttachFilter;
                m_appVariables.m_strEdbPath = m_strEdbPath;
                // The thread-pool size is only copied into the shared variables here.
                m_appVariables.m_totalNumThreads = p_objScanParams.m_iNumOfThreadsInPool;

                oMethod = new SysReader2CommanMethods();
                oScanObject = new scanObject();
                // The requested item types become the scan object's flags; readFolderMessages
                // skips every row whose type flag is off.
                oMethod.GetScanObject(p_objScanParams.m_ObjScanObjectList, ref oScanObject);
                m_appVariables.m_oScanObject = oScanObject;
                oMethod = null;

                // Generate mode makes later folder reads write an EML file for each mail.
                if (p_objScanParams.m_objMode == Mode.Generate)
                    m_appVariables.m_generateEmlFile = true;

                if (!string.IsNullOrEmpty(m_appVariables.m_strEdbPath))
                {
                    System.IO.FileInfo fi = new System.IO.FileInfo(m_appVariables.m_strEdbPath);
                    // The length is divided by 1024 cubed, so the logged figure is the size in
                    // whole gibibytes; e.g. 5,368,709,120 bytes log as 5 and 900,000,000 bytes as
                    // 0.
                    long lenKB = fi.Length / (1024 * 1024 * 1024);

                    ObjectHolder.m_objLogFile.Error("Exchange version : 2007");
                    ObjectHolder.m_objLogFile.Error("File Size : " + lenKB);
                    if (lenKB >= 0)
                        m_appVariables.m_bIsLargeFile = true;
                }

                

                if (p_objScanParams.m_objScanType == ScanType.AdvancedScan)
                {
                    // Both advanced-scan flags are set before the helper runs; the in-progress
                    // flag makes readFolderMessages report each folder's row count, and the other
                    // marks the session for DeSerialize and raiseFolderEvent.
                    m_appVariables.m_bIsAdvanceScanInProgress = true;
                    m_appVariables.m_bIsAdvanceScan = true;
                    // The helper's progress updates are forwarded to eGetPercentage through
                    // EdbEngine_UpdateScanStatus.
                    m_appVariables.m_objHelper.updateScanStatus += new EdbHelper.ScanStatusUpdateHandler(EdbEngine_UpdateScanStatus);
                    //Process Advance scan for all item types.

                    if (m_appVariables.m_objHelper.ProcessAdvanceScan())
                    {
                        ObjectHolder.m_objLogFile.Info("Before folder operation in advance scan");
                        rtVal = true;
                        // After the helper succeeds, folders are walked with the advance-scan
                        // flag, which counts them first so progress can be reported per folder.
                        readMailboxFolders(m_appVariables.isPublicFolderScan, true, false, null);

                        if (eGetPercentage != null)
                            eGetPercentage(100);

                        System.GC.Collect();
                    }
                    else
                    {
                        rtVal = false;
                    }

                    // The in-progress flag is cleared whether the helper succeeded or not, unless
                    // an exception skipped this line.
                    m_appVariables.m_bIsAdvanceScanInProgress = false;
                }
                else
                {
                    // The quick scan starts from the catalog table MSysObjects, whose root page is
                    // fixed at 24 here; the lookups below use the table-name map that this read
                    // fills.
                    EdbTable edbTable = new EdbTable(m_appVariables);
                    edbTable.m_strTableName = "MSysObjects";
                    edbTable.m_i32RootPgNo = 24;

                    edbTable.ReadTable(true);

                    if (eGetPercentage != null)
                        eGetPercentage(40);
                    // A store without a Mailbox table is read as a public-folder store.
                    if (!m_appVariables.m_hshTabNameMap.ContainsKey("Mailbox"))
                        m_appVariables.isPublicFolderScan = true;
                    else
                        m_appVariables.isPublicFolderScan = false;

                    if (m_appVariables.isPublicFolderScan)
                    {
                        EDBPublicFolder objPF = new EDBPublicFolder(m_appVariables);
                        // Key 0 is where GetAllMailBoxes, findFolder, readMailboxFolders and
                        // getTotalFolderCount look for the public store.
                        m_appVariables.hshEDBPublicFolder[0] = objPF;
                    }

                    if (!m_appVariables.isPublicFolderScan)
                    {
                        if (m_appVariables.m_hshTabNameMap.ContainsKey("Mailbox"))
                        {
                            // The Mailbox table is read through the catalog's name-to-number map;
                            // the mailbox count in hshMailbox is logged once it returns.
                            int tableNumber = (int)m_appVariables.m_hshTabNameMap["Mailbox"];

                            if (m_appVariables.m_hshEDBTable.ContainsKey(tableNumber))
                            {
                                EdbTable mbxTable;
                                mbxTable = (EdbTable)m_appVariables.m_hshEDBTable[tableNumber];
                                mbxTable.ReadTable(true);
                            }
                        }
                        else
                        {
                            throw new EdbException((uint)ExchangeErrors.EDB_MAILBOX_REPOS, "Could find Mailbox repository");
                        }

                        if (m_appVariables.hshMailbox.Count == 0)
                            ObjectHolder.m_objLogFile.Error("No Mailboxes found");
                        else
                            ObjectHolder.m_objLogFile.Error("Mailboxes " + m_appVariables.hshMailbox.Count.ToString());
                    }

                    if (eGetPercentage != null)
                        eGetPercentage(60);
                    // When the ReadFromCSV setting is true, a CSV beside the EDB file fills three
                    // field mappings. A missing setting converts to false. The path drops four
                    // characters at the last dot and adds .CSV, e.g. D:\db\priv1.edb gives
                    // D:\db\priv1.CSV.
                    string hashKey = "";
                    StreamReader readFile = null;
                    try
                    {
                        bool isEnabled = Convert.ToBoolean(ConfigurationManager.AppSettings.Get("ReadFromCSV"));
                        if (isEnabled)
                        {
                            hashKey = m_appVariables.m_strEdbPath; //pass in EDB ptah
                            hashKey = hashKey.Remove(hashKey.LastIndexOf("."), 4);
                            hashKey += ".CSV";
                            
                            if (File.Exists(hashKey))
                            {
                                readFile = new StreamReader(hashKey);

                                while (!readFile.EndOfStream)
                                {
                                    string line = readFile.ReadLine();
                                    // Each line needs at least three comma-separated fields: the
                                    // first two, in upper case, become keys mapped to the third,
                                    // and the second is also mapped to the first. A short line
                                    // throws, the error is logged, and the lines read so far stay
                                    // loaded.
                                    string[] baelments = line.Split(',');

                                    m_appVariables.fromFieldMapping_1.Add(baelments[0].ToUpper(), baelments[2]);
                                    m_appVariables.fromFieldMapping_2.Add(baelments[1].ToUpper(), baelments[2]);
                                    m_appVariables.fromFieldMapping_3.Add(baelments[1].ToUpper(), baelments[0]);
                                }
                            } 
                        }
                    }
                    catch (Exception ex2)
                    {
                        ObjectHolder.m_objLogFile.Error(ex2.Message);
                        ObjectHolder.m_objLogFile.Error(ex2.StackTrace.ToString());
                    }
                    finally
                    {
                        // The reader is closed in every case, including when a line fails partway.
                        if (hashKey != null)
                            hashKey = null;
                        if (readFile != null)
                        {
                            readFile.Close();
                            readFile.Dispose();
                        }
                    }
                    if (m_appVariables.m_hshTabNameMap.ContainsKey("Folders"))
                    {
                        // Reading the Folders table fills the folder objects that the walk below
                        // uses; without that table the scan throws, the catch logs it and Scan
                        // returns false.
                        int tableNumber = (int)m_appVariables.m_hshTabNameMap["Folders"];

                        if (m_appVariables.m_hshEDBTable.ContainsKey(tableNumber))
                        {
                            EdbTable folderTable;
                            folderTable = (EdbTable)m_appVariables.m_hshEDBTable[tableNumber];
                            folderTable.ReadTable(true);
                        }
                    }
                    else
                    {
                        throw new EdbException((uint)ExchangeErrors.EDB_FOLDER_REPOS, "Could find Folder repository");
                    }
                    // Empty mailboxes are dropped before the walk, so no event is raised for them.
                    m_appVariables.m_objHelper.RemoveEmptyMailbox();

                    // The walk raises mailbox and folder events; the deserialize flag is off so
                    // every mailbox is visited.
                    readMailboxFolders(m_appVariables.isPublicFolderScan, false, false, null);
                    
                    if (eGetPercentage != null)
                        eGetPercentage(100);
                    rtVal = true;
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
                rtVal = false;
            }
            finally
            {
            }
            return rtVal;
        }

        /// <summary>
        /// Walks the folder trees and raises folder events. For a public store it raises the store
        /// as a mailbox and walks its two root folders; for a private store it walks every mailbox,
        /// or only those named in the MailboxName setting, or only p_mailboxKey on a deserialize
        /// call. With the advance-scan flag the folders are counted first.
        /// </summary>
        public void readMailboxFolders(bool p_isPublicStore, bool p_isAdvanceScan, bool p_isDeserializeCall, string p_mailboxKey)
        {
            EDBPublicFolder oPF = null;

            TORTEZA.SysMessagingItems.Mailbox oMailbox = null;
            EdbFolder objNode = null;
            EdbFolder objIpmFolder= null;
            try
            {
                if (m_appVariables.isStopEventRaised)
                    return;

                if (p_isAdvanceScan)
                {
                    //Count the total number of folders in the folder repository
                    getTotalFolderCount(p_isPublicStore);
                }

                if (p_isPublicStore)
                {
                    try
                    {
                        ObjectHolder.m_objLogFile.Error("Reading Public Folders 2007");
                        oPF = (EDBPublicFolder)m_appVariables.hshEDBPublicFolder[0];

                        if (oPF != null)
                        {
                            if (m_appVariables.isStopEventRaised)
                                return;

                            // On a deserialize call the mailbox was reported before, so its event
                            // is not raised again.
                            if (!p_isDeserializeCall)
                            {
                                if (eGetMailbox != null)
                                {
                                    oMailbox = new TORTEZA.SysMessagingItems.Mailbox(new TORTEZA.SysMessagingItems.MailboxID(m_ReaderGuid.ToString(), oPF.strPublicFolderId), oPF.Name);
                                    oMailbox.m_isPublicStore = true;
                                    eGetMailbox(oMailbox);
                                }
                            }

                            // The two fixed folder ids are the roots the log calls the IPM and
                            // NON_IPM folders; a missing root is logged and skipped.
                            if (!oPF.PublicFolders.Contains("0100000000000006"))
                            {
                                ObjectHolder.m_objLogFile.Info("IPM Folder not found.");
                            }
                            if (!oPF.PublicFolders.Contains("0100000000000009"))
                            {
                                ObjectHolder.m_objLogFile.Info("NON_IPM Folder not found.");
                            }

                            if (oPF.PublicFolders.Contains("0100000000000006"))
                            {
                                objNode = (EdbFolder)oPF.PublicFolders["0100000000000006"];
                                // Root paths take the form \\store\folder, e.g. store PF and
                                // folder Root give \\PF\Root; children append \name in the
                                // recursion.
                                objNode.FolderPath = "\\\\" + oPF.Name + "\\" + objNode.strFolderName;

                                // The root's parent id is the store id itself, since it has no
                                // parent folder.
                                raiseFolderEvent(objNode, oPF.strPublicFolderId, oPF.Name, oPF.strPublicFolderId);

                                addSubNodesForPublicFolders(objNode.FolderPath, ref objNode.alistSubFolderIds, objNode.strFolderID, ref oPF, p_isAdvanceScan);
                            }

                            if (oPF.PublicFolders.Contains("0100000000000009"))
                            {
                                objNode = (EdbFolder)oPF.PublicFolders["0100000000000009"];
                                ObjectHolder.m_objLogFile.Error("Completed Reading Folders 1");
                                objNode.FolderPath = "\\\\" + oPF.Name + "\\" + objNode.strFolderName;

                                raiseFolderEvent(objNode, oPF.strPublicFolderId, oPF.Name, oPF.strPublicFolderId);

                                addSubNodesForPublicFolders(objNode.FolderPath, ref objNode.alistSubFolderIds, objNode.strFolderID, ref oPF, p_isAdvanceScan);
                            }
                        }
                        ObjectHolder.m_objLogFile.Error("Completed Reading Folders 2");
                    }
                    catch (Exception ex1)
                    {
                        ObjectHolder.m_objLogFile.Error(ex1.Message);
                        ObjectHolder.m_objLogFile.Error(ex1.StackTrace.ToString());
                    }
                }
                else
                {
                    string[] files = null;
                    //Scan what is specified in config setting "MailboxName"
                    try
                    {
                        // MailboxName is a comma-separated list of mailbox names, matched
                        // case-insensitively. Entries are not trimmed, so "Sales, Support"
                        // compares the second name with its leading space; a setting that cannot
                        // be read leaves files null and every mailbox is walked.
                        String folderPath = System.Configuration.ConfigurationManager.AppSettings.Get("MailboxName");

                        if (!string.IsNullOrEmpty(folderPath))
                            files = folderPath.Split(',');
                    }
                    catch (Exception ex) { };

                    if (!p_isDeserializeCall)
                    {
                        if (files != null)
                        {
                            foreach (string file in files)
                            {
                                // A mailbox named twice in the setting is walked twice.
                                foreach (object key in m_appVariables.hshMailbox.Keys)
                                {
                                    string key1 = (string)key;
                                    EdbMailbox mailBox = (EdbMailbox)m_appVariables.hshMailbox[key1];

                                    if (mailBox.strMailBoxName.Equals(file, StringComparison.OrdinalIgnoreCase))
                                        readPrivateStoreMailbox(key1, p_isAdvanceScan, p_isDeserializeCall);
                                }
                            }
                        }
                        else
                        {
                            foreach (object key in m_appVariables.hshMailbox.Keys)
                            {
                                string key1 = (string)key;
                                readPrivateStoreMailbox(key1, p_isAdvanceScan, p_isDeserializeCall);
                            }
                        }
                    }
                    else
                    {
                        // On a deserialize call only the given key is walked; GetAllFolders passes
                        // the mailbox id here.
                        readPrivateStoreMailbox(p_mailboxKey, p_isAdvanceScan, p_isDeserializeCall);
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
                oPF = null;
                oMailbox = null;
                objNode = null;
                objIpmFolder = null;
            }
        }

        /// <summary>
        /// Raises one private mailbox and walks its top-level folders, building paths from a
        /// cleaned mailbox name. Mailboxes whose names contain "/o" are skipped entirely; any name
        /// containing "/ou" also contains "/o".
        /// </summary>
        private void readPrivateStoreMailbox(string key, bool p_isAdvanceScan, bool p_isDeserializeCall)
        {
            try
            {
                // The mailbox comes from hshMailbox by its key, as filled during the quick scan.
                EdbMailbox mailBox = (EdbMailbox)m_appVariables.hshMailbox[key];

                if (m_appVariables.isStopEventRaised)
                    return;

                if (!p_isDeserializeCall)
                {
                    if (eGetMailbox != null)
                    {
                        // The check here uses the raw name, while the walk below uses the cleaned
                        // name; both exclude names containing "/o".
                        if (!mailBox.strMailBoxName.Contains("/o") && !mailBox.strMailBoxName.Contains("/ou"))
                        {
                            TORTEZA.SysMessagingItems.Mailbox oMailbox;
                            oMailbox = new TORTEZA.SysMessagingItems.Mailbox(new TORTEZA.SysMessagingItems.MailboxID(m_ReaderGuid.ToString(), mailBox.strMailBoxId), mailBox.strMailBoxName);
                            eGetMailbox(oMailbox);
                        }
                    }
                }

                string mailBoxName;

                // A name holding a NUL has its last character removed, then it is trimmed, e.g.
                // "Sales\0" becomes "Sales".
                if (mailBox.strMailBoxName.Contains("\0"))
                {
                    mailBoxName = mailBox.strMailBoxName.Remove(mailBox.strMailBoxName.Length - 1);
                }
                else
                    mailBoxName = mailBox.strMailBoxName;

                mailBoxName = mailBoxName.Trim();

                if (!mailBoxName.Contains("/o") && !mailBoxName.Contains("/ou"))
                {
                    if (mailBox.alistSubFolderIds.Count != 0)
                    {
                        // Top-level folders are listed by id in alistSubFolderIds; ids with no
                        // matching folder object are skipped.
                        for (int i = 0; i < mailBox.alistSubFolderIds.Count; i++)
                        {
                            EdbFolder objNode = (EdbFolder)mailBox.MailBoxFolders[mailBox.alistSubFolderIds[i].ToString()];

                            if (objNode != null)
                            {
                                // Top-level paths are \\mailbox\folder, e.g. \\Sales\Inbox; deeper
                                // folders get \name appended in addSubNodes.
                                objNode.FolderPath = "\\\\" + mailBoxName + "\\" + objNode.strFolderName;

                                raiseFolderEvent(objNode, mailBox.strMailBoxId, mailBox.strMailBoxName, mailBox.strMailBoxId);

                                addSubNodes(objNode.FolderPath, ref objNode.alistSubFolderIds,
                                    mailBoxName, objNode.strFolderID, ref mailBox, p_isAdvanceScan);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }
        }

        /// <summary>
        /// Counts folders into m_totalFoldersInEDB ahead of an advanced scan. A public store is
        /// counted only when both root folders exist, adding both roots and all their descendants;
        /// a private store adds each mailbox's top-level folders and their descendants. Every
        /// exception is swallowed, so a failed count simply stays lower.
        /// </summary>
        public void getTotalFolderCount(bool p_isPublicStore)
        {
            try
            {
                if (p_isPublicStore)
                {
                    try
                    {
                        EDBPublicFolder oPF = (EDBPublicFolder)m_appVariables.hshEDBPublicFolder[0];

                        if (oPF != null)
                        {
                            // With either root missing the method returns without counting,
                            // leaving the total as it was.
                            if (!oPF.PublicFolders.Contains("0100000000000006"))
                                return;
                            if (!oPF.PublicFolders.Contains("0100000000000009"))
                                return;

                            EdbFolder objIPMNode = (EdbFolder)oPF.PublicFolders["0100000000000006"];
                            EdbFolder objNonIPMNode = (EdbFolder)oPF.PublicFolders["0100000000000009"];

                            // One increment for each of the two roots, then their descendants.
                            m_totalFoldersInEDB++;
                            m_totalFoldersInEDB++;
                            addSubNodesForPublicFolders(ref objIPMNode.alistSubFolderIds, ref oPF);
                            addSubNodesForPublicFolders(ref objNonIPMNode.alistSubFolderIds, ref oPF);
                        }
                    }
                    catch
                    {
                    }
                }
                else
                {
                    // The stop check ends the count between mailboxes; an exception in one mailbox
                    // is ignored and counting moves on to the next.
                    foreach (object key in m_appVariables.hshMailbox.Keys)
                    {
                        if (m_appVariables.isStopEventRaised)
                        {
                            break;
                        }

                        string key1 = (string)key;
                        EdbMailbox mailBox = (EdbMailbox)m_appVariables.hshMailbox[key1];

                        try
                        {

                            if (mailBox.alistSubFolderIds.Count != 0)
                            {
                                for (int i = 0; i < mailBox.alistSubFolderIds.Count; i++)
                                {
                                    EdbFolder objNode = (EdbFolder)mailBox.MailBoxFolders[mailBox.alistSubFolderIds[i].ToString()];

                                    if (objNode != null)
                                    {
                                        m_totalFoldersInEDB++;
                                        addSubNodes(ref objNode.alistSubFolderIds, ref mailBox);
                                    }
                                }
                            }
                        }
                        catch
                        {

                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Adds every public folder below the given ids to m_totalFoldersInEDB, depth-first. Ids
        /// without a folder in the store are skipped; an exception for one id is ignored and
        /// counting moves on; a stop request returns at once.
        /// </summary>
        public void addSubNodesForPublicFolders(ref System.Collections.ArrayList p_alistSubNodeIds, ref EDBPublicFolder p_objMailbox)
        {
            for (int i = 0; i < p_alistSubNodeIds.Count; i++)
            {
                try
                {
                    if (m_appVariables.isStopEventRaised)
                        return;

                    if (p_objMailbox.PublicFolders.Contains(p_alistSubNodeIds[i].ToString()))
                    {
                        {
                            // The id is checked as a string but looked up as stored, which finds
                            // the same entry when ids are stored as strings.
                            EdbFolder objNode = (EdbFolder)p_objMailbox.PublicFolders[p_alistSubNodeIds[i]];

                            if (objNode != null)
                            {
                                m_totalFoldersInEDB++;

                                // Recursion happens only for folders that have children; each call
                                // counts the folders one level below.
                                if (objNode.alistSubFolderIds.Count != 0)
                                    addSubNodesForPublicFolders(ref objNode.alistSubFolderIds, ref p_objMailbox);
                            }
                        }
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Private-store counterpart of the counting method above. The try surrounds the whole
        /// loop, so an exception ends counting at this level and in the callers' remaining siblings
        /// are counted by their own loops.
        /// </summary>
        public void addSubNodes(ref System.Collections.ArrayList p_alistSubNodeIds, ref EdbMailbox p_objMailbox)
        {
            try
            {
                for (int i = 0; i < p_alistSubNodeIds.Count; i++)
                {
                    {
                        if (m_appVariables.isStopEventRaised)
                        {
                            break;
                        }

                        if (p_objMailbox.MailBoxFolders.Contains(p_alistSubNodeIds[i].ToString()))
                        {
                            EdbFolder objNode = (EdbFolder)p_objMailbox.MailBoxFolders[p_alistSubNodeIds[i]];

                            if (objNode != null)
                            {
                                m_totalFoldersInEDB++;

                                // Each nested call counts one more level of the mailbox's tree.
                                if (objNode.alistSubFolderIds.Count != 0)
                                    addSubNodes(ref objNode.alistSubFolderIds, ref p_objMailbox);
                            }
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Raises folder events for every public folder below the given ids, depth-first and parent
        /// before children, building each path by appending \name to the parent's path. The parent
        /// id passed down is the folder just raised. An exception on one child is logged and the
        /// loop moves on to the next sibling.
        /// </summary>
        public void addSubNodesForPublicFolders(string p_currentFolderPath, ref System.Collections.ArrayList p_alistSubNodeIds,
            string p_parentFolderId, ref EDBPublicFolder p_objMailbox, bool p_isAdvanceScan)
        {
            ObjectHolder.m_objLogFile.Debug("Folder Count" + p_alistSubNodeIds.Count.ToString());
            ObjectHolder.m_objLogFile.Debug("Folder Path" + p_currentFolderPath);
            ObjectHolder.m_objLogFile.Debug("Mailbox" + p_objMailbox.PublicFolders.Count);
            for (int i = 0; i < p_alistSubNodeIds.Count; i++)
            {
                try
                {
                    if (m_appVariables.isStopEventRaised)
                        return;

                    if (p_objMailbox.PublicFolders.Contains(p_alistSubNodeIds[i].ToString()))
                    {
                        EdbFolder objNode = (EdbFolder)p_objMailbox.PublicFolders[p_alistSubNodeIds[i]];

                        if (objNode != null)
                        {
                            // e.g. parent \\PF\Root and child Archive give \\PF\Root\Archive.
                            objNode.FolderPath = p_currentFolderPath + "\\" + objNode.strFolderName;

                            // The event carries the store id and name as the mailbox, so public
                            // folders look like folders of one mailbox to consumers.
                            raiseFolderEvent(objNode, p_objMailbox.strPublicFolderId, p_objMailbox.Name, p_parentFolderId);

                            if (objNode.alistSubFolderIds.Count != 0)
                                addSubNodesForPublicFolders(objNode.FolderPath, ref objNode.alistSubFolderIds,
                                    objNode.strFolderID, ref p_objMailbox, p_isAdvanceScan);
                        }


                    }
                }
                catch (Exception ex1)
                {
                    ObjectHolder.m_objLogFile.Error(ex1.Message);
                    ObjectHolder.m_objLogFile.Error(ex1.StackTrace.ToString());
                }
            }
        }

        /// <summary>
        /// Private-store counterpart of the method above: raises folder events depth-first, parent
        /// before children, with paths built by appending \name. Here the try surrounds the whole
        /// loop, so an exception ends the remaining siblings at this level.
        /// </summary>
        public void addSubNodes(string p_currentFolderPath, ref System.Collections.ArrayList p_alistSubNodeIds,
            string mailBoxName, string p_parentFolderId, ref EdbMailbox p_objMailbox, bool p_isAdvanceScan)
        {
            try
            {
                ObjectHolder.m_objLogFile.Debug("Folder Count" + p_alistSubNodeIds.Count.ToString());
                ObjectHolder.m_objLogFile.Debug("Folder Path" + p_currentFolderPath);
                ObjectHolder.m_objLogFile.Debug("Mailbox" + p_objMailbox.strMailBoxName);
                for (int i = 0; i < p_alistSubNodeIds.Count; i++)
                {
                    {
                        if (m_appVariables.isStopEventRaised)
                        {
                            break;
                        }

                        if (p_objMailbox.MailBoxFolders.Contains(p_alistSubNodeIds[i].ToString()))
                        {
                            EdbFolder objNode = (EdbFolder)p_objMailbox.MailBoxFolders[p_alistSubNodeIds[i]];

                            if (objNode != null)
                            {
                                // e.g. parent \\Sales\Inbox and child Orders give
                                // \\Sales\Inbox\Orders.
                                objNode.FolderPath = p_currentFolderPath + "\\" + objNode.strFolderName;
                                raiseFolderEvent(objNode, p_objMailbox.strMailBoxId, p_objMailbox.strMailBoxName, p_parentFolderId);
                                if (objNode.alistSubFolderIds.Count != 0)
                                    addSubNodes(objNode.FolderPath, ref objNode.alistSubFolderIds,
                                        mailBoxName, objNode.strFolderID, ref p_objMailbox, p_isAdvanceScan);
                            }
                        }
                    }
                }
            }
            catch (Exception ex1)
            {
                ObjectHolder.m_objLogFile.Error(ex1.Message);
                ObjectHolder.m_objLogFile.Error(ex1.StackTrace.ToString());
            }
        }

        /// <summary>
        /// Reads one folder's messages for an advanced scan, stores a completion record for it
        /// under its folder id, raises that completion, and reports progress across the second half
        /// of the range.
        /// </summary>
        private void readFoldersForAdvanceScan(EdbFolder p_edbFolder)
        {
            ThreadParams p_threadPara = null;
            UInt32 p_FldMsgTotalCnt = 0;

            try
            {
                if (p_edbFolder != null)
                {
                    try
                    {
                        p_threadPara = new ThreadParams(p_edbFolder);
                        // During an advanced scan readFolderMessages returns the folder's row
                        // count rather than the number of items raised.
                        p_FldMsgTotalCnt = readFolderMessages(p_threadPara);

                        ClsFolderCompletion p_objFldComletion = new ClsFolderCompletion();
                        p_objFldComletion.m_objFolderID = new FolderID(m_ReaderGuid.ToString(), p_edbFolder.strMailboxId, p_edbFolder.strFolderID);
                        p_objFldComletion.m_uiFolderItemsCnt = p_FldMsgTotalCnt;

                        FolderID objFldId = p_objFldComletion.m_objFolderID as FolderID;

                        // The record is stored before its folder type is set; it holds the same
                        // FolderID object, so the type set below is seen through the stored entry
                        // too. The folder id is the key, so a folder read twice would collide
                        // here.
                        m_appVariables.m_HashFolderIdNdItemCount.Add(p_edbFolder.strFolderID, p_objFldComletion);

                        // Unlike SetFolderTypeInFolderID, IPF.Note maps to mail and every unknown
                        // class to a generic folder.
                        switch (p_edbFolder.strContainerClass)
                        {
                            case "IPF.Appointment":
                                objFldId.m_FolderType = (int)FolderType.Calendar;
                                break;
                            case "IPF.Contact":
                                objFldId.m_FolderType = (int)FolderType.Contacts;
                                break;
                            case "IPF.Journal":
                                objFldId.m_FolderType = (int)FolderType.Journal;
                                break;
                            case "IPF.StickyNote":
                                objFldId.m_FolderType = (int)FolderType.Notes;
                                break;
                            case "IPF.Task":
                                objFldId.m_FolderType = (int)FolderType.Tasks;
                                break;
                            case "IPF.Note":
                                objFldId.m_FolderType = (int)FolderType.Mail;
                                break;
                            default:
                                objFldId.m_FolderType = (int)FolderType.GenericFolder;
                                break;
                        }

                        if (eFolderItemsCompletion != null)
                            this.eFolderItemsCompletion(p_objFldComletion);

                        m_currentFolderCountInEDB++;
                        // Progress is 50 plus the finished share of 50, in integer arithmetic;
                        // e.g. 3 of 12 folders give 50 + 12 = 62, and 1 of 3 gives 50 + 16 = 66.
                        int per = (m_currentFolderCountInEDB * 50) / m_totalFoldersInEDB;
                        if (eGetPercentage != null)
                            eGetPercentage(50 + per);

                    }
                    catch (Exception ex1)
                    {
                        ObjectHolder.m_objLogFile.Error(ex1.Message);
                        ObjectHolder.m_objLogFile.Error(ex1.StackTrace.ToString());
                    }
                }
            }
            catch (Exception ex1)
            {
                ObjectHolder.m_objLogFile.Error(ex1.Message);
                ObjectHolder.m_objLogFile.Error(ex1.StackTrace.ToString());
            }
            finally
            {
                p_threadPara = null;
            }
        }

        /// <summary>
        /// Raises eGetFolder for one folder, with its id, mailbox, parent, name, system flag, path
        /// and a type from its container class. During an advanced scan it also re-raises the
        /// stored completion record for the folder, if one exists. Nothing is raised without an
        /// eGetFolder handler or after a stop request.
        /// </summary>
        private void raiseFolderEvent(EdbFolder p_edbFolder, string p_mailboxID, string p_mailboxName, string p_parentFolderId)
        {
            TORTEZA.SysMessagingItems.Folder folderObject = null;
            ClsFolderCompletion p_objFldCompletion = null;

            try
            {
                if (m_appVariables.isStopEventRaised)
                    return;

                if (eGetFolder != null)
                {
                    folderObject = new TORTEZA.SysMessagingItems.Folder(new TORTEZA.SysMessagingItems.FolderID(m_ReaderGuid.ToString(), p_mailboxID, p_edbFolder.strFolderID)
                        , p_mailboxName, p_parentFolderId, p_edbFolder.strFolderName, p_edbFolder.IsSystemFolder);//Set folder type as well

                    folderObject.m_folderPath = p_edbFolder.FolderPath;

                    // Both the folder and its id get the type; unknown container classes,
                    // including IPF.Note, become mail.
                    switch (p_edbFolder.strContainerClass)
                    {
                        case "IPF.Appointment":
                            folderObject.m_FolderType = TORTEZA.SysMessagingItems.FolderType.Calendar;
                            folderObject.m_objFolderID.m_FolderType = (int)FolderType.Calendar;
                            break;
                        case "IPF.Contact":
                            folderObject.m_FolderType = TORTEZA.SysMessagingItems.FolderType.Contacts;
                            folderObject.m_objFolderID.m_FolderType = (int)FolderType.Contacts;
                            break;
                        case "IPF.Journal":
                            folderObject.m_FolderType = TORTEZA.SysMessagingItems.FolderType.Journal;
                            folderObject.m_objFolderID.m_FolderType = (int)FolderType.Journal;
                            break;
                        case "IPF.StickyNote":
                            folderObject.m_FolderType = TORTEZA.SysMessagingItems.FolderType.Notes;
                            folderObject.m_objFolderID.m_FolderType = (int)FolderType.Notes;
                            break;
                        case "IPF.Task":
                            folderObject.m_FolderType = TORTEZA.SysMessagingItems.FolderType.Tasks;
                            folderObject.m_objFolderID.m_FolderType = (int)FolderType.Tasks;
                            break;
                        default:
                            folderObject.m_FolderType = TORTEZA.SysMessagingItems.FolderType.Mail;
                            folderObject.m_objFolderID.m_FolderType = (int)FolderType.Mail;
                            break;
                    }

                    this.eGetFolder(folderObject);

                    // Completion records exist only for folders read by readFoldersForAdvanceScan,
                    // and they are replayed only while the session is an advanced scan.
                    if (m_appVariables.m_HashFolderIdNdItemCount.ContainsKey(p_edbFolder.strFolderID))
                    {
                        if (m_appVariables.m_bIsAdvanceScan)
                        {
                            p_objFldCompletion = new ClsFolderCompletion();

                            // The stored record replaces the object created on the line before.
                            p_objFldCompletion = (ClsFolderCompletion)m_appVariables.m_HashFolderIdNdItemCount[p_edbFolder.strFolderID];

                            if (eFolderItemsCompletion != null)
                                this.eFolderItemsCompletion(p_objFldCompletion);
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
                folderObject = null;
                p_objFldCompletion = null;
            }

        }

        /// <summary>
        /// Passes an object on to eGetFolder handlers; an exception from a handler is logged.
        /// </summary>
        private void f_objFolderTab_eGetFolder(object p_obj)
        {
            try
            {
                if (this.eGetFolder != null)
                    this.eGetFolder(p_obj);
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
        }

        /// <summary>
        /// Passes an object on to eGetMailbox handlers unless a stop was requested; an exception
        /// from a handler is logged.
        /// </summary>
        private void f_objMailboxTab_eGetMailbox(object p_obj)
        {
            try
            {
                if (m_appVariables.isStopEventRaised)
                    return;
                if (this.eGetMailbox != null)
                    this.eGetMailbox(p_obj);
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }
        }

        /// <summary>
        /// Subscribed to the helper's scan-status event by Scan; forwards the percentage and
        /// swallows handler exceptions so the helper keeps running.
        /// </summary>
        internal void EdbEngine_UpdateScanStatus(int p_intPer)
        {
            try
            {
                if (this.eGetPercentage != null)
                    this.eGetPercentage(p_intPer);
            }
            catch { }
        }

        /// <summary>
        /// Gives a journal item its id from the reader GUID, mailbox, folder and message id, its
        /// folder path and folder type, then raises eventJournalFound when the scan object includes
        /// journals. Nothing is stamped without a handler.
        /// </summary>
        private void raiseJournalEvent(string p_mailboxID, string p_folderId, string p_messageID, JournalItem p_JournalItem, string p_folderPath, string p_containerClass)
        {
            try
            {
                if (m_appVariables.isStopEventRaised)
                    return;
                if (eventJournalFound != null)
                {
                    p_JournalItem.Journal_ID = new JournalID(m_ReaderGuid.ToString(), p_mailboxID, p_folderId, p_messageID);
                    p_JournalItem.FolderPath = p_folderPath;
                    FolderID objFolderID = p_JournalItem.Journal_ID.m_objFolderID;
                    // FolderID is a reference type, as its use with "as" elsewhere shows, so the
                    // type set through this local reaches the item's own folder id.
                    SetFolderTypeInFolderID(ref objFolderID, p_containerClass);


                    // A null scan object means no type was selected, so the item is not raised.
                    if ((null != m_appVariables.m_oScanObject) && m_appVariables.m_oScanObject.m_bJournal)
                        if (null != eventJournalFound)
                            eventJournalFound(p_JournalItem);
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }
        }

        /// <summary>
        /// Same as raiseJournalEvent for notes, gated by the scan object's note flag.
        /// </summary>
        private void raiseNoteEvent(string p_mailboxID, string p_folderId, string p_messageID, NoteItem p_NoteItem, string p_folderPath, string p_containerClass)
        {
            try
            {
                if (m_appVariables.isStopEventRaised)
                    return;
                if (eventNoteFound != null)
                {
                    p_NoteItem.Note_ID = new NoteID(m_ReaderGuid.ToString(), p_mailboxID, p_folderId, p_messageID);
                    p_NoteItem.FolderPath = p_folderPath;
                    FolderID objFolderID = p_NoteItem.Note_ID.m_objFolderID;
                    // The local points at the item's own FolderID, so the item receives the folder
                    // type.
                    SetFolderTypeInFolderID(ref objFolderID, p_containerClass);


                    if ((null != m_appVariables.m_oScanObject) && m_appVariables.m_oScanObject.m_bNote)
                        if (null != eventNoteFound)
                            eventNoteFound(p_NoteItem);
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }
        }

        /// <summary>
        /// Same as raiseJournalEvent for tasks, gated by the scan object's task flag.
        /// </summary>
        private void raiseTaskEvent(string p_mailboxID, string p_folderId, string p_messageID, TaskItem p_TaskItem, string p_folderPath, string p_containerClass)
        {
            try
            {
                if (m_appVariables.isStopEventRaised)
                    return;
                if (eventTaskFound != null)
                {
                    p_TaskItem.Task_ID = new TaskID(m_ReaderGuid.ToString(), p_mailboxID, p_folderId, p_messageID);
                    p_TaskItem.FolderPath = p_folderPath;
                    FolderID objFolderID = p_TaskItem.Task_ID.m_objFolderID;
                    SetFolderTypeInFolderID(ref objFolderID, p_containerClass);


                    if ((null != m_appVariables.m_oScanObject) && m_appVariables.m_oScanObject.m_bTask)
                        if (null != eventTaskFound)
                            eventTaskFound(p_TaskItem);
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }
        }

        /// <summary>
        /// Same as raiseJournalEvent for appointments, gated by the calendar flag; unlike
        /// readCalendar it applies no recurrence or time-zone step.
        /// </summary>
        private void raiseCalendarEvent(string p_mailboxID, string p_folderId, string p_messageID,
            AppointmentItem p_CalItem, string p_folderPath, string p_containerClass)
        {
            try
            {
                if (m_appVariables.isStopEventRaised)
                    return;
                if (eventCalendarFound != null)
                {
                    p_CalItem.Appointment_ID = new AppointmentID(m_ReaderGuid.ToString(), p_mailboxID, p_folderId, p_messageID);
                    p_CalItem.FolderPath = p_folderPath;
                    FolderID objFolderID = p_CalItem.Appointment_ID.m_objFolderID;
                    SetFolderTypeInFolderID(ref objFolderID, p_containerClass);


                    if ((null != m_appVariables.m_oScanObject) && m_appVariables.m_oScanObject.m_bCalendar)
                        if (null != eventCalendarFound)
                            eventCalendarFound(p_CalItem);
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }
        }

        /// <summary>
        /// Same as raiseJournalEvent for contacts, gated by the contact flag; the contact type
        /// names its path property FoldePath.
        /// </summary>
        private void raiseContactEvent(string p_mailboxID, string p_folderId, string p_messageID,
            ContactItem p_ContactItem, string p_folderPath, string p_containerClass)
        {
            try
            {
                if (m_appVariables.isStopEventRaised)
                    return;
                if (eventContactFound != null)
                {
                    p_ContactItem.Contact_ID = new ContactID(m_ReaderGuid.ToString(), p_mailboxID, p_folderId, p_messageID);
                    p_ContactItem.FoldePath = p_folderPath;
                    FolderID objFolderID = p_ContactItem.Contact_ID.m_objFolderID;
                    SetFolderTypeInFolderID(ref objFolderID, p_containerClass);


                    if ((null != m_appVariables.m_oScanObject) && m_appVariables.m_oScanObject.m_bContact)
                        if (null != eventContactFound)
                            eventContactFound(p_ContactItem);
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }
        }
        /// <summary>
        /// Same as raiseJournalEvent for distribution lists, gated by the scan object's
        /// distribution-list flag.
        /// </summary>
        private void raiseDistListEvent(string p_mailboxID, string p_folderId, string p_messageID,
            DistListItem p_ContactItem, string p_folderPath, string p_containerClass)
        {
            try
            {
                if (m_appVariables.isStopEventRaised)
                    return;
                if (eventDistListFound != null)
                {
                    p_ContactItem.DistList_ID = new DistributionListID(m_ReaderGuid.ToString(), p_mailboxID, p_folderId, p_messageID);
                    p_ContactItem.FolderPath = p_folderPath;
                    FolderID objFolderID = p_ContactItem.DistList_ID.m_objFolderID;
                    SetFolderTypeInFolderID(ref objFolderID, p_containerClass);


                    if ((null != m_appVariables.m_oScanObject) && m_appVariables.m_oScanObject.m_bDistList)
                        if (null != eventDistListFound)
                            eventDistListFound(p_ContactItem);
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }
        }

        /// <summary>
        /// Finishes a mail found during a folder read: writes its EML file when the shared flag is
        /// on, sets id, EML path, folder path, folder type and MD5, then raises eGetMail when mail
        /// is selected. With an email filter in the GetParams the mail is raised only if it passes;
        /// a filter exception is logged and the mail is not raised.
        /// </summary>
        private void raiseEmailEvent(string p_mailboxID, string p_folderId, string p_messageID, TORTEZA.SysMessagingItems.Mail p_emailItem, string p_emlFilePath, string p_folderPath, string p_containerClass, GetParams p_objGetParams)
        {
            TORTEZA.MessagingHelper.MailManipulator o = null;
            SysReader2CommanMethods oCommonMtds = null;
            bool p_dwCount = false;
            try
            {
                if (m_appVariables.isStopEventRaised)
                    return;

                if (null != p_emailItem)
                {
                    // The EML file is written before the id is assigned, using the path the caller
                    // built.
                    if (m_appVariables.m_generateEmlFile)
                    {
                        TORTEZA.MessagingHelper.MailManipulator objMailMan = new TORTEZA.MessagingHelper.MailManipulator();

                        if (null != p_emailItem)
                            objMailMan.convertEmailItemToEml(ref p_emailItem, p_emlFilePath, m_strDestFolderPath);
                    }

                    p_emailItem.m_objMailID = new TORTEZA.SysMessagingItems.MailID(m_ReaderGuid.ToString(), p_mailboxID, p_folderId, p_messageID);
                    p_emailItem.m_strEMLFilePath = p_emlFilePath;
                    p_emailItem.m_strFolderPath = p_folderPath;
                    FolderID objFolderID = p_emailItem.m_objMail_ID.m_objFolderID;
                    SetFolderTypeInFolderID(ref objFolderID, p_containerClass);

                    o = new TORTEZA.MessagingHelper.MailManipulator();

                    // The MD5 is taken after the id and paths are set on the mail.
                    if (null != p_emailItem)
                        p_emailItem.MD5 = o.GetMD5Value(p_emailItem);
                    o = null;

                    if (null != m_appVariables.m_oScanObject && m_appVariables.m_oScanObject.m_bMail)
                    {
                        try
                        {
                            // A filtered mail returns right after the filter, raised or not, so
                            // the unfiltered raise below is skipped.
                            if ((null != p_emailItem) && p_objGetParams != null && p_objGetParams.ObjectFilter != null && p_objGetParams.ObjectFilter.bIsEmailFilter)
                            {
                                oCommonMtds = new SysReader2CommanMethods();
                                oCommonMtds.applyFilter(ref p_dwCount, p_objGetParams, p_emailItem, MailItemType.Mail);
                                if (p_dwCount)
                                {
                                    if (eGetMail != null)
                                        eGetMail(p_emailItem);
                                }
                                return;
                            }

                            if (eGetMail != null)
                                eGetMail(p_emailItem);
                        }
                        catch (Exception ex)
                        {
                            ObjectHolder.m_objLogFile.Error(ex.Message + "[GetMail:ApplyFilter]");
                            ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
                            return;
                        }
                        finally
                        {
                            oCommonMtds = null;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }
        }

        /// <summary>
        /// Sets a folder id's type from a container class: appointments, contacts, journals, sticky
        /// notes and tasks map to their types, and anything else, including IPF.Note and null, maps
        /// to mail. A null folder id throws inside the try and is logged.
        /// </summary>
        private static void SetFolderTypeInFolderID(ref FolderID p_objFolderID, string p_containerClass)
        {
            try
            {
                switch (p_containerClass)
                {
                    case "IPF.Appointment":
                        p_objFolderID.m_FolderType = (int)FolderType.Calendar;
                        break;
                    case "IPF.Contact":
                        p_objFolderID.m_FolderType = (int)FolderType.Contacts;
                        break;
                    case "IPF.Journal":
                        p_objFolderID.m_FolderType = (int)FolderType.Journal;
                        break;
                    case "IPF.StickyNote":
                        p_objFolderID.m_FolderType = (int)FolderType.Notes;
                        break;
                    case "IPF.Task":
                        p_objFolderID.m_FolderType = (int)FolderType.Tasks;
                        break;
                    default:
                        p_objFolderID.m_FolderType = (int)FolderType.Mail;
                        break;
                }
                
            }
            catch(Exception e1)
            {
                ObjectHolder.m_objLogFile.Error(e1.Message);
                ObjectHolder.m_objLogFile.Error(e1.StackTrace.ToString());
            }
        }

        /// <summary>
        /// Reads a folder's rows from the store and processes each by its message class, returning
        /// how many were processed. A null table leaves the count at 0. The try has no catch, so an
        /// exception outside the per-row handling reaches the caller.
        /// </summary>
        private uint readFolderMessages(object p_threadDataObject)
        {
            UInt32 dwCount = 0;
            string itemType = null;
            int totalCount = 0;

            try
            {
                ObjectHolder.m_objLogFile.Info("enter  readFolderMessages");

                ThreadParams threadParams = (ThreadParams)p_threadDataObject;
                EdbFolder edbFolder = threadParams.edbFolder;
                GetParams p_oGetParams = threadParams.objGetParams;

                if (edbFolder != null)
                {
                    if (m_appVariables.isStopEventRaised)
                        return dwCount;
                    // GetFolderItems reads the folder's rows from the store; large-file mode
                    // clears the cached copy again at the end.
                    DataTable p_dtable = edbFolder.GetFolderItems();


                    if (p_dtable != null)
                        totalCount = p_dtable.Rows.Count;

                    if (p_dtable != null && p_dtable.Rows != null)
                    {
                        ObjectHolder.m_objLogFile.Info("Total Mails in Folder " + p_dtable.Rows.Count);
                        foreach (DataRow tempDtable in p_dtable.Rows)
                        {
                            bool retVal = false;
                            try
                            {
                                if (m_appVariables.isStopEventRaised)
                                {
                                    break;
                                }

                                object[] itemArray = tempDtable.ItemArray;
                                // Each row needs at least five columns; a shorter row throws, and
                                // the per-row catch logs it and moves on.
                                string p_messageID = itemArray[4].ToString();
                                // Rows whose first column, the item id, is null or empty are
                                // skipped without counting.
                                if (itemArray[0] != null && !string.IsNullOrEmpty(itemArray[0].ToString()))
                                {
                                    // A DBNull Type throws on this cast and the row is logged and
                                    // skipped; an empty Type is read as mail.
                                    itemType = (string)tempDtable["Type"];

                                    if (!string.IsNullOrEmpty(itemType))
                                    {
                                        // The class is compared in upper case, so ipm.note and
                                        // IPM.Note match alike; an unlisted class such as
                                        // IPM.Note.SMIME falls to the default and is read as mail.
                                        switch (itemType.ToUpper())
                                        {
                                            case "IPF.NOTE":
                                            case "IPM.NOTE":
                                            case "IPM.POST":
                                                {
                                                    // Each case checks its flag in the scan object
                                                    // first; a missing scan object or a cleared flag
                                                    // skips the row without counting it.
                                                    if (null == m_appVariables.m_oScanObject || !m_appVariables.m_oScanObject.m_bMail)
                                                        break;

                                                    retVal = processMail(edbFolder, tempDtable, p_oGetParams);
                                                    if (retVal)
                                                        dwCount++;
                                                }
                                                break;
                                            case "IPF.APPOINTMENT":
                                            case "IPM.APPOINTMENT":
                                            case "IPM.CONFIGURATION.CALENDAR":
                                                {
                                                    if (null == m_appVariables.m_oScanObject || !m_appVariables.m_oScanObject.m_bCalendar)
                                                        break;
                                                    retVal = processCalendar(edbFolder, tempDtable);
                                                    if (retVal)
                                                        dwCount++;
                                                }
                                                break;
                                            // Distribution lists share the contact path;
                                            // raiseGenericMsgEvent later separates them by the
                                            // decoded item's type.
                                            case "IPM.DISTLIST":
                                            case "IPF.CONTACT":
                                            case "IPM.CONTACT":
                                                {
                                                    if (null == m_appVariables.m_oScanObject || !m_appVariables.m_oScanObject.m_bContact)
                                                        break;
                                                    retVal = processContact(edbFolder, tempDtable);
                                                    if (retVal)
                                                        dwCount++;
                                                }
                                                break;
                                            case "IPF.STICKYNOTE":
                                            case "IPM.STICKYNOTE":
                                                {
                                                    if (null == m_appVariables.m_oScanObject || !m_appVariables.m_oScanObject.m_bNote)
                                                        break;
                                                    retVal = processStickyNote(edbFolder, tempDtable);
                                                    if (retVal)
                                                        dwCount++;
                                                }
                                                break;
                                            case "IPM.ACTIVITY":
                                            case "IPF.JOURNAL":
                                            case "IPM.JOURNAL":
                                                {
                                                    if (null == m_appVariables.m_oScanObject || !m_appVariables.m_oScanObject.m_bJournal)
                                                        break;
                                                    retVal = processJournal(edbFolder, tempDtable);
                                                    if (retVal)
                                                        dwCount++;
                                                }
                                                break;
                                            case "IPF.TASK":
                                            case "IPM.TASK":
                                                {
                                                    if (null == m_appVariables.m_oScanObject || !m_appVariables.m_oScanObject.m_bTask)
                                                        break;
                                                    retVal = processTask(edbFolder, tempDtable);
                                                    if (retVal)
                                                        dwCount++;
                                                }
                                                break;
                                            // These configuration classes are skipped without
                                            // counting.
                                            case "IPM.CONFIGURATION.AVAILABILITYOPTIONS":
                                            case "IPM.CONFIGURATION.WORKHOURS":
                                            case "IPM.CONFIGURATION.HOMETIMEZONE":
                                                {
                                                    //do nothing, these are system created messages on 2010 mailboxes
                                                    //they are neither calendar, nor contact, nor journal.
                                                    break;
                                                }
                                            default:
                                                {
                                                    if (null == m_appVariables.m_oScanObject || !m_appVariables.m_oScanObject.m_bMail)
                                                        break;
                                                    retVal = processMail(edbFolder, tempDtable, p_oGetParams);
                                                    if (retVal)
                                                        dwCount++;
                                                    break;
                                                }
                                        }
                                    }
                                    else
                                    {
                                        if (null != m_appVariables.m_oScanObject && m_appVariables.m_oScanObject.m_bMail)
                                        {
                                            retVal = processMail(edbFolder, tempDtable, p_oGetParams);
                                            if (retVal)
                                                dwCount++;
                                        }
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                ObjectHolder.m_objLogFile.Error(ex.Message);
                                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
                            }
                        }
                    }
                    // In large-file mode each folder commits the open transaction so the data read
                    // so far is written before the next folder.
                    if (m_appVariables.m_bIsLargeFile)
                    {
                        //Commit the transaction if it is a large file.
                        //This is to release the lock on the DB and reopen.
                        if (m_appVariables.dbManager != null)
                            m_appVariables.dbManager.CommitTransaction();
                    }
                    // During an advanced scan the count becomes the number of rows read, whatever
                    // the per-row results were.
                    if (m_appVariables.m_bIsAdvanceScanInProgress)
                        dwCount = Convert.ToUInt16(totalCount);

                    // In large-file mode the cached item table is emptied and dropped, so a later
                    // lookup in this folder rebuilds its view.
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
            ObjectHolder.m_objLogFile.Info("leave  readFolderMessages");
            return dwCount;
        }

        /// <summary>
        /// Decodes a journal row from its item array, unwraps embedded messages, raises attachment
        /// events with the current attachment filter, then raises the journal event and records the
        /// message offset. Returns true only when all steps ran; a stop request between steps
        /// returns false.
        /// </summary>
        private bool processJournal(EdbFolder p_edbFolder, object[] p_itemArray)
        {
            bool retVal = false;
            GenericMessageItem oItem = null;
            EdbMessageOffset p_edbMessageOffset = null;
            System.Collections.ArrayList oAttachmentOffset = null;

            try
            {
                if (p_edbFolder.GetJournal(p_itemArray, out oItem, out p_edbMessageOffset, out oAttachmentOffset))
                {
                    if (m_appVariables.isStopEventRaised)
                        return false;
                    if (null != oItem)
                        checkEmbededAttachment(ref oItem);
                    
                    if (oAttachmentOffset != null)
                    {
                        raiseAttachmentEventObj(oItem, p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_itemArray[0].ToString(), oAttachmentOffset, IPMClassType.IPM_ACTIVITY, m_AttachFilter);
                    }
                    
                    if (m_appVariables.isStopEventRaised)
                        return false;
                    raiseGenericMsgEvent(p_edbFolder, p_itemArray, string.Empty, oItem, p_edbMessageOffset, null);
                    retVal = true;
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }
            finally
            {

            }
            return retVal;
        }

        /// <summary>
        /// Row-based counterpart of the overload above, used by readFolderMessages; the steps and
        /// stop checks are the same, with the item id taken from the row's first column.
        /// </summary>
        private bool processJournal(EdbFolder p_edbFolder, DataRow p_DataRow)
        {
            bool retVal = false;
            GenericMessageItem oItem = null;
            EdbMessageOffset p_edbMessageOffset = null;
            System.Collections.ArrayList oAttachmentOffset = null;

            try
            {
                if (p_edbFolder.GetJournal(p_DataRow, out oItem, out p_edbMessageOffset, out oAttachmentOffset))
                {
                    if (m_appVariables.isStopEventRaised)
                        return false;
                    // Unwrapping first fills m_embededAttachmentOffset, which the attachment event
                    // method reads.
                    if (null != oItem)
                        checkEmbededAttachment(ref oItem);
                    
                    if (oAttachmentOffset != null)
                    {
                        // Attachment ids get the journal's class so later lookups know the owning
                        // item type.
                        raiseAttachmentEventObj(oItem, p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_DataRow.ItemArray[0].ToString(), oAttachmentOffset, IPMClassType.IPM_ACTIVITY, m_AttachFilter);
                    }
                    
                    if (m_appVariables.isStopEventRaised)
                        return false;
                    // Raises the journal event and stores the message offset under the item id.
                    raiseGenericMsgEvent(p_edbFolder, p_DataRow.ItemArray, string.Empty, oItem, p_edbMessageOffset, null);
                    retVal = true;
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }
            finally
            {
            }
            return retVal;
        }

        /// <summary>
        /// Sticky-note counterpart of processJournal for an item array.
        /// </summary>
        private bool processStickyNote(EdbFolder p_edbFolder, object[] p_itemArray)
        {
            bool retVal = false;
            GenericMessageItem oItem = null;
            EdbMessageOffset p_edbMessageOffset = null;
            System.Collections.ArrayList oAttachmentOffset = null;

            try
            {
                if (p_edbFolder.GetNote(p_itemArray, out oItem, out p_edbMessageOffset, out oAttachmentOffset))
                {
                    if (m_appVariables.isStopEventRaised)
                        return false;
                    if (null != oItem)
                        checkEmbededAttachment(ref oItem);
                    
                    if (oAttachmentOffset != null)
                    {
                        raiseAttachmentEventObj(oItem, p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_itemArray[0].ToString(), oAttachmentOffset, IPMClassType.IPM_STICKYNOTE, m_AttachFilter);
                    }
                    
                    if (m_appVariables.isStopEventRaised)
                        return false;
                    raiseGenericMsgEvent(p_edbFolder, p_itemArray, string.Empty, oItem, p_edbMessageOffset, null);
                    retVal = true;
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }
            finally
            {
            }
            return retVal;
        }

        /// <summary>
        /// Row-based sticky-note counterpart of processJournal; returns true once the note event
        /// has been raised and its offset stored.
        /// </summary>
        private bool processStickyNote(EdbFolder p_edbFolder, DataRow p_DataRow)
        {
            bool retVal = false;
            GenericMessageItem oItem = null;
            EdbMessageOffset p_edbMessageOffset = null;
            System.Collections.ArrayList oAttachmentOffset = null;

            try
            {
                if (p_edbFolder.GetNote(p_DataRow, out oItem, out p_edbMessageOffset, out oAttachmentOffset))
                {
                    if (m_appVariables.isStopEventRaised)
                        return false;
                    // Embedded messages are unwrapped before their offsets are needed by the
                    // attachment events.
                    if (null != oItem)
                        checkEmbededAttachment(ref oItem);
                    
                    if (oAttachmentOffset != null)
                    {
                        raiseAttachmentEventObj(oItem, p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_DataRow.ItemArray[0].ToString(), oAttachmentOffset, IPMClassType.IPM_STICKYNOTE, m_AttachFilter);
                    }
                    
                    if (m_appVariables.isStopEventRaised)
                        return false;
                    raiseGenericMsgEvent(p_edbFolder, p_DataRow.ItemArray, string.Empty, oItem, p_edbMessageOffset, null);
                    retVal = true;
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }
            finally
            {
            }
            return retVal;
        }

        /// <summary>
        /// Task counterpart of processJournal for an item array.
        /// </summary>
        private bool processTask(EdbFolder p_edbFolder, object[] p_itemArray)
        {
            bool retVal = false;
            GenericMessageItem oItem = null;
            EdbMessageOffset p_edbMessageOffset = null;
            System.Collections.ArrayList oAttachmentOffset = null;

            try
            {
                if (p_edbFolder.GetTask(p_itemArray, out oItem, out p_edbMessageOffset, out oAttachmentOffset))
                {
                    if (m_appVariables.isStopEventRaised)
                        return false;
                    if (null != oItem)
                        checkEmbededAttachment(ref oItem);
                    
                    if (oAttachmentOffset != null)
                    {
                        raiseAttachmentEventObj(oItem, p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_itemArray[0].ToString(), oAttachmentOffset, IPMClassType.IPM_TASK, m_AttachFilter);
                    }
                    
                    if (m_appVariables.isStopEventRaised)
                        return false;
                    raiseGenericMsgEvent(p_edbFolder, p_itemArray, string.Empty, oItem, p_edbMessageOffset, null);
                    retVal = true;
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }
            finally
            {
            }
            return retVal;
        }

        /// <summary>
        /// Row-based task counterpart of processJournal; unlike readTask, no object filter is
        /// applied here.
        /// </summary>
        private bool processTask(EdbFolder p_edbFolder, DataRow p_DataRow)
        {
            bool retVal = false;
            GenericMessageItem oItem = null;
            EdbMessageOffset p_edbMessageOffset = null;
            System.Collections.ArrayList oAttachmentOffset = null;

            try
            {
                if (p_edbFolder.GetTask(p_DataRow, out oItem, out p_edbMessageOffset, out oAttachmentOffset))
                {
                    if (m_appVariables.isStopEventRaised)
                        return false;
                    // Unwrapping first fills the table the attachment event method reads.
                    if (null != oItem)
                        checkEmbededAttachment(ref oItem);
                    
                    if (oAttachmentOffset != null)
                    {
                        raiseAttachmentEventObj(oItem, p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_DataRow.ItemArray[0].ToString(), oAttachmentOffset, IPMClassType.IPM_TASK, m_AttachFilter);
                    }
                    
                    if (m_appVariables.isStopEventRaised)
                        return false;
                    raiseGenericMsgEvent(p_edbFolder, p_DataRow.ItemArray, string.Empty, oItem, p_edbMessageOffset, null);
                    retVal = true;
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }
            finally
            {
            }
            return retVal;
        }

        /// <summary>
        /// Appointment counterpart of processJournal for an item array, with an ICS file written
        /// when both EML and ICS generation are on.
        /// </summary>
        private bool processCalendar(EdbFolder p_edbFolder, object[] p_itemArray)
        {
            bool retVal = false;
            GenericMessageItem oItem = null;
            EdbMessageOffset p_edbMessageOffset = null;
            System.Collections.ArrayList oAttachmentOffset = null;

            try
            {
                if (p_edbFolder.GetCalendar(p_itemArray, out oItem, out p_edbMessageOffset, out oAttachmentOffset))
                {
                    if (m_appVariables.isStopEventRaised)
                        return false;
                    // The cast is taken before unwrapping; it refers to the same object, so the
                    // ICS step sees the unwrapped attachments.
                    TORTEZA.SysMessagingItems.AppointmentItem objAppointmentItem = oItem as AppointmentItem;

                    if (null != oItem)
                        checkEmbededAttachment(ref oItem);
                    if (m_appVariables.m_generateEmlFile && m_appVariables.m_generateICSFile)
                    {
                        TORTEZA.SysReader2Helper.SysReader2CommanMethods oCommonMtds = new TORTEZA.SysReader2Helper.SysReader2CommanMethods();
                        oCommonMtds.CreateIcsFile(ref objAppointmentItem, m_strDestFolderPath);
                        oCommonMtds = null;
                    }
                    if (oAttachmentOffset != null)
                    {
                        raiseAttachmentEventObj(oItem, p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_itemArray[0].ToString(), oAttachmentOffset, IPMClassType.IPM_APPOINTMENT, m_AttachFilter);
                    }
                    
                    if (m_appVariables.isStopEventRaised)
                        return false;
                    raiseGenericMsgEvent(p_edbFolder, p_itemArray, string.Empty, oItem, p_edbMessageOffset, null);
                    retVal = true;
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }
            finally
            {
            }
            return retVal;
        }

        /// <summary>
        /// Row-based appointment counterpart of processJournal; the ICS file is written before the
        /// attachment events, only when both generation flags are on.
        /// </summary>
        private bool processCalendar(EdbFolder p_edbFolder, DataRow p_DataRow)
        {
            bool retVal = false;
            GenericMessageItem oItem = null;
            EdbMessageOffset p_edbMessageOffset = null;
            System.Collections.ArrayList oAttachmentOffset = null;

            try
            {
                if (p_edbFolder.GetCalendar(p_DataRow, out oItem, out p_edbMessageOffset, out oAttachmentOffset))
                {
                    if (m_appVariables.isStopEventRaised)
                        return false;
                    TORTEZA.SysMessagingItems.AppointmentItem objAppointmentItem = oItem as AppointmentItem;

                    if (null != oItem)
                        checkEmbededAttachment(ref oItem);
                    // Both flags must be set; EML generation alone does not produce an ICS file.
                    if (m_appVariables.m_generateEmlFile && m_appVariables.m_generateICSFile)
                    {
                        TORTEZA.SysReader2Helper.SysReader2CommanMethods oCommonMtds = new TORTEZA.SysReader2Helper.SysReader2CommanMethods();
                        oCommonMtds.CreateIcsFile(ref objAppointmentItem, m_strDestFolderPath);
                        oCommonMtds = null;
                    }
                    if (oAttachmentOffset != null)
                    {
                        raiseAttachmentEventObj(oItem, p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_DataRow.ItemArray[0].ToString(), oAttachmentOffset, IPMClassType.IPM_APPOINTMENT, m_AttachFilter);
                    }
                    
                    if (m_appVariables.isStopEventRaised)
                        return false;
                    raiseGenericMsgEvent(p_edbFolder, p_DataRow.ItemArray, string.Empty, oItem, p_edbMessageOffset, null);
                    retVal = true;
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }
            finally
            {
            }
            return retVal;
        }

        /// <summary>
        /// Contact counterpart of processJournal for an item array; distribution lists decoded here
        /// are told apart in raiseGenericMsgEvent.
        /// </summary>
        private bool processContact(EdbFolder p_edbFolder, object[] p_itemArray)
        {
            bool retVal = false;
            GenericMessageItem oItem = null;
            EdbMessageOffset p_edbMessageOffset = null;
            System.Collections.ArrayList oAttachmentOffset = null;

            try
            {
                if (p_edbFolder.GetContact(p_itemArray, out oItem, out p_edbMessageOffset, out oAttachmentOffset))
                {
                    if (m_appVariables.isStopEventRaised)
                        return false;
                    if (null != oItem)
                        checkEmbededAttachment(ref oItem);
                    if (oAttachmentOffset != null)
                    {
                        raiseAttachmentEventObj(oItem, p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_itemArray[0].ToString(), oAttachmentOffset, IPMClassType.IPM_CONTACT, m_AttachFilter);
                    }
                    
                    if (m_appVariables.isStopEventRaised)
                        return false;
                    raiseGenericMsgEvent(p_edbFolder, p_itemArray, string.Empty, oItem, p_edbMessageOffset, null);
                    retVal = true;
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }
            finally
            {
            }
            return retVal;
        }

        /// <summary>
        /// Row-based contact counterpart of processJournal, also used for distribution-list rows.
        /// </summary>
        private bool processContact(EdbFolder p_edbFolder, DataRow p_DataRow)
        {
            bool retVal = false;
            GenericMessageItem oItem = null;
            EdbMessageOffset p_edbMessageOffset = null;
            System.Collections.ArrayList oAttachmentOffset = null;

            try
            {
                if (p_edbFolder.GetContact(p_DataRow, out oItem, out p_edbMessageOffset, out oAttachmentOffset))
                {
                    if (m_appVariables.isStopEventRaised)
                        return false;
                    // Unwrapping first fills the table the attachment event method reads.
                    if (null != oItem)
                        checkEmbededAttachment(ref oItem);
                    if (oAttachmentOffset != null)
                    {
                        raiseAttachmentEventObj(oItem, p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_DataRow.ItemArray[0].ToString(), oAttachmentOffset, IPMClassType.IPM_CONTACT, m_AttachFilter);
                    }
                    
                    if (m_appVariables.isStopEventRaised)
                        return false;
                    raiseGenericMsgEvent(p_edbFolder, p_DataRow.ItemArray, string.Empty, oItem, p_edbMessageOffset, null);
                    retVal = true;
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }
            finally
            {
            }
            return retVal;
        }

        /// <summary>
        /// Mail counterpart of processJournal for an item array, with an EML path built only when
        /// EML generation is on and the GetParams passed through for filtering in raiseEmailEvent.
        /// </summary>
        private bool processMail(EdbFolder p_edbFolder, object[] p_itemArray, GetParams p_objGetParams)
        {
            string p_EMLFilePath = string.Empty;
            GenericMessageItem oItem = null;
            EdbMessageOffset p_edbMessageOffset = null;
            System.Collections.ArrayList oAttachmentOffset = null;
            bool retVal = false;

            try
            {
                if (p_edbFolder.GetMessageAsObject(p_itemArray, true, out oItem, out p_edbMessageOffset, out oAttachmentOffset))
                {
                    ObjectHolder.m_objLogFile.Info("Mail Object found successfully ");

                    if (null != oItem)
                    {
                        if (m_appVariables.m_generateEmlFile)
                            p_EMLFilePath = m_strDestFolderPath + @"\" + m_ReaderGuid + "_" + p_itemArray[0].ToString() + ".eml";

                        if (m_appVariables.isStopEventRaised)
                            return false;
                        if (null != oItem)
                            this.checkEmbededAttachment(ref oItem);

                        if (oAttachmentOffset != null)
                        {
                            raiseAttachmentEvent(ref oItem, p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_itemArray[0].ToString(), oAttachmentOffset, m_AttachFilter);
                        }
                        
                        if (m_appVariables.isStopEventRaised)
                            return false;
                        ObjectHolder.m_objLogFile.Info("Before raising Generic Message Event ");
                        raiseGenericMsgEvent(p_edbFolder, p_itemArray, p_EMLFilePath, oItem, p_edbMessageOffset, p_objGetParams);
                        retVal = true;
                    }
                    else
                        retVal = false;
                }
                else
                    retVal = false;
            }
            catch
            {
                retVal = false;
            }
            finally
            {
                p_EMLFilePath = null;
                oItem = null;
            }
            ObjectHolder.m_objLogFile.Info("leaving processMail ");
            return retVal;
        }

        /// <summary>
        /// Row-based mail step used by readFolderMessages. Returns true once the mail has been
        /// handed to raiseGenericMsgEvent; a failed decode, a null item, a stop request or an
        /// exception gives false, and exceptions here are not logged.
        /// </summary>
        private bool processMail(EdbFolder p_edbFolder, DataRow p_DataRow, GetParams p_objGetParams)
        {
            string p_EMLFilePath = string.Empty;
            GenericMessageItem oItem = null;
            EdbMessageOffset p_edbMessageOffset = null;
            System.Collections.ArrayList oAttachmentOffset = null;
            bool retVal = false;

            try
            {
                if (p_edbFolder.GetMessageAsObject(p_DataRow, true, out oItem, out p_edbMessageOffset, out oAttachmentOffset))
                {
                    ObjectHolder.m_objLogFile.Info("Mail Object found successfully ");
                    if (null != oItem)
                    {
                        // With EML generation off the path stays empty, and raiseEmailEvent stores
                        // that empty path on the mail.
                        if (m_appVariables.m_generateEmlFile)
                            p_EMLFilePath = m_strDestFolderPath + @"\" + m_ReaderGuid + "_" + p_DataRow.ItemArray[0].ToString() + ".eml";

                        if (m_appVariables.isStopEventRaised)
                            return false;
                        if (null != oItem)
                            this.checkEmbededAttachment(ref oItem);

                        if (oAttachmentOffset != null)
                        {
                            // Mail attachments use raiseAttachmentEvent, which builds ids without
                            // an item class and applies the filter to contact photos too.
                            raiseAttachmentEvent(ref oItem, p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_DataRow.ItemArray[0].ToString(), oAttachmentOffset, m_AttachFilter);
                        }
                        

                        if (m_appVariables.isStopEventRaised)
                            return false;
                        ObjectHolder.m_objLogFile.Info("Before raising Generic Message Event ");
                        // Filtering happens inside raiseEmailEvent, so a mail rejected by the
                        // filter still returns true here and is counted.
                        raiseGenericMsgEvent(p_edbFolder, p_DataRow.ItemArray, p_EMLFilePath, oItem, p_edbMessageOffset, p_objGetParams);
                        retVal = true;
                    }
                    else
                        retVal = false;
                }
                else
                    retVal = false;
            }
            catch
            {
                retVal = false;
            }
            finally
            {
                p_EMLFilePath = null;
                oItem = null;
            }
            ObjectHolder.m_objLogFile.Info("leaving processMail ");
            return retVal;
        }

        /// <summary>
        /// Raises the event matching the decoded item's exact runtime type and then stores the
        /// message offset in the master table under the item id. A subclass of these types matches
        /// no case, so no event is raised for it, but its offset is still stored.
        /// </summary>
        private void raiseGenericMsgEvent(EdbFolder p_edbFolder, object[] p_itemArray, string f_emlFilePath, GenericMessageItem f_genericMessageItem, EdbMessageOffset f_edbMessageOffset, GetParams p_objGetParams)
        {
            try
            {
                ObjectHolder.m_objLogFile.Info("In raiseGenericMsgEvent");
                TORTEZA.SysMessagingItems.Mail objItem;
                TORTEZA.SysMessagingItems.AppointmentItem objCalendarItem;
                TORTEZA.SysMessagingItems.ContactItem objcontactItem;
                TORTEZA.SysMessagingItems.DistListItem objdistributionItem;
                TORTEZA.SysMessagingItems.TaskItem objTaskItem;
                TORTEZA.SysMessagingItems.JournalItem objJournalItem;

                // The comparison uses the full type name in upper case, e.g.
                // TORTEZA.SysMessagingItems.TaskItem becomes TORTEZA.SYSMESSAGINGITEMS.TASKITEM.
                switch (f_genericMessageItem.GetType().ToString().ToUpper())
                {
                    case "TORTEZA.SYSMESSAGINGITEMS.MAIL":
                        objItem = f_genericMessageItem as TORTEZA.SysMessagingItems.Mail;
                        if (null != objItem)
                            raiseEmailEvent(p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_itemArray[0].ToString(),
                                objItem, f_emlFilePath, p_edbFolder.FolderPath, p_edbFolder.strContainerClass, p_objGetParams);
                        break;

                    case "TORTEZA.SYSMESSAGINGITEMS.APPOINTMENTITEM":
                        objCalendarItem = f_genericMessageItem as TORTEZA.SysMessagingItems.AppointmentItem;
                        raiseCalendarEvent(p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_itemArray[0].ToString(),
                            objCalendarItem, p_edbFolder.FolderPath, p_edbFolder.strContainerClass);
                        break;
                    case "TORTEZA.SYSMESSAGINGITEMS.DISTLISTITEM":
                    case "TORTEZA.SYSMESSAGINGITEMS.CONTACTITEM":
                        objcontactItem = f_genericMessageItem as TORTEZA.SysMessagingItems.ContactItem;
                        objdistributionItem = f_genericMessageItem as TORTEZA.SysMessagingItems.DistListItem;
                        // The contact cast is tried first; only when it gives null is the
                        // distribution-list event used.
                        if (null != objcontactItem)
                            raiseContactEvent(p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_itemArray[0].ToString(),
                                objcontactItem, p_edbFolder.FolderPath, p_edbFolder.strContainerClass);
                        else if (null != objdistributionItem)
                            raiseDistListEvent(p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_itemArray[0].ToString(),
                                objdistributionItem, p_edbFolder.FolderPath, p_edbFolder.strContainerClass);
                        break;
                    case "TORTEZA.SYSMESSAGINGITEMS.TASKITEM":
                        objTaskItem = f_genericMessageItem as TORTEZA.SysMessagingItems.TaskItem;
                        raiseTaskEvent(p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_itemArray[0].ToString(),
                            objTaskItem, p_edbFolder.FolderPath, p_edbFolder.strContainerClass);
                        break;
                    case "TORTEZA.SYSMESSAGINGITEMS.JOURNALITEM":
                        objJournalItem = f_genericMessageItem as TORTEZA.SysMessagingItems.JournalItem;
                        raiseJournalEvent(p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_itemArray[0].ToString(),
                            objJournalItem, p_edbFolder.FolderPath, p_edbFolder.strContainerClass);
                        break;
                    case "TORTEZA.SYSMESSAGINGITEMS.NOTEITEM":
                        TORTEZA.SysMessagingItems.NoteItem notesItem = f_genericMessageItem as TORTEZA.SysMessagingItems.NoteItem;
                        raiseNoteEvent(p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_itemArray[0].ToString(),
                            notesItem, p_edbFolder.FolderPath, p_edbFolder.strContainerClass);
                        break;
                }
                // Later entries for the same item id overwrite earlier ones; a null item throws
                // before this line, so its offset is not stored.
                m_masterMessageOffsetHash[p_itemArray[0].ToString()] = f_edbMessageOffset;
            }
            catch (Exception ex1)
            {
                ObjectHolder.m_objLogFile.Error(ex1.Message);
                ObjectHolder.m_objLogFile.Error(ex1.StackTrace.ToString());
            }

            ObjectHolder.m_objLogFile.Info("Return from raiseGenericMsgEvent");
        }

        /// <summary>
        /// For each attachment of a non-mail item: records an embedded message's offset, rebuilds
        /// the attachment id with the reader GUID, mailbox, folder, item id and item class, sets
        /// the extension or size, applies the attachment filter except to contact photos, and
        /// raises eGetAttachment. Then the item's attachment offsets are added to the master table;
        /// for both tables the first entry for an id is kept.
        /// </summary>
        private void raiseAttachmentEventObj(GenericMessageItem p_GenericItem, string p_mailBoxId, string p_folderId, string p_mailId, System.Collections.ArrayList p_attachOffsetList, IPMClassType p_objType, AttachFilterOptions p_oAttachFilter)
        {
            try
            {
                Mail o = null;
                if (p_GenericItem.Attachments != null)
                {
                    for (int i = 0; i < p_GenericItem.Attachments.Count; i++)
                    {
                        if (m_appVariables.isStopEventRaised)
                        {
                            break;
                        }
                        if (((Attachment)p_GenericItem.Attachments[i]).IsEmbeded)
                        {
                            o = (Mail)((Attachment)p_GenericItem.Attachments[i]).EmbeddedMessage;
                            // The embedded offset comes from m_embededAttachmentOffset, so
                            // checkEmbededAttachment must have run for this item first.
                            if (!m_masterAttachmentOffsetHash.ContainsKey(((Attachment)p_GenericItem.Attachments[i]).Attachment_ID.m_strAttachmentID))
                                m_masterAttachmentOffsetHash[((Attachment)p_GenericItem.Attachments[i]).Attachment_ID.m_strAttachmentID] = m_embededAttachmentOffset[((Attachment)p_GenericItem.Attachments[i]).Attachment_ID.m_strAttachmentID];
                        }

                        // The id from the decoder is kept as the attachment part of the new id, so
                        // GetAttachment can later find it in the master table.
                        string p_attachmentId = ((Attachment)p_GenericItem.Attachments[i]).Attachment_ID.m_strAttachmentID;



                        {
                            ((Attachment)p_GenericItem.Attachments[i]).Attachment_ID = new AttachmentID(m_ReaderGuid.ToString(), p_mailBoxId, p_folderId, p_mailId, p_attachmentId, p_objType);
                        }

                        // Embedded messages are exposed as .eml; other attachments take their size
                        // from their bytes, set before the filter so it reflects the original
                        // content.
                        if (((Attachment)p_GenericItem.Attachments[i]).IsEmbeded)
                            ((Attachment)p_GenericItem.Attachments[i]).Extension = ".eml";
                        else
                        {
                            if (((Attachment)p_GenericItem.Attachments[i]).AsArray != null)
                            {
                                ((Attachment)p_GenericItem.Attachments[i]).FileSize = ((Attachment)p_GenericItem.Attachments[i]).AsArray.Length;
                            }
                        }

                        if (null != p_oAttachFilter)
                        {
                            // Contact photos are exempt from the filter so they stay with their
                            // contact.
                            if (!(((Attachment)p_GenericItem.Attachments[i]).AttachmentContactPhoto))
                            {
                                if (p_oAttachFilter.ExcludeAll)
                { 
                    ((Attachment) p_GenericItem.Attachments[i]).AsArray = null;
                                }
                                // The extension is matched as a substring of the exclusion list,
                                // ignoring case; e.g. with ".exe;.zip" an attachment with
                                // extension ".zip" loses its bytes, and so would one with ".ex".
                                if (p_oAttachFilter.ExcludeSpecific)
                                {   
                                    if(!string.IsNullOrEmpty(((TORTEZA.SysMessagingItems.Attachment)p_GenericItem.Attachments[i]).Extension))
                                     if (p_oAttachFilter.ExtToExclude.ToLower().Contains((((TORTEZA.SysMessagingItems.Attachment)p_GenericItem.Attachments[i]).Extension).ToLower()))
                                    {
                                        ((TORTEZA.SysMessagingItems.Attachment)p_GenericItem.Attachments[i]).AsArray = null;
                                    }
                                }
                            }
                        }

                        if (null != this.eGetAttachment)
                            this.eGetAttachment((Attachment)p_GenericItem.Attachments[i]);

                    }
                }

                // Offsets for regular attachments are added after the events; an id already in the
                // table keeps its earlier entry.
                if (p_attachOffsetList != null)
                {
                    foreach (AttachmentOffset attach in p_attachOffsetList)
                    {
                        if (m_appVariables.isStopEventRaised)
                        {
                            break;
                        }
                        if (!m_masterAttachmentOffsetHash.ContainsKey(attach.m_attachmentId))
                            m_masterAttachmentOffsetHash[attach.m_attachmentId] = attach;
                    }
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }
        }

        /// <summary>
        /// Walks an item's attachments recursively, replacing each EmailItemWorker wrapper with the
        /// message it holds and recording the wrapper's offset under the attachment id. Returns the
        /// running size: each embedded mail's Size plus the byte lengths of plain attachments at
        /// every depth, e.g. a 100-byte file and an embedded mail of Size 2000 holding a 50-byte
        /// file give 2150.
        /// </summary>
        private int processEmbededAttachment(GenericMessageItem p_oGenericItem, int p_attachmentSize)
        {
            try
            {
                if (p_oGenericItem.Attachments != null)
                {
                    for (int k = 0; k < p_oGenericItem.Attachments.Count; k++)
                    {
                        Attachment objAttachment = (Attachment)p_oGenericItem.Attachments[k];

                        if (objAttachment != null)
                        {
                            if (objAttachment.IsEmbeded)
                            {
                                // An attachment already unwrapped no longer casts to
                                // EmailItemWorker, so a second pass neither unwraps it again nor
                                // records its offset again.
                                EmailItemWorker oEmbeddedItem = objAttachment.EmbeddedMessage as EmailItemWorker;

                                if (oEmbeddedItem != null)
                                {
                                    m_embededAttachmentOffset[objAttachment.Attachment_ID.m_strAttachmentID] = oEmbeddedItem.m_edbMessageOffset;

                                    // An embedded mail is unwrapped and searched for its own
                                    // attachments; any other embedded message is unwrapped without
                                    // recursion or size.
                                    if (oEmbeddedItem.m_oMail != null)
                                    {
                                        objAttachment.EmbeddedMessage = oEmbeddedItem.m_oMail;

                                        TORTEZA.SysMessagingItems.Mail oEmbedAttachmentItem = (TORTEZA.SysMessagingItems.Mail)objAttachment.EmbeddedMessage;

                                        p_attachmentSize += oEmbedAttachmentItem.Size;

                                        p_attachmentSize = processEmbededAttachment(oEmbedAttachmentItem, p_attachmentSize);
                                    }
                                    else
                                        objAttachment.EmbeddedMessage = oEmbeddedItem.m_embededMsgOtherThanMail;
                                }
                            }
                            else
                            {
                                // Plain attachments without bytes add nothing to the size.
                                if (objAttachment.AsArray != null)
                                    p_attachmentSize += objAttachment.AsArray.Length;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }

            return p_attachmentSize;
        }

        /// <summary>
        /// Starts a new embedded-offset table for this item and unwraps its embedded messages,
        /// returning the total size from processEmbededAttachment. Because the table is replaced on
        /// each call, attachment events for an item must follow this call for the same item.
        /// </summary>
        private int checkEmbededAttachment(ref GenericMessageItem p_oGenericMsgItem)
        {
            int p_attachmentSize = 0;
            try
            {
                m_embededAttachmentOffset = new Hashtable();
                p_attachmentSize = processEmbededAttachment(p_oGenericMsgItem, 0);
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }

            return p_attachmentSize;
        }

        /// <summary>
        /// Mail counterpart of raiseAttachmentEventObj: the same steps, except that the attachment
        /// id carries no item class and the filter also applies to contact photos.
        /// </summary>
        private void raiseAttachmentEvent(ref GenericMessageItem p_genericItem, string p_mailBoxId, string p_folderId, string p_mailId, System.Collections.ArrayList p_attachOffsetList, AttachFilterOptions p_oAttachFilter)
        {
            try
            {
                if (p_genericItem.Attachments != null)
                {
                    for (int i = 0; i < p_genericItem.Attachments.Count; i++)
                    {
                        if (m_appVariables.isStopEventRaised)
                        {
                            break;
                        }
                        if (((Attachment)p_genericItem.Attachments[i]).IsEmbeded)
                        {
                            // As in raiseAttachmentEventObj, the embedded offset is copied from
                            // the table checkEmbededAttachment filled, and an existing entry is
                            // kept.
                            if (!m_masterAttachmentOffsetHash.ContainsKey(((Attachment)p_genericItem.Attachments[i]).Attachment_ID.m_strAttachmentID))
                                m_masterAttachmentOffsetHash[((Attachment)p_genericItem.Attachments[i]).Attachment_ID.m_strAttachmentID] = m_embededAttachmentOffset[((Attachment)p_genericItem.Attachments[i]).Attachment_ID.m_strAttachmentID];
                        }
			
                        string p_attachmentId =((Attachment)p_genericItem.Attachments[i]).Attachment_ID.m_strAttachmentID;

                        ((Attachment)p_genericItem.Attachments[i]).Attachment_ID = new AttachmentID(m_ReaderGuid.ToString(), p_mailBoxId, p_folderId, p_mailId, p_attachmentId);

                        if (((Attachment)p_genericItem.Attachments[i]).IsEmbeded)
                            ((Attachment)p_genericItem.Attachments[i]).Extension = ".eml";
                        else
                        {
                            if (((Attachment)p_genericItem.Attachments[i]).AsArray != null)
                            {
                                ((Attachment)p_genericItem.Attachments[i]).FileSize = ((Attachment)p_genericItem.Attachments[i]).AsArray.Length;
                            }
                        }

                        if (null != p_oAttachFilter)
                        {
                            // ExcludeAll drops the bytes of every attachment; ExcludeSpecific then
                            // matches the extension as a substring of the exclusion list, ignoring
                            // case.
                            if (p_oAttachFilter.ExcludeAll)
                            {
                                ((TORTEZA.SysMessagingItems.Attachment)p_genericItem.Attachments[i]).AsArray = null;
                            }
                            if (p_oAttachFilter.ExcludeSpecific)
                            {
                                if(!string.IsNullOrEmpty(((TORTEZA.SysMessagingItems.Attachment)p_genericItem.Attachments[i]).Extension))
                                if (p_oAttachFilter.ExtToExclude.ToLower().Contains((((TORTEZA.SysMessagingItems.Attachment)p_genericItem.Attachments[i]).Extension).ToLower()))
                                {
                                    ((TORTEZA.SysMessagingItems.Attachment)p_genericItem.Attachments[i]).AsArray = null;
                                }
                            }
                        }

                        if (null != this.eGetAttachment)
                            this.eGetAttachment((Attachment)p_genericItem.Attachments[i]);
                    }
                }

                // The item's regular attachment offsets are registered after the events; the first
                // entry for an id is kept.
                if (p_attachOffsetList != null)
                {
                    foreach (AttachmentOffset attach in p_attachOffsetList)
                    {
                        if (m_appVariables.isStopEventRaised)
                        {
                            break;
                        }
                        if (!m_masterAttachmentOffsetHash.ContainsKey(attach.m_attachmentId))
                            m_masterAttachmentOffsetHash[attach.m_attachmentId] = attach;
                    }
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }
        }

        /// <summary>
        /// Sets the shared stop flag; loops and read methods check it between steps and stop early.
        /// Returns true without waiting for running work to end.
        /// </summary>
        public bool StopProcess()
        {
            raiseStopEvent( true);
           
            return true;
        }

        /// <summary>
        /// Clears the stop flag so the reader can be used again after StopProcess.
        /// </summary>
        public void Reset()
        {
            raiseStopEvent( false);
        }
        #endregion

        /// <summary>
        /// Writes the stop flag into the shared variables, where every component holding them sees
        /// it; if the variables are null the exception is logged.
        /// </summary>
        internal void raiseStopEvent( bool p_raiseEvent)
        {
            try
            {

                m_appVariables.isStopEventRaised = p_raiseEvent;
               
            }
            catch (Exception ex1)
            {
                ObjectHolder.m_objLogFile.Error(ex1.Message);
                ObjectHolder.m_objLogFile.Error(ex1.StackTrace.ToString());
            }
        }

        #region IReader2 Members

        /// <summary>
        /// Fetches one journal through readJournal; any exception is swallowed and null returned.
        /// </summary>
        public JournalItem GetJournal(GetParams p_objGetParams, JournalID p_objJournalID)
        {
            JournalItem objJournalItem = null;
            try
            {
                objJournalItem = readJournal(p_objJournalID, p_objGetParams);

            }
            catch
            {
            }
            finally
            {
            }
            return objJournalItem;
        }

        /// <summary>
        /// Fetches one note through readNote; any exception is swallowed and null returned.
        /// </summary>
        public NoteItem GetNote(GetParams p_objGetParams, NoteID p_objNoteID)
        {
            NoteItem objNoteItem = null;

            try
            {
                objNoteItem = readNote(p_objNoteID, p_objGetParams);
            }
            catch
            {
            }
            finally
            {
            }
            return objNoteItem;
        }

        /// <summary>
        /// Fetches one task through readTask, with its optional filter; exceptions are swallowed.
        /// </summary>
        public TaskItem GetTask(GetParams p_objGetParams, TaskID p_objTaskID)
        {
            TaskItem objTaskItem = null;

            try
            {
                objTaskItem = readTask(p_objTaskID, p_objGetParams);
            }
            catch
            {
            }
            finally
            {
            }
            return objTaskItem;
        }

        /// <summary>
        /// Fetches one contact through readContact; exceptions are swallowed.
        /// </summary>
        public ContactItem GetContact(GetParams p_objGetParams, ContactID p_objContactID)
        {
            ContactItem objContactItem = null;

            try
            {
                objContactItem = readContact(p_objContactID, p_objGetParams);
            }
            catch
            {
            }
            finally
            {
            }
            return objContactItem;
        }

        /// <summary>
        /// Fetches one appointment through readCalendar, including recurrence, time zone and
        /// optional ICS output.
        /// </summary>
        public AppointmentItem GetCalendar(GetParams p_objGetParams, AppointmentID p_objCalendarID)
        {
            AppointmentItem objCalendarItem = null;

            try
            {
                objCalendarItem = readCalendar(p_objCalendarID, p_objGetParams);
            }
            catch
            {
            }
            finally
            {
            }
            return objCalendarItem;
        }

        /// <summary>
        /// Fetches one mail through readMail with the given GetParams, so filtering and EML writing
        /// follow those parameters.
        /// </summary>
        public Mail GetMail(GetParams p_objGetParams, MailID p_objMailId)
        {
            Mail objMailItem = null;

            try
            {
                objMailItem = readMail(p_objMailId, p_objGetParams);
            }
            catch
            {
            }
            finally
            {
            }
            return objMailItem;
        }

        /// <summary>
        /// Fetches each contact and raises eventContactFound for it, returning how many were
        /// raised. A null array throws inside the try and 0 is returned; there is no stop check
        /// between ids.
        /// </summary>
        public UInt32 GetContactList(GetParams p_objGetParams, ContactID[] p_objContactIDs)
        {
            UInt32 dwCount = 0;
            ContactItem objContactItem = null;
            try
            {
                foreach (ContactID oContactID in p_objContactIDs)
                {
                    objContactItem = GetContact(p_objGetParams, oContactID);
                    if (null != objContactItem && null != eventContactFound)
                    {
                        eventContactFound(objContactItem);
                        dwCount++;
                    }
                }
            }
            catch
            {
            }
            return dwCount;
        }

        /// <summary>
        /// Fetches each appointment and raises eventCalendarFound for it; counting, null handling
        /// and the missing stop check match GetContactList.
        /// </summary>
        public UInt32 GetCalendarList(GetParams p_objGetParams, AppointmentID[] p_objCalendarIDs)
        {
            UInt32 dwCount = 0;
            AppointmentItem objCalendarItem = null;
            try
            {
                foreach (AppointmentID oCalendarID in p_objCalendarIDs)
                {
                    objCalendarItem = GetCalendar(p_objGetParams, oCalendarID);
                    if (null != objCalendarItem && null != eventCalendarFound)
                    {
                        eventCalendarFound(objCalendarItem);
                        dwCount++;
                    }
                }
            }
            catch
            {
            }
            return dwCount;
        }

        /// <summary>
        /// Fetches each note and raises eventNoteFound for it, counting only items raised to a
        /// handler.
        /// </summary>
        public UInt32 GetNoteList(GetParams p_objGetParams, NoteID[] p_objNotesIDs)
        {
            UInt32 dwCount = 0;
            NoteItem objNoteItem = null;
            try
            {
                foreach (NoteID oNoteID in p_objNotesIDs)
                {
                    objNoteItem = GetNote(p_objGetParams, oNoteID);
                    if (null != objNoteItem && null != eventNoteFound)
                    {
                        eventNoteFound(objNoteItem);
                        dwCount++;
                    }
                }
            }
            catch
            {
            }
            return dwCount;
        }

        /// <summary>
        /// Fetches each task and raises eventTaskFound for it; tasks rejected by the filter come
        /// back null and are not counted.
        /// </summary>
        public UInt32 GetTaskList(GetParams p_objGetParams, TaskID[] p_objTaskIDs)
        {
            UInt32 dwCount = 0;
            TaskItem objTaskItem = null;
            try
            {
                foreach (TaskID oTaskID in p_objTaskIDs)
                {
                    objTaskItem = GetTask(p_objGetParams, oTaskID);
                    if (null != objTaskItem && null != eventTaskFound)
                    {
                        eventTaskFound(objTaskItem);
                        dwCount++;
                    }
                }
            }
            catch
            {
            }
            return dwCount;
        }

        /// <summary>
        /// Fetches each journal item and raises eventJournalFound for it, counting only items
        /// raised to a handler.
        /// </summary>
        public UInt32 GetJournalList(GetParams p_objGetParams, JournalID[] p_objJournalIDs)
        {
            UInt32 dwCount = 0;
            JournalItem objJournalItem = null;
            try
            {
                foreach (JournalID oJournalID in p_objJournalIDs)
                {
                    objJournalItem = GetJournal(p_objGetParams, oJournalID);
                    if (null != objJournalItem && null != eventJournalFound)
                    {
                        eventJournalFound(objJournalItem);
                        dwCount++;
                    }
                }
            }
            catch
            {
            }
            return dwCount;
        }

        /// <summary>
        /// Fetches one distribution list through readDistList; exceptions are swallowed and null
        /// returned.
        /// </summary>
        public DistListItem GetDistributionList(GetParams p_objGetParams, DistributionListID p_objDistributionListID)
        {
            DistListItem objContactItem = null;
            try
            {                
                objContactItem = readDistList(p_objDistributionListID, p_objGetParams);
            }
            catch
            {
            }
            finally
            {
            }
            return objContactItem;
        
        }

        /// <summary>
        /// Fetches each distribution list and raises eventDistListFound for it, counting only items
        /// raised to a handler.
        /// </summary>
        public UInt32 GetDistributionItemsList(GetParams p_objGetParams, DistributionListID[] p_objMailId)
        {
            UInt32 dwCount = 0;
            DistListItem objdistributionItem = null;
            try
            {
                foreach (DistributionListID oDistListID in p_objMailId)
                {
                    objdistributionItem = GetDistributionList(p_objGetParams, oDistListID);
                    if (null != objdistributionItem && null != eventDistListFound)
                    {
                        eventDistListFound(objdistributionItem);
                        dwCount++;
                    }
                }
            }
            catch
            {
            }
            return dwCount;
        }

        /// <summary>
        /// Fetches each mail with the given GetParams and raises eGetMail for it. The stop check
        /// follows the fetch, so the mail read when a stop arrives is dropped; an exception ends
        /// the loop and the count so far is returned.
        /// </summary>
        public UInt32 GetMailList(GetParams p_objGetParams, MailID[] p_objMailId)
        {
            UInt32 dwCount = 0;
            Mail objMailItem = null;
            try
            {
                foreach (MailID oMailId in p_objMailId)
                {
                    objMailItem = GetMail(p_objGetParams, oMailId);
                    if(m_appVariables.isStopEventRaised)
                    {
                        break;
                    }
                    if (null != objMailItem)
                    {
                        if (null != eGetMail)
                        {
                            eGetMail(objMailItem);
                            dwCount++;
                        }
                    }
                }
            }
            catch
            {
            }
            return dwCount;
        }

        /// <summary>
        /// Reads one folder's items with the given GetParams, so its object filter, attachment
        /// filter and mode apply; processFolderItems handles its own exceptions.
        /// </summary>
        public UInt32 GetFolderItems(GetParams p_objGetParams, FolderID p_objFolderIds)
        {
            UInt32 dwCount = 0;

            dwCount = processFolderItems(p_objFolderIds, p_objGetParams);
            return dwCount;
        }
        #endregion
    }
}
