/*
 * Records one tagged column's ID and offset, plus a flag ID whose presence a separate boolean
 * marks; the constructor zeroes all four.
 */
namespace PrinoVex.Recovery.Edb
{
    internal class EdbTaggedColumn
    {
        internal EdbTaggedColumn()
        {
            m_ui16TagID = 0;
            m_ui16Offset = 0;
            m_intTagFlagId = 0;
            m_blTagFlgPresent = false;
        }

        internal ushort m_ui16TagID;
        internal ushort m_ui16Offset;
        internal bool m_blTagFlgPresent;
        internal int m_intTagFlagId;
    }

}
