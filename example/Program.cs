/*
 * Runs one of three console commands: vmdk prints a hex dump of a byte range read from a VMware
 * disk folder, edb opens a database through EDBFactory, and logs opens its transaction logs
 * through EdbLogFactory. For edb and logs, Start attaches handlers to the reader's events before
 * it scans or reloads a saved session. The handlers print each mailbox, folder and item and
 * collect them in the three static lists. The later steps walk those lists: every collected folder
 * is listed with GetFolderItems, edb with --fetch asks for each collected item again by id, and
 * --save serializes the session.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using EdbEngine;
using TORTEZA.MailExaminerCommon;
using TORTEZA.Reader;
using TORTEZA.Reader.Reader2;
using TORTEZA.SysMessagingItems;

namespace Example
{
    /// <summary>
    /// The host's part: opens what the user names through the plug-in and prints what comes back.
    /// </summary>
    internal static class Program
    {
        private const string Usage = "usage:\n  vmdk <folder> <offset> <size>\n"
            + "  edb <edb> <dest> --key <key> [--type 2003|2007|2010|2013] [--stm <stm>] [--image <file or VMDK folder> --offset <n>]\n"
            + "      [--fetch] [--eml] [--advanced] [--skip-system-folders] [--save <file>] [--resume <file>]\n"
            + "  logs <edb> <dest> --key <key> [--type 2003|2007|2010|2013] [--save <file>] [--resume <file>]";

        /// <summary>
        /// Only the handlers that Subscribe attaches fill these, and the loops in Start, Edb, Logs
        /// and Fetch read them; being static, they grow for the whole process. The loops iterate
        /// ToArray copies, so a handler that adds to a list while a loop runs does not break the
        /// enumeration (List&lt;T&gt; throws when changed during foreach).
        /// </summary>
        private static readonly List<MailboxID> s_lstMailboxes = new List<MailboxID>();
        private static readonly List<FolderID> s_lstFolders = new List<FolderID>();
        /// <summary>
        /// Holds items of mixed types, message items and attachments alike; Fetch dispatches on
        /// each one's runtime type.
        /// </summary>
        private static readonly List<object> s_lstItems = new List<object>();

        /// <summary>
        /// Picks the command by the first argument and a minimum argument count; anything else
        /// prints the usage and returns 2. Other exit codes are 0 on success, 1 when the disk,
        /// reader or scan fails, and 2 for a missing --key. long.Parse and int.Parse throw on
        /// non-numeric vmdk arguments instead of giving an exit code.
        /// </summary>
        private static int Main(string[] args)
        {
            if (args.Length >= 4 && args[0] == "vmdk")
                return Vmdk(args[1], long.Parse(args[2]), int.Parse(args[3]));
            if (args.Length >= 3 && args[0] == "edb")
                return Edb(args[1], args[2], Options(args));
            if (args.Length >= 3 && args[0] == "logs")
                return Logs(args[1], args[2], Options(args));
            Console.Error.WriteLine(Usage);
            return 2;
        }

        /// <summary>
        /// Collects everything after command, source and destination (index 3 on) as flag to value.
        /// The seven flags tested take the next argument as their value and skip it; all others map
        /// to an empty string, as does a value flag in last place. A repeated flag keeps its last
        /// value. For example "edb a.edb out --key k --fetch --type" gives --key: "k", --fetch: "",
        /// --type: "".
        /// </summary>
        private static Dictionary<string, string> Options(string[] args)
        {
            Dictionary<string, string> dictOptions = new Dictionary<string, string>();
            for (int i = 3; i < args.Length; i++)
            {
                bool bHasValue = args[i] == "--key" || args[i] == "--type" || args[i] == "--stm" || args[i] == "--save" || args[i] == "--resume"
                    || args[i] == "--image" || args[i] == "--offset";
                dictOptions[args[i]] = bHasValue && i + 1 < args.Length ? args[++i] : "";
            }
            return dictOptions;
        }

        /// <summary>
        /// Prints the bytes as rows of 16: the absolute offset in at least eight hex digits, then
        /// each byte as two hex digits. With offset 4096 and size 20 it prints row 00001000 with 16
        /// bytes and row 00001010 with the last 4. Rows follow the returned buffer's length, so a
        /// shorter buffer gives fewer rows.
        /// </summary>
        private static int Vmdk(string p_strFolder, long p_lngOffset, int p_iSize)
        {
            VMDKStreamReader.VMDKStreamReader objReader = new VMDKStreamReader.VMDKStreamReader(p_strFolder);
            if (objReader.m_VMDiskType == VMDKStreamReader.VMDKType.None)
            {
                Console.Error.WriteLine("no VMDK disk found in " + p_strFolder);
                return 1;
            }
            byte[] btBuffer;
            objReader.Read(out btBuffer, p_lngOffset, p_iSize);
            StringBuilder sbLine = new StringBuilder();
            for (int i = 0; i < btBuffer.Length; i += 16)
            {
                sbLine.Clear();
                sbLine.Append((p_lngOffset + i).ToString("X8")).Append(' ');
                for (int j = i; j < i + 16 && j < btBuffer.Length; j++)
                    sbLine.Append(' ').Append(btBuffer[j].ToString("X2"));
                Console.WriteLine(sbLine.ToString());
            }
            return 0;
        }

        private static int Edb(string p_strEdb, string p_strDest, Dictionary<string, string> p_dictOptions)
        {
            string strKey;
            if (!p_dictOptions.TryGetValue("--key", out strKey))
            {
                Console.Error.WriteLine("--key is required");
                return 2;
            }
            // Directory.CreateDirectory does nothing when the folder already exists, so a rerun
            // into the same destination goes through.
            if (!string.IsNullOrEmpty(p_strDest))
                Directory.CreateDirectory(p_strDest);
            EDBFactory objFactory = new EDBFactory();
            IReader objReader;
            string strValue;
            // A resumed session takes only the saved file, the source and the destination; --type,
            // --stm and --image are not read on this path.
            if (p_dictOptions.TryGetValue("--resume", out strValue))
            {
                DeSerialiseParams objResume = new DeSerialiseParams();
                objResume.m_strDeserialiseFilePath = strValue;
                objResume.m_strSourcePath = p_strEdb;
                objResume.m_strDestinationPath = p_strDest;
                objReader = objFactory.CreateInstance(objResume, strKey);
            }
            else
            {
                // Without a type the file header chooses the engine.
                EDBCreateParam objParams = new EDBCreateParam { m_strSourcePath = p_strEdb, m_strDestinationPath = p_strDest };
                if (p_dictOptions.TryGetValue("--type", out strValue))
                    objParams.m_strFileType = strValue;
                if (p_dictOptions.TryGetValue("--stm", out strValue))
                {
                    // The stm path is given twice: in its own field and as the single entry of the
                    // extra-files list.
                    objParams.m_stmFilePath = strValue;
                    objParams.m_ExtraFilesPath = new System.Collections.ArrayList { strValue };
                }
                if (p_dictOptions.TryGetValue("--image", out strValue))
                    InImage(objParams, p_strEdb, strValue, long.Parse(p_dictOptions.GetValueOrDefault("--offset", "0")));
                objReader = objFactory.CreateInstance(objParams, strKey);
            }
            // as yields null both when the factory returned null and when its reader is not an
            // IEDBEngine; Start turns either into the "no reader" message and exit code 1.
            IEDBEngine objEngine = objReader as IEDBEngine;
            ScanParams objScan = new ScanParams();
            // Without --advanced the scan type keeps ScanParams' default.
            if (p_dictOptions.ContainsKey("--advanced"))
                objScan.m_objScanType = ScanType.AdvanceScan;
            objScan.m_bSkipSystemFolders = p_dictOptions.ContainsKey("--skip-system-folders");
            if (!Start(objEngine, "reader", p_dictOptions.ContainsKey("--resume"), objScan))
                return 1;
            GetParams objGet = new GetParams();
            // The same GetParams serves the folder listing below and Fetch, so --eml applies to
            // both.
            if (p_dictOptions.ContainsKey("--eml"))
                objGet.EnumMode = Mode.Generate;
            // Only folders reported through eGetFolder during Start are listed here.
            foreach (FolderID objFolder in s_lstFolders.ToArray())
                objEngine.GetFolderItems(objGet, objFolder);

            if (p_dictOptions.ContainsKey("--fetch"))
                Fetch(objEngine, objGet);
            // Serialize's boolean result is printed as is, for example "saved True".
            if (p_dictOptions.TryGetValue("--save", out strValue))
                Console.WriteLine("saved " + objEngine.Serialize(strValue));
            return 0;
        }

        /// <summary>
        /// What the host hands for a database it found inside an image: the image as the source
        /// (for a VMDK folder, its descriptor, and a reader of the disk), and the database's place
        /// in it. Its size is that of the edb argument when that file exists, else the rest of the
        /// image.
        /// </summary>
        private static void InImage(CreateParam p_objParams, string p_strEdb, string p_strImage, long p_lngOffset)
        {
            TORTEZA.FileSystemItems.EDBFile objFile = new TORTEZA.FileSystemItems.EDBFile();
            long lngImageSize;
            if (Directory.Exists(p_strImage))
            {
                // Orders the folder's .vmdk files by length and takes the smallest as the
                // descriptor; the image size is the single file's length, or else the sum of all
                // the others. With files of 1 KB, 2 GB and 2 GB the source is the 1 KB file and
                // the size 4 GB. A folder with no .vmdk file makes arrVmdk[0] throw.
                FileInfo[] arrVmdk = new DirectoryInfo(p_strImage).GetFiles("*.vmdk").OrderBy(f => f.Length).ToArray();
                p_objParams.m_strSourcePath = arrVmdk[0].FullName;
                lngImageSize = arrVmdk.Length == 1 ? arrVmdk[0].Length : arrVmdk.Skip(1).Sum(f => f.Length);
                objFile.VMReaderStream = new VMDKStreamReader.VMDKStreamReader(p_strImage);
            }
            else
            {
                p_objParams.m_strSourcePath = p_strImage;
                lngImageSize = new FileInfo(p_strImage).Length;
                objFile.ReaderStream = p_strImage;
            }
            // With no edb file on disk, a 10 GB image and offset 1 GB, the size is 9 GB. The
            // offset and that size go in as the one entry of Offsets and of Sizes.
            objFile.ActualSize = File.Exists(p_strEdb) ? new FileInfo(p_strEdb).Length : lngImageSize - p_lngOffset;
            objFile.Offsets.Add(p_lngOffset);
            objFile.Sizes.Add(objFile.ActualSize);
            p_objParams.m_objFileObject = objFile;
        }

        /// <summary>
        /// Opens a transaction-log reader for the database's logs, scans them or resumes a saved
        /// session, and lists the mails of every folder.
        /// </summary>
        private static int Logs(string p_strEdb, string p_strDest, Dictionary<string, string> p_dictOptions)
        {
            // Unlike Edb, resuming needs no separate parameter type: the saved-session path rides
            // on the same CreateParam. Only the IReader2 contract is used, so there is no --fetch,
            // --eml or scan option here.
            string strKey, strValue;
            if (!p_dictOptions.TryGetValue("--key", out strKey))
            {
                Console.Error.WriteLine("--key is required");
                return 2;
            }
            if (!string.IsNullOrEmpty(p_strDest))
                Directory.CreateDirectory(p_strDest);
            CreateParam objParams = new CreateParam { m_strSourcePath = p_strEdb, m_strDestinationPath = p_strDest };
            if (p_dictOptions.TryGetValue("--type", out strValue))
                objParams.m_strFileType = strValue;
            if (p_dictOptions.TryGetValue("--resume", out strValue))
                objParams.m_strDeSerialiseFilePath = strValue;
            // A null result is reported by Start.
            IReader2 objReader = new EdbLogReader.EdbLogFactory().CreateInstance(objParams, strKey);
            if (!Start(objReader, "log reader", p_dictOptions.ContainsKey("--resume"), new ScanParams()))
                return 1;
            // Each folder is listed with a default GetParams.
            foreach (FolderID objFolder in s_lstFolders.ToArray())
                objReader.GetFolderItems(new GetParams(), objFolder);
            if (p_dictOptions.TryGetValue("--save", out strValue))
                Console.WriteLine("saved " + objReader.Serialize(strValue));
            return 0;
        }

        /// <summary>
        /// Subscribes to the reader's events, then lists what a resumed session holds, or scans.
        /// </summary>
        private static bool Start(IReader2 p_objReader, string p_strKind, bool p_bResume, ScanParams p_objScan)
        {
            // Nothing is subscribed or scanned for a missing reader.
            if (null == p_objReader)
            {
                Console.Error.WriteLine("no reader: the key, the database type or the file is not accepted");
                return false;
            }
            // Handlers go on first so that events raised by the calls below reach them and fill
            // the static lists.
            Subscribe(p_objReader);
            Console.WriteLine(p_strKind + " " + p_objReader.GetReaderSubType() + " " + p_objReader.GetReaderGuid());
            // On resume no scan runs: mailboxes are asked for again, and each mailbox collected
            // through eGetMailbox is asked for its folders, which fills the folder list. This path
            // returns true whatever the counts.
            if (p_bResume)
            {
                p_objReader.GetAllMailBoxes();
                foreach (MailboxID objMailbox in s_lstMailboxes.ToArray())
                    p_objReader.GetAllFolders(objMailbox);
                return true;
            }
            // A fresh scan fills the lists through the same events; a false result ends the run.
            if (p_objReader.Scan(p_objScan))
                return true;
            Console.Error.WriteLine("scan failed");
            return false;
        }

        /// <summary>
        /// Every handler prints one line per event. The mailbox and folder handlers also store ids
        /// for the later loops, and the item handlers store each item, through Print, for Fetch.
        /// The two object-typed events are cast to Mailbox and Folder, so another type there throws
        /// InvalidCastException.
        /// </summary>
        private static void Subscribe(IReader2 p_objEngine)
        {
            p_objEngine.eGetMailbox += o =>
            {
                Mailbox m = (Mailbox)o;
                s_lstMailboxes.Add(m.m_objMailboxID);
                Console.WriteLine("mailbox " + m.m_objMailboxID.m_strMailboxID + " " + m.m_strMailboxName);
            };
            p_objEngine.eGetFolder += o =>
            {
                Folder f = (Folder)o;
                s_lstFolders.Add(f.m_objFolderID);
                Console.WriteLine("folder " + f.m_objFolderID.m_strFolderID + " " + f.m_folderPath + " (" + f.m_FolderType + ")");
            };
            p_objEngine.eGetPercentage += p => Console.WriteLine("progress " + p + "%");
            p_objEngine.eFolderItemsCompletion += c => Console.WriteLine("folder " + c.m_objFolderID.m_strFolderID + " done: " + c.m_uiFolderItemsCnt + " items");
            // Shows the plain body, or the HTML body when it is null; for notes the order is the
            // other way round.
            p_objEngine.eGetMail += m => Print("mail", m, m.m_objMailID, "from " + m.SenderEmailAddress + " to " + m.To + " cc " + m.CC + " sent " + m.SentOn + " body " + (m.Body ?? m.HTMLBody));
            p_objEngine.eventCalendarFound += a => Print("appointment", a, a.Appointment_ID, a.Start + " - " + a.End + " at " + a.Location + " " + a.RecurrenceString);
            p_objEngine.eventContactFound += c => Print("contact", c, c.Contact_ID, c.FullName + " " + c.FirstName + " " + c.LastName + " " + c.Email1Address);
            p_objEngine.eventDistListFound += d => Print("distribution list", d, d.DistList_ID, d.DLName);
            p_objEngine.eventTaskFound += t => Print("task", t, t.Task_ID, "owner " + t.Owner + " due " + t.DueDate);
            p_objEngine.eventNoteFound += n => Print("note", n, n.Note_ID, n.HTMLBody ?? n.Body);
            // Shows EntryID, or Type when EntryID is null.
            p_objEngine.eventJournalFound += j => Print("journal", j, j.Journal_ID, (j.EntryID ?? j.Type) + " " + j.Start);
            p_objEngine.eGetAttachment += a =>
            {
                // A null attachment is skipped and a null Attachment_ID prints as empty; an
                // embedded message is named by its subject only when it is a Mail.
                if (null == a)
                    return;
                s_lstItems.Add(a);
                Console.WriteLine("  attachment " + (null == a.Attachment_ID ? "" : a.Attachment_ID.m_strAttachmentID) + " " + a.FileName + " " + a.FileSize + " bytes"
                    + (a.EmbeddedMessage is Mail ? " embedded mail \"" + ((Mail)a.EmbeddedMessage).Subject + "\"" : ""));
            };
        }

        /// <summary>
        /// Records the item for Fetch, then prints kind, generic id (empty when null), quoted
        /// subject and the kind's own fields.
        /// </summary>
        private static void Print(string p_strKind, GenericMessageItem p_objItem, GenericItemID p_objId, string p_strFields)
        {
            s_lstItems.Add(p_objItem);
            Console.WriteLine(p_strKind + " " + (null == p_objId ? "" : p_objId.m_strGenericID) + " \"" + p_objItem.Subject + "\" " + p_strFields);
        }

        /// <summary>
        /// Fetches each listed item again by its id and prints it.
        /// </summary>
        private static void Fetch(IEDBEngine p_objEngine, GetParams p_objGet)
        {
            Console.WriteLine("fetching by id");
            // Dispatches on the runtime type in the order the ifs test it; attachments are fetched
            // by id alone, without GetParams. An item of any other type leaves objFetched null.
            foreach (object objItem in s_lstItems.ToArray())
            {
                object objFetched = null;
                if (objItem is Mail)
                    objFetched = p_objEngine.GetMail(p_objGet, ((Mail)objItem).m_objMailID);
                else if (objItem is AppointmentItem)
                    objFetched = p_objEngine.GetCalendar(p_objGet, ((AppointmentItem)objItem).Appointment_ID);
                else if (objItem is ContactItem)
                    objFetched = p_objEngine.GetContact(p_objGet, ((ContactItem)objItem).Contact_ID);
                else if (objItem is DistListItem)
                    objFetched = p_objEngine.GetDistributionList(p_objGet, ((DistListItem)objItem).DistList_ID);
                else if (objItem is TaskItem)
                    objFetched = p_objEngine.GetTask(p_objGet, ((TaskItem)objItem).Task_ID);
                else if (objItem is NoteItem)
                    objFetched = p_objEngine.GetNote(p_objGet, ((NoteItem)objItem).Note_ID);
                else if (objItem is JournalItem)
                    objFetched = p_objEngine.GetJournal(p_objGet, ((JournalItem)objItem).Journal_ID);
                else if (objItem is Attachment)
                    objFetched = p_objEngine.GetAttachment(((Attachment)objItem).Attachment_ID);
                GenericMessageItem objMessage = objFetched as GenericMessageItem;
                Attachment objAttachment = objFetched as Attachment;
                // ContactItem is tested first so a contact prints by full name rather than by
                // subject; other message items print their type name and subject, attachments
                // their name and size, and a null result prints "fetched nothing".
                if (objFetched is ContactItem)
                    Console.WriteLine("fetched ContactItem " + ((ContactItem)objFetched).FullName);
                else if (null != objMessage)
                    Console.WriteLine("fetched " + objMessage.GetType().Name + " \"" + objMessage.Subject + "\"");
                else if (null != objAttachment)
                    Console.WriteLine("fetched attachment " + objAttachment.FileName + " " + objAttachment.FileSize + " bytes");
                else
                    Console.WriteLine("fetched nothing for a " + objItem.GetType().Name);
            }
        }
    }
}
