/*
 * Reads a paged database file, either directly or from inside a disk image, and indexes its leaf
 * pages so that later code can find table records. FindCopyOfFileHeader and ReadFileHeader locate
 * a header copy to learn the page size and format version, and these must be in
 * ApplicationVariables before any page is read. GetPageData, GetBuffer and ReadFragments map
 * database offsets onto the image's fragment list. ProcessAdvanceScan drives AdvanceScan, Scan and
 * AddToCollection over the pages and then reads catalog, mailbox and folder tables. The remaining
 * methods decode compressed bodies and parse record fields from byte arrays.
 */
using System;
using System.Reflection;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;
using System.Threading;
using Oyster.Math;

using DDReader = TORTEZA.DDStreamReader;
using E01Reader = NPS.Libewfcs.StreamService;
using VMReader = VMDKStreamReader;


namespace PrinoVex.Recovery.Edb
{
    #region AdvanceScanThreadParam
    /// <summary>
    /// Carries one scan range to Scan. StartOffset is where reading begins. EndOffset, filled from
    /// RReqLength, is an exclusive end offset rather than a length: AdvanceScan passes
    /// lngEndOffset, and Scan compares its positions against it. Scan reads pages from m_fileStream
    /// only when the database path ends in edb; other sources go through GetBuffer.
    /// </summary>
    [Serializable]
    public class AdvScanThreadParam
    {
        /// <summary>
        /// Scan sets this stream's Position to StartOffset only when it is not null. If it is null,
        /// filePtr starts at 0.
        /// </summary>
        public FileStream m_fileStream = null;
        public long StartOffset = 0;
        public long EndOffset = 0;
        public AdvScanThreadParam(long RStartOffset, long RReqLength, FileStream RfileStream, EdbEngine.ApplicationVariables p_objAppVar)
        {
            StartOffset = RStartOffset;
            EndOffset = RReqLength;
            m_fileStream = RfileStream;
        }
    }
    #endregion

    /// <summary>
    /// Each instance works on the ApplicationVariables it was built with. AdvanceScan builds a
    /// second instance over the same object to run Scan, so the page counters, collections and
    /// cached streams are shared between the two.
    /// </summary>
    [Serializable]
    internal class EdbHelper
    {
        /// <summary>
        /// Holds the path, page sizes, fragment lists, cached readers and scan results.
        /// ReadFragments, Scan, AddStringsForDemoReader and the image readers dereference it
        /// without a null check, so they need the constructor that sets it.
        /// </summary>
        EdbEngine.ApplicationVariables m_appVariables = null;

        public delegate void ScanStatusUpdateHandler(int p_intPercent);
        /// <summary>
        /// Receives scan progress in percent. Scan reports values up to 90 as pages are processed
        /// and 90 again when it ends. ProcessAdvanceScan then reports 95, 98 and 100.
        /// </summary>
        public event ScanStatusUpdateHandler updateScanStatus;

        /// <summary>
        /// Because the field is static, one lock is shared by every EdbHelper instance in the
        /// process, not only by those on one ApplicationVariables. GetBuffer and GetEdbPageInstance
        /// both take it.
        /// </summary>
        static Object m_objStreamLock = new Object();
        static int cnt = 0;


        /// <summary>
        /// Default Constructor.
        /// </summary>
        internal EdbHelper()
        {
            m_appVariables = null;
        }
        internal EdbHelper(EdbEngine.ApplicationVariables p_appVariables)
        {
            m_appVariables = null;
            m_appVariables = p_appVariables;
        }

        /// <summary>
        /// Returns the page size found in a header copy, not a header length, and sets
        /// p_formatVersion. Only the first 64 KiB of the file are searched, and a hit is used only
        /// at byte 2048 or beyond, so a copy at the very start of the file is never taken here.
        /// ReadFileHeader falls back to a fixed position for that case. Failures surface as
        /// EdbException with code E0000001, E0000002 or E0000003.
        /// </summary>
        internal int FindCopyOfFileHeader(string p_strPath, out int p_formatVersion)
        {
            System.IO.BinaryReader binReader = null;
            System.IO.BinaryReader binReaderInMemory = null;
            p_formatVersion = 0;
            byte[] btBuffer = null;
            // The identifier is matched against hex text built from the bytes in file order, so
            // the bytes must appear in the file in the order of these digits.
            string m_strHeaderIdentifier = "EFCDAB89";
            int intHeaderSize = 0;
            try
            {
                try
                {
                    try
                    {
                        binReader = new System.IO.BinaryReader(new System.IO.FileStream(p_strPath,
                        System.IO.FileMode.Open,
                        System.IO.FileAccess.Read,
                        System.IO.FileShare.Read));
                    }
                    catch (Exception ex)
                    {
                        // uint.Parse with AllowHexSpecifier turns the hex text into the numeric
                        // error code; that style accepts no 0x prefix.
                        throw new EdbException(uint.Parse("E0000001", System.Globalization.NumberStyles.AllowHexSpecifier),
                            "Could not open file");
                    }

                    // For a file shorter than 64 KiB, ReadBytes returns fewer bytes, so the search
                    // below covers only the bytes that exist.
                    btBuffer = binReader.ReadBytes(65536);
                    System.IO.Stream s = new MemoryStream(btBuffer);
                    binReaderInMemory = new System.IO.BinaryReader(s);
                    ArrayList arrOffset = new ArrayList();

                    // The search runs on text rather than bytes. Once the dashes are removed, each
                    // byte is two hex digits, so a match at character index i is byte i / 2. For
                    // example, a match at index 4096 is byte 2048.
                    string hexValue = BitConverter.ToString(btBuffer);
                    hexValue = hexValue.Replace("-", "");

                    // After each match the search resumes 8 characters (4 bytes) further on.
                    // Overlapping matches are therefore not reported, and the loop ends when
                    // IndexOf finds nothing more.
                    for (int i = 0; hexValue.IndexOf(m_strHeaderIdentifier, i) != -1; i += 8)
                    {
                        i = hexValue.IndexOf(m_strHeaderIdentifier, i);
                        arrOffset.Add(i / 2);
                    }

                    // An empty list means the identifier text does not occur anywhere in the 64
                    // KiB buffer.
                    if (0 == arrOffset.Count)
                        throw new EdbException(uint.Parse("E0000002", System.Globalization.NumberStyles.AllowHexSpecifier),
                            "File header shadow not found");

                    bool blnRecordFound = false;
                    // No hit breaks out of the loop, so the last acceptable hit decides
                    // intHeaderSize. p_formatVersion is overwritten by every hit at or past byte
                    // 2048, whether that hit is accepted or not.
                    foreach (object objOffset in arrOffset)
                    {
                        int offset = Convert.ToInt32(objOffset);
                        if (offset < 2048)
                            continue;

                        // The version and the page size sit 228 bytes after the identifier, as two
                        // consecutive little-endian 32-bit integers. A hit with fewer than 236
                        // bytes left before the buffer end makes ReadInt32 run out of data, which
                        // the general handler reports as E0000003.
                        binReaderInMemory.BaseStream.Seek(offset + 228, SeekOrigin.Begin);
                        p_formatVersion = binReaderInMemory.ReadInt32();
                        int pageSize = binReaderInMemory.ReadInt32();

                        // Accepted page sizes are the multiples of 4096 up to 32768 (4096, 8192,
                        // 12288 and so on); 0 also passes both tests.
                        if (pageSize <= 32768 && (pageSize % 4096) == 0)
                        {
                            intHeaderSize = (int)pageSize;
                            blnRecordFound = true;
                        }
                        else
                            continue;
                    }

                    // Reached when identifiers were found but none at or past byte 2048 had an
                    // accepted page size.
                    if (!blnRecordFound)
                    {
                        throw new EdbException(uint.Parse("E0000002", System.Globalization.NumberStyles.AllowHexSpecifier),
                            "File header shadow not found");
                    }
                }
                catch (EdbException edbEx)
                {
                    // This clause lets an EdbException thrown above leave with its own code,
                    // instead of being caught by the general clause and turned into E0000003. The
                    // new instance carries the same code and message.
                    throw new EdbException(edbEx.m_uintErrorCode, edbEx.m_strErrorMsg);
                }
                catch (Exception ex)
                {
                    throw new EdbException(uint.Parse("E0000003", System.Globalization.NumberStyles.AllowHexSpecifier),
                        "Error occurred while reading file header");
                }
            }
            finally
            {
                // Closing the BinaryReader also closes the FileStream it wraps.
                if (binReader != null)
                {
                    binReader.Close();
                    binReader = null;
                }
                if (binReaderInMemory != null)
                {
                    binReaderInMemory.Close();
                    binReaderInMemory = null;
                }
            }
            return intHeaderSize;
        }

        /// <summary>
        /// Runs the same search as the path overload, but the 64 KiB block comes from
        /// ReadHeaderBlock, which can take it from a disk image at the database's first fragment
        /// offset. If ReadHeaderBlock leaves the buffer null (no parameter or an empty source
        /// path), building the MemoryStream throws and the result is E0000003.
        /// </summary>
        internal int FindCopyOfFileHeader(TORTEZA.MailExaminerCommon.CreateParam p_objParam, out int p_formatVersion)
        {
            System.IO.BinaryReader binReaderInMemory = null;
            byte[] btBuffer = null; ;
            string m_strHeaderIdentifier = "EFCDAB89";
            int intHeaderSize = 0;
            p_formatVersion = 0;
            try
            {
                try
                {
                    // ReadHeaderBlock may replace btBuffer rather than fill it, which is why the
                    // buffer is passed by ref.
                    ReadHeaderBlock(ref btBuffer, p_objParam);
                    EdbEngine.ObjectHolder.m_objLogFile.Debug("File Header");
                    System.IO.Stream s = new MemoryStream(btBuffer);
                    binReaderInMemory = new System.IO.BinaryReader(s);
                    ArrayList arrOffset = new ArrayList();

                    string hexValue = BitConverter.ToString(btBuffer);
                    hexValue = hexValue.Replace("-", "");

                    // Same hex-text search as the path overload: character index i maps to byte i
                    // / 2, and the search resumes 8 characters after each hit.
                    for (int i = 0; hexValue.IndexOf(m_strHeaderIdentifier, i) != -1; i += 8)
                    {
                        i = hexValue.IndexOf(m_strHeaderIdentifier, i);
                        arrOffset.Add(i / 2);
                    }

                    if (0 == arrOffset.Count)
                        throw new EdbException(uint.Parse("E0000002", System.Globalization.NumberStyles.AllowHexSpecifier),
                            "File header shadow not found");

                    bool blnRecordFound = false;
                    // As in the path overload, the last accepted hit wins, and p_formatVersion is
                    // taken from every hit checked at or past byte 2048.
                    foreach (object objOffset in arrOffset)
                    {
                        int offset = Convert.ToInt32(objOffset);
                        if (offset < 2048)
                            continue;

                        binReaderInMemory.BaseStream.Seek(offset + 228, SeekOrigin.Begin);
                        p_formatVersion = binReaderInMemory.ReadInt32();
                        int pageSize = binReaderInMemory.ReadInt32();

                        // Only page sizes that are multiples of 4096, up to 32768, are accepted.
                        if (pageSize <= 32768 && (pageSize % 4096) == 0)
                        {
                            intHeaderSize = (int)pageSize;
                            blnRecordFound = true;
                        }
                        else
                            continue;
                    }

                    if (!blnRecordFound)
                    {
                        throw new EdbException(uint.Parse("E0000002", System.Globalization.NumberStyles.AllowHexSpecifier),
                            "File header shadow not found");
                    }
                }
                catch (EdbException edbEx)
                {
                    // Keeps the inner code and message so that the general clause does not report
                    // this failure as E0000003.
                    throw new EdbException(edbEx.m_uintErrorCode, edbEx.m_strErrorMsg);
                }
                catch (Exception ex)
                {
                    throw new EdbException(uint.Parse("E0000003", System.Globalization.NumberStyles.AllowHexSpecifier),
                        "Error occurred while reading file header");
                }
            }
            finally
            {
                if (binReaderInMemory != null)
                {
                    binReaderInMemory.Close();
                    binReaderInMemory = null;
                }
            }
            return intHeaderSize;
        }

        /// <summary>
        /// Chooses a reader from the ending of the source path. edb and e01 are matched
        /// case-insensitively and without a dot, so any name ending in those letters counts. 001
        /// needs no case folding. Anything else goes to the file-system reader. The buffer is
        /// always a fresh 65536-byte array before a reader runs, and a reader that finds too little
        /// data leaves it all zero, which later yields E0000002.
        /// </summary>
        private static void ReadHeaderBlock(ref byte[] p_btBuffer, TORTEZA.MailExaminerCommon.CreateParam p_objParam)
        {
            // With no parameter or no path, the buffer is left as passed in, which is null from
            // the only caller.
            if (p_objParam == null || string.IsNullOrEmpty(p_objParam.m_strSourcePath))
                return;

            p_btBuffer = new byte[65536];
            if (p_objParam.m_strSourcePath.ToLower().EndsWith("edb"))
                GetEDBHeader(ref p_btBuffer, p_objParam);
            else if (p_objParam.m_strSourcePath.ToLower().EndsWith("e01"))
                GetE01EDBHeader(ref p_btBuffer, p_objParam);
            else if (p_objParam.m_strSourcePath.EndsWith("001"))
                GetDDEDBHeader(ref p_btBuffer, p_objParam);
            else
                GetFileSysEDBHeader(ref p_btBuffer, p_objParam);
        }

        /// <summary>
        /// Reads the first 64 KiB of the database at its first fragment offset in a raw image. A
        /// file item with a ReaderStream reads through a DDStreamReader based at Offsets[0];
        /// otherwise the image file itself is seeked to Offsets[0]. The FileStream is opened in
        /// both cases and closed at the end.
        /// </summary>
        private static void GetDDEDBHeader(ref byte[] p_btBuffer, TORTEZA.MailExaminerCommon.CreateParam p_objParam)
        {
            System.IO.FileStream objFileStream = new System.IO.FileStream(p_objParam.m_strSourcePath,
                System.IO.FileMode.Open,
                System.IO.FileAccess.Read,
                System.IO.FileShare.Read);

            TORTEZA.FileSystemItems.EDBFile objFileItem = (TORTEZA.FileSystemItems.EDBFile)p_objParam.m_objFileObject;

            // A null file item leaves the buffer all zero.
            if (null != objFileItem)
            {
                if (null != objFileItem.ReaderStream)
                {
                    // The reader is based at Offsets[0], so offset 0 passed to Read means the
                    // start of the database.
                    DDReader.DDStreamReader objDD = new DDReader.DDStreamReader(p_objParam.m_strSourcePath, objFileItem.Offsets[0]);
                    objDD.Read(ref p_btBuffer, 0, 65536);
                }
                else if (objFileItem.Offsets != null && objFileItem.Offsets.Count > 0)
                {
                    objFileStream.Seek(objFileItem.Offsets[0], SeekOrigin.Begin);

                    // The block is read only if more than 65536 bytes follow the position. Because
                    // the test is a strict less-than, a block that ends exactly at the end of the
                    // file is also not read.
                    if ((objFileStream.Position + 65536) < objFileStream.Length)
                        objFileStream.Read(p_btBuffer, 0, 65536);
                }
            }
            if (null != objFileStream)
            {
                objFileStream.Close();
                objFileStream = null;
            }
        }

        /// <summary>
        /// Used for any path that does not end in edb, e01 or 001. With a VMReaderStream, the VMDK
        /// reader's Read replaces p_btBuffer through its out parameter, using Offsets[0] as the
        /// source offset. Otherwise the source file itself is read at Offsets[0], under the same
        /// more-than-64-KiB rule as the other readers.
        /// </summary>
        private static void GetFileSysEDBHeader(ref byte[] p_btBuffer, TORTEZA.MailExaminerCommon.CreateParam p_objParam)
        {
            int intBytes = 65536;

            System.IO.FileStream objFileStream = new System.IO.FileStream(p_objParam.m_strSourcePath,
                System.IO.FileMode.Open,
                System.IO.FileAccess.Read,
                System.IO.FileShare.Read);

            TORTEZA.FileSystemItems.EDBFile objFileItem = (TORTEZA.FileSystemItems.EDBFile)p_objParam.m_objFileObject;

            if (null != objFileItem)
            {
                if (null != objFileItem.VMReaderStream)
                {
                    VMReader.VMDKStreamReader objVMDK = (VMReader.VMDKStreamReader)objFileItem.VMReaderStream;
                    objVMDK.Read(out p_btBuffer, objFileItem.Offsets[0], intBytes);
                }
                else if (objFileItem.Offsets != null && objFileItem.Offsets.Count > 0)
                {
                    objFileStream.Seek(objFileItem.Offsets[0], SeekOrigin.Begin);

                    if ((objFileStream.Position + 65536) < objFileStream.Length)
                        objFileStream.Read(p_btBuffer, 0, 65536);
                }
            }

            if (null != objFileStream)
            {
                objFileStream.Close();
                objFileStream = null;
            }
        }

        /// <summary>
        /// Opens the image through its reader and stream, seeks to the first fragment offset and
        /// reads 64 KiB when more than that follows. Both the stream and the image reader are
        /// closed before returning.
        /// </summary>
        private static void GetE01EDBHeader(ref byte[] p_btBuffer, TORTEZA.MailExaminerCommon.CreateParam p_objParam)
        {
            NPS.Libewfcs.EWFImageReader objEWF = new NPS.Libewfcs.EWFImageReader(p_objParam.m_strSourcePath);
            E01Reader.EWFImageStream objE01 = new E01Reader.EWFImageStream(objEWF);

            TORTEZA.FileSystemItems.EDBFile objFileItem = (TORTEZA.FileSystemItems.EDBFile)p_objParam.m_objFileObject;

            if (null != objFileItem && null != objFileItem.Offsets && objFileItem.Offsets.Count > 0)
            {
                objE01.Seek(objFileItem.Offsets[0], SeekOrigin.Begin);

                if ((objE01.Position + 65536) < objE01.Length)
                    objE01.Read(p_btBuffer, 0, 65536);
            }

            if (null != objE01)
            {
                objE01.Close();
                objE01 = null;
            }

            if (null != objEWF)
            {
                objEWF.Close();
                objEWF = null;
            }
        }

        /// <summary>
        /// Reads the first 64 KiB of a plain database file from offset 0. A file of 65536 bytes or
        /// fewer is not read, so the buffer stays all zero and the search reports E0000002.
        /// </summary>
        private static void GetEDBHeader(ref byte[] p_btBuffer, TORTEZA.MailExaminerCommon.CreateParam p_objParam)
        {
            System.IO.FileStream objFileStream = new System.IO.FileStream(p_objParam.m_strSourcePath,
                System.IO.FileMode.Open,
                System.IO.FileAccess.Read,
                System.IO.FileShare.Read);

            objFileStream.Seek(0, SeekOrigin.Begin);

            if ((objFileStream.Position + 65536) < objFileStream.Length)
                objFileStream.Read(p_btBuffer, 0, 65536);

            if (null != objFileStream)
            {
                objFileStream.Close();
                objFileStream = null;
            }
        }

        /// <summary>
        /// Tries the header-copy search first. On any failure, including failure to open the file,
        /// it reopens the file and reads the version and page size at fixed byte positions 232 and
        /// 236, without validating them. Only a failure of that second read produces E0000002.
        /// </summary>
        internal int ReadFileHeader(string p_strPath, out int p_formatVersion)
        {
            int intHeaderPgSize = 0;
            System.IO.BinaryReader binReader = null;
            int intPageSize = 0;
            p_formatVersion = 0;
            try
            {
                intHeaderPgSize = FindCopyOfFileHeader(p_strPath, out p_formatVersion);
            }
            catch (Exception ex)
            {
                try
                {
                    binReader = new System.IO.BinaryReader(new System.IO.FileStream(p_strPath,
                        System.IO.FileMode.Open,
                        System.IO.FileAccess.Read,
                        System.IO.FileShare.Read));

                    // Seeking from Current on a fresh stream is the same as seeking from the
                    // start, so the reads take bytes 232 to 239. Position 232 is the 228-byte
                    // distance used in FindCopyOfFileHeader applied to a hit at byte 4.
                    binReader.BaseStream.Seek(232, SeekOrigin.Current);

                    p_formatVersion = (int)binReader.ReadUInt32();
                    intHeaderPgSize = (int)binReader.ReadUInt32();
                }
                catch (Exception exc)
                {
                    throw new EdbException(uint.Parse("E0000002", System.Globalization.NumberStyles.AllowHexSpecifier),
                        "File header not found");
                }
            }
            return intHeaderPgSize;
        }

        /// <summary>
        /// Uses the same fallback as the path overload, but the fallback always opens
        /// m_strSourcePath as a plain file. For an image, it therefore reads bytes 232 to 239 of
        /// the image file rather than of the database inside it.
        /// </summary>
        internal int ReadFileHeader(TORTEZA.MailExaminerCommon.CreateParam p_objParam, out int p_formatVersion)
        {
            int intHeaderPgSize = 0;
            System.IO.BinaryReader binReader = null;
            int intPageSize = 0;
            p_formatVersion = 0;
            try
            {
                intHeaderPgSize = FindCopyOfFileHeader(p_objParam, out p_formatVersion);
            }
            catch (Exception ex)
            {
                try
                {
                    binReader = new System.IO.BinaryReader(new System.IO.FileStream(p_objParam.m_strSourcePath,
                        System.IO.FileMode.Open,
                        System.IO.FileAccess.Read,
                        System.IO.FileShare.Read));

                    binReader.BaseStream.Seek(232, SeekOrigin.Current);

                    p_formatVersion = (int)binReader.ReadUInt32();
                    intHeaderPgSize = (int)binReader.ReadUInt32();
                }
                catch (Exception exc)
                {
                    throw new EdbException(uint.Parse("E0000002", System.Globalization.NumberStyles.AllowHexSpecifier),
                        "File header not found");
                }
            }

            return intHeaderPgSize;
        }

        /// <summary>
        /// Matches a sequence of values in p_memStrm one element at a time. i16charsTosearch holds
        /// the values; bIsUnicodeChar says whether each is read as a 16-bit little-endian value or
        /// as one byte; bsearchDir is true for a forward scan; bResetPos asks for a restart from
        /// the start or the end before that element. lPosfound receives the byte position of each
        /// element found, or -1 after a mismatch. The result is true only when the last element
        /// matches. p_binRead must read from p_memStrm, because positions are set on the stream and
        /// values are read through the reader.
        /// </summary>
        internal Boolean searchSpecifiedChars(ref System.IO.Stream p_memStrm, ref System.IO.BinaryReader p_binRead
            , ref SearchCriteria p_searchParam)
        {
            Boolean iRet = false;
            // The tests are joined with &&, so this guard returns false only when every listed
            // condition holds at once.
            if (p_memStrm == null && p_binRead == null && p_searchParam.bResetPos == null && p_searchParam.i16charsTosearch == null
                && p_searchParam.bsearchDir == null && p_searchParam.bIsUnicodeChar == null && p_searchParam.i16charsTosearch.Length
                 != p_searchParam.bsearchDir.Length && p_searchParam.bsearchDir.Length != p_searchParam.bIsUnicodeChar.Length &&
                p_searchParam.bIsUnicodeChar.Length != p_searchParam.bResetPos.Length)
                return iRet;

            int inOuter = 0;
            int intCharCount = 0;
            short si16Command;
            Boolean checkedCurrent = false;
            // The array is new on every call, so positions from an earlier search never remain in
            // it.
            p_searchParam.lPosfound = new long[p_searchParam.i16charsTosearch.Length];

            p_memStrm.Position = 0;

            while (inOuter < p_searchParam.i16charsTosearch.Length)
            {
                // For a forward element with bResetPos, the position returns to the start on every
                // pass of the loop while that element is current. For a backward element, it moves
                // to two bytes before the end only once, because checkedCurrent stays true until a
                // match clears it.
                if (p_searchParam.bResetPos[inOuter] && p_searchParam.bsearchDir[inOuter] == true)
                    p_memStrm.Position = 0;
                else if (p_searchParam.bResetPos[inOuter] && p_searchParam.bsearchDir[inOuter] == false && !checkedCurrent)
                {
                    p_memStrm.Seek(-2, SeekOrigin.End);
                    checkedCurrent = true;
                }

                // A 16-bit read needs at least two bytes left. A byte read needs more than one
                // byte left, so the final byte of the stream is never read on its own. When
                // neither read fits, the search ends with false.
                if (p_searchParam.bIsUnicodeChar[inOuter] && (p_memStrm.Position + 2) <= p_memStrm.Length)
                {
                    si16Command = (short)p_binRead.ReadUInt16();
                    intCharCount += 2;
                }
                else if (p_searchParam.bIsUnicodeChar[inOuter] == false && (p_memStrm.Position + 1) < p_memStrm.Length)
                {
                    si16Command = (short)p_binRead.ReadByte();
                    intCharCount += 1;
                }
                else
                {
                    iRet = false;
                    break;
                }

                // The recorded position is the start of the value just read: the stream position
                // minus the value's width.
                if (si16Command == p_searchParam.i16charsTosearch[inOuter])
                {
                    if (p_searchParam.bIsUnicodeChar[inOuter])
                        p_searchParam.lPosfound[inOuter] = p_memStrm.Position - 2;
                    else
                        p_searchParam.lPosfound[inOuter] = p_memStrm.Position - 1;

                    checkedCurrent = false;

                    if ((inOuter + 1) == p_searchParam.i16charsTosearch.Length)
                    {
                        iRet = true;
                        break;
                    }
                    // Once inOuter advances, the direction and width checks below already use the
                    // next element's settings.
                    inOuter++;
                }
                else
                    p_searchParam.lPosfound[inOuter] = -1;

                // A backward scan stops once the position is within the first 3 bytes; the result
                // then stays false.
                if (p_searchParam.bsearchDir[inOuter] == false && p_memStrm.Position <= 3)
                {
                    break;
                }

                // For 16-bit values the window slides by one byte. Going forward, stepping back 1
                // after a 2-byte read gives a net move of +1. Going backward, stepping back 3
                // gives a net move of -1: for example, position 10 becomes 12 after the read and 9
                // after the step. The backward step is taken only while it stays above 0. Byte
                // reads are not moved here, so they advance by one byte.
                if (p_searchParam.bIsUnicodeChar[inOuter] && p_searchParam.bsearchDir[inOuter])
                    p_memStrm.Position = p_memStrm.Position - 1;
                else if (p_searchParam.bIsUnicodeChar[inOuter] && p_searchParam.bsearchDir[inOuter] == false
                      && p_memStrm.Position - 3 > 0)
                    p_memStrm.Position = p_memStrm.Position - 3;
            }

            return iRet;
        }

        /// <summary>
        /// Reads one page at p_lFileOffset into two new arrays: the first m_intHeaderSize bytes,
        /// and the remaining m_intPageSize - m_intHeaderSize bytes. A path ending in .edb reads
        /// straight from the shared FileStream. Other endings go to the page reader for that image
        /// type, which maps the database offset through the fragment lists. True means only that no
        /// exception reached this method: the image readers log and swallow their own errors, and a
        /// short read leaves zeros at the end of the arrays.
        /// </summary>
        internal Boolean GetPageData(long p_lFileOffset, out byte[] p_btHeader, out byte[] p_btBody
            , EdbEngine.ApplicationVariables p_objAppVar)
        {
            Boolean blnRetVal = false;

            p_btBody = null;
            p_btHeader = null;

            try
            {
                if (null == p_btHeader)
                    p_btHeader = new byte[p_objAppVar.m_intHeaderSize];

                if (null == p_btBody)
                    p_btBody = new byte[p_objAppVar.m_intPageSize - p_objAppVar.m_intHeaderSize];

                // This test includes the dot, whereas ReadHeaderBlock and AdvanceScan test for edb
                // without it.
                if (p_objAppVar.m_strEdbPath.ToLower().EndsWith(".edb"))
                {
                    // The lock keeps the position assignment and both reads together, because the
                    // FileStream in m_objStream is shared through ApplicationVariables with
                    // ReadFileSysEDBPage and with AdvanceScan.
                    lock (p_objAppVar.m_objStream)
                    {
                        // The stream is opened on first use and kept open for later calls;
                        // AdvanceScan may already have opened it.
                        if (null == p_objAppVar.m_objStream.m_objFileStream)
                            p_objAppVar.m_objStream.m_objFileStream = new System.IO.FileStream(p_objAppVar.m_strEdbPath, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read);

                        p_objAppVar.m_objStream.m_objFileStream.Position = p_lFileOffset;
                        // Header and body are read back to back, so the body starts
                        // m_intHeaderSize bytes after p_lFileOffset. The Read return values are
                        // not checked.
                        p_objAppVar.m_objStream.m_objFileStream.Read(p_btHeader, 0, p_objAppVar.m_intHeaderSize);
                        p_objAppVar.m_objStream.m_objFileStream.Read(p_btBody, 0, p_objAppVar.m_intPageSize - p_objAppVar.m_intHeaderSize);
                        blnRetVal = true;
                    }
                }
                else
                {
                    if (p_objAppVar.m_strEdbPath.ToLower().EndsWith(".vmdk"))
                    {
                        ReadVMDKEDBPage(p_lFileOffset, ref p_btHeader,
                            ref p_btBody, p_objAppVar);
                        blnRetVal = true;
                    }
                    else if (p_objAppVar.m_strEdbPath.ToLower().EndsWith(".e01"))
                    {
                        ReadE01EDBPage(p_lFileOffset, ref p_btHeader,
                           ref p_btBody, p_objAppVar);
                        blnRetVal = true;
                    }
                    else if (p_objAppVar.m_strEdbPath.EndsWith(".001"))
                    {
                        ReadDDEDBPage(p_lFileOffset, ref p_btHeader,
                            ref p_btBody, p_objAppVar);
                        blnRetVal = true;
                    }
                    else
                    {
                        ReadFileSysEDBPage(p_lFileOffset, ref p_btHeader,
                            ref p_btBody, p_objAppVar);
                        blnRetVal = true;
                    }
                }
            }
            catch (Exception ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }

            return blnRetVal;
        }

        /// <summary>
        /// Replaces every space with the marker text surrounded by spaces, then appends
        /// m_appVariables.m_ReaderGuid. For example, "a b" becomes "a", a space, the marker, a
        /// space, "b", then the GUID text. A null input or a null m_appVariables is logged and
        /// gives null.
        /// </summary>
        internal string AddStringsForDemoReader(string p_ReaderValue)
        {
            string ReaderResult = null;

            try
            {
                p_ReaderValue = p_ReaderValue.Replace(" ", " PrinoVex_Demo ");
                ReaderResult = p_ReaderValue + m_appVariables.m_ReaderGuid;
            }
            catch (Exception exc)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(exc.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(exc.StackTrace);
            }

            return ReaderResult;
        }
                
        /// <summary>
        /// Reads p_iSize bytes at p_lFileOffset of the database that starts at the first fragment
        /// offset of the DD image. The result is the buffer length rather than the number of bytes
        /// actually read.
        /// </summary>
        private int ReadDDData(ref byte[] p_byteArrBuffer, long p_lFileOffset,
            int p_iSize, EdbEngine.ApplicationVariables p_objAppVar)
        {
            int bytesRead = 0;
            DDReader.DDStreamReader objDD = null;
            try
            {
                // A new reader is built on every call, from m_appVariables rather than
                // p_objAppVar, and is based at the first fragment offset. ReadDDEDBPage keeps a
                // cached reader instead.
                objDD = new DDReader.DDStreamReader(m_appVariables.m_strEdbPath, m_appVariables.m_lngOffsets[0]);
                objDD.Read(ref p_byteArrBuffer, p_lFileOffset, p_iSize);
                if (null != p_byteArrBuffer)
                    bytesRead = p_byteArrBuffer.Length;
            }
            catch (Exception ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return bytesRead;
        }

        /// <summary>
        /// Reads a page through the DD reader cached in m_appVariables.m_objDDStream, which is
        /// created on first use at the first fragment offset. Offsets here are database offsets
        /// relative to that base, and no walk over later fragments is made. The body length comes
        /// from m_intPgBodySize.
        /// </summary>
        private void ReadDDEDBPage(long p_lFileOffset, ref byte[] p_btHeader, ref byte[] p_btBody, EdbEngine.ApplicationVariables p_objAppVar)
        {
            EdbEngine.ReaderStreamObject objDD = null;
            long lngFpgOffset = 0;

            try
            {
                if (null == m_appVariables.m_objDDStream)
                {
                    m_appVariables.m_objDDStream = new EdbEngine.ReaderStreamObject(m_appVariables.m_strEdbPath,
                        m_appVariables.m_lngOffsets[0]);
                }
                objDD = (EdbEngine.ReaderStreamObject)m_appVariables.m_objDDStream;
                lngFpgOffset = p_lFileOffset;
                // Read takes the buffer by ref, so the reader may return a different array from
                // the one GetPageData allocated.
                objDD.f_objDDSTream.Read(ref p_btHeader, lngFpgOffset, m_appVariables.m_intHeaderSize);
                objDD.f_objDDSTream.Read(ref p_btBody, lngFpgOffset + m_appVariables.m_intHeaderSize, m_appVariables.m_intPgBodySize);
            }
            catch (Exception ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
        }

        /// <summary>
        /// Maps a database offset onto the E01 fragment list and reads the page with a single seek.
        /// A page that runs past the end of a fragment is joined with the start of the next.
        /// </summary>
        private void ReadE01EDBPage(long p_lFileOffset, ref byte[] p_btHeader, ref byte[] p_btBody, EdbEngine.ApplicationVariables p_objAppVar)
        {
            EdbEngine.E01StreamObject objE01 = null;

            try
            {
                // The image stream is created once and kept in ApplicationVariables, whereas
                // ReadE01FileData opens the image again on every call.
                if (null == p_objAppVar.m_objE01Stream)
                {
                    p_objAppVar.m_objE01Stream = new EdbEngine.E01StreamObject(p_objAppVar.m_strEdbPath);
                }
                objE01 = (EdbEngine.E01StreamObject)p_objAppVar.m_objE01Stream;

                // The lock holds together the seek and read pairs for one page, because every
                // caller on this ApplicationVariables shares the same image stream object.
                lock (p_objAppVar.m_objE01Stream)
                {
                    // Reading the whole page into one array lets ReadFragments join a page that
                    // crosses a fragment boundary. A short read leaves the tail zero before the
                    // split.
                    byte[] byteArrPage = new byte[p_objAppVar.m_intPageSize];
                    ReadFragments((o, b, i, c) => { objE01.m_objEWFStream.Seek(o, System.IO.SeekOrigin.Begin); return objE01.m_objEWFStream.Read(b, i, c); },
                        p_lFileOffset, byteArrPage, byteArrPage.Length);
                    // The header copy takes the first m_intHeaderSize bytes, and the body copy
                    // takes m_intPgBodySize bytes after them; both must fit within m_intPageSize,
                    // or Array.Copy throws and the failure is logged.
                    System.Array.Copy(byteArrPage, p_btHeader, p_objAppVar.m_intHeaderSize);
                    System.Array.Copy(byteArrPage, p_objAppVar.m_intHeaderSize, p_btBody, 0, p_objAppVar.m_intPgBodySize);
                }
            }
            catch (Exception ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
        }

        private void ReadFileSysEDBPage(long p_lFileOffset, ref byte[] p_btHeader, ref byte[] p_btBody,
            EdbEngine.ApplicationVariables p_objAppVar)
        {
            try
            {
                // Locks the same m_objStream object as the .edb branch of GetPageData, because
                // both set Position on the one shared FileStream before reading.
                lock (p_objAppVar.m_objStream)
                {
                    if (null == p_objAppVar.m_objStream.m_objFileStream)
                        p_objAppVar.m_objStream.m_objFileStream = new System.IO.FileStream(p_objAppVar.m_strEdbPath, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read);
                    System.IO.FileStream objFileStream = p_objAppVar.m_objStream.m_objFileStream;

                    // A page that runs past the end of a fragment is joined from the start of the
                    // next ones, then split into header and body.
                    byte[] byteBodyInMem = new byte[p_objAppVar.m_intPageSize];
                    // The callback sets Position and then reads. FileStream.Read may return fewer
                    // bytes than requested, and ReadFragments then stops.
                    ReadFragments((o, b, i, c) => { objFileStream.Position = o; return objFileStream.Read(b, i, c); },
                        p_lFileOffset, byteBodyInMem, byteBodyInMem.Length);
                    System.Array.Copy(byteBodyInMem, p_btHeader, p_objAppVar.m_intHeaderSize);
                    System.Array.Copy(byteBodyInMem, p_objAppVar.m_intHeaderSize, p_btBody, 0, (p_objAppVar.m_intPageSize - p_objAppVar.m_intHeaderSize));
                }
            }
            catch (Exception ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
        }

        /// <summary>
        /// Maps a database offset onto the fragment list and reads through the cached VMDK reader.
        /// No page is joined across a fragment boundary here.
        /// </summary>
        private void ReadVMDKEDBPage(long p_lFileOffset, ref byte[] p_btHeader, ref byte[] p_btBody,
                EdbEngine.ApplicationVariables p_objAppVar)
        {
            long lngTotal = 0;
            long lngFgpOffSet = 0;
            long lngPreSize = 0;
            long lngPageSize = 0;
            EdbEngine.VMDKStreamObject objVMDK = null;
            try
            {
                if (m_appVariables.m_objVMDKStream == null || null == m_appVariables.m_objVMDKStream)
                {
                    m_appVariables.m_objVMDKStream = new EdbEngine.VMDKStreamObject();
                    // The reader is built from the directory of m_strEdbPath.
                    ((EdbEngine.VMDKStreamObject)m_appVariables.m_objVMDKStream).f_objVMDKStm = new VMReader.VMDKStreamReader(System.IO.Path.GetDirectoryName(m_appVariables.m_strEdbPath));
                }
                objVMDK = (EdbEngine.VMDKStreamObject)m_appVariables.m_objVMDKStream;
                lngPreSize = 0;
                lngPageSize = p_lFileOffset;
                // lngPreSize is the running end of the fragments passed so far, and lngPageSize is
                // how far p_lFileOffset lies beyond them. Example: fragments of 8192 and 16384
                // bytes at source offsets 1000 and 50000, and offset 12288. The first fragment
                // ends at 8192, so the distance drops to 4096; the second fragment then gives
                // source offset 50000 + 4096 = 54096.
                for (int intIndex = 0; intIndex < m_appVariables.m_lngSizes.Count; intIndex++)
                {
                    lngPreSize = lngPreSize + m_appVariables.m_lngSizes[intIndex];
                    if (p_lFileOffset < lngPreSize)
                    {
                        if (lngTotal == 0)
                            lngFgpOffSet = m_appVariables.m_lngOffsets[intIndex] + lngPageSize;
                        else
                            lngFgpOffSet = m_appVariables.m_lngOffsets[intIndex] + (lngPageSize - lngTotal);
                        // Read returns new arrays through out parameters, replacing the ones
                        // GetPageData allocated. An offset past every fragment leaves those arrays
                        // untouched and all zero.
                        objVMDK.f_objVMDKStm.Read(out p_btHeader, lngFgpOffSet, m_appVariables.m_intHeaderSize);
                        objVMDK.f_objVMDKStm.Read(out p_btBody, lngFgpOffSet + m_appVariables.m_intHeaderSize, m_appVariables.m_intPgBodySize);
                        break;
                    }
                    lngPageSize = lngPageSize - m_appVariables.m_lngSizes[intIndex];
                }
            }
            catch (Exception ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
        }

        /// <summary>
        /// Reads p_iSize bytes at a database offset into a new array and returns the count that the
        /// image reader reports. The static lock makes every such read, across all instances, run
        /// one at a time. A failure is logged and gives 0, with the array still allocated.
        /// </summary>
        internal long GetBuffer(out byte[] p_byteArrBuffer, long p_lFileOffset, int p_iSize, EdbEngine.ApplicationVariables p_objAppVar)
        {
            long iRet = 0;
            p_byteArrBuffer = null;
            try
            {
                lock (m_objStreamLock)
                {
                    if (null == p_byteArrBuffer)
                        p_byteArrBuffer = new byte[p_iSize];

                    if (p_objAppVar.m_strEdbPath.ToLower().EndsWith(".vmdk"))
                    {
                        iRet = ReadVMDKData(ref p_byteArrBuffer, p_lFileOffset, p_iSize, p_objAppVar);
                    }
                    else if (p_objAppVar.m_strEdbPath.ToLower().EndsWith(".e01"))
                    {
                        iRet = ReadE01FileData(ref p_byteArrBuffer, p_lFileOffset, p_iSize, p_objAppVar);
                    }
                    else if (p_objAppVar.m_strEdbPath.EndsWith(".001"))
                    {
                        iRet = ReadDDData(ref p_byteArrBuffer, p_lFileOffset, p_iSize, p_objAppVar);
                    }
                    else
                    {   
                        iRet = ReadFileSysData(ref p_byteArrBuffer, p_lFileOffset, p_iSize, p_objAppVar);
                    }
                }
            }
            catch (Exception ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return iRet;
        }

        private int ReadE01FileData(ref byte[] p_byteArrBuffer, long p_lFileOffset,
                int p_iSize, EdbEngine.ApplicationVariables p_objAppVar)
        {
            E01Reader.EWFImageStream objE01 = null;
            NPS.Libewfcs.EWFImageReader objEWF = null;
            NPS.Libewfcs.EWFSegmentFileStreamProvider objProvider = null;
            int bytesRead = 0;

            try
            {
                // The image is opened afresh on every call through a segment-file provider, with
                // Adler-32 validation turned off.
                objProvider = new NPS.Libewfcs.EWFSegmentFileStreamProvider();
                objEWF = new NPS.Libewfcs.EWFImageReader(objProvider, p_objAppVar.m_strEdbPath);
                objEWF.DisableAdler32Validation = true;
                objE01 = new E01Reader.EWFImageStream(objEWF);

                // bytesRead is assigned only when ReadFragments returns, so a failure part-way is
                // logged and gives 0 even if some chunks were already copied.
                bytesRead = ReadFragments((o, b, i, c) => { objE01.Seek(o, SeekOrigin.Begin); return objE01.Read(b, i, c); },
                    p_lFileOffset, p_byteArrBuffer, p_iSize);
            }
            catch (Exception ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            finally
            {
                // The stream, the provider and the image reader are all closed in finally, whether
                // or not the read succeeded.
                if (null != objE01)
                {
                    objE01.Close();
                    objE01 = null;
                }
                if (null != objProvider)
                {
                    objProvider.Close();
                    objProvider = null;
                }
                if (null != objEWF)
                {
                    objEWF.Close();
                    objEWF = null;
                }
            }
            return bytesRead;
        }

        /// <summary>
        /// Reads p_iSize bytes at the database offset p_lFileOffset through the fragment list:
        /// fragment i starts at m_lngOffsets[i] of the source and is m_lngSizes[i] bytes long. A
        /// range that runs past the end of a fragment goes on at the start of the next one.
        /// p_objRead reads count bytes at a source offset into the buffer at an index. Returns the
        /// bytes read.
        /// </summary>
        private int ReadFragments(Func<long, byte[], int, int, int> p_objRead, long p_lFileOffset, byte[] p_byteArrBuffer, int p_iSize)
        {
            int intTotalBytesRead = 0;
            long lngTotal = 0;
            // lngTotal is the database offset where fragment intIndex begins, and lngRelative is
            // how far the next unread byte lies into that fragment. A fragment lying wholly before
            // the range gives a lngRelative at or past its size and is skipped. m_lngSizes is
            // indexed in step with m_lngOffsets, so it needs at least as many entries.
            for (int intIndex = 0; intIndex < m_appVariables.m_lngOffsets.Count && intTotalBytesRead < p_iSize; intIndex++)
            {
                // Example: offsets 4096 and 100000, sizes 8192 each, reading 4096 bytes at 6144.
                // Fragment 0 gives relative 6144 and a 2048-byte chunk from source 10240. Fragment
                // 1 gives relative 0 and the remaining 2048 bytes from source 100000.
                long lngRelative = p_lFileOffset + intTotalBytesRead - lngTotal;
                if (lngRelative < m_appVariables.m_lngSizes[intIndex])
                {
                    int intChunk = (int)Math.Min(p_iSize - intTotalBytesRead, m_appVariables.m_lngSizes[intIndex] - lngRelative);
                    // A short read stops the walk, and the partial chunk is not counted, so the
                    // result covers only whole chunks.
                    if (p_objRead(m_appVariables.m_lngOffsets[intIndex] + lngRelative, p_byteArrBuffer, intTotalBytesRead, intChunk) < intChunk)
                        break;
                    intTotalBytesRead += intChunk;
                }
                lngTotal += m_appVariables.m_lngSizes[intIndex];
            }
            // Returns 0 when p_lFileOffset lies past the end of every fragment.
            return intTotalBytesRead;
        }

        private int ReadFileSysData(ref byte[] p_byteArrBuffer, long p_lFileOffset,
                int p_iSize, EdbEngine.ApplicationVariables p_objAppVar)
        {
            System.IO.FileStream ofileStream = null;
            System.IO.BinaryReader sBinaryReader = null;
            int bytesRead = 0;
            try
            {
                // The source file is opened again for each call, so fragment offsets are positions
                // within this file.
                ofileStream = new System.IO.FileStream(p_objAppVar.m_strEdbPath, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read);

                sBinaryReader = new System.IO.BinaryReader(ofileStream);
                // BinaryReader.Read may return fewer bytes than requested near the end of the
                // file, which ends the fragment walk. A failure is logged and returns 0.
                bytesRead = ReadFragments((o, b, i, c) => { ofileStream.Seek(o, SeekOrigin.Begin); return sBinaryReader.Read(b, i, c); },
                    p_lFileOffset, p_byteArrBuffer, p_iSize);
            }
            catch (Exception ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            finally
            {
                if (null != ofileStream)
                {
                    ofileStream.Close();
                    ofileStream = null;
                }
                if (null != sBinaryReader)
                {
                    sBinaryReader.Close();
                    sBinaryReader = null;
                }
            }
            return bytesRead;
        }

        /// <summary>
        /// Builds a VMDK reader from the directory of the path and reads p_iSize bytes at
        /// p_lFileOffset of the database through the fragment list.
        /// </summary>
        private int ReadVMDKData(ref byte[] p_byteArrBuffer, long p_lFileOffset,
            int p_iSize, EdbEngine.ApplicationVariables p_objAppVar)
        {
            int bytesRead = 0;

            VMReader.VMDKStreamReader objVMDK = null;
            try
            {
                // Unlike ReadVMDKEDBPage, this builds a new reader on every call instead of
                // caching one in ApplicationVariables.
                objVMDK = new VMReader.VMDKStreamReader(System.IO.Path.GetDirectoryName(m_appVariables.m_strEdbPath));

                // The callback always reports c, so ReadFragments never stops early on this path.
                // If the reader returns fewer than c bytes, Array.Copy throws, the failure is
                // logged and the result is 0.
                bytesRead = ReadFragments((o, b, i, c) => { byte[] t; objVMDK.Read(out t, o, c); System.Array.Copy(t, 0, b, i, c); return c; },
                    p_lFileOffset, p_byteArrBuffer, p_iSize);
            }
            catch (Exception ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return bytesRead;
        }

        /// <summary>
        /// Turns a page number into a file offset as (p_intPgNum + 1) * m_intPageSize, so page 0 is
        /// the second page-sized block; with 8192-byte pages, page 5 starts at 49152. The parameter
        /// named m_appVariables hides the field of the same name in this method. A stop request or
        /// a failed read returns a default EdbPage with no header filled in.
        /// </summary>
        internal EdbPage GetEdbPageInstance(int p_intPgNum, EdbEngine.ApplicationVariables m_appVariables)
        {
            byte[] btHeader = null;
            byte[] btBody = null;
            EdbPage objEdbPage = new EdbPage();
            try
            {
                lock (m_objStreamLock)
                {
                    if (m_appVariables.isStopEventRaised) return objEdbPage;
                    long offset = (((long)(p_intPgNum + 1)) * (m_appVariables.m_intPageSize));
                    if (GetPageData(offset, out btHeader, out btBody, m_appVariables))
                    {
                        GCHandle handle;
                        // Pinning keeps the array from moving while PtrToStructure copies from its
                        // address; the handle is freed right after the copy.
                        handle = GCHandle.Alloc(btHeader, GCHandleType.Pinned);

                        objEdbPage = new EdbPage(m_appVariables.m_intPageSize - m_appVariables.m_intHeaderSize);
                        objEdbPage.m_pgHead = (EdbPage.Header)Marshal.PtrToStructure(handle.AddrOfPinnedObject(), typeof(EdbPage.Header));
                        handle.Free();
                        objEdbPage.pageBody = btBody;
                    }
                }
            }
            catch (Exception ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            finally
            {
                btBody = null;
                btHeader = null;
            }
            return objEdbPage;
        }

        internal byte[] HexStringToByteArray(String Hex)
        {
            byte[] Bytes = new byte[Hex.Length / 2];

            // The table is indexed by character minus '0'. '0' to '9' give 0 to 9; the seven
            // characters from ':' to '@' give 0; 'A' to 'F', at indexes 17 to 22, give 10 to 15.
            // Lower-case letters work because of ToUpper. Any other character falls outside the
            // table and throws.
            int[] HexValue = new int[] { 0x00, 0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08, 0x09, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x0A, 0x0B, 0x0C, 0x0D, 0x0E, 0x0F };

            for (int x = 0, i = 0; i < Hex.Length; i += 2, x += 1)
            {
                // Each pair of characters forms one byte, high digit first: "1F" gives 1 << 4 | 15
                // = 31. An odd length makes Hex[i + 1] run past the end of the string and throw.
                Bytes[x] = (byte)(HexValue[Char.ToUpper(Hex[i + 0]) - '0'] << 4 | HexValue[Char.ToUpper(Hex[i + 1]) - '0']);
            }

            return Bytes;
        }

        /// <summary>
        /// Builds a unique .eml path in a temp folder next to the executing assembly, creating the
        /// folder if needed; the file itself is not created. On failure it logs and returns
        /// whatever was built so far, which can be the folder path alone or an empty string.
        /// </summary>
        internal string GenerateEmlPath()
        {
            string strGuid = "";
            try
            {
                strGuid = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
                strGuid += "\\temp";
                System.IO.Directory.CreateDirectory(strGuid);
                strGuid = strGuid + "\\" + System.Guid.NewGuid().ToString() + ".eml";
            }
            catch (Exception ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }
            return strGuid;
        }

        /// <summary>
        /// Unpacks 7-bit characters packed into bytes, low bits first, skipping the first byte of
        /// p_btData. Each input byte supplies the low bits of the current character, and its
        /// leftover high bits carry into the next character. After seven bytes, the carry holds a
        /// whole eighth character. Any exception returns an empty string.
        /// </summary>
        internal string AsciiDeCompressionAlgorithm(ref byte[] p_btData)
        {
            string strRetVal = "";
            try
            {
                byte btIndex = 0;
                byte btBitNo = 0;
                byte btRemain = 0;
                byte btTemp = 0;
                byte btTemp1 = 0;
                StringBuilder strBld = new StringBuilder();
                for (int intIndex = 1; intIndex < p_btData.Length; intIndex++)
                {
                    btIndex = p_btData[intIndex];
                    btTemp = btRemain;
                    // After seven bytes, btRemain is a full character. It is emitted, and intIndex
                    // is stepped back so that the same byte starts the next group with no carry.
                    if (btBitNo == 7)
                    {
                        strBld.Append(Char.ConvertFromUtf32((int)btTemp));
                        btRemain = 0;
                        btBitNo = 0;
                        intIndex--;
                    }
                    else
                    {
                        // Shifting left by btBitNo + 1 and back keeps the low 7 - btBitNo bits,
                        // which then move up by btBitNo above the carried bits. Example starting
                        // with carry 0: byte 0xC8 keeps 0x48, 'H', and carries its top bit, 1.
                        // Byte 0x32 then keeps 0x32, which shifts to 0x64, and OR 1 gives 0x65,
                        // 'e'.
                        btTemp1 = (byte)(btIndex << (btBitNo + 1));
                        btTemp1 >>= (btBitNo + 1);
                        btTemp1 <<= btBitNo;
                        btTemp |= btTemp1;
                        btBitNo = (byte)(btBitNo + 1);
                        // After the increment, the top btBitNo bits of the byte carry into the
                        // next character.
                        btRemain = (byte)(btIndex >> (8 - btBitNo));
                        strBld.Append(Char.ConvertFromUtf32((int)btTemp));
                    }
                    btIndex = 0;
                    btTemp1 = 0;
                    btTemp = 0;
                }
                // A full carry is still pending when the data ends right after a seven-byte group,
                // so it is emitted here.
                if (btBitNo == 7)
                {
                    strBld.Append(Char.ConvertFromUtf32((int)btRemain));
                }
                strRetVal = strBld.ToString();
            }
            catch (Exception exc)
            {
            }

            return strRetVal;
        }

        /// <summary>
        /// Decode EDB PPM compressed data upto win2k3
        /// </summary>
        internal Boolean DecompressWin2k3(ref byte[] inputData, out byte[] outputBuffer)
        {
            System.IO.Stream stream = null;
            System.IO.BinaryReader reader = null;
            Boolean isok = false;
            uint i, b, v, j, len, offset, offset2, length = 0;
            byte[] data;
            i = b = v = j = len = offset = offset2 = length = 0;
            outputBuffer = null;
            try
            {
                stream = new MemoryStream(inputData);
                reader = new System.IO.BinaryReader(stream);
                // The first byte is skipped and the next two give the output length, so the packed
                // stream starts at byte 3.
                reader.BaseStream.Position += 1;

                length = reader.ReadUInt16();
                data = reader.ReadBytes(inputData.Length - 3);

                // outputBuffer is sized from that length. Any read past the end of data, or any
                // write past the end of outputBuffer, throws, and the method returns false with a
                // partly filled buffer.
                outputBuffer = new byte[(int)length];

                while (i < length)
                {
                    // Flags arrive 32 at a time in a little-endian word and are taken from the
                    // most significant bit down; b counts the bits left.
                    if (b == 0)
                    {
                        v = (uint)(data[j + 3] << 24 | data[j + 2] << 16 | data[j + 1] << 8 | data[j]);
                        j = j + 4;
                        b = 32;
                    }

                    b--;
                    // A clear bit copies one literal byte.
                    if ((v >> (int)b & 1) == 0)
                    {
                        outputBuffer[i] = data[j];
                        j++;
                        i++;
                    }
                    else
                    {
                        // A set bit reads a 16-bit little-endian word. The value divided by 8 is
                        // the distance back minus one, and the low 3 bits are the length minus 3.
                        // Example: 0x0010 gives distance field 2 and length 3, copying from i - 3.
                        offset = (uint)(data[j + 1] << 8 | data[j]); j = j + 2;
                        offset2 = offset / 8;
                        offset = offset % 8;
                        // A length code of 7 is extended from a nibble. The first extension reads
                        // a new byte, uses its low nibble and stores that byte's index in len. The
                        // next extension uses the high nibble of the same byte and reads nothing.
                        // Example: nibble 5 gives 5 + 7 + 3 = 15 bytes.
                        if (offset == 7)
                        {
                            if (len == 0)
                            {
                                len = j;
                                offset = (uint)(data[j] % 16);
                                j++;
                            }
                            else
                            {
                                offset = (uint)(data[len] / 16);
                                len = 0;
                            }

                            // Nibble 15 adds a further byte, and that byte being 255 means a
                            // 16-bit count follows. Example: byte 10 gives 10 + 15 + 7 + 3 = 35.
                            // The 16-bit form gives the count minus 22 plus 25, which is count +
                            // 3.
                            if (offset == 15)
                            {
                                offset = data[j];
                                j++;
                                if (offset == 255)
                                {
                                    offset = (uint)(data[j + 1] << 8 | data[j]); j = j + 2;
                                    offset = offset - 22;
                                }
                                offset = offset + 15;
                            }

                            offset = offset + 7;
                        }
                        offset = offset + 3;
                        // Copies one byte at a time, so a distance shorter than the length repeats
                        // recent output, for example a run of one byte.
                        while (offset != 0)
                        {
                            outputBuffer[i] = (byte)outputBuffer[i - offset2 - 1];
                            i++;
                            offset--;
                        }
                    }
                }
                isok = true;
            }
            catch (Exception ex)
            {
                isok = false;
            }
            finally
            {
                if (reader != null)
                {
                    reader.Close();
                    reader = null;
                }
            }

            return isok;
        }

        /// <summary>
        /// Reads the 16-byte header as four little-endian 32-bit values and reports whether the
        /// third equals the signature that LzfuDecoderVersion2 decompresses. Input shorter than 16
        /// bytes ends in a swallowed exception and returns false. The other signature that the
        /// decoder accepts also returns false here.
        /// </summary>
        public bool isLzfuDecoderVersion2Data(byte[] p_InBufferArr)
        {
            MemoryStream oMemoryStream = new MemoryStream(p_InBufferArr);
            System.IO.BinaryReader oBinaryReader = new System.IO.BinaryReader(oMemoryStream);
            try
            {
                int cSize = oBinaryReader.ReadInt32();
                int ucSize = oBinaryReader.ReadInt32();
                int sign = oBinaryReader.ReadInt32();
                int crc = oBinaryReader.ReadInt32();
                if (sign == 1967544908)
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
            }
            finally
            {
                if (oBinaryReader != null)
                {
                    oBinaryReader.Close();
                    oBinaryReader = null;
                }
                if (oMemoryStream != null)
                {
                    oMemoryStream.Close();
                    oMemoryStream = null;
                }
            }
            return false;
        }

        /// <summary>
        /// Compares the first 8 bytes, read as a little-endian 64-bit value, with a fixed signature
        /// constant. Data shorter than 8 bytes is logged and gives false.
        /// </summary>
        public bool CheckIfOLEFile(byte[] p_FileData)
        {
            bool blnResult = false;
            MemoryStream memStrm = new MemoryStream(p_FileData);
            System.IO.BinaryReader binReader = new System.IO.BinaryReader(memStrm);
            try
            {
                ulong i64class = binReader.ReadUInt64();
                if (i64class == 0xE11AB1A1E011CFD0)
                {
                    blnResult = true;
                }
            }
            catch (Exception ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return blnResult;
        }

        /// <summary>
        /// Caps the output array at what the input could produce. Each 2-byte reference yields at
        /// most 17 bytes (low nibble 15 plus 2), so the input after the 16-byte header can grow by
        /// at most 17/2, and 17 bytes are added as slack. Example: a 48-byte input allows 32 * 17 /
        /// 2 + 17 = 289 bytes, so a header claiming 100000 still gets a 289-byte array. A negative
        /// ucSize passes through the minimum unchanged.
        /// </summary>
        private static int GetLzfuOutputLength(int p_ucSize, int p_inputLength)
        {
            long lngMaxOutput = ((long)Math.Max(p_inputLength - 16, 0)) * 17 / 2 + 17;
            return (int)Math.Min((long)p_ucSize, lngMaxOutput);
        }

        /// <summary>
        /// Decodes a 16-byte header followed by data. For the compressed signature, it runs a
        /// sliding-window decoder whose 4096-byte window starts filled with predictSring and is
        /// written from just past it. For the other signature, it returns the bytes after the
        /// header as text. Output is decoded with the p_codePage encoding, and NUL characters are
        /// removed. Any other signature, a negative size or a failure outside the inner handlers
        /// returns false.
        /// </summary>
        public Boolean LzfuDecoderVersion2(byte[] p_InBufferArr, int p_codePage, out string p_StrValue)
        {
            p_StrValue = null;
            byte[] OutArr = null;
            byte[] prepopmemory = null;
            byte[] sliddingwin = new byte[4096];
            string predictSring = "{\\rtf1\\ansi\\mac\\deff0\\deftab720{\\fonttbl;}{\\f0\\fnil \\froman \\fswiss \\fmodern \\fscript \\fdecor MS Sans SerifSymbolArialTimes New RomanCourier{\\colortbl\\red0\\green0\\blue0\r\n\\par \\pard\\plain\\f0\\fs20\\b\\i\\u\\tab\\tx";

            MemoryStream oMemStm = new MemoryStream(p_InBufferArr);
            System.IO.BinaryReader oBinaryReader = new System.IO.BinaryReader(oMemStm);
            try
            {
                int cSize = oBinaryReader.ReadInt32();
                int ucSize = oBinaryReader.ReadInt32();
                int sign = oBinaryReader.ReadInt32();
                int crc = oBinaryReader.ReadInt32();

                if (sign == 1967544908)
                {

                    // Sized by GetLzfuOutputLength, so a large ucSize in a short input cannot
                    // force a huge array. A negative size makes the allocation throw, and the
                    // outer handler returns false.
                    OutArr = new byte[GetLzfuOutputLength(ucSize, p_InBufferArr.Length)];

                    int r = 0, w = 0, flags, copyoffset;
                    int i, j, cpystr;
                    int m_windowoffset = 0;
                    try
                    {
                        prepopmemory = Encoding.UTF8.GetBytes(predictSring);
                        // predictSring is all ASCII, so its UTF-8 byte count equals its Length and
                        // the copy fills exactly that many window bytes.
                        Array.Copy(prepopmemory, 0, sliddingwin, 0, predictSring.Length);
                    }
                    catch (Exception ex)
                    {
                        EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                        EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
                    }
                    // Window writes start right after the preloaded text and wrap at 4096.
                    m_windowoffset = predictSring.Length;
                    r = 16;
                    try
                    {
                        // The loop stops two bytes before the end of the input or when the output
                        // array is full.
                        while (r < (p_InBufferArr.Length - 2) && w < OutArr.Length)
                        {
                            // Each flag byte governs up to eight items, lowest bit first: a set
                            // bit is a 2-byte reference into the window, and a clear bit is a
                            // literal byte.
                            flags = p_InBufferArr[r++] & 0xFF;
                            // An exception inside one flag group, such as reading past the input,
                            // is swallowed here, and the while condition then decides whether
                            // decoding continues.
                            try
                            {
                                for (i = 0; i < 8 && w < OutArr.Length; ++i)
                                {
                                    Boolean isOk = ((flags & 1) == 1);
                                    flags >>= 1;
                                    if (isOk)
                                    {
                                        int s1 = p_InBufferArr[r++] & 0xFF;
                                        int s2 = p_InBufferArr[r++] & 0xFF;
                                        // The reference is a 12-bit window position (the first
                                        // byte and the high nibble of the second) and a length
                                        // equal to the low nibble plus 2. Example: bytes 0x0A and
                                        // 0x53 give position 0xA5 = 165 and a length of 5 bytes.
                                        copyoffset = ((s1 << 4) | (s2 >> 4));
                                        cpystr = (s2 & 0xF) + 2;
                                        try
                                        {
                                            int k = copyoffset;

                                            for (j = 0; j < cpystr && w < OutArr.Length; j++)
                                            {
                                                OutArr[w] = sliddingwin[k];
                                                // Each copied byte is also written at the window's
                                                // write position, so a reference can copy bytes it
                                                // has just produced.
                                                sliddingwin[m_windowoffset] = sliddingwin[k];
                                                ++w;
                                                ++m_windowoffset;
                                                m_windowoffset %= 4096;
                                                k++;
                                                k %= 4096;
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                                            EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
                                        }
                                    }
                                    else
                                    {
                                        // A literal goes both into the window and to the output.
                                        sliddingwin[m_windowoffset] = p_InBufferArr[r];
                                        ++m_windowoffset;
                                        m_windowoffset %= 4096;
                                        OutArr[w++] = p_InBufferArr[r++];
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                            }
                        }
                        // A shortfall is only logged; the partial text is still returned with
                        // true.
                        if (!(w == ucSize))
                        {
                            EdbEngine.ObjectHolder.m_objLogFile.Info("Error decompressing RTF! Expected " + ucSize + " bytes, got " + w + "bytes");
                        }
                    }
                    catch (Exception ex)
                    {
                    }
                    if (OutArr != null)
                    {
                        p_StrValue = Encoding.GetEncoding(p_codePage).GetString(OutArr);
                        // Unwritten bytes at the end of the output array are zero, so removing NUL
                        // characters drops them from the text.
                        p_StrValue = p_StrValue.Replace("\0", "");

                    }
                    return true;
                }
                else if (sign == 1095517517)
                {
                    // For this signature, the bytes after the header are used as they are.
                    OutArr = new byte[p_InBufferArr.Length - 16];
                    Array.Copy(p_InBufferArr, 16, OutArr, 0, p_InBufferArr.Length - 16);
                    p_StrValue = Encoding.GetEncoding(p_codePage).GetString(OutArr);
                    return true;
                }
            }
            catch (Exception ex)
            {
            }
            finally
            {
                if (oBinaryReader != null)
                {
                    oBinaryReader.Close();
                    oBinaryReader = null;
                }
                if (oMemStm != null)
                {
                    oMemStm.Close();
                    oMemStm = null;
                }
                OutArr = null;
                prepopmemory = null;
                sliddingwin = null;
            }
            return false;
        }
        

        /// <summary>
        /// Same decoder as the overload that takes a code page, with three differences: the text is
        /// always UTF-8, NUL characters are kept, and there is no handler around a flag group. An
        /// input that ends inside a flag group therefore reaches the outer handler and returns
        /// false.
        /// </summary>
        public Boolean LzfuDecoderVersion2(byte[] p_InBufferArr, out string p_StrValue)
        {
            p_StrValue = null;
            byte[] OutArr = null;
            byte[] prepopmemory = null;
            byte[] sliddingwin = new byte[4096];
            string predictSring = "{\\rtf1\\ansi\\mac\\deff0\\deftab720{\\fonttbl;}{\\f0\\fnil \\froman \\fswiss \\fmodern \\fscript \\fdecor MS Sans SerifSymbolArialTimes New RomanCourier{\\colortbl\\red0\\green0\\blue0\r\n\\par \\pard\\plain\\f0\\fs20\\b\\i\\u\\tab\\tx";

            MemoryStream oMemStm = new MemoryStream(p_InBufferArr);
            System.IO.BinaryReader oBinaryReader = new System.IO.BinaryReader(oMemStm);
            try
            {
                int cSize = oBinaryReader.ReadInt32();
                int ucSize = oBinaryReader.ReadInt32();
                int sign = oBinaryReader.ReadInt32();
                int crc = oBinaryReader.ReadInt32();

                if (sign == 1967544908)
                {

                    // The cap from GetLzfuOutputLength applies here too, so a short input cannot
                    // claim a huge output.
                    OutArr = new byte[GetLzfuOutputLength(ucSize, p_InBufferArr.Length)];

                    int r = 0, w = 0, flags, copyoffset;
                    int i, j, cpystr;
                    int m_windowoffset = 0;
                    try
                    {
                        prepopmemory = Encoding.UTF8.GetBytes(predictSring);
                        Array.Copy(prepopmemory, 0, sliddingwin, 0, predictSring.Length);
                    }
                    catch (Exception ex)
                    {
                        EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                        EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
                    }
                    m_windowoffset = predictSring.Length;
                    r = 16;
                    while (r < (p_InBufferArr.Length - 2) && w < OutArr.Length)
                    {
                        flags = p_InBufferArr[r++] & 0xFF;
                        for (i = 0; i < 8 && w < OutArr.Length; ++i)
                        {
                            Boolean isOk = ((flags & 1) == 1);
                            flags >>= 1;
                            if (isOk)
                            {
                                int s1 = p_InBufferArr[r++] & 0xFF;
                                int s2 = p_InBufferArr[r++] & 0xFF;
                                // Same 12-bit window position and length-minus-2 layout as in the
                                // code-page overload.
                                copyoffset = ((s1 << 4) | (s2 >> 4));
                                cpystr = (s2 & 0xF) + 2;
                                try
                                {
                                    int k = copyoffset;

                                    for (j = 0; j < cpystr && w < OutArr.Length; j++)
                                    {
                                        OutArr[w] = sliddingwin[k];
                                        sliddingwin[m_windowoffset] = sliddingwin[k];
                                        ++w;
                                        ++m_windowoffset;
                                        m_windowoffset %= 4096;
                                        k++;
                                        k %= 4096;
                                    }
                                }
                                catch (Exception ex)
                                {
                                    EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                                    EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
                                }
                            }
                            else
                            {
                                sliddingwin[m_windowoffset] = p_InBufferArr[r];
                                ++m_windowoffset;
                                m_windowoffset %= 4096;
                                OutArr[w++] = p_InBufferArr[r++];
                            }
                        }
                    }
                    if (!(w == ucSize))
                    {
                        EdbEngine.ObjectHolder.m_objLogFile.Info("Error decompressing RTF! Expected " + ucSize + " bytes, got " + w + "bytes");
                    }
                    // Unwritten bytes at the end of the output array remain in the string as NUL
                    // characters.
                    p_StrValue = Encoding.UTF8.GetString(OutArr);
                    return true;
                }
                else if (sign == 1095517517)
                {
                    OutArr = new byte[p_InBufferArr.Length - 16];
                    Array.Copy(p_InBufferArr, 16, OutArr, 0, p_InBufferArr.Length - 16);
                    p_StrValue = Encoding.UTF8.GetString(OutArr);
                    return true;
                }
            }
            catch (Exception ex)
            {
            }
            finally
            {
                if (oBinaryReader != null)
                {
                    oBinaryReader.Close();
                    oBinaryReader = null;
                }
                if (oMemStm != null)
                {
                    oMemStm.Close();
                    oMemStm = null;
                }
                OutArr = null;
                prepopmemory = null;
                sliddingwin = null;
            }
            return false;
        }

        /// <summary>
        /// Runs the whole page scan and then builds tables from its results. After AdvanceScan
        /// fills the leaf and long-value collections and they are sorted, it gathers the leaf pages
        /// listed under key 3 of m_hshLeafPages and reads them as MSysObjects. It then reads the
        /// mailbox table, the per-mailbox folder tables for the two format versions checked below,
        /// and finally the Folders table. Unless an exception occurs, the result is that of the
        /// last ReadTableLeafPages call, the Folders one.
        /// </summary>
        public Boolean ProcessAdvanceScan()
        {
            Boolean blnRetVal = false;
            LeafNodeDictionaryCollection<Oyster.Math.IntX, int> objCollection = null;

            ArrayList arlLeafPageList = new ArrayList();
            int intTemp = 0;
            int intLength = 0;
            int intOffset = 0;
            Oyster.Math.IntX ixKey = 0;
            int intLeafPage = 0, intRecordOffset = 0;

            try
            {
                AdvanceScan();
                EdbEngine.ObjectHolder.SortAllKeysArrayLists(m_appVariables.m_hshLeafPages, m_appVariables);
                EdbEngine.ObjectHolder.SortAllKeysArrayLists(m_appVariables.m_hshLongValuePages, m_appVariables);

                if (m_appVariables.dbManager != null) m_appVariables.dbManager.CommitTransaction();
                if (m_appVariables.isStopEventRaised) return false;
                // If key 3 is missing, the cast yields null and the loop below throws, which the
                // outer handler turns into false.
                objCollection = (LeafNodeDictionaryCollection<Oyster.Math.IntX, int>)m_appVariables.m_hshLeafPages[3];
                for (intTemp = 0; intTemp < objCollection.g_iTotalCollectionCount; intTemp++)
                {
                    if(m_appVariables.isStopEventRaised) return false;
                    // Each non-null sub-list of local keys is resolved key by key to its leaf page
                    // number, and the first null sub-list ends the gathering. When there are no
                    // local key lists at all, GetAllLeafPages supplies the pages instead.
                    if (null != objCollection.m_arlLocalKeys)
                    {
                        if (null == objCollection.m_arlLocalKeys[intTemp])
                            break;
                        intLength = objCollection.m_arlLocalKeys[intTemp].Count;
                        for (intOffset = 0; intOffset < intLength; intOffset++)
                        {
                            ixKey = (Oyster.Math.IntX)objCollection.m_arlLocalKeys[intTemp][intOffset];
                            objCollection.Search(ixKey, out intLeafPage, out intRecordOffset);
                            arlLeafPageList.Add(intLeafPage);
                        }
                    }
                    else
                    {
                        arlLeafPageList = objCollection.GetAllLeafPages();
                        break;
                    }
                }
                if (null != arlLeafPageList && arlLeafPageList.Count > 0)
                {
                    try
                    {
                        // The gathered page numbers, which may repeat, are handed to an EdbTable
                        // named MSysObjects. A failed leaf read is logged but still sets the
                        // result to true here.
                        EdbTable objTable = new EdbTable(m_appVariables);
                        objTable.m_strTableName = "MSysObjects";
                        objTable.Init(arlLeafPageList);
                        if (!objTable.ReadLeafPagesForTable(ref arlLeafPageList))
                            EdbEngine.ObjectHolder.m_objLogFile.Error("Error in reading msysobject");
                        blnRetVal = true;
                    }
                    catch (Exception exc)
                    {
                        blnRetVal = false;
                        EdbEngine.ObjectHolder.m_objLogFile.Error(exc.Message);
                        EdbEngine.ObjectHolder.m_objLogFile.Error(exc.StackTrace);
                    }
                }


                // isPublicFolderScan is true exactly when the table name map has no Mailbox entry.
                if (!m_appVariables.m_hshTabNameMap.ContainsKey("Mailbox"))
                    m_appVariables.isPublicFolderScan = true;
                else
                    m_appVariables.isPublicFolderScan = false;

                if (null != updateScanStatus)
                    updateScanStatus(95);

                if (!m_appVariables.isPublicFolderScan)
                {
                    if (m_appVariables.m_hshTabNameMap.ContainsKey("Mailbox"))
                    {
                        if (EdbEngine.ObjectHolder.ReadTableLeafPages("Mailbox", m_appVariables))
                            blnRetVal = true;
                        else
                            blnRetVal = false;
                    }
                    else
                    {
                        throw new EdbException(uint.Parse("E0000033", System.Globalization.NumberStyles.AllowHexSpecifier),
                            "Could find Mailbox repository");
                    }
                }
                if (null != updateScanStatus)
                    updateScanStatus(98);

                if (m_appVariables.isPublicFolderScan)
                {
                    EDBPublicFolder obj = new EDBPublicFolder(m_appVariables);
                    m_appVariables.hshEDBPublicFolder[0] = obj;
                }

                // Folder table names differ by format version: "Folders-" plus the formatted
                // mailbox id for one, and "Folder_" plus the raw id for the other. A mailbox with
                // no such table is skipped, and a stop request ends the loop.
                if (m_appVariables.m_formatVersion == (int)EdbEngine.FormatVersion.EXCHANGE2010)
                {
                    if (m_appVariables.hshMailbox.Count != 0)
                    {
                        foreach (string key in m_appVariables.hshMailbox.Keys)
                        {
                            if (m_appVariables.isStopEventRaised)
                            {
                                break;
                            }
                            EdbMailbox oMailbox = (EdbMailbox)m_appVariables.hshMailbox[key];
                            string foldername = EdbMailbox.GetFormattedId(oMailbox.strMailBoxId);
                            if (m_appVariables.m_hshTabNameMap.ContainsKey("Folders-" + foldername))
                            {
                                if (EdbEngine.ObjectHolder.ReadTableLeafPages("Folders-" + foldername, m_appVariables))
                                    blnRetVal = true;
                                else
                                    blnRetVal = false;
                            }
                        }
                    }
                }
                else if (m_appVariables.m_formatVersion == (int)EdbEngine.FormatVersion.EXCHANGE2013)
                {
                    if (m_appVariables.hshMailbox.Count != 0)
                    {
                        foreach (string key in m_appVariables.hshMailbox.Keys)
                        {
                            if (m_appVariables.isStopEventRaised)
                            {
                                break;
                            }
                            EdbMailbox oMailbox = (EdbMailbox)m_appVariables.hshMailbox[key];
                            string strFldrKey = "Folder_" + oMailbox.strMailBoxId;
                            if (m_appVariables.m_hshTabNameMap.ContainsKey(strFldrKey))
                            {
                                if (EdbEngine.ObjectHolder.ReadTableLeafPages(strFldrKey, m_appVariables))
                                    blnRetVal = true;
                                else
                                    blnRetVal = false;
                            }
                        }
                    }
                }
                // Read for every database; its result overwrites those of the tables above.
                if (EdbEngine.ObjectHolder.ReadTableLeafPages("Folders", m_appVariables))
                    blnRetVal = true;
                else
                    blnRetVal = false;
                if (null != updateScanStatus)
                    updateScanStatus(100);
            }
            catch (Exception ex)
            {
                blnRetVal = false;
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            finally
            {
                objCollection = null;
                if (null != arlLeafPageList)
                {
                    arlLeafPageList.Clear();
                    arlLeafPageList = null;
                }

            }
            return blnRetVal;
        }

        /// <summary>
        /// Divides the file into page ranges for Scan and runs them one after another on the
        /// calling thread. With intMaxCount set to 1 there is a single range. For paths ending in
        /// edb it first opens a new FileStream into m_objStream and takes the size from that file;
        /// otherwise m_lngFileSize is used. Example: a 10485760-byte file with 8192-byte pages has
        /// 1280 pages, and the range runs from 16384 to 10485760, skipping the first two pages.
        /// </summary>
        private Boolean AdvanceScan()
        {
            bool blnRetVal = false;
            long intOffset = 0;
            //start & end offsets are for either edb file or vmdk file..!!!!
            long lngEndOffset = 0;
            long lngStrtOffset = 0;

            //Number of threads for scanning..!!!
            int intMaxCount = 1;

            AdvScanThreadParam scanThrdparam = null;
            try
            {
                // This assignment replaces any stream already held in m_objStream.
                if (m_appVariables.m_strEdbPath.ToLower().EndsWith("edb"))
                    m_appVariables.m_objStream.m_objFileStream = new System.IO.FileStream(m_appVariables.m_strEdbPath, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read);

                m_appVariables.m_intCurrentPage = 0;
                if (m_appVariables.m_strEdbPath.ToLower().EndsWith("edb"))
                    intOffset = m_appVariables.m_objStream.m_objFileStream.Length;
                else
                    intOffset = m_appVariables.m_lngFileSize;

                long intTotalNoOfPages = intOffset / m_appVariables.m_intPageSize;

                m_appVariables.m_lngTotalNoOfPages = intTotalNoOfPages;
                long intPgCountPerThrd = intTotalNoOfPages / intMaxCount;

                m_appVariables.m_lngPagesPerThread = intPgCountPerThrd;

                long intbytesPerThread = intPgCountPerThrd * m_appVariables.m_intPageSize;
                int i = 0;
                while (i < intMaxCount)
                {
                    try
                    {
                        if (m_appVariables.isStopEventRaised)
                        {
                            break;
                        }
                        // The first range starts two pages in. Any later range starts at i times
                        // the bytes per range, and the last range ends at the full size so that a
                        // remainder of pages is not lost.
                        if (i == 0)
                            lngStrtOffset = m_appVariables.m_intPageSize * 2;
                        else
                            lngStrtOffset = i * intbytesPerThread;

                        if (i == intMaxCount - 1)
                            lngEndOffset = intOffset;
                        else
                            lngEndOffset = (i + 1) * intbytesPerThread;

                        scanThrdparam = new AdvScanThreadParam(
                            lngStrtOffset,
                            lngEndOffset,
                            m_appVariables.m_objStream.m_objFileStream,
                            null);

                        // Scan runs on a separate helper over the same ApplicationVariables, and
                        // its progress is forwarded through EdbEngine_UpdateScanStatus to this
                        // instance's subscribers.
                        EdbHelper objHelper = new EdbHelper(m_appVariables);
                        objHelper.updateScanStatus += new ScanStatusUpdateHandler(EdbEngine_UpdateScanStatus);
                        objHelper.Scan(scanThrdparam);
                    }
                    catch (Exception ex)
                    {
                        EdbEngine.ObjectHolder.m_objLogFile.Error("Thread " + i + " failed.");
                        EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                        EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
                    }
                    i++;
                }

                blnRetVal = true;
            }
            catch (Exception exc)
            {
                blnRetVal = false;
                EdbEngine.ObjectHolder.m_objLogFile.Error(exc.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(exc.StackTrace);

            }


            return blnRetVal;
        }

        /// <summary>
        /// Re-raises a progress value from an inner helper on this instance. Exceptions thrown by
        /// subscribers are swallowed, so they never reach Scan.
        /// </summary>
        internal void EdbEngine_UpdateScanStatus(int p_intPer)
        {
            try
            {
                if (null != updateScanStatus)
                    updateScanStatus(p_intPer);
            }
            catch (Exception exc) { }
        }

        /// <summary>
        /// Walks the pages from StartOffset to EndOffset. For each leaf page that passes the flag
        /// test, it reads the common key from tag 0 and the first record's key from tag 1, then
        /// records the page number under its table id and key. Long-value pages go to
        /// m_hshLongValuePages and the rest to m_hshLeafPages. Paths ending in edb are read in 1
        /// MiB blocks from the shared FileStream; other sources are read page by page through
        /// GetBuffer. Shared counters and collections are updated under EdbHelper_locker.
        /// </summary>
        public void Scan(object p_ThreadParam)
        {

            AdvScanThreadParam scanThrdParam = (AdvScanThreadParam)p_ThreadParam;
            System.IO.MemoryStream tagData = null;
            System.IO.BinaryReader tagReader = null;
            long lngStrtOffset = scanThrdParam.StartOffset;
            long lngcurOffset = lngStrtOffset;
            long lngReqLen = scanThrdParam.EndOffset;
            long filePtr = 0;
            byte[] myarr = null;
            long endin = 0;
            // The block bookkeeping below resets when remBytes reaches exactly this size, which
            // happens when the page size divides 1 MiB; 8192 does so after 128 pages.
            int byteToread = 1024 * 1024;
            int remBytes = 0;
            int iSP = 0;
            // pgnumber follows the numbering of GetEdbPageInstance, where page n lies at (n + 1) *
            // page size, so a start two pages in gives 1.
            int pgnumber = (int)(lngStrtOffset / m_appVariables.m_intPageSize) - 1; //for handling separately
            int ndivcount = 0;
            short i16TagSize;
            short i16TagOffset;
            short i16Flags;
            int intPageCount;
            byte[] btFileData = null;
            try
            {
                byte[] btData = new byte[m_appVariables.m_intPageSize];
                btFileData = new byte[byteToread];
                if (null != scanThrdParam.m_fileStream)
                {
                    scanThrdParam.m_fileStream.Position = scanThrdParam.StartOffset;
                    filePtr = scanThrdParam.m_fileStream.Position;
                }
                EdbEngine.ObjectHolder.m_objLogFile.Error("Total Number of Pages : " + m_appVariables.m_lngTotalNoOfPages);
                // The loop runs while filePtr is below EndOffset or the page count has not passed
                // m_lngTotalNoOfPages. It also ends on a stop request and at the breaks inside.
                for (intPageCount = 1; ((filePtr < lngReqLen) || (intPageCount <= m_appVariables.m_lngTotalNoOfPages)); intPageCount++)
                {
                    if (m_appVariables.isStopEventRaised)
                    {
                        break;
                    }
                    try
                    {
                        if (!string.IsNullOrEmpty(m_appVariables.m_strEdbPath) && m_appVariables.m_strEdbPath.ToLower().EndsWith("edb"))
                        {
                            // remBytes is the offset of the next unread page within the current 1
                            // MiB block, and 0 means a new block must be read. The return value of
                            // Read is not used.
                            if (remBytes == 0)
                            {
                                // Once the stream position reaches EndOffset exactly, the scan
                                // ends before another block is read.
                                if (scanThrdParam.m_fileStream.Position == lngReqLen)
                                {
                                    break;
                                }
                                scanThrdParam.m_fileStream.Read(btFileData, 0, byteToread);
                                Array.Copy(btFileData, 0, btData, 0, m_appVariables.m_intPageSize);
                                remBytes = remBytes + m_appVariables.m_intPageSize;
                            }
                            else
                            {
                                if (btFileData.Length == remBytes)
                                {
                                    break;
                                }
                                Array.Copy(btFileData, remBytes, btData, 0, m_appVariables.m_intPageSize);
                                remBytes = remBytes + m_appVariables.m_intPageSize;
                                // Example with 8192-byte pages: a block holds 128 pages. After the
                                // 128th copy remBytes is 1048576, so it resets to 0 and the next
                                // pass reads a new block.
                                if (remBytes == byteToread)
                                    remBytes = 0;
                            }
                            filePtr = filePtr + m_appVariables.m_intPageSize;
                        }
                        else
                        {
                            // For image sources, GetBuffer maps lngcurOffset through the fragment
                            // lists. The loop stops as soon as the next offset reaches EndOffset,
                            // before the page just read is parsed.
                            btData = null;
                            GetBuffer(out btData, lngcurOffset, m_appVariables.m_intPageSize, m_appVariables);
                            lngcurOffset = lngcurOffset + m_appVariables.m_intPageSize;
                            if (!(lngcurOffset < lngReqLen))
                                break;
                        }
                    }
                    catch (Exception ex)
                    {
                        EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                        EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
                    }
                    // A fresh reader over the page bytes, closed in the bookkeeping block further
                    // down.
                    tagData = new System.IO.MemoryStream(btData);
                    tagReader = new System.IO.BinaryReader(tagData);

                    byte[] tagh = new byte[4];
                    byte[] tagdata = new byte[4];
                    long tdataOffset = 0;
                    IntX commonkeyint = 0;
                    IntX currentfinal = 0;
                    int i32Offset = 0;
                    int intTableId = 0;
                    short i16CommonKeyLength = 0;
                    short i16CurrOffset = 0;
                    string curkey = "";

                    // The position is 0 here, so this compares one page size with EndOffset and
                    // normally skips 24 bytes. The table id is then read at byte 24 and the page
                    // flags at byte 36.
                    if ((tagReader.BaseStream.Position + m_appVariables.m_intPageSize) <= lngReqLen)
                    {
                        tagReader.BaseStream.Seek(24, SeekOrigin.Current);
                    }
                    else
                    {
                        if (tagReader.BaseStream.Position == lngReqLen)
                            break;
                    }

                    intTableId = tagReader.ReadInt32();
                    tagReader.BaseStream.Seek(8, SeekOrigin.Current);
                    i32Offset = tagReader.ReadInt32();

                    // Flag = 00000100 00000010 - 
                    // Above condition check page has To be a leaf page && 
                    // No ParentFDP && No OwnExt && No ExtXkey && No SpaceTree  
                    if ((i32Offset & 0x802) == 0x802 && (i32Offset & 0x0020) != 0x20 && (i32Offset & 0x0040) != 0x40 && (i32Offset & 0x0008) != 0x08)
                    {
                        try
                        {
                            tagh = null;
                            tagdata = null;
                            commonkeyint = -1;
                            currentfinal = -1;
                            tdataOffset = 0;
                            // Tags are read from the end of the page: tagh is the 4 bytes at
                            // m_intPageSize - 8, and tagdata is the last 4 bytes. tagdata
                            // describes the common key, and tagh describes the first record.
                            tagReader.BaseStream.Seek(m_appVariables.m_intPageSize - 8, SeekOrigin.Begin);
                            tagh = tagReader.ReadBytes(4);
                            tagdata = tagReader.ReadBytes(4);
                            // ScanPageTag returns false for a tag it cannot decode. Both tag reads
                            // must succeed for the page to be recorded.
                            if (EdbTable.ScanPageTag(ref tagdata, out i16TagSize, out i16TagOffset, out i16CommonKeyLength, m_appVariables.m_intPageSize))
                            {
                                // After the 8-byte read the position is m_intPageSize, so this
                                // seek lands at m_intPageSize - m_intPgBodySize + i16TagSize. With
                                // 8192-byte pages, an 8152-byte body and i16TagSize 0, that is
                                // byte 40.
                                endin = ((-m_appVariables.m_intPgBodySize) + i16TagSize);
                                tagReader.BaseStream.Seek(endin, SeekOrigin.Current);
                                if (i16CommonKeyLength > 0)
                                {
                                    try
                                    {
                                        // The common key is kept as upper-case hex text;
                                        // getFinalKey takes a prefix of it for the record key.
                                        curkey = BitConverter.ToString(tagReader.ReadBytes(i16CommonKeyLength)).Replace("-", "");
                                    }
                                    catch (Exception ex)
                                    {
                                        EdbEngine.ObjectHolder.m_objLogFile.Error("Read common key" + ex.Message);
                                    }
                                }
                                if (curkey != "")
                                    commonkeyint = Oyster.Math.IntX.Parse(curkey, 16);
                                commonkeyint = null;
                                if (m_appVariables.isStopEventRaised)
                                {
                                    break;
                                }
                                if (EdbTable.ScanPageTag(ref tagh, out i16TagSize, out i16TagOffset, out i16CurrOffset, m_appVariables.m_intPageSize))
                                {
                                    if (i16TagSize >= 0)
                                    {
                                        // This seek puts the reader at byte i16TagSize +
                                        // m_intHeaderSize, whatever the current position, by
                                        // moving by the difference. A negative i16TagSize skips
                                        // the seek, so the record is read from wherever the
                                        // common-key read ended.
                                        tdataOffset = tagReader.BaseStream.Position;
                                        endin = ((int)i16TagSize + m_appVariables.m_intHeaderSize) - tdataOffset;
                                        if (endin != 0)
                                        {
                                            tagReader.BaseStream.Seek(endin, SeekOrigin.Current);
                                        }
                                    }
                                    // i16CurrOffset bytes are read as the record, and i16TagOffset
                                    // is passed to getFinalKey as the tag flags.
                                    myarr = tagReader.ReadBytes(i16CurrOffset);
                                    i16Flags = i16TagOffset;

                                    if (null != myarr)
                                        curkey = getFinalKey(ref myarr, ref i16Flags, ref curkey);
                                    else
                                        curkey = "";
                                    myarr = null;
                                    // currentfinal stays -1 when no key was built, so all such
                                    // pages of one table fall under the same key, -1.
                                    if (curkey != "")
                                        currentfinal = Oyster.Math.IntX.Parse(curkey, 16);
                                    if (m_appVariables.isStopEventRaised)
                                    {
                                        break;
                                    }
                                    // Bit 0x80 of the page flags selects the long-value
                                    // collection. AddToCollection keeps only the first page seen
                                    // for a given table and key; a later page with the same key
                                    // returns false and is logged here.
                                    if ((i32Offset & 0x0080) == 0x80)
                                    {
                                        lock (m_appVariables.EdbHelper_locker)
                                        {
                                            if (!AddToCollection(pgnumber, intTableId, currentfinal, ref m_appVariables.m_hshLongValuePages))
                                                EdbEngine.ObjectHolder.m_objLogFile.Info("Error in adding record in collection for long leaf page : " + pgnumber);
                                        }
                                    }
                                    else
                                    {
                                        lock (m_appVariables.EdbHelper_locker)
                                        {
                                            if (!AddToCollection(pgnumber, intTableId, currentfinal, ref m_appVariables.m_hshLeafPages))
                                                EdbEngine.ObjectHolder.m_objLogFile.Info("Error in adding record in collection for leaf page : " + pgnumber);
                                        }
                                    }
                                }
                                else
                                {
                                    EdbEngine.ObjectHolder.m_objLogFile.Info("Error in reading page tag for local key");
                                }
                            }
                            else
                            {
                                EdbEngine.ObjectHolder.m_objLogFile.Info("Error in reading page tag for common key");
                            }
                        }
                        catch (Exception ex)
                        {
                            EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                            EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
                        }
                    }
                    // This bookkeeping runs for every page, leaf or not, so pgnumber stays in step
                    // with the page being read.
                    lock (m_appVariables.EdbHelper_locker)
                    {
                        pgnumber = pgnumber + 1;
                        lngStrtOffset = lngStrtOffset + m_appVariables.m_intPageSize;
                        tagh = null;
                        tagdata = null;
                        m_appVariables.m_intCurrentPage++;

                        // The fraction of pages done is scaled to 90, leaving 90 to 100 for
                        // ProcessAdvanceScan; for example, 640 of 1280 pages gives 45. The event
                        // fires only when the whole-number percent changes.
                        m_appVariables.m_lngNewPercentage =
                            (int)((((long)m_appVariables.m_intCurrentPage * (long)90)) / m_appVariables.m_lngTotalNoOfPages);

                        if (null != updateScanStatus)
                        {
                            if ((int)iSP != (int)m_appVariables.m_lngNewPercentage)
                                updateScanStatus((int)m_appVariables.m_lngNewPercentage);
                            iSP = (int)m_appVariables.m_lngNewPercentage;
                        }
                        if (null != tagReader)
                        {
                            tagReader.Close();
                            tagReader = null;
                        }
                        if (null != tagData)
                        {
                            tagData.Close();
                            tagData = null;
                        }
                    }
                    // A full garbage collection runs every 10000 pages, under the shared lock.
                    if (((intPageCount - ndivcount) >= 10000))
                    {
                        lock (m_appVariables.EdbHelper_locker)
                        {
                            GC.Collect();
                        }
                        ndivcount = intPageCount;
                    }
                }
            }
            catch (Exception ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            finally
            {
                if (null != tagReader)
                {
                    tagReader.Close();
                    tagReader = null;
                }
                if (null != tagData)
                {
                    tagData.Close();
                    tagData = null;
                }
                if (null != btFileData) btFileData = null;

                // Reports 90 when the range ends, whichever way the loop ended.
                if (null != updateScanStatus) updateScanStatus(90);
            }
        }

        /// <summary>
        /// Builds a record's full key as hex text: the first i16Prefix bytes of the page's common
        /// key, passed in as hex text in m_strCommonKey, followed by the record's own key bytes.
        /// Example: common key "7F80000A", prefix 2 and key bytes 01 02 give "7F800102". An empty
        /// record or any failure gives an empty string.
        /// </summary>
        private string getFinalKey(ref byte[] f_btRec, ref short p_i16TagFlg, ref string m_strCommonKey)
        {
            string strKey = "";
            string strFinal = "";
            short i16Prefix = 0;
            short i16KeySize = 0;
            byte[] btKeyData = null;

            System.IO.MemoryStream stm = null;
            System.IO.BinaryReader binRead = null;
            try
            {
                if (f_btRec.Length != 0)
                {
                    stm = new MemoryStream(f_btRec);
                    binRead = new System.IO.BinaryReader(stm);
                    // For 16 KiB and 32 KiB pages, the tag flags come from the first two record
                    // bytes instead of p_i16TagFlg as passed. The reader then steps back, so the
                    // prefix or key size is read from those same bytes.
                    if ((m_appVariables.m_intPageSize == (32 * 1024)) || (m_appVariables.m_intPageSize == (16 * 1024)))
                    {
                        ushort ui16TagData = binRead.ReadUInt16();
                        p_i16TagFlg = (short)EdbTable.GetPageTagFlag(ref ui16TagData);
                        binRead.BaseStream.Position = binRead.BaseStream.Position - 2;
                    }
                    // Flag bit 4 means a prefix length comes before the key size. Both are 13-bit
                    // values taken from the low bits of a 16-bit word, so they range from 0 to
                    // 8191.
                    if (((short)(p_i16TagFlg & 4)) == 4) // prefix exists
                        i16Prefix = (short)((binRead.ReadInt16() & 0x1FFF));

                    i16KeySize = (short)((binRead.ReadInt16() & 0x1FFF));
                    if (i16KeySize < 0)
                        throw new EdbException(uint.Parse("E0000004", System.Globalization.NumberStyles.AllowHexSpecifier),
                            "Invalid key-size value in record");
                    if (i16KeySize != 0)
                    {
                        btKeyData = binRead.ReadBytes(i16KeySize);
                        strKey = BitConverter.ToString(btKeyData);
                        strKey = strKey.Replace("-", "");
                    }

                    // A prefix longer than the common key is dropped rather than cut, leaving only
                    // the record's own key.
                    if (i16Prefix != 0 && (i16Prefix * 2) <= m_strCommonKey.Length)
                        strFinal = m_strCommonKey.Substring(0, i16Prefix * 2);

                    strFinal = strFinal + strKey;
                }

            }

            catch (EdbException objException)
            {

                EdbEngine.ObjectHolder.m_objLogFile.Error("Error :" + objException.m_uintErrorCode + " " + objException.m_strErrorMsg);
                EdbEngine.ObjectHolder.m_objLogFile.Error(objException.StackTrace.ToString());
            }
            catch (Exception ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            finally
            {
                if (null != binRead)
                {
                    binRead.Close();
                    binRead = null;
                }
            }
            return strFinal;
        }

        /// <summary>
        /// Removes from hshMailbox every mailbox whose subfolder id list is null or empty. Keys are
        /// gathered first and removed in a second pass, because a Hashtable cannot be changed while
        /// its keys are being enumerated. Entries whose value fails the cast are skipped silently.
        /// </summary>
        internal void RemoveEmptyMailbox()
        {
            System.Collections.ArrayList arlMbox = new System.Collections.ArrayList();
            try
            {
                foreach (string strKey in m_appVariables.hshMailbox.Keys)
                {
                    try
                    {
                        EdbMailbox oMbox = (EdbMailbox)m_appVariables.hshMailbox[strKey];
                        if (oMbox.alistSubFolderIds == null || oMbox.alistSubFolderIds.Count == 0)
                            arlMbox.Add(strKey);

                    }
                    catch
                    {
                    }
                }
                int intTemp;
                for (intTemp = 0; intTemp < arlMbox.Count; intTemp++)
                {
                    try
                    {
                        if (m_appVariables.hshMailbox.ContainsKey(arlMbox[intTemp]))
                            m_appVariables.hshMailbox.Remove(arlMbox[intTemp]);
                    }
                    catch { }
                }
            }
            catch
            {
            }
        }
        
        /// <summary>
        /// Method to add values to dictionary collection
        /// </summary>
        private Boolean AddToCollection(int p_intPageNumber, int p_intFDPNo, IntX p_ixFinalKey, ref Hashtable p_hshTableIDs)
        {
            // Returns true only when a new table collection is created or a new key is added. A
            // stop request, a key already present, a null collection for the table, or an
            // exception returns false. p_intFDPNo is the table id that Scan read from the page
            // header.
            Boolean blnRetVal = false;
            LeafNodeDictionaryCollection<Oyster.Math.IntX, int> objDictCollctn = null; // object of nested collection
            try
            {
                if (m_appVariables.isStopEventRaised)
                    return false;
                if (!p_hshTableIDs.ContainsKey(p_intFDPNo))
                {
                    objDictCollctn = new LeafNodeDictionaryCollection<Oyster.Math.IntX, int>(m_appVariables);
                    objDictCollctn.Add(p_intFDPNo, p_ixFinalKey, p_intPageNumber);
                    p_hshTableIDs.Add(p_intFDPNo, objDictCollctn);
                    blnRetVal = true;
                }
                else
                {
                    objDictCollctn = (LeafNodeDictionaryCollection<Oyster.Math.IntX, int>)p_hshTableIDs[p_intFDPNo];
                    if (null != objDictCollctn)
                    {
                        if (!objDictCollctn.ContainsKey(p_ixFinalKey))
                        {
                            if (objDictCollctn.Add(p_intFDPNo, p_ixFinalKey, p_intPageNumber))
                            {
                                blnRetVal = true;
                            }
                            else
                            {
                                blnRetVal = false;
                                EdbEngine.ObjectHolder.m_objLogFile.Error("Error updating leaf page collection");
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                blnRetVal = false;
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            finally
            {
                if (null != objDictCollctn) objDictCollctn = null;
            }

            return blnRetVal;
        }
        

        #region Methods intended for Edb2013Cracker

        /// <summary>
        /// Prefixes "7F80" and pads with zeros on the left to 10 characters, or to 18 for
        /// attachments. Example: "1A2B" gives "7F80001A2B", and as an attachment it gives "7F80"
        /// plus ten zeros plus "1A2B". A longer index is neither padded nor cut, and a null or
        /// empty index gives an empty string.
        /// </summary>
        public string GetEdb2013RecordIndex(string recordIndex, bool p_isAttachment)
        {
            int lengthofRecordIndex = 10;
            string strIndex = string.Empty;
            if (!string.IsNullOrEmpty(recordIndex))
            {
                if (p_isAttachment)
                    lengthofRecordIndex = 18;
                int remainingLength = lengthofRecordIndex - (recordIndex.Length + 4);

                while (remainingLength > 0)
                {
                    strIndex += "0";
                    remainingLength--;
                }

                strIndex = "7F80" + strIndex + recordIndex;
            }

            return strIndex;
        }

        /// <summary>
        /// Parse's the record information of the multi valued fields
        /// </summary>
        internal void ReadMultivaluedData_2013(byte[] p_btData, uint p_intRecordLocation
            , out string p_strData)
        {
            // Parses a multi-value field at p_intRecordLocation whose type byte is 0xC9: a count
            // byte, then for each entry a type byte, a length byte and that many bytes. Entries
            // are joined with commas, so "ab" and "cd" give "ab,cd". Any other type byte leaves
            // p_strData null. There is no handler here, so running out of bytes while reading a
            // type byte throws to the caller.
            System.IO.MemoryStream w_binMem = new System.IO.MemoryStream(p_btData);
            System.IO.BinaryReader w_binReader = new System.IO.BinaryReader(w_binMem);

            short i16Type = 0;
            short i16EntryCount = 0;
            short i16EntryLen = 0;
            short i16EntryType = 0;
            p_strData = null;

            w_binMem.Position = p_intRecordLocation;
            i16Type = w_binReader.ReadByte();

            if (0xC9 == i16Type)
            {
                i16EntryCount = w_binReader.ReadByte();

                while (i16EntryCount > 0)
                {
                    i16EntryType = w_binReader.ReadByte();
                    // If no length byte remains, i16EntryLen keeps the previous entry's length.
                    if (w_binReader.BaseStream.Length - w_binReader.BaseStream.Position >= 1)
                        i16EntryLen = w_binReader.ReadByte();

                    if (w_binReader.BaseStream.Length - w_binReader.BaseStream.Position >= i16EntryLen)
                    {
                        string strVal = string.Empty;
                        byte[] btData = w_binReader.ReadBytes(i16EntryLen);

                        // The helper stored in m_appVariables.m_objHelper decides the encoding,
                        // not this instance. Type 0x49 forces UTF-16.
                        if (m_appVariables.m_objHelper.IsUnicode(ref btData) || i16EntryType == 0x49) // I type fields.
                            strVal = System.Text.Encoding.Unicode.GetString(btData);
                        else
                            strVal = System.Text.Encoding.UTF8.GetString(btData);

                        p_strData = p_strData + strVal + ",";
                    }

                    i16EntryCount--;
                }

                // If no entry fits, p_strData stays null.
                if (p_strData != null && p_strData.EndsWith(","))
                    p_strData = p_strData.Remove(p_strData.Length - 1);
            }
        }

        /// <summary>
        /// Steps over 8-byte units whose first 16-bit value is 0x5050 and returns the position of
        /// the first unit that differs. Example: starting at 0, with 0x5050 at 0 and 8 and another
        /// value at 16, it returns 16. If the stream ends first, ReadUInt16 throws to the caller.
        /// </summary>
        public long GetNextValidPosition(BinaryReader p_objReader)
        {
            long position = 0;
            ushort chkSumMagic = 0;
            while (true)
            {
                chkSumMagic = p_objReader.ReadUInt16();
                if (chkSumMagic != 0x5050)
                {
                    position = p_objReader.BaseStream.Position - 2;
                    break;
                }
                else
                    p_objReader.BaseStream.Position = p_objReader.BaseStream.Position + 6;
            }

            return position;
        }

        /// <summary>
        /// Reads a length-prefixed value at p_intPosition: a type byte, then a 16-bit little-endian
        /// length when bit 0x02 of the type is set, otherwise a one-byte length. Example: 03 10 00
        /// gives a length of 16. A value that does not fit in the data leaves p_byteRecord null. A
        /// negative 16-bit length passes the fit test, throws inside ReadBytes and is logged.
        /// </summary>
        internal void ReadRecord(byte[] p_btData, uint p_intPosition
            , out byte[] p_byteRecord)
        {
            p_byteRecord = null;
            short i16Type = 0;
            short i16Length = 0;
            System.IO.MemoryStream w_binMem = new System.IO.MemoryStream(p_btData);
            System.IO.BinaryReader w_binReader = new System.IO.BinaryReader(w_binMem);
            try
            {
                w_binReader.BaseStream.Position = p_intPosition;
                if (w_binReader.BaseStream.Length - w_binReader.BaseStream.Position >= 1)
                    i16Type = w_binReader.ReadByte();

                if ((i16Type & 0x02) == 0x02 && w_binReader.BaseStream.Length - w_binReader.BaseStream.Position >= 2)
                    i16Length = w_binReader.ReadInt16();
                else if (w_binReader.BaseStream.Length - w_binReader.BaseStream.Position >= 1)
                    i16Length = w_binReader.ReadByte();

                if (w_binReader.BaseStream.Length - w_binReader.BaseStream.Position >= i16Length)
                    p_byteRecord = w_binReader.ReadBytes(i16Length);
            }
            catch (Exception ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
        }

        /// <summary>
        /// Same layout as the byte overload, decoded as UTF-8. A value that does not fit leaves the
        /// empty string.
        /// </summary>
        internal void ReadRecord(byte[] p_btData, uint p_intPosition
            , out string p_strRecord)
        {
            p_strRecord = "";
            System.IO.MemoryStream w_binMem = new System.IO.MemoryStream(p_btData);
            System.IO.BinaryReader w_binReader = new System.IO.BinaryReader(w_binMem);
            short i16Type = 0;
            short i16Length = 0;
            try
            {

                w_binReader.BaseStream.Position = p_intPosition;
                if (w_binReader.BaseStream.Length - w_binReader.BaseStream.Position >= 1)
                    i16Type = w_binReader.ReadByte();

                if ((i16Type & 0x02) == 0x02 && w_binReader.BaseStream.Length - w_binReader.BaseStream.Position >= 2)
                    i16Length = w_binReader.ReadInt16();
                else if (w_binReader.BaseStream.Length - w_binReader.BaseStream.Position >= 1)
                    i16Length = w_binReader.ReadByte();

                if (w_binReader.BaseStream.Length - w_binReader.BaseStream.Position >= i16Length)
                    p_strRecord = Encoding.UTF8.GetString(w_binReader.ReadBytes(i16Length));
            }
            catch (Exception ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
        }

        /// <summary>
        /// Same layout as the other overloads. Type 0x48 returns an empty string, and so does a
        /// zero-length value. Bytes are decoded as UTF-16 when IsUnicode accepts them or the type
        /// is 0x49 or 0x51, and as UTF-8 otherwise.
        /// </summary>
        internal void ReadRecord(byte[] p_btData, uint p_intPosition
            , int p_internetCodePage, out string p_strRecord)
        {
            p_strRecord = "";
            System.IO.MemoryStream w_binMem = new System.IO.MemoryStream(p_btData);
            System.IO.BinaryReader w_binReader = new System.IO.BinaryReader(w_binMem);
            short i16Type = 0;
            short i16Length = 0;
            byte[] btVal = null;
            try
            {
                w_binReader.BaseStream.Position = p_intPosition;
                if (w_binReader.BaseStream.Length - w_binReader.BaseStream.Position >= 1)
                    i16Type = w_binReader.ReadByte();

                if (i16Type != 0x48)
                {
                    if ((i16Type & 0x02) == 0x02 && w_binReader.BaseStream.Length - w_binReader.BaseStream.Position >= 2)
                        i16Length = w_binReader.ReadInt16();
                    else if (w_binReader.BaseStream.Length - w_binReader.BaseStream.Position >= 1)
                        i16Length = w_binReader.ReadByte();
                    
                    if (w_binReader.BaseStream.Length - w_binReader.BaseStream.Position >= i16Length)
                    {
                        if (i16Length > 0)
                            btVal = w_binReader.ReadBytes(i16Length);
                        
                        if (null != btVal)
                        {
                            if (IsUnicode(ref btVal) || (i16Type == 0x49) || (i16Type == 0x51))
                            {
                                p_strRecord = Encoding.Unicode.GetString(btVal);
                            }
                            else
                            {
                                p_strRecord = Encoding.UTF8.GetString(btVal);
                            }
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                // An exception whose message contains this text falls back to UTF-8 on the same
                // bytes. Any other exception is logged, and p_strRecord keeps the value it had.
                if(ex.Message.Contains("No data is available for encoding"))
                    p_strRecord = Encoding.UTF8.GetString(btVal);
                else
                {
                    EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                    EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
                }
            }
        }

        /// <summary>
        /// Guesses whether bytes are UTF-16 little-endian text. Odd lengths never are, and an empty
        /// array always is. First, every odd-index byte within the first 15 bytes must be 0 or 1.
        /// If that fails, the bytes still count when any odd-index byte other than the last is 0, 4
        /// or 14. Example: 41 00 42 00 passes the first test; 41 42 43 44 fails both.
        /// </summary>
        internal bool IsUnicode(ref byte[] p_objData)
        {
            bool blnRetVal = true;
            if (p_objData.Length % 2 == 0)
            {
                int intLen = 0;
                if (p_objData.Length > 15)
                    intLen = 15;
                else
                    intLen = p_objData.Length;

                for (int intIndex = 1; intIndex < intLen; intIndex += 2)
                {
                    if (p_objData[intIndex] != 0 && p_objData[intIndex] != 0x1)
                    {
                        blnRetVal = false;
                        break;
                    }
                }
                if (!blnRetVal)
                {
                    for (int intIndex = 1; intIndex < p_objData.Length - 1; intIndex += 2)
                    {
                        if (p_objData[intIndex] == 0 || p_objData[intIndex] == 4
                           || p_objData[intIndex] == 14)
                        {
                            blnRetVal = true;
                            break;
                        }
                    }
                }
            }
            else
                blnRetVal = false;
            return blnRetVal;
        }

        /// <summary>
        /// Reads a list of members after one skipped byte at p_intPosition: a count byte, then for
        /// each entry a skipped byte, a length byte and that many bytes. From each entry, the
        /// UTF-16 text starting at byte 24 is split on NUL characters into name, type and e-mail
        /// address. An entry that does not fit is added empty. An entry shorter than 24 bytes but
        /// not empty throws inside GetString, is logged and is left out.
        /// </summary>
        internal void ReadDistListMembers(byte[] p_btData, uint p_intPosition
            , int p_internetCodePage, out System.Collections.ArrayList p_members)
        {
            p_members = new System.Collections.ArrayList();
            short i16Dummy = 0;
            short i16EntryCount = 0;
            string strUserName = string.Empty;
            System.IO.MemoryStream w_binMem = new System.IO.MemoryStream(p_btData);
            System.IO.BinaryReader w_binReader = new System.IO.BinaryReader(w_binMem);

            w_binReader.BaseStream.Position = p_intPosition;
            w_binReader.BaseStream.Position += 1;

            if (w_binReader.BaseStream.Length - w_binReader.BaseStream.Position >= 1)
                i16EntryCount = w_binReader.ReadByte();

            for (short i16Count = 0; i16Count < i16EntryCount; i16Count++)
            {
                try
                {
                    TORTEZA.SysMessagingItems.DistListEntry objDistList = new TORTEZA.SysMessagingItems.DistListEntry();
                    w_binReader.BaseStream.Position += 1;

                    if (w_binReader.BaseStream.Length - w_binReader.BaseStream.Position >= 1)
                        i16Dummy = w_binReader.ReadByte();

                    if (w_binReader.BaseStream.Length - w_binReader.BaseStream.Position >= i16Dummy)
                    {
                        byte[] btEntry = w_binReader.ReadBytes(i16Dummy);
                        if (btEntry != null && btEntry.Length > 0)
                        {
                            strUserName = Encoding.Unicode.GetString(btEntry, 24, btEntry.Length - 24);
                            string[] values = strUserName.Split(new Char[] { (char)0x0000 });
                            if (values != null && values.Length > 0)
                            {
                                if (values[0] != null)
                                    objDistList.Name = values[0];

                                if (values.Length > 1 && values[1] != null)
                                    objDistList.Type = values[1];

                                if (values.Length > 2 && values[2] != null)
                                    objDistList.EmailID = values[2];
                            }
                        }
                    }

                    p_members.Add(objDistList);
                }
                catch (Exception ex)
                {
                    EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                    EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
                }
            }
        }

        #endregion
    }
}
