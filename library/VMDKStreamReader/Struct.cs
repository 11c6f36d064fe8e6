/*
 * Turns the extent lines of a disk descriptor into VMExtent records. ParseExtents splits each
 * non-empty line on spaces and reads the access mode, sector count and extent type. It takes the
 * file name from between the first pair of double quotes and, for flat extents, the byte offset
 * from the last token. The file also holds the sector-based size type, the grain table entry and
 * sparse header records, and the per-disk parameter holder that carries the raw extent lines and
 * the header.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;

namespace VMDKStreamReader
{
    enum Access
    {
        RW,
        RDONLY,
        NOACCESS
    };

    enum ExtentType
    {
        FLAT,
        SPARSE
    };

    [Serializable()]
    struct SectorType
    {
        internal uint Sectors;

        /// <summary>
        /// Sectors is widened to ulong before the multiply, so large counts do not wrap: 4194304
        /// sectors gives 2147483648 bytes.
        /// </summary>
        internal ulong SectToBytes
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get
            {
                return Sectors * 512UL;
            }
        }
    };


    [Serializable()]
    struct GrainTableEntry
    {
        internal short extentIndex;
        internal long EntryFileOffset;
        internal SectorType valueAtEntry;
    };

    [Serializable()]
    struct VMExtent
    {
        internal Access extAccess;
        internal SectorType Size;
        internal ExtentType extType;
        internal string FileName;
        internal long Offset;
    }


    public enum VMDKType
    {
        None,
        twoGbMaxExtentSparse,
        twoGbMaxExtentFlat,
        monolithicFlat,
        monoithicSparse
    };

    /// <summary>
    /// Class contains helper fns needed for processing VMDK files.
    /// </summary>
    class VMHelper
    {
        internal static Logger.ExceptionLogger m_objLogFile = new Logger.ExceptionLogger("");

        /// <summary>
        /// Always returns a new list. Empty lines and lines with fewer than four space-separated
        /// tokens are dropped. A parse exception from a numeric token is not caught here and leaves
        /// the method.
        /// </summary>
        internal void ParseExtents(ref ArrayList p_arrExtentInfo, out ArrayList p_arrExtents)
        {
            p_arrExtents = new ArrayList();
            if (null != p_arrExtentInfo && p_arrExtentInfo.Count > 0)
            {
                foreach (string extLine in p_arrExtentInfo)
                {
                    if (string.Empty == extLine)
                    {

                    }
                    else
                    {
                        VMExtent extent;
                        if (ParseExtline(extLine, out extent))
                            p_arrExtents.Add(extent);
                    }
                }
            }
        }

        /// <summary>
        /// Get the substring that is in double quote
        /// </summary>
        /// <param name="p_strToParse"></param>
        /// <returns></returns>
        private string getDoubleQuottedString(string p_strToParse)
        {
            string strQuotedPart = string.Empty;
            try
            {
                if (!string.IsNullOrEmpty(p_strToParse))
                {

                    string strInvertComma = "\"";
                    int indexOfCh = -1;
                    int lastindex = -1;
                    int length = 0;
                    // Returns the text between the first and second double quote. If there is no
                    // closing quote, the result stays empty. Exceptions are logged, and an empty
                    // string is returned.
                    indexOfCh = p_strToParse.IndexOf(strInvertComma);
                    if (-1 != indexOfCh)
                    {
                        indexOfCh++;
                        lastindex = p_strToParse.IndexOf(strInvertComma, indexOfCh);
                        if (-1 != lastindex)
                        {
                            length = lastindex - indexOfCh;
                            strQuotedPart = p_strToParse.Substring(indexOfCh, length);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                m_objLogFile.LogError("VMHelper", "getDoubleQuottedString", e);
            }
            return strQuotedPart;
        }

        /// <summary>
        /// Example: RW 4192256 SPARSE "disk-s001.vmdk" gives RW, 4192256 sectors, SPARSE, and the
        /// file name disk-s001.vmdk. An unmatched access or type token leaves the enum default,
        /// which is RW or FLAT.
        /// </summary>
        private bool ParseExtline(string extInfo, out VMExtent extent)
        {
            bool bResult = false;
            extent = new VMExtent();
            char[] arrSepChar = " ".ToCharArray();
            String[] arrParsedStrings = extInfo.Split(arrSepChar);
            if (null != arrParsedStrings && arrParsedStrings.Length >= 4)
            {
                switch (arrParsedStrings[0])
                {
                    case "RW":
                        extent.extAccess = Access.RW;
                        break;
                    case "RDONLY":
                        extent.extAccess = Access.RDONLY;
                        break;
                    case "NOACCESS":
                        extent.extAccess = Access.NOACCESS;
                        break;
                }
                // uint.Parse throws FormatException or OverflowException for a non-numeric or
                // oversized count.
                extent.Size.Sectors = uint.Parse(arrParsedStrings[1]);
                switch (arrParsedStrings[2])
                {
                    case "SPARSE":
                        extent.extType = ExtentType.SPARSE;
                        break;
                    case "FLAT":
                        extent.extType = ExtentType.FLAT;
                        break;
                }
                // The name is taken from the whole line, so quoted names containing spaces survive
                // even though the token split breaks them up.
                extent.FileName = getDoubleQuottedString(extInfo);
                if (ExtentType.FLAT == extent.extType)
                    extent.Offset = long.Parse(arrParsedStrings[arrParsedStrings.Length - 1]);
                bResult = true;
            }
            return bResult;
        }
    }

    class Globals
    {
    }

    /// <summary>
    /// Header of a sparse extent; all members are read in Little Endian byte order
    /// </summary>
    class SparseExtentHeader
    {
        internal uint magicNumber;
        internal uint Version;
        internal uint flags;
        internal SectorType capacity;
        internal SectorType grainSize;
        internal SectorType descriptorOffset;
        internal SectorType descriptorSize;
        internal uint numGTEPerGT;
        internal SectorType rgdOffset;
        internal SectorType gdOffset;
        internal SectorType overHead;
        internal byte uncleanShutdown;
        internal char singleEndLineChar;
        internal char nonEndLineChar;
        internal char doubleEndLineChar1;
        internal char doubleEndLineChar2;
        internal ushort compressAlgorithm;
    }

    class DiskInfoParams
    {
        internal string m_VMFolderPath;
        internal ArrayList m_arrExtentInfo;
        internal SparseExtentHeader m_SparseHeader;
        internal string createType;
        /// <summary>
        /// createType ends as an empty string rather than null. The extent line list and the sparse
        /// header start empty, ready to be filled.
        /// </summary>
        internal DiskInfoParams(string p_VMFolderPath)
        {
            createType = null;
            m_VMFolderPath = p_VMFolderPath;
            m_arrExtentInfo = new ArrayList();
            m_SparseHeader = new SparseExtentHeader();
            createType = string.Empty;
        }
    }
}
