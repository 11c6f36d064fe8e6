/*
 * Builds a fresh sample Exchange database for each test and drives the engine through its public
 * calls, checking the items it raises. EngineRun holds the shared state. Its constructor writes
 * priv1.edb into a new temporary folder. Open attaches every item and progress event to its lists,
 * and Scanned also creates the engine, scans and clears what the scan raised. FolderId and Item
 * build ids from the engine's reader GUID, so they need Engine set first. The tests cover factory
 * selection, bad input, scanning, listing and fetching each kind, file generation, filters,
 * advanced scan, saved sessions, public stores, and stopping and resetting.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TORTEZA.MailExaminerCommon;
using TORTEZA.SysMessagingItems;
using Xunit;

namespace EdbEngine.Tests
{
    /// <summary>
    /// An engine on a freshly written sample database, with every event recorded.
    /// </summary>
    internal class EngineRun
    {
        /// <summary>
        /// VersionKey sends Key to the engines of 2007 and later and Key2003 to the 2003 engine.
        /// BadInputGivesNoReaderOrNoScan depends on each engine refusing the other engine's key.
        /// </summary>
        internal const string Key = "{01B5D572-D8B6-4ae0-95A2-01AA812F54B4}", Key2003 = "LICENSE_KEY_PLACEHOLDER";
        internal readonly string Version;
        /// <summary>
        /// A field initializer runs before the constructor body, so EdbPath and DestPath already
        /// work inside the constructor. The name uses a new GUID in "N" form, 32 hex digits with no
        /// dashes, so runs never share a folder.
        /// </summary>
        internal readonly string Folder = Path.Combine(Path.GetTempPath(), "edb-" + Guid.NewGuid().ToString("N"));
        internal string EdbPath { get { return Path.Combine(Folder, "priv1.edb"); } }
        internal string DestPath { get { return Path.Combine(Folder, "out"); } }
        /// <summary>
        /// Null until Open sets it or a test assigns it directly. FolderId, Item and Scanned all
        /// read it.
        /// </summary>
        internal IEDBEngine Engine;
        /// <summary>
        /// Items of mixed types, in the order the engine raised them. Some tests compare that order
        /// as well as the contents.
        /// </summary>
        internal readonly List<object> Events = new List<object>();
        internal readonly List<int> Percentages = new List<int>();
        /// <summary>
        /// Takes only m_uiFolderItemsCnt from each completion event, so each GetFolderItems call
        /// adds one count.
        /// </summary>
        internal readonly List<uint> Completions = new List<uint>();

        /// <summary>
        /// With no writer, the sample mailbox of the given version is written. A test passes its
        /// own writer to build a streamed or public-store database instead.
        /// </summary>
        internal EngineRun(Action<string> p_objWrite = null, string p_strVersion = "2007")
        {
            // Set first, because MailboxId and VersionKey branch on it.
            Version = p_strVersion;
            // Creating DestPath also creates Folder as its parent. That must happen before the
            // writer puts priv1.edb into Folder.
            Directory.CreateDirectory(DestPath);
            (p_objWrite ?? (p => SampleMailbox.Write(p, p_strVersion)))(EdbPath);
        }

        /// <summary>
        /// The mailbox's id: from 2013 on, the mailbox number.
        /// </summary>
        internal string MailboxId { get { return Version == "2013" ? "101" : SampleMailbox.MailboxId; } }

        /// <summary>
        /// The key that the engine of this run's version compares with.
        /// </summary>
        internal string VersionKey { get { return Version == "2003" ? Key2003 : Key; } }

        /// <summary>
        /// Call this before Scan so that the mailbox, folder and progress events of the scan are
        /// recorded. Each handler is a method-group conversion of List.Add. It returns this so a
        /// test can create and open in one expression.
        /// </summary>
        internal EngineRun Open(IEDBEngine p_objEngine)
        {
            Engine = p_objEngine;
            Engine.eGetMailbox += Events.Add;
            Engine.eGetFolder += Events.Add;
            Engine.eGetMail += Events.Add;
            Engine.eGetAttachment += Events.Add;
            Engine.eventCalendarFound += Events.Add;
            Engine.eventContactFound += Events.Add;
            Engine.eventDistListFound += Events.Add;
            Engine.eventTaskFound += Events.Add;
            Engine.eventNoteFound += Events.Add;
            Engine.eventJournalFound += Events.Add;
            Engine.eGetPercentage += Percentages.Add;
            Engine.eFolderItemsCompletion += c => Completions.Add(c.m_uiFolderItemsCnt);
            return this;
        }

        /// <summary>
        /// Creates the engine through the overload that takes an explicit version and key, and
        /// asserts that the scan succeeds. It clears Events but not Percentages or Completions, so
        /// later assertions see only the items that follow the scan.
        /// </summary>
        internal EngineRun Scanned(ScanParams p_objParams = null)
        {
            Open((IEDBEngine)new EDBFactory().CreateInstance(EdbPath, DestPath, Version, VersionKey));
            Assert.True(Engine.Scan(p_objParams ?? new ScanParams()));
            Events.Clear();
            return this;
        }

        /// <summary>
        /// For 2013 the mailbox part is "101" rather than the sample id, through MailboxId.
        /// </summary>
        internal FolderID FolderId(string p_strFolderId)
        {
            return new FolderID(Engine.GetReaderGuid().ToString(), MailboxId, p_strFolderId);
        }

        /// <summary>
        /// The new() constraint lets it build any id type. The folder part comes from FolderId, so
        /// the engine must already be open.
        /// </summary>
        internal T Item<T>(string p_strFolderId, string p_strItemId) where T : GenericItemID, new()
        {
            T objId = new T();
            objId.m_objFolderID = FolderId(p_strFolderId);
            objId.m_strGenericID = p_strItemId;
            return objId;
        }

        /// <summary>
        /// OfType also matches subclasses. The result is a new list in raise order, so tests can
        /// index it or call Single on it.
        /// </summary>
        internal List<T> Of<T>()
        {
            return Events.OfType<T>().ToList();
        }
    }

    public class Exchange2007Tests
    {
        [Theory]
        [InlineData("2003")]
        [InlineData("2007")]
        [InlineData("2010")]
        [InlineData("2013")]
        public void OpensByTypeByHeaderAndByPathAlone(string p_strVersion)
        {
            EngineRun objRun = new EngineRun(null, p_strVersion);
            EDBFactory objFactory = new EDBFactory();
            CreateParam objParams = new CreateParam { m_strSourcePath = objRun.EdbPath, m_strDestinationPath = objRun.DestPath };

            // The four overloads, in order, are: explicit type, CreateParam with no type, the
            // overload with no type, and an empty type string. Each must report the version that
            // was written, so the factory finds the version from the file when no type is given.
            Assert.Equal(p_strVersion, objFactory.CreateInstance(objRun.EdbPath, objRun.DestPath, p_strVersion, objRun.VersionKey).GetReaderSubType());
            Assert.Equal(p_strVersion, objFactory.CreateInstance(objParams, objRun.VersionKey).GetReaderSubType());
            Assert.Equal(p_strVersion, objFactory.CreateInstance(objRun.EdbPath, objRun.DestPath, objRun.VersionKey).GetReaderSubType());
            Assert.Equal(p_strVersion, objFactory.CreateInstance(objRun.EdbPath, objRun.DestPath, "", objRun.VersionKey).GetReaderSubType());
        }

        [Theory]
        [InlineData("2003")]
        [InlineData("2007")]
        [InlineData("2010")]
        [InlineData("2013")]
        public void BadInputGivesNoReaderOrNoScan(string p_strVersion)
        {
            EngineRun objRun = new EngineRun(null, p_strVersion);
            EDBFactory objFactory = new EDBFactory();
            string strOtherKey = p_strVersion == "2003" ? EngineRun.Key : EngineRun.Key2003;

            Assert.Null(objFactory.CreateInstance(objRun.EdbPath, objRun.DestPath, p_strVersion, "wrong key"));
            Assert.Null(objFactory.CreateInstance(objRun.EdbPath, objRun.DestPath, p_strVersion, strOtherKey));
            // With no type given, the other family's key still yields null.
            Assert.Null(objFactory.CreateInstance(objRun.EdbPath, objRun.DestPath, strOtherKey));
            // "2005" is an unknown type, and it yields null even with the right key.
            Assert.Null(objFactory.CreateInstance(objRun.EdbPath, objRun.DestPath, "2005", objRun.VersionKey));
            Assert.Null(objFactory.CreateInstance(Path.Combine(objRun.Folder, "missing.edb"), objRun.DestPath, objRun.VersionKey));
            // An empty destination path refuses creation.
            Assert.Null(objFactory.CreateInstance(objRun.EdbPath, "", p_strVersion, objRun.VersionKey));
            TORTEZA.Reader.IReader objReader = objFactory.CreateInstance(objRun.EdbPath, objRun.DestPath, p_strVersion, objRun.VersionKey);
            // Clearing the destination after creation leaves a reader, but Scan on it returns
            // false.
            objReader.m_strDestFolderPath = "";
            Assert.False(objReader.Scan(new ScanParams()));
        }

        [Theory]
        [InlineData("2003")]
        [InlineData("2007")]
        [InlineData("2010")]
        [InlineData("2013")]
        public void ScanRaisesTheMailboxItsFolderTreeAndProgress(string p_strVersion)
        {
            EngineRun objRun = new EngineRun(null, p_strVersion);
            // Opened before the scan so the scan's Mailbox and Folder events land in Events.
            objRun.Open((IEDBEngine)new EDBFactory().CreateInstance(objRun.EdbPath, objRun.DestPath, p_strVersion, objRun.VersionKey));

            Assert.True(objRun.Engine.Scan(new ScanParams()));

            Assert.Equal("Alice", Assert.Single(objRun.Of<Mailbox>()).m_strMailboxName);
            List<Folder> lstFolders = objRun.Of<Folder>();
            // Paths begin with two backslashes, then the mailbox name and Top, and come in raise
            // order: Top first, then its six children.
            Assert.Equal(new[] { "\\\\Alice\\Top", "\\\\Alice\\Top\\Inbox", "\\\\Alice\\Top\\Calendar", "\\\\Alice\\Top\\Contacts",
                "\\\\Alice\\Top\\Tasks", "\\\\Alice\\Top\\Notes", "\\\\Alice\\Top\\Journal" }, lstFolders.Select(f => f.m_folderPath));
            // The 2003 engine reports the calendar folder as Meeting_Request, while the others
            // report Calendar.
            Assert.Equal(p_strVersion == "2003" ? FolderType.Meeting_Request : FolderType.Calendar, lstFolders.Single(f => f.m_strFolderName == "Calendar").m_FolderType);
            // Progress is exactly these three values, in this order.
            Assert.Equal(new[] { 40, 60, 100 }, objRun.Percentages);
        }

        [Theory]
        [InlineData("2003")]
        [InlineData("2007")]
        [InlineData("2010")]
        [InlineData("2013")]
        public void GetFolderItemsRaisesEachItemKindFromItsFolder(string p_strVersion)
        {
            // Scanned cleared the scan events, so only items from the six folder listings remain.
            EngineRun objRun = new EngineRun(null, p_strVersion).Scanned();
            foreach (string strFolder in new[] { SampleMailbox.InboxId, SampleMailbox.CalendarId, SampleMailbox.ContactsId, SampleMailbox.TasksId, SampleMailbox.NotesId, SampleMailbox.JournalId })
                objRun.Engine.GetFolderItems(objRun.FolderId(strFolder));

            Mail objMail = Assert.Single(objRun.Of<Mail>());
            Assert.Equal("Quarterly report", objMail.Subject);
            // Versions may fill either the plain or the HTML body, so either one is accepted.
            Assert.Equal("Figures attached.", objMail.Body ?? objMail.HTMLBody);
            Assert.Equal("alice@example.com", objMail.SenderEmailAddress);
            // The 2013 recipient list gives each recipient as name<address>.
            Assert.Equal(p_strVersion == "2013" ? "Bob Smith<bob@example.com>" : "bob@example.com", objMail.To);
            Assert.Equal(p_strVersion == "2013" ? "Carol<carol@example.com>" : "carol@example.com", objMail.CC);
            Assert.Equal(SampleMailbox.Sent, objMail.SentOn.ToUniversalTime());
            List<Attachment> lstAttachments = objRun.Of<Attachment>();
            Assert.Equal("report.txt", lstAttachments[0].FileName);
            Assert.Equal("revenue 42", System.Text.Encoding.ASCII.GetString(lstAttachments[0].AsArray));
            // Exactly one attachment is marked embedded, and its EmbeddedMessage is cast to Mail.
            Mail objEmbedded = (Mail)Assert.Single(lstAttachments, a => a.IsEmbeded).EmbeddedMessage;
            Assert.Equal("Old figures.", objEmbedded.Body ?? objEmbedded.HTMLBody);
            if (p_strVersion != "2013")
                Assert.Equal("Dave", objEmbedded.SenderName);
            AppointmentItem objAppointment = Assert.Single(objRun.Of<AppointmentItem>());
            Assert.Equal(("Planning", "Room 1"), (objAppointment.Subject, objAppointment.Location));
            Assert.Equal(SampleMailbox.Sent.AddHours(1), objAppointment.End.ToUniversalTime());
            // Recurrence type 1 goes with a weekly text, as the next assertion checks.
            Assert.Equal(1, objAppointment.RecurrenceType);
            Assert.StartsWith("Occurs every week from ", objAppointment.RecurrenceString);
            ContactItem objContact = Assert.Single(objRun.Of<ContactItem>());
            Assert.Equal(("Dan Brown", "dan@example.com"), (objContact.FullName, objContact.Email1Address));
            Assert.Equal("Team", Assert.Single(objRun.Of<DistListItem>()).DLName);
            TaskItem objTask = Assert.Single(objRun.Of<TaskItem>());
            Assert.Equal(("Send report", "Alice"), (objTask.Subject, objTask.Owner));
            Assert.Equal(SampleMailbox.Sent.AddDays(2), objTask.DueDate.ToUniversalTime());
            if (p_strVersion == "2013")
                Assert.Equal("{\\rtf1 1+1=2}", objTask.HTMLBody);
            NoteItem objNote = Assert.Single(objRun.Of<NoteItem>());
            Assert.Equal(("Buy milk today", p_strVersion == "2013" ? 3 : 0), (objNote.HTMLBody, objNote.Color));
            JournalItem objJournal = Assert.Single(objRun.Of<JournalItem>());
            // 2013 carries the entry kind in Type, while the other versions carry it in EntryID.
            Assert.Equal(("Call with Bob", "Phone call"), (objJournal.Subject, p_strVersion == "2013" ? objJournal.Type : objJournal.EntryID));
            Assert.Equal(SampleMailbox.Sent, objJournal.Start.ToUniversalTime());
            Assert.Equal("Agreed on the café", objJournal.HTMLBody);
            // One count per listing, in loop order. The contacts folder, third, gives 2 because it
            // raises both a contact and a distribution list.
            Assert.Equal(new uint[] { 1, 1, 2, 1, 1, 1 }, objRun.Completions);
        }

        [Theory]
        [InlineData("2007")]
        [InlineData("2010")]
        [InlineData("2013")]
        public void AHostThatTakesOnlyDistributionListsGetsThem(string p_strVersion)
        {
            EngineRun objRun = new EngineRun(null, p_strVersion);
            // Assigned without Open, so eventDistListFound is the only handler attached.
            // Distribution lists must still arrive when no other item event has a subscriber.
            objRun.Engine = (IEDBEngine)new EDBFactory().CreateInstance(objRun.EdbPath, objRun.DestPath, p_strVersion, objRun.VersionKey);
            objRun.Engine.eventDistListFound += objRun.Events.Add;

            Assert.True(objRun.Engine.Scan(new ScanParams()));
            objRun.Engine.GetFolderItems(objRun.FolderId(SampleMailbox.ContactsId));

            Assert.Equal("Team", Assert.Single(objRun.Of<DistListItem>()).DLName);
        }

        [Theory]
        [InlineData("2003")]
        [InlineData("2007")]
        [InlineData("2010")]
        [InlineData("2013")]
        public void FetchesEachItemKindAndAttachmentById(string p_strVersion)
        {
            EngineRun objRun = new EngineRun(null, p_strVersion).Scanned();
            IEDBEngine objEngine = objRun.Engine;
            GetParams objParams = new GetParams();
            MailID objMailId = objRun.Item<MailID>(SampleMailbox.InboxId, SampleMailbox.MailId);
            // The first attachment is the text file and the last (^1) is the embedded message.
            // GetMail is called twice, so each id comes from a separate fetch.
            AttachmentID objAttachmentId = ((Attachment)objEngine.GetMail(objMailId).Attachments[0]).Attachment_ID;
            AttachmentID objEmbeddedId = ((Attachment)objEngine.GetMail(objMailId).Attachments[^1]).Attachment_ID;

            Assert.Equal("Quarterly report", objEngine.GetMail(objParams, objMailId).Subject);
            Assert.Equal("Quarterly report", objEngine.GetMail(objMailId).Subject);
            Assert.Equal("Planning", objEngine.GetCalendar(objParams, objRun.Item<AppointmentID>(SampleMailbox.CalendarId, SampleMailbox.AppointmentId)).Subject);
            Assert.Equal("Dan Brown", objEngine.GetContact(objParams, objRun.Item<ContactID>(SampleMailbox.ContactsId, SampleMailbox.ContactId)).FullName);
            Assert.Equal("Team", objEngine.GetDistributionList(objParams, objRun.Item<DistributionListID>(SampleMailbox.ContactsId, SampleMailbox.DistListId)).DLName);
            Assert.Equal("Send report", objEngine.GetTask(objParams, objRun.Item<TaskID>(SampleMailbox.TasksId, SampleMailbox.TaskId)).Subject);
            Assert.Equal("Buy milk", objEngine.GetNote(objParams, objRun.Item<NoteID>(SampleMailbox.NotesId, SampleMailbox.NoteId)).Subject);
            Assert.Equal("Call with Bob", objEngine.GetJournal(objParams, objRun.Item<JournalID>(SampleMailbox.JournalId, SampleMailbox.JournalEntryId)).Subject);
            Assert.Equal("report.txt", objEngine.GetAttachment(objAttachmentId).FileName);
            Assert.Equal("Last quarter", ((Mail)objEngine.GetAttachment(objEmbeddedId).EmbeddedMessage).Subject);
            // An id that matches no item gives null rather than an exception.
            Assert.Null(objEngine.GetMail(objParams, objRun.Item<MailID>(SampleMailbox.InboxId, "02000000000000FF")));
            // Cleared so that only the events raised by the list calls below are counted.
            objRun.Events.Clear();

            // Each list call returns how many items it raised, 1 for each one-element array.
            Assert.Equal(1u, objEngine.GetMailList(objParams, new[] { objMailId }));
            Assert.Equal(1u, objEngine.GetCalendarList(objParams, new[] { objRun.Item<AppointmentID>(SampleMailbox.CalendarId, SampleMailbox.AppointmentId) }));
            Assert.Equal(1u, objEngine.GetContactList(objParams, new[] { objRun.Item<ContactID>(SampleMailbox.ContactsId, SampleMailbox.ContactId) }));
            Assert.Equal(1u, objEngine.GetDistributionItemsList(objParams, new[] { objRun.Item<DistributionListID>(SampleMailbox.ContactsId, SampleMailbox.DistListId) }));
            Assert.Equal(1u, objEngine.GetTaskList(objParams, new[] { objRun.Item<TaskID>(SampleMailbox.TasksId, SampleMailbox.TaskId) }));
            Assert.Equal(1u, objEngine.GetNoteList(objParams, new[] { objRun.Item<NoteID>(SampleMailbox.NotesId, SampleMailbox.NoteId) }));
            Assert.Equal(1u, objEngine.GetJournalList(objParams, new[] { objRun.Item<JournalID>(SampleMailbox.JournalId, SampleMailbox.JournalEntryId) }));
            Assert.Equal(1u, objEngine.GetAttachmentsFromAttachmentIds(new[] { objAttachmentId }));
            // Items come in call order. Contacts are named by FullName and distribution lists by
            // DLName, because their Subject is not what is compared.
            Assert.Equal(new[] { "Quarterly report", "Planning", "Dan Brown", "Team", "Send report", "Buy milk", "Call with Bob" },
                objRun.Events.OfType<GenericMessageItem>().Select(i => i is ContactItem ? ((ContactItem)i).FullName : i is DistListItem ? ((DistListItem)i).DLName : i.Subject));
            // The mail raised by GetMailList brings its two attachments, and
            // GetAttachmentsFromAttachmentIds adds one more: 2 + 1 = 3.
            Assert.Equal(3, objRun.Of<Attachment>().Count);
        }

        [Theory]
        [InlineData("2003")]
        [InlineData("2007")]
        [InlineData("2010")]
        [InlineData("2013")]
        public void GenerateModeWritesEmlAndIcsFiles(string p_strVersion)
        {
            EngineRun objRun = new EngineRun(null, p_strVersion).Scanned();
            // Generate mode writes files under DestPath in addition to raising the items.
            GetParams objParams = new GetParams { EnumMode = Mode.Generate };

            objRun.Engine.GetFolderItems(objParams, objRun.FolderId(SampleMailbox.InboxId));
            objRun.Engine.GetFolderItems(objParams, objRun.FolderId(SampleMailbox.CalendarId));

            string strEmlFile = Assert.Single(Directory.GetFiles(objRun.DestPath, "*.eml", SearchOption.AllDirectories));
            string strEml = File.ReadAllText(strEmlFile);
            Assert.Contains("Subject: Quarterly report", strEml);
            Assert.Contains(p_strVersion == "2013" ? "To: Bob Smith <bob@example.com>" : "To: bob@example.com", strEml);
            // The Date header carries the send time in local time, formatted with the invariant
            // culture so day and month names are English.
            Assert.Contains("Date: " + SampleMailbox.Sent.ToLocalTime().ToString("ddd, dd MMM yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture), strEml);
            Assert.Contains("filename=report.txt", strEml);
            // MimeKit parses the file back. The embedded mail must be a message/rfc822 part that
            // keeps its own subject.
            MimeKit.MessagePart objEmbedded = Assert.Single(MimeKit.MimeMessage.Load(strEmlFile).Attachments.OfType<MimeKit.MessagePart>());
            Assert.Equal("message/rfc822", objEmbedded.ContentType.MimeType);
            Assert.Equal("Last quarter", objEmbedded.Message.Subject);
            string strIcs = File.ReadAllText(Assert.Single(Directory.GetFiles(objRun.DestPath, "*.ics")));
            Assert.Contains("SUMMARY:Planning", strIcs);
            Assert.Contains("DTSTART:" + SampleMailbox.Sent.ToLocalTime().ToString("yyyyMMdd'T'HHmmss"), strIcs);
        }

        [Fact]
        public void ItemFiltersOfGetParamsAndScanParamsChooseTheKinds()
        {
            List<MailItemType> lstMailOnly = new List<MailItemType> { MailItemType.Mail };
            GetParams objMailOnly = new GetParams { ObjectFilter = new ObjectFilterOptions { bIsEmailFilter = true, ObjChkItemType = lstMailOnly } };
            EngineRun objRun = new EngineRun().Scanned();

            // With a mail-only filter, the contacts folder raises nothing and the inbox raises its
            // two attachments before the mail.
            objRun.Engine.GetFolderItems(objMailOnly, objRun.FolderId(SampleMailbox.ContactsId));
            objRun.Engine.GetFolderItems(objMailOnly, objRun.FolderId(SampleMailbox.InboxId));
            // A fetch by id also honours the filter, so the task comes back null.
            Assert.Null(objRun.Engine.GetTask(objMailOnly, objRun.Item<TaskID>(SampleMailbox.TasksId, SampleMailbox.TaskId)));
            Assert.Equal(new[] { typeof(Attachment), typeof(Attachment), typeof(Mail) }, objRun.Events.Select(e => e.GetType()));

            // A scan filter limited to contacts holds for later listings: the inbox gives nothing,
            // and the contacts folder gives only the contact, not the distribution list.
            EngineRun objContactsOnly = new EngineRun().Scanned(new ScanParams { m_ObjScanObjectList = new List<MailItemType> { MailItemType.Contact } });
            objContactsOnly.Engine.GetFolderItems(objContactsOnly.FolderId(SampleMailbox.InboxId));
            objContactsOnly.Engine.GetFolderItems(objContactsOnly.FolderId(SampleMailbox.ContactsId));
            Assert.Equal(new[] { typeof(ContactItem) }, objContactsOnly.Events.Select(e => e.GetType()));

            GetParams objCalendarOnly = new GetParams { ObjectFilter = new ObjectFilterOptions { bIsEmailFilter = true, ObjChkItemType = new List<MailItemType> { MailItemType.Calendar } } };
            EngineRun obj2010 = new EngineRun(null, "2010").Scanned();
            // On 2010, fetching the appointment under a calendar-only filter still returns it.
            Assert.Equal("Planning", obj2010.Engine.GetCalendar(objCalendarOnly, obj2010.Item<AppointmentID>(SampleMailbox.CalendarId, SampleMailbox.AppointmentId)).Subject);
        }
        [Theory]
        [InlineData("2003")]
        [InlineData("2007")]
        [InlineData("2010")]
        [InlineData("2013")]
        public void AdvancedScanFindsTheTreeAndItemsPageByPage(string p_strVersion)
        {
            // The advanced scan must find the same folder tree and items as the normal one.
            EngineRun objRun = new EngineRun(null, p_strVersion).Scanned(new ScanParams { m_objScanType = ScanType.AdvanceScan });

            objRun.Engine.GetFolderItems(objRun.FolderId(SampleMailbox.InboxId));

            Assert.Equal("Quarterly report", Assert.Single(objRun.Of<Mail>()).Subject);
            // The advanced scan leaves exactly one .db file in DestPath, named by the reader GUID.
            Assert.Equal(objRun.Engine.GetReaderGuid() + ".db", Path.GetFileName(Assert.Single(Directory.GetFiles(objRun.DestPath, "*.db"))));
        }

        [Theory]
        [InlineData("2003")]
        [InlineData("2007")]
        [InlineData("2010")]
        [InlineData("2013")]
        public void SavedSessionResumesWithItsMailboxesFoldersAndItems(string p_strVersion)
        {
            EngineRun objRun = new EngineRun(null, p_strVersion).Scanned();
            string strSession = Path.Combine(objRun.Folder, "session.bin");
            // Serialize must succeed before the session file can be resumed.
            Assert.True(objRun.Engine.Serialize(strSession));
            DeSerialiseParams objResume = new DeSerialiseParams();
            objResume.m_strDeserialiseFilePath = strSession;
            objResume.m_strSourcePath = objRun.EdbPath;
            objResume.m_strDestinationPath = objRun.DestPath;

            // This run writes its own database in a new folder, but the resume parameters point at
            // the first run's database and destination.
            EngineRun objResumed = new EngineRun(null, p_strVersion);
            // The resumed engine raises the mailbox and folders through GetAllMailBoxes and
            // GetAllFolders, with no Scan.
            objResumed.Open((IEDBEngine)new EDBFactory().CreateInstance(objResume, objRun.VersionKey));
            objResumed.Engine.GetAllMailBoxes();
            objResumed.Engine.GetAllFolders(new MailboxID(objResumed.Engine.GetReaderGuid().ToString(), objResumed.MailboxId));
            objResumed.Engine.GetFolderItems(objResumed.FolderId(SampleMailbox.InboxId));

            // The session keeps the reader GUID, so FolderId built on the resumed engine matches
            // the saved ids.
            Assert.Equal(objRun.Engine.GetReaderGuid(), objResumed.Engine.GetReaderGuid());
            Assert.Equal("Alice", Assert.Single(objResumed.Of<Mailbox>()).m_strMailboxName);
            Assert.Equal(7, objResumed.Of<Folder>().Count);
            Assert.Equal("Quarterly report", Assert.Single(objResumed.Of<Mail>()).Subject);
        }
        [Theory]
        [InlineData("2007")]
        [InlineData("2010")]
        [InlineData("2013")]
        public void StoreWithoutMailboxTableIsReadAsPublicFolders(string p_strVersion)
        {
            // The third argument, true, writes the variant that this test expects to be read as a
            // public store. 2003 is not among the cases, so Key serves every one.
            EngineRun objRun = new EngineRun(p => SampleMailbox.Write(p, p_strVersion, true), p_strVersion);
            objRun.Open((IEDBEngine)new EDBFactory().CreateInstance(objRun.EdbPath, objRun.DestPath, p_strVersion, EngineRun.Key));

            Assert.True(objRun.Engine.Scan(new ScanParams()));
            Folder objInbox = objRun.Of<Folder>().Single(f => f.m_strFolderName == "Inbox");
            // The folder id is taken from the raised folder instead of FolderId, whose mailbox
            // part comes from MailboxId.
            objRun.Engine.GetFolderItems(objInbox.m_objFolderID);

            Mailbox objMailbox = Assert.Single(objRun.Of<Mailbox>());
            Assert.True(objMailbox.m_isPublicStore);
            Assert.Equal("\\\\Public folder\\Public Root\\Top\\Inbox", objInbox.m_folderPath);
            if (p_strVersion == "2013")
            {
                // Edb2013 reads items only from the Message_ table of a mailbox; a public store has none.
                Assert.Empty(objRun.Of<Mail>());
                // The remaining assertions need a mail, which 2013 does not raise here.
                return;
            }
            Mail objMail = Assert.Single(objRun.Of<Mail>());
            Assert.Equal("Quarterly report", objMail.Subject);
            Assert.Equal("report.txt", objRun.Engine.GetAttachment(((Attachment)objMail.Attachments[0]).Attachment_ID).FileName);
        }

        /// <summary>
        /// A host that hands the session in CreateParam gives no type: the factory reads it from
        /// the session file. A file that is no session gives no reader.
        /// </summary>
        [Fact]
        public void SessionOpensThroughCreateParamAndOnlyFromASessionFile()
        {
            EngineRun objRun = new EngineRun().Scanned();
            string strSession = Path.Combine(objRun.Folder, "session.bin");
            Assert.True(objRun.Engine.Serialize(strSession));
            // No type is given; the factory must read the version from the session file.
            CreateParam objResume = new CreateParam { m_strDeSerialiseFilePath = strSession, m_strSourcePath = objRun.EdbPath, m_strDestinationPath = objRun.DestPath };

            EngineRun objResumed = new EngineRun();
            objResumed.Open((IEDBEngine)new EDBFactory().CreateInstance(objResume, EngineRun.Key));
            objResumed.Engine.GetAllMailBoxes();

            Assert.Equal("2007", objResumed.Engine.GetReaderSubType());
            Assert.Equal("Alice", Assert.Single(objResumed.Of<Mailbox>()).m_strMailboxName);
            // Pointing the session path at the database instead, which is no session file, yields
            // no reader.
            objResume.m_strDeSerialiseFilePath = objRun.EdbPath;
            Assert.Null(new EDBFactory().CreateInstance(objResume, EngineRun.Key));
        }

        [Fact]
        public void StopProcessDuringAScanStopsItAndResetLetsTheNextScanRun()
        {
            EngineRun objRun = new EngineRun();
            objRun.Open((IEDBEngine)new EDBFactory().CreateInstance(objRun.EdbPath, objRun.DestPath, "2007", EngineRun.Key));
            bool bStopped = false;
            // Once StopProcess has returned true, the || skips any further calls. The stop is
            // issued after the mailbox is raised and before any folder.
            objRun.Engine.eGetMailbox += m => bStopped = bStopped || objRun.Engine.StopProcess();

            objRun.Engine.Scan(new ScanParams());
            // The first scan's result is not asserted. The point is only that no folder was
            // raised.
            Assert.Empty(objRun.Of<Folder>());

            objRun.Engine.Reset();
            Assert.True(objRun.Engine.Scan(new ScanParams()));
            // Events was not cleared, but the stopped scan raised no folders, so all 7 come from
            // the second scan.
            Assert.Equal(7, objRun.Of<Folder>().Count);
        }

        [Fact]
        public void StopProcessHaltsListingUntilReset()
        {
            EngineRun objRun = new EngineRun().Scanned();

            // A stop issued after the scan still holds, and the next listing raises nothing.
            objRun.Engine.StopProcess();
            objRun.Engine.GetFolderItems(objRun.FolderId(SampleMailbox.InboxId));
            Assert.Empty(objRun.Events);

            objRun.Engine.Reset();
            // After Reset, the same listing raises the inbox mail again.
            objRun.Engine.GetFolderItems(objRun.FolderId(SampleMailbox.InboxId));
            Assert.Single(objRun.Of<Mail>());
        }
    }
}
