/*
 * Gathers one engine's whole state as public fields with no behavior, so every class holding the
 * instance reads and writes them directly. The maps and lists are created empty with the object.
 * The five fields initialized with new object() carry no data; only their identity can matter.
 * Since the class is Serializable, every field not marked NonSerialized goes into a saved session,
 * maps and those objects included.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;
using PrinoVex.Recovery.Edb;
using TORTEZA.SysMessagingItems;
using TORTEZA.SysReader2Helper;

namespace EdbEngine
{
    /// <summary>
    /// The state that one engine shares with every class it uses: the file and its page
    /// geometry, the tables and maps built by the scan, the run's options and the locks.
    /// Streams, the database and the helper belong to the open file and are not saved with a
    /// session; the engine makes them again when it resumes.
    /// </summary>
    [Serializable]
    public class ApplicationVariables
    {
        /// <summary>
        /// The runtime formatter does not rerun field initializers when it deserializes, so after a
        /// session is loaded dbManager, like m_objStream below, is null until the engine sets it
        /// again.
        /// </summary>
        [NonSerialized] internal DatabaseManager dbManager = new DatabaseManager();
        public string DBPath;
        /// <summary>
        /// Saved with the rest; a loaded session gets fresh instances, so none of these objects is
        /// shared between the saved run and the resumed one.
        /// </summary>
        public object EdbHelper_locker = new object();
        public Hashtable FolderIdToMailboxMap = new Hashtable();
        public Dictionary<string, string> fromFieldMapping_1 = new Dictionary<string, string>();
        public Dictionary<string, string> fromFieldMapping_2 = new Dictionary<string, string>();
        public Dictionary<string, string> fromFieldMapping_3 = new Dictionary<string, string>();
        public Hashtable hshEDBPublicFolder = new Hashtable();
        public Hashtable hshFidDatatableMap = new Hashtable();
        public Hashtable hshMailbox = new Hashtable();
        public bool isPublicFolderScan;
        public bool isReaderDemo;
        public bool isStopEventRaised;
        public object lock_hshAttachmentMap = new object();
        public object lock_hshMessageMap = new object();
        public object lock_Transaction = new object();
        public bool m_bIsAdvanceScan;
        public bool m_bIsAdvanceScanInProgress;
        public bool m_bIsLargeFile;
        public bool m_blPersist;
        public Dictionary<string, string> m_dictOrphanFolders = new Dictionary<string, string>();
        public int m_formatVersion;
        public bool m_generateEmlFile;
        // Nothing switches this off: .ics files are written whenever .eml files are.
        public bool m_generateICSFile = true;
        public Hashtable m_HashFolderIdNdItemCount = new Hashtable();
        public Hashtable m_hshAlternateMap = new Hashtable();
        public Hashtable m_hshAttachmentMap = new Hashtable();
        public Hashtable m_hshEDBTable = new Hashtable();
        public Hashtable m_hshEmbeddedAttachment = new Hashtable();
        public Hashtable m_hshLeafPages = new Hashtable();
        public Hashtable m_hshLongValuePages = new Hashtable();
        public Hashtable m_hshMessageMap = new Hashtable();
        public Hashtable m_hshTabNameMap = new Hashtable();
        public int m_intCurrentPage;
        public int m_intHeaderSize;
        public int m_intPageSize;
        public int m_intPgBodySize;
        public long m_lngFileSize;
        public int m_lngNewPercentage;
        public List<long> m_lngOffsets = new List<long>();
        public long m_lngPagesPerThread;
        public List<long> m_lngSizes = new List<long>();
        public List<long> m_lngSTMOffsets = new List<long>();
        public List<long> m_lngSTMSizes = new List<long>();
        public long m_lngTotalNoOfPages;
        /// <summary>
        /// All handles from here to m_objVMDKStream come back null after a session is loaded.
        /// </summary>
        [NonSerialized] public DbCommand m_objCommand;
        [NonSerialized] public DbConnection m_objConnection;
        [NonSerialized] public DbObjects m_objDB;
        [NonSerialized] public ReaderStreamObject m_objDDStream;
        [NonSerialized] public E01StreamObject m_objE01Stream;
        [NonSerialized] internal EdbHelper m_objHelper;
        [NonSerialized] public StreamObject m_objStream = new StreamObject();
        [NonSerialized] public object m_objVMDKStream;
        public scanObject m_oScanObject = new scanObject();
        public string m_publicFolderMailboxID;
        public Guid m_ReaderGuid;
        public bool m_SkipSystemFolder;
        public string m_strDestFolderPath;
        public string m_strEdbPath;
        public int m_totalNumThreads;
        public object ObjectHolder_locker = new object();
        public string strStmPath;
        public bool VerifyUnicode;
        public FolderID viewTableFolderID;    }
}
