/*
 * Plain data holder for one calendar entry's fields, with no logic, validation or defaults beyond
 * field initial values.
 */
using System;

namespace PrinoVex.Recovery.Edb
{
    class ViewTableCalendarProperties
    {

        internal string Id;
        internal DateTime Date;
        internal string Type;
        internal string FolderId;
        internal string Subject;
        internal DateTime StartTime;
        internal DateTime EndTime;
    }
}
