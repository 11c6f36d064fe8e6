/*
 * Decodes the tagged-column area of a database record into a Hashtable keyed by tag ID, in three
 * variants: records read from log data, the scattered continuation of such a record, and records
 * read from database pages. Each variant reads a directory of 4-byte entries (tag ID, offset) and
 * takes each value's length from the gap between neighbouring offsets. It strips an optional
 * leading flag byte and decodes the bytes through GetColumnValue, getExchange2010Categories or the
 * long-value gatherers, by column type. Once a tag ID is lower than one already seen, that entry
 * and every later one is decoded with the type from m_hshAllColumns and stored in p_hshOrgTable
 * instead of the returned table. The log variant then swaps the caller's reader for the one
 * ReadRecordScatterdData returns and continues with the scattered variant; all three write the
 * shared m_iColumnFlagId field, obey the stop flag in m_appVariables, and log failures instead of
 * rethrowing, returning what was decoded so far.
 */
using System;
using System.IO;
using System.Collections;
using EdbEngine;
using EdbLogReader;
using System.Runtime.CompilerServices;

namespace PrinoVex.Recovery.Edb
{
    partial class EdbTable
    {
        /// <summary>
        /// Reads the tagged columns of a record taken from log data, starting at the reader's
        /// current position, and returns a table mapping tag ID to decoded value. p_i16Size is the
        /// stream position where the record ends, so the last value runs from its offset up to that
        /// position. The result starts as EdbLogCommon.HashtableInstance, or a new Hashtable when
        /// that is null; if one of the first two reads throws before that check, the instance comes
        /// back as it is, null included. Because p_objBinRead is passed by ref, the caller
        /// afterwards holds the reader from ReadRecordScatterdData, which may be null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private Hashtable GetTaggedLogColumnValues(ref BinaryReader p_objBinRead, ref EdbTable p_objTable, ref Hashtable p_hshOrgTable, ref Int16 p_i16Size, LogRecordParams p_objLogRecordParams)
        {
            object locker = EdbLogCommon.IsReadData;
            UInt16 ui16FirstFixedFixedSize = 0;
            UInt16 ui16OffsetStart = 0;
            int iStartPos = 0;
            Hashtable m_objHshTaggedCol = EdbLogCommon.HashtableInstance;
            try
            {
                // Directory offsets count from this position, so it is kept for sizing the last
                // value.
                iStartPos = (int)p_objBinRead.BaseStream.Position;
                // The first word is the first entry's tag ID; it is read here only to reach the
                // offset word behind it, and the loop reads it again.
                ui16FirstFixedFixedSize = p_objBinRead.ReadUInt16();
                ui16OffsetStart = p_objBinRead.ReadUInt16();

                if (m_objHshTaggedCol == null) m_objHshTaggedCol = new Hashtable();

                // The first entry's offset points just past the directory, so with its two top
                // bits cleared it equals the directory length in bytes. For example 0x400C gives
                // 12, which is three 4-byte entries; a value below 4 gives no entries and the
                // loops do nothing.
                ui16OffsetStart &= 0x3FFF;
                int iNoOfEntries = ui16OffsetStart / 4;

                // Step back over the two words just read, returning to iStartPos, so the loop
                // reads the directory from its first entry.
                p_objBinRead.BaseStream.Seek(p_objBinRead.BaseStream.Position - 4, SeekOrigin.Begin);

                // Slots are filled in order; if the stop flag ends the loop early, the remaining
                // slots stay null.
                EdbTaggedColumn[] objTaggedArray = new EdbTaggedColumn[iNoOfEntries];

                for (int iIndex = 0; iIndex < iNoOfEntries; iIndex++)
                {

                    // Cancellation check; the data loop below checks the same flag before each
                    // entry.
                    if (m_appVariables.isStopEventRaised)
                    {
                        break;
                    }

                    //--Read Column ID
                    objTaggedArray[iIndex] = new EdbTaggedColumn();
                    // Each entry is a tag ID followed by an offset word whose 0x4000 bit marks a
                    // value that starts with a flag byte.
                    objTaggedArray[iIndex].m_ui16TagID = p_objBinRead.ReadUInt16();
                    objTaggedArray[iIndex].m_ui16Offset = p_objBinRead.ReadUInt16();
                    //--Check new flag
                    if ((UInt16)(objTaggedArray[iIndex].m_ui16Offset & 0x4000) == 0x4000)
                        objTaggedArray[iIndex].m_blTagFlgPresent = true;

                    // For page sizes other than 16384 and 32768 the top two bits are cleared so
                    // the offset is a plain byte count from iStartPos; for those two sizes the
                    // word is kept whole.
                    if (m_appVariables.m_intPageSize != 16384 && m_appVariables.m_intPageSize != 32768)
                        objTaggedArray[iIndex].m_ui16Offset = (UInt16)(objTaggedArray[iIndex].m_ui16Offset & 0x3FFF);
                }

                int iStartOfDataPos = (int)p_objBinRead.BaseStream.Position;

                int iSize = 0;
                string m_strColValue = "";
                byte[] m_btVarColValueBytes = null;
                // iPrevColID holds the highest tag ID seen so far; blnCorruptData, once set, stays
                // true for the rest of the record.
                UInt16 iPrevColID = 0;
                bool blnCorruptData = false;
                for (int iIndex = 0; iIndex < iNoOfEntries; iIndex++)
                {
                    if (m_appVariables.isStopEventRaised)
                    {
                        break;
                    }

                    // Tag IDs are expected in ascending order. An equal ID changes nothing, while
                    // a lower one marks the record as out of order: IDs 256, 258, 257 set the flag
                    // at 257, and that entry and all later ones go to p_hshOrgTable.
                    if (objTaggedArray[iIndex].m_ui16TagID > iPrevColID)
                        iPrevColID = objTaggedArray[iIndex].m_ui16TagID;
                    else if (objTaggedArray[iIndex].m_ui16TagID < iPrevColID)
                        blnCorruptData = true;

                    // A value's length is the gap to the next entry's offset, e.g. offsets 12 and
                    // 20 give 8 bytes. The last value ends at p_i16Size: with iStartPos 40, last
                    // offset 48 and p_i16Size 120 it is 120 - (40 + 48) = 32 bytes.
                    if (iIndex != iNoOfEntries - 1) //calculate size of variable column size
                        iSize = objTaggedArray[iIndex + 1].m_ui16Offset - objTaggedArray[iIndex].m_ui16Offset;
                    else
                        iSize = p_i16Size - (iStartPos + objTaggedArray[iIndex].m_ui16Offset);

                    // A negative length, from offsets out of order or an end position before the
                    // value's start, falls back to everything left in the stream.
                    if (iSize < 0)
                        iSize = (int)(p_objBinRead.BaseStream.Length - p_objBinRead.BaseStream.Position);

                    // Values are read back to back from the current position, which after the
                    // directory is the first value's start. ReadBytes returns fewer bytes rather
                    // than throwing when the stream runs out.
                    byte[] btTaggedCol = p_objBinRead.ReadBytes(iSize);

                    // Only tag IDs known to p_objTable.m_hshTaggedColumns are decoded; the bytes
                    // of any other ID have been consumed above and are dropped, which keeps the
                    // next entry aligned.
                    if (p_objTable.m_hshTaggedColumns.ContainsKey((int)objTaggedArray[iIndex].m_ui16TagID))
                    {
                        EdbColumn objCol = (EdbColumn)p_objTable.m_hshTaggedColumns[(int)objTaggedArray[iIndex].m_ui16TagID];

                        //-----if record-data flag present or new column flag present
                        if (objTaggedArray[iIndex].m_blTagFlgPresent || m_appVariables.m_intPageSize == 32768)
                        {
                            // With a 32768-byte page size every value is treated as starting with
                            // a flag byte whatever its 0x4000 bit; otherwise only flagged entries
                            // are. An empty value has no flag byte and is skipped without adding
                            // anything.
                            if (btTaggedCol.Length > 0)
                                objTaggedArray[iIndex].m_intTagFlagId = btTaggedCol[0];
                            else
                                continue;

                            // The bytes after the flag byte form the encoded value; a one-byte
                            // value leaves an empty array.
                            byte[] btEncTaggedDataRawValue = new byte[btTaggedCol.Length - 1];
                            Array.Copy(btTaggedCol, 1, btEncTaggedDataRawValue, 0, btTaggedCol.Length - 1);

                            bool blnIsMultiValue = false;

                            // The flag byte is written to the shared m_iColumnFlagId field, so
                            // after the loop it holds the last flagged entry's flag.
                            m_iColumnFlagId = objTaggedArray[iIndex].m_intTagFlagId;

                            // Bit 0x0002 of the flag byte selects multi-value decoding, passed to
                            // every decoder below.
                            if ((objTaggedArray[iIndex].m_intTagFlagId & 0x0002) == 0x0002)
                            {
                                blnIsMultiValue = true;
                            }

                            // Bit 0x0004 marks a value held elsewhere: its first four bytes are
                            // read as a UInt32 and passed with the log file path to
                            // GatherLogLongValueDataArray. Fewer than four bytes make BitConverter
                            // throw, and the outer catch then ends the whole loop and skips the
                            // scattered step.
                            if ((objTaggedArray[iIndex].m_intTagFlagId & 0x0004) == 0x0004) //--Long data
                            {
                                UInt32 pagenumber = BitConverter.ToUInt32(btEncTaggedDataRawValue, 0);
                                // Binary and non-binary long values are handled alike here: the
                                // gathered bytes are stored as a byte array, not a string, even
                                // for out-of-order records. This Add has no local catch, so a
                                // duplicate tag ID ends the loop through the outer catch.
                                if (objCol.m_strColType == "JET_coltypLongBinary" || objCol.m_strColType == "JET_coltypBinary")
                                {
                                    m_strColValue = "";
                                    m_btVarColValueBytes = GatherLogLongValueDataArray(pagenumber, objCol.m_strColType, blnIsMultiValue, objCol.m_strColName, p_objLogRecordParams.FilePath);
                                    m_objHshTaggedCol.Add((int)objTaggedArray[iIndex].m_ui16TagID, m_btVarColValueBytes);
                                }
                                else
                                {
                                    m_strColValue = "";
                                    m_btVarColValueBytes = GatherLogLongValueDataArray(pagenumber, objCol.m_strColType, blnIsMultiValue, objCol.m_strColName, p_objLogRecordParams.FilePath);
                                    m_objHshTaggedCol.Add((int)objTaggedArray[iIndex].m_ui16TagID, m_btVarColValueBytes);
                                }

                                if (m_strColValue != "")
                                {
                                    try
                                    {
                                        if (blnCorruptData)
                                        {
                                            try
                                            {
                                                EdbColumn altObjCol = (EdbColumn)m_hshAllColumns[(int)objTaggedArray[iIndex].m_ui16TagID];
                                                p_hshOrgTable.Add((int)objTaggedArray[iIndex].m_ui16TagID, GetColumnValue(btEncTaggedDataRawValue, altObjCol.m_strColType, blnIsMultiValue));
                                            }
                                            catch (Exception Ex)
                                            {
                                                ObjectHolder.m_objLogFile.Error(Ex.Message);
                                                ObjectHolder.m_objLogFile.Error(Ex.StackTrace);
                                            }
                                        }
                                        else
                                        {
                                            m_objHshTaggedCol.Add((int)objTaggedArray[iIndex].m_ui16TagID, m_strColValue);
                                        }
                                    }
                                    catch (Exception Ex)
                                    {
                                        if (Ex.Message.Contains("Item has already been added"))
                                        {
                                            if (p_objTable.m_hshAllColumns.ContainsKey((int)objTaggedArray[iIndex].m_ui16TagID))
                                            {
                                                try
                                                {
                                                    EdbColumn altObjCol = (EdbColumn)m_hshAllColumns[(int)objTaggedArray[iIndex].m_ui16TagID];
                                                    p_hshOrgTable.Add((int)objTaggedArray[iIndex].m_ui16TagID, GetColumnValue(btEncTaggedDataRawValue, altObjCol.m_strColType, blnIsMultiValue));
                                                }
                                                catch (Exception Ex1)
                                                {
                                                    ObjectHolder.m_objLogFile.Error(Ex1.Message);
                                                    ObjectHolder.m_objLogFile.Error(Ex1.StackTrace);
                                                }
                                            }
                                        }
                                        else
                                        {
                                            ObjectHolder.m_objLogFile.Info(Ex.Message);
                                            ObjectHolder.m_objLogFile.Info(Ex.StackTrace.ToString());
                                        }
                                    }
                                }
                            }
                            else
                            {
                                try
                                {
                                    // On Exchange 2010 data the column MS8003 (name compared after
                                    // ToUpper) is decoded by getExchange2010Categories; every
                                    // other column goes through GetColumnValue with its own type
                                    // and the multi-value flag.
                                    if (m_appVariables.m_formatVersion == FormatVersion.EXCHANGE2010.GetHashCode() && objCol.m_strColName.ToUpper() == "MS8003")
                                    {
                                        m_strColValue = getExchange2010Categories(btEncTaggedDataRawValue);
                                    }
                                    else
                                    {
                                        m_strColValue = GetColumnValue(btEncTaggedDataRawValue, objCol.m_strColType, blnIsMultiValue);
                                    }

                                    // For an out-of-order record the value is decoded again with
                                    // the type that this instance's m_hshAllColumns gives for the
                                    // tag ID, and added to p_hshOrgTable instead of the result. A
                                    // missing column makes the indexer return null and the member
                                    // access throw; that, like a duplicate key, is logged and the
                                    // entry dropped.
                                    if (blnCorruptData)
                                    {
                                        try
                                        {
                                            EdbColumn altObjCol = (EdbColumn)m_hshAllColumns[(int)objTaggedArray[iIndex].m_ui16TagID];
                                            p_hshOrgTable.Add((int)objTaggedArray[iIndex].m_ui16TagID, GetColumnValue(btEncTaggedDataRawValue, altObjCol.m_strColType, blnIsMultiValue));
                                        }
                                        catch (Exception Ex)
                                        {
                                            ObjectHolder.m_objLogFile.Error(Ex.Message);
                                            ObjectHolder.m_objLogFile.Error(Ex.StackTrace);
                                        }
                                    }
                                    else
                                    {
                                        // Hashtable.Add throws on a duplicate tag ID; the catch
                                        // below recognises that case by the exception message.
                                        m_objHshTaggedCol.Add((int)objTaggedArray[iIndex].m_ui16TagID, m_strColValue);
                                    }
                                }
                                catch (Exception Ex)
                                {
                                    // On a duplicate, the value is decoded with m_hshAllColumns'
                                    // type and added to p_hshOrgTable if that table knows the ID.
                                    // Any other failure in this branch is swallowed without
                                    // logging.
                                    if (Ex.Message.Contains("Item has already been added"))
                                    {
                                        if (m_hshAllColumns.ContainsKey((int)objTaggedArray[iIndex].m_ui16TagID))
                                        {
                                            try
                                            {
                                                EdbColumn altObjCol = (EdbColumn)m_hshAllColumns[(int)objTaggedArray[iIndex].m_ui16TagID];
                                                p_hshOrgTable.Add((int)objTaggedArray[iIndex].m_ui16TagID, GetColumnValue(btEncTaggedDataRawValue, altObjCol.m_strColType, blnIsMultiValue));
                                            }
                                            catch (Exception Ex1)
                                            {
                                                ObjectHolder.m_objLogFile.Info(Ex1.Message);
                                                ObjectHolder.m_objLogFile.Info(Ex1.StackTrace);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            try
                            {
                                // Without a flag byte the whole value, first byte included, is
                                // decoded as a single value of the column's type.
                                m_strColValue = GetColumnValue(btTaggedCol, objCol.m_strColType, false);
                                // Out-of-order records route the value to p_hshOrgTable, decoded
                                // with the type from m_hshAllColumns, exactly as in the flagged
                                // branch.
                                if (blnCorruptData)
                                {
                                    try
                                    {
                                        EdbColumn altObjCol = (EdbColumn)m_hshAllColumns[(int)objTaggedArray[iIndex].m_ui16TagID];
                                        p_hshOrgTable.Add((int)objTaggedArray[iIndex].m_ui16TagID, GetColumnValue(btTaggedCol, altObjCol.m_strColType, false));
                                    }
                                    catch (Exception Ex)
                                    {
                                        ObjectHolder.m_objLogFile.Error(Ex.Message);
                                        ObjectHolder.m_objLogFile.Error(Ex.StackTrace);
                                    }
                                }
                                else
                                {
                                    m_objHshTaggedCol.Add((int)objTaggedArray[iIndex].m_ui16TagID, m_strColValue);
                                }
                            }
                            catch (Exception Ex)
                            {
                                // Duplicates are retried into p_hshOrgTable; other decoding
                                // failures here are dropped silently.
                                if (Ex.Message.Contains("Item has already been added"))
                                {
                                    if (m_hshAllColumns.ContainsKey((int)objTaggedArray[iIndex].m_ui16TagID))
                                    {
                                        try
                                        {
                                            EdbColumn altObjCol = (EdbColumn)m_hshAllColumns[(int)objTaggedArray[iIndex].m_ui16TagID];
                                            p_hshOrgTable.Add((int)objTaggedArray[iIndex].m_ui16TagID, GetColumnValue(btTaggedCol, altObjCol.m_strColType, false));
                                        }
                                        catch (Exception Ex1)
                                        {
                                            ObjectHolder.m_objLogFile.Info(Ex1.Message);
                                            ObjectHolder.m_objLogFile.Info(Ex1.StackTrace);
                                        }
                                    }
                                }
                            }
                        }
                    }

                }//--END For_Each_Column Loop

                // The record may carry more tagged data outside the buffer just read. The reader
                // passed by ref is replaced here, so the caller keeps the new reader, or null.
                p_objBinRead = ReadRecordScatterdData(p_objLogRecordParams);

                // Scattered data is parsed only when the new reader still has unread bytes; its
                // full length is passed as the end position, so its last value runs to the end of
                // the stream.
                if (p_objBinRead != null && p_objBinRead.BaseStream.Position < p_objBinRead.BaseStream.Length)
                {
                    Int16 size = (Int16)p_objBinRead.BaseStream.Length;
                    // The scattered method's table replaces the result. Both methods start from
                    // EdbLogCommon.HashtableInstance, so when that property returns the same table
                    // both times, base-record values stay and the scattered method adds only tag
                    // IDs not yet present.
                    m_objHshTaggedCol = GetScatteredTaggedLogColumnValues(ref p_objBinRead, ref p_objTable, ref p_hshOrgTable, ref size, p_objLogRecordParams);
                }
            }
            catch (Exception Ex)
            {
                // Any failure not caught inside the loop ends parsing; it is logged as an error
                // and the partly filled table is still returned.
                ObjectHolder.m_objLogFile.Error(Ex.Message);
                ObjectHolder.m_objLogFile.Error(Ex.StackTrace);
            }
            return m_objHshTaggedCol;
        }

        /// <summary>
        /// Parses the tagged-column area of the scattered part of a log record;
        /// GetTaggedLogColumnValues passes that reader with p_i16Size set to its length. Directory,
        /// sizing, flag-byte and ordering rules match the base method, but every store into the
        /// returned table first checks ContainsKey, so a tag ID already present keeps its value and
        /// raises no duplicate error. Stores into p_hshOrgTable for out-of-order IDs are not
        /// guarded that way. It does not look for further scattered data and logs outer failures at
        /// Info level.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private Hashtable GetScatteredTaggedLogColumnValues(ref BinaryReader p_objBinRead, ref EdbTable p_objTable, ref Hashtable p_hshOrgTable, ref Int16 p_i16Size, LogRecordParams p_objLogRecordParams)
        {
            UInt16 ui16FirstFixedFixedSize = 0;
            UInt16 ui16OffsetStart = 0;
            int iStartPos = 0;
            Hashtable m_objHshTaggedCol = EdbLogCommon.HashtableInstance;
            try
            {
                // Offsets in this part's directory count from this position.
                iStartPos = (int)p_objBinRead.BaseStream.Position;
                // The first word is the first entry's tag ID, read again by the loop below.
                ui16FirstFixedFixedSize = p_objBinRead.ReadUInt16();
                ui16OffsetStart = p_objBinRead.ReadUInt16();

                if (m_objHshTaggedCol == null) m_objHshTaggedCol = new Hashtable();

                // The first offset with its top two bits cleared is the directory length, e.g.
                // 0x0008 gives 8 bytes and so two entries.
                ui16OffsetStart &= 0x3FFF;
                int iNoOfEntries = ui16OffsetStart / 4;

                // Rewind to the directory start so the first entry is read in full.
                p_objBinRead.BaseStream.Seek(p_objBinRead.BaseStream.Position - 4, SeekOrigin.Begin);

                EdbTaggedColumn[] objTaggedArray = new EdbTaggedColumn[iNoOfEntries];

                for (int iIndex = 0; iIndex < iNoOfEntries; iIndex++)
                {

                    // Cancellation check, repeated before each value below.
                    if (m_appVariables.isStopEventRaised)
                    {
                        break;
                    }

                    //--Read Column ID
                    objTaggedArray[iIndex] = new EdbTaggedColumn();
                    // Tag ID, then offset word; its 0x4000 bit marks a leading flag byte.
                    objTaggedArray[iIndex].m_ui16TagID = p_objBinRead.ReadUInt16();
                    objTaggedArray[iIndex].m_ui16Offset = p_objBinRead.ReadUInt16();
                    //--Check new flag
                    if ((UInt16)(objTaggedArray[iIndex].m_ui16Offset & 0x4000) == 0x4000)
                        objTaggedArray[iIndex].m_blTagFlgPresent = true;

                    // Offsets become plain byte counts for page sizes other than 16384 and 32768.
                    if (m_appVariables.m_intPageSize != 16384 && m_appVariables.m_intPageSize != 32768)
                        objTaggedArray[iIndex].m_ui16Offset = (UInt16)(objTaggedArray[iIndex].m_ui16Offset & 0x3FFF);
                }

                int iStartOfDataPos = (int)p_objBinRead.BaseStream.Position;

                int iSize = 0;
                string m_strColValue = "";
                byte[] m_btVarColValueBytes = null;

                // Ordering state applies only within this scattered part; it does not carry over
                // from the base record.
                UInt16 iPrevColID = 0;
                bool blnCorruptData = false;
                for (int iIndex = 0; iIndex < iNoOfEntries; iIndex++)
                {
                    if (m_appVariables.isStopEventRaised)
                    {
                        break;
                    }

                    // A tag ID lower than the highest seen sends this and every later entry to
                    // p_hshOrgTable.
                    if (objTaggedArray[iIndex].m_ui16TagID > iPrevColID)
                        iPrevColID = objTaggedArray[iIndex].m_ui16TagID;
                    else if (objTaggedArray[iIndex].m_ui16TagID < iPrevColID)
                        blnCorruptData = true;

                    // Gap between offsets gives each length. For the last value, with iStartPos 0,
                    // last offset 16 and a 40-byte stream, the length is 40 - (0 + 16) = 24 bytes.
                    if (iIndex != iNoOfEntries - 1) //calculate size of variable column size
                        iSize = objTaggedArray[iIndex + 1].m_ui16Offset - objTaggedArray[iIndex].m_ui16Offset;
                    else
                        iSize = p_i16Size - (iStartPos + objTaggedArray[iIndex].m_ui16Offset);

                    // A negative length falls back to the bytes remaining in the stream.
                    if (iSize < 0)
                        iSize = (int)(p_objBinRead.BaseStream.Length - p_objBinRead.BaseStream.Position);

                    // Bytes are consumed even for unknown tag IDs so the next value starts where
                    // its offset says.
                    byte[] btTaggedCol = p_objBinRead.ReadBytes(iSize);

                    // Tag IDs missing from p_objTable.m_hshTaggedColumns are dropped.
                    if (p_objTable.m_hshTaggedColumns.ContainsKey((int)objTaggedArray[iIndex].m_ui16TagID))
                    {
                        EdbColumn objCol = (EdbColumn)p_objTable.m_hshTaggedColumns[(int)objTaggedArray[iIndex].m_ui16TagID];

                        //-----if record-data flag present or new column flag present
                        if (objTaggedArray[iIndex].m_blTagFlgPresent || m_appVariables.m_intPageSize == 32768)
                        {
                            // A flag byte is expected when the entry is flagged or the page size
                            // is 32768; an empty value adds nothing.
                            if (btTaggedCol.Length > 0)
                                objTaggedArray[iIndex].m_intTagFlagId = btTaggedCol[0];
                            else
                                continue;

                            // The value proper starts after the flag byte.
                            byte[] btEncTaggedDataRawValue = new byte[btTaggedCol.Length - 1];
                            Array.Copy(btTaggedCol, 1, btEncTaggedDataRawValue, 0, btTaggedCol.Length - 1);

                            bool blnIsMultiValue = false;

                            // Shared field; after the loop it holds the last flagged entry's flag
                            // byte.
                            m_iColumnFlagId = objTaggedArray[iIndex].m_intTagFlagId;

                            // Bit 0x0002 selects multi-value decoding.
                            if ((objTaggedArray[iIndex].m_intTagFlagId & 0x0002) == 0x0002)
                            {
                                blnIsMultiValue = true;
                            }

                            // Bit 0x0004 marks a value stored elsewhere, located by the UInt32 in
                            // its first four bytes; a shorter value makes BitConverter throw and
                            // the outer catch ends the loop.
                            if ((objTaggedArray[iIndex].m_intTagFlagId & 0x0004) == 0x0004) //--Long data
                            {
                                UInt32 pagenumber = BitConverter.ToUInt32(btEncTaggedDataRawValue, 0);
                                if (objCol.m_strColType == "JET_coltypLongBinary" || objCol.m_strColType == "JET_coltypBinary")
                                {
                                    m_strColValue = "";
                                    // Binary and other long values both come back as byte arrays,
                                    // and an existing entry for the same tag ID is kept rather
                                    // than overwritten.
                                    m_btVarColValueBytes = GatherLogLongValueDataArray(pagenumber, objCol.m_strColType, blnIsMultiValue, objCol.m_strColName, p_objLogRecordParams.FilePath);

                                    //---this condition is added to skip the duplicate item exception which may occur when scattered record has same column ID as base record is already been copied-------
                                    if (!m_objHshTaggedCol.ContainsKey((int)objTaggedArray[iIndex].m_ui16TagID))
                                        m_objHshTaggedCol.Add((int)objTaggedArray[iIndex].m_ui16TagID, m_btVarColValueBytes);
                                }
                                else
                                {
                                    m_strColValue = "";
                                    m_btVarColValueBytes = GatherLogLongValueDataArray(pagenumber, objCol.m_strColType, blnIsMultiValue, objCol.m_strColName, p_objLogRecordParams.FilePath);

                                    //---this condition is added to skip the duplicate item exception which may occur when scattered record has same column ID as base record is already been copied-------
                                    if (!m_objHshTaggedCol.ContainsKey((int)objTaggedArray[iIndex].m_ui16TagID))
                                        m_objHshTaggedCol.Add((int)objTaggedArray[iIndex].m_ui16TagID, m_btVarColValueBytes);
                                }

                                if (m_strColValue != "")
                                {
                                    try
                                    {
                                        if (blnCorruptData)
                                        {
                                            try
                                            {
                                                EdbColumn altObjCol = (EdbColumn)m_hshAllColumns[(int)objTaggedArray[iIndex].m_ui16TagID];
                                                p_hshOrgTable.Add((int)objTaggedArray[iIndex].m_ui16TagID, GetColumnValue(btEncTaggedDataRawValue, altObjCol.m_strColType, blnIsMultiValue));
                                            }
                                            catch (Exception Ex)
                                            {
                                                ObjectHolder.m_objLogFile.Error(Ex.Message);
                                                ObjectHolder.m_objLogFile.Error(Ex.StackTrace);
                                            }
                                        }
                                        else
                                        {
                                            //---this condition is added to skip the duplicate item exception which may occur when scattered record has same column ID as base record is already been copied-------
                                            if (!m_objHshTaggedCol.ContainsKey((int)objTaggedArray[iIndex].m_ui16TagID))
                                                m_objHshTaggedCol.Add((int)objTaggedArray[iIndex].m_ui16TagID, m_strColValue);
                                        }
                                    }
                                    catch (Exception Ex)
                                    {
                                        if (Ex.Message.Contains("Item has already been added"))
                                        {
                                            if (p_objTable.m_hshAllColumns.ContainsKey((int)objTaggedArray[iIndex].m_ui16TagID))
                                            {
                                                try
                                                {
                                                    EdbColumn altObjCol = (EdbColumn)m_hshAllColumns[(int)objTaggedArray[iIndex].m_ui16TagID];
                                                    p_hshOrgTable.Add((int)objTaggedArray[iIndex].m_ui16TagID, GetColumnValue(btEncTaggedDataRawValue, altObjCol.m_strColType, blnIsMultiValue));
                                                }
                                                catch (Exception Ex1)
                                                {
                                                    ObjectHolder.m_objLogFile.Error(Ex1.Message);
                                                    ObjectHolder.m_objLogFile.Error(Ex1.StackTrace);
                                                }
                                            }
                                        }
                                        else
                                        {
                                            ObjectHolder.m_objLogFile.Info(Ex.Message);
                                            ObjectHolder.m_objLogFile.Info(Ex.StackTrace.ToString());
                                        }
                                    }
                                }
                            }
                            else
                            {
                                try
                                {
                                    // Exchange 2010 column MS8003 uses getExchange2010Categories;
                                    // other columns use GetColumnValue.
                                    if (m_appVariables.m_formatVersion == FormatVersion.EXCHANGE2010.GetHashCode() && objCol.m_strColName.ToUpper() == "MS8003")
                                    {
                                        m_strColValue = getExchange2010Categories(btEncTaggedDataRawValue);
                                    }
                                    else
                                    {
                                        m_strColValue = GetColumnValue(btEncTaggedDataRawValue, objCol.m_strColType, blnIsMultiValue);
                                    }

                                    // Out-of-order entries are decoded with m_hshAllColumns' type
                                    // into p_hshOrgTable; a missing column or a duplicate key
                                    // there is logged and the entry dropped.
                                    if (blnCorruptData)
                                    {
                                        try
                                        {
                                            EdbColumn altObjCol = (EdbColumn)m_hshAllColumns[(int)objTaggedArray[iIndex].m_ui16TagID];
                                            p_hshOrgTable.Add((int)objTaggedArray[iIndex].m_ui16TagID, GetColumnValue(btEncTaggedDataRawValue, altObjCol.m_strColType, blnIsMultiValue));
                                        }
                                        catch (Exception Ex1)
                                        {
                                            ObjectHolder.m_objLogFile.Error(Ex1.Message);
                                            ObjectHolder.m_objLogFile.Error(Ex1.StackTrace);
                                        }
                                    }
                                    else
                                    {
                                        //---this condition is added to skip the duplicate item exception which may occur when scattered record has same column ID as base record is already been copied-------
                                        if (!m_objHshTaggedCol.ContainsKey((int)objTaggedArray[iIndex].m_ui16TagID))
                                            m_objHshTaggedCol.Add((int)objTaggedArray[iIndex].m_ui16TagID, m_strColValue);
                                    }
                                }
                                catch (Exception Ex)
                                {
                                    // Failures whose message is not a duplicate-key message are
                                    // dropped without logging.
                                    if (Ex.Message.Contains("Item has already been added"))
                                    {
                                        if (m_hshAllColumns.ContainsKey((int)objTaggedArray[iIndex].m_ui16TagID))
                                        {
                                            try
                                            {
                                                EdbColumn altObjCol = (EdbColumn)m_hshAllColumns[(int)objTaggedArray[iIndex].m_ui16TagID];
                                                p_hshOrgTable.Add((int)objTaggedArray[iIndex].m_ui16TagID, GetColumnValue(btEncTaggedDataRawValue, altObjCol.m_strColType, blnIsMultiValue));
                                            }
                                            catch (Exception Ex1)
                                            {
                                                ObjectHolder.m_objLogFile.Info(Ex1.Message);
                                                ObjectHolder.m_objLogFile.Info(Ex1.StackTrace);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            try
                            {
                                // An entry without a flag byte is decoded whole as a single value.
                                m_strColValue = GetColumnValue(btTaggedCol, objCol.m_strColType, false);
                                // Out-of-order entries go to p_hshOrgTable; otherwise the value is
                                // stored only if its tag ID is not already in the table.
                                if (blnCorruptData)
                                {
                                    try
                                    {
                                        EdbColumn altObjCol = (EdbColumn)m_hshAllColumns[(int)objTaggedArray[iIndex].m_ui16TagID];
                                        p_hshOrgTable.Add((int)objTaggedArray[iIndex].m_ui16TagID, GetColumnValue(btTaggedCol, altObjCol.m_strColType, false));
                                    }
                                    catch (Exception Ex)
                                    {
                                        ObjectHolder.m_objLogFile.Error(Ex.Message);
                                        ObjectHolder.m_objLogFile.Error(Ex.StackTrace);
                                    }
                                }
                                else
                                {
                                    //---this condition is added to skip the duplicate item exception which may occur when scattered record has same column ID as base record is already been copied-------
                                    if (!m_objHshTaggedCol.ContainsKey((int)objTaggedArray[iIndex].m_ui16TagID))
                                        m_objHshTaggedCol.Add((int)objTaggedArray[iIndex].m_ui16TagID, m_strColValue);
                                }
                            }
                            catch (Exception Ex)
                            {
                                // A duplicate-key failure is retried into p_hshOrgTable when
                                // m_hshAllColumns knows the ID; others are dropped.
                                if (Ex.Message.Contains("Item has already been added"))
                                {
                                    if (m_hshAllColumns.ContainsKey((int)objTaggedArray[iIndex].m_ui16TagID))
                                    {
                                        try
                                        {
                                            EdbColumn altObjCol = (EdbColumn)m_hshAllColumns[(int)objTaggedArray[iIndex].m_ui16TagID];
                                            p_hshOrgTable.Add((int)objTaggedArray[iIndex].m_ui16TagID, GetColumnValue(btTaggedCol, altObjCol.m_strColType, false));
                                        }
                                        catch (Exception Ex1)
                                        {
                                            ObjectHolder.m_objLogFile.Info(Ex1.Message);
                                            ObjectHolder.m_objLogFile.Info(Ex1.StackTrace);
                                        }
                                    }
                                }
                            }
                        }
                    }

                }//--END For_Each_Column Loop
            }
            catch (Exception Ex)
            {
                // Outer failures are logged at Info level and the table built so far is returned.
                ObjectHolder.m_objLogFile.Info(Ex.Message);
                ObjectHolder.m_objLogFile.Info(Ex.StackTrace);
            }
            return m_objHshTaggedCol;
        }

        /// <summary>
        /// Reads the tagged columns of a record taken from database pages into a fresh Hashtable,
        /// following the same directory, sizing, flag-byte and ordering rules as
        /// GetTaggedLogColumnValues. p_i16Size is the stream position where the record ends. Long
        /// values come from GatherLongValueDataArray for binary types, stored as byte arrays, or
        /// from GatherLongValueData for other types, stored as strings; neither gets a file path.
        /// There is no scattered-data step, and the reader passed by ref is left after the last
        /// value read. The result is null only when one of the first two reads fails.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private Hashtable GetTaggedColumnValues(ref BinaryReader p_objBinRead, ref EdbTable p_objTable, ref Hashtable p_hshOrgTable, ref Int16 p_i16Size)
        {
            Hashtable m_objHshTaggedCol = null;
            try
            {
                UInt16 ui16FirstFixedFixedSize = 0;
                UInt16 ui16OffsetStart = 0;
                int iStartPos = 0;
                // Start of the directory; all offsets are relative to it.
                iStartPos = (int)p_objBinRead.BaseStream.Position;
                // First entry's tag ID, read only to reach its offset word.
                ui16FirstFixedFixedSize = p_objBinRead.ReadUInt16();
                ui16OffsetStart = p_objBinRead.ReadUInt16();
                // A new table per call, so nothing is shared with other calls' results.
                m_objHshTaggedCol = new Hashtable();
                // Directory length from the first offset, e.g. 0x8010 masks to 16 bytes, giving
                // four entries.
                ui16OffsetStart &= 0x3FFF;
                int iNoOfEntries = ui16OffsetStart / 4;

                // Back to the directory start for the entry loop.
                p_objBinRead.BaseStream.Seek(p_objBinRead.BaseStream.Position - 4, SeekOrigin.Begin);

                EdbTaggedColumn[] objTaggedArray = new EdbTaggedColumn[iNoOfEntries];

                for (int iIndex = 0; iIndex < iNoOfEntries; iIndex++)
                {

                    // Cancellation check; later slots stay null if it fires.
                    if (m_appVariables.isStopEventRaised)
                    {
                        break;
                    }

                    //--Read Column ID
                    objTaggedArray[iIndex] = new EdbTaggedColumn();
                    // Tag ID and offset word; bit 0x4000 marks a leading flag byte.
                    objTaggedArray[iIndex].m_ui16TagID = p_objBinRead.ReadUInt16();
                    objTaggedArray[iIndex].m_ui16Offset = p_objBinRead.ReadUInt16();
                    //--Check new flag
                    if ((UInt16)(objTaggedArray[iIndex].m_ui16Offset & 0x4000) == 0x4000)
                        objTaggedArray[iIndex].m_blTagFlgPresent = true;

                    // Top two bits are cleared for page sizes other than 16384 and 32768.
                    if (m_appVariables.m_intPageSize != 16384 && m_appVariables.m_intPageSize != 32768)
                        objTaggedArray[iIndex].m_ui16Offset = (UInt16)(objTaggedArray[iIndex].m_ui16Offset & 0x3FFF);
                }
                int iStartOfDataPos = (int)p_objBinRead.BaseStream.Position;

                int iSize = 0;
                string m_strColValue = "";
                byte[] m_btVarColValueBytes;
                // Highest tag ID so far, and a flag that stays set once IDs go out of order.
                UInt16 iPrevColID = 0;
                bool blnCorruptData = false;
                for (int iIndex = 0; iIndex < iNoOfEntries; iIndex++)
                {
                    if (m_appVariables.isStopEventRaised)
                    {
                        break;
                    }

                    // For instance IDs 5, 9, 7 set the flag at 7, sending it and all later entries
                    // to p_hshOrgTable.
                    if (objTaggedArray[iIndex].m_ui16TagID > iPrevColID)
                        iPrevColID = objTaggedArray[iIndex].m_ui16TagID;
                    else if (objTaggedArray[iIndex].m_ui16TagID < iPrevColID)
                        blnCorruptData = true;

                    // Length is the gap to the next offset; the last value ends at p_i16Size, e.g.
                    // 100 - (20 + 60) = 20 bytes.
                    if (iIndex != iNoOfEntries - 1) //calculate size of variable column size
                        iSize = objTaggedArray[iIndex + 1].m_ui16Offset - objTaggedArray[iIndex].m_ui16Offset;
                    else
                        iSize = p_i16Size - (iStartPos + objTaggedArray[iIndex].m_ui16Offset);

                    // A negative length falls back to the rest of the stream.
                    if (iSize < 0)
                        iSize = (int)(p_objBinRead.BaseStream.Length - p_objBinRead.BaseStream.Position);

                    // Read even for unknown tag IDs, keeping later values aligned.
                    byte[] btTaggedCol = p_objBinRead.ReadBytes(iSize);

                    // Only IDs listed in p_objTable.m_hshTaggedColumns are decoded.
                    if (p_objTable.m_hshTaggedColumns.ContainsKey((int)objTaggedArray[iIndex].m_ui16TagID))
                    {
                        EdbColumn objCol = (EdbColumn)p_objTable.m_hshTaggedColumns[(int)objTaggedArray[iIndex].m_ui16TagID];

                        //-----if record-data flag present or new column flag present
                        if (objTaggedArray[iIndex].m_blTagFlgPresent || m_appVariables.m_intPageSize == 32768)
                        {
                            // Flag byte when flagged or on 32768-byte pages; an empty value is
                            // skipped.
                            if (btTaggedCol.Length > 0)
                                objTaggedArray[iIndex].m_intTagFlagId = btTaggedCol[0];
                            else
                                continue;
                            byte[] btEncTaggedDataRawValue = new byte[btTaggedCol.Length - 1];
                            try
                            {
                                Array.Copy(btTaggedCol, 1, btEncTaggedDataRawValue, 0, btTaggedCol.Length - 1);
                            }
                            catch (Exception) { }

                            bool blnIsMultiValue = false;

                            // The flag byte is left in the shared m_iColumnFlagId field.
                            m_iColumnFlagId = objTaggedArray[iIndex].m_intTagFlagId;

                            // Bit 0x0002 selects multi-value decoding.
                            if ((objTaggedArray[iIndex].m_intTagFlagId & 0x0002) == 0x0002)
                            {
                                blnIsMultiValue = true;
                            }

                            // Bit 0x0004 marks a long value located by the UInt32 in its first
                            // four bytes; fewer bytes make BitConverter throw, and the outer catch
                            // ends the loop.
                            if ((objTaggedArray[iIndex].m_intTagFlagId & 0x0004) == 0x0004) //--Long data
                            {
                                UInt32 pagenumber = BitConverter.ToUInt32(btEncTaggedDataRawValue, 0);

                                // Binary types are stored straight away as byte arrays, even for
                                // out-of-order records, and leave m_strColValue empty so the block
                                // below skips them. Other types get their text from
                                // GatherLongValueData.
                                if (objCol.m_strColType == "JET_coltypLongBinary" || objCol.m_strColType == "JET_coltypBinary")
                                {
                                    m_strColValue = "";
                                    m_btVarColValueBytes = GatherLongValueDataArray(pagenumber, objCol.m_strColType, blnIsMultiValue, objCol.m_strColName);
                                    m_objHshTaggedCol.Add((int)objTaggedArray[iIndex].m_ui16TagID, m_btVarColValueBytes);
                                }
                                else
                                    m_strColValue = GatherLongValueData(pagenumber,
                                                                        objCol.m_strColType,
                                                                        blnIsMultiValue,
                                                                        objCol.m_strColName);

                                // Only a non-empty string is stored; an empty result from
                                // GatherLongValueData adds nothing for this tag ID.
                                if (m_strColValue != "")
                                {
                                    try
                                    {
                                        // Out-of-order records re-decode the raw value with
                                        // m_hshAllColumns' type and store it in p_hshOrgTable,
                                        // logging any failure.
                                        if (blnCorruptData)
                                        {
                                            try
                                            {
                                                EdbColumn altObjCol = (EdbColumn)m_hshAllColumns[(int)objTaggedArray[iIndex].m_ui16TagID];
                                                p_hshOrgTable.Add((int)objTaggedArray[iIndex].m_ui16TagID, GetColumnValue(btEncTaggedDataRawValue,
                                                                               altObjCol.m_strColType,
                                                                               blnIsMultiValue));
                                            }
                                            catch (Exception Ex)
                                            {
                                                ObjectHolder.m_objLogFile.Error(Ex.Message);
                                                ObjectHolder.m_objLogFile.Error(Ex.StackTrace);
                                            }
                                        }
                                        else
                                            m_objHshTaggedCol.Add((int)objTaggedArray[iIndex].m_ui16TagID, m_strColValue);
                                    }
                                    catch (Exception Ex)
                                    {
                                        // A duplicate is retried into p_hshOrgTable when
                                        // p_objTable.m_hshAllColumns has the ID, using the type
                                        // from this instance's m_hshAllColumns; other failures are
                                        // logged at Info level.
                                        if (Ex.Message.Contains("Item has already been added"))
                                        {
                                            if (p_objTable.m_hshAllColumns.ContainsKey((int)objTaggedArray[iIndex].m_ui16TagID))
                                            {
                                                try
                                                {
                                                    EdbColumn altObjCol = (EdbColumn)m_hshAllColumns[(int)objTaggedArray[iIndex].m_ui16TagID];
                                                    p_hshOrgTable.Add((int)objTaggedArray[iIndex].m_ui16TagID, GetColumnValue(btEncTaggedDataRawValue,
                                                                                   altObjCol.m_strColType,
                                                                                   blnIsMultiValue));
                                                }
                                                catch (Exception Ex1)
                                                {
                                                    ObjectHolder.m_objLogFile.Error(Ex1.Message);
                                                    ObjectHolder.m_objLogFile.Error(Ex1.StackTrace);
                                                }
                                            }
                                        }
                                        else
                                        {
                                            ObjectHolder.m_objLogFile.Info(Ex.Message);
                                            ObjectHolder.m_objLogFile.Info(Ex.StackTrace.ToString());
                                        }
                                    }
                                }
                            }
                            else
                            {
                                try
                                {
                                    // Exchange 2010 column MS8003 is decoded by
                                    // getExchange2010Categories, every other column by
                                    // GetColumnValue.
                                    if (m_appVariables.m_formatVersion == FormatVersion.EXCHANGE2010.GetHashCode() && objCol.m_strColName.ToUpper() == "MS8003")
                                    {
                                        m_strColValue = getExchange2010Categories(btEncTaggedDataRawValue);
                                    }
                                    else
                                    {
                                        m_strColValue = GetColumnValue(btEncTaggedDataRawValue, objCol.m_strColType, blnIsMultiValue);
                                    }

                                    // Out-of-order values go to p_hshOrgTable with the alternative
                                    // column type.
                                    if (blnCorruptData)
                                    {
                                        try
                                        {
                                            EdbColumn altObjCol = (EdbColumn)m_hshAllColumns[(int)objTaggedArray[iIndex].m_ui16TagID];
                                            p_hshOrgTable.Add((int)objTaggedArray[iIndex].m_ui16TagID, GetColumnValue(btEncTaggedDataRawValue,
                                                                           altObjCol.m_strColType,
                                                                           blnIsMultiValue));
                                        }
                                        catch (Exception Ex)
                                        {
                                            ObjectHolder.m_objLogFile.Error(Ex.Message);
                                            ObjectHolder.m_objLogFile.Error(Ex.StackTrace);
                                        }
                                    }
                                    else
                                        m_objHshTaggedCol.Add((int)objTaggedArray[iIndex].m_ui16TagID, m_strColValue);
                                }
                                catch (Exception Ex)
                                {
                                    // A duplicate is retried into p_hshOrgTable; other failures
                                    // here are dropped without logging.
                                    if (Ex.Message.Contains("Item has already been added"))
                                    {
                                        if (m_hshAllColumns.ContainsKey((int)objTaggedArray[iIndex].m_ui16TagID))
                                        {
                                            try
                                            {
                                                EdbColumn altObjCol = (EdbColumn)m_hshAllColumns[(int)objTaggedArray[iIndex].m_ui16TagID];
                                                p_hshOrgTable.Add((int)objTaggedArray[iIndex].m_ui16TagID, GetColumnValue(btEncTaggedDataRawValue,
                                                                               altObjCol.m_strColType,
                                                                               blnIsMultiValue));
                                            }
                                            catch (Exception Ex1)
                                            {
                                                ObjectHolder.m_objLogFile.Info(Ex1.Message);
                                                ObjectHolder.m_objLogFile.Info(Ex1.StackTrace);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            try
                            {
                                // Unflagged values are decoded whole, with multi-value off.
                                m_strColValue = GetColumnValue(btTaggedCol,
                                                                    objCol.m_strColType,
                                                                    false);
                                // Out-of-order records route this value to p_hshOrgTable too.
                                if (blnCorruptData)
                                {
                                    try
                                    {
                                        EdbColumn altObjCol = (EdbColumn)m_hshAllColumns[(int)objTaggedArray[iIndex].m_ui16TagID];
                                        p_hshOrgTable.Add((int)objTaggedArray[iIndex].m_ui16TagID, GetColumnValue(btTaggedCol,
                                                                       altObjCol.m_strColType,
                                                                       false));
                                    }
                                    catch (Exception Ex)
                                    {
                                        ObjectHolder.m_objLogFile.Error(Ex.Message);
                                        ObjectHolder.m_objLogFile.Error(Ex.StackTrace);
                                    }
                                }
                                else
                                    m_objHshTaggedCol.Add((int)objTaggedArray[iIndex].m_ui16TagID, m_strColValue);
                            }
                            catch (Exception Ex)
                            {
                                // A duplicate-key failure is retried into p_hshOrgTable when
                                // m_hshAllColumns has the ID; anything else is dropped.
                                if (Ex.Message.Contains("Item has already been added"))
                                {
                                    if (m_hshAllColumns.ContainsKey((int)objTaggedArray[iIndex].m_ui16TagID))
                                    {
                                        try
                                        {
                                            EdbColumn altObjCol = (EdbColumn)m_hshAllColumns[(int)objTaggedArray[iIndex].m_ui16TagID];
                                            p_hshOrgTable.Add((int)objTaggedArray[iIndex].m_ui16TagID, GetColumnValue(btTaggedCol,
                                                                           altObjCol.m_strColType,
                                                                           false));
                                        }
                                        catch (Exception Ex1)
                                        {
                                            ObjectHolder.m_objLogFile.Info(Ex1.Message);
                                            ObjectHolder.m_objLogFile.Info(Ex1.StackTrace);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }//--END For_Each_Column Loop
            }
            catch (Exception Ex)
            {
                // Outer failures are logged at Info level and the partly filled table is returned.
                ObjectHolder.m_objLogFile.Info(Ex.Message);
                ObjectHolder.m_objLogFile.Info(Ex.StackTrace);
            }
            return m_objHshTaggedCol;
        }

    }
}
