using System;
using System.IO;
using System.Linq;
using Xunit;

namespace EdbEngine.Tests
{
    /// <summary>
    /// VMware disks as VMDKStreamReader reads them, written from the disk's bytes: a flat disk
    /// in one extent or in extents of equal size, and a hosted sparse disk.
    /// </summary>
    public class VmdkTests
    {
        internal static string NewFolder()
        {
            string strFolder = Path.Combine(Path.GetTempPath(), "vmdk-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(strFolder);
            return strFolder;
        }

        private static string Descriptor(string p_strCreateType, params string[] p_arrExtents)
        {
            return "# Disk DescriptorFile\nversion=1\ncreateType=\"" + p_strCreateType + "\"\n\n# Extent description\n"
                + string.Join("", p_arrExtents.Select(e => e + "\n")) + "\n# The Disk Data Base\n";
        }

        /// <summary>
        /// A monolithicFlat disk: the descriptor disk.vmdk and the extent disk-flat.vmdk.
        /// </summary>
        internal static void WriteFlat(string p_strFolder, byte[] p_btDisk)
        {
            File.WriteAllBytes(Path.Combine(p_strFolder, "disk-flat.vmdk"), p_btDisk);
            File.WriteAllText(Path.Combine(p_strFolder, "disk.vmdk"), Descriptor("monolithicFlat", "RW " + p_btDisk.Length / 512 + " FLAT \"disk-flat.vmdk\" 0"));
        }

        private static byte[] Read(string p_strFolder, long p_lngOffset, int p_iSize)
        {
            byte[] btRead;
            new VMDKStreamReader.VMDKStreamReader(p_strFolder).Read(out btRead, p_lngOffset, p_iSize);
            return btRead;
        }

        [Fact]
        public void ReadsARangeOfAMonolithicFlatDisk()
        {
            string strFolder = NewFolder();
            byte[] btDisk = new byte[4 * 512];
            new Random(7).NextBytes(btDisk);
            WriteFlat(strFolder, btDisk);

            Assert.Equal(btDisk[700..800], Read(strFolder, 700, 100));
        }

        [Fact]
        public void ReadsAcrossTheExtentsOfASplitFlatDisk()
        {
            string strFolder = NewFolder();
            byte[] btDisk = new byte[8 * 512];
            new Random(8).NextBytes(btDisk);
            File.WriteAllBytes(Path.Combine(strFolder, "disk-f001.vmdk"), btDisk[..2048]);
            File.WriteAllBytes(Path.Combine(strFolder, "disk-f002.vmdk"), btDisk[2048..]);
            File.WriteAllText(Path.Combine(strFolder, "disk.vmdk"), Descriptor("twoGbMaxExtentFlat", "RW 4 FLAT \"disk-f001.vmdk\" 0", "RW 4 FLAT \"disk-f002.vmdk\" 0"));

            Assert.Equal(btDisk[1800..2300], Read(strFolder, 1800, 500));
            Assert.Equal(btDisk[3000..3100], Read(strFolder, 3000, 100));
            // With an extent missing, the one that opened is still read.
            File.Delete(Path.Combine(strFolder, "disk-f002.vmdk"));
            Assert.Equal(btDisk[100..200], Read(strFolder, 100, 100));
        }

        /// <summary>
        /// One sparse file: the header, the embedded descriptor in sector 1, the grain directory
        /// in sector 2 (its one entry names the grain table in sectors 3-6), and grains of 16
        /// sectors stored out of order: grain 1 at sector 8, grain 0 at 24, grain 3 at 40; grain
        /// 2 is not allocated.
        /// </summary>
        [Fact]
        public void ReadsASparseDiskThroughItsGrainTable()
        {
            string strFolder = NewFolder();
            const int iGrain = 16 * 512;
            byte[] btDisk = new byte[4 * iGrain];
            new Random(9).NextBytes(btDisk);
            Array.Clear(btDisk, 2 * iGrain, iGrain);
            byte[] btFile = new byte[56 * 512];
            BinaryWriter objWriter = new BinaryWriter(new MemoryStream(btFile));
            objWriter.Write(0x564D444B);
            objWriter.Write(1);
            objWriter.Write(3);
            objWriter.Write(64L);
            objWriter.Write(16L);
            objWriter.Write(1L);
            objWriter.Write(1L);
            objWriter.Write(512);
            objWriter.Write(2L);
            objWriter.Write(2L);
            objWriter.Write(8L);
            objWriter.Write(new byte[] { 0, (byte)'\n', (byte)' ', (byte)'\r', (byte)'\n', 0, 0 });
            System.Text.Encoding.ASCII.GetBytes(Descriptor("monolithicSparse", "RW 64 SPARSE \"disk.vmdk\"")).CopyTo(btFile, 512);
            BitConverter.GetBytes(3).CopyTo(btFile, 2 * 512);
            int[] arrGrainSectors = { 24, 8, 0, 40 };
            for (int i = 0; i < 4; i++)
            {
                BitConverter.GetBytes(arrGrainSectors[i]).CopyTo(btFile, 3 * 512 + 4 * i);
                if (arrGrainSectors[i] != 0)
                    Array.Copy(btDisk, i * iGrain, btFile, arrGrainSectors[i] * 512, iGrain);
            }
            File.WriteAllBytes(Path.Combine(strFolder, "disk.vmdk"), btFile);

            Assert.Equal(btDisk[100..300], Read(strFolder, 100, 200));
            Assert.Equal(btDisk[(iGrain - 100)..(iGrain + 200)], Read(strFolder, iGrain - 100, 300));
            Assert.Equal(new byte[100], Read(strFolder, 2 * iGrain + 10, 100));
            Assert.Equal(btDisk[(3 * iGrain - 50)..(3 * iGrain + 50)], Read(strFolder, 3 * iGrain - 50, 100));
        }
    }
}
