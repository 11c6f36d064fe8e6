/*
 * Decodes one stored record into per-column string values and passes them to CreatePublicObject.
 * GetTableRecord reads the record from a page body, and GetLogRecord reads it from a reader that
 * is already positioned inside a log record. Both parse the fixed, variable and offset header,
 * fetch variable and tagged values through helper methods, and then walk the schema in m_arlColIdx
 * order, reading fixed values from the stream in that order. When m_strTemplateTabName is set, the
 * schema comes from another table found through m_appVariables, and this table's own column values
 * are appended afterwards. ReadRecordScatterdData, ValidateScatteredDataPositions and
 * CheckTaggedColumnsPresent find record data in a log file by byte markers and return a reader
 * over it. The shared m_appVariables.isStopEventRaised flag is polled throughout, so a stop
 * request ends loops early.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using TORTEZA.SysMessagingItems;
using EdbLogReader;
namespace PrinoVex.Recovery.Edb
{
    /// <summary>
    /// Represent the EDB table and associated columns
    /// </summary>
    internal partial class EdbTable
    {       
        /// <summary>
        /// Read a table record and populate data
        /// </summary>
        /// <param name="objEdbPg"></param>
        /// <param name="p_intRecOffset"></param>
        /// <param name="p_i16TagFlg"></param>
        /// <param name="p_i16Size"></param>
        /// <param name="p_strType"></param>
        /// <param name="p_pgNo"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        bool GetTableRecord(ref EdbPage objEdbPg, ref
            Int16 p_intRecOffset, ref Int16 p_i16TagFlg, ref
            Int16 p_i16Size, ref string p_strType, int p_pgNo)
        {
            // Returns true only when every step up to and including CreatePublicObject finishes
            // without throwing; any exception is logged and gives false. The record is the
            // p_i16Size bytes at p_intRecOffset in the page body. p_i16TagFlg is passed by ref and
            // may be replaced with a value taken from the record's first two bytes, so the caller
            // sees the flag that was actually used.
            bool bolRetVal = false;
            bool isMailParserHelperCall = false;
            EdbColumn colItem=null;
            byte[] pgBuf = objEdbPg.pageBody;
            byte[] recBuf = null;
            int intPrevColLen = 0;
            int lastVariableDataOffset = 0;
            UInt16 usVar1 = 0;

            // Wraps the whole page body so the record can be cut out by offset; every reader and
            // stream is closed in the finally block.
            Stream strmPageBuf = new MemoryStream(objEdbPg.pageBody);
            Stream strmRecBuf = null;

            BinaryReader brPgReader = new BinaryReader(strmPageBuf);
            BinaryReader brRecReader = null;

            string strDelimRec = null;
            string[] arrFldVal = null;
            string[] arrVarFldVal = null;

            Hashtable htbTagFlds = null;
            Hashtable htbTempColumnMap = null;
            ArrayList arlcurRecPos = new ArrayList();
            ArrayList arlTempcurRecPos = new ArrayList();
            ArrayList arlAllRecPos = new ArrayList();
            long lngVarColumnDataPos = 0;
            EdbTable arlTargetColumns = null;
            // currentTable stays this table, while templateTable switches to the schema table in
            // template mode, so column decoding and value appending can use different schemas.
            EdbTable currentTable, templateTable;
            templateTable = currentTable = this;
            // Maps each column name to a list of values; the first entry comes from the schema
            // walk, and in template mode a second entry from this table's own columns may be
            // appended.
            Dictionary<string, ArrayList> htbRecColDetails = new Dictionary<string, ArrayList>();
            short IsDeleted = 0;
            short iFixedLength = 0;
            byte[] fieldValues1 = null;
            byte logicalOrderOfVariableLengthColumn = 0;
            byte logicalorderoFixedLengthColumns = 0;
            UInt16 numberOfVariableLengthColumns = 0;
            try
            {
                // A non-empty strMailboxIdFor2013 switches on a mode in which variable and tagged
                // parsing below are skipped.
                if (!string.IsNullOrEmpty(strMailboxIdFor2013))
                    isMailParserHelperCall = true;
                // A template name missing from m_hshTabNameMap ends the call with false before any
                // record bytes are read.
                if (m_strTemplateTabName != null)
                {
                    //Get the mailbox table here and assign to this table
                    if (!m_appVariables.m_hshTabNameMap.Contains(m_strTemplateTabName))
                        return bolRetVal;

                    // Created only in template mode; GetTaggedColumnValues receives it by ref, and
                    // the template loop later reads values from it by column order.
                    htbTempColumnMap = new Hashtable();
                    int iTabID = (int)m_appVariables.m_hshTabNameMap[m_strTemplateTabName];
                    templateTable = arlTargetColumns = (EdbTable)m_appVariables.m_hshEDBTable[iTabID];
                }

                //Converting the Stram Page Buffer into binary format
                brPgReader.BaseStream.Seek(p_intRecOffset, SeekOrigin.Begin);
                // ReadBytes returns fewer bytes when the record runs past the end of the page, so
                // the record buffer can be shorter than p_i16Size.
                recBuf = brPgReader.ReadBytes(p_i16Size);

                //Converting the  binary format of page buffer to record bufer  
                strmRecBuf = new MemoryStream(recBuf);
                brRecReader = new BinaryReader(strmRecBuf);
                UInt16 pgTag = 0;
                // For page sizes of 32768 or 16384 the tag flag is derived from the record's first
                // two bytes through GetPageTagFlag. The reader is then moved back 2 bytes so the
                // header is parsed from the start of the record.
                if (m_appVariables.m_intPageSize == 32768 || m_appVariables.m_intPageSize == 16384)
                {
                    pgTag = (UInt16)brRecReader.ReadUInt16();
                    p_i16TagFlg = (Int16)GetPageTagFlag(ref pgTag);
                    brRecReader.BaseStream.Position = brRecReader.BaseStream.Position - 2;

                 }

                // When bit value 4 of the tag flag is set, two leading bytes are consumed before
                // the fixed-length field; for the same reason the base offset below uses 4 instead
                // of 2.
                if ((Int16)(p_i16TagFlg & 4) == 4)
                    IsDeleted = (short)(brRecReader.ReadInt16() & 0x1fff);
                iFixedLength =  brRecReader.ReadInt16(); 
                      
                // Keeps only the low 13 bits, so the value lies between 0 and 8191; for example,
                // 0x2014 becomes 0x0014, which is 20.
                iFixedLength = (short)(iFixedLength & 0x1fff);
                if (iFixedLength < 0)
                    throw new EdbException(0xE0000004, "Invalid key-size value in record");

                // These bytes are consumed only to reach the header bytes that follow; the fixed
                // column values are decoded later from the position saved after that header.
                fieldValues1 = brRecReader.ReadBytes(iFixedLength);
                logicalorderoFixedLengthColumns = brRecReader.ReadByte();  // 1 byte fixed length columns 
                logicalOrderOfVariableLengthColumn = brRecReader.ReadByte();//1 byte unfixed length column
                // The variable-column count is the stored index byte plus one minus 128; a byte of
                // 130 gives 3 variable columns and a byte of 127 gives 0.
                numberOfVariableLengthColumns = (UInt16)(logicalOrderOfVariableLengthColumn + 1 - 128);//variable length columns
                usVar1 = brRecReader.ReadUInt16();

                // Example: with a fixed length of 20, the base offset is 24 when bit 4 is set and
                // 22 otherwise. GetVariableColumnValues receives this offset by ref, together with
                // usVar1.
                if ((Int16)(p_i16TagFlg & 4) == 4)
                    lastVariableDataOffset = 4 + iFixedLength; //block checksum skip 2byte
                else
                    lastVariableDataOffset = 2 + iFixedLength;
                //seeking 
                lngVarColumnDataPos = brRecReader.BaseStream.Position;

                // In the strMailboxIdFor2013 mode this whole block is skipped, so arrVarFldVal and
                // htbTagFlds stay null and those columns later become "Null".
                if (!isMailParserHelperCall) //if true for parsehelper
                {
                    if (numberOfVariableLengthColumns > 0)
                    {
                        arrVarFldVal = GetVariableColumnValues(ref
                            brRecReader, ref templateTable, ref
                            lastVariableDataOffset, ref usVar1, ref
                            numberOfVariableLengthColumns);
                    }

                    // With no variable columns, the reader jumps to the base offset plus usVar1,
                    // for example 22 + 10 = 32; otherwise it stays wherever
                    // GetVariableColumnValues left it.
                    if (!(numberOfVariableLengthColumns > 0))
                    {
                        intPrevColLen = lastVariableDataOffset + usVar1;
                        brRecReader.BaseStream.Position = intPrevColLen;

                    }
                    else
                        intPrevColLen = (Int32)brRecReader.BaseStream.Position;

                    // Tagged columns are parsed only while that position is still inside the
                    // record; a record that ends there keeps htbTagFlds null.
                    if (intPrevColLen < p_i16Size)
                    {
                        htbTagFlds = GetTaggedColumnValues(ref brRecReader,
                            ref templateTable, ref htbTempColumnMap, ref
                            p_i16Size);
                    }
                }

                // The array is sized by m_intColCnt but indexed up to m_hshAllColumns.Count, so
                // m_intColCnt must be at least that count. The seek then returns to just after the
                // header, where fixed values are read in schema order.
                arrFldVal = new string[templateTable.m_intColCnt];
                brRecReader.BaseStream.Seek(lngVarColumnDataPos, SeekOrigin.Begin);
                // Counts the variable values handed out. Each column of order 128 or more takes
                // the next one, so arrVarFldVal must follow the order in which those columns
                // appear in m_arlColIdx.
                int j = 0;
                for (int colIndex = 0; colIndex < templateTable.m_hshAllColumns.Count; colIndex++)
                {
                    // A stop request breaks the walk, but the partly filled map is still passed to
                    // CreatePublicObject and the method can still return true.
                    if (m_appVariables.isStopEventRaised)
                    { break; }
                    colItem = (EdbColumn)templateTable.m_hshAllColumns[templateTable.m_arlColIdx[colIndex]];
                    #region "OrderIDBased"

                    // Tagged values come from htbTagFlds keyed by column order. A missing key
                    // falls back to the column default, while having no tagged data at all gives
                    // the text "Null".
                    if (colItem.m_blIsTagged)//coltypLegacyBit,JET_coltypBit,coltypBinary,coltypGUID,coltypGUID
                    {
                        //tagged
                        if (htbTagFlds == null)
                            arrFldVal[colIndex] = "Null";
                        else if (htbTagFlds.Contains(colItem.m_i32ColOrder))
                        {
                            arrFldVal[colIndex] = htbTagFlds[colItem.m_i32ColOrder].ToString();
                        }
                        else
                        {
                            arrFldVal[colIndex] = colItem.m_strDefualt;
                        }

                    }
                    #region "Non Tagged"
                    else
                    {
                        // Fixed columns (order 1 to 127) beyond the last fixed index stored in the
                        // record are absent, so they take their default without consuming bytes;
                        // for example, with a stored index of 5, column order 7 gets its default.
                        if ((colItem.m_i32ColOrder >= 1 && colItem.m_i32ColOrder < 128) && colItem.m_i32ColOrder > logicalorderoFixedLengthColumns)
                            arrFldVal[colIndex] = colItem.m_strDefualt;
                        else
                        {
                            // Each case consumes exactly the width of its type, so the reader
                            // stays aligned only while the schema order matches the stored
                            // fixed-column layout.
                            switch (colItem.m_strColType)
                            {
                                case "JET_coltypBit": // Byte boolean

                                    // Any non-zero byte is reported as "true".
                                    IsDeleted = (byte)brRecReader.ReadByte();

                                    if (IsDeleted == 0)

                                    {
                                        arrFldVal[colIndex] = "false";

                                    }
                                    else
                                        arrFldVal[colIndex] = "true";

                                    break;
                                case "JET_coltypUnsignedByte": // Byte integer

                                    IsDeleted = (byte)brRecReader.ReadByte();
                                    arrFldVal[colIndex] = IsDeleted.ToString();

                                    break;

                                case "JET_coltypShort": // Short (2 bytes)
                                    iFixedLength = brRecReader.ReadInt16();
                                    arrFldVal[colIndex] = iFixedLength.ToString();
                                    break;

                                case "JET_coltypLong": // Long (4 bytes)
                                    int i32RefVal = brRecReader.ReadInt32();
                                    arrFldVal[colIndex] = i32RefVal.ToString();
                                    break;

                                case "JET_coltypCurrency": // Money (8 bytes)
                                    Int64 i64temp = brRecReader.ReadInt64();
                                    arrFldVal[colIndex] = i64temp.ToString();
                                    break;

                                case "JET_coltypIEEESingle": // Float (4 bytes)
                                    // The four bytes are read as a float, so the stored bit
                                    // pattern is kept.
                                    float fl = brRecReader.ReadSingle();
                                    arrFldVal[colIndex] = fl.ToString();
                                    break;

                                case "JET_coltypIEEEDouble": // Double (8 bytes)
                                    double db = brRecReader.ReadDouble();
                                    arrFldVal[colIndex] = db.ToString();
                                    break;

                                case "JET_coltypDateTime": // DateTime (8 bytes)
                                    // The 8 bytes are consumed before conversion.
                                    // DateTime.FromFileTime treats the value as Windows file time
                                    // and gives local time; an out-of-range value throws, the
                                    // exception is swallowed, and the element stays null.
                                    Int64 dt = brRecReader.ReadInt64();
                                    try
                                    {
                                        DateTime dtTime;
                                        dtTime = DateTime.FromFileTime(dt);
                                        arrFldVal[colIndex] = dtTime.ToString();

                                    }
                                    catch (Exception err)
                                    { }
                                    break;

                                case "JET_coltypUnsignedLong": // ULong (4 bytes)
                                    UInt32 ui32Val = brRecReader.ReadUInt32();
                                    arrFldVal[colIndex] = ui32Val.ToString();
                                    break;

                                case "JET_coltypLongLong":
                                    Int64 i64Val1 = brRecReader.ReadInt64();
                                    arrFldVal[colIndex] = i64Val1.ToString();
                                    break;

                                // The Guid constructor needs exactly 16 bytes; any other
                                // m_i32Length throws ArgumentException, which ends the whole
                                // record in the outer catch.
                                case "JET_coltypGUID": // A Guid DataType
                                    byte[] guidbuf = brRecReader.ReadBytes(colItem.m_i32Length);
                                    Guid obGuid = new Guid(guidbuf);
                                    arrFldVal[colIndex] = obGuid.ToString();
                                    break;

                                case "JET_coltypUnsignedShort":
                                    UInt16 u16val = brRecReader.ReadUInt16();
                                    arrFldVal[colIndex] = u16val.ToString();
                                    break;
                                case "JET_coltypBinary":
                                case "JET_coltypText":
                                case "JET_coltypLongBinary":
                                case "JET_coltypLongText":
                                case "JET_coltypSLV":

                                    // Columns below order 128 are fixed-width. Binary, LongBinary
                                    // and SLV bytes are read and rendered as hex, while Text and
                                    // LongText are stepped over by m_i32Length and stay null.
                                    if (colItem.m_i32ColOrder < 128)
                                    {
                                        bool doSkip =false;
                                        if (colItem.m_strColType == "JET_coltypLongBinary" || colItem.m_strColType == "JET_coltypBinary") {
                                        doSkip = false;

                                        } else {
                                            doSkip = colItem.m_strColType != "JET_coltypSLV";

                                        }
                                        if (!doSkip)
                                        {
                                            byte[] binaryBuf = brRecReader.ReadBytes(colItem.m_i32Length);
                                            // Example: bytes 0x0A and 0xFF become "0A-FF" from
                                            // BitConverter and then "0AFF".
                                            arrFldVal[colIndex] = BitConverter.ToString(binaryBuf).Replace("-", "");
                                        }
                                        else
                                            brRecReader.BaseStream.Position += colItem.m_i32Length;
                                    }
                                   
                                    else
                                    {
                                        // Columns of order 128 or more take the next variable
                                        // value; once the values run out, or when none were read,
                                        // they get "Null".
                                        if (arrVarFldVal != null && j < numberOfVariableLengthColumns)
                                        {
                                            arrFldVal[colIndex] = arrVarFldVal[j];
                                            j++;
                                        }
                                        else
                                            arrFldVal[colIndex] = "Null";
                                    }

                                    break;

                                // An unlisted type consumes no bytes and leaves its element null,
                                // so the next fixed column is read from the same position.
                                default:

                                    break;
                            }
                        }
                    }
                    #endregion
                    // Only the first column with a given name is recorded. A tagged value whose
                    // ToString gave "System.Byte[]", the text that byte arrays return, is stored
                    // as the raw object from htbTagFlds instead.
                    if (!htbRecColDetails.ContainsKey(colItem.m_strColName))
                    {
                        ArrayList arlTaggeFieldVal = new ArrayList();

                        if (!string.IsNullOrEmpty(arrFldVal[colIndex]) && arrFldVal[colIndex].ToString().ToUpper() == "SYSTEM.BYTE[]")
                            arlTaggeFieldVal.Add(htbTagFlds[colItem.m_i32ColOrder]);
                        else
                            arlTaggeFieldVal.Add(arrFldVal[colIndex]);
                        htbRecColDetails.Add(colItem.m_strColName, arlTaggeFieldVal);

                    }

                    #endregion // for "ColOrder" Based traversal and asisgned that values

                }
                // In template mode this table's own columns are appended. Each gets its value from
                // htbTempColumnMap by column order, or else its default, and is added as a second
                // entry if the name already exists or as a new list otherwise.
                if ((Object)currentTable.m_strTemplateTabName != null)
                {
                    string strData = "";
                    strDelimRec += ",";
                    for (int colIndex = 0; colIndex < currentTable.m_hshAllColumns.Count; colIndex++)
                    {
                        if (m_appVariables.isStopEventRaised)
                        { break; }
                        colItem = (EdbColumn)currentTable.m_hshAllColumns[currentTable.m_arlColIdx[colIndex]];

                        if (htbTempColumnMap.ContainsKey(colItem.m_i32ColOrder))
                            strData = htbTempColumnMap[colItem.m_i32ColOrder].ToString();
                        else
                            strData = colItem.m_strDefualt;
                        strDelimRec += strData;
                        if (htbRecColDetails.ContainsKey(colItem.m_strColName))
                        {
                            ArrayList arlTargetDetails = htbRecColDetails[colItem.m_strColName];
                            arlTargetDetails.Add(strData);
                        }
                        else
                        {
                            ArrayList arlTargetDetails = new ArrayList();
                            arlTargetDetails.Add(strData);
                            htbRecColDetails.Add(colItem.m_strColName, arlTargetDetails);
                        }
                        if (colIndex != (currentTable.m_arlColumns.Count - 1))
                            strDelimRec += ",";
                    }

                }
                // Carries the record's page number, offset, possibly updated tag flag, size, type
                // and table name into CreatePublicObject along with the collected values.
                EdbEngine.EdbMessageOffset objEdbmsgOffset = new
                    EdbEngine.EdbMessageOffset(p_pgNo, p_intRecOffset,
                    p_i16TagFlg, p_i16Size, p_strType, m_strTableName);
                CreatePublicObject(ref currentTable, ref htbRecColDetails
                    , ref p_strType, objEdbmsgOffset);
                //EDB created
         
                bolRetVal = true;
            }
            catch (EdbException err)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(err.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(err.StackTrace.ToString());
            }
            catch (Exception err)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(err.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(err.StackTrace);

            }
            finally
            {
                // Runs on every path, including the early false return, and closes the record and
                // page readers and their streams.
                pgBuf = null;
                recBuf = null;
                fieldValues1 = null;
                if (strmRecBuf != null)
                {
                    strmRecBuf.Close();
                    strmRecBuf = null;
                }

                if (brRecReader != null)
                {
                    brRecReader.Close();
                    brRecReader = null;
                }

                if (strmPageBuf != null)
                {
                    strmPageBuf.Close();
                    strmPageBuf = null;
                }

                if (brPgReader != null)
                {
                    brPgReader.Close();
                    brPgReader = null;
                }
 
            }

            return bolRetVal;
        }
        /// <summary>
        /// Decodes a record the same way as GetTableRecord, but the supplied reader must already
        /// point at the byte holding the last fixed-column index, with no tag flag or fixed-length
        /// prefix before it. Returns the message built by CreatePublicObject, or null on a stop
        /// request, a missing template table, or any exception. The supplied reader is closed in
        /// finally, so the caller cannot use it afterwards.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal GenericMessageItem GetLogRecord(BinaryReader p_bReadRecordData,
           LogRecordParams p_objLogRecordParams) {
            bool bolRetVal = false;

            bool isMailParserHelperCall = false;
            string strMessageClass = string.Empty;
            EdbColumn colItem = null;
            GenericMessageItem message = null;
            byte[] fieldValues = null;
            int intRecPos = 0;

            int iPrevColLen = 0;
            ushort colOffset = 0;
            Stream strmRecBuf = null;
            BinaryReader brRecReader = null;
            string strDelimRec = null;
            string[] arrFldVal = null;
            string[] arrVarFldVal = null;
            Hashtable htbTagFlds = null;
            Hashtable htbTempColumnMap = null;
            ArrayList arlcurRecPos = new ArrayList();
            ArrayList arlTempcurRecPos = new ArrayList();
            ArrayList arlAllRecPos = new ArrayList();
            long lngVarColumnDataPos = 0;
            EdbTable arlTargetColumns = null;
            EdbTable currentTable, templateTable;
            currentTable = templateTable = this;
            Dictionary<string, ArrayList> htbRecColDetails = new Dictionary<string, ArrayList>();
            short lngIsDeleted = 0;
            short iFixedLength = 0;
            byte[] fieldValues1 = null;
            byte lastFixedFieldIndex = 0;
            byte updatedVariableIndex = 0;
            ushort lastVariableFieldIndex = 0;
            try
            {
                // A stop request before any reading returns null at once.
                if (m_appVariables.isStopEventRaised)
                    return null;
                if (!string.IsNullOrEmpty(strMailboxIdFor2013))
                    isMailParserHelperCall = true;
                if (m_strTemplateTabName != null)
                {
                    //Get the mailbox table here and assign to this 
                    if (!m_appVariables.m_hshTabNameMap.Contains(
                        m_strTemplateTabName))
                        return message;

                    htbTempColumnMap = new Hashtable();
                    int iTabID = (int)m_appVariables.m_hshTabNameMap[
                        m_strTemplateTabName];
                    templateTable = arlTargetColumns = (EdbTable)
                        m_appVariables.m_hshEDBTable[iTabID];
                }

                // The caller's reader is used directly, so every position change below moves the
                // caller's stream.
                brRecReader = p_bReadRecordData;

                // Reads the four header bytes: the last fixed index, the variable index byte, and
                // the 2-byte offset used when there are no variable columns.
                lastFixedFieldIndex = brRecReader.ReadByte();
                updatedVariableIndex = brRecReader.ReadByte();
                lastVariableFieldIndex = (ushort)(updatedVariableIndex + 1 - 128);
                colOffset = brRecReader.ReadUInt16();
                // iFixedLength is still 0 here, so the base offset given to
                // GetVariableColumnValues is 0. Without variable columns the reader moves to
                // colOffset itself, for example to position 40.
                iPrevColLen = iFixedLength;

                lngVarColumnDataPos = brRecReader.BaseStream.Position;
                
                if (!isMailParserHelperCall)
                {
                    //Read Variable data
                    if (lastVariableFieldIndex > 0)
                    {
                        arrVarFldVal = GetVariableColumnValues(ref
                            brRecReader, ref templateTable, ref
                            iPrevColLen, ref colOffset, ref lastVariableFieldIndex);
                    }

                    if (!(lastVariableFieldIndex > 0))
                    {
                        intRecPos = iPrevColLen + colOffset;
                        brRecReader.BaseStream.Position = intRecPos;
                    }
                    else
                        intRecPos = (Int32)brRecReader.BaseStream.Position;

                    // Tagged parsing runs only while that position is below the RecordSize from
                    // the parameters.
                    if (intRecPos < p_objLogRecordParams.RecordSize)
                    {
                        htbTagFlds = GetTaggedLogColumnValues(ref brRecReader,
                            ref templateTable, ref htbTempColumnMap, ref
                            p_objLogRecordParams.RecordSize, p_objLogRecordParams);
                        // After tagged parsing, the shared EdbLogCommon.HashtableInstance is
                        // cleared and brRecReader is reset to the supplied reader.
                        // GetTaggedLogColumnValues receives the reader by ref, so it may have been
                        // replaced.
                        EdbLogCommon.HashtableInstance = null;
                        brRecReader = p_bReadRecordData;
                    }
                }

                arrFldVal = new string[templateTable.m_intColCnt];
                // Fixed values are then read from just after the four header bytes.
                brRecReader.BaseStream.Seek(lngVarColumnDataPos, SeekOrigin.Begin);
                int j = 0;
                for (int colIndex = 0; colIndex < templateTable.m_hshAllColumns.Count; colIndex++)
                {
                    if (m_appVariables.isStopEventRaised)
                    { break; }
                    colItem = (EdbColumn)templateTable.m_hshAllColumns[templateTable.m_arlColIdx[colIndex]];

                    #region "OrderIDBased"

                    if (colItem.m_blIsTagged)
                    {
                        //tagged
                        if (htbTagFlds == null)
                            arrFldVal[colIndex] = "Null";
                        else if (htbTagFlds.Contains(colItem.m_i32ColOrder))
                        {
                            arrFldVal[colIndex] = htbTagFlds[colItem.m_i32ColOrder].ToString();
                        }
                        else
                        {
                            arrFldVal[colIndex] = colItem.m_strDefualt;
                        }

                    }
                    #region "Non Tagged"
                    else
                    {
                        // Applies the same absence rule as the page decoder: a column of order 1
                        // to 127 above lastFixedFieldIndex takes its default, so index 3 with
                        // order 4 gives the default.
                        if ((colItem.m_i32ColOrder >= 1 && colItem.m_i32ColOrder < 128) && colItem.m_i32ColOrder > lastFixedFieldIndex)
                            arrFldVal[colIndex] = colItem.m_strDefualt;
                        else
                        {
                            // Each case consumes its type's width, keeping later fixed columns
                            // aligned only while the schema matches the stored layout.
                            switch (colItem.m_strColType)
                            {
                                case "JET_coltypBit": // Byte boolean

                                    lngIsDeleted = (byte)brRecReader.ReadByte();
                                    if (lngIsDeleted == 0)

                                    {
                                        arrFldVal[colIndex] = "false";

                                        break;
                                    }
                                    else
                                        arrFldVal[colIndex] = "true";
                                    break;

                                case "JET_coltypUnsignedByte": // Byte integer

                                    lngIsDeleted = (byte)brRecReader.ReadByte();
                                    arrFldVal[colIndex] = lngIsDeleted.ToString();
                                    break;

                                case "JET_coltypShort": // Short (2 bytes)
                                    iFixedLength = brRecReader.ReadInt16();
                                    arrFldVal[colIndex] = iFixedLength.ToString();
                                    break;

                                case "JET_coltypLong": // Long (4 bytes)

                                    int i32RefVal = brRecReader.ReadInt32();
                                    arrFldVal[colIndex] = i32RefVal.ToString();
                                    break;

                                case "JET_coltypCurrency": // Money (8 bytes)
                                    Int64 i64temp = brRecReader.ReadInt64();
                                    arrFldVal[colIndex] = i64temp.ToString();
                                    break;

                                case "JET_coltypIEEESingle": // Float (4 bytes)
                                    float fl = brRecReader.ReadSingle();
                                    arrFldVal[colIndex] = fl.ToString();
                                    break;

                                case "JET_coltypIEEEDouble": // Double (8 bytes)
                                    double db = brRecReader.ReadDouble();
                                    arrFldVal[colIndex] = db.ToString();
                                    break;

                                case "JET_coltypDateTime": // DateTime (8 bytes)
                                    // Reading the 8 bytes first keeps the reader aligned even when
                                    // the conversion below throws and leaves the element null.
                                    Int64 dt = brRecReader.ReadInt64();
                                    try
                                    {
                                        DateTime dtTime;
                                        dtTime = DateTime.FromFileTime(dt);
                                        arrFldVal[colIndex] = dtTime.ToString();

                                    }
                                    catch (Exception err)
                                    { }
                                    break;

                                case "JET_coltypUnsignedLong": // ULong (4 bytes)
                                    UInt32 ui32Val = brRecReader.ReadUInt32();
                                    arrFldVal[colIndex] = ui32Val.ToString();
                                    break;

                                case "JET_coltypLongLong":
                                    Int64 i64Val1 = brRecReader.ReadInt64();
                                    arrFldVal[colIndex] = i64Val1.ToString();
                                    break;

                                case "JET_coltypGUID": // A Guid DataType
                                    // Any m_i32Length other than 16 makes the Guid constructor
                                    // throw, and the outer catch then returns null for the whole
                                    // record.
                                    byte[] guidbuf = brRecReader.ReadBytes(colItem.m_i32Length);
                                    Guid obGuid = new Guid(guidbuf);
                                    arrFldVal[colIndex] = obGuid.ToString();
                                    break;

                                case "JET_coltypUnsignedShort":
                                    UInt16 u16val = brRecReader.ReadUInt16();
                                    arrFldVal[colIndex] = u16val.ToString();
                                    break;
                                case "JET_coltypBinary":
                                case "JET_coltypText":
                                case "JET_coltypLongBinary":
                                case "JET_coltypLongText":
                                case "JET_coltypSLV":

                                    // Uses the same fixed-width handling as the page decoder: Text
                                    // and LongText are skipped by length, and the other three
                                    // types are read as hex.
                                    if (colItem.m_i32ColOrder < 128)
                                    {
                                        bool doSkipCol = false;
                                        if (colItem.m_strColType == "JET_coltypLongBinary" || colItem.m_strColType == "JET_coltypBinary")
                                        {

                                            doSkipCol = false;

                                        } else {
                                            doSkipCol = colItem.m_strColType != "JET_coltypSLV";

                                        }
                                        if (!doSkipCol) {
                                            byte[] fieldValues3 = brRecReader.ReadBytes(colItem.m_i32Length);
                                            arrFldVal[colIndex] = BitConverter.ToString(fieldValues3).Replace("-", "");
                                        } else
                                            brRecReader.BaseStream.Position += colItem.m_i32Length;
                                    }
                                    else
                                    {

                                        // lastVariableFieldIndex, which is the stored byte plus
                                        // one minus 128, caps how many variable values are handed
                                        // out.
                                        if (arrVarFldVal != null && j < lastVariableFieldIndex)
                                        {                                            
                                            arrFldVal[colIndex] = arrVarFldVal[j];
                                            j++;

                                        }
                                        else
                                            arrFldVal[colIndex] = "Null";
                                    }

                                    break;

                                default:

                                    break;
                            }
                        }
                    }
                    #endregion
                    // As in the page decoder, only the first column with a given name is kept, and
                    // a "System.Byte[]" text is replaced by the raw tagged object.
                    if (!htbRecColDetails.ContainsKey(colItem.m_strColName))
                    {
                        ArrayList arlTaggeFieldVal = new ArrayList();

                        if (!string.IsNullOrEmpty(arrFldVal[colIndex]) && arrFldVal[colIndex].ToString().ToUpper() == "SYSTEM.BYTE[]")
                            arlTaggeFieldVal.Add(htbTagFlds[colItem.m_i32ColOrder]);
                        else
                            arlTaggeFieldVal.Add(arrFldVal[colIndex]);
                        htbRecColDetails.Add(colItem.m_strColName, arlTaggeFieldVal);

                    }
              
                    #endregion // for new order based Changes     
                }
                // In template mode this table's columns add values from htbTempColumnMap, or their
                // defaults, under their names.
                if ((Object)currentTable.m_strTemplateTabName != null)
                {
                    string strData = "";
                    strDelimRec += ",";
                    for (int colIndex = 0; colIndex < currentTable.m_hshAllColumns.Count; colIndex++)
                    {
                        if (m_appVariables.isStopEventRaised)
                        { break; }
                        colItem = (EdbColumn)currentTable.m_hshAllColumns[currentTable.m_arlColIdx[colIndex]];

                        if (htbTempColumnMap.ContainsKey(colItem.m_i32ColOrder))
                            strData = htbTempColumnMap[colItem.m_i32ColOrder].ToString();
                        else
                            strData = colItem.m_strDefualt;
                        strDelimRec += strData;
                        if (htbRecColDetails.ContainsKey(colItem.m_strColName))
                        {
                            ArrayList arlTargetDetails = htbRecColDetails[colItem.m_strColName];
                            arlTargetDetails.Add(strData);
                        }
                        else
                        {
                            ArrayList arlTargetDetails = new ArrayList();
                            arlTargetDetails.Add(strData);
                            htbRecColDetails.Add(colItem.m_strColName, arlTargetDetails);
                        }
                        if (colIndex != (currentTable.m_arlColumns.Count - 1))
                            strDelimRec += ",";
                    }

                }
                // Nothing earlier in this method assigns strMessageClass, so "IPM.Note" is the
                // class always passed on.
                if (string.IsNullOrEmpty(strMessageClass))
                    strMessageClass = "IPM.Note";
                // If CreatePublicObject throws, message keeps its null value and null is returned.
                CreatePublicObject(ref currentTable, ref htbRecColDetails
                    , ref strMessageClass, out message, p_objLogRecordParams);
                bolRetVal = true;
            }
            catch (EdbException err)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(err.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(err.StackTrace.ToString());
            }
            catch (Exception err)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(err.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(err.StackTrace);

            }
            finally
            {
                fieldValues = null;
                fieldValues1 = null;
                if (strmRecBuf != null)
                {
                    strmRecBuf.Close();
                    strmRecBuf = null;
                }

                // Closing the reader also closes its underlying stream, which belongs to the
                // caller.
                if (brRecReader != null)
                {
                    brRecReader.Close();
                    brRecReader = null;
                }

            }

            return message;
        }

        /// <summary>
        /// Finds where a record's scattered data sits in the log file and returns a reader over its
        /// tagged-column area, or null. A position found once is cached in
        /// p_objLogRecordParams.ScatterdDataPosition, and later calls revalidate it instead of
        /// searching again.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        BinaryReader ReadRecordScatterdData(
            LogRecordParams p_objLogRecordParams)
        {
            byte[] arrKeyValue = null;
            byte[] epagenumber = null;
            Int16 recordSize = 0;
            string logFilePath = string.Empty;
            int length = 0;
            byte[] buffdata = null;
            List<int> readListpostion = null;
            BinaryReader binReader = null;
            int ScatteredDataPosition = 0;           
            try
            {
                arrKeyValue = p_objLogRecordParams.ScatteredDataKey;
                epagenumber = p_objLogRecordParams.EdbPageNo;
                recordSize = p_objLogRecordParams.RecordSize;
                logFilePath = p_objLogRecordParams.FilePath;
                // The read length is the constant 5242880 minus the search start, so the buffer
                // spans from ScatteredDataSearchStartPostion up to that absolute offset; it is
                // read even when a cached position is used.
                length = 5242880 - p_objLogRecordParams.ScatteredDataSearchStartPostion;
                buffdata = EdbLogCommon.
                    readData(logFilePath, p_objLogRecordParams.ScatteredDataSearchStartPostion, length);

                // A cached position of 0 means no position has been found yet, so a full search
                // runs.
                if (p_objLogRecordParams.ScatterdDataPosition == 0)
                {
                    // Locate returns buffer indexes of ScatteredDataKey; the stop flag is passed
                    // as its value at this moment.
                    readListpostion = EdbLogCommon.Locate(buffdata,
                        arrKeyValue, m_appVariables.isStopEventRaised);
                    for (int Counter = 0; Counter < readListpostion.Count; Counter++)
                    {
                        if (m_appVariables.isStopEventRaised)
                        {
                            break;
                        }
                        else
                        {
                            // Buffer indexes become file offsets by adding the search start; for
                            // example, a match at index 24 with a start of 1000 is validated at
                            // offset 1024.
                            ScatteredDataPosition = readListpostion[Counter] +
                                p_objLogRecordParams.ScatteredDataSearchStartPostion;
                            binReader = ValidateScatteredDataPositions
                                (ScatteredDataPosition, p_objLogRecordParams);
                            if (binReader != null)
                            {
                                // The first candidate that validates is cached and ends the
                                // search, so later matches are never tried.
                                p_objLogRecordParams.ScatterdDataPosition = ScatteredDataPosition;
                                break;
                            }
                        }
                    }

                }
                else
                {
                    // A cached position that no longer validates falls through and returns null,
                    // and the cached value is left unchanged.
                    binReader = ValidateScatteredDataPositions
                        (p_objLogRecordParams.ScatterdDataPosition, p_objLogRecordParams);
                    if (binReader != null)
                    {
                        return binReader;
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged, and whatever reader was found so far, possibly null, is
                // returned.
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
                    return binReader;
        }

        /// <summary>
        /// Checks whether a candidate offset P starts the expected record and, if so, reads its
        /// data and returns the reader from CheckTaggedColumnsPresent. The fast path expects the
        /// 8-byte MSGRecordMarker at P+20; otherwise the 512 bytes from P are searched for the
        /// marker. Null means no valid record was found or a stop was requested.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        BinaryReader ValidateScatteredDataPositions(int ScatteredDataPosition,
            LogRecordParams p_objLogRecordParams)
        {
            string logFilePath = p_objLogRecordParams.FilePath;
            byte[] readbuff = null;
            int recordSize = 0;
            int editKey = 0;
            BinaryReader binaryReader = null;
            int entirescatteredDataPosition = 0;
            try
            {
                if (!(m_appVariables.isStopEventRaised))
                {
                    entirescatteredDataPosition = ScatteredDataPosition;
                    // Layout after the marker: a 2-byte record size, a 2-byte key, 2 bytes not
                    // used here, and then recordSize data bytes. With P = 1000 the marker is at
                    // 1020, the size at 1028, the key at 1030 and the data at 1034.
                    ScatteredDataPosition = ScatteredDataPosition + 20;
                    readbuff = EdbLogCommon.readData(logFilePath, ScatteredDataPosition, 8);
                    ScatteredDataPosition = ScatteredDataPosition + 8;
                    if (EdbLogCommon.Compare(readbuff, p_objLogRecordParams.MSGRecordMarker))
                    {
                        readbuff = EdbLogCommon.readData(logFilePath, ScatteredDataPosition, 2);
                        recordSize = EdbLogCommon.ConvertHexToDecimalVal(readbuff);
                        ScatteredDataPosition = ScatteredDataPosition + 2;
                        // A size or key of zero or less rejects this candidate with null.
                        if (recordSize <= 0)
                        {
                            return binaryReader;
                        }
                        readbuff = EdbLogCommon.readData(logFilePath, ScatteredDataPosition, 2);
                        editKey = EdbLogCommon.ConvertHexToDecimalVal(readbuff);
                        ScatteredDataPosition = ScatteredDataPosition + 2;
                        if (editKey <= 0)
                        {
                            return binaryReader;
                        }
                        ScatteredDataPosition = ScatteredDataPosition + 2;
                        readbuff = EdbLogCommon.readData(logFilePath, ScatteredDataPosition, recordSize);
                        binaryReader = CheckTaggedColumnsPresent(readbuff, recordSize, ScatteredDataPosition, logFilePath);
                    }
                    else
                    {
                        // Fallback: each marker found within the 512 bytes is tried in order, and
                        // only one whose 4 bytes located 32 bytes before it equal EdbPageNo is
                        // used.
                        readbuff = EdbLogCommon.readData(
                            logFilePath, entirescatteredDataPosition, 512);
                        List<int> readListpostion1 = EdbLogCommon.Locate(
                            readbuff, p_objLogRecordParams.MSGRecordMarker, m_appVariables.isStopEventRaised);
                        foreach (int ArryPosition1 in readListpostion1)
                        {
                            if (!(m_appVariables.isStopEventRaised))
                            {
                                ScatteredDataPosition = ArryPosition1 + entirescatteredDataPosition;
                                // Example: P = 2000 with a marker at index 100 puts the
                                // page-number check at 2068, the marker at 2100, the size at 2108,
                                // the key at 2110 and the data at 2114.
                                ScatteredDataPosition = ScatteredDataPosition - 32;
                                readbuff = EdbLogCommon.readData(logFilePath, ScatteredDataPosition, 4);
                                ScatteredDataPosition = ScatteredDataPosition + 32;

                                if (EdbLogCommon.Compare(readbuff, p_objLogRecordParams.EdbPageNo))
                                {
                                    ScatteredDataPosition = ScatteredDataPosition + 8;
                                    readbuff = EdbLogCommon.readData(logFilePath, ScatteredDataPosition, 2);
                                    recordSize = EdbLogCommon.ConvertHexToDecimalVal(readbuff);
                                    ScatteredDataPosition = ScatteredDataPosition + 2;
                                    // A page-number match with a bad size or key returns null at
                                    // once, without trying the remaining markers.
                                    if (recordSize <= 0)                                  
                                    {
                                        return binaryReader;
                                    }

                                    readbuff = EdbLogCommon.readData(logFilePath, ScatteredDataPosition, 2);
                                    editKey = EdbLogCommon.ConvertHexToDecimalVal(readbuff);
                                    ScatteredDataPosition = ScatteredDataPosition + 2;
                                    if (editKey <= 0)
                                    {
                                        return binaryReader;
                                    }

                                    ScatteredDataPosition = ScatteredDataPosition + 2;
                                    readbuff = EdbLogCommon.readData(
                                        logFilePath, ScatteredDataPosition, recordSize);
                                    binaryReader = CheckTaggedColumnsPresent
                                        (readbuff, recordSize, ScatteredDataPosition, logFilePath);
                                    // The first page-number match decides the result, whether or
                                    // not a directory is found in its data.
                                    return binaryReader;
                                }
                            }
                            else
                            {
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return binaryReader;
        }

        /// <summary>
        /// Scans a record's data buffer for the start of a tagged-column directory and returns a
        /// reader over the buffer positioned there, or null. A candidate is a 2-byte order from 256
        /// up to just below both the buffer size and 1000, followed by a 2-byte offset. The entries
        /// up to that offset are read again from the log file and must form a rising order
        /// sequence. The buffer must hold the file bytes that begin at p_iStartOfScatteredData,
        /// because buffer positions become file offsets by adding that start.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        BinaryReader CheckTaggedColumnsPresent(byte[] p_objdata, int p_iSizeOfScatteredData,
            int p_iStartOfScatteredData, string p_strLogFilePath)
        {
            Int16 columnorderNumber = 0;
            BinaryReader objBinReader = null;
            ushort endposVlue = 0;   //added for scattered data
            long startPosValue = 0;

            byte[] readVarColumnValue = null;
            bool isStartTagIn0s = false;
            // Declared outside the candidate loop, so order drops counted while testing a rejected
            // candidate still count for later candidates.
            int calculatedcheckSum = 0;
            try
            {
                MemoryStream msPgData = new MemoryStream(p_objdata);
                objBinReader = new BinaryReader(msPgData);
                // Each pass tests the candidate at the current position; a rejected candidate
                // moves the scan forward one byte from where it began.
                while (objBinReader.BaseStream.Position !=
                    objBinReader.BaseStream.Length)
                {
                    if (m_appVariables.isStopEventRaised)
                    {
                        break;
                    }
                    else
                    {
                        
                        startPosValue = objBinReader.BaseStream.Position;
                        columnorderNumber = objBinReader.ReadInt16();
                        
                        if ((columnorderNumber >= 256 &&
                            columnorderNumber < p_iSizeOfScatteredData) && (columnorderNumber < 1000))
                        {    
                            endposVlue = (ushort)objBinReader.ReadInt16();
                    
                            // The offset keeps its low 14 bits and is rounded down to a multiple
                            // of 4; for example, 0x4013 gives 19 and then 16.
                            endposVlue = (ushort)(endposVlue & 0x3fff);

                            int endvalbasedonCheckSum= endposVlue / 4;
                            int calculatedEndPosvalue = endvalbasedonCheckSum * 4;
                            // A rounded offset of 0, or one not below the buffer size, rejects the
                            // candidate; moving back 3 of the 4 bytes just read advances the scan
                            // by one byte.
                            if (calculatedEndPosvalue >= p_iSizeOfScatteredData || calculatedEndPosvalue == 0)
                            {
                                objBinReader.BaseStream.Position =
                                    objBinReader.BaseStream.Position - 3;
                                continue;
                            }
                            else
                            {
                                // Rewinds to the candidate and reads offset-many bytes from the
                                // file at the matching place, giving a copy of the proposed
                                // directory.
                                objBinReader.BaseStream.Position = startPosValue;
                         
                                readVarColumnValue = EdbLogCommon.readData(
                                    p_strLogFilePath, (int)(p_iStartOfScatteredData +
                                    objBinReader.BaseStream.Position), calculatedEndPosvalue);

                                //Logic Coded for validating data
                                MemoryStream msData = new MemoryStream(readVarColumnValue);
                                BinaryReader binReaderData = new BinaryReader(msData);
                                int calculatedCurrentOrder = 0;
                                int previousOrderID = 0;
                                bool breakLoop = true;

                                // Walks the copy as 4-byte entries of order and offset. An order
                                // of 256 or more above the previous one is accepted, and once
                                // exactly one drop in order has been counted, other orders are
                                // accepted too. Anything else rejects the candidate and moves the
                                // scan to one byte past its start.
                                while (binReaderData.BaseStream.Position !=
                                    binReaderData.BaseStream.Length)// for Data
                                {
                                    if (m_appVariables.isStopEventRaised)
                                    {
                                        break;
                                    }
                                    calculatedCurrentOrder = binReaderData.ReadInt16();
                                    // A zero order moves back one of the two bytes read, so the
                                    // walk moves on by a single byte.
                                    if (calculatedCurrentOrder == 0)
                                        binReaderData.BaseStream.Position -= 1;
                                    else
                                    {                                  
                                      
                                        if (calculatedCurrentOrder < previousOrderID)
                                        {
                                            calculatedcheckSum++;
                                            isStartTagIn0s = true;
                                        }

                                        if (calculatedCurrentOrder >= 256 && calculatedCurrentOrder > previousOrderID)
                                        {
                                            previousOrderID = calculatedCurrentOrder;
                                            binReaderData.BaseStream.Position += 2;
                                        }
                                        else if (isStartTagIn0s && calculatedcheckSum == 1)
                                        {
                                            previousOrderID = calculatedCurrentOrder;
                                            binReaderData.BaseStream.Position += 2;
                                        }
                                        else
                                        {
                                            breakLoop = false;
                                            objBinReader.BaseStream.Position += 1;
                                            break;
                                        }
                                    }
                                }
                                // Reached when the walk finishes, or when the stop flag breaks it.
                                // Reads from the file the 2-byte value at the end of the copied
                                // region and the one 4 bytes before it; for page sizes other than
                                // 16384 and 32768, each keeps its low 14 bits, and otherwise both
                                // stay 0.
                                if (breakLoop || binReaderData.BaseStream.Position == binReaderData.BaseStream.Length)
                                {                                
                                    binReaderData.BaseStream.Position -= 2;
                                    readVarColumnValue = EdbLogCommon.readData(
                                        p_strLogFilePath, (int)(p_iStartOfScatteredData +
                                        objBinReader.BaseStream.Position + binReaderData.BaseStream.Position), 2);

                                    UInt16 fstValue = 0;
                                    UInt16 sndValue = 0;

                                    if (m_appVariables.m_intPageSize != 16384 && m_appVariables.m_intPageSize != 32768) {
                                        Int16 diffValue = EdbLogCommon.ConvertHexToDecimalVal(readVarColumnValue);
                                        fstValue = (UInt16)(diffValue & 0x3FFF);
                                    }
                                    binReaderData.BaseStream.Position -= 4;
                                    readVarColumnValue = EdbLogCommon.readData(
                                        p_strLogFilePath, (int)(p_iStartOfScatteredData +
                                        objBinReader.BaseStream.Position + binReaderData.BaseStream.Position), 2);
                                    if (m_appVariables.m_intPageSize != 16384 && m_appVariables.m_intPageSize != 32768) {
                                        Int16 diffValue = EdbLogCommon.ConvertHexToDecimalVal(readVarColumnValue);
                                        sndValue = (UInt16)(diffValue & 0x3FFF);
                                    }

                                    // If sndValue is larger, the difference wraps as an unsigned
                                    // 16-bit value.
                                    UInt16 length = (UInt16)(fstValue - sndValue);
                                    binReaderData.BaseStream.Position = binReaderData.BaseStream.Position + 6;
                                    // The candidate is accepted when the buffer length is at least
                                    // length plus the current position plus fstValue, and the
                                    // reader is left at the candidate start. With both values 0
                                    // (pages of 16384 or 32768) this always holds, because the
                                    // position never exceeds the length, so the first candidate
                                    // whose walk completes is taken.
                                    if (!(objBinReader.BaseStream.Length <
                                        length + objBinReader.BaseStream.Position + fstValue))
                                    {
                                        objBinReader.BaseStream.Position = startPosValue;
                                        break;
                                    }
                                    else
                                    {
                                        objBinReader.BaseStream.Position = objBinReader.BaseStream.Position + 1;                                    
                                        continue;                               
                                    }
                                }                               
                                //End
                            }
                            
                        }
                        else
                        {
                            // A rejected value moves the reader back one byte, so with the two
                            // bytes just read the scan advances one byte at a time.
                            objBinReader.BaseStream.Position =
                                objBinReader.BaseStream.Position - 1;
                        }
                    }
                }
                // When the scan reaches the end without a match, null is returned, either here or
                // through the catch when a two-byte read runs past the last byte.
                if (objBinReader.BaseStream.Position >= objBinReader.BaseStream.Length)
                    objBinReader = null;
            }
            catch (Exception ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
                // Any failure, including a file read error, gives null instead of a partly
                // positioned reader.
                objBinReader = null;
            }
            return objBinReader;
        }
    }
}
