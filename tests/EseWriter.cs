/*
 * Builds a small ESE database file, and optionally a transaction log, from tables described in
 * memory, so the tests can read known content back. A test creates tables with Table, declares
 * columns with Column and rows with Add, then calls Write, and WriteLog for the tables it chooses.
 * Both turn rows into bytes through TableRecord, so a row's key and data bytes are the same in the
 * database and in the log. The writer fixes page numbers, object ids and where the catalog goes;
 * the test does not choose them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace EdbEngine.Tests
{
    /// <summary>
    /// Column types as the catalog stores them.
    /// </summary>
    internal static class ColType
    {
        /// <summary>
        /// Only these seven types get their own width or encoding below; any other type number is
        /// written as raw bytes by Encode and, when fixed, takes its declared Length.
        /// </summary>
        internal const int Bit = 1, Long = 4, Currency = 5, Binary = 9, Text = 10, LongBinary = 11, LongText = 12;
    }

    internal class EseColumn
    {
        internal int Id;
        internal string Name;
        internal int Type;
        /// <summary>
        /// Width in bytes of a fixed column whose type has no built-in width; it is also written
        /// into the column's catalog row as the space field.
        /// </summary>
        internal int Length;
    }

    internal class EseRecord
    {
        /// <summary>
        /// Written after a 16-bit length, so its length is cut to 16 bits; records go to the page
        /// in the order they were added, not sorted by key.
        /// </summary>
        internal byte[] Key;
        /// <summary>
        /// A column with no entry here reads as null, the same as an explicit null, and a tagged
        /// column with a null value is left out of the record.
        /// </summary>
        internal Dictionary<string, object> Values = new Dictionary<string, object>();
    }

    internal class EseTable
    {
        internal string Name;
        internal int ObjId;
        internal int RootPage;
        internal List<EseColumn> Columns = new List<EseColumn>();
        internal List<EseRecord> Records = new List<EseRecord>();

        /// <summary>Columns 1-127 are fixed, 128-255 variable, 256 and up tagged.</summary>
        internal EseTable Column(int p_iId, string p_strName, int p_iType, int p_iLength = 0)
        {
            Columns.Add(new EseColumn { Id = p_iId, Name = p_strName, Type = p_iType, Length = p_iLength });
            return this;
        }

        /// <summary>
        /// Takes alternating names and values, e.g. Add(key, "Subject", "Hi", "Size", 42); a
        /// repeated name keeps its last value, and an odd count of arguments throws at the final
        /// name.
        /// </summary>
        internal EseRecord Add(byte[] p_btKey, params object[] p_arrNameValue)
        {
            EseRecord objRecord = new EseRecord { Key = p_btKey };
            for (int i = 0; i < p_arrNameValue.Length; i += 2)
                objRecord.Values[(string)p_arrNameValue[i]] = p_arrNameValue[i + 1];
            Records.Add(objRecord);
            return objRecord;
        }
    }

    /// <summary>
    /// Writes an ESE database in the layout the reader parses: the header and its shadow copy,
    /// the catalog at page 24 (and a copy at page 4), and each table as a one-page leaf tree.
    /// Text is UTF-16LE, binary ids are raw bytes, dates are FILETIME numbers.
    /// </summary>
    internal class EseWriter
    {
        private readonly int m_iVersion;
        private readonly int m_iPageSize;
        private readonly int m_iHeaderSize;
        internal readonly List<EseTable> Tables = new List<EseTable>();

        internal EseWriter(int p_iVersion, int p_iPageSize)
        {
            m_iVersion = p_iVersion;
            m_iPageSize = p_iPageSize;
            // The page header is 80 bytes on 32 KB pages and 40 on any other size; record bodies
            // start right after it.
            m_iHeaderSize = p_iPageSize == 32768 ? 80 : 40;
        }

        internal EseTable Table(string p_strName)
        {
            // Object ids run 100, 101, … and root pages 30, 31, … in creation order, so they never
            // meet the catalog's pages 4 and 24 or the object ids 2 and 3 those pages carry.
            EseTable objTable = new EseTable { Name = p_strName, ObjId = 100 + Tables.Count, RootPage = 30 + Tables.Count };
            Tables.Add(objTable);
            return objTable;
        }

        internal void Write(string p_strPath)
        {
            // Page n starts at (n + 1) page sizes, after the header and its shadow copy, so the
            // file needs the last page plus two; e.g. with 8192-byte pages and tables at 30 and 31
            // the file is 33 × 8192 = 270336 bytes. With no tables the catalog page 24 is the
            // last.
            int iLastPage = Tables.Count == 0 ? 24 : Tables.Max(t => t.RootPage);
            byte[] btFile = new byte[(iLastPage + 2) * m_iPageSize];
            WriteHeader(btFile, 0);
            WriteHeader(btFile, m_iPageSize);
            List<byte[]> lstCatalog = new List<byte[]>();
            foreach (EseTable objTable in Tables)
            {
                // Each table gives one catalog row of type 1 carrying its root page, then one row
                // of type 2 per column carrying its type and Length; all rows must fit in one page
                // or WritePage throws.
                lstCatalog.Add(CatalogRecord(objTable.ObjId, 1, objTable.ObjId, objTable.RootPage, 0, objTable.Name));
                foreach (EseColumn objColumn in objTable.Columns)
                    lstCatalog.Add(CatalogRecord(objTable.ObjId, 2, objColumn.Id, objColumn.Type, objColumn.Length, objColumn.Name));
            }
            WritePage(btFile, 24, 3, lstCatalog);
            WritePage(btFile, 4, 2, lstCatalog);
            foreach (EseTable objTable in Tables)
                WritePage(btFile, objTable.RootPage, objTable.ObjId, objTable.Records.Select(r => TableRecord(objTable, r)).ToList());
            File.WriteAllBytes(p_strPath, btFile);
        }

        /// <summary>
        /// Writes the records of the chosen tables into a transaction-log file as the log readers
        /// find them: a page number, a key of the entry, filler, the table's marker (root page and
        /// table id), the two parts of the key length, the data size, the key and the record's
        /// data part.
        /// </summary>
        internal void WriteLog(string p_strPath, Func<EseTable, bool> p_objChoose)
        {
            MemoryStream objStream = new MemoryStream();
            BinaryWriter objWriter = new BinaryWriter(objStream);
            // 64 zero bytes, then one entry per record; each entry's counter is one above the
            // last, starting just above a fixed base, so no two entries share it.
            objWriter.Write(new byte[64]);
            long lngEntry = 0x4C4F4700000000;
            foreach (EseTable objTable in Tables.Where(p_objChoose))
                foreach (EseRecord objRecord in objTable.Records)
                {
                    byte[] btRecord = TableRecord(objTable, objRecord);
                    // The fixed part of an entry is 46 bytes: root page and counter (4 and 8), 20
                    // zero bytes, root page again and object id (4 each), then key length, a zero
                    // word and data size (2 each).
                    objWriter.Write(objTable.RootPage);
                    objWriter.Write(++lngEntry);
                    objWriter.Write(new byte[20]);
                    objWriter.Write(objTable.RootPage);
                    objWriter.Write(objTable.ObjId);
                    objWriter.Write((short)objRecord.Key.Length);
                    objWriter.Write((short)0);
                    // TableRecord gives the 2-byte key length, the key, then the data part, so the
                    // data size is the total less both; e.g. a 10-byte key in a 40-byte record
                    // gives 28.
                    objWriter.Write((short)(btRecord.Length - 2 - objRecord.Key.Length));
                    // Skips only the length prefix, so the key and then the data part follow the
                    // fixed part back to back.
                    objWriter.Write(btRecord, 2, btRecord.Length - 2);
                }
            File.WriteAllBytes(p_strPath, objStream.ToArray());
        }

        private void WriteHeader(byte[] p_btFile, int p_iOffset)
        {
            // Only three fields are set: the constant 0x89ABCDEF at offset 4, the version at 232
            // and the page size at 236; the rest of the header stays zero.
            BitConverter.GetBytes(0x89ABCDEF).CopyTo(p_btFile, p_iOffset + 4);
            BitConverter.GetBytes(m_iVersion).CopyTo(p_btFile, p_iOffset + 232);
            BitConverter.GetBytes(m_iPageSize).CopyTo(p_btFile, p_iOffset + 236);
        }

        /// <summary>
        /// A root leaf page (flags 0x0803) with an empty tag 0 and one tag per record.
        /// </summary>
        private void WritePage(byte[] p_btFile, int p_iPage, int p_iObjId, List<byte[]> p_lstRecords)
        {
            // The object id goes at +24, the tag count (records plus the empty tag 0) at +34 and
            // the flags at +36, written as four bytes.
            int iStart = (p_iPage + 1) * m_iPageSize;
            int iBody = iStart + m_iHeaderSize, iBodySize = m_iPageSize - m_iHeaderSize;
            BitConverter.GetBytes(p_iObjId).CopyTo(p_btFile, iStart + 24);
            BitConverter.GetBytes((ushort)(p_lstRecords.Count + 1)).CopyTo(p_btFile, iStart + 34);
            BitConverter.GetBytes(0x0803).CopyTo(p_btFile, iStart + 36);
            int iOffset = 0;
            for (int i = 0; i < p_lstRecords.Count; i++)
            {
                byte[] btRecord = p_lstRecords[i];
                // Record bodies grow from the start of the body and the four-byte tags from its
                // end, so this check keeps the bodies clear of all Count + 1 tags; e.g. on
                // 8192-byte pages the body is 8152 bytes and three records may use 8136.
                if (iOffset + btRecord.Length > iBodySize - 4 * (p_lstRecords.Count + 1))
                    throw new InvalidOperationException("Records do not fit in page " + p_iPage);
                btRecord.CopyTo(p_btFile, iBody + iOffset);
                // Record i's tag sits i + 2 slots from the end, which leaves the last slot zero as
                // tag 0; each tag holds the size and then the offset from the body start, both
                // 16-bit.
                int iTag = iBody + iBodySize - 4 * (i + 2);
                BitConverter.GetBytes((ushort)btRecord.Length).CopyTo(p_btFile, iTag);
                BitConverter.GetBytes((ushort)iOffset).CopyTo(p_btFile, iTag + 2);
                iOffset += btRecord.Length;
            }
        }

        private static byte[] CatalogRecord(int p_iObjId, short p_sType, int p_iId, int p_iColtypOrPage, int p_iSpace, string p_strName)
        {
            MemoryStream objStream = new MemoryStream();
            BinaryWriter objWriter = new BinaryWriter(objStream);
            // The 10-byte key is object id, row type and id. The data part declares fixed columns
            // 1 to 7 and one variable column (128), with variable offsets at 31 = 4 header bytes +
            // 26 bytes of fixed values + a 1-byte null bitmap.
            objWriter.Write((ushort)10);
            objWriter.Write(p_iObjId);
            objWriter.Write(p_sType);
            objWriter.Write(p_iId);
            objWriter.Write((byte)7);
            objWriter.Write((byte)128);
            objWriter.Write((ushort)31);
            objWriter.Write(p_iObjId);
            objWriter.Write(p_sType);
            objWriter.Write(p_iId);
            objWriter.Write(p_iColtypOrPage);
            objWriter.Write(p_iSpace);
            objWriter.Write(0);
            objWriter.Write(0);
            // The zero byte is the null bitmap; then comes the one variable offset, which is where
            // the name ends, and the name in ASCII, one byte per character.
            objWriter.Write((byte)0);
            objWriter.Write((ushort)p_strName.Length);
            objWriter.Write(Encoding.ASCII.GetBytes(p_strName));
            return objStream.ToArray();
        }

        /// <summary>
        /// Key, then the data part: last fixed id, last variable id, the offset of the variable
        /// offsets, the fixed values, a null bitmap, the variable offsets and values, and the
        /// tagged entries (id, offset) with their values.
        /// </summary>
        private byte[] TableRecord(EseTable p_objTable, EseRecord p_objRecord)
        {
            List<EseColumn> lstFixed = p_objTable.Columns.Where(c => c.Id < 128).OrderBy(c => c.Id).ToList();
            List<EseColumn> lstVar = p_objTable.Columns.Where(c => c.Id >= 128 && c.Id < 256).OrderBy(c => c.Id).ToList();
            // Tagged columns whose value is missing or null are left out entirely, with no entry
            // in the tag list.
            List<EseColumn> lstTagged = p_objTable.Columns.Where(c => c.Id >= 256 && p_objRecord.Values.ContainsKey(c.Name) && null != p_objRecord.Values[c.Name]).OrderBy(c => c.Id).ToList();
            MemoryStream objStream = new MemoryStream();
            BinaryWriter objWriter = new BinaryWriter(objStream);
            objWriter.Write((ushort)p_objRecord.Key.Length);
            objWriter.Write(p_objRecord.Key);
            int iData = (int)objStream.Position;
            int iFixedSize = lstFixed.Sum(c => FixedWidth(c));
            int iBitmap = (lstFixed.Count + 7) / 8;
            // These counts stand for the last fixed and last variable ids, so they match the
            // columns only when fixed ids run 1, 2, … and variable ids 128, 129, … without gaps.
            objWriter.Write((byte)lstFixed.Count);
            objWriter.Write((byte)(127 + lstVar.Count));
            // Variable offsets start after these 4 bytes, the fixed values and the bitmap; e.g.
            // one Long and one Currency column give 4 + 12 + 1 = 17.
            objWriter.Write((ushort)(4 + iFixedSize + iBitmap));
            foreach (EseColumn objColumn in lstFixed)
            {
                byte[] btValue = Encode(objColumn, Value(p_objRecord, objColumn));
                byte[] btFixed = new byte[FixedWidth(objColumn)];
                // Each value is cut or zero-padded to the column's width; a missing value writes
                // zeros, and the bitmap that follows stays all zero.
                Array.Copy(btValue, btFixed, Math.Min(btValue.Length, btFixed.Length));
                objWriter.Write(btFixed);
            }
            objWriter.Write(new byte[iBitmap]);
            List<byte[]> lstVarValues = lstVar.Select(c => Value(p_objRecord, c) == null ? null : Encode(c, Value(p_objRecord, c))).ToList();
            int iEnd = 0;
            foreach (byte[] btValue in lstVarValues)
            {
                // Each offset is the running end of the values so far; a null adds no bytes and
                // sets bit 0x8000, while an empty string adds none without the bit. E.g. "ab" (4
                // bytes), null, then 3 bytes give 4, 0x8004, 7.
                iEnd += btValue == null ? 0 : btValue.Length;
                objWriter.Write((ushort)(btValue == null ? iEnd | 0x8000 : iEnd));
            }
            foreach (byte[] btValue in lstVarValues)
                if (btValue != null)
                    objWriter.Write(btValue);
            if (lstTagged.Count > 0)
            {
                bool bFlagByte = m_iPageSize == 32768;
                List<byte[]> lstTagValues = lstTagged.Select(c => Encode(c, p_objRecord.Values[c.Name])).ToList();
                // Offsets count from the start of the entries, so the first value is at 4 × count;
                // on 32 KB pages a zero flag byte sits before each value and counts in later
                // offsets. E.g. values of 6 and 10 bytes give 8 and 14, or 8 and 15 on 32 KB
                // pages.
                int iOffset = 4 * lstTagged.Count;
                for (int i = 0; i < lstTagged.Count; i++)
                {
                    objWriter.Write((ushort)lstTagged[i].Id);
                    objWriter.Write((ushort)iOffset);
                    iOffset += lstTagValues[i].Length + (bFlagByte ? 1 : 0);
                }
                foreach (byte[] btValue in lstTagValues)
                {
                    if (bFlagByte)
                        objWriter.Write((byte)0);
                    objWriter.Write(btValue);
                }
            }
            return objStream.ToArray();
        }

        private static object Value(EseRecord p_objRecord, EseColumn p_objColumn)
        {
            object objValue;
            return p_objRecord.Values.TryGetValue(p_objColumn.Name, out objValue) ? objValue : null;
        }

        /// <summary>
        /// A fixed column of any other type takes its declared Length, which is 0 unless Column was
        /// given one.
        /// </summary>
        private static int FixedWidth(EseColumn p_objColumn)
        {
            switch (p_objColumn.Type)
            {
                case ColType.Bit: return 1;
                case ColType.Long: return 4;
                case ColType.Currency: return 8;
                default: return p_objColumn.Length;
            }
        }

        /// <summary>
        /// Numbers go through BitConverter in the machine's byte order; Bit needs a bool, text a
        /// string and every other type a byte array, or the cast throws.
        /// </summary>
        private static byte[] Encode(EseColumn p_objColumn, object p_objValue)
        {
            if (p_objValue == null)
                return new byte[0];
            switch (p_objColumn.Type)
            {
                case ColType.Bit: return new[] { (byte)((bool)p_objValue ? 1 : 0) };
                case ColType.Long: return BitConverter.GetBytes(Convert.ToInt32(p_objValue));
                case ColType.Currency: return BitConverter.GetBytes(Convert.ToInt64(p_objValue));
                case ColType.Text:
                case ColType.LongText: return Encoding.Unicode.GetBytes((string)p_objValue);
                default: return (byte[])p_objValue;
            }
        }
    }
}
