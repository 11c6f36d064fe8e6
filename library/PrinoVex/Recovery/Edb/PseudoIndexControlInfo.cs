/*
 * Serializable holder for one view table name, which starts as an empty string.
 */
using System;

namespace PrinoVex.Recovery.Edb
{
    [Serializable]
    public class PseudoIndexControlInfo
    {

        public string m_viewTableName;

        public PseudoIndexControlInfo()
        {
            m_viewTableName = string.Empty;
        }
    }
}
