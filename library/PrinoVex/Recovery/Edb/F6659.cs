using System;
using System.IO;
namespace PrinoVex.Recovery.Edb
{
    //This class will hold the "Fragment Pointer 6659"
    
    class F6659
    {
        //Will hold the total size of all the fragments together
        internal ulong m_ui64TotalSize;
        //will hold number of fragments present
        internal ulong m_ui64FragmentCnt;
        internal ulong m_ui64Unknown; 
        internal F6659Fragment[] strtFragment; 
        
        /// <summary>
        /// Layout is a 24-byte header of three little-endian UInt64 values, then 24 bytes per
        /// fragment. Returns false and logs on any read failure, leaving fields partly set.
        /// </summary>
        private bool GetFragments(ref byte[] p_btFragmentData)
        {
            bool blRetValue = false;
            BinaryReader brObjRdr = null;
            try
            {
                //Step 2 Parse the data with following details
                //i.e
                //1. First 8 bytes as Total Size 
                //2. Next 8 bytes as Fragment Cnt
                //3. Next 8 bytes as Unknown
                //4. For each fragment 8 bytes as Size 
                //   and 8 bytes as Offset
                //   then skip 8 bytes
                brObjRdr = new BinaryReader(new MemoryStream(p_btFragmentData));
                m_ui64TotalSize = brObjRdr.ReadUInt64();
                m_ui64FragmentCnt = brObjRdr.ReadUInt64();
                m_ui64Unknown = brObjRdr.ReadUInt64();
                // Each fragment takes 24 bytes, yet the check divides by 16, so the last
                // fragment's trailing 8-byte skip may run past the end. Seek past the end does not
                // throw; a later ReadUInt64 would.
                if (m_ui64FragmentCnt > (ulong)(brObjRdr.BaseStream.Length - brObjRdr.BaseStream.Position) / 16)
                    throw new InvalidDataException("Fragment count exceeds the available fragment data.");
                // Fragment count is checked against the remaining bytes before allocating, so a
                // corrupt count cannot request a huge array.
                strtFragment = new F6659Fragment[m_ui64FragmentCnt];
                // The cast to int is safe here because the count is already bounded by the buffer
                // length.
                for (int i = 0; i < (int)m_ui64FragmentCnt; i++)
                {
                    strtFragment[i].ui64FragmentSize = brObjRdr.ReadUInt64();
                    strtFragment[i].ui64FragmentOffset = brObjRdr.ReadUInt64();
                    // Skips the third 8-byte field of each fragment entry, which is not kept.
                    brObjRdr.BaseStream.Seek(8, System.IO.SeekOrigin.Current);
                }
                blRetValue = true;
            }
            catch (System.Exception exp)
            {
                // Failures are logged rather than rethrown; callers rely only on the false return.
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.StackTrace.ToString());
            }
            finally
            {
                if (brObjRdr != null)
                {
                    brObjRdr.Close();
                    brObjRdr = null;
                }
            }
            return blRetValue;
        }

        //Will gather the fragments
        internal bool Init(string p_strFragmentPointer, EdbEngine.ApplicationVariables p_objAppVar)
        {
            bool blRetValue = false;
            byte[] btFragmentPointer = null;
            try
            {
                //Step 1 Get input in hex string 
                //and convert the hex string to some bytes 
                btFragmentPointer = p_objAppVar.m_objHelper.HexStringToByteArray(p_strFragmentPointer);
                // A buffer shorter than 24 bytes still reaches GetFragments and fails there with a
                // logged EndOfStreamException.
                if (btFragmentPointer.Length == 0)
                    return false;

                //Step 2 Call GetFragments to extract the struct data
                blRetValue = GetFragments(ref btFragmentPointer);
            }
            catch (System.Exception exp)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.StackTrace);
            }
            return blRetValue;
        }
    }

    /// <summary>
    /// Same layout and parsing as F6659, and it reuses the F6659Fragment element type.
    /// </summary>
    class F3701
    {
        //Will hold the total size of all the fragments together
        internal ulong m_ui64TotalSize;
        //will hold number of fragments present
        internal ulong m_ui64FragmentCnt;
        internal ulong m_ui64Unknown;
        internal F6659Fragment[] strtFragment;

        private bool GetFragments(ref byte[] p_btFragmentData)
        {
            bool blRetValue = false;
            BinaryReader brObjRdr = null;
            try
            {
                //Step 2 Parse the data with following details
                //i.e
                //1. First 8 bytes as Total Size 
                //2. Next 8 bytes as Fragment Cnt
                //3. Next 8 bytes as Unknown
                //4. For each fragment 8 bytes as Size 
                //   and 8 bytes as Offset
                //   then skip 8 bytes
                brObjRdr = new BinaryReader(new MemoryStream(p_btFragmentData));
                m_ui64TotalSize = brObjRdr.ReadUInt64();
                m_ui64FragmentCnt = brObjRdr.ReadUInt64();
                m_ui64Unknown = brObjRdr.ReadUInt64();
                
                // Same bound as in F6659: 16 bytes per fragment are counted, although each entry
                // uses 24.
                if (m_ui64FragmentCnt > (ulong)(brObjRdr.BaseStream.Length - brObjRdr.BaseStream.Position) / 16)
                    throw new InvalidDataException("Fragment count exceeds the available fragment data.");
                strtFragment = new F6659Fragment[m_ui64FragmentCnt];
                for (int i = 0; i < (int)m_ui64FragmentCnt; i++)
                {
                    strtFragment[i].ui64FragmentSize = brObjRdr.ReadUInt64();
                    strtFragment[i].ui64FragmentOffset = brObjRdr.ReadUInt64();
                    brObjRdr.BaseStream.Seek(8, System.IO.SeekOrigin.Current);
                }
                blRetValue = true;
            }
            catch (System.Exception exp)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.StackTrace.ToString());
            }
            finally
            {
                if (brObjRdr != null)
                {
                    brObjRdr.Close();
                    brObjRdr = null;
                }
            }
            return blRetValue;
        }

        //Will gather the fragments
        internal bool Init(string p_strFragmentPointer, EdbEngine.ApplicationVariables p_objAppVar)
        {
            bool blRetValue = false;
            byte[] btFragmentPointer = null;
            try
            {
                //Step 1 Get input in hex string 
                //and convert the hex string to some bytes 
                btFragmentPointer = p_objAppVar.m_objHelper.HexStringToByteArray(p_strFragmentPointer);
                if (btFragmentPointer.Length == 0)
                    return false;

                //Step 2 Call GetFragments to extract the struct data
                blRetValue = GetFragments(ref btFragmentPointer);
            }
            catch (System.Exception exp)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.StackTrace);
            }
            return blRetValue;
        }
    }
}
