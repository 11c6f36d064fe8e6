/*
 * Reads mail out of Exchange 2003 database log files. It searches each log file for a record
 * marker built from the Msg table's id and root page, parses the record behind each hit, and files
 * every mail under a synthetic YearWise mailbox with year and month folders. Scan builds that
 * folder tree and stores one row per mail in m_objDataTable, holding the mail id, the folder ids
 * and the LogRecordParams that locate its bytes. GetFolderItems, GetMail and GetAttachment later
 * select from that table and reread the bytes to rebuild items, delivering most results through
 * events rather than return values. The stop flag in m_appVariables is set by StopProcess and
 * cleared by Reset or DeSerialize, and every long loop checks it. Serialize and DeSerialize write
 * and read the folder maps, the record table and m_appVariables in one fixed order, so the third
 * constructor can reopen a scanned store without scanning again.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;

using TORTEZA.SysMessagingItems;
using TORTEZA.FileSystemItems;
using TORTEZA.SysReader2Helper;
using TORTEZA.MailExaminerCommon;
using TORTEZA.MessagingHelper;
using TORTEZA.Reader;
using TORTEZA.Reader.Reader2;
using PrinoVex.Recovery.Edb;
using EdbEngine;
using log4net.Config;
using System.Configuration;
namespace EdbLogReader
{
    public class EdbLog2003 : EdbLogReader, IReader2
    {
        #region Members

        /// <summary>
        /// Lock held around EdbTable.GetLogRecord in GetItemFromRecordParams, so only one thread at
        /// a time parses a record through the shared Msg table object.
        /// </summary>
        private object mlock = new object();
        /// <summary>
        /// Backing field of m_ReaderGuid; every MailboxID and MailID this reader builds starts with
        /// its string form, and DeSerialize restores it from the saved file.
        /// </summary>
        internal Guid m_GUID;
        /// <summary>
        /// destination path to store extracted emails and attachments
        /// </summary>
        internal string m_strDestPath;

        /// <summary>
        /// source file having edb and stm files
        /// </summary>
        internal string m_strSrcFile;

        /// <summary>
        /// eventhandler to catch calendar found event
        /// </summary>
        private CalendarFound m_evtCalendarFound;

        /// <summary>
        /// eventhandler to catch contact found event
        /// </summary>
        private ContactFound m_evtContactFound;

        /// <summary>
        /// eventhandler to catch distributionlist found event
        /// </summary>
        private DistributionListFound m_evtDistListFound;

        /// <summary>
        /// eventhandler to catch journal found event
        /// </summary>
        private JournalFound m_evtJournalFound;

        /// <summary>
        /// eventhandler to catch note found event
        /// </summary>
        private NoteFound m_evtNoteFound;

        /// <summary>
        /// eventhandler to catch task found event
        /// </summary>
        private TaskFound m_evtTaskFound;

        /// <summary>
        /// eventhandler to catch folder items completion event
        /// </summary>
        private FolderItemsCompletion m_evtFolderItemsCompletion;

        /// <summary>
        /// eventhandler to catch attachment found event
        /// </summary>
        private AttachmentFound m_evtAttachmentFound;

        /// <summary>
        /// eventhandler to catch folder found event
        /// </summary>
        private FolderFound m_evtFolderFound;

        /// <summary>
        /// eventhandler to catch mail found event
        /// </summary>
        private MailFound m_evtMailFound;

        /// <summary>
        /// eventhandler to catch mailbox found event
        /// </summary>
        private MailboxFound m_evtMailboxFound;

        /// <summary>
        /// eventhandler to catch update percntage event
        /// </summary>
        private UpdatePercentage m_evtUpdatePercentage;

        /// <summary>
        /// application global variables holder
        /// </summary>
        private ApplicationVariables m_appVariables = new ApplicationVariables();

        /// <summary>
        /// eedb storestream path
        /// </summary>
        public string m_strEdbPath = "";

        /// <summary>
        /// message offset hash
        /// </summary>
        internal DBHash m_masterMessageOffsetHash = null;

        /// <summary>
        /// member to hold mailboxes as key and folders as list
        /// </summary>
        internal Dictionary<MailboxID, List<Folder>> m_objMailBoxFolderList = null;

        /// <summary>
        /// member to hold folder and its subfolders
        /// </summary>
        internal Dictionary<string, List<Folder>> m_objInnerFolderlist = new Dictionary<string, List<Folder>>();

        /// <summary>
        /// private member to hold mailbox IDs
        /// </summary>
        internal Dictionary<string, MailboxID> m_objMailBoxIDList = new Dictionary<string, MailboxID>();

        /// <summary>
        /// private member to hold folder ids for corresponding folder objects.
        /// </summary>
        internal Dictionary<string, Folder> m_objFolderObjList = new Dictionary<string, Folder>();

        /// <summary>
        /// private member to hold mailbox id for corresponding mailbox objects.
        /// </summary>
        internal Dictionary<MailboxID, Mailbox> m_objMailBoxObjList = new Dictionary<MailboxID, Mailbox>();

        /// <summary>
        /// table to hold record marker offsets for searching GUIDs and MessageItems
        /// </summary>
        internal DataTable m_objDataTable = null;

        /// <summary>
        /// holds percentage value
        /// </summary>
        internal double m_iPerc = 0;

        /// <summary>
        /// DBHash named ATTACHMENTOFFSET, created in each constructor next to
        /// m_masterMessageOffsetHash; DeSerialize sets both to null and only the third constructor
        /// creates them again after that call.
        /// </summary>
        internal DBHash m_masterAttachmentOffsetHash = null;

        /// <summary>
        /// Mailbox name
        /// </summary>
        private string MailboxName = null;

        #endregion

        #region Implementation of IReader2

        /// <summary>
        /// adds all mail from the specified folder id to eventhandler attached for MailFound event provided as variable as a part of GetParams.
        /// </summary>
        /// <param name="p_objGetParams">object of GetParams Class for applying filters, etc</param>
        /// <param name="p_objFolderIds">FolderID object with effective FolderID defined</param>
        /// <returns>total number of mails processed. In DBX, if a folder is empty, then this method returns 0. If folderid is not found, in such cases 0 will be returned instead of exception. For failure cases, throw exception.</returns>
        public override uint GetFolderItems(GetParams p_objGetParams, FolderID p_objFolderIds)
        {
            List<LogRecordParams> lstRecordsParams = null;
            DataRow[] resultSet = null;
            EdbTable objEDBTable = null;
            string mailID = string.Empty;

            // Everything, the completion event included, runs inside one try; an exception is
            // logged and the method still returns the number of rows selected before it happened.
            try
            {
                // The Msg table comes from the catalog maps in m_appVariables, which are empty
                // until Scan or DeSerialize has filled them; every row below is parsed through
                // this object.
                objEDBTable = GetTableObject(m_appVariables, "Msg");
                if (p_objGetParams != null && p_objFolderIds != null)
                {
                    // A folder whose unique id is not "All" (a null or empty unique id included)
                    // selects its own rows plus its children's rows, because ProcessMail stores
                    // each mail with its month folder as FolderID and that month's year folder as
                    // ParentFolderID.
                    if (string.IsNullOrEmpty(p_objFolderIds.m_strUniqueFolderID) || !p_objFolderIds.m_strUniqueFolderID.Equals("All"))
                    {
                        // Example: asking for year folder Y returns every row whose ParentFolderID
                        // is Y, which is all of that year's months; asking for month folder M
                        // returns only rows with FolderID M. Quotes in the id are doubled so the
                        // value stays one literal.
                        resultSet = m_objDataTable.Select("FolderID ='" + EscapeFilterValue(p_objFolderIds.m_strFolderID) + "' OR ParentFolderID ='" + EscapeFilterValue(p_objFolderIds.m_strFolderID) + "'");
                        IterateDataRows(p_objFolderIds, resultSet, objEDBTable, mailID, p_objGetParams);
                    }
                    else
                    {
                        // The All folder made by RaiseMailBoxEvent is never written into any row,
                        // so its unique id selects the whole table instead of filtering.
                        resultSet =m_objDataTable.Select();
                        IterateDataRows(p_objFolderIds, resultSet, objEDBTable, mailID, p_objGetParams);
                    }
                }


                // Completion is reported even when no rows matched or either argument was null;
                // the count is then 0.
                ClsFolderCompletion objCompletion = new ClsFolderCompletion();

                objCompletion.m_objFolderID = p_objFolderIds;
                // The count is rows selected, not mails delivered; rows whose record fails to
                // parse or that the email filter rejects are still counted.
                objCompletion.m_uiFolderItemsCnt = resultSet == null ? 0 : (uint)resultSet.Length;
                // A run that was stopped raises no completion event.
                if (m_evtFolderItemsCompletion != null && m_appVariables.isStopEventRaised == false)
                    m_evtFolderItemsCompletion(objCompletion);
                
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace);
            }
            return resultSet == null ? 0 : (uint)resultSet.Length;
        }

        /// <summary>
        /// for rows in filtered resultset
        /// </summary>
        /// <param name="p_objFolderIds"></param>
        /// <param name="f_objResultSet"></param>
        /// <param name="f_objMSGTable"></param>
        /// <param name="p_StrMailID"></param>
        /// <param name="p_objGetParams"></param>
        private void IterateDataRows(FolderID p_objFolderIds, DataRow[] f_objResultSet, EdbTable f_objMSGTable, string p_StrMailID, GetParams p_objGetParams)
        {
            // Rows come in table order, which is the order ProcessMail added them during the scan.
            foreach (DataRow row in f_objResultSet)
            {
                // The stop flag is checked before every row; once it is set, the remaining rows
                // are left unread and the method returns.
                if (m_appVariables.isStopEventRaised == false)
                {
                    LogRecordParams objParam = row["RecordParam"] as LogRecordParams;
                    // RecordID holds the mail id ProcessMail assigned; RaiseItemEvent uses it to
                    // build a MailID for mails that arrive without one.
                    p_StrMailID = row["RecordID"] as String;

                    // Null here means the read failed, a stop was requested, or the record did not
                    // parse to a GenericMessageItem; such rows raise nothing.
                    GenericMessageItem message = GetItemFromRecordParams(f_objMSGTable, objParam);

                    if (message != null)
                        RaiseItemEvent(message, p_objFolderIds, p_StrMailID, p_objGetParams);
                }
                else
                    return;

            }
        }

        /// <summary>
        /// Read the item stored at the position given by record params
        /// </summary>
        /// <param name="f_objMSGTable"></param>
        /// <param name="objParam"></param>
        private GenericMessageItem GetItemFromRecordParams(EdbTable f_objMSGTable, LogRecordParams objParam)
        {
            GenericMessageItem objGenericItem = null;
            try
            {
                // FilePath, start position and size are the values ValidateNReadRecordMarkers
                // stored when the record was found, so exactly the same payload bytes are read
                // again.
                string path = objParam.FilePath;
                int startOffset = objParam.RecordStartPosition;
                int size = objParam.RecordSize;

                // Example: a record found at start 1019 with size 300 reads bytes 1019 through
                // 1318 of that log file into memory.
                byte[] data = EdbLogCommon.readData(path, startOffset, size);

                MemoryStream ms = new MemoryStream(data);
                BinaryReader br = new BinaryReader(ms);

                // A stop request skips the parse, and the method returns null.
                if (m_appVariables.isStopEventRaised == false)
                {
                    // All callers share one Msg table object, so parsing is serialized on mlock.
                    lock (mlock)
                    {
                        // The as-cast gives null for records that parse to some other kind of
                        // object.
                        objGenericItem = f_objMSGTable.GetLogRecord(br, objParam) as GenericMessageItem;
                    }
                }
            }
            catch (Exception exp)
            {
                // Read and parse errors are logged and null is returned, which callers treat as a
                // record to skip.
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace);                
            }
            return objGenericItem;
            
        }

        /// <summary>
        /// Reads the mail with the given id from the records found while scanning
        /// and applies user filters when they are defined.
        /// </summary>
        /// <param name="p_objGetParams"></param>
        /// <param name="p_objMailIds"></param>
        /// <returns></returns>
        public override Mail GetMail(GetParams p_objGetParams, MailID p_objMailId)
        {
            DataRow[] resultSet = null;
            LogRecordParams objParam = null;
            string strMailID = string.Empty;
            Mail objMail=null;
            EdbTable objEDBTable;
            GenericMessageItem objGenericItem;
            try
            {                                
                // Same Msg table lookup as GetFolderItems; without a scanned or restored catalog
                // the table is null and nothing can be parsed.
                objEDBTable = GetTableObject(m_appVariables, "Msg");

                // With a null GetParams or MailID nothing is looked up and null is returned.
                if (p_objGetParams != null && p_objMailId != null)
                {                                        
                    // When several rows share the id, each is processed in turn and objMail ends
                    // up as the last Mail parsed.
                    resultSet = m_objDataTable.Select("RecordID ='" + EscapeFilterValue(p_objMailId.m_strMailID) + "'");

                    foreach (DataRow row in resultSet)
                    {
                        objParam = row["RecordParam"] as LogRecordParams;

                        objGenericItem = GetItemFromRecordParams(objEDBTable, objParam);
                        if (objGenericItem != null)
                        {
                            // The full type names are compared, so only items whose runtime type
                            // is exactly Mail get an id and paths here.
                            if (objGenericItem.GetType().ToString().ToUpper() == "TORTEZA.SysMessagingItems.Mail".ToUpper())
                            {
                                objMail = objGenericItem as Mail;
                                if (objMail != null)
                                {
                                    // A parsed record with no id gets a MailID built from the
                                    // caller's folder and mail ids.
                                    if (objMail.m_objMail_ID == null)
                                        objMail.m_objMail_ID = new MailID(this.m_ReaderGuid.ToString(), p_objMailId.m_objFolderID.m_objMailboxId.m_strMailboxID, p_objMailId.m_objFolderID.m_strFolderID, p_objMailId.m_strMailID);

                                    // A mail without an EML path gets a fresh GUID-named file
                                    // under the destination folder and a folder path of mailbox
                                    // name plus folder path, for example YearWise\2005\March.
                                    if (String.IsNullOrEmpty(objMail.m_strEMLFilePath))
                                    {
                                        Folder objFolder = null;
                                        if (m_objFolderObjList.ContainsKey(p_objMailId.m_objFolderID.m_strFolderID))
                                            objFolder = m_objFolderObjList[p_objMailId.m_objFolderID.m_strFolderID];
                                        objMail.m_strEMLFilePath = m_strDestFolderPath + "\\" + System.Guid.NewGuid().ToString() + ".eml";
                                        objMail.m_strFolderPath = objFolder.m_strMailboxName + "\\" + objFolder.m_folderPath;
                                    }
                                }
                            }

                            // Attachment ids are pointed at the mail's folder and mail id, so
                            // GetAttachment can later find the owning row through the attachment's
                            // generic id.
                            if (objMail.Attachments != null && objMail.Attachments.Count > 0)
                            {
                                foreach (Attachment objAttach in objMail.Attachments)
                                {
                                    objAttach.Attachment_ID.m_objItemID.m_objFolderID = objMail.m_objMail_ID.m_objFolderID;
                                    objAttach.Attachment_ID.m_objItemID.m_strGenericID = objMail.m_objMailID.m_strMailID;
                                }
                            }

                            // Codepages of 0, and of 65535 or above, become -1, the value
                            // CheckEncoding does not try to resolve.
                            if (objMail != null && (objMail.InternetCodepage >= 65535 || objMail.InternetCodepage == 0))
                                objMail.InternetCodepage = -1;


                            // CheckEncoding also turns the codepage into -1 when the platform
                            // cannot supply that encoding.
                            CheckEncoding(objMail);
                        
                            SysReader2CommanMethods objSysReader2CommanMethods = null;

                            try
                            {
                                // Only an email filter can reject the mail here; without one the
                                // mail is returned as read.
                                if (p_objGetParams != null && p_objGetParams.ObjectFilter != null
                                        && p_objGetParams.ObjectFilter.bIsEmailFilter)
                                {
                                    // apply filters                                
                                    bool bApplyFilter = false;

                                    objSysReader2CommanMethods = new SysReader2CommanMethods();

                                    objSysReader2CommanMethods.applyFilter(ref bApplyFilter,
                                                                p_objGetParams,
                                                                objMail,
                                                                MailItemType.EmailMailItem);

                                    // A rejected mail makes GetMail return null at once, without
                                    // looking at later rows.
                                    if (bApplyFilter == false)
                                        return null;
                                }
                            }
                            catch (Exception exp)
                            {
                                // Filter errors are logged and the mail is returned as though it
                                // had passed.
                                ObjectHolder.m_objLogFile.Error(exp.Message + "[GetMail:ApplyFilter]");
                                ObjectHolder.m_objLogFile.Error(exp.StackTrace.ToString());
                            }
                            finally
                            {
                                objSysReader2CommanMethods = null;
                            }
                        }

                    }//rows read
                }

            }
            catch (Exception exp)
            {
                
            }
            // Failures in the outer block are caught without logging, and whatever objMail held at
            // that point, possibly null, is returned.
            return objMail;
        }

        #endregion

        #region events

        /// <summary>
        /// event to be attached for calendar event. User must attach this event to capture calendar processing
        /// </summary>
        public override event CalendarFound eventCalendarFound
        {
            // Adds a handler without a lock: combine with the list read, publish only if the field
            // still holds that list, and retry otherwise so concurrent adds and removes are not
            // lost.
            add
            {
                CalendarFound bcLocal = this.m_evtCalendarFound;
                CalendarFound bcOld;
                do
                {
                    bcOld = bcLocal;
                    CalendarFound bcNew = (CalendarFound)System.Delegate.Combine(bcOld, value);
                    // CompareExchange returns the field's value from before the swap; if it
                    // differs from bcOld another thread changed the list, and the loop rebuilds
                    // from the newer value.
                    bcLocal = System.Threading.Interlocked.CompareExchange<CalendarFound>(ref this.m_evtCalendarFound, bcNew, bcOld);
                } while (bcLocal != bcOld);
            }
            // Removal mirrors add; removing a handler that is not attached leaves the list as it
            // was, and removing the last one leaves the field null.
            remove
            {
                CalendarFound bcLocal = this.m_evtCalendarFound;
                CalendarFound bcOld;
                do
                {
                    bcOld = bcLocal;
                    CalendarFound bcNew = (CalendarFound)System.Delegate.Remove(bcOld, value);
                    bcLocal = System.Threading.Interlocked.CompareExchange<CalendarFound>(ref this.m_evtCalendarFound, bcNew, bcOld);
                } while (bcLocal != bcOld);
            }
        }

        /// <summary>
        /// event to be attached for contact event. User must attach this event to capture contact processing
        /// </summary>
        public override event ContactFound eventContactFound
        {
            // Contact handlers use the same retry loop; a pass only succeeds if m_evtContactFound
            // still holds the list that pass started from.
            add
            {
                ContactFound bdLocal = this.m_evtContactFound;
                ContactFound bdOld;
                do
                {
                    bdOld = bdLocal;
                    ContactFound bdNew = (ContactFound)System.Delegate.Combine(bdOld, value);
                    bdLocal = System.Threading.Interlocked.CompareExchange<ContactFound>(ref this.m_evtContactFound, bdNew, bdOld);
                } while (bdLocal != bdOld);
            }
            // Removes a contact handler with the same compare-and-swap retry used for adding.
            remove
            {
                ContactFound bdLocal = this.m_evtContactFound;
                ContactFound bdOld;
                do
                {
                    bdOld = bdLocal;
                    ContactFound bdNew = (ContactFound)System.Delegate.Remove(bdOld, value);
                    bdLocal = System.Threading.Interlocked.CompareExchange<ContactFound>(ref this.m_evtContactFound, bdNew, bdOld);
                } while (bdLocal != bdOld);
            }
        }

        /// <summary>
        /// event to be attached for disttribution list event.
        /// User must attach this event to capture disttribution list processing
        /// </summary>
        public override event DistributionListFound eventDistListFound
        {
            // Distribution list handlers are stored in m_evtDistListFound with the same lock-free
            // combine and retry.
            add
            {
                DistributionListFound beLocal = this.m_evtDistListFound;
                DistributionListFound beOld;
                do
                {
                    beOld = beLocal;
                    DistributionListFound beNew = (DistributionListFound)System.Delegate.Combine(beOld, value);
                    beLocal = System.Threading.Interlocked.CompareExchange<DistributionListFound>(ref this.m_evtDistListFound, beNew, beOld);
                } while (beLocal != beOld);
            }
            // Removal retries until the list it started from is still in place when the new list
            // is published.
            remove
            {
                DistributionListFound beLocal = this.m_evtDistListFound;
                DistributionListFound beOld;
                do
                {
                    beOld = beLocal;
                    DistributionListFound beNew = (DistributionListFound)System.Delegate.Remove(beOld, value);
                    beLocal = System.Threading.Interlocked.CompareExchange<DistributionListFound>(ref this.m_evtDistListFound, beNew, beOld);
                } while (beLocal != beOld);
            }
        }

        /// <summary>
        /// event to be attached for journal event.
        /// User must attach this event to capture journal processing
        /// </summary>
        public override event JournalFound eventJournalFound
        {
            // Journal handlers are combined into m_evtJournalFound with the same compare-and-swap
            // loop as the events above.
            add
            {
                JournalFound bfLocal = this.m_evtJournalFound;
                JournalFound bfOld;
                do
                {
                    bfOld = bfLocal;
                    JournalFound bfNew = (JournalFound)System.Delegate.Combine(bfOld, value);
                    bfLocal = System.Threading.Interlocked.CompareExchange<JournalFound>(ref this.m_evtJournalFound, bfNew, bfOld);
                } while (bfLocal != bfOld);
            }
            // Removing a journal handler follows the same retry rule as adding one.
            remove
            {
                JournalFound bfLocal = this.m_evtJournalFound;
                JournalFound bfOld;
                do
                {
                    bfOld = bfLocal;
                    JournalFound bfNew = (JournalFound)System.Delegate.Remove(bfOld, value);
                    bfLocal = System.Threading.Interlocked.CompareExchange<JournalFound>(ref this.m_evtJournalFound, bfNew, bfOld);
                } while (bfLocal != bfOld);
            }
        }

        /// <summary>
        /// event to be attached for note event.
        /// User must attach this event to capture note processing
        /// </summary>
        public override event NoteFound eventNoteFound
        {
            // Note handlers are combined into m_evtNoteFound without a lock, retrying on a
            // concurrent change.
            add
            {
                NoteFound bgLocal = this.m_evtNoteFound;
                NoteFound bgOld;
                do
                {
                    bgOld = bgLocal;
                    NoteFound bgNew = (NoteFound)System.Delegate.Combine(bgOld, value);
                    bgLocal = System.Threading.Interlocked.CompareExchange<NoteFound>(ref this.m_evtNoteFound, bgNew, bgOld);
                } while (bgLocal != bgOld);
            }
            // Removes a note handler; an unknown handler leaves the list unchanged.
            remove
            {
                NoteFound bgLocal = this.m_evtNoteFound;
                NoteFound bgOld;
                do
                {
                    bgOld = bgLocal;
                    NoteFound bgNew = (NoteFound)System.Delegate.Remove(bgOld, value);
                    bgLocal = System.Threading.Interlocked.CompareExchange<NoteFound>(ref this.m_evtNoteFound, bgNew, bgOld);
                } while (bgLocal != bgOld);
            }
        }

        /// <summary>
        /// event to be attached for task event.
        /// User must attach this event to capture task processing
        /// </summary>
        public override event TaskFound eventTaskFound
        {
            // Task handlers are combined into m_evtTaskFound with the same retry loop.
            add
            {
                TaskFound bhLocal = this.m_evtTaskFound;
                TaskFound bhOld;
                do
                {
                    bhOld = bhLocal;
                    TaskFound bhNew = (TaskFound)System.Delegate.Combine(bhOld, value);
                    bhLocal = System.Threading.Interlocked.CompareExchange<TaskFound>(ref this.m_evtTaskFound, bhNew, bhOld);
                } while (bhLocal != bhOld);
            }
            // Removes a task handler with the same compare-and-swap retry.
            remove
            {
                TaskFound bhLocal = this.m_evtTaskFound;
                TaskFound bhOld;
                do
                {
                    bhOld = bhLocal;
                    TaskFound bhNew = (TaskFound)System.Delegate.Remove(bhOld, value);
                    bhLocal = System.Threading.Interlocked.CompareExchange<TaskFound>(ref this.m_evtTaskFound, bhNew, bhOld);
                } while (bhLocal != bhOld);
            }
        }
        #endregion

        #region Reader2 Functions
        /// <summary>
        /// De serialize the object
        /// </summary>
        /// <param name="p_strDeSerialiseFilePath"></param>
        /// <returns></returns>
        public override bool DeSerialize(string p_strDeSerialiseFilePath)
        {
            Stream objFileStream = null;
            try
            {
                // The binder decides which types the formatter may resolve while reading the saved
                // file.
                BinaryFormatter objBinFormatter = new BinaryFormatter();
                objBinFormatter.Binder = new EdbEngine.SessionBinder();
                // An empty path or a missing file returns false before any state is touched, so
                // the reader keeps everything it had.
                if (String.IsNullOrEmpty(p_strDeSerialiseFilePath)) return false;
                if (!File.Exists(p_strDeSerialiseFilePath)) return false;

                // Sanitize this reader object a bit before de-serializing
                m_appVariables = null;
                // The offset hashes are dropped as well; this method does not create them again,
                // the third constructor does after calling it.
                m_masterMessageOffsetHash = null;
                m_masterAttachmentOffsetHash = null;
                

                // FileMode.Open requires the file to exist; if it vanished after the check above,
                // the exception is reported as false.
                objFileStream = System.IO.File.Open(p_strDeSerialiseFilePath, System.IO.FileMode.Open);

                // Objects must be read in exactly the order Serialize wrote them: sub type name,
                // reader GUID, mailbox folders, mailboxes, record table, folders by id, child
                // folders, then application variables. The name is read only to move past it.
                string strReaderName = (string)objBinFormatter.Deserialize(objFileStream);
                m_ReaderGuid = (Guid)objBinFormatter.Deserialize(objFileStream);
                m_objMailBoxFolderList = (Dictionary<MailboxID, List<Folder>>)objBinFormatter.Deserialize(objFileStream);
                m_objMailBoxObjList = (Dictionary<MailboxID, Mailbox>)objBinFormatter.Deserialize(objFileStream);
                // The record table brings back every mail's LogRecordParams, so items can be
                // reread from the log files at their stored paths without scanning again.
                m_objDataTable = (DataTable)objBinFormatter.Deserialize(objFileStream);
                m_objFolderObjList = (Dictionary<string, Folder>)objBinFormatter.Deserialize(objFileStream);
                m_objInnerFolderlist = (Dictionary<string, List<Folder>>)objBinFormatter.Deserialize(objFileStream);

                //Instantiate object to avoid null object references
                m_appVariables = (ApplicationVariables)objBinFormatter.Deserialize(objFileStream);

                // Instantiate objects which shouldn't be serialized
                ObjectHolder.m_objLogFile.Error("Number of mailboxes : "+m_appVariables.hshMailbox.Count);
                // Stream, helper and database manager were cleared before saving, so they are
                // built again here from the loaded variables.
                m_appVariables.m_objStream = new StreamObject();
                // The saved variables may carry a set stop flag from a stopped run; clearing it
                // keeps later reads from ending at once.
                raiseStopEvent(false);
                m_appVariables.m_objHelper = new EdbHelper(m_appVariables);
                // The manager is opened on the DBPath stored in the loaded variables.
                m_appVariables.dbManager = new EdbEngine.DatabaseManager(m_appVariables.DBPath, PrinoVex.Archiving.Engine.DataAccessLayer.StoreType.SYSTEM);

                return true;
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace.ToString());
                // Any read or cast error is logged and reported as false; fields already replaced
                // before the error keep their new values.
                return false;
            }
            finally
            {
                // The stream is closed on success and on failure.
                if (objFileStream != null) objFileStream.Close();
            }
        }

        /// <summary>
        /// Get all folders for corresponding MailBox ID
        /// </summary>
        /// <param name="p_objMailBoxId"></param>
        /// <returns></returns>
        public override uint GetAllFolders(MailboxID p_objMailBoxId)
        {
            // This counter is returned as it starts, 0; folders are reported only through
            // FolderFound.
            uint objFolderCnt = 0;

            try
            {
                // Extract out all mail box id related Folders
                foreach (KeyValuePair<MailboxID, List<Folder>> mailBoxFolders in this.m_objMailBoxFolderList)
                {
                    // The argument is matched against each stored key with MailboxID.Equals; a
                    // mailbox id with no match raises no events.
                    MailboxID key = mailBoxFolders.Key;

                    if (key.Equals(p_objMailBoxId))
                    {
                        // Top-level folders of the mailbox are raised first and each is followed
                        // by its children, so handlers always see a parent before its month
                        // folders.
                        foreach (Folder value in mailBoxFolders.Value)
                        {
                            if (m_evtFolderFound != null)
                            {
                                // Raise folder found event
                                m_evtFolderFound(value);
                            }
                            // Children are found by scanning m_objInnerFolderlist for the parent's
                            // folder id; after a scan these are the month folders ProcessMail
                            // created under a year.
                            foreach (KeyValuePair<string, List<Folder>> stringFolders in this.m_objInnerFolderlist)
                            {
                                string strFldrKey = stringFolders.Key;

                                if (strFldrKey.Equals(value.m_objFolderID.m_strFolderID))
                                {
                                    foreach (Folder objRefFolder in stringFolders.Value)
                                    {
                                        if (m_evtFolderFound != null)
                                        {
                                            // Raise folder found event
                                            m_evtFolderFound(objRefFolder);                                            
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace.ToString());
            }
            return objFolderCnt;
        }

        /// <summary>
        /// Get all MailBoxes
        /// </summary>
        public override uint GetAllMailBoxes()
        {
            // Only mailboxes actually raised are counted, so with no MailboxFound handler attached
            // the result is 0.
            uint iMailBoxCnt = 0;
            try
            {
                // After Scan this holds the YearWise mailbox; after DeSerialize it holds the
                // mailboxes that were saved.
                foreach (KeyValuePair<MailboxID, Mailbox> KVP in this.m_objMailBoxObjList)
                {
                    Mailbox objMailBox = KVP.Value;
                    if (m_evtMailboxFound != null)
                    {
                        m_evtMailboxFound(objMailBox);
                        iMailBoxCnt++;
                    }
                }
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace.ToString()); ;
            }

            return iMailBoxCnt;
        }

        /// <summary>
        /// This method gets attachment data for external folder export we will use this function
        /// </summary>
        /// <param name="p_objAttachmentID"></param>
        /// <returns></returns>
        public override Attachment GetAttachment(AttachmentID p_objAttachmentID)
        {
            Attachment attachment = null;
            try
            {
                // A null id returns null without searching.
                if (p_objAttachmentID != null)
                {
                    // The owning mail's row is found through the generic id, which ProcessMail set
                    // on each attachment to the mail's RecordID.
                    DataRow[] results = m_objDataTable.Select("RecordID ='" + EscapeFilterValue(p_objAttachmentID.m_objItemID.m_strGenericID) + "'");
                    foreach (DataRow row1 in results)
                    {
                        LogRecordParams objParams = row1["RecordParam"] as LogRecordParams;
                        // The stored LogRecordParams keeps one entry per attachment record; the
                        // entry whose AttachmentID equals the requested id is read from its
                        // attachment table.
                        foreach (LogRecordParams objAttachParam in objParams.AttachmentRecordParams)
                        {
                            if (objAttachParam.AttachmentID.Equals(p_objAttachmentID.m_strAttachmentID))
                            {
                                // GetLogAttachment fills attachment through the out parameter; if
                                // several entries match, the last one read is returned.
                                EdbAttachment.GetLogAttachment(p_objAttachmentID.m_strAttachmentID, false,
                                                                    objAttachParam.AttachmentTableName,
                                                                    out attachment,
                                                                    m_appVariables, objAttachParam);
                                // An attachment that comes back without an id gets a new
                                // AttachmentID built from the caller's id, so the result carries
                                // the id it was asked for.
                                if (attachment != null && attachment.Attachment_ID == null)
                                    attachment.Attachment_ID = new AttachmentID(p_objAttachmentID);
                            }
                        }
                    }
                }
            }
            catch (Exception exp)
            {

            }
            // Exceptions are caught without logging, and the attachment found so far, or null, is
            // returned.
            return attachment;
        }

        /// <summary>
        /// Reads no items for the given folder and returns 0
        /// </summary>
        /// <param name="p_objFolderIds"></param>
        /// <returns></returns>
        public override uint GetFolderItems(FolderID p_objFolderIds)
        {
            // This overload reads nothing and returns 0; items are delivered only by the overload
            // that takes GetParams.
            try
            {
            }
            catch (Exception exp)
            {

            }
            return 0;
        }

        /// <summary>
        /// Gets reader GUID
        /// </summary>
        /// <returns></returns>
        public override Guid GetReaderGuid()
        {
            return m_ReaderGuid;
        }

        /// <summary>
        /// Get reader sub type version of file store   
        /// </summary>
        /// <returns></returns>
        public override string GetReaderSubType()
        {
            // The same value Serialize writes first into its stream.
            return "2003";
        }

        /// <summary>
        /// Narrow down Stop Event
        /// </summary>
        public override void Reset()
        {
            // Clears the stop flag so a reader stopped with StopProcess can scan or read items
            // again.
            raiseStopEvent(false);
        }

        /// <summary>
        /// raise Stop event
        /// </summary>
        /// <param name="p_raiseEvent"></param>
        public void raiseStopEvent(bool p_raiseEvent)
        {
            try
            {
                // The flag lives in m_appVariables, which the file loop in Scan, the marker loop,
                // row iteration and event raising all check; if m_appVariables is null the
                // resulting exception is logged.
                m_appVariables.isStopEventRaised = p_raiseEvent;                
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace.ToString());
            }
        }

        /// <summary>
        /// scan the store
        /// </summary>
        /// <param name="p_objScanParams"></param>
        /// <returns></returns>
        public override bool Scan(ScanParams p_objScanParams)
        {
            // Starts as success and turns false when no log files are found, the Msg table cannot
            // be located, or an exception escapes.
            bool bResult = true;
            int iTabId = 0;
            int iTabPgNo = 0;
            byte[] objRecordMarker = null;
            string[] fileNames = null;
            EdbTable objMSGTable = null;
            try
            {
                // Get Edb log files
                fileNames = EdbLogCommon.getAllLogFiles(m_strEdbPath);

                // Log files are listed from m_strEdbPath; an empty list ends the scan with false
                // before any event is raised.
                if (fileNames.Length > 0)
                {
                    // The catalog is read first: GetTableObject returns null while the table maps
                    // in m_appVariables are empty, and a null Msg table ends the scan with false.
                    ReadMsysObjectsRecord();
                    objMSGTable = GetTableObject(m_appVariables, "Msg");
                    if (objMSGTable != null)
                    {
                        // The Msg table id and root page are the two inputs to the record marker
                        // searched for in every log file.
                        iTabId = objMSGTable.m_i32TableId;
                        iTabPgNo = objMSGTable.m_i32RootPgNo;
                    }
                    else
                    {
                        bResult = false;
                        return bResult;
                    }
                    // The YearWise mailbox and its All folder must exist before any record is
                    // read, because ProcessMail files each mail under the last registered mailbox
                    // and expects its folder list to be present.
                    RaiseMailBoxEvent();
                    // Create record marker
                    objRecordMarker = EdbLogCommon.CreateRecordMarker(iTabId, iTabPgNo);

                    // Each file is worth an equal share: with 4 files each adds 25, reported as
                    // 25, 50, 75 and 100, and the last file is followed by an explicit 100 so the
                    // bar ends full even when the shares sum to slightly less.
                    double dPerc = (double)100 / fileNames.Length;
                    // Iterate each file and parse records from file
                    for (int i = 1; i <= fileNames.Length; i++)
                    {
                        // A stop request is honoured between files; files not yet started are
                        // skipped and the result stays true.
                        if (m_appVariables.isStopEventRaised == true)
                        {
                            break;// stop scanning
                        }
                        // i runs from 1 to the file count and reads index i on every pass except
                        // the last, which reads index 0; with files [a, b, c] the order is b, c,
                        // a.
                        if (i == fileNames.Length)
                        {
                            ProcessLogFile(fileNames[0], objRecordMarker, objMSGTable, dPerc);
                            if (m_evtUpdatePercentage != null)
                                m_evtUpdatePercentage(100);
                        }
                        else
                            ProcessLogFile(fileNames[i], objRecordMarker, objMSGTable, dPerc);                        
                    }
                }
                else
                {
                    bResult = false;
                }
            }
            catch (Exception exp)
            {
                // Any exception ends the scan with false; mails already filed stay in the record
                // table and folder maps.
                bResult = false;
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace);
            }
            return bResult;
        }

        /// <summary>
        /// Raise event to insert default mailbox for year wise segregation.
        /// </summary>
        private void RaiseMailBoxEvent()
        {
            Mailbox objMailBox = new Mailbox();

            // The mailbox id combines the reader GUID with a fresh GUID, so each call produces a
            // new id.
            objMailBox.m_objMailboxID = new MailboxID(this.m_ReaderGuid.ToString(), System.Guid.NewGuid().ToString());
            objMailBox.m_strMailboxName = "YearWise";
            if (m_evtMailboxFound != null)
                m_evtMailboxFound(objMailBox);

            // These Adds require that no YearWise mailbox is registered yet; a repeated call
            // throws, which Scan reports as false.
            m_objMailBoxIDList.Add(objMailBox.m_strMailboxName, objMailBox.m_objMailboxID);
            m_objMailBoxObjList.Add(objMailBox.m_objMailboxID, objMailBox);


            // The All folder's unique id is "All", which GetFolderItems recognises to return every
            // record instead of filtering by folder id.
            Folder objAllFolders = new Folder();
            objAllFolders.m_objFolderID = new FolderID();
            objAllFolders.m_objFolderID.m_objMailboxId = objMailBox.m_objMailboxID;
            objAllFolders.m_objFolderID.m_strFolderID = System.Guid.NewGuid().ToString();
            objAllFolders.m_objFolderID.m_strUniqueFolderID = "All";
            objAllFolders.m_strFolderName = "All";
            objAllFolders.m_folderPath = "All";
            objAllFolders.m_FolderType = FolderType.OrdinaryFolder;
            objAllFolders.m_strMailboxName = objMailBox.m_strMailboxName;

            // The mailbox's top-level list starts with only All; ProcessMail appends one folder
            // per new year to this same list.
            m_objMailBoxFolderList.Add(objMailBox.m_objMailboxID, new List<Folder> { objAllFolders });
            // Registered by folder id so GetMail and RaiseItemEvent can find the folder when
            // building mail folder paths.
            m_objFolderObjList.Add(objAllFolders.m_objFolderID.m_strFolderID, objAllFolders);
            if (m_evtFolderFound != null)
                m_evtFolderFound(objAllFolders);
        }

        /// <summary>
        /// Read record data table from xml file
        /// </summary>
        /// <param name="filename"></param>
        private void DeSerializeDataSet(string filename)
        {
            try
            {
                // Reads an XML-serialized DataTable from filename into m_objDataTable; a failure
                // is logged and the current table is kept.
                System.Xml.Serialization.XmlSerializer x = new System.Xml.Serialization.XmlSerializer(typeof(System.Data.DataTable));
                TextReader textReader = new StreamReader(filename);
                m_objDataTable = ((DataTable)x.Deserialize(textReader));
                textReader.Close();
            }
            catch (Exception exp)            
            {
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace);
            }
        }

        /// <summary>
        /// Serialize DataSet
        /// </summary>
        /// <param name="filename"></param>
        void SerializeDataSet(string filename)
        {
            try
            {
                // Writes m_objDataTable as XML to filename, replacing any existing file; errors
                // are logged and not rethrown.
                System.Xml.Serialization.XmlSerializer x = new System.Xml.Serialization.XmlSerializer(typeof(System.Data.DataTable));
                TextWriter textWriter = new StreamWriter(filename);
                x.Serialize(textWriter, m_objDataTable);
                textWriter.Close();
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace);
            }
        }


        /// <summary>
        /// Serialize data to the file
        /// </summary>
        /// <param name="p_strSerialiseFilePath"></param>
        /// <returns></returns>
        public override bool Serialize(string p_strSerialiseFilePath)
        {
            Stream objFileStream = null;
            try
            {
                BinaryFormatter objBinFormatter = new BinaryFormatter();
                // An empty path returns false before anything is written.
                if (String.IsNullOrEmpty(p_strSerialiseFilePath)) return false;

                // FileMode.Create creates the file or truncates an existing one before writing.
                objFileStream = System.IO.File.Open(p_strSerialiseFilePath, System.IO.FileMode.Create);

                // The order of these writes is what DeSerialize reads back one by one; adding,
                // removing or reordering an object here needs the same change there.
                objBinFormatter.Serialize(objFileStream, "2003");
                objBinFormatter.Serialize(objFileStream, m_ReaderGuid);
                objBinFormatter.Serialize(objFileStream, m_objMailBoxFolderList);
                objBinFormatter.Serialize(objFileStream, m_objMailBoxObjList);
                objBinFormatter.Serialize(objFileStream, m_objDataTable);
                objBinFormatter.Serialize(objFileStream, m_objFolderObjList);
                objBinFormatter.Serialize(objFileStream, m_objInnerFolderlist);

                // Make serializable field Nulled for Serialization
                m_appVariables.m_objStream = null;
                // Stream, helper and database manager are cleared before m_appVariables is written
                // so the formatter does not try to write them; DeSerialize builds the ones it
                // needs again.
                m_appVariables.m_objE01Stream = null;
                m_appVariables.m_objVMDKStream = null;
                m_appVariables.m_objHelper = null;
                m_appVariables.dbManager = null;
                // A failure writing m_appVariables is logged and turns the result false, but the
                // members below are still rebuilt so this reader stays usable.
                bool bSerialised = true;
                try
                {
                    ObjectHolder.m_objLogFile.Error("Number of mailboxes : " + m_appVariables.hshMailbox.Count);
                    objBinFormatter.Serialize(objFileStream, m_appVariables);
                }
                catch (Exception exp)
                {
                    bSerialised = false;
                    ObjectHolder.m_objLogFile.Error(exp.Message);
                    ObjectHolder.m_objLogFile.Error(exp.StackTrace.ToString());
                }

                // Restores the cleared members; m_objDB is replaced by a new DbObjects here, while
                // the E01 and VMDK streams stay null.
                m_appVariables.m_objStream = new StreamObject();
                m_appVariables.m_objHelper = new EdbHelper(m_appVariables);
                m_appVariables.m_objDB = new DbObjects();
                m_appVariables.dbManager = new EdbEngine.DatabaseManager(m_appVariables.DBPath, PrinoVex.Archiving.Engine.DataAccessLayer.StoreType.SYSTEM);                
                return bSerialised;
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace.ToString());
                return false;
            }
            finally
            {
                if (objFileStream != null) objFileStream.Close();
            }
        }

        /// <summary>
        /// Stop processing EDB
        /// </summary>
        /// <returns></returns>
        public override bool StopProcess()
        {
            // Only sets the shared stop flag and returns true at once; running loops notice it at
            // their next check.
            raiseStopEvent(true);

            return true;
        }

        /// <summary>
        /// eventhandler for folder items completion
        /// </summary>
        public override event FolderItemsCompletion eFolderItemsCompletion
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                // Handlers attached here are called at the end of GetFolderItems with the folder
                // id and the number of rows selected.
                FolderItemsCompletion objCurrent = this.m_evtFolderItemsCompletion;
                FolderItemsCompletion objPrevious;
                do
                {
                    objPrevious = objCurrent;
                    FolderItemsCompletion objCombined = (FolderItemsCompletion)Delegate.Combine(objPrevious, value);
                    // The casts in the loop condition make it a reference comparison, so the loop
                    // retries only when the field no longer holds the exact delegate instance read
                    // at the start of the pass.
                    objCurrent = Interlocked.CompareExchange<FolderItemsCompletion>(ref this.m_evtFolderItemsCompletion, objCombined, objPrevious);
                }
                while ((object)objCurrent != (object)objPrevious);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                // Removes a completion handler with the same reference-compared retry.
                FolderItemsCompletion objCurrent = this.m_evtFolderItemsCompletion;
                FolderItemsCompletion objPrevious;
                do
                {
                    objPrevious = objCurrent;
                    FolderItemsCompletion objCombined = (FolderItemsCompletion)Delegate.Remove(objPrevious, value);
                    objCurrent = Interlocked.CompareExchange<FolderItemsCompletion>(ref this.m_evtFolderItemsCompletion, objCombined, objPrevious);
                }
                while ((object)objCurrent != (object)objPrevious);
            }
        }

        /// <summary>
        /// eventhandler for Attachment found
        /// </summary>
        public override event AttachmentFound eGetAttachment
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                // AttachmentFound handlers are stored with the same compare-and-swap loop as the
                // events above.
                AttachmentFound objCurrent = this.m_evtAttachmentFound;
                AttachmentFound objPrevious;
                do
                {
                    objPrevious = objCurrent;
                    AttachmentFound objCombined = (AttachmentFound)Delegate.Combine(objPrevious, value);
                    objCurrent = Interlocked.CompareExchange<AttachmentFound>(ref this.m_evtAttachmentFound, objCombined, objPrevious);
                }
                while ((object)objCurrent != (object)objPrevious);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                // Removes an attachment handler; the loop exits once the swap found the list it
                // started from.
                AttachmentFound objCurrent = this.m_evtAttachmentFound;
                AttachmentFound objPrevious;
                do
                {
                    objPrevious = objCurrent;
                    AttachmentFound objCombined = (AttachmentFound)Delegate.Remove(objPrevious, value);
                    objCurrent = Interlocked.CompareExchange<AttachmentFound>(ref this.m_evtAttachmentFound, objCombined, objPrevious);
                }
                while ((object)objCurrent != (object)objPrevious);
            }
        }

        /// <summary>
        /// event for folder found
        /// </summary>
        public override event FolderFound eGetFolder
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                // FolderFound handlers are called by RaiseMailBoxEvent for the All folder, by
                // ProcessMail for each new year and month folder, and by GetAllFolders when
                // folders are listed.
                FolderFound objCurrent = this.m_evtFolderFound;
                FolderFound objPrevious;
                do
                {
                    objPrevious = objCurrent;
                    FolderFound objCombined = (FolderFound)Delegate.Combine(objPrevious, value);
                    objCurrent = Interlocked.CompareExchange<FolderFound>(ref this.m_evtFolderFound, objCombined, objPrevious);
                }
                while ((object)objCurrent != (object)objPrevious);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                // Removes a folder handler with the same retry rule.
                FolderFound objCurrent = this.m_evtFolderFound;
                FolderFound objPrevious;
                do
                {
                    objPrevious = objCurrent;
                    FolderFound objCombined = (FolderFound)Delegate.Remove(objPrevious, value);
                    objCurrent = Interlocked.CompareExchange<FolderFound>(ref this.m_evtFolderFound, objCombined, objPrevious);
                }
                while ((object)objCurrent != (object)objPrevious);
            }
        }

        /// <summary>
        /// event for mail found
        /// </summary>
        public override event MailFound eGetMail
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                // MailFound handlers receive each mail ApplyFilters lets through while
                // GetFolderItems runs and no stop is requested.
                MailFound objCurrent = this.m_evtMailFound;
                MailFound objPrevious;
                do
                {
                    objPrevious = objCurrent;
                    MailFound objCombined = (MailFound)Delegate.Combine(objPrevious, value);
                    objCurrent = Interlocked.CompareExchange<MailFound>(ref this.m_evtMailFound, objCombined, objPrevious);
                }
                while ((object)objCurrent != (object)objPrevious);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                // Removes a mail handler with the same retry rule.
                MailFound objCurrent = this.m_evtMailFound;
                MailFound objPrevious;
                do
                {
                    objPrevious = objCurrent;
                    MailFound objCombined = (MailFound)Delegate.Remove(objPrevious, value);
                    objCurrent = Interlocked.CompareExchange<MailFound>(ref this.m_evtMailFound, objCombined, objPrevious);
                }
                while ((object)objCurrent != (object)objPrevious);
            }
        }

        /// <summary>
        /// eventhandler for mailbox found 
        /// </summary>
        public override event MailboxFound eGetMailbox
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                // MailboxFound handlers see the YearWise mailbox when Scan starts and each stored
                // mailbox again from GetAllMailBoxes.
                MailboxFound objCurrent = this.m_evtMailboxFound;
                MailboxFound objPrevious;
                do
                {
                    objPrevious = objCurrent;
                    MailboxFound objCombined = (MailboxFound)Delegate.Combine(objPrevious, value);
                    objCurrent = Interlocked.CompareExchange<MailboxFound>(ref this.m_evtMailboxFound, objCombined, objPrevious);
                }
                while ((object)objCurrent != (object)objPrevious);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                // Removes a mailbox handler with the same retry rule.
                MailboxFound objCurrent = this.m_evtMailboxFound;
                MailboxFound objPrevious;
                do
                {
                    objPrevious = objCurrent;
                    MailboxFound objCombined = (MailboxFound)Delegate.Remove(objPrevious, value);
                    objCurrent = Interlocked.CompareExchange<MailboxFound>(ref this.m_evtMailboxFound, objCombined, objPrevious);
                }
                while ((object)objCurrent != (object)objPrevious);
            }
        }

        /// <summary>
        /// eventhandler for update percentage
        /// </summary>
        public override event UpdatePercentage eGetPercentage
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                // UpdatePercentage handlers get the running integer percentage after each log file
                // and a final 100 from Scan.
                UpdatePercentage objCurrent = this.m_evtUpdatePercentage;
                UpdatePercentage objPrevious;
                do
                {
                    objPrevious = objCurrent;
                    UpdatePercentage objCombined = (UpdatePercentage)Delegate.Combine(objPrevious, value);
                    objCurrent = Interlocked.CompareExchange<UpdatePercentage>(ref this.m_evtUpdatePercentage, objCombined, objPrevious);
                }
                while ((object)objCurrent != (object)objPrevious);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                // Removes a percentage handler with the same retry rule.
                UpdatePercentage objCurrent = this.m_evtUpdatePercentage;
                UpdatePercentage objPrevious;
                do
                {
                    objPrevious = objCurrent;
                    UpdatePercentage objCombined = (UpdatePercentage)Delegate.Remove(objPrevious, value);
                    objCurrent = Interlocked.CompareExchange<UpdatePercentage>(ref this.m_evtUpdatePercentage, objCombined, objPrevious);
                }
                while ((object)objCurrent != (object)objPrevious);
            }
        }
        #endregion

        #region Properties

        /// <summary>
        /// property to set reader guid
        /// </summary>
        public override Guid m_ReaderGuid
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return m_GUID;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Setting this does not update m_appVariables.m_ReaderGuid; the first two
                // constructors assign both.
                m_GUID = value;
            }
        }

        /// <summary>
        /// property to property to set destination path
        /// </summary>
        public override string m_strDestFolderPath
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // The base folder for every EML path assigned in GetMail and RaiseItemEvent.
                return m_strDestPath;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                m_strDestPath = value;
            }
        }

        /// <summary>
        /// property to set edb file
        /// </summary>
        public override string m_strSrcFilePath
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // The first two constructors keep this equal to m_strEdbPath, but Scan lists log
                // files from m_strEdbPath itself.
                return m_strSrcFile;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                m_strSrcFile = value;
            }
        }

        #endregion

        #region constructor/destructor

        /// <summary>
        /// constructor-1
        /// used at the very beginning
        /// </summary>
        /// <param name="p_strEdbPath"></param>
        /// <param name="p_strDestFolderPath"></param>
        /// <param name="p_edbPageSize"></param>
        /// <param name="p_strkey"></param>
        public EdbLog2003(string p_strEdbPath,
                            string p_strDestFolderPath,
                            int p_edbPageSize, string p_strkey)
        {
            // The key must be non-empty and equal the expected access string; anything else throws
            // before any state is set.
            if (string.IsNullOrEmpty(p_strkey))
                throw new System.ArgumentNullException(p_strkey);

            if ("{READER-ACCESS-KEY-PLACEHOLDER}" != p_strkey)
                throw new System.Exception();

            // A fresh GUID per reader, also copied into m_appVariables.
            m_ReaderGuid = System.Guid.NewGuid();

            m_appVariables.m_formatVersion = (int)FormatVersion.EXCHANGE2003;
            m_appVariables.m_ReaderGuid = m_ReaderGuid;
            // Assign Destination folder path
            m_appVariables.m_strDestFolderPath = p_strDestFolderPath;
            // The destination path is kept both here and in m_appVariables, and both copies get
            // the same value.
            m_strDestFolderPath = p_strDestFolderPath;
            // Assign Edb file path
            m_strEdbPath = p_strEdbPath;
            m_strSrcFilePath = p_strEdbPath;
            m_appVariables.m_strEdbPath = p_strEdbPath;


            // Creates the empty record table with the columns ProcessMail fills and the Select
            // calls query.
            MakeDataTable();

            // Must exist before Scan, because RaiseMailBoxEvent adds the YearWise folder list to
            // it.
            m_objMailBoxFolderList = new Dictionary<MailboxID, List<Folder>>();

            m_appVariables.m_intPageSize = p_edbPageSize;
            // The page header is taken as 40 bytes, so the body size is the page size minus 40:
            // 4096-byte pages give 4056, 8192-byte pages give 8152.
            m_appVariables.m_intHeaderSize = 40;
            m_appVariables.m_intPgBodySize = m_appVariables.m_intPageSize - m_appVariables.m_intHeaderSize;

            // Configures log4net from the application configuration file.
            XmlConfigurator.Configure();

            // A DBPath application setting, when present, replaces the value in m_appVariables.
            if (ConfigurationManager.AppSettings["DBPath"] != null)
                m_appVariables.DBPath = ConfigurationManager.AppSettings["DBPath"].ToString();


            // The helper receives m_appVariables after its paths and sizes have been set.
            m_appVariables.m_objHelper = new EdbHelper(m_appVariables);

            // The offset hashes are created last, after DBPath has been taken from configuration.
            m_masterMessageOffsetHash = new DBHash(m_appVariables, "EDBMESSAGEOFFSET");
            m_masterAttachmentOffsetHash = new DBHash(m_appVariables, "ATTACHMENTOFFSET");
        }

        /// <summary>
        /// constructor-2
        /// used when we want to read items provided FOLDER IDS
        /// </summary>
        /// <param name="p_objCreateParams"></param>
        /// <param name="p_edbPageSize"></param>
        /// <param name="p_strkey"></param>
        public EdbLog2003(TORTEZA.MailExaminerCommon.CreateParam p_objCreateParams,                            
                            int p_edbPageSize, string p_strkey)
        {
            if (string.IsNullOrEmpty(p_strkey))
                throw new System.ArgumentNullException(p_strkey);

            if ("{READER-ACCESS-KEY-PLACEHOLDER}" != p_strkey)
                throw new System.Exception();

            // Check if file sys params are provided
            if (null != p_objCreateParams.m_objFileObject)
            {            
                // Offsets and sizes of the source are taken from the file object only when one is
                // supplied; otherwise the values in m_appVariables stay as they were.
                this.AssignFileSysParams(p_objCreateParams);
            }


            m_ReaderGuid = System.Guid.NewGuid();

            m_appVariables.m_formatVersion = (int)FormatVersion.EXCHANGE2003;
            m_appVariables.m_ReaderGuid = m_ReaderGuid;
            // Assign Destination folder path
            m_appVariables.m_strDestFolderPath = p_objCreateParams.m_strDestinationPath;
            m_strDestFolderPath = p_objCreateParams.m_strDestinationPath;
            // Assign Edb file path
            m_strEdbPath = p_objCreateParams.m_strSourcePath;
            m_strSrcFilePath = p_objCreateParams.m_strSourcePath;

            m_masterMessageOffsetHash = new DBHash(m_appVariables, "EDBMESSAGEOFFSET");
            m_masterAttachmentOffsetHash = new DBHash(m_appVariables, "ATTACHMENTOFFSET");

            m_appVariables.m_strEdbPath = p_objCreateParams.m_strSourcePath;


            MakeDataTable();
            // The first extra file path, when given, becomes the STM path.
            if (p_objCreateParams.m_ExtraFilesPath != null && p_objCreateParams.m_ExtraFilesPath.Count > 0) 
                m_appVariables.strStmPath = p_objCreateParams.m_ExtraFilesPath[0] as String;

            m_appVariables.m_intPageSize = p_edbPageSize;
            m_appVariables.m_intHeaderSize = 40;
            m_appVariables.m_intPgBodySize = m_appVariables.m_intPageSize - m_appVariables.m_intHeaderSize;

            m_objMailBoxFolderList = new Dictionary<MailboxID, List<Folder>>();

            XmlConfigurator.Configure();

            if (ConfigurationManager.AppSettings["DBPath"] != null)
                m_appVariables.DBPath = ConfigurationManager.AppSettings["DBPath"].ToString();


            m_appVariables.m_objHelper = new EdbHelper(m_appVariables);
        }

        /// <summary>
        /// constructor-3        
        /// </summary>
        /// <param name="p_objDeSerialiseParams"></param>
        /// <param name="p_edbPageSize"></param>
        /// <param name="p_strkey"></param>
        public EdbLog2003(TORTEZA.MailExaminerCommon.DeSerialiseParams p_objDeSerialiseParams,
                            int p_edbPageSize, string p_strkey)
        {
            if (string.IsNullOrEmpty(p_strkey))
                throw new System.ArgumentNullException(p_strkey);

            if ("{READER-ACCESS-KEY-PLACEHOLDER}" != p_strkey)
                throw new System.Exception();

            
            // No reader GUID is generated here; it and the folder maps come from the file
            // DeSerialize reads.
            m_appVariables.m_formatVersion = (int)FormatVersion.EXCHANGE2003;            

            // These sizes go into the m_appVariables instance that a successful DeSerialize
            // replaces, after which the saved sizes apply.
            m_appVariables.m_intPageSize = p_edbPageSize;
            m_appVariables.m_intHeaderSize = 40;
            m_appVariables.m_intPgBodySize = m_appVariables.m_intPageSize - m_appVariables.m_intHeaderSize;

            XmlConfigurator.Configure();
            
            // The empty table and folder list are replaced when loading succeeds and stay empty
            // when it does not.
            MakeDataTable();
            // Initialize Mail Box Folder list
            m_objMailBoxFolderList = new Dictionary<MailboxID, List<Folder>>();

            #region Process deserialization
            
            // Loads the saved state; when the path is empty or the file is missing it returns
            // false and the empty structures above remain.
            DeSerialize(p_objDeSerialiseParams.m_strDeserialiseFilePath);

            // An existing destination directory from the parameters is used; otherwise mails go to
            // a fixed subfolder of the user's application data folder.
            if (!String.IsNullOrEmpty(p_objDeSerialiseParams.m_strDestinationPath) && 
                Directory.Exists(p_objDeSerialiseParams.m_strDestinationPath))                
                    m_appVariables.m_strDestFolderPath = p_objDeSerialiseParams.m_strDestinationPath;
            else            
                m_appVariables.m_strDestFolderPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\BRASATRO";

            m_strDestFolderPath = m_appVariables.m_strDestFolderPath;

            if (!String.IsNullOrEmpty(p_objDeSerialiseParams.m_strSourcePath))
                m_appVariables.m_strEdbPath = p_objDeSerialiseParams.m_strSourcePath;            

            // m_strSrcFilePath follows m_appVariables.m_strEdbPath, saved or overridden, while
            // m_strEdbPath keeps its initial empty value.
            m_strSrcFilePath = m_appVariables.m_strEdbPath;
            
            if (ConfigurationManager.AppSettings["DBPath"] != null)
                m_appVariables.DBPath = ConfigurationManager.AppSettings["DBPath"].ToString();


            // The helper is built again once the paths are final, replacing the one DeSerialize
            // created.
            m_appVariables.m_objHelper = new EdbHelper(m_appVariables);

            // The offset hashes that DeSerialize cleared are created again.
            m_masterMessageOffsetHash = new DBHash(m_appVariables, "EDBMESSAGEOFFSET");
            m_masterAttachmentOffsetHash = new DBHash(m_appVariables, "ATTACHMENTOFFSET");
            #endregion
        }

        #endregion

        #region private methods
        /// <summary>
        /// create table to hold record ids, their folders and record params
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MakeDataTable()
        {
            try
            {
                // Columns are RecordID, FolderID and ParentFolderID as strings plus RecordParam
                // holding the LogRecordParams object; ProcessMail adds values in this order and
                // the row filters use these names.
                m_objDataTable = new DataTable();
                // A DataTable needs a name to be written as XML, as SerializeDataSet does.
                m_objDataTable.TableName = "RecordData";

                DataColumn RecordID = new DataColumn("RecordID", System.Type.GetType("System.String"));
                m_objDataTable.Columns.Add(RecordID);
                DataColumn FolderID = new DataColumn("FolderID", System.Type.GetType("System.String"));
                m_objDataTable.Columns.Add(FolderID);
                DataColumn ParentFolderID = new DataColumn("ParentFolderID", System.Type.GetType("System.String"));
                m_objDataTable.Columns.Add(ParentFolderID);
                DataColumn RecordParam = new DataColumn("RecordParam", typeof(LogRecordParams));
                m_objDataTable.Columns.Add(RecordParam);
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace);
            }
        }

        /// <summary>
        /// escape quotes of a value used in a row filter expression
        /// </summary>
        /// <param name="p_strValue"></param>
        /// <returns></returns>
        private static string EscapeFilterValue(string p_strValue)
        {
            // Doubles each single quote so the value stays one string literal inside a
            // DataTable.Select expression: O'Brien becomes O''Brien. Null is returned as null and
            // concatenates as an empty literal.
            return p_strValue == null ? p_strValue : p_strValue.Replace("'", "''");
        }

        /// <summary>
        /// Raise item's events
        /// </summary>
        /// <param name="f_objItem"></param>
        /// <param name="p_objFolderID"></param>
        /// <param name="p_strMailID"></param>
        /// <param name="p_objGetParams"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RaiseItemEvent(GenericMessageItem f_objItem, FolderID p_objFolderID,
                                    String p_strMailID, GetParams p_objGetParams)
        {
            try
            {
                // declare generic message type to raise object
                // if mail item
                if (f_objItem.GetType().ToString().ToUpper() == "TORTEZA.SysMessagingItems.Mail".ToUpper())
                {
                    // Only exact Mail instances are handled; any other item type read from the
                    // record is dropped without an event.
                    Mail objMail = f_objItem as Mail;

                    if (objMail != null)
                    {
                        // The fallback id uses the requested folder, so a mail read through a year
                        // folder or the All folder carries that folder in its id, not its month
                        // folder.
                        if (objMail.m_objMail_ID == null)
                            objMail.m_objMail_ID = new MailID(this.m_ReaderGuid.ToString(), p_objFolderID.m_objMailboxId.m_strMailboxID, p_objFolderID.m_strFolderID, p_strMailID);

                        // A new GUID-named .eml path is assigned on each read, so reading the same
                        // record twice gives two different paths.
                        if (String.IsNullOrEmpty(objMail.m_strEMLFilePath))
                        {
                            Folder objFolder = null;
                            if (m_objFolderObjList.ContainsKey(p_objFolderID.m_strFolderID))
                            {
                                objFolder = m_objFolderObjList[p_objFolderID.m_strFolderID];
                            }
                            objMail.m_strEMLFilePath = m_strDestFolderPath + "\\" + System.Guid.NewGuid().ToString() + ".eml";
                            // The folder path is mailbox name plus folder path, for example
                            // YearWise\2005\March for a month folder or YearWise\All for the All
                            // folder.
                            objMail.m_strFolderPath = objFolder.m_strMailboxName + "\\" + objFolder.m_folderPath;
                        }
                    }
                    // Attachment ids are tied to the mail's folder and id so GetAttachment can
                    // find the mail's row from the attachment's generic id.
                    if (objMail.Attachments != null && objMail.Attachments.Count > 0)
                    {
                        foreach (Attachment objAttach in objMail.Attachments)
                        {
                            objAttach.Attachment_ID.m_objItemID.m_objFolderID = objMail.m_objMail_ID.m_objFolderID;
                            objAttach.Attachment_ID.m_objItemID.m_strGenericID = objMail.m_objMailID.m_strMailID;
                        }
                    }

                    // Same codepage rule as in GetMail: 0, and 65535 or above, become -1.
                    if (objMail != null && (objMail.InternetCodepage >= 65535 || objMail.InternetCodepage == 0))
                        objMail.InternetCodepage = -1;


                    CheckEncoding(objMail);

                    // Apply filters and raise events
                    if (m_appVariables.isStopEventRaised == false)
                    {
                        // Filtering and the MailFound event happen only while no stop is
                        // requested; a stopped run parses the record but raises nothing.
                        ApplyFilters(p_objGetParams, objMail);
                    }
                }
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace);
            }
        }

        /// <summary>
        /// check's encoding of mail item
        /// </summary>
        /// <param name="f_tempMail"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void CheckEncoding(Mail f_tempMail)
        {
            try
            {
                // Decoding a null HTML body throws, and like any other failure in this block it
                // leaves the codepage at -1.
                String strBodyContent = new System.Text.UTF8Encoding().GetString(f_tempMail.ByteArrHtmlBody);
                String strCharSetVal = EdbLogCommon.getCharSet(strBodyContent);

                System.Text.Encoding oCodePageEncoding = null;
                // GetEncoding throws for a codepage the platform does not support; the catch turns
                // that into -1, so the mail leaves here with either a codepage GetEncoding
                // accepted or -1.
                if (f_tempMail.InternetCodepage != -1)
                    oCodePageEncoding = System.Text.Encoding.GetEncoding(f_tempMail.InternetCodepage);

            }
            catch (Exception)
            {
                f_tempMail.InternetCodepage = -1;
            }
        }

        /// <summary>
        /// apply user filters to the mail and raise mail found event
        /// </summary>
        /// <param name="f_tempMail"></param>
        /// <param name="p_objGetParams"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ApplyFilters(GetParams p_objGetParams, Mail f_tempMail)
        {
            bool bApplyFilter = false;
            SysReader2CommanMethods objSysReader2CommanMethods = null;
            try
            {
                // With no GetParams or no ObjectFilter the mail is raised unfiltered in the outer
                // else branch.
                if (p_objGetParams != null && p_objGetParams.ObjectFilter != null)
                {
                    try
                    {
                        // Only an email filter is evaluated; any other filter falls to the inner
                        // else branch and the mail is raised as it is.
                        if (f_tempMail != null && p_objGetParams != null &&
                            p_objGetParams.ObjectFilter != null &&
                            p_objGetParams.ObjectFilter.bIsEmailFilter)
                        {
                            objSysReader2CommanMethods = new SysReader2CommanMethods();

                            // applyFilter reports through bApplyFilter whether the mail passed; it
                            // starts false, so if applyFilter leaves it unset the mail is not
                            // raised.
                            objSysReader2CommanMethods.applyFilter(ref bApplyFilter,
                                                            p_objGetParams,
                                                            (f_tempMail as Object),
                                                            MailItemType.EmailMailItem);
                            if (bApplyFilter == true)
                            {
                                // The stop flag is checked again right before raising.
                                if (m_evtMailFound != null && m_appVariables.isStopEventRaised == false)
                                    m_evtMailFound(f_tempMail);
                            }
                        }
                        else
                        {
                            if (m_evtMailFound != null && m_appVariables.isStopEventRaised == false)
                                m_evtMailFound(f_tempMail);
                        }
                    }
                    catch (Exception exp)
                    {
                        // A filter error drops the mail: it is logged and no event is raised.
                        ObjectHolder.m_objLogFile.Error(exp.Message + "[ApplyFilters]");
                        ObjectHolder.m_objLogFile.Error(exp.StackTrace.ToString());
                    }
                    finally
                    {
                        objSysReader2CommanMethods = null;
                    }
                }
                else
                {
                    if (m_evtMailFound != null && m_appVariables.isStopEventRaised == false)
                        m_evtMailFound(f_tempMail);
                }
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message + "[ApplyFilters]");
                ObjectHolder.m_objLogFile.Error(exp.StackTrace.ToString());
            }
        }

        /// <summary>
        /// assign file system offsets and sizes of the source file
        /// </summary>
        /// <param name="p_objCreateParam"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AssignFileSysParams(CreateParam p_objCreateParam)
        {
            EDBFile objEdbInput = null;
            try
            {
                // The file object must be an EDBFile; any other type throws an
                // InvalidCastException, which is logged and leaves the file system values unset.
                objEdbInput = (EDBFile)p_objCreateParam.m_objFileObject;

                m_appVariables.m_lngFileSize = objEdbInput.ActualSize;
                m_appVariables.m_lngOffsets = objEdbInput.Offsets;
                m_appVariables.m_lngSizes = objEdbInput.Sizes;

                // STM offsets and sizes are copied only when present, so a source without them
                // keeps the existing values.
                if (null != objEdbInput.STMOffsets)
                    m_appVariables.m_lngSTMOffsets = objEdbInput.STMOffsets;
                if (null != objEdbInput.STMSizes)
                    m_appVariables.m_lngSTMSizes = objEdbInput.STMSizes;
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace);
            }
        }

        /// <summary>
        /// get table object by table name
        /// </summary>
        /// <param name="p_objApplicationVariables"></param>
        /// <param name="p_strTableName"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private EdbTable GetTableObject(ApplicationVariables p_objApplicationVariables,
                                                        string p_strTableName)
        {
            int iObjInt = 0;
            EdbTable r_objTable = null;
            try
            {
                // Both maps must be non-empty, which holds only after the catalog has been read or
                // restored; otherwise null is returned without logging.
                if (p_objApplicationVariables != null &&
                    p_objApplicationVariables.m_hshTabNameMap != null &&
                    p_objApplicationVariables.m_hshTabNameMap.Count > 0 &&
                    p_objApplicationVariables.m_hshEDBTable != null &&
                    p_objApplicationVariables.m_hshEDBTable.Count > 0)
                {
                    // The name is mapped to a table id and the id to its EdbTable; an unknown name
                    // makes this throw, which is logged and gives null.
                    iObjInt = (int)p_objApplicationVariables.m_hshTabNameMap[p_strTableName];
                    r_objTable = p_objApplicationVariables.m_hshEDBTable[iObjInt] as EdbTable;
                }
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace);
            }

            return r_objTable;
        }

        /// <summary>
        /// process mail for year wise segregation
        /// </summary>
        /// <param name="p_objMail"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ProcessMail(Mail p_objMail, LogRecordParams p_objLogRecordParams)
        {
            Folder objParentFolder = null, objFolder = null;

            MailboxID objMailBoxID = null;
            Mailbox objMailbox = null;

            try
            {
                // The loop leaves the last registered mailbox in objMailBoxID and objMailbox;
                // after Scan the only one is YearWise.
                foreach (String strName in m_objMailBoxIDList.Keys)
                {
                    objMailBoxID = m_objMailBoxIDList[strName];
                    objMailbox = m_objMailBoxObjList[objMailBoxID];
                }

                // One mailbox per edb 
                List<Folder> lstFolders = m_objMailBoxFolderList[objMailBoxID];

                DateTime sentDate=p_objMail.SentOn;
                bool isFolderCreated = false;
                // Top-level folders are searched for one named after the sent year; the All folder
                // never matches because its name is not a year.
                foreach (Folder objfolder in lstFolders)
                {
                    // Example: a mail sent on 14 March 2005 looks for a folder named 2005 and,
                    // under it, a month folder named March in the current culture.
                    if (objfolder.m_strFolderName.Equals(p_objMail.SentOn.Year.ToString()))
                    {
                        objParentFolder = objfolder;
                        List<Folder> lstInnerFolders = null;
                        if (m_objInnerFolderlist.ContainsKey(objParentFolder.m_objFolderID.m_strFolderID))
                        {
                            lstInnerFolders = m_objInnerFolderlist[objParentFolder.m_objFolderID.m_strFolderID];
                        }

                        // Month folders are found by the current culture's month name, the same
                        // name used when they are created below.
                        objFolder = lstInnerFolders.Find(x => x.m_strFolderName.Equals(System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(p_objMail.SentOn.Month)));

                        // A missing month folder gets a fresh GUID id, its year as parent and the
                        // path year\month, and is registered by id, appended to the year's child
                        // list and announced through FolderFound.
                        if (objFolder == null)
                        {
                            objFolder = new Folder();

                            objFolder.m_objFolderID = new FolderID();
                            objFolder.m_objFolderID.m_strFolderID = System.Guid.NewGuid().ToString();
                            objFolder.m_objFolderID.m_objMailboxId = objMailBoxID;
                            objFolder.m_parentFolderID = objParentFolder.m_objFolderID.m_strFolderID;
                            objFolder.m_strFolderName = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(p_objMail.SentOn.Month);
                            objFolder.m_folderPath = p_objMail.SentOn.Year.ToString()+"\\"+System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(p_objMail.SentOn.Month);
                            objFolder.m_strMailboxName = objMailbox.m_strMailboxName;
                            objFolder.m_FolderType = FolderType.OrdinaryFolder;                            
                            
                            m_objFolderObjList.Add(objFolder.m_objFolderID.m_strFolderID, objFolder);

                            lstInnerFolders.Add(objFolder);

                            m_objInnerFolderlist[objParentFolder.m_objFolderID.m_strFolderID] = lstInnerFolders;
                            if (m_evtFolderFound != null)
                                m_evtFolderFound(objFolder);
                        }
                        // Found or created, the month folder is now set, and the search stops at
                        // the first matching year.
                        isFolderCreated = true;
                        break;
                    }
                }
                // No folder for this year exists yet: create the year folder, add it to the
                // mailbox's top-level list, register an empty child list, announce it, then create
                // its month folder the same way.
                if (isFolderCreated==false)
                {
                    objParentFolder = new Folder();

                    objParentFolder.m_objFolderID = new FolderID();
                    objParentFolder.m_objFolderID.m_strFolderID = System.Guid.NewGuid().ToString();
                    objParentFolder.m_objFolderID.m_objMailboxId = objMailBoxID;
                    objParentFolder.m_strFolderName = p_objMail.SentOn.Year.ToString();
                    objParentFolder.m_folderPath = p_objMail.SentOn.Year.ToString();
                    objParentFolder.m_strMailboxName = objMailbox.m_strMailboxName;
                    objParentFolder.m_FolderType = FolderType.OrdinaryFolder;

                    if (!lstFolders.Contains(objParentFolder))
                        lstFolders.Add(objParentFolder);

                    m_objFolderObjList.Add(objParentFolder.m_objFolderID.m_strFolderID, objParentFolder);

                    // The empty child list gives the month lookup below a list to search and add
                    // to.
                    if (!m_objInnerFolderlist.ContainsKey(objParentFolder.m_objFolderID.m_strFolderID))
                        m_objInnerFolderlist.Add(objParentFolder.m_objFolderID.m_strFolderID, new List<Folder>());
                    
                    if (m_evtFolderFound != null)
                        m_evtFolderFound(objParentFolder);

                    List<Folder> lstInnerFolders = null;
                    if (m_objInnerFolderlist.ContainsKey(objParentFolder.m_objFolderID.m_strFolderID))
                    {
                        lstInnerFolders = m_objInnerFolderlist[objParentFolder.m_objFolderID.m_strFolderID];
                    }
                    
                    objFolder = lstInnerFolders.Find(x => x.m_strFolderName.Equals(System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(p_objMail.SentOn.Month)));

                    if (objFolder == null)
                    {
                        objFolder = new Folder();

                        objFolder.m_objFolderID = new FolderID();
                        objFolder.m_objFolderID.m_strFolderID = System.Guid.NewGuid().ToString();
                        objFolder.m_objFolderID.m_objMailboxId = objMailBoxID;
                        objFolder.m_parentFolderID = objParentFolder.m_objFolderID.m_strFolderID;
                        objFolder.m_strFolderName = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(p_objMail.SentOn.Month);
                        objFolder.m_folderPath = p_objMail.SentOn.Year.ToString() + "\\" + System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(p_objMail.SentOn.Month);
                        objFolder.m_strMailboxName = objMailbox.m_strMailboxName;
                        objFolder.m_FolderType = FolderType.OrdinaryFolder;

                        m_objFolderObjList.Add(objFolder.m_objFolderID.m_strFolderID, objFolder);

                        lstInnerFolders.Add(objFolder);

                        m_objInnerFolderlist[objParentFolder.m_objFolderID.m_strFolderID] = lstInnerFolders;
                        if (m_evtFolderFound != null)
                            m_evtFolderFound(objFolder);
                    }                    
                    // Stores the list back under the mailbox id; it is the same list object
                    // already held there.
                    m_objMailBoxFolderList[objMailBoxID] = lstFolders;
                }
                
                // A mail without an id gets a new GUID in its month folder; that id becomes the
                // row's RecordID, the handle GetMail looks up.
                if (p_objMail.m_objMailID == null)
                    p_objMail.m_objMailID = new MailID(this.m_ReaderGuid.ToString(), objMailBoxID.m_strMailboxID, objFolder.m_objFolderID.m_strFolderID, System.Guid.NewGuid().ToString());

                // Each attachment is stamped with the month folder and the mail id, which
                // GetAttachment later uses to find this row.
                if (p_objMail.AttachmentCount > 0)
                {
                    foreach (Attachment objAttach in p_objMail.Attachments)
                    {
                        objAttach.Attachment_ID.m_objItemID.m_objFolderID = objFolder.m_objFolderID;
                        objAttach.Attachment_ID.m_objItemID.m_strGenericID = p_objMail.m_objMailID.m_strMailID;
                    }
                }
                // One row per mail: mail id, month folder id, year folder id as parent, and the
                // parameters needed to reread the bytes. GetFolderItems selects on the two folder
                // columns, GetMail and GetAttachment on the id.
                m_objDataTable.Rows.Add(p_objMail.m_objMailID.m_strMailID, objFolder.m_objFolderID.m_strFolderID, objFolder.m_parentFolderID,
                                                                                p_objLogRecordParams);

            }
            catch (Exception exp)
            {
                // Any failure, such as no registered mailbox, is logged and the mail gets no row,
                // so later reads cannot reach it.
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace);
            }
        }

        /// <summary>
        /// Process edb-log file
        /// </summary>
        /// <param name="p_strEdbLogFilePath"></param>
        /// <param name="p_RecordMarker"></param>
        /// <param name="p_objTable"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ProcessLogFile(string p_strEdbLogFilePath, Byte[] p_RecordMarker, EdbTable p_objTable, double p_iPerce)
        {
            List<int> containerOffList = null;
            double iStartOffSet = 0; //  to mark start position while searching edb

            try
            {
                // search record marker from given file
                GetRecordMarkerOffsetList(p_strEdbLogFilePath, p_RecordMarker,
                                            out containerOffList, iStartOffSet);

                // A file that could not be read leaves the list null and is skipped, but still
                // counts toward the progress below.
                if (containerOffList != null)
                    ValidateNReadRecordMarkers(p_strEdbLogFilePath, containerOffList, p_objTable, p_RecordMarker, p_iPerce);

                // Progress advances by this file's share whether or not records were found, and
                // the value reported is truncated to an integer.
                m_iPerc = m_iPerc + p_iPerce;
                if (m_evtUpdatePercentage != null)
                    m_evtUpdatePercentage((int)m_iPerc);
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Info(exp.Message);
                ObjectHolder.m_objLogFile.Info(exp.StackTrace);
            }
        }

        /// <summary>
        /// Get offset list from given file
        /// </summary>
        /// <param name="p_strFileName"></param>
        /// <param name="p_SearchPattern"></param>
        /// <param name="p_Positions"></param>
        /// <param name="p_iPerc"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GetRecordMarkerOffsetList(string p_strFileName,
                                                Byte[] p_SearchPattern,
                                                out List<int> p_Positions,
                                                double p_iPerc)
        {
            p_Positions = null;
            byte[] bytes = null;
            try
            {
                // The whole log file is read into memory at once and searched there for the
                // marker.
                bytes = File.ReadAllBytes(p_strFileName);

                // Locate receives the stop flag's value as it stands at the moment of this call.
                if (bytes != null)
                    p_Positions = EdbLogCommon.Locate(bytes, p_SearchPattern,m_appVariables.isStopEventRaised);                    
            }
            catch (Exception exp)
            {
                // Read or search errors are logged at Info level and leave the list null.
                ObjectHolder.m_objLogFile.Info(exp.Message);
                ObjectHolder.m_objLogFile.Info(exp.StackTrace);
            }
        }

        /// <summary>
        /// Search the pattern from the bytes and return start position of each match
        /// </summary>
        /// <param name="pattern"></param>
        /// <param name="bytes"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private List<int> SearchBytePattern(byte[] pattern, byte[] bytes)
        {
            List<int> positions = new List<int>();
            int patternLength = pattern.Length;
            int totalLength = bytes.Length;
            // An empty pattern throws here, since it has no first byte.
            byte firstMatchByte = pattern[0];

            for (int i = 0; i < totalLength; i++)
            {
                // A candidate is compared only where the whole pattern still fits, so a comparison
                // never runs past the end of the buffer.
                if (firstMatchByte == bytes[i] && totalLength - i >= patternLength)
                {
                    byte[] match = new byte[patternLength];
                    Array.Copy(bytes, i, match, 0, patternLength);
                    if (match.SequenceEqual(pattern))
                    {
                        positions.Add(i);
                        // After a match the scan jumps past it, so matches never overlap: pattern
                        // AA AA in AA AA AA yields position 0 only.
                        i += patternLength - 1;
                    }
                }
            }

            return positions;
        }

        /// <summary>
        /// validate each record marker position and read the record found there
        /// </summary>
        /// <param name="p_strFileName"></param>
        /// <param name="p_Positions"></param>
        /// <param name="p_objTable"></param>
        /// <param name="p_objMSGRecordMarker"></param>
        /// <param name="p_iPerc"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]        
        private void ValidateNReadRecordMarkers(string p_strFileName, List<int> p_Positions,
                                                EdbTable p_objTable, Byte[] p_objMSGRecordMarker, double p_iPerc)
        {
            int offset = 0;

            // offset of the record header before the record marker
            int iHeaderOffset = 0;

            // read position count of record amrker
            byte[] lInt1Bytes = null;

            // read package type
            byte[] int1TypeBytes = null;

            // hold segment bytes
            byte[] int1SegmentBytes = null;

            // read 
            byte[] data = null;

            // hold int1type
            byte[] typeOfInt1 = null;

            // temp byte value to hold 
            byte[] tempByteVal = null;

            // hold byte datasize to convert into integer
            short intDataSize = 0;

            // convert short to integer
            int intIntType = 0;

            // intSegType converts short byte to integer
            int intSegType = 0;

            // hold startAt offset for record
            int intStartAtOffset = 0;

            // holds segment val
            byte segment = 0x7F;

            // holds messageitem object for master table
            GenericMessageItem objFolderItem = null;

            // record key
            Byte[] g_objGUID = null;

            // page number bytes
            Byte[] g_objScriptType = null;

            // Each marker position is tried in turn; positions that fail a check or throw are
            // skipped without ending the loop.
            int intRecordCount = 0;
            try
            {
                for (intRecordCount = 0; intRecordCount < p_Positions.Count; intRecordCount++)
                {
                    try
                    {
                        // A stop request ends the loop before the next marker.
                        if (m_appVariables.isStopEventRaised == true)
                        {
                            break;// stop scanning
                        }

                        offset = p_Positions[intRecordCount];
                        // The record header starts 32 bytes before the marker: a 4-byte page
                        // number followed by an 8-byte record key.
                        iHeaderOffset = offset - 32;

                        // page number
                        g_objScriptType = EdbLogCommon.readData(p_strFileName, iHeaderOffset, 4);
                        iHeaderOffset += 4;

                        // record key
                        g_objGUID = EdbLogCommon.readData(p_strFileName, iHeaderOffset, 8);

                        // skip record marker
                        offset += 8;

                        // read record position count
                        lInt1Bytes = EdbLogCommon.readData(p_strFileName, offset, 2);
                        // Past the 8 marker bytes come three 2-byte fields: a position count, an
                        // int type, and a segment value that gives the payload size.
                        offset += 2;
                        // int 1 type
                        int1TypeBytes = EdbLogCommon.readData(p_strFileName, offset, 2);
                        offset += 2;
                        // segment
                        int1SegmentBytes = EdbLogCommon.readData(p_strFileName, offset, 2);
                        offset += 2;

                        // The payload size must be above 0 and below 5242880 bytes, that is 5 MiB;
                        // any other value is treated as a false match.
                        intDataSize = EdbLogCommon.ConvertHexToDecimalVal(int1SegmentBytes);

                        if (intDataSize <= 0 || intDataSize >= 5242880)//5mb
                        {
                            continue;
                        }

                        // The count and type values are added to get the length of the block read
                        // next, whose first byte must equal 0x7F.
                        intIntType = EdbLogCommon.ConvertHexToDecimalVal(lInt1Bytes);
                        intSegType = EdbLogCommon.ConvertHexToDecimalVal(int1TypeBytes);

                        data = EdbLogCommon.readData(p_strFileName, offset, intIntType + intSegType);
                        // Example: a marker at 1000 puts the header at 968, the three fields at
                        // 1008 to 1013 and this block at 1014; with count 3 and type 2 the block
                        // is 5 bytes, so the payload starts at 1019.
                        offset += intIntType + intSegType;

                        if (data != null && !data[0].Equals(segment))
                            continue;

                        // start at position 
                        intStartAtOffset = offset;

                        // The byte at the payload start must be below 0x7F, a further check
                        // against false matches.
                        typeOfInt1 = EdbLogCommon.readData(p_strFileName, offset, 1);
                        offset++;// only 1 byte per read hence offset is incremented only once

                        if (typeOfInt1[0] >= segment)
                            continue;

                        // read page no
                        tempByteVal = EdbLogCommon.readData(p_strFileName, offset, 1);
                        offset++;//only 1 byte per read
                        // The byte after it must be 0x7F or above; only then is the payload of
                        // intDataSize bytes read from the start offset.
                        if (tempByteVal[0] < segment)
                            continue;

                        // read record payload bytes
                        data = EdbLogCommon.readData(p_strFileName, intStartAtOffset, intDataSize);

                        MemoryStream ms = new MemoryStream(data);
                        BinaryReader br = new BinaryReader(ms);

                        // The parameters record where the payload lies so GetItemFromRecordParams
                        // can reread exactly these bytes; the scattered data search begins right
                        // after the payload, at 1019 plus the size in the example above.
                        LogRecordParams objParam = new LogRecordParams();
                        objParam.FilePath = p_strFileName;
                        objParam.RecordStartPosition = intStartAtOffset;
                        objParam.RecordSize=intDataSize;
                        objParam.EdbPageNo = g_objScriptType;
                        objParam.ScatteredDataKey = g_objGUID;
                        objParam.MSGRecordMarker = p_objMSGRecordMarker;
                        objParam.ScatteredDataSearchStartPostion = intStartAtOffset + intDataSize;

                        // The record is parsed here once to decide whether it is a mail and to
                        // file it; only objParam is kept in the record table, not the parsed
                        // object.
                        objFolderItem = p_objTable.GetLogRecord(br, objParam);

                        if (objFolderItem != null)
                        {
                            ProcessItemEvent(objFolderItem, objParam);
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Info(exp.Message);
                ObjectHolder.m_objLogFile.Info(exp.StackTrace);
            }
        }

        /// <summary>
        /// raise event based on item type
        /// </summary>
        /// <param name="p_objItem"></param>
        /// <param name="p_objLogRecordParams"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ProcessItemEvent(GenericMessageItem p_objItem, LogRecordParams p_objLogRecordParams)
        {
            try
            {
                // declare generic message type to raise object
                // if mail item
                if (p_objItem.GetType().ToString().ToUpper() == "TORTEZA.SysMessagingItems.Mail".ToUpper())
                {
                    // Only exact Mail items are filed; other item types found in the log get no
                    // row and no folder.
                    Mail objMail = p_objItem as Mail;

                    if (objMail != null)
                    {
                        ProcessMail(objMail, p_objLogRecordParams);
                    }
                }

            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace);
            }
        }

        /// <summary>
        /// read msysobjects of the file
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReadMsysObjectsRecord()
        {
            try
            {
                EdbTable objMsysTable = new EdbTable(m_appVariables);

                // Reads MSysObjects from root page 24 with ReadTable(true), using the same
                // m_appVariables that GetTableObject searches afterwards.
                objMsysTable.m_strTableName = "MSysObjects";
                objMsysTable.m_i32RootPgNo = 24;

                objMsysTable.ReadTable(true);
            }
            catch (Exception exp)
            {
                // A failure is only logged; if the table maps stay empty, Scan then finds no Msg
                // table and returns false.
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace);
            }
        }

        #endregion
   }
}
