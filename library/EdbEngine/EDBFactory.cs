/*
 * Builds the reader engine for an Exchange database file as Edb2003, Edb2007, Edb2010 or Edb2013.
 * Each public CreateInstance overload copies its inputs into a new GenerateInstanceParams and
 * hands it to GenerateInstance. GenerateInstance takes one of three routes: a version string given
 * by the caller, a format version read from the file header through EdbHelper, or a saved session.
 * A session's version comes from its parameters or from the file read by getReaderType. Exceptions
 * are caught and logged through ObjectHolder.m_objLogFile, and where one stops an engine being
 * built the caller gets null instead. StringOnlyBinder and SessionBinder limit which types
 * BinaryFormatter may create.
 */
using System;
using System.Runtime.CompilerServices;
using TORTEZA.MailExaminerCommon;
using TORTEZA.Reader;
using TORTEZA.Reader.Reader2;
using PrinoVex.Recovery.Edb;

namespace EdbEngine
{
    public class EDBFactory : IReaderFactory2
    {
        /// <summary>
        /// Explicit-type entry: a file type such as "2010" sends GenerateInstance straight to that
        /// engine from the two paths, with no header read. The STM path keeps the empty string from
        /// the constructor, so a "2003" engine gets an empty one. On any exception oEngine is still
        /// null, so null is returned.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override IReader CreateInstance(string p_strEdbPath, string p_strDestFolderPath, string p_strFileType, string p_strkey)
        {
            GenerateInstanceParams l_oInstanceParams = null;
            IEDBEngine oEngine = null;
            try
            {
                l_oInstanceParams = new GenerateInstanceParams();
                l_oInstanceParams.m_strSourcePath = p_strEdbPath;
                l_oInstanceParams.m_DestFolderPath = p_strDestFolderPath;
                l_oInstanceParams.m_strFileType = p_strFileType;
                l_oInstanceParams.m_strkey = p_strkey;
                // Without a file type the header is read, as in the overload without one.
                l_oInstanceParams.m_objCreateParams = new CreateParam { m_strSourcePath = p_strEdbPath, m_strDestinationPath = p_strDestFolderPath };
                oEngine = GenerateInstance(l_oInstanceParams);
                l_oInstanceParams = null;
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message + "[CreateInstance+srcPath+destPath+fileType]");
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }

            return oEngine;
        }

        /// <summary>
        /// Entry without a type: m_strFileType stays empty from the constructor. When both paths
        /// are non-empty, GenerateInstance reads the version from the header of the CreateParam
        /// built below. With either path empty it falls past both path routes, finds no session
        /// file and yields null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override IReader CreateInstance(string p_strEdbPath, string p_strDestFolderPath, string p_strkey)
        {
            GenerateInstanceParams l_oInstanceParams = null;
            IEDBEngine oEngine = null;

            try
            {
                l_oInstanceParams = new GenerateInstanceParams();
                l_oInstanceParams.m_strSourcePath = p_strEdbPath;
                l_oInstanceParams.m_DestFolderPath = p_strDestFolderPath;
                l_oInstanceParams.m_strkey = p_strkey;
                l_oInstanceParams.m_objCreateParams = new CreateParam { m_strSourcePath = p_strEdbPath, m_strDestinationPath = p_strDestFolderPath };
                oEngine = GenerateInstance(l_oInstanceParams);
                l_oInstanceParams = null;
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message + "[CreateInstance:srcPath+DestPath]");
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
                return null;
            }
            return oEngine;
        }

        /// <summary>
        /// Session entry: only the session parameters and key are set, and the constructor leaves
        /// both paths empty. GenerateInstance therefore skips its first two routes and rebuilds the
        /// engine from the session. With an empty m_strDeserialiseFilePath nothing is built and
        /// null comes back.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override IReader CreateInstance(DeSerialiseParams p_objDeSerialiseParams, string p_strkey)
        {
            GenerateInstanceParams l_oInstanceParams = null;
            IEDBEngine oEngine = null;

            try
            {
                l_oInstanceParams = new GenerateInstanceParams();

                l_oInstanceParams.m_objDeSerialiseParams = p_objDeSerialiseParams;
                l_oInstanceParams.m_strkey = p_strkey;
                oEngine = GenerateInstance(l_oInstanceParams);
                l_oInstanceParams = null;
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message + "[CreateInstance:DeSerialiseParams]");
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }
            return oEngine;
        }

        /// <summary>
        /// The STM path is looked up first in its own try, so a failure there is only logged and
        /// the build goes on with an empty STM path. A non-empty m_strDeSerialiseFilePath then
        /// selects the session route, even when source and destination are also set. Otherwise the
        /// caller's fields go to the path routes, where m_strFileType decides between the explicit
        /// and header routes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override IReader2 CreateInstance(CreateParam p_objCreateInstanceParams, string p_strkey)
        {
            GenerateInstanceParams l_oInstanceParams = null;
            IEDBEngine oEngine = null;
            DeSerialiseParams l_oDeserialiseParams;
            string l_strSTMPath = string.Empty;
            try
            {
                try
                {
                    // The exact runtime type name is compared in upper case, so only an object
                    // whose type is exactly EDBCreateParam supplies m_stmFilePath; a subclass does
                    // not match.
                    if (p_objCreateInstanceParams != null && p_objCreateInstanceParams.GetType().ToString().ToUpper() == "TORTEZA.MAILEXAMINERCOMMON.EDBCREATEPARAM")
                    {
                        l_strSTMPath = (p_objCreateInstanceParams as EDBCreateParam).m_stmFilePath;
                    }
                    // Fallback: with no STM path from EDBCreateParam, the first entry of
                    // m_ExtraFilesPath is used, so of two extra files only the first counts. A
                    // null p_objCreateInstanceParams throws here and is logged. The next access
                    // then throws into the outer catch, giving null.
                    if (string.IsNullOrEmpty(l_strSTMPath) && (p_objCreateInstanceParams.m_ExtraFilesPath != null && p_objCreateInstanceParams.m_ExtraFilesPath.Count > 0)) l_strSTMPath = p_objCreateInstanceParams.m_ExtraFilesPath[0].ToString();
                }
                catch (Exception ex)
                {
                    ObjectHolder.m_objLogFile.Error(ex.Message + "check for stm path [CreateInstance:CreateParam]");
                    ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
                }
                l_oInstanceParams = new GenerateInstanceParams();
                if (!string.IsNullOrEmpty(p_objCreateInstanceParams.m_strDeSerialiseFilePath))
                {
                    // Fields are written on the unassigned local, which C# allows only for a
                    // struct, so a filled copy is stored in the params.
                    l_oDeserialiseParams.m_strDeserialiseFilePath = p_objCreateInstanceParams.m_strDeSerialiseFilePath;
                    l_oDeserialiseParams.m_strDestinationPath = p_objCreateInstanceParams.m_strDestinationPath;
                    l_oDeserialiseParams.m_strSourcePath = p_objCreateInstanceParams.m_strSourcePath;
                    l_oDeserialiseParams.m_strType = p_objCreateInstanceParams.m_strFileType;

                    l_oInstanceParams.m_objDeSerialiseParams = l_oDeserialiseParams;
                    l_oInstanceParams.m_strkey = p_strkey;
                    l_oInstanceParams.m_strSTMPath = l_strSTMPath;
                }
                else
                {
                    l_oInstanceParams.m_strSourcePath = p_objCreateInstanceParams.m_strSourcePath;
                    l_oInstanceParams.m_DestFolderPath = p_objCreateInstanceParams.m_strDestinationPath;
                    l_oInstanceParams.m_strFileType = p_objCreateInstanceParams.m_strFileType;
                    l_oInstanceParams.m_strkey = p_strkey;
                    l_oInstanceParams.m_strSTMPath = l_strSTMPath;
                    // The caller's own CreateParam is handed on, so the header route reads the
                    // file it describes rather than one rebuilt from the copied paths.
                    l_oInstanceParams.m_objCreateParams = p_objCreateInstanceParams;
                }
                oEngine = GenerateInstance(l_oInstanceParams);
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message + "[CreateInstance:CreateParam]");
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }
            return oEngine;
        }

        /// <summary>
        /// Tests three routes in fixed order, and the first whose fields are filled wins: source,
        /// destination and type; source and destination only; or a session file path. If none
        /// applies, null is returned. Each route logs and returns null on its own exceptions.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private IEDBEngine GenerateInstance(GenerateInstanceParams p_oInstanceParams)
        {
            IEDBEngine oEngine = null;

            try
            {
                if (!string.IsNullOrEmpty(p_oInstanceParams.m_strSourcePath) && !string.IsNullOrEmpty(p_oInstanceParams.m_DestFolderPath) && !string.IsNullOrEmpty(p_oInstanceParams.m_strFileType))
                {
                    try
                    {
                        
                        if (!string.IsNullOrEmpty(p_oInstanceParams.m_strFileType))
                        {
                            switch (p_oInstanceParams.m_strFileType.ToUpper())
                            {
                                // Only the 2003 engine receives the STM path; the others take
                                // source, destination, page size and key.
                                case "2003":
                                    oEngine = new Edb2003(p_oInstanceParams.m_strSourcePath, p_oInstanceParams.m_strSTMPath, p_oInstanceParams.m_DestFolderPath, (int)PageSize.EXCHANGE2003, p_oInstanceParams.m_strkey);
                                    ObjectHolder.m_objLogFile.Error("Exchange version : 2003");
                                    break;
                                case "2007":
                                    oEngine = new Edb2007(p_oInstanceParams.m_strSourcePath, p_oInstanceParams.m_DestFolderPath, (int)PageSize.EXCHANGE2007, p_oInstanceParams.m_strkey);
                                    ObjectHolder.m_objLogFile.Error("Exchange version : 2007");
                                    break;
                                case "2010":
                                    // The 2010 and 2013 cases both pass EXCHANGE2010_32K, that is
                                    // 32768.
                                    oEngine = new Edb2010(p_oInstanceParams.m_strSourcePath, p_oInstanceParams.m_DestFolderPath, (int)PageSize.EXCHANGE2010_32K, p_oInstanceParams.m_strkey);
                                    ObjectHolder.m_objLogFile.Error("Exchange version : 2010");
                                    break;
                                case "2013":
                                    oEngine = new Edb2013(p_oInstanceParams.m_strSourcePath, p_oInstanceParams.m_DestFolderPath, (int)PageSize.EXCHANGE2010_32K, p_oInstanceParams.m_strkey);
                                    ObjectHolder.m_objLogFile.Error("Exchange version : 2013");
                                    break;
                                // Any other string, such as "2016", throws; the catch just below
                                // logs it and returns null.
                                default: throw new EdbException((uint)EdbErrorCodes.UNKNOWN_FORMAT, "Unknown EDB file format with Size " + 0);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        ObjectHolder.m_objLogFile.Error(ex.Message + "[GenerateInstance:srcPath+DestPath+FileType]");
                        ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
                        return null;
                    }
                }
                else if (!string.IsNullOrEmpty(p_oInstanceParams.m_strSourcePath) && !string.IsNullOrEmpty(p_oInstanceParams.m_DestFolderPath))
                {
                    try
                    {
                        Int32 iFormatVersion = 0;
                        PrinoVex.Recovery.Edb.EdbHelper l_EdbHelper = new PrinoVex.Recovery.Edb.EdbHelper();

                        int l_iHeadSize = l_EdbHelper.ReadFileHeader(p_oInstanceParams.m_objCreateParams, out iFormatVersion);

                        // The FormatVersion values act as inclusive upper bounds: up to 11 gives
                        // 2003, 12 gives 2007, 13 to 17 gives 2010, 18 to 20 gives 2013, and above
                        // 20 throws. For example, version 14 builds Edb2010, and 0 or a negative
                        // value falls into 2003. These constructors take the head size from the
                        // header instead of a fixed PageSize.
                        if (iFormatVersion <= (int)FormatVersion.EXCHANGE2003)
                        {
                            oEngine = new Edb2003(p_oInstanceParams.m_objCreateParams, l_iHeadSize, p_oInstanceParams.m_strkey);
                            ObjectHolder.m_objLogFile.Error("Exchange version : 2003");
                        }
                        else if (iFormatVersion > (int)FormatVersion.EXCHANGE2003 && iFormatVersion <= (int)FormatVersion.EXCHANGE2007)
                        {
                            oEngine = new Edb2007(p_oInstanceParams.m_objCreateParams, l_iHeadSize, p_oInstanceParams.m_strkey);
                            ObjectHolder.m_objLogFile.Error("Exchange version : 2007");
                        }
                        else if (iFormatVersion > (int)FormatVersion.EXCHANGE2007 && iFormatVersion <= (int)FormatVersion.EXCHANGE2010)
                        {
                            oEngine = new Edb2010(p_oInstanceParams.m_objCreateParams, l_iHeadSize, p_oInstanceParams.m_strkey);
                            ObjectHolder.m_objLogFile.Error("Exchange version : 2010");
                        }
                        else if (iFormatVersion > (int)FormatVersion.EXCHANGE2010 && iFormatVersion <= (int)FormatVersion.EXCHANGE2013)
                        {
                            oEngine = new Edb2013(p_oInstanceParams.m_objCreateParams, l_iHeadSize, p_oInstanceParams.m_strkey);
                            ObjectHolder.m_objLogFile.Error("Exchange version : 2013");
                        }
                        else
                        {
                            throw new EdbException((uint)PrinoVex.Recovery.Edb.EdbErrorCodes.UNKNOWN_FORMAT, "Unknown EDB file format with Size " + iFormatVersion);
                        }
                        l_EdbHelper = null;
                    }
                    catch (Exception ex)
                    {
                        ObjectHolder.m_objLogFile.Error(ex.Message + "[GenerateInstance:srcPath+destPath]");
                        ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
                        return null;
                    }

                }
                else if (!string.IsNullOrEmpty(p_oInstanceParams.m_objDeSerialiseParams.m_strDeserialiseFilePath))
                {
                    string l_strFileType = string.Empty;
                    if (string.IsNullOrEmpty(p_oInstanceParams.m_objDeSerialiseParams.m_strType))
                    {
                        l_strFileType = getReaderType(p_oInstanceParams.m_objDeSerialiseParams.m_strDeserialiseFilePath);
                    }
                    else l_strFileType = p_oInstanceParams.m_objDeSerialiseParams.m_strType;
                    try
                    {
                        // If neither source gives a type, no engine is built and null is returned
                        // without an exception.
                        if (!string.IsNullOrEmpty(l_strFileType))
                        {
                            switch (l_strFileType.ToUpper())
                            {
                                case "2003":
                                    oEngine = new Edb2003(p_oInstanceParams.m_objDeSerialiseParams, (int)PageSize.EXCHANGE2003, p_oInstanceParams.m_strkey);
                                    ObjectHolder.m_objLogFile.Error("Exchange version : 2003");
                                    break;
                                case "2007":
                                    oEngine = new Edb2007(p_oInstanceParams.m_objDeSerialiseParams, (int)PageSize.EXCHANGE2007, p_oInstanceParams.m_strkey);
                                    ObjectHolder.m_objLogFile.Error("Exchange version : 2007");
                                    break;
                                case "2010":
                                    oEngine = new Edb2010(p_oInstanceParams.m_objDeSerialiseParams, (int)PageSize.EXCHANGE2010_32K, p_oInstanceParams.m_strkey);
                                    ObjectHolder.m_objLogFile.Error("Exchange version : 2010");
                            break;
                                case "2013":
                                    oEngine = new Edb2013(p_oInstanceParams.m_objDeSerialiseParams, (int)PageSize.EXCHANGE2010_32K, p_oInstanceParams.m_strkey);
                                    ObjectHolder.m_objLogFile.Error("Exchange version : 2013");
                            break;
                                default: throw new EdbException((uint)EdbErrorCodes.UNKNOWN_FORMAT, "Unknown EDB file format with Size " + 0);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        ObjectHolder.m_objLogFile.Error(ex.Message + "[GenerateInstance:DeSerialiseParams]");
                        ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
                        return null;
                    }
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message + "[GenerateInstance]");
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }
            return oEngine;
        }

        /// <summary>
        /// Returns the type string stored in a binary-serialised file. It returns empty when the
        /// path is empty, the file is missing or reading fails. The binder refuses every type it is
        /// asked to bind, so a string root, which BinaryFormatter reads without binding, is the
        /// only content that comes back. Any other content throws or fails the cast and is logged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string getReaderType(string f_filePath)
        {
            System.IO.Stream l_objStream = null;
            string l_strReaderType = string.Empty;
            try
            {
                System.Runtime.Serialization.Formatters.Binary.BinaryFormatter x = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                x.Binder = new StringOnlyBinder();
                if (string.IsNullOrEmpty(f_filePath)) return l_strReaderType;
                if (!System.IO.File.Exists(f_filePath)) return l_strReaderType;
                l_objStream = System.IO.File.Open(f_filePath, System.IO.FileMode.Open);
                l_strReaderType = (string)x.Deserialize(l_objStream);
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }
            finally
            {
                // Closing in finally keeps the file from staying open when Deserialize throws.
                if (l_objStream != null) l_objStream.Close();
            }
            return l_strReaderType;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool CloseEDBEngine()
        {
            bool bRetVal = false;

            return bRetVal;
        }

    }

    /// <summary>
    /// Throws for every type, whatever its assembly or name, so getReaderType can read only data
    /// that needs no type binding.
    /// </summary>
    internal sealed class StringOnlyBinder : System.Runtime.Serialization.SerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName)
        {
            throw new System.Runtime.Serialization.SerializationException("Unexpected type in reader type file: " + typeName);
        }
    }

    /// <summary>
    /// Lets a session file bring back only the types that a saved session holds: this library's
    /// own, the stand-ins' (IntX), a DataTable, and the framework's plain values and collections.
    /// Any other type is refused, so a session file cannot create arbitrary objects.
    /// </summary>
    internal sealed class SessionBinder : System.Runtime.Serialization.SerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName)
        {
            // The type is resolved from its assembly-qualified name. An unloadable name gives null
            // and is refused the same way as a disallowed type.
            Type objType = Type.GetType(typeName + ", " + assemblyName);
            if (objType == null || !IsAllowed(objType))
                throw new System.Runtime.Serialization.SerializationException("Unexpected type in session file: " + typeName);
            return objType;
        }

        /// <summary>
        /// Recurses through arrays and closed generics, so every part must pass. For example,
        /// List&lt;string&gt; passes because List&lt;&gt; is in System.Collections.Generic in the
        /// core library and string is listed. Dictionary&lt;string, System.IO.FileInfo&gt; fails on
        /// FileInfo, which matches no rule. DataTable is matched exactly, so its subclasses are
        /// refused.
        /// </summary>
        private static bool IsAllowed(Type p_objType)
        {
            if (p_objType.IsArray)
                return IsAllowed(p_objType.GetElementType());
            if (p_objType.IsGenericType && !p_objType.IsGenericTypeDefinition)
                return IsAllowed(p_objType.GetGenericTypeDefinition()) && Array.TrueForAll(p_objType.GetGenericArguments(), IsAllowed);
            if (p_objType.Assembly == typeof(SessionBinder).Assembly || p_objType.Assembly == typeof(Oyster.Math.IntX).Assembly || p_objType == typeof(System.Data.DataTable))
                return true;
            // From the core library only the listed value-like types, enums, primitives and the
            // two collection namespaces are accepted, and delegate types are refused even there.
            return p_objType.Assembly == typeof(object).Assembly && !typeof(Delegate).IsAssignableFrom(p_objType)
                && (p_objType.IsPrimitive || p_objType.IsEnum || p_objType == typeof(object) || p_objType == typeof(string) || p_objType == typeof(decimal) || p_objType == typeof(DateTime)
                    || p_objType == typeof(TimeSpan) || p_objType == typeof(Guid) || p_objType == typeof(Version) || p_objType.Namespace == "System.Collections" || p_objType.Namespace == "System.Collections.Generic");
        }
    }
}
