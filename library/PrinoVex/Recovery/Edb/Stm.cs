/*
 * Rebuilds one contiguous byte array for an item stored as a list of fragments. ExtractEml and
 * ExtractAttachment share one loop. Each fragment's ui64FragmentSize is treated as a running
 * total, so a fragment's byte count is its size minus the previous one. When there is more than
 * one fragment, the last one takes whatever remains of m_ui64TotalSize. GetFragmentData appends
 * each piece, reading from the STM file when it exists and otherwise from the image source through
 * m_appVariables. A failed fragment ends the loop, and the method returns false.
 */
using System;
using log4net;
using System.IO;
using EdbEngine;

namespace PrinoVex.Recovery.Edb
{
    class Stm
    {
        /// <summary>
        /// Must be assigned before GetFragmentData runs without a readable STM path, because it
        /// supplies both the helper and the arguments used to read from the image.
        /// </summary>
        internal static ApplicationVariables m_appVariables = null;
        internal static ILog m_objLogFile = LogManager.GetLogger("");

        #region extract eml
        /// <span class="code-SummaryComment"><summary></span>
        /// Extract the EML byte array
        /// <span class="code-SummaryComment"></summary></span>
        /// <span class="code-SummaryComment"><param name="p_objstring">strt object</param></span>
        /// <span class="code-SummaryComment"><param name="f_btEmlData">Output byte array</param></span>
        /// <span class="code-SummaryComment"><param name="p_strStmPath">STM file path</param></span>
        /// <span class="code-SummaryComment"><returns>true or false returns according to success meed in extracting</returns></span>
        internal static bool ExtractEml(ref F6659 p_objstring, out byte[] f_btEmlData, string p_strStmPath)
        {
            // Holds the result of the last fragment read. With no fragments or a zero total size,
            // it stays false and the output stays null.
            bool bResult = false;
            f_btEmlData = null;
            try
            {
                // The STM path is not checked here, so a missing file sends every fragment to the
                // image-source branch of GetFragmentData.
                if (p_objstring.strtFragment != null &&
                    p_objstring.strtFragment.Length > 0 &&
                    p_objstring.m_ui64TotalSize != 0)
                {
                    ulong prevsize = 0;
                    ulong sizetoread = 0;
                    ulong TotalSize2 = 0;
                    int buffoffset = 0;
                    for (int j = 0; j < p_objstring.strtFragment.Length; j++)
                    {
                        // Example with fragment sizes 100, 250 and 400 and a total of 380. The
                        // first fragment reads 100 (running sum 100). The second reads 150
                        // (running sum 250). The third is last, so it reads 380 - 250 = 130. A
                        // single fragment is not treated as last: it reads its own size and
                        // ignores the total. If the total is below the running sum, the ulong
                        // subtraction wraps, and GetFragmentData rejects the huge size.
                        if (j != 0 && j == p_objstring.strtFragment.Length - 1)
                            sizetoread = (ulong)p_objstring.m_ui64TotalSize - TotalSize2;
                        else
                        {
                            sizetoread = (ulong)p_objstring.strtFragment[j].ui64FragmentSize - prevsize;
                            TotalSize2 += sizetoread;
                        }

                        bResult = GetFragmentData(p_objstring.strtFragment[j].ui64FragmentOffset,
                            sizetoread, ref f_btEmlData, buffoffset, p_strStmPath);

                        buffoffset += (int)sizetoread;
                        prevsize = p_objstring.strtFragment[j].ui64FragmentSize;

                        // Bytes already appended stay in the output array even when a later
                        // fragment fails.
                        if (bResult == false)
                            break;
                    }
                }
            }
            catch (Exception exception)
            {
                ObjectHolder.m_objLogFile.Error(exception.Message);
                ObjectHolder.m_objLogFile.Error(exception.StackTrace);
            }
            finally
            {
            }
            return bResult;
        }//End - ExtractEml
        #endregion extract eml

        #region extract atatchment
        /// <span class="code-SummaryComment"><summary></span>
        /// Extract the Attachment byte array
        /// <span class="code-SummaryComment"></summary></span>
        /// <span class="code-SummaryComment"><param name="p_objstring">strt object</param></span>
        /// <span class="code-SummaryComment"><param name="f_btAttachmentData">Output byte array</param></span>
        /// <span class="code-SummaryComment"><param name="p_strStmPath">STM file path</param></span>
        /// <span class="code-SummaryComment"><returns>true or false returns according to success meed in extracting</returns></span>
        internal static bool ExtractAttachment(ref F3701 p_objstring, out byte[] f_btAttachmentData, string p_strStmPath)
        {
            // Unlike ExtractEml, this reads only from disk. An empty path or a missing file is
            // logged and returns false without trying the image source.
            bool bResult = false;
            BinaryReader binReader = null;
            f_btAttachmentData = null;
            try
            {
                if(!string.IsNullOrEmpty(p_strStmPath) && File.Exists(p_strStmPath))
                {
                    if (p_objstring.strtFragment != null && 
                        p_objstring.strtFragment.Length > 0 &&
                        p_objstring.m_ui64TotalSize!=0)
                    {
                        // FileShare.Read lets GetFragmentData open the same file again for reading
                        // while this reader is still open.
                        binReader = new BinaryReader(new FileStream(p_strStmPath,
                            FileMode.Open, FileAccess.Read, FileShare.Read));

                        ulong prevsize = 0;
                        ulong sizetoread = 0;
                        ulong TotalSize2 = 0;
                        int buffoffset = 0;
                        for (int j = 0; j < p_objstring.strtFragment.Length; j++)
                        {
                            // The sizes are split exactly as in ExtractEml: running differences of
                            // ui64FragmentSize, with the last of several fragments taking the
                            // remainder of m_ui64TotalSize.
                            if (j != 0 &&
                                j == p_objstring.strtFragment.Length - 1)
                            {
                                sizetoread = (ulong)p_objstring.m_ui64TotalSize - TotalSize2;
                            }
                            else
                            {
                                sizetoread = (ulong)p_objstring.strtFragment[j].ui64FragmentSize - prevsize;
                                TotalSize2 += sizetoread;
                            }

                            bResult = GetFragmentData(p_objstring.strtFragment[j].ui64FragmentOffset,
                                sizetoread, ref f_btAttachmentData, buffoffset, p_strStmPath);

                            buffoffset += (int)sizetoread;
                            prevsize = p_objstring.strtFragment[j].ui64FragmentSize;

                            if (bResult == false)
                                break;
                        }
                    }
                    else
                        ObjectHolder.m_objLogFile.Error("Fragment count is 0");
                }
                else
                    ObjectHolder.m_objLogFile.Error("File Does Not exit");
            }
	        catch (Exception exception)
	        {
                ObjectHolder.m_objLogFile.Error(exception.Message);
                ObjectHolder.m_objLogFile.Error(exception.StackTrace);
	        }
            finally
            {
                // Runs on success, failure and exception alike, so the file handle opened above is
                // always released.
                if (binReader != null)
                {
                    binReader.Close();
                    binReader = null;
                }
            }
            return bResult;
        }//End - ExtractAttachment
        #endregion

        /// <summary>
        /// Appends p_ui64Size bytes from p_ui64Offset to p_btData, creating the array when it is
        /// null. It returns true only if the read and the append both finish without an exception.
        /// </summary>
        private static bool GetFragmentData(ulong p_ui64Offset,
            ulong p_ui64Size,
            ref byte[] p_btData,
            int iBufferOffset,
            string p_strStmPath)
        {
            bool bResult = false;
            BinaryReader binReader = null;
            byte[] btTemp2 = null;

            // Arrays are int-indexed and the size is cast to int below, so both the fragment and
            // the grown array must fit. For example, an existing 2,000,000,000 bytes plus a
            // 200,000,000-byte fragment exceeds 2,147,483,647 and is refused before anything is
            // read.
            if (p_ui64Size > int.MaxValue ||
                (p_btData != null && (ulong)p_btData.Length + p_ui64Size > int.MaxValue))
            {
                ObjectHolder.m_objLogFile.Error("Fragment size out of range");
                return bResult;
            }

            try
            {
                if (!string.IsNullOrEmpty(p_strStmPath) && File.Exists(p_strStmPath))
                {
                    binReader = new BinaryReader(new FileStream(p_strStmPath,
                                    FileMode.Open, FileAccess.Read, FileShare.Read));
                    // Testing the offset first keeps the subtraction from wrapping. For example,
                    // with length 1000, offset 900 and size 200, 200 > 100, so the fragment is
                    // refused.
                    ulong ui64StreamLength = (ulong)binReader.BaseStream.Length;
                    if (p_ui64Offset > ui64StreamLength ||
                        p_ui64Size > ui64StreamLength - p_ui64Offset)
                    {
                        ObjectHolder.m_objLogFile.Error("Fragment lies outside of file");
                        return bResult;
                    }
                    binReader.BaseStream.Seek((long)p_ui64Offset, SeekOrigin.Begin);

                    // The bounds check above ensures the file holds the requested bytes, so
                    // ReadBytes is not cut short by end of stream.
                    if (p_btData == null)
                        p_btData = binReader.ReadBytes((int)p_ui64Size);
                    else
                    {
                        int iOldLength = p_btData.Length;
                        // Array.Resize allocates a new array and copies the old bytes each time,
                        // so every appended fragment copies everything gathered so far.
                        Array.Resize(ref p_btData, (p_btData.Length + (int)p_ui64Size));
                        btTemp2 = binReader.ReadBytes((int)p_ui64Size);
                        Array.Copy(btTemp2, 0, p_btData, iOldLength, btTemp2.Length);
                    }
                }
                else
                {
                    // Without a readable file path, the fragment comes from the image source and
                    // is appended to any data gathered earlier; iBufferOffset is unused.
                    m_appVariables.m_objHelper.GetBuffer(out btTemp2, (long)p_ui64Offset, (int)p_ui64Size, m_appVariables);
                    // If GetBuffer returns fewer bytes than requested, the rest of the resized
                    // array stays zero. More bytes than requested makes Array.Copy throw, which is
                    // caught and returns false.
                    if (p_btData == null)
                        p_btData = btTemp2;
                    else
                    {
                        int iOldLength = p_btData.Length;
                        Array.Resize(ref p_btData, (p_btData.Length + (int)p_ui64Size));
                        Array.Copy(btTemp2, 0, p_btData, iOldLength, btTemp2.Length);
                    }
                }
                bResult = true;
            }
            catch (Exception exception)
            {
                ObjectHolder.m_objLogFile.Error(exception.Message);
                ObjectHolder.m_objLogFile.Error(exception.StackTrace);
            }
            finally
            {
                // Also runs after the early return for an out-of-file fragment, so the reader is
                // closed on every path that opened it.
                if (binReader != null)
                {
                    binReader.Close();
                    binReader = null;
                }
                btTemp2 = null;
            }
            return bResult;
        }//End - GetFragmentData

    }
}
