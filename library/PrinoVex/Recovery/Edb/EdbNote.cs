/*
 * Fills a NoteItem from one stored message row and records a summary of it per folder. The row
 * arrives as a dictionary from column name to a list whose first element is the value. One of
 * three SetMessageTableFields variants, each for a different column layout, decodes text, bodies,
 * dates, recipients and attachments into m_oNoteItem and into this object's own properties. The
 * 2013 variant first reads the code page and body type, then parses binary property blobs with
 * SetProperties_2013, and only then walks the columns. AddItemToGlobalHash turns the properties
 * into a row of the folder's DataTable in the shared application variables, so it must follow a
 * variant that set strFolderId, and m_messageID must be set before parsing wherever attachment
 * offsets or message ids are built.
 */
#region USING DIRECTIVES
using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.IO;

using TORTEZA;
using TORTEZA.SysReader2Helper;
using TORTEZA.SysMessagingItems;
using TORTEZA.FileSystemItems;
#endregion

namespace PrinoVex.Recovery.Edb
{
    /// <summary>
    /// Represents a Exchange Note 
    /// </summary>
    [Serializable ]
    public class EdbNote 
    {
		#region Initializations      

        /// <summary>
        /// Shared application state given at construction. It supplies the demo flag, the helper
        /// used for hex, LZFu and record decoding, the mailbox table and the per-folder DataTable
        /// map. Every parsing method dereferences it, so it must not be null.
        /// </summary>
        private EdbEngine.ApplicationVariables m_appVariables = null;

        /// <summary>
        /// The output object. Each SetMessageTableFields variant replaces it with a new NoteItem
        /// marked IPMClassType.Note before filling it, so a second call discards what the first
        /// built. It is public and mutable, and callers read results straight from it.
        /// </summary>
        public TORTEZA.SysMessagingItems.NoteItem m_oNoteItem = null;
        internal EdbEngine.EdbMessageOffset m_edbMessageOffset;

        /// <summary>
        /// No method in this class assigns it, so it must be set before a SetMessageTableFields
        /// variant runs. The attachment offsets built there and the MessageId case of the 2013
        /// variant copy it as it stands.
        /// </summary>
        internal string m_messageID;

        /// <summary>
        /// Holds the EdbAttachment[] for this note
        /// </summary> 
        public EdbAttachment[] objNoteAttachment;

        /// <summary>
        /// Static, so a single table is shared by every EdbNote instance rather than held per note.
        /// </summary>
        internal static Hashtable f_hshNoteMap = new Hashtable();

        /// <summary>
        /// Runs parallel to m_oNoteItem.Attachments. Both lists are created together when
        /// attachment ids are parsed, and each kept attachment adds one entry to each, so entry i
        /// here describes attachment i there. It stays null for a note whose row carries no usable
        /// attachment id list.
        /// </summary>
        internal ArrayList m_attachOffsetList = null;

        /// <summary>
        /// Identifies the folder -  associated with this note
        /// </summary>
        string m_strFolderId = null;

        /// <summary>
        /// Identifies the color of this note
        /// </summary>
        int m_iColor = 0;

        /// <summary>
        /// Identified the Mailbox associated with this note
        /// </summary>
        string m_mailBoxID = null;

        /// <summary>
        /// Represents the categories of this note
        /// </summary>
        string m_strCategories;

        /// <summary>
        /// Identifies the note
        /// </summary>
        string m_strNoteId = null;

        /// <summary>
        /// Represents the sender of the note
        /// </summary>
        string m_strFrom = null;

        /// <summary>
        /// Provides the Subject of the note
        /// </summary>
        string m_strSubject = null;

        /// <summary>
        /// Helps in identifying whether the note has attachment or not.
        /// </summary>
        bool m_boolHasAttachment;

        /// <summary>
        /// Represents the creation date of the note
        /// </summary>
        string m_strDate = null;

        /// <summary>
        /// Holds body string in HTML format
        /// </summary>
        string m_strBody = null;   

        /// <summary>
        /// Represents the type of the note
        /// </summary>
        string m_strType = null;

        /// <summary>
        ///  Represents the All To addresses present in the note
        /// </summary>
        EdbRecipient[] m_objTo = null;

        /// <summary>
        /// Holds body string in RTF format
        /// </summary>
        string m_strRTFBody = null;

        /// <summary>
        ///  Represents the CC addresses present in the note
        /// </summary>
        EdbRecipient[] m_objCC = null;

        /// <summary>
        ///  Represents the BCC addresses present in the note
        /// </summary>
        EdbRecipient[] m_objBCC = null;        

        #endregion 

        #region VARIABLES IN CONSTRUCTOR

		/// <summary>
        ///  Initializes the EdbNote with appVariables
        /// </summary>
        /// <param name="p_appVariables"></param>
        
        public EdbNote( EdbEngine.ApplicationVariables p_appVariables)
		{
            // m_oNoteItem stays null until a SetMessageTableFields variant runs, so reading it
            // before then gives null.
            m_oNoteItem = null;
            m_appVariables = p_appVariables;
        }

        #endregion 

        #region METHODS WITH THIS

        /// <summary>
        /// The setters of these properties are internal, so only this assembly fills them. Their
        /// values live on the EdbNote itself, apart from the copies written into m_oNoteItem.
        /// strFolderId is the key AddItemToGlobalHash uses to choose the folder's DataTable.
        /// </summary>
        public string strFolderId
        {
            internal set
            {
                m_strFolderId = value;
            }
            get
            {
                return m_strFolderId;
            }
        }

        /// <summary>
        /// Backs m_iColor only. The parsing methods write colour into m_oNoteItem.Color, not
        /// through this property.
        /// </summary>
        public int Color
        {
            internal set
            {
                m_iColor = value;
            }
            get
            {
                return m_iColor;
            }
        }

        public string strMailBoxID
        {
            internal set
            {
                m_mailBoxID = value;
            }
            get
            {
                return m_mailBoxID;
            }
        }

        public string Categories
        {
            internal set
            {
                m_strCategories = value;
            }
            get
            {
                return m_strCategories;
            }
        }

        /// <summary>
        /// Filled from the N67b0 column in the first two variants and written to the Id column of
        /// the folder row.
        /// </summary>
        public string strNoteId
        {
            internal set
            {
                m_strNoteId = value;
            }
            get
            {
                return m_strNoteId;
            }
        }

        /// <summary>
        /// Written to the From column of the folder row. The parsing methods in this class do not
        /// set it; the S42 column goes to the item's SenderEmailAddress instead.
        /// </summary>
        public string strFrom
        {
            internal set
            {
                m_strFrom = value;
            }
            get
            {
                return m_strFrom;
            }
        }

        /// <summary>
        /// Unlike the other properties, its setter is public. Both the Se1d and S70 columns write
        /// it, so whichever of the two the dictionary enumerates last decides the final value.
        /// </summary>
        public string strSubject
        {
            get
            {
                return m_strSubject;
            }
            set
            {
                m_strSubject = value;
            }
        }

        /// <summary>
        /// Goes into the Has Attachment column as the text of the bool.
        /// </summary>
        public bool boolHasAttachment
        {
            internal set
            {
                m_boolHasAttachment = value;
            }
            get
            {
                return m_boolHasAttachment;
            }
        }

        /// <summary>
        /// Holds the creation time as formatted by DateTime.ToString under the current culture, so
        /// the text in the folder row depends on the machine's culture settings.
        /// </summary>
        public string strDate
        {
            internal set
            {
                m_strDate = value;
            }
            get
            {
                return m_strDate;
            }
        }

        /// <summary>
        /// Also serves as the test for the RTF fallback. When it is still null or empty after the
        /// column loop, the first two variants try the N1009 column instead.
        /// </summary>
        public string strBody
        {
            internal set
            {
                m_strBody = value;
            }
            get
            {
                return m_strBody;  
            }
        }

        /// <summary>
        /// Message class text from the S1a column, shown in the Type column of the folder row.
        /// </summary>
        public string strType
        {
            internal set
            {
                m_strType = value;
            }
            get
            {
                return m_strType;
            }
        }

        /// <summary>
        /// The parsers here do not fill the EdbRecipient arrays behind To, CC and BCC. Recipients
        /// go into m_oNoteItem as plain strings instead.
        /// </summary>
        public EdbRecipient[] To
        {
            internal set
            {
                m_objTo = value;
            }
            get
            {
                return m_objTo;
            }
        }

        public string strRTFBody
        {
            internal set
            {
                m_strRTFBody = value;
            }
            get
            {
                return m_strRTFBody;
            }
        }

        public EdbRecipient[] CC
        {
            internal set
            {
                m_objCC = value;
            }
            get
            {
                return m_objCC;
            }
        }

        public EdbRecipient[] BCC
        {
            internal set
            {
                m_objBCC = value;
            }
            get
            {
                return m_objBCC;
            }
        }

#endregion

        #region SETTING TABLE FIELD

        /// <summary>
        /// Rebuilds m_oNoteItem from one row whose columns map a name to a list whose first element
        /// is the value. Each key is handled inside its own try, so a bad column is logged and
        /// skipped while the rest still load. The result is true once the loop and the RTF fallback
        /// finish, even if some columns failed. It is false when something outside the per-key
        /// handling throws. Both parameters are ref, but neither is reassigned here.
        /// </summary>
        internal bool SetMessageTableFields(ref Dictionary<string, ArrayList> p_dictColVal, ref String p_strTableName)
        {
            bool boolRetVal = false;
            ArrayList objColumnValue = null;

            try
            {
                // Replacing the item first keeps fields from an earlier call out of this one. The
                // EdbNote's own properties, such as strBody, are not reset and keep earlier values
                // until they are overwritten.
                this.m_oNoteItem = new NoteItem();
                m_oNoteItem.m_objIPMClassType = IPMClassType.Note;

                // Keys are processed in the dictionary's enumeration order. Where two keys write
                // the same target, such as N1013 and S1000 both setting the body, the one
                // enumerated later wins.
                foreach (string Key in p_dictColVal.Keys)
                {
                    objColumnValue = p_dictColVal[Key];

                    try
                    {
                        // Columns with a null list or a null first value are skipped. An empty
                        // list throws on index 0, which the per-key catch logs before the loop
                        // moves to the next key.
                        if ((objColumnValue != null) && (objColumnValue[0] != null))
                        {
                            switch (Key)
                            {
                                // All three keys feed the same colour field. int.Parse throws on
                                // text that is not a number or is out of range, such as
                                // 3000000000, and the per-key catch logs it.
                                case "L8213":
                                case "L8223":
                                case "L8228":
                                    //Color
                                    this.m_oNoteItem.Color = int.Parse(objColumnValue[0].ToString());

                                    break;

                                // With the demo flag set, the text goes through
                                // AddStringsForDemoReader before it is stored; otherwise it is
                                // copied as is. The same pattern recurs for the other text
                                // columns.
                                case "S42":
                                    //SenderName
                                    if (m_appVariables.isReaderDemo)
                                    {
                                        m_oNoteItem.SenderEmailAddress = m_appVariables.m_objHelper.AddStringsForDemoReader(objColumnValue[0].ToString());
                                    }
                                    else
                                    {
                                        m_oNoteItem.SenderEmailAddress = objColumnValue[0].ToString();
                                    }
                                    break;

                                // The value ends up as both the item's Subject and strSubject, the
                                // same targets as S70, so these two keys overwrite each other.
                                case "Se1d":
                                    //Se1d--> SenderEmailAddress
                                    string strSenderEmailAddress = null;
                                    if (m_appVariables.isReaderDemo)
                                    {
                                        strSenderEmailAddress = m_appVariables.m_objHelper.AddStringsForDemoReader(objColumnValue[0].ToString());
                                    }
                                    else
                                    {
                                        strSenderEmailAddress = objColumnValue[0].ToString();
                                    }
                                    m_oNoteItem.Subject = strSenderEmailAddress;
                                    this.strSubject = strSenderEmailAddress;
                                    break;

                                case "S70":
                                    //S70--> Subject
                                    string strSubject = null;
                                    if (m_appVariables.isReaderDemo)
                                    {
                                        strSubject = m_appVariables.m_objHelper.AddStringsForDemoReader(objColumnValue[0].ToString());
                                    }
                                    else
                                    {
                                        strSubject = objColumnValue[0].ToString();
                                    }
                                    m_oNoteItem.Subject = strSubject;
                                    this.strSubject = strSubject;
                                    break;

                                case "Q6748":
                                    //Q6748--> FolderID
                                    this.strFolderId = objColumnValue[0].ToString();
                                    break;

                                case "N67b0":
                                    //N67b0--> NoteID
                                    this.strNoteId = objColumnValue[0].ToString();
                                    break;

                                // The comparison is case-sensitive. Only the exact text true sets
                                // the flag, so True or 1 leave it false.
                                case "Be1b":
                                    //Be1b--> HasAttachment
                                    if (objColumnValue[0].ToString() == "true")
                                    {
                                        this.boolHasAttachment = true;
                                    }
                                    else
                                    {
                                        this.boolHasAttachment = false;
                                    }
                                    break;

                                // Example: the hex text 4142 becomes the bytes 0x41 0x42 and
                                // decodes to AB. The decoded text replaces both strBody and the
                                // item's HTMLBody. A decoding failure is logged and leaves any
                                // earlier body untouched.
                                case "N1013":
                                    //N1013--> Body
                                    string strBody = null;
                                    byte[] btData = null;
                                    try
                                    {
                                        if (objColumnValue[0] != null)
                                        {
                                            byte[] arrBinaryData = null;

                                            // The body may arrive as raw bytes or as a hex string.
                                            // Both are decoded as UTF-8.
                                            if (objColumnValue[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                            {
                                                arrBinaryData = (byte[])objColumnValue[0];
                                            }
                                            else
                                            {
                                                arrBinaryData = m_appVariables.m_objHelper.HexStringToByteArray(objColumnValue[0].ToString());
                                            }

                                            // UTF8Encoding built with its default constructor
                                            // replaces invalid byte sequences with U+FFFD instead
                                            // of throwing, so a malformed body still yields text.
                                            UTF8Encoding objUTF8 = new UTF8Encoding();
                                            this.strBody = objUTF8.GetString(arrBinaryData);
                                            m_oNoteItem.HTMLBody = this.strBody;
                                        }                                        
                                    }
                                    catch (Exception e1)
                                    {
                                        EdbEngine.ObjectHolder.m_objLogFile.Info(e1.Message);
                                        EdbEngine.ObjectHolder.m_objLogFile.Info(e1.StackTrace);
                                    }
                                    strBody = null;
                                    btData = null;

                                    break;

                                // These are three alternative category columns writing the same
                                // field, so the last non-null one enumerated wins.
                                case "MS80db":
                                case "MS8008":
                                case "MS8025":
                                    m_oNoteItem.Categories = objColumnValue[0].ToString();
                                    break;

                                // Uses the same byte-or-hex handling as N1013 but decodes as
                                // ASCII, which turns every byte above 0x7F into a question mark.
                                // It writes the same body targets as N1013 and so competes with
                                // it.
                                case "S1000":
                                    if (objColumnValue[0] != null)
                                    {
                                        byte[] arrBinaryData = null;

                                        if (objColumnValue[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                        {
                                            arrBinaryData = (byte[])objColumnValue[0];
                                        }
                                        else
                                        {
                                            arrBinaryData = m_appVariables.m_objHelper.HexStringToByteArray(objColumnValue[0].ToString());
                                        }

                                        ASCIIEncoding objASCII = new ASCIIEncoding();
                                        this.strBody = objASCII.GetString(arrBinaryData);
                                        m_oNoteItem.HTMLBody = this.strBody;
                                    }

                                    break;

                                // The column holds a Windows FILETIME count of 100-nanosecond
                                // ticks since the FILETIME epoch. FromFileTime converts it to
                                // local time. A negative value throws ArgumentOutOfRangeException,
                                // which is logged here, leaving the date unset.
                                case "T39":
                                    //T39--,EdbNote.StrDate
                                    try
                                    {
                                        long lTime = Convert.ToInt64(objColumnValue[0].ToString());
                                        DateTime objDateTime = DateTime.FromFileTime((long)lTime);
                                        // strDate takes the culture-dependent text, while the item
                                        // keeps the DateTime value itself.
                                        strDate = objDateTime.ToString();
                                        m_oNoteItem.CreationTime = objDateTime;
                                    }
                                    catch (Exception e1)
                                    {
                                        EdbEngine.ObjectHolder.m_objLogFile.Info(e1.Message);
                                        EdbEngine.ObjectHolder.m_objLogFile.Info(e1.StackTrace);
                                    }
                                    break;

                                // The same text is kept as strType for the folder row and as the
                                // item's MessageClass.
                                case "S1a":
                                    //EdbNote.strType
                                    //S1a-->strType
                                    strType = objColumnValue[0].ToString();
                                    m_oNoteItem.MessageClass = objColumnValue[0].ToString();
                                    break;

                                // EdbRecipient.GetRecepients parses the recipient column into
                                // three strings, one each for To, CC and BCC, and these replace
                                // whatever the item held. Parsing errors are logged and leave the
                                // item's recipients as they were.
                                case "N67b4":
                                    try
                                    {
                                        string strData = null;
                                        string strTo = null;
                                        string strCC = null;
                                        string strBCC = null;
                                        strData = null;
                                        strData = objColumnValue[0].ToString();
                                        EdbRecipient.GetRecepients(strData, ref strTo, ref strCC, ref strBCC, m_appVariables);
                                        this.m_oNoteItem.To = strTo;
                                        this.m_oNoteItem.CC = strCC;
                                        this.m_oNoteItem.BCC = strBCC;
                                        strData = null;
                                        strTo = null;
                                        strCC = null;
                                        strBCC = null;
                                    }
                                    catch (Exception e1)
                                    {
                                        EdbEngine.ObjectHolder.m_objLogFile.Info(e1.Message);
                                        EdbEngine.ObjectHolder.m_objLogFile.Info(e1.StackTrace);
                                    }

                                    break;

                                // Attachments are rebuilt from the column text. The column is read
                                // again by key, GetAttachmentIds splits its text into ids, and
                                // each id is loaded from the table named by p_strTableName. Any
                                // exception here is swallowed without logging, so a failure part
                                // way leaves the lists holding only the attachments loaded so far.
                                case "N67b3":
                                    //N67b3--,EdbNote.ObjNoteAttachment
                                    ArrayList objData = null;
                                    string[] arrAttachmentIds = null;
                                    TORTEZA.SysMessagingItems.Attachment objAttach = null;

                                    try
                                    {
                                        objData = p_dictColVal["N67b3"];
                                        if (objData[0] != null)
                                        {
                                            string strData = objData[0].ToString();
                                            arrAttachmentIds = null;

                                            // Both lists are created only when parsing succeeds
                                            // and yields a non-null array. Otherwise the item's
                                            // Attachments stays as the fresh item has it, and
                                            // m_attachOffsetList keeps its previous value.
                                            if (EdbAttachment.GetAttachmentIds(strData, out arrAttachmentIds))
                                            {
                                                if (arrAttachmentIds != null)
                                                {                                                  
                                                    m_oNoteItem.Attachments = new ArrayList();
                                                    m_attachOffsetList = new ArrayList();

                                                    for (int iCtrAtt = 0; iCtrAtt < arrAttachmentIds.Length; iCtrAtt++)
                                                    {
                                                        objAttach = null;

                                                        EdbAttachment.GetAttachment(arrAttachmentIds[iCtrAtt], false, p_strTableName, out objAttach, m_appVariables);

                                                        // A null result is logged and skipped, so one
                                                        // unreadable attachment does not stop the loop.
                                                        if (objAttach != null)
                                                        {
                                                            // An attachment counts as empty only when all five
                                                            // checks hold: no data array, no file name, no
                                                            // extension, size zero and not embedded. If any one
                                                            // carries something, for example a name without
                                                            // data, the attachment is kept.
                                                            bool IsEmptyAttachment = false;
                                                            if (objAttach.AsArray == null &&
                                                                string.IsNullOrEmpty(objAttach.FileName) &&
                                                                string.IsNullOrEmpty(objAttach.Extension) &&
                                                                objAttach.FileSize == 0 &&
                                                                objAttach.IsEmbeded == false)
                                                                IsEmptyAttachment = true;
                                                            if (!IsEmptyAttachment)
                                                            {                                                                
                                                                // The attachment id is stored as the last field of
                                                                // the AttachmentID, and the other four fields are
                                                                // empty strings. The matching offset entry records
                                                                // the table, the id, m_messageID and the file name,
                                                                // at the same position the attachment has in the
                                                                // item's list.
                                                                objAttach.Attachment_ID = new AttachmentID("", "", "", "", arrAttachmentIds[iCtrAtt]);                                                                
                                                                m_oNoteItem.Attachments.Add(objAttach);
                                                                EdbEngine.AttachmentOffset objAttachOffset =
                                                                    new EdbEngine.AttachmentOffset(p_strTableName, arrAttachmentIds[iCtrAtt], m_messageID, objAttach.FileName);

                                                                m_attachOffsetList.Add(objAttachOffset);
                                                            }
                                                        }
                                                        else
                                                        {
                                                            EdbEngine.ObjectHolder.m_objLogFile.Info("Attachment object null");
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    catch (Exception e1)
                                    {
                                    }
                                    finally
                                    {
                                        objData = null;
                                        arrAttachmentIds = null;
                                        objAttach = null;
                                    }
                                    break;

                                default:
                                    break;
                            }
                        }
                    }
                    catch (Exception e1)
                    {
                        EdbEngine.ObjectHolder.m_objLogFile.Error(e1.Message);
                        EdbEngine.ObjectHolder.m_objLogFile.Error(e1.StackTrace);
                    }
                }

                // Runs only after every column is processed, so it sees the body from N1013 or
                // S1000 whatever order they arrived in.
                if ((strBody == null) || (strBody == ""))
                {
                    objColumnValue = null;
                    // The N1009 value, again bytes or hex text, is handed to LzfuDecoderVersion2,
                    // and RTFBody is set only when that returns true. The decoded text does not go
                    // into strBody. Any error here is swallowed without logging.
                    if (p_dictColVal.ContainsKey("N1009"))
                    {
                        objColumnValue = p_dictColVal["N1009"];
                        if (objColumnValue[0] != null)
                        {
                            try
                            {
                                byte[] btData = null;
                                string strRTF = null;

                                if (objColumnValue[0] != null)
                                {
                                    if (objColumnValue[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                    {
                                        btData = (byte[])objColumnValue[0];
                                    }
                                    else
                                    {
                                        btData = m_appVariables.m_objHelper.HexStringToByteArray(objColumnValue[0].ToString());
                                    }
                                    if (btData != null)
                                    {
                                        if (m_appVariables.m_objHelper.LzfuDecoderVersion2(btData, out strRTF))
                                        {
                                            m_oNoteItem.RTFBody = strRTF;
                                            strRTF = null;
                                        }
                                    }
                                }
                            }
                            catch (Exception e1)
                            {
                            }
                        }
                    }
                }

                // Reached even when individual columns failed, because those failures are caught
                // inside the loop.
                boolRetVal = true;
            }
            catch (Exception e)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(e.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(e.StackTrace);
            }

            return boolRetVal;
        }

        /// <summary>
        /// Performs the same column-driven rebuild of m_oNoteItem as SetMessageTableFields, but for
        /// a different column set. It reads no colour keys, and categories come only from MS8003.
        /// The demo-reader text columns read the raw value first and replace it only when the demo
        /// flag is set. Body, date, type, recipient and attachment handling, the N1009 fallback and
        /// the meaning of the result match the first variant.
        /// </summary>
        internal bool SetMessageTableFields_2010(ref Dictionary<string, ArrayList> p_dictColVal, ref String p_strTableName)
        {
            bool boolRetVal = false;
            ArrayList objColumnValue = null;

            try
            {
                this.m_oNoteItem = new NoteItem();
                m_oNoteItem.m_objIPMClassType = IPMClassType.Note;

                // As in the first variant, keys are handled in enumeration order, each guarded
                // separately. Unmatched keys fall to default and are ignored.
                foreach (string Key in p_dictColVal.Keys)
                {
                    objColumnValue = p_dictColVal[Key];

                    try
                    {
                        if ((objColumnValue != null) && (objColumnValue[0] != null))
                        {
                            switch (Key)
                            {
                                case "S42":
                                    //SenderName
                                    if (m_appVariables.isReaderDemo)
                                    {
                                        m_oNoteItem.SenderEmailAddress = m_appVariables.m_objHelper.AddStringsForDemoReader(objColumnValue[0].ToString());
                                    }
                                    else
                                    {
                                        m_oNoteItem.SenderEmailAddress = objColumnValue[0].ToString();
                                    }
                                    break;

                                // Subject is fed by both Se1d and S70, so whichever comes later
                                // replaces the other.
                                case "Se1d":
                                    //Se1d--> SenderEmailAddress
                                    string strSenderEmailAddress = objColumnValue[0].ToString();
                                    if (m_appVariables.isReaderDemo)
                                    {
                                        strSenderEmailAddress = m_appVariables.m_objHelper.AddStringsForDemoReader(objColumnValue[0].ToString());
                                    }                                    
                                    m_oNoteItem.Subject = strSenderEmailAddress;
                                    this.strSubject = strSenderEmailAddress;
                                    break;

                                case "S70":
                                    //S70--> Subject
                                    string strSubject = objColumnValue[0].ToString();
                                    if (m_appVariables.isReaderDemo)
                                    {
                                        strSubject = m_appVariables.m_objHelper.AddStringsForDemoReader(objColumnValue[0].ToString());
                                    }   
                                    m_oNoteItem.Subject = strSubject;
                                    this.strSubject = strSubject;
                                    break;

                                case "Q6748":
                                    //Q6748--> FolderID
                                    this.strFolderId = objColumnValue[0].ToString();
                                    break;

                                // The only categories column this variant reads.
                                case "MS8003":
                                    m_oNoteItem.Categories = objColumnValue[0].ToString();
                                    break;

                                case "N67b0":
                                    //N67b0--> NoteID
                                    this.strNoteId = objColumnValue[0].ToString();
                                    break;

                                // Only the exact lowercase text true sets the flag.
                                case "Be1b":
                                    //Be1b--> HasAttachment
                                    if (objColumnValue[0].ToString() == "true")
                                    {
                                        this.boolHasAttachment = true;
                                    }
                                    else
                                    {
                                        this.boolHasAttachment = false;
                                    }
                                    break;

                                // A hex string such as 4142 is first turned into the bytes 0x41
                                // 0x42. The decoded text replaces both strBody and the item's
                                // HTMLBody, and a failure is logged without changing them.
                                case "N1013":
                                    //N1013--> Body
                                    string strBody = null;
                                    byte[] btData = null;
                                    Encoding objASCII = null;
                                    try
                                    {
                                        if (objColumnValue[0] != null)
                                        {
                                            byte[] arrBinaryData = null;

                                            // Raw bytes and hex strings are both decoded as UTF-8.
                                            if (objColumnValue[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                            {
                                                arrBinaryData = (byte[])objColumnValue[0];
                                            }
                                            else
                                            {
                                                arrBinaryData = m_appVariables.m_objHelper.HexStringToByteArray(objColumnValue[0].ToString());
                                            }
                                            objASCII = new UTF8Encoding();
                                            this.strBody = objASCII.GetString(arrBinaryData);
                                            m_oNoteItem.HTMLBody = this.strBody;
                                        }
                                    }
                                    catch (Exception e1)
                                    {
                                        EdbEngine.ObjectHolder.m_objLogFile.Info(e1.Message);
                                        EdbEngine.ObjectHolder.m_objLogFile.Info(e1.StackTrace);
                                    }
                                    finally
                                    {
                                        strBody = null;
                                        btData = null;
                                        objASCII = null;
                                    }
                                    break;

                                // Same byte-or-hex path as N1013, but with ASCII decoding, so
                                // bytes above 0x7F become question marks. It shares the body
                                // targets with N1013.
                                case "S1000":
                                    if (objColumnValue[0] != null)
                                    {
                                        byte[] arrBinaryData = null;

                                        if (objColumnValue[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                        {
                                            arrBinaryData = (byte[])objColumnValue[0];
                                        }
                                        else
                                        {
                                            arrBinaryData = m_appVariables.m_objHelper.HexStringToByteArray(objColumnValue[0].ToString());
                                        }

                                        // Reuses the encoder variable declared in the N1013
                                        // case, since locals in a switch share one scope across
                                        // all sections.
                                        objASCII = new ASCIIEncoding();
                                        this.strBody = objASCII.GetString(arrBinaryData);
                                        m_oNoteItem.HTMLBody = this.strBody;
                                    }
                                    break;

                                // Same FILETIME handling as the first variant: local time from
                                // FromFileTime, culture-formatted text in strDate, and errors
                                // logged.
                                case "T39":
                                    //T39--,EdbNote.StrDate
                                    try
                                    {
                                        long lTime = Convert.ToInt64(objColumnValue[0].ToString());
                                        DateTime objDateTime = DateTime.FromFileTime((long)lTime);
                                        strDate = objDateTime.ToString();
                                        m_oNoteItem.CreationTime = objDateTime;
                                    }
                                    catch (Exception e1)
                                    {
                                        EdbEngine.ObjectHolder.m_objLogFile.Info(e1.Message);
                                        EdbEngine.ObjectHolder.m_objLogFile.Info(e1.StackTrace);
                                    }
                                    break;

                                case "S1a":
                                    //EdbNote.strType
                                    //S1a-->strType
                                    strType = objColumnValue[0].ToString();
                                    m_oNoteItem.MessageClass = objColumnValue[0].ToString();
                                    break;

                                // Recipient parsing is the same as in the first variant. Each call
                                // replaces the item's To, CC and BCC strings.
                                case "N67b4":
                                    //N67b4--,EdbNote.Recipient List
                                    try
                                    {
                                        string strTo = null;
                                        string strCC = null;
                                        string strBCC = null;
                                        string strData = objColumnValue[0].ToString();

                                        EdbRecipient.GetRecepients(strData, ref strTo, ref strCC, ref strBCC,m_appVariables);
                                        m_oNoteItem.To = strTo;
                                        m_oNoteItem.CC = strCC;
                                        m_oNoteItem.BCC = strBCC;
                                        strData = null;
                                        strTo = null;
                                        strCC = null;
                                        strBCC = null;
                                    }
                                    catch (Exception e1)
                                    {
                                        EdbEngine.ObjectHolder.m_objLogFile.Info(e1.Message);
                                        EdbEngine.ObjectHolder.m_objLogFile.Info(e1.StackTrace);
                                    }
                                    break;

                                // Attachment loading matches the first variant. Empty attachments
                                // are dropped, each kept one gets a parallel offset entry, and
                                // exceptions are swallowed.
                                case "N67b3":
                                    //N67b3--,EdbNote.ObjNoteAttachment
                                    ArrayList objData = null;
                                    string[] arrAttachmentIds = null;
                                    TORTEZA.SysMessagingItems.Attachment objAttach = null;

                                    try
                                    {
                                        objData = p_dictColVal["N67b3"];
                                        if (objData[0] != null)
                                        {
                                            string strData = objData[0].ToString();
                                            arrAttachmentIds = null;
                                            if (EdbAttachment.GetAttachmentIds(strData, out arrAttachmentIds))
                                            {
                                                if (arrAttachmentIds != null)
                                                {                                                 
                                                    m_oNoteItem.Attachments = new ArrayList();
                                                    m_attachOffsetList = new ArrayList();

                                                    for (int iCtrAtt = 0; iCtrAtt < arrAttachmentIds.Length; iCtrAtt++)
                                                    {
                                                        objAttach = null;

                                                        EdbAttachment.GetAttachment(arrAttachmentIds[iCtrAtt], false, p_strTableName, out objAttach, m_appVariables);

                                                        if (objAttach != null)
                                                        {

                                                            bool IsEmptyAttachment = false;
                                                            if (objAttach.AsArray == null &&
                                                                string.IsNullOrEmpty(objAttach.FileName) &&
                                                                string.IsNullOrEmpty(objAttach.Extension) &&
                                                                objAttach.FileSize == 0 &&
                                                                objAttach.IsEmbeded == false)
                                                                IsEmptyAttachment = true;
                                                            if (!IsEmptyAttachment)
                                                            {
                                                                objAttach.Attachment_ID = new AttachmentID("", "", "", "", arrAttachmentIds[iCtrAtt]);
                                                                m_oNoteItem.Attachments.Add(objAttach);
                                                                EdbEngine.AttachmentOffset objAttachOffset =
                                                                    new EdbEngine.AttachmentOffset(p_strTableName, arrAttachmentIds[iCtrAtt], m_messageID, objAttach.FileName);

                                                                m_attachOffsetList.Add(objAttachOffset);
                                                            }
                                                        }
                                                        else
                                                        {
                                                            EdbEngine.ObjectHolder.m_objLogFile.Info("Attachment object null");
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    catch (Exception e1)
                                    {
                                    }
                                    finally
                                    {
                                        objData = null;
                                        arrAttachmentIds = null;
                                        objAttach = null;
                                    }
                                    break;

                                default:
                                    break;
                            }
                        }
                    }
                    catch (Exception e1)
                    {
                        EdbEngine.ObjectHolder.m_objLogFile.Error(e1.Message);
                        EdbEngine.ObjectHolder.m_objLogFile.Error(e1.StackTrace);
                    }
                }

                // Same fallback as the first variant, tried only when no body text was decoded
                // from N1013 or S1000.
                if ((strBody == null) || (strBody == ""))
                {
                    objColumnValue = null;
                    if (p_dictColVal.ContainsKey("N1009"))
                    {
                        objColumnValue = p_dictColVal["N1009"];
                        if (objColumnValue[0] != null)
                        {
                            try
                            {
                                byte[] btData = null;
                                string strRTF = null;

                                if (objColumnValue[0] != null)
                                {
                                    if (objColumnValue[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                    {
                                        btData = (byte[])objColumnValue[0];
                                    }
                                    else
                                    {
                                        btData = m_appVariables.m_objHelper.HexStringToByteArray(objColumnValue[0].ToString());
                                    }
                                    if (btData != null)
                                    {
                                        if (m_appVariables.m_objHelper.LzfuDecoderVersion2(btData, out strRTF))
                                        {
                                            m_oNoteItem.RTFBody = strRTF;
                                        }
                                    }
                                }
                            }
                            catch (Exception e1)
                            {
                            }
                        }
                    }
                }

                boolRetVal = true;
            }
            catch (Exception e)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(e.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(e.StackTrace);
            }

            return boolRetVal;
        }

        /// <summary>
        /// Rebuilds m_oNoteItem from a row layout that carries named columns plus binary property
        /// blobs. It reads the code page and body type first, then parses PropertyBlob and
        /// OffPagePropertyBlob through SetProperties_2013, and only then walks the columns. This
        /// order means the body decoder already knows which code page and body format to use.
        /// p_strMailBoxID selects the mailbox whose named-property mapping the blob parser
        /// consults.
        /// </summary>
        internal bool SetMessageTableFields_2013(ref Dictionary<string, ArrayList> p_dictColVal, ref String p_strTableName,string p_strMailBoxID)
        {
            bool boolRetVal = false;
            NoteID objNoteID = new NoteID();
            
            TORTEZA.SysMessagingItems.FolderID objFolerId = new TORTEZA.SysMessagingItems.FolderID();

            // 1252 is the fallback code page whenever no other is found, and HTML is the fallback
            // body type.
            int iCodepage = 1252, iBodyCodePage = 1252;
            int iBodyType = (int)BodyType.HTML;

            byte[] btPropertyBlob = null;

            ArrayList objColumnValue=null;

            try
            {
                
                m_oNoteItem = new NoteItem();
                m_oNoteItem.m_objIPMClassType = IPMClassType.Note;
                
                #region Get metadata
                // This uses the dictionary indexer rather than ContainsKey, so a row without a
                // CodePage key throws KeyNotFoundException here and the outer catch returns false.
                // The same holds for BodyType below. A value that is present but cannot be parsed
                // falls back to 1252.
                objColumnValue = p_dictColVal["CodePage"];
                if (objColumnValue != null)
                {
                    try
                    {
                        iCodepage = Convert.ToInt32(objColumnValue[0].ToString());
                    }
                    catch (Exception e)
                    {
                        iCodepage = 1252;
                    }
                    // The column's code page becomes both the item's InternetCodepage and the
                    // default for body decoding. SetProperties_2013 reads the former as its
                    // starting value.
                    m_oNoteItem.InternetCodepage = iCodepage;
                    iBodyCodePage = iCodepage;
                }

                objColumnValue = p_dictColVal["BodyType"];
                if (objColumnValue != null)
                {
                    try
                    {
                        // Values above BodyType.HTML are clamped down to it, and unparsable text
                        // also becomes HTML. So whenever this column exists, BodyFormat ends up at
                        // or below HTML.
                        iBodyType = Convert.ToInt32(objColumnValue[0].ToString());
                        if (iBodyType > (int)BodyType.HTML)
                            iBodyType = (int)BodyType.HTML;
                    }
                    catch (Exception e)
                    {
                        iBodyType = (int)BodyType.HTML;
                    }
                    m_oNoteItem.BodyFormat = iBodyType;
                }

                //PropertyBlob
                if (p_dictColVal.ContainsKey("PropertyBlob"))
                {
                    // Unlike the metadata keys, this column is optional. The first value's
                    // ToString is upper-cased and compared with SYSTEM.BYTE[], which matches the
                    // text a byte array's ToString produces. Byte arrays are therefore cast
                    // directly, and anything else is parsed as hex.
                    objColumnValue = p_dictColVal["PropertyBlob"];

                    if (objColumnValue != null && objColumnValue.Count > 0 && objColumnValue[0] != null)
                    {
                        if (objColumnValue[0].ToString().ToUpper() == "SYSTEM.BYTE[]")
                        {
                            btPropertyBlob = (byte[])objColumnValue[0];
                        }
                        else
                        {
                            btPropertyBlob = m_appVariables.m_objHelper.HexStringToByteArray(objColumnValue[0].ToString());
                        }
                    }
                    // Passing iBodyCodePage as the out argument lets a code page entry found in
                    // the blob override the CodePage column for body decoding. When no such entry
                    // appears, the out value is the item's current InternetCodepage.
                    if (btPropertyBlob != null)
                        this.SetProperties_2013(btPropertyBlob, p_strMailBoxID, out iBodyCodePage);
                }

                //OffPagePropertyBlob
                if (p_dictColVal.ContainsKey("OffPagePropertyBlob"))
                {
                    objColumnValue = p_dictColVal["OffPagePropertyBlob"];

                    if (objColumnValue != null && objColumnValue.Count > 0 && objColumnValue[0] != null)
                    {
                        if (objColumnValue[0].ToString().ToUpper() == "SYSTEM.BYTE[]")
                        {
                            btPropertyBlob = (byte[])objColumnValue[0];
                        }
                        else
                        {
                            btPropertyBlob = m_appVariables.m_objHelper.HexStringToByteArray(objColumnValue[0].ToString());
                        }
                    }
                    // The off-page blob's code page result goes into this throwaway local, so
                    // iBodyCodePage keeps the value from the main blob. Fields the parser sets on
                    // the item still apply.
                    int iPidTagInternetCodepage = 0;
                    if (btPropertyBlob != null)
                        this.SetProperties_2013(btPropertyBlob, p_strMailBoxID, out iPidTagInternetCodepage);
                }
                #endregion

                // In the column pass, values that are null, empty or the text NULL in any case are
                // skipped before the switch. Each key has its own try, so a bad date or number is
                // logged and the other columns continue.
                foreach (string strKey in p_dictColVal.Keys)
                {
                    objColumnValue = p_dictColVal[strKey];
                    try
                    {
                        if (((objColumnValue != null) && (objColumnValue.Count > 0)) && (objColumnValue[0] != null) &&
                            objColumnValue[0].ToString().ToUpper() != "NULL" && !string.IsNullOrEmpty(objColumnValue[0].ToString()))
                        {
                            switch (strKey)
                            {
                                // DateTime.Parse uses the current culture, so the same stored text
                                // may parse differently, or fail, under different culture
                                // settings.
                                case "DateCreated":
                                    this.m_oNoteItem.CreationTime = System.DateTime.Parse(objColumnValue[0].ToString());
                                    break;

                                case "DateSent":
                                    this.m_oNoteItem.SentOn = System.DateTime.Parse(objColumnValue[0].ToString());
                                    break;

                                // Blob parsing ran before this loop. A delivery time taken from
                                // the blob is therefore replaced here whenever DateReceived is
                                // present, and DateSent does the same for the submit time.
                                case "DateReceived":
                                    this.m_oNoteItem.ReceivedTime = System.DateTime.Parse(objColumnValue[0].ToString());
                                    break;

                                // Compared case-insensitively with true. Any other text, such as 1
                                // or yes, marks the item unread.
                                case "IsRead":
                                    if (objColumnValue[0].ToString().ToLower().Equals("true"))
                                        this.m_oNoteItem.UnRead = false;
                                    else
                                        this.m_oNoteItem.UnRead = true;
                                    break;

                                // int.Parse throws on sizes beyond the int range, for example
                                // 3000000000. The per-key catch logs it and leaves Size unchanged.
                                case "Size":
                                    this.m_oNoteItem.Size = int.Parse(objColumnValue[0].ToString());
                                    break;

                                // These two have their own inner catch that logs at Info level, so
                                // a bad value is recorded less severely than the Error-level
                                // entries from the per-key catch.
                                case "Importance":
                                    try
                                    {
                                        this.m_oNoteItem.Importance = int.Parse(objColumnValue[0].ToString());
                                    }
                                    catch (Exception e)
                                    {
                                        EdbEngine.ObjectHolder.m_objLogFile.Info(e.Message);
                                        EdbEngine.ObjectHolder.m_objLogFile.Info(e.StackTrace);
                                    }
                                    break;

                                case "Sensitivity":
                                    try
                                    {
                                        this.m_oNoteItem.Sensitivity = int.Parse(objColumnValue[0].ToString());
                                    }
                                    catch (Exception e)
                                    {
                                        EdbEngine.ObjectHolder.m_objLogFile.Info(e.Message);
                                        EdbEngine.ObjectHolder.m_objLogFile.Info(e.StackTrace);
                                    }
                                    break;

                                // The column value is ignored, and the id comes from m_messageID
                                // instead.
                                case "MessageId":
                                    objNoteID.strNoteID = this.m_messageID;
                                    break;

                                // The folder id goes into the local NoteID and FolderID objects
                                // built at the top of the method, not into strFolderId, which
                                // AddItemToGlobalHash reads.
                                case "FolderId":
                                    objFolerId.m_strFolderID = objColumnValue[0].ToString();
                                    objNoteID.m_objFolderID = objFolerId;
                                    break;

                                // Both column names feed one decoder, which chooses a path from
                                // the bytes. Data the helper recognises as LZFu version 2 is
                                // decompressed using the body code page. Data starting with byte
                                // 0x18 goes through DecompressWin2k3 and is stored as hex text
                                // without dashes; for example, bytes 0x41 0x42 become 4142.
                                // Anything else is decoded directly with the body code page. If
                                // both keys exist, the one enumerated later replaces the body.
                                case "Content":
                                case "NativeBody":
                                    string strContent = "";
                                    // Clearing the buffer here means bytes left from the metadata
                                    // blobs are never taken as body data.
                                    btPropertyBlob = null;
                                    if (objColumnValue[0] != null)
                                    {
                                        if (objColumnValue[0].ToString().ToUpper() == "SYSTEM.BYTE[]")
                                        {
                                            btPropertyBlob = (byte[])objColumnValue[0];
                                        }
                                        else
                                        {
                                            btPropertyBlob = m_appVariables.m_objHelper.HexStringToByteArray(objColumnValue[0].ToString());
                                        }
                                    }
                                    if (btPropertyBlob != null)
                                    {
                                        if (m_appVariables.m_objHelper.isLzfuDecoderVersion2Data(btPropertyBlob))
                                            m_appVariables.m_objHelper.LzfuDecoderVersion2(btPropertyBlob, iBodyCodePage, out strContent);
                                        else if (btPropertyBlob[0] == 0x18)
                                        {//Win2k3
                                            byte[] uncompressedData = null;
                                            // DecompressWin2k3 takes the buffer by ref, and only
                                            // its out result is used. A null result leaves
                                            // strContent empty.
                                            m_appVariables.m_objHelper.DecompressWin2k3(ref btPropertyBlob, out uncompressedData);
                                            if (uncompressedData != null)
                                                strContent = BitConverter.ToString(uncompressedData).Replace("-", "");
                                        }
                                        else
                                        {
                                            // Encoding.GetEncoding throws for a code page it does
                                            // not support rather than returning null. That
                                            // exception is caught per key, and the body stays
                                            // unset.
                                            Encoding encoding = Encoding.GetEncoding(iBodyCodePage);
                                            if (encoding != null)
                                                strContent = encoding.GetString(btPropertyBlob);
                                        }
                                    }

                                    #region assign body
                                    // The target field follows BodyFormat as set from the BodyType
                                    // column. Text goes to Body, RichText to RTFBody, and HTML or
                                    // any other value to HTMLBody. Without a BodyType column,
                                    // BodyFormat keeps whatever the new NoteItem starts with.
                                    switch (m_oNoteItem.BodyFormat)
                                    {
                                        case (int)BodyType.Text:
                                            m_oNoteItem.Body= strContent;
                                            break;
                                        case (int)BodyType.RichText:
                                            m_oNoteItem.RTFBody = strContent;
                                            break;
                                        case (int)BodyType.HTML:
                                        default:
                                            m_oNoteItem.HTMLBody = strContent;
                                            break;
                                    }
                                    #endregion
                                    break;

                                // Same recipient parsing as the older variants, fed from the
                                // RecipientList column.
                                case "RecipientList":
                                    try
                                    {
                                        String strTo = null, strCC = null, strBCC = null;
                                        string strRecepientList = objColumnValue[0].ToString();
                                        EdbRecipient.GetRecepients(strRecepientList, ref strTo, ref strCC, ref strBCC, m_appVariables);
                                        m_oNoteItem.To = strTo;
                                        m_oNoteItem.CC = strCC;
                                        m_oNoteItem.BCC = strBCC;
                                        strRecepientList = null;
                                        strTo = null;
                                        strCC = null;
                                        strBCC = null;
                                    }
                                    catch (Exception e)
                                    {
                                        EdbEngine.ObjectHolder.m_objLogFile.Info(e.Message);
                                        EdbEngine.ObjectHolder.m_objLogFile.Info(e.StackTrace);
                                    }
                                    break;

                                default:
                                    break;

                            }
                        }
                    }
                    catch (Exception e)
                    {
                        EdbEngine.ObjectHolder.m_objLogFile.Error(e.Message);
                        EdbEngine.ObjectHolder.m_objLogFile.Error(e.StackTrace);
                    }
                }
                // As in the other variants, per-column failures do not change this result.
                boolRetVal = true;
            }
            catch (Exception e)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(e.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(e.StackTrace);
            }

            return boolRetVal;
        }

        /// <summary>
        /// Walks a property blob laid out as a 6-byte prefix, a 16-bit entry count, then 8-byte
        /// entries. Each entry holds an identifier, a value type and a 32-bit field that is either
        /// an inline value or an offset into the same blob. The identifier decides how that field
        /// is read. The value type, after optional remapping through the mailbox's named-property
        /// table, decides which item field receives it. Integer values pass between the two stages
        /// in PidTagInternetCodepage, so an entry's inline integer can end up in the colour, size
        /// or position fields.
        /// </summary>
        internal bool SetProperties_2013(byte[] p_btData, string p_strMailboxId, out int p_PidTagInternetCodepage)
        {
            bool boolRetVal = false;

            MemoryStream objMemory = new MemoryStream(p_btData);
            BinaryReader objReader = new BinaryReader(objMemory);

            ushort PropertySize = 0;
            uint PropertyDataOrOffset = 0;
            ushort PropertyValueType = 0x0000;
            ushort PropertyIdentifier = 0x0000;

            uint PidTagInternetCodepage = 0;

            ulong ulongValue = 0;
            DateTime dtvalue = DateTime.MinValue;
            string strValue = "";
            ushort offset = 0;
            double dValue = 0;
            byte[] btSubBlobData = null;

            // The out value starts as the item's current code page, so callers get it back
            // unchanged unless an entry typed 0x3fde is seen.
            p_PidTagInternetCodepage = m_oNoteItem.InternetCodepage;

            try
            {
                // Only blobs for a mailbox found in hshMailbox are parsed; otherwise the method
                // returns without touching the item.
                EdbMailbox objMailbox = m_appVariables.hshMailbox[p_strMailboxId] as EdbMailbox;
                if (objMailbox != null)
                {
                    // Skips the prefix and reads the entry count. Example: a 22-byte blob with
                    // count 2 reads one entry at bytes 8 to 15, then stops because only 6 bytes
                    // remain, fewer than an entry needs.
                    objMemory.Position += 6;
                    PropertySize = objReader.ReadUInt16();

                    // Ends when the count reaches zero or too few bytes remain. A count larger
                    // than the blob can hold is cut short by the length check, and a count of zero
                    // reads no entries.
                    while ((PropertySize > 0))
                    {
                        if ((objReader.BaseStream.Length - objReader.BaseStream.Position) < 8)
                            break;

                        PropertyIdentifier = objReader.ReadUInt16();//2 bytes
                        PropertyValueType = objReader.ReadUInt16();
                        PropertyDataOrOffset = objReader.ReadUInt32();

                        // For these identifiers the 32-bit field is the value itself, kept for the
                        // value-type switch below. It stays in place until another such entry or a
                        // 0x3030 entry changes it.
                        if (PropertyIdentifier == 0x1818 || PropertyIdentifier == 0x0808)
                        {
                            PidTagInternetCodepage = PropertyDataOrOffset;
                        }
                        else if (PropertyIdentifier == 0x3838)
                        {
                            // Here the field is an offset, and the 8 bytes start one byte past it.
                            // They are read as a FILETIME and converted to local time. Example: an
                            // offset of 0x20 reads bytes 33 to 40. An out-of-range time is
                            // swallowed and leaves dtvalue at MinValue.
                            dtvalue = DateTime.MinValue;
                            offset = (ushort)objReader.BaseStream.Position;

                            objReader.BaseStream.Position = ((long)(PropertyDataOrOffset)) + 1;
                            if ((objReader.BaseStream.Length - objReader.BaseStream.Position) >= 8)
                            {
                                ulongValue = objReader.ReadUInt64();
                                try
                                {
                                    dtvalue = DateTime.FromFileTime((long)ulongValue);
                                }
                                catch (Exception e)
                                {
                                }
                            }
                            // Restoring the saved position lets the loop continue with the next
                            // 8-byte entry after the jump.
                            objReader.BaseStream.Position = (long)offset;
                        }
                        else if (PropertyIdentifier == 0xc8c8)
                        {
                            // Variable-length values are read by helper methods straight from the
                            // whole blob at the given offset. The reader's position does not move,
                            // so no restore is needed.
                            m_appVariables.m_objHelper.ReadMultivaluedData_2013(p_btData, PropertyDataOrOffset, out strValue);
                        }
                        else if (PropertyIdentifier == 0x4848)
                        {
                            m_appVariables.m_objHelper.ReadRecord(p_btData, PropertyDataOrOffset, m_oNoteItem.InternetCodepage, out strValue);
                        }
                        else if (PropertyIdentifier == 0x5050)
                        {
                            m_appVariables.m_objHelper.ReadRecord(p_btData, PropertyDataOrOffset, m_oNoteItem.InternetCodepage, out strValue);
                        }
                        else if (PropertyIdentifier == 0x3030)
                        {
                            // Reads a double one byte past the offset and then restores the
                            // position, as in the time case; it also resets PidTagInternetCodepage
                            // to zero. If fewer than 8 bytes remain at that point, ReadDouble
                            // throws and the outer catch ends the whole parse.
                            offset = (ushort)objReader.BaseStream.Position;

                            PidTagInternetCodepage = 0;
                            objReader.BaseStream.Position = ((long)(PropertyDataOrOffset)) + 1;
                            dValue = objReader.ReadDouble();

                            objReader.BaseStream.Position = (long)offset;
                        }

                        //To read that value associated with the property I've read
                        string strTempPropId = null;
                        // The mailbox's mapping is keyed by the value type as decimal text.
                        // Example: if key 32768 maps to the text 35584, the type becomes 0x8b00
                        // and the entry is treated as Color. Text that is not a number in the
                        // ushort range fails to convert and is ignored, leaving the type
                        // unchanged.
                        if (objMailbox.m_extendedPropertyNameMapping!=null&&objMailbox.m_extendedPropertyNameMapping.ContainsKey(PropertyValueType.ToString()))
                        {//To get the expanded named property ids
                            try
                            {
                                strTempPropId = (string)objMailbox.m_extendedPropertyNameMapping[PropertyValueType.ToString()];
                                if (!string.IsNullOrEmpty(strTempPropId))
                                    PropertyValueType = Convert.ToUInt16(strTempPropId);
                            }
                            catch (Exception exRead)
                            {
                            }
                        }
                        // Dispatches on the possibly remapped type. The subject entries re-read
                        // the string at the offset as UTF-8, whatever the item's code page is.
                        switch (PropertyValueType)
                        {
                            case 0x0037:// PidTagSubject
                                m_appVariables.m_objHelper.ReadRecord(p_btData, PropertyDataOrOffset, System.Text.Encoding.UTF8.CodePage, out strValue);
                                if (m_appVariables.isReaderDemo)
                                    this.m_oNoteItem.Subject = m_appVariables.m_objHelper.AddStringsForDemoReader(strValue);
                                else
                                    this.m_oNoteItem.Subject = strValue;
                                break;

                            // The normalized subject is used only when no subject has been set
                            // yet. A full subject read earlier in the blob takes precedence, and
                            // one read later overwrites it.
                            case 0x0e1d:// PidTagNormalizedSubject
                                if (string.IsNullOrEmpty(m_oNoteItem.Subject))
                                {
                                    m_appVariables.m_objHelper.ReadRecord(p_btData, PropertyDataOrOffset, System.Text.Encoding.UTF8.CodePage, out strValue);
                                    if (m_appVariables.isReaderDemo)
                                        this.m_oNoteItem.Subject = m_appVariables.m_objHelper.AddStringsForDemoReader(strValue);
                                    else
                                        this.m_oNoteItem.Subject = strValue;
                                }
                                break;

                            // Time fields take dtvalue, the last FILETIME decoded by a 0x3838
                            // entry. They only fill a field still at MinValue, so the first time
                            // assigned wins.
                            case 0x0e06:// PidTagMessageDeliveryTime
                                if (DateTime.MinValue == m_oNoteItem.ReceivedTime)
                                    m_oNoteItem.ReceivedTime = dtvalue;
                                break;

                            case 0x0039:// PidTagClientSubmitTime
                                if (DateTime.MinValue == m_oNoteItem.SentOn)
                                    m_oNoteItem.SentOn = dtvalue;
                                break;
                            // Sets both the out value and the item. This changes the code page
                            // used by later ReadRecord calls in the same pass, which read
                            // m_oNoteItem.InternetCodepage.
                            case 0x3fde:// PidTagInternetCodepage
                                p_PidTagInternetCodepage = (int)PidTagInternetCodepage;
                                m_oNoteItem.InternetCodepage = p_PidTagInternetCodepage;
                                break;
                            // Colour and the geometry fields take the integer held from the latest
                            // 0x1818 or 0x0808 entry. The cast from uint to int wraps, so an
                            // inline value above int.MaxValue becomes negative.
                            case 0x8b00:// Color
                                m_oNoteItem.Color =(int) PidTagInternetCodepage;
                                break;
                            case 0x8b02:// Width
                                m_oNoteItem.Width = (int)PidTagInternetCodepage;
                                break;
                            case 0x8b03:// Height
                                m_oNoteItem.Height = (int)PidTagInternetCodepage;
                                break;
                            case 0x8b04:// Left
                                m_oNoteItem.Left = (int)PidTagInternetCodepage;
                                break;
                            case 0x8b05:// Top
                                m_oNoteItem.Top = (int)PidTagInternetCodepage;
                                break;
                            case 0x8b01:
                            default:
                                break;
                        }

                        // Counts down once per entry read, whether or not its type was recognised.
                        PropertySize--;
                    }
                }                
            }
            catch (Exception e)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(e.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(e.StackTrace);
            }

            return boolRetVal;
        }

        #endregion

        #region SETTING THIS

        /// <summary>
        /// Adds the eight columns of a folder listing. DataColumnCollection.Add with only a name
        /// creates string-typed columns. Adding a name the table already has throws
        /// DuplicateNameException, which is logged and returns false, so this is called only for
        /// new tables.
        /// </summary>
        private bool InitializeDatatable(ref DataTable p_dtabFolderItems)
        {
            bool boolRetVal = false;
            try
            {
                p_dtabFolderItems.Columns.Add("Id");
                p_dtabFolderItems.Columns.Add("Has Attachment");
                p_dtabFolderItems.Columns.Add("From");
                p_dtabFolderItems.Columns.Add("Subject");
                p_dtabFolderItems.Columns.Add("Date");
                p_dtabFolderItems.Columns.Add("Type");
                p_dtabFolderItems.Columns.Add("FolderID");
                p_dtabFolderItems.Columns.Add("Posted on");
                boolRetVal = true;

            }
            catch (Exception obje)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(obje.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(obje.StackTrace);
            }
            return (boolRetVal);
        }

        /// <summary>
        /// Appends one row built from the EdbNote's own properties, not from m_oNoteItem. The
        /// Posted on column is not filled and stays DBNull. The row is added only after all values
        /// are set, so a failure while filling it leaves the table unchanged.
        /// </summary>
        private bool SetDatatableValues(ref DataTable p_dtabFolderItems)
        {
            bool boolRetVal = false;
            try
            {
                DataRow dtrowFolderItems = p_dtabFolderItems.NewRow();
                dtrowFolderItems["Id"] = this.strNoteId;
                dtrowFolderItems["From"] = this.strFrom;
                dtrowFolderItems["Subject"] = this.strSubject;
                dtrowFolderItems["Type"] = this.strType;
                dtrowFolderItems["Date"] = this.strDate;
                dtrowFolderItems["FolderID"] = this.strFolderId;
                // Stored as the text True or False.
                dtrowFolderItems["Has Attachment"] = this.boolHasAttachment.ToString();
                p_dtabFolderItems.Rows.Add(dtrowFolderItems);
                boolRetVal = true;
            }
            catch (Exception obje)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(obje.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(obje.StackTrace);
            }
            return (boolRetVal);
        }

        /// <summary>
        /// Adds this note as a row to the folder's DataTable in the shared hshFidDatatableMap,
        /// creating the table and its columns the first time a folder id is seen. strFolderId must
        /// be set first, because Hashtable.Contains throws ArgumentNullException for a null key,
        /// which is logged and yields false. The result is also false when initialisation or row
        /// creation fails, and in that case a new table is not stored.
        /// </summary>
        internal bool AddItemToGlobalHash()
        {
            bool boolRetVal = false;
            DataTable dtabFolderItems = null;
            try
            {
                if (m_appVariables.hshFidDatatableMap.Contains(this.strFolderId))
                {
                    dtabFolderItems = (DataTable)m_appVariables.hshFidDatatableMap[this.strFolderId];
                    // SetDatatableValues has already added the row to the shared table, so
                    // assigning the table back stores the same reference again.
                    boolRetVal = SetDatatableValues(ref dtabFolderItems);
                    if (boolRetVal)
                        m_appVariables.hshFidDatatableMap[this.strFolderId] = dtabFolderItems;

                }
                else
                {
                    dtabFolderItems = new DataTable();
                    boolRetVal = InitializeDatatable(ref dtabFolderItems);
                    if (boolRetVal) boolRetVal = SetDatatableValues(ref dtabFolderItems);
                    if (boolRetVal) m_appVariables.hshFidDatatableMap[this.strFolderId] = dtabFolderItems;
                }
            }
            catch (Exception e)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(e.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(e.StackTrace.ToString());
            }

            return (boolRetVal);
        }


        #endregion

    }
}
