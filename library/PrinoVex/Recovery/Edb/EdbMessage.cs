/*
 * Holds one mail item read from an EDB store and turns parsed column data into its properties,
 * then into rows of shared per-folder or per-mailbox tables. Parsers first call SetFields,
 * SetFields_2013, SetContactFields_2013 or SetPropertiesFromViewTable. Each of these takes a
 * dictionary from column name to an ArrayList of values and reads mostly the first element of each
 * list. AddItemToGlobalHash or AddItemToGlobalHash_2013 then appends a row built from those
 * properties to a DataTable held by the ApplicationVariables object given to the constructor,
 * creating and registering the table on first use. ConvertEmlToEdbMsgObj fills recipients,
 * attachments and bodies from raw EML bytes through a temporary file, and LzfuDecoderVersion2
 * expands a compressed RTF body through a 4096-byte ring dictionary.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using Chilkat;

namespace PrinoVex.Recovery.Edb
{
    /// <summary>
    /// Marked serializable. The static logger is not serialized, while the ApplicationVariables
    /// reference and every parsed value are instance fields and are.
    /// </summary>
    [Serializable]
    public class EdbMessage
    {
        #region Private Variables

        /// <summary>
        /// Shared engine state passed to the constructor. It supplies the helper object, the format
        /// version, the demo and stop flags, and the folder and mailbox tables that the AddItem
        /// methods write into.
        /// </summary>
        EdbEngine.ApplicationVariables m_appVariables = null;
        /// <summary>
        /// Static logger used by SetFields for key failures and parsed dates. The other methods log
        /// through EdbEngine.ObjectHolder.m_objLogFile instead.
        /// </summary>
        internal static log4net.ILog m_objLogFile = log4net.LogManager.GetLogger("EDB Engine");
        private bool f_boolReturn = true;
        private string m_Size;
        private string m_strSubject;
        /// <summary>
        /// -1 means no code page has been read. The constructor resets it to -1, and SetFields
        /// replaces it only when the L3fde column parses as an integer.
        /// </summary>
        private int m_intInternetCodePageID = -1;
        private bool m_boolIsPartial = false;
        private string m_strSenderDisplayName;
        private string m_strFolderId;
        private EdbRecipient[] m_objTo;
        private EdbRecipient[] m_objCC;
        private EdbRecipient[] m_objBCC;
        private EdbRecipient m_objFrom;
        private string m_strMessageIndexId;
        private string m_strMessageType;
        private string m_strLocalPageKey;
        private string m_strSenderEmail;
        private string m_strMessageID;
        private string m_strTransportHeader;
        private string m_strType;
        private bool m_boolHasAttachment;
        /// <summary>
        /// Stays DateTime.MinValue until some source sets it. SetFields and
        /// SetPropertiesFromViewTable test for that value, or for an early year, before they
        /// overwrite it, so the first good date wins.
        /// </summary>
        private DateTime m_SentOn;
        private DateTime m_ReceivedTime;
        private string m_strRTFBody;
        private string m_strFlagRequest;
        private string m_strSensitivity;
        /// <summary>
        /// Defaults to 1. The L17 column maps "0", "1" and "2" to 0, 1 and 2, and any other text
        /// leaves the current value in place.
        /// </summary>
        private int m_iImportance = 1;
        private int m_iFlagStatus;
        /// <summary>
        /// Set from bit 0 of the Le07 column in SetFields. It is written to the "Read" column as
        /// "True" or "False".
        /// </summary>
        private bool m_boolRead;
        /// <summary>
        /// Raw body bytes, exposed through bytArrMessageBody. Internal so other engine classes in
        /// the assembly can fill it directly.
        /// </summary>
        internal byte[] m_btMessageBody;
        internal string m_strMessageBody;
        /// <summary>
        /// Backing field of Attachments. ConvertEmlToEdbMsgObj replaces it with a new array when
        /// the loaded EML has at least one attachment.
        /// </summary>
        internal EdbAttachment[] objAttachment;

        #endregion

        #region Public Properties

        public string Size
        {
            get { return m_Size; }
            internal set { m_Size = value; }
        }

        public string strSubject
        {
            get { return m_strSubject; }
            internal set { m_strSubject = value; }
        }

        public int InternetCodePageID
        {
            get { return m_intInternetCodePageID; }
            internal set { m_intInternetCodePageID = value; }
        }

        /// <summary>
        /// Internal in both directions, unlike the other flags. The constructor resets it to false.
        /// </summary>
        internal bool IsPartial
        {
            get { return m_boolIsPartial; }
            set { m_boolIsPartial = value; }
        }

        public string strSenderDisplayName
        {
            get { return m_strSenderDisplayName; }
            internal set { m_strSenderDisplayName = value; }
        }

        public string strFolderId
        {
            get { return m_strFolderId; }
            internal set { m_strFolderId = value; }
        }

        public EdbRecipient[] To
        {
            get { return m_objTo; }
            internal set { m_objTo = value; }
        }

        public EdbRecipient[] CC
        {
            get { return m_objCC; }
            internal set { m_objCC = value; }
        }

        public EdbRecipient[] BCC
        {
            get { return m_objBCC; }
            internal set { m_objBCC = value; }
        }

        public EdbRecipient From
        {
            get { return m_objFrom; }
            internal set { m_objFrom = value; }
        }

        public string strMessageIndexId
        {
            get { return m_strMessageIndexId; }
            internal set { m_strMessageIndexId = value; }
        }

        public string strMessageType
        {
            get { return m_strMessageType; }
            internal set { m_strMessageType = value; }
        }

        public string strLocalPageKey
        {
            get { return m_strLocalPageKey; }
            internal set { m_strLocalPageKey = value; }
        }

        public string strSenderEmail
        {
            get { return m_strSenderEmail; }
            internal set { m_strSenderEmail = value; }
        }

        public string strMessageID
        {
            get { return m_strMessageID; }
            internal set { m_strMessageID = value; }
        }

        public string strTransportHeader
        {
            get { return m_strTransportHeader; }
            internal set { m_strTransportHeader = value; }
        }

        public string strType
        {
            get { return m_strType; }
            internal set { m_strType = value; }
        }

        public bool boolHasAttachment
        {
            get { return m_boolHasAttachment; }
            internal set { m_boolHasAttachment = value; }
        }

        public DateTime SentOn
        {
            get { return m_SentOn; }
            set { m_SentOn = value; }
        }

        public DateTime ReceivedTime
        {
            get { return m_ReceivedTime; }
            set { m_ReceivedTime = value; }
        }

        public string RTFBody
        {
            get { return m_strRTFBody; }
            set { m_strRTFBody = value; }
        }

        public string FlagRequest
        {
            get { return m_strFlagRequest; }
            internal set { m_strFlagRequest = value; }
        }

        public string strSensitivity
        {
            get { return m_strSensitivity; }
            set { m_strSensitivity = value; }
        }

        public int Importance
        {
            get { return m_iImportance; }
            set { m_iImportance = value; }
        }

        public int FlagStatus
        {
            get { return m_iFlagStatus; }
            set { m_iFlagStatus = value; }
        }

        public bool boolRead
        {
            get { return m_boolRead; }
            internal set { m_boolRead = value; }
        }

        public byte[] bytArrMessageBody
        {
            get { return m_btMessageBody; }
            internal set { m_btMessageBody = value; }
        }

        ///<summary>
        ///For Mailbox level.
        ///</summary>
        public string MessageBody
        {
            get { return m_strMessageBody; }
            internal set { m_strMessageBody = value; }
        }

        /// <summary>
        /// The getter returns the stored array itself, so callers that change its elements change
        /// this message. The value is null until an EML with attachments has been converted.
        /// </summary>
        public EdbAttachment[] Attachments
        {
            get { return objAttachment; }
            internal set { objAttachment = value; }
        }

        #endregion

        #region Constructor

        ///<summary>
        ///Creates instance of the message object.
        ///</summary>
        public EdbMessage(EdbEngine.ApplicationVariables p_appVariables)
        {
            // The subject starts as an empty string so the prefix and suffix columns in SetFields
            // concatenate onto a known value. The folder and index ids start empty, and
            // SetValues_2013 treats empty as missing and then adds no row.
            m_appVariables = p_appVariables;
            strSubject = "";            
            strSenderDisplayName = "";
            strFolderId = "";
            strMessageIndexId = "";
            InternetCodePageID = -1;
            Importance = 1;
            IsPartial = false;
        }     

        #endregion

        #region Internal Functions

        ///<summary>
        ///Sets values from a view table row.
        ///</summary>
        ///<param name="p_dtRow">Row of the view table.</param>
        internal void SetPropertiesFromViewTable(DataRow p_dtRow)
        {
            try
            {
                // A null row changes nothing. If the row lacks a "Date" or "MessageID" column, the
                // indexer throws, the empty catch swallows it, and the remaining steps are
                // skipped.
                if (p_dtRow != null)
                {  
                    // The date from the view row is only used when no SentOn of 1950 or later has
                    // been set yet, so a parsed column date wins. A DBNull cell is skipped rather
                    // than parsed, so MessageID is still read.
                    if (this.SentOn.Year < 1950 && p_dtRow["Date"] != null && p_dtRow["Date"] != DBNull.Value)
                        this.SentOn = DateTime.Parse(p_dtRow["Date"].ToString());              
                    // A DBNull cell passes this test because DBNull is not null. Its ToString
                    // returns an empty string, so strMessageID then becomes "".
                    if (p_dtRow["MessageID"] != null)
                        strMessageID = p_dtRow["MessageID"].ToString();                                       
                }
            }
            catch
            {
            }
        }

        ///<summary>
        ///Sets message property values. To be called after retreiving details from dictionary list.
        ///</summary>
        ///<param name="p_dictColVal">Dictionary list created while parsing edb file.</param>        
        internal bool SetContactFields_2013(ref Dictionary<string, ArrayList> p_dictColVal)
        {
            // The result becomes true once the loop finishes, even if single keys threw. Those
            // per-key failures are logged and do not change the result.
            bool f_boolReturn = false;
            try
            {
                foreach(string strKey in p_dictColVal.Keys)
                {
                    // This cast sits outside the per-key try. A value that is not an ArrayList
                    // throws InvalidCastException into the outer catch, which stops the loop and
                    // makes the method return false.
                    ArrayList objColValue = (ArrayList)p_dictColVal[strKey];
                    try
                    {
                        // Indexing an empty list throws ArgumentOutOfRangeException. The inner
                        // catch logs it and the loop moves on to the next key.
                        if (objColValue != null && objColValue[0] != null)
                        {
                            switch (strKey)
                            {
                                case "C3":                                    
                                    break;
                                case "C4":
                                    // C4 replaces the subject outright. SetFields instead builds
                                    // the subject from separate prefix and suffix columns.
                                    strSubject = objColValue[0].ToString();
                                    break;
                            }
                        }
                    }
                    catch (Exception objException)
                    {
                        EdbEngine.ObjectHolder.m_objLogFile.Error(objException.Message);
                        EdbEngine.ObjectHolder.m_objLogFile.Error(objException.StackTrace);
                    }
                }
                f_boolReturn = true;
            }
            catch (Exception objException)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(objException.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(objException.StackTrace);
            }
            return f_boolReturn;
        }

        ///<summary>
        ///Edb2013
        ///Set impotant fields.
        ///</summary>
        ///<param name="p_dictColVal">key:any column name, value: collection of values, for that row in any order(dosen't follow column order).</param>
        internal bool SetFields_2013(ref Dictionary<string, ArrayList> p_dictColVal)
        {
            bool f_boolReturn = false;
            ArrayList objColValue = null;
            try
            {
                // Each key is optional. A missing key leaves its property unchanged, so values
                // from an earlier call survive.
                if (p_dictColVal.ContainsKey("MessageDocumentId"))
                {
                    objColValue = p_dictColVal["MessageDocumentId"] as ArrayList;
                    // Values containing "M" or equal to "0" are skipped. Other values are parsed
                    // as decimal, formatted as uppercase hex and passed to GetEdb2013RecordIndex;
                    // for example "4660" becomes "1234" before the lookup. A non-numeric value
                    // throws, so the method returns false and FolderId and MessageId are not read.
                    if (objColValue != null && objColValue[0] != null)
                        if(!objColValue[0].ToString().Contains("M") && objColValue[0].ToString() !="0")    //If Not Same Low & High Bit
                            this.strLocalPageKey = m_appVariables.m_objHelper.GetEdb2013RecordIndex(Convert.ToInt32(objColValue[0].ToString()).ToString("X"),false);
                }
                if (p_dictColVal.ContainsKey("FolderId"))
                {
                    objColValue = p_dictColVal["FolderId"] as ArrayList;
                    if (objColValue != null && objColValue[0] != null)
                        this.strFolderId = objColValue[0].ToString();
                }
                // Unlike MessageDocumentId, MessageId is stored as given, with no hex conversion
                // or record-index lookup.
                if (p_dictColVal.ContainsKey("MessageId"))
                {
                    objColValue = p_dictColVal["MessageId"] as ArrayList;
                    if (objColValue != null && objColValue[0] != null)
                        this.strMessageIndexId = objColValue[0].ToString();
                }
                f_boolReturn = true;
            }
            catch (Exception objException)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(objException.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(objException.StackTrace);
            }
            return f_boolReturn;
        }

        ///<summary>
        ///Sets message property values. To be called after retreiving details from dictionary list.
        ///</summary>
        ///<param name="p_dictColVal">key:any column name, value: collection of values, for that row in any order(dosen't follow column order).</param>
        internal bool SetFields(ref Dictionary<string, ArrayList> p_dictColVal)
        {
            bool f_boolReturn = false;

            try
            {
                // Keys are handled in dictionary enumeration order. That order decides which of
                // Te06 and T39 sets SentOn, and which of C17 and Le08 sets Size last.
                foreach (string strKey in p_dictColVal.Keys)
                {
                    try
                    {
                        // Because of the `as` cast, a value that is not an ArrayList becomes null
                        // and the key is skipped silently. An empty list throws instead, and the
                        // per-key catch logs it.
                        ArrayList objColValue = p_dictColVal[strKey] as ArrayList;
                        if (objColValue != null && objColValue[0] != null)
                        {
                            // Each key and its first value are written at debug level before the
                            // switch. This makes skipped or failing columns visible in the log.
                            EdbEngine.ObjectHolder.m_objLogFile.Debug("Key...fffffff.." + strKey);
                            string value = Convert.ToString(objColValue[0]);
                            EdbEngine.ObjectHolder.m_objLogFile.Debug("Value...ffffff.." + value);
                            switch (strKey)
                            {
                                case "Le07":
                                    // Skipped when any element of the list is null. Otherwise only
                                    // bit 0 counts: 5 gives 5 & 1 = 1, so the item is read, and 4
                                    // gives 0, so it is unread. A non-numeric value is ignored by
                                    // the empty catch, and boolRead keeps its earlier value.
                                    if (!objColValue.Contains(null))
                                    {
                                        try
                                        {
                                            int i = Convert.ToInt32(objColValue[0].ToString());
                                            if ((i & 1) == 1)
                                                boolRead = true;
                                            else
                                                boolRead = false;
                                        }
                                        catch
                                        {
                                        }
                                    }
                                    break;

                                case "L3fde":
                                    // int.Parse throws on text that is not an integer. The per-key
                                    // catch logs it and InternetCodePageID stays at its earlier
                                    // value, -1 by default.
                                    this.InternetCodePageID = int.Parse(objColValue[0].ToString());                                    
                                    break;

                                case "S1a":
                                    // Stored as read, possibly with trailing NUL characters.
                                    // SetValues trims those characters and maps unknown classes to
                                    // IPM.Note.
                                    this.strType = objColValue[0].ToString();
                                    break;

                                case "Q6748":
                                    this.strFolderId = objColValue[0].ToString();
                                    break;

                                case "Se1d":
                                    // Se1d is appended and C8/S3d is prepended, so with a prefix
                                    // of "RE: " and a subject of "Hello" the result is "RE: Hello"
                                    // in either key order, given the empty starting subject.
                                    strSubject += objColValue[0].ToString();
                                    break;

                                case "S42":
                                    // In demo mode the display name is first passed through the
                                    // helper's AddStringsForDemoReader. Otherwise it is stored
                                    // unchanged.
                                    if (m_appVariables.isReaderDemo)
                                        this.strSenderDisplayName = m_appVariables.m_objHelper.AddStringsForDemoReader(objColValue[0].ToString());
                                    else
                                        this.strSenderDisplayName = objColValue[0].ToString();
                                    break;

                                case "S4031":
                                    if (m_appVariables.isReaderDemo)
                                        this.strSenderEmail = m_appVariables.m_objHelper.AddStringsForDemoReader(objColValue[0].ToString());
                                    else
                                        this.strSenderEmail = objColValue[0].ToString();
                                    break;

                                case "S1035":                                    
                                    // The raw string is stored first so it stays if a later step
                                    // throws. It is then encoded as UTF-16, turned into a hex
                                    // string and converted back, which gives the same UTF-16 bytes
                                    // for the helper's IsUnicode test.
                                    this.strMessageID = objColValue[0].ToString();
                                    String s = BitConverter.ToString(Encoding.Unicode.GetBytes(objColValue[0].ToString())).Replace("-", "");
                                    byte[] bytArray = m_appVariables.m_objHelper.HexStringToByteArray(s);

                                    // For the 2013 format, the first value is unboxed as int. Any
                                    // other boxed type throws InvalidCastException, which is
                                    // logged, and strMessageID keeps the raw string. For other
                                    // formats, bytes that IsUnicode rejects are decoded again as
                                    // UTF-8.
                                    if (m_appVariables.m_formatVersion == (int)EdbEngine.FormatVersion.EXCHANGE2013)
                                        this.strMessageID = m_appVariables.m_objHelper.GetEdb2013RecordIndex(((int)objColValue[0]).ToString("X"),false);    //For EDB 2013
                                    else if (!m_appVariables.m_objHelper.IsUnicode(ref bytArray))                                    
                                        this.strMessageID = Encoding.UTF8.GetString(bytArray);                                    
                                    else
                                        this.strMessageID = objColValue[0].ToString();

                                    break;

                                case "C23":
                                case "C24":
                                case "N67b0":
                                    // For the 2013 format, the decimal index is turned into hex
                                    // before the record-index lookup; for example "255" becomes
                                    // "FF". Convert.ToInt32 throws OverflowException on values
                                    // outside the Int32 range, and the per-key catch logs it.
                                    // Other formats store the value as read.
                                    if (m_appVariables.m_formatVersion == (int)EdbEngine.FormatVersion.EXCHANGE2013)
                                    {
                                        string strIndexValue = objColValue[0].ToString();                                        
                                        if(!strIndexValue.Contains("M") && strIndexValue !="0")    //If Not Same Low & High Bit
                                            this.strMessageIndexId = m_appVariables.m_objHelper.GetEdb2013RecordIndex(Convert.ToInt32(strIndexValue).ToString("X"),false);
                                    }
                                    else
                                        this.strMessageIndexId = objColValue[0].ToString();                                                                                                            
                                    break;

                                case "C12":                                                                        
                                case "Be1b":
                                    // The comparison is exact and case-sensitive. Only the
                                    // lowercase string "true" sets the flag, and any other text
                                    // clears it.
                                    if (objColValue[0].ToString() == "true")
                                        boolHasAttachment = true;
                                    else
                                        boolHasAttachment = false;
                                    break;

                                case "T6709": //75	0	LongLong (8bytes)
                                    try
                                    {
                                        String strValue = objColValue[0].ToString();
                                        // The value is parsed as a 64-bit FILETIME count, and
                                        // DateTime.FromFileTime returns it as local time. A parse
                                        // or range failure is swallowed, and ReceivedTime keeps
                                        // its earlier value.
                                        ReceivedTime = DateTime.FromFileTime(Int64.Parse(strValue));
                                        m_objLogFile.Info("ReceivedTime " + ReceivedTime.ToString());
                                    }
                                    catch (Exception f_objEx)
                                    {
                                    }
                                    break;
                                case "Te06": //75	0	LongLong (8bytes)
                                    try
                                    {
                                        // Written only while SentOn is still MinValue, so
                                        // whichever of Te06 and T39 comes first in the enumeration
                                        // wins. A date set by an earlier call is never replaced
                                        // here.
                                        if (DateTime.MinValue == this.SentOn)
                                        {
                                            String strValue = objColValue[0].ToString();
                                            this.SentOn = DateTime.FromFileTime(Int64.Parse(strValue));
                                            m_objLogFile.Info("SentOn " + SentOn.ToString());
                                        }
                                    }
                                    catch (Exception f_objEx)
                                    {
                                    }
                                    break;
                                case "T39":
                                    try
                                    {
                                        if (DateTime.MinValue == this.SentOn)
                                        {
                                            String strValue = objColValue[0].ToString();
                                            this.SentOn = DateTime.FromFileTime(Int64.Parse(strValue));
                                            m_objLogFile.Info("SentOn " + SentOn.ToString());
                                        }
                                    }
                                    catch (Exception f_objEx)
                                    {
                                    }
                                    break;
                                case "C8":
                                case "S3d":
                                    // Prepends the prefix column. If both C8 and S3d are present,
                                    // the one handled later ends up in front.
                                    strSubject = objColValue[0].ToString() + strSubject;
                                    break;

                                case "C17":
                                case "Le08":
                                    // C17 and Le08 both write Size as text. When both are present,
                                    // the value handled later wins.
                                    if (objColValue[0] != null)
                                        Size = objColValue[0].ToString();
                                    break;
                                    
                                case "L17":
                                    string value7 = objColValue[0].ToString();
                                    // Only these three exact strings change Importance. Anything
                                    // else leaves the previous value, which is 1 by default.
                                    if (value7 == "0") // 7	0	k_LOW
                                    {
                                        Importance = 0;
                                    }
                                    else if (value7 == "1") //7 normal
                                    {
                                        Importance = 1;
                                    }
                                    else if (value7 == "2") // 7  high
                                    {
                                        Importance = 2;
                                    }
                                    break;

                                case "S8027":
                                    // FlagRequest is taken only when no element of the list is
                                    // null. It goes to the "FollowUp" column in SetValues.
                                    if(!objColValue.Contains(null))
                                    {
                                        FlagRequest = objColValue[0].ToString();
                                    }
                                    break;                                

                                default: break;
                            }   //End : Switch
                        }   //End : If
                    }   //End : Try
                    catch (Exception objException)
                    {
                        m_objLogFile.Error(objException.Message);
                        m_objLogFile.Error(objException.StackTrace);
                    }
                }   //End : Foreach

                try
                {
                    // Reconciles the two dates after all keys are read. If SentOn is unset or
                    // earlier than 1900 and ReceivedTime is set, SentOn takes ReceivedTime.
                    // Otherwise, if ReceivedTime is unset or SentOn is earlier than 1900,
                    // ReceivedTime takes a set SentOn. When both are MinValue, neither changes.
                    int intDateTime = int.Parse(SentOn.Year.ToString());
                    if ((DateTime.MinValue == SentOn || intDateTime < 1900) && DateTime.MinValue != ReceivedTime)
                    {
                        SentOn = ReceivedTime;
                    }
                    else if ((DateTime.MinValue == ReceivedTime || intDateTime < 1900) && DateTime.MinValue != SentOn)
                    {
                        ReceivedTime = SentOn;
                    }
                }
                catch (Exception objException)
                {
                }
                
                // Reached even when single keys failed, because those failures are caught inside
                // the loop. The method returns false only when the enumeration itself throws.
                f_boolReturn = true;
            }   //End : First Try
            catch (Exception objException)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(objException.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(objException.StackTrace);
            }
            return f_boolReturn;
        }

        ///<summary>
        ///Converts the e-mail message from eml to edb msg object.
        ///</summary>
        ///<param name="p_objEmldata">Raw or HTML or Unicode data</param>
        private string ConvertEmlToEdbMsgObj(object p_objEmldata)
        {
            string f_strFilePath = null;
            int f_intLoop = 0;
            int f_intMaxLoop = 0;

            try
            {
                // The EML data goes through CreateEml in raw mode, so it must be a byte array. Any
                // other type throws inside CreateEml, which logs the error and returns "". LoadEml
                // then fails and nothing on this message changes.
                f_strFilePath = CreateEml(p_objEmldata, true);

                #region Set Attachments

                Chilkat.Email objEdb = new Chilkat.Email();
                // When loading fails, no field is touched and the temporary file is not deleted
                // here.
                if (objEdb.LoadEml(f_strFilePath))
                {
                    // Each recipient and attachment array is replaced only when its count is above
                    // zero. With a count of zero, whatever the message already held stays in
                    // place.
                    f_intMaxLoop = objEdb.NumAttachments;
                    if (f_intMaxLoop > 0)
                    {
                        Attachments = new EdbAttachment[f_intMaxLoop];
                        for (f_intLoop = 0; f_intLoop < f_intMaxLoop; ++f_intLoop)
                        {
                            Attachments[f_intLoop] = new EdbAttachment(m_appVariables);
                            // File name, data and content id are copied by the same index, so
                            // entry i of Attachments matches attachment i of the loaded email.
                            Attachments[f_intLoop].m_strAttachmentFileName = objEdb.GetAttachmentFilename(f_intLoop);
                            Attachments[f_intLoop].m_btAttachmentData = objEdb.GetAttachmentData(f_intLoop);
                            Attachments[f_intLoop].m_strContentId = objEdb.GetAttachmentContentID(f_intLoop);
                        }
                    }
                #endregion

                    #region BCC

                    f_intMaxLoop = objEdb.NumBcc;
                    if (f_intMaxLoop > 0)
                    {
                        BCC = new EdbRecipient[f_intMaxLoop];
                        for (f_intLoop = 0; f_intLoop < f_intMaxLoop; ++f_intLoop)
                        {
                            BCC[f_intLoop] = new EdbRecipient();
                            BCC[f_intLoop].strEmail = objEdb.GetBcc(f_intLoop);
                        }
                    }

                    #endregion

                    #region CC

                    f_intMaxLoop = objEdb.NumCC;
                    if (f_intMaxLoop > 0)
                    {
                        CC = new EdbRecipient[f_intMaxLoop];
                        for (f_intLoop = 0; f_intLoop < f_intMaxLoop; ++f_intLoop)
                        {
                            CC[f_intLoop] = new EdbRecipient();
                            CC[f_intLoop].strEmail = objEdb.GetCC(f_intLoop);
                        }
                    }

                    #endregion

                    #region To

                    f_intMaxLoop = objEdb.NumTo;
                    if (f_intMaxLoop > 0)
                    {
                        To = new EdbRecipient[f_intMaxLoop];
                        for (f_intLoop = 0; f_intLoop < f_intMaxLoop; ++f_intLoop)
                        {
                            To[f_intLoop] = new EdbRecipient();
                            To[f_intLoop].strEmail = objEdb.GetTo(f_intLoop);
                        }
                    }

                    #endregion

                    #region From

                    // A sender is built only when the Chilkat From string is non-empty.
                    // strSenderEmail is then overwritten with the bare address, and the name goes
                    // into From.strName.
                    if (!String.IsNullOrEmpty(objEdb.From))
                    {
                        From = new EdbRecipient();
                        this.strSenderEmail = From.strEmail = objEdb.FromAddress;
                        From.strName = objEdb.FromName;
                    }

                    #endregion

                    #region Sent On

                    // SentOn is taken from the email's own date. This replaces any date that
                    // SetFields set earlier.
                    if (!(null == p_objEmldata))
                        this.SentOn = objEdb.EmailDate;

                    #endregion

                    #region Subject

                    // The subject is replaced by the EML subject, not combined with the prefix and
                    // suffix columns.
                    strSubject = objEdb.Subject;

                    #endregion

                    #region Rtf Body

                    // The plain-text body goes into RTFBody. Without a plain-text part, RTFBody
                    // keeps its previous value.
                    if (objEdb.HasPlainTextBody())
                        RTFBody = objEdb.GetPlainTextBody();

                    #endregion

                    #region Msg [Inbetween] Body

                    if (objEdb.HasHtmlBody())
                    {
                        MessageBody = objEdb.GetHtmlBody();

                        if (MessageBody != null)
                        {
                            // Missing outer tags are added, so "<p>Hi</p>" becomes
                            // "<html><p>Hi</p></html>". Only the exact lowercase tag text counts
                            // as present.
                            if (!MessageBody.Contains("<html>"))
                                MessageBody = "<html>" + MessageBody;
                            if (!MessageBody.Contains("</html>"))
                                MessageBody += "</html>";
                        }
                    }

                    #endregion

                    // The temporary file is removed after reading. The path returned below
                    // therefore no longer exists on disk.
                    if (File.Exists(f_strFilePath))
                        File.Delete(f_strFilePath);
                }   //end of Eml Event
            }
            catch (Exception objException)
            {
            }
            // Returns the temporary path, or "" when CreateEml failed. It returns null when an
            // exception happened before the file was created.
            return f_strFilePath;
        }

        ///<summary>
        ///Function to decode rtf message body
        ///</summary>
        ///<param name="p_InBufferArr">Encoded buffer byte array</param>
        ///<param name="p_StrValue">Decoded string</param>
        ///<returns>bool true if decompress is sucessfull</returns>
        private bool LzfuDecoderVersion2(byte[] p_InBufferArr, out string p_StrValue)
        {
            // Seeds the start of the ring dictionary before decoding. The text is plain ASCII, so
            // its UTF-8 byte count equals strHeader.Length, which is used both as the copy length
            // and as the first tail position.
            string strHeader = "{\\rtf1\\ansi\\mac\\deff0\\deftab720{\\fonttbl;}{\\f0\\fnil \\froman \\fswiss \\fmodern \\fscript \\fdecor MS Sans SerifSymbolArialTimes New RomanCourier{\\colortbl\\red0\\green0\\blue0\r\n\\par \\pard\\plain\\f0\\fs20\\b\\i\\u\\tab\\tx";
            p_StrValue = null;
            // bytDictionary is the 4096-byte ring that back references point into. Every output
            // byte is also written at its tail, so later references can repeat it.
            byte[] bytOutputBuffer = null, bytDictionary = new byte[4096], bytDot = null;
            MemoryStream objMStream = new MemoryStream(p_InBufferArr);
            BinaryReader objBReader = new BinaryReader((Stream)objMStream);

            try
            {
                // The 16-byte header is read as four little-endian Int32 values, as BinaryReader
                // always reads them. A buffer shorter than 16 bytes throws EndOfStreamException,
                // which the empty catch swallows, so the method returns false.
                int i32CompSize = objBReader.ReadInt32();
                int i32DecompSize = objBReader.ReadInt32();
                int i32MagicSig = objBReader.ReadInt32();
                int i32Crc = objBReader.ReadInt32();

                if (i32MagicSig == 0x75465A4c)   //LZFU Compressed
                {
                    int bytDecompPos = 0;
                    int bytDictTailPos = 0;

                    // The output buffer is sized from the declared decompressed length. A negative
                    // length throws here, which also ends in a false return.
                    bytOutputBuffer = new byte[i32DecompSize];

                    #region Add default header to dictionary

                    try
                    {
                        bytDot = Encoding.UTF8.GetBytes(strHeader);
                        Array.Copy(bytDot, 0, bytDictionary, 0, strHeader.Length);
                    }
                    catch (Exception f_objEx)
                    {
                        EdbEngine.ObjectHolder.m_objLogFile.Error(f_objEx.Message);
                        EdbEngine.ObjectHolder.m_objLogFile.Error(f_objEx.StackTrace);
                    }

                    bytDictTailPos = strHeader.Length;

                    #endregion

                    // Decoding starts after the header. It stops when the output is full or fewer
                    // than three source bytes remain.
                    for (int f_i32SrcPos = 16; f_i32SrcPos < p_InBufferArr.Length - 2 &&
                        bytDecompPos < bytOutputBuffer.Length; )
                    {
                        // Each control byte holds eight flags, read from the lowest bit up. A 1
                        // means a two-byte dictionary reference and a 0 means one literal byte.
                        int f_i32Interval = p_InBufferArr[f_i32SrcPos++] & 0xff;

                        for (int f_i32NumParsed = 0; f_i32NumParsed < 8 &&
                            bytDecompPos < bytOutputBuffer.Length; f_i32NumParsed++)
                        {
                            bool bIsDictWord = (f_i32Interval & 1) == 1;
                            f_i32Interval = f_i32Interval >> 1;

                            if (true == bIsDictWord)
                            {
                                int d1 = p_InBufferArr[f_i32SrcPos++] & 0xff;
                                int d2 = p_InBufferArr[f_i32SrcPos++] & 0xff;

                                // The first 12 bits give the dictionary offset and the last 4 bits
                                // give the length minus 2, so a length runs from 2 to 17. For
                                // example, d1=0x12 and d2=0x34 give offset 0x123 (291) and length
                                // 4+2=6.
                                int bytDictWordStart = (d1 << 4) | (d2 >> 4);
                                int bytLen = (d2 & 15) + 2;
                                try
                                {
                                    int f_i32DictPos = bytDictWordStart;
                                    for (int f_i32ParseInWord = 0;
                                        f_i32ParseInWord < bytLen && bytDecompPos < bytOutputBuffer.Length;
                                        f_i32ParseInWord++)
                                    {
                                        // Copying one byte at a time, while also appending each
                                        // byte at the tail, lets a reference overlap the tail and
                                        // repeat bytes it has just produced. Both positions wrap
                                        // at 4096 so they stay inside the ring.
                                        bytOutputBuffer[bytDecompPos++] = bytDictionary[f_i32DictPos];
                                        bytDictionary[bytDictTailPos] = bytDictionary[f_i32DictPos];
                                        bytDictTailPos++;
                                        bytDictTailPos %= 4096;
                                        f_i32DictPos++;
                                        f_i32DictPos %= 4096;
                                    }
                                }
                                catch (Exception f_objEx)
                                {
                                    EdbEngine.ObjectHolder.m_objLogFile.Error(f_objEx.Message);
                                    EdbEngine.ObjectHolder.m_objLogFile.Error(f_objEx.StackTrace);
                                }
                            }
                            else
                            {
                                // A literal byte is added to the dictionary tail before it is
                                // copied to the output, so later references can point at it.
                                bytDictionary[bytDictTailPos] = p_InBufferArr[f_i32SrcPos];
                                bytDictTailPos++;
                                bytDictTailPos %= 4096;
                                bytOutputBuffer[bytDecompPos++] = p_InBufferArr[f_i32SrcPos++];
                            }
                        }
                    }

                    // A length mismatch is only logged at info level. The method still returns
                    // true, and unfilled output bytes stay zero and decode as NUL characters.
                    if (!(bytDecompPos == i32DecompSize))
                    {
                        EdbEngine.ObjectHolder.m_objLogFile.Info("Error decompressing RTF! Expected " + i32DecompSize.ToString() + " bytes, got " + bytDecompPos.ToString() + "bytes");
                    }

                    // The whole output buffer, including any unfilled tail, is decoded as UTF-8
                    // into p_StrValue.
                    p_StrValue = Encoding.UTF8.GetString(bytOutputBuffer);
                    return true;
                }
                else if (i32MagicSig == 0x414c454d) //MELA = uncompressed
                {
                    // An uncompressed body is everything after the 16-byte header, copied as it is
                    // and decoded as UTF-8.
                    bytOutputBuffer = new byte[p_InBufferArr.Length - 16];
                    Array.Copy(p_InBufferArr, 16, bytOutputBuffer, 0, p_InBufferArr.Length - 16);
                    p_StrValue = Encoding.UTF8.GetString(bytOutputBuffer);
                    return true;
                }
            }
            catch (Exception objException)
            {
            }
            finally
            {
                // The reader and stream are closed on every path, including early returns and
                // caught exceptions.
                if (objBReader != null)
                {
                    objBReader.Close();
                    objBReader = null;
                }
                if (objMStream != null)
                {
                    objMStream.Close();
                    objMStream = null;
                }
                bytOutputBuffer = null;
                bytDot = null;
                bytDictionary = null;
            }
            // Reached for any other signature or after a swallowed exception. In that case
            // p_StrValue stays null.
            return false;
        }

        ///<summary>
        ///Adds the item message to global hash table, shared across application.
        ///</summary>
        ///<returns>True if success else false</returns>
        internal bool AddItemToGlobalHash()
        {
            bool f_boolReturn = false;
            DataTable f_dtabFolderItems = null;
            try
            {
                // Tables are kept per folder id in hshFidDatatableMap. A new folder gets its table
                // created and registered here on first use.
                if (m_appVariables.hshFidDatatableMap.Contains(this.strFolderId))
                {
                    f_dtabFolderItems = (DataTable)m_appVariables.hshFidDatatableMap[this.strFolderId];
                    // SetValues adds the row to this same table object. Storing it back afterwards
                    // puts the same reference into the map again.
                    f_boolReturn = SetValues(ref f_dtabFolderItems);
                    if (f_boolReturn)
                        m_appVariables.hshFidDatatableMap[this.strFolderId] = (DataTable)f_dtabFolderItems;
                }
                else
                {
                    // A new table is registered only when its columns and its first row both
                    // succeed. A raised stop flag makes SetValues fail, so the folder stays
                    // unregistered.
                    f_dtabFolderItems = new DataTable();
                    f_boolReturn = InitializeDatatable(ref f_dtabFolderItems);
                    if (f_boolReturn)
                        f_boolReturn = SetValues(ref f_dtabFolderItems);
                    if (f_boolReturn)
                        m_appVariables.hshFidDatatableMap[this.strFolderId] = (DataTable)f_dtabFolderItems;
                }
            }
            catch (Exception objException)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(objException.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(objException.StackTrace.ToString());
            }
            return f_boolReturn;
        }

        internal bool AddPropertyMappingToGlobalHash_2013(ref Dictionary<string, ArrayList> p_dictColVal, string f_strMailboxId) 
        {
            bool f_boolReturn = false;
            ArrayList objColValue = null;
            string f_strPropNumber = null, f_strPropDispID = null;
            Hashtable f_hshExtendedPropertyNameMapping = null;
            try
            {
                #region Read PropNumber & PropDispId

                // PropNumber and PropDispId are read independently. A missing or null value leaves
                // its local null, and the guard below then skips the mapping.
                if (p_dictColVal.ContainsKey("PropNumber"))
                {
                    objColValue = p_dictColVal["PropNumber"] as ArrayList;
                    if (objColValue != null && objColValue[0] != null)
                        f_strPropNumber = objColValue[0].ToString();
                }
                if (p_dictColVal.ContainsKey("PropDispId"))
                {
                    objColValue = p_dictColVal["PropDispId"] as ArrayList;
                    if (objColValue != null && objColValue[0] != null)
                        f_strPropDispID = objColValue[0].ToString();
                }

                #endregion

                #region Add to Global Hashtable List

                // Every part must be non-empty, and the dispatch id must not be the text "NULL" in
                // any letter case.
                if (!string.IsNullOrEmpty(f_strMailboxId) && !string.IsNullOrEmpty(f_strPropNumber) && !string.IsNullOrEmpty(f_strPropDispID) && f_strPropDispID.ToUpper() != "NULL")
                {
                    var objEdbMailbox = m_appVariables.hshMailbox[f_strMailboxId] as EdbMailbox;
                    if (objEdbMailbox != null && objEdbMailbox.m_extendedPropertyNameMapping != null)
                    {
                        f_hshExtendedPropertyNameMapping = (m_appVariables.hshMailbox[f_strMailboxId] as EdbMailbox).m_extendedPropertyNameMapping;
                        if (f_hshExtendedPropertyNameMapping != null)   //Exist
                        {
                            // The first mapping for a property number wins. Later rows with the
                            // same number are ignored.
                            if (!f_hshExtendedPropertyNameMapping.ContainsKey(f_strPropNumber))
                                f_hshExtendedPropertyNameMapping.Add(f_strPropNumber, f_strPropDispID);
                        }
                    }
                    else    //Not Exist So,Add new Hashtable
                    {
                        // A mailbox without a mapping table gets a new Hashtable that starts with
                        // this pair.
                        f_hshExtendedPropertyNameMapping = new Hashtable();
                        f_hshExtendedPropertyNameMapping.Add(f_strPropNumber, f_strPropDispID);
                        (m_appVariables.hshMailbox[f_strMailboxId] as EdbMailbox).m_extendedPropertyNameMapping = f_hshExtendedPropertyNameMapping;
                    }
                }

                #endregion
            }
            catch (Exception objException)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(objException.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(objException.StackTrace.ToString());
            }
            return f_boolReturn;
        }

        internal bool AddItemToGlobalHash_2013(string f_strMailboxId)
        {
            bool f_boolReturn = false;
            DataTable f_dtabMailboxItems = null;
            try
            {
                // An empty mailbox id does nothing and returns false.
                if (!string.IsNullOrEmpty(f_strMailboxId))
                {
                    var objEdbMailbox = m_appVariables.hshMailbox[f_strMailboxId] as EdbMailbox;
                    if (objEdbMailbox != null && objEdbMailbox.m_dtabItems != null)
                    {
                        // SetValues_2013 adds rows to the mailbox's existing table in place, so
                        // the mailbox already sees the new row without another assignment.
                        f_dtabMailboxItems = (m_appVariables.hshMailbox[f_strMailboxId] as EdbMailbox).m_dtabItems;
                        f_boolReturn = SetValues_2013(ref f_dtabMailboxItems, f_strMailboxId);
                    }
                    else
                    {
                        // A mailbox without an item table gets a new three-column table. It is
                        // attached to the mailbox only after the first row step succeeds.
                        f_dtabMailboxItems = new DataTable();
                        f_boolReturn = InitializeDatatable_2013(ref f_dtabMailboxItems);
                        if (f_boolReturn)
                            f_boolReturn = SetValues_2013(ref f_dtabMailboxItems, f_strMailboxId);
                        if (f_boolReturn)
                            (m_appVariables.hshMailbox[f_strMailboxId] as EdbMailbox).m_dtabItems = f_dtabMailboxItems;
                    }
                }
            }
            catch (Exception objException)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(objException.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(objException.StackTrace.ToString());
            }
            return f_boolReturn;
        }

        ///<summary>
        ///Sets the values.
        ///</summary>
        ///<param name="p_dtabFolderItems">Datatable of all items or messages in the folder.</param>
        ///<returns>True if success else false</returns>
        private bool SetValues(ref DataTable p_dtabFolderItems)
        {
            bool f_boolReturn = false;

            try
            {
                // When the stop flag is raised, no row is added and false is returned. Callers
                // then skip storing the table.
                if (m_appVariables.isStopEventRaised)
                    return false;

                if (p_dtabFolderItems != null)
                {
                    // NewRow only creates a row that matches the table's columns. The row joins
                    // the table only at one of the Rows.Add calls below.
                    DataRow f_dtabRow = p_dtabFolderItems.NewRow();
                    f_dtabRow["Size"] = Size;
                    f_dtabRow["Id"] = strMessageIndexId;                    
                    f_dtabRow["From"] = strSenderDisplayName;
                    f_dtabRow["Subject"] = strSubject;
                    // Null optional values are not written, so those cells stay DBNull in the
                    // table.
                    if (strType != null) 
                        f_dtabRow["Type"] = strType;
                    f_dtabRow["Date"] = SentOn;
                    f_dtabRow["FolderID"] = strFolderId;
                    f_dtabRow["Has Attachment"] = boolHasAttachment.ToString();
                    f_dtabRow["Read"] = boolRead.ToString();
                    if (FlagRequest != null) f_dtabRow["FollowUp"] = FlagRequest;
                    f_dtabRow["Importance"] = Importance.ToString();
                    if (strSensitivity != null) f_dtabRow["Sensitivity"] = strSensitivity.ToString();
                    if (strMessageID != null) f_dtabRow["MessageID"] = strMessageID;
                    
                    if (!String.IsNullOrEmpty(strType))
                    {
                        // Trailing NUL characters are trimmed before the class is compared. Known
                        // classes are kept, and anything else, such as "IPM.Note.SMIME", is logged
                        // and stored as "IPM.Note" in both the row and strType.
                        strType = strType.Trim(new[] { '\0' });
                        if (strType == "IPM.Note" || strType == "IPM.Appointment" || strType == "IPM.Post" || strType == "IPM.Activity"
                            || strType == "IPM.Contact" || strType == "IPM.Task" || strType == "IPM.Journal" || strType == "IPM.Sharing"
                            || strType == "IPM.DistList" || strType.Contains("IPM.Document") || strType.Contains("IPM.StickyNote")
                            || strType.Contains("REPORT.IPM.Schedule.Meeting"))
                        {
                            p_dtabFolderItems.Rows.Add(f_dtabRow);
                        }
                        else
                        {
                            EdbEngine.ObjectHolder.m_objLogFile.Info("Type different : " + strType);
                            strType = "IPM.Note";
                            f_dtabRow["Type"] = strType;
                            p_dtabFolderItems.Rows.Add(f_dtabRow);
                        }
                    }
                    else
                    {
                        EdbEngine.ObjectHolder.m_objLogFile.Info("Type null : " + strType);
                        strType = "IPM.Note";
                        f_dtabRow["Type"] = strType;
                        p_dtabFolderItems.Rows.Add(f_dtabRow);
                    }
                }
                // Also true when the table is null, in which case no row is added.
                f_boolReturn = true;
            }
            catch (Exception objException)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(objException.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(objException.StackTrace);
            }
            return f_boolReturn;
        }

        private bool SetValues_2013(ref DataTable p_dtabFolderItems, string p_strMailboxId)
        {
            bool f_boolReturn = false;
            try
            {
                if (m_appVariables.isStopEventRaised)
                    return false;
                if (p_dtabFolderItems != null)
                {
                    // A row is added only when the index id, folder id and local page key are all
                    // non-empty. Otherwise nothing is added and true is still returned. The
                    // positional values follow the column order set by InitializeDatatable_2013.
                    if (!string.IsNullOrEmpty(this.strMessageIndexId) && !string.IsNullOrEmpty(this.strFolderId) && !string.IsNullOrEmpty(this.strLocalPageKey))
                        p_dtabFolderItems.Rows.Add(this.strMessageIndexId, this.strLocalPageKey, this.strFolderId);
                }
                f_boolReturn = true;
            }
            catch (Exception objException)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(objException.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(objException.StackTrace);
            }
            return f_boolReturn;
        }

        ///<summary>
        ///Initializes the datatable for holding items from each folder.
        ///</summary>
        ///<param name="p_dtabFolderItems">Datatable which holds info about messages </param>
        ///<returns>True if success else false</returns>
        private bool InitializeDatatable(ref DataTable p_dtabFolderItems)
        {
            bool f_boolReturn = false;

            try
            {
                // Column names must match the keys that SetValues writes, including "Has
                // Attachment" with its space. Columns.Add with only a name creates string columns.
                p_dtabFolderItems.Columns.Add("Id");
                p_dtabFolderItems.Columns.Add("From");                
                p_dtabFolderItems.Columns.Add("Subject");
                p_dtabFolderItems.Columns.Add("Type");
                p_dtabFolderItems.Columns.Add("Date");
                p_dtabFolderItems.Columns.Add("FolderID");
                p_dtabFolderItems.Columns.Add("Has Attachment");
                p_dtabFolderItems.Columns.Add("Read");
                p_dtabFolderItems.Columns.Add("Importance");
                p_dtabFolderItems.Columns.Add("FollowUp");
                p_dtabFolderItems.Columns.Add("Sensitivity");
                p_dtabFolderItems.Columns.Add("MessageID");
                p_dtabFolderItems.Columns.Add("Size");
                f_boolReturn = true;
            }
            catch (Exception objException)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(objException.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(objException.StackTrace);
            }
            return f_boolReturn;
        }

        private bool InitializeDatatable_2013(ref DataTable p_dtabFolderItems)
        {
            bool f_boolReturn = false;
            try
            {
                // This order, Id then LocalPageKey then FolderID, is what SetValues_2013 relies on
                // when it adds rows by position.
                p_dtabFolderItems.Columns.Add("Id");
                p_dtabFolderItems.Columns.Add("LocalPageKey");
                p_dtabFolderItems.Columns.Add("FolderID");
                f_boolReturn = true;
            }
            catch (Exception objException)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(objException.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(objException.StackTrace);
            }
            return f_boolReturn;
        }

        ///<summary>
        ///Creates the eml file.
        ///</summary>
        ///<param name="p_objEmlData">Eml data as byte array or in string format</param>
        ///<param name="p_boolIsRaw">if true then data is byte array</param>
        ///<returns>Path of the file</returns>
        private string CreateEml(object p_objEmlData, bool p_boolIsRaw)
        {
            string f_strFilePath = "";

            try
            {
                // Only raw mode writes a file. For any other mode the path stays "" and nothing is
                // created.
                if (p_boolIsRaw)
                {
                    #region If Rich Text :: Create Eml : If MS Format
                    byte[] f_btByteData = (byte[])p_objEmlData;
                    // The file location comes from the helper's GenerateEmlPath. FileMode.Create
                    // overwrites a file that already exists there.
                    f_strFilePath = m_appVariables.m_objHelper.GenerateEmlPath();
                    FileStream f_objFile = new FileStream(f_strFilePath, FileMode.Create);
                    BinaryWriter f_objWriter = new BinaryWriter(f_objFile);
                    // Null data still produces an empty file at the path.
                    if (!(null == f_btByteData))
                        f_objWriter.Write(f_btByteData);
                    // Closing the BinaryWriter also closes the FileStream under it, so the file
                    // can be loaded and deleted afterwards.
                    f_objWriter.Close();
                    #endregion
                }
            }
            catch (Exception objException)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(objException.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(objException.StackTrace);
                // Any failure resets the path to "". Callers then get an empty path rather than
                // one that may point to a partly written file.
                f_strFilePath = "";
            }
            return f_strFilePath;
        }

        #endregion
    }
}
