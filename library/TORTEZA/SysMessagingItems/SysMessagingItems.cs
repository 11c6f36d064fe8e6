/*
 * Defines the data passed between readers and host: enums for item, folder and recurrence kinds,
 * nested ids naming a mailbox, folder, item and attachment, and the item classes. A GenericItemID
 * holds a FolderID, which holds a MailboxID carrying the reader guid, so an item id reaches back
 * to its reader and mailbox. Each item kind has its own GenericItemID subclass whose named
 * property is another name for m_strGenericID. Every class is marked Serializable.
 */
using System;
using System.Collections;

namespace TORTEZA.SysMessagingItems
{
    // The items that the readers hand to the host. The engines spell some enum values
    // differently; each spelling below an entry is the same value as that entry.

    public enum IPMClassType
    {
        /// <summary>
        /// Implicit values count on from the entry before, aliases included. EmailItem is 0 and
        /// Appointment 1; Contact follows ipmAppointment = 1 and so is 2, then DistributionList 3,
        /// Task 4, StickyNote 5, JournalSingleParty 6. A new name without a value, placed after an
        /// alias, takes the alias's value plus one and can collide with an existing entry.
        /// </summary>
        EmailItem,
        Appointment,
        /// <summary>
        /// An alias is the same value, so a switch takes one label per value and Enum.Parse accepts
        /// any spelling. ToString on such a value may give any of its names, so compare values, not
        /// names.
        /// </summary>
        IPM_APPOINTMENT = Appointment,
        IPM_Appointment = Appointment,
        ipmAppointment = Appointment,
        Contact,
        IPM_CONTACT = Contact,
        IPM_Contact = Contact,
        eCONTACT = Contact,
        DistributionList,
        IPM_DISTLIST = DistributionList,
        IPM_DistList = DistributionList,
        DistList = DistributionList,
        eDISTLIST = DistributionList,
        Task,
        IPM_TASK = Task,
        IPM_Task = Task,
        StickyNote,
        IPM_STICKYNOTE = StickyNote,
        IPM_Note = StickyNote,
        Note = StickyNote,
        JournalSingleParty,
        IPM_ACTIVITY = JournalSingleParty,
        IPM_JOURNAL = JournalSingleParty,
        Journal = JournalSingleParty
    }

    public enum FolderType
    {
        /// <summary>
        /// Values run Mail 0, Calendar 1, Contact 2, Journal 3, StickyNote 4, Task 5, OtherFolder
        /// 6, and Meeting_Request, after OrdinaryFolder = 6, is 7. The order differs from
        /// IPMClassType and MailItemType, so casting by number mixes kinds: FolderType.Journal (3)
        /// cast to MailItemType gives DistList.
        /// </summary>
        Mail,
        IPF_Note = Mail,
        IPF_NOTE = Mail,
        Calendar,
        Appointment = Calendar,
        IPF_Appointment = Calendar,
        Contact,
        Contacts = Contact,
        IPF_Contact = Contact,
        Journal,
        IPF_Journal = Journal,
        StickyNote,
        Notes = StickyNote,
        IPF_StickyNote = StickyNote,
        Task,
        Tasks = Task,
        IPF_Task = Task,
        OtherFolder,
        GenericFolder = OtherFolder,
        OrdinaryFolder = OtherFolder,
        Meeting_Request
    }

    public enum MailItemType
    {
        /// <summary>
        /// Values match IPMClassType one for one: Mail 0, Calendar 1, Contact 2, DistList 3, Task
        /// 4, Note 5, Journal 6.
        /// </summary>
        Mail,
        Email = Mail,
        EmailMailItem = Mail,
        IPM_NOTE = Mail,
        Calendar,
        Appointment = Calendar,
        Contact,
        IPM_CONTACT = Contact,
        DistList,
        Task,
        IPM_TASK = Task,
        Note,
        Journal
    }

    public enum BodyType { Text, HTML, RichText }

    /// <summary>
    /// These values are not the int codes in AppointmentItem.RecurrenceType. SetRecurrenceString
    /// reads code 3 as month, while RecType 3 is Yearly.
    /// </summary>
    public enum RecType { Daily, Weekly, Monthly, Yearly }

    public enum Status { TaskNotStarted, TaskInProgress, TaskCompleted, TaskWaitingOthers, TaskDeffered }

    [Serializable]
    public class MailboxID
    {
        public string m_strReaderGuid;
        public string m_strMailboxID;

        public MailboxID(string p_strReaderGuid, string p_strMailboxID)
        {
            m_strReaderGuid = p_strReaderGuid;
            m_strMailboxID = p_strMailboxID;
        }

        /// <summary>
        /// Two ids are equal when they name the same mailbox of the same reader, as the readers
        /// compare them and key their folder lists with them, also after a session is resumed.
        /// </summary>
        public override bool Equals(object p_objOther)
        {
            // The 'as' cast makes a null or other-typed argument unequal instead of throwing.
            // Strings compare by value, and two null fields count as equal.
            MailboxID objOther = p_objOther as MailboxID;
            return null != objOther && objOther.m_strReaderGuid == m_strReaderGuid && objOther.m_strMailboxID == m_strMailboxID;
        }

        public override int GetHashCode()
        {
            // Joining with '/' gives equal ids the same hash, as Equals needs. A guid "a/b" with
            // mailbox "c" and a guid "a" with mailbox "b/c" share a hash but stay unequal, because
            // Equals compares the fields apart.
            return (m_strReaderGuid + "/" + m_strMailboxID).GetHashCode();
        }
    }

    [Serializable]
    public class FolderID
    {
        /// <summary>
        /// FolderID does not override Equals or GetHashCode, so two FolderIDs with the same strings
        /// are different dictionary keys unless they are one instance. The same holds for
        /// GenericItemID, its subclasses and AttachmentID.
        /// </summary>
        public MailboxID m_objMailboxId;
        public string m_strFolderID;
        public string m_strUniqueFolderID;
        public int m_FolderType;

        /// <summary>
        /// Leaves every field null, m_objMailboxId included; a caller must fill the mailbox before
        /// anything reads through it.
        /// </summary>
        public FolderID()
        {
        }

        public FolderID(string p_strReaderGuid, string p_strMailboxID, string p_strFolderID)
        {
            // Makes a fresh MailboxID from the two strings; it is a new instance, yet it equals
            // any MailboxID with the same strings.
            m_objMailboxId = new MailboxID(p_strReaderGuid, p_strMailboxID);
            m_strFolderID = p_strFolderID;
        }
    }

    /// <summary>
    /// The id of an item: its folder and its own id within the store.
    /// </summary>
    [Serializable]
    public class GenericItemID
    {
        public FolderID m_objFolderID;
        public string m_strGenericID;

        public GenericItemID()
        {
        }

        public GenericItemID(string p_strReaderGuid, string p_strMailboxID, string p_strFolderID, string p_strItemID)
        {
            m_objFolderID = new FolderID(p_strReaderGuid, p_strMailboxID, p_strFolderID);
            m_strGenericID = p_strItemID;
        }
    }

    [Serializable]
    public class MailID : GenericItemID
    {
        public MailID() { }
        public MailID(string p_strReaderGuid, string p_strMailboxID, string p_strFolderID, string p_strItemID)
            : base(p_strReaderGuid, p_strMailboxID, p_strFolderID, p_strItemID) { }
        /// <summary>
        /// Reads and writes m_strGenericID, so both names give one value; the subclass type is what
        /// tells the item kind. Each sibling below uses the same pattern.
        /// </summary>
        public string m_strMailID { get { return m_strGenericID; } set { m_strGenericID = value; } }
    }

    [Serializable]
    public class AppointmentID : GenericItemID
    {
        public AppointmentID() { }
        public AppointmentID(string p_strReaderGuid, string p_strMailboxID, string p_strFolderID, string p_strItemID)
            : base(p_strReaderGuid, p_strMailboxID, p_strFolderID, p_strItemID) { }
        public string strCalendarID { get { return m_strGenericID; } set { m_strGenericID = value; } }
    }

    [Serializable]
    public class ContactID : GenericItemID
    {
        public ContactID() { }
        public ContactID(string p_strReaderGuid, string p_strMailboxID, string p_strFolderID, string p_strItemID)
            : base(p_strReaderGuid, p_strMailboxID, p_strFolderID, p_strItemID) { }
        public string strContactID { get { return m_strGenericID; } set { m_strGenericID = value; } }
    }

    [Serializable]
    public class DistributionListID : GenericItemID
    {
        public DistributionListID() { }
        public DistributionListID(string p_strReaderGuid, string p_strMailboxID, string p_strFolderID, string p_strItemID)
            : base(p_strReaderGuid, p_strMailboxID, p_strFolderID, p_strItemID) { }
        public string strDistributionListID { get { return m_strGenericID; } set { m_strGenericID = value; } }
    }

    [Serializable]
    public class TaskID : GenericItemID
    {
        public TaskID() { }
        public TaskID(string p_strReaderGuid, string p_strMailboxID, string p_strFolderID, string p_strItemID)
            : base(p_strReaderGuid, p_strMailboxID, p_strFolderID, p_strItemID) { }
        public string strTaskID { get { return m_strGenericID; } set { m_strGenericID = value; } }
    }

    [Serializable]
    public class NoteID : GenericItemID
    {
        public NoteID() { }
        public NoteID(string p_strReaderGuid, string p_strMailboxID, string p_strFolderID, string p_strItemID)
            : base(p_strReaderGuid, p_strMailboxID, p_strFolderID, p_strItemID) { }
        public string strNoteID { get { return m_strGenericID; } set { m_strGenericID = value; } }
    }

    [Serializable]
    public class JournalID : GenericItemID
    {
        public JournalID() { }
        public JournalID(string p_strReaderGuid, string p_strMailboxID, string p_strFolderID, string p_strItemID)
            : base(p_strReaderGuid, p_strMailboxID, p_strFolderID, p_strItemID) { }
        public string strJournalID { get { return m_strGenericID; } set { m_strGenericID = value; } }
    }

    /// <summary>
    /// The id of an attachment: the id of the item that holds it, and its own id.
    /// </summary>
    [Serializable]
    public class AttachmentID
    {
        public GenericItemID m_objItemID;
        public string m_strAttachmentID;

        /// <summary>
        /// Defaults the kind to EmailItem, so the item id becomes a MailID.
        /// </summary>
        public AttachmentID(string p_strReaderGuid, string p_strMailboxID, string p_strFolderID, string p_strItemID, string p_strAttachmentID)
            : this(p_strReaderGuid, p_strMailboxID, p_strFolderID, p_strItemID, p_strAttachmentID, IPMClassType.EmailItem)
        {
        }

        public AttachmentID(string p_strReaderGuid, string p_strMailboxID, string p_strFolderID, string p_strItemID, string p_strAttachmentID, IPMClassType p_objItemType)
        {
            // Aliases share values, so IPM_TASK lands on the Task case. Any value without a case,
            // EmailItem included, gives a MailID. E.g. IPMClassType.Contact (2) gives a ContactID
            // built from the four strings.
            switch (p_objItemType)
            {
                case IPMClassType.Appointment: m_objItemID = new AppointmentID(p_strReaderGuid, p_strMailboxID, p_strFolderID, p_strItemID); break;
                case IPMClassType.Contact: m_objItemID = new ContactID(p_strReaderGuid, p_strMailboxID, p_strFolderID, p_strItemID); break;
                case IPMClassType.DistributionList: m_objItemID = new DistributionListID(p_strReaderGuid, p_strMailboxID, p_strFolderID, p_strItemID); break;
                case IPMClassType.Task: m_objItemID = new TaskID(p_strReaderGuid, p_strMailboxID, p_strFolderID, p_strItemID); break;
                case IPMClassType.StickyNote: m_objItemID = new NoteID(p_strReaderGuid, p_strMailboxID, p_strFolderID, p_strItemID); break;
                case IPMClassType.JournalSingleParty: m_objItemID = new JournalID(p_strReaderGuid, p_strMailboxID, p_strFolderID, p_strItemID); break;
                default: m_objItemID = new MailID(p_strReaderGuid, p_strMailboxID, p_strFolderID, p_strItemID); break;
            }
            m_strAttachmentID = p_strAttachmentID;
        }

        public AttachmentID(AttachmentID p_objAttachmentID)
        {
            // The reference is copied, not the id: both objects share one GenericItemID, so a
            // change made through either is seen by both. A null argument throws
            // NullReferenceException.
            m_objItemID = p_objAttachmentID.m_objItemID;
            m_strAttachmentID = p_objAttachmentID.m_strAttachmentID;
        }
    }

    [Serializable]
    public class Mailbox
    {
        public MailboxID m_objMailboxID;
        public string m_strMailboxName;
        public bool m_isPublicStore;

        public Mailbox()
        {
        }

        public Mailbox(MailboxID p_objMailboxID, string p_strMailboxName)
        {
            m_objMailboxID = p_objMailboxID;
            m_strMailboxName = p_strMailboxName;
        }
    }

    [Serializable]
    public class Folder
    {
        public FolderID m_objFolderID;
        public string m_strMailboxName;
        /// <summary>
        /// The parent is a bare folder id string, not a FolderID, so it carries no mailbox or
        /// reader part.
        /// </summary>
        public string m_parentFolderID;
        public string m_strFolderName;
        public bool m_bIsSystemFolder;
        public string m_folderPath;
        public FolderType m_FolderType;

        public Folder()
        {
        }

        /// <summary>
        /// m_folderPath and m_FolderType are not set here, so they stay null and FolderType.Mail,
        /// the enum's 0, until assigned.
        /// </summary>
        public Folder(FolderID p_objFolderID, string p_strMailboxName, string p_strParentFolderID, string p_strFolderName, bool p_bIsSystemFolder)
        {
            m_objFolderID = p_objFolderID;
            m_strMailboxName = p_strMailboxName;
            m_parentFolderID = p_strParentFolderID;
            m_strFolderName = p_strFolderName;
            m_bIsSystemFolder = p_bIsSystemFolder;
        }
    }

    [Serializable]
    public class Attachment
    {
        public AttachmentID Attachment_ID;
        public string FileName;
        public string Extension;
        public int FileSize;
        /// <summary>
        /// ToMimeMessage writes a file part only when AsArray is not null. FileSize is a separate
        /// int that MailHeaderPropertiesMapping sets to AsArray.Length.
        /// </summary>
        public byte[] AsArray;
        public string Attachment_Path;
        public string ContentID;
        /// <summary>
        /// ToMimeMessage nests an attachment as a message only when this is set, AsArray is null
        /// and EmbeddedMessage is a Mail.
        /// </summary>
        public bool IsEmbeded;
        /// <summary>The embedded item: a Mail, another message item, or the engine's reader of it.</summary>
        public object EmbeddedMessage;
        public bool AttachmentContactPhoto;
        public int AttachmentLinkID;
        public bool Hidden;
        public bool IsOLEObject;
        public int Position;
        public int Type;
    }

    [Serializable]
    public class DistListEntry
    {
        public string Name;
        public string EmailID;
        public string Type;
    }

    [Serializable]
    public class Recurrence
    {
        public string RecurreneType;
        public RecType RecurrencePattern;
        public DateTime RecurrenceStartDate;
        public DateTime RecurrenceEndDate;
    }

    [Serializable]
    public class Daily { }

    [Serializable]
    public class Weekly { }

    [Serializable]
    public class Yearly { }

    [Serializable]
    public class GenericMessageItem
    {
        /// <summary>
        /// MailManipulator reads and writes each entry as an Attachment, and a null list counts as
        /// no attachments.
        /// </summary>
        public ArrayList Attachments;
        public string BCC;
        public string BillingInformation;
        public string Body;
        public int BodyFormat;
        public string CC;
        public string Categories;
        public DateTime CommonEnd;
        public DateTime CommonStart;
        public string Companies;
        public int Flags;
        public string FolderPath;
        public string HTMLBody;
        public int Importance;
        public int InternetCodepage;
        public string Location;
        public string MessageClass;
        public string Mileage;
        public string RTFBody;
        public DateTime ReceivedTime;
        public string SenderEmailAddress;
        public string SenderEmailType;
        public string SenderName;
        public int Sensitivity;
        /// <summary>
        /// Unset DateTime fields hold DateTime.MinValue, which MailManipulator treats as no value.
        /// </summary>
        public DateTime SentOn;
        public int Size;
        public string Subject;
        public string To;
        public bool UnRead;
        /// <summary>
        /// Defaults to EmailItem, the enum's 0, on every item class unless a reader sets it.
        /// </summary>
        public IPMClassType m_objIPMClassType;
    }

    [Serializable]
    public class Mail : GenericMessageItem
    {
        /// <summary>
        /// MailManipulator prefers these bytes over HTMLBody when writing, and fills both from one
        /// HTML string when reading, using UTF-8 each way.
        /// </summary>
        public byte[] ByteArrHtmlBody;
        public string FlagRequest;
        public int FlagStatus;
        public string InternetMessageID;
        public MailID m_objMailID;
        public string m_strEMLFilePath;
        /// <summary>
        /// This is a separate field from the inherited FolderPath, and MailHeaderPropertiesMapping
        /// sets only FolderPath. Likewise ReceivedDateTime is separate from ReceivedTime.
        /// </summary>
        public string m_strFolderPath;
        public DateTime ReceivedDateTime;
        public string TransportMessageHeader;
        public string MD5;

        /// <summary>
        /// The engines write the mail's id under both names; both reach one value.
        /// </summary>
        public MailID m_objMail_ID { get { return m_objMailID; } set { m_objMailID = value; } }

        /// <summary>
        /// Counts every entry, even those ToMimeMessage leaves out, and gives 0 for a null list.
        /// </summary>
        public int AttachmentCount { get { return null == Attachments ? 0 : Attachments.Count; } }
    }

    [Serializable]
    public class AppointmentItem : GenericMessageItem
    {
        public bool AllDayEvent;
        public AppointmentID Appointment_ID;
        public int BusyStatus;
        /// <summary>
        /// ClipStart and ClipEnd bound the text SetRecurrenceString writes; an end in year 4500 or
        /// later is left out of it.
        /// </summary>
        public DateTime ClipEnd;
        public DateTime ClipStart;
        public int Duration;
        public DateTime End;
        public string EndTimeZone;
        public bool IsRecurring;
        public int MeetingStatus;
        public string Organizer;
        public string RecurrenceState;
        public string RecurrenceString;
        /// <summary>
        /// SetRecurrenceString reads 0 as day, 1 as week, 2 or 3 as month, 5 or 6 as year, and
        /// writes nothing for other codes.
        /// </summary>
        public int RecurrenceType;
        public int ReminderMinutesBeforeStart;
        public bool ReminderSet;
        public DateTime ReminderTime;
        public string RequiredAttendees;
        public bool ResponseRequested;
        public int ResponseStatus;
        public DateTime Start;
        public string StartTimeZone;
        public string TimeZone;
    }

    [Serializable]
    public class ContactItem : GenericMessageItem
    {
        public DateTime Anniversary;
        public string AssistantName;
        public string AssistantTelephoneNumber;
        public DateTime Birthday;
        public string Business2TelephoneNumber;
        public string BusinessAddress;
        public string BusinessAddressCity;
        public string BusinessAddressCountry;
        public string BusinessAddressPostalCode;
        public string BusinessAddressPostOfficeBox;
        public string BusinessAddressState;
        public string BusinessAddressStreet;
        public string BusinessFaxNumber;
        public string BusinessTelephoneNumber;
        public string CallbackTelephoneNumber;
        public string CarTelephoneNumber;
        public string Children;
        public string CompanyMainTelephoneNumber;
        public string CompanyName;
        public string ComputerNetworkName;
        public ContactID Contact_ID;
        public string ContactAccount;
        public string Department;
        public string Email1Address;
        public string Email1AddressType;
        public string Email1DisplayName;
        public string Email2Address;
        public string Email2AddressType;
        public string Email2DisplayName;
        public string Email3Address;
        public string Email3AddressType;
        public string Email3DisplayName;
        public string FileAs;
        public string FirstName;
        /// <summary>
        /// FoldePath is separate from the inherited FolderPath; setting one leaves the other
        /// unchanged.
        /// </summary>
        public string FoldePath;
        public string FullName;
        public int Gender;
        public bool HasPicture;
        public string Hobby;
        public string Home2TelephoneNumber;
        public string HomeAddress;
        public string HomeAddressCity;
        public string HomeAddressCountry;
        public string HomeAddressPostalCode;
        public string HomeAddressPostOfficeBox;
        public string HomeAddressState;
        public string HomeAddressStreet;
        public string HomeFaxNumber;
        public string HomeTelephoneNumber;
        public string IMAddress;
        public string Initials;
        public string InternetFreeBusyAddress;
        public string ISDNNumber;
        public string JobTitle;
        public string Language;
        public string LastName;
        public string MailingAddress;
        public string ManagerName;
        public string MiddleName;
        public string MobileTelephoneNumber;
        public string NickName;
        public string OfficeLocation;
        public string OrganizationalIDNumber;
        public string OtherAddressCity;
        public string OtherAddressCountry;
        public string OtherAddressPostalCode;
        public string OtherAddressPostOfficeBox;
        public string OtherAddressState;
        public string OtherAddressStreet;
        public string OtherFaxNumber;
        public string OtherTelephoneNumber;
        public string PagerNumber;
        public string PersonalHomePage;
        public string PrimaryTelephoneNumber;
        public string Profession;
        public string RadioTelephoneNumber;
        public string ReferredBy;
        public string Spouse;
        public string Suffix;
        public string TelexNumber;
        public string Title;
        public string TTYTDDTelephoneNumber;
        public string WebPage;
    }

    [Serializable]
    public class TaskItem : GenericMessageItem
    {
        public int ActualWork;
        public bool Complete;
        public DateTime DateCompleted;
        public DateTime DueDate;
        public DateTime EndDate;
        public string FlagRequest;
        public bool IsRecurring;
        public string Owner;
        public int PercentComplete;
        public string RecurrenceState;
        public int RecurrenceType;
        public int ReminderMinutesBeforeStart;
        public bool ReminderSet;
        public DateTime ReminderTime;
        public DateTime StartDate;
        /// <summary>
        /// Defaults to TaskNotStarted, the enum's 0. It is stored apart from Complete and
        /// PercentComplete, and nothing here keeps them in step.
        /// </summary>
        public Status Status;
        public TaskID Task_ID;
        public bool TaskAccepted;
        public bool TeamTask;
        public int TotalWork;
    }

    [Serializable]
    public class NoteItem : GenericMessageItem
    {
        public int Color;
        public DateTime CreationTime;
        public int Height;
        public int Left;
        public NoteID Note_ID;
        public int Top;
        public int Width;
    }

    [Serializable]
    public class JournalItem : GenericMessageItem
    {
        public bool DocPosted;
        public bool DocPrinted;
        public bool DocRouted;
        public bool DocSaved;
        /// <summary>
        /// Duration is stored on its own, not computed from Start and End.
        /// </summary>
        public int Duration;
        public DateTime End;
        public string EntryID;
        public JournalID Journal_ID;
        public DateTime Start;
        public string Type;
    }

    [Serializable]
    public class DistListItem : GenericMessageItem
    {
        public string Department;
        public DistributionListID DistList_ID;
        public string DLName;
        public string FileAs;
        public string IMAddress;
        /// <summary>
        /// MemberCount is a separate int, not derived from Members, so the two agree only if a
        /// reader sets both.
        /// </summary>
        public int MemberCount;
        public ArrayList Members;
        public string Title;
    }
}
