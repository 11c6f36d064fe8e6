/*
 * Pairs a column name with its type name as two mutable strings.
 */
using System.Runtime.CompilerServices;

namespace PrinoVex.Recovery.Edb
{
    internal class DTField
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal DTField(
                string p_ColName, 
                string p_ColType)
        {
            // These empty defaults are overwritten at once, so null arguments leave the fields
            // null.
            ColName = string.Empty;
            ColType = string.Empty;
            ColName = p_ColName;
            ColType = p_ColType;
        }
                internal string ColName;
                internal string ColType;
    }
}
