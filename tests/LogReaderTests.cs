/*
 * Tests the transaction-log readers by building a sample database run with EngineRun, opening a
 * reader through EdbLogFactory with the key for that version, and checking what the reader
 * reports. Open hooks a shared list to the reader's mailbox, folder and mail events, and the tests
 * pick those events out by type. A reader reports the mailbox, then its folders, then a folder's
 * mails, and each step needs an id from the step before. Scan, or loading a saved session, has to
 * come before any listing.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using EdbLogReader;
using TORTEZA.MailExaminerCommon;
using TORTEZA.Reader.Reader2;
using TORTEZA.SysMessagingItems;
using Xunit;

namespace EdbEngine.Tests
{
    /// <summary>
    /// The transaction-log readers on the log that the generator writes beside the sample
    /// database: EdbLog2003 for a 2007 database, EdbLog2013 for a 2013 database.
    /// </summary>
    public class LogReaderTests
    {
        /// <summary>
        /// Key for every version except "2013". Giving it to a 2013 reader, or EngineRun.Key to a
        /// 2007 reader, makes the factory return null.
        /// </summary>
        private const string Key2003 = "{READER-ACCESS-KEY-PLACEHOLDER}";

        private static string KeyOf(string p_strVersion)
        {
            // Any string other than "2013", including "" and "2005", gets Key2003.
            return p_strVersion == "2013" ? EngineRun.Key : Key2003;
        }

        private static IReader2 Open(IReader2 p_objReader, List<object> p_lstEvents)
        {
            // The list's Add is hooked to all three events, so everything the reader raises lands
            // in one list in the order it was raised. The same reader is returned so the call can
            // wrap its creation.
            p_objReader.eGetMailbox += p_lstEvents.Add;
            p_objReader.eGetFolder += p_lstEvents.Add;
            p_objReader.eGetMail += p_lstEvents.Add;
            return p_objReader;
        }

        [Theory]
        [InlineData("2007")]
        [InlineData("2013")]
        public void ScanFilesTheLoggedMailsByYearAndMonth(string p_strVersion)
        {
            EngineRun objRun = new EngineRun(null, p_strVersion);
            List<object> lstEvents = new List<object>();
            IReader2 objReader = Open(new EdbLogFactory().CreateInstance(objRun.EdbPath, objRun.DestPath, p_strVersion, KeyOf(p_strVersion)) as IReader2, lstEvents);

            Assert.True(objReader.Scan(new ScanParams()));
            Assert.Equal("YearWise", Assert.Single(lstEvents.OfType<Mailbox>()).m_strMailboxName);
            List<Folder> lstFolders = lstEvents.OfType<Folder>().ToList();
            // Month folder names follow the current culture, so the expected name for May is built
            // the same way and not written out.
            string strMonth = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(5);
            // Take(3) checks only the leading folders: the "All" folder, then the year, then
            // year\month. Any later folders are ignored.
            Assert.Equal(new[] { "All", "2024", "2024\\" + strMonth }, lstFolders.Select(f => f.m_folderPath).Take(3));
            // Cleared so that the next check sees only the mails that GetFolderItems raises.
            lstEvents.Clear();
            objReader.GetFolderItems(new GetParams(), lstFolders[2].m_objFolderID);

            Mail objMail = Assert.Single(lstEvents.OfType<Mail>());
            Assert.Equal("Quarterly report", objMail.Subject);
            // Fetching the mail again by its id must give the same subject as the listed copy.
            Assert.Equal("Quarterly report", objReader.GetMail(new GetParams(), objMail.m_objMailID).Subject);
            Attachment objAttachment = objMail.Attachments.Cast<Attachment>().First();
            Assert.Equal("report.txt", objReader.GetAttachment(objAttachment.Attachment_ID).FileName);
        }

        [Fact]
        public void ScanWithoutSubscribersFilesTheMailsForLaterListing()
        {
            EngineRun objRun = new EngineRun();
            List<object> lstEvents = new List<object>();
            IReader2 objReader = new EdbLogFactory().CreateInstance(objRun.EdbPath, objRun.DestPath, "2007", Key2003) as IReader2;

            // No handlers are hooked during this Scan. The mails must still be kept so that the
            // listing calls below can raise them later.
            Assert.True(objReader.Scan(new ScanParams()));
            Open(objReader, lstEvents).GetAllMailBoxes();
            objReader.GetAllFolders(Assert.Single(lstEvents.OfType<Mailbox>()).m_objMailboxID);
            objReader.GetFolderItems(new GetParams(), lstEvents.OfType<Folder>().Single(f => f.m_folderPath == "2024\\" + System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(5)).m_objFolderID);

            Assert.Equal("Quarterly report", Assert.Single(lstEvents.OfType<Mail>()).Subject);
        }

        [Theory]
        [InlineData("2007", typeof(EdbLog2003))]
        [InlineData("2013", typeof(EdbLog2013))]
        public void OpensByTypeOrHeaderAndRefusesBadInput(string p_strVersion, System.Type p_objReaderType)
        {
            EngineRun objRun = new EngineRun(null, p_strVersion);
            EdbLogFactory objFactory = new EdbLogFactory();
            CreateParam objParams = new CreateParam { m_strSourcePath = objRun.EdbPath, m_strDestinationPath = objRun.DestPath };

            // The same reader type comes back whether the version is named, left out through
            // CreateParam, or given as "".
            Assert.IsType(p_objReaderType, objFactory.CreateInstance(objRun.EdbPath, objRun.DestPath, p_strVersion, KeyOf(p_strVersion)));
            Assert.IsType(p_objReaderType, objFactory.CreateInstance(objParams, KeyOf(p_strVersion)));
            Assert.IsType(p_objReaderType, objFactory.CreateInstance(objRun.EdbPath, objRun.DestPath, "", KeyOf(p_strVersion)));
            // The other version's key is refused and the factory returns null.
            Assert.Null(objFactory.CreateInstance(objRun.EdbPath, objRun.DestPath, p_strVersion, p_strVersion == "2013" ? Key2003 : EngineRun.Key));
            Assert.Null(objFactory.CreateInstance(objRun.EdbPath, objRun.DestPath, "2005", KeyOf(p_strVersion)));
            // Without the log file the factory still returns a reader from CreateParam, but its
            // Scan returns false.
            File.Delete(MailboxDatabase.LogPath(objRun.EdbPath));
            Assert.False(objFactory.CreateInstance(objParams, KeyOf(p_strVersion)).Scan(new ScanParams()));
        }

        [Theory]
        [InlineData("2007")]
        [InlineData("2013")]
        public void SavedSessionResumesWithTheFiledMails(string p_strVersion)
        {
            EngineRun objRun = new EngineRun(null, p_strVersion);
            string strSession = Path.Combine(objRun.Folder, "logs.bin");
            IReader2 objReader = Open(new EdbLogFactory().CreateInstance(objRun.EdbPath, objRun.DestPath, p_strVersion, KeyOf(p_strVersion)) as IReader2, new List<object>());
            Assert.True(objReader.Scan(new ScanParams()));
            // Serialize writes the scanned state to the session file, and it must succeed before
            // resuming.
            Assert.True(objReader.Serialize(strSession));

            List<object> lstEvents = new List<object>();
            CreateParam objResume = new CreateParam { m_strDeSerialiseFilePath = strSession, m_strSourcePath = objRun.EdbPath, m_strDestinationPath = objRun.DestPath };
            // With m_strDeSerialiseFilePath set, the resumed reader lists mails without calling
            // Scan again.
            IReader2 objResumed = Open(new EdbLogFactory().CreateInstance(objResume, KeyOf(p_strVersion)), lstEvents);
            objResumed.GetAllMailBoxes();
            objResumed.GetAllFolders(Assert.Single(lstEvents.OfType<Mailbox>()).m_objMailboxID);
            objResumed.GetFolderItems(new GetParams(), lstEvents.OfType<Folder>().First().m_objFolderID);

            Assert.Equal(objReader.GetReaderGuid(), objResumed.GetReaderGuid());
            // Contains rather than Single, since the first folder may list more than one mail.
            Assert.Contains("Quarterly report", lstEvents.OfType<Mail>().Select(m => m.Subject));
        }
    }
}
