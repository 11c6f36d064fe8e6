using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;

namespace PrinoVex.Recovery.Edb
{
    /// <summary>
    /// One mailbox of a private store, read from a row of the Mailbox table: its id, its name,
    /// its folders and the items of its 2013 message table.
    /// </summary>
    [Serializable()]
    public class EdbMailbox
    {
        private EdbEngine.ApplicationVariables m_appVariables = null;
        public string strMailBoxId = null;
        public string strMailBoxName = null;
        public Hashtable MailBoxFolders = new Hashtable();
        public ArrayList alistSubFolderIds = new ArrayList();
        public DataTable m_dtabItems = null;
        public bool m_isViewTablePopulation = false;
        public Hashtable m_extendedPropertyNameMapping = null;

        public EdbMailbox(EdbEngine.ApplicationVariables p_appVariables)
        {
            m_appVariables = p_appVariables;
        }

        /// <summary>
        /// The mailbox id as the per-mailbox table names of version 17 carry it ("Folders-",
        /// "MsgHeader-", "Body-"): without dashes or braces, in upper case.
        /// </summary>
        public static string GetFormattedId(string p_strId)
        {
            if (string.IsNullOrEmpty(p_strId))
                return p_strId;
            return p_strId.Replace("-", "").Replace("{", "").Replace("}", "").ToUpper();
        }

        /// <summary>
        /// Reads the mailbox's id and display name from a Mailbox table row, under the tag names
        /// (Q6764, S3001) or the named columns (MailboxNumber, DisplayName), and registers the
        /// mailbox under its id. Binary ids become upper-case hex, as folder rows give them.
        /// </summary>
        internal bool SetFields(ref Dictionary<string, ArrayList> p_dictColVal)
        {
            foreach (KeyValuePair<string, ArrayList> objColumn in p_dictColVal)
            {
                if (null == objColumn.Value || 0 == objColumn.Value.Count || null == objColumn.Value[0])
                    continue;
                object objVal = objColumn.Value[0];
                string strVal = objVal is byte[] ? BitConverter.ToString((byte[])objVal).Replace("-", "") : objVal.ToString();
                switch (objColumn.Key)
                {
                    case "Q6764":
                    case "MailboxNumber":
                        strMailBoxId = strVal;
                        break;
                    case "S3001":
                    case "DisplayName":
                        strMailBoxName = strVal.Replace("\0", "");
                        break;
                }
            }
            if (string.IsNullOrEmpty(strMailBoxId))
                return false;
            if (string.IsNullOrEmpty(strMailBoxName))
                strMailBoxName = strMailBoxId + " - Mailbox";
            if (!m_appVariables.hshMailbox.ContainsKey(strMailBoxId))
                m_appVariables.hshMailbox.Add(strMailBoxId, this);
            return true;
        }
    }
}
