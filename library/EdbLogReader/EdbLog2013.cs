/*
 * Sets up a reader for Exchange database files in one of three ways: from plain source and
 * destination paths, from a CreateParam that may carry a file-system object with offset and size
 * lists, or from state restored by DeSerialize. Each constructor checks a fixed key string and
 * fills the shared ApplicationVariables with paths, page size, header size and body size. It then
 * loads log4net settings, takes an optional DBPath from the application configuration, and creates
 * an EdbHelper and two DBHash stores named "EDBMESSAGEOFFSET" and "ATTACHMENTOFFSET".
 */
using System;
using System.IO;
using System.Configuration;
using System.Runtime.CompilerServices;

using Oyster.Math;

using TORTEZA;
using TORTEZA.Reader;
using TORTEZA.Reader.Reader2;
using TORTEZA.MailExaminerCommon;
using PrinoVex.Recovery.Edb;
using TORTEZA.SysMessagingItems;
using TORTEZA.FileSystemItems;

using EdbEngine;

using VMDKStreamReader;
using log4net.Config;

namespace EdbLogReader
{
    /// <summary>
    /// Summary description for EdbLog2013.
    /// </summary>
    public partial class EdbLog2013 : EdbLogReader, IReader2, IReader
    {
        #region Member variables
        /// <summary>
        /// EDB Ext path
        /// </summary>
        public string m_strEdbPath = "";

        /// <summary>
        /// Global Offset DB hash
        /// </summary>
        internal DBHash  m_masterMessageOffsetHash = null;

        /// <summary>
        /// Global Offset DB hash
        /// </summary>
        internal DBHash  m_masterAttachmentOffsetHash = null;
        #endregion

        #region Events

        /// <summary>
        /// These overrides of the base reader's events let callers subscribe to folder, item,
        /// attachment, mailbox and progress notifications from this reader.
        /// </summary>
        public override event TORTEZA.Reader.Reader2.CalendarFound eventCalendarFound;

        public override event TORTEZA.Reader.Reader2.ContactFound eventContactFound;

        public override event TORTEZA.Reader.Reader2.DistributionListFound eventDistListFound;

        public override event TORTEZA.Reader.Reader2.JournalFound eventJournalFound;

        public override event TORTEZA.Reader.Reader2.NoteFound eventNoteFound;

        public override event TORTEZA.Reader.Reader2.TaskFound eventTaskFound;

        public override event TORTEZA.Reader.FolderItemsCompletion eFolderItemsCompletion;

        public override event TORTEZA.Reader.AttachmentFound eGetAttachment;

        public override event TORTEZA.Reader.FolderFound eGetFolder;

        public override event TORTEZA.Reader.MailFound eGetMail;

        public override event TORTEZA.Reader.MailboxFound eGetMailbox;

        public override event TORTEZA.Reader.UpdatePercentage eGetPercentage;

        /// <summary>
        /// Application properties
        /// </summary>
        private ApplicationVariables m_appVariables = new ApplicationVariables();

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the EdbLog2013 class
        /// </summary>
        /// <param name="p_strEdbPath"></param>
        /// <param name="p_strDestFolderPath"></param>
        /// <param name="p_edbPageSize"></param>
        /// <param name="p_strkey"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public EdbLog2013(string p_strEdbPath,
                        string p_strDestFolderPath,
                        int p_edbPageSize,
                        string p_strkey)
        {
            // A null or empty key throws ArgumentNullException before any field is set.
            if (string.IsNullOrEmpty(p_strkey))
                throw new ArgumentNullException(p_strkey);

            // Any key other than this exact, case-sensitive string throws a plain Exception, so
            // the object is never built.
            if (!p_strkey.Equals("{01B5D572-D8B6-4ae0-95A2-01AA812F54B4}"))
                throw new Exception();

            // Each instance gets a fresh Guid, which is copied into m_appVariables so the helper
            // and hash objects built below carry the same id.
            m_ReaderGuid = Guid.NewGuid();

            // The format version starts as EXCHANGE2003; Scan switches to EXCHANGE2013 to read the
            // records as the 2013 engine does.
            m_appVariables.m_formatVersion = (int)FormatVersion.EXCHANGE2003;
            m_appVariables.m_ReaderGuid = this.m_ReaderGuid;
            m_appVariables.m_strDestFolderPath = p_strDestFolderPath;

            // The destination is kept both here and in m_appVariables, and the source path is
            // stored in three places, so code reading any of them sees the same values.
            m_strDestFolderPath = p_strDestFolderPath;
            m_strEdbPath = p_strEdbPath;
            m_strSrcFilePath = p_strEdbPath;

            m_appVariables.m_strEdbPath = p_strEdbPath;
            m_appVariables.m_intPageSize = p_edbPageSize;
            // Only a page size of exactly 32768 gives an 80-byte header; every other value, such
            // as 16384, gets 40 and so a 16344-byte body.
            m_appVariables.m_intHeaderSize = p_edbPageSize == 32768 ? 80 : 40;
            // Body size is the page size less the header (80 bytes on 32 KB pages, else 40); for
            // example, an 8192-byte page leaves 8152 bytes of body.
            m_appVariables.m_intPgBodySize = m_appVariables.m_intPageSize - m_appVariables.m_intHeaderSize;
            //Fields Initialisation
            log4net.Config.XmlConfigurator.Configure();

            // DBPath is replaced only when the key is present in the config; otherwise
            // m_appVariables keeps whatever value it already holds.
            if ((ConfigurationManager.AppSettings["DBPath"]) != null)
                m_appVariables.DBPath = ConfigurationManager.AppSettings["DBPath"].ToString();
          
            // The helper is built last, after paths, sizes and DBPath are set in m_appVariables.
            m_appVariables.m_objHelper = new EdbHelper(m_appVariables);
            m_masterMessageOffsetHash = new DBHash(m_appVariables, "EDBMESSAGEOFFSET");
            m_masterAttachmentOffsetHash = new DBHash(m_appVariables, "ATTACHMENTOFFSET");
        }

        /// <summary>
        /// Initializes a new instance of the EdbLog2013 class
        /// </summary>
        /// <param name="p_objCreateParams"></param>
        /// <param name="p_edbPageSize"></param>
        /// <param name="p_strkey"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public EdbLog2013(CreateParam p_objCreateParams,
                        int p_edbPageSize,
                        string p_strkey)
        {
            // The same key rules as the path-based constructor apply here. p_objCreateParams
            // itself must not be null, because it is dereferenced without a check.
            if (string.IsNullOrEmpty(p_strkey))
                throw new ArgumentNullException(p_strkey);

            if (!p_strkey.Equals("{01B5D572-D8B6-4ae0-95A2-01AA812F54B4}"))
                throw new Exception();

            // File offsets and sizes are copied only when a file-system object is supplied; with
            // plain paths those fields keep their defaults.
            if (null != p_objCreateParams.m_objFileObject)
            {
                AssignFileSysParams(p_objCreateParams);
            }

            m_ReaderGuid = Guid.NewGuid();

            m_appVariables.m_formatVersion = (int)FormatVersion.EXCHANGE2003;
            m_appVariables.m_ReaderGuid = this.m_ReaderGuid;
            m_appVariables.m_strDestFolderPath = p_objCreateParams.m_strDestinationPath;

            m_strDestFolderPath = p_objCreateParams.m_strDestinationPath;
            m_strEdbPath = p_objCreateParams.m_strSourcePath;
            m_strSrcFilePath = p_objCreateParams.m_strSourcePath;
            // Unlike the other two constructors, this one creates both hashes before the source
            // path, page size, DBPath and helper are set on m_appVariables.
            m_masterMessageOffsetHash = new DBHash(m_appVariables, "EDBMESSAGEOFFSET");
            m_masterAttachmentOffsetHash = new DBHash(m_appVariables, "ATTACHMENTOFFSET");
            m_appVariables.m_strEdbPath = p_objCreateParams.m_strSourcePath;
            // Only the first extra file is used, as the STM path. If that entry isn't a string,
            // the 'as' cast stores null.
            if (p_objCreateParams.m_ExtraFilesPath != null && p_objCreateParams.m_ExtraFilesPath.Count > 0)
                m_appVariables.strStmPath = p_objCreateParams.m_ExtraFilesPath[0] as string;
            m_appVariables.m_intPageSize = p_edbPageSize;
            m_appVariables.m_intHeaderSize = p_edbPageSize == 32768 ? 80 : 40;
            // Body size is the page size less the header; for example, 32768 gives 32688.
            m_appVariables.m_intPgBodySize = m_appVariables.m_intPageSize - m_appVariables.m_intHeaderSize;
            //Fields Initialisation
            log4net.Config.XmlConfigurator.Configure();

            if ((ConfigurationManager.AppSettings["DBPath"]) != null)
                m_appVariables.DBPath = ConfigurationManager.AppSettings["DBPath"].ToString();

            m_appVariables.m_objHelper = new EdbHelper(m_appVariables);
        }

        /// <summary>
        /// Initializes a new instance of the EdbLog2013 class
        /// </summary>
        /// <param name="p_objDeSerialiseParams"></param>
        /// <param name="p_edbPageSize"></param>
        /// <param name="p_strkey"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public EdbLog2013(DeSerialiseParams p_objDeSerialiseParams,
                        int p_edbPageSize,
                        string p_strkey)
        {
            // The same key rules as the other constructors apply. This one sets no new reader
            // Guid.
            if (string.IsNullOrEmpty(p_strkey))
                throw new ArgumentNullException(p_strkey);

            if (!p_strkey.Equals("{01B5D572-D8B6-4ae0-95A2-01AA812F54B4}"))
                throw new Exception();

            // The page geometry is set before DeSerialize runs, using the page size passed in
            // rather than anything read from the file.
            m_appVariables.m_formatVersion = (int)FormatVersion.EXCHANGE2003;
            m_appVariables.m_intPageSize = p_edbPageSize;
            m_appVariables.m_intHeaderSize = p_edbPageSize == 32768 ? 80 : 40;
            // Body size is the page size less the header; for example, 4096 gives 4056.
            m_appVariables.m_intPgBodySize = m_appVariables.m_intPageSize - m_appVariables.m_intHeaderSize;
            //Fields Initialisation
            log4net.Config.XmlConfigurator.Configure();
            // Restored state is loaded first, so the destination and source checks below can
            // override what it set.
            DeSerialize(p_objDeSerialiseParams.m_strDeserialiseFilePath);

            // The given destination is used only when it is non-empty and already exists on disk.
            // Otherwise output goes to a BRASATRO folder under the roaming application data folder,
            // and no folder is created here.
            if (!string.IsNullOrEmpty(p_objDeSerialiseParams.m_strDestinationPath)
                &&
                System.IO.Directory.Exists(p_objDeSerialiseParams.m_strDestinationPath))
                m_appVariables.m_strDestFolderPath = p_objDeSerialiseParams.m_strDestinationPath;
            else
                m_appVariables.m_strDestFolderPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\CDTPL";

            // The base-class copy mirrors whichever destination was chosen above.
            m_strDestFolderPath = m_appVariables.m_strDestFolderPath;

            // An empty source path keeps the EDB path that DeSerialize restored; a non-empty one
            // replaces it.
            if (!string.IsNullOrEmpty(p_objDeSerialiseParams.m_strSourcePath))
                m_appVariables.m_strEdbPath = p_objDeSerialiseParams.m_strSourcePath;

            m_strSrcFilePath = m_appVariables.m_strEdbPath;

            if ((ConfigurationManager.AppSettings["DBPath"]) != null)
                m_appVariables.DBPath = ConfigurationManager.AppSettings["DBPath"].ToString();

            m_appVariables.m_objHelper = new EdbHelper(m_appVariables);
            m_masterMessageOffsetHash = new DBHash(m_appVariables, "EDBMESSAGEOFFSET");
            m_masterAttachmentOffsetHash = new DBHash(m_appVariables, "ATTACHMENTOFFSET");
        }

        /// <summary>
        /// Assign EDB file object values to EdbLog2013 variables.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void AssignFileSysParams(CreateParam p_objCreateParam)
        {
            // Errors in the cast or property reads are caught below, logged, and not rethrown, so
            // the constructor carries on with partial data.
            EDBFile objEdbFile = null;
            try
            {
                // If the file object is not an EDBFile, this cast throws InvalidCastException,
                // which is logged and leaves every m_appVariables field unchanged.
                objEdbFile = (EDBFile)p_objCreateParam.m_objFileObject;
                m_appVariables.m_lngFileSize = objEdbFile.ActualSize;
                m_appVariables.m_lngOffsets = objEdbFile.Offsets;
                m_appVariables.m_lngSizes = objEdbFile.Sizes;
                // STM offsets and sizes are copied only when present, so a file without them
                // leaves the existing values in place instead of setting them to null.
                if (null != objEdbFile.STMOffsets)
                    m_appVariables.m_lngSTMOffsets = objEdbFile.STMOffsets;
                if (null != objEdbFile.STMSizes)
                    m_appVariables.m_lngSTMSizes = objEdbFile.STMSizes;
            }
            catch (Exception exp)
            {
                // Only the message and stack trace are written to the shared log; the caller gets
                // no sign that the assignment failed.
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace);
            }
        }

        #endregion
    }
}
