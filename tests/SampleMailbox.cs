using System;
using System.IO;
using System.Linq;
using System.Text;

namespace EdbEngine.Tests
{
    /// <summary>
    /// One mailbox "Alice" whose folder "Top" holds a folder per item kind: a mail with a sender,
    /// To and CC, a file attachment and an embedded message, a weekly appointment, a contact and
    /// a distribution list, a task, a note and a journal entry. Named properties go in the
    /// columns that the code of each version reads.
    /// </summary>
    internal static class SampleMailbox
    {
        internal const string MailboxId = "0100000000000001";
        internal const string TopId = "0100000000000010", InboxId = "0100000000000011", CalendarId = "0100000000000012",
            ContactsId = "0100000000000013", TasksId = "0100000000000014", NotesId = "0100000000000015", JournalId = "0100000000000016";
        internal const string MailId = "0200000000000001", AppointmentId = "0200000000000002", ContactId = "0200000000000003",
            DistListId = "0200000000000004", TaskId = "0200000000000005", NoteId = "0200000000000006", JournalEntryId = "0200000000000007";
        internal const string AttachmentId = "0300000000000001", EmbeddedAttachmentId = "0300000000000002", EmbeddedMailId = "0200000000000008";
        internal static readonly DateTime Sent = new DateTime(2024, 5, 6, 7, 8, 9, DateTimeKind.Utc);

        internal static MailboxSpec Build(string p_strVersion = "2007")
        {
            ItemSpec objMail = new ItemSpec { Id = MailId, MessageClass = "IPM.Note", Subject = "Quarterly report" };
            objMail.Columns["S1000"] = "Figures attached.";
            objMail.Columns[Named(p_strVersion, "T836e")] = Sent.ToFileTimeUtc();
            objMail.Columns["N67b4"] = MailboxDatabase.Recipients(Tuple.Create(1, "Bob Smith", "bob@example.com"), Tuple.Create(2, "Carol", "carol@example.com"));
            if (p_strVersion == "2013")
                objMail.Columns["Sc1f"] = "alice@example.com";
            else
                objMail.Columns["N67b6"] = MailboxDatabase.Sender("Alice", "alice@example.com");
            objMail.Attachments.Add(new AttachmentSpec { Id = AttachmentId, FileName = "report.txt", Data = Encoding.ASCII.GetBytes("revenue 42") });
            ItemSpec objForwarded = new ItemSpec { Id = EmbeddedMailId, MessageClass = "IPM.Note", Subject = "Last quarter" };
            objForwarded.Columns["S1000"] = "Old figures.";
            if (p_strVersion != "2013")
                objForwarded.Columns["N67b6"] = new byte[] { 0xE4, 0x04, 5 }.Concat(Encoding.ASCII.GetBytes("Dave")).ToArray();
            objForwarded.Columns[Named(p_strVersion, "T836e")] = Sent.AddMonths(-3).ToFileTimeUtc();
            objMail.Attachments.Add(new AttachmentSpec { Id = EmbeddedAttachmentId, FileName = "Last quarter", Embedded = objForwarded });

            ItemSpec objAppointment = new ItemSpec { Id = AppointmentId, MessageClass = "IPM.Appointment", Subject = "Planning" };
            objAppointment.Columns[Named(p_strVersion, "T10c3")] = Sent.ToFileTimeUtc();
            objAppointment.Columns[Named(p_strVersion, "T10c4")] = Sent.AddHours(1).ToFileTimeUtc();
            objAppointment.Columns[Named(p_strVersion, "S8009")] = "Room 1";
            objAppointment.Columns[Named(p_strVersion, "N81ae")] = WeeklyPattern(Sent.Date, Sent.Date.AddDays(63));

            ItemSpec objContact = new ItemSpec { Id = ContactId, MessageClass = "IPM.Contact", Subject = "Dan Brown" };
            objContact.Columns["S3001"] = "Dan Brown";
            objContact.Columns["S3a06"] = "Dan";
            objContact.Columns["S3a11"] = "Brown";
            objContact.Columns[Named(p_strVersion, "S8013")] = "dan@example.com";

            ItemSpec objDistList = new ItemSpec { Id = DistListId, MessageClass = "IPM.DistList", Subject = "Team" };
            objDistList.Columns[Named(p_strVersion, "S3001")] = "Team";

            ItemSpec objTask = new ItemSpec { Id = TaskId, MessageClass = "IPM.Task", Subject = "Send report" };
            objTask.Columns[Named(p_strVersion, "T8144")] = Sent.ToFileTimeUtc();
            objTask.Columns[Named(p_strVersion, "T8145")] = Sent.AddDays(2).ToFileTimeUtc();
            objTask.Columns[Named(p_strVersion, "S8122")] = "Alice";
            if (p_strVersion == "2013")
                objTask.Columns["N1013"] = MailboxDatabase.Lzfu("{\\rtf1 1+1=2}");

            ItemSpec objNote = new ItemSpec { Id = NoteId, MessageClass = "IPM.StickyNote", Subject = "Buy milk" };
            objNote.Columns["N1013"] = Encoding.ASCII.GetBytes("Buy milk today");
            if (p_strVersion == "2013")
            {
                objNote.Columns["M8002"] = null;
                objNote.Columns["L8b00"] = 3;
            }

            ItemSpec objJournal = new ItemSpec { Id = JournalEntryId, MessageClass = "IPM.Activity", Subject = "Call with Bob" };
            objJournal.Columns[Named(p_strVersion, "S801a")] = "Phone call";
            objJournal.Columns[Named(p_strVersion, "T81be")] = Sent.ToFileTimeUtc();
            objJournal.Columns["N1013"] = Encoding.UTF8.GetBytes("Agreed on the café");

            FolderSpec objTop = new FolderSpec { Id = TopId, Name = "Top", ContainerClass = "" };
            objTop.Folders.Add(new FolderSpec { Id = InboxId, Name = "Inbox", Items = { objMail } });
            objTop.Folders.Add(new FolderSpec { Id = CalendarId, Name = "Calendar", ContainerClass = "IPF.Appointment", Items = { objAppointment } });
            objTop.Folders.Add(new FolderSpec { Id = ContactsId, Name = "Contacts", ContainerClass = "IPF.Contact", Items = { objContact, objDistList } });
            objTop.Folders.Add(new FolderSpec { Id = TasksId, Name = "Tasks", ContainerClass = "IPF.Task", Items = { objTask } });
            objTop.Folders.Add(new FolderSpec { Id = NotesId, Name = "Notes", ContainerClass = "IPF.StickyNote", Items = { objNote } });
            objTop.Folders.Add(new FolderSpec { Id = JournalId, Name = "Journal", ContainerClass = "IPF.Journal", Items = { objJournal } });
            return new MailboxSpec { Id = MailboxId, Name = "Alice", Folders = { objTop } };
        }

        /// <summary>
        /// Writes the sample with the mail also in the streaming file beside the database, which
        /// the mail's F6659 column points at.
        /// </summary>
        internal static void WriteStreamed(string p_strPath, string p_strVersion)
        {
            MailboxSpec objBox = Build(p_strVersion);
            byte[] btEml = Encoding.ASCII.GetBytes(StreamedMail);
            objBox.Folders[0].Folders[0].Items[0].Columns["F6659"] = new ulong[] { (ulong)btEml.Length, 1, 0, (ulong)btEml.Length, 4096, 0 }
                .SelectMany(BitConverter.GetBytes).ToArray();
            WriteDatabase(p_strPath, p_strVersion, objBox);
            File.WriteAllBytes(Path.ChangeExtension(p_strPath, ".stm"), new byte[4096].Concat(btEml).ToArray());
        }

        /// <summary>
        /// The column of a version for what 2007 keeps in the given column: named properties
        /// (location, recurrence, journal entry type and start, e-mail address, task dates
        /// and owner) and the appointment's dates.
        /// </summary>
        private static string Named(string p_strVersion, string p_str2007)
        {
            string[] arr2007 = { "S8009", "N81ae", "S801a", "T81be", "T10c3", "T10c4", "S8013", "T8144", "T8145", "S8122", "T836e", "S3001" };
            string[] arrOther = p_strVersion == "2003" ? new[] { "S810c", "N8136", "S829e", "T8199", "T10c3", "T10c4", "S8013", "T8144", "T8145", "S8122", "T836e", "S3001" }
                : p_strVersion == "2010" ? new[] { "S8004", "N8048", "S8015", "T80a9", "T60", "T61", "S8028", "T8081", "T8082", "S8016", "T836e", "S3001" }
                : p_strVersion == "2013" ? new[] { "S8208", "N8216", "S8712", "T8706", "T60", "T61", "S8083", "T8104", "T8105", "S811f", "T39", "S8053" } : arr2007;
            return arrOther[Array.IndexOf(arr2007, p_str2007)];
        }

        /// <summary>
        /// The mail as the 2003 streaming file holds it, with its attachment.
        /// </summary>
        internal const string StreamedMail = "From: Alice <alice@example.com>\r\nTo: bob@example.com\r\nSubject: Quarterly report\r\n"
            + "Date: Mon, 06 May 2024 07:08:09 +0000\r\nMIME-Version: 1.0\r\nContent-Type: multipart/mixed; boundary=b\r\n\r\n"
            + "--b\r\nContent-Type: text/plain\r\n\r\nStreamed figures\r\n"
            + "--b\r\nContent-Type: text/plain; name=q2.txt\r\nContent-Disposition: attachment; filename=q2.txt\r\n\r\nrevenue 43\r\n--b--\r\n";

        /// <summary>
        /// Writes the sample as a database of the given Exchange version; for 2003 with the mail
        /// also in the streaming file beside it, which its F6659 column points at. A public store
        /// has no mailbox: the folders hang below the public root.
        /// </summary>
        internal static void Write(string p_strPath, string p_strVersion, bool p_bPublic = false)
        {
            MailboxSpec objBox = Build(p_strVersion);
            if (p_bPublic)
            {
                objBox.Id = "0100000000000006";
                objBox.Name = null;
            }
            if (p_strVersion == "2003" && !p_bPublic)
                WriteStreamed(p_strPath, p_strVersion);
            else
                WriteDatabase(p_strPath, p_strVersion, objBox);
        }

        /// <summary>
        /// Writes the mailbox as a database of the version: 2003 (format 11, 4 KB pages), 2007
        /// (format 12, 8 KB pages), 2010 (format 17, 32 KB pages) or 2013 (format 20, 32 KB pages).
        /// </summary>
        private static void WriteDatabase(string p_strPath, string p_strVersion, MailboxSpec p_objBox)
        {
            int iVersion = Array.IndexOf(new[] { "2003", "2007", "2010", "2013" }, p_strVersion);
            MailboxDatabase.Write(p_strPath, new[] { 11, 12, 17, 20 }[iVersion], new[] { 4096, 8192, 32768, 32768 }[iVersion], p_objBox);
        }

        /// <summary>
        /// A stored recurrence pattern: weekly on Mondays between the two dates.
        /// </summary>
        private static byte[] WeeklyPattern(DateTime p_dtStart, DateTime p_dtEnd)
        {
            MemoryStream objStream = new MemoryStream();
            BinaryWriter objWriter = new BinaryWriter(objStream);
            objWriter.Write((ushort)0x3004);
            objWriter.Write((ushort)0x3004);
            objWriter.Write((ushort)0x200B);
            objWriter.Write((ushort)1);
            objWriter.Write((ushort)0);
            objWriter.Write(0);
            objWriter.Write(1);
            objWriter.Write(0);
            objWriter.Write(2);
            objWriter.Write(0x2021);
            objWriter.Write(10);
            objWriter.Write(0);
            objWriter.Write(0);
            objWriter.Write(0);
            objWriter.Write((uint)(p_dtStart - new DateTime(1601, 1, 1)).TotalMinutes);
            objWriter.Write((uint)(p_dtEnd - new DateTime(1601, 1, 1)).TotalMinutes);
            return objStream.ToArray();
        }
    }
}
