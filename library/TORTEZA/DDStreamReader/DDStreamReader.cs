using System;
using System.IO;

namespace TORTEZA.DDStreamReader
{
    /// <summary>
    /// Reads a raw (dd) disk image as a stream that starts at a given offset of the image, such
    /// as the first byte of the database inside it.
    /// </summary>
    [Serializable]
    public class DDStreamReader
    {
        private readonly string m_strImagePath;
        private readonly long m_lngStartOffset;

        public DDStreamReader(string p_strImagePath, long p_lngStartOffset)
        {
            m_strImagePath = p_strImagePath;
            m_lngStartOffset = p_lngStartOffset;
        }

        /// <summary>
        /// Reads p_iCount bytes at p_lngOffset from the start offset into the buffer, which is made
        /// when it is missing or too small. Bytes past the end of the image stay zero.
        /// </summary>
        public void Read(ref byte[] p_btBuffer, long p_lngOffset, int p_iCount)
        {
            if (null == p_btBuffer || p_btBuffer.Length < p_iCount)
                p_btBuffer = new byte[p_iCount];
            using (FileStream objStream = new FileStream(m_strImagePath, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                objStream.Position = m_lngStartOffset + p_lngOffset;
                int iRead = 0, iTotal = 0;
                while (iTotal < p_iCount && (iRead = objStream.Read(p_btBuffer, iTotal, p_iCount - iTotal)) > 0)
                    iTotal += iRead;
            }
        }
    }
}
