using System;
using System.Runtime.CompilerServices;

namespace PrinoVex.Recovery.Edb
{
    /// <summary>
    /// One meeting attendee. AttendeeType holds the numeric values of the AttendeeType enum below.
    /// </summary>
    public struct Attendee
    {
        /// <summary>
        /// Contains Attendee name
        /// </summary>
        public string Name;
        /// <summary>
        /// Contains Attendee Email
        /// </summary>
        public string EmailID;
        /// <summary>
        /// Denotes the type of attendee
        /// 1 - Required
        /// 2- Optional
        /// 3- Resource
        /// </summary>
        public Int16 AttendeeType;
    }
        
    /// <summary>
    /// Must stay in step with the codes documented on Attendee.AttendeeType: 1, 2 and 3.
    /// </summary>
    enum AttendeeType
    {
        Required = 1,
        Optional = 2,
        Resource = 3
    }
}
