/*
 * Groups one log record's file path, page and key bytes, marker, size and offsets as public
 * serializable fields, with attachment records nested as more instances of the same type. The
 * constructor sets strings to empty, byte arrays and the attachment list to null, and every number
 * to zero.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using log4net;
using log4net.Config;

namespace EdbLogReader
{
    [Serializable]
    public class LogRecordParams
    {
        public string FilePath;
        public byte[] EdbPageNo;
        public byte[] ScatteredDataKey;
        /// <summary>
        /// A signed 16-bit field, so any size above 32767 cannot be stored.
        /// </summary>
        public Int16 RecordSize;
        public byte[] MSGRecordMarker;
        public Int32 ScatteredDataSearchStartPostion;
        public Int32 RecordStartPosition;
        public Int32 ScatterdDataPosition;
        /// <summary>
        /// Stays null until attachment records are added.
        /// </summary>
        public List<LogRecordParams> AttachmentRecordParams;
        public string AttachmentID;
        public string AttachmentTableName;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public LogRecordParams()
        {
            FilePath = string.Empty;
            EdbPageNo = null;
            ScatteredDataKey = null;
            RecordSize = 0;
            MSGRecordMarker = null;
            ScatteredDataSearchStartPostion = 0;
            RecordStartPosition = 0;
            ScatterdDataPosition = 0;
            AttachmentRecordParams = null;
            AttachmentID = string.Empty;
            AttachmentTableName = string.Empty;
        }
    }
}
