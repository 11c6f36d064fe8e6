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
        /// Given the STM file, Exchange 2003 takes a mail from it: the Msg row's F6659 column
        /// points at the message's fragments there. Its attachments come with ids that GetAttachment
        /// takes back.
        /// </summary>
        [Fact]
        public void MailAndItsAttachmentsComeFromTheStreamingFile()
        {
            EngineRun objRun = new EngineRun(null, "2003");
            EDBCreateParam objParams = new EDBCreateParam { m_strSourcePath = objRun.EdbPath, m_strDestinationPath = objRun.DestPath, m_strFileType = "2003",
                m_stmFilePath = Path.ChangeExtension(objRun.EdbPath, ".stm") };

            objRun.Open((IEDBEngine)new EDBFactory().CreateInstance(objParams, EngineRun.Key2003));
            Assert.True(objRun.Engine.Scan(new ScanParams()));
            objRun.Engine.GetFolderItems(objRun.FolderId(SampleMailbox.InboxId));

            Mail objMail = Assert.Single(objRun.Of<Mail>());
            Assert.Equal("Streamed figures", objMail.Body.Trim());
            Assert.Equal("alice@example.com", objMail.SenderEmailAddress);
            Attachment objAttachment = Assert.Single(objRun.Of<Attachment>());
            Assert.Equal(("q2.txt", "revenue 43"), (objAttachment.FileName, Encoding.ASCII.GetString(objAttachment.AsArray).Trim()));
            Assert.Equal("revenue 43", Encoding.ASCII.GetString(objRun.Engine.GetAttachment(objAttachment.Attachment_ID).AsArray).Trim());
        }
    }
}
