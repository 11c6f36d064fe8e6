/*
 * Holds eight string fields for one view entry, from Id to StartTime; the constructor sets each to
 * an empty string so none starts as null.
 */
using System;

namespace PrinoVex.Recovery.Edb
{
    class ViewTableJournalProperties
    {
        public ViewTableJournalProperties()
        {
            Id = "";
            HasAttachment = "";
            From = "";
            Subject = "";
            Type = "";
            FolderID = "";
            Postedon = "";
            StartTime = "";
        }
        internal string Id;
        internal string HasAttachment;
        internal string From;
        internal string Subject;
        internal string Type;
        internal string FolderID;
        internal string Postedon;
        internal string StartTime;
    }
}
