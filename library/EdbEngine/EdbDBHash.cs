/*
 * Keeps index entries either in memory or in a database, chosen on each call from flags on a
 * shared ApplicationVariables object. DBHash is a Hashtable whose string indexer sends reads
 * through GetObject and writes through addToDB. With persistence and large-file mode both off,
 * entries go into the table itself. When either is on, they are passed to the database manager,
 * and only while an advanced scan is in progress. The other classes are serializable field holders
 * for message offsets, attachment ids and public-folder ids.
 */
using System;

namespace EdbEngine
{
    [Serializable]
    public class DBHash : System.Collections.Hashtable
    {
        bool IsTableCreated;
        public ApplicationVariables m_appVariables;
        private string m_tableName;
        internal int m_intTransactionSize;

        public DBHash()
        {
            IsTableCreated = false;
            m_appVariables = null;
            m_tableName = string.Empty;
            m_intTransactionSize = 0;
        }

        /// <summary>
        /// Deserialization restores the hashtable contents through the base constructor but not
        /// these fields, which fall back to defaults. Until m_appVariables is set again, GetObject
        /// and addToDB can only log a null-reference error and return their default results.
        /// </summary>
        public DBHash(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
            IsTableCreated = false;
            m_appVariables = null;
            m_tableName = string.Empty;
            m_intTransactionSize = 0;
        }

        /// <summary>
        /// m_tableName goes to the database manager with each insert made by addToDB.
        /// p_appVariables supplies every mode flag checked on reads and writes.
        /// </summary>
        public DBHash(ApplicationVariables p_appVariables, string p_tableName)
        {
            IsTableCreated = false;
            m_appVariables = null;
            m_tableName = string.Empty;
            m_intTransactionSize = 0;
            m_appVariables = p_appVariables;
            m_tableName = p_tableName;
        }

        /// <summary>
        /// This string overload sits beside Hashtable's object indexer. The setter writes only when
        /// the key is absent from the in-memory table, so a repeated key keeps its first value. In
        /// persistence or large-file mode addToDB puts nothing in memory, so ContainsKey stays
        /// false for those keys and every set reaches addToDB.
        /// </summary>
        public object this[string key]
        {
            get { return GetObject(key); }
            set
            {
                if (!ContainsKey(key))
                {
                    addToDB(key, value);
                }
            }
        }

        public object GetObject(string key)
        {
            object objReturnObject = null;
            try
            {
                // Once a stop has been raised, every read yields null without touching the table.
                if (m_appVariables.isStopEventRaised)
                    return objReturnObject;

                // In persistence mode lookups are not served from memory and return null. A
                // missing key also gives null rather than an exception.
                if (!m_appVariables.m_blPersist)
                {
                    if(ContainsKey(key))
                        objReturnObject = base[key];
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Info(ex.Message);
                ObjectHolder.m_objLogFile.Info(ex.StackTrace);
            }

            return objReturnObject;
        }
        /// <summary>
        /// To store index in database.
        /// </summary>
        /// <returns>bool</returns>
        public bool addToDB(object key, object value)
        {
            bool blAddToDB = false;

            try
            {
                // Because key is typed object, this assignment binds to Hashtable's own indexer
                // and not the string overload. It therefore stores directly, with no ContainsKey
                // check and no call back into addToDB, and it overwrites an existing key. This
                // branch leaves the result false.
                if (!m_appVariables.m_blPersist && !m_appVariables.m_bIsLargeFile)
                {
                    this[key] = value;
                }
                else if(m_appVariables.m_bIsAdvanceScanInProgress)
                {
                    try
                    {
                        bool blInserted = m_appVariables.dbManager.AddAttachmentNdMessageOfsetToDB(key, value, m_tableName);
                        // The counter and the true result follow any call that returns without
                        // throwing, including one that reports no insert, which is only logged.
                        m_intTransactionSize++;
                        blAddToDB = true;
                        if (!blInserted)
                        {
                            ObjectHolder.m_objLogFile.Info("Error in inserting record :");
                        }
                    }
                    catch (Exception ex)
                    {
                        ObjectHolder.m_objLogFile.Error("insert values");
                        ObjectHolder.m_objLogFile.Error(ex.Message);
                        ObjectHolder.m_objLogFile.Error(ex.StackTrace);
                    }
                }
            }
            catch (Exception ex)
            {
                blAddToDB = false;
                ObjectHolder.m_objLogFile.Debug(ex.Message);
                ObjectHolder.m_objLogFile.Debug(ex.StackTrace);
            }
            return blAddToDB;
        }
    }

    [Serializable]
    public class EdbMessageOffset
    {
        #region Public Members

        public EdbMessageOffset()
        {

        }

        /// <summary>
        /// Copies each argument into the field of the same name without checking any value.
        /// </summary>
        public EdbMessageOffset(int m_PageNo, short m_recOffset, short m_valFlag, short m_recSize, string m_MessageType,
                                    string m_TableName)
        {
            this.m_PageNo = m_PageNo;
            this.m_recOffset = m_recOffset;
            this.m_valFlag = m_valFlag;
            this.m_recSize = m_recSize;
            this.m_MessageType = m_MessageType;
            this.m_TableName = m_TableName;
        }

        #endregion

        #region Private Members

        //Page Num
        internal int m_PageNo;
        //Rec Offset
        internal short m_recOffset;
        //value flag
        internal short m_valFlag;
        //rec size
        internal short m_recSize;
        internal string m_MessageType;
        internal string m_TableName;
        #endregion
    }

    /// <summary>
    /// Serializable holder for a table name, an attachment id and a message id.
    /// </summary>
    [Serializable]
    public class AttachmentOffset
    {
        #region Public Members

        public AttachmentOffset()
        {

        }

        public AttachmentOffset(string m_TableName, string m_attachmentId, string m_messageId, string m_attachmentName)
        {
            this.m_attachmentId = m_attachmentId;
            this.m_TableName = m_TableName;
            this.m_messageId = m_messageId;
        }

        #endregion

        #region Private Members
        internal string m_messageId;
        internal string m_attachmentId;
        internal string m_TableName;

        #endregion
    }

    /// <summary>
    /// Serializable pair of folder id and mailbox id, both null by default.
    /// </summary>
    [Serializable]
    public class PublicFolderParams
    {
        public PublicFolderParams()
        {
            folderId = null;
            mailboxId = null;
        }
        public PublicFolderParams(string folderId, string mailboxId)
        {
            this.folderId = null;
            this.mailboxId = null;
            this.folderId = folderId;
            this.mailboxId = mailboxId;
        }

        internal string folderId;
        internal string mailboxId;
    }
}
