/*
 * Plain holder for one mail item's properties, mostly strings; only Date, Read and Size are typed,
 * and the class fills or checks nothing itself.
 */
using System;

namespace PrinoVex.Recovery.Edb
{
    class ViewTableMailProperties
    {
        internal string Id;
        internal string From;
        internal string Subject;
        internal string Type;
        internal DateTime Date;
        internal string FolderID;
        internal string HasAttachment;
        internal bool Read;
        internal string Importance;
        internal string FollowUp;
        internal string Sensitivity;
        internal string MessageID;
        internal int Size;
    }
}
