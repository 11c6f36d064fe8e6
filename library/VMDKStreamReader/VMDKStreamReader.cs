/*
 * Exposes a VMDK virtual disk, found by its folder path, as a byte-addressable drive. The
 * constructor finds the descriptor: it is either embedded in a single sparse .vmdk after its
 * binary header, or it is the smallest of several .vmdk files. From the descriptor it reads
 * createType and the extent lines, then records the disk type, the extent list and, for sparse
 * disks, the grain geometry, before handing folder and extents to StreamObjects.CreateInstance.
 * Each Read opens every extent file, dispatches on the disk type and closes the files in finally;
 * sparse lookups instead read through StreamObjects stream 0. Public methods log exceptions rather
 * than throw them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;

namespace VMDKStreamReader
{
    /// <summary>
    /// Class VMDKStreamReader abstracts the information regarding the VM disk, with respect to streaming the VM disk information.
    /// </summary>
    [Serializable()]
    public class VMDKStreamReader
    {
        /// <summary>
        /// Shared by every instance; each caught exception is logged through it under the class
        /// name and the failing method's name.
        /// </summary>
        static Logger.ExceptionLogger m_objLogFile = new Logger.ExceptionLogger("VMDKStreamReader");
        private string m_FolderPath;
        /// <summary>
        /// Set the first time a sparse read needs the grain table base, so the two directory
        /// lookups that find m_FirstGrainEntry happen once per instance.
        /// </summary>
        internal bool m_bfirstGEntryInit;
        /// <summary>
        /// Stays None when createType matches none of the three handled names, and then every Read
        /// leaves its buffer zero-filled.
        /// </summary>
        public VMDKType m_VMDiskType;
        /// <summary>
        /// Parsed extent records in descriptor order; index i matches stream i from OpenExtents,
        /// and getExtentIndex takes element 0's size as the size of every extent.
        /// </summary>
        internal ArrayList m_arrExtents;
        /// <summary>
        /// Its EntryFileOffset is the file position of the first grain table; sparse reads add a
        /// grain table entry byte offset to it, treating all grain tables as one contiguous array.
        /// </summary>
        internal GrainTableEntry m_FirstGrainEntry;
        /// <summary>
        /// Added to every sparse virtual offset before grain lookup; the shown code leaves it at 0
        /// unless a caller sets it.
        /// </summary>
        public Int64 m_lDriveStartOffset;
        /// <summary>
        /// Parallel to m_arrAllocClusters: element i is the start of run i, and the other list
        /// holds that run's size limit in bytes.
        /// </summary>
        public List<Int64> m_objStartOffsets;
        public List<Int64> m_arrAllocClusters;

        /// <summary>
        /// Filled from the header's rgdOffset field, so sparse lookups begin at that directory.
        /// </summary>
        public Int64 m_lGDOffset;//Global directory offset
        /// <summary>
        /// Zero until a sparse disk is parsed; virtualOffToGrainPos divides by it.
        /// </summary>
        public int m_iGrainSize;//Length of a single grain

        /// <summary>
        /// Never throws: a failure is logged and leaves the fields set so far. The dispatch matches
        /// createType exactly, so any other value leaves the type None and m_arrExtents null, and
        /// StreamObjects.CreateInstance still runs with that null list.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public VMDKStreamReader(String p_FolderPath)
        {
            // Defaults are set before the try so a failure anywhere below still leaves a defined
            // empty state.
            m_FolderPath = null;
            m_bfirstGEntryInit = false;
            m_VMDiskType = VMDKType.None;
            m_arrExtents = null;
            m_lGDOffset = 0;
            m_iGrainSize = 0;
            String methodName = "VMDKStreamReader";
            try
            {
                m_FolderPath = p_FolderPath;
                if (!string.IsNullOrEmpty(p_FolderPath))
                {
                    // DiskInfoParams carries the folder path in, and getVMDiskType fills its
                    // createType and extent lines from the descriptor.
                    DiskInfoParams infoParams = new DiskInfoParams(p_FolderPath);
                    SparseExtentHeader p_header = infoParams.m_SparseHeader;
                    if (getVMDiskType(ref infoParams, out p_header))
                    {
                        switch (infoParams.createType)
                        {
                            case "monolithicFlat":
                                MonolithicFlat(infoParams);
                                break;
                            case "twoGbMaxExtentFlat":
                                TwoGBMaxExtentFlat(infoParams);
                                break;
                            case "monolithicSparse":
                                MonolithicSparse(infoParams);
                                break;
                        }
                    }
                }
                // Runs after the type-specific setup so it receives the parsed extents; sparse
                // reads later fetch stream 0 from StreamObjects.
                StreamObjects.CreateInstance(m_FolderPath, m_arrExtents);
            }
            catch (Exception e)
            {
                m_objLogFile.LogError("VMDKStreamReader", methodName, e);
            }
        }

        /// <summary>
        /// Converts a virtual byte offset to the byte offset of its grain table entry, counted from
        /// the first grain table, plus the offset inside the grain. Entries are 4 bytes, hence the
        /// multiplication. With a 65536-byte grain and Offset 200000, dividend is 3, the index is
        /// 12 and the remainder is 3392. If m_iGrainSize is 0, the division throws and is logged,
        /// and the result is -1 with remainder 0.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public int virtualOffToGrainPos(Int64 Offset, out int remainder)
        {
            int iGrainIndex = -1;
            remainder = 0;
            try
            {
                //Determine the GT entry belonging to a given virtual offset
                Int64 dividend = Offset / m_iGrainSize;
                iGrainIndex = (int)((dividend * 4));
                remainder = (int)(Offset % m_iGrainSize);
            }
            catch (Exception e)
            {
                m_objLogFile.LogError("VMDKStreamReader", "virtualOffToGrainPos", e);
            }
            return iGrainIndex;
        }

        /// <summary>
        /// Read specified size of bytes from specified offset of Drive
        /// </summary>
        /// <param name="p_objBuffer"></param>
        /// <param name="p_lngStartOffset"></param>
        /// <param name="p_iSize"></param>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public void Read(out byte[] p_objBuffer, Int64 p_lngStartOffset, int p_iSize)
        {
            // The buffer returned is always p_iSize bytes long, and any range the chosen case
            // cannot serve stays zero. Every extent file is opened on entry and closed in finally,
            // so calls do not depend on each other.
            p_objBuffer = new byte[p_iSize];
            FileStream[] fileStreams = null;
            FileStream singleStream = null;
            try
            {

                // If opening fails, fileStreams is null or partly filled; the split-flat case then
                // throws on the null array or meets a null slot, and finally still closes what
                // opened.
                OpenExtents(m_FolderPath, out fileStreams, out singleStream);

                switch (m_VMDiskType)
                {
                    case VMDKType.twoGbMaxExtentFlat:
                        long p_lFileOffset;
                        // Example with 1000-byte extents: offset 2990 gives index 2 and file
                        // offset 990.
                        int index = getExtentIndex(p_lngStartOffset, out p_lFileOffset);
                        if (-1 != index && index < fileStreams.Length)
                        {
                            FileStream fStm = fileStreams[index];
                            if (null != fStm && fStm.Length > p_lFileOffset)
                            {
                                p_objBuffer = new byte[p_iSize];
                                fStm.Position = p_lFileOffset;
                                long endOffset = p_lFileOffset + p_iSize;
                                // A read running past this extent's end is split: with file offset
                                // 990, size 20 and length 1000, 10 bytes come from this file and
                                // 10 from the next, which starts at position 0 because it was just
                                // opened. Reading past the last extent throws on the index, and
                                // the exception is logged.
                                if (fStm.Length < endOffset)
                                {
                                    int iFirstPart = (int)(fStm.Length - p_lFileOffset);
                                    if (fStm.Read(p_objBuffer, 0, iFirstPart) > 0)
                                    {
                                        int iSecondPart = p_iSize - iFirstPart;
                                        fStm = fileStreams[++index];
                                        fStm.Read(p_objBuffer, iFirstPart, iSecondPart);
                                    }
                                }
                                else
                                {
                                    fStm.Read(p_objBuffer, 0, p_iSize);
                                }
                            }
                        }
                        break;
                    case VMDKType.monoithicSparse:
                        int iLoopindex = 0;
                        int iReadBytes = 0;
                        Int64 offset = p_lngStartOffset;
                        Int64 addN = p_lngStartOffset + p_iSize;
                        Int64 ExtendSize = 0;
                        // Walks the runs in m_objStartOffsets; with the single run set by
                        // MonolithicSparse this is one pass, and a served read adds the whole
                        // buffer length to iReadBytes, which ends the loop.
                        while (iReadBytes != p_iSize && iLoopindex < m_objStartOffsets.Count)
                        {
                            int iPos = 0;
                            int remainder = 0;
                            ExtendSize = m_arrAllocClusters[iLoopindex];
                            // Only a range lying wholly within the run's size is served; otherwise
                            // the buffer stays zero for this run.
                            if (offset <= ExtendSize && (addN <= ExtendSize))
                            {
                                // The drive start and the run start shift the requested offset
                                // into the disk's virtual address space.
                                Int64 inputvirtualOff = m_lDriveStartOffset + m_objStartOffsets[iLoopindex] + offset;
                                int gtsIndexIntoGD = virtualOffToGrainPos(inputvirtualOff, out remainder);

                                GrainTableEntry grainEntry;
                                // First use only: reads the directory entry at m_lGDOffset, then
                                // reads the grain table entry at the position that entry holds,
                                // and keeps it as the base of all grain tables.
                                if (!m_bfirstGEntryInit)
                                {
                                    grainEntry = readGTEntry(iPos, m_lGDOffset);
                                    m_FirstGrainEntry = readGTEntry(iPos, (Int64)grainEntry.valueAtEntry.SectToBytes);
                                    m_bfirstGEntryInit = true;
                                }

                                // This assumes each grain table follows the first without gaps, so
                                // the byte offset from virtualOffToGrainPos can be added directly.
                                Int64 gtsOffset = m_FirstGrainEntry.EntryFileOffset + gtsIndexIntoGD;
                                GrainTableEntry EntryatoffSet = readGTEntry(iPos, gtsOffset);
                                // pointerToGrain is the grain's end position in the file;
                                // offContainingVirtNum is the file position of the first requested
                                // byte inside it.
                                Int64 pointerToGrain = (Int64)EntryatoffSet.valueAtEntry.SectToBytes + m_iGrainSize;
                                Int64 offContainingVirtNum = (Int64)EntryatoffSet.valueAtEntry.SectToBytes + remainder;
                                // When the range ends at or before the grain end, it fits inside
                                // one grain and is read with one getBuffer call.
                                if (!(pointerToGrain < offContainingVirtNum + p_iSize))
                                {
                                    // A grain that is not allocated reads as zeros.
                                    if (0 != EntryatoffSet.valueAtEntry.Sectors)
                                        getBuffer(offContainingVirtNum, p_iSize, 0, ref p_objBuffer);
                                    // Counts the whole buffer rather than the bytes read, so an
                                    // unallocated grain also completes the request.
                                    if (null != p_objBuffer)
                                        iReadBytes += p_objBuffer.Length;
                                }
                                else
                                {
                                    // Example with a 65536-byte grain at position G, remainder
                                    // 65000 and size 1024: the grain ends at G+65536 and the range
                                    // at G+66024, so chunk1 is 536 bytes and chunk2 is 488.
                                    int chunk1Size = (int)(pointerToGrain - offContainingVirtNum);
                                    int iResBufStartOffset = 0;
                                    // For an unallocated first grain, chunk1 stays zero and the
                                    // second grain is still looked up; if getBuffer fails on an
                                    // allocated grain, the whole update is skipped and iReadBytes
                                    // is unchanged.
                                    if (0 == EntryatoffSet.valueAtEntry.Sectors || getBuffer(offContainingVirtNum, chunk1Size, iResBufStartOffset, ref p_objBuffer))
                                    {
                                        iResBufStartOffset += chunk1Size;
                                        // The next 4-byte entry maps the following grain; chunk2
                                        // is read as one piece from that grain's start, so the
                                        // range may span at most two grains.
                                        GrainTableEntry nextEntry = readGTEntry(iPos, EntryatoffSet.EntryFileOffset + /*Size of GTE*/4);
                                        int chunk2Size = p_iSize - chunk1Size; ;
                                        if (0 != nextEntry.valueAtEntry.Sectors)
                                            getBuffer((Int64)nextEntry.valueAtEntry.SectToBytes, chunk2Size, iResBufStartOffset, ref p_objBuffer);
                                        if (null != p_objBuffer)
                                            iReadBytes += p_objBuffer.Length;
                                    }
                                }
                            }
                            // Moves the offsets past this run so the next run is tested with
                            // run-relative values, and also takes off the bytes already read.
                            offset -= ExtendSize;
                            addN -= ExtendSize;
                            offset -= iReadBytes;
                            iLoopindex++;
                        }
                        break;
                    case VMDKType.monolithicFlat:
                        // Reads only when the whole range lies inside the first extent file; a
                        // range past its end returns all zeros rather than a partial read.
                        if (null != singleStream && singleStream.Length >= p_lngStartOffset + p_iSize)
                        {
                            p_objBuffer = new byte[p_iSize];
                            singleStream.Position = p_lngStartOffset;
                            singleStream.Read(p_objBuffer, 0, p_iSize);
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                m_objLogFile.LogError("VMDKStreamReader", "Read", e);
            }
            finally
            {
                if (null != fileStreams)
                {
                    for (int i = 0; i < fileStreams.Length; i++)
                    {
                        if (null != fileStreams[i]) fileStreams[i].Close();
                        fileStreams[i] = null;
                    }
                }
                if (null != singleStream)
                {
                    singleStream.Close(); singleStream = null;
                }

            }
        }

        /// <summary>
        /// Read specified size of bytes from specified offset of Drive
        /// </summary>
        /// <param name="p_objBuffer"></param>
        /// <param name="p_lngStartOffset"></param>
        /// <param name="p_iSize"></param>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public void Read(out byte[] p_objBuffer, Int64 p_lngStartOffset, int p_iSize, bool p_blIgnoreSparse)
        {
            // With p_blIgnoreSparse false this behaves as the three-argument Read. With it true, a
            // sparse disk is read as raw bytes from the first extent file with no grain
            // translation, so the offset is a file position rather than a virtual disk offset.
            if (!p_blIgnoreSparse)
                this.Read(out p_objBuffer, p_lngStartOffset, p_iSize);
            else
            {
                p_objBuffer = new byte[p_iSize];
                FileStream[] fileStreams = null;
                FileStream singleStream = null;
                try
                {
                    OpenExtents(m_FolderPath, out fileStreams, out singleStream);

                    switch (m_VMDiskType)
                    {
                        case VMDKType.twoGbMaxExtentFlat:
                            long p_lFileOffset;
                            int index = getExtentIndex(p_lngStartOffset, out p_lFileOffset);
                            if (-1 != index && index < fileStreams.Length)
                            {
                                FileStream fStm = fileStreams[index];
                                if (null != fStm && fStm.Length > p_lFileOffset)
                                {
                                    p_objBuffer = new byte[p_iSize];
                                    fStm.Position = p_lFileOffset;
                                    long endOffset = p_lFileOffset + p_iSize;
                                    if (fStm.Length < endOffset)
                                    {
                                        int iFirstPart = (int)(fStm.Length - p_lFileOffset);
                                        if (fStm.Read(p_objBuffer, 0, iFirstPart) > 0)
                                        {
                                            int iSecondPart = p_iSize - iFirstPart;
                                            fStm = fileStreams[++index];
                                            fStm.Read(p_objBuffer, iFirstPart, iSecondPart);
                                        }
                                    }
                                    else
                                    {
                                        fStm.Read(p_objBuffer, 0, p_iSize);
                                    }
                                }
                            }
                            break;
                        case VMDKType.monolithicFlat:
                        case VMDKType.monoithicSparse:
                            // Under the raw-file rule, a sparse disk's header, descriptor and
                            // grain tables are all reachable through this path.
                            if (null != singleStream && singleStream.Length >= p_lngStartOffset + p_iSize)
                            {
                                p_objBuffer = new byte[p_iSize];
                                singleStream.Position = p_lngStartOffset;
                                singleStream.Read(p_objBuffer, 0, p_iSize);
                            }

                            break;
                    }
                }
                catch (Exception e)
                {
                    m_objLogFile.LogError("VMDKStreamReader", "Read", e);
                }
                finally
                {
                    if (null != fileStreams)
                    {
                        for (int i = 0; i < fileStreams.Length; i++)
                        {
                            if (null != fileStreams[i]) fileStreams[i].Close();
                            fileStreams[i] = null;
                        }
                    }
                    if (null != singleStream)
                    {
                        singleStream.Close(); singleStream = null;
                    }

                }
            }
        }

        /// <summary>
        /// Fills p_iSize bytes of the caller's buffer from StartOffset, reading StreamObjects
        /// stream 0 rather than the streams Read opened. It acts only for sparse disks whose file
        /// holds the whole range, and it returns true once the stream returns any bytes, so a short
        /// read still counts as success.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        internal bool getBuffer(Int64 p_lFileOffset, int p_iSize, int StartOffset, ref byte[] p_byteArrBuffer)
        {
            bool bResult = false;
            try
            {

                VMDKType m_diskType = this.m_VMDiskType;
                if (m_diskType == VMDKType.monoithicSparse)
                {
                    if (StreamObjects.GetFileStm(0) != null && StreamObjects.GetFileStm(0).Length >= p_lFileOffset + p_iSize)
                    {
                        StreamObjects.GetFileStm(0).Position = p_lFileOffset;
                        if (StreamObjects.GetFileStm(0).Read(p_byteArrBuffer, StartOffset, p_iSize) > 0)
                        {
                            bResult = true;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                m_objLogFile.LogError("VMDKStreamReader", "getBuffer", e);
            }
            return bResult;
        }

        /// <summary>
        /// For sparse extents only
        /// </summary>
        /// <param name="lGrainEntryOff"></param>
        /// <returns></returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private GrainTableEntry readGTEntry(int index, Int64 lGrainEntryOff)
        {
            // Seeks StreamObjects stream index to lGrainEntryOff, records that position and index
            // in the entry, and reads a little-endian 32-bit value there. The value comes from
            // GetBinReader(index) right after GetFileStm(index) is positioned, so both must share
            // one position. On failure the entry is returned with whatever was set before the
            // exception.
            GrainTableEntry entry;
            entry = new GrainTableEntry();
            try
            {
                entry.EntryFileOffset = StreamObjects.GetFileStm(index).Position = lGrainEntryOff;
                entry.extentIndex = (short)index;
                entry.valueAtEntry.Sectors = StreamObjects.GetBinReader(index).ReadUInt32();
            }
            catch (Exception e)
            {
                m_objLogFile.LogError("VMDKStreamReader", "readGTEntry", e);
            }
            return entry;
        }

        /// <summary>
        /// Gets the VM disk type. This fn is used to determine the VM disk type based on descriptor file.
        /// </summary>
        /// <param name="p_infoParams"></param>
        /// <returns></returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private bool getVMDiskType(ref DiskInfoParams p_infoParams, out SparseExtentHeader p_header)
        {
            // With exactly one .vmdk file, it is taken as a sparse extent with an embedded
            // descriptor, and a magic mismatch gives false. With any other count, the smallest
            // file is read as plain-text descriptor lines. The result is true only when a
            // createType line was found. An empty folder makes vmdkFiles[0] throw, which is
            // logged, and false is returned.
            bool bResult = false;
            p_header = new SparseExtentHeader();
            try
            {
                FileStream fileStream;
                BinaryReader binReader;
                DirectoryInfo fldInfo = new DirectoryInfo(p_infoParams.m_VMFolderPath);
                FileInfo[] vmdkFiles = fldInfo.GetFiles("*.vmdk");
                string[] arrOfLines = null;
                if (null != vmdkFiles && 1 == vmdkFiles.Length)
                {
                    FileInfo descrFile = vmdkFiles[0];
                    if (getStream(descrFile.FullName, out fileStream, out binReader))
                    {
                        p_header = p_infoParams.m_SparseHeader;
                        p_header.magicNumber = binReader.ReadUInt32();
                        uint val1 = 0x564D444B;//KDMV
                        if (val1 == p_header.magicNumber)
                        {
                            // Fields are read in header order, and each uint cast keeps only the
                            // low 32 bits of a 64-bit sector count.
                            p_header.Version = binReader.ReadUInt32();
                            p_header.flags = binReader.ReadUInt32();
                            p_header.capacity.Sectors = (uint)binReader.ReadInt64();
                            p_header.grainSize.Sectors = (uint)binReader.ReadUInt64();
                            p_header.descriptorOffset.Sectors = (uint)binReader.ReadInt64();
                            p_header.descriptorSize.Sectors = (uint)binReader.ReadInt64();
                            p_header.numGTEPerGT = binReader.ReadUInt32();
                            p_header.rgdOffset.Sectors = (uint)binReader.ReadInt64();
                            p_header.gdOffset.Sectors = (uint)binReader.ReadInt64();
                            p_header.overHead.Sectors = (uint)binReader.ReadInt64();
                            p_header.uncleanShutdown = binReader.ReadByte();
                            p_header.singleEndLineChar = binReader.ReadChar();
                            p_header.nonEndLineChar = binReader.ReadChar();
                            p_header.doubleEndLineChar1 = binReader.ReadChar();
                            p_header.doubleEndLineChar2 = binReader.ReadChar();
                            p_header.compressAlgorithm = binReader.ReadUInt16();

                            // The descriptor starts at descriptorOffset, and its size field sets
                            // how many bytes are read and decoded as ASCII.
                            fileStream.Position = (long)p_header.descriptorOffset.SectToBytes;
                            int descFileLength = (int)p_header.descriptorSize.SectToBytes;

                            byte[] byteArrOflines = binReader.ReadBytes(descFileLength);
                            string strOflines = System.Text.Encoding.ASCII.GetString(byteArrOflines);
                            // Splitting on each newline character separately turns a CRLF pair
                            // into an empty string between lines, and such blanks inside the
                            // extent section are passed on as extent lines.
                            arrOfLines = strOflines.Split(Environment.NewLine.ToCharArray());
                            bResult = processDescLines(p_infoParams, arrOfLines);
                        }
                    }
                }
                else
                {
                    long length = 0;
                    string filepath = string.Empty;
                    length = vmdkFiles[0].Length;
                    filepath = vmdkFiles[0].FullName;
                    // Keeps the smallest file; on equal sizes, the earlier file in the listing
                    // wins.
                    foreach (var item in vmdkFiles)
                    {

                        if (length > item.Length)
                        {
                            length = item.Length;
                            filepath = item.FullName;
                        }
                    }
                    if (string.Empty != filepath)
                    {
                        arrOfLines = File.ReadAllLines(filepath);
                        bResult = processDescLines(p_infoParams, arrOfLines);
                    }
                }
            }
            catch (Exception e)
            {
                m_objLogFile.LogError("VMDKStreamReader", "getVMDiskType", e);
            }
            return bResult;
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private bool getStream(string filePath, out FileStream p_fileStream, out BinaryReader p_binReader)
        {
            bool bResult = false;
            p_fileStream = null;
            p_binReader = null;
            try
            {
                p_fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read);
                p_binReader = new BinaryReader(p_fileStream);
                bResult = true;
            }
            catch (Exception e)
            {
                m_objLogFile.LogError("VMDKStreamReader", "getStream", e);
            }
            return bResult;
        }

        /// <summary>
        /// Lines after one starting with "# Extent description" are added verbatim to
        /// m_arrExtentInfo until a line starting with "# The Disk Data Base", where the scan stops,
        /// so a createType line after that marker is never seen. Returns true when a createType
        /// line was found, whether or not any extents were.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private bool processDescLines(DiskInfoParams p_infoParams, string[] p_descFilelines)
        {
            bool foundExtInfo = false, foundCreateType = false;
            try
            {
                for (int i = 0; i < p_descFilelines.Length; i++)
                {
                    string line = p_descFilelines[i];

                    if (line.StartsWith("createType"))
                    {
                        foundCreateType = true;
                        // Example: createType="monolithicSparse" splits at '=' into two parts, and
                        // removing quotes and spaces from the second leaves monolithicSparse. A
                        // matching line with no '=' throws on index 1, which ends the scan through
                        // the catch.
                        string[] arrParsedStrings = line.Split("=".ToCharArray());
                        p_infoParams.createType = arrParsedStrings[1].Replace("\"", "");
                        p_infoParams.createType = p_infoParams.createType.Replace(" ", "");
                    }

                    if (line.StartsWith("# Extent description"))
                    {
                        foundExtInfo = true;
                        continue;
                    }

                    if (line.StartsWith("# The Disk Data Base"))
                    {
                        foundExtInfo = false;
                        break;
                    }
                    else
                    {
                        if (foundExtInfo)
                            p_infoParams.m_arrExtentInfo.Add(line);
                    }
                }
            }
            catch (Exception e)
            {
                m_objLogFile.LogError("VMDKStreamReader", "processDescLines", e);
            }
            return foundCreateType;
        }

        /// <summary>
        /// Divides a drive offset by the first extent's size to get the extent index and the offset
        /// inside it, so it holds only while every extent but the last has that size. Returns -1
        /// when no extents are parsed, or when that size is 0 and the division throws.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private int getExtentIndex(Int64 p_lFileOffset, out long relativeOffset)
        {
            int iIndex = -1;
            relativeOffset = 0;
            try
            {
                if (null != m_arrExtents && m_arrExtents.Count > 0)
                {
                    VMExtent extFile = (VMExtent)m_arrExtents[0];
                    iIndex = (int)(p_lFileOffset / (long)extFile.Size.SectToBytes);
                    relativeOffset = p_lFileOffset % (long)extFile.Size.SectToBytes;
                }
            }
            catch (Exception e)
            {
                m_objLogFile.LogError("VMDKStreamReader", "getExtentIndex", e);
            }
            return iIndex;
        }

        /// <summary>
        /// Turns the descriptor's extent lines into m_arrExtents through VMHelper.ParseExtents;
        /// every disk type runs this, so Read can open the extent files in each case.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void init(DiskInfoParams infoParams)
        {
            VMHelper objHelper = new VMHelper();
            objHelper.ParseExtents(ref infoParams.m_arrExtentInfo, out m_arrExtents);
        }

        /// <summary>
        /// Records the split-flat type; Read then maps offsets across extent files with
        /// getExtentIndex.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void TwoGBMaxExtentFlat(DiskInfoParams infoParams)
        {
            m_VMDiskType = VMDKType.twoGbMaxExtentFlat;
            init(infoParams);
        }
        /// <summary>
        /// Records the single-file flat type; Read serves it from the first extent's stream.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void MonolithicFlat(DiskInfoParams p_infoParams)
        {
            m_VMDiskType = VMDKType.monolithicFlat;
            init(p_infoParams);
        }

        /// <summary>
        /// GrainStream must run first so that the grain size and directory offset exist; the run
        /// lists then bound ranges by the header capacity passed through SectToBytes.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void MonolithicSparse(DiskInfoParams p_infoParams)
        {
            GrainStream(p_infoParams, VMDKType.monoithicSparse);
            // The disk is one run of clusters from its start.
            m_objStartOffsets = new List<Int64> { 0 };
            m_arrAllocClusters = new List<Int64> { (Int64)p_infoParams.m_SparseHeader.capacity.SectToBytes };
        }

        /// <summary>
        /// Sets the type and extents, then takes the directory offset from rgdOffset and the grain
        /// size from grainSize, both passed through SectToBytes.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void GrainStream(DiskInfoParams infoParams, VMDKType p_VMDkType)
        {
            m_VMDiskType = p_VMDkType;
            init(infoParams);
            m_lGDOffset = (long)infoParams.m_SparseHeader.rgdOffset.SectToBytes;
            m_iGrainSize = (int)infoParams.m_SparseHeader.grainSize.SectToBytes;
        }

        /// <summary>
        /// Returns the first extent stream, or null when the array is null or empty or its first
        /// slot is null; monolithic reads use it as the whole disk file.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private FileStream initStreams(ref FileStream[] p_FileStreams)
        {
            FileStream fStm = null;
            try
            {
                if (null != p_FileStreams
                    && p_FileStreams.Length > 0)
                {
                    if (null != p_FileStreams[0])
                        fStm = p_FileStreams[0];
                }
            }
            catch (Exception)
            { }
            return fStm;
        }

        /// <summary>
        /// Joins a descriptor's extent name to the disk folder and throws
        /// UnauthorizedAccessException when the resolved path lies outside it. The trailing
        /// separator keeps a sibling folder such as C:\vm2 from passing as inside C:\vm, and
        /// ..\x.vmdk resolves above the folder and is rejected. A rooted name replaces the folder
        /// in Path.Combine and meets the same check. An empty folder path resolves to the current
        /// directory, and the comparison ignores case.
        /// </summary>
        private static string GetExtentPath(string p_strFolderPath, string p_strFileName)
        {
            string strPath = Path.Combine(p_strFolderPath, p_strFileName);
            string strBase = Path.GetFullPath(string.IsNullOrEmpty(p_strFolderPath) ? "." : p_strFolderPath)
                .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            if (!Path.GetFullPath(strPath).StartsWith(strBase, StringComparison.OrdinalIgnoreCase))
                throw new UnauthorizedAccessException("Extent file lies outside the disk folder: " + p_strFileName);
            return strPath;
        }

        /// <summary>
        /// Opens each extent read-only with read sharing, in m_arrExtents order, so stream i
        /// belongs to extent i. Any failure, including a rejected path, is swallowed and returns
        /// false. The single stream then stays null, and streams already opened stay in the array
        /// for the caller's finally block to close.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private bool OpenExtents(string p_strVMFldPath, out FileStream[] p_ExtentStreams, out FileStream p_SingleStream)
        {
            bool bResult = false;
            p_ExtentStreams = null;
            p_SingleStream = null;
            try
            {
                if (null != m_arrExtents && m_arrExtents.Count > 0)
                {
                    p_ExtentStreams = new FileStream[m_arrExtents.Count];
                    int count = 0;
                    foreach (VMExtent extent in m_arrExtents)
                    {
                        string filePath = GetExtentPath(p_strVMFldPath, extent.FileName);
                        p_ExtentStreams[count] = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read);
                        count++;
                    }
                    p_SingleStream = initStreams(ref p_ExtentStreams);
                    bResult = true;
                }
            }
            catch (Exception)
            { }
            return bResult;
        }
    }
}
