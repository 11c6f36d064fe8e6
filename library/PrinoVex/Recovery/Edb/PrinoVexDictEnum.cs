/*
 * Presents an array of generic dictionaries as one non-generic enumeration of KeyValuePair
 * entries, and clears or removes entries across them. Slots are read in order, and the first null
 * slot ends the array: MoveNext, Reset, Clear and Remove all stop there. MoveNext keeps a slot
 * index and that slot's enumerator, and Reset rewinds both to the first slot. An optional
 * ArrayList array runs parallel by index and is used only by Clear. MoveNext, Reset, Clear and
 * Remove log exceptions instead of throwing them.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace PrinoVex.Recovery.Edb
{
    /// <summary>
    /// Compounded enumerator over an array of dictionaries
    /// </summary>
    [Serializable]
    class PrinoVexDictEnum<TKey, TValue> : System.Collections.IEnumerator
    {
        /// <summary>
        /// Holds the last entry produced by a successful MoveNext. It keeps that value after
        /// MoveNext returns false and is a default pair before the first call.
        /// </summary>
        KeyValuePair<TKey, TValue> m_CurrentElement;
        /// <summary>
        /// Enumerator over the slot at m_iCurrentdict, null until the first MoveNext.
        /// </summary>
        internal System.Collections.Generic.IEnumerator<KeyValuePair<TKey, TValue>> m_IEnum;
        internal System.Collections.Generic.Dictionary<TKey, TValue>[] m_DictArrList;
        internal int m_iCurrentdict;
        /// <summary>
        /// Optional lists paired by index with the dictionaries; only Clear uses them.
        /// </summary>
        internal System.Collections.ArrayList[] m_arlArrayList;

        public PrinoVexDictEnum(System.Collections.Generic.Dictionary<TKey, TValue>[] p_dictArray)
        {
            m_IEnum = null;
            m_DictArrList = null;
            m_arlArrayList = null;
            m_DictArrList = p_dictArray;            
            m_iCurrentdict = 0;     
        }

        public PrinoVexDictEnum(System.Collections.Generic.Dictionary<TKey, TValue>[] p_dictArray, ArrayList[] p_arlLocalkeys)
        {
            m_IEnum = null;
            m_DictArrList = null;
            m_arlArrayList = null;
            m_DictArrList = p_dictArray;
            m_iCurrentdict = 0;
            m_arlArrayList = p_arlLocalkeys;
        }
        

        /// <summary>
        /// Returns the stored pair boxed, so callers cast Current back to KeyValuePair&lt;TKey,
        /// TValue&gt;.
        /// </summary>
        public object Current
        {
            get
            {
                return m_CurrentElement;
            }
        }

        /// <summary>
        /// Steps through the dictionaries in array order. When one is used up it advances past any
        /// empty dictionaries until it finds an entry, reaches a null slot or runs out of slots.
        /// </summary>
        public bool MoveNext()
        {
            bool blEnum = false;
            try
            {
                // The enumerator is created lazily. With an empty array it stays null, the
                // MoveNext call below throws, and the catch turns that into a false result. A null
                // first slot ends the same way.
                if (m_IEnum == null && m_DictArrList.Length > 0)
                    m_IEnum =
                        m_DictArrList[m_iCurrentdict].GetEnumerator();

                blEnum = m_IEnum.MoveNext();

                if (!blEnum)
                {
                    // Example with slots {a}, {}, {b}, null: the first call returns a. The next
                    // skips the empty slot and returns b. The next reaches the null slot and
                    // returns false. Later calls stay false, because only one slot remains from
                    // the current index.
                    while (!blEnum && m_DictArrList.Length - m_iCurrentdict > 1)
                    {
                        m_iCurrentdict++;
                        if (m_DictArrList[m_iCurrentdict] != null)
                        {            
                            m_IEnum = m_DictArrList[m_iCurrentdict].GetEnumerator();
                            blEnum = m_IEnum.MoveNext();
                        }
                        else
                            break;
                    }
                }

                if (blEnum)
                {
                    m_CurrentElement = (KeyValuePair<TKey, TValue>)m_IEnum.Current;
                }
            }
            catch (Exception ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Info(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Info(ex.StackTrace);
            }
            return blEnum;
        }

        public void Reset()
        {
            try
            {
                for (int i = 0; i < m_DictArrList.Length; i++)
                {
                    if (m_DictArrList[i] == null)
                        break;
                    
                    if (m_DictArrList[i].Count > 0 && m_DictArrList[i] != null)
                    {
                        m_IEnum = m_DictArrList[i].GetEnumerator();
                        m_IEnum.Reset();
                    }
                }

                // Only this end state matters to MoveNext: index zero and a fresh enumerator over
                // the first slot, so enumeration restarts from the first entry. When the first
                // slot is null, the enumerator is left as it was.
                m_iCurrentdict = 0;
                if (m_DictArrList.Length > 0 && m_DictArrList[0] != null)
                    m_IEnum = m_DictArrList[0].GetEnumerator();
            }
            catch (Exception ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Info(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Info(ex.StackTrace);
            }
        }

        public void Clear()
        {
            try
            {
                // Empties each dictionary up to the first null slot, along with the list at the
                // same index when the list array reaches that far and holds one. The enumeration
                // position is not reset.
                for (int i = 0; i < m_DictArrList.Length; i++)
                {
                    if (m_DictArrList[i] == null)
                        break;
                    m_DictArrList[i].Clear();
                    if (m_arlArrayList != null && m_arlArrayList.Length > i && m_arlArrayList[i] != null)
                        m_arlArrayList[i].Clear();
                }
            }
            catch (Exception ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Info(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Info(ex.StackTrace);
            }
        }

        public bool Remove(TKey key)
        {
            bool blRemove = false;
            try
            {
                // Removes the key only from the first dictionary in slot order that holds it, so
                // copies in later slots remain. A null key makes Dictionary.Remove throw
                // ArgumentNullException, which is logged and reported as false.
                for (int i = 0; i < m_DictArrList.Length; i++)
                {
                    if (m_DictArrList[i] == null)
                        break;

                    blRemove = m_DictArrList[i].Remove(key);
                    if (blRemove)
                        break;
                }
            }
            catch (Exception ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Info(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                return false;
            }
            return blRemove;
        }
    }//End Class
}//End Namespace
