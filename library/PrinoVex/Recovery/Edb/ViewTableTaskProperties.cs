/*
 * Holds display values for one task row of a view table as plain fields with no logic. These are
 * an identifier, an attachment flag kept as a string, the sender, subject, type, folder
 * identifier, and four dates.
 */
using System;

#region Namespace PrinoVex.Recovery.Edb

namespace PrinoVex.Recovery.Edb
{
    #region ViewTable Task Properties
    /// <span class="code-SummaryComment"><summary></span>
    /// ViewTable Properties
    /// <span class="code-SummaryComment"></summary></span>
    internal class ViewTableTaskProperties
    {
        internal string Id;
        internal string HasAttachment;
        internal string From;
        internal string Subject;
        internal DateTime Date;
        internal DateTime StartDate;
        internal DateTime DueDate;
        internal string Type;
        internal string FolderID;
        internal DateTime Postedon;
    }//End - ViewTableTaskProperties

    #endregion
}//End - Namespace PrinoVex.Recovery.Edb
#endregion
