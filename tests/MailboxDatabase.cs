using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace EdbEngine.Tests
{
    /// <summary>
    /// An attachment: a file's data, or an embedded message that has its own message record.
    /// </summary>
    internal class AttachmentSpec
    {
        internal string Id;
        internal string FileName;
        internal byte[] Data;
        internal ItemSpec Embedded;
    }

    /// <summary>
    /// One item: its 16-hex-digit id, message class and subject, and any further Msg columns by
    /// their Exchange names (S… text, T… dates, L… numbers, B… flags, N… binary).
    /// </summary>
    internal class ItemSpec
    {
        internal string Id;
        internal string MessageClass;
        internal string Subject;
        internal Dictionary<string, object> Columns = new Dictionary<string, object>();
        internal List<AttachmentSpec> Attachments = new List<AttachmentSpec>();
    }

    internal class FolderSpec
    {
        internal string Id;
        internal string Name;
        internal string ContainerClass = "IPF.Note";
        internal List<ItemSpec> Items = new List<ItemSpec>();
        internal List<FolderSpec> Folders = new List<FolderSpec>();
    }

    internal class MailboxSpec
    {
        internal string Id;
        internal string Name;
        internal List<FolderSpec> Folders = new List<FolderSpec>();
    }

    /// <summary>
    /// Writes a mailbox database from a description. Exchange 2003 and 2007 (4 or 8 KB pages)
    /// have the Mailbox and Folders tables, one view table per folder named from its id, the Msg
    /// table and the attachment table 1-23. Exchange 2010 (32 KB pages) has per mailbox the
    /// tables Folders-, MsgHeader- (the view of all its folders) and Body- (messages and
    /// attachments) named with the mailbox id; a 2010 or 2013 public store has the Folders table
    /// and per folder MsgHeader- and Body- named with the folder id. Beside the database a
    /// transaction log holds the records of its message and attachment tables.
    /// </summary>
    internal static class MailboxDatabase
    {
        /// <summary>
        /// A mailbox without a name stands for the public folders: no Mailbox table is written,
        /// and its folders hang below its id (the public root 0100000000000006).
        /// </summary>
        internal static void Write(string p_strPath, int p_iVersion, int p_iPageSize, params MailboxSpec[] p_arrMailboxes)
        {
            EseWriter objWriter = new EseWriter(p_iVersion, p_iPageSize);
            bool bPublic = p_arrMailboxes.Any(m => m.Name == null);
            if (p_iVersion >= 18 && !bPublic)
            {
                EseTable objNumbered = objWriter.Table("Mailbox").Column(1, "MailboxNumber", ColType.Long).Column(128, "DisplayName", ColType.Text);
                for (int i = 0; i < p_arrMailboxes.Length; i++)
                {
                    objNumbered.Add(Hex("7F" + (101 + i).ToString("X8")), "MailboxNumber", 101 + i, "DisplayName", p_arrMailboxes[i].Name);
                    WriteStore2013(objWriter, (101 + i).ToString(), p_arrMailboxes[i]);
                }
                objWriter.Write(p_strPath);
                objWriter.WriteLog(LogPath(p_strPath), t => t.Name.StartsWith("Message_"));
                return;
            }
            EseTable objMailbox = bPublic ? new EseTable()
                : objWriter.Table("Mailbox").Column(1, "Q6764", ColType.Binary, 8).Column(128, "S3001", ColType.Text);
            foreach (MailboxSpec objBox in p_arrMailboxes)
                objMailbox.Add(Key(objBox.Id), "Q6764", Hex(objBox.Id), "S3001", objBox.Name);
            if (p_iPageSize == 32768 && bPublic)
                WriteStore(objWriter, "", p_arrMailboxes);
            else if (p_iPageSize == 32768)
                foreach (MailboxSpec objBox in p_arrMailboxes)
                    WriteStore(objWriter, "-" + objBox.Id, objBox);
            else
                WriteStore(objWriter, null, p_arrMailboxes);
            objWriter.Write(p_strPath);
            objWriter.WriteLog(LogPath(p_strPath), t => t.Name == "Msg" || t.Name == "1-23");
        }

        /// <summary>
        /// The transaction log beside a database, which holds its messages and attachments again.
        /// </summary>
        internal static string LogPath(string p_strPath)
        {
            return Path.Combine(Path.GetDirectoryName(Path.GetFullPath(p_strPath)), "E00000001.log");
        }

        /// <summary>
        /// The folder, view, message and attachment tables of the mailboxes; with a suffix, the
        /// 2010 tables of one mailbox; with an empty suffix, those of a 2010 public store.
        /// </summary>
        private static void WriteStore(EseWriter p_objWriter, string p_strSuffix, params MailboxSpec[] p_arrMailboxes)
        {
            bool b2010 = p_strSuffix != null, bPublic = p_strSuffix == "";
            EseTable objFolders = p_objWriter.Table("Folders" + p_strSuffix).Column(1, "Q6748", ColType.Binary, 8).Column(2, "Q6749", ColType.Binary, 8)
                .Column(3, "Q6764", ColType.Binary, 8).Column(128, "S3001", ColType.Text).Column(129, "S3613", ColType.Text);
            List<Tuple<FolderSpec, ItemSpec>> lstItems = new List<Tuple<FolderSpec, ItemSpec>>();
            List<Tuple<FolderSpec, string>> lstFolders = new List<Tuple<FolderSpec, string>>();
            foreach (MailboxSpec objBox in p_arrMailboxes)
                Collect(objBox.Folders, objBox.Id, objBox.Id, lstFolders);
            EseTable objView = null;
            foreach (Tuple<FolderSpec, string> objEntry in lstFolders.OrderBy(e => e.Item1.Id))
            {
                FolderSpec objFolder = objEntry.Item1;
                string[] arrParentAndBox = objEntry.Item2.Split('/');
                objFolders.Add(Key(objFolder.Id), "Q6748", Hex(objFolder.Id), "Q6749", Hex(arrParentAndBox[0]), "Q6764", Hex(arrParentAndBox[1]),
                    "S3001", objFolder.Name, "S3613", objFolder.ContainerClass);
                if (objView == null || !b2010 || bPublic)
                    objView = p_objWriter.Table(b2010 ? "MsgHeader" + (bPublic ? "-" + objFolder.Id : p_strSuffix) : ViewTableName(objFolder.Id)).Column(1, "Q6748", ColType.Binary, 8)
                        .Column(2, "N67b0", ColType.Binary, 8).Column(128, "S1a", ColType.Text).Column(129, "Se1d", ColType.Text);
                foreach (ItemSpec objItem in objFolder.Items)
                {
                    objView.Add(Key(objItem.Id), "Q6748", Hex(objFolder.Id), "N67b0", Hex(objItem.Id), "S1a", objItem.MessageClass, "Se1d", objItem.Subject);
                    lstItems.Add(Tuple.Create(objFolder, objItem));
                }
            }
            foreach (IGrouping<FolderSpec, Tuple<FolderSpec, ItemSpec>> objGroup in lstItems.GroupBy(t => bPublic ? t.Item1 : null))
                WriteMessages(p_objWriter, b2010 ? "Body" + (bPublic ? "-" + objGroup.Key.Id : p_strSuffix) : "Msg", objGroup.ToList());
        }

        /// <summary>
        /// The message table of the items with their attachments and embedded messages: before
        /// 2010 the attachments go in the table 1-23, in 2010 in the Body- table itself.
        /// </summary>
        private static void WriteMessages(EseWriter p_objWriter, string p_strTable, List<Tuple<FolderSpec, ItemSpec>> p_lstItems)
        {
            bool b2010 = p_strTable != "Msg";
            EseTable objMsg = p_objWriter.Table(p_strTable).Column(1, "N67b0", ColType.Binary, 8).Column(2, "L3fde", ColType.Long)
                .Column(128, "S70", ColType.Text);
            IEnumerable<string> lstAttachColumns = b2010 ? new[] { "N67b3", "L3705", "Q674a", "S3001", "S3703", "N3701" } : new[] { "N67b3" };
            List<string> lstNames = p_lstItems.SelectMany(t => t.Item2.Columns.Keys).Concat(lstAttachColumns).Distinct().OrderBy(n => n, StringComparer.Ordinal).ToList();
            for (int i = 0; i < lstNames.Count; i++)
                objMsg.Column(256 + i, lstNames[i], TypeOf(lstNames[i]));
            EseTable objAttach = b2010 ? objMsg : p_objWriter.Table("1-23").Column(1, "Q3f88", ColType.Binary, 8).Column(2, "L3705", ColType.Long)
                .Column(3, "N67b0", ColType.Binary, 8).Column(128, "S3704", ColType.Text).Column(129, "S3703", ColType.Text).Column(256, "N3701", ColType.LongBinary);
            p_lstItems.AddRange(p_lstItems.SelectMany(t => t.Item2.Attachments).Where(a => a.Embedded != null).Select(a => Tuple.Create((FolderSpec)null, a.Embedded)).ToList());
            foreach (Tuple<FolderSpec, ItemSpec> objEntry in p_lstItems)
            {
                ItemSpec objItem = objEntry.Item2;
                EseRecord objRecord = objMsg.Add(MsgKey(objItem.Id, b2010), "N67b0", Hex(objItem.Id), "L3fde", 65001, "S70", objItem.Subject);
                foreach (KeyValuePair<string, object> objColumn in objItem.Columns)
                    objRecord.Values[objColumn.Key] = objColumn.Value;
                if (objItem.Attachments.Count > 0)
                {
                    byte[] btList = new byte[12 * objItem.Attachments.Count];
                    for (int i = 0; i < objItem.Attachments.Count; i++)
                    {
                        AttachmentSpec objAttachment = objItem.Attachments[i];
                        Hex(objAttachment.Id).CopyTo(btList, 12 * i);
                        EseRecord objAttachRecord = objAttach.Add(MsgKey(objAttachment.Id, b2010), b2010 ? "Q674a" : "Q3f88", Hex(objAttachment.Id), "L3705", 1,
                            b2010 ? "S3001" : "S3704", objAttachment.FileName, "S3703", Path.GetExtension(objAttachment.FileName), "N3701", objAttachment.Data);
                        if (objAttachment.Embedded != null)
                        {
                            objAttachRecord.Values["L3705"] = 5;
                            objAttachRecord.Values["N67b0"] = Hex(objAttachment.Embedded.Id);
                        }
                    }
                    objRecord.Values["N67b3"] = btList;
                }
            }
        }

        /// <summary>
        /// The 2013 tables of the mailbox with the given number: Folder_, Message_ (an item's
        /// columns become entries of its PropertyBlob, named properties under numbers that
        /// ExtendedPropertyNameMapping_ maps), Attachment_ (which also holds embedded messages)
        /// and ExtendedPropertyNameMapping_.
        /// </summary>
        private static void WriteStore2013(EseWriter p_objWriter, string p_strNumber, MailboxSpec p_objBox)
        {
            EseTable objFolders = p_objWriter.Table("Folder_" + p_strNumber).Column(1, "FolderId", ColType.Binary, 8).Column(2, "ParentFolderId", ColType.Binary, 8)
                .Column(128, "DisplayName", ColType.Text).Column(129, "ContainerClass", ColType.Text);
            EseTable objMsg = ItemColumns(p_objWriter.Table("Message_" + p_strNumber).Column(1, "MessageDocumentId", ColType.Long).Column(2, "FolderId", ColType.Binary, 8)
                .Column(3, "MessageId", ColType.Binary, 8));
            EseTable objAttach = ItemColumns(p_objWriter.Table("Attachment_" + p_strNumber).Column(1, "Inid", ColType.Long).Column(2, "AttachmentMethod", ColType.Long)
                .Column(3, "IsEmbeddedMessage", ColType.Bit).Column(256, "Name", ColType.LongText).Column(257, "Content", ColType.LongBinary));
            EseTable objMapping = p_objWriter.Table("ExtendedPropertyNameMapping_" + p_strNumber).Column(1, "PropNumber", ColType.Long).Column(2, "PropDispId", ColType.Long);
            List<Tuple<FolderSpec, string>> lstFolders = new List<Tuple<FolderSpec, string>>();
            Collect(p_objBox.Folders, new string('0', 16), p_objBox.Id, lstFolders);
            List<int> lstNamed = new List<int>();
            int iDocument = 0, iAttachment = 0;
            foreach (Tuple<FolderSpec, string> objEntry in lstFolders)
            {
                objFolders.Add(Key(objEntry.Item1.Id), "FolderId", Hex(objEntry.Item1.Id), "ParentFolderId", Hex(objEntry.Item2.Split('/')[0]),
                    "DisplayName", objEntry.Item1.Name, "ContainerClass", objEntry.Item1.ContainerClass);
                foreach (ItemSpec objItem in objEntry.Item1.Items)
                {
                    iDocument++;
                    WriteItem2013(objMsg.Add(Hex("7F80" + iDocument.ToString("X6")), "MessageDocumentId", iDocument, "FolderId", Hex(objEntry.Item1.Id), "MessageId", Hex(objItem.Id)),
                        objItem, objAttach, lstNamed, ref iAttachment);
                }
            }
            for (int i = 0; i < lstNamed.Count; i++)
                objMapping.Add(Hex("7F" + (0x8000 + i).ToString("X8")), "PropNumber", 0x8000 + i, "PropDispId", lstNamed[i]);
        }

        /// <summary>
        /// The columns of an item that the Message_ table and an embedded message's Attachment_
        /// row share.
        /// </summary>
        private static EseTable ItemColumns(EseTable p_objTable)
        {
            return p_objTable.Column(4, "CodePage", ColType.Long).Column(5, "BodyType", ColType.Long).Column(258, "MessageClass", ColType.LongText)
                .Column(259, "PropertyBlob", ColType.LongBinary).Column(260, "NativeBody", ColType.LongBinary).Column(261, "DisplayTo", ColType.LongText)
                .Column(262, "SubobjectsBlob", ColType.LongBinary).Column(263, "RecipientList", ColType.LongBinary);
        }

        /// <summary>
        /// Fills an item's 2013 row and adds its attachments to Attachment_: a file, or an
        /// embedded message (method 5) whose SubobjectsBlob names the Attachment_ row that holds
        /// the message.
        /// </summary>
        private static void WriteItem2013(EseRecord p_objRecord, ItemSpec p_objItem, EseTable p_objAttach, List<int> p_lstNamed, ref int p_iAttachment)
        {
            p_objRecord.Values["CodePage"] = 65001;
            p_objRecord.Values["MessageClass"] = p_objItem.MessageClass;
            p_objRecord.Values["PropertyBlob"] = PropertyBlob(p_objItem, p_lstNamed);
            p_objRecord.Values["BodyType"] = 3;
            object objValue;
            if (p_objItem.Columns.TryGetValue("S1000", out objValue) || p_objItem.Columns.TryGetValue("N1013", out objValue))
                p_objRecord.Values["NativeBody"] = objValue is string ? Encoding.Unicode.GetBytes((string)objValue) : objValue;
            if (p_objItem.Columns.TryGetValue("N67b4", out objValue))
            {
                List<Tuple<int, string, string>> lstRecipients = ReadRecipients((byte[])objValue);
                p_objRecord.Values["DisplayTo"] = string.Join(";", lstRecipients.Where(r => r.Item1 == 1).Select(r => r.Item3));
                p_objRecord.Values["RecipientList"] = RecipientList2013(lstRecipients);
            }
            if (p_objItem.Attachments.Count == 0)
                return;
            List<int> lstInids = new List<int>();
            foreach (AttachmentSpec objAttachment in p_objItem.Attachments)
            {
                p_iAttachment++;
                lstInids.Add(p_iAttachment);
                EseRecord objRow = p_objAttach.Add(Hex("7F80" + p_iAttachment.ToString("X14")), "Inid", p_iAttachment, "AttachmentMethod", 1, "Name", objAttachment.FileName,
                    "Content", objAttachment.Data);
                if (objAttachment.Embedded == null)
                    continue;
                objRow.Values["AttachmentMethod"] = 5;
                p_iAttachment++;
                objRow.Values["SubobjectsBlob"] = Subobjects(new List<int> { p_iAttachment });
                WriteItem2013(p_objAttach.Add(Hex("7F80" + p_iAttachment.ToString("X14")), "Inid", p_iAttachment, "IsEmbeddedMessage", true), objAttachment.Embedded,
                    p_objAttach, p_lstNamed, ref p_iAttachment);
            }
            p_objRecord.Values["SubobjectsBlob"] = Subobjects(lstInids);
        }

        /// <summary>
        /// A SubobjectsBlob of the Attachment_ rows with the given Inids: the count in its third
        /// byte, the marker 0x18, then per row 0x21 (an id of one byte), the Inid and two bytes.
        /// </summary>
        private static byte[] Subobjects(List<int> p_lstInids)
        {
            return new byte[] { 0, 0, (byte)p_lstInids.Count, 0x18 }.Concat(p_lstInids.SelectMany(i => new byte[] { 0x21, (byte)i, 0, 0 })).ToArray();
        }

        /// <summary>
        /// A recipient list as the 2013 column RecipientList keeps it: 0xD1, the count, then per
        /// recipient 0x21 (a length of one byte), the length and a record. A record has six
        /// bytes, its entry count, entries of kind, tag and value (the recipient type 0x0C15
        /// inline, the name 0x3001 and the address 0x39FE at an offset), then the UTF-8 values,
        /// each after a type byte and its length.
        /// </summary>
        private static byte[] RecipientList2013(List<Tuple<int, string, string>> p_lstRecipients)
        {
            MemoryStream objList = new MemoryStream();
            objList.Write(new byte[] { 0xD1, (byte)p_lstRecipients.Count });
            foreach (Tuple<int, string, string> objRecipient in p_lstRecipients)
            {
                byte[] btName = Encoding.UTF8.GetBytes(objRecipient.Item2), btAddress = Encoding.UTF8.GetBytes(objRecipient.Item3);
                BinaryWriter objRecord = new BinaryWriter(new MemoryStream());
                objRecord.Write(new byte[6]);
                objRecord.Write((ushort)3);
                foreach (int[] arrEntry in new[] { new[] { 0x1818, 0x0C15, objRecipient.Item1 }, new[] { 0x4848, 0x3001, 32 }, new[] { 0x4848, 0x39FE, 34 + btName.Length } })
                {
                    objRecord.Write((ushort)arrEntry[0]);
                    objRecord.Write((ushort)arrEntry[1]);
                    objRecord.Write(arrEntry[2]);
                }
                objRecord.Write(new byte[] { 0x41, (byte)btName.Length });
                objRecord.Write(btName);
                objRecord.Write(new byte[] { 0x41, (byte)btAddress.Length });
                objRecord.Write(btAddress);
                byte[] btRecord = ((MemoryStream)objRecord.BaseStream).ToArray();
                objList.Write(new byte[] { 0x21, (byte)btRecord.Length });
                objList.Write(btRecord);
            }
            return objList.ToArray();
        }

        /// <summary>
        /// An item's PropertyBlob: six bytes, the entry count, entries of type, tag and value,
        /// then the values that do not fit in an entry. Text (S…) is a UTF-16 record, a date
        /// (T…) a FILETIME after a byte, binary data (N…) a record with a two-byte length, a
        /// list of text (M…) 0xC9 and its count, here none; a number (L…) stays in its entry. A
        /// tag of 0x8000 and up is a named property: its entry takes the number under which the
        /// mapping table files it.
        /// </summary>
        private static byte[] PropertyBlob(ItemSpec p_objItem, List<int> p_lstNamed)
        {
            List<KeyValuePair<string, object>> lstColumns = p_objItem.Columns.Where(c => "STLNM".IndexOf(c.Key[0]) >= 0 && !c.Key.StartsWith("N67b4"))
                .Prepend(new KeyValuePair<string, object>("S37", p_objItem.Subject)).ToList();
            MemoryStream objData = new MemoryStream();
            BinaryWriter objEntries = new BinaryWriter(new MemoryStream());
            int iDataStart = 8 + 8 * lstColumns.Count;
            foreach (KeyValuePair<string, object> objColumn in lstColumns)
            {
                int iTag = Convert.ToInt32(objColumn.Key.Substring(1), 16);
                if (iTag >= 0x8000)
                {
                    if (!p_lstNamed.Contains(iTag))
                        p_lstNamed.Add(iTag);
                    iTag = 0x8000 + p_lstNamed.IndexOf(iTag);
                }
                int iValue = iDataStart + (int)objData.Length;
                switch (objColumn.Key[0])
                {
                    case 'L':
                        iValue = Convert.ToInt32(objColumn.Value);
                        break;
                    case 'T':
                        objData.WriteByte(0);
                        objData.Write(BitConverter.GetBytes(Convert.ToInt64(objColumn.Value)));
                        break;
                    case 'S':
                        byte[] btText = Encoding.Unicode.GetBytes((string)objColumn.Value);
                        objData.WriteByte(0x49);
                        objData.WriteByte((byte)btText.Length);
                        objData.Write(btText);
                        break;
                    case 'M':
                        objData.Write(new byte[] { 0xC9, 0 });
                        break;
                    default:
                        byte[] btBinary = (byte[])objColumn.Value;
                        objData.WriteByte(0x4B);
                        objData.Write(BitConverter.GetBytes((short)btBinary.Length));
                        objData.Write(btBinary);
                        break;
                }
                objEntries.Write((ushort)("L".Contains(objColumn.Key[0]) ? 0x1818 : objColumn.Key[0] == 'T' ? 0x3838 : objColumn.Key[0] == 'M' ? 0xC8C8 : 0x4848));
                objEntries.Write((ushort)iTag);
                objEntries.Write(iValue);
            }
            return new byte[6].Concat(BitConverter.GetBytes((ushort)lstColumns.Count)).Concat(((MemoryStream)objEntries.BaseStream).ToArray())
                .Concat(objData.ToArray()).ToArray();
        }

        private static void Collect(List<FolderSpec> p_lstFolders, string p_strParent, string p_strBox, List<Tuple<FolderSpec, string>> p_lstOut)
        {
            foreach (FolderSpec objFolder in p_lstFolders)
            {
                p_lstOut.Add(Tuple.Create(objFolder, p_strParent + "/" + p_strBox));
                Collect(objFolder.Folders, objFolder.Id, p_strBox, p_lstOut);
            }
        }

        /// <summary>
        /// The name the reader gives a folder's view table: the first id byte, then the last six,
        /// both in hex without leading zeros ("0100000000001234" gives "1-1234").
        /// </summary>
        private static string ViewTableName(string p_strFolderId)
        {
            return Convert.ToUInt64(p_strFolderId.Substring(0, 2), 16).ToString("x") + "-" + Convert.ToUInt64(p_strFolderId.Substring(4), 16).ToString("X");
        }

        private static int TypeOf(string p_strName)
        {
            switch (p_strName[0])
            {
                case 'S': return ColType.LongText;
                case 'T': return ColType.Currency;
                case 'L': return ColType.Long;
                case 'B': return ColType.Bit;
                default: return ColType.LongBinary;
            }
        }

        private static byte[] Hex(string p_strHex)
        {
            return Convert.FromHexString(p_strHex);
        }

        private static byte[] Key(string p_strId)
        {
            return Hex("7F" + p_strId);
        }

        /// <summary>
        /// The key of a message or attachment record: 7F, the id, and 08 before 2010.
        /// </summary>
        private static byte[] MsgKey(string p_strId, bool p_b2010)
        {
            return Hex("7F" + p_strId + (p_b2010 ? "" : "08"));
        }

        /// <summary>
        /// A recipient list as the Msg column N67b4 keeps it: count, then per recipient its kind
        /// (1 To, 2 CC, 3 BCC) and UTF-16 name and address.
        /// </summary>
        internal static byte[] Recipients(params Tuple<int, string, string>[] p_arrRecipients)
        {
            MemoryStream objStream = new MemoryStream();
            BinaryWriter objWriter = new BinaryWriter(objStream);
            objWriter.Write((short)p_arrRecipients.Length);
            objWriter.Write((short)0);
            objWriter.Write((short)0);
            foreach (Tuple<int, string, string> objRecipient in p_arrRecipients)
            {
                byte[] btPayload = Encoding.Unicode.GetBytes(objRecipient.Item2 + "\0" + objRecipient.Item3 + "\0\0");
                objWriter.Write((byte)objRecipient.Item1);
                objWriter.Write((short)0);
                objWriter.Write((short)(btPayload.Length + 4));
                objWriter.Write(new byte[] { 0xD1, 0, 0, 0 });
                objWriter.Write(btPayload);
            }
            return objStream.ToArray();
        }

        /// <summary>
        /// The kind, name and address of each recipient of a list that Recipients wrote.
        /// </summary>
        private static List<Tuple<int, string, string>> ReadRecipients(byte[] p_btRecipients)
        {
            List<Tuple<int, string, string>> lstRecipients = new List<Tuple<int, string, string>>();
            for (int i = 6; i < p_btRecipients.Length; )
            {
                int iLength = BitConverter.ToInt16(p_btRecipients, i + 3);
                string[] arrNameAddress = Encoding.Unicode.GetString(p_btRecipients, i + 9, iLength - 4).Split('\0');
                lstRecipients.Add(Tuple.Create((int)p_btRecipients[i], arrNameAddress[0], arrNameAddress[1]));
                i += 5 + iLength;
            }
            return lstRecipients;
        }

        /// <summary>
        /// Text as compressed RTF keeps it: the 16-byte header (sizes, "LZFu", CRC 0), then the
        /// text as literals, eight after each flag byte of zeros.
        /// </summary>
        internal static byte[] Lzfu(string p_strText)
        {
            byte[] btText = Encoding.ASCII.GetBytes(p_strText);
            byte[] btBody = btText.Chunk(8).SelectMany(c => c.Prepend((byte)0)).ToArray();
            return BitConverter.GetBytes(btBody.Length + 12).Concat(BitConverter.GetBytes(btText.Length)).Concat(Encoding.ASCII.GetBytes("LZFu"))
                .Concat(new byte[4]).Concat(btBody).ToArray();
        }

        /// <summary>
        /// A sender as the Msg column N67b6 keeps it: the name and the address, each after its
        /// length.
        /// </summary>
        internal static byte[] Sender(string p_strName, string p_strAddress)
        {
            byte[] btName = Encoding.ASCII.GetBytes(p_strName), btAddress = Encoding.ASCII.GetBytes(p_strAddress);
            return new byte[4].Concat(new[] { (byte)(btName.Length + 1) }).Concat(btName).Concat(new byte[] { 0, (byte)btAddress.Length })
                .Concat(btAddress).ToArray();
        }
    }
}
