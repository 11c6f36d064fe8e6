/*
 * Builds a TaskItem from one task record, given as a dictionary from column name to a list of
 * values, and adds the task as a row of a per-folder listing table. Three readers handle different
 * column layouts. The oldest picks some columns by the file's page size, the 2010 reader uses
 * other column names, and the 2013 reader parses property blobs through SetProperties_2013 before
 * the named columns. Each reader creates a fresh m_oTaskItem and records attachment offsets that
 * use m_messageID, which must be set first. AddItemToGlobalHash then stores the row in the table
 * kept for the folder id in the shared application variables.
 */
using System;
using System.Data;
using System.IO;
using System.Text;
using System.Collections;
using System.Collections.Generic;

using TORTEZA.SysMessagingItems;
using TORTEZA.MessagingHelper;

namespace PrinoVex.Recovery.Edb
{
    /// <summary>
    /// Holds two kinds of data. The TaskItem in m_oTaskItem is what the readers fill for the
    /// exported item. Plain members such as strTaskId, strFrom, strFolderId and strType are the
    /// ones SetDatatableValues reads to build the folder listing row.
    /// </summary>
    [Serializable]
    public class EdbTask
    {
        #region Variable Definitions
        /// <summary>
        /// Application-wide state passed in by the constructor. The readers take from it the page
        /// size, the demo flag, the helper for hex and compressed data, the mailbox table and the
        /// folder-to-table map. It must not be null when any reader runs, because each reader
        /// dereferences it.
        /// </summary>
        private EdbEngine.ApplicationVariables m_appVariables = null;
        /// <summary>
        /// Each of the three readers replaces this with a new TaskItem, so it reflects only the
        /// last row read. SetProperties_2013 and SetPropertiesFromViewTable write into whatever
        /// instance is current. Their first access throws a NullReferenceException if no reader has
        /// created one yet.
        /// </summary>
        public TORTEZA.SysMessagingItems.TaskItem m_oTaskItem = null;

        internal EdbEngine.EdbMessageOffset m_edbMessageOffset;
        /// <summary>
        /// Message id used in every attachment offset entry. The 2013 reader's "MessageId" case
        /// also copies it into the task id. No reader assigns it, so the caller must set it on the
        /// object before calling a reader.
        /// </summary>
        internal string m_messageID;

        /// <summary>
        /// This will be used to return the offset of attechement 
        /// </summary>
        /// <remarks> 
        /// This will be used to return the offset of attechement 
        /// </remarks>
        internal ArrayList m_attachOffsetList;

        /// <summary>
        /// Static, so it is shared across all instances and calls.
        /// </summary>
        internal static Hashtable m_hshTaskMap = new Hashtable();
	
        /// <summary>
        /// Backing fields for the properties below. The readers fill only TaskStatus, Recurrence,
        /// Mileage, BillingInformation, strFrom, strTaskId, strFolderId, strType,
        /// boolHasAttachment, strBody and bytArrMessageBody. Most other task values go straight
        /// onto m_oTaskItem.
        /// </summary>
        private DateTime m_StartDate;
        /// <summary>
        /// Exposed through strMailBoxID. The 2013 reader takes its mailbox id as a parameter and
        /// does not read this field.
        /// </summary>
        private string m_mailBoxID;
        private DateTime m_EndDate;
        private string m_strBillingInfo;
        private string m_strCategories;
        private string m_strCompany;
        private string m_strFlagRequest;
        /// <summary>
        /// Starts at 1, matching the value the importance readers produce for a stored 0.
        /// </summary>
        private int m_iImportance = 1;
        private string m_strMileage;
        private string m_strOwner;
        /// <summary>
        /// Arrays behind the To, CC and BCC properties. The readers write recipients as strings
        /// onto m_oTaskItem and leave these arrays as they are.
        /// </summary>
        private EdbRecipient[] m_objTo;
        private EdbRecipient[] m_objCC;
        private EdbRecipient[] m_objBCC;

        /// <summary>
        /// The 2010 and 2013 readers give this one slot per attachment id. The attachments that are
        /// found are added to m_oTaskItem.Attachments.
        /// </summary>
        public EdbAttachment[] objTaskAttachment;

        private int m_iPercentComplete;
        /// <summary>
        /// Raw number parsed from the last status column seen. It keeps values outside 0 to 4, for
        /// example 7, even though those values leave the item's status unchanged.
        /// </summary>
        private int m_iTaskStatus;
        private DateTime m_dueDate;

        private string m_strFolderId;
        private string m_strTaskId;
        private string m_strFrom;
        private string m_strSubject;
        /// <summary>
        /// Set from the attachment flag column. Only the listing row reads it; the readers do not
        /// copy it onto the item.
        /// </summary>
        private bool m_boolHasAttachment;

        private string m_strRTFBody;
        /// <summary>
        /// Raw body bytes from the oldest reader's "N1013" column, either taken as they are or
        /// converted from hex. The 2010 reader keeps its body bytes in a local and does not use
        /// this field.
        /// </summary>
        internal byte[] m_btMessageBody;
        /// <summary>
        /// Plain-text body. "N1013" sets it in both older readers and "S1000" sets it in the
        /// oldest. The compressed RTF fallback after their loops tests this field.
        /// </summary>
        private string m_strBody;

        /// <summary>
        /// Texts for the listing row's "Date", "Start Date" and "Due Date" columns. None of the
        /// readers here assign them, so they hold whatever was set through their properties.
        /// </summary>
        private string m_strSentDate;
        private string m_strType;
        private string m_strStartDate;
		private string m_strDueDate;
        /// <summary>
        /// Raw recurrence text copied from the recurrence columns of the two older readers, with no
        /// decoding.
        /// </summary>
        private string m_strRecurrence;
        /// <summary>
        /// Start and end times with public setters. None of the readers write them.
        /// </summary>
        private DateTime m_StartTime;
        private DateTime m_EndTime;
        #endregion

        #region Set-Get
        /// <summary>
        /// Has a public setter, like EndDate, StartTime and EndTime. The other properties can be
        /// set only inside the assembly.
        /// </summary>
        public System.DateTime StartDate
        {
            get
            {
                return m_StartDate;
            }
            set
            {
                m_StartDate = value;
            }
        }

        /// <summary>
        /// Read-only outside the assembly. No reader here assigns it.
        /// </summary>
        public string strMailBoxID
        {
            get
            {
                return m_mailBoxID;
            }
            internal set
            {
                m_mailBoxID = value;
            }
        }

        public System.DateTime EndDate
        {
            get
            {
                return m_EndDate;
            }
            set
            {
                m_EndDate = value;
            }
        }

        public string BillingInformation
        {
            get
            {
                return m_strBillingInfo;
            }
            internal set
            {
                m_strBillingInfo = value;
            }
        }

        public string Categories
        {
            get
            {
                return m_strCategories;
            }
            internal set
            {
                m_strCategories = value;
            }
        }

        public string Companies
        {
            get
            {
                return m_strCompany;
            }
            internal set
            {
                m_strCompany = value;
            }
        }

        public string FlagRequest
        {
            get
            {
                return m_strFlagRequest;
            }
            internal set
            {
                m_strFlagRequest = value;
            }
        }

        /// <summary>
        /// The readers write the item's importance, not this property. It therefore keeps its
        /// starting value of 1 unless it is assigned through the internal setter.
        /// </summary>
        public int Importance
        {
            get
            {
                return m_iImportance;
            }
            internal set
            {
                m_iImportance = value;
            }
        }

        public string Mileage
        {
            get
            {
                return m_strMileage;
            }
            internal set
            {
                m_strMileage = value;
            }
        }

        public string Owner
        {
            get
            {
                return m_strOwner;
            }
            internal set
            {
                m_strOwner = value;
            }
        }

        public EdbRecipient[] To
        {
            get
            {
                return m_objTo;
            }
            internal set
            {
                m_objTo = value;
            }
        }

        public EdbRecipient[] CC
        {
            get
            {
                return m_objCC;
            }
            internal set
            {
                m_objCC = value;
            }
        }

        public EdbRecipient[] BCC
        {
            get
            {
                return m_objBCC;
            }
            internal set
            {
                m_objBCC = value;
            }
        }

        public int PercentComplete
        {
            get
            {
                return m_iPercentComplete;
            }
            internal set
            {
                m_iPercentComplete = value;
            }
        }

        public int TaskStatus
        {
            get
            {
                return m_iTaskStatus;
            }
            internal set
            {
                m_iTaskStatus = value;
            }
        }

        public DateTime DueDate
        {
            get
            {
                return m_dueDate;
            }
            internal set
            {
                m_dueDate = value;
            }
        }

        /// <summary>
        /// Used as the key in AddItemToGlobalHash and written to the "FolderID" column. Only the
        /// two older readers set it. The 2013 reader puts the folder id into a local FolderID
        /// instead.
        /// </summary>
        public string strFolderId
        {
            get
            {
                return m_strFolderId;
            }
            internal set
            {
                m_strFolderId = value;
            }
        }

        /// <summary>
        /// Written to the listing row's "Id" column and not copied onto the item.
        /// </summary>
        public string strTaskId
        {
            get
            {
                return m_strTaskId;
            }
            internal set
            {
                m_strTaskId = value;
            }
        }

        /// <summary>
        /// Read into the listing row's "From" column. The oldest reader clears it right after
        /// copying the sender to the item.
        /// </summary>
        public string strFrom
        {
            get
            {
                return m_strFrom;
            }
            internal set
            {
                m_strFrom = value;
            }
        }

        public string strSubject
        {
            get
            {
                return m_strSubject;
            }
            internal set
            {
                m_strSubject = value;
            }
        }

        public bool boolHasAttachment
        {
            get
            {
                return m_boolHasAttachment;
            }
            internal set
            {
                m_boolHasAttachment = value;
            }
        }

        public string strRTFBody
        {
            get
            {
                return m_strRTFBody;
            }
            internal set
            {
                m_strRTFBody = value;
            }
        }

        /// <summary>
        /// Returns the array the reader stored, not a copy, so changes through it reach the field.
        /// </summary>
        public byte[] bytArrMessageBody
        {
            get
            {
                return m_btMessageBody;
            }
            internal set
            {
                m_btMessageBody = value;
            }
        }

        public string strBody
        {
            get
            {
                return m_strBody;
            }
            internal set
            {
                m_strBody = value;
            }
        }

        public string strSentDate
        {
            get
            {
                return m_strSentDate;
            }
            internal set
            {
                m_strSentDate = value;
            }
        }

        /// <summary>
        /// Message class text, kept here for the listing row's "Type" column as well as on the
        /// item.
        /// </summary>
        public string strType
        {
            get
            {
                return m_strType;
            }
            internal set
            {
                m_strType = value;
            }
        }

        public string strStartDate
        {
            get
            {
                return m_strStartDate;
            }
            internal set
            {
                m_strStartDate = value;
            }
        }

        public string strDueDate
        {
            get
            {
                return m_strDueDate;
            }
            internal set
            {
                m_strDueDate = value;
            }
        }

        /// <summary>
        /// In the 2010 reader, the recurrence text is stored only here and is not written to the
        /// item.
        /// </summary>
        public string Recurrence
        {
            get
            {
                return m_strRecurrence;
            }
            internal set
            {
                m_strRecurrence = value;
            }
        }           

        public DateTime StartTime
        {
            get
            {
                return m_StartTime;
            }
            set
            {
                m_StartTime = value;
            }
        }

        public DateTime EndTime
        {
            get
            {
                return m_EndTime;
            }
            set
            {
                m_EndTime = value;
            }
        }
	
        #endregion

        #region Edb file task reader related Functions
        /// <summary>
        /// Stores only the application variables. m_oTaskItem stays null until one of the readers
        /// runs.
        /// </summary>
        internal EdbTask( EdbEngine.ApplicationVariables p_appVariables)
        {
            m_appVariables = p_appVariables;
        }

        /// <summary>
        /// Appends the value of the given column, read as a file time, to a CSV file
        /// named after the column.
        /// </summary>
        /// <param name="colName"></param>
        /// <param name="p_dictColVal"></param>
        private void addColValues(string colName, ref Dictionary<string, ArrayList> p_dictColVal)
        {
            // Writes the column's first value, read as a Windows file time, to a CSV file named
            // after the column in a fixed folder. The file is created empty first if it does not
            // exist, and each call appends a blank line followed by the date.
            ArrayList aLValues = null;
            // The folder in this path must already exist. File.CreateText and File.AppendText do
            // not create directories, and nothing here catches the exception a missing folder
            // causes.
            if (!System.IO.File.Exists(@"D:\Column  Information\" + colName + ".csv"))
            {
                using (System.IO.StreamWriter newTask = System.IO.File.CreateText(@"D:\Column  Information\" + colName + ".csv"))
                {
                    newTask.Close();
                }
            }
            // Opened in append mode, so repeated calls for the same column add to one file and
            // keep earlier lines.
            using (System.IO.StreamWriter path = System.IO.File.AppendText(@"D:\Column  Information\" + colName + ".csv"))
            {
                // If the column is missing or its first value is null, nothing is written, but the
                // file has still been created above. An empty value list throws here.
                if (p_dictColVal.TryGetValue(colName, out aLValues) && (null != aLValues[0]))
                {
                    path.WriteLine("");
                    // For example, the text "0" becomes midnight on 1 January 1601 UTC, converted
                    // to local time.
                    string time = aLValues[0].ToString();
                    // A value that is not a whole number or is outside the file-time range throws,
                    // and nothing here catches it.
                    DateTime ot = DateTime.FromFileTime(long.Parse(time));
                    // Written with the current culture's default date and time format.
                    path.WriteLine(ot.ToString());
                }
                path.Close();
            }
        }
        /// <summary>
        /// Copy all the Value from all the columns to Mesage object.
        /// </summary>
        /// <param name="p_dictColVal"></param>
        /// <returns></returns>
        internal bool SetMessageTableFields(ref Dictionary<string, ArrayList> p_dictColVal, ref string p_strTableName)
        {
            // Becomes true only after the loop and the RTF fallback finish. A failure inside one
            // key is logged and does not change it.
            bool boolResult = false;
            ArrayList aLCols = null;
            try
            {
                // A new item is created on every call, so values from an earlier call do not carry
                // over.
                m_oTaskItem = new TORTEZA.SysMessagingItems.TaskItem();
                m_oTaskItem.m_objIPMClassType = TORTEZA.SysMessagingItems.IPMClassType.Task;
                // Several columns feed the same item field: three percent columns, four status
                // columns, three category columns, two company columns, and three columns each for
                // owner, start date and due date. Key order is undefined, so whichever of them is
                // enumerated last sets the field.
                foreach (String key in p_dictColVal.Keys)
                {
                    // A key taken from Keys is always found, but its list may still be null.
                    aLCols = p_dictColVal[key];
                    try
                    {
                        // A key whose list is null or whose first value is null is skipped. A list
                        // with no elements throws and is logged by the per-key handler.
                        if ((null != aLCols) && (null != aLCols[0]))
                        {
                            switch (key)
                            {
			// A switch block is one scope, so the inTemp declared in this case is also used by the
			// next two percent cases. Each of them assigns it before use.
			case "D8121":
                                string inTemp = null;
                                try
                                {
                                    // float.Parse uses the current culture. Text such as "0.25"
                                    // therefore fails where the decimal separator is a comma, and
                                    // the empty catch leaves the percent unchanged.
                                    inTemp = aLCols[0].ToString();
                                    // For example, "0.25" gives 25. Results outside 0 to 100, such
                                    // as 1.2 giving 120, are reset to 0.
                                    m_oTaskItem.PercentComplete = (int)(float.Parse(inTemp) * 100);
                                    if (m_oTaskItem.PercentComplete < 0 || m_oTaskItem.PercentComplete > 100)
                                    {
                                        m_oTaskItem.PercentComplete = 0;
                                    }
                                }
                                catch
                                {
                                }
                                finally
                                {
                                    inTemp = null;
                                }
                                break;
                            // Same conversion as "D8121". Of the three percent columns, the last
                            // one enumerated decides the value.
                            case "D8147":
                                try
                                {
                                    inTemp = aLCols[0].ToString();
                                    // The cast truncates toward zero, so "0.339" gives 33, not 34.
                                    m_oTaskItem.PercentComplete = (int)(float.Parse(inTemp) * 100);
                                    if (m_oTaskItem.PercentComplete < 0 || m_oTaskItem.PercentComplete > 100)
                                    {
                                        m_oTaskItem.PercentComplete = 0;
                                    }

                                }
                                catch
                                {
                                }
                                finally
                                {
                                    inTemp = null;
                                }
                                break;
                            // Same conversion again, this time without a finally block. inTemp
                            // keeps the text until the next case assigns it.
                            case "D815e":
                                try
                                {
                                    inTemp = aLCols[0].ToString();
                                    m_oTaskItem.PercentComplete = (int)(float.Parse(inTemp) * 100);
                                    if (m_oTaskItem.PercentComplete < 0 || m_oTaskItem.PercentComplete > 100)
                                    {
                                        m_oTaskItem.PercentComplete = 0;
                                    }
                                }
                                catch
                                {
                                }
                                break;
                            case "L8120":
                                // Bad text throws before the inner try, and the per-key handler
                                // logs it. Status values 0 to 4 map in order; others leave the
                                // status unchanged.
                                this.TaskStatus = int.Parse(aLCols[0].ToString());
                                // The inner switch only assigns enum values. Its handler moves to
                                // the next key with continue, which ends the same way as the break
                                // that follows.
                                try
                                {
                                    switch (this.TaskStatus)
                                    {
                                        case 0:
                                            m_oTaskItem.Status = TORTEZA.SysMessagingItems.Status.TaskNotStarted;
                                            break;
                                        case 1:
                                            m_oTaskItem.Status = TORTEZA.SysMessagingItems.Status.TaskInProgress;
                                            break;
                                        case 2:
                                            m_oTaskItem.Status = TORTEZA.SysMessagingItems.Status.TaskCompleted;
                                            break;
                                        case 3:
                                            m_oTaskItem.Status = TORTEZA.SysMessagingItems.Status.TaskWaitingOthers;
                                            break;
                                        case 4:
                                            m_oTaskItem.Status = TORTEZA.SysMessagingItems.Status.TaskDeffered;
                                            break;
                                    }
                                }
                                catch (System.Exception exp) { continue; }
                                break;
                            // Same mapping as "L8120". All four status columns write both
                            // TaskStatus and the item status, so the last one enumerated wins. A
                            // value such as 7 still changes TaskStatus.
                            case "L8133":
                                this.TaskStatus = int.Parse(aLCols[0].ToString());
                                try
                                {
                                    switch (this.TaskStatus)
                                    {
                                        case 0:
                                            m_oTaskItem.Status = TORTEZA.SysMessagingItems.Status.TaskNotStarted;
                                            break;
                                        case 1:
                                            m_oTaskItem.Status = TORTEZA.SysMessagingItems.Status.TaskInProgress;
                                            break;
                                        case 2:
                                            m_oTaskItem.Status = TORTEZA.SysMessagingItems.Status.TaskCompleted;
                                            break;
                                        case 3:
                                            m_oTaskItem.Status = TORTEZA.SysMessagingItems.Status.TaskWaitingOthers;
                                            break;
                                        case 4:
                                            m_oTaskItem.Status = TORTEZA.SysMessagingItems.Status.TaskDeffered;
                                            break;
                                    }
                                }
                                catch (System.Exception exp) { continue; }
                                break;
                            // Third status column, handled exactly like "L8120".
                            case "L8146":
                                this.TaskStatus = int.Parse(aLCols[0].ToString());
                                try
                                {
                                    switch (this.TaskStatus)
                                    {
                                        case 0:
                                            m_oTaskItem.Status = TORTEZA.SysMessagingItems.Status.TaskNotStarted;
                                            break;
                                        case 1:
                                            m_oTaskItem.Status = TORTEZA.SysMessagingItems.Status.TaskInProgress;
                                            break;
                                        case 2:
                                            m_oTaskItem.Status = TORTEZA.SysMessagingItems.Status.TaskCompleted;
                                            break;
                                        case 3:
                                            m_oTaskItem.Status = TORTEZA.SysMessagingItems.Status.TaskWaitingOthers;
                                            break;
                                        case 4:
                                            m_oTaskItem.Status = TORTEZA.SysMessagingItems.Status.TaskDeffered;
                                            break;
                                    }
                                }
                                catch (System.Exception exp) { continue; }
                                break;
                            // Fourth status column, handled exactly like "L8120".
                            case "L815d":
                                this.TaskStatus = int.Parse(aLCols[0].ToString());
                                try
                                {
                                    switch (this.TaskStatus)
                                    {
                                        case 0:
                                            m_oTaskItem.Status = TORTEZA.SysMessagingItems.Status.TaskNotStarted;
                                            break;
                                        case 1:
                                            m_oTaskItem.Status = TORTEZA.SysMessagingItems.Status.TaskInProgress;
                                            break;
                                        case 2:
                                            m_oTaskItem.Status = TORTEZA.SysMessagingItems.Status.TaskCompleted;
                                            break;
                                        case 3:
                                            m_oTaskItem.Status = TORTEZA.SysMessagingItems.Status.TaskWaitingOthers;
                                            break;
                                        case 4:
                                            m_oTaskItem.Status = TORTEZA.SysMessagingItems.Status.TaskDeffered;
                                            break;
                                    }
                                }
                                catch (System.Exception exp) { continue; }
                                break;
                            case "L26":
                                // Gives Importance of Message
                                try
                                {
                                    m_oTaskItem.Importance = int.Parse(aLCols[0].ToString()); // Value matach with objMsg.Priority (outlook)
                                    // Adds one to the stored value, so 0, 1 and 2 become 1, 2 and
                                    // 3.
                                    m_oTaskItem.Importance += 1;
                                }
                                catch (System.Exception exp)
                                {
                                    // A value that does not parse is logged at Info level, and the
                                    // item keeps whatever importance it already had.
                                    EdbEngine.ObjectHolder.m_objLogFile.Info(exp.Message);
                                    EdbEngine.ObjectHolder.m_objLogFile.Info(exp.StackTrace);
                                }
                                break;
                            // Copied as text with no splitting. "MS8008" and "MS8025" write the
                            // same field, so the last of the three enumerated is kept.
                            case "MS80db":
                                //MARK:- Get Category information
                                m_oTaskItem.Categories = aLCols[0].ToString();
                                break;
                            case "MS8008":
                                //MARK:- Get Category information
                                m_oTaskItem.Categories = aLCols[0].ToString();
                                break;
                            case "MS8025":
                                //MARK:- Get Category information - RTF
                                m_oTaskItem.Categories = aLCols[0].ToString();
                                break;
                            // Companies comes from this column or from "MS800c", whichever is
                            // enumerated last.
                            case "MS813a":
                                //MARK:- Get comapany
                                m_oTaskItem.Companies = aLCols[0].ToString();
                                break;
                            case "MS800c":
                                //MARK:- Get comapany
                                m_oTaskItem.Companies = aLCols[0].ToString();
                                break;
                            // Owner is also written by "S8037" and, at page sizes other than 4096,
                            // by "S801b".
                            case "S8122":
                                //MARK:- Get Owner name
                                m_oTaskItem.Owner = aLCols[0].ToString();
                                break;
                            case "S8037":
                                //MARK:- Get Owner name
                                m_oTaskItem.Owner = aLCols[0].ToString();
                                break;
                            case "N67b4":
                                //MARK:- Get Participants info
                                try
                                {
                                    string To = null;
                                    string CC = null;
                                    string BCC = null;
                                    // The whole participant value is handed to the recipient
                                    // helper as one string.
                                    string recepients = aLCols[0].ToString();
                                    // A value starting with "0000", or an empty value, is taken as
                                    // having no participants, and the recipient fields stay unset.
                                    if (!recepients.StartsWith("0000") && recepients != "")
                                    {
                                        // To, CC and BCC are passed by ref so the helper can
                                        // return all three. Whatever they hold afterwards, null
                                        // included, is copied onto the item.
                                        EdbRecipient.GetRecepients(recepients, ref To, ref CC, ref BCC, this.m_appVariables);
                                        m_oTaskItem.To = To;
                                        m_oTaskItem.CC = CC;
                                        m_oTaskItem.BCC = BCC;
                                    }
                                    recepients = null;
                                    To = null;
                                    CC = null;
                                    BCC = null;
                                }
                                catch (System.Exception exp)
                                {
                                    EdbEngine.ObjectHolder.m_objLogFile.Info(exp.Message);
                                    EdbEngine.ObjectHolder.m_objLogFile.Info(exp.StackTrace);
                                }
                                break;
                            case "N8136":
                                // Recurrence information
                                try
                                {
                                    // Which recurrence columns are used depends on the page size.
                                    // The first three apply only at 4096 and the next four only at
                                    // 8192.
                                    if (m_appVariables.m_intPageSize == 4096)
                                    {
                                        string temp = aLCols[0].ToString();
                                        if ((null != temp))
                                        {
                                            this.Recurrence = temp;
                                            // The same text goes to this object's Recurrence and
                                            // to the item's RecurrenceState without decoding.
                                            m_oTaskItem.RecurrenceState = this.Recurrence;
                                        }
                                        temp = null;
                                    }
                                }
                                catch (System.Exception exp)
                                {
                                    EdbEngine.ObjectHolder.m_objLogFile.Info(exp.Message);
                                    EdbEngine.ObjectHolder.m_objLogFile.Info(exp.StackTrace);
                                }
                                break;
                            // Same as "N8136": used only at page size 4096, and the last
                            // recurrence column enumerated wins.
                            case "N818d":
                                // Recurrence information
                                try
                                {
                                    if (m_appVariables.m_intPageSize == 4096)
                                    {
                                        string temp = aLCols[0].ToString();
                                        if ((null != temp))
                                        {
                                            this.Recurrence = temp;
                                            m_oTaskItem.RecurrenceState = this.Recurrence;
                                        }
                                        temp = null;
                                    }
                                }
                                catch (System.Exception exp)
                                {
                                    EdbEngine.ObjectHolder.m_objLogFile.Info(exp.Message);
                                    EdbEngine.ObjectHolder.m_objLogFile.Info(exp.StackTrace);
                                }
                                break;
                            // Third recurrence column for page size 4096, handled like "N8136".
                            case "N818b":
                                // Recurrence information
                                try
                                {
                                    if (m_appVariables.m_intPageSize == 4096)
                                    {
                                        string temp = aLCols[0].ToString();
                                        if ((null != temp))
                                        {
                                            this.Recurrence = temp;
                                            m_oTaskItem.RecurrenceState = this.Recurrence;
                                        }
                                        temp = null;
                                    }
                                }
                                catch (System.Exception exp)
                                {
                                    EdbEngine.ObjectHolder.m_objLogFile.Info(exp.Message);
                                    EdbEngine.ObjectHolder.m_objLogFile.Info(exp.StackTrace);
                                }
                                break;
                            // First of four recurrence columns used only at page size 8192. Apart
                            // from the page size test it is handled like the 4096 cases.
                            case "N8017":
                                // Recurrence information
                                try
                                {
                                    if (m_appVariables.m_intPageSize == 8192)
                                    {
                                        string temp = aLCols[0].ToString();
                                        if ((null != temp))
                                        {
                                            this.Recurrence = temp;
                                            m_oTaskItem.RecurrenceState = this.Recurrence;
                                        }
                                        temp = null;
                                    }
                                }
                                catch (System.Exception exp)
                                {
                                    EdbEngine.ObjectHolder.m_objLogFile.Info(exp.Message);
                                    EdbEngine.ObjectHolder.m_objLogFile.Info(exp.StackTrace);
                                }
                                break;
                            // Same handling as "N8017".
                            case "N8172":
                                // Recurrence information
                                try
                                {
                                    if (m_appVariables.m_intPageSize == 8192)
                                    {
                                        string temp = aLCols[0].ToString();
                                        if ((null != temp))
                                        {
                                            this.Recurrence = temp;
                                            m_oTaskItem.RecurrenceState = this.Recurrence;
                                        }
                                        temp = null;
                                    }
                                }
                                catch (System.Exception exp)
                                {
                                    EdbEngine.ObjectHolder.m_objLogFile.Info(exp.Message);
                                    EdbEngine.ObjectHolder.m_objLogFile.Info(exp.StackTrace);
                                }
                                break;
                            // Same handling as "N8017".
                            case "N815b":
                                try
                                {
                                    if (m_appVariables.m_intPageSize == 8192)
                                    {
                                        string temp = aLCols[0].ToString();
                                        if ((null != temp))
                                        {
                                            this.Recurrence = temp;
                                            m_oTaskItem.RecurrenceState = this.Recurrence;
                                        }
                                        temp = null;
                                    }
                                }
                                catch (System.Exception exp)
                                {
                                    EdbEngine.ObjectHolder.m_objLogFile.Info(exp.Message);
                                    EdbEngine.ObjectHolder.m_objLogFile.Info(exp.StackTrace);
                                }
                                break;
                            // Same handling as "N8017". At page sizes other than 4096 and 8192, no
                            // recurrence column is used at all.
                            case "N81ae":
                                try
                                {
                                    if (m_appVariables.m_intPageSize == 8192)
                                    {
                                        string temp = aLCols[0].ToString();
                                        if ((null != temp))
                                        {
                                            this.Recurrence = temp;
                                            m_oTaskItem.RecurrenceState = this.Recurrence;
                                        }
                                        temp = null;
                                    }
                                }
                                catch (System.Exception exp)
                                {
                                    EdbEngine.ObjectHolder.m_objLogFile.Info(exp.Message);
                                    EdbEngine.ObjectHolder.m_objLogFile.Info(exp.StackTrace);
                                }
                                break;
                            case "S801b":
                                // At page size 4096 this copies this object's BillingInformation,
                                // which only "S808b" sets. The result therefore depends on "S808b"
                                // being enumerated first. At other page sizes the column is taken
                                // as the owner.
                                if (m_appVariables.m_intPageSize == 4096)
                                {
                                    m_oTaskItem.BillingInformation = this.BillingInformation;
                                }
                                else
                                {
                                    m_oTaskItem.Owner = aLCols[0].ToString();
                                }
                                break;

                            // Copies this object's BillingInformation at every page size. The
                            // value therefore depends on "S808b" having been enumerated earlier in
                            // the same call.
                            case "S800b":
                                m_oTaskItem.BillingInformation = this.BillingInformation;
                                break;
                            // The flag text is copied as given, with no parsing.
                            case "S802a":
                                m_oTaskItem.FlagRequest = aLCols[0].ToString();
                                break;
                            case "S814a":
                                // Stores the mileage on this object as well, so "S816e" can copy
                                // it if it is enumerated later.
                                this.Mileage = aLCols[0].ToString();
                                m_oTaskItem.Mileage = this.Mileage;
                                break;
                            // Copies this object's Mileage, which only "S814a" sets. The result
                            // depends on that column having been enumerated first.
                            case "S816e":
                                m_oTaskItem.Mileage = this.Mileage;
                                break;
                            case "S42":
                                // Gives Sender Address or From Address.

                                this.strFrom = aLCols[0].ToString();
                                // In demo mode, the helper's result replaces the sender text
                                // before it reaches the item.
                                if (m_appVariables.isReaderDemo)
                                    this.strFrom = m_appVariables.m_objHelper.AddStringsForDemoReader(this.strFrom);
                                m_oTaskItem.SenderEmailAddress = this.strFrom;

                                // strFrom is cleared once the sender is copied, so the "From"
                                // column of the folder table gets null unless strFrom is set
                                // again.
                                this.strFrom = null;
                                break;
                            // Sets the subject without the demo-mode handling that "S70" applies.
                            // Whichever of the two is enumerated last is kept.
                            case "Se1d":
                                // Gives Subject of Message.
                                m_oTaskItem.Subject = aLCols[0].ToString();
                                break;

                            case "S70":
                                // Gives Subject of Message.
                                if (m_appVariables.isReaderDemo)
                                    m_oTaskItem.Subject = m_appVariables.m_objHelper.AddStringsForDemoReader(aLCols[0].ToString());
                                else
                                    m_oTaskItem.Subject = aLCols[0].ToString();
                                break;

                            // The folder id is kept on this object only. AddItemToGlobalHash uses
                            // it as the key for the folder's table.
                            case "Q6748":
                                this.strFolderId = aLCols[0].ToString();
                                break;

                            // The task id is used for the listing row's "Id" column and is not
                            // copied to the item.
                            case "N67b0":
                                this.strTaskId = aLCols[0].ToString();
                                break;

                            // Only the exact lowercase text "true" sets the flag. Any other text,
                            // including "True", clears it.
                            case "Be1b":
                                // Gives Whether Attachment is present or not
                                if (aLCols[0].ToString() == "true")
                                {
                                    this.boolHasAttachment = true;
                                }
                                else
                                {
                                    this.boolHasAttachment = false;
                                }
                                break;

                            case "N1013":
                                // Gives Body of Message.
                                try
                                {
                                    // The value is either raw bytes or a hex string. Both are
                                    // turned into bytes before UTF-8 decoding.
                                    if (aLCols[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                    {
                                        // The runtime type is checked by its name: a byte array's
                                        // type prints as "System.Byte[]", which becomes
                                        // "SYSTEM.BYTE[]" after uppercasing.
                                        this.bytArrMessageBody = (byte[])aLCols[0];
                                    }
                                    else
                                    {
                                        string lzfRTFBody = aLCols[0].ToString();
                                        // Any value that is not a byte array is treated as hex
                                        // text and converted by the helper.
                                        this.bytArrMessageBody = m_appVariables.m_objHelper.HexStringToByteArray(lzfRTFBody);
                                    }

                                    // A default UTF8Encoding replaces invalid byte sequences with
                                    // U+FFFD instead of throwing, so malformed bytes still yield a
                                    // body.
                                    UTF8Encoding enc = new UTF8Encoding();
                                    strBody = enc.GetString(this.bytArrMessageBody);
                                    // The bytes are decoded again for the item, which gives the
                                    // same text as strBody.
                                    m_oTaskItem.Body = enc.GetString(this.bytArrMessageBody);
                                }
                                catch (System.Exception exp)
                                {
                                    EdbEngine.ObjectHolder.m_objLogFile.Info(exp.Message);
                                    EdbEngine.ObjectHolder.m_objLogFile.Info(exp.StackTrace);
                                }
                                break;

                            // Raw bytes are decoded as ASCII, where every byte above 0x7F becomes
                            // "?". Any other value is used as text. strBody is set either way, so
                            // a non-empty value here also prevents the RTF fallback.
                            case "S1000":
                                if (aLCols[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                {
                                    Byte[] bodyBytes = (Byte[])aLCols[0];
                                    if (bodyBytes != null)
                                    {
                                        ASCIIEncoding enc = new ASCIIEncoding();
                                        strBody = enc.GetString(bodyBytes);
                                    }
                                }
                                else
                                    strBody = aLCols[0].ToString();
                                // Both "N1013" and this column write Body, and whichever is
                                // enumerated last is kept.
                                m_oTaskItem.Body = strBody;
                                break;
                            case "T39":

                                try
                                {
                                    // Convert.ToInt64 rejects text that is not a whole number.
                                    // That failure and an out-of-range file time are both logged
                                    // at Info level.
                                    Int64 dt = System.Convert.ToInt64(aLCols[0].ToString());
                                    // FromFileTime returns local time. For example, 0 gives
                                    // midnight on 1 January 1601 UTC, shown in the local time
                                    // zone.
                                    m_oTaskItem.SentOn = System.DateTime.FromFileTime(dt);
                                }
                                catch (System.Exception exp)
                                {
                                    EdbEngine.ObjectHolder.m_objLogFile.Info(exp.Message);
                                    EdbEngine.ObjectHolder.m_objLogFile.Info(exp.StackTrace);
                                }
                                break;

                            case "S1a":
                                // Gives Item Type
                                strType = aLCols[0].ToString();
                                // The same text is kept in strType for the listing row's "Type"
                                // column.
                                m_oTaskItem.MessageClass = strType;
                                break;

                            case "S808b":
                                // At page size 8192 this column is ignored, and BillingInformation
                                // keeps its earlier value.
                                if (m_appVariables.m_intPageSize != 8192)
                                {
                                    this.BillingInformation = aLCols[0].ToString();
                                    m_oTaskItem.BillingInformation = this.BillingInformation;
                                }
                                break;

                            case "T811e":
                                // Used only when the page size is not 8192. "T8144" and "T81cd"
                                // set the same field at any page size.
                                if (m_appVariables.m_intPageSize != 8192)
                                {
                                    try
                                    {
                                        string strTemp = aLCols[0].ToString();
                                        // Empty text is skipped. Text that is not a number throws
                                        // in long.Parse and is logged.
                                        if ((null != strTemp) && (strTemp != ""))
                                        {
                                            // The file time is converted to local time before it
                                            // is stored as the start date.
                                            m_oTaskItem.StartDate = DateTime.FromFileTime(long.Parse(strTemp));
                                        }
                                    }
                                    catch (System.Exception exp)
                                    {
                                        EdbEngine.ObjectHolder.m_objLogFile.Info(exp.Message);
                                        EdbEngine.ObjectHolder.m_objLogFile.Info(exp.StackTrace);
                                    }
                                }
                                break;

                            // Start date column read at any page size. The last of the three start
                            // date columns enumerated wins.
                            case "T8144":
                                try
                                {
                                    string strTemp = aLCols[0].ToString();
                                    if ((null != strTemp) && (strTemp != ""))
                                    {
                                        m_oTaskItem.StartDate = DateTime.FromFileTime(long.Parse(strTemp));
                                    }
                                }
                                catch (System.Exception exp)
                                {
                                    EdbEngine.ObjectHolder.m_objLogFile.Info(exp.Message);
                                    EdbEngine.ObjectHolder.m_objLogFile.Info(exp.StackTrace);
                                }
                                break;
                            // Same as "T8144".
                            case "T81cd":
                                try
                                {
                                    string strTemp = aLCols[0].ToString();
                                    if ((null != strTemp) && (strTemp != ""))
                                    {
                                        m_oTaskItem.StartDate = DateTime.FromFileTime(long.Parse(strTemp));
                                    }
                                }
                                catch (System.Exception exp)
                                {
                                    EdbEngine.ObjectHolder.m_objLogFile.Info(exp.Message);
                                    EdbEngine.ObjectHolder.m_objLogFile.Info(exp.StackTrace);
                                }
                                break;



                            // Due date column used only when the page size is not 8192, like
                            // "T811e" for the start date.
                            case "T811f":
                                if (m_appVariables.m_intPageSize != 8192)
                                {
                                    try
                                    {
                                        string strTemp = aLCols[0].ToString();
                                        if ((null != strTemp) && (strTemp != ""))
                                        {
                                            m_oTaskItem.DueDate = DateTime.FromFileTime(long.Parse(strTemp));
                                            strTemp = null;
                                        }
                                    }
                                    catch (System.Exception exp)
                                    {
                                        EdbEngine.ObjectHolder.m_objLogFile.Info(exp.Message);
                                        EdbEngine.ObjectHolder.m_objLogFile.Info(exp.StackTrace);
                                    }
                                }
                                break;

                            // Due date column read at any page size.
                            case "T8145":
                                try
                                {
                                    string strTemp = aLCols[0].ToString();
                                    if ((null != strTemp) && (strTemp != ""))
                                    {
                                        m_oTaskItem.DueDate = DateTime.FromFileTime(long.Parse(strTemp));
                                        strTemp = null;
                                    }
                                }
                                catch (System.Exception exp)
                                {
                                    EdbEngine.ObjectHolder.m_objLogFile.Info(exp.Message);
                                    EdbEngine.ObjectHolder.m_objLogFile.Info(exp.StackTrace);
                                }
                                break;

                            // Same as "T8145". The last of the three due date columns enumerated
                            // wins.
                            case "T81cc":
                                try
                                {
                                    string strTemp = aLCols[0].ToString();
                                    if ((null != strTemp) && (strTemp != ""))
                                    {
                                        m_oTaskItem.DueDate = DateTime.FromFileTime(long.Parse(strTemp));
                                        strTemp = null;
                                    }
                                }
                                catch (System.Exception exp)
                                {
                                    EdbEngine.ObjectHolder.m_objLogFile.Info(exp.Message);
                                    EdbEngine.ObjectHolder.m_objLogFile.Info(exp.StackTrace);
                                }
                                break;
                            case "N67b3":
                                {
                                    // Gives attachment information.
                                    ArrayList aLAttch = null;
                                    string strAttchIDs = null;
                                    string[] strAttchIDArr = null;
                                    Attachment attach = null;
                                    try
                                    {
                                        // First get the attachment ids. all attachment id will be seperated by '!' this will be
                                        // stored in one string in AL 
                                        aLAttch = null;
                                        // Reads the list for "N67b3" again. It is the same list as
                                        // aLCols.
                                        aLAttch = p_dictColVal["N67b3"];
                                        if (null != aLAttch[0])
                                        {
                                            strAttchIDs = aLAttch[0].ToString();
                                            strAttchIDArr = null;
                                            // A true return and a non-null id array are both
                                            // required before any attachment is read.
                                            if (EdbAttachment.GetAttachmentIds(strAttchIDs, out strAttchIDArr))
                                            {
                                                if (null != strAttchIDArr)
                                                {
                                                    // The attachment and offset lists are replaced and
                                                    // not added to, so they reflect only this id list.
                                                    m_oTaskItem.Attachments = new ArrayList();
                                                    this.m_attachOffsetList = new ArrayList();
                                                    for (int j = 0; j < strAttchIDArr.Length; j++)
                                                    {
                                                        attach = null;
                                                        // strTableName is messagecontent table in witch attachments are present
                                                        EdbAttachment.GetAttachment(strAttchIDArr[j], false, p_strTableName, out attach, m_appVariables);
                                                        // Each id is looked up in the content table named by
                                                        // the caller. A null result is only logged, and the
                                                        // loop moves on to the next id.
                                                        if( null != attach)
                                                        {
                                                            bool isEmptyAttachment = false;
                                                            // Same empty test as in the newer layout: no data,
                                                            // name or extension, zero size and not embedded.
                                                            // Empty attachments are left out of both lists.
                                                            if( null == attach.AsArray && string.IsNullOrEmpty(attach.FileName) && string.IsNullOrEmpty(attach.Extension) && attach.FileSize == 0 && attach.IsEmbeded == false)
                                                                isEmptyAttachment = true;
                                                            if( ! isEmptyAttachment)
                                                            {
                                                                // The attachment id has four empty parts and stores
                                                                // the id from the list in the last part.
                                                                attach.Attachment_ID = new AttachmentID("", "", "", "", strAttchIDArr[j]);
                                                                m_oTaskItem.Attachments.Add(attach);
                                                                // Used for re creation of the attachment in PST
                                                                EdbEngine.AttachmentOffset attOff = null;
                                                                // Stores the table, attachment id, message id and
                                                                // file name so the attachment can be found again
                                                                // later. m_messageID must already be set.
                                                                attOff = new EdbEngine.AttachmentOffset(p_strTableName,strAttchIDArr[j], m_messageID,attach.FileName);
                                                                m_attachOffsetList.Add(attOff);
                                                            }
                                                        }
                                                        else
                                                            EdbEngine.ObjectHolder.m_objLogFile.Info("Attachment object null");
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    catch (System.Exception exp) { }
                                    finally
                                    {
                                        aLAttch = null;
                                        strAttchIDs = null;
                                        strAttchIDArr = null;
                                        attach = null;

                                    }
                                }
                                break;
				default:
				break;
			   }
			  }
			}
			catch (System.Exception exp)
			{
			    // Any exception not caught inside a case is logged at Error level, and the loop
			    // continues with the next key.
			    EdbEngine.ObjectHolder.m_objLogFile.Error(exp.Message);
			    EdbEngine.ObjectHolder.m_objLogFile.Error(exp.StackTrace);
			}
			}
			// Falls back to the compressed RTF column only when no plain body was decoded.
			if((null == strBody) || (strBody ==  ""))
			{
			ArrayList aLValue = null;
			// ContainsKey guards the lookup, so a row without this column simply gets no RTF body.
			if (p_dictColVal.ContainsKey("N1009"))
			{
				aLValue = p_dictColVal["N1009"];
				// This check sits outside the try. An empty value list therefore throws to the
				// outer handler, and the method returns false.
				if (null != aLValue[0])
				{
				try
				{
				  // This is the normal process when we get with offset
				  Byte[] aL = null;
				  // Raw bytes are used directly; any other value goes through the hex helper.
				  if (aLValue[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
				  {
				      aL = (Byte[])aLValue[0];
				  }
				  else
					aL = m_appVariables.m_objHelper.HexStringToByteArray(aLValue[0].ToString());
				 string lzfRTFBody ;
				 // The RTF is set only when the decoder reports success. A throw is swallowed and
				 // the RTF stays unset.
				 if ( m_appVariables.m_objHelper.LzfuDecoderVersion2(aL, out lzfRTFBody))
				 {
				    // Only RTFBody is set here. Body is not touched.
				    m_oTaskItem.RTFBody = lzfRTFBody;
				 }
				}
				catch (System.Exception exp)
				{
				}
			    }
			}
			}
			// Reached after the loop and the fallback, however many individual keys failed.
			boolResult = true;
			}
				catch (System.Exception exp)
			{
				// Exceptions outside the per-key handler land here and make the method return
				// false. Examples are creating the item and the fallback's value check.
				EdbEngine.ObjectHolder.m_objLogFile.Error(exp.Message);
				EdbEngine.ObjectHolder.m_objLogFile.Error(exp.StackTrace);
			}
			return boolResult;
			}
			
 /// <summary>
 /// Fills the task from one row of the 2010 column layout. The same kinds of fields are read as in
 /// SetMessageTableFields, but from different column names.
 /// </summary>
 internal bool SetMessageTableFields_2010(ref Dictionary<string, ArrayList> p_dictColVal, ref string p_strTableName)
        {
            bool boolResult = false;
            ArrayList aLCols = null;
            // Declared at method level and shared by all five percent cases.
            string inTemp = null;
            try
            {
                m_oTaskItem = new TORTEZA.SysMessagingItems.TaskItem();
                m_oTaskItem.m_objIPMClassType = TORTEZA.SysMessagingItems.IPMClassType.Task;
                // Dictionary key order is not defined. Where several columns feed the same field,
                // such as the percent, status, start and due columns, the one enumerated last
                // wins.
                foreach (String key in p_dictColVal.Keys)
                {
                    aLCols = p_dictColVal[key];
                    try
                    {
                        // A null list or a null first value skips the key. An empty list throws
                        // into the per-key handler below.
                        if ((null != aLCols) && (null != aLCols[0]))
                        {
                            switch (key)
                            {
			case "Se1d":
			    // Unlike "Se1d" in the oldest reader, this subject column passes through the
			    // demo-mode helper.
			    if(m_appVariables.isReaderDemo)
				m_oTaskItem.Subject = m_appVariables.m_objHelper.AddStringsForDemoReader(aLCols[0].ToString());
			    else
				m_oTaskItem.Subject = aLCols[0].ToString();
			    break;
			case "Be1b":
			    // Only the exact lowercase text "true" sets the flag, as in the oldest reader.
			    if (aLCols[0].ToString() == "true")
                            {
                                this.boolHasAttachment = true;
                            }
                            else
                            {
                                this.boolHasAttachment = false;
                            }
			    break;
			   
                            case "D808d":
                                try
                                {
                                    inTemp = aLCols[0].ToString();
                                    // The column holds a fraction. For example, "0.5" gives 50.
                                    // Results outside 0 to 100 become 0, so "1.5" gives 0 and not
                                    // 150. Parse failures are ignored.
                                    m_oTaskItem.PercentComplete = (int)(float.Parse(inTemp) * 100);
                                    if (m_oTaskItem.PercentComplete < 0 || m_oTaskItem.PercentComplete > 100)
                                    {
                                        m_oTaskItem.PercentComplete = 0;
                                    }
                                }
                                catch
                                {
                                }
                                break;
                            // Second of five percent columns, all converted and clamped the same
                            // way. The last one enumerated wins.
                            case "D80cd":
                                try
                                {
                                    inTemp = aLCols[0].ToString();
                                    m_oTaskItem.PercentComplete = (int)(float.Parse(inTemp) * 100);
                                    if (m_oTaskItem.PercentComplete < 0 || m_oTaskItem.PercentComplete > 100)
                                    {
                                        m_oTaskItem.PercentComplete = 0;
                                    }
                                }
                                catch
                                {
                                }
                                break;
                            // Same as "D808d".
                            case "D8147":
                                try
                                {
                                    inTemp = aLCols[0].ToString();
                                    m_oTaskItem.PercentComplete = (int)(float.Parse(inTemp) * 100);
                                    if (m_oTaskItem.PercentComplete < 0 || m_oTaskItem.PercentComplete > 100)
                                    {
                                        m_oTaskItem.PercentComplete = 0;
                                    }
                                }
                                catch
                                {
                                }
                                break;
                            // Same as "D808d".
                            case "D8121":
                                try
                                {
                                    inTemp = aLCols[0].ToString();
                                    m_oTaskItem.PercentComplete = (int)(float.Parse(inTemp) * 100);
                                    if (m_oTaskItem.PercentComplete < 0 || m_oTaskItem.PercentComplete > 100)
                                    {
                                        m_oTaskItem.PercentComplete = 0;
                                    }
                                }
                                catch
                                {
                                }
                                break;
                            // Same as "D808d".
                            case "D8098":
                                try
                                {
                                    inTemp = aLCols[0].ToString();
                                    m_oTaskItem.PercentComplete = (int)(float.Parse(inTemp) * 100);
                                    if (m_oTaskItem.PercentComplete < 0 || m_oTaskItem.PercentComplete > 100)
                                    {
                                        m_oTaskItem.PercentComplete = 0;
                                    }
                                }
                                catch
                                {
                                }
                                break;
                            case "L808b":
                                // int.Parse sits outside the inner try, so bad text is caught by
                                // the per-key handler and logged as an error. The status values 0
                                // to 4 map in order; other values leave the status unchanged.
                                this.TaskStatus = int.Parse(aLCols[0].ToString());
                                try
                                {
                                    switch (this.TaskStatus)
                                    {
                                        case 0:
                                            m_oTaskItem.Status = TORTEZA.SysMessagingItems.Status.TaskNotStarted;
                                            break;
                                        case 1:
                                            m_oTaskItem.Status = TORTEZA.SysMessagingItems.Status.TaskInProgress;
                                            break;
                                        case 2:
                                            m_oTaskItem.Status = TORTEZA.SysMessagingItems.Status.TaskCompleted;
                                            break;
                                        case 3:
                                            m_oTaskItem.Status = TORTEZA.SysMessagingItems.Status.TaskWaitingOthers;
                                            break;
                                        case 4:
                                            m_oTaskItem.Status = TORTEZA.SysMessagingItems.Status.TaskDeffered;
                                            break;
                                    }
                                }
                                catch (System.Exception exp) { continue; }
                                break;
                            // Same mapping as "L808b". The last of the four status columns
                            // enumerated sets the item status and TaskStatus.
                            case "L8076":
                                this.TaskStatus = int.Parse(aLCols[0].ToString());
                                try
                                {
                                    switch (this.TaskStatus)
                                    {
                                        case 0:
                                            m_oTaskItem.Status = TORTEZA.SysMessagingItems.Status.TaskNotStarted;
                                            break;
                                        case 1:
                                            m_oTaskItem.Status = TORTEZA.SysMessagingItems.Status.TaskInProgress;
                                            break;
                                        case 2:
                                            m_oTaskItem.Status = TORTEZA.SysMessagingItems.Status.TaskCompleted;
                                            break;
                                        case 3:
                                            m_oTaskItem.Status = TORTEZA.SysMessagingItems.Status.TaskWaitingOthers;
                                            break;
                                        case 4:
                                            m_oTaskItem.Status = TORTEZA.SysMessagingItems.Status.TaskDeffered;
                                            break;
                                    }
                                }
                                catch (System.Exception exp) { continue; }
                                break;
                            // Same as "L808b".
                            case "L80cb":
                                this.TaskStatus = int.Parse(aLCols[0].ToString());
                                try
                                {
                                    switch (this.TaskStatus)
                                    {
                                        case 0:
                                            m_oTaskItem.Status = TORTEZA.SysMessagingItems.Status.TaskNotStarted;
                                            break;
                                        case 1:
                                            m_oTaskItem.Status = TORTEZA.SysMessagingItems.Status.TaskInProgress;
                                            break;
                                        case 2:
                                            m_oTaskItem.Status = TORTEZA.SysMessagingItems.Status.TaskCompleted;
                                            break;
                                        case 3:
                                            m_oTaskItem.Status = TORTEZA.SysMessagingItems.Status.TaskWaitingOthers;
                                            break;
                                        case 4:
                                            m_oTaskItem.Status = TORTEZA.SysMessagingItems.Status.TaskDeffered;
                                            break;
                                    }
                                }
                                catch (System.Exception exp) { continue; }
                                break;
                            // Same as "L808b".
                            case "L8084":
                                this.TaskStatus = int.Parse(aLCols[0].ToString());
                                try
                                {
                                    switch (this.TaskStatus)
                                    {
                                        case 0:
                                            m_oTaskItem.Status = TORTEZA.SysMessagingItems.Status.TaskNotStarted;
                                            break;
                                        case 1:
                                            m_oTaskItem.Status = TORTEZA.SysMessagingItems.Status.TaskInProgress;
                                            break;
                                        case 2:
                                            m_oTaskItem.Status = TORTEZA.SysMessagingItems.Status.TaskCompleted;
                                            break;
                                        case 3:
                                            m_oTaskItem.Status = TORTEZA.SysMessagingItems.Status.TaskWaitingOthers;
                                            break;
                                        case 4:
                                            m_oTaskItem.Status = TORTEZA.SysMessagingItems.Status.TaskDeffered;
                                            break;
                                    }
                                }
                                catch (System.Exception exp) { continue; }
                                break;
                            case "L26":
                                // Gives Importance of Message
                                try
                                {
                                    m_oTaskItem.Importance = int.Parse(aLCols[0].ToString()); // Value matach with objMsg.Priority (outlook)
                                    // The stored value is shifted up by one. For example, 0
                                    // becomes 1 and 2 becomes 3.
                                    m_oTaskItem.Importance += 1;
                                }
                                catch (System.Exception exp)
                                {
                                    // A parse failure is logged at Info level, and the item keeps
                                    // its earlier importance.
                                    EdbEngine.ObjectHolder.m_objLogFile.Info(exp.Message);
                                    EdbEngine.ObjectHolder.m_objLogFile.Info(exp.StackTrace);
                                }
                                break;
                            // The two category columns overwrite each other, and the last one
                            // enumerated wins.
                            case "MS8003":
                                //MARK:- Get Category information - RTF
                                m_oTaskItem.Categories = aLCols[0].ToString();
                                break;
                            case "MS800e":
                                //MARK:- Get Category information - RTF
                                m_oTaskItem.Categories = aLCols[0].ToString();
                                break;
                            // This layout reads companies from this single column.
                            case "MS8007":
                                //MARK:- Get comapany
                                m_oTaskItem.Companies = aLCols[0].ToString();
                                break;

			     case "N1013":
                                // Gives Body of Message.
                                string rtfBody = null;
                                byte[] inputData = null;
                                try
                                {
                                    if (aLCols[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                    {
                                        // The raw bytes stay in a local, and bytArrMessageBody is
                                        // left as it was.
                                        inputData = (byte[])aLCols[0];
                                    }
                                    else
                                    {
                                        rtfBody = aLCols[0].ToString();
                                        // The helper converts the hex text to bytes. A failure
                                        // there is logged and leaves the body unset.
                                        inputData = m_appVariables.m_objHelper.HexStringToByteArray(rtfBody);
                                    }
                                    UTF8Encoding enc = new UTF8Encoding();
                                    // The body is decoded as UTF-8.
                                    // A non-empty result also stops the RTF fallback after the
                                    // loop.
                                    strBody = enc.GetString(inputData);
                                    m_oTaskItem.Body = strBody;
                                }
                                catch (System.Exception exp)
                                {
                                    EdbEngine.ObjectHolder.m_objLogFile.Info(exp.Message);
                                    EdbEngine.ObjectHolder.m_objLogFile.Info(exp.StackTrace);
                                }
                                break;
			    case "N67b0":
                                // Kept for the listing row only.
                                this.strTaskId = aLCols[0].ToString();
                                break;
			    case "N67b3":
                                {
                                    // Gives attachment information.
                                    ArrayList aLAttch = null;
                                    string strAttchIDs = null;
                                    string[] strAttchIDArr = null;
                                    try
                                    {
                                        // First get the attachment ids. all attachment id will be seperated by '!' this will be
                                        // stored in one string in AL 
                                        aLAttch = p_dictColVal["N67b3"];
                                        if (aLAttch[0] != null)
                                        {
                                            strAttchIDs = aLAttch[0].ToString();
                                            // A false return or a null array skips all attachment
                                            // handling. Attachments then stays as it is on the new
                                            // item.
                                            if (EdbAttachment.GetAttachmentIds(strAttchIDs, out strAttchIDArr))
                                            {
                                                if (strAttchIDArr != null)
                                                {
                                                    m_oTaskItem.Attachments = new ArrayList();
                                                    // One slot per id, including ids whose attachment
                                                    // later turns out null or empty.
                                                    objTaskAttachment = new EdbAttachment[strAttchIDArr.Length];
                                                    this.m_attachOffsetList = new ArrayList();
                                                    for (int j = 0; j < strAttchIDArr.Length; j++)
                                                    {
                                                        Attachment attach =null;
                                                        // strTableName is messagecontent table in witch attachments are present
                                                        EdbAttachment.GetAttachment(strAttchIDArr[j], false, p_strTableName, out attach, m_appVariables);

                                                        if( null != attach)
                                                        {
                                                            bool isEmptyAttachment = false;
                                                            // Same empty-attachment test as the oldest reader.
                                                            // Empty attachments get no item entry and no offset.
                                                            if(null == attach.AsArray  && string.IsNullOrEmpty(attach.FileName) && string.IsNullOrEmpty(attach.Extension) && attach.FileSize == 0 && attach.IsEmbeded == false)
                                                                isEmptyAttachment = true;
                                                            if( ! isEmptyAttachment)
                                                            {
                                                                attach.Attachment_ID = new AttachmentID("", "", "", "", strAttchIDArr[j]);
                                                                m_oTaskItem.Attachments.Add(attach);
                                                                // Used for re creation of the attachment in PST
                                                                EdbEngine.AttachmentOffset attOff = null;
							                                    // The offset records the caller's table name
							                                    // together with this.m_messageID.
							                                    attOff = new EdbEngine.AttachmentOffset(p_strTableName, strAttchIDArr[j], this.m_messageID, attach.FileName);
                                                                m_attachOffsetList.Add(attOff);
                                                            }
                                                        }
                                                        else
                                                            EdbEngine.ObjectHolder.m_objLogFile.Info("Attachment object null");
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    catch { }
                                    finally
                                    {
                                        aLAttch = null;
                                        strAttchIDs = null;
                                        strAttchIDArr = null;                                        

                                    }
                                }
                                break;
			    case "N67b4":
                                //MARK:- Get Participants info
                                try
                                {
                                    string To = null;
                                    string CC = null;
                                    string BCC = null;
                                    // The participant text is passed to the recipient helper as a
                                    // single string.
                                    string recepients = aLCols[0].ToString();
                                    // A participant value starting with "0000", or an empty one,
                                    // is skipped and leaves To, CC and BCC unset.
                                    if (!recepients.StartsWith("0000") && recepients != "")
                                    {
                                        // The results are copied onto the item even when the
                                        // helper leaves some of them null.
                                        EdbRecipient.GetRecepients(recepients, ref To, ref CC, ref BCC, this.m_appVariables);
                                        m_oTaskItem.To = To;
                                        m_oTaskItem.CC = CC;
                                        m_oTaskItem.BCC = BCC;
                                    }
                                    recepients = null;
                                    To = null;
                                    CC = null;
                                    BCC = null;
                                }
                                catch (System.Exception exp)
                                {
                                    EdbEngine.ObjectHolder.m_objLogFile.Info(exp.Message);
                                    EdbEngine.ObjectHolder.m_objLogFile.Info(exp.StackTrace);
                                }
                                break;
			    
                            case "N809d":
                                // Recurrence information
                                try
                                {
                                    // Only this object's Recurrence is set here. The task item's
                                    // recurrence is not set by these two columns.
                                    this.Recurrence = aLCols[0].ToString();
                                }
                                catch(System.Exception exp)
                                {
                                }
                                break;
                            // Second recurrence column. Whichever of the two is enumerated last is
                            // kept in Recurrence.
                            case "N80c4":
                                // Recurrence Information
                                try
                                {
                                    this.Recurrence = aLCols[0].ToString();
                                }
				catch(System.Exception exp)
                                {
                                }
				break;
			    case "Q6748":
                                // The folder id stays on this object and becomes the key used by
                                // AddItemToGlobalHash.
                                this.strFolderId = aLCols[0].ToString();
                                break;
				
			    case "S1a":
                                // Gives Item Type
                                strType = aLCols[0].ToString();
                                // Also kept in strType for the listing row's "Type" column.
                                m_oTaskItem.MessageClass = strType;
                                break;
				
			     case "S8006":
                                // Copies this object's BillingInformation. Nothing in this method
                                // sets that property, so the copied value is whatever it held
                                // before the call.
                                m_oTaskItem.BillingInformation = this.BillingInformation;
                                break;

			    // The sender is written straight to the item. This reader does not set strFrom, so
			    // the listing row's "From" column gets whatever strFrom already held.
			    case "S42":
                                // Gives Sender Address or From Address.
                                if (m_appVariables.isReaderDemo)
				    m_oTaskItem.SenderEmailAddress = m_appVariables.m_objHelper.AddStringsForDemoReader(aLCols[0].ToString());
				else
				    m_oTaskItem.SenderEmailAddress = aLCols[0].ToString();
				break;
			    // Either owner column may supply the owner. The last one enumerated wins.
			    case "S8016":
                                m_oTaskItem.Owner = aLCols[0].ToString();
                                break;
			    case "S801f":
                                m_oTaskItem.Owner = aLCols[0].ToString();
                                break;
			    // Mileage goes straight to the item here, and this object's Mileage is not
			    // touched. The last of the two columns enumerated wins.
			    case "S8125":
                                m_oTaskItem.Mileage = aLCols[0].ToString();
                                break;
			    case "S8196":
                                m_oTaskItem.Mileage = aLCols[0].ToString();
                                break;
			   
			    // ASCII decoding turns every byte above 0x7F into "?". Text values are copied as
			    // they are.
			    case "S1000":
                                if (aLCols[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                {
                                    Byte[] bodyBytes = (Byte[])aLCols[0];
                                    ASCIIEncoding enc = new ASCIIEncoding();
                                    m_oTaskItem.Body = enc.GetString(bodyBytes);
                                }
                                else
                                {
                                    m_oTaskItem.Body = aLCols[0].ToString();
                                }
                                break;

                            case "T39":

                                try
                                {
                                    // Parse failures and out-of-range file times are logged at
                                    // Info level, and SentOn is left unset.
                                    Int64 dt = System.Convert.ToInt64(aLCols[0].ToString());
                                    m_oTaskItem.SentOn = System.DateTime.FromFileTime(dt);
                                }
                                catch (System.Exception exp)
                                {
                                    EdbEngine.ObjectHolder.m_objLogFile.Info(exp.Message);
                                    EdbEngine.ObjectHolder.m_objLogFile.Info(exp.StackTrace);
                                }
                                break;
			    // Start and due dates each have three columns read at any page size. "T8081",
			    // "T80aa" and "T8088" give the start; "T8082", "T80a9" and "T8087" give the due
			    // date. The last of each group enumerated wins.
			    case "T8081":
                                try
                                {
                                    string strTemp = aLCols[0].ToString();
                                    if ((null != strTemp) && (strTemp != ""))
                                    {
                                        m_oTaskItem.StartDate = DateTime.FromFileTime(long.Parse(strTemp));
                                        strTemp = null;
                                    }
                                }
                                catch (System.Exception exp)
                                {
                                    EdbEngine.ObjectHolder.m_objLogFile.Info(exp.Message);
                                    EdbEngine.ObjectHolder.m_objLogFile.Info(exp.StackTrace);
                                }
                                break;
			    // Due date counterpart of "T8081", with the same empty-text and parse handling.
			    case "T8082":
                                try
                                {
                                    string strTemp = aLCols[0].ToString();
                                    if ((null != strTemp) && (strTemp != ""))
                                    {
                                        m_oTaskItem.DueDate = DateTime.FromFileTime(long.Parse(strTemp));
                                        strTemp = null;
                                    }
                                }
                                catch (System.Exception exp)
                                {
                                    EdbEngine.ObjectHolder.m_objLogFile.Info(exp.Message);
                                    EdbEngine.ObjectHolder.m_objLogFile.Info(exp.StackTrace);
                                }
                                break;
                            // Another start date column, with the same handling as "T8081".
                            case "T80aa":
                                try
                                {
                                    string strTemp = aLCols[0].ToString();
                                    if ((null != strTemp) && (strTemp != ""))
                                    {
                                        m_oTaskItem.StartDate = DateTime.FromFileTime(long.Parse(strTemp));
                                        strTemp = null;
                                    }
                                }
                                catch (System.Exception exp)
                                {
                                    EdbEngine.ObjectHolder.m_objLogFile.Info(exp.Message);
                                    EdbEngine.ObjectHolder.m_objLogFile.Info(exp.StackTrace);
                                }
                                break;
			    // Another due date column, with the same handling as "T8082".
			    case "T80a9":
                                try
                                {
                                    string strTemp = aLCols[0].ToString();
                                    if ((null != strTemp) && (strTemp != ""))
                                    {
                                        m_oTaskItem.DueDate = DateTime.FromFileTime(long.Parse(strTemp));
                                        strTemp = null;
                                    }
                                }
                                catch (System.Exception exp)
                                {
                                    EdbEngine.ObjectHolder.m_objLogFile.Info(exp.Message);
                                    EdbEngine.ObjectHolder.m_objLogFile.Info(exp.StackTrace);
                                }
                                break;
			    // Third due date column, with the same handling as "T8082".
			    case "T8087":
                                try
                                {
                                    string strTemp = aLCols[0].ToString();
                                    if ((null != strTemp) && (strTemp != ""))
                                    {
                                        m_oTaskItem.DueDate = DateTime.FromFileTime(long.Parse(strTemp));
                                        strTemp = null;
                                    }
                                }
                                catch (System.Exception exp)
                                {
                                    EdbEngine.ObjectHolder.m_objLogFile.Info(exp.Message);
                                    EdbEngine.ObjectHolder.m_objLogFile.Info(exp.StackTrace);
                                }
                                break;
                            // Third start date column, with the same handling as "T8081".
                            case "T8088":
                                try
                                {
                                    string strTemp = aLCols[0].ToString();
                                    if ((null != strTemp) && (strTemp != ""))
                                    {
                                        m_oTaskItem.StartDate = DateTime.FromFileTime(long.Parse(strTemp));
                                        strTemp = null;
                                    }
                                }
                                catch (System.Exception exp)
                                {
                                    EdbEngine.ObjectHolder.m_objLogFile.Info(exp.Message);
                                    EdbEngine.ObjectHolder.m_objLogFile.Info(exp.StackTrace);
                                }
                                break;
			    case "T8093":
                                // These two columns are used only when the file's page size is
                                // 32768.
                                if (m_appVariables.m_intPageSize == 32768)
                                {
                                    try
                                    {
                                        string strTemp = aLCols[0].ToString();
                                        if ((null != strTemp) && (strTemp != ""))
                                        {
                                            m_oTaskItem.StartDate = DateTime.FromFileTime(long.Parse(strTemp));
                                            strTemp = null;
                                        }
                                    }
                                    catch (System.Exception exp)
                                    {
                                        EdbEngine.ObjectHolder.m_objLogFile.Info(exp.Message);
                                        EdbEngine.ObjectHolder.m_objLogFile.Info(exp.StackTrace);
                                    }
                                }
                                break;
                            case "T8094":
                                // Same page-size rule as "T8093", applied to the due date.
                                if (m_appVariables.m_intPageSize == 32768)
                                {
                                    try
                                    {
                                        string strTemp = aLCols[0].ToString();
                                        if ((null != strTemp) && (strTemp != ""))
                                        {
                                            m_oTaskItem.DueDate = DateTime.FromFileTime(long.Parse(strTemp));
                                            strTemp = null;
                                        }
                                    }
                                    catch (System.Exception exp)
                                    {
                                        EdbEngine.ObjectHolder.m_objLogFile.Info(exp.Message);
                                        EdbEngine.ObjectHolder.m_objLogFile.Info(exp.StackTrace);
                                    }
                                }
                                break;
			   default:
			    break;
                        }
                    }
                   }
                   catch (System.Exception exp)
                   {
                        // A per-key failure is logged at Error level, and the loop continues with
                        // the next key.
                        EdbEngine.ObjectHolder.m_objLogFile.Error(exp.Message);
                        EdbEngine.ObjectHolder.m_objLogFile.Error(exp.StackTrace);
                   }
                }
		// The RTF body is decoded only when no plain body was found. strBody is set only by
		// "N1013" in this method; "S1000" writes straight to the item.
		if ((null == strBody) || (strBody ==  ""))
		{
		 ArrayList aLValue = null;
		 if (p_dictColVal.ContainsKey("N1009"))
                    {
                        aLValue = p_dictColVal["N1009"];
                        // Checked outside the try, so an empty list throws to the outer handler
                        // and the method returns false.
                        if (null != aLValue[0])
                        {
                            try
                            {
                                Byte[] aL = null;
                                // Byte arrays are used as they are; other values go through the
                                // hex helper.
                                if (aLValue[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                {
                                    aL = (Byte[])aLValue[0];
                                }
                                else
                                    aL = m_appVariables.m_objHelper.HexStringToByteArray(aLValue[0].ToString());
                                string lzfRTFBody;
                                // Failures leave the RTF body unset.
                                if (m_appVariables.m_objHelper.LzfuDecoderVersion2(aL, out lzfRTFBody))
                                {
                                    // Only the RTF body is set. Body keeps whatever "S1000" may
                                    // have written.
                                    m_oTaskItem.RTFBody = lzfRTFBody;
                                }
				aL = null;
                            }
                            catch
                            {
                            }
                        }
                    }
		}
                // Set once the loop and the fallback finish, however many keys failed.
                boolResult = true;
            }
            catch (System.Exception exp)
            {
                // Reached by failures outside the per-key handler, such as creating the item or an
                // empty fallback list.
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.StackTrace);
            }
            return boolResult;
        }

		/// <summary>
		/// Builds the task from one row of the newer column layout. The code page and body type are
		/// read first, then the property blob and the off-page blob, and last the named columns.
		/// Named columns processed later overwrite values set from the blobs.
		/// </summary>
		internal bool SetMessageTableFields_2013(ref Dictionary<String, ArrayList> p_dictColVal, ref string p_strTableName, string p_strMailBoxID)
        {
            bool boolResult = false;
            // Collects the message id and the folder id as their keys are met. It is stored on the
            // item only after the loop.
            TaskID iMessageId = new TaskID();
            FolderID iFolderId = new FolderID();
            // Code page used when the CodePage value does not parse.
            int codePage = 1252;
            // Code page for decoding the body. It starts from the column value and is then
            // replaced by the property blob's out value.
            int providedInternetCodePage = 1252;
            // Local default for the body format. The body switch later reads the item's
            // BodyFormat, not this local.
            int bodyFormat = 3;
            // Reused as the buffer for the main blob, the off-page blob and each body column.
            byte[] propertyBlobRawData = null;
            try
            {
                m_oTaskItem = new TORTEZA.SysMessagingItems.TaskItem();
                m_oTaskItem.m_objIPMClassType = TORTEZA.SysMessagingItems.IPMClassType.Task;
                // Indexing the dictionary throws if "CodePage" is absent. That exception is caught
                // by the outer handler and the method returns false, so the caller must supply
                // this key and "BodyType".
                ArrayList aL = p_dictColVal["CodePage"];
                if (aL != null)
                {
                    try
                    {
                        // A value that does not parse falls back to 1252.
                        codePage = Convert.ToInt32(aL[0].ToString());
                    }
                    catch (Exception exp)
                    {
                        codePage = 1252;
                    }
                    // Stored on the item before the blobs are parsed. SetProperties_2013 seeds its
                    // out value from the item's code page and decodes strings with it.
                    this.m_oTaskItem.InternetCodepage = codePage;
                    // If the property blob carries its own code page, it replaces this value
                    // through the out argument below.
                    providedInternetCodePage = codePage;
                }
                aL = p_dictColVal["BodyType"];
                if (aL != null)
                {
                    try
                    {
                        // For example, 5 becomes 3, and text that does not parse also gives 3.
                        bodyFormat = Convert.ToInt32(aL[0].ToString());
                        // Formats above 3 are treated as 3. The body switch further down sends 3
                        // and anything else other than 1 or 2 to the HTML body.
                        if (bodyFormat > 3) bodyFormat = 3;
                    }
                    catch (Exception exp)
                    {
                        bodyFormat = 3;
                    }
                    // Assigned only when the BodyType list is not null. Otherwise the item keeps
                    // its own default format.
                    this.m_oTaskItem.BodyFormat = bodyFormat;
                }
		 // The property blob is optional and is checked with ContainsKey, unlike CodePage and
		 // BodyType.
		 if (p_dictColVal.ContainsKey("PropertyBlob"))
                {
                    aL = p_dictColVal["PropertyBlob"];
                    // A null first value leaves the buffer null, and the blob is not parsed.
                    if (aL[0] != null)
                    {
                        // Calling ToString on a byte array returns its type name, so this
                        // comparison is true exactly when the column holds raw bytes. Anything
                        // else is taken as a hex string.
                        if (aL[0].ToString().ToUpper() == "SYSTEM.BYTE[]") propertyBlobRawData = (byte[])aL[0];
                        else propertyBlobRawData = m_appVariables.m_objHelper.HexStringToByteArray(aL[0].ToString());
                    }
                    // providedInternetCodePage is always overwritten here. It gets the blob's code
                    // page when the blob has one, otherwise the item's current code page.
                    if (propertyBlobRawData != null)
                        SetProperties_2013(propertyBlobRawData, p_strMailBoxID, out providedInternetCodePage);
                }

                // Parsed after the main blob with the same parser, so a property present in both
                // ends up with the off-page value. Its code page goes to a discarded local and
                // does not affect body decoding.
                if (p_dictColVal.ContainsKey("OffPagePropertyBlob"))
                {
                    // The off-page blob is optional as well and is read into the same buffer.
                    aL = p_dictColVal["OffPagePropertyBlob"];
                    if (aL[0] != null)
                    {
                        if (aL[0].ToString().ToUpper() == "SYSTEM.BYTE[]") propertyBlobRawData = (byte[])aL[0];
                        else propertyBlobRawData = m_appVariables.m_objHelper.HexStringToByteArray(aL[0].ToString());
                    }
                    int offPreviousPageProvidedInternetCodePage;
                    offPreviousPageProvidedInternetCodePage = 0;
                    // propertyBlobRawData still holds the main blob if the off-page value is null,
                    // and in that case the main blob is parsed a second time.
                    if (propertyBlobRawData != null)
                        SetProperties_2013(propertyBlobRawData, p_strMailBoxID, out offPreviousPageProvidedInternetCodePage);
                }

                // Holds the decoded body text and is reset for each body column.
                string value;
                // The loop also meets the CodePage, BodyType and blob keys handled above. They
                // fall to the default case and do nothing.
                foreach (string key in p_dictColVal.Keys)
                {
                    ArrayList aLCols = p_dictColVal[key];
                    try
                    {
                        // Skips missing values, empty strings and the literal text "NULL" in any
                        // letter case.
                        if ((aLCols != null) && (aLCols.Count > 0) && (aLCols[0] != null)
                            && (aLCols[0].ToString().ToUpper() != "NULL") && (!string.IsNullOrEmpty(aLCols[0].ToString())))
                        {
                            switch (key)
                            {
                                case "DateSent":
                                    // DateTime.Parse uses the current culture, so the text must be
                                    // in a form that culture accepts. A parse failure is logged
                                    // and the key is skipped.
                                    m_oTaskItem.SentOn = DateTime.Parse(aLCols[0].ToString());
                                    break;
				case "DateReceived":
                                    // Parsed with the current culture, like "DateSent". It
                                    // overwrites any received time taken from the blob.
                                    m_oTaskItem.ReceivedTime = DateTime.Parse(aLCols[0].ToString());
                                    break;
                                case "IsRead":
                                    // Any text other than "true" in any letter case marks the item
                                    // as unread.
                                    if (aLCols[0].ToString().ToLower().Equals("true")) this.m_oTaskItem.UnRead = false;
                                    else this.m_oTaskItem.UnRead = true;
                                    break;
                                case "MessageId":
                                    // The id comes from m_messageID, not from the column, so
                                    // m_messageID must be set before this method runs.
                                    iMessageId.strTaskID = m_messageID;
                                    break;
                                case "FolderId":
                                    // The folder id text goes into the local FolderID, not into
                                    // strFolderId.
                                    iFolderId.m_strFolderID = aLCols[0].ToString();
                                    // Links the folder to the task id. The pair is stored on the
                                    // item only after the loop.
                                    iMessageId.m_objFolderID = iFolderId;
                                    break;
                                case "HasAttachments":
                                    // Only the exact lowercase text "true" sets the flag.
                                    if (aLCols[0].ToString() == "true")
                                        boolHasAttachment = true;
                                    else
                                        boolHasAttachment = false;
                                    break;
                                case "Size":
                                    // int.Parse is not wrapped in its own try. Bad text reaches
                                    // the per-key handler and is logged as an error.
                                    m_oTaskItem.Size = int.Parse(aLCols[0].ToString());
                                    break;
                                case "Importance":
                                    try
                                    {
                                        // Taken as stored, without the plus-one shift the older
                                        // readers apply.
                                        m_oTaskItem.Importance = int.Parse(aLCols[0].ToString());
                                    }
                                    catch (System.Exception exp)
                                    {
                                        EdbEngine.ObjectHolder.m_objLogFile.Info(exp.Message);
                                        EdbEngine.ObjectHolder.m_objLogFile.Info(exp.StackTrace);
                                    }
                                    break;
                                case "Sensitivity":
                                    try
                                    {
                                        // The raw number is stored. A parse failure is logged at
                                        // Info level.
                                        m_oTaskItem.Sensitivity = int.Parse(aLCols[0].ToString());
                                    }
                                    catch (System.Exception exp)
                                    {
                                        EdbEngine.ObjectHolder.m_objLogFile.Info(exp.Message);
                                        EdbEngine.ObjectHolder.m_objLogFile.Info(exp.StackTrace);
                                    }
                                    break;
                                case "Content":// Gives Body of Message.
                                case "NativeBody":
                                    value = "";// Cotent of Body in Tag
                                    // Cleared so a null first value cannot reuse bytes left from a
                                    // blob or from an earlier body column.
                                    propertyBlobRawData = null;

                                    if (aLCols[0] != null)
                                    {
                                        // Byte arrays are recognised by the type name that
                                        // ToString returns. Anything else is treated as hex text.
                                        if (aLCols[0].ToString().ToUpper() == "SYSTEM.BYTE[]")
                                        {
                                            propertyBlobRawData = (byte[])aLCols[0];
                                        }
                                        else
                                        {
                                            propertyBlobRawData = m_appVariables.m_objHelper.HexStringToByteArray(aLCols[0].ToString());
                                        }
                                    }

                                    // With no bytes, value stays empty, and the switch below still
                                    // writes an empty body field.
                                    if (propertyBlobRawData != null)
                                    {
                                        // Compressed RTF is decompressed using the code page
                                        // obtained from the property blob.
                                        if (m_appVariables.m_objHelper.isLzfuDecoderVersion2Data(propertyBlobRawData))
                                            m_appVariables.m_objHelper.LzfuDecoderVersion2(propertyBlobRawData, providedInternetCodePage, out value);
                                        else
                                        {
                                            // Data starting with byte 0x18 goes through a
                                            // different decompressor. Its output is stored as an
                                            // uppercase hex string, not as text.
                                            if (propertyBlobRawData[0] == 0x18)
                                            {
                                                byte[] outputDataFromCompressWin2k3 = null;
                                                // The input is passed by ref, so the decompressor
                                                // may replace propertyBlobRawData.
                                                m_appVariables.m_objHelper.DecompressWin2k3(ref propertyBlobRawData,
                                                    out outputDataFromCompressWin2k3);
                                                if (outputDataFromCompressWin2k3 != null)
                                                    value = BitConverter.ToString(outputDataFromCompressWin2k3).Replace("-", "");
                                            }
                                            else
                                            {
                                                // GetEncoding throws for an unknown code page. That
                                                // throw reaches the per-key handler, so the body
                                                // stays unset.
                                                System.Text.Encoding objEncoding = System.Text.Encoding.GetEncoding(providedInternetCodePage);
                                                if (objEncoding != null)
                                                {
                                                    // Plain bytes are decoded with the code page from
                                                    // the blob or from the CodePage column.
                                                    value = objEncoding.GetString(propertyBlobRawData);
                                                }
                                            }
                                        }
                                    }
                                    // For example, format 2 puts the decoded value in the RTF
                                    // body. Formats 3 and 0 both go to the HTML body.
                                    switch (this.m_oTaskItem.BodyFormat)
                                    {
                                        // Format 1 puts the text in Body. Since "Content" and
                                        // "NativeBody" share this code, the one enumerated last
                                        // decides the body.
                                        case 1: this.m_oTaskItem.Body = value; break;
                                        case 2: this.m_oTaskItem.RTFBody = value; break;
                                        default: this.m_oTaskItem.HTMLBody = value; break;
                                    }

                                    break;

				case "SubobjectsBlob":
                                    // Gives attachment information.
                                    ArrayList aLAttch = null;
                                    string strAttchIDs = null;
                                    string[] strAttchIDArr = null;
                                    try
                                    {
                                        // First get the attachment ids. all attachment id will be seperated by '!' this will be
                                        // stored in one string in AL 
                                        aLAttch = p_dictColVal["SubobjectsBlob"];
                                        if (aLAttch[0] != null)
                                        {
                                            strAttchIDs = string.Empty;
                                            // Raw bytes are turned into a hex string, so the id
                                            // parser always receives text.
                                            if (aLAttch[0].ToString().ToUpper() == "SYSTEM.BYTE[]")
                                                strAttchIDs = BitConverter.ToString((byte[])aLAttch[0]).Replace("-","");
                                            else
                                                strAttchIDs = aLAttch[0].ToString();
                                            strAttchIDArr = null;
                                            // Only the out array decides whether attachments are
                                            // read. A null array skips the whole block.
                                            EdbAttachment.GetAttachmentIds_2013(strAttchIDs, out strAttchIDArr, m_appVariables);
                                            if (strAttchIDArr != null)
                                            {
                                                // Attachments and offsets are replaced for this row,
                                                // not added to.
                                                m_oTaskItem.Attachments = new ArrayList();
                                                objTaskAttachment = new EdbAttachment[strAttchIDArr.Length];
                                                this.m_attachOffsetList = new ArrayList();
                                                for (int j = 0; j < strAttchIDArr.Length; j++)
                                                {
                                                    Attachment attach = null;
                                                    // strTableName is messagecontent table in witch attachments are present
                                                    string strAttchTable = "Attachment_" + p_strMailBoxID;
                                                    // The attachment is looked up by id, mailbox and the
                                                    // per-mailbox table.
                                                    EdbAttachment.GetAttachment_2013(strAttchIDArr[j], p_strMailBoxID, false, strAttchTable, out attach, m_appVariables);

                                                    if (attach != null)
                                                    {
                                                        // An attachment with data but no extension is tagged
                                                        // ".ole" when its bytes are an OLE file, so it gets
                                                        // an extension and a matching file name.
                                                        if (attach.AsArray != null && string.IsNullOrEmpty(attach.Extension))
                                                        {
                                                            // The helper tests the attachment's bytes to see
                                                            // whether they form an OLE file.
                                                            if (m_appVariables.m_objHelper.CheckIfOLEFile(attach.AsArray))
                                                            {
                                                                attach.Extension = ".ole";
                                                                // For example, the name "report" becomes
                                                                // "report.ole", and a null name becomes ".ole".
                                                                attach.FileName = attach.FileName + ".ole";
                                                            }
                                                        }


                                                        bool isEmptyAttachment = false;
                                                        // An attachment counts as empty only when it has no
                                                        // data, no name, no extension, zero size and is not
                                                        // embedded. Such attachments are dropped and get no
                                                        // offset entry.
                                                        if (null == attach.AsArray && string.IsNullOrEmpty(attach.FileName) && string.IsNullOrEmpty(attach.Extension) && attach.FileSize == 0 && attach.IsEmbeded == false)
                                                            isEmptyAttachment = true;
                                                        if (!isEmptyAttachment)
                                                        {
                                                            attach.Attachment_ID = new AttachmentID("", "", "", "", strAttchIDArr[j]);
                                                            m_oTaskItem.Attachments.Add(attach);
                                                            // Used for re creation of the attachment in PST
                                                            EdbEngine.AttachmentOffset attOff = null;
                                                            // The offset stores the per-mailbox attachment
                                                            // table, not the caller's table name.
                                                            attOff = new EdbEngine.AttachmentOffset(strAttchTable, strAttchIDArr[j], this.m_messageID, attach.FileName);
                                                            m_attachOffsetList.Add(attOff);
                                                        }
                                                    }
                                                    else
                                                        EdbEngine.ObjectHolder.m_objLogFile.Info("Attachment object null");
                                                }
                                            }
                                        }
                                    }
                                    catch { }
                                    finally
                                    {
                                        aLAttch = null;
                                        strAttchIDs = null;
                                        strAttchIDArr = null;

                                    }
                                    break;

                                case "RecipientList":
                                    try
                                    {
                                        string To = null;
                                        string CC = null;
                                        string BCC = null;
                                        string recepients = null;
                                        recepients = aLCols[0].ToString();
                                        // Unlike the older layouts, there is no check for a "0000"
                                        // prefix or an empty string here. The empty case is
                                        // already filtered out above.
                                        EdbRecipient.GetRecepients(recepients, ref To, ref CC, ref BCC, this.m_appVariables);
                                        // The three results are copied onto the item whatever they
                                        // hold, null included.
                                        m_oTaskItem.To = To;
                                        m_oTaskItem.CC = CC;
                                        m_oTaskItem.BCC = BCC;
                                        recepients = null;
                                        To = null;
                                        CC = null;
                                        BCC = null;
                                    }
                                    catch (System.Exception exp)
                                    {
                                        EdbEngine.ObjectHolder.m_objLogFile.Info(exp.Message);
                                        EdbEngine.ObjectHolder.m_objLogFile.Info(exp.StackTrace);
                                    }
                                    break;
				default:
			    break;
                            }
                        }
                    }
                    catch (System.Exception exp)
                    {
                        // A failure in one key is logged at Error level, and the remaining keys
                        // are still read.
                        EdbEngine.ObjectHolder.m_objLogFile.Error(exp.Message);
                        EdbEngine.ObjectHolder.m_objLogFile.Error(exp.StackTrace);
                    }
                }
                // Assigned after the loop so the folder id and message id gathered in any key
                // order are both present.
                m_oTaskItem.Task_ID = iMessageId;
                // Set after the task id is stored. Failures in individual keys do not affect it.
                boolResult = true;
            }
            catch (System.Exception exp)
            {
                // Reached when CodePage or BodyType is missing, or when a blob's hex conversion or
                // value access outside a handler throws.
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.StackTrace);
            }
            return boolResult;
        }

        /// <summary>
        /// Walks one property blob and copies each recognised property onto the task item. After a
        /// 6-byte header comes a 16-bit entry count, then 8-byte entries: a 16-bit type, a 16-bit
        /// property id and a 32-bit value. The method returns false on every path, so callers
        /// cannot use the result to tell success from failure.
        /// </summary>
        internal bool SetProperties_2013(byte[] p_btData, string p_strMailboxId, out int p_PidTagInternetCodepage)
        {
            bool boolResult = false;
            // The reader walks the entry table, while the value helpers are given p_btData itself.
            // Offsets from the table index into those same bytes.
            MemoryStream strm = new MemoryStream(p_btData);
            BinaryReader binReader = new BinaryReader(strm);
            ushort iNumOfProperties = 0;
            uint dwValue = 0;
            ushort type = 0;
            ushort propId = 0;
            uint propertyValue = 0;
            string propStringValue = "";
            TORTEZA.SysMessagingItems.Recurrence objRecurrence = new TORTEZA.SysMessagingItems.Recurrence();
            DateTime propDateValue = DateTime.MinValue;
            // Saved stream position for the branches that jump to a value and then return to the
            // table.
            ushort kk = 0;
            ulong qwTime = 0;

            double propDoubleValue = 0;
            // Buffer for the binary value read by the recurrence-state cases.
            byte[] propObjectValue = null;
            // Seeds the out value with the item's current code page, so a blob without a code-page
            // entry leaves the caller's value as it was.
            p_PidTagInternetCodepage = m_oTaskItem.InternetCodepage;
            try
            {
                // Property ids are remapped per mailbox further down. If the mailbox id is not in
                // the table, the whole blob is skipped and nothing is set.
                EdbMailbox mailbox = m_appVariables.hshMailbox[p_strMailboxId] as EdbMailbox;
                if (mailbox != null)
                {
                    // Skips the 6-byte header so the next read lands on the entry count.
                    strm.Position += 6;
                    // A blob too short for the header and the count throws EndOfStreamException
                    // here. The outer handler logs it, and nothing is set.
                    iNumOfProperties = binReader.ReadUInt16();

                    // Reading stops when the declared count runs out or when fewer than 8 bytes
                    // remain for another entry. A blob that claims more entries than it holds
                    // therefore cannot read past its end here.
                    while ((iNumOfProperties > 0) && ((binReader.BaseStream.Length - binReader.BaseStream.Position) >= 8))
                    {
                        try
                        {
                            // Each entry takes exactly 8 bytes from the table, whatever its type.
                            type = binReader.ReadUInt16();
                            // BinaryReader reads little-endian, so the bytes 37 00 give the id 55.
                            propId = binReader.ReadUInt16();
                            dwValue = binReader.ReadUInt32();

                            // For these two types the 32-bit field is the value itself. For the
                            // other types handled below, it is an offset into the blob.
                            if (type == 6168 || type == 2056)
                            {
                                // propertyValue, propStringValue, propDateValue and
                                // propDoubleValue are only reassigned by the branch for their own
                                // type. A case below that reads a holder the current type did not
                                // fill sees whatever the last entry of that type left in it.
                                propertyValue = dwValue;
                            }
                            else if (type == 14392)
                            {
                                // Remembers where the next entry starts, because the value is read
                                // from elsewhere in the blob.
                                kk = (ushort)binReader.BaseStream.Position;
                                propDateValue = DateTime.MinValue;

                                // The value starts one byte past the offset. For example, an
                                // offset of 40 reads the 8 bytes at positions 41 to 48.
                                binReader.BaseStream.Position = (dwValue + 1);
                                // If the 8 bytes do not fit, the date stays DateTime.MinValue.
                                if ((binReader.BaseStream.Length - binReader.BaseStream.Position) >= 8)
                                {
                                    qwTime = binReader.ReadUInt64();
                                    try
                                    {
                                        // The 64-bit value is a Windows file time: 100-nanosecond
                                        // ticks since 1601-01-01 UTC, converted to local time.
                                        // Values out of range are ignored and leave MinValue.
                                        propDateValue = DateTime.FromFileTime((long)qwTime);
                                    }
                                    catch (System.Exception exp2)
                                    {
                                    }
                                }
                                // Jumps back so the next entry is read from the table and not from
                                // the value area.
                                binReader.BaseStream.Position = kk;
                            }
                            else if (type == 51400)
                            {
                                // The value at the offset is read as a multi-valued string.
                                m_appVariables.m_objHelper.ReadMultivaluedData_2013(p_btData, (dwValue), out propStringValue);
                            }
                            else if (type == 18504)
                            {
                                // The string is decoded with the item's current code page. A
                                // code-page entry earlier in the same blob therefore changes how
                                // later strings decode.
                                m_appVariables.m_objHelper.ReadRecord(p_btData, (dwValue), m_oTaskItem.InternetCodepage, out propStringValue);
                            }
                            else if (type == 20560)
                            {
                                // Same string read as the branch above, using the item's current
                                // code page.
                                m_appVariables.m_objHelper.ReadRecord(p_btData, (dwValue), m_oTaskItem.InternetCodepage, out propStringValue);
                            }
                            else if (type == 12336)
                            {
                                // Same save-and-restore as the date branch. Here 8 bytes at
                                // offset+1 are read as a double.
                                kk = (ushort)binReader.BaseStream.Position;
                                propertyValue = 0;

                                binReader.BaseStream.Position = (dwValue + 1);
                                // If fewer than 8 bytes remain at the offset, ReadDouble throws
                                // into the per-entry handler.
                                propDoubleValue = binReader.ReadDouble();
                                binReader.BaseStream.Position = kk;
                            }

                            string str;
                            // If the mailbox maps this id to another id, the mapped id is the one
                            // the switch below matches. An entry that does not convert to a 16-bit
                            // number is ignored, and the id read from the blob is kept.
                            if ((mailbox.m_extendedPropertyNameMapping != null) && (mailbox.m_extendedPropertyNameMapping.ContainsKey(propId.ToString())))
                                try
                                {
                                    // The mapping is keyed by the id as decimal text, for example
                                    // "33026", and its values are decimal text too.
                                    str = mailbox.m_extendedPropertyNameMapping[propId.ToString()] as string;
                                    if (!string.IsNullOrEmpty(str))
                                        propId = Convert.ToUInt16(str);
                                }
                                catch (System.Exception exp)
                                {
                                }

                            // Ids with no case here are skipped but still counted against the
                            // declared total.
                            switch (propId)
                            {
                                case 16350: // PidTagInternetCodepage
                                    // Returned to the caller as well as stored on the item, so
                                    // later body decoding uses it.
                                    p_PidTagInternetCodepage = (int)propertyValue;
                                    m_oTaskItem.InternetCodepage = p_PidTagInternetCodepage;
                                    break;
                                case 33046:
                                case 33302:
                                    // Cleared so a failed read cannot keep bytes from an earlier
                                    // entry.
                                    propObjectValue = null;
                                    // The raw bytes are kept as an uppercase hex string with no
                                    // separators. For example, bytes 04 30 become "0430".
                                    m_appVariables.m_objHelper.ReadRecord(p_btData, (dwValue), out propObjectValue);
                                    // A null result leaves RecurrenceState as it was.
                                    if (propObjectValue != null)
                                    {
                                        m_oTaskItem.RecurrenceState = BitConverter.ToString(propObjectValue).Replace("-", "");
                                    }
                                    break;
                                case 33055:
                                    // Fills the owner only when no owner is set yet, so an owner
                                    // that is already set takes precedence.
                                    if (string.IsNullOrEmpty(m_oTaskItem.Owner))
                                        m_oTaskItem.Owner = propStringValue;
                                    break;
                                case 33062:
                                    // Only the value 1 counts as true. Any other number gives
                                    // false.
                                    if (propertyValue == 1)
                                        m_oTaskItem.IsRecurring = true;
                                    else
                                        m_oTaskItem.IsRecurring = false;
                                    break;
                                case 33040:
                                    // Taken from the 32-bit field, as are the other integer and
                                    // flag cases.
                                    m_oTaskItem.ActualWork = (int)propertyValue;
                                    break;
                                case 33041:
                                    m_oTaskItem.TotalWork = (int)propertyValue;
                                    break;
                                case 32770:
                                    m_oTaskItem.Categories = propStringValue;
                                    break;
                                case 32965:
                                case 33025:
                                    // Values outside 0 to 4 leave the status as it was.
                                    switch (propertyValue)
                                    {
                                        case 0:
                                            m_oTaskItem.Status = TORTEZA.SysMessagingItems.Status.TaskNotStarted;
                                            break;
                                        case 1:
                                            m_oTaskItem.Status = TORTEZA.SysMessagingItems.Status.TaskInProgress;
                                            break;
                                        case 2:
                                            m_oTaskItem.Status = TORTEZA.SysMessagingItems.Status.TaskCompleted;
                                            break;
                                        case 3:
                                            m_oTaskItem.Status = TORTEZA.SysMessagingItems.Status.TaskWaitingOthers;
                                            break;
                                        case 4:
                                            m_oTaskItem.Status = TORTEZA.SysMessagingItems.Status.TaskDeffered;
                                            break;
                                    }
                                    break;
                                // Only 1 counts as complete, as in the other flag cases.
                                case 33052:
                                    if (propertyValue == 1)
                                        m_oTaskItem.Complete = true;
                                    else
                                        m_oTaskItem.Complete = false;
                                    break;
                                case 32897:
                                    // Unlike case 57, this sets SentOn whether or not a sent time
                                    // is already present.
                                    m_oTaskItem.SentOn = propDateValue;
                                    break;
                                case 33329:
                                    // Values outside 1 to 4 set the type number but leave the
                                    // pattern unset. objRecurrence is local and is not attached to
                                    // the item here.
                                    objRecurrence.RecurreneType = propertyValue.ToString();
                                    m_oTaskItem.RecurrenceType = (int)propertyValue;
                                    switch (propertyValue)
                                    {
                                        case 1:
                                            objRecurrence.RecurrencePattern = TORTEZA.SysMessagingItems.RecType.Daily;
                                            break;
                                        case 2:
                                            objRecurrence.RecurrencePattern = TORTEZA.SysMessagingItems.RecType.Weekly;
                                            break;
                                        case 3:
                                            objRecurrence.RecurrencePattern = TORTEZA.SysMessagingItems.RecType.Monthly;
                                            break;
                                        case 4:
                                            objRecurrence.RecurrencePattern = TORTEZA.SysMessagingItems.RecType.Yearly;
                                            break;
                                    }
                                    break;
                                case 32801:
                                    // The recurrence start and end dates go only into the local
                                    // recurrence object.
                                    objRecurrence.RecurrenceStartDate = propDateValue;
                                    break;
                                case 32885:
                                    objRecurrence.RecurrenceEndDate = propDateValue;
                                    break;
                                case 55:
                                    // The subject is always decoded as UTF-8, whatever the item's
                                    // code page.
                                    m_appVariables.m_objHelper.ReadRecord(p_btData, (dwValue), System.Text.Encoding.UTF8.CodePage, out propStringValue);
                                    if (m_appVariables.isReaderDemo)
                                        m_oTaskItem.Subject = m_appVariables.m_objHelper.AddStringsForDemoReader(propStringValue);
                                    else
                                        m_oTaskItem.Subject = propStringValue;
                                    break;
                                case 3613:
                                    // Used only when no subject has been set, so the case above
                                    // wins whichever comes first in the blob.
                                    if (string.IsNullOrEmpty(m_oTaskItem.Subject))
                                    {
                                        m_appVariables.m_objHelper.ReadRecord(p_btData, (dwValue), System.Text.Encoding.UTF8.CodePage, out propStringValue);
                                        if (m_appVariables.isReaderDemo)
                                            m_oTaskItem.Subject = m_appVariables.m_objHelper.AddStringsForDemoReader(propStringValue);
                                        else
                                            m_oTaskItem.Subject = propStringValue;
                                    }
                                    break;
                                case 96:
                                    // Cases 96 and 33028 both set StartDate, so the later entry in
                                    // the blob wins.
                                    m_oTaskItem.StartDate = propDateValue;
                                    break;
                                case 97:
                                    // Case 97 fills EndDate. The due date comes from case 33029.
                                    m_oTaskItem.EndDate = propDateValue;
                                    break;
                                case 3098:
                                    // In demo mode the helper's result is stored in place of the
                                    // raw name.
                                    if (m_appVariables.isReaderDemo)
                                        m_oTaskItem.SenderName = m_appVariables.m_objHelper.AddStringsForDemoReader(propStringValue);
                                    else
                                        m_oTaskItem.SenderName = propStringValue;
                                    break;
                                case 3102:
                                    // The sender's address type text is stored as read.
                                    m_oTaskItem.SenderEmailType = propStringValue;
                                    break;
                                case 3103:
                                    if (m_appVariables.isReaderDemo)
                                        m_oTaskItem.SenderEmailAddress = m_appVariables.m_objHelper.AddStringsForDemoReader(propStringValue);
                                    else
                                        m_oTaskItem.SenderEmailAddress = propStringValue;
                                    break;
                                case 16376:
                                    // Sets the owner unconditionally. Case 33055 only fills an
                                    // owner that is still empty.
                                    m_oTaskItem.Owner = propStringValue;
                                    break;
                                case 16409:
                                    // Flags take the raw 32-bit value.
                                    m_oTaskItem.Flags = (int)propertyValue;
                                    break;
                                case 34050:
                                    // The reminder date, minutes and flag come from three separate
                                    // entries.
                                    m_oTaskItem.ReminderTime = propDateValue;
                                    break;
                                case 34049:
                                    m_oTaskItem.ReminderMinutesBeforeStart = (int)propertyValue;
                                    break;
                                case 34051:
                                    if (propertyValue == 1)
                                        m_oTaskItem.ReminderSet = true;
                                    else
                                        m_oTaskItem.ReminderSet = false;
                                    break;
                                case 34070:
                                    // The common start and end dates come from the date branch. A
                                    // value that did not fit or convert gives DateTime.MinValue.
                                    m_oTaskItem.CommonStart = propDateValue;
                                    break;
                                case 34071:
                                    m_oTaskItem.CommonEnd = propDateValue;
                                    break;
                                case 33026:
                                    // The stored fraction becomes a whole percent by truncation.
                                    // For example, 0.756 gives 75. This path does not clamp to 0
                                    // to 100, unlike the column readers.
                                    m_oTaskItem.PercentComplete = (int)(propDoubleValue * 100);
                                    break;
                                case 33027:
                                    // Only 1 means a team task; any other value gives false.
                                    if (propertyValue == 1)
                                        m_oTaskItem.TeamTask = true;
                                    else
                                        m_oTaskItem.TeamTask = false;
                                    break;
                                case 33028:
                                    m_oTaskItem.StartDate = propDateValue;
                                    break;
                                case 33029:
                                    m_oTaskItem.DueDate = propDateValue;
                                    break;
                                case 33032:
                                    if (propertyValue == 1)
                                        m_oTaskItem.TaskAccepted = true;
                                    else
                                        m_oTaskItem.TaskAccepted = false;
                                    break;
                                case 33039:
                                    // A date entry whose value did not fit or convert leaves
                                    // DateCompleted at DateTime.MinValue.
                                    m_oTaskItem.DateCompleted = propDateValue;
                                    break;
                                case 3590:
                                    // Kept only when the received time is still unset. A value
                                    // from the DateReceived column read later in the caller
                                    // overwrites it.
                                    if (DateTime.MinValue == m_oTaskItem.ReceivedTime)
                                        m_oTaskItem.ReceivedTime = propDateValue;
                                    break;
                                case 57:
                                    // Same rule for the sent time: only when no sent time has been
                                    // set.
                                    if (DateTime.MinValue == m_oTaskItem.SentOn)
                                        m_oTaskItem.SentOn = propDateValue;
                                    break;
                                case 34101:
                                    // Billing, company and mileage texts come from string entries.
                                    // The 2013 reader's named columns do not set these fields.
                                    m_oTaskItem.BillingInformation = propStringValue;
                                    break;
                                case 34105:
                                    m_oTaskItem.Companies = propStringValue;
                                    break;
                                case 34100:
                                    m_oTaskItem.Mileage = propStringValue;
                                    break;
                            }
                            
                            // Counted only after an entry is handled without error. A failed entry
                            // does not lower the count, and the loop then relies on the bytes-left
                            // check to stop.
                            iNumOfProperties--;
                        }
                        catch (System.Exception exp)
                        {
                            // The fixed text marks that the failure happened while handling a
                            // single entry.
                            EdbEngine.ObjectHolder.m_objLogFile.Error("in loop");
                            EdbEngine.ObjectHolder.m_objLogFile.Error(exp.Message);
                            EdbEngine.ObjectHolder.m_objLogFile.Error(exp.StackTrace);
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                // Reached when the mailbox lookup or the header read fails. Entries already copied
                // stay on the item.
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.StackTrace);
            }
            return boolResult;
        }
        #endregion

        #region Additional Supporting Functions
        /// <summary>
        /// Adds the fixed list of columns that SetDatatableValues fills. The names must match
        /// exactly, or the row assignment throws and is logged.
        /// </summary>
        private bool InitializeDatatable(ref DataTable p_dtabFolderItems)
        {
            bool boolResult = false;
            try
            {
                // Columns.Add with only a name creates a string column, so every value is stored
                // as text.
                p_dtabFolderItems.Columns.Add("Id");
                p_dtabFolderItems.Columns.Add("Has Attachment");
                p_dtabFolderItems.Columns.Add("From");
                p_dtabFolderItems.Columns.Add("Subject");
                p_dtabFolderItems.Columns.Add("Date");
                p_dtabFolderItems.Columns.Add("Start Date");
                p_dtabFolderItems.Columns.Add("Due Date");
                p_dtabFolderItems.Columns.Add("Type");
                p_dtabFolderItems.Columns.Add("FolderID");
                p_dtabFolderItems.Columns.Add("Posted on");
                // Adding these names to a table that already has them throws
                // DuplicateNameException, so this runs only once for each new table.
                boolResult = true;
            }
            catch (System.Exception exp)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.StackTrace);
            }
            return boolResult;
        }

        /// <summary>
        /// Adds one row for this task. Start and due dates are written only when their strings are
        /// non-empty. "Posted on" is never written and stays DBNull.
        /// </summary>
        private bool SetDatatableValues(ref DataTable p_dtabFolderItems)
        {
            bool boolResult = false;
            try
            {
                // NewRow gives a row with the table's columns but does not add it. Rows.Add below
                // does that.
                DataRow drowFolderItems = p_dtabFolderItems.NewRow();
                drowFolderItems["Id"] = this.strTaskId;
                drowFolderItems["From"] = this.strFrom;
                // The subject is read from the item, so a reader must have created m_oTaskItem
                // first. Otherwise the row fails and the error is logged.
                drowFolderItems["Subject"] = this.m_oTaskItem.Subject;
                drowFolderItems["Date"] = this.strSentDate;
                if ((null != this.strStartDate) && (this.strStartDate != ""))
                {
                    drowFolderItems["Start Date"] = this.strStartDate;
                }
                if ((null != this.strDueDate) && (this.strDueDate != ""))
                {
                    drowFolderItems["Due Date"] = this.strDueDate;
                }
                drowFolderItems["Type"] = this.strType;
                drowFolderItems["FolderID"] = this.strFolderId;
                // Stored as text, "True" or "False".
                drowFolderItems["Has Attachment"] = this.boolHasAttachment.ToString();


                p_dtabFolderItems.Rows.Add(drowFolderItems);
                boolResult = true;
            }
            catch (System.Exception exp)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.StackTrace);
            }
            return boolResult;
        }


        /// <summary>
        /// Keeps one table per folder id. The first task seen in a folder creates the table and its
        /// columns, and later tasks append rows to it.
        /// </summary>
        internal bool AddItemToGlobalHash()
        {
            bool boolResult = false;
            DataTable dtabItems = null;
            try
            {
                // A null folder id makes Hashtable.Contains throw. The handler logs it and returns
                // false.
                if (m_appVariables.hshFidDatatableMap.Contains(this.strFolderId))
                {
                    // The stored value is cast back to DataTable. The map holds one table per
                    // folder id.
                    dtabItems = (DataTable)m_appVariables.hshFidDatatableMap[this.strFolderId];
                    boolResult = this.SetDatatableValues(ref dtabItems);
                    if (boolResult)
                        m_appVariables.hshFidDatatableMap[this.strFolderId] = dtabItems;

                }
                else
                {
                    // First task for this folder. The table is stored only after both the columns
                    // and the row are added, so a failure leaves no entry and the next task tries
                    // again.
                    dtabItems = new DataTable();
                    boolResult = this.InitializeDatatable(ref dtabItems);
                    if (boolResult)
                        boolResult = this.SetDatatableValues(ref dtabItems);
                    if (boolResult)
                        m_appVariables.hshFidDatatableMap[this.strFolderId] = dtabItems;
                }
            }
            catch (System.Exception exp)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.Message);
                // Logged at Error level. The method then returns false, and the map is left as it
                // was.
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.StackTrace.ToString());
            }
            return boolResult;
        }

        /// <summary>
        /// Copies only the subject from the view row. It always returns false, and m_oTaskItem must
        /// already exist or the call throws.
        /// </summary>
        internal bool SetPropertiesFromViewTable(ViewTableTaskProperties p_Row)
        {
            bool boolReturn = false;
            m_oTaskItem.Subject = p_Row.Subject;
            return boolReturn;
        }
        #endregion

}
}
