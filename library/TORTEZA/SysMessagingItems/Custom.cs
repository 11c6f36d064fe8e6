/*
 * Holds repeat start dates, repeat end dates and a duration as plain settable properties, and
 * releases the two date strings on Dispose.
 */
using System;
using Logger;


namespace TORTEZA.SysMessagingItems
{
    /// <summary>
    /// The Serializable attribute lets binary serialization write all three backing fields.
    /// </summary>
    [Serializable()]
    public class Custom : IDisposable
    {
        private string m_strRepeatStartDates;
        public string RepeatStartDates { get { return m_strRepeatStartDates; } set { m_strRepeatStartDates = value; } }

        private string m_strRepeatEndDates;
        public string RepeatEndDates { get { return m_strRepeatEndDates; } set { m_strRepeatEndDates = value; } }

        private int m_intDuration;
        public int Duration { get { return m_intDuration; } set { m_intDuration = value; } }

        /// <summary>
        /// NoInlining stops the JIT from inlining Dispose into its callers.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            if (this != null)
            {
                // Only the two strings are cleared; Duration keeps its value after Dispose.
                m_strRepeatStartDates = null;
                m_strRepeatEndDates = null;
            }
        }
    }
}
