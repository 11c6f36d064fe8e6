/*
 * Opens every extent file of a virtual disk for reading and keeps one FileStream and one
 * BinaryReader per extent in a single static instance. CreateInstance must run first. It resolves
 * each extent's file name against the disk folder and opens the files in list order. After that,
 * GetFileStm and GetBinReader hand out the stream or reader for an extent by its position in that
 * list. Each CreateInstance call replaces the shared instance, so earlier indexes then refer to
 * the new extent list.
 */
using System;
using System.Collections;
using System.IO;

namespace VMDKStreamReader
{
    [Serializable()]
    class StreamObjects
    {
        FileStream[] m_ExtentStreams;
        BinaryReader[] m_ExtentBReaders;

        /// <summary>
        /// Shared by all static accessors; it stays null until CreateInstance runs, so calling
        /// GetFileStm or GetBinReader before then throws NullReferenceException.
        /// </summary>
        static StreamObjects m_objStreamObj;

        private StreamObjects()
        {
            m_ExtentStreams = null;
            m_ExtentBReaders = null;
        }

        private StreamObjects(String p_strFilePath, ArrayList p_Extents)
        {
            m_ExtentStreams = null;
            m_ExtentBReaders = null;

            int iCount = 0;
            if (null == m_ExtentStreams)
                m_ExtentStreams = new FileStream[p_Extents.Count];
            if (null == m_ExtentBReaders)
                m_ExtentBReaders = new BinaryReader[p_Extents.Count];
            // Slot iCount matches the extent's position in p_Extents, so the extent list order
            // defines the index callers pass later. If a file fails to open, the FileStream
            // constructor throws and the constructor stops there.
            foreach (VMExtent extInfo in p_Extents)
            {
                string strVMDKPath = GetExtentPath(p_strFilePath, extInfo.FileName);
                m_ExtentStreams[iCount] = new FileStream(strVMDKPath, FileMode.Open, FileAccess.Read, FileShare.Read);
                m_ExtentBReaders[iCount] = new BinaryReader(m_ExtentStreams[iCount]);
                iCount++;
            }
        }

        /// <summary>
        /// Throws unless the combined full path starts with the full folder path plus a separator,
        /// compared ignoring case. For example, folder "disk" and file "..\x.vmdk" resolve beside
        /// "disk" and are rejected. A rooted file name replaces the folder in Path.Combine and is
        /// checked the same way.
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

        internal static StreamObjects CreateInstance(String p_strFilePath, ArrayList p_Extents)
        {
            m_objStreamObj = new StreamObjects(p_strFilePath, p_Extents);
            return m_objStreamObj;
        }

        internal static FileStream GetFileStm(int index)
        {
            return m_objStreamObj.m_ExtentStreams[index];
        }

        internal static BinaryReader GetBinReader(int index)
        {
            return m_objStreamObj.m_ExtentBReaders[index];
        }
    }
}
