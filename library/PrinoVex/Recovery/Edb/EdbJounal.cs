/*
 * Turns the raw column values of one mailbox database row into a JournalItem and lists the item in
 * a per-folder DataTable. One of three mapping methods builds a new m_oJournal and walks the
 * column dictionary once: SetMessageTableFields for older layouts, where some columns count only
 * for certain page sizes, SetMessageTableFields_2010, and SetMessageTableFields_2013, which first
 * parses an inline and an off-page property blob through SetProperties_2013 and then reads the
 * named columns. Each column is handled in its own try, so one bad value is logged and the rest
 * still map. The mappings also fill flat fields such as strType and boolHasAttachment, and the
 * older ones strFolderId and strJournalId, which AddItemToGlobalHash turns into a row of the
 * folder table kept in the shared ApplicationVariables. SetPropertiesFromViewTable has to come
 * after one of the mapping methods.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Security.Cryptography;
using System.IO;
using System.Collections;
using TORTEZA;
using TORTEZA.SysMessagingItems;
using System.Data;
using EdbEngine;

namespace PrinoVex.Recovery.Edb
{
    /// <summary>
    /// Holds one journal entry as it is recovered. m_oJournal is rebuilt by whichever
    /// SetMessageTableFields variant runs. The flat fields feed the per-folder listing table.
    /// </summary>
    [Serializable]
    public class EdbJounal
    {

        #region Private Members

        /// <summary>
        /// Shared application state handed in by the constructor. The mapping methods read the page
        /// size, the hex and LZFu helper, the mailbox table and the per-folder DataTable map
        /// through it. If it is null, every column handler that touches it throws into its catch,
        /// and the column is lost.
        /// </summary>
        private ApplicationVariables m_appVariables = null;
        /// <summary>
        /// The item being rebuilt. Each mapping method replaces it with a new JournalItem at its
        /// start, so nothing on the item carries over from an earlier call. The flat fields of this
        /// object, such as strBody, EntryType and strFolderId, are not reset and keep their old
        /// values.
        /// </summary>
        public JournalItem m_oJournal = null;
        
        internal EdbMessageOffset m_edbMessageOffset;
        /// <summary>
        /// Message id copied into every attachment offset record and, in the 2013 layout, into the
        /// JournalID. No method in this class assigns it, so it is null unless it is set from
        /// outside before a mapping method runs.
        /// </summary>
        internal string m_messageID;
        
        /// <summary>
        /// Offset records for the kept attachments, one per entry added to m_oJournal.Attachments
        /// and in the same order. It is replaced by a new list, not appended to, whenever an
        /// attachment column yields an id list. When none does, it keeps its previous contents.
        /// </summary>
        internal ArrayList m_attachOffsetList = null;
        
        /// <summary>
        /// Static, so this map is shared by every instance and every mailbox in the process.
        /// </summary>
        internal static Hashtable m_hshJournalMap = new Hashtable();

        /// <summary>
        /// Backs Duration on this object. The mapping methods write durations to
        /// m_oJournal.Duration, so this stays 0 unless it is set through the property.
        /// </summary>
        int m_iDuration = 0;
        /// <summary>
        /// Starts at 1, and the constructor sets it to 1 again. Importance read from columns goes
        /// to m_oJournal.Importance, not here.
        /// </summary>
        int m_iImportance = 1;
        string m_mailBoxID;
        private string m_strFolderId;
        private string m_strJournalId;
        private string m_strFrom;
        private string m_strSubject;
        private string m_strMessageSize;
        private bool m_boolHasAttachment = false;
        private DateTime m_StartTime;
        private string m_strEndDate;
        private string m_strType;
        /// <summary>
        /// Text body taken from a body column. After the column loop it decides whether the RTF
        /// fallback runs. No method clears it, so a body from an earlier mapping call on the same
        /// object also suppresses that fallback.
        /// </summary>
        private string m_strBody = null;
        /// <summary>
        /// Set only by the RTF fallback of SetMessageTableFields. The 2010 and 2013 methods write
        /// RTF straight to the item.
        /// </summary>
        private string m_strRTFBody = null;
        private EdbRecipient[] m_objTo = null;
        private EdbRecipient[] m_objCC = null;
        private EdbRecipient[] m_objBCC = null;
        private string m_strEntryType;
        private string m_strCompanies;
        private string m_strCategories;

        
        
        #endregion


        #region Public Members

        public EdbAttachment[] objJrnlAttachment = null;

        public int Duration { get { return m_iDuration; } internal set { m_iDuration = value; } }
        public int Importance { get { return m_iImportance; } set { m_iImportance = value; } }
        public string strMailBoxID { get { return m_mailBoxID; } internal set { m_mailBoxID = value; } }
        public string strFolderId { get { return m_strFolderId; } internal set { m_strFolderId = value; } }
        public string strJournalId { get { return m_strJournalId; } internal set { m_strJournalId = value; } }
        public string strFrom { get { return m_strFrom; } internal set { m_strFrom = value; } }
        public string strSubject { get { return m_strSubject; } internal set { m_strSubject = value; } }
        public string strMessageSize { get { return m_strMessageSize; } internal set { m_strMessageSize = value; } }
        public bool boolHasAttachment { get { return m_boolHasAttachment; } internal set { m_boolHasAttachment = value; } }
        public DateTime StartTime { get { return m_StartTime; } internal set { m_StartTime = value; } }
        public string strEndDate { get { return m_strEndDate; } internal set { m_strEndDate = value; } }
        public string strType { get { return m_strType; } internal set { m_strType = value; } }
        public string strBody { get { return m_strBody; } internal set { m_strBody = value; } }
        public string strRTFBody { get { return m_strRTFBody; } internal set { m_strRTFBody = value; } }

        /// <summary>
        /// No method in this class sets these recipient arrays. The mapping methods give the item
        /// its To, CC and BCC as the strings returned by GetRecepients.
        /// </summary>
        public EdbRecipient[] To { get { return m_objTo; } internal set { m_objTo = value; } }

        public EdbRecipient[] CC { get { return m_objCC; } internal set { m_objCC = value; } }

        public EdbRecipient[] BCC { get { return m_objBCC; } internal set { m_objBCC = value; } }

        //Fields for 2003
        public string EntryType { get { return m_strEntryType; } internal set { m_strEntryType = value; } }
        public string Companies { get { return m_strCompanies; } internal set { m_strCompanies = value; } }
        /// <summary>
        /// Working storage for the older-layout categories columns. A value is put here,
        /// reformatted by GetCommaSeperated, copied to m_oJournal.Categories and then set back to
        /// null. The Companies property above is not written by any mapping method.
        /// </summary>
        public string Categories { get { return m_strCategories; } internal set { m_strCategories = value; } }
        #endregion


        #region Constructor

        /// <summary>
        /// The journal item is created later, by the mapping methods. Until one of them runs,
        /// m_oJournal is null.
        /// </summary>
        internal EdbJounal(ApplicationVariables p_appVariables)
        {
            m_appVariables = null;
            m_oJournal = null;
            m_appVariables = p_appVariables;
            Importance = 1;
        }

        #endregion


        #region Methods

        /// <summary>
        /// Maps raw column values from the older mailbox layouts to a fresh JournalItem. Several
        /// columns are read only for one page size, 4096 or 8192. When the same field appears in
        /// more than one column, the column enumerated last wins. The RTF body is decoded only if
        /// no text body was found. Returns false only if an exception escapes the loop setup.
        /// </summary>
        internal bool SetMessageTableFields(ref Dictionary<string, ArrayList> p_dictColVal, ref string p_strTableName)
        {
            // Stays false when creating the item or enumerating the keys throws, for example on a
            // null dictionary. Failures inside a single column are caught in the loop and do not
            // change the result.
            bool boolRetVal = false;
            try
            {
                // A new item for each call, typed as a journal before any column is read. A row
                // whose every column fails therefore still yields a typed item that is otherwise
                // empty.
                m_oJournal = new JournalItem();
                m_oJournal.m_objIPMClassType = IPMClassType.IPM_JOURNAL;
                // Keys are visited in the order the Dictionary type enumerates them, and that type
                // does not promise insertion order. That order alone decides which of several
                // columns writing the same field is kept, so the same row can map differently if
                // the dictionary is built differently.
                foreach (string strColumnName in p_dictColVal.Keys)
                {
                    ArrayList x = p_dictColVal[strColumnName];
                    try
                    {
                        
                        // A null list or a null first value skips the column. An empty list
                        // throws, and the per-column catch logs it.
                        if (null != x && null != x[0])
                        {
                            // Matching is exact and case-sensitive, so a key such as "l26", or one
                            // with trailing spaces, falls to the default branch and is ignored.
                            switch (strColumnName)
                            {
                                case "L26":
                                    #region Index L26
                                    try
                                    {
                                        // int.Parse throws on text that is not a whole number or
                                        // is outside the int range. The catch logs at Info, and
                                        // the item keeps the Importance it had before this column.
                                        this.m_oJournal.Importance = int.Parse(x[0].ToString());
                                        // The stored value is shifted up by one. Example: raw 0
                                        // becomes importance 1, which matches the constructor's
                                        // default.
                                        this.m_oJournal.Importance += 1;
                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Info(ex.Message);
                                        ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    #endregion
                                    break;
                                // All of these columns write Duration with no precedence. The last
                                // parsable one in dictionary order is kept.
                                case "L8298":
                                    #region Duration or  LID - Activity duration
                                    try
                                    {
                                        string v_strDuration = Convert.ToString(x[0]);
                                        // A failed parse is swallowed with no log entry, so an
                                        // unparsable duration column leaves any earlier duration
                                        // in place. Example: L8227 = "45" followed by L8331 =
                                        // "abc" leaves 45.
                                        m_oJournal.Duration = int.Parse(v_strDuration);
                                    }
                                    catch (Exception) { }
                                    #endregion
                                    break;
                                case "L8227":
                                    #region Duration or  LID - Log duration
                                    try
                                    {
                                        string v_strDuration = Convert.ToString(x[0]);
                                        m_oJournal.Duration = int.Parse(v_strDuration);
                                    }
                                    catch (Exception) { }
                                    #endregion
                                    break;
                                case "L8331":
                                    #region Duration or  LID - Duration
                                    try
                                    {
                                        string v_strDuration = Convert.ToString(x[0]);
                                        m_oJournal.Duration = int.Parse(v_strDuration);
                                    }
                                    catch (Exception) { }
                                    #endregion
                                    break;
                                case "L8346":
                                    #region Duration or  LID - Task total work
                                    try
                                    {
                                        string v_strDuration = Convert.ToString(x[0]);
                                        m_oJournal.Duration = int.Parse(v_strDuration);
                                    }
                                    catch (Exception) { }
                                    #endregion
                                    break;
                                case "L8236":
                                    #region Duration or  LID - Task total work
                                    try
                                    {
                                        string v_strDuration = Convert.ToString(x[0]);
                                        m_oJournal.Duration = int.Parse(v_strDuration);
                                    }
                                    catch (Exception) { }
                                    #endregion
                                    break;
                                case "L8238":
                                    #region Duration or  LID - Task Units
                                    try
                                    {
                                        string v_strDuration = Convert.ToString(x[0]);
                                        m_oJournal.Duration = int.Parse(v_strDuration);
                                    }
                                    catch (Exception) { }
                                    #endregion
                                    break;
                                case "L8239":
                                    #region Duration or  LID - Task Units remaining
                                    try
                                    {
                                        string v_strDuration = Convert.ToString(x[0]);
                                        m_oJournal.Duration = int.Parse(v_strDuration);
                                    }
                                    catch (Exception) { }
                                    #endregion
                                    break;
                                // The key has a lowercase hex letter and is matched exactly like
                                // every other case, so "L823B" would not match.
                                case "L823b":
                                    #region Duration or  LID - Task Units Used
                                    try
                                    {
                                        string v_strDuration = Convert.ToString(x[0]);
                                        m_oJournal.Duration = int.Parse(v_strDuration);
                                    }
                                    catch (Exception) { }
                                    #endregion
                                    break;
                                case "S42":
                                    #region Index S42 (SenderEmailAddress)
                                    // Copied as text with no trimming, so any NUL characters stay
                                    // in the sender shown in the folder listing. Only strType is
                                    // cleaned of them later.
                                    this.m_oJournal.SenderEmailAddress = x[0].ToString();
                                    #endregion
                                    break;
                                case "Se1d":
                                    #region Index Se1d (Subject)
                                    // Se1d and S70 both write Subject, so the subject that
                                    // survives is whichever of the two is enumerated later.
                                    this.m_oJournal.Subject = x[0].ToString();
                                    
                                    #endregion
                                    break;
                                case "S70":
                                    #region Index S70
                                    this.m_oJournal.Subject = x[0].ToString();
                                    #endregion
                                    break;
                                case "Q6748":
                                    #region Index Q6748 (FolderID);
                                    // strFolderId is the key AddItemToGlobalHash uses to choose
                                    // the folder table. A row without this column leaves the value
                                    // from an earlier call, or null on a fresh object.
                                    this.strFolderId = x[0].ToString();
                                    #endregion
                                    break;
                                case "N67b0":
                                    #region
                                    // Stored only on this object, where it becomes the Id cell of
                                    // the folder listing row.
                                    this.strJournalId = x[0].ToString();
                                    #endregion
                                    break;                                   
                                case "N67b3":
                                    #region Index N67b3 (Attachments);
                                    ArrayList v_arrAttachment = null;
                                    string[] v_strAttachment = null;
                                    Attachment oAttachment = null;
                                    // A failure partway through leaves the attachments already
                                    // added on the item and in m_attachOffsetList. The empty catch
                                    // below neither logs them nor removes them.
                                    try
                                    {
                                        // Looked up again by key. This is the same list as x,
                                        // since the case only runs for this key.
                                        v_arrAttachment = p_dictColVal["N67b3"];
                                        if (v_arrAttachment[0] != null)
                                        {
                                            string v_strTemp = v_arrAttachment[0].ToString();
                                            v_strAttachment = null;
                                            // Attachments are rebuilt only when ids are parsed. On
                                            // failure the item keeps no Attachments list, and
                                            // m_attachOffsetList stays as it was.
                                            if (EdbAttachment.GetAttachmentIds(v_strTemp, out v_strAttachment))
                                            {
                                                if (null != v_strAttachment)
                                                {
                                                    // Both lists are created only after ids parse, so a
                                                    // journal without a usable attachment column keeps
                                                    // Attachments unset on the item instead of getting
                                                    // an empty list. Dictionary keys are unique, so this
                                                    // runs at most once per call.
                                                    this.m_oJournal.Attachments = new ArrayList();
                                                    this.m_attachOffsetList = new ArrayList();
                                                    for (int v_intCount = 0; v_intCount < v_strAttachment.Length; v_intCount++)
                                                    {
                                                        oAttachment = null;
                                                        // The attachment comes back through the out
                                                        // parameter. A null result is logged at Info, and
                                                        // its id gets neither an item entry nor an offset
                                                        // record.
                                                        EdbAttachment.GetAttachment(v_strAttachment[v_intCount], false, p_strTableName, out oAttachment,this.m_appVariables);
                                                        if (null != oAttachment)
                                                        {
                                                            bool attachDeleted = false;
                                                            // Treated as a deleted attachment when nothing
                                                            // identifies it. Skipping it here keeps the
                                                            // attachment list and the offset list index-aligned.
                                                            if (oAttachment.AsArray==null && string.IsNullOrEmpty(oAttachment.FileName)&& string.IsNullOrEmpty(oAttachment.Extension) && oAttachment.FileSize == 0 && oAttachment.IsEmbeded == false)
                                                                
                                                                attachDeleted = true;

                                                            if (false == attachDeleted )
                                                            {
                                                                // The id is the raw string from the parsed list,
                                                                // with every other AttachmentID part left empty.
                                                                oAttachment.Attachment_ID = new AttachmentID("", "", "", "", v_strAttachment[v_intCount]);
                                                                this.m_oJournal.Attachments.Add(oAttachment);

                                                                // Each offset ties the attachment id to the table it
                                                                // was read from, this object's m_messageID and the
                                                                // file name. It sits at the same position as the
                                                                // attachment in the item's list.
                                                                AttachmentOffset v_offsetTemp = new AttachmentOffset(p_strTableName, v_strAttachment[v_intCount], this.m_messageID, oAttachment.FileName);
                                                                this.m_attachOffsetList.Add(v_offsetTemp);
                                                            }
                                                        }
                                                        else
                                                            ObjectHolder.m_objLogFile.Info("Attachment object null");
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    catch (Exception e) { }
                                    finally
                                    {
                                        v_arrAttachment = null;
                                        v_strAttachment = null;
                                        oAttachment = null;                                        
                                    }
                                    #endregion
                                    break;
                                case "S829e":
                                    #region Conversation Action Type
                                    // These entry-type columns count only for the 4096-byte page
                                    // layout. In other layouts the same column names are ignored.
                                    if (this.m_appVariables.m_intPageSize == 4096)
                                    {
                                        EntryType = x[0].ToString();
                                        this.m_oJournal.EntryID = x[0].ToString();
                                    }
                                    #endregion
                                    break;
                                case "S829f":
                                    #region Conversation Action Type
                                    if (this.m_appVariables.m_intPageSize == 4096)
                                    {
                                        EntryType = x[0].ToString();
                                        this.m_oJournal.EntryID = x[0].ToString();
                                    }
                                    #endregion
                                    break;
                                case "S801a":
                                    #region Conversation Action Type
                                    // At page size 8192 four columns feed the entry type: S801a,
                                    // S8231, S8036 and S8236. The last non-null one enumerated
                                    // sets both EntryType and the item's EntryID.
                                    if (this.m_appVariables.m_intPageSize == 8192)
                                    {
                                        EntryType = x[0].ToString();
                                        this.m_oJournal.EntryID = x[0].ToString();
                                    }
                                    #endregion
                                    break;
                                case "S8231":
                                    #region Conversation Action Type
                                    if (this.m_appVariables.m_intPageSize == 8192)
                                    {
                                        EntryType = x[0].ToString();
                                        this.m_oJournal.EntryID = x[0].ToString();
                                    }
                                    #endregion
                                    break;
                                case "S8036":
                                    #region Conversation Action Type
                                    if (this.m_appVariables.m_intPageSize == 8192)
                                    {
                                        EntryType = x[0].ToString();
                                        this.m_oJournal.EntryID = x[0].ToString();
                                    }
                                    #endregion
                                    break;
                                case "S8236":
                                    #region Conversation Action Type
                                    if (this.m_appVariables.m_intPageSize == 8192)
                                    {
                                        EntryType = x[0].ToString();
                                        this.m_oJournal.EntryID = x[0].ToString();
                                    }
                                    #endregion
                                    break;

                                    //Fields For 2000
                                    #region EntryType Mapping(string X Field for 2000)
                                case "S832b":
                                    // These entry-type columns apply for every page size, so they
                                    // can overwrite a page-size-specific one depending on
                                    // enumeration order. EntryType and the item's EntryID receive
                                    // the same text.
                                    EntryType = x[0].ToString();
                                    this.m_oJournal.EntryID = x[0].ToString();
                                    break;
                                case "S8221":
                                    EntryType = x[0].ToString();
                                    this.m_oJournal.EntryID = x[0].ToString();
                                    break;
                                case "S8341":
                                    EntryType = x[0].ToString();
                                    this.m_oJournal.EntryID = x[0].ToString();
                                    break;
                                case "S8340":
                                    EntryType = x[0].ToString();
                                    this.m_oJournal.EntryID = x[0].ToString();
                                    break;
                                case "S832f":
                                    EntryType = x[0].ToString();
                                    this.m_oJournal.EntryID = x[0].ToString();
                                    break;
                                case "S8330":
                                    EntryType = x[0].ToString();
                                    this.m_oJournal.EntryID = x[0].ToString();
                                    break;
                                case "S8232":
                                    EntryType = x[0].ToString();
                                    this.m_oJournal.EntryID = x[0].ToString();
                                    break;
                                case "S8233":
                                    EntryType = x[0].ToString();
                                    this.m_oJournal.EntryID = x[0].ToString();
                                    break;
                                #endregion
                                case "MS813a":
                                    #region Companies Mapping
                                    // Applies for every page size. MS8028 and MS800c count only
                                    // for 8192-byte pages, and whichever of the three comes last
                                    // overwrites Companies.
                                    this.m_oJournal.Companies = x[0].ToString();
                                    #endregion
                                    break;
                                case "MS8028":
                                    #region Companies Mapping(If Not Found)
                                    if (this.m_appVariables.m_intPageSize == 8192)
                                    {
                                        this.m_oJournal.Companies = x[0].ToString();
                                    }
                                    #endregion
                                    break;
                                case "MS800c":
                                    #region Companies Mapping(If Not Found)
                                    if (this.m_appVariables.m_intPageSize == 8192)
                                    {
                                      this.m_oJournal.Companies = x[0].ToString();
                                    }
                                    #endregion
                                    break;
                                case "MS8008":
                                    #region Categories Mapping(If Not Found)
                                    // With another page size, Categories keeps its current value.
                                    // That value is null after any earlier categories column, and
                                    // then GetCommaSeperated throws and the column is logged.
                                    if (this.m_appVariables.m_intPageSize == 8192)
                                        this.Categories = x[0].ToString();
                                    this.Categories = this.GetCommaSeperated(this.Categories);
                                    //Replace invalid characters in categories for EML files
                                    foreach (char c in System.IO.Path.GetInvalidPathChars())
                                    {
                                        // Strips characters invalid in file paths because
                                        // categories end up in exported file content. Only this
                                        // column is stripped; MS8025 and MS80db are not.
                                        if (Categories.Contains(c.ToString()))
                                            Categories = Categories.Replace(c.ToString(), "");
                                    }

                                    // The stripped text goes to the item. this.Categories is only
                                    // working storage shared by the three categories columns.
                                    this.m_oJournal.Categories = this.Categories;
                                    // Cleared so the next categories column cannot reuse this
                                    // value.
                                    this.Categories = null;
                                    #endregion
                                    break;
                                case "MS8025":
                                    #region Categories Mapping(If Not Found)
                                    if (this.m_appVariables.m_intPageSize == 8192)
                                        this.Categories = x[0].ToString();
                                    this.Categories = this.GetCommaSeperated(this.Categories);
                                    this.m_oJournal.Categories = this.Categories;
                                    this.Categories = null;
                                    #endregion
                                    break;
                                case "MS80db":
                                    #region Categories Mapping
                                    // Applies for every page size, unlike MS8008 and MS8025, so
                                    // when present its reformatted value replaces the item's
                                    // categories.
                                    this.Categories = x[0].ToString();
                                    this.Categories = this.GetCommaSeperated(this.Categories);
                                    this.m_oJournal.Categories = this.Categories;
                                    this.Categories = null;
                                    #endregion
                                    break;
                                    
                                		
                                case "Be1b":
                                    #region Index Be1b (HasAttachment);
                                    // Exact lowercase compare. Any other text, including "True",
                                    // sets false.
                                    if ("true" == x[0].ToString())
                                    {
                                        this.boolHasAttachment = true;
                                    }
                                    else
                                    {
                                        this.boolHasAttachment = false;
                                    }
                                    #endregion
                                    break;
                                case "N1013":
                                    #region Index N1013 (Body);
                                    // N1013 and S1000 both write HTMLBody with format 2, so when
                                    // both are present the one enumerated later supplies the body.
                                    string v_strTempBody = null;
                                    byte[] v_arrTempBody = null;
                                    System.Text.UTF8Encoding enc = null;
                                    try
                                    {
                                        // Binary values are used as they are. Text values are read
                                        // as hex.
                                        if (x[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                        {
                                            v_arrTempBody = (byte[])x[0];
                                        }
                                        else
                                        {
                                            v_strTempBody = x[0].ToString();
                                            // When the hex helper returns null, the decode is
                                            // skipped and HTMLBody takes whatever strBody already
                                            // held. That can be the S1000 body from this row or a
                                            // body from an earlier call on this object.
                                            v_arrTempBody = this.m_appVariables.m_objHelper.HexStringToByteArray(v_strTempBody);
                                        }
                                        enc = new System.Text.UTF8Encoding();
                                        if (null != v_arrTempBody)
                                            this.strBody = enc.GetString(v_arrTempBody);
                                        this.m_oJournal.HTMLBody = strBody;
                                        this.m_oJournal.BodyFormat = 2;
                                    }
                                    catch (Exception e)
                                    {
                                        ObjectHolder.m_objLogFile.Info(e.Message);
                                        ObjectHolder.m_objLogFile.Info(e.StackTrace);
                                    }
                                    finally
                                    {
                                    	v_strTempBody = null;
                                        v_arrTempBody = null;
                                        enc = null;
                                    }
                                    #endregion
                                    break;
                                case "S1000":
                                    #region Index S1000(Body)
                                    // Binary values are decoded as ASCII, so each byte above 127
                                    // becomes '?'. Text values are used as they are, not read as
                                    // hex as in N1013.
                                    Type objValueType = x[0].GetType();
                                    if (objValueType.ToString().ToUpper()  == "SYSTEM.BYTE[]")
                                    {
                                        byte[] xx = (byte[])x[0];
                                        if (xx != null)
                                            this.strBody = System.Text.Encoding.ASCII.GetString(xx);
                                        this.m_oJournal.HTMLBody = strBody;
                                        this.m_oJournal.BodyFormat = 2;
                                    }
                                    else
                                    {
                                        strBody = x[0].ToString();
                                        this.m_oJournal.HTMLBody = strBody;
                                        this.m_oJournal.BodyFormat = 2;
                                    }
                                    #endregion
                                    break;
                                case "T8199":
                                    #region Start Time
                                    if (this.m_appVariables.m_intPageSize == 4096)
                                    {
                                        try
                                        {
                                            // The column holds a FILETIME tick count. FromFileTime
                                            // converts it to local time and throws for negative or
                                            // out-of-range values.
                                            long l_Time = Convert.ToInt64(x[0].ToString());
                                            this.m_oJournal.Start = System.DateTime.FromFileTime(l_Time);
                                        }
                                        catch (Exception ex)
                                        {
                                            ObjectHolder.m_objLogFile.Info(ex.Message);
                                            ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                        }
                                    }
                                    #endregion
                                    break;
                                case "T81be":
                                    #region Start Time
                                    // At page size 8192, T81be, T81cd and the page-independent
                                    // T8225 all write Start. Whichever parses last in enumeration
                                    // order is kept.
                                    if (this.m_appVariables.m_intPageSize == 8192)
                                    {
                                        try
                                        {
                                            long l_Time = Convert.ToInt64(x[0].ToString());
                                            this.m_oJournal.Start = System.DateTime.FromFileTime(l_Time);
                                        }
                                        catch (Exception ex)
                                        {
                                            ObjectHolder.m_objLogFile.Info(ex.Message);
                                            ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                        }
                                    }
                                    #endregion
                                    break;
                                case "T81cd":
                                    #region Start Time
                                    if (this.m_appVariables.m_intPageSize == 8192)
                                    {
                                        try
                                        {
                                            long l_Time = Convert.ToInt64(x[0].ToString());
                                            this.m_oJournal.Start = System.DateTime.FromFileTime(l_Time);
                                        }
                                        catch (Exception ex)
                                        {
                                            ObjectHolder.m_objLogFile.Info(ex.Message);
                                            ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                        }
                                    }
                                    #endregion
                                    break;
                                case "T8144":
                                    #region Start Time
                                    // This start-time column counts only for the 32768-byte page
                                    // layout.
                                    if (this.m_appVariables.m_intPageSize == 32768)
                                    {
                                        try
                                        {
                                            long l_Time = Convert.ToInt64(x[0].ToString());
                                            this.m_oJournal.Start = System.DateTime.FromFileTime(l_Time);
                                        }
                                        catch (Exception ex)
                                        {
                                            ObjectHolder.m_objLogFile.Info(ex.Message);
                                            ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                        }
                                    }
                                    #endregion
                                    break;
                                // Applies for all page sizes. It competes with the
                                // page-size-specific start columns, and the last one read wins.
                                case "T8225":
                                    #region StartTime
                                    try
                                    {
                                        long l_Time_8225 = Convert.ToInt64(x[0].ToString());
                                        this.m_oJournal.Start = System.DateTime.FromFileTime(l_Time_8225);
                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Info(ex.Message);
                                        ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    #endregion
                                    break;
                                case "T8226":
                                    #region End Time
                                    try
                                    {
                                        // End has only this one source column in this layout. A
                                        // missing or unparsable T8226 therefore leaves the item's
                                        // End as the new JournalItem set it.
                                        long l_Time_8226 = Convert.ToInt64(x[0].ToString());
                                        this.m_oJournal.End = System.DateTime.FromFileTime(l_Time_8226);
                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Info(ex.Message);
                                        ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    #endregion
                                    break;
                                case "S1a":
                                    #region Index S1a (Type)
                                    // strType drives the class filter in SetDatatableValues. The
                                    // item's MessageClass gets the same raw text, including any
                                    // NUL characters the filter later strips from strType only.
                                    strType=x[0].ToString();
                                    m_oJournal.MessageClass = x[0].ToString();
                                    #endregion
                                    break;
                                case "N67b4":
                                    #region N67b4
                                    try
                                    {
                                        string v_strTo = null;
                                        string v_strCc = null;
                                        string v_strBcc = null;
                                        string strTemp = x[0].ToString();
                                        // Values starting with "0000" or empty are skipped.
                                        // Parsed recipients are copied to the item.
                                        if (false == strTemp.StartsWith("0000"))
                                        {
                                            if (strTemp != "")
                                            {
                                                // GetRecepients fills the three strings through ref
                                                // parameters. They start as null, so any it leaves
                                                // unset reach the item as null.
                                                EdbRecipient.GetRecepients(strTemp, ref v_strTo, ref v_strCc, ref v_strBcc, this.m_appVariables);
                                                this.m_oJournal.To = v_strTo;
                                                this.m_oJournal.CC = v_strCc;
                                                this.m_oJournal.BCC = v_strBcc;
                                                
                                                strTemp = null;
                                                v_strTo = null;
                                                v_strCc = null;
                                                v_strBcc=null;
                                            }
                                        }
                                    }
                                    catch (Exception e)
                                    {
                                        ObjectHolder.m_objLogFile.Info(e.Message);
                                        ObjectHolder.m_objLogFile.Info(e.StackTrace);
                                    }
                                    #endregion
                                   
                                    break;
                                // Unlisted columns are ignored here, including N1009, which is
                                // read by key after the loop.
                                default: break;
                            }
                            // EntryType is never cleared, so after the first non-null column it
                            // stays "Phone Call" unless a later entry-type column overwrites it.
                            // That overwrite then sticks.
                            if(null==this.EntryType)
                            {
                                //PhoneCall
                                this.EntryType = "Phone Call";
                            }
                        }
                    }
                    catch (Exception exp)
                    {
                        // Handlers inside the cases log at Info. Failures that escape them, such
                        // as an empty list or a null m_appVariables, arrive here and are logged at
                        // Error before the loop moves to the next column.
                        ObjectHolder.m_objLogFile.Error(exp.Message);
                        ObjectHolder.m_objLogFile.Error(exp.StackTrace);
                    }

                }

                // Receives the text decoded by the LZFu helper.
                string v_strBT = null;
                // The RTF body is a fallback. It is decoded only when no text body was found, and
                // it sets body format 3.
                if ((null == strBody) ||  ("" == strBody))
                {
                    #region Index N1009 (RTFBody);
                    ArrayList v_arrRTFBody = null;
                    if (true == p_dictColVal.ContainsKey("N1009"))
                    {
                        // A present key with a null or empty list throws on the next line, outside
                        // the inner try. The outer catch logs it and the method returns false,
                        // even though every column was already mapped.
                        v_arrRTFBody = p_dictColVal["N1009"];
                        if (v_arrRTFBody[0] != null)
                        {
                            try
                            {
                                byte[] v_arrCompRTFContent = null;
                                if (v_arrRTFBody[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                {
                                    // A binary column is used directly. Anything else goes through
                                    // the hex helper, and a null result from it makes the decode
                                    // condition false, so no RTF is set.
                                    v_arrCompRTFContent = (byte[])v_arrRTFBody[0];
                                }
                                else
                                    v_arrCompRTFContent = this.m_appVariables.m_objHelper.HexStringToByteArray(v_arrRTFBody[0].ToString());
                                // The LZFu decoder reports success through its return value. On
                                // failure no RTF body is set.
                                if ((v_arrCompRTFContent != null) && (m_appVariables.m_objHelper.LzfuDecoderVersion2(v_arrCompRTFContent, out v_strBT)))
                                {
                                    this.strRTFBody = v_strBT;
                                    this.m_oJournal.RTFBody = this.strRTFBody;
                                    this.m_oJournal.BodyFormat = 3;
                                }

                            }
                            catch (Exception e) { }
                        }
                    }
                    #endregion Index N1009 (RTFBody);
                }
                    
                // Reached after the loop and the RTF step, regardless of how many single columns
                // failed.
                boolRetVal = true;
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace);
            }
            return boolRetVal;

        }

        /// <summary>
        /// Splits a packed categories value into a comma-joined list. The first character codes,
        /// read as bytes, give the category lengths. Pairs of bytes are read until their difference
        /// is odd. Each even difference, halved, is the length of one category. The text after the
        /// length prefix is then cut into those lengths, and whatever is left is appended last.
        /// Text without a comma is returned unchanged. A null argument throws at the UTF-8
        /// conversion, before the try, and the exception goes to the caller.
        /// </summary>
        private string GetCommaSeperated(string p_strCategories)
        {
            string v_strCm = p_strCategories;
            // The length prefix is read from the UTF-8 bytes of the text, so a character above 127
            // takes two or more byte positions.
            byte[] bytes = System.Text.Encoding.UTF8.GetBytes(v_strCm);
            string strCategories = "";
            byte number1 = 0;
            byte number = 0;
            int value1 = 0;
            int value2 = 0;
            int value3 = 0;
            System.Collections.ArrayList v_arrValue1 = null;
            int length = 0;
            bool isminus = false;
            byte[] strCategoryasbyte = null;


            System.IO.MemoryStream ms = null;
            System.IO.BinaryReader br = null;
            try
            {
                // Only a comma-containing value is taken to carry the length prefix.
                if (p_strCategories.Contains(","))
                {
                    ms = new System.IO.MemoryStream(bytes);
                    br = new System.IO.BinaryReader(ms);

                    v_arrValue1 = new System.Collections.ArrayList();
                    // Ends only on an odd difference or when ReadByte runs out of data. Running
                    // out throws EndOfStreamException, which the catch logs, and the method then
                    // returns the empty string built so far.
                    while (true)
                    {
                        value2++;
                        if (0 == br.BaseStream.Position)
                        {
                            number1 = br.ReadByte(); //skip -1
                            number = br.ReadByte(); //skip -2
                            // length counts every byte consumed, including the extra byte of the
                            // 194-and-up branch, so it always equals the stream position when the
                            // loop ends.
                            length += 2;
                            
                        }
                        else
                        {
                            // Each pass compares the previous byte with the next one, so the
                            // differences are between neighbours. For example, bytes 2, 6, 10 give
                            // differences 4 and 4.
                            number1 = number;
                            number = br.ReadByte(); //skip -1
                            length += 1;                            
                            // Bytes of 194 and up start a two-byte UTF-8 character. The code takes
                            // the second byte as the value, which keeps the byte offset in step
                            // with the original text.
                            if (number >= 194)
                            {
                                number = br.ReadByte();
                                length += 1;
                            }
                        }
                        // Example: bytes 10 then 16 give a difference of 6, an even number, so a
                        // length of 3 is recorded. An odd difference ends the prefix.
                        value3 = number - number1;
                        if (value3 % 2 != 0)
                        {
                            break;
                        }
                        value1 = value3 / 2;
                        v_arrValue1.Add(value1);
                    }
                    // A single negative length is enough to move the start back by one more byte.
                    for (int i = 0; i < v_arrValue1.Count; i++)
                    {
                        if (int.Parse(v_arrValue1[i].ToString()) < 0)
                            isminus = true;
                    }
                    // The data starts one byte back from the end of the prefix, or two bytes if
                    // any length was negative.
                    if (isminus == true)
                        br.BaseStream.Position = length - 2;
                    else
                        br.BaseStream.Position = length - 1;

                    for (int i = 0; i < v_arrValue1.Count; i++)
                    {
                        int k = 0;
                        k = int.Parse(v_arrValue1[i].ToString());
                        // A negative length throws ArgumentOutOfRangeException. That is logged,
                        // and the categories read so far are returned.
                        strCategoryasbyte = br.ReadBytes(k);
                        // Decoded as UTF-7. ASCII letters come through unchanged, and '+'
                        // sequences are decoded as UTF-7.
                        strCategories = strCategories + System.Text.Encoding.UTF7.GetString(strCategoryasbyte) + ",";
                    }

                    //now read remaining bytes from stream and convert them to string.

                    strCategoryasbyte = br.ReadBytes((Int32)(br.BaseStream.Length - br.BaseStream.Position));
                    // The remainder has no length of its own and is appended without a trailing
                    // comma.
                    strCategories += System.Text.Encoding.UTF7.GetString(strCategoryasbyte);
                }
                else
                {
                    // Text without a comma never reaches the stream and comes back unchanged,
                    // including the empty string.
                    strCategories = p_strCategories;
                }
            }
            catch (Exception e)
            {
                    // On a read error the text built so far is returned. That is either empty or a
                    // partial list ending in a comma.
                    ObjectHolder.m_objLogFile.Error(e.Message);
                    ObjectHolder.m_objLogFile.Error(e.StackTrace);
            }
            finally
            {
                bytes = null;
            	v_arrValue1 = null;
                strCategoryasbyte = null;
                if (ms != null)
                {
                    ms.Close();
                    ms = null;
                }
                if (br != null)
                {
                    br.Close();
                    br = null;
                }
            }
            return strCategories;
        }
        /// <summary>
        /// Diagnostic helper. It appends the column's FILETIME value and the subject as a CSV line
        /// to a per-column file under a fixed folder. It throws if that folder is missing or the
        /// value is not a number.
        /// </summary>
        private void addColValues(string colName,ref Dictionary<string, ArrayList> p_dictColVal)
        {
            ArrayList colVal = null;

            System.IO.StreamWriter l_objStreamWriter = null;
            // Creates an empty file when none exists and closes it at once, before the file is
            // reopened for appending.
            if (!File.Exists("D:\\Column  Information\\" + colName + ".csv"))
            {
                l_objStreamWriter = File.CreateText("D:\\Column  Information\\" + colName + ".csv");
                l_objStreamWriter.Close();
            }
            using (l_objStreamWriter = File.AppendText("D:\\Column  Information\\" + colName + ".csv"))
            {
                if (p_dictColVal.TryGetValue(colName, out colVal) && null != colVal[0])
                {
                    l_objStreamWriter.WriteLine("");
                    string objValueType = colVal[0].ToString();
                    DateTime dtTime = System.DateTime.FromFileTime(long.Parse(objValueType));
                    // strSubject is this object's own field, and no method in this class sets it.
                    // The mapping methods write the item's Subject instead, so this line gets
                    // whatever strSubject holds.
                    l_objStreamWriter.WriteLine(dtTime.ToString() + "," + strSubject);
                }
                l_objStreamWriter.Close();
            }
        }

        /// <summary>
        /// Mapping for the 2010 layout, with its own column names and no page-size checks. Same
        /// single pass as SetMessageTableFields, and the RTF fallback again applies only when no
        /// text body was found.
        /// </summary>
        internal bool SetMessageTableFields_2010(ref Dictionary<string, ArrayList> p_dictColVal, ref string p_strTableName)
        {
            // Stays false when item creation or key enumeration throws, or when the N1009 list is
            // null or empty, because that read sits outside the inner try. Failures in single
            // columns are caught in the loop.
            bool boolRetVal = false;
            try
            {
                m_oJournal = new JournalItem();
                m_oJournal.m_objIPMClassType = IPMClassType.IPM_JOURNAL;
                foreach (string strColumnName in p_dictColVal.Keys)
                {
                    ArrayList x = p_dictColVal[strColumnName];
                    try
                    {

                        if (null != x && null != x[0])
                        {
                            switch (strColumnName)
                            {
                                case "L26":
                                    #region Index L26
                                    try
                                    {
                                        // Same +1 shift as the older layout: a raw 2 becomes
                                        // importance 3.
                                        this.m_oJournal.Importance = int.Parse(x[0].ToString());
                                        this.m_oJournal.Importance += 1;
                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Info(ex.Message);
                                        ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    #endregion
                                    break;
                                // L8210 overwrites whenever it parses. Example: L8210 = 30
                                // followed by L8112 = 45 keeps 30, because L8112 sees a nonzero
                                // value and skips itself. In the reverse order L8112 sets 45
                                // first, and then 30 replaces it.
                                case "L8210":
                                    #region Index L8210 Duration
                                    try
                                    {
                                        string v_strDuration = Convert.ToString(x[0]);
                                        m_oJournal.Duration = int.Parse(v_strDuration);
                                    }
                                    catch (Exception) { }
                                    #endregion
                                    break;
                                case "L8129":
                                    #region Index L8129 Duration
                                    try
                                    {
                                        // Taken only if no earlier duration column set a nonzero
                                        // value. L8210, L8130, L811a and L826a always overwrite.
                                        if (0 == m_oJournal.Duration)
                                        {
                                            string v_strDuration = Convert.ToString(x[0]);
                                            m_oJournal.Duration = int.Parse(v_strDuration);
                                        }
                                    }
                                    catch (Exception) { }
                                    #endregion
                                    break;
                                case "L8112":
                                    #region Index L8112 Duration
                                    try
                                    {
                                        if (0 == m_oJournal.Duration)
                                        {
                                            string v_strDuration = Convert.ToString(x[0]);
                                            m_oJournal.Duration = int.Parse(v_strDuration);
                                        }
                                    }
                                    catch (Exception) { }
                                    #endregion
                                    break;
                                // L8130, L811a and L826a overwrite in the same way as L8210, with
                                // no check of the current value.
                                case "L8130":
                                    #region Duration or  LID - Duration
                                    try
                                    {
                                        string v_strDuration = Convert.ToString(x[0]);
                                        m_oJournal.Duration = int.Parse(v_strDuration);
                                        v_strDuration = null;
                                    }
                                    catch (Exception) { }
                                    #endregion
                                    break;
                                case "L811a":
                                    #region Duration or  LID - Task total work
                                    try
                                    {
                                        string v_strDuration = Convert.ToString(x[0]);
                                        m_oJournal.Duration = int.Parse(v_strDuration);
                                        v_strDuration = null;
                                    }
                                    catch (Exception) { }
                                    #endregion
                                    break;
                                case "L826a":
                                    #region Duration or  LID - Task total work
                                    try
                                    {
                                        string v_strDuration = Convert.ToString(x[0]);
                                        m_oJournal.Duration = int.Parse(v_strDuration);
                                        v_strDuration = null;
                                    }
                                    catch (Exception) { }
                                    #endregion
                                    break;
                                case "S42":
                                    #region Index S42 (SenderEmailAddress)
                                    this.m_oJournal.SenderEmailAddress = x[0].ToString();
                                    #endregion
                                    break;
                                case "Se1d":
                                    #region Index Se1d (Subject)
                                    this.m_oJournal.Subject = x[0].ToString();

                                    #endregion
                                    break;
                                case "S70":
                                    #region Index S70
                                    this.m_oJournal.Subject = x[0].ToString();
                                    #endregion
                                    break;
                                case "Q6748":
                                    #region Index Q6748 (FolderID);
                                    this.strFolderId = x[0].ToString();
                                    #endregion
                                    break;
                                case "N67b0":
                                    #region
                                    this.strJournalId = x[0].ToString();
                                    #endregion
                                    break;
                                case "N67b3":
                                    #region Index N67b3 (Attachments);
                                    ArrayList v_arrAttachment = null;
                                    string[] v_strAttachment = null;
                                    Attachment oAttachment = null;
                                    try
                                    {
                                        v_arrAttachment = p_dictColVal["N67b3"];
                                        if (v_arrAttachment[0] != null)
                                        {
                                            string v_strTemp = v_arrAttachment[0].ToString();
                                            v_strAttachment = null;
                                            // Attachment handling matches SetMessageTableFields,
                                            // using the table name passed in by the caller for
                                            // both the lookup and the offset records.
                                            if (EdbAttachment.GetAttachmentIds(v_strTemp, out v_strAttachment))
                                            {
                                                if (null != v_strAttachment)
                                                {
                                                    this.m_oJournal.Attachments = new ArrayList();
                                                    this.m_attachOffsetList = new ArrayList();
                                                    for (int v_intCount = 0; v_intCount < v_strAttachment.Length; v_intCount++)
                                                    {
                                                        oAttachment = null;
                                                        EdbAttachment.GetAttachment(v_strAttachment[v_intCount], false, p_strTableName, out oAttachment, this.m_appVariables);
                                                        if (null != oAttachment)
                                                        {
                                                            bool attachDeleted = false;
                                                            if (oAttachment.AsArray == null && string.IsNullOrEmpty(oAttachment.FileName) && string.IsNullOrEmpty(oAttachment.Extension) && oAttachment.FileSize == 0 && oAttachment.IsEmbeded == false)

                                                                attachDeleted = true;

                                                            if (false == attachDeleted)
                                                            {
                                                                oAttachment.Attachment_ID = new AttachmentID("", "", "", "", v_strAttachment[v_intCount]);
                                                                this.m_oJournal.Attachments.Add(oAttachment);

                                                                AttachmentOffset v_offsetTemp = new AttachmentOffset(p_strTableName, v_strAttachment[v_intCount], this.m_messageID, oAttachment.FileName);
                                                                this.m_attachOffsetList.Add(v_offsetTemp);
                                                            }
                                                        }
                                                        else
                                                            ObjectHolder.m_objLogFile.Info("Attachment object null");
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    catch (Exception e) { }
                                    finally
                                    {
                                        v_arrAttachment = null;
                                        v_strAttachment = null;
                                        oAttachment = null;
                                    }
                                    #endregion
                                    break;
                                    #region EntryType Mapping(string X Field for 2010)
                                // The 2010 layout has four entry-type columns with no page-size
                                // condition. The last one enumerated sets both EntryType and the
                                // item's EntryID.
                                case "S8015":
                                    EntryType = x[0].ToString();
                                    this.m_oJournal.EntryID = x[0].ToString();
                                    break;
                                case "S8115":
                                    EntryType = x[0].ToString();
                                    this.m_oJournal.EntryID = x[0].ToString();
                                    break;
                                case "S812d":
                                    EntryType = x[0].ToString();
                                    this.m_oJournal.EntryID = x[0].ToString();
                                    break;
                                case "S801e":
                                    EntryType = x[0].ToString();
                                    this.m_oJournal.EntryID = x[0].ToString();
                                    break;
                                #endregion
                                    #region Companies Mapping
                                // Companies and categories are copied raw here. The
                                // GetCommaSeperated reformatting and the path-character stripping
                                // of the older layout are not applied.
                                case "MS8007":
                                    this.m_oJournal.Companies = x[0].ToString();
                                    break;
                                case "MS8010":
                                    this.m_oJournal.Companies = x[0].ToString();
                                    break;
                                #endregion
                                #region Categories Mapping
                                case "MS8003":
                                    this.m_oJournal.Categories = x[0].ToString();
                                    break;
                                case "MS800e":
                                    this.m_oJournal.Categories = x[0].ToString();
                                    break;
                                #endregion
                                case "Be1b":
                                    #region Index Be1b (HasAttachment);
                                    // Same exact lowercase compare as the older layout, so "True"
                                    // sets false.
                                    if ("true" == x[0].ToString())
                                    {
                                        this.boolHasAttachment = true;
                                    }
                                    else
                                    {
                                        this.boolHasAttachment = false;
                                    }
                                    #endregion
                                    break;
                                case "N1013":
                                    #region Index N1013 (Body);
                                    string v_strTempBody = null;
                                    byte[] v_arrTempBody = null;
                                    System.Text.UTF8Encoding enc = null;
                                    try
                                    {
                                        if (x[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                        {
                                            v_arrTempBody = (byte[])x[0];
                                        }
                                        else
                                        {
                                            v_strTempBody = x[0].ToString();
                                            v_arrTempBody = this.m_appVariables.m_objHelper.HexStringToByteArray(v_strTempBody);
                                        }
                                        enc = new System.Text.UTF8Encoding();
                                        // No null check here, unlike the older method. A null hex
                                        // result throws, and the catch logs it.
                                        this.strBody = enc.GetString(v_arrTempBody);
                                        // HTMLBody is written only after a successful decode. A
                                        // failure leaves the item's body as an earlier body column
                                        // set it.
                                        this.m_oJournal.HTMLBody = strBody;
                                        this.m_oJournal.BodyFormat = 2;
                                    }
                                    catch (Exception e)
                                    {
                                        ObjectHolder.m_objLogFile.Info(e.Message);
                                        ObjectHolder.m_objLogFile.Info(e.StackTrace);
                                    }
                                    finally
                                    {
                                        v_strTempBody = null;
                                        v_arrTempBody = null;
                                        enc = null;
                                    }
                                    #endregion
                                    break;
                                case "S1000":
                                    #region Index S1000(Body)
                                    string v_strBody = null;
                                    byte[] v_arrBody = null ;
                                    System.Text.ASCIIEncoding enc1 = null;
                                    // No try here. A failed conversion drops to the per-column
                                    // catch and is logged as an error.
                                    if (x[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                    {
                                        v_arrBody = (byte[])x[0];
                                    }
                                    else
                                    {
                                        v_strBody = x[0].ToString();
                                        // Unlike S1000 in the older layout, a text value is read
                                        // as hex and decoded, not stored as it is.
                                        v_arrBody = this.m_appVariables.m_objHelper.HexStringToByteArray(v_strBody);
                                    }
                                    enc1 = new System.Text.ASCIIEncoding();
                                    // ASCII decoding turns every byte above 127 into '?'.
                                    strBody =enc1.GetString(v_arrBody);
                                    this.m_oJournal.HTMLBody = strBody;
                                    this.m_oJournal.BodyFormat = 2;
                                    #endregion
                                    break;
                                // Five start-time columns, T80a9, T820e, T8094, T8095 and T8089,
                                // write Start with no page-size condition, so the last one that
                                // parses in enumeration order is kept. T8225 from the older layout
                                // is not read here.
                                case "T80a9":
                                    #region Start Time
                                    if (true)
                                    {
                                        try
                                        {
                                            long l_Time = Convert.ToInt64(x[0].ToString());
                                            this.m_oJournal.Start = System.DateTime.FromFileTime(l_Time);
                                        }
                                        catch (Exception ex)
                                        {
                                            ObjectHolder.m_objLogFile.Info(ex.Message);
                                            ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                        }
                                    }
                                    #endregion
                                    break;
                                case "T820e":
                                    #region Start Time
                                    if (true)
                                    {
                                        try
                                        {
                                            long l_Time = Convert.ToInt64(x[0].ToString());
                                            this.m_oJournal.Start = System.DateTime.FromFileTime(l_Time);
                                        }
                                        catch (Exception ex)
                                        {
                                            ObjectHolder.m_objLogFile.Info(ex.Message);
                                            ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                        }
                                    }
                                    #endregion
                                    break;
                                case "T8094":
                                    #region Start Time
                                    if (true)
                                    {
                                        try
                                        {
                                            long l_Time = Convert.ToInt64(x[0].ToString());
                                            this.m_oJournal.Start = System.DateTime.FromFileTime(l_Time);
                                        }
                                        catch (Exception ex)
                                        {
                                            ObjectHolder.m_objLogFile.Info(ex.Message);
                                            ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                        }
                                    }
                                    #endregion
                                    break;
                                case "T8095":
                                    #region Start Time
                                    if (true)
                                    {
                                        try
                                        {
                                            long l_Time = Convert.ToInt64(x[0].ToString());
                                            this.m_oJournal.Start = System.DateTime.FromFileTime(l_Time);
                                        }
                                        catch (Exception ex)
                                        {
                                            ObjectHolder.m_objLogFile.Info(ex.Message);
                                            ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                        }
                                    }
                                    #endregion
                                    break;
                                case "T8089":
                                    #region Start Time
                                    if (true)
                                    {
                                        try
                                        {
                                            long l_Time = Convert.ToInt64(x[0].ToString());
                                            this.m_oJournal.Start = System.DateTime.FromFileTime(l_Time);
                                        }
                                        catch (Exception ex)
                                        {
                                            ObjectHolder.m_objLogFile.Info(ex.Message);
                                            ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                        }
                                    }
                                    #endregion
                                    break;
                                // T8226 is the single end-time column in this layout too.
                                case "T8226":
                                    #region End Time
                                    try
                                    {
                                        long l_Time_8226 = Convert.ToInt64(x[0].ToString());
                                        this.m_oJournal.End = System.DateTime.FromFileTime(l_Time_8226);
                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Info(ex.Message);
                                        ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    #endregion
                                    break;
                                case "S1a":
                                    #region Index S1a (Type)
                                    strType = x[0].ToString();
                                    m_oJournal.MessageClass = x[0].ToString();
                                    #endregion
                                    break;
                                case "N67b4":
                                    #region N67b4
                                    try
                                    {
                                        string v_strTo = null;
                                        string v_strCc = null;
                                        string v_strBcc = null;
                                        string strTemp = x[0].ToString();
                                        // Like the older layout, parsed recipients are copied to
                                        // the item, but there is no "0000" guard.
                                        EdbRecipient.GetRecepients(strTemp, ref v_strTo, ref v_strCc, ref v_strBcc, this.m_appVariables);
                                        this.m_oJournal.To = v_strTo;
                                        this.m_oJournal.CC = v_strCc;
                                        this.m_oJournal.BCC = v_strBcc;

                                        strTemp = null;
                                        v_strTo = null;
                                        v_strCc = null;
                                        v_strBcc = null;
                                    }
                                    catch (Exception e)
                                    {
                                        ObjectHolder.m_objLogFile.Info(e.Message);
                                        ObjectHolder.m_objLogFile.Info(e.StackTrace);
                                    }
                                    #endregion

                                    break;
                                default: break;
                            }
                            if (null == this.EntryType)
                            {
                                //PhoneCall
                                this.EntryType = "Phone Call";
                            }
                        }
                    }
                    catch (Exception exp)
                    {
                        ObjectHolder.m_objLogFile.Error(exp.Message);
                        ObjectHolder.m_objLogFile.Error(exp.StackTrace);
                    }

                }
                string v_strBT = null;
                if ((null == strBody) || ("" == strBody))
                {
                    #region Index N1009 (RTFBody);
                    ArrayList v_arrRTFBody = null;
                    // The fallback tests strBody, which is not cleared at the start of this
                    // method. A body from an earlier mapping call on this object therefore skips
                    // the RTF step.
                    if (true == p_dictColVal.ContainsKey("N1009"))
                    {
                        v_arrRTFBody = p_dictColVal["N1009"];
                        if (v_arrRTFBody[0] != null)
                        {
                            try
                            {
                                byte[] v_arrCompRTFContent = null;
                                if (v_arrRTFBody[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                {
                                    v_arrCompRTFContent = (byte[])v_arrRTFBody[0];
                                }
                                else
                                    v_arrCompRTFContent = this.m_appVariables.m_objHelper.HexStringToByteArray(v_arrRTFBody[0].ToString());
                                // No null check before decoding. A failed hex conversion goes to
                                // the decoder, which may throw into the empty catch.
                                if (m_appVariables.m_objHelper.LzfuDecoderVersion2(v_arrCompRTFContent, out v_strBT))
                                {
                                    // Unlike the older layout, strRTFBody on this object is not
                                    // set. Only the item receives the RTF text.
                                    this.m_oJournal.RTFBody = v_strBT;
                                    this.m_oJournal.BodyFormat = 3;
                                }
                                v_arrCompRTFContent = null;
                                v_strBT = null;
                            }
                            catch (Exception e) { }
                        }
                    }
                    #endregion Index N1009 (RTFBody);
                }

                boolRetVal = true;
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace);
            }
            return boolRetVal;

        }

        /// <summary>
        /// Defines the folder table columns. Every column is text, and "Posted on" is never filled
        /// in.
        /// </summary>
        private bool InitializeDatatable(ref DataTable p_dtabFolderItems)
        {
            bool v_boolReturn = false;
            try
            {
                // The names here must match the keys SetDatatableValues writes. A DataRow indexer
                // given a column name the table lacks throws ArgumentException.
                p_dtabFolderItems.Columns.Add("Id");
                p_dtabFolderItems.Columns.Add("Has Attachment");
                p_dtabFolderItems.Columns.Add("From");
                p_dtabFolderItems.Columns.Add("Subject");
                p_dtabFolderItems.Columns.Add("Type");
                p_dtabFolderItems.Columns.Add("FolderID");
                p_dtabFolderItems.Columns.Add("Posted on");
                p_dtabFolderItems.Columns.Add("Start Time");
                v_boolReturn = true;
            }
            catch (Exception e)
            {
                // Adding a name that already exists throws DuplicateNameException, so calling this
                // on an initialized table logs an error and returns false.
                ObjectHolder.m_objLogFile.Error(e.Message);
                ObjectHolder.m_objLogFile.Error(e.StackTrace);
            }
            return v_boolReturn;
        }
        /// <summary>
        /// Adds a row only for post, activity and journal message classes, after stripping embedded
        /// NUL characters. Other classes still return true, so callers cannot tell a skipped item
        /// from an added one. A null strType throws, and the method returns false.
        /// </summary>
        private bool SetDatatableValues(ref DataTable p_dtabFolderItems)
        {
            bool v_boolReturn = false;
            try
            {
                // strType is replaced in place, so the object keeps the stripped value after this
                // call.
                strType=strType.Replace("\0", "");
                // Exact, case-sensitive comparisons. "IPM.Journal" is listed, while "ipm.journal"
                // or a longer class starting with "IPM.Journal." is not.
                if (this.strType == "IPM.Post" ||this.strType == "IPM.Activity"  || this.strType == "IPM.Journal")
                {
                    DataRow rowItem = p_dtabFolderItems.NewRow();
                    // Id comes from N67b0 in the older layouts. The 2013 mapping does not set
                    // strJournalId.
                    rowItem["Id"] = this.strJournalId;
                    rowItem["From"] = this.m_oJournal.SenderEmailAddress;
                    rowItem["Subject"] = this.m_oJournal.Subject;
                    rowItem["Type"] = this.strType;
                    rowItem["FolderID"] = this.strFolderId;
                    // The table columns are text, so the flag is stored as "True" or "False".
                    rowItem["Has Attachment"] = this.boolHasAttachment.ToString();
                    // StartTime is this object's own field, not m_oJournal.Start. The mapping
                    // methods never set it, so it shows DateTime.MinValue.
                    rowItem["Start Time"] = this.StartTime.ToString();
                   
                    // The row goes into the table object the caller passed, so the caller sees it
                    // through the same reference.
                    p_dtabFolderItems.Rows.Add(rowItem);
                    
                }
                v_boolReturn = true;
            }
            catch (Exception e)
            {
                ObjectHolder.m_objLogFile.Error(e.Message);
                ObjectHolder.m_objLogFile.Error(e.StackTrace);
            }
            return v_boolReturn;
        }
       
        /// <summary>
        /// Keeps one DataTable per folder id in the shared map. It creates and initializes a table
        /// on the first item of a folder, then appends a row. A new table is stored only if both
        /// steps succeed. A null folder id makes the Hashtable throw, and the method returns false.
        /// </summary>
        internal bool AddItemToGlobalHash()
        {
            bool v_boolReturn = false;
            DataTable v_dtabItem = null;
            try
            {
                // The map lives on the shared ApplicationVariables, so rows from every EdbJounal
                // that shares those variables go into the same folder tables.
                if (this.m_appVariables.hshFidDatatableMap.Contains(this.strFolderId))
                {
                    // The table stored for this folder by an earlier item is reused, so rows pile
                    // up in the order items are added.
                    v_dtabItem = (DataTable)m_appVariables.hshFidDatatableMap[this.strFolderId];
                    v_boolReturn = SetDatatableValues(ref v_dtabItem);
                    if (v_boolReturn)
                        this.m_appVariables.hshFidDatatableMap[this.strFolderId] = v_dtabItem;
                }
                else
                {
                    // A table that fails initialization or its first row is discarded, so the next
                    // item of this folder starts again with a fresh table. When the first item's
                    // class is not listed, the empty table is still stored, because
                    // SetDatatableValues returns true.
                    v_dtabItem = new DataTable();
                    v_boolReturn = InitializeDatatable(ref v_dtabItem);
                    if (v_boolReturn)
                        v_boolReturn = SetDatatableValues(ref v_dtabItem);
                    if (v_boolReturn)
                        this.m_appVariables.hshFidDatatableMap[this.strFolderId] = v_dtabItem;
                }
            }
            catch (Exception e)
            {
                ObjectHolder.m_objLogFile.Error(e.Message);
                ObjectHolder.m_objLogFile.Error(e.StackTrace.ToString());
            }
            return v_boolReturn;

        }

        /// <summary>
        /// Copies only the subject from a view-table row. Always returns false. It throws if
        /// m_oJournal has not yet been created by one of the mapping methods.
        /// </summary>
        internal bool SetPropertiesFromViewTable(ViewTableJournalProperties p_Row)
        {
            bool v_boolReturn = false;
            // The subject from the view row replaces whatever the mapping method set.
            this.m_oJournal.Subject = p_Row.Subject;
            return v_boolReturn;
        }

        /// <summary>
        /// Version-specific mapping for named columns. CodePage and BodyType are applied first,
        /// then the inline and off-page property blobs, then the remaining columns. This order lets
        /// body decoding see the codepage and body format. Returns true unless an exception escapes
        /// the outer try.
        /// </summary>
        internal bool SetMessageTableFields_2013(ref Dictionary<string, ArrayList> p_dictColVal, ref string p_strTableName, string p_strMailBoxID)
        {
            bool v_boolReturn = false;
            // FolderId fills only this JournalID. strFolderId is not set by this method, so
            // AddItemToGlobalHash gets no folder key from it.
            JournalID v_JournalId = new JournalID();
            FolderID v_FolderID = new FolderID();
            // Both codepages default to 1252 and stay so if the CodePage list is null. In that
            // case the item's own InternetCodepage is not set here.
            int v_PidTagInternetCodepage = 1252;
            int v_PidTagMessageCodepage = 1252;
            // Body format defaults to 3. With a null BodyType list, the item's BodyFormat is left
            // as the new JournalItem set it, and the body switch below reads that value.
            int v_intBodyFormat = 3;
            // Reused for the inline blob, the off-page blob and each body column.
            byte[] v_btData = null;
            ArrayList v_Column = null;
            try
            {
                m_oJournal = new JournalItem();
                m_oJournal.m_objIPMClassType = IPMClassType.IPM_JOURNAL;

                // Indexing the dictionary throws KeyNotFoundException when CodePage is absent. The
                // outer catch then returns false with only a bare JournalItem.
                v_Column = p_dictColVal["CodePage"];
                if (v_Column != null)
                {
                    // An empty list throws on [0] inside this try and also falls back to 1252.
                    try { v_PidTagInternetCodepage = Convert.ToInt32(v_Column[0].ToString()); }
                    catch (Exception exp) { v_PidTagInternetCodepage = 1252; }
                    // The item gets the parsed codepage, or 1252 after a parse failure, before any
                    // blob entry of type 16350 can replace it.
                    m_oJournal.InternetCodepage = v_PidTagInternetCodepage;

                    // The message codepage follows the internet codepage until SetProperties_2013
                    // replaces it from the property blob.
                    v_PidTagMessageCodepage = v_PidTagInternetCodepage;
                }

                // Like CodePage, this key is required. If it is missing, the method throws before
                // any blob is read.
                v_Column = p_dictColVal["BodyType"];
                if (v_Column != null)
                {
                    try 
                    { 
                        // Example: BodyType 5 is clamped to 3, while 0 and negative values pass
                        // unchanged. All of them reach the default branch of the body switch.
                        v_intBodyFormat = Convert.ToInt32(v_Column[0].ToString());
                        // Clamped to 3 so that any unknown format falls through to the HTML branch
                        // of the body switch.
                        if (v_intBodyFormat > 3)
                            v_intBodyFormat = 3;
                    }
                    catch (Exception exp) { v_intBodyFormat = 3; }
                    // Stored on the item at once, because the body switch inside the column loop
                    // reads the item's BodyFormat, not this local.
                    m_oJournal.BodyFormat = v_intBodyFormat;
                }
                // The inline blob is optional. Without it the message codepage stays equal to the
                // internet codepage.
                if (p_dictColVal.ContainsKey("PropertyBlob"))
                {
                    v_Column = p_dictColVal["PropertyBlob"];
                    // An empty list throws on [0] outside any inner try. The outer catch then ends
                    // the whole method, and no named column is mapped.
                    if (v_Column[0] != null)
                    {
                        // ToString on a byte[] returns the type name, so this test is how a binary
                        // column is told apart from a hex string.
                        if(v_Column[0].ToString().ToUpper()=="SYSTEM.BYTE[]")
                        v_btData = (byte[])v_Column[0];
                        else
                        v_btData = this.m_appVariables.m_objHelper.HexStringToByteArray(v_Column[0].ToString());
                    }
                    // The out parameter overwrites v_PidTagMessageCodepage with the codepage found
                    // in the blob, or keeps the item's current one if none is found.
                    if (v_btData != null)
                        SetProperties_2013(v_btData, p_strMailBoxID, out v_PidTagMessageCodepage);
                }

               
                      
                // If this column's value is null, v_btData still holds the inline blob, and that
                // blob is parsed a second time.
                if (p_dictColVal.ContainsKey("OffPagePropertyBlob"))
                {
                    // A null or empty list here throws in the same way as the inline blob and ends
                    // the method before the column loop.
                    v_Column = p_dictColVal["OffPagePropertyBlob"];
                    if (v_Column[0] != null)
                    {
                        if (v_Column[0].ToString().ToUpper() == "SYSTEM.BYTE[]")
                            v_btData = (byte[])v_Column[0];
                        else
                            v_btData = this.m_appVariables.m_objHelper.HexStringToByteArray(v_Column[0].ToString());
                    }
                    // The off-page codepage goes into a throwaway local. Only the inline blob
                    // decides the codepage used for the body.
                    int v_intCodePage = 0;
                    if (v_btData != null)
                        SetProperties_2013(v_btData, p_strMailBoxID, out v_intCodePage);
                    
                        
                }
             
               
                // Named columns run after both blobs, so DateSent, DateReceived, Importance and
                // the body columns overwrite anything the blobs set for the same fields.
                foreach (string strColumnName in p_dictColVal.Keys)
                {
                    
                    ArrayList x = p_dictColVal[strColumnName];
                    try
                    {
                        // Skips empty columns and the literal text NULL. This stops DateTime.Parse
                        // and int.Parse from failing on placeholders.
                        if ((x != null) && (x.Count > 0) && (null != x[0]) && (x[0].ToString().ToUpper() != "NULL")  && (!string.IsNullOrEmpty(x[0].ToString()) ))
                        {
                            switch (strColumnName)
                            {
                                #region Index
                                case "DateSent":
                                    // DateTime.Parse uses the current culture. Text in another
                                    // date format throws, and the column is skipped by the
                                    // per-column catch.
                                    m_oJournal.SentOn = DateTime.Parse(x[0].ToString());
                                    break;
                                case "DateReceived":
                                    // Replaces any time that blob type 3590 filled.
                                    m_oJournal.ReceivedTime = DateTime.Parse(x[0].ToString());
                                    break;
                                case "IsRead":
                                    // Lowercased first, so "True" and "TRUE" both mark the item
                                    // read. Every other value marks it unread.
                                    if (x[0].ToString().ToLower().Equals("true"))
                                    {
                                        m_oJournal.UnRead = false;
                                    }
                                    else
                                    {
                                        m_oJournal.UnRead = true;
                                    }
                                    break;
                                case "Importance":
                                    try
                                    {
                                        // Unlike the older layouts, the raw value is stored with
                                        // no +1 shift.
                                        this.m_oJournal.Importance = int.Parse(x[0].ToString());
                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Info(ex.Message);
                                        ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    break;
                                case "Content":
                                // Both columns decode the same way. If both are present, the one
                                // enumerated last overwrites the body.
                                case "NativeBody":
                                    #region
                                    // Starts empty, so a value whose hex conversion returns null
                                    // still writes an empty body below.
                                    string v_strFinalBody = "";
                                    v_btData = null;
                                    if (x[0] != null)
                                    {
                                        if (x[0].ToString().ToUpper() == "SYSTEM.BYTE[]")
                                        {
                                            v_btData = (byte[])x[0];
                                        }
                                        else
                                        {
                                            v_btData = this.m_appVariables.m_objHelper.HexStringToByteArray(x[0].ToString());
                                        }
                                    }
                                    if (v_btData != null)
                                    {
                                        // LZFu-compressed data is decoded with the message
                                        // codepage taken from the blob. Raw text below uses the
                                        // internet codepage.
                                        if (this.m_appVariables.m_objHelper.isLzfuDecoderVersion2Data(v_btData))
                                        this.m_appVariables.m_objHelper.LzfuDecoderVersion2(v_btData, v_PidTagMessageCodepage, out v_strFinalBody);
                                        else
                                        {
                                            if (v_btData[0] ==(byte)24 )
                                            {
                                                // 0x18: compressed with the Windows specific compression algorithm.
                                                byte[] v_btDeCompContent = null;
                                                this.m_appVariables.m_objHelper.DecompressWin2k3(ref v_btData, out v_btDeCompContent);
                                                // The decompressed bytes become a continuous
                                                // uppercase hex string, not decoded text, and that
                                                // string is the body.
                                                if (v_btDeCompContent != null)
                                                    v_strFinalBody = BitConverter.ToString(v_btDeCompContent).Replace("-", "");
                                            }
                                            else
                                            {
                                                // GetEncoding throws for an unknown codepage number,
                                                // so a bad codepage loses the body for this column.
                                                System.Text.Encoding enc = System.Text.Encoding.GetEncoding(v_PidTagInternetCodepage);
                                                if (enc != null)
                                                    v_strFinalBody = enc.GetString(v_btData);
                                            }
                                        }
                                    }
                                    #endregion
                                    // Format 1 keeps plain text. Format 2 stores the text as RTF
                                    // and sets format 3. Anything else stores HTML and sets format
                                    // 2. The stored format is therefore swapped between the RTF
                                    // and HTML codes.
                                    switch (m_oJournal.BodyFormat)
                                    {
                                    	case 1:
                                            m_oJournal.Body = v_strFinalBody;
                                        break;
                                        // Example: with BodyType 2, the first body column goes to
                                        // RTFBody and BodyFormat becomes 3. A later body column in
                                        // the same row then takes the default branch, writes
                                        // HTMLBody and sets BodyFormat back to 2.
                                        case 2:
                                            m_oJournal.RTFBody = v_strFinalBody;
                                            m_oJournal.BodyFormat = 3;
                                        break;
                                        default:
                                            m_oJournal.HTMLBody = v_strFinalBody;
                                            m_oJournal.BodyFormat = 2;
                                        break;
                                    }
                                    break;
                                case "MessageId":
                                    // Uses the message id set on the object, not the column value.
                                    // The column's presence only triggers the assignment.
                                    v_JournalId.strJournalID = this.m_messageID;
                                    break;
                                case "FolderId":
                                    v_FolderID.m_strFolderID = x[0].ToString();
                                    // The Journal_ID built from these two columns is attached only
                                    // after the loop, so the order of the two columns does not
                                    // matter.
                                    v_JournalId.m_objFolderID = v_FolderID;
                                    break;
                                case "SubobjectsBlob":
                                    ArrayList v_arrAttachment = null;
                                    string[] v_strAttachment = null;
                                    Attachment oAttachment = null;
                                    try
                                    {
                                        v_arrAttachment = p_dictColVal["SubobjectsBlob"];
                                        if (v_arrAttachment[0] != null)
                                        {
                                            string v_strTemp = string.Empty;
                                            // Binary sub-object data is turned into a continuous
                                            // hex string before the attachment ids are parsed.
                                            if (v_arrAttachment[0].ToString().ToUpper() == "SYSTEM.BYTE[]")
                                                v_strTemp = BitConverter.ToString((byte[])v_arrAttachment[0]).Replace("-", "");
                                            else
                                                v_strTemp = v_arrAttachment[0].ToString();
                                            v_strAttachment = null;
                                            // The return value of GetAttachmentIds_2013 is not
                                            // checked. Only a non-null id array creates the
                                            // attachment lists.
                                            EdbAttachment.GetAttachmentIds_2013(v_strTemp, out v_strAttachment, this.m_appVariables);
                                            if (null != v_strAttachment)
                                            {
                                                this.m_oJournal.Attachments = new ArrayList();
                                                this.m_attachOffsetList = new ArrayList();
                                                for (int v_intCount = 0; v_intCount < v_strAttachment.Length; v_intCount++)
                                                {
                                                    oAttachment = null;
                                                    // In this layout, attachments live in a per-mailbox
                                                    // table named after the mailbox id.
                                                    string v_strAVTableName = "Attachment_" + p_strMailBoxID;
                                                    // GetAttachment_2013 also receives the mailbox id,
                                                    // unlike the GetAttachment call of the other
                                                    // layouts.
                                                    EdbAttachment.GetAttachment_2013(v_strAttachment[v_intCount], p_strMailBoxID, false, v_strAVTableName, out oAttachment, this.m_appVariables);
                                                    if (null != oAttachment)
                                                    {
                                                        // Data with no extension is marked .ole when the
                                                        // helper detects an OLE file. This runs before the
                                                        // emptiness test, so such an attachment is kept.
                                                        if (oAttachment.AsArray != null && string.IsNullOrEmpty(oAttachment.Extension))
                                                            if (this.m_appVariables.m_objHelper.CheckIfOLEFile(oAttachment.AsArray))
                                                            {
                                                                // Example: "data" becomes "data.ole". A null
                                                                // FileName becomes ".ole", since string
                                                                // concatenation treats null as empty.
                                                                oAttachment.Extension = ".ole";
                                                                oAttachment.FileName = oAttachment.FileName + ".ole";
                                                            }
                                                        bool bAttachDel = false;
                                                        // An entry with no data, name, extension or size
                                                        // that is not embedded is dropped. It gets no offset
                                                        // record either, so the two lists stay aligned.
                                                        if (oAttachment.AsArray == null && string.IsNullOrEmpty(oAttachment.FileName) && string.IsNullOrEmpty(oAttachment.Extension) && oAttachment.FileSize == 0 && oAttachment.IsEmbeded == false)

                                                            bAttachDel = true;

                                                        if (false == bAttachDel)
                                                        {
                                                            oAttachment.Attachment_ID = new AttachmentID("", "", "", "", v_strAttachment[v_intCount]);
                                                            this.m_oJournal.Attachments.Add(oAttachment);

                                                            // Offset records here name the per-mailbox
                                                            // attachment table, not the table passed in by the
                                                            // caller.
                                                            AttachmentOffset v_offsetTemp = new AttachmentOffset(v_strAVTableName, v_strAttachment[v_intCount], this.m_messageID, oAttachment.FileName);
                                                            this.m_attachOffsetList.Add(v_offsetTemp);
                                                        }
                                                    }
                                                    else
                                                        ObjectHolder.m_objLogFile.Info("Attachment object null");
                                                }
                                            }
                                        }
                                    }
                                    catch (Exception ex) 
                                    {
                                        // Unlike the other layouts, attachment failures here are
                                        // logged at Error level.
                                        ObjectHolder.m_objLogFile.Error(ex.Message);
                                        ObjectHolder.m_objLogFile.Error(ex.StackTrace);
                                    }
                                    finally
                                    {
                                        v_arrAttachment = null;
                                        v_strAttachment = null;
                                        oAttachment = null;
                                    }
                                    break;
                                case "Size":
                                    // int.Parse overflows for sizes above int.MaxValue. The
                                    // per-column catch then drops the size.
                                    m_oJournal.Size = int.Parse(x[0].ToString());
                                    break;
                                case "HasAttachments":
                                    // Case-sensitive compare: "True" counts as false here, unlike
                                    // IsRead, which lowercases first.
                                    if (x[0].ToString() == "true")
                                        boolHasAttachment = true;
                                    else
                                        boolHasAttachment = false;
                                    break;
                                case "MessageClass":
                                    // Same pair of fields as S1a in the other layouts. The class
                                    // filter in SetDatatableValues reads strType.
                                    strType=x[0].ToString();
                                    m_oJournal.MessageClass = x[0].ToString();
                                    break;
                                case "RecipientList":
                                    try
                                    {
                                        string v_strTo = null;
                                        string v_strCc = null;
                                        string v_strBcc = null;
                                        string strTemp=x[0].ToString();
                                        // No prefix guard here. The empty value was already
                                        // excluded by the column filter above.
                                        EdbRecipient.GetRecepients(strTemp, ref v_strTo, ref v_strCc, ref v_strBcc, this.m_appVariables);
                                        m_oJournal.To = v_strTo;
                                        m_oJournal.CC = v_strCc;
                                        m_oJournal.BCC = v_strBcc;

                                        strTemp = null;
                                        v_strTo = null;
                                        v_strCc = null;
                                        v_strBcc = null;
                                    }
                                    catch (Exception e)
                                    {
                                        ObjectHolder.m_objLogFile.Info(e.Message);
                                        ObjectHolder.m_objLogFile.Info(e.StackTrace);
                                    }
                                    break;
                                case "Sensitivity":
                                    try
                                    {
                                        // None of the other mapping methods set Sensitivity. A
                                        // non-numeric value is logged at Info and left unset.
                                        m_oJournal.Sensitivity = int.Parse(x[0].ToString());
                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Info(ex.Message);
                                        ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    break;
                            #endregion
                                // CodePage, BodyType, PropertyBlob and OffPagePropertyBlob land
                                // here, because they were handled before the loop.
                                default:
                                    break;
                            }
                            // EntryType is never set in this method, so the first non-empty column
                            // sets it to "Phone Call".
                            if (null == this.EntryType)
                            {
                                //PhoneCall
                                this.EntryType = "Phone Call";
                            }
                        }
                    }
                    catch (Exception exp)
                    {
                        ObjectHolder.m_objLogFile.Error(exp.Message);
                        ObjectHolder.m_objLogFile.Error(exp.StackTrace);
                    }
                }
                                     
                // Assigned even when neither id column was present, which gives the item an empty
                // JournalID.
                m_oJournal.Journal_ID = v_JournalId;
                v_boolReturn = true;
            }
            catch (Exception p_Exp)
            {
                ObjectHolder.m_objLogFile.Error(p_Exp.Message);
                ObjectHolder.m_objLogFile.Error(p_Exp.StackTrace);
            }
            return v_boolReturn;

        }

        // Reads the journal properties from a property blob.
        internal bool SetProperties_2013(byte[] p_btData, string p_strMailboxId, out int p_PidTagInternetCodepage)
        {
            bool v_boolRetval = false;
            // Offsets read from entries are positions within this same array.
            MemoryStream msObj = new MemoryStream(p_btData);
            BinaryReader br = new BinaryReader(msObj);
            ushort result = 0;
            uint v_uiOffset = 0;
            ushort v_usPropType = 0;
            ushort v_usPropId = 0;
            ulong v_ulValue = 0;
            uint v_uiValue = 0;
            DateTime v_dtTime=DateTime.MinValue;
            string v_strValue="";
            ushort v_usBackUpPos = 0;
            double v_dbValue = 0;
            byte[] v_btzValue = null;
            // Assigned before the try, so the out parameter has a value on every path. The caller
            // gets the item's current codepage unless an entry whose type is, or is mapped to,
            // 16350 replaces it.
            p_PidTagInternetCodepage = this.m_oJournal.InternetCodepage;
            try
            {
                // If the lookup gives null or an object of another type, no entry is parsed and
                // the codepage stays as set above.
                EdbMailbox v_oEDBMailbox = m_appVariables.hshMailbox[p_strMailboxId] as EdbMailbox;
                if (v_oEDBMailbox != null)
                {
                    // The 6 bytes skipped here are assumed to precede the entry count. A blob
                    // shorter than 8 bytes throws at the read below, is logged by the outer catch,
                    // and sets no properties.
                    msObj.Position += 6;
                    // The count is an unsigned 16-bit little-endian value, the byte order
                    // BinaryReader uses.
                    result = br.ReadUInt16();
                    // Stops when the count runs out or fewer than 8 bytes are left for another
                    // entry. If the entry body throws, result is not decremented, and the next
                    // pass reads the following 8 bytes as a new entry.
                    while (result > 0 && br.BaseStream.Length - br.BaseStream.Position >= 8)
                    {    
                        try
                        {
                        // Each entry is 8 bytes: a 16-bit id, a 16-bit type and a 32-bit field.
                        // The id branches treat that field either as an inline value or as an
                        // offset into the blob.
                        v_usPropId = br.ReadUInt16();
                        v_usPropType = br.ReadUInt16();
                        v_uiOffset = br.ReadUInt32();

                        // For these ids the 32-bit field is kept as an inline value. The codepage,
                        // duration and Doc flags below read it from v_uiValue.
                        if (v_usPropId == 6168 || v_usPropId == 2056)
                        {
                            #region Property Body/HTMLBody
                            // v_uiValue keeps this value for later entries until another 6168,
                            // 2056 or 12336 entry changes it.
                            v_uiValue = v_uiOffset;
                            #endregion
                        }
                        else if (v_usPropId == 14392)
                        {
                            #region Property Date
                            // The saved position is cast to ushort, so a blob longer than 65535
                            // bytes restores to a wrong position after this jump. Later entries
                            // are then misread.
                            v_usBackUpPos = (ushort)br.BaseStream.Position;
                            // Reset first, so a tail that is too short yields MinValue instead of
                            // the previous entry's time.
                            v_dtTime = System.DateTime.MinValue;
                            // The value starts one byte past the stored offset. Example: offset 40
                            // reads an 8-byte FILETIME from bytes 41 to 48.
                            br.BaseStream.Position = v_uiOffset+1;
                            // Example: in a 100-byte blob, offset 91 moves the reader to 92 with 8
                            // bytes left, so the time is read. Offset 92 leaves 7 bytes, and
                            // v_dtTime stays MinValue.
                            if (br.BaseStream.Length - br.BaseStream.Position >= 8)
                            {
                                // The unsigned value is cast to long for FromFileTime. A value
                                // with the top bit set becomes negative, FromFileTime throws, and
                                // v_dtTime stays MinValue.
                                v_ulValue = br.ReadUInt64();
                                try
                                {
                                    // FromFileTime gives local time. A value above the DateTime
                                    // range throws and is swallowed, which leaves MinValue.
                                    v_dtTime = System.DateTime.FromFileTime((long)v_ulValue);
                                }
                                catch (Exception v_exp)
                                { }
                            }
                            br.BaseStream.Position = v_usBackUpPos;
                            #endregion
                        }
                        else if (v_usPropId == 51400)
                        {
                            #region Property Subject
                            // These readers take the array and the offset, not this reader. The
                            // entry position is therefore unchanged, and the loop continues at the
                            // next entry.
                            m_appVariables.m_objHelper.ReadMultivaluedData_2013(p_btData, v_uiOffset, out v_strValue);
                            #endregion
                        }
                        else if (v_usPropId == 18504)
                        {
                            #region Property From Email
                            // Ids 18504 and 20560 both read into v_strValue with the item's
                            // current codepage. Only the type switch below decides where that
                            // string goes.
                            m_appVariables.m_objHelper.ReadRecord(p_btData, v_uiOffset, m_oJournal.InternetCodepage, out v_strValue);
                            #endregion
                        }
                        else if (v_usPropId == 20560)
                        {
                            #region Property From name
                            m_appVariables.m_objHelper.ReadRecord(p_btData, v_uiOffset, m_oJournal.InternetCodepage, out v_strValue);
                            #endregion
                        }
                        else if (v_usPropId == 12336)
                        {
                            #region PrimaryClass
                            // Same save and restore as the date branch. Any truncation from the
                            // ushort cast applies here too.
                            v_usBackUpPos = (ushort)br.BaseStream.Position;
                            v_uiValue = 0;
                            br.BaseStream.Position = v_uiOffset + 1;
                            // This read has no length check. Near the end of the blob it throws,
                            // the entry is logged, and result is not decremented.
                            v_dbValue = br.ReadDouble();
                            br.BaseStream.Position = v_usBackUpPos;
                            #endregion
                        }
                        else
                        {
                            #region Unkonwn
                            #endregion
                        }

                        // The extended name mapping can remap the type field to a known case
                        // number. The switch below then acts on the remapped value, not the raw
                        // one.
                        if (v_oEDBMailbox.m_extendedPropertyNameMapping != null && v_oEDBMailbox.m_extendedPropertyNameMapping.ContainsKey(v_usPropType.ToString()))
                        {
                            try
                            {
                                // The lookup key is the type in decimal text, so type 32770 looks
                                // up "32770".
                                string v_strTemp = v_oEDBMailbox.m_extendedPropertyNameMapping[v_usPropType.ToString()] as string;
                                if (!string.IsNullOrEmpty(v_strTemp))
                                    v_usPropType = System.Convert.ToUInt16(v_strTemp);
                            }
                            catch (Exception exp) { }
                        }
                        #region Primarily Assigned PropertyAssignment
                        // Most cases use whatever v_strValue, v_dtTime or v_uiValue an earlier
                        // branch left behind. A case can therefore pick up a value from a previous
                        // entry when the id branch for this entry set nothing.
                        switch (v_usPropType)
                        {
                            case 55:
                                {
                                    #region Property Subject
                                    // Read with the UTF-8 codepage regardless of the item's
                                    // InternetCodepage.
                                    m_appVariables.m_objHelper.ReadRecord(p_btData, v_uiOffset, System.Text.Encoding.UTF8.CodePage, out v_strValue);
                                    this.m_oJournal.Subject = v_strValue;
                                    #endregion
                                }
                                break;
                            case 3098:
                                {
                                    #region Property SenderName
                                    // Takes the last string read by the id branches, for example
                                    // the From name or From email.
                                    this.m_oJournal.SenderName = v_strValue;
                                    #endregion
                                    break;


                                }
                            case 3613:
                                {
                                    #region Property Subject UTF16

                                    // Fills the subject only if case 55 or an earlier entry has
                                    // not already set it.
                                    if (string.IsNullOrEmpty(this.m_oJournal.Subject))
                                    {
                                        m_appVariables.m_objHelper.ReadRecord(p_btData, v_uiOffset, System.Text.Encoding.UTF8.CodePage, out v_strValue);
                                        this.m_oJournal.Subject = v_strValue;
                                    }
                                    #endregion
                                }
                                break;
                            // Categories here come from the string an id branch left, without the
                            // GetCommaSeperated reformatting of the older layout.
                            case 32770:
                                {
                                    #region Property Categories
                                    this.m_oJournal.Categories = v_strValue;
                                    #endregion
                                    break;
                                }
                            case 3590:
                                {
                                    #region Property ClientSubmitTime
                                    //set ClientSubmitTime if ReceivedTime not set.
                                    if (System.DateTime.MinValue == this.m_oJournal.ReceivedTime)
                                        this.m_oJournal.ReceivedTime = v_dtTime;
                                    #endregion
                                }
                                break;
                            case 57:
                                {
                                    #region Property Time
                                    //SentTime
                                    if (System.DateTime.MinValue == this.m_oJournal.SentOn)
                                        this.m_oJournal.SentOn = v_dtTime;
                                    #endregion
                                    break;
                                }
                            // The codepage comes from the inline value only when the id branch set
                            // v_uiValue. Otherwise v_uiValue holds an older value, or 0 after a
                            // PrimaryClass entry.
                            case 16350:
                                {
                                    #region Property Codepage
                                    //0-unicode(done internally)
                                    p_PidTagInternetCodepage = (int)v_uiValue;
                                    // The item's InternetCodepage changes even on the off-page
                                    // pass, where the caller discards the out value. The caller's
                                    // raw-text decoding uses its own local codepage taken from the
                                    // CodePage column.
                                    this.m_oJournal.InternetCodepage = p_PidTagInternetCodepage;
                                    #endregion
                                    break;
                                }
                            case 34577:
                                {
                                    #region Property DocPost
                                    // Only an inline value of exactly 1 counts as true, while 0, 2
                                    // or a leftover value sets false. The three cases below apply
                                    // the same test.
                                    if (1 == v_uiValue) this.m_oJournal.DocPosted = true;
                                    else this.m_oJournal.DocPosted = false;
                                    #endregion
                                    break;
                                }
                            case 34575:
                                {
                                    #region Property DocSave
                                    if (1 == v_uiValue) this.m_oJournal.DocSaved = true;
                                    else this.m_oJournal.DocSaved = false;
                                    #endregion
                                    break;
                                }
                            case 34576:
                                {
                                    #region Property DocRoute
                                    if (1 == v_uiValue) this.m_oJournal.DocRouted = true;
                                    else this.m_oJournal.DocRouted = false;
                                    #endregion
                                    break;
                                }
                            case 34574:
                                {
                                    #region Property DocPrint
                                    if (1 == v_uiValue) this.m_oJournal.DocPrinted = true;
                                    else this.m_oJournal.DocPrinted = false;
                                    #endregion
                                    break;
                                }
                            case 34566:
                                {
                                    #region Property Start
                                    // Start, End, CommonStart and CommonEnd take v_dtTime, which
                                    // is MinValue after a date entry whose offset left fewer than
                                    // 8 bytes.
                                    this.m_oJournal.Start = v_dtTime; 
                                    #endregion
                                break;
                                }
                            case 34568:
                                {
                                    #region Property End
                                    this.m_oJournal.End = v_dtTime; 
                                    #endregion
                                break;
                                }
                            case 34567:
                                {
                                    #region Property Duration
                                    // Unsigned-to-int cast. Values above int.MaxValue become
                                    // negative.
                                    this.m_oJournal.Duration = (int)v_uiValue;
                                    #endregion
                                break;
                                }
                            case 34105:
                                {
                                    #region Property Companies
                                    // Like Categories, Companies takes the leftover string, with
                                    // none of the column-level reformatting.
                                    this.m_oJournal.Companies = v_strValue;
                                    #endregion
                                break;
                                }
                            case 34070:
                                {
                                    #region Property CommonStart
                                    this.m_oJournal.CommonStart = v_dtTime; 
                                    #endregion
                                break;
                                }
                            case 34071:
                                {
                                    #region Property CommonEnd
                                    this.m_oJournal.CommonEnd = v_dtTime; 
                                    #endregion
                                break;
                                }
                            case 34578:
                                {
                                    #region Property Type
                                    // The item's Type takes the leftover string too. strType on
                                    // this object is untouched, so the listing filter still relies
                                    // on the MessageClass column.
                                    this.m_oJournal.Type = v_strValue;
                                    #endregion
                                break;
                                }                           
                            // The timer types are matched but store nothing, the same as the
                            // default case.
                            case 34569:
                                {
                                    #region Property TimerRunning
                                    #endregion
                                break;
                                }
                            case 34570:
                                {
                                    #region Property TimerPaused
                                    #endregion
                                break;
                                }
                            case 34571:
                                {
                                    #region Property TimerStopped
                                    #endregion
                                break;
                                }
                            case 34572:
                                {
                                    #region Property TimerRecording
                                    #endregion
                                break;
                                }
                            case 34573:
                                {
                                    #region Property TimerStarted
                                    #endregion
                                break;
                                }
                            // Types without a case, including raw types with no mapping, are read
                            // and discarded, and they still count toward the entry total.
                            default:
                                {
                                    #region Property not yet stored in CDO Message Store
                                    #endregion
                                break;

                                }
                        }   
                        #endregion
                        // Decremented only after a clean pass through the entry.
                        result--;
                        }
                        catch (Exception exp)
                        {
                            // A failed entry is logged at Error level with the marker "in loop",
                            // and the next pass reads from wherever the reader stopped.
                            ObjectHolder.m_objLogFile.Error("in loop");
                            ObjectHolder.m_objLogFile.Error(exp.Message);
                            ObjectHolder.m_objLogFile.Error(exp.StackTrace);
                        }
                    }
                }
            } 
            catch (Exception p_Exp)
            {
                // Errors outside the loop end parsing. Properties from entries already processed
                // stay on the item, since nothing is rolled back.
                ObjectHolder.m_objLogFile.Error(p_Exp.Message);
                ObjectHolder.m_objLogFile.Error(p_Exp.StackTrace);
            }
            return v_boolRetval;
        }
        #endregion
    }
}
