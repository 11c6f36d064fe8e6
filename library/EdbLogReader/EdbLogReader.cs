/*
 * Declares every reader member abstract, so a concrete log reader must supply its own events,
 * properties and methods, and this class adds no state or behavior. The host drives log readers
 * through IReader2: it subscribes to the events, then calls Scan, or GetAllMailBoxes and
 * GetAllFolders after a session was reloaded, then GetFolderItems per folder and Serialize.
 */
using System;
using TORTEZA.MailExaminerCommon;
using TORTEZA.Reader;
using TORTEZA.Reader.Reader2;
using TORTEZA.SysMessagingItems;

namespace EdbLogReader
{
    /// <summary>
    /// The base of the transaction-log readers: the reader contract that each of them fills.
    /// </summary>
    public abstract class EdbLogReader : IReader, IReader2
    {
        /// <summary>
        /// Being abstract, each event's backing store lives in the subclass; the host attaches a
        /// handler to all twelve before any call that can raise them.
        /// </summary>
        public abstract event MailboxFound eGetMailbox;
        public abstract event FolderFound eGetFolder;
        public abstract event MailFound eGetMail;
        public abstract event AttachmentFound eGetAttachment;
        public abstract event UpdatePercentage eGetPercentage;
        public abstract event FolderItemsCompletion eFolderItemsCompletion;
        public abstract event CalendarFound eventCalendarFound;
        public abstract event ContactFound eventContactFound;
        public abstract event DistributionListFound eventDistListFound;
        public abstract event TaskFound eventTaskFound;
        public abstract event NoteFound eventNoteFound;
        public abstract event JournalFound eventJournalFound;

        /// <summary>
        /// These m_-prefixed members are abstract properties here, not fields.
        /// </summary>
        public abstract Guid m_ReaderGuid { get; set; }
        public abstract string m_strDestFolderPath { get; set; }
        public abstract string m_strSrcFilePath { get; set; }

        public abstract bool Scan(ScanParams p_objScanParams);
        public abstract uint GetAllMailBoxes();
        public abstract uint GetAllFolders(MailboxID p_objMailBoxId);
        public abstract uint GetFolderItems(FolderID p_objFolderId);
        public abstract uint GetFolderItems(GetParams p_objGetParams, FolderID p_objFolderId);
        public abstract Mail GetMail(GetParams p_objGetParams, MailID p_objMailId);
        public abstract Attachment GetAttachment(AttachmentID p_objAttachmentID);
        public abstract bool Serialize(string p_strFilePath);
        public abstract bool DeSerialize(string p_strFilePath);
        public abstract bool StopProcess();
        public abstract void Reset();
        public abstract Guid GetReaderGuid();
        public abstract string GetReaderSubType();
    }
}
