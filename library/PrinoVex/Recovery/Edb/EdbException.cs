using System;

namespace PrinoVex.Recovery.Edb
{
    /// <summary>
    /// Marked serializable so a message's details can be written out with the binary or SOAP
    /// formatters; every field must stay serializable too.
    /// </summary>
    [Serializable]
    internal class MsgParam
    {
        internal string strFrom;
        internal bool boolIsPartial;
        internal string strSubject;
        /// <summary>
        /// Starts with empty strings rather than null, so callers can read sender and subject
        /// without null checks.
        /// </summary>
        internal MsgParam()
        {
            strFrom = "";
            strSubject = "";
            boolIsPartial = false;
        }
    }

    /// <summary>
    /// Exception class for EDB file class
    /// </summary>
    class EdbException : Exception
    {
        internal uint m_uintErrorCode;
        internal string m_strErrorMsg;

        //****************************************************************
        // Input:       EDB Exception error code and error message
        // Output:      None
        // Purpose:     Class constructor to initialize an object
        //
        // Return:      None
        //****************************************************************
        public EdbException(uint p_intErrorCode, string p_strErrorMsg)
            : base(p_strErrorMsg)
        {
            // The message is kept here as well as in the base class, so both hold the same text.
            m_uintErrorCode = p_intErrorCode;
            m_strErrorMsg = p_strErrorMsg;
        }
    }
}
