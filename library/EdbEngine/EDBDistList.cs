/*
 * Holds one distribution-list entry as three strings: a name, an address type and an e-mail
 * address. It is marked serializable, so its private fields travel with it. Code outside this
 * assembly can read the values, but only this assembly can set them.
 */
using System;
using System.Data.SqlTypes;
using System.Runtime.CompilerServices;

namespace EdbEngine
{
    [Serializable]
    class EDBDistList
    {
        #region "CLASS DATA & PROPERTIES"

        private string m_strName;
        private string m_strAddressType;
        private string m_strEmail;

        public string Name
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return m_strName;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                m_strName = value;
            }
        }

        public string AddressType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return m_strAddressType;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                m_strAddressType = value;
            }
        }

        public string Email
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return m_strEmail;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                m_strEmail = value;
            }
        }
        #endregion
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal EDBDistList()
        {
            // Each property starts as an empty string rather than null, so a fresh instance can be
            // read with string methods before any value is assigned.
            Name = "";
            AddressType = "";
            Email = "";
        } 
    }
}
