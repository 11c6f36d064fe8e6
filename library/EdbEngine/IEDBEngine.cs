/*
 * Joins IReader and IReader2 into one interface, so a single cast of a factory's reader gives the
 * reader contract plus the item getters; the host does exactly that with as and treats null as no
 * usable engine. Each single getter takes an id and returns the item; each list getter takes an
 * array of ids and returns a uint instead of items.
 */
using TORTEZA.MailExaminerCommon;
using TORTEZA.Reader;
using TORTEZA.Reader.Reader2;
using TORTEZA.SysMessagingItems;

namespace EdbEngine
{
    /// <summary>
    /// What the four database engines offer beyond the reader contract: each item kind by id,
    /// singly or as a list.
    /// </summary>
    public interface IEDBEngine : IReader, IReader2
    {
        bool VerifyUnicode { get; set; }

        /// <summary>
        /// This overload takes no GetParams, unlike the GetMail the host calls with one.
        /// </summary>
        Mail GetMail(MailID p_objMailId);
        uint GetMailList(MailID[] p_objMailId);
        uint GetMailList(GetParams p_objGetParams, MailID[] p_objMailId);
        AppointmentItem GetCalendar(GetParams p_objGetParams, AppointmentID p_objCalendarID);
        ContactItem GetContact(GetParams p_objGetParams, ContactID p_objContactID);
        DistListItem GetDistributionList(GetParams p_objGetParams, DistributionListID p_objDistributionListID);
        JournalItem GetJournal(GetParams p_objGetParams, JournalID p_objJournalID);
        NoteItem GetNote(GetParams p_objGetParams, NoteID p_objNoteID);
        TaskItem GetTask(GetParams p_objGetParams, TaskID p_objTaskID);
        uint GetCalendarList(GetParams p_objGetParams, AppointmentID[] p_objCalendarIDs);
        uint GetContactList(GetParams p_objGetParams, ContactID[] p_objContactIDs);
        uint GetDistributionItemsList(GetParams p_objGetParams, DistributionListID[] p_objDistributionListIDs);
        uint GetJournalList(GetParams p_objGetParams, JournalID[] p_objJournalIDs);
        uint GetNoteList(GetParams p_objGetParams, NoteID[] p_objNoteIDs);
        uint GetTaskList(GetParams p_objGetParams, TaskID[] p_objTaskIDs);
        uint GetAttachmentsFromAttachmentIds(AttachmentID[] p_objAttachmentIds);
    }
}
