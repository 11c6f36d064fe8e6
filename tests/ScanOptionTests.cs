using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using TORTEZA.MailExaminerCommon;
using TORTEZA.SysMessagingItems;
using Xunit;

// The engines read their options from the process's configuration, which these tests change.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EdbEngine.Tests
{
    /// <summary>
    /// The scan options that the engines read: appSettings of the host's configuration and
    /// ScanParams.
    /// </summary>
    public class ScanOptionTests
    {
        /// <summary>
        /// Runs the action with the given appSettings in the configuration, then removes them.
        /// </summary>
        private static void WithSettings(Action p_objAction, params string[] p_arrKeyValue)
        {
            Configuration objConfig = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            try
            {
                for (int i = 0; i < p_arrKeyValue.Length; i += 2)
                    objConfig.AppSettings.Settings.Add(p_arrKeyValue[i], p_arrKeyValue[i + 1]);
                objConfig.Save(ConfigurationSaveMode.Modified);
                ConfigurationManager.RefreshSection("appSettings");
                p_objAction();
            }
            finally
            {
                for (int i = 0; i < p_arrKeyValue.Length; i += 2)
                    objConfig.AppSettings.Settings.Remove(p_arrKeyValue[i]);
                objConfig.Save(ConfigurationSaveMode.Modified);
                ConfigurationManager.RefreshSection("appSettings");
            }
        }

        [Fact]
        public void MailboxNameLimitsTheScanToTheNamedMailboxes()
        {
            EngineRun objRun = new EngineRun(p =>
            {
                MailboxSpec objBob = new MailboxSpec { Id = "0100000000000002", Name = "Bob" };
                objBob.Folders.Add(new FolderSpec { Id = "0100000000000020", Name = "Bob's top" });
                MailboxDatabase.Write(p, 12, 8192, SampleMailbox.Build(), objBob);
            });

            objRun.Open((IEDBEngine)new EDBFactory().CreateInstance(objRun.EdbPath, objRun.DestPath, "2007", EngineRun.Key));
            WithSettings(() => Assert.True(objRun.Engine.Scan(new ScanParams())), "MailboxName", "bob");

            Assert.Equal("Bob", Assert.Single(objRun.Of<Mailbox>()).m_strMailboxName);
            Assert.Equal("\\\\Bob\\Bob's top", Assert.Single(objRun.Of<Folder>()).m_folderPath);
        }

        /// <summary>
        /// A row of the CSV file names a sender (by display name) and the address to give it.
        /// </summary>
        [Fact]
        public void ReadFromCsvMapsTheSenderToTheAddressOfTheCsvFile()
        {
            EngineRun objRun = new EngineRun();
            File.WriteAllText(Path.ChangeExtension(objRun.EdbPath, ".CSV"), "Alice,Alice Smith,alice@corp.example\n");

            WithSettings(() => objRun.Scanned().Engine.GetFolderItems(objRun.FolderId(SampleMailbox.InboxId)), "ReadFromCSV", "true");

            Assert.Equal("alice@corp.example", Assert.Single(objRun.Of<Mail>()).SenderEmailAddress);
        }

        /// <summary>
        /// The advanced scan keeps its index in a local database: at DBPath when that is set,
        /// else in the folder DataBase of the working folder with UseAppDirectoryPath.
        /// </summary>
        [Fact]
        public void DbPathAndUseAppDirectoryPathPlaceTheAdvancedScanDatabase()
        {
            EngineRun objRun = new EngineRun();
            string strDatabase = Path.Combine(objRun.Folder, "index", "scan.db");
            ScanParams objAdvanced = new ScanParams { m_objScanType = ScanType.AdvanceScan };

            WithSettings(() => objRun.Scanned(objAdvanced), "DBPath", strDatabase);
            Assert.True(File.Exists(strDatabase));

            WithSettings(() => objRun.Scanned(objAdvanced), "UseAppDirectoryPath", "true");
            Assert.True(File.Exists(Path.Combine(Directory.GetCurrentDirectory(), "DataBase", objRun.Engine.GetReaderGuid() + ".db")));
        }

        [Fact]
        public void SkipSystemFoldersLiftsTheFoldersBelowTheMailboxRoot()
        {
            // "Old" sits in the Inbox but has the lower id, so the scan meets it before the Inbox.
            EngineRun objRun = new EngineRun(p =>
            {
                MailboxSpec objBox = SampleMailbox.Build();
                objBox.Folders[0].Folders[0].Folders.Add(new FolderSpec { Id = "0100000000000005", Name = "Old" });
                MailboxDatabase.Write(p, 12, 8192, objBox);
            });
            objRun.Open((IEDBEngine)new EDBFactory().CreateInstance(objRun.EdbPath, objRun.DestPath, "2007", EngineRun.Key));

            Assert.True(objRun.Engine.Scan(new ScanParams { m_bSkipSystemFolders = true }));

            Assert.DoesNotContain("Top", objRun.Of<Folder>().Select(f => f.m_strFolderName));
            Assert.Equal(new[] { "\\\\Alice\\Inbox", "\\\\Alice\\Inbox\\Old", "\\\\Alice\\Calendar" }, objRun.Of<Folder>().Select(f => f.m_folderPath).Take(3));
        }
    }
}
