using System;
using System.Collections;
using System.Collections.Generic;
using TORTEZA.SysMessagingItems;

namespace TORTEZA.MailExaminerCommon
{
    /// <summary>
    /// What the host asks of a run. The engines name the mode that writes .eml and .ics files
    /// differently; every spelling is the same value.
    /// </summary>
    public enum Mode
    {
        Preview = 0,
        RecoveryMode = 1,
        Generate = RecoveryMode,
        TORTEZA = RecoveryMode,
        LargeFileMode = RecoveryMode
    }

    /// <summary>
    /// Catalog scan or page-by-page scan; the engines spell the second one three ways.
    /// </summary>
    public enum ScanType
    {
        Normal = 0,
        AdvanceScan = 1,
        AdvancedScan = AdvanceScan,
        Advance = AdvanceScan
    }

    /// <summary>
    /// How a reader is created: the database, the destination, an optional type ("2003" … "2013"),
    /// the host's file object (an EDBFile with fragment offsets) and extra files (the STM).
    /// </summary>
    [Serializable]
    public class CreateParam
    {
        public string m_strSourcePath;
        public string m_strDestinationPath;
        public string m_strFileType;
        public string m_strDeSerialiseFilePath;
        public object m_objFileObject;
        public ArrayList m_ExtraFilesPath;
    }

    /// <summary>
    /// A CreateParam that names the Exchange 2003 STM file.
    /// </summary>
    [Serializable]
    public class EDBCreateParam : CreateParam
    {
        public string m_stmFilePath;
    }

    /// <summary>
    /// How a reader is created again from a saved session file.
    /// </summary>
    [Serializable]
    public struct DeSerialiseParams
    {
        public string m_strDeserialiseFilePath;
        public string m_strSourcePath;
        public string m_strDestinationPath;
        public string m_strType;
    }

    /// <summary>
    /// Which attachments are left out: all of them, or those whose extension is listed.
    /// </summary>
    [Serializable]
    public class AttachFilterOptions
    {
        public bool ExcludeAll;
        public bool ExcludeSpecific;
        public string ExtToExclude = "";
    }

    /// <summary>
    /// Which item kinds pass when bIsEmailFilter is set.
    /// </summary>
    [Serializable]
    public class ObjectFilterOptions
    {
        public bool bIsEmailFilter;
        public List<MailItemType> ObjChkItemType = new List<MailItemType>();
    }

    /// <summary>
    /// Options of an item call: the mode, the attachment filter and the item filter.
    /// </summary>
    [Serializable]
    public class GetParams
    {
        public Mode EnumMode;
        public AttachFilterOptions AttachFilter;
        public ObjectFilterOptions ObjectFilter;
        public bool PreviewAll;
    }

    /// <summary>
    /// Options of a scan: its type and mode, the item kinds to list, and the item options.
    /// </summary>
    [Serializable]
    public class ScanParams
    {
        public ScanType m_objScanType;
        public Mode m_objMode;
        public bool m_bSkipSystemFolders;
        public int m_iNumOfThreadsInPool;
        public List<MailItemType> m_ObjScanObjectList;
        public GetParams m_objGetParams;
    }
}
