/*
 * Plain data definitions shared across the EDB recovery code: numeric error codes, small records
 * of sizes and offsets, several state and category enums, and parameter structs. Nothing here has
 * behaviour; the factory uses UNKNOWN_FORMAT when it meets an unrecognised version.
 */
using System;

namespace PrinoVex.Recovery.Edb
{
    /// <summary>
    /// The underlying type is uint, matching the uint that EdbException takes. Every code shares
    /// the 0xE0000000 high bits, and the values are not contiguous.
    /// </summary>
    enum EdbErrorCodes : uint
    {
        FILE_COULD_NOT_OPEN = 0xE0000001,
        COPY_OF_HEAD_NOT_FOUND = 0xE0000002,
        ERROR_READING_FILE_HEAD = 0xE0000003,
        INVALID_KEYSIZE_IN_REC = 0xE0000004,
        BRANCH_RECORD_READ_ERROR = 0xE0000005,
        ERROR_READING_COMMON_PAGE = 0xE0000006,
        ERROR_COMPARING_KEYS = 0xE0000007,
        TABLE_NOT_FOUND = 0xE0000008,
        SEARCH_KEY_RECORD_NOT_FOUND = 0xE0000009,
        UNKNOWN_FORMAT = 0xE000000A,
        MAILBOX_TABLE_NOT_FOUND = 0xE0000033,
        FOLDER_TABLE_NOT_FOUND = 0xE0000065,
        FOLDER_ID_NOT_FOUND = 0xE0000066,
        PARENT_FOLDER_ID_NOT_FOUND = 0xE0000067,
        FOLDER_ID_SIZE_NOT_16 = 0xE0000068,
        FOLDER_VIEW_TABLE_NOT_FOUND = 0xE0000069,
        MESSAGE_TABLE_NOT_FOUND = 0xE0000097
    }

    /// <summary>
    /// F6659Fragment and F3701Fragment hold the same two 64-bit unsigned fields, size then offset,
    /// but are distinct types, so one cannot be passed where the other is expected.
    /// </summary>
    internal struct F6659Fragment
    {
        internal ulong ui64FragmentSize;
        internal ulong ui64FragmentOffset;
    };

    internal struct F3701Fragment
    {
        internal ulong ui64FragmentSize;
        internal ulong ui64FragmentOffset;
    };

    enum enmMessageRecoveryStatus
    {
        UNINTIALIZED,
        INITIALIZING,
        COMPLETE,
    }

    enum enmMessageRecoveryAs
    {
        RECOVER_AS_EML,
        RECOVER_AS_EDB_MESSAGE_OBJ
    }

    internal enum FolderTypeDef
    {
        FOLDER_ROOT,
        FOLDER_GENERIC,
        FOLDER_SEARCH
    }

    internal enum enmHashMap
    {
        MAIL, JOURNAL, TASK, CALENDAR, CONTACT, NOTE, ALTERNATE
    }
    public struct SearchCriteria
    {
        public Int16[] i16charsTosearch;
        public bool[] bsearchDir;
        public bool[] bIsUnicodeChar;
        public bool[] bResetPos;
        public long[] lPosfound;
    }
    /// <summary>
    /// Four 32-bit unsigned fields in declaration order, 16 bytes under C#'s default sequential
    /// struct layout.
    /// </summary>
    internal struct lzfuheader
    {
        public UInt32 cbSize;
        public UInt32 cbRawSize;
        public UInt32 dwMagic;
        public UInt32 dwCRC;
    }
    internal struct ProcessAdvanceScanParams
    {
        public bool IsPublicFolder;
        public long EdbFileOffset;
        public long EdbFileLength;
        public long StmFileOffset;
        public long StmFileLength;
    }
}
