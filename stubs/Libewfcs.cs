// Stand-in for NPS.Libewfcs (a reader of E01/EWF forensic images). No served package reads E01
// images and a full reader would outgrow its callers, so this one does not decode the EWF
// format: it presents the image file's own bytes as the media stream.
using System;
using System.IO;

namespace NPS.Libewfcs
{
    public class EWFSegmentFileStreamProvider
    {
        public void Close()
        {
        }
    }

    public class EWFImageReader
    {
        internal readonly string m_strPath;

        public bool DisableAdler32Validation { get; set; }

        public EWFImageReader(string p_strPath)
        {
            m_strPath = p_strPath;
        }

        public EWFImageReader(EWFSegmentFileStreamProvider p_objProvider, string p_strPath)
            : this(p_strPath)
        {
        }

        public void Close()
        {
        }
    }
}

namespace NPS.Libewfcs.StreamService
{
    public class EWFImageStream
    {
        private readonly FileStream m_objStream;

        public EWFImageStream(EWFImageReader p_objReader)
        {
            m_objStream = new FileStream(p_objReader.m_strPath, FileMode.Open, FileAccess.Read, FileShare.Read);
        }

        public long Length { get { return m_objStream.Length; } }

        public long Position { get { return m_objStream.Position; } }

        public int Read(byte[] p_btBuffer, int p_iOffset, int p_iCount)
        {
            return m_objStream.Read(p_btBuffer, p_iOffset, p_iCount);
        }

        public long Seek(long p_lngOffset, SeekOrigin p_objOrigin)
        {
            return m_objStream.Seek(p_lngOffset, p_objOrigin);
        }

        public void Close()
        {
            m_objStream.Close();
        }
    }
}
