using System;
using System.Collections.Generic;

namespace TORTEZA.FileSystemItems
{
    /// <summary>
    /// The host's description of a database found inside an image or container: where its
    /// fragments lie (and those of its STM file), and the image reader that holds it.
    /// </summary>
    [Serializable]
    public class EDBFile
    {
        public long ActualSize;
        public List<long> Offsets = new List<long>();
        public List<long> Sizes = new List<long>();
        public List<long> STMOffsets = new List<long>();
        public List<long> STMSizes = new List<long>();
        /// <summary>Set when the image is a raw (dd) image.</summary>
        public object ReaderStream;
        /// <summary>The VMDKStreamReader of a VMware image.</summary>
        public object VMReaderStream;
    }
}

namespace TORTEZA.Exceptions
{
    /// <summary>
    /// The host's holder of a reader's exceptions.
    /// </summary>
    [Serializable]
    public class ExceptionHolder
    {
    }
}
