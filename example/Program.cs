using System;
using System.Text;

namespace Example
{
    /// <summary>
    /// The host's part: opens what the user names through the plug-in and prints what comes back.
    /// </summary>
    internal static class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length >= 4 && args[0] == "vmdk")
                return Vmdk(args[1], long.Parse(args[2]), int.Parse(args[3]));
            Console.Error.WriteLine("usage: vmdk <folder> <offset> <size>");
            return 2;
        }

        private static int Vmdk(string p_strFolder, long p_lngOffset, int p_iSize)
        {
            VMDKStreamReader.VMDKStreamReader objReader = new VMDKStreamReader.VMDKStreamReader(p_strFolder);
            if (objReader.m_VMDiskType == VMDKStreamReader.VMDKType.None)
            {
                Console.Error.WriteLine("no VMDK disk found in " + p_strFolder);
                return 1;
            }
            byte[] btBuffer;
            objReader.Read(out btBuffer, p_lngOffset, p_iSize);
            StringBuilder sbLine = new StringBuilder();
            for (int i = 0; i < btBuffer.Length; i += 16)
            {
                sbLine.Clear();
                sbLine.Append((p_lngOffset + i).ToString("X8")).Append(' ');
                for (int j = i; j < i + 16 && j < btBuffer.Length; j++)
                    sbLine.Append(' ').Append(btBuffer[j].ToString("X2"));
                Console.WriteLine(sbLine.ToString());
            }
            return 0;
        }
    }
}
