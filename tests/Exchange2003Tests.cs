using System.IO;
using System.Linq;
using System.Text;
using TORTEZA.MailExaminerCommon;
using TORTEZA.SysMessagingItems;
using Xunit;

namespace EdbEngine.Tests
{
    public class Exchange2003Tests
    {
        /// <summary>
        /// Exchange 2003 keeps message bodies in the STM file; the Msg row's F6659 column points
        /// at the message's fragments there (total size, fragment count, then per fragment its
        /// end and its offset).
        /// </summary>
        [Fact]
        public void MailComesFromTheStreamingFile()
        {
            byte[] btEml = Encoding.ASCII.GetBytes("From: Eve <eve@example.com>\r\nTo: bob@example.com\r\nSubject: Streamed\r\n"
                + "Date: Mon, 06 May 2024 07:08:09 +0000\r\nMIME-Version: 1.0\r\nContent-Type: text/plain\r\n\r\nStreamed body\r\n");
            EngineRun objRun = new EngineRun(p_strPath =>
            {
                MailboxSpec objBox = SampleMailbox.Build();
                objBox.Folders[0].Folders[0].Items[0].Columns["F6659"] = new ulong[] { (ulong)btEml.Length, 1, 0, (ulong)btEml.Length, 4096, 0 }
                    .SelectMany(v => System.BitConverter.GetBytes(v)).ToArray();
                MailboxDatabase.Write(p_strPath, 11, 4096, objBox);
            });
            string strStm = Path.ChangeExtension(objRun.EdbPath, ".stm");
            File.WriteAllBytes(strStm, new byte[4096].Concat(btEml).ToArray());
            EDBCreateParam objParams = new EDBCreateParam { m_strSourcePath = objRun.EdbPath, m_strDestinationPath = objRun.DestPath, m_strFileType = "2003", m_stmFilePath = strStm };

            objRun.Open((IEDBEngine)new EDBFactory().CreateInstance(objParams, "LICENSE_KEY_PLACEHOLDER"));
            Assert.True(objRun.Engine.Scan(new ScanParams { m_objScanType = ScanType.AdvanceScan }));
            objRun.Engine.GetFolderItems(objRun.FolderId(SampleMailbox.InboxId));

            Mail objMail = Assert.Single(objRun.Of<Mail>());
            Assert.Equal("Streamed body", objMail.Body.Trim());
            Assert.Equal("eve@example.com", objMail.SenderEmailAddress);
        }
    }
}
