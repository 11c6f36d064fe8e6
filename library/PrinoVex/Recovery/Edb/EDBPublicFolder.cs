/*
 * Sets up the single public folder root for a recovery run. The constructor names it, stores
 * itself in slot 0 of the application variables' hshEDBPublicFolder table, and gives itself a
 * fresh GUID string as its id. That id is also copied to m_publicFolderMailboxID. The sub-folder
 * id list and the PublicFolders table start empty.
 */
using System;
using System.Collections;


namespace PrinoVex.Recovery.Edb
{
    [Serializable()]
    public class EDBPublicFolder
    {
        #region _____ VARIABLE DECLARATION _____

        private EdbEngine.ApplicationVariables m_appVariables = null; 
        /// <summary>
        /// Starts empty; other code fills it with the ids of folders under this root.
        /// </summary>
        public System.Collections.ArrayList alistSubFolderIds = null;
        private string m_strPublicFolderId = null;
        private string m_strName = null;
        private System.Collections.Hashtable  m_hshPublicFolders = null;

        #endregion

        #region _____ PROPERTIES _____

        public string strPublicFolderId
        {
            get { return m_strPublicFolderId; }
            set { m_strPublicFolderId = value; }
        }
        public string Name
        {
            get { return m_strName; }
            set { m_strName = value;  }
        }
        public System.Collections.Hashtable PublicFolders
        {
            get { return m_hshPublicFolders; }
            set { m_hshPublicFolders = value; }
        }
        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        public EDBPublicFolder(EdbEngine.ApplicationVariables p_appVariables)
        {
            m_appVariables = p_appVariables;

            
            Name = "Public folder";
            // Each new instance overwrites slot 0, so the table keeps only the most recently
            // constructed folder there.
            m_appVariables.hshEDBPublicFolder[0] = this;
            strPublicFolderId = Guid.NewGuid().ToString();
            p_appVariables.m_publicFolderMailboxID = strPublicFolderId;

            alistSubFolderIds = new System.Collections.ArrayList();
            PublicFolders = new Hashtable();

        }
    }
}
