using System;
using System.IO;
using Xunit;

namespace EdbEngine.Tests
{
    public class VmdkTests
    {
        [Fact]
        public void ReadsARangeOfAMonolithicFlatDisk()
        {
            string strFolder = Path.Combine(Path.GetTempPath(), "vmdk-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(strFolder);
            byte[] btDisk = new byte[4 * 512];
            new Random(7).NextBytes(btDisk);
            File.WriteAllBytes(Path.Combine(strFolder, "disk-flat.vmdk"), btDisk);
            File.WriteAllText(Path.Combine(strFolder, "disk.vmdk"),
                "# Disk DescriptorFile\nversion=1\ncreateType=\"monolithicFlat\"\n\n# Extent description\nRW 4 FLAT \"disk-flat.vmdk\" 0\n\n# The Disk Data Base\n");

            byte[] btRead;
            new VMDKStreamReader.VMDKStreamReader(strFolder).Read(out btRead, 700, 100);

            Assert.Equal(btDisk[700..800], btRead);
        }
    }
}
