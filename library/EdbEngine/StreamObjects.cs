using System;
using System.IO;

namespace EdbEngine
{
    /// <summary>
    /// The open database file that EdbHelper reads pages from.
    /// </summary>
    public class StreamObject
    {
        public FileStream m_objFileStream;
    }

    /// <summary>
    /// The raw (dd) image that holds the database.
    /// </summary>
    public class ReaderStreamObject
    {
        public TORTEZA.DDStreamReader.DDStreamReader f_objDDSTream;

        public ReaderStreamObject(string p_strImagePath, long p_lngOffset)
        {
            f_objDDSTream = new TORTEZA.DDStreamReader.DDStreamReader(p_strImagePath, p_lngOffset);
        }
    }

    /// <summary>
    /// The E01 image that holds the database.
    /// </summary>
    public class E01StreamObject
    {
        public NPS.Libewfcs.StreamService.EWFImageStream m_objEWFStream;

        public E01StreamObject(string p_strImagePath)
        {
            m_objEWFStream = new NPS.Libewfcs.StreamService.EWFImageStream(new NPS.Libewfcs.EWFImageReader(p_strImagePath));
        }
    }

    /// <summary>
    /// The VMware disk that holds the database.
    /// </summary>
    public class VMDKStreamObject
    {
        public VMDKStreamReader.VMDKStreamReader f_objVMDKStm;
    }

    /// <summary>
    /// The local database handles of a run.
    /// </summary>
    public class DbObjects
    {
    }

    /// <summary>
    /// Raised when all items of a folder have been listed: the folder and how many it held.
    /// </summary>
    [Serializable]
    public class ClsFolderCompletion
    {
        public TORTEZA.SysMessagingItems.FolderID m_objFolderID;
        public uint m_uiFolderItemsCnt;
    }
}
