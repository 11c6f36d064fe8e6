/*
 * Declares two versions of the contract between the host and each mailbox reader, plus the
 * abstract factory that builds readers. Each lookup call is paired with an event whose delegate
 * carries the kind of object that call concerns, and the ids chain the calls: a MailboxID names
 * the mailbox for GetAllFolders, a FolderID the folder for GetFolderItems, and an AttachmentID the
 * attachment for GetAttachment. IReader2 adds events for the other item kinds and calls that take
 * GetParams.
 */
using System;
using TORTEZA.MailExaminerCommon;
using TORTEZA.SysMessagingItems;

namespace TORTEZA.Reader
{
    // The host's reader contract, version 1: the events and calls every reader offers.
    public delegate void MailboxFound(object p_objMailbox);
    public delegate void FolderFound(object p_objFolder);
    public delegate void MailFound(Mail p_objMail);
    public delegate void AttachmentFound(Attachment p_objAttachment);
    public delegate void UpdatePercentage(int p_iPercentage);
    public delegate void FolderItemsCompletion(EdbEngine.ClsFolderCompletion p_objCompletion);

    public interface IReader
    {
        event MailboxFound eGetMailbox;
        event FolderFound eGetFolder;
        event MailFound eGetMail;
        event AttachmentFound eGetAttachment;
        event UpdatePercentage eGetPercentage;
        event FolderItemsCompletion eFolderItemsCompletion;

        /// <summary>
        /// The guid is offered both as this property and through GetReaderGuid. The ids keep a
        /// reader guid as a string, which ties each id to one reader.
        /// </summary>
        Guid m_ReaderGuid { get; set; }
        string m_strDestFolderPath { get; set; }
        string m_strSrcFilePath { get; set; }

        bool Scan(ScanParams p_objScanParams);
        uint GetAllMailBoxes();
        uint GetAllFolders(MailboxID p_objMailBoxId);
        uint GetFolderItems(FolderID p_objFolderId);
        Attachment GetAttachment(AttachmentID p_objAttachmentID);
        bool Serialize(string p_strFilePath);
        bool DeSerialize(string p_strFilePath);
        bool StopProcess();
        void Reset();
        Guid GetReaderGuid();
        string GetReaderSubType();
    }
}

namespace TORTEZA.Reader.Reader2
{
    // The host's reader contract, version 2: the item kinds beside mail, and calls with GetParams.
    public delegate void CalendarFound(AppointmentItem p_objItem);
    public delegate void ContactFound(ContactItem p_objItem);
    public delegate void DistributionListFound(DistListItem p_objItem);
    public delegate void TaskFound(TaskItem p_objItem);
    public delegate void NoteFound(NoteItem p_objItem);
    public delegate void JournalFound(JournalItem p_objItem);

    public interface IReader2 : IReader
    {
        event CalendarFound eventCalendarFound;
        event ContactFound eventContactFound;
        event DistributionListFound eventDistListFound;
        event TaskFound eventTaskFound;
        event NoteFound eventNoteFound;
        event JournalFound eventJournalFound;

        /// <summary>
        /// This overload sits beside the parameterless-options GetFolderItems inherited from
        /// IReader, so an IReader2 offers both.
        /// </summary>
        uint GetFolderItems(GetParams p_objGetParams, FolderID p_objFolderId);
        Mail GetMail(GetParams p_objGetParams, MailID p_objMailId);
    }

    /// <summary>
    /// The host's factory of readers; each plug-in overrides the overloads it offers.
    /// </summary>
    public abstract class IReaderFactory2
    {
        public abstract IReader CreateInstance(string p_strSourcePath, string p_strDestFolderPath, string p_strFileType, string p_strKey);

        /// <summary>
        /// Every factory must implement both abstract overloads; this one alone returns an
        /// IReader2.
        /// </summary>
        public abstract IReader2 CreateInstance(CreateParam p_objCreateParams, string p_strKey);

        /// <summary>
        /// A factory that does not override this overload returns null, so callers must check the
        /// result.
        /// </summary>
        public virtual IReader CreateInstance(string p_strSourcePath, string p_strDestFolderPath, string p_strKey)
        {
            return null;
        }

        /// <summary>
        /// Resuming from a saved session has the same null default.
        /// </summary>
        public virtual IReader CreateInstance(DeSerialiseParams p_objDeSerialiseParams, string p_strKey)
        {
            return null;
        }
    }
}
