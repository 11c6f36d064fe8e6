using System.IO;
using System.Linq;
using TORTEZA.FileSystemItems;
using TORTEZA.MailExaminerCommon;
using TORTEZA.SysMessagingItems;
using Xunit;

namespace EdbEngine.Tests
{
    /// <summary>
    /// The sample database inside an image, described to the engine as the host locates it: by
    /// its fragments (offset and size in the image) in an EDBFile.
    /// </summary>
    public class DiskImageTests
    {
        /// <summary>
        /// A raw image (.001) and a flat VMDK disk hold the database in one fragment at 1536; a
        /// container file and an E01 image hold it in two, split inside the catalog page (24),
        /// with other bytes between them. Each is read by the normal and by the advanced scan.
        /// </summary>
        [Theory]
        [InlineData("disk.001", false)]
        [InlineData("disk.001", true)]
        [InlineData("volume.bin", false)]
        [InlineData("volume.bin", true)]
        [InlineData("disk.e01", false)]
        [InlineData("disk.e01", true)]
        [InlineData("disk.vmdk", false)]
        [InlineData("disk.vmdk", true)]
        public void ReadsADatabaseInsideAnImage(string p_strImage, bool p_bAdvanced)
        {
            EngineRun objRun = new EngineRun();
            byte[] btEdb = File.ReadAllBytes(objRun.EdbPath);
            bool bSplit = p_strImage == "volume.bin" || p_strImage == "disk.e01";
            int iSplit = bSplit ? 25 * 8192 + 3000 : btEdb.Length, iGap = 8192;
            byte[] btImage = new byte[1536 + btEdb.Length + iGap + 4096];
            System.Array.Fill(btImage, (byte)0xEE, 1536 + iSplit, iGap);
            System.Array.Copy(btEdb, 0, btImage, 1536, iSplit);
            System.Array.Copy(btEdb, iSplit, btImage, 1536 + iSplit + iGap, btEdb.Length - iSplit);
            EDBFile objFile = new EDBFile { ActualSize = btEdb.Length };
            objFile.Offsets.Add(1536);
            objFile.Sizes.Add(iSplit);
            if (bSplit)
            {
                objFile.Offsets.Add(1536 + iSplit + iGap);
                objFile.Sizes.Add(btEdb.Length - iSplit);
            }
            string strImage = Path.Combine(objRun.Folder, p_strImage);
            if (p_strImage == "disk.vmdk")
            {
                string strDisk = Path.Combine(objRun.Folder, "vm");
                Directory.CreateDirectory(strDisk);
                VmdkTests.WriteFlat(strDisk, btImage);
                strImage = Path.Combine(strDisk, p_strImage);
                objFile.VMReaderStream = new VMDKStreamReader.VMDKStreamReader(strDisk);
            }
            else
                File.WriteAllBytes(strImage, btImage);
            if (p_strImage == "disk.001")
                objFile.ReaderStream = strImage;
            CreateParam objParams = new CreateParam { m_strSourcePath = strImage, m_strDestinationPath = objRun.DestPath, m_objFileObject = objFile };

            objRun.Open((IEDBEngine)new EDBFactory().CreateInstance(objParams, EngineRun.Key));
            Assert.True(objRun.Engine.Scan(new ScanParams { m_objScanType = p_bAdvanced ? ScanType.AdvanceScan : ScanType.Normal }));
            objRun.Engine.GetFolderItems(objRun.FolderId(SampleMailbox.InboxId));

            Assert.Equal(7, objRun.Of<Folder>().Count);
            Assert.Equal("Quarterly report", Assert.Single(objRun.Of<Mail>()).Subject);
        }
    }
}
