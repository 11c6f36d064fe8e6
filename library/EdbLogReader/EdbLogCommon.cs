/*
 * Static helpers for the log reader. They find the log files beside an EDB file, read raw byte
 * ranges from a file, build and join byte markers, search byte arrays for every occurrence of a
 * pattern, and pull a charset name out of HTML text. Most helpers catch their own exceptions,
 * write them to the shared ObjectHolder logger and return null, zero or an empty value, so callers
 * must check results. A lazily created Hashtable and a plain object are shared with every caller
 * through two static properties.
 */
using System;
using System.Diagnostics;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using PrinoVex.Recovery.Edb;
using EdbEngine;
using log4net;
using System.Data.SqlTypes;
using System.IO;
using System.Runtime.CompilerServices;

namespace EdbLogReader
{
    internal class EdbLogCommon
    {
        /// <summary>
        /// Backing store for HashtableInstance; it stays null until the first read.
        /// </summary>
        static Hashtable m_hshTaggedColumnsForLog;
        /// <summary>
        /// Compares the two arrays as ASCII-decoded text rather than byte by byte; a null argument
        /// throws from the encoder.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool Compare(byte[] b1, byte[] b2)
        {
            return Encoding.ASCII.GetString(b1) == Encoding.ASCII.GetString(b2);
        }
        /// <summary>
        /// Returns the text after the first case-insensitive charset=, cut at a quote when the body
        /// holds a quoted charset, otherwise at a newline, then a semicolon, then a space. For
        /// example, charset=utf-8 followed by a newline gives utf-8. A null body, no match or no
        /// terminator gives an empty string, and any exception is swallowed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static string getCharSet(string p_strHtmlBody)
        {
            string charset = string.Empty;
            string charsetFormat = "charset=";

            try
            {
                if (p_strHtmlBody != null)
                {
                    int iFirstIndex = p_strHtmlBody.IndexOf(charsetFormat, StringComparison.OrdinalIgnoreCase);
                    int iSecondIndex = -1;
                    int length = 0;
                    if (iFirstIndex != -1)
                    {
                        iFirstIndex += charsetFormat.Length;
                        // Skips an opening quote so a quoted value starts at its first character.
                        if (iFirstIndex < p_strHtmlBody.Length && p_strHtmlBody[iFirstIndex] == '"')
                            iFirstIndex++;
                        string strCharset = p_strHtmlBody.Substring(iFirstIndex);

                        if (p_strHtmlBody.Contains("charset=\""))
                        {
                            iSecondIndex = p_strHtmlBody.IndexOf("\"", (iFirstIndex + 1));
                        }
                        else
                            iSecondIndex = p_strHtmlBody.IndexOf("\n", (iFirstIndex + 1));

                        if (iSecondIndex == -1)
                            iSecondIndex = p_strHtmlBody.IndexOf(";", (iFirstIndex + 1));

                        if (iSecondIndex == -1)
                            iSecondIndex = p_strHtmlBody.IndexOf(" ", (iFirstIndex + 1));

                        if (iSecondIndex != -1 && iSecondIndex > iFirstIndex)
                            length = iSecondIndex - iFirstIndex;

                        if (length > 0)
                            charset = p_strHtmlBody.Substring(iFirstIndex, length);
                    }

                }
            }
            catch (Exception)
            {

            }
            return charset;
        }
        /// <summary>
        /// Lists the files matching E*.log in the EDB file's own directory, not in its subfolders;
        /// an invalid path is logged and returns null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static string[] getAllLogFiles(string p_strEdbFilePath)
        {
            string[] strAllLogFiles = null;
            string directory = string.Empty;

            try
            {
                directory = Path.GetDirectoryName(p_strEdbFilePath);
                strAllLogFiles = Directory.GetFiles(directory, "E*.log", SearchOption.TopDirectoryOnly);
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }

            return strAllLogFiles;
        }
        /// <summary>
        /// Turns each pair of hex digits into one byte, so 0A1F becomes {0x0A, 0x1F}. An odd length
        /// makes the last Substring throw, and a non-hex digit throws from Convert.ToByte; neither
        /// is caught here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static byte[] StringToByteArray(string hex)
        {
            int NumberChars = hex.Length;
            byte[] bytes = new byte[NumberChars / 2];
            for (int i = 0; i < NumberChars; i += 2)
                bytes[i / 2] = Convert.ToByte(hex.Substring(i, 2), 16);
            return bytes;
        }
        /// <summary>
        /// Reads the first two bytes as a signed 16-bit value in machine byte order, so {0x10,
        /// 0x00} gives 16 on a little-endian machine; a null or one-byte array is logged and yields
        /// 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static short ConvertHexToDecimalVal(byte[] p_data)
        {
            short decimalVal = 0;

            try
            {
                decimalVal = BitConverter.ToInt16(p_data, 0);
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return decimalVal;
        }

        /// <summary>
        /// Creates the shared table on first read; assigning null makes the next read create a
        /// fresh, empty table.
        /// </summary>
        public static Hashtable HashtableInstance
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (m_hshTaggedColumnsForLog == null)
                {
                    m_hshTaggedColumnsForLog = new Hashtable();
                }
                return m_hshTaggedColumnsForLog;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                m_hshTaggedColumnsForLog = value;
            }
        }

        static object ReadScatteredData = null;

        /// <summary>
        /// Uses the same lazy pattern: a read never returns null, but after a set to null the next
        /// read hands out a new object, different from the one earlier callers hold.
        /// </summary>
        public static object IsReadData
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (EdbLogCommon.ReadScatteredData == null)
                {
                    EdbLogCommon.ReadScatteredData = new object();
                }
                return EdbLogCommon.ReadScatteredData;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                EdbLogCommon.ReadScatteredData = value;
            }
        }

        /// <summary>
        /// Builds an eight-byte marker with the root number first and the table ID second, each in
        /// machine byte order. Table 5 with root 2 on a little-endian machine gives 02 00 00 00 05
        /// 00 00 00.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static byte[] CreateRecordMarker(Int32 p_iTableID, Int32 p_iTableRootNo)
        {
            byte[] returnBytes = null;
            byte[] byteTableID = null;
            byte[] byteRootNo = null;

            try
            {
                byteTableID = BitConverter.GetBytes(p_iTableID);
                byteRootNo = BitConverter.GetBytes(p_iTableRootNo);
                returnBytes = Combine(byteRootNo, byteTableID);
            }
            catch (Exception ex)
            {
               ObjectHolder.m_objLogFile.Info(ex.Message);
               ObjectHolder.m_objLogFile.Info( ex.StackTrace);   
            }
            return returnBytes;
        }

        /// <summary>
        /// Returns a new array holding first and then second; if either is null, the error is
        /// logged and null is returned.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static byte[] Combine(byte[] first, byte[] second)
        {
            byte[] returnBytes = null;

            try
            {
                returnBytes = new byte[first.Length + second.Length];
                Buffer.BlockCopy(first, 0, returnBytes, 0, first.Length);
                Buffer.BlockCopy(second, 0, returnBytes, first.Length, second.Length);
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return returnBytes;
        }

        /// <summary>
        /// Opens the file on each call, seeks to the offset and reads up to the count. It returns
        /// fewer bytes near the end of the file, an empty array past it, and null if opening or
        /// reading fails. Both the reader and the stream are closed in finally.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static byte[] readData(
                            string p_strFilePath,
                            int p_intStartOffset,
                            int p_intNumBytes)
        {
            FileStream objFileStream = null;
            BinaryReader objBinaryReader = null;
            byte[] returnBytes = null;

            try
            {
                objFileStream = new FileStream(p_strFilePath, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read);
                objBinaryReader = new BinaryReader(objFileStream);
                objFileStream.Position = p_intStartOffset;
                returnBytes = objBinaryReader.ReadBytes(p_intNumBytes);
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            finally
            {
                 if (objBinaryReader != null)
                     objBinaryReader.Close();
                 if (objFileStream != null)
                     objFileStream.Close();
            }
            return returnBytes;
        }

        /// <summary>
        /// Returns a new five-byte array on every call, so a caller may change its copy without
        /// affecting others.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static byte[] HtmlStartData()
        {
            byte[] htmlStartData = { 0x3c, 0x68, 0x74, 0x6D, 0x6C };
            return htmlStartData;
        }

        /// <summary>
        /// Tests the needle at every haystack position and records each start where all bytes
        /// match, overlaps included; needle {1,1} in {1,1,1} gives 0 and 1. The flag is passed by
        /// value and never changes here, so true yields an empty list at once. Unlike Locate, it
        /// returns an empty list, not null, when nothing matches.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal unsafe static List<int> IndexesOf(byte[] Haystack, byte[] Needle, bool p_IsStopScan)
        {
            List<int> lstIndexes = new List<int>();
            fixed (byte* H = Haystack) fixed (byte* N = Needle)
            {
                int index = 0;
                for (byte* hNext = H, hEnd = H + Haystack.LongLength; hNext < hEnd; ++hNext)
                {
                    if (!p_IsStopScan)
                    {
                        bool Found = (hEnd - hNext) >= Needle.LongLength;
                        for (byte* hInc = hNext, nInc = N, nEnd = N + Needle.LongLength;
                                 !p_IsStopScan && Found && nInc < nEnd;
                                 ++nInc, ++hInc)
                            Found = *nInc == *hInc;
                        if (Found)
                            lstIndexes.Add(index);
                    }
                    else
                    {
                        break;
                    }
                    index++;
                }

                return lstIndexes;
            }
        }

        /// <summary>
        /// Returns every start index of candidate in self, overlaps included. It returns null when
        /// an argument is null or empty, when the candidate is longer than self, when nothing
        /// matches, or when the flag is true.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static List<int> Locate(byte[] self, byte[] candidate, bool p_IsStopScan)
        {
            if (IsEmptyLocate(self, candidate))
                return null;
            List<int> lstMachtes = new List<int>();
            for (int i = 0; i < self.Length; i++)
            {
                if (!p_IsStopScan)
                {
                    if (!IsMatch(self, i, candidate, p_IsStopScan))
                        continue;
                    lstMachtes.Add(i);
                }
                else
                {
                    break;
                }
            }

            return lstMachtes.Count == 0 ? null : lstMachtes;
        }

        /// <summary>
        /// Rejects positions too close to the end before comparing, which keeps array reads in
        /// bounds; a true flag makes any non-empty candidate fail.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static bool IsMatch(byte[] array, int position, byte[] candidate, bool p_IsStopScan)
        {
            if (candidate.Length > (array.Length - position))
                return false;

            for (int i = 0; i < candidate.Length; i++)
            {
                if (!p_IsStopScan)
                {
                    if (array[position + i] != candidate[i])
                        return false;
                }
                else
                    return false;
            }

            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static bool IsEmptyLocate(byte[] array, byte[] candidate)
        {
            return array == null
                || candidate == null
                || array.Length == 0
                || candidate.Length == 0
                || candidate.Length > array.Length;
        }

        /// <summary>
        /// Shared static value that is not readonly, so an assignment anywhere changes it for every
        /// user of this class.
        /// </summary>
        internal static DateTime DefaultDate = new DateTime(1756, 01, 01);
    }
}
