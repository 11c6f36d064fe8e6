#region Namespace Declaration

using System;
using System.Text;
using System.Data;
using System.IO;
using log4net;
using System.Collections;
using System.Collections.Generic;

#endregion

namespace PrinoVex.Recovery.Edb
{
    /// Structure for Storing Table details
    internal partial class EdbTable
    {
        /// <summary>
        /// Reads the category text stored in the column value. The data starts at the
        /// offset held in the second word of the value.
        /// </summary>
        /// <param name="p_btColVal">Binary Data for the Column</param>
        /// <returns>Category text, or an empty string</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private string getExchange2010Categories(byte[] p_btColVal)
        {
            byte[] _btCategories = null;
            try
            {
                MemoryStream _objStream = new MemoryStream(p_btColVal);
                BinaryReader _objReader = new BinaryReader(_objStream);

                //the offset of the category data is stored after the first word
                _objReader.BaseStream.Position = 2;
                // The second little-endian word of the value holds the byte offset at which the
                // category text starts. Position 2 skips the first word.
                UInt16 _i16DataOffset = _objReader.ReadUInt16();
                _objReader.BaseStream.Position = _i16DataOffset;

                // If the offset is at or past the end, nothing is read and the method returns an
                // empty string.
                if (_objReader.BaseStream.Length - _objReader.BaseStream.Position > 0)
                    _btCategories = _objReader.ReadBytes((int)(_objReader.BaseStream.Length - _objReader.BaseStream.Position));
                _objReader.Close();

                if (_btCategories != null)
                {
                    if (m_appVariables.m_objHelper.IsUnicode(ref _btCategories))
                    {
                        UnicodeEncoding _objUnicodeEncoding = new UnicodeEncoding();
                        return _objUnicodeEncoding.GetString(_btCategories);
                    }
                    ASCIIEncoding _objAsciiEncoding = new ASCIIEncoding();
                    return _objAsciiEncoding.GetString(_btCategories);
                }
                return string.Empty;
            }
            catch (Exception objE)
            {
                try
                {
                    EdbEngine.ObjectHolder.m_objLogFile.Info(objE.Message);
                    EdbEngine.ObjectHolder.m_objLogFile.Info(objE.StackTrace);
                }
                catch (Exception)
                {
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// This method gathers all the values for the Variable Length Section of the Record.
        /// </summary>
        /// <param name="p_objBinRead">Binary Read Object</param>
        /// <param name="p_objTable">Edb Table</param>
        /// <param name="p_i32DDHOff">DataDefinitonHeader Offset</param>
        /// <param name="p_i16VarOff">Start of Variable Length Section</param>
        /// <param name="p_i16NoOfVarCols">No of Record Values for Variable Section</param>
        /// <returns>Array of Strings containing Record Values in Variable Length Section</returns>
        #region GetVariableColumnValues method
        /////////////////////////////////////////////////////////////
        /// METHOD : GetVariableColumnValues
        /// DESCRIPTION : This method gathers all the values for the
        /// Variable Length Section of the Record.
        /// INPUT PARAMETERS
        /// p_objBinRead : Binary Read Object
        /// p_objTable : Edb Table
        /// p_i32DDHOff : DataDefinitonHeader Offset
        /// p_i16VarOff : Start of Variable Length Column Section
        /// p_i16NoOfVarCols : No of Record Values for Variable Section
        /// RETURN  :
        /// array of strings containing Variable Records
        /// ///////////////////////////////////////////////////////////
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private string[] GetVariableColumnValues(ref BinaryReader p_objBinRead,
            ref EdbTable p_objTable, ref Int32 p_i32DDHOff, ref UInt16 p_i16VarOff,
            ref UInt16 p_i16NoOfVarCols)
        {
           
            string[] varcolvalues = null;
            UInt16[] size = null;

            try
            {
                varcolvalues = new string[p_i16NoOfVarCols];
                size = new UInt16[p_i16NoOfVarCols];

                p_objBinRead.BaseStream.Seek(p_i32DDHOff + p_i16VarOff, SeekOrigin.Begin);
                UInt16 offset = 0;
                UInt16 prevoff = 0;
                for (int j = 0; j < p_i16NoOfVarCols; j++)
                {
                    if (m_appVariables.isStopEventRaised)
                    {
                        break;
                    }
                    offset = p_objBinRead.ReadUInt16();
                    // An offset with the top bit set marks an empty column. It is skipped, so its
                    // size stays 0 and prevoff is not advanced.
                    if ((UInt16)(offset & 0x8000) == 0x8000)
                    {
                        continue;
                    }
                    else
                    {
                        // Each offset marks the end of its value, so a size is the difference from
                        // the previous offset. For example, offsets 10 and 26 give sizes 10 and
                        // 16.
                        if (j != 0)
                            size[j] = (UInt16)(offset - prevoff);
                        else
                            size[j] = offset;
                        prevoff = offset;
                    }


                }
                System.Text.UnicodeEncoding enc = new UnicodeEncoding();

                // Columns are resolved through m_arlVarColIdx, so its order must match the order
                // of the offsets.
                for (int j = 0; j < p_i16NoOfVarCols; j++)
                {
                    if (m_appVariables.isStopEventRaised)
                    {
                        break;
                    }
                    EdbColumn col = (EdbColumn)p_objTable.m_hshVarColumns[
                        p_objTable.m_arlVarColIdx[j]];
                    if (col.m_strColType == "JET_coltypText")
                    {
                        // Values are read one after another with no seek between them, so the
                        // stream must sit just past the offset array, and each size must match
                        // what is read in order.
                        byte[] temp = p_objBinRead.ReadBytes(size[j]);

                        varcolvalues[j] = enc.GetString(temp);
                    }
                    else if (col.m_strColType == "JET_coltypBinary")
                    {
                        byte[] temp = p_objBinRead.ReadBytes(size[j]);
                        varcolvalues[j] = BitConverter.ToString(temp);
                        varcolvalues[j] = varcolvalues[j].Replace("-", "");
                    }

                    else if (col.m_strColType == "JET_coltypLongBinary"
                        || col.m_strColType == "JET_coltypLongText" || col.m_strColType == "JET_coltypSLV")
                    {
                        // Long types get a placeholder text here; their data is read through the
                        // long value tree instead.
                        varcolvalues[j] = col.m_strColType + " datain Variable length section";
                    }
                    else
                        varcolvalues[j] = "Unknown";
                   
                }
            }
            catch (Exception)
            {

            }
            return varcolvalues;
        }
        #endregion
        /////////////////////////////////////////////////////////////
        /// METHOD : GetColumnValue
        /// DESCRIPTION : This method returns value for the given type 
        /// stored in the store byte array.
        /// INPUT PARAMETERS
        /// p_btColVal : Binary Data for the Column
        /// f_strType : Column Data Type
        /// RETURN  :
        /// string containing value of the Column.
        /// ///////////////////////////////////////////////////////////
        #region GetColumnValue
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private string GetColumnValue(byte[] p_btColVal, string f_strType, bool f_blIsCompressed)
        {
            byte[] _btDecompressedData = null;

            switch (f_strType)
            {
                #region JET_coltypBit
                case "JET_coltypBit":
                // The fixed-size types read from offset 0 and need at least the type's width in
                // bytes, or BitConverter throws. Nothing in this method catches it.
                return BitConverter.ToBoolean(p_btColVal, 0).ToString();
                #endregion

                #region JET_coltypUnsignedByte
                case "JET_coltypUnsignedByte":
                return p_btColVal[0].ToString();
                #endregion

                #region JET_coltypShort
                case "JET_coltypShort":
                return BitConverter.ToInt16(p_btColVal, 0).ToString();
                #endregion

                #region JET_coltypLong
                case "JET_coltypLong":
                Int32 _iVal = BitConverter.ToInt32(p_btColVal, 0);
                return _iVal.ToString();
                #endregion

                #region JET_coltypCurrency
                case "JET_coltypCurrency":
                return BitConverter.ToInt64(p_btColVal, 0).ToString();
                #endregion

                #region JET_coltypIEEESingle
                case "JET_coltypIEEESingle":
                return BitConverter.ToSingle(p_btColVal, 0).ToString();
                #endregion

                #region JET_coltypIEEEDouble
                case "JET_coltypIEEEDouble":
                return BitConverter.ToDouble(p_btColVal, 0).ToString();
                #endregion

                #region JET_coltypDateTime
                case "JET_coltypDateTime":
                DateTime _dtVal;

                //Datetime in this coloumn is stored in FILETIME format
                //The FILETIME structure is a 64-bit value that represents the number
                //of 100-nanosecond intervals that have elapsed since January 1, 1601, Coordinated Universal Time (UTC).
                _dtVal = DateTime.FromFileTime(BitConverter.ToInt64(p_btColVal, 0));
                return _dtVal.ToString();
                #endregion

                #region JET_coltypUnsignedLong
                case "JET_coltypUnsignedLong":
                return BitConverter.ToUInt32(p_btColVal, 0).ToString();
                #endregion

                #region JET_coltypLongLong
                case "JET_coltypLongLong":
                return BitConverter.ToInt64(p_btColVal, 0).ToString();
                #endregion

                #region JET_coltypGUID
                case "JET_coltypGUID":
                // The Guid constructor needs exactly 16 bytes.
                Guid _gVal = new Guid(p_btColVal);
                return _gVal.ToString();
                #endregion

                #region JET_coltypUnsignedShort
                case "JET_coltypUnsignedShort":
                return BitConverter.ToUInt16(p_btColVal, 0).ToString();
                #endregion

                #region JET_coltypBinary
                case "JET_coltypBinary":
                if (f_blIsCompressed)
                {
                    // A lead byte of 0x18 selects DecompressWin2k3; anything else selects the
                    // other decompression routine. That routine returns a string, which is turned
                    // back into bytes before hex encoding.
                    if (p_btColVal[0] != (byte)0x18)
                    {
                        string _strUncompressedData = m_appVariables.m_objHelper.AsciiDeCompressionAlgorithm(ref p_btColVal);
                        byte[] _btUncompressedData = new ASCIIEncoding().GetBytes(_strUncompressedData);
                        return BitConverter.ToString(_btUncompressedData).Replace("-", "");
                    }
                    else
                    {
                        m_appVariables.m_objHelper.DecompressWin2k3(ref p_btColVal, out _btDecompressedData);
                        return BitConverter.ToString(_btDecompressedData).Replace("-", "");

                    }
                }
                else
                {
                    return BitConverter.ToString(p_btColVal).Replace("-", "");
                }
                #endregion

                #region JET_coltypText
                case "JET_coltypText":
                if (f_blIsCompressed)
                {
                    // Compressed text is returned exactly as the decompression routine gives it,
                    // without the Unicode check.
                    string unc_data = m_appVariables.m_objHelper.AsciiDeCompressionAlgorithm(ref p_btColVal);
                    return unc_data;
                }
                else
                {
                    // With VerifyUnicode off, the text is always decoded as UTF-16 without
                    // checking.
                    if (m_appVariables.VerifyUnicode)
                    {
                        if (m_appVariables.m_objHelper.IsUnicode(ref p_btColVal))
                        {
                            System.Text.UnicodeEncoding byteConverter1 = new UnicodeEncoding();
                            string unc_data = byteConverter1.GetString(p_btColVal);

                            return unc_data;
                        }
                        else
                        {
                            System.Text.ASCIIEncoding _objUnicodeEncoding = new ASCIIEncoding();
                            string unc_data = _objUnicodeEncoding.GetString(p_btColVal);
                            return unc_data;
                        }
                    }
                    else
                    {
                        System.Text.UnicodeEncoding byteConverter1 = new UnicodeEncoding();
                        string unc_data = byteConverter1.GetString(p_btColVal);
                        return unc_data;
                    }

                }
                #endregion

                #region JET_coltypLongBinary
                case "JET_coltypLongBinary":
                if (f_blIsCompressed)
                {
                    if (p_btColVal[0] != (byte)0x18)
                    {
                        string unc_data = m_appVariables.m_objHelper.AsciiDeCompressionAlgorithm(ref p_btColVal);
                        byte[] Hexdata = null;

                        byte[] b = null;
                        b = System.Text.Encoding.UTF8.GetBytes(unc_data);

                        if (m_appVariables.m_objHelper.IsUnicode(ref b))
                        {
                            Hexdata = new UnicodeEncoding().GetBytes(unc_data);
                        }
                        else
                        {
                            Hexdata = new ASCIIEncoding().GetBytes(unc_data);
                        }

                        return BitConverter.ToString(Hexdata).Replace("-", "");
                    }
                    else
                    {
                        m_appVariables.m_objHelper.DecompressWin2k3(ref p_btColVal, out _btDecompressedData);
                        return BitConverter.ToString(_btDecompressedData).Replace("-", "");
                    }
                }
                else
                {
                    Int16 keydatasize = 0;
                    try
                    {
                        keydatasize = BitConverter.ToInt16(p_btColVal, 1);
                    }
                    catch { }
                    // Only columns with flag id 5 try decompression of uncompressed-marked data.
                    // Every other column is returned as raw hex.
                    if (m_iColumnFlagId == 5)
                    {
                        if ((p_btColVal[0] == (byte)0x18) && p_btColVal.Length <= keydatasize)
                        {
                            if (m_appVariables.m_objHelper.DecompressWin2k3(
                                ref p_btColVal, out _btDecompressedData))
                            {
                                return BitConverter.ToString(_btDecompressedData).Replace("-", "");
                            }
                            else
                                return BitConverter.ToString(p_btColVal).Replace("-", "");
                        }
                        else
                            return BitConverter.ToString(p_btColVal).Replace("-", "");

                    }
                    else
                        return BitConverter.ToString(p_btColVal).Replace("-", "");
                }
                #endregion

                #region JET_coltypLongText
                case "JET_coltypLongText":
                if (f_blIsCompressed)
                {
                    if (p_btColVal[0] != (byte)0x18)
                    {
                        string unc_data = m_appVariables.m_objHelper.AsciiDeCompressionAlgorithm(ref p_btColVal);
                        byte[] HexData =  p_btColVal;
                        if (m_appVariables.m_objHelper.IsUnicode(ref HexData))
                        {
                            ASCIIEncoding byteConverter = new ASCIIEncoding();

                            string unchex_data = byteConverter.GetString(HexData);
                        }

                        // The decompressed string is encoded as UTF-8 bytes and then decoded as
                        // UTF-16 or ASCII, depending on IsUnicode.
                        byte[] x = Encoding.UTF8.GetBytes(unc_data);

                        if (m_appVariables.m_objHelper.IsUnicode(ref x))
                        {
                            UnicodeEncoding byteConverter = new UnicodeEncoding();
                            return byteConverter.GetString(x);//
                        }
                        else
                        {
                            ASCIIEncoding byteConverter = new ASCIIEncoding();
                            return byteConverter.GetString(x);//
                        }
                    }
                    else
                    {
                        EdbEngine.ObjectHolder.m_objLogFile.Info("Assuming Unicode Text DecompressWin2k3");
                        m_appVariables.m_objHelper.DecompressWin2k3(ref p_btColVal, out _btDecompressedData);
                        // Output from DecompressWin2k3 is always decoded as UTF-16 here.
                        return Encoding.Unicode.GetString(_btDecompressedData);
                    }

                }
                else
                {
                    if (m_appVariables.VerifyUnicode)
                    {
                        if (m_appVariables.m_objHelper.IsUnicode(ref p_btColVal))
                        {
                            UnicodeEncoding byteConverter1 = new UnicodeEncoding();
                            string unc_data = byteConverter1.GetString(p_btColVal);
                            return unc_data;
                        }
                        else
                        {
                            ASCIIEncoding byteConverter = new ASCIIEncoding();
                            string unc_data = byteConverter.GetString(p_btColVal);
                            return unc_data;
                        }
                    }
                    else
                    {
                        string x = BitConverter.ToString(p_btColVal).Replace("-", "");
                        UnicodeEncoding byteConverter = new UnicodeEncoding();
                        string unc_data = byteConverter.GetString(p_btColVal);
                        return byteConverter.GetString(p_btColVal);// unc

                    }

                }
                #endregion

                #region JET_coltypSLV
                case "JET_coltypSLV":

                return BitConverter.ToString(p_btColVal).Replace("-", "");
                #endregion
            }
            // An unrecognised type string gives the literal "Empty".
            return "Empty";
        }
        #endregion


        /// <summary>
        /// This method iterates through the Long Value Tree and returns the entire
        ///  contents as a string. THe key for the Long Value Tree is the ulong 
        ///  i64LongPageKey. This is the key that was returned in the foreign key within page reference after 
        ///  calling GetColumnValue with strColType = JET_coltypLongText 
        ///  OR JET_coltypBinary OR JET_coltypLongBinary.
        ///  For each of those types you will have additional data contained in the long value tree.
        /// </summary>
        /// <param name="p_i64PageKey">The foriegn key or page pointer from clumn value store on actual data page.</param>
        /// <param name="p_strColType">This will be JET_coltypLongText String/or/Text</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string GatherLongValueData(UInt64 p_i64PageKey, string p_strColType, bool f_blIsCompressed, string p_strColName)
        {
            UInt64 i64PageKey = 0;

            int iNewDataOffset = 0;

            StringBuilder strBuild = new StringBuilder();

            i64PageKey = p_i64PageKey;//leading information.
            // "X8" only pads to eight digits, so a key above 0xFFFFFFFF gives a longer string, and
            // PadRight does not trim it back to sixteen.
            string strPageTmp = p_i64PageKey.ToString("X8");
            // The first lookup key is the page key as eight hex digits padded with zeros to
            // sixteen, which is offset 0 in the low half. For example, key 0x1A becomes
            // "0000001A00000000".
            strPageTmp = strPageTmp.PadRight(16, '0');

            B_PlusTree obj_B_PlusTree = new B_PlusTree(m_appVariables);

            int iFirstPage = obj_B_PlusTree.SearchLeafPage(m_i32LongValueRoot,
                                                        ref strPageTmp);

            while (iFirstPage != 0)
            {
                try
                {
                    string _strRet = "";
                    int _iTemp1 = 0;
                    if (!GetLongLeafPageRecGivenIdxKey(iFirstPage,
                            ref strPageTmp, 
                            ref obj_B_PlusTree, 
                            ref p_strColType, 
                            ref f_blIsCompressed,
                            p_strColName,
                            out _iTemp1, out _strRet))
                    {
                        _iTemp1 = 0;
                        _strRet = "";
                    }

                    // A record of length zero, or a failed lookup, ends the chain. Without this
                    // check the key would never advance and the loop would repeat forever.
                    if (_iTemp1 == 0)
                    {
                        break;
                    }
                    iNewDataOffset += _iTemp1;

                    if (!string.IsNullOrEmpty(_strRet))
                        strBuild.Append(_strRet);

                    i64PageKey = 0;
                    //offset
                    i64PageKey = ((p_i64PageKey) << 32);
                    // The next key is the original page key in the high 32 bits and the running
                    // byte offset in the low 32 bits. For example, key 0x1A after a 4000-byte
                    // chunk gives 0x0000001A00000FA0.
                    i64PageKey |= (UInt64)iNewDataOffset;//32 bit PTR equals 4 bytes

                    strPageTmp = i64PageKey.ToString("X16");

                    iFirstPage = obj_B_PlusTree.SearchLeafPage(m_i32LongValueRoot, ref strPageTmp);

                }
                catch (Exception objE)
                {
                    EdbEngine.ObjectHolder.m_objLogFile.Info(objE.Message);
                    EdbEngine.ObjectHolder.m_objLogFile.Info(objE.StackTrace.ToString());
                    break;
                }


            } //the While Loop
            return strBuild.ToString();

        }


        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public byte[] GatherLogLongValueDataArray(UInt64 p_i64PageKey, string p_strColType, bool f_blIsCompressed,
            string p_strColName, string p_strLogFileName)
        {
            UInt64 i64PageKey = 0;
            ArrayList barr = new ArrayList();
            int iNewDataOffset = 0;
            byte[] byte1 = null;
            string strPageTmp = "";
            byte[] SearchIndexVal = null;
            byte[] _file = null;
            List<int> locations = null;
            int inu = 0;
            i64PageKey = p_i64PageKey;//leading information.
            strPageTmp = p_i64PageKey.ToString("X8");
            strPageTmp = strPageTmp.PadRight(16, '0');

            try
            {
                while (true)
                {
                    if (m_appVariables.isStopEventRaised)
                        break;

                    SearchIndexVal = EdbLogReader.EdbLogCommon.StringToByteArray(strPageTmp);
                    if (SearchIndexVal != null)
                        inu = SearchIndexVal.Length;
                    // The whole log file is read again on every pass, once for each chunk searched
                    // for.
                    _file = System.IO.File.ReadAllBytes(p_strLogFileName);
                    locations = EdbLogReader.EdbLogCommon.Locate(_file, SearchIndexVal, m_appVariables.isStopEventRaised);
                    if (locations == null || locations.Count == 0)
                    {
                        break;
                    }


                    // ValidateLongKeyValuePositions can return null, and byte1.Length then throws.
                    // The empty catch below ends the loop, and the finally still joins the chunks
                    // gathered so far.
                    byte1 = ValidateLongKeyValuePositions(p_strLogFileName, locations, inu);
                    iNewDataOffset += byte1.Length;


                    i64PageKey = 0;
                    i64PageKey = ((p_i64PageKey) << 32);
                    i64PageKey |= (UInt64)iNewDataOffset;//32 bit PTR equals 4 bytes

                    strPageTmp = i64PageKey.ToString("X16");
                    barr.Add(byte1);
                }
            }

            catch (Exception)
            { }
            finally
            {
                try
                {
                    byte1 = null;
                    int totalBufferLength1 = 0;
                    foreach (byte[] localBuffer1 in barr)
                    {
                        if (localBuffer1 != null)
                        {
                            totalBufferLength1 += localBuffer1.Length;
                        }
                    }
                    byte1 = new byte[totalBufferLength1];
                    totalBufferLength1 = 0;
                    foreach (byte[] localBuffer1 in barr)
                    {
                        if (localBuffer1 != null)
                        {
                            System.Buffer.BlockCopy(localBuffer1, 0, byte1, totalBufferLength1, localBuffer1.Length);
                            totalBufferLength1 += localBuffer1.Length;
                        }
                    }
                    barr = null;
                }
                catch (Exception)
                {
                }
            }

            return byte1;

        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private byte[] ValidateLongKeyValuePositions(string p_strLogFileName, List<int> p_objPositionList, int p_iKeyDataLength)
        {
            int offset = 0;
            byte[] barr = null;
            Int16 datasize = 0;
            byte[] data = null;
            byte[] readb = null;
            int objectId = 0;
            int pageNumber = 0;
            byte[] OIdPageArr = null;

            try
            {
                pageNumber = m_i32LongValueRoot;
                objectId = m_i32LongValueId;
                OIdPageArr = EdbLogReader.EdbLogCommon.CreateRecordMarker(objectId, pageNumber);
                //key size 
                foreach (int LocationData in p_objPositionList)
                {
                    if (m_appVariables.isStopEventRaised)
                        break;

                    offset = LocationData;
                    // The match is taken as sitting 14 bytes into a record. The 8 bytes read first
                    // hold the object id and page marker, 4 bytes are skipped, and 2 bytes hold
                    // the data size; the key and then the data follow.
                    offset = offset - 14;

                    //Recordrecordkeysize |RecordSpacenodeRecordOffsetSize
                    readb = EdbLogReader.EdbLogCommon.readData(p_strLogFileName, offset, 8);
                    offset = offset + 8;

                    if (!EdbLogReader.EdbLogCommon.Compare(readb, OIdPageArr))
                        continue;

                    offset = offset + 4;
                    barr = EdbLogReader.EdbLogCommon.readData(p_strLogFileName, offset, 2);
                    offset = offset + 2;
                    datasize = EdbLogReader.EdbLogCommon.ConvertHexToDecimalVal(barr);
                    // A zero size or one over 5242880 bytes (5 MB) is treated as a false match,
                    // and the next location is tried.
                    if (datasize == 0 || datasize > 5242880)
                        continue;

                    //keysize (4,5) keydata(6,11)
                    offset = offset + p_iKeyDataLength;

                    data = EdbLogReader.EdbLogCommon.readData(p_strLogFileName, offset, datasize);

                    // Only the first location whose marker matches is used. If none matches, data
                    // stays null.
                    break;
                }
            }

            catch (Exception)
            {

            }
            return data;
        }



        /// <summary>
        /// This function returns the value read back from its bytes on a little endian system, otherwise 0.
        /// </summary>
        /// <param name="p_iVal">Little Endian Value</param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static int ConvertLittleEndianVal(int p_iVal)
        {
            int _iRet = 0;
            // On a big-endian system this returns 0 instead of the value.
            if (BitConverter.IsLittleEndian)
            {
                byte[] _btdata = BitConverter.GetBytes(p_iVal);
                _iRet = BitConverter.ToInt32(_btdata, 0);
            }
            return _iRet;
        }

        /// <summary>
        /// This method iterates through the Long Value Tree and returns the entire
        /// contents as a string. THe key for the Long Value Tree is the ulong 
        /// i64LongPageKey. This is the key that was returned in the foreign key within page reference after 
        /// calling GetColumnValue with strColType = JET_coltypLongText 
        /// OR JET_coltypBinary OR JET_coltypLongBinary.
        /// For each of those types you will have additional data contained in the long value tree.
        /// </summary>
        /// <param name="p_i64PageKey">The foriegn key or page pointer from clumn value store on actual data page.</param>
        /// <param name="p_strColType">This will be JET_coltypLongText String/or/Text</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public byte[] GatherLongValueDataArray(UInt64 p_i64PageKey, string p_strColType, bool f_blIsCompressed,
            string p_strColName)
        {
            UInt64 i64PageKey = 0;

            ArrayList barr = new ArrayList();
            int iNewDataOffset = 0;
            bool IsNextPageExists = false;

            byte[] byte1 = null;

            string strPageTmp = "";


            i64PageKey = p_i64PageKey;//leading information.
            strPageTmp = p_i64PageKey.ToString("X8");
            strPageTmp = strPageTmp.PadRight(16, '0');

            B_PlusTree obj_B_PlusTree = new B_PlusTree(m_appVariables);

            int iFirstPage = obj_B_PlusTree.SearchLeafPage(m_i32LongValueRoot,
                                                        ref strPageTmp);

            EdbPage p_objEdbPg = new EdbPage();
            int _iCurPageNo = 0;
            while (iFirstPage != 0)
            {
                if (m_appVariables.isStopEventRaised)
                    break;
                try
                {
                    // The page is only reloaded when the search lands on a different page number,
                    // so consecutive chunks on the same page reuse the loaded instance.
                    if (_iCurPageNo != iFirstPage)
                        p_objEdbPg = m_appVariables.m_objHelper.GetEdbPageInstance(iFirstPage, m_appVariables);
                    _iCurPageNo = iFirstPage;

                    string _strRet = "";
                    int _iTemp1 = 0;
                    if (!GetLongLeafPageRecGivenIdxKey(ref p_objEdbPg, iFirstPage,
                            ref strPageTmp, ref obj_B_PlusTree,
                            ref p_strColType, ref f_blIsCompressed,
                            p_strColName,
                            out _iTemp1, out _strRet, out byte1, IsNextPageExists))
                    {
                        _iTemp1 = 0;
                        _strRet = "";
                        // When the record is not on the page the index search found, the next page
                        // in the chain is tried once before the loop gives up.
                        iFirstPage = p_objEdbPg.m_pgHead.NextPageNumber;
                        p_objEdbPg = m_appVariables.m_objHelper.GetEdbPageInstance(iFirstPage,
                            m_appVariables);
                        _iCurPageNo = iFirstPage;
                        if (!GetLongLeafPageRecGivenIdxKey(ref p_objEdbPg, iFirstPage,
                                     ref strPageTmp, ref obj_B_PlusTree,
                                     ref p_strColType, ref f_blIsCompressed,
                                     p_strColName,
                                     out _iTemp1, out _strRet, out byte1, IsNextPageExists))
                        {
                            _iTemp1 = 0;
                            _strRet = "";
                        }
                    }

                    if (_iTemp1 == 0)
                    {
                        break;
                    }
                    iNewDataOffset += _iTemp1;

                    barr.Add(byte1);
                    i64PageKey = 0;
                    //offset
                    i64PageKey = ((p_i64PageKey) << 32);
                    i64PageKey |= (UInt64)iNewDataOffset;//32 bit PTR equals 4 bytes

                    strPageTmp = i64PageKey.ToString("X16");
                    // After the first chunk, later records are passed as chunks of the same value,
                    // which stops the compression sniffing from being applied again.
                    IsNextPageExists = true;


                }
                catch (Exception objE)
                {
                    EdbEngine.ObjectHolder.m_objLogFile.Info(objE.Message);
                    EdbEngine.ObjectHolder.m_objLogFile.Info(objE.StackTrace.ToString());
                    break;
                }


            }////the While Loop

            // The chunks are joined in the order they were found. Null entries are skipped in both
            // passes, so the total length and the copy offsets stay in step.
            try
            {
                byte1 = null;
                int totalBufferLength1 = 0;
                foreach (byte[] localBuffer1 in barr)
                {
                    if (localBuffer1 != null)
                    {
                        totalBufferLength1 += localBuffer1.Length;
                    }
                }
                byte1 = new byte[totalBufferLength1];
                totalBufferLength1 = 0;
                foreach (byte[] localBuffer1 in barr)
                {
                    if (localBuffer1 != null)
                    {
                        System.Buffer.BlockCopy(localBuffer1, 0, byte1, totalBufferLength1, localBuffer1.Length);
                        totalBufferLength1 += localBuffer1.Length;
                    }
                }
                barr = null;
            }
            catch (Exception)
            {
            }

            return byte1;

        }


        /// <summary>
        /// This version 2 will be used for Archive Version 2
        /// This method reads from the actual Jet_DatafileName you pass in and returns all the retaled data
        /// in the string return value. Note this is used for reading the edb file directly. 
        /// This will NOT work with the ese.dll jet api and its MDB 
        /// as it relies ona buffer setup path.Available size + Recsize
        /// </summary>
        /// <param name="p_objEdbPg">The page holding the long value record.</param>
        /// <param name="p_intRecOffset">The offset in the buffer where the actual Column data exists.
        /// This will be looked up from the Table_Definition hash table.RecordOffset</param>
        /// <param name="p_i16TagFlg">Note this rarely applies but reserved for future use.</param>
        /// <param name="p_i16Size">This is the length we read.This was lookedup from
        /// Table_Definition hash table.TagSize</param>
        /// <param name="p_strColtype">This is the datatip passed in we lookup this information as
        /// we preqry the records from Table_Deinition hash table.</param>
        /// <param name="p_intRecSize">This is the output for GetColumnValue indicating 
        /// The output length/size of data.</param>
        /// <returns>The function returns a StringUnicode rep of the data inside the column.
        /// You must check the values of strColType in main class to have a valid understanding
        /// of the data type you are returning.</returns>
        #region GetLongValueRecord
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private string GetLongValueRecord(ref EdbPage p_objEdbPg,
            ref short p_intRecOffset, ref short p_i16TagFlg, ref short p_i16Size,
            ref string p_strColtype, ref int p_intRecSize, ref bool p_isCompressed, string p_strColName
            )
        {
            byte[] p_btPageBuffer = null;
            byte[] p_btLongVal = null;
            byte[] KeyData = null;
            MemoryStream objRawStream = null;
            MemoryStream objLongData = null;
            BinaryReader objBinRead = null;

            BinaryReader objBinReadSubset = null;
            string strRetVal = null;

            Int16 keydatasize = 0;
            Int16 cbKey = 0;
            try
            {

                p_btPageBuffer = p_objEdbPg.pageBody;

                //the memory stream of the original buffer.
                objRawStream = new MemoryStream(p_btPageBuffer);

                objBinRead = new BinaryReader(objRawStream);

                //seek to the offset point within the buffer.
                objBinRead.BaseStream.Seek(p_intRecOffset, SeekOrigin.Begin);

                //read from OFFSET how long (SIZE)
                p_btLongVal = objBinRead.ReadBytes(p_i16Size);

                //open the resulting byte buffer into a secondary memory stream area.
                objLongData = new MemoryStream(p_btLongVal);

                //create the reference
                objBinReadSubset = new BinaryReader(objLongData);

                // On 16 KB and 32 KB pages the tag flags are kept in the record's first word
                // rather than in the tag. The position is rewound so that word is read again below
                // as the key size.
                if (m_appVariables.m_intPageSize == 32768 || m_appVariables.m_intPageSize == 16384)
                {

                    UInt16 temp5 = objBinReadSubset.ReadUInt16();
                    p_i16TagFlg = (short)GetPageTagFlag(ref temp5);
                    // The word read here is not consumed; the position is moved back by 2 so it is
                    // read again below.
                    objBinReadSubset.BaseStream.Position -= 2;
                }


                //now just to decode the first 4 bytes on any long value record.
                if ((p_i16TagFlg & 0x4) == 0x4)
                    keydatasize = objBinReadSubset.ReadInt16();


                cbKey = objBinReadSubset.ReadInt16();


                // Only the low 13 bits give the key length; the upper bits of this word carry
                // flags.
                cbKey = (short)(cbKey & 0x1FFF);// &0x1fff

                //Skip over the key section as we do not need this type of data to read with the ese.dll api
                objBinReadSubset.BaseStream.Position = objBinReadSubset.BaseStream.Position + cbKey;

                // The value length is the record size minus the key and its length word. There is
                // one extra 2-byte prefix when flag 0x4 is set, giving 4 bytes instead of 2.
                if ((p_i16TagFlg & 0x4) == 0x4)
                    KeyData = objBinReadSubset.ReadBytes((int)p_i16Size - 4 - cbKey);
                else
                    KeyData = objBinReadSubset.ReadBytes((int)p_i16Size - 2 - cbKey);

                //Check and validate whether data is compressed in EDB
                if (m_appVariables.m_formatVersion == (int)EdbEngine.FormatVersion.EXCHANGE2013)
                {
                    if ((p_strColName.ToUpper() == "SUBOBJECTSBLOB") ||
                         (p_strColName.ToUpper() == "NATIVEBODY"))
                    {
                        // Compression is inferred from the payload bytes because these two columns
                        // are not flagged as compressed. Index 11 is read, so a KeyData shorter
                        // than 12 bytes throws here and the catch leaves the method returning
                        // null.
                        if ((KeyData[0] != 24) &&
                            (KeyData[8] != 76) && (KeyData[9] != 90) && (KeyData[10] != 70) && (KeyData[11] != 117))
                        {
                            p_isCompressed = true;
                        }
                    }
                }
                /***
                 * This is the incoming parameter for JET_coltypLongText 
                 * which will give us back JET_coltypLongText JET_coltypSLV also JET_coltypBinary. 
                 * We need to get the column value first before we do additional
                 * reads and go one to find the Actual value textual or binary hex value within the column.
                 * 
                 */
                if (p_strColtype == "JET_coltypLongBinary" || p_strColtype=="JET_coltypBinary")
                {
                    strRetVal = GetColumnValue(KeyData, p_strColtype, p_isCompressed);
                }
                else if (p_strColtype == "JET_coltypLongText" || p_strColtype == "JET_coltypText")
                {
                    strRetVal = GetColumnValue(KeyData, p_strColtype, p_isCompressed);
                }
                else if (p_strColtype == "JET_coltypSLV")
                {
                    strRetVal = GetColumnValue(KeyData, p_strColtype, p_isCompressed);
                }
                else
                    strRetVal = "Unknown";

                // Uncompressed text values report the stored byte count. Other values halve the
                // string length, which suits a hex string where two characters make one byte.
                if ((p_strColtype == "JET_coltypLongText" || p_strColtype == "JET_coltypText") && !p_isCompressed)
                    p_intRecSize = KeyData.Length;
                else
                    p_intRecSize = strRetVal.Length / 2;

            }
            catch (Exception ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Info(ex.StackTrace.ToString());
                EdbEngine.ObjectHolder.m_objLogFile.Info(ex.StackTrace.ToString());
            }
            finally
            {
                p_btPageBuffer = null;
                p_btLongVal = null;
                KeyData = null;
                if (objRawStream != null)
                {
                    objRawStream.Close();
                    objRawStream = null;
                }

                if (objBinReadSubset != null)
                {
                    objBinReadSubset.Close();
                    objBinReadSubset = null;
                }

                if (objLongData != null)
                {
                    objLongData.Close();
                    objLongData = null;
                }


                if (objBinRead != null)
                {
                    objBinRead.Close();
                    objBinRead = null;
                }
            }

            return strRetVal;


        }
        #endregion


        /// <summary>
        /// This version 2 will be used for Archive Version 2
        /// This method reads from the actual Jet_DatafileName you pass in and returns all the retaled data
        /// in the string return value. Note this is used for reading the edb file directly. 
        /// This will NOT work with the ese.dll jet api and its MDB 
        /// as it relies ona buffer setup path.Available size + Recsize
        /// </summary>
        /// <param name="p_objEdbPg">The page holding the long value record.</param>
        /// <param name="p_intRecOffset">The offset in the buffer where the actual Column data exists.
        /// This will be looked up from the Table_Definition hash table.RecordOffset</param>
        /// <param name="p_i16TagFlg">Note this rarely applies but reserved for future use.</param>
        /// <param name="p_i16Size">This is the length we read.This was lookedup from
        /// Table_Definition hash table.TagSize</param>
        /// <param name="p_strColtype">This is the datatip passed in we lookup this information as
        /// we preqry the records from Table_Deinition hash table.</param>
        /// <param name="p_intRecSize">This is the output for GetColumnValue indicating 
        /// The output length/size of data.</param>
        /// <returns>The function returns a StringUnicode rep of the data inside the column.
        /// You must check the values of strColType in main class to have a valid understanding
        /// of the data type you are returning.</returns>
        #region GetLongValueRecord
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private string GetLongValueRecordInBytes(ref EdbPage p_objEdbPg,
            ref short p_intRecOffset, ref short p_i16TagFlg, ref short p_i16Size,
            ref string p_strColtype, ref int p_intRecSize, ref bool p_isCompressed, string p_strColName,
            out byte[] p_btLongData,bool p_bIsChunkOfSameData
            )
        {
            p_btLongData = null;
            byte[] p_btPageBuffer = null;
            byte[] p_btLongVal = null;
            byte[] KeyData = null;
            MemoryStream objRawStream = null;
            MemoryStream objLongData = null;
            BinaryReader objBinRead = null;

            BinaryReader objBinReadSubset = null;
            string strRetVal = null;

            Int16 keydatasize = 0;
            Int16 cbKey = 0;
            try
            {

                p_btPageBuffer = p_objEdbPg.pageBody;

                //the memory stream of the original buffer.
                objRawStream = new MemoryStream(p_btPageBuffer);

                objBinRead = new BinaryReader(objRawStream);

                //seek to the offset point within the buffer.
                objBinRead.BaseStream.Seek(p_intRecOffset, SeekOrigin.Begin);

                //read from OFFSET how long (SIZE)
                p_btLongVal = objBinRead.ReadBytes(p_i16Size);

                //open the resulting byte buffer into a secondary memory stream area.
                objLongData = new MemoryStream(p_btLongVal);

                //create the reference
                objBinReadSubset = new BinaryReader(objLongData);

                if (m_appVariables.m_intPageSize == 32768 || m_appVariables.m_intPageSize == 16384)
                {
                    UInt16 temp5 = 0;
                    temp5 = objBinReadSubset.ReadUInt16();
                    p_i16TagFlg = (short)GetPageTagFlag(ref temp5);
                    objBinReadSubset.BaseStream.Position -= 2;
                }

                //now just to decode the first 4 bytes on any long value record.
                if ((p_i16TagFlg & 0x4) == 0x4)
                    keydatasize = objBinReadSubset.ReadInt16();


                cbKey = objBinReadSubset.ReadInt16();


                cbKey = (short)(cbKey & 0x1FFF);// &0x1fff

                //Skip over the key section as we do not need this type of data to read with the ese.dll api
                objBinReadSubset.BaseStream.Position = objBinReadSubset.BaseStream.Position + cbKey;

                if ((p_i16TagFlg & 0x4) == 0x4)
                    KeyData = objBinReadSubset.ReadBytes((int)p_i16Size - 4 - cbKey);
                else
                    KeyData = objBinReadSubset.ReadBytes((int)p_i16Size - 2 - cbKey);

                //Check and validate whether data is compressed in EDB
                if (m_appVariables.m_formatVersion == (int)EdbEngine.FormatVersion.EXCHANGE2013)
                {
                    if ((p_strColName.ToUpper() == "SUBOBJECTSBLOB") ||
                         (p_strColName.ToUpper() == "NATIVEBODY"))
                    {
                        // The extra !p_bIsChunkOfSameData test means only the first chunk of a
                        // value can switch p_isCompressed on; later chunks of the same value keep
                        // whatever flag the caller passed in by ref.
                        if ((KeyData[0] != 24) &&
                            (KeyData[8] != 76) && (KeyData[9] != 90) && (KeyData[10] != 70) && (KeyData[11] != 117) && !p_bIsChunkOfSameData)
                        {
                            p_isCompressed = true;
                        }
                    }
                }
                /***
                 * This is the incoming parameter for JET_coltypLongText 
                 * which will give us back JET_coltypLongText JET_coltypSLV also JET_coltypBinary. 
                 * We need to get the column value first before we do additional
                 * reads and go one to find the Actual value textual or binary hex value within the column.
                 * 
                 */
                if (p_strColtype == "JET_coltypBinary")
                {
                    if (p_isCompressed)
                    {
                        if (KeyData[0] != (byte)0x18)
                        {
                            string unc_data = m_appVariables.m_objHelper.AsciiDeCompressionAlgorithm(ref KeyData);
                            byte[] Hexdata = new ASCIIEncoding().GetBytes(unc_data);
                            p_btLongData = Hexdata;
                        }
                        else
                        {
                            byte[] _btDecompressedData = null;
                            m_appVariables.m_objHelper.DecompressWin2k3(ref KeyData, out _btDecompressedData);
                            p_btLongData = _btDecompressedData;
                        }
                    }
                    else
                    {
                        p_btLongData = KeyData;
                    }
                    if (p_btLongData != null) 
                        p_intRecSize = p_btLongData.Length;

                    return "";
                }
                else if (p_strColtype == "JET_coltypLongBinary")
                {
                    if (p_isCompressed)
                    {
                        if (KeyData[0] != (byte)0x18)
                        {
                            string unc_data = m_appVariables.m_objHelper.AsciiDeCompressionAlgorithm(ref KeyData);
                            byte[] Hexdata = new ASCIIEncoding().GetBytes(unc_data);
                            p_btLongData = Hexdata;
                        }
                        else
                        {
                            byte[] _btDecompressedData = null;
                            m_appVariables.m_objHelper.DecompressWin2k3(ref KeyData, out _btDecompressedData);
                            p_btLongData = _btDecompressedData;
                        }
                    }
                    else
                    {
                        byte[] _btDecompressedData = null;
                        Int16 _i16Size = 0;
                        try
                        {
                            // This reads a 16-bit size at offset 1, after the lead byte. On a
                            // value shorter than 3 bytes the read throws, and the size stays 0.
                            _i16Size = BitConverter.ToInt16(KeyData, 1);
                        }
                        catch { }
                        if (m_iColumnFlagId == 5)
                        {
                            // A lead byte of 0x18 is only decompressed when the stored size is at
                            // least the data length. If decompression fails, the raw bytes are
                            // used.
                            if ((KeyData[0] == (byte)0x18) && KeyData.Length <= _i16Size)
                            {
                                if (m_appVariables.m_objHelper.DecompressWin2k3(
                                    ref KeyData, out _btDecompressedData))
                                {
                                    p_btLongData = _btDecompressedData;
                                }
                                else
                                    p_btLongData = KeyData;
                            }
                            else
                                p_btLongData = KeyData;

                        }
                        else
                            p_btLongData = KeyData;

                    }
                    if (p_btLongData != null)
                        p_intRecSize = p_btLongData.Length;
                    return "";
                }

                else if (p_strColtype == "JET_coltypLongText" || p_strColtype == "JET_coltypText")
                {
                    strRetVal = GetColumnValue(KeyData, p_strColtype, p_isCompressed);
                }
                else
                    strRetVal = "Unknown";

                // Binary types return early with an exact byte count. Uncompressed text reports
                // the stored byte count; anything else halves the string length.
                if ((p_strColtype == "JET_coltypLongText" || p_strColtype == "JET_coltypText") && !p_isCompressed)
                    p_intRecSize = KeyData.Length;
                else
                    p_intRecSize = strRetVal.Length / 2;

            }
            catch (Exception ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Info(ex.StackTrace.ToString());
                EdbEngine.ObjectHolder.m_objLogFile.Info(ex.StackTrace.ToString());
            }
            finally
            {
                p_btPageBuffer = null;
                p_btLongVal = null;
                KeyData = null;
                if (objRawStream != null)
                {
                    objRawStream.Close();
                    objRawStream = null;
                }

                if (objBinReadSubset != null)
                {
                    objBinReadSubset.Close();
                    objBinReadSubset = null;
                }

                if (objLongData != null)
                {
                    objLongData.Close();
                    objLongData = null;
                }


                if (objBinRead != null)
                {
                    objBinRead.Close();
                    objBinRead = null;
                }
            }

            return strRetVal;


        }
        #endregion
    }
}
