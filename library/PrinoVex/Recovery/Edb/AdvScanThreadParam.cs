/*
 * Holds one scan job's byte range, the file stream to read and a ManualResetEvent, so a worker
 * receives all its input as one object and can signal when it is done. The fields are public and
 * also exposed through read-only properties.
 */
namespace PrinoVex.Recovery.Edb
{
    /// <summary>
    /// Parameters for a scan job
    /// </summary>
    public class AdvScanThreadParam
    {
        // the start offset
        public long m_lngStartOffset = 0;

        // the end offset
        public long m_lngEndOffset = 0;

        // the file stream
        public System.IO.FileStream m_fileStream = null;

        // Param containing the job status
        public System.Threading.ManualResetEvent m_objDonEvent = null;

        /// <summary>
        /// Stores the arguments unchanged; nothing checks that start precedes end.
        /// </summary>
        public AdvScanThreadParam(long p_lngStartOffset, long p_lngEndOffset, System.IO.FileStream p_FileStream, System.Threading.ManualResetEvent p_objDoneEvent)
        {
            m_lngStartOffset = p_lngStartOffset;
            m_lngEndOffset = p_lngEndOffset;
            m_fileStream = p_FileStream;
            m_objDonEvent = p_objDoneEvent;
        }

        public long StartOffset
        {
            get { return m_lngStartOffset; }
        }

        public long EndOffset
        {
            get { return m_lngEndOffset; }
        }

        /// <summary>
        /// Returns the same event object as m_objDonEvent, which a worker can set to signal
        /// completion.
        /// </summary>
        public System.Threading.ManualResetEvent DoneEvent
        {
            get { return m_objDonEvent; }
        }
    }

   
}
