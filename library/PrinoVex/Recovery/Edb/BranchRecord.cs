/*
 * Holds one branch record's parsed fields; it has no logic, so callers fill and read the fields
 * directly.
 */
using System;

namespace PrinoVex.Recovery.Edb
{
    internal class BranchRecord
    {
        internal UInt16 m_ui16CommonPgKeySize;   // unsigned        
        internal UInt16 m_ui16LocalPgKeySz;      // unsigned
        internal string m_strLocalPgKey;
        internal int m_intChildPgNo;          //signed 				
    }
}
