/*
 * Checks one to three command-line arguments, then hands the path, Exchange version (2007 by
 * default) and public-folder flag to SampleMailbox.Write.
 */
using System;

namespace EdbEngine.Tests
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            string strVersion = args.Length >= 2 ? args[1] : "2007";
            bool bPublic = args.Length == 3 && args[2] == "public";
            // Exits with code 2 on no arguments or more than three, on a third argument other than
            // "public", or on a version outside 2003, 2007, 2010 and 2013.
            if (args.Length < 1 || args.Length > 3 || (args.Length == 3 && !bPublic) || (strVersion != "2003" && strVersion != "2007" && strVersion != "2010" && strVersion != "2013"))
            {
                Console.Error.WriteLine("usage: Generator <file.edb> [2003|2007|2010|2013 [public]]   writes the sample database of that Exchange version (2007 by default), as a public-folder store with public");
                return 2;
            }
            // Creates the output file's directory first, so a path into folders that do not exist
            // yet still works.
            System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(args[0])));
            SampleMailbox.Write(args[0], strVersion, bPublic);
            Console.WriteLine("wrote " + args[0]);
            return 0;
        }
    }
}
