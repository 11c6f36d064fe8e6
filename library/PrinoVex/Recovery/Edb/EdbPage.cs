/*
 * Represents one database page as a header of fixed-width fields and a separate body buffer whose
 * size the constructor takes from the caller.
 */
using System;

namespace PrinoVex.Recovery.Edb
{
    /// <summary>
    /// Being a struct, a default EdbPage skips the constructor and leaves pageBody null.
    /// </summary>
    struct EdbPage
    {
        internal EdbPage(int intBodySize)
        {
            pageBody = new byte[intBodySize];
            m_pgHead = new Header();
        }

        internal Header m_pgHead;
        internal byte[] pageBody;

        internal struct Header
        {
            internal int CheckSumPriority;
            internal int PageNumber;
            internal Int64 LastModified;
            internal int PreviousPageNumber;
            internal int NextPageNumber;
            internal int FDPno;
            internal short FreePageSpace;
            internal short PageCommittedSpace;
            internal short MicFree;
            internal short TagMicFree;
            internal int Flags;
        }
    }

}
