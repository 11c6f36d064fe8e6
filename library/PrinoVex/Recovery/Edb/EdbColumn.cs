/*
 * A serializable record of one table column's layout and type details, filled in by other code
 * through its internal fields. The constructor zeroes the numeric fields and clears the tagged and
 * variable flags, leaving the strings null.
 */
using System;

namespace PrinoVex.Recovery.Edb
{
    [Serializable()]
    internal class EdbColumn
    {
        internal string m_strColName;
        internal string m_strColType;
        internal string m_strDefualt;
        internal int m_i32ColOrder;
        internal int m_i32RecordOffset;
        internal int m_i32Length;
        internal int m_i32Flag;
        internal bool m_blIsTagged;
        internal bool m_blIsVariable;
        internal int m_intTypeId;
        internal int m_intLocale;
        internal EdbColumn()
        {
            m_i32ColOrder = 0;
            m_i32RecordOffset = 0;
            m_i32Length = 0;
            m_i32Flag = 0;
            m_intLocale = 0;
            m_blIsTagged = false;
            m_blIsVariable = false;
        }
    }
}
