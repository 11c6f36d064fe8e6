using System;

namespace EdbEngine.Tests
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.Error.WriteLine("usage: Generator <file.edb>   writes the sample Exchange 2007 database");
                return 2;
            }
            System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(args[0])));
            SampleMailbox.Write2007(args[0]);
            Console.WriteLine("wrote " + args[0]);
            return 0;
        }
    }
}
