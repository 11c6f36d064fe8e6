/*
 * Reads a mailbox database file and reports mailboxes, folders, items and attachments to the
 * caller through events. A constructor fills the shared ApplicationVariables with paths, page
 * geometry, the helper and two DBHash offset stores. Scan then reads the catalog, mailbox and
 * folder tables and walks the folder tree through readMailboxFolders. Item reads find the
 * EdbFolder, select the item's row from a cached or freshly read table, and let the folder build
 * the item. Offsets gathered while items and attachments are raised are stored by id, so
 * GetAttachment can fetch an attachment later, and Serialize and DeSerialize save and restore that
 * state. Each long loop checks m_appVariables.isStopEventRaised, which StopProcess sets and Reset
 * clears, so stopping takes effect at the next check.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Data;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

using TORTEZA.Reader;
using TORTEZA.Reader.Reader2;



using TORTEZA.FileSystemItems;
using TORTEZA.SysReader2Helper;
using TORTEZA.SysMessagingItems;
using TORTEZA.MailExaminerCommon;
using TORTEZA.MessagingHelper;

using System.Configuration;
using EdbEngine;
using PrinoVex.Recovery.Edb;

namespace PrinoVex.Recovery.Edb
{
	/// <summary>
	/// Reader over one shared state object, m_appVariables. Apart from the constructors, most
	/// public methods catch and log their own exceptions and return null, false or 0. Callers
	/// therefore see a failure only as an empty result or a missing event.
	/// </summary>
	[Serializable()]
	public class Edb2013 : EdbEngine.IEDBEngine, IReader2, IReader
	{
		#region Global declarations
		/// <summary>
		/// Almost all scan state lives here and is shared with the helper, the tables and the
		/// DBHash stores. DeSerialize replaces the whole object and then builds a new helper around
		/// the restored instance.
		/// </summary>
		ApplicationVariables	m_appVariables = null;
		/// <summary>
		/// Events that carry results to the caller. Each is raised only when a handler is attached,
		/// and the list methods count only items that were actually raised.
		/// </summary>
		public event MailboxFound					eGetMailbox;
		public event FolderFound					eGetFolder;
		public event MailFound						eGetMail;
		public event AttachmentFound				eGetAttachment;
		public event UpdatePercentage				eGetPercentage;
		public event FolderItemsCompletion			eFolderItemsCompletion;
		public		event DistributionListFound		eventDistListFound;


		internal bool m_PreviewAll = false;
		/// <summary>
		/// Progress counters for advance scan. getTotalFolderCount adds to the total, and
		/// readFoldersForAdvanceScan adds one per finished folder and maps the ratio onto 50 to 100
		/// percent.
		/// </summary>
		internal int m_totalFoldersInEDB = 0;
		internal int m_currentFolderCountInEDB = 0;

		/// <summary>
		/// Message offsets keyed by item id, taken from column 0 of the item row.
		/// raiseGenericMsgEvent writes an entry after each item it dispatches, replacing any
		/// earlier entry with the same id.
		/// </summary>
		internal DBHash m_masterMessageOffsetHash = null;
		/// <summary>
		/// Keyed by attachment id followed directly by mailbox id. A value is an AttachmentOffset
		/// for an ordinary attachment, or the message offset of an embedded message. This mix is
		/// why GetAttachment switches on the stored object's class name.
		/// </summary>
		internal DBHash m_masterAttachmentOffsetHash = null;
		/// <summary>
		/// Scratch map that checkEmbededAttachment rebuilds for each item. processEmbededAttachment
		/// fills it with the offsets of embedded messages, and the attachment-raising methods copy
		/// entries from it into the master attachment store. It must therefore be filled for the
		/// same item before attachments are raised.
		/// </summary>
		internal Hashtable m_embededAttachmentOffset = null;
		/// <summary>
		/// Attachment filter for the current scan or folder enumeration. Scan and getFolder set it,
		/// and the process* methods read it, because their signatures carry no GetParams.
		/// </summary>
		private AttachFilterOptions m_AttachFilter = null;

        /// <summary>
        /// Source path given to the path-based constructors. Scan copies it into the shared state
        /// at start, overwriting whatever the shared state held.
        /// </summary>
        public string m_strEdbPath = "";

		private bool	g_bVerifyUnicode	= true;
		public  bool VerifyUnicode
		{
			get { return g_bVerifyUnicode; }
			set { g_bVerifyUnicode = value; }
		}

		/// <summary>
		/// Reader identity. Its string form starts every MailboxID, FolderID, item id and
		/// attachment id built here, and every generated .eml file name. The key-only constructor
		/// leaves it at its default value, and DeSerialize restores the saved one.
		/// </summary>
		internal Guid	m_GUID;
		public Guid m_ReaderGuid { get { return m_GUID; } set { m_GUID = value; } }

		internal String m_strFolderPath;
		/// <summary>
		/// Destination folder for generated files. readMail, processMail and raiseGenericMsgEvent
		/// build .eml names from it, and Scan refuses to run while it is empty.
		/// </summary>
		public String m_strDestFolderPath { get { return m_strFolderPath; } set { m_strFolderPath = value; } }

		internal String m_strSrcFile;
		public String m_strSrcFilePath { get { return m_strSrcFile; } set { m_strSrcFile = value; } }

        internal static log4net.ILog m_objLogFile;
        private FileStream m_fileStream = null;
		#endregion

		#region Constructors
		static Edb2013()
		{
			m_objLogFile = log4net.LogManager.GetLogger("EDB Engine");
		}

		/// <summary>
		/// Constructor for Exchange parsing in local system
		/// </summary>
		/// <param name="p_strkey"></param>
		public Edb2013(string p_strkey)
		{
			// Sets no paths, page size or reader Guid. It prepares only the format version, the
			// optional DBPath, the helper and the two offset stores.
			m_appVariables = new ApplicationVariables();
			// Construction succeeds only with the exact fixed key string. Null or empty throws
			// ArgumentNullException and any other value throws a plain Exception, both before
			// anything beyond an empty ApplicationVariables exists.
			if (string.IsNullOrEmpty(p_strkey))
				throw new ArgumentNullException(p_strkey);
			if (!"{01B5D572-D8B6-4ae0-95A2-01AA812F54B4}".Equals(p_strkey))
				throw new Exception();
			// For an enum, GetHashCode returns the underlying integer value, so this stores the
			// numeric code of the enum member.
			m_appVariables.m_formatVersion = FormatVersion.EXCHANGE2013.GetHashCode();
			try
			{
				// Logging setup and the optional DBPath app setting are best effort. Any failure
				// is swallowed and DBPath keeps whatever default ApplicationVariables gave it.
				log4net.Config.XmlConfigurator.Configure();

                if (ConfigurationManager.AppSettings["DBPath"] != null)
                    m_appVariables.DBPath = ConfigurationManager.AppSettings["DBPath"].ToString();
            }
			catch (Exception)
			{

			}
			// The helper and the two offset stores are built only after DBPath is settled, so they
			// receive the final shared state. The stores are named after the two offset classes
			// that GetAttachment later switches on.
			m_appVariables.m_objHelper = new EdbHelper(m_appVariables);
			m_masterMessageOffsetHash	= new DBHash(m_appVariables,"EDBMESSAGEOFFSET");
			m_masterAttachmentOffsetHash = new DBHash(m_appVariables,"ATTACHMENTOFFSET");
		}
        /// <summary>
        /// Constructor for Exchange parsing in local system
        /// </summary>
        /// <param name="p_strEdbPath"> Edbfilepath.</param>
        /// <param name="p_strDestFolderPath">EMLdestinationfolder path</param>
        /// <param name="p_edbPageSize">EDB pagesize</param>
        /// <param name="p_strkey">Validation key</param>
		public Edb2013(string p_strEdbPath,string p_strDestFolderPath,int p_edbPageSize,string p_strkey)
		{
			// Path-based constructor. It records the source and destination in both the shared
			// state and this object, derives the companion path, and sets the page geometry before
			// building the helper.
			m_appVariables = new ApplicationVariables();
			if (string.IsNullOrEmpty(p_strkey))
				throw new ArgumentNullException(p_strkey);
			if (!"{01B5D572-D8B6-4ae0-95A2-01AA812F54B4}".Equals(p_strkey))
				throw new Exception();
			m_appVariables.m_formatVersion  = FormatVersion.EXCHANGE2013.GetHashCode();
			// Each path-based construction draws a fresh Guid, so two instances over the same file
			// issue different ids.
			m_ReaderGuid = Guid.NewGuid();
			m_appVariables.m_ReaderGuid = m_ReaderGuid;
			m_appVariables.m_strDestFolderPath = p_strDestFolderPath;
			m_strDestFolderPath = p_strDestFolderPath;
			m_strEdbPath = p_strEdbPath;
			m_strSrcFilePath = p_strEdbPath;
			m_appVariables.m_strEdbPath = p_strEdbPath;
			// The companion path is derived by swapping the extension text. C:\data\Mail.edb
			// becomes C:\data\Mail.stm and MAIL.EDB becomes MAIL.STM, while a mixed-case name such
			// as Mail.Edb matches neither test and is kept unchanged.
			string dir = Path.GetDirectoryName(p_strEdbPath);
			string file = Path.GetFileName(p_strEdbPath);
			if (file.Contains(".edb"))
			{
				file = file.Replace(".edb", ".stm");
			}
			else if (file.Contains(".EDB"))
			{
				file = file.Replace(".EDB", ".STM");
			}
			m_appVariables.strStmPath = dir + "\\" + file;
			m_appVariables.m_intPageSize =  p_edbPageSize;
			m_appVariables.m_intHeaderSize = 80;
			// The page body is the page size minus the fixed header size of 80, so a page size of
			// 32768 gives a body of 32688.
			m_appVariables.m_intPgBodySize = m_appVariables.m_intPageSize - m_appVariables.m_intHeaderSize;
			// Overwrites the enum-derived version set earlier in this constructor; the later
			// value, 20, is the one kept.
			m_appVariables.m_formatVersion = 20;
			try
			{
				log4net.Config.XmlConfigurator.Configure();

                if (ConfigurationManager.AppSettings["DBPath"] != null)
                    m_appVariables.DBPath = ConfigurationManager.AppSettings["DBPath"].ToString();
            }
			catch (Exception)
			{

			}
			m_appVariables.m_objHelper = new EdbHelper(m_appVariables);
			m_masterMessageOffsetHash = new DBHash(m_appVariables, "EDBMESSAGEOFFSET");
			m_masterAttachmentOffsetHash = new DBHash(m_appVariables, "ATTACHMENTOFFSET");
		}
        /// <summary>
        /// Constructor for Exchange parsing in Local system.
        /// </summary>
        /// <param name="p_objCreateParam"></param>
        /// <param name="p_edbPageSize"></param>
        /// <param name="p_strkey"></param>
		public Edb2013(CreateParam p_objCreateParam,int p_edbPageSize,string p_strkey)
		{
			m_appVariables = new ApplicationVariables();
			if (string.IsNullOrEmpty(p_strkey))
				throw new ArgumentNullException(p_strkey);
			if (!"{01B5D572-D8B6-4ae0-95A2-01AA812F54B4}".Equals(p_strkey))
				throw new Exception();
			// File-system parameters are copied only when the CreateParam carries a file object.
			// AssignFileSysParams casts that object to EDBFile, so any other type throws
			// InvalidCastException out of the constructor.
			if (null != p_objCreateParam.m_objFileObject)
			{
				AssignFileSysParams(p_objCreateParam);
			}
			m_appVariables.m_formatVersion  = FormatVersion.EXCHANGE2013.GetHashCode();
			m_ReaderGuid = Guid.NewGuid();
			m_appVariables.m_ReaderGuid = m_ReaderGuid;
			// From here on it matches the path-based constructor, with destination and source
			// taken from the CreateParam.
			m_appVariables.m_strDestFolderPath = p_objCreateParam.m_strDestinationPath;
			m_strDestFolderPath = p_objCreateParam.m_strDestinationPath;
			m_strEdbPath = p_objCreateParam.m_strSourcePath;
			m_strSrcFilePath = p_objCreateParam.m_strSourcePath;
			m_appVariables.m_strEdbPath = p_objCreateParam.m_strSourcePath;
			string dir = Path.GetDirectoryName(p_objCreateParam.m_strSourcePath);
			string file = Path.GetFileName(p_objCreateParam.m_strSourcePath);
			if (file.Contains(".edb"))
			{
				file = file.Replace(".edb", ".stm");
			}
			else if (file.Contains(".EDB"))
			{
				file = file.Replace(".EDB", ".STM");
			}
			m_appVariables.strStmPath = dir + "\\" + file;
			m_appVariables.m_intPageSize = p_edbPageSize;
			m_appVariables.m_intHeaderSize = 80;
			m_appVariables.m_intPgBodySize = m_appVariables.m_intPageSize - m_appVariables.m_intHeaderSize;
			m_appVariables.m_formatVersion = 20;

			try
			{
				log4net.Config.XmlConfigurator.Configure();

                if (ConfigurationManager.AppSettings["DBPath"] != null)
                    m_appVariables.DBPath = ConfigurationManager.AppSettings["DBPath"].ToString();
            }
			catch (Exception)
			{

			}
			m_appVariables.m_objHelper = new EdbHelper(m_appVariables);
			m_masterMessageOffsetHash = new DBHash(m_appVariables, "EDBMESSAGEOFFSET");
			m_masterAttachmentOffsetHash = new DBHash(m_appVariables, "ATTACHMENTOFFSET");
		}
        /// <summary>
        /// Copies the file object's actual size and its offset and size arrays into the shared
        /// state, replacing any earlier values.
        /// </summary>
        private void AssignFileSysParams(CreateParam p_objCreateParam)
        {
            EDBFile  obj = null;

            obj = (EDBFile)p_objCreateParam.m_objFileObject;
            m_appVariables.m_lngFileSize = obj.ActualSize;
            m_appVariables.m_lngOffsets = obj.Offsets;
            m_appVariables.m_lngSizes = obj.Sizes;
        }

		/// <summary>
		/// Constructor used for deserialization purpose.
		/// </summary>
		/// <param name="p_objDeSerialiseParams"></param>
		/// <param name="p_edbPageSize"></param>
		/// <param name="p_strkey"></param>
		public Edb2013(DeSerialiseParams p_objDeSerialiseParams, int p_edbPageSize, string p_strkey)
		{
			m_appVariables = new ApplicationVariables();
			if (string.IsNullOrEmpty(p_strkey))
				throw new ArgumentNullException(p_strkey);
			if (!"{01B5D572-D8B6-4ae0-95A2-01AA812F54B4}".Equals(p_strkey))
				throw new Exception();
			m_appVariables.m_formatVersion = FormatVersion.EXCHANGE2013.GetHashCode();
			// These geometry values go into the fresh ApplicationVariables created above, before
			// DeSerialize runs.
			m_appVariables.m_intPageSize = p_edbPageSize;
			m_appVariables.m_intHeaderSize = 80;
			m_appVariables.m_intPgBodySize = m_appVariables.m_intPageSize - m_appVariables.m_intHeaderSize;

			// Replaces the shared state, the reader Guid and both offset stores with the saved
			// ones. Values assigned above are superseded once the saved shared state is read.
			DeSerialize(p_objDeSerialiseParams.m_strDeserialiseFilePath);
			// The destination from the parameters is used only when it names an existing
			// directory. Otherwise a fixed subfolder of the user's roaming application-data folder
			// is used.
			if (!string.IsNullOrEmpty(p_objDeSerialiseParams.m_strDestinationPath) && Directory.Exists(p_objDeSerialiseParams.m_strDestinationPath))
					m_appVariables.m_strDestFolderPath = p_objDeSerialiseParams.m_strDestinationPath;
				else
					m_appVariables.m_strDestFolderPath = Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData) + "\\BRASATRO";

			m_strDestFolderPath = m_appVariables.m_strDestFolderPath;
			// A non-empty source path in the parameters overrides the restored one; the property
			// mirrors whichever value results.
			if (!string.IsNullOrEmpty(p_objDeSerialiseParams.m_strSourcePath))
				m_appVariables.m_strEdbPath = p_objDeSerialiseParams.m_strSourcePath;

			m_strSrcFilePath = m_appVariables.m_strEdbPath;

			try
			{
				log4net.Config.XmlConfigurator.Configure();

                if (ConfigurationManager.AppSettings["DBPath"] != null)
                    m_appVariables.DBPath = ConfigurationManager.AppSettings["DBPath"].ToString();
            }
			catch (Exception)
			{

			}

			m_appVariables.m_objHelper = new EdbHelper(m_appVariables);
			m_masterMessageOffsetHash = new DBHash(m_appVariables, "EDBMESSAGEOFFSET");
			m_masterAttachmentOffsetHash = new DBHash(m_appVariables, "ATTACHMENTOFFSET");
		}

		#endregion

		#region serialise - deserialise

		/// <summary>
		/// Serialise will store all the parameters passed to constructor,
		/// status like STOP, EMAIL COUNT, MAILBOX INFO, FOLDER INFO.
		/// </summary>
		/// <param name="f_filePath"></param>
		/// <returns></returns>
		public bool Serialize(string f_filePath)
		{
			Stream strm = null;
			try
			{
				#region Serialize
				BinaryFormatter bf = new BinaryFormatter();
				// An empty path returns false before any file is created or any field is touched.
				if (string.IsNullOrEmpty(f_filePath))
					return false;
				strm = File.Open(f_filePath, FileMode.Create);
				// Writes five objects in a fixed order: version string, reader Guid, message
				// offset store, attachment offset store, shared state. DeSerialize reads them back
				// in exactly this order, so the two methods must change together.
				bf.Serialize(strm, "2013");
				bf.Serialize(strm, m_ReaderGuid);
				bf.Serialize(strm, m_masterMessageOffsetHash);
				bf.Serialize(strm, m_masterAttachmentOffsetHash);

				// Stream, image-stream, helper and database-manager references are cleared before
				// the shared state is written, so the file carries none of them. They are rebuilt
				// right after the write.
				m_appVariables.m_objStream = null;
				m_appVariables.m_objE01Stream = null;
				m_appVariables.m_objVMDKStream = null;
				m_appVariables.m_objHelper = null;
				m_appVariables.dbManager = null;
				bool bSerialised = true;
				// A failure while writing the shared state is logged and reported as false. The
				// file still holds the four objects already written, and the live references are
				// still rebuilt below.
				try
				{
					bf.Serialize(strm, m_appVariables);
				}
				catch (Exception ex)
				{
					bSerialised = false;
					ObjectHolder.m_objLogFile.Error(ex.Message);
					ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
				}

				// New objects are created, not the cleared ones: a StreamObject, a helper, a
				// DbObjects and a SQLite DatabaseManager on DBPath. The E01 and VMDK stream fields
				// stay null.
				m_appVariables.m_objStream = new StreamObject();
				m_appVariables.m_objHelper = new EdbHelper(m_appVariables);
				m_appVariables.m_objDB = new DbObjects();
				m_appVariables.dbManager = new DatabaseManager(m_appVariables.DBPath, PrinoVex.Archiving.Engine.DataAccessLayer.StoreType.StoreTypeSQLite); 
				return bSerialised;
				#endregion
			}
			catch (Exception ex)
			{
				ObjectHolder.m_objLogFile.Error(ex.Message);
				ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
				return false;
			}
			finally
			{
				// The file is closed on every path, including the early returns and the caught
				// failures.
				if (strm != null)
					strm.Close();
			}
		}

		/// <summary>
		/// Deserialise will set  all the parameters passed to constructor at given state or status,
		/// status like STOP, EMAIL COUNT, MAILBOX INFO, FOLDER INFO.
		/// </summary>
		/// <param name="f_filePath"></param>
		/// <returns></returns>
		public bool DeSerialize(string f_filePath)
		{
			Stream strm = null;
			bool isAdvanceScan = false;
			try
			{
				#region Deserialize object

				BinaryFormatter bf = new BinaryFormatter();
				// Type resolution for the saved objects goes through this custom binder.
				bf.Binder = new EdbEngine.SessionBinder();
				// A null, empty or missing path returns false before any current state is dropped.
				if (string.IsNullOrEmpty(f_filePath))
					return false;
				if (!File.Exists(f_filePath))
					return false;

				// Current state is dropped before reading, so the fields are filled only by what
				// the file provides from here on.
				m_appVariables = null;
				m_masterMessageOffsetHash = null;
				m_masterAttachmentOffsetHash = null;

				strm = File.Open(f_filePath, FileMode.Open);
				// The leading version string is read only to advance the stream; its value is
				// never compared.
				string s = (string)bf.Deserialize(strm);

				m_ReaderGuid = (Guid)bf.Deserialize(strm);
				m_masterMessageOffsetHash = (DBHash)bf.Deserialize(strm);
				m_masterAttachmentOffsetHash = (DBHash)bf.Deserialize(strm);

				m_appVariables = (ApplicationVariables)bf.Deserialize(strm);
				
				m_appVariables.m_objStream = new StreamObject();
				// The saved stop flag is cleared, so loops in the new session run even if the
				// saved state had it set. Only the file stream object and the helper are rebuilt.
				raiseStopEvent(false);
                m_appVariables.m_objHelper = new EdbHelper(m_appVariables);
				// Returns true only when the saved state came from an advance scan and its DBPath
				// file still exists, in which case a SQLite DatabaseManager is opened on it. Any
				// other outcome returns false, including a successful read of a full-scan state.
				if (m_appVariables.m_bIsAdvanceScan)
				{
					if (!File.Exists(m_appVariables.DBPath))
						isAdvanceScan = false;
					else
					{
						m_appVariables.dbManager = new DatabaseManager(m_appVariables.DBPath, PrinoVex.Archiving.Engine.DataAccessLayer.StoreType.StoreTypeSQLite);
						isAdvanceScan = true;
					}
				}
				
				return isAdvanceScan;
				#endregion				
			}
			catch (Exception ex)
			{
				ObjectHolder.m_objLogFile.Error(ex.Message);
				ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
				return false;
			}
			finally
			{
				if (strm != null)
					strm.Close();
			}
		}

		#endregion

		#region IEDBEngine Members

		// Returns mailbox count
		//Add mailbox event
		public uint GetAllMailBoxes()
		{
            // The count equals the mailboxes raised, so with no eGetMailbox handler nothing is
            // raised and 0 is returned.
            uint ret_val = 0;
			try
			{
				// A public-folder scan reports the single public store kept at key 0 as one
				// mailbox flagged m_isPublicStore.
				if (m_appVariables.isPublicFolderScan)
				{
					EDBPublicFolder edbPublic = (EDBPublicFolder)(m_appVariables.hshEDBPublicFolder[0]);
					if (null != edbPublic)
					{
						if (eGetMailbox != null)
						{
							Mailbox objMailbox = new Mailbox(new MailboxID(m_ReaderGuid.ToString(), edbPublic.strPublicFolderId),
											 edbPublic.Name);
							objMailbox.m_isPublicStore = true;
							eGetMailbox(objMailbox);
							ret_val = ret_val + 1;
						}
					}
				}
				else
				{
					// Every entry of hshMailbox is reported here. Unlike readPrivateStoreMailbox,
					// names containing "/o" are not filtered out.
					foreach (String strKey in m_appVariables.hshMailbox.Keys)
					{
						EdbMailbox edbMailbox = (EdbMailbox)m_appVariables.hshMailbox[strKey];
						if (eGetMailbox != null)
						{
							Mailbox objMailbox = new Mailbox(new MailboxID(m_ReaderGuid.ToString(), edbMailbox.strMailBoxId),
											 edbMailbox.strMailBoxName);
							eGetMailbox(objMailbox);
							ret_val = ret_val + 1;
						}
					}
				}
			}
			catch (Exception ex)
			{
				ObjectHolder.m_objLogFile.Error(ex.Message);
				ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
			}
			return ret_val;
		}

		//If all folders to be read then we can calll readAllMailboxFolders routine
		public uint GetAllFolders(MailboxID p_objMailBoxId)
		{
            uint ret_val = 0;
			try
			{
				// Always returns 0; folders reach the caller only through eGetFolder. The
				// deserialize-call mode skips the mailbox event, and for a private store it walks
				// only the mailbox keyed by the given id.
				readMailboxFolders(m_appVariables.isPublicFolderScan, false, true, p_objMailBoxId.m_strMailboxID);
			}
			catch (Exception ex)
			{
				ObjectHolder.m_objLogFile.Error(ex.Message);
				ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
			}
			return ret_val;
		}

		public Attachment GetAttachment(AttachmentID p_attachmentID)
		{
            Attachment objAttachment = null;
            string strAttachmentId = string.Empty;
            string strMailboxId = string.Empty;
			try
			{
				// A null id returns null. An empty attachment or mailbox id also returns null
				// without any lookup.
				if (null != p_attachmentID)
				{
					strAttachmentId = p_attachmentID.m_strAttachmentID;
					strMailboxId = p_attachmentID.m_objItemID.m_objFolderID.m_objMailboxId.m_strMailboxID;
                    if (!string.IsNullOrEmpty(strAttachmentId) && !string.IsNullOrEmpty(strMailboxId))
					{
						// The key is the attachment id with the mailbox id appended, the same
						// concatenation the attachment-raising methods store under; attachment
						// "A7" in mailbox "M1" is looked up as "A7M1".
						Object obj = m_masterAttachmentOffsetHash[p_attachmentID.m_strAttachmentID+strMailboxId];
						if (obj != null)
						{
							// Dispatches on the stored object's class name in upper case. A stored
							// object of any other class matches neither case and yields null.
							string className = obj.GetType().Name.ToUpper();
							switch (className)
							{
								case "ATTACHMENTOFFSET":
									AttachmentOffset edbAttOffset = obj as AttachmentOffset;
									if (null != edbAttOffset)
									{
										// A stop request returns null before the attachment is
										// read.
										if (m_appVariables.isStopEventRaised)
											return objAttachment;
										// When the attachment reader reports failure, any partial
										// output is discarded.
										if (!(EdbAttachment.GetAttachment_2013(edbAttOffset.m_attachmentId, strMailboxId, false, edbAttOffset.m_TableName, out objAttachment, m_appVariables)))
											objAttachment = null;
									}
									break;
								case "EDBMESSAGEOFFSET":
									EdbMessageOffset msgOffset = obj as EdbMessageOffset;
									if (null != msgOffset)
									{
										// For an embedded message recorded from an offset whose
										// table is "Msg", the read uses the fixed table name
										// "1-23". Any other stored table name is used as it is.
										if (msgOffset.m_TableName == "Msg")
										{
											//for embeded attachment
											EdbAttachment.GetAttachment_2013(p_attachmentID.m_strAttachmentID,strMailboxId, false, "1-23", out objAttachment, m_appVariables);
										}
										else
											EdbAttachment.GetAttachment_2013(p_attachmentID.m_strAttachmentID,strMailboxId, false, msgOffset.m_TableName, out objAttachment, m_appVariables);
									}
									break;
							}
						}
						else
						{
							// With no stored offset, the read falls back to the mailbox's
							// attachment table; mailbox id 103 gives "Attachment_103".
							string attachmentTable = "Attachment_" + strMailboxId;
							EdbAttachment.GetAttachment_2013(p_attachmentID.m_strAttachmentID,strMailboxId, false, attachmentTable, out objAttachment, m_appVariables);
						}
						if (null != objAttachment)
						{
							// The caller's id replaces whatever id the reader set.
							objAttachment.Attachment_ID = p_attachmentID;
							// An embedded attachment arrives wrapped in an EmailItemWorker. The
							// wrapper is swapped for its Mail, whose own embedded attachments are
							// then unwrapped by checkEmbededAttachment. If the cast fails, the
							// exception is logged and the attachment is still returned.
							if (objAttachment.IsEmbeded)
							{
								objAttachment.EmbeddedMessage = ((EmailItemWorker)(objAttachment.EmbeddedMessage)).m_oMail;
								Mail objMail = (Mail)(objAttachment.EmbeddedMessage);
								GenericMessageItem genericItem = (GenericMessageItem)objMail;
								checkEmbededAttachment(ref genericItem, strMailboxId);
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
			return objAttachment;
		}

		public uint GetAttachmentsFromAttachmentIds(AttachmentID[] p_objAttachmentIds)
		{
            uint ret_val = 0;
			try
			{
				// Nothing is read when no eGetAttachment handler is attached, and the result is
				// then 0.
				if (eGetAttachment != null)
				{
					if (null != p_objAttachmentIds)
					{
						if (p_objAttachmentIds.Length > 0)
						{
							foreach (AttachmentID attachId in p_objAttachmentIds)
							{
								if (m_appVariables.isStopEventRaised)
								{
									break;
								}
								if (null != attachId)
								{
									// Each attachment is read and raised inside its own try, so a
									// failure is logged and the loop goes on. The handler is
									// called, and the count increased, even when GetAttachment
									// returned null.
									try
									{
										Attachment objAttachment = null;
										objAttachment = GetAttachment(attachId);
										eGetAttachment(objAttachment);
										objAttachment = null;
										ret_val++;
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
			return ret_val;
		}

		private JournalItem readJournal(JournalID p_objJournalId,GetParams p_oGetParams)
		{
			JournalItem objJournalRet = null;
			string strMsgId = string.Empty;
			string strFolderId = string.Empty;
			string strMailboxId = string.Empty;
			EdbMessageOffset edbMailMessageOffset = null;
			EdbFolder edbFolder = null;
			AttachFilterOptions oLocalAttachFilter = null;
			GenericMessageItem genericMessageItem = null;
			ArrayList alistAttachOffsetsRet = null;

			// The lookup is shared by every read* method. Find the EdbFolder, make sure the
			// mailbox's item table exists, select the row whose Id equals the item id, and let the
			// folder build the item from that row.
			try
			{
				if (p_oGetParams != null)
					oLocalAttachFilter = p_oGetParams.AttachFilter;
                if (p_objJournalId != null)
                {
                    strMsgId = p_objJournalId.strJournalID;
                    strFolderId = p_objJournalId.m_objFolderID.m_strFolderID;
                    strMailboxId = p_objJournalId.m_objFolderID.m_objMailboxId.m_strMailboxID;
                    if (m_appVariables.isStopEventRaised)
                        return objJournalRet;
                    if (!string.IsNullOrEmpty(strMsgId) && !string.IsNullOrEmpty(strFolderId) && !string.IsNullOrEmpty(strMailboxId))
                    {
                        edbFolder = findFolder(strMailboxId, strFolderId);
                        if (null != edbFolder)
                        {
                            EdbMailbox eMailbox = m_appVariables.hshMailbox[strMailboxId] as EdbMailbox;
                            if (eMailbox != null)
                            {
                                // The select runs against the mailbox-level table after the folder
                                // has been asked for its view table. If that table is still null
                                // or empty, no item is built and null is returned.
                                if (eMailbox.m_dtabItems == null)
                                    edbFolder.getViewTable();
                                if (eMailbox.m_dtabItems != null && eMailbox.m_dtabItems.Rows.Count > 0)
                                {
                                    // The filter quotes the id, so id 4711 gives "Id = '4711'".
                                    // Only the first matching row is used.
                                    DataRow[] foundMessage = eMailbox.m_dtabItems.Select(("Id = " + "'" + strMsgId + "'"));
                                    if (null != foundMessage && foundMessage.Length > 0)
                                        edbFolder.GetJournal(foundMessage[0], out genericMessageItem, out edbMailMessageOffset, out alistAttachOffsetsRet);
                                }
                            }
                        }

                        if (null == genericMessageItem)
                            return null;
                        // Embedded attachments are unwrapped first, because
                        // raiseAttachmentEventObj copies the embedded offsets that
                        // checkEmbededAttachment has just collected into
                        // m_embededAttachmentOffset.
                        checkEmbededAttachment(ref genericMessageItem, strMailboxId);
                        if ((null != edbFolder) && (null != alistAttachOffsetsRet))
                        {
                            // Attachments are raised only when the folder returned an offset list,
                            // even an empty one. Each offset in it is also stored under attachment
                            // id plus mailbox id for later GetAttachment calls.
                            raiseAttachmentEventObj(genericMessageItem, p_objJournalId.m_objFolderID.m_objMailboxId.m_strMailboxID,
                                                    edbFolder.strFolderID, strMsgId, alistAttachOffsetsRet,
                                                    IPMClassType.Journal, oLocalAttachFilter);
                        }
                        // The caller's id object is attached to the result, and its folder type
                        // code is set from the folder's container class.
                        objJournalRet = genericMessageItem as JournalItem;
                        objJournalRet.Journal_ID = p_objJournalId;
                        if (null != edbFolder)
                            objJournalRet.FolderPath = edbFolder.FolderPath;
                        SetFolderTypeInFolderID(ref objJournalRet.Journal_ID.m_objFolderID, edbFolder.strContainerClass);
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
				strMsgId = null;
				edbMailMessageOffset = null;
				edbFolder = null;
				oLocalAttachFilter = null;
			}
			return objJournalRet;
		}
		private NoteItem readNote(NoteID p_objNoteId, GetParams p_oGetParams)
		{
			NoteItem objNoteRet = null;
			string strMsgId = string.Empty;
			string strFolderId = string.Empty;
			string strMailboxId = string.Empty;
			EdbMessageOffset edbMailMessageOffset = null;
			GenericMessageItem genericMessageItem = null;
			ArrayList alistAttachOffsetsRet = null;
			EdbFolder edbFolder = null;
			AttachFilterOptions oLocalAttachFilter = null;

			// Same lookup as readJournal, with the item built by the folder's GetNote and raised
			// with the Note class type. No object filter is applied.
			try
			{
				if (p_oGetParams != null)
					oLocalAttachFilter = p_oGetParams.AttachFilter;
                if (p_objNoteId != null)
                {
                    strMsgId = p_objNoteId.strNoteID;
                    strFolderId = p_objNoteId.m_objFolderID.m_strFolderID;
                    strMailboxId = p_objNoteId.m_objFolderID.m_objMailboxId.m_strMailboxID;
                    if (m_appVariables.isStopEventRaised)
                        return objNoteRet;
                    if (!string.IsNullOrEmpty(strMsgId) && !string.IsNullOrEmpty(strFolderId) && !string.IsNullOrEmpty(strMailboxId))
                    {
                        edbFolder = findFolder(strMailboxId, strFolderId);
                        if (null != edbFolder)
                        {
                            EdbMailbox eMailbox = m_appVariables.hshMailbox[strMailboxId] as EdbMailbox;
                            if (eMailbox != null)
                            {
                                if (eMailbox.m_dtabItems == null)
                                    edbFolder.getViewTable();
                                if (eMailbox.m_dtabItems != null && eMailbox.m_dtabItems.Rows.Count > 0)
                                {
                                    DataRow[] foundMessage = eMailbox.m_dtabItems.Select(("Id = " + "'" + strMsgId + "'"));
                                    if (null != foundMessage && foundMessage.Length > 0)
                                        edbFolder.GetNote(foundMessage[0], out genericMessageItem, out edbMailMessageOffset, out alistAttachOffsetsRet);
                                }
                            }
                        }
                        checkEmbededAttachment(ref genericMessageItem, strMailboxId);
                        if ((null != edbFolder) && (null != alistAttachOffsetsRet))
                        {
                            raiseAttachmentEventObj(genericMessageItem, p_objNoteId.m_objFolderID.m_objMailboxId.m_strMailboxID,
                                                    edbFolder.strFolderID, strMsgId, alistAttachOffsetsRet,
                                                    IPMClassType.Note, oLocalAttachFilter);
                        }
                        objNoteRet = genericMessageItem as NoteItem;
                        objNoteRet.Note_ID = p_objNoteId;
                        if (null != edbFolder)
                            objNoteRet.FolderPath = edbFolder.FolderPath;
                        SetFolderTypeInFolderID(ref objNoteRet.Note_ID.m_objFolderID, edbFolder.strContainerClass);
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
				strMsgId = null;
				edbMailMessageOffset = null;
				edbFolder = null;
				oLocalAttachFilter = null;
			}
			return objNoteRet;
		}
		private TaskItem readTask(TaskID p_objTaskId, GetParams p_oGetParams)
		{
			TaskItem tempRetTask = null;
			string strTaskid = string.Empty;
			string strFolderId = string.Empty;
			string strMailboxId = string.Empty;
			EdbMessageOffset edbMailMessageOffset = null;
			EdbFolder edbFolder = null;
			AttachFilterOptions oLocalAttachFilter = null;
			GenericMessageItem genericMessageItem = null;
			ArrayList alistAttachOffsetsRet = null;
			try
			{
                if (p_objTaskId != null)
                {
                    if (p_oGetParams != null)
                        oLocalAttachFilter = p_oGetParams.AttachFilter;
                    strTaskid = p_objTaskId.strTaskID;
                    strFolderId = p_objTaskId.m_objFolderID.m_strFolderID;
                    strMailboxId = p_objTaskId.m_objFolderID.m_objMailboxId.m_strMailboxID;
                    // All three ids must be non-empty; otherwise null is returned without any
                    // lookup.
                    if (!string.IsNullOrEmpty(strTaskid) && !string.IsNullOrEmpty(strFolderId) && !string.IsNullOrEmpty(strMailboxId))
                    {
                        if (m_appVariables.isStopEventRaised)
                            return tempRetTask;
                        edbFolder = findFolder(strMailboxId, strFolderId);
                        if (null != edbFolder)
                        {
                            EdbMailbox eMailbox = m_appVariables.hshMailbox[strMailboxId] as EdbMailbox;
                            if (eMailbox != null)
                            {
                                if (eMailbox.m_dtabItems == null)
                                    edbFolder.getViewTable();
                                if (eMailbox.m_dtabItems != null && eMailbox.m_dtabItems.Rows.Count > 0)
                                {
                                    DataRow[] foundMessage = eMailbox.m_dtabItems.Select(("Id = " + "'" + strTaskid + "'"));
                                    if (null != foundMessage && foundMessage.Length > 0)
                                        edbFolder.GetTask(foundMessage[0], out genericMessageItem, out edbMailMessageOffset, out alistAttachOffsetsRet);
                                }
                            }
                        }

                        if (null == genericMessageItem)
                            return null;

                        // The object filter runs only when email filtering is requested. A
                        // non-match returns null before any attachment is raised. An exception in
                        // the filter is logged and treated as a match, so the task is still
                        // returned.
                        if (null != p_oGetParams)
                        {
                            if (null != p_oGetParams.ObjectFilter)
                            {
                                if (p_oGetParams.ObjectFilter.bIsEmailFilter)
                                {
                                    try
                                    {
                                        bool isFilterMatched = false;
                                        SysReader2CommanMethods objSysReadCommnMeth = new SysReader2CommanMethods();
                                        objSysReadCommnMeth.applyFilter(ref isFilterMatched, p_oGetParams, genericMessageItem, MailItemType.Task);
                                        if (!isFilterMatched)
                                            return null;
                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Error(ex.Message + ("[GetMail:ApplyFilter]"));
                                        ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
                                    }
                                    finally
                                    {

                                    }
                                }
                            }
                        }

                        checkEmbededAttachment(ref genericMessageItem, strMailboxId);
                        if ((null != edbFolder) && (null != alistAttachOffsetsRet))
                        {
                            raiseAttachmentEventObj(genericMessageItem, p_objTaskId.m_objFolderID.m_objMailboxId.m_strMailboxID,
                                                    edbFolder.strFolderID, strTaskid, alistAttachOffsetsRet,
                                                    IPMClassType.Task, oLocalAttachFilter);
                        }
                        tempRetTask = genericMessageItem as TaskItem;
                        tempRetTask.Task_ID = p_objTaskId;
                        if (null != edbFolder)
                            tempRetTask.FolderPath = edbFolder.FolderPath;
                        SetFolderTypeInFolderID(ref tempRetTask.Task_ID.m_objFolderID, edbFolder.strContainerClass);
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
				strTaskid = null;
				edbMailMessageOffset = null;
				edbFolder = null;
				oLocalAttachFilter = null;
			}
			return tempRetTask;
		}
		private AppointmentItem readCalendar(AppointmentID p_objCalendarId, GetParams p_oGetParams)
		{
			AppointmentItem tempRetMail = null;
			string strMailId = string.Empty;
			string strFolderId = string.Empty;
			string strMailboxId = string.Empty;
			GenericMessageItem genericMessageItem = null;
			EdbMessageOffset edbMailMessageOffset = null;
			ArrayList alistAttachOffsetsRet = null;
			EdbFolder edbFolder = null;
			AttachFilterOptions oLocalAttachFilter = null;
			try
			{
				if (p_oGetParams != null)
					oLocalAttachFilter = p_oGetParams.AttachFilter;
                if (p_objCalendarId != null)
                {
                    strMailId = p_objCalendarId.strCalendarID;
                    strFolderId = p_objCalendarId.m_objFolderID.m_strFolderID;
                    strMailboxId = p_objCalendarId.m_objFolderID.m_objMailboxId.m_strMailboxID;
                    if (m_appVariables.isStopEventRaised)
                        return tempRetMail;
                    if (!string.IsNullOrEmpty(strMailId) && !string.IsNullOrEmpty(strFolderId) && !string.IsNullOrEmpty(strMailboxId))
                    {
                        edbFolder = findFolder(strMailboxId, strFolderId);
                        if (null != edbFolder)
                        {
                            EdbMailbox eMailbox = m_appVariables.hshMailbox[strMailboxId] as EdbMailbox;
                            if (eMailbox != null)
                            {
                                if (eMailbox.m_dtabItems == null)
                                    edbFolder.getViewTable();
                                if (eMailbox.m_dtabItems != null && eMailbox.m_dtabItems.Rows.Count > 0)
                                {
                                    DataRow[] foundMessage = eMailbox.m_dtabItems.Select(("Id = " + "'" + strMailId + "'"));
                                    // GetCalendar receives the row's ItemArray rather than the
                                    // DataRow, the same overload processCalendar uses during
                                    // scans.
                                    if (null != foundMessage && foundMessage.Length > 0)
                                        edbFolder.GetCalendar(foundMessage[0].ItemArray, out genericMessageItem, out edbMailMessageOffset, out alistAttachOffsetsRet);
                                }
                            }
                        }

                        if (null == genericMessageItem)
                            return null;

                        // The common-methods object is created by the filter when the filter runs,
                        // and otherwise just before recurrence and time zone need it.
                        SysReader2CommanMethods objSysReadCommnMeth = null;
                        if (null != p_oGetParams)
                        {
                            if (null != p_oGetParams.ObjectFilter)
                            {
                                if (p_oGetParams.ObjectFilter.bIsEmailFilter)
                                {
                                    try
                                    {
                                        bool isFilterMatched = false;
                                        objSysReadCommnMeth = new SysReader2CommanMethods();
                                        objSysReadCommnMeth.applyFilter(ref isFilterMatched, p_oGetParams, genericMessageItem, MailItemType.Appointment);
                                        if (!isFilterMatched)
                                            return null;
                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Error(ex.Message + ("[GetMail:ApplyFilter]"));
                                        ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
                                    }
                                    finally
                                    {
                                    }

                                }
                            }
                        }
                        if (null == objSysReadCommnMeth)
                            objSysReadCommnMeth = new SysReader2CommanMethods();
                        checkEmbededAttachment(ref genericMessageItem, strMailboxId);
                        tempRetMail = genericMessageItem as AppointmentItem;
                        // A present RecurrenceState marks the appointment as recurring and passes
                        // it to setRecuurence. The time zone is then applied to every appointment
                        // that was built.
                        if ((null != tempRetMail) && (null != tempRetMail.RecurrenceState))
                        {
                            tempRetMail.IsRecurring = true;
                            objSysReadCommnMeth.setRecuurence(tempRetMail);
                        }

                        if (null != tempRetMail)
                            objSysReadCommnMeth.setTimeZone(ref tempRetMail);

                        // Attachments are raised only after recurrence and time zone are set on
                        // the item.
                        if (null != edbFolder && null != alistAttachOffsetsRet)
                        {
                            raiseAttachmentEventObj(tempRetMail,p_objCalendarId.m_objFolderID.m_objMailboxId.m_strMailboxID,
                                                    edbFolder.strFolderID, strMailId, alistAttachOffsetsRet,
                                                    IPMClassType.Appointment, oLocalAttachFilter);
                        }
                        if (null != tempRetMail)
                            tempRetMail.Appointment_ID = p_objCalendarId;

                        if (null != edbFolder)
                            tempRetMail.FolderPath = edbFolder.FolderPath;
                        SetFolderTypeInFolderID(ref tempRetMail.Appointment_ID.m_objFolderID, edbFolder.strContainerClass);
                        if (p_oGetParams != null && tempRetMail != null)
                        {
                            if (p_oGetParams.EnumMode.Equals(Mode.LargeFileMode))
                            {
                                objSysReadCommnMeth = new SysReader2CommanMethods();
                                objSysReadCommnMeth = null;
                            }
                        }
                        objSysReadCommnMeth = null;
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
				strMailId = null;
				edbMailMessageOffset = null;
				edbFolder = null;
				oLocalAttachFilter = null;
			}
			return tempRetMail;
		}
		private ContactItem readContact(ContactID p_objContactId, GetParams p_oGetParams)
		{
			ContactItem tempRetMail = null;
			string strMsgId = string.Empty;
			string strFolderId = string.Empty;
			string strMailboxId = string.Empty;
			GenericMessageItem genericMessageItem = null;
			EdbMessageOffset edbMailMessageOffset = null;
			ArrayList alistAttachOffsetsRet = null;
			EdbFolder edbFolder = null;
			AttachFilterOptions oLocalAttachFilter = null;
			try
			{
				if (p_oGetParams != null)
					oLocalAttachFilter = p_oGetParams.AttachFilter;
                if (p_objContactId != null)
                {
                    strMsgId = p_objContactId.strContactID;
                    strFolderId = p_objContactId.m_objFolderID.m_strFolderID;
                    strMailboxId = p_objContactId.m_objFolderID.m_objMailboxId.m_strMailboxID;
                    if (m_appVariables.isStopEventRaised)
                        return tempRetMail;
                    if (!string.IsNullOrEmpty(strMsgId) && !string.IsNullOrEmpty(strFolderId) && !string.IsNullOrEmpty(strMailboxId))
                    {
                        // Same lookup as readJournal, with the item built by GetContact and raised
                        // with the Contact class type.
                        edbFolder = findFolder(strMailboxId, strFolderId);
                        if (null != edbFolder)
                        {
                            EdbMailbox eMailbox = m_appVariables.hshMailbox[strMailboxId] as EdbMailbox;
                            if (eMailbox != null)
                            {
                                if (eMailbox.m_dtabItems == null)
                                    edbFolder.getViewTable();
                                if (eMailbox.m_dtabItems != null && eMailbox.m_dtabItems.Rows.Count > 0)
                                {
                                    DataRow[] foundMessage = eMailbox.m_dtabItems.Select(("Id = " + "'" + strMsgId + "'"));
                                    if (null != foundMessage && foundMessage.Length > 0)
                                        edbFolder.GetContact(foundMessage[0], out genericMessageItem, out edbMailMessageOffset, out alistAttachOffsetsRet);
                                }
                            }
                        }

                        if (null == genericMessageItem)
                            return null;

                        checkEmbededAttachment(ref genericMessageItem, strMailboxId);
                        if ((null != edbFolder) && (null != alistAttachOffsetsRet))
                        {
                            raiseAttachmentEventObj(genericMessageItem, p_objContactId.m_objFolderID.m_objMailboxId.m_strMailboxID,
                                                    edbFolder.strFolderID, strMsgId, alistAttachOffsetsRet,
                                                    IPMClassType.Contact, oLocalAttachFilter);
                        }
                        tempRetMail = genericMessageItem as ContactItem;
                        tempRetMail.Contact_ID = p_objContactId;
                        if (null != edbFolder)
                            tempRetMail.FoldePath = edbFolder.FolderPath;
                        SetFolderTypeInFolderID(ref tempRetMail.Contact_ID.m_objFolderID, edbFolder.strContainerClass);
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
				strMsgId = null;
				edbMailMessageOffset = null;
				edbFolder = null;
                oLocalAttachFilter = null;
			}
			return tempRetMail;
		}
		private Mail readMail(MailID p_objMailId, GetParams p_oGetParams)
		{
			Mail tempRetMail = null;
			string strOutParserConfigFile = string.Empty;
			string strMsgId = string.Empty;
			string strFolderId = string.Empty;
			string strMailboxId = string.Empty;
			EdbMessageOffset edbMailMessageOffset = null;
			EdbFolder edbFolder = null;
			AttachFilterOptions oLocalAttachFilter = null;
			GenericMessageItem genericMessageItem = null; 
			ArrayList alistAttachOffsetsRet = null;
			try
			{
                if (p_objMailId != null)
                {
                    if (p_oGetParams != null)
                        oLocalAttachFilter = p_oGetParams.AttachFilter;
                    strMsgId = p_objMailId.m_strMailID;
                    strFolderId = p_objMailId.m_objFolderID.m_strFolderID;
                    strMailboxId = p_objMailId.m_objFolderID.m_objMailboxId.m_strMailboxID;
                    if (m_appVariables.isStopEventRaised)
                        return tempRetMail;
                    // All three ids must be non-empty; otherwise null is returned.
                    if (!string.IsNullOrEmpty(strMsgId) && !string.IsNullOrEmpty(strFolderId) && !string.IsNullOrEmpty(strMailboxId))
                    {
                        edbFolder = findFolder(strMailboxId, strFolderId);
                        if (null != edbFolder)
                        {
                            EdbMailbox eMailbox = m_appVariables.hshMailbox[strMailboxId] as EdbMailbox;
                            if (eMailbox != null)
                            {
                                if (eMailbox.m_dtabItems == null)
                                    edbFolder.getViewTable();
                                if (eMailbox.m_dtabItems != null && eMailbox.m_dtabItems.Rows.Count > 0)
                                {
                                    DataRow[] foundMessage = eMailbox.m_dtabItems.Select(("Id = " + "'" + strMsgId + "'"));
                                    if (null != foundMessage && foundMessage.Length > 0)
                                        edbFolder.GetMessageAsObject(foundMessage[0], true, out genericMessageItem, out edbMailMessageOffset, out alistAttachOffsetsRet);
                                }
                            }
                        }
                        if (null == genericMessageItem)
                            return null;
                        if (null != p_oGetParams)
                        {
                            if (null != p_oGetParams.ObjectFilter)
                            {
                                if (p_oGetParams.ObjectFilter.bIsEmailFilter)
                                {
                                    try
                                    {
                                        bool isFilterMatched = false;
                                        SysReader2CommanMethods objSysReadCommnMeth = new SysReader2CommanMethods();
                                        objSysReadCommnMeth.applyFilter(ref isFilterMatched, p_oGetParams, genericMessageItem, MailItemType.Email);
                                        if (!isFilterMatched)
                                            return null;
                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Error(ex.Message + ("[GetMail:ApplyFilter]"));
                                        ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
                                    }
                                    finally
                                    {

                                    }

                                }
                            }
                        }
                        // The .eml name is the destination folder, the reader Guid, an underscore
                        // and the message id, as in D:\out\{guid}_88.eml. raiseGenericMsgEvent
                        // uses the same pattern, so a file already written during a scan is found
                        // by the existence check below and left alone.
                        string outParserConfigFilePath = (m_strDestFolderPath + ("\\")) + m_ReaderGuid + ("_") + strMsgId + ".eml";
                        if (m_appVariables.isStopEventRaised)
                            return tempRetMail;
                        // Sets the caller's FolderID type code from the container class. The codes
                        // match SetFolderTypeInFolderID, except that IPF.Contact.RecipientCache
                        // falls to the default here.
                        switch (edbFolder.strContainerClass)
                        {
                            case "IPF.Appointment":
                                p_objMailId.m_objFolderID.m_FolderType = 1;
                                break;
                            case "IPF.Contact":
                                p_objMailId.m_objFolderID.m_FolderType = 7;
                                break;
                            case "IPF.Journal":
                                p_objMailId.m_objFolderID.m_FolderType = 3;
                                break;
                            case "IPF.StickyNote":
                                p_objMailId.m_objFolderID.m_FolderType = 5;
                                break;
                            case "IPF.Task":
                                p_objMailId.m_objFolderID.m_FolderType = 6;
                                break;
                            default:
                                p_objMailId.m_objFolderID.m_FolderType = 4;
                                break;
                        }
                        checkEmbededAttachment(ref genericMessageItem, strMailboxId);
                        // Mail goes through raiseAttachmentEvent, which attaches no class type to
                        // attachment ids and applies the exclusion filter to contact photos as
                        // well.
                        if (null != alistAttachOffsetsRet)
                            raiseAttachmentEvent(ref genericMessageItem, p_objMailId.m_objFolderID.m_objMailboxId.m_strMailboxID,
                                                 edbFolder.strFolderID, strMsgId, alistAttachOffsetsRet, oLocalAttachFilter);
                        try
                        {
                            // The .eml file is written only when it is missing, and only when
                            // there are no GetParams or the mode is LargeFileMode. GetMail(MailID)
                            // passes null, so that path writes any missing file. A conversion
                            // error is logged and the mail is still returned.
                            if (!File.Exists(outParserConfigFilePath))
                            {
                                bool proceed = false;
                                if (null == p_oGetParams)
                                    proceed = true;
                                if (p_oGetParams != null)
                                {
                                    if (p_oGetParams.EnumMode.Equals(Mode.LargeFileMode))
                                        proceed = true;
                                }
                                if (proceed)
                                {
                                    Mail objEmailItem = genericMessageItem as Mail;
                                    MailManipulator objMailManipulator = new MailManipulator();
                                    if (null != objEmailItem)
                                        objMailManipulator.convertEmailItemToEml(ref objEmailItem, outParserConfigFilePath, m_strDestFolderPath);
                                }
                            }
                        }
                        catch (Exception excep)
                        {
                            ObjectHolder.m_objLogFile.Error(excep.Message);
                            ObjectHolder.m_objLogFile.Error(excep.StackTrace.ToString());
                        }
                        // The result gets the caller's id, the .eml path and an MD5 value. The
                        // path is set even when no file was written.
                        tempRetMail = genericMessageItem as Mail;
                        tempRetMail.m_objMailID = p_objMailId;
                        tempRetMail.m_strEMLFilePath = outParserConfigFilePath;
                        tempRetMail.m_strFolderPath = edbFolder.FolderPath;
                        MailManipulator ObjMailMinpulator = new MailManipulator();
                        if (null != tempRetMail)
                            tempRetMail.MD5 = ObjMailMinpulator.GetMD5Value(tempRetMail);
                        ObjMailMinpulator = null;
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
				strOutParserConfigFile = null;
				strMsgId = null;
				strFolderId = null;
				edbMailMessageOffset = null;
				edbFolder = null;
				oLocalAttachFilter = null;
			}
			return tempRetMail;
		}

		public Mail GetMail(MailID p_objMailId)
		{
            Mail tempRetMail = null;
			// Unfiltered read; readMail with null parameters also writes the .eml file when it is
			// missing.
			tempRetMail = readMail(p_objMailId, null);
			return tempRetMail;
		}

		// Returns number of mails and iterates and displays mail details using eGetMail delegate
		public uint GetMailList(MailID[] p_objMailId)
		{
            uint ret_val = 0;
			try
			{
				if (null != p_objMailId)
				{
					if (p_objMailId.Length > 0)
					{
						foreach (MailID mailId in p_objMailId)
						{
							try
							{
								if (null != mailId)
								{
									// The stop flag is checked after the read, so a stop during a
									// read discards that mail uncounted. A failure on one mail is
									// logged and the loop continues.
									Mail oMail = GetMail(mailId);
									if (m_appVariables.isStopEventRaised)
									{
										break;
									}
									// Only mails handed to an eGetMail handler are counted.
									if ((null != oMail) && (null != eGetMail))
									{
										eGetMail(oMail);
										ret_val = ret_val + 1;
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
			return ret_val;
		}

		private uint processFolderItems(FolderID p_objFolderIds, GetParams p_oGetparams)
		{
			EdbFolder objFolder = null;
			uint totalCount = 0;
			ClsFolderCompletion objCompletion = new ClsFolderCompletion();
			try
			{
				if (null != p_objFolderIds)
				{
					objFolder = findFolder(p_objFolderIds.m_objMailboxId.m_strMailboxID, p_objFolderIds.m_strFolderID);
					if (null != objFolder)
					{
						// Clearing the folder's cached item table sends getFolder down the
						// readFolderMessages path instead of ProcessMsgItems.
						objFolder.m_dtabItems = null;
						ThreadParams td = new ThreadParams(objFolder);
						totalCount = getFolder(td, p_oGetparams);
					}
				}
				// The completion is raised even when the folder is not found, with a count of 0,
				// but not after a stop.
				objCompletion.m_objFolderID = p_objFolderIds;
				objCompletion.m_uiFolderItemsCnt = totalCount;
				if ((eFolderItemsCompletion != null) && !(m_appVariables.isStopEventRaised))
					eFolderItemsCompletion(objCompletion);
				// Finalization is suppressed on the first open source among the file stream, the
				// VMDK stream and the E01 stream. The image streams are considered only when no
				// file stream is open.
				if (null != m_appVariables.m_objStream.m_objFileStream)
					GC.SuppressFinalize(m_appVariables.m_objStream);
				else if (null != m_appVariables.m_objVMDKStream)
					GC.SuppressFinalize(m_appVariables.m_objVMDKStream);
				else if (null != m_appVariables.m_objE01Stream)
					GC.SuppressFinalize(m_appVariables.m_objE01Stream);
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
			return totalCount;
		}

		public uint GetFolderItems(FolderID p_objFolderIds)
		{
            uint uiTotalCount = 0;
			try
			{
				// No GetParams reach readFolderMessages on this path, so processMail passes a null
				// filter to the mail event.
				uiTotalCount = processFolderItems(p_objFolderIds, null);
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
			return uiTotalCount;
		}

		private EdbFolder findFolder(string p_mailboxID, string p_folderID)
		{
			EdbFolder objFolderFound = null;
			try
			{
				EDBPublicFolder objPublicFolder;
				// A public scan looks only in the first public-store entry and ignores the mailbox
				// id.
				if (m_appVariables.isPublicFolderScan)
				{
					foreach (DictionaryEntry entry in m_appVariables.hshEDBPublicFolder)
					{
						objPublicFolder = (EDBPublicFolder)entry.Value;
						objFolderFound = (EdbFolder)objPublicFolder.PublicFolders[p_folderID];
						break;//Not required to scan other Edb
					}
				}
				else
				{
					// A private scan indexes hshMailbox by mailbox id and the mailbox's folders by
					// folder id. An unknown id yields null, and any exception is logged.
					EdbMailbox objMailbox = (EdbMailbox)m_appVariables.hshMailbox[p_mailboxID];
					objFolderFound = (EdbFolder)objMailbox.MailBoxFolders[p_folderID];

				}
			}
			catch (Exception ex)
			{
				ObjectHolder.m_objLogFile.Error(ex.Message);
				ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
			}
			return objFolderFound;
		}

		#region Overloaded private processtems
		private uint ProcessMsgItems(DataTable p_messagesFound, String p_sMailboxId, String p_sFolderId,
									 GetParams p_oGetParams)
		{
			uint totalCount = 0;
			AppointmentID calId = null;
			MailID objMId = null;
			ContactID cotId = null;
			TaskID tstId = null;
			NoteID ntId = null;
			JournalID jrnId = null;
			DistributionListID distId = null;
			List<MailID> ltEmlMsgIds = null;
			List<AppointmentID> ltCalMsgIds = null;
			List<ContactID> ltCntMsgIds = null;
			List<TaskID> ltTaskMsgIds = null;
			List<NoteID> ltNoteMsgIds = null;
			List<JournalID> ltJrnlMsgIds = null;
			List<DistributionListID> distListIds = null;
			object[] dr = null;
			string strType = null;
			try
			{
				if (m_appVariables.isStopEventRaised)
					return totalCount;
				foreach (DataRow row in p_messagesFound.Rows)
				{
					if (m_appVariables.isStopEventRaised)
					{
						break;
					}
					dr = null;
					dr = row.ItemArray;
					// Column "Type" selects the id list, and column 0 supplies the item id for
					// every id built below.
					strType = (string)row["Type"];
					// IPM.Appointment and IPM.Meeting both become appointments, and IPM.Activity
					// and IPM.Journal both become journals.
					switch (strType)
					{
						case "IPM.Appointment":
						case "IPM.Meeting":
							if (null == ltCalMsgIds)
								ltCalMsgIds = new List<AppointmentID>();
							calId = new AppointmentID(m_ReaderGuid.ToString(),p_sMailboxId, p_sFolderId, dr[0].ToString());
							ltCalMsgIds.Add(calId);
							break;
						case "IPM.DistList":
							if (null == distListIds)
								distListIds = new List<DistributionListID>();
							distId = new DistributionListID(m_ReaderGuid.ToString(),p_sMailboxId, p_sFolderId, dr[0].ToString());
							distListIds.Add(distId);
							break;
						case "IPM.Contact":
							if (null == ltCntMsgIds)
								ltCntMsgIds = new List<ContactID>();
							cotId = new ContactID(m_ReaderGuid.ToString(),p_sMailboxId, p_sFolderId, dr[0].ToString());
							ltCntMsgIds.Add(cotId);
							break;
						case "IPM.Task":
							if (null == ltTaskMsgIds)
								ltTaskMsgIds = new List<TaskID>();
							tstId = new TaskID(m_ReaderGuid.ToString(),p_sMailboxId, p_sFolderId, dr[0].ToString());
							ltTaskMsgIds.Add(tstId);
							break;

						case "IPM.Activity":
						case "IPM.Journal":
							if (null == ltJrnlMsgIds)
								ltJrnlMsgIds = new List<JournalID>();
							jrnId = new JournalID(m_ReaderGuid.ToString(),p_sMailboxId, p_sFolderId, dr[0].ToString());
							ltJrnlMsgIds.Add(jrnId);
							break;
						case "IPM.StickyNote":
							if (null == ltNoteMsgIds)
								ltNoteMsgIds = new List<NoteID>();
							ntId = new NoteID(m_ReaderGuid.ToString(),p_sMailboxId, p_sFolderId, dr[0].ToString());
							ltNoteMsgIds.Add(ntId);
							break;
						case "IPM.Note":
							if (null == ltEmlMsgIds)
								ltEmlMsgIds = new List<MailID>();
							objMId = new MailID(m_ReaderGuid.ToString(),p_sMailboxId, p_sFolderId, dr[0].ToString());
							ltEmlMsgIds.Add(objMId);
							break;
						// Any unlisted type, including an empty one, is read as mail.
						default:
							if (null == ltEmlMsgIds)
								ltEmlMsgIds = new List<MailID>();
							objMId = new MailID(m_ReaderGuid.ToString(),p_sMailboxId, p_sFolderId, dr[0].ToString());
							ltEmlMsgIds.Add(objMId);
							break;
					}
				}
				if (m_appVariables.isStopEventRaised)
					return totalCount;
				// With GetParams every list is read and the counts are summed, in the order mail,
				// calendar, contact, distribution list, task, journal, note. Without GetParams
				// only mails are read, so 3 mails and 2 tasks give at most 3, against at most 5
				// with GetParams.
				if (null != p_oGetParams)
				{
					if (null != ltEmlMsgIds)
						totalCount = GetMailList(p_oGetParams, ltEmlMsgIds.ToArray());
					if (null != ltCalMsgIds)
						totalCount += GetCalendarList(p_oGetParams, ltCalMsgIds.ToArray());
					if (null != ltCntMsgIds)
						totalCount += GetContactList(p_oGetParams, ltCntMsgIds.ToArray());
					if (null != distListIds)
						totalCount += GetDistributionItemsList(p_oGetParams, distListIds.ToArray());
					if (null != ltTaskMsgIds)
						totalCount += GetTaskList(p_oGetParams, ltTaskMsgIds.ToArray());
					if (null != ltJrnlMsgIds)
						totalCount += GetJournalList(p_oGetParams, ltJrnlMsgIds.ToArray());
					if (null != ltNoteMsgIds)
						totalCount += GetNoteList(p_oGetParams, ltNoteMsgIds.ToArray());
				}
				else
				{
					if (null != ltEmlMsgIds)
						totalCount = GetMailList(ltEmlMsgIds.ToArray());
				}
			}
			catch (Exception ex)
			{
				ObjectHolder.m_objLogFile.Error(ex.Message);
				ObjectHolder.m_objLogFile.Error(ex.StackTrace);
			}
			finally
			{
				ltEmlMsgIds = null;
				dr = null;
			}
			return totalCount;
		}

		private uint processMsgTask(DataTable p_messagesFound, String p_sMailboxId, String p_sFolderId,
									GetParams p_oGetParams)
		{
			uint totalCount = 0;
			TaskID[] TaskIds = null;
			object[] dr = null;
			int index = 0;
			try
			{
				if (m_appVariables.isStopEventRaised)
					return totalCount;
				// The id array is sized to the row count before the loop. A stop mid-loop leaves
				// trailing null slots, but the stop check after the loop returns before they are
				// read.
				TaskIds = new TaskID[p_messagesFound.Rows.Count];
				foreach (DataRow row in p_messagesFound.Rows)
				{
					if (m_appVariables.isStopEventRaised)
					{
						break;
					}
					dr = null;
					dr = row.ItemArray;
					TaskIds[index++] = new TaskID(m_ReaderGuid.ToString(),p_sMailboxId, p_sFolderId, dr[0].ToString());
				}
				if (m_appVariables.isStopEventRaised)
					return totalCount;

				totalCount = GetTaskList(p_oGetParams, TaskIds);
			}
			catch (Exception ex)
			{
				ObjectHolder.m_objLogFile.Error(ex.Message + " [ProcessMsgMail :] ");
				ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
			}
			finally
			{
				TaskIds = null;
				dr = null;
			}
			return totalCount;
		}

		private uint processMsgJournal(DataTable p_messagesFound, String p_sMailboxId, String p_sFolderId,
									   GetParams p_oGetParams)
		{
			uint totalCount = 0;
			JournalID[] Journals = null;
			object[] dr = null;
			int index = 0;
			try
			{
				if (m_appVariables.isStopEventRaised)
					return totalCount;
				// Same as processMsgTask, building journal ids for GetJournalList.
				Journals = new JournalID[p_messagesFound.Rows.Count];
				foreach (DataRow row in p_messagesFound.Rows)
				{
					if (m_appVariables.isStopEventRaised)
					{
						break;
					}
					dr = null;
					dr = row.ItemArray;
					Journals[index++] = new JournalID(m_ReaderGuid.ToString(),p_sMailboxId, p_sFolderId, dr[0].ToString());
				}
				if (m_appVariables.isStopEventRaised)
					return totalCount;

				totalCount = GetJournalList(p_oGetParams, Journals);
			}
			catch (Exception ex)
			{
				ObjectHolder.m_objLogFile.Error(ex.Message + " [ProcessMsgMail :] ");
				ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
			}
			finally
			{
				Journals = null;
				dr = null;
			}
			return totalCount;
		}

		private uint processMsgStickyNote(DataTable p_messagesFound, String p_sMailboxId, String p_sFolderId,
										  GetParams p_oGetParams)
		{
			uint totalCount = 0;
			NoteID[] StickyNotes = null;
			object[] dr = null;
			int index = 0;
			try
			{
				if (m_appVariables.isStopEventRaised)
					return totalCount;
				// Same as processMsgTask, building note ids for GetNoteList.
				StickyNotes = new NoteID[p_messagesFound.Rows.Count];
				foreach (DataRow row in p_messagesFound.Rows)
				{
					if (m_appVariables.isStopEventRaised)
					{
						break;
					}
					dr = null;
					dr = row.ItemArray;
					StickyNotes[index++] = new NoteID(m_ReaderGuid.ToString(),p_sMailboxId, p_sFolderId, dr[0].ToString());
				}
				if (m_appVariables.isStopEventRaised)
					return totalCount;

				totalCount = GetNoteList(p_oGetParams, StickyNotes);
			}
			catch (Exception ex)
			{
				ObjectHolder.m_objLogFile.Error(ex.Message + " [ProcessMsgMail :] ");
				ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
			}
			finally
			{
				StickyNotes = null;
				dr = null;
			}
			return totalCount;
		}

		private uint processMsgCalendar(DataTable p_messagesFound, String p_sMailboxId, String p_sFolderId,
										GetParams p_oGetParams)
		{
			uint totalCount = 0;
			AppointmentID[] calIds = null;
			object[] dr = null;
			int index = 0;
			try
			{
				if (m_appVariables.isStopEventRaised)
					return totalCount;
				// Same as processMsgTask, building appointment ids for GetCalendarList.
				calIds = new AppointmentID[p_messagesFound.Rows.Count];
				foreach (DataRow row in p_messagesFound.Rows)
				{
					if (m_appVariables.isStopEventRaised)
					{
						break;
					}
					dr = null;
					dr = row.ItemArray;
					calIds[index++] = new AppointmentID(m_ReaderGuid.ToString(),p_sMailboxId, p_sFolderId, dr[0].ToString());
				}
				if (m_appVariables.isStopEventRaised)
					return totalCount;

				totalCount = GetCalendarList(p_oGetParams, calIds);
			}
			catch (Exception ex)
			{
				ObjectHolder.m_objLogFile.Error(ex.Message + " [ProcessMsgMail :] ");
				ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
			}
			finally
			{
				calIds = null;
				dr = null;
			}
			return totalCount;
		}

		private uint processMsgContact(DataTable p_messagesFound, String p_sMailboxId, String p_sFolderId,
									   GetParams p_oGetParams)
		{
			uint totalCount = 0;
			ContactID[] contIds = null;
			object[] dr = null;
			int index = 0;
			try
			{
				if (m_appVariables.isStopEventRaised)
					return totalCount;
				// Same as processMsgTask, building contact ids for GetContactList.
				contIds = new ContactID[p_messagesFound.Rows.Count];
				foreach (DataRow row in p_messagesFound.Rows)
				{
					if (m_appVariables.isStopEventRaised)
					{
						break;
					}
					dr = null;
					dr = row.ItemArray;
					contIds[index++] = new ContactID(m_ReaderGuid.ToString(),p_sMailboxId, p_sFolderId, dr[0].ToString());
				}
				if (m_appVariables.isStopEventRaised)
					return totalCount;

				totalCount = GetContactList(p_oGetParams, contIds);
			}
			catch (Exception ex)
			{
				ObjectHolder.m_objLogFile.Error(ex.Message + " [ProcessMsgMail :] ");
				ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
			}
			finally
			{
				contIds = null;
				dr = null;
			}
			return totalCount;
		}

		private uint processMsgMail(DataTable p_messagesFound, String p_sMailboxId, String p_sFolderId,
									GetParams p_oGetParams)
		{
			uint totalCount = 0;
			MailID[] Mails = null;
			object[] dr = null;
			int index = 0;
			try
			{
				if (m_appVariables.isStopEventRaised)
					return totalCount;
				Mails = new MailID[p_messagesFound.Rows.Count];
				foreach (DataRow row in p_messagesFound.Rows)
				{
					if (m_appVariables.isStopEventRaised)
					{
						break;
					}
					dr = null;
					dr = row.ItemArray;
					Mails[index++] = new MailID(m_ReaderGuid.ToString(),p_sMailboxId, p_sFolderId, dr[0].ToString());
				}
				if (m_appVariables.isStopEventRaised)
					return totalCount;
				// Unlike the other typed variants, null GetParams are accepted here and routed to
				// the unfiltered GetMailList.
				if (null != p_oGetParams)
					totalCount = GetMailList(p_oGetParams, Mails);
				else
					totalCount = GetMailList(Mails);
			}
			catch (Exception ex)
			{
				ObjectHolder.m_objLogFile.Error(ex.Message + " [ProcessMsgMail :] ");
				ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
			}
			finally
			{
				Mails = null;
				dr = null;
			}
			return totalCount;
		}

		#region EDBAPI

		private uint getFolder(object p_threadData, GetParams p_oGetParams)
		{
			// Chooses how a folder's items are produced. A cached item table goes to
			// ProcessMsgItems or processMsgMail; with no cached rows, readFolderMessages reads the
			// folder itself.
			ThreadParams objThreadData = (ThreadParams)p_threadData;
			EdbFolder edbFolder = objThreadData.edbFolder;
			uint totalCount = 0;
			try
			{
				if (null != edbFolder)
				{
					SysReader2CommanMethods objSysReader2CommanMethods = new SysReader2CommanMethods();
					scanObject tempProp = new scanObject();
					// The filter is reset on every call, so a filter from an earlier call does not
					// carry into a call made without GetParams.
					m_AttachFilter = null;
					if (null != p_oGetParams)
						m_AttachFilter = p_oGetParams.AttachFilter;
					// The object filter's item-type list replaces the shared scan object only when
					// the filter is given. Otherwise the scan object set by Scan stays in force.
					if (null != p_oGetParams && null != p_oGetParams.ObjectFilter)
					{
						objSysReader2CommanMethods.GetScanObject(p_oGetParams.ObjectFilter.ObjChkItemType, ref tempProp);
						m_appVariables.m_oScanObject = tempProp;
					}
					objSysReader2CommanMethods = null;
					if (m_appVariables.isStopEventRaised)
						return totalCount;
					if ((edbFolder.m_dtabItems != null) && (edbFolder.m_dtabItems.Rows.Count > 0))
					{
						// A folder with a container class has its cached rows dispatched by their
						// Type column.
						if (!string.IsNullOrEmpty(edbFolder.strContainerClass))
						{
							totalCount = ProcessMsgItems(edbFolder.m_dtabItems, edbFolder.strMailboxId,
														 edbFolder.strFolderID, p_oGetParams);
						}
						else
						{
							// A folder without a class has every cached row read as mail, and only
							// when mail is in scope; otherwise 0 is returned.
							if ((null != m_appVariables.m_oScanObject) && m_appVariables.m_oScanObject.m_bMail)
							{
								totalCount = processMsgMail(edbFolder.m_dtabItems, edbFolder.strMailboxId,
															edbFolder.strFolderID, p_oGetParams);
							}
						}
					}
					else
					{
						// LargeFileMode turns on .eml generation before the direct read; the flag
						// is not reset here.
						if (null != p_oGetParams)
							if (p_oGetParams.EnumMode.Equals(Mode.LargeFileMode))
								m_appVariables.m_generateEmlFile = true;
						ThreadParams td = new ThreadParams(edbFolder);
						if (null != p_oGetParams)
							td.objGetParams = p_oGetParams;
						totalCount = readFolderMessages(td);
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
			return totalCount;
		}
		#endregion
		#endregion

		private bool getMessageFromOffset( EdbMessageOffset p_edbMsgOffset,string p_messageId)
		{
			try
			{
				if (m_appVariables.isStopEventRaised)
					return false;
				// The offset's table name is resolved to a root page number, and the page number
				// to a loaded EdbTable, which reads the message with a fresh MsgParam. An unknown
				// table name makes the lookup or cast throw, which is logged and returns false.
				int pageNo = (int)m_appVariables.m_hshTabNameMap[p_edbMsgOffset.m_TableName];
				EdbTable table = (EdbTable)m_appVariables.m_hshEDBTable[pageNo];
				MsgParam objParam = new MsgParam();
				table.m_objParam=objParam;
				if (null != table)
					return table.getMessageFromOffset(p_edbMsgOffset);
			}
			catch (Exception ex)
			{
				ObjectHolder.m_objLogFile.Error(ex.Message);
				ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
			}
			return false;
		}
		public string GetReaderSubType()
		{
			// Fixed subtype string, the same text that Serialize writes first.
			return "2013";
		}

		public Guid GetReaderGuid()
		{
			return m_ReaderGuid;
		}

		/// <summary>
		/// Read EDB file and get details about the mailbox
		/// Used by entry points Full Scan, Advance Scan
		/// </summary>
		/// <param name="p_objScanParams"></param>
		/// <returns></returns>
		public bool Scan(ScanParams p_objScanParams)
		{
			// The skip-system-folders option is recorded before any check, so it is set even when
			// the scan returns false early.
			m_appVariables.m_SkipSystemFolder = p_objScanParams.m_bSkipSystemFolders;
			bool ret_Val = false;
			SysReader2CommanMethods objSysReader2CommanMethods = null;
			scanObject tempProp = null;
			try
			{
				#region Advance&full Case
				ObjectHolder.m_objLogFile.Info("Scan->Start");
				// A destination folder is required. Without one nothing is scanned and false is
				// returned.
				if (string.IsNullOrEmpty(m_strDestFolderPath))
					return false;
				m_appVariables.m_strEdbPath = m_strEdbPath;
				#region Get thread details
				m_appVariables.m_totalNumThreads = p_objScanParams.m_iNumOfThreadsInPool;
				#endregion
				objSysReader2CommanMethods = new SysReader2CommanMethods();
				tempProp = new scanObject();
				m_AttachFilter = null;
				if (null != p_objScanParams.m_objGetParams)
					m_AttachFilter = p_objScanParams.m_objGetParams.AttachFilter;
				// The requested object types become the shared scan object. Its flags, such as
				// m_bMail and m_bCalendar, later gate each process* branch and each item event.
				objSysReader2CommanMethods.GetScanObject(p_objScanParams.m_ObjScanObjectList, ref tempProp);
				m_appVariables.m_oScanObject = tempProp;
				objSysReader2CommanMethods = null;

				// LargeFileMode turns on .eml generation for the whole scan.
				if (p_objScanParams.m_objMode == Mode.LargeFileMode)
					m_appVariables.m_generateEmlFile = true;
				if (!string.IsNullOrEmpty(m_appVariables.m_strEdbPath))
				{
					FileInfo edbFileInfo = new FileInfo(m_appVariables.m_strEdbPath);
					// Integer division truncates to whole units of 1024*1024*1024, so a 3.7 GB
					// file logs 3 and a 900 MB file logs 0.
					long fileSizeInGB = edbFileInfo.Length / (1024 * 1024 * 1024);
					ObjectHolder.m_objLogFile.Error(("Exchange version : 2013"));
					ObjectHolder.m_objLogFile.Error(("File Size : " + fileSizeInGB));
					if (fileSizeInGB >= 0)
						m_appVariables.m_bIsLargeFile = true;
				}
				// An advance scan hands the table reading to the helper's ProcessAdvanceScan, with
				// progress relayed through EdbEngine_UpdateScanStatus.
				if (p_objScanParams.m_objScanType == ScanType.AdvanceScan)
				{
					m_appVariables.m_bIsAdvanceScanInProgress = true;
					m_appVariables.m_bIsAdvanceScan = true;
					m_appVariables.m_objHelper.updateScanStatus += new EdbHelper.ScanStatusUpdateHandler(this.EdbEngine_UpdateScanStatus);
                    // On success the folders are walked with the advance flag, so
                    // getTotalFolderCount runs first. The in-progress flag is cleared afterwards
                    // whether or not the helper succeeded.
                    if (m_appVariables.m_objHelper.ProcessAdvanceScan())
                    {
                        ObjectHolder.m_objLogFile.Info(("Before folder operation in advance scan"));
                        ret_Val = true;
                        readMailboxFolders(m_appVariables.isPublicFolderScan, true, false, null);
                        if (null != eGetPercentage)
                            eGetPercentage(100);
                        System.GC.Collect(); // Force garbage collection.
                    }
					else
					{
						ret_Val = false;
					}
					m_appVariables.m_bIsAdvanceScanInProgress = false;
				}
				else
				{
					// A full scan starts from the catalog table at the fixed root page 24. The
					// checks that follow look up table names in m_hshTabNameMap and pages in
					// m_hshEDBTable after this read.
					EdbTable newSysTab = new EdbTable(m_appVariables);
					newSysTab.m_strTableName = "MSysObjects";
					newSysTab.m_i32RootPgNo = 24;
                    newSysTab.ReadTable(true);
                    if (null != eGetPercentage)
                        eGetPercentage(40);
                    // A file with no table named Mailbox is handled as a public-folder store and
                    // gets a single EDBPublicFolder at key 0.
                    if (!m_appVariables.m_hshTabNameMap.ContainsKey("Mailbox"))
						m_appVariables.isPublicFolderScan = true;
					else
						m_appVariables.isPublicFolderScan = false;
					if (m_appVariables.isPublicFolderScan)
					{
						EDBPublicFolder edbPublic = new EDBPublicFolder(m_appVariables);
						m_appVariables.hshEDBPublicFolder[0] = edbPublic;
					}
					// Reading the Mailbox table is what fills hshMailbox; its size is only logged,
					// and an empty result does not stop the scan.
					if (!m_appVariables.isPublicFolderScan)
					{
						//Load Mailbox if its not BPF
						if (m_appVariables.m_hshTabNameMap.ContainsKey("Mailbox"))
						{
							int pageNumOfTable = (int)m_appVariables.m_hshTabNameMap["Mailbox"];
							if (m_appVariables.m_hshEDBTable.ContainsKey(pageNumOfTable))
							{
								EdbTable msgTable = (EdbTable)m_appVariables.m_hshEDBTable[pageNumOfTable];
								msgTable.ReadTable(true);
							}
						}
						else
						{
							throw new EdbException(0xE0000033, "Could find Mailbox repository");
						}
						if (m_appVariables.hshMailbox.Count == 0)
							ObjectHolder.m_objLogFile.Error(("No Mailboxes found"));
						else
							ObjectHolder.m_objLogFile.Error(("Mailboxes " + m_appVariables.hshMailbox.Count));
					}

					//get Folderids first which will store table which contains folder data
                    if (null != eGetPercentage)
                        eGetPercentage(60);
                    string filePath = "";
                    StreamReader strReader = null;
					try
					{
						// A missing ReadFromCSV setting converts to false and skips the block. A
						// value that is not a boolean throws, which is logged, and the scan
						// continues.
						bool readCSVFile = Convert.ToBoolean(ConfigurationManager.AppSettings.Get("ReadFromCSV"));

						if (readCSVFile)
						{
							filePath = m_appVariables.m_strEdbPath;
							// The mapping file sits beside the source, with four characters
							// removed from the last dot onward; D:\x\Priv1.edb becomes
							// D:\x\Priv1.CSV.
							filePath = filePath.Remove(filePath.LastIndexOf("."), 4);
							filePath += ".CSV";
							if (File.Exists(filePath))
							{
								strReader = new StreamReader(filePath);
								while (!strReader.EndOfStream)
								{
									string fieldMapping = strReader.ReadLine();
									string[] fieldMappingSet = fieldMapping.Split(',');
									// Each line needs at least three comma-separated fields:
									// "abc,def,ghi" adds ABC to ghi, DEF to ghi, and DEF to abc. A
									// short line or a duplicate key throws, which stops reading at
									// that line; earlier lines stay loaded.
									m_appVariables.fromFieldMapping_1.Add(fieldMappingSet[0].ToUpper(), fieldMappingSet[2]);
									m_appVariables.fromFieldMapping_2.Add(fieldMappingSet[1].ToUpper(), fieldMappingSet[2]);
									m_appVariables.fromFieldMapping_3.Add(fieldMappingSet[1].ToUpper(), fieldMappingSet[0]);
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
						if (filePath != null)
							filePath = null;
						if (strReader != null)
						{
							strReader.Close();
							strReader.Dispose();
						}
					}
					// Each mailbox's folder table is named "Folder_" plus its id, as in
					// "Folder_12", and is read when present. Mailboxes without one are skipped.
					if (0 != m_appVariables.hshMailbox.Count)
					{
						foreach (String key in m_appVariables.hshMailbox.Keys)
						{
							EdbMailbox objMb = (EdbMailbox)m_appVariables.hshMailbox[key];
							string folderid = "Folder_" + objMb.strMailBoxId;
							if (m_appVariables.m_hshTabNameMap.ContainsKey(folderid))
							{
								int pageNumOfTable = (int)m_appVariables.m_hshTabNameMap[folderid];
								if (m_appVariables.m_hshEDBTable.ContainsKey(pageNumOfTable))
								{
									EdbTable msgTable = (EdbTable)m_appVariables.m_hshEDBTable[pageNumOfTable];
									msgTable.ReadTable(true);
								}
							}
						}
					}
					else if (m_appVariables.isPublicFolderScan)
					{
						// A public store must have a table named Folders. Without it an
						// EdbException is thrown, which the outer catch turns into a false result.
						if (m_appVariables.m_hshTabNameMap.ContainsKey("Folders"))
						{
							int pageNumOfTable = (int)m_appVariables.m_hshTabNameMap["Folders"];
							if (m_appVariables.m_hshEDBTable.ContainsKey(pageNumOfTable))
							{
								EdbTable msgTable = (EdbTable)m_appVariables.m_hshEDBTable[pageNumOfTable];
								msgTable.ReadTable(true);
							}
						}
						else
						{
							throw new EdbException(0xE0000065, "Could find Folder repository");
						}
					}
					// The folder walk runs last. Progress is reported at 40 after the catalog, 60
					// before the folder tables, and 100 here.
					readMailboxFolders(m_appVariables.isPublicFolderScan, false, false, null);
                    if (null != eGetPercentage)
                        eGetPercentage(100);
                    ret_Val = true;
				}

				#endregion
			}
			catch (Exception ex)
			{
				ObjectHolder.m_objLogFile.Error(ex.Message);
				ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
				ret_Val = false;
			}
			finally
			{

			}
			return ret_Val;
		}

		public void readMailboxFolders(bool p_isPublicStore, bool p_isAdvanceScan, bool p_isDeserializeCall, string p_mailboxKey)
		{
			EDBPublicFolder edbPublic = null;
			Mailbox objMailbox = null;
			EdbFolder objFolder = null;
			EdbFolder objFolder1 = null;
			try
			{
				if (m_appVariables.isStopEventRaised)
					return;
				// Only an advance scan counts folders first, so that readFoldersForAdvanceScan can
				// compute a percentage.
				if (p_isAdvanceScan)
					getTotalFolderCount(p_isPublicStore);

				if (p_isPublicStore)
				{
					try
					{
						ObjectHolder.m_objLogFile.Error(("Reading Public Folders 2013"));
						edbPublic = (EDBPublicFolder)m_appVariables.hshEDBPublicFolder[0];
						if (null != edbPublic)
						{
							if (m_appVariables.isStopEventRaised)
								return;
							// The deserialize-call mode skips the mailbox event but still walks
							// and raises folders.
							if (!p_isDeserializeCall)
							{
								if (eGetMailbox != null)
								{
									objMailbox = new Mailbox(new MailboxID(m_ReaderGuid.ToString(), edbPublic.strPublicFolderId),
											 edbPublic.Name);
									objMailbox.m_isPublicStore = true;
									eGetMailbox(objMailbox);
								}
							}
							// Only folders reachable from the two fixed root ids are walked. A
							// missing root is logged and the other root is still walked.
							if (!edbPublic.PublicFolders.Contains("0100000000000006"))
							{
								ObjectHolder.m_objLogFile.Info(("IPM Folder not found."));
							}
							if (!edbPublic.PublicFolders.Contains("0100000000000009"))
							{
								ObjectHolder.m_objLogFile.Info(("NON_IPM Folder not found."));
							}
							if (edbPublic.PublicFolders.Contains("0100000000000006"))
							{
								objFolder = (EdbFolder)edbPublic.PublicFolders["0100000000000006"];
								// The root path is two backslashes, the store name, a backslash
								// and the folder name; store Pub with root Top gives \\Pub\Top.
								objFolder.FolderPath = "\\\\" + edbPublic.Name + ("\\") + objFolder.strFolderName;
								raiseFolderEvent(objFolder, edbPublic.strPublicFolderId, edbPublic.Name, edbPublic.strPublicFolderId);
								addSubNodesForPublicFolders(objFolder.FolderPath, ref objFolder.alistSubFolderIds, objFolder.strFolderID, ref edbPublic, p_isAdvanceScan);
							}
							if (edbPublic.PublicFolders.Contains("0100000000000009"))
							{
								objFolder1 = (EdbFolder)edbPublic.PublicFolders["0100000000000009"];
								ObjectHolder.m_objLogFile.Error(("Completed Reading Folders 1"));
								objFolder1.FolderPath = "\\\\" + edbPublic.Name + ("\\") + objFolder1.strFolderName;
								raiseFolderEvent(objFolder1, edbPublic.strPublicFolderId, edbPublic.Name, edbPublic.strPublicFolderId);
								addSubNodesForPublicFolders(objFolder1.FolderPath, ref objFolder1.alistSubFolderIds, objFolder1.strFolderID, ref edbPublic, p_isAdvanceScan);
							}
						}
						ObjectHolder.m_objLogFile.Error(("Completed Reading Folders 2"));
					}
					catch (Exception publicFolderEx)
					{
						ObjectHolder.m_objLogFile.Error(publicFolderEx.Message);
						ObjectHolder.m_objLogFile.Error(publicFolderEx.StackTrace.ToString());
					}
				}
				else
				{

					string[] configuredMailboxNames = null;
					try
					{
						//Mailbox names are passed from the app.config file.
						string mailboxNameSetting = System.Configuration.ConfigurationManager.AppSettings.Get("MailboxName");
						// When the MailboxName setting lists names separated by commas, only
						// mailboxes matching one of them, ignoring case, are read. Names are not
						// trimmed, so "Ann, Bob" looks for " Bob". A name listed twice reads its
						// mailbox twice.
						if (!string.IsNullOrEmpty(mailboxNameSetting))
							configuredMailboxNames = mailboxNameSetting.Split(',');
					}
					catch (Exception exce)
					{
					}
					if (!(p_isDeserializeCall))
					{
						if (configuredMailboxNames != null)
						{
							foreach (string configuredName in configuredMailboxNames)
							{
								foreach (object mailboxKeyObj in m_appVariables.hshMailbox.Keys)
								{
									string mailboxKey = 
										((string)mailboxKeyObj);
									EdbMailbox edbMailbox = 
										((EdbMailbox)(m_appVariables.hshMailbox[mailboxKey]));
									if ((edbMailbox.strMailBoxName.Equals(
										configuredName, 
										StringComparison.OrdinalIgnoreCase)))
										readPrivateStoreMailbox(mailboxKey, p_isAdvanceScan, p_isDeserializeCall);
								}
							}
						}
						else
						{
							// Without the setting, every mailbox in hshMailbox is read.
							foreach (object mailboxKeyObj in m_appVariables.hshMailbox.Keys)
							{
								string mailboxKey = 
									((string)mailboxKeyObj);
								readPrivateStoreMailbox(mailboxKey, p_isAdvanceScan, p_isDeserializeCall);
							}
						}
					}
					else
					{
						// A deserialize call reads only the given mailbox key.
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
				edbPublic = null;
				objMailbox = null;
				objFolder = null;
				objFolder1 = null;
			}
		}

		private void readPrivateStoreMailbox(string key, bool p_isAdvanceScan, bool p_isDeserializeCall)
		{
			try
			{
				string undeletedMbxName = string.Empty;
				EdbMailbox edbMailbox = (EdbMailbox)(m_appVariables.hshMailbox[key]);
				#region for each mailbox
				if (m_appVariables.isStopEventRaised)
					return;
				Mailbox objMailBox;
				if (!p_isDeserializeCall)
				{
					if (eGetMailbox != null)
					{
						// Names containing "/o", which includes "/ou", are neither announced nor
						// walked, and the same test is repeated below on the cleaned name.
						if (!edbMailbox.strMailBoxName.Contains("/o") && !edbMailbox.strMailBoxName.Contains("/ou"))
						{
							objMailBox = new Mailbox(new MailboxID(m_ReaderGuid.ToString(), edbMailbox.strMailBoxId),
											 edbMailbox.strMailBoxName);
							eGetMailbox(objMailBox);
						}
					}
				}
				// When the name contains a NUL, its last character is removed and the result is
				// trimmed, so "Ann\0" becomes "Ann". The cleaned name builds folder paths, while
				// events still carry the raw name.
				if (edbMailbox.strMailBoxName.Contains("\0"))
				{
					undeletedMbxName = edbMailbox.strMailBoxName.Remove(edbMailbox.strMailBoxName.Length - 1);
				}
				else
					undeletedMbxName = edbMailbox.strMailBoxName;
				undeletedMbxName = undeletedMbxName.Trim();
				EdbFolder edbFolder;
				if (!undeletedMbxName.Contains("/o") && !undeletedMbxName.Contains("/ou"))
				{
					// Top-level folder ids are walked in list order. Each gets the path
					// \\Name\Folder, and its whole subtree is raised depth-first through
					// addSubNodes before the next top-level folder.
					if (edbMailbox.alistSubFolderIds.Count != 0)
					{
						for (int i = 0; i < edbMailbox.alistSubFolderIds.Count; i++)
						{
							edbFolder = ((EdbFolder)(edbMailbox.MailBoxFolders[edbMailbox.alistSubFolderIds[i].ToString()]));
							if (edbFolder != null)
							{
								edbFolder.FolderPath = "\\\\" + undeletedMbxName + ("\\") + edbFolder.strFolderName;
								raiseFolderEvent(edbFolder, edbMailbox.strMailBoxId, edbMailbox.strMailBoxName, edbMailbox.strMailBoxId);
								addSubNodes(edbFolder.FolderPath, ref edbFolder.alistSubFolderIds, undeletedMbxName, edbFolder.strFolderID, ref edbMailbox, p_isAdvanceScan);
							}
						}
					}
				}
				// In large-file mode the mailbox's cached item table is emptied and dropped after
				// the walk, so later item reads find it null and call getViewTable.
				if (m_appVariables.m_bIsLargeFile)
				{
					if (null != edbMailbox.m_dtabItems)
					{
						edbMailbox.m_dtabItems.Rows.Clear();
						edbMailbox.m_dtabItems = null;

					}
				}

				#endregion
			}
			catch (Exception ex)
			{
				ObjectHolder.m_objLogFile.Error(ex.Message);
				ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
			}
		}

		public void getTotalFolderCount(bool p_isPublicStore)
		{
			try
			{
				// Counts folders without raising events. All exceptions are swallowed, so a failed
				// count leaves only what was added before the failure.
				if (p_isPublicStore)
				{
					try
					{
						EDBPublicFolder edbPublic = (EDBPublicFolder)m_appVariables.hshEDBPublicFolder[0];
						if (null != edbPublic)
						{
							// Both fixed roots must exist, or nothing is counted for the public
							// store.
							if (!edbPublic.PublicFolders.Contains("0100000000000006"))
							{
								return;
							}

							if (!edbPublic.PublicFolders.Contains("0100000000000009"))
							{
								return;
							}
							EdbFolder edbFolder = (EdbFolder)edbPublic.PublicFolders["0100000000000006"];
							EdbFolder edbFolder1 = (EdbFolder)edbPublic.PublicFolders["0100000000000009"];
							// The two roots count one each, and their descendants are added below;
							// a root with two children, one of which has a child, adds 4 in total.
							++m_totalFoldersInEDB;
							++m_totalFoldersInEDB;
							addSubNodesForPublicFolders(ref edbFolder.alistSubFolderIds, ref edbPublic);
							addSubNodesForPublicFolders(ref edbFolder1.alistSubFolderIds, ref edbPublic);
						}
					}
					catch (Exception ex)
					{
					}
				}
				else
				{
					// Each top-level folder found counts one, plus all of its descendants. A
					// failure in one mailbox is swallowed and counting moves to the next.
					foreach (string strKey in m_appVariables.hshMailbox.Keys)
					{
						if (m_appVariables.isStopEventRaised)
						{
							break;
						}
						EdbMailbox edbMailbox = (EdbMailbox)m_appVariables.hshMailbox[strKey];
						try
						{
							if (edbMailbox.alistSubFolderIds.Count != 0)
							{
								for (int i = 0; i < edbMailbox.alistSubFolderIds.Count; ++i)
								{
									EdbFolder edbFolder = (EdbFolder)edbMailbox.MailBoxFolders[edbMailbox.alistSubFolderIds[i].ToString()];
									if (edbFolder != null)
									{
										++m_totalFoldersInEDB;
										addSubNodes(ref edbFolder.alistSubFolderIds, ref edbMailbox);
									}
								}
							}
						}
						catch (Exception ex)
						{
						}
					}
				}
			}
			catch (Exception ex)
			{
			}
		}

		public void addSubNodesForPublicFolders(ref ArrayList p_alistSubNodeIds, ref EDBPublicFolder p_objMailbox)
		{
			// Counting recursion for public folders: each child id present in the store adds one
			// and recurses into its children. Ids missing from the store are skipped, and a
			// failure on one child is swallowed before the next child is counted.
			for (int i = 0; i < p_alistSubNodeIds.Count; i++)
			{
				try
				{
					if (m_appVariables.isStopEventRaised)
						return;
					if (p_objMailbox.PublicFolders.Contains(p_alistSubNodeIds[i].ToString()))
					{
						EdbFolder edbFolder = (EdbFolder)p_objMailbox.PublicFolders[p_alistSubNodeIds[i]];
						if (edbFolder != null)
						{
							m_totalFoldersInEDB++;
							if (edbFolder.alistSubFolderIds.Count != 0)
								addSubNodesForPublicFolders(ref edbFolder.alistSubFolderIds, ref p_objMailbox);
						}
					}
				}
				catch (Exception ex1)
				{
				}
			}
		}

		public void addSubNodes(ref ArrayList p_alistSubNodeIds, ref EdbMailbox p_objMailbox)
		{
			// Counting recursion for a mailbox. Here the try wraps the whole loop, so one failure
			// ends counting for the remaining siblings.
			try
			{
				for (int i = 0; i < p_alistSubNodeIds.Count; i++)
				{
					if (m_appVariables.isStopEventRaised)
					{
						break;
					}
					if (p_objMailbox.MailBoxFolders.Contains((p_alistSubNodeIds[i].ToString())))
					{
						EdbFolder edbFolder = (EdbFolder)p_objMailbox.MailBoxFolders[p_alistSubNodeIds[i]];
						if (edbFolder != null)
						{
							m_totalFoldersInEDB++;
							if (edbFolder.alistSubFolderIds.Count != 0)
								addSubNodes(ref edbFolder.alistSubFolderIds, ref p_objMailbox);
						}
					}
				}
			}
			catch (Exception ex1)
			{
			}
		}

		public void addSubNodesForPublicFolders(string p_currentFolderPath, ref ArrayList p_alistSubNodeIds, string p_parentFolderId, ref EDBPublicFolder p_objMailbox, bool p_isAdvanceScan)
		{
			ObjectHolder.m_objLogFile.Debug("Folder Count" + p_alistSubNodeIds.Count);
			ObjectHolder.m_objLogFile.Debug("Folder Path" + p_currentFolderPath);
			ObjectHolder.m_objLogFile.Debug("Mailbox" + p_objMailbox.PublicFolders.Count);

			// Walking recursion for public folders. A failure on one child is logged and the next
			// child is still walked.
			for (int i = 0; i < p_alistSubNodeIds.Count; i++)
			{
				try
				{
					if (m_appVariables.isStopEventRaised)
						return;
					if (p_objMailbox.PublicFolders.Contains((p_alistSubNodeIds[i].ToString())))
					{
						EdbFolder edbFolder = (EdbFolder)p_objMailbox.PublicFolders[p_alistSubNodeIds[i]];
						if (null != edbFolder)
						{
							// The child path is the parent path plus a backslash and the folder
							// name, as in \\Pub\Top\Projects. Each folder's event carries its
							// parent id and is raised before the events of its descendants.
							edbFolder.FolderPath = p_currentFolderPath + ("\\") + edbFolder.strFolderName;
							raiseFolderEvent(edbFolder, p_objMailbox.strPublicFolderId, p_objMailbox.Name, p_parentFolderId);

							if (edbFolder.alistSubFolderIds.Count != 0)
								addSubNodesForPublicFolders(edbFolder.FolderPath, ref edbFolder.alistSubFolderIds, edbFolder.strFolderID, ref p_objMailbox, p_isAdvanceScan);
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

		public void addSubNodes(string p_currentFolderPath, ref ArrayList p_alistSubNodeIds, string mailBoxName, string p_parentFolderId, ref EdbMailbox p_objMailbox, bool p_isAdvanceScan)
		{
			// Walking recursion for a mailbox, with the same path rule as the public version. The
			// try wraps the whole loop, so one failure ends the walk of the remaining siblings.
			try
			{
				ObjectHolder.m_objLogFile.Debug("Folder Count" + p_alistSubNodeIds.Count);
				ObjectHolder.m_objLogFile.Debug("Folder Path" + p_currentFolderPath);
				ObjectHolder.m_objLogFile.Debug("Mailbox" + p_objMailbox.strMailBoxName);
				for (int i = 0; i < p_alistSubNodeIds.Count; i++)
				{
					if (m_appVariables.isStopEventRaised)
					{
						break;
					}
					if (p_objMailbox.MailBoxFolders.Contains((p_alistSubNodeIds[i].ToString())))
					{
						EdbFolder edbFolder = (EdbFolder)p_objMailbox.MailBoxFolders[p_alistSubNodeIds[i]];
						if (null != edbFolder)
						{
							edbFolder.FolderPath = p_currentFolderPath + ("\\") + edbFolder.strFolderName;
							raiseFolderEvent(edbFolder, p_objMailbox.strMailBoxId, p_objMailbox.strMailBoxName, p_parentFolderId);

							if (edbFolder.alistSubFolderIds.Count != 0)
								addSubNodes(edbFolder.FolderPath, ref edbFolder.alistSubFolderIds, mailBoxName, edbFolder.strFolderID, ref p_objMailbox, p_isAdvanceScan);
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

		private void readFoldersForAdvanceScan(EdbFolder p_edbFolder)
		{
			ThreadParams td = null;
			uint iCount = 0;
			#region Advance scan scnaning logic
			try
			{
				if (null != p_edbFolder)
				{
					try
					{
						td = new ThreadParams(p_edbFolder);
						// Reads the folder's items directly; the count is the number of matching
						// rows while an advance scan is in progress.
						iCount = readFolderMessages(td);
						ClsFolderCompletion p_folderCompletion = new ClsFolderCompletion();
						p_folderCompletion.m_objFolderID = new FolderID(m_ReaderGuid.ToString(), p_edbFolder.strMailboxId, p_edbFolder.strFolderID);
						p_folderCompletion.m_uiFolderItemsCnt = iCount;
						FolderID objFolder = p_folderCompletion.m_objFolderID as FolderID;
						// The completion is recorded under the folder id so raiseFolderEvent can
						// raise it again. Adding an id that is already present throws, which skips
						// this folder's event and progress step.
						m_appVariables.m_HashFolderIdNdItemCount.Add(p_edbFolder.strFolderID, p_folderCompletion);
						// Type codes set here differ from SetFolderTypeInFolderID: IPF.Note gets 4
						// explicitly, and any other class gets 9.
						switch (p_edbFolder.strContainerClass)
						{
							case "IPF.Appointment":
								objFolder.m_FolderType = 1;
								break;
							case "IPF.Contact":
								objFolder.m_FolderType = 7;
								break;
							case "IPF.Journal":
								objFolder.m_FolderType = 3;
								break;
							case "IPF.StickyNote":
								objFolder.m_FolderType = 5;
								break;
							case "IPF.Task":
								objFolder.m_FolderType = 6;
								break;
							case "IPF.Note":
								objFolder.m_FolderType = 4;
								break;
							default:
								objFolder.m_FolderType = 9;
								break;
						}
						if (null != eFolderItemsCompletion)
							eFolderItemsCompletion(p_folderCompletion);
						m_currentFolderCountInEDB++;
						// Progress fills the upper half: with 10 folders in total, the 4th
						// completed folder gives 50 + 4*50/10 = 70.
						int percentFolder = (m_currentFolderCountInEDB * 50) / m_totalFoldersInEDB;
                        if (null != eGetPercentage)
                            eGetPercentage(50 + percentFolder);
                    }
					catch (Exception ex1)
					{
						ObjectHolder.m_objLogFile.Error(ex1.Message);
						ObjectHolder.m_objLogFile.Error(ex1.StackTrace.ToString());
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
				td = null;
			}
			#endregion
		}

		private void raiseFolderEvent(EdbFolder p_edbFolder, string p_mailboxID, string p_mailboxName, string p_parentFolderId)
		{
			Folder objFolder = null;
            ClsFolderCompletion folderCompletion = null;
			try
			{
				if (m_appVariables.isStopEventRaised)
					return;
				// With no eGetFolder handler nothing happens, including the stored completion
				// below.
				if (eGetFolder != null)
				{
					objFolder = new Folder(new FolderID(m_ReaderGuid.ToString(), p_mailboxID, p_edbFolder.strFolderID), p_mailboxName, p_parentFolderId, p_edbFolder.strFolderName,p_edbFolder.IsSystemFolder);
					objFolder.m_folderPath = p_edbFolder.FolderPath;

					// The container class is normalised on the EdbFolder itself, so later item
					// reads dispatch on the new value. Any class containing "Contact" or
					// "IPF.Configuration" becomes IPF.Contact, as with IPF.Contact.Custom, and any
					// class containing "Appointment" becomes IPF.Appointment.
					if (p_edbFolder.strContainerClass != null && (p_edbFolder.strContainerClass.Contains("Contact") || p_edbFolder.strContainerClass.Contains("IPF.Configuration")))
                    {
                        p_edbFolder.strContainerClass = "IPF.Contact";
                    }
                    else if(p_edbFolder.strContainerClass != null && p_edbFolder.strContainerClass.Contains("Appointment"))
                    {
                        p_edbFolder.strContainerClass = "IPF.Appointment";
                    }
					// A system folder with no class whose name contains "Calendar" is treated as
					// an appointment folder.
					if(p_edbFolder.strFolderName.Contains("Calendar") && p_edbFolder.strContainerClass == null && p_edbFolder.IsSystemFolder)
                    {
                        p_edbFolder.strContainerClass = "IPF.Appointment";
                    }
                    // Sets both the folder's type and the matching numeric code on its FolderID.
                    // An unlisted class or null gives the IPF_NOTE type and code 4.
                    switch (p_edbFolder.strContainerClass)
					{
						case "IPF.Appointment":
							objFolder.m_FolderType = FolderType.Appointment;
							objFolder.m_objFolderID.m_FolderType = 1;
							break;
						//added for rt specific changes in folder type in case of public folder
						case "IPF.Contact":
                        case "IPF.Contact.RecipientCache":
                        case "IPF.Contact.OrganizationalContacts":
                            objFolder.m_FolderType = FolderType.Contact;
                            objFolder.m_objFolderID.m_FolderType = 7;
                            break;
						case "IPF.Journal":
							objFolder.m_FolderType = FolderType.Journal;
							objFolder.m_objFolderID.m_FolderType = 3;
							break;
						case "IPF.StickyNote":
							objFolder.m_FolderType = FolderType.StickyNote;
							objFolder.m_objFolderID.m_FolderType = 5;
							break;
						case "IPF.Task":
							objFolder.m_FolderType = FolderType.Task;
							objFolder.m_objFolderID.m_FolderType = 6;
							break;
						default:
                            objFolder.m_FolderType = FolderType.IPF_NOTE;
							objFolder.m_objFolderID.m_FolderType = 4;
							break;

					}

					if (eGetFolder != null)
					{
						eGetFolder(objFolder);
					}
                    // In an advance scan, a folder whose item count is already recorded has that
                    // completion raised right after its folder event.
                    if(m_appVariables.m_HashFolderIdNdItemCount.ContainsKey(p_edbFolder.strFolderID))
                    {
                        if (m_appVariables.m_bIsAdvanceScan)
                        {
                            folderCompletion = new ClsFolderCompletion();
                            folderCompletion = (ClsFolderCompletion)m_appVariables.m_HashFolderIdNdItemCount[p_edbFolder.strFolderID];
							if(eFolderItemsCompletion != null)
								eFolderItemsCompletion(folderCompletion);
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
				objFolder = null;
                folderCompletion = null;
			}
		}


		private void f_objFolderTab_eGetFolder(object p_obj)
		{
			try
			{
				// Relays a folder object to eGetFolder; unlike the mailbox relay below, the stop
				// flag is not checked.
				if (eGetFolder != null)
					eGetFolder(p_obj);
			}
			catch (Exception ex)
			{
				ObjectHolder.m_objLogFile.Error(ex.Message);
				ObjectHolder.m_objLogFile.Error(ex.StackTrace);
			}
		}

		private void f_objMailboxTab_eGetMailbox(object p_obj)
		{
			try
			{
				// Relays a mailbox object to eGetMailbox, unless a stop was requested.
				if (m_appVariables.isStopEventRaised)
					return;
				if (eGetMailbox != null)
					eGetMailbox(p_obj);
			}
			catch (Exception ex)
			{
				ObjectHolder.m_objLogFile.Error(ex.Message);
				ObjectHolder.m_objLogFile.Error(ex.StackTrace);
			}
		}

		internal void EdbEngine_UpdateScanStatus(int p_intPer)
		{
			try
			{
                // Forwards the helper's percentage. A handler exception is swallowed and does not
                // reach the helper.
                if (null != eGetPercentage)
                    eGetPercentage(p_intPer);
            }
            catch (Exception)
			{
			}
		}

		private void raiseJournalEvent(string p_mailboxID, string p_folderId, string p_messageID, JournalItem p_JournalItem, string p_folderPath, string p_containerClass)
		{
			try
			{
				// Scan-path event for journals. With a handler attached it sets the item's id,
				// path and folder type code, and raises the item only when journals are in the
				// scan object.
				if (m_appVariables.isStopEventRaised)
					return;
				if (eventJournalFound != null)
				{
					p_JournalItem.Journal_ID = new JournalID(m_ReaderGuid.ToString(), p_mailboxID, p_folderId, p_messageID);
					p_JournalItem.FolderPath = p_folderPath;
					FolderID objFolderID = p_JournalItem.Journal_ID.m_objFolderID;
					SetFolderTypeInFolderID(ref objFolderID, p_containerClass);
					if ((null != m_appVariables.m_oScanObject) && m_appVariables.m_oScanObject.m_bJournal)
					{
						if (eventJournalFound != null)
							eventJournalFound(p_JournalItem);
					}

				}
			}
			catch (Exception ex)
			{
				ObjectHolder.m_objLogFile.Error(ex.Message);
				ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
			}
		}

		private void raiseNoteEvent(string p_mailboxID, string p_folderId, string p_messageID, NoteItem p_NoteItem, string p_folderPath, string p_containerClass)
		{
			try
			{
				// Same as raiseJournalEvent, gated by the scan object's note flag.
				if (m_appVariables.isStopEventRaised)
					return;
				if (eventNoteFound != null)
				{
					p_NoteItem.Note_ID = new NoteID(m_ReaderGuid.ToString(), p_mailboxID, p_folderId, p_messageID);
					p_NoteItem.FolderPath = p_folderPath;
					FolderID objFolderID = p_NoteItem.Note_ID.m_objFolderID;
					SetFolderTypeInFolderID(ref objFolderID, p_containerClass);
					if ((null != m_appVariables.m_oScanObject) && m_appVariables.m_oScanObject.m_bNote)
					{
						if (eventNoteFound != null)
							eventNoteFound(p_NoteItem);
					}

				}
			}
			catch (Exception ex)
			{
				ObjectHolder.m_objLogFile.Error(ex.Message);
				ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
			}
		}

		private void raiseTaskEvent(string p_mailboxID, string p_folderId, string p_messageID, TaskItem p_TaskItem, string p_folderPath, string p_containerClass)
		{
			try
			{
				// Same as raiseJournalEvent, gated by the scan object's task flag.
				if (m_appVariables.isStopEventRaised)
					return;
				if (eventTaskFound != null)
				{
					p_TaskItem.Task_ID = new TaskID(m_ReaderGuid.ToString(), p_mailboxID, p_folderId, p_messageID);
					p_TaskItem.FolderPath = p_folderPath;
					FolderID objFolderID = p_TaskItem.Task_ID.m_objFolderID;
					SetFolderTypeInFolderID(ref objFolderID, p_containerClass);
					if ((null != m_appVariables.m_oScanObject) && m_appVariables.m_oScanObject.m_bTask)
					{
						if (eventTaskFound != null)
							eventTaskFound(p_TaskItem);
					}

				}
			}
			catch (Exception ex)
			{
				ObjectHolder.m_objLogFile.Error(ex.Message);
				ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
			}
		}

		private void raiseCalendarEvent(string p_mailboxID, string p_folderId, string p_messageID, AppointmentItem p_CalItem, string p_folderPath, string p_containerClass)
		{
			try
			{
				// Same as raiseJournalEvent, gated by the scan object's calendar flag.
				if (m_appVariables.isStopEventRaised)
					return;
				if (eventCalendarFound != null)
				{
					p_CalItem.Appointment_ID = new AppointmentID(m_ReaderGuid.ToString(), p_mailboxID, p_folderId, p_messageID);
					p_CalItem.FolderPath = p_folderPath;
					FolderID objFolderID = p_CalItem.Appointment_ID.m_objFolderID;
					SetFolderTypeInFolderID(ref objFolderID, p_containerClass);
					if ((null != m_appVariables.m_oScanObject) && m_appVariables.m_oScanObject.m_bCalendar)
					{
						if (eventCalendarFound != null)
							eventCalendarFound(p_CalItem);
					}

				}
			}
			catch (Exception ex)
			{
				ObjectHolder.m_objLogFile.Error(ex.Message);
				ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
			}
		}

		private void raiseContactEvent(string p_mailboxID, string p_folderId, string p_messageID, ContactItem p_ContactItem,
									   string p_folderPath, string p_containerClass)
		{
			try
			{
				// Same as raiseJournalEvent, gated by the scan object's contact flag.
				if (m_appVariables.isStopEventRaised)
					return;
				if (eventContactFound != null)
				{
					p_ContactItem.Contact_ID = new ContactID(m_ReaderGuid.ToString(), p_mailboxID, p_folderId, p_messageID);
					p_ContactItem.FoldePath = p_folderPath;
					FolderID objFolderID = p_ContactItem.Contact_ID.m_objFolderID;
					SetFolderTypeInFolderID(ref objFolderID, p_containerClass);
					if ((null != m_appVariables.m_oScanObject) && m_appVariables.m_oScanObject.m_bContact)
					{
						if (eventContactFound != null)
							eventContactFound(p_ContactItem);
					}
				}
			}
			catch (Exception ex)
			{
				ObjectHolder.m_objLogFile.Error(ex.Message);
				ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
			}
		}

		private void raiseDistListEvent(string p_mailboxID, string p_folderId, string p_messageID, DistListItem p_ContactItem,
									   string p_folderPath, string p_containerClass)
		{
			try
			{
				// Same as raiseJournalEvent, gated by the scan object's distribution-list flag.
				if (m_appVariables.isStopEventRaised)
					return;
				if (eventDistListFound != null)
				{
					p_ContactItem.DistList_ID = new DistributionListID(m_ReaderGuid.ToString(), p_mailboxID, p_folderId, p_messageID);
					p_ContactItem.FolderPath = p_folderPath;
					FolderID objFolderID = p_ContactItem.DistList_ID.m_objFolderID;
					SetFolderTypeInFolderID(ref objFolderID, p_containerClass);
					if ((null != m_appVariables.m_oScanObject) && m_appVariables.m_oScanObject.m_bDistList)
					{
						if (eventDistListFound != null)
							eventDistListFound(p_ContactItem);
					}
				}
			}
			catch (Exception ex)
			{
				ObjectHolder.m_objLogFile.Error(ex.Message);
				ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
			}
		}
		private void raiseEmailEvent(string p_mailboxID, string p_folderId, string p_messageID, Mail p_emailItem,
									 string p_emlFilePath, string p_folderPath, string p_containerClass, GetParams p_objGetParams)
		{
			bool filterMatched = false;
			SysReader2CommanMethods objSysReadCommnMeth = null;
			try
			{
				if (m_appVariables.isStopEventRaised)
					return;
				if (null != p_emailItem)
				{
					// With .eml generation on, the file is written before the ids are set and
					// before any filter runs, so a mail the filter later drops still has its file.
					if (m_appVariables.m_generateEmlFile)
					{
						MailManipulator objMailManipulator = new MailManipulator();
						if (null != p_emailItem)
							objMailManipulator.convertEmailItemToEml(ref p_emailItem, p_emlFilePath, m_strDestFolderPath);
					}
					// Id, file path, folder path, folder type code and MD5 are set on every
					// non-null mail, whether or not it is raised.
					p_emailItem.m_objMailID = new MailID(m_ReaderGuid.ToString(), p_mailboxID, p_folderId, p_messageID);
					p_emailItem.m_strEMLFilePath = p_emlFilePath;
					p_emailItem.m_strFolderPath = p_folderPath;
					FolderID objFolderID = p_emailItem.m_objMail_ID.m_objFolderID;
					SetFolderTypeInFolderID(ref objFolderID, p_containerClass);
					MailManipulator objMailManipulator1 = new MailManipulator();
					if (null != p_emailItem)
						p_emailItem.MD5 = objMailManipulator1.GetMD5Value(p_emailItem);
					objMailManipulator1 = null;
					// The mail is raised only when mail is in scope. With an email object filter
					// it is raised only on a match, and a filter exception is logged and drops the
					// mail.
					if ((null != m_appVariables.m_oScanObject) && m_appVariables.m_oScanObject.m_bMail)
					{
						if ((null != p_objGetParams) && (null != p_objGetParams.ObjectFilter))
						{
							try
							{
								if (null != p_emailItem && null != p_objGetParams && null != p_objGetParams.ObjectFilter)
								{
									if (p_objGetParams.ObjectFilter.bIsEmailFilter)
									{
										objSysReadCommnMeth = new SysReader2CommanMethods();
										objSysReadCommnMeth.applyFilter(ref filterMatched, p_objGetParams, p_emailItem, MailItemType.Email);
										if (filterMatched)
										{
											if (eGetMail != null)
												eGetMail(p_emailItem);
										}
									}
									else
									{
										if (eGetMail != null)
											eGetMail(p_emailItem);
									}
								}
							}
							catch (Exception ex)
							{
								ObjectHolder.m_objLogFile.Error(ex.Message + ("[GetMail:ApplyFilter]"));
								ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
							}
							finally
							{
								objSysReadCommnMeth = null;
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
			catch (Exception ex)
			{
				ObjectHolder.m_objLogFile.Error(ex.Message);
				ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
			}
		}

		private static void SetFolderTypeInFolderID(ref FolderID p_objFolderID, String p_containerClass)
		{
			try
			{
				// A null class falls to the default, so a null or unlisted class gives 4;
				// IPF.Contact and IPF.Contact.RecipientCache both give 7.
				switch (p_containerClass)
				{
					case "IPF.Appointment":
						p_objFolderID.m_FolderType = 1;
						break;
					case "IPF.Contact":
                    case "IPF.Contact.RecipientCache":
                        p_objFolderID.m_FolderType = 7;
						break;
					case "IPF.Journal":
						p_objFolderID.m_FolderType = 3;
						break;
					case "IPF.StickyNote":
						p_objFolderID.m_FolderType = 5;
						break;
					case "IPF.Task":
						p_objFolderID.m_FolderType = 6;
						break;
					default:
						p_objFolderID.m_FolderType = 4;
						break;

				}
			}
			catch (Exception ex)
			{
				ObjectHolder.m_objLogFile.Error(ex.Message);
				ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
			}
		}

		private uint readFolderMessages(object p_threadDataObject)
		{
			uint success_cnt = 0;
			// Has no catch. An exception outside the per-row try reaches the caller, and getFolder
			// and readFoldersForAdvanceScan both log it.
			try
			{
                ObjectHolder.m_objLogFile.Info("enter  readFolderMessages");
				ThreadParams td = (ThreadParams)p_threadDataObject;
				EdbFolder edbFolder = td.edbFolder;
				int iFolderItemCount = 0;

				if (null != edbFolder)
				{
					#region Read from Folder
					if (m_appVariables.isStopEventRaised)
						return success_cnt;
					// The folder's item table is read from the file and only rows whose FolderID
					// equals this folder's id are kept; folder 5 gives the filter "FolderID =
					// '5'".
					DataTable dtabItems = edbFolder.GetFolderItems();
					if (dtabItems != null)
					{
						DataRow[] folderRows = dtabItems.Select(("FolderID = " +
											 ("'" + (edbFolder.strFolderID + "'"))));
						if (folderRows != null)
							iFolderItemCount = folderRows.Length;
					}
					if ((dtabItems != null) && (dtabItems.Rows != null))
					{
						DataRow[] messagesFound = dtabItems.Select(("FolderID = " + ("'" + (edbFolder.strFolderID + "'"))));
						if ((null != messagesFound) && (messagesFound.Length > 0))
						{
							ObjectHolder.m_objLogFile.Error(("Folder Items Count " + messagesFound.Length));
							foreach (DataRow edbRow1 in messagesFound)
							{
								bool retVal = false;
								try
								{
									if (m_appVariables.isStopEventRaised)
									{
										break;
									}
									Object[] eRow = edbRow1.ItemArray;
									// Rows whose first column is null or empty are skipped and not
									// counted.
									if ((null != eRow[0]) && (!(string.IsNullOrEmpty(eRow[0].ToString()))))
									{
										// Dispatch follows the folder's container class, not each
										// row's type. IPM.DistList rows in a contact-class folder
										// go through processContact, and any unlisted class is
										// read as mail.
										if (!(string.IsNullOrEmpty(edbFolder.strContainerClass)))
										{
											switch (edbFolder.strContainerClass)
											{
												#region Email IPF_NOTE types
												case "IPF.Note":
												case "IPM.Note":
													if ((null != m_appVariables.m_oScanObject) && m_appVariables.m_oScanObject.m_bMail)
													{
														retVal = processMail(edbFolder, eRow, td.objGetParams);
														if (retVal)
															success_cnt++;
													}
													break;
												#endregion
												#region Calendar IPF_APPOINTMENT types
												case "IPF.Appointment":
												case "IPM.Appointment":
													if ((null != m_appVariables.m_oScanObject) && m_appVariables.m_oScanObject.m_bCalendar)
													{
														retVal = processCalendar(edbFolder, eRow);
														if (retVal)
															success_cnt++;
													}
													break;
												#endregion
												#region Contact IPF_CONTACT types
												case "IPF.Contact":
                                                case "IPM.Contact":
                                                case "IPM.DistList":
                                                    if ((null != m_appVariables.m_oScanObject) && m_appVariables.m_oScanObject.m_bContact)
													{
														retVal = processContact(edbFolder, eRow);
														if (retVal)
															success_cnt++;
													}
													break;
												#endregion
												#region Note IPF_STICKYNOTE types
												case "IPF.StickyNote":
												case "IPM.StickyNote":
													if ((null != m_appVariables.m_oScanObject) && m_appVariables.m_oScanObject.m_bNote)
													{
														retVal = processStickyNote(edbFolder, eRow);
														if (retVal)
															success_cnt++;
													}
													break;
												#endregion
												#region Journal IPF_JOURNAL types
												case "IPF.Journal":
												case "IPM.Journal":
													if ((null != m_appVariables.m_oScanObject) && m_appVariables.m_oScanObject.m_bJournal)
													{
														retVal = processJournal(edbFolder, eRow);
														if (retVal)
															success_cnt++;
													}
													break;
												#endregion
												#region Task IPF_TASK types
												case "IPF.Task":
												case "IPM.Task":
													if ((null != m_appVariables.m_oScanObject) && m_appVariables.m_oScanObject.m_bTask)
													{
														retVal = processTask(edbFolder, eRow);
														if (retVal)
															success_cnt++;
													}
													break;
												#endregion
												#region other IPF_ types
												default:
													if ((null != m_appVariables.m_oScanObject) && m_appVariables.m_oScanObject.m_bMail)
													{
														retVal = processMail(edbFolder, eRow, td.objGetParams);
														if (retVal)
															success_cnt++;
													}
													break;
												#endregion
											}
										}
										else
										{
											// A folder with no class is read as mail, and only
											// when mail is in scope.
											if ((null != m_appVariables.m_oScanObject) && m_appVariables.m_oScanObject.m_bMail)
											{
												retVal = processMail(edbFolder, eRow, td.objGetParams);
												if (retVal)
													success_cnt++;
											}
										}
									}
									eRow = null;
								}
								catch (Exception ex)
								{
									ObjectHolder.m_objLogFile.Error(ex.Message);
									ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
								}
							}
						}
						// In large-file mode, CommitTransaction is called on the database manager,
						// when there is one, after all rows are handled.
						if (m_appVariables.m_bIsLargeFile)
						if (m_appVariables.dbManager !=null)
						{
							m_appVariables.dbManager.CommitTransaction();
						}
					}
					#endregion Read from Folder
					// During an advance scan the result is the number of matching rows, whatever
					// the success count.
					if (m_appVariables.m_bIsAdvanceScanInProgress)
						success_cnt = Convert.ToUInt32(iFolderItemCount);
				}
			}
			finally
			{

			}
            ObjectHolder.m_objLogFile.Error(("return from readFolderMessages"));
            ObjectHolder.m_objLogFile.Error(("Success count is : " + success_cnt));
            return success_cnt;
		}

		private bool processJournal(EdbFolder p_edbFolder, object[] p_itemArray)
		{
			bool isMatched = false;
			GenericMessageItem objEmailItem = null;
			EdbMessageOffset edbMailMessageOffset = null;
			ArrayList alistAttachOffsetsRet = null;
			try
			{
				// Scan-path counterpart of readJournal: build from the raw row, unwrap embedded
				// attachments, raise attachments with the scan's filter, then raise the item and
				// store its offset. Returns true once the folder built the item, even when the
				// item event is gated off.
				if (p_edbFolder.GetJournal(p_itemArray, out objEmailItem, out edbMailMessageOffset, out alistAttachOffsetsRet))
				{
					if (m_appVariables.isStopEventRaised)
						return false;
					if (null != objEmailItem)
						checkEmbededAttachment(ref objEmailItem, p_edbFolder.strMailboxId);
					if (null != alistAttachOffsetsRet)
					{
						raiseAttachmentEventObj(objEmailItem, p_edbFolder.strMailboxId,
												p_edbFolder.strFolderID, p_itemArray[0].ToString(), alistAttachOffsetsRet,
												IPMClassType.Journal, m_AttachFilter);
					}
					if (m_appVariables.isStopEventRaised)
						return false;
					raiseGenericMsgEvent(p_edbFolder, p_itemArray, string.Empty, objEmailItem,
										 edbMailMessageOffset, null);
					isMatched = true;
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
			return isMatched;
		}

		private bool processStickyNote(EdbFolder p_edbFolder, object[] p_itemArray)
		{
			bool isMatched = false;
			GenericMessageItem objEmailItem = null;
			EdbMessageOffset edbMailMessageOffset = null;
			ArrayList alistAttachOffsetsRet = null;
			try
			{
				// Same steps as processJournal, using GetNote and the StickyNote class type.
				if (p_edbFolder.GetNote(p_itemArray, out objEmailItem, out edbMailMessageOffset, out alistAttachOffsetsRet))
				{
					if (m_appVariables.isStopEventRaised)
						return false;
					if (null != objEmailItem)
						checkEmbededAttachment(ref objEmailItem, p_edbFolder.strMailboxId);
					if (null != alistAttachOffsetsRet)
					{
						raiseAttachmentEventObj(objEmailItem, p_edbFolder.strMailboxId,
												p_edbFolder.strFolderID, p_itemArray[0].ToString(), alistAttachOffsetsRet,
												IPMClassType.StickyNote, m_AttachFilter);
					}
					if (m_appVariables.isStopEventRaised)
						return false;
					raiseGenericMsgEvent(p_edbFolder, p_itemArray, string.Empty, objEmailItem,
										 edbMailMessageOffset, null);
					isMatched = true;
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
			return isMatched;
		}

		private bool processTask(EdbFolder p_edbFolder, object[] p_itemArray)
		{
			bool isMatched = false;
			GenericMessageItem objEmailItem = null;
			EdbMessageOffset edbMailMessageOffset = null;
			ArrayList alistAttachOffsetsRet = null;
			try
			{
				// Same steps as processJournal, using GetTask and the Task class type; no object
				// filter applies on this path.
				if (p_edbFolder.GetTask(p_itemArray, out objEmailItem, out edbMailMessageOffset, out alistAttachOffsetsRet))
				{
					if (m_appVariables.isStopEventRaised)
						return false;
					if (null != objEmailItem)
						checkEmbededAttachment(ref objEmailItem, p_edbFolder.strMailboxId);
					if (null != alistAttachOffsetsRet)
					{
						raiseAttachmentEventObj(objEmailItem, p_edbFolder.strMailboxId,
												p_edbFolder.strFolderID, p_itemArray[0].ToString(), alistAttachOffsetsRet,
												IPMClassType.Task, m_AttachFilter);
					}
					if (m_appVariables.isStopEventRaised)
						return false;
					raiseGenericMsgEvent(p_edbFolder, p_itemArray, string.Empty, objEmailItem,
										 edbMailMessageOffset, null);
					isMatched = true;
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
			return isMatched;
		}

		private bool processCalendar(EdbFolder p_edbFolder, object[] p_itemArray)
		{
			bool isMatched = false;
			GenericMessageItem objEmailItem = null;
			EdbMessageOffset edbMailMessageOffset = null;
			ArrayList alistAttachOffsetsRet = null;
			try
			{
				if (p_edbFolder.GetCalendar(p_itemArray, out objEmailItem, out edbMailMessageOffset, out alistAttachOffsetsRet))
				{
					if (m_appVariables.isStopEventRaised)
						return false;
					AppointmentItem emailItem = objEmailItem as AppointmentItem;
					if (null != objEmailItem)
						checkEmbededAttachment(ref objEmailItem, p_edbFolder.strMailboxId);
					// An .ics file is written only when both .eml and ICS generation are on and
					// the item is an AppointmentItem.
					if (m_appVariables.m_generateEmlFile && null != emailItem && m_appVariables.m_generateICSFile)
					{
						SysReader2CommanMethods objSysReadCommnMeth = new SysReader2CommanMethods();
						objSysReadCommnMeth.CreateIcsFile(ref emailItem, m_strDestFolderPath);
						objSysReadCommnMeth = null;
					}
					if (null != alistAttachOffsetsRet)
					{
						raiseAttachmentEventObj(objEmailItem, p_edbFolder.strMailboxId,
												p_edbFolder.strFolderID, p_itemArray[0].ToString(), alistAttachOffsetsRet,
												IPMClassType.Appointment, m_AttachFilter);
					}
					if (m_appVariables.isStopEventRaised)
						return false;
					// The destination path passed as the file path is not used by
					// raiseGenericMsgEvent for appointments.
					raiseGenericMsgEvent(p_edbFolder, p_itemArray, m_strDestFolderPath, objEmailItem,
										 edbMailMessageOffset, null);
					isMatched = true;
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
			return isMatched;
		}

		private bool processContact(EdbFolder p_edbFolder, object[] p_itemArray)
		{
			bool isMatched = false;
			GenericMessageItem objEmailItem = null;
			EdbMessageOffset edbMailMessageOffset = null;
			ArrayList alistAttachOffsetsRet = null;
			try
			{
				// Same steps as processJournal. Contacts and distribution lists both come from
				// GetContact, and raiseGenericMsgEvent tells them apart.
				if (p_edbFolder.GetContact(p_itemArray, out objEmailItem, out edbMailMessageOffset, out alistAttachOffsetsRet))
				{
					if (m_appVariables.isStopEventRaised)
						return false;
					if (null != objEmailItem)
						checkEmbededAttachment(ref objEmailItem, p_edbFolder.strMailboxId);
					if (null != alistAttachOffsetsRet)
					{
						raiseAttachmentEventObj(objEmailItem, p_edbFolder.strMailboxId,
												p_edbFolder.strFolderID, p_itemArray[0].ToString(), alistAttachOffsetsRet,
												IPMClassType.Contact, m_AttachFilter);
					}
					if (m_appVariables.isStopEventRaised)
						return false;
					raiseGenericMsgEvent(p_edbFolder, p_itemArray, string.Empty, objEmailItem,
										 edbMailMessageOffset, null);
					isMatched = true;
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
			return isMatched;
		}

		private bool processMail(EdbFolder p_edbFolder, object[] p_itemArray, GetParams p_objGetParams)
		{
			string strOutParserConfigFile = string.Empty;
			GenericMessageItem objEmailItem = null;
			EdbMessageOffset edbMailMessageOffset = null;
			ArrayList alistAttachOffsetsRet = null;
			bool isMatched = false;
			try
			{
                if (p_edbFolder.GetMessageAsObject(p_itemArray, true, out objEmailItem, out edbMailMessageOffset, out alistAttachOffsetsRet))
				{
					if (null != objEmailItem)
					{
						// The name built here is rebuilt unconditionally by raiseGenericMsgEvent.
						// Whether a file is written is decided later in raiseEmailEvent by
						// m_generateEmlFile.
						if (m_appVariables.m_generateEmlFile)
							strOutParserConfigFile = m_strDestFolderPath + ("\\")+
							m_ReaderGuid + ("_") + p_itemArray[0] + ".eml";

						if (m_appVariables.isStopEventRaised)
							return false;
						if (null != objEmailItem)
							checkEmbededAttachment(ref objEmailItem, p_edbFolder.strMailboxId);
						if (null != alistAttachOffsetsRet)
							raiseAttachmentEvent(ref objEmailItem, p_edbFolder.strMailboxId,
												 p_edbFolder.strFolderID, p_itemArray[0].ToString(), alistAttachOffsetsRet, m_AttachFilter);
						if (m_appVariables.isStopEventRaised)
						    return false;
						// GetParams reach only mail events, where they drive the email object
						// filter.
						raiseGenericMsgEvent(p_edbFolder, p_itemArray, strOutParserConfigFile, objEmailItem,
											 edbMailMessageOffset, p_objGetParams);
						isMatched = true;
					}
					else
						isMatched = false;
				}
				else
					isMatched = false;
			}
			catch
			{
				// Any exception that escapes yields false and is not logged.
				isMatched = false;
			}
			finally
			{
				strOutParserConfigFile = null;
				objEmailItem = null;
			}
			return isMatched;
		}

		private void raiseGenericMsgEvent(EdbFolder p_edbFolder, object[] p_itemArray, string f_emlFilePath, GenericMessageItem f_genericMessageItem,
										  EdbMessageOffset f_edbMessageOffset, GetParams p_objGetParams)
		{
			try
			{
				// Dispatches on the item's full type name in upper case, so only these exact
				// classes are raised. A subclass raises nothing but still has its offset stored. A
				// null item throws here, which is logged, and no offset is stored.
				switch (f_genericMessageItem.GetType().ToString().ToUpper())
				{
					case "TORTEZA.SYSMESSAGINGITEMS.MAIL":
						Mail objEmailItem = f_genericMessageItem as Mail;
						if (null != objEmailItem)
						{
							f_emlFilePath = m_strDestFolderPath + ("\\") + m_ReaderGuid + ("_") + p_itemArray[0] + ".eml";
							raiseEmailEvent(p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_itemArray[0].ToString(), objEmailItem, f_emlFilePath, p_edbFolder.FolderPath, p_edbFolder.strContainerClass, p_objGetParams);
						}
						break;
					case "TORTEZA.SYSMESSAGINGITEMS.APPOINTMENTITEM":
						AppointmentItem objCalendarItem = f_genericMessageItem as AppointmentItem;
						raiseCalendarEvent(p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_itemArray[0].ToString(), objCalendarItem,
										   p_edbFolder.FolderPath, p_edbFolder.strContainerClass);
						break;
					// Both class names share one branch, which tries ContactItem first and
					// DistListItem second.
					case "TORTEZA.SYSMESSAGINGITEMS.DISTLISTITEM":
					case "TORTEZA.SYSMESSAGINGITEMS.CONTACTITEM":
					ContactItem objContactItem = f_genericMessageItem as ContactItem;
					DistListItem objDistItem = f_genericMessageItem as DistListItem;
					if (null != objContactItem)
					{
						raiseContactEvent(p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_itemArray[0].ToString(), objContactItem,
						               p_edbFolder.FolderPath, p_edbFolder.strContainerClass);
					}
					else if(null != objDistItem)
						raiseDistListEvent(p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_itemArray[0].ToString(), objDistItem,
											   p_edbFolder.FolderPath, p_edbFolder.strContainerClass);

						break;
					case "TORTEZA.SYSMESSAGINGITEMS.TASKITEM":
						TaskItem objTaskItem = f_genericMessageItem as TaskItem;
						raiseTaskEvent(p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_itemArray[0].ToString(), objTaskItem,
									   p_edbFolder.FolderPath, p_edbFolder.strContainerClass);
						break;
					case "TORTEZA.SYSMESSAGINGITEMS.JOURNALITEM":
						JournalItem objJournalItem = f_genericMessageItem as JournalItem;
						raiseJournalEvent(p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_itemArray[0].ToString(), objJournalItem,
										  p_edbFolder.FolderPath, p_edbFolder.strContainerClass);
						break;
					case "TORTEZA.SYSMESSAGINGITEMS.NOTEITEM":
						NoteItem objNoteItem = f_genericMessageItem as NoteItem;
						raiseNoteEvent(p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_itemArray[0].ToString(), objNoteItem,
									   p_edbFolder.FolderPath, p_edbFolder.strContainerClass);
						break;
				}
				// The offset is stored under the item id from column 0, replacing any earlier
				// entry with that id.
				m_masterMessageOffsetHash[p_itemArray[0].ToString()] = f_edbMessageOffset;
			}
			catch (Exception ex)
			{
				ObjectHolder.m_objLogFile.Error(ex.Message);
				ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
			}
		}

		private int processEmbededAttachment(GenericMessageItem p_oGenericItem, int p_attachmentSize, string p_mailBoxId)
		{
			try
			{
				// Recursively swaps each EmailItemWorker wrapper for its Mail, or for its other
				// embedded message when it has no Mail, and records the wrapper's offset under
				// attachment id plus mailbox id.
				if (null != p_oGenericItem.Attachments)
				{
					for (int x = 0; x < p_oGenericItem.Attachments.Count; x++)
					{
						Attachment objIterativeAttachment = ((Attachment)(p_oGenericItem.Attachments[x]));
						if (objIterativeAttachment != null)
						{
							if (objIterativeAttachment.IsEmbeded)
							{
								EmailItemWorker emailItemWorker = objIterativeAttachment.EmbeddedMessage as EmailItemWorker;
								if (emailItemWorker != null)
								{
									m_embededAttachmentOffset[objIterativeAttachment.Attachment_ID.m_strAttachmentID+p_mailBoxId] = emailItemWorker.m_edbMessageOffset;
									if (null != emailItemWorker.m_oMail)
									{
										objIterativeAttachment.EmbeddedMessage = emailItemWorker.m_oMail;
										Mail objMail = (Mail)(objIterativeAttachment.EmbeddedMessage);
										// Sizes add up recursively: a mail holding a 1000-byte
										// file and an embedded mail of Size 5000 that itself holds
										// a 200-byte file yields 1000 + 5000 + 200 = 6200.
										p_attachmentSize += objMail.Size;
										p_attachmentSize = processEmbededAttachment(objMail, p_attachmentSize, p_mailBoxId);
									}
									else
										objIterativeAttachment.EmbeddedMessage = emailItemWorker.m_embededMsgOtherThanMail;
								}
							}
							else
							{
								// An ordinary attachment adds the length of its data. An embedded
								// attachment that is no longer wrapped adds nothing.
								if (null != objIterativeAttachment.AsArray)
									p_attachmentSize += objIterativeAttachment.AsArray.Length;
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
                ObjectHolder.m_objLogFile.Error(ex.Message); ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
			}
			return p_attachmentSize;
		}
		private int checkEmbededAttachment(ref GenericMessageItem p_oGenericMsgItem, string p_mailBoxId)
		{
			int attachSize = 0;
			try
			{
                // A fresh scratch map is started for each item, so the offsets of the previous
                // item are discarded. An item's attachments must be raised before another item is
                // processed.
                m_embededAttachmentOffset = new Hashtable();
				attachSize = processEmbededAttachment(p_oGenericMsgItem,0,p_mailBoxId);
			}
			catch (Exception ex)
			{
				ObjectHolder.m_objLogFile.Error(ex.Message);
				ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
			}
			return attachSize;
		}

		private void raiseAttachmentEvent(ref GenericMessageItem p_genericItem, string p_mailBoxId, string p_folderId, string p_mailId, ArrayList p_attachOffsetList, AttachFilterOptions p_oAttachFilter)
		{
			try
			{
				if (p_genericItem.Attachments != null)
				{
					for (int x = 0; x < p_genericItem.Attachments.Count; x++)
					{
						if (m_appVariables.isStopEventRaised)
						{
							break;
						}
						// An embedded attachment's offset is copied from the scratch map into the
						// master store only if the key is not already there, so the first entry
						// for a key is kept.
						if (((Attachment)(p_genericItem.Attachments[x])).IsEmbeded)
						{
							if (!(m_masterAttachmentOffsetHash.ContainsKey((((Attachment)(p_genericItem.Attachments[x])).Attachment_ID.m_strAttachmentID+p_mailBoxId))))
								m_masterAttachmentOffsetHash[((Attachment)(p_genericItem.Attachments[x])).Attachment_ID.m_strAttachmentID+p_mailBoxId] = m_embededAttachmentOffset[(((Attachment)(p_genericItem.Attachments[x])).Attachment_ID.m_strAttachmentID+p_mailBoxId)];
						}
						// The short id is kept and wrapped in a full AttachmentID that carries
						// reader, mailbox, folder and message.
						string attachmentId = ((Attachment)(p_genericItem.Attachments[x])).Attachment_ID.m_strAttachmentID;
						((Attachment)(p_genericItem.Attachments[x])).Attachment_ID = new
							AttachmentID(m_ReaderGuid.ToString(), p_mailBoxId, p_folderId, p_mailId,
							attachmentId);
						if (((Attachment)(p_genericItem.Attachments[x])).IsEmbeded)
							((Attachment)(p_genericItem.Attachments[x])).Extension = ".eml";
						else
						{
							// FileSize is set before the filter runs, so an excluded attachment
							// keeps its original size but has no data.
							if (null != ((Attachment)(p_genericItem.Attachments[x])).AsArray)
							{
								((Attachment)(p_genericItem.Attachments[x])).FileSize = ((Attachment)(p_genericItem.Attachments[x])).AsArray.Length;
							}
						}
						// ExcludeAll clears the data of every attachment.
						if (null != p_oAttachFilter)
						{
							if (p_oAttachFilter.ExcludeAll)
							{
								((Attachment)(p_genericItem.Attachments[x])).AsArray = null;
							}
							if (p_oAttachFilter.ExcludeSpecific)
							if (!string.IsNullOrEmpty(((Attachment)(p_genericItem.Attachments[x])).Extension))
							{
								// The extension is matched as a lowercase substring of
								// ExtToExclude, so ".EXE" matches a list such as ".exe;.zip".
								if (p_oAttachFilter.ExtToExclude.ToLower().Contains(((Attachment)(p_genericItem.Attachments[x])).Extension.ToLower()))
								{
									((Attachment)(p_genericItem.Attachments[x])).AsArray = null;
								}
							}
						}
						if (eGetAttachment != null)
							eGetAttachment((Attachment)(p_genericItem.Attachments[x]));
					}
				}
				// Every offset the folder returned is stored under attachment id plus mailbox id,
				// keeping the first entry for each key.
				if (p_attachOffsetList != null)
				{
					foreach (object p_attachmentObj in p_attachOffsetList)
					{
						if (m_appVariables.isStopEventRaised)
						{
							break;
						}
						if(!m_masterAttachmentOffsetHash.ContainsKey(((AttachmentOffset)p_attachmentObj).m_attachmentId+p_mailBoxId))
						m_masterAttachmentOffsetHash[
						    ((AttachmentOffset) p_attachmentObj).m_attachmentId+p_mailBoxId] =
						    p_attachmentObj;
					}
				}
			}
			catch (Exception ex)
			{
				ObjectHolder.m_objLogFile.Error(ex.Message);
				ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
			}
		}

		private void raiseAttachmentEventObj(GenericMessageItem p_GenericItem, string p_mailBoxId, string p_folderId,
											 string p_mailId, ArrayList p_attachOffsetList, IPMClassType p_objType, AttachFilterOptions p_oAttachFilter)
		{
			try
			{
				Mail emailtemp=null;
				if (p_GenericItem.Attachments != null)
				{
					for (int x = 0; x < p_GenericItem.Attachments.Count; x++)
					{
						if (m_appVariables.isStopEventRaised)
						{
							break;
						}
						if (((Attachment)(p_GenericItem.Attachments[x])).IsEmbeded)
						{
							emailtemp = (Mail)((Attachment)(p_GenericItem.Attachments[x])).EmbeddedMessage;
							if (!(m_masterAttachmentOffsetHash.ContainsKey((((Attachment)(p_GenericItem.Attachments[x])).Attachment_ID.m_strAttachmentID+p_mailBoxId))))
								m_masterAttachmentOffsetHash[((Attachment)(p_GenericItem.Attachments[x])).Attachment_ID.m_strAttachmentID+p_mailBoxId] = m_embededAttachmentOffset[(((Attachment)(p_GenericItem.Attachments[x])).Attachment_ID.m_strAttachmentID+p_mailBoxId)];
						}
						// Same steps as raiseAttachmentEvent, except that the AttachmentID also
						// carries the item class type.
						string attachmentId = ((Attachment)(p_GenericItem.Attachments[x])).Attachment_ID.m_strAttachmentID;
						((Attachment)(p_GenericItem.Attachments[x])).Attachment_ID = new
							AttachmentID(m_ReaderGuid.ToString(), p_mailBoxId, p_folderId, p_mailId,
							attachmentId, p_objType);
						if (((Attachment)(p_GenericItem.Attachments[x])).IsEmbeded)
							((Attachment)(p_GenericItem.Attachments[x])).Extension = ".eml";
						else
						{
							if (null != ((Attachment)(p_GenericItem.Attachments[x])).AsArray)
							{
								((Attachment)(p_GenericItem.Attachments[x])).FileSize = ((Attachment)(p_GenericItem.Attachments[x])).AsArray.Length;
							}
						}
						if (null != p_oAttachFilter)
						{
							// Contact photos are exempt from both exclusion rules.
							if(!((Attachment) (p_GenericItem.Attachments[x])).AttachmentContactPhoto)
							{								
							if (p_oAttachFilter.ExcludeAll)
							{
								((Attachment)(p_GenericItem.Attachments[x])).AsArray = null;
							}
							if (p_oAttachFilter.ExcludeSpecific)
							if (!string.IsNullOrEmpty(((Attachment)(p_GenericItem.Attachments[x])).Extension))
							{
								if (p_oAttachFilter.ExtToExclude.ToLower().Contains(((Attachment)(p_GenericItem.Attachments[x])).Extension.ToLower()))
								{
									((Attachment)(p_GenericItem.Attachments[x])).AsArray = null;
								}
							}
						}
						}
						if (eGetAttachment != null)
							eGetAttachment((Attachment)(p_GenericItem.Attachments[x]));
					}
				}
				// Offsets are stored as in raiseAttachmentEvent, keeping the first entry for each
				// key.
				if (p_attachOffsetList != null)
				{
					foreach (AttachmentOffset attachObj in p_attachOffsetList)
					{
						if (m_appVariables.isStopEventRaised)
						{
							break;
						}
						if (!m_masterAttachmentOffsetHash.ContainsKey(attachObj.m_attachmentId+p_mailBoxId))
							m_masterAttachmentOffsetHash[attachObj.m_attachmentId+p_mailBoxId] = attachObj;
					}
				}
			}
			catch (Exception ex)
			{
				ObjectHolder.m_objLogFile.Error(ex.Message);
				ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
			}
		}

		#endregion

		#region IEDBEngine Members

		public bool StopProcess()
		{
            // Only the shared flag is set; running loops notice it at their next check. Always
            // returns true.
            raiseStopEvent(true);
			return true;
		}

		public void Reset()
		{
            // Clears the stop flag so later calls run again.
            raiseStopEvent(false);
		}

		internal void raiseStopEvent(bool p_raiseEvent)
		{
			try
			{
				// The flag lives in the shared state, so every loop that holds m_appVariables sees
				// the change.
				m_appVariables.isStopEventRaised = p_raiseEvent;
			}
			catch (Exception ex)
			{
				ObjectHolder.m_objLogFile.Error(ex.Message);
				ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
			}
		}



		/// <summary>
		/// Per-type item events. The list methods count only raised items, so with no handler
		/// attached they read every item yet return 0.
		/// </summary>
		public event CalendarFound      eventCalendarFound;
		public event ContactFound       eventContactFound;
		public event TaskFound          eventTaskFound;
		public event NoteFound          eventNoteFound;
		public event JournalFound       eventJournalFound;

        public JournalItem GetJournal(GetParams p_objGetParams, JournalID p_objJournalID)
		{
			JournalItem objJournalRet = null;
			try
			{
				// Wrapper over readJournal; any exception yields null.
				objJournalRet = readJournal(p_objJournalID, p_objGetParams);
			}
			catch (Exception ex)
			{
				return null;
			}
			finally
			{

			}
			return objJournalRet;
		}
		public NoteItem GetNote(GetParams p_objGetParams, NoteID p_objNoteID)
		{
			NoteItem objNoteRet = null;
			try
			{
				// Wrapper over readNote; any exception yields null.
				objNoteRet = readNote(p_objNoteID, p_objGetParams);
			}
			catch (Exception ex)
			{
				return null;
			}
			finally
			{

			}
			return objNoteRet;
		}
		public TaskItem GetTask(GetParams p_objGetParams, TaskID p_objTaskID)
		{
			TaskItem objTaskRet = null;
			try
			{
				// Wrapper over readTask; any exception yields null.
				objTaskRet = readTask(p_objTaskID, p_objGetParams);
			}
			catch (Exception ex)
			{
				return null;
			}
			finally
			{

			}
			return objTaskRet;
		}
		public ContactItem GetContact(GetParams p_objGetParams, ContactID p_objContactID)
		{
			ContactItem objContactRet = null;
			try
			{
				// Wrapper over readContact; any exception yields null.
				objContactRet = readContact(p_objContactID, p_objGetParams);
			}
			catch (Exception ex)
			{
				return null;
			}
			finally
			{

			}
			return objContactRet;
		}
		public AppointmentItem GetCalendar(GetParams p_objGetParams, AppointmentID p_objCalendarID)
		{
			AppointmentItem objCalendarRet = null;
			try
			{
				// Wrapper over readCalendar; any exception yields null.
				objCalendarRet = readCalendar(p_objCalendarID, p_objGetParams);
			}
			catch (Exception ex)
			{
				return null;
			}
			finally
			{

			}
			return objCalendarRet;
		}
		public Mail GetMail(GetParams p_objGetParams, MailID p_objMailId)
		{
			Mail objMailRet = null;
			try
			{
				// Wrapper over readMail. The GetParams drive filtering and allow a missing .eml
				// file to be written only in LargeFileMode.
				objMailRet = readMail(p_objMailId, p_objGetParams);
			}
			catch (Exception ex)
			{
			}
			return objMailRet;
		}
		// Returns number of Contact and iterates and displays Contact details using eventContactFound delegate
		public uint GetContactList(GetParams p_objGetParams, ContactID[] p_objContactIDs)
		{
			uint totalCount = 0;
			ContactItem ObjContactItem = null;
			try
			{

				// A null array throws here and is swallowed, so 0 is returned. An exception from a
				// handler ends the loop and returns the count so far.
				foreach (ContactID p_objContactID in p_objContactIDs)
				{
					ObjContactItem = readContact(p_objContactID, p_objGetParams);
					if ((null != ObjContactItem) && (null != eventContactFound))
					{
						eventContactFound(ObjContactItem);
						totalCount++;
					}
				}

			}
			catch (Exception ex)
			{
			}
			return totalCount;
		}
		// Returns number of Calendar items and iterates and displays Calendar details using eventCalendarFound delegate
		public uint GetCalendarList(GetParams p_objGetParams, AppointmentID[] p_objCalendarIDs)
		{
			uint totalCount = 0;
			AppointmentItem objCalendarItem = null;
			try
			{
				// Same loop as GetContactList, over appointments and eventCalendarFound.
				foreach (AppointmentID objCalendarID in p_objCalendarIDs)
				{
					objCalendarItem = readCalendar(objCalendarID, p_objGetParams);
					if ((null != objCalendarItem) && (null != eventCalendarFound))
					{
						eventCalendarFound(objCalendarItem);
						totalCount++;
					}
				}
			}
			catch (Exception ex)
			{
			}
			return totalCount;
		}

		// Returns number of Notes and iterates and displays Note details using eventNoteFound delegate
		public uint GetNoteList(GetParams p_objGetParams, NoteID[] p_objNotesIDs)
		{
			uint totalCount = 0;
			NoteItem objNoteItem = null;
			try
			{
				// Same loop as GetContactList, over notes and eventNoteFound.
				foreach (NoteID p_objNotesID in p_objNotesIDs)
				{
					objNoteItem = readNote(p_objNotesID, p_objGetParams);
					if ((null != objNoteItem) && (null != eventNoteFound))
					{
						eventNoteFound(objNoteItem);
						totalCount++;
					}
				}
			}
			catch (Exception ex)
			{
			}
			return totalCount;
		}

		public uint GetTaskList(GetParams p_objGetParams, TaskID[] p_objTaskIDs)
		{
			uint totalCount = 0;
			TaskItem objTaskItem = null;
			try
			{
				// Same loop as GetContactList, over tasks and eventTaskFound.
				foreach (TaskID p_objTaskID in p_objTaskIDs)
				{
					objTaskItem = readTask(p_objTaskID, p_objGetParams);
					if ((null != objTaskItem) && (null != eventTaskFound))
					{
						eventTaskFound(objTaskItem);
						totalCount++;
					}
				}
			}
			catch (Exception ex)
			{
			}
			return totalCount;
		}
		public uint GetJournalList(GetParams p_objGetParams, JournalID[] p_objJournalIDs)
		{
			uint totalCount = 0;
			JournalItem objJournalItem = null;
			try
			{
				// Same loop as GetContactList, over journals and eventJournalFound.
				foreach (JournalID p_objJournalID in p_objJournalIDs)
				{
					objJournalItem = readJournal(p_objJournalID, p_objGetParams);
					if ((null != objJournalItem) && (null != eventJournalFound))
					{
						eventJournalFound(objJournalItem);
						totalCount++;
					}
				}
			}
			catch (Exception ex)
			{
			}
			return totalCount;
		}
		public DistListItem GetDistributionList(GetParams p_objGetParams, DistributionListID p_objDistributionListID)
		{
			DistListItem objDistListItem = null;
			try
			{
				// Wrapper over readDistList; any exception yields null.
				objDistListItem = readDistList(p_objDistributionListID, p_objGetParams);
			}
			catch (Exception ex)
			{
				return null;
			}
			finally
			{

			}
			return objDistListItem;
		}
		private DistListItem readDistList(DistributionListID p_objContactId,
			GetParams p_oGetParams)
		{
			DistListItem tempRetDist = null;
			string strContactId = string.Empty;
			string strFolderId = string.Empty;
			string strMailboxId = string.Empty;
			GenericMessageItem genericMessageItem = null;
			EdbMessageOffset edbMailMessageOffset = null;
			ArrayList alistAttachOffsetsRet = null;
			EdbFolder edbFolder = null;
			AttachFilterOptions oLocalAttachFilter = null;
			try
			{
				if (p_oGetParams != null)
					oLocalAttachFilter = p_oGetParams.AttachFilter;
                if (p_objContactId != null)
                {
                    strContactId = p_objContactId.strDistributionListID;
                    strFolderId = p_objContactId.m_objFolderID.m_strFolderID;
                    strMailboxId = p_objContactId.m_objFolderID.m_objMailboxId.m_strMailboxID;
                    if (m_appVariables.isStopEventRaised)
                        return tempRetDist;
                    if (!string.IsNullOrEmpty(strContactId) && !string.IsNullOrEmpty(strFolderId) && !string.IsNullOrEmpty(strMailboxId))
                    {
                        // Same lookup as readJournal. The item is built by the same GetContact
                        // call used for contacts, and its attachments are raised with the DistList
                        // class type.
                        edbFolder = findFolder(strMailboxId, strFolderId);
                        if (null != edbFolder)
                        {
                            EdbMailbox eMailbox = m_appVariables.hshMailbox[strMailboxId] as EdbMailbox;
                            if (eMailbox != null)
                            {
                                if (eMailbox.m_dtabItems == null)
                                    edbFolder.getViewTable();
                                if (eMailbox.m_dtabItems != null && eMailbox.m_dtabItems.Rows.Count > 0)
                                {
                                    DataRow[] foundMessage = eMailbox.m_dtabItems.Select(("Id = " + "'" + strContactId + "'"));
                                    if (null != foundMessage && foundMessage.Length > 0)
                                        edbFolder.GetContact(foundMessage[0], out genericMessageItem, out edbMailMessageOffset, out alistAttachOffsetsRet);
                                }
                            }
                        }

                        if (null == genericMessageItem)
                            return null;

                        checkEmbededAttachment(ref genericMessageItem, strMailboxId);
                        if ((null != edbFolder) && (null != alistAttachOffsetsRet))
                        {
                            raiseAttachmentEventObj(genericMessageItem, p_objContactId.m_objFolderID.m_objMailboxId.m_strMailboxID,
                                                    edbFolder.strFolderID, strContactId, alistAttachOffsetsRet,
                                                    IPMClassType.DistList, oLocalAttachFilter);
                        }
                        tempRetDist = genericMessageItem as DistListItem;
                        tempRetDist.DistList_ID = p_objContactId;
                        if (null != edbFolder)
                            tempRetDist.FolderPath = edbFolder.FolderPath;
                        SetFolderTypeInFolderID(ref tempRetDist.DistList_ID.m_objFolderID, edbFolder.strContainerClass);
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
				strContactId = null;
				edbMailMessageOffset = null;
				edbFolder = null;
				oLocalAttachFilter = null;
			}
			return tempRetDist;
		}
		public uint GetDistributionItemsList(GetParams p_objGetParams, DistributionListID[] p_objMailId)
		{
			uint totalCount = 0;
			DistListItem objDistItem = null;
			try
			{
				// Same loop as GetContactList, over distribution lists and eventDistListFound.
				foreach (DistributionListID mailID in p_objMailId)
				{
					objDistItem = readDistList(mailID, p_objGetParams);
					if ((null != objDistItem) && (null != eventDistListFound))
					{
						eventDistListFound(objDistItem);
						totalCount++;
					}
				}
			}
			catch (Exception ex)
			{
			}
			return totalCount;
		}
		// Returns number of mails and iterates and displays mail details using eGetMail delegate
		public uint GetMailList(GetParams p_objGetParams, MailID[] p_objMailId)
		{
			uint totalCount = 0;
			Mail objMail = null;
			try
			{
				{
					// Unlike GetMailList(MailID[]), a null array returns 0 without throwing, and a
					// handler exception ends the whole loop instead of only that mail.
					if (null != p_objMailId)
					{
						foreach (MailID mailId in p_objMailId)
						{
							// The stop flag is checked after each read, so a mail read when a stop
							// arrives is discarded uncounted.
							objMail = GetMail(p_objGetParams, mailId);
							if (m_appVariables.isStopEventRaised)
							{
								break;
							}
							if ((null != objMail) && (null != eGetMail))
							{
								eGetMail(objMail);
								totalCount++;
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
			}
			return totalCount;
		}

		public uint GetFolderItems(GetParams p_objGetParams, FolderID p_objFolderIds)
		{
			uint uiTotalCount = 0;
			// Filtered counterpart of GetFolderItems(FolderID). processFolderItems catches its own
			// failures, so this wrapper adds no handling.
			uiTotalCount = processFolderItems(p_objFolderIds, p_objGetParams);
			return uiTotalCount;
		}
		#endregion
	}
}
