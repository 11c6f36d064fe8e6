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
    /// attachments) named with the mailbox id.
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
            EseTable objMailbox = p_arrMailboxes.Any(m => m.Name == null) ? new EseTable()
                : objWriter.Table("Mailbox").Column(1, "Q6764", ColType.Binary, 8).Column(128, "S3001", ColType.Text);
            foreach (MailboxSpec objBox in p_arrMailboxes)
                objMailbox.Add(Key(objBox.Id), "Q6764", Hex(objBox.Id), "S3001", objBox.Name);
            if (p_iPageSize == 32768)
                foreach (MailboxSpec objBox in p_arrMailboxes)
                    WriteStore(objWriter, "-" + objBox.Id, objBox);
            else
                WriteStore(objWriter, null, p_arrMailboxes);
            objWriter.Write(p_strPath);
        }

        /// <summary>
        /// The folder, view, message and attachment tables of the mailboxes; with a suffix, the
        /// 2010 tables of one mailbox.
        /// </summary>
        private static void WriteStore(EseWriter p_objWriter, string p_strSuffix, params MailboxSpec[] p_arrMailboxes)
        {
            bool b2010 = p_strSuffix != null;
            EseTable objFolders = p_objWriter.Table("Folders" + p_strSuffix).Column(1, "Q6748", ColType.Binary, 8).Column(2, "Q6749", ColType.Binary, 8)
                .Column(3, "Q6764", ColType.Binary, 8).Column(128, "S3001", ColType.Text).Column(129, "S3613", ColType.Text);
            List<Tuple<FolderSpec, ItemSpec>> lstItems = new List<Tuple<FolderSpec, ItemSpec>>();
            List<Tuple<FolderSpec, string>> lstFolders = new List<Tuple<FolderSpec, string>>();
            foreach (MailboxSpec objBox in p_arrMailboxes)
                Collect(objBox.Folders, objBox.Id, objBox.Id, lstFolders);
            EseTable objView = null;
            foreach (Tuple<FolderSpec, string> objEntry in lstFolders)
            {
                FolderSpec objFolder = objEntry.Item1;
                string[] arrParentAndBox = objEntry.Item2.Split('/');
                objFolders.Add(Key(objFolder.Id), "Q6748", Hex(objFolder.Id), "Q6749", Hex(arrParentAndBox[0]), "Q6764", Hex(arrParentAndBox[1]),
                    "S3001", objFolder.Name, "S3613", objFolder.ContainerClass);
                if (objView == null || !b2010)
                    objView = p_objWriter.Table(b2010 ? "MsgHeader" + p_strSuffix : ViewTableName(objFolder.Id)).Column(1, "Q6748", ColType.Binary, 8)
                        .Column(2, "N67b0", ColType.Binary, 8).Column(128, "S1a", ColType.Text).Column(129, "Se1d", ColType.Text);
                foreach (ItemSpec objItem in objFolder.Items)
                {
                    objView.Add(Key(objItem.Id), "Q6748", Hex(objFolder.Id), "N67b0", Hex(objItem.Id), "S1a", objItem.MessageClass, "Se1d", objItem.Subject);
                    lstItems.Add(Tuple.Create(objFolder, objItem));
                }
            }
            EseTable objMsg = p_objWriter.Table(b2010 ? "Body" + p_strSuffix : "Msg").Column(1, "N67b0", ColType.Binary, 8).Column(2, "L3fde", ColType.Long)
                .Column(128, "S70", ColType.Text);
            IEnumerable<string> lstAttachColumns = b2010 ? new[] { "N67b3", "L3705", "Q674a", "S3001", "S3703", "N3701" } : new[] { "N67b3" };
            List<string> lstNames = lstItems.SelectMany(t => t.Item2.Columns.Keys).Concat(lstAttachColumns).Distinct().OrderBy(n => n, StringComparer.Ordinal).ToList();
            for (int i = 0; i < lstNames.Count; i++)
                objMsg.Column(256 + i, lstNames[i], TypeOf(lstNames[i]));
            EseTable objAttach = b2010 ? objMsg : p_objWriter.Table("1-23").Column(1, "Q3f88", ColType.Binary, 8).Column(2, "L3705", ColType.Long)
                .Column(3, "N67b0", ColType.Binary, 8).Column(128, "S3704", ColType.Text).Column(129, "S3703", ColType.Text).Column(256, "N3701", ColType.LongBinary);
            lstItems.AddRange(lstItems.SelectMany(t => t.Item2.Attachments).Where(a => a.Embedded != null).Select(a => Tuple.Create((FolderSpec)null, a.Embedded)).ToList());
            foreach (Tuple<FolderSpec, ItemSpec> objEntry in lstItems)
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
