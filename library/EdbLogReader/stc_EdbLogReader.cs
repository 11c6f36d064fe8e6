/*
 * Turns caller parameters into an EdbLog2003 or EdbLog2013 reader. Both CreateInstance overloads
 * copy their arguments into an InstanceParams object, and CreateReaderInstance then picks a
 * constructor from which of its fields are filled: source, destination and type together, source
 * and destination alone, or a resume file path. On resume without a given type, getReaderType
 * reads the type name from the resume file through a BinaryFormatter whose binder refuses every
 * type. Failures at each stage are logged and end as a null reader rather than an exception.
 */
using System;
using TORTEZA.Reader.Reader2;
using System.IO;
using PrinoVex;
using TORTEZA.MailExaminerCommon;
using TORTEZA.Reader;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using PrinoVex.Recovery.Edb;

namespace EdbLogReader
{
    //----------------------------------------------------
    public class EdbLogFactory : TORTEZA.Reader.Reader2.IReaderFactory2
    {
        /// <summary>
        /// The stm path comes from an EDBCreateParam when one is passed, or otherwise from the
        /// first extra file path. A non-empty m_strDeSerialiseFilePath sends the reader to the
        /// resume branch, and otherwise it is built from the source path, destination path and file
        /// type. Returns null on any failure.
        /// </summary>
        public override TORTEZA.Reader.Reader2.IReader2 CreateInstance(CreateParam p_objCreateInstanceParams, string p_strkey)
        {
            // Both locals start as null, so any exception before CreateReaderInstance returns
            // leaves the method returning null.
            InstanceParams objInstanceParams = null;
            EdbLogReader reader = null;
            DeSerialiseParams objDeSerialiseParams;
            // Starting empty means that a parameter object of any other type falls through to the
            // extra-files check below.
            string temp = string.Empty;
            try
            {
                try
                {
                    // The type is matched by its full name in upper case, so a subclass of
                    // EDBCreateParam does not match.
                    if (p_objCreateInstanceParams != null && p_objCreateInstanceParams.GetType().ToString().ToUpper() == "TORTEZA.MAILEXAMINERCOMMON.EDBCREATEPARAM")
                    {
                        // Because the full type name matched just above, this cast yields the
                        // EDBCreateParam object and does not give null.
                        temp = (p_objCreateInstanceParams as EDBCreateParam).m_stmFilePath;
                    }
                    if (string.IsNullOrEmpty(temp))
                    {
                        // A null p_objCreateInstanceParams throws here, and the inner catch logs
                        // it. It then throws again further down, where the outer catch logs it and
                        // null is returned.
                        if (p_objCreateInstanceParams.m_ExtraFilesPath != null)
                        {
                            // Only the first extra path is used. An empty list leaves temp empty,
                            // and the stm path is then passed on as an empty string.
                            if (p_objCreateInstanceParams.m_ExtraFilesPath.Count > 0)
                                temp = p_objCreateInstanceParams.m_ExtraFilesPath[0].ToString();
                        }
                    }
                }
                catch (Exception _ex)
                {
                    // Failing here does not stop creation: temp keeps whatever value it had, and
                    // the code below still runs.
                    EdbEngine.ObjectHolder.m_objLogFile.Error(_ex.Message + "check for stm path [CreateInstance:CreateParam]");
                    EdbEngine.ObjectHolder.m_objLogFile.Error(_ex.StackTrace.ToString());
                }
                // On the resume path only the deserialise fields are set. Source, destination and
                // type stay empty, so CreateReaderInstance reaches its resume branch.
                objInstanceParams = new InstanceParams();
                if (!string.IsNullOrEmpty(p_objCreateInstanceParams.m_strDeSerialiseFilePath))
                {
                    // These fields are set on a local that was never assigned, which C# allows
                    // only for a struct. The assignment to m_objDeSerialiseParams below therefore
                    // stores a copy of the filled value.
                    objDeSerialiseParams.m_strDeserialiseFilePath = p_objCreateInstanceParams.m_strDeSerialiseFilePath;
                    objDeSerialiseParams.m_strDestinationPath = p_objCreateInstanceParams.m_strDestinationPath;
                    objDeSerialiseParams.m_strSourcePath = p_objCreateInstanceParams.m_strSourcePath;
                    objDeSerialiseParams.m_strType = p_objCreateInstanceParams.m_strFileType;
                    objInstanceParams.m_objDeSerialiseParams = objDeSerialiseParams;
                    objInstanceParams.m_strkey = p_strkey;
                    objInstanceParams.m_strSTMPath = temp;
                }
                else
                {
                    // Setting source, destination and type here lets CreateReaderInstance take its
                    // first branch when all three are non-empty. With an empty type it reads the
                    // file header instead, using the create params stored below.
                    objInstanceParams.m_strSourcePath = p_objCreateInstanceParams.m_strSourcePath;
                    objInstanceParams.m_DestFolderPath = p_objCreateInstanceParams.m_strDestinationPath;
                    objInstanceParams.m_strFileType = p_objCreateInstanceParams.m_strFileType;
                    objInstanceParams.m_strkey = p_strkey;
                    objInstanceParams.m_strSTMPath = temp;
                    // The header branch of CreateReaderInstance reads the file through this
                    // object, so it must be set whenever that branch can be reached.
                    objInstanceParams.m_objCreateParams = p_objCreateInstanceParams;
                }

                // generate the instance.
                reader = CreateReaderInstance(objInstanceParams);
            }
            catch (Exception _ex)
            {
                // This logs failures from outside the inner try, such as a null parameter object,
                // and reader is then still null.
                EdbEngine.ObjectHolder.m_objLogFile.Error(_ex.Message + "[CreateInstance:CreateParam]");
                EdbEngine.ObjectHolder.m_objLogFile.Error(_ex.StackTrace.ToString());
            }
            return reader;
        }

        /// <summary>
        /// Create params are built from the paths, so an empty file type reads the header.
        /// </summary>
        public override TORTEZA.Reader.IReader CreateInstance(string p_strSourcePath, string p_strDestFolderPath, string p_strFileType, string p_strKey)
        {
            InstanceParams objInstanceParams = null;
            EdbLogReader reader1 = null;
            try
            {
                // m_strSTMPath and m_objDeSerialiseParams keep their defaults here, so this
                // overload never passes an stm path.
                objInstanceParams = new InstanceParams();
                objInstanceParams.m_strSourcePath = p_strSourcePath;
                objInstanceParams.m_DestFolderPath = p_strDestFolderPath;
                objInstanceParams.m_strFileType = p_strFileType;
                objInstanceParams.m_strkey = p_strKey;
                // Only source and destination are copied into the new create params. If either
                // path is empty, CreateReaderInstance takes its resume branch, finds no resume
                // path in the default m_objDeSerialiseParams, and returns null.
                objInstanceParams.m_objCreateParams = new CreateParam { m_strSourcePath = p_strSourcePath, m_strDestinationPath = p_strDestFolderPath };
                reader1 = CreateReaderInstance(objInstanceParams);

                // Clearing the local does not affect the reader, which was already built from
                // these values.
                objInstanceParams = null;
            }
            catch (Exception _ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(_ex.Message + "[CreateInstance+srcPath+destPath+fileType]");
                EdbEngine.ObjectHolder.m_objLogFile.Error(_ex.StackTrace.ToString());
            }

            return reader1;
        }

        /// <summary>
        /// The branch is chosen by which fields are set: all three of source, destination and type
        /// choose by type name; source and destination read the version from the file header;
        /// anything else is treated as a resume. Each branch returns null when its reader cannot be
        /// built.
        /// </summary>
        private EdbLogReader CreateReaderInstance(InstanceParams p_oInstanceParams)
        {
            // It stays null when none of the branches builds a reader, for example on the resume
            // branch with an empty resume path.
            EdbLogReader oEdbLogReader = null;
            try
            {
                //expected constructor arguments srcPath+DestPath+FileType
                if (!string.IsNullOrEmpty(p_oInstanceParams.m_strSourcePath) && !string.IsNullOrEmpty(p_oInstanceParams.m_DestFolderPath) && !string.IsNullOrEmpty(p_oInstanceParams.m_strFileType))
                {
                    try
                    {
                        // The type is matched as exact text, so "2010" matches but " 2010" or
                        // "2016" reaches the default case.
                        if (!string.IsNullOrEmpty(p_oInstanceParams.m_strFileType))
                            switch (p_oInstanceParams.m_strFileType.ToUpper())
                            {
                                case "2003":
                                    // The number passed to each constructor is 4096 for "2003",
                                    // 8192 for "2007" and 32768 for "2010" and "2013". The first
                                    // three use EdbLog2003 and only "2013" uses EdbLog2013.
                                    oEdbLogReader = new EdbLog2003(p_oInstanceParams.m_strSourcePath,
                                                                       p_oInstanceParams.m_DestFolderPath,
                                                                       4096,
                                                                       p_oInstanceParams.m_strkey);
                                    // The chosen version is logged through the same Error call
                                    // that is used for failures.
                                    EdbEngine.ObjectHolder.m_objLogFile.Error("Exchange version : 2003");
                                    break;
                                case "2007":
                                    oEdbLogReader = new EdbLog2003(p_oInstanceParams.m_strSourcePath,
                                                                       p_oInstanceParams.m_DestFolderPath,
                                                                       8192,
                                                                       p_oInstanceParams.m_strkey);
                                    EdbEngine.ObjectHolder.m_objLogFile.Error("Exchange version : 2007");
                                    break;
                                case "2010":
                                    oEdbLogReader = new EdbLog2003(p_oInstanceParams.m_strSourcePath,
                                                                       p_oInstanceParams.m_DestFolderPath,
                                                                       32768,
                                                                       p_oInstanceParams.m_strkey);
                                    EdbEngine.ObjectHolder.m_objLogFile.Error("Exchange version : 2010");
                                    break;
                                case "2013":
                                    oEdbLogReader = new EdbLog2013(p_oInstanceParams.m_strSourcePath,
                                                                       p_oInstanceParams.m_DestFolderPath,
                                                                       32768,
                                                                       p_oInstanceParams.m_strkey);
                                    EdbEngine.ObjectHolder.m_objLogFile.Error("Exchange version : 2013");
                                    break;
                                default:
                                    // The inner catch logs this exception and the method returns
                                    // null.
                                    throw new EdbException(0xE000000A, "Unknown EDB file format with Size " + (0).ToString());
                            }
                    }
                    catch (Exception _ex)
                    {
                        EdbEngine.ObjectHolder.m_objLogFile.Error(_ex.Message + "[GenerateInstance:srcPath+DestPath+FileType]");
                        EdbEngine.ObjectHolder.m_objLogFile.Error(_ex.StackTrace.ToString());
                        return null;
                    }
                }
                //expected constructor arguments srcPath+DestPath
                else if (!string.IsNullOrEmpty(p_oInstanceParams.m_strSourcePath) && !string.IsNullOrEmpty(p_oInstanceParams.m_DestFolderPath))
                {
                    try
                    {
                        // The out value set by ReadFileHeader chooses the reader class, and its
                        // return value is passed to the constructor.
                        int iFileHeaderVersion = 0;
                        EdbHelper oEdbHelper = new EdbHelper();
                        // The header is read through the stored create params, not through
                        // m_strSourcePath directly.
                        int iVersion = oEdbHelper.ReadFileHeader(p_oInstanceParams.m_objCreateParams, out iFileHeaderVersion);
                        // Taken together, these conditions hold for any header value up to
                        // EXCHANGE2010, and the EdbLog2003 reader handles all of them.
                        if ((iFileHeaderVersion <= ((int)EdbEngine.FormatVersion.EXCHANGE2003)) || (iFileHeaderVersion > ((int)EdbEngine.FormatVersion.EXCHANGE2003)) && (iFileHeaderVersion <= ((int)EdbEngine.FormatVersion.EXCHANGE2007)) || (iFileHeaderVersion > ((int)EdbEngine.FormatVersion.EXCHANGE2007)) && (iFileHeaderVersion <= ((int)EdbEngine.FormatVersion.EXCHANGE2010)))
                        {
                            oEdbLogReader = new EdbLog2003(p_oInstanceParams.m_objCreateParams,
                                                                       iVersion,
                                                                       p_oInstanceParams.m_strkey);
                            EdbEngine.ObjectHolder.m_objLogFile.Error("Exchange version : 2003");
                        }
                        else if ((iFileHeaderVersion > ((int)EdbEngine.FormatVersion.EXCHANGE2010)) && (iFileHeaderVersion <= ((int)EdbEngine.FormatVersion.EXCHANGE2013)))
                        {
                            // This is reached only for header values above EXCHANGE2010 and no
                            // higher than EXCHANGE2013. Any larger value throws below and ends in
                            // a logged null.
                            oEdbLogReader = new EdbLog2013(p_oInstanceParams.m_objCreateParams,
                                                                       iVersion,
                                                                       p_oInstanceParams.m_strkey);

                            EdbEngine.ObjectHolder.m_objLogFile.Error("Exchange version : 2013");
                        }
                        else
                            throw new EdbException(0xE000000A, "Unknown EDB file format with Size " + (iFileHeaderVersion).ToString());

                        // This line runs only when no exception was thrown.
                        oEdbHelper = null;
                    }
                    catch (Exception _ex)
                    {
                        EdbEngine.ObjectHolder.m_objLogFile.Error(_ex.Message + "[GenerateInstance:srcPath+destPath]");
                        EdbEngine.ObjectHolder.m_objLogFile.Error(_ex.StackTrace.ToString());
                        return null;
                    }
                }
                else
                {
                    //Resume
                    if (!string.IsNullOrEmpty(p_oInstanceParams.m_objDeSerialiseParams.m_strDeserialiseFilePath))
                    {
                        // When the resume path is empty, this branch does nothing, and null is
                        // returned without any logging.
                        string strFileType = string.Empty;
                        if (string.IsNullOrEmpty(p_oInstanceParams.m_objDeSerialiseParams.m_strType))
                        {
                            // When no type was given, the type name is read from the resume file
                            // itself.
                            strFileType = getReaderType(p_oInstanceParams.m_objDeSerialiseParams.m_strDeserialiseFilePath);
                        }
                        else
                            strFileType = p_oInstanceParams.m_objDeSerialiseParams.m_strType;
                        try
                        {
                            // An empty type, for example when getReaderType could not read the
                            // file, skips the switch, so null is returned without an exception.
                            if (!string.IsNullOrEmpty(strFileType))
                                switch (strFileType.ToUpper())
                                {
                                    case "2003":
                                        // Resume constructors take the deserialise params in place
                                        // of source and destination paths, with the same
                                        // per-version number as the first branch.
                                        oEdbLogReader = new EdbLog2003(p_oInstanceParams.m_objDeSerialiseParams,
                                                                           4096,
                                                                           p_oInstanceParams.m_strkey);
                                        EdbEngine.ObjectHolder.m_objLogFile.Error("Exchange version : 2003");
                                        break;
                                    case "2007":
                                        oEdbLogReader = new EdbLog2003(p_oInstanceParams.m_objDeSerialiseParams,
                                                                           8192,
                                                                           p_oInstanceParams.m_strkey);
                                        EdbEngine.ObjectHolder.m_objLogFile.Error("Exchange version : 2007");
                                        break;
                                    case "2010":
                                        oEdbLogReader = new EdbLog2003(p_oInstanceParams.m_objDeSerialiseParams,
                                                                           32768,
                                                                           p_oInstanceParams.m_strkey);
                                        EdbEngine.ObjectHolder.m_objLogFile.Error("Exchange version : 2010");
                                        break;
                                    case "2013":
                                        oEdbLogReader = new EdbLog2013(p_oInstanceParams.m_objDeSerialiseParams,
                                                                           32768,
                                                                           p_oInstanceParams.m_strkey);
                                        EdbEngine.ObjectHolder.m_objLogFile.Error("Exchange version : 2013");
                                        break;
                                    default:
                                        // As in the first switch, the inner catch logs this and
                                        // returns null.
                                        throw new EdbException(0xE000000A, "Unknown EDB file format with Size " + (0).ToString());
                                }
                        }
                        catch (Exception _ex)
                        {
                            EdbEngine.ObjectHolder.m_objLogFile.Error(_ex.Message + "[GenerateInstance:DeSerialiseParams]");
                            EdbEngine.ObjectHolder.m_objLogFile.Error(_ex.StackTrace.ToString());
                            return null;
                        }
                    }
                }
            }
            catch (Exception _ex)
            {
                // This catches failures outside the per-branch try blocks, such as a null
                // p_oInstanceParams, and the method then returns null.
                EdbEngine.ObjectHolder.m_objLogFile.Error(_ex.Message + "[GenerateInstance]");
                EdbEngine.ObjectHolder.m_objLogFile.Error(_ex.StackTrace.ToString());
            }
            return oEdbLogReader;
        }

        /// <summary>
        /// Returns the string stored in the resume file. It returns an empty string when the path
        /// is empty, the file is missing or the read fails.
        /// </summary>
        public string getReaderType(string f_filePath)
        {
            // The stream is declared outside the try so that finally can close it whether or not
            // deserializing succeeds.
            Stream binFormatStream = null;
            string retVal = string.Empty;
            try
            {
                // The formatter is set up before the path checks, so the early returns below skip
                // only the file access.
                BinaryFormatter formatter = new BinaryFormatter();
                // The binder throws for any type it is asked to resolve, so only a stream whose
                // top-level value is a string can be read.
                formatter.Binder = new StringOnlyBinder();

                // An empty path returns the empty string without logging, and CreateReaderInstance
                // then builds no reader.
                if (string.IsNullOrEmpty(f_filePath)) return retVal;
                if (!File.Exists(f_filePath)) return retVal;

                // FileMode.Open throws if the file disappears after the Exists check, and the
                // catch then logs it.
                binFormatStream = File.Open(f_filePath, FileMode.Open);
                // A value that is not a string makes the cast throw, and the catch then leaves
                // retVal empty.
                retVal = (string)formatter.Deserialize(binFormatStream);
            }
            catch (Exception _ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(_ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(_ex.StackTrace.ToString());
            }
            finally
            {
                // This closes the file even when deserializing throws, so the file is not left
                // open.
                if (binFormatStream != null)
                    binFormatStream.Close();
            }
            return retVal;
        }

        // only a plain string is expected in the resume file; any other type is refused
        private sealed class StringOnlyBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                // Because this always throws, any attempt by the stream to resolve a type ends in
                // the catch of getReaderType, which returns an empty string.
                throw new SerializationException("Unexpected type in resume file: " + typeName);
            }
        }
    }

    //----------------------------------------------------
    public class InstanceParams
    {
        /// <summary>
        /// The string fields default to empty rather than null, so the IsNullOrEmpty tests in
        /// CreateReaderInstance treat any field that was never set as absent.
        /// </summary>
        internal string m_strSourcePath = string.Empty;
        /// <summary>
        /// Only the CreateParam overload of CreateInstance sets this. It gets the stm file path, or
        /// the first extra file path.
        /// </summary>
        internal string m_strSTMPath = string.Empty;
        internal string m_strFileType = string.Empty;
        internal string m_DestFolderPath = string.Empty;
        /// <summary>
        /// This is left at its default when the factory takes a new-file path. The resume branch
        /// then reads an empty resume path from it and builds no reader.
        /// </summary>
        internal TORTEZA.MailExaminerCommon.DeSerialiseParams m_objDeSerialiseParams;
        /// <summary>
        /// The header-reading branch uses this object. The path-only overload builds it from the
        /// source and destination paths alone.
        /// </summary>
        internal TORTEZA.MailExaminerCommon.CreateParam m_objCreateParams = null;
        internal TORTEZA.Reader.Reader2.IReader2 m_objReader2 = null;
        internal string m_strkey = string.Empty;
    }
}
