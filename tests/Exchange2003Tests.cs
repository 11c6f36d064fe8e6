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
        /// points at the message's fragments there. Its attachments come with ids that the 2003
        /// engine's GetAttachment takes back.
        /// </summary>
        /// <remarks>The engines of 2007 and 2010 find the STM file beside the database by
        /// themselves.</remarks>
        [Theory]
        [InlineData("2003")]
        [InlineData("2007")]
        [InlineData("2010")]
        public void MailAndItsAttachmentsComeFromTheStreamingFile(string p_strVersion)
        {
            EngineRun objRun = new EngineRun(p => SampleMailbox.WriteStreamed(p, p_strVersion), p_strVersion);
            EDBCreateParam objParams = new EDBCreateParam { m_strSourcePath = objRun.EdbPath, m_strDestinationPath = objRun.DestPath, m_strFileType = p_strVersion,
                m_stmFilePath = Path.ChangeExtension(objRun.EdbPath, ".stm") };

            objRun.Open((IEDBEngine)new EDBFactory().CreateInstance(objParams, objRun.VersionKey));
            Assert.True(objRun.Engine.Scan(new ScanParams()));
            objRun.Engine.GetFolderItems(objRun.FolderId(SampleMailbox.InboxId));

            Mail objMail = Assert.Single(objRun.Of<Mail>());
            Assert.Equal("Streamed figures", objMail.Body.Trim());
            Assert.Equal("alice@example.com", objMail.SenderEmailAddress);
            Attachment objAttachment = Assert.Single(objRun.Of<Attachment>());
            Assert.Equal(("q2.txt", "revenue 43"), (objAttachment.FileName, Encoding.ASCII.GetString(objAttachment.AsArray).Trim()));
            if (p_strVersion == "2003")
                Assert.Equal("revenue 43", Encoding.ASCII.GetString(objRun.Engine.GetAttachment(objAttachment.Attachment_ID).AsArray).Trim());
        }
    }
}
