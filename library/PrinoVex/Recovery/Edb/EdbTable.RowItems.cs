/*
 * Turns one decoded database row into the matching recovery object and fills it from the row's
 * columns. CreatePublicObject first builds a switch key from the table name, rewriting it for the
 * Folder, Body-, Message_, Attachment_ and ExtendedPropertyNameMapping_ prefixes, and then
 * branches on that key. Message rows are keyed by an item ID and written to the message, alternate
 * or per-type maps, partly under lock_hshMessageMap. Attachment rows go to m_hshAttachmentMap
 * under lock_hshAttachmentMap, and folder-based rows add themselves through AddItemToGlobalHash.
 * The format version and page size held in m_appVariables decide which field setter reads each
 * row.
 */
using TORTEZA;
using System;
using System.Collections;
using System.Collections.Generic;
using TORTEZA.SysMessagingItems;

 
namespace PrinoVex.Recovery.Edb
{
    internal partial class EdbTable
    {

#region Application Logic

        /// <summary>
        /// Turns one decoded row into a recovered item. The table name picks the family. For
        /// message rows the message class picks the item type, and for folder-based rows the
        /// folder's container class does. The row's columns arrive in p_dictColVal as lists. Only
        /// element [0] of each list is ever read. An empty list throws, and the catch at the end
        /// then ends the row with only a log entry. NoInlining keeps this method as its own stack
        /// frame, so it shows by name in the stack traces logged below.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        bool CreatePublicObject(ref EdbTable p_objTable, ref Dictionary<string, ArrayList> p_dictColVal,
                                        ref string p_strType, EdbEngine.EdbMessageOffset p_edbMessageOffset)
        {
            // No path shown ever sets this to true, so callers get false whether or not an item
            // was stored.
            bool isCreated = false;


            // There is one local per item kind, and each switch case fills only the ones it needs.
            // None of them is read after the switch. An object outlives this call only if its case
            // writes it to a shared map or it registers itself through an AddItemToGlobalHash
            // call.
            EdbMailbox edbMailbox = null;
            // Assigned only in the Folders case. This method does not store the folder anywhere
            // itself, so it is kept only if EdbFolder.SetFields keeps it.
            EdbFolder edbFolder = null;
            // Used by the ExtendedPropertyNameMapping case and by the folder-based default case.
            // There each message adds itself through AddItemToGlobalHash or
            // AddItemToGlobalHash_2013, rather than through the ID maps of the message path.
            EdbMessage edbMessage = null;
            // Shared by all seven attachment cases. The field setters hand their result back
            // through objEA, not through this object, and objEA is what the attachment map
            // receives.
            EdbAttachment edbAttachment = null;
            // Contact items come either from the message path, keyed by the N67b0 item ID, or from
            // IPF.Contact folders on formats other than 2013, where the contact adds itself to the
            // global hash.
            EdbContact edbContact = null;
            // Calendar items are reached through four exact class labels, through the .Appointment
            // and .Meeting substrings, or through an IPF.Appointment folder.
            EdbCalendar edbCalendar = null;
            // The type name EdbJounal is used as spelled. Journals are reached by the IPM.Journal
            // label, by the .Journal or .Activity substrings, or by an IPF.Journal folder.
            EdbJounal edbJournal = null;
            // Note items are reached by the IPM.StickyNote label, by the .StickyNote substring, or
            // by an IPF.StickyNote folder.
            EdbNote edbNote = null;
            // Task items are reached by the IPM.Task label, by the .Task substring, or by an
            // IPF.Task folder.
            EdbTask edbTask = null;
            // This is the attachment value that goes into m_hshAttachmentMap. Every attachment
            // case creates one with new, and the setter's out parameter then replaces it before
            // anything is stored.
            TORTEZA.SysMessagingItems.Attachment objEA = null;
            // The mail worker for the message path. It is built for the exact class IPM.Note, for
            // any class containing .Note, and for any class that no other test matched.
            EmailItemWorker objEmailItem = null;
            // Holds the key under which the built item is stored. It stays empty for rows that
            // never reach getItemID or an ID column, such as Mailbox, Folders, mapping and
            // folder-based rows.
            string itemID = "";
            string strPstFolderName = ""; 
            // Holds the mailbox key on 2013-format files and stays empty on other formats. Whether
            // it is empty decides if a Message_ table is rerouted. It is passed to every 2013
            // setter, and to getItemID on every format.
            string strExchangeVersion = "";


            // Everything up to the end of the switch runs inside this single try. An exception at
            // any step, from a missing list element to a failed cast, abandons the rest of the
            // row, and anything already written to a shared map stays there.
            try
            {
                // The stop request is checked only once, on entry. A row already past this point
                // is processed to the end.
                if (m_appVariables.isStopEventRaised)
                    return false;

                // In 2013-format files the mailbox key is the part of this table's own name after
                // the first underscore. For example, "Message_101" gives "101". With no
                // underscore, IndexOf returns -1, so the whole name is used. This reads
                // m_strTableName of this instance, not of p_objTable.
                if (m_appVariables.m_formatVersion == (int)EdbEngine.FormatVersion.EXCHANGE2013)
                    strExchangeVersion = m_strTableName.Substring(m_strTableName.IndexOf('_') + 1);
                 
            

                // By default the table name itself is the switch key below. That is how tables
                // named "Mailbox", "1-A", "1-24", "1-78271C" and "1-271A" reach their cases. Any
                // name matched by none of them falls to the folder-based default case.
                string edbTableType = p_objTable.m_strTableName;

                // The prefix tests form one else-if chain, so only the first matching prefix
                // applies. Every table starting with "Folder" is handled as a folder row.
                if (p_objTable.m_strTableName.StartsWith("Folder"))
                {
                    // Any table whose name begins with Folder goes to the Folders case, whatever
                    // follows the prefix, and the folder-based default case is never used for it.
                    edbTableType = "Folders";
                }
                else if (p_objTable.m_strTableName.StartsWith("Body-"))
                {
                    // Body- rows are split by the value in L3705. "1" is an attachment only when
                    // the page size is 32768. "5" and "6" are attachments at any page size.
                    // Anything else, including "1" at other page sizes or a missing column, is
                    // read as a message.
                    if (p_dictColVal.ContainsKey("L3705"))
                    {

                        // Two log lines are written. The first only records that the column
                        // exists, and the second records the raw value before it is classified.
                        EdbEngine.ObjectHolder.m_objLogFile.Info("L3705 present");
                        // The whole list is taken, but as everywhere in this method only its first
                        // element is read.
                        ArrayList alAttType = p_dictColVal["L3705"];

                        // The value is read here before the null checks below. An empty list
                        // therefore throws at this point, and the outer catch drops the row. A
                        // null element is simply logged as an empty string by the concatenation.
                        EdbEngine.ObjectHolder.m_objLogFile.Info("L3705 Value " + alAttType[0]);
                        // The comparison goes through ToString, so a stored number 1 and a stored
                        // string "1" both match. Example: L3705 = 1 with a page size of 8192 fails
                        // the first test, matches neither 5 nor 6, and the row becomes Msg.
                        if (alAttType[0] != null && alAttType[0].ToString() == "1" && m_appVariables.m_intPageSize == 32768)
                            edbTableType = "2k10_Attach";
                        else if (alAttType[0] != null && alAttType[0].ToString() == "5")
                            edbTableType = "2k10_Attach_Embedded";
                        else if (alAttType[0] != null && alAttType[0].ToString() == "6")
                            edbTableType = "2k10_OLEAttach"; // OLE IP attachment
                        else
                            edbTableType = "Msg";


                    }
                    else
                    {
                        // Body- rows without an L3705 column are always read as messages, whatever
                        // the page size.
                        edbTableType = "Msg";;
                    }
                }
                else if (p_objTable.m_strTableName.StartsWith("Message_"))
                {
                    // Message_ tables only change key when a mailbox key was taken from the table
                    // name, which happens only for the 2013 format. Otherwise the full table name
                    // stays the key and the row goes to the folder-based default case.
                    if (!string.IsNullOrEmpty(strExchangeVersion))
                    { 

                        // The lookup key is the part of the table name after its first underscore,
                        // so for Message_101 it is 101. If the lookup gives nothing that is an
                        // EdbMailbox, the as cast leaves objMailBox null and the row takes the Msg
                        // path.
                        EdbMailbox objMailBox = m_appVariables.hshMailbox[strExchangeVersion] as EdbMailbox;
                        // When the mailbox is in view-table population, the key stays the full
                        // table name, which matches no case label. The row then goes to the
                        // folder-based default case instead of the message path.
                        if (objMailBox != null && objMailBox.m_isViewTablePopulation)
                        {
                            // This reassigns the value the key already had before the prefix
                            // tests. No new key is computed, so the row ends up in the default
                            // case.
                            edbTableType = p_objTable.m_strTableName;
                        }
                        else
                            edbTableType = "Msg";

                    }
                }
                else if (p_objTable.m_strTableName.StartsWith("Attachment_"))
                {
                    // Attachment_ rows default to the attachment case. When the row carries the
                    // embedded-message flag, it is read as a message instead.
                    edbTableType = "1-23";

                    // The row stays on the attachment case if the IsEmbeddedMessage column is
                    // missing, if its list or first element is null, or if the value reads as
                    // anything other than true in any letter case.
                    if (p_dictColVal.ContainsKey("IsEmbeddedMessage"))
                    {
                        ArrayList alMessageData = p_dictColVal["IsEmbeddedMessage"];

                        // The flag is compared after ToUpper, so "True", "TRUE" and "true" all
                        // send the row to the message path.
                        if (alMessageData != null && alMessageData[0] != null && alMessageData[0].ToString().ToUpper() == "TRUE")
                        {
                            // An embedded message stored in an attachment table is then handled
                            // like any other message row, including the class lookup and the
                            // ID-based storage in the Msg case.
                            edbTableType = "Msg";
                        }
                    }
                }
                else if (p_objTable.m_strTableName.StartsWith("ExtendedPropertyNameMapping_"))
                {
                    // All mapping tables share one key, whatever their suffix. On 2013 files the
                    // suffix still reaches the handler as the mailbox key in strExchangeVersion.
                    edbTableType = "ExtendedPropertyNameMapping";
                }

                // The switch matches whole strings, ordinal and case-sensitive. For example, a
                // table named mailbox in lower case matches no label and falls to the folder-based
                // default case.
                switch (edbTableType)
                {
                    // Mailbox rows fill a new EdbMailbox from the row. This method keeps it only
                    // in a local variable, so the mailbox is kept only if SetFields registers it.
                    case "Mailbox":
                        {
                                EdbMailbox edbMailbox1 = new EdbMailbox(m_appVariables);

                                // The row is passed by ref, with no mailbox key, format version or
                                // page size. Any format handling therefore has to happen inside
                                // SetFields.
                                edbMailbox1.SetFields(ref p_dictColVal);

                                edbMailbox = edbMailbox1;
                            break;
                        }
                    case "Folders":
                        {
                                 // The folder receives the mailbox key, which is empty outside
                                 // 2013 files. The constructor's first argument is false on this
                                 // path.
                                 EdbFolder edbFolder1 = new EdbFolder(false, m_appVariables);
                                 edbFolder1.SetFields(ref p_dictColVal, strExchangeVersion);

                                 edbFolder = edbFolder1;
                            
                            break;
                        }

                    // Message path. The class string in p_strType is resolved first, then the item
                    // type is chosen by exact match and, failing that, by substring.
                    case "Msg":
                        {

                            // This logs the class passed in by the caller. On 2013 files the
                            // switch below may end up using a different class read from the row.
                            EdbEngine.ObjectHolder.m_objLogFile.Info("Inner key : " + p_strType);

                            // Only the 2013 format rereads the class from the row. For other
                            // formats p_strType stays exactly as the caller passed it.
                            if (m_appVariables.m_formatVersion == (int)EdbEngine.FormatVersion.EXCHANGE2013)
                            {

                                 // A row that has a MessageClass column but a null list or a null
                                 // value keeps the caller's class. A row without the column is
                                 // reset to IPM.Note instead.
                                 if (p_dictColVal.ContainsKey("MessageClass"))
                                {
                                    ArrayList alClass = (ArrayList)p_dictColVal["MessageClass"]; 
                                     // If the column's list is empty, reading alClass[0] throws
                                     // and the outer catch ends the row.
                                     if(alClass!=null && alClass[0]!=null)
                                     {
                                        // p_strType is a ref parameter, so the class read from the
                                        // row also replaces the value in the caller's own
                                        // variable.
                                        p_strType = alClass[0].ToString();
                                        // Stored classes can end in NUL padding. Trimming turns
                                        // "IPM.Note\0\0" into "IPM.Note" so the exact case labels
                                        // below can match.
                                        p_strType = p_strType.TrimEnd('\0');
                                     }
                                } 
                                else
                                {
                                    // Without a MessageClass column the class defaults to
                                    // IPM.Note. It is replaced only when a PropertyBlob value is
                                    // present and non-null.
                                    p_strType = "IPM.Note";

                                    // Without a PropertyBlob column the class stays IPM.Note and
                                    // the row is treated as mail.
                                    if (p_dictColVal.ContainsKey("PropertyBlob"))
                                    {
                                        // The list is taken without a null check. A null list, or
                                        // an empty one, throws on alClass[0] and the row ends in
                                        // the outer catch.
                                        ArrayList alClass = (ArrayList)p_dictColVal["PropertyBlob"];  
                                        // btIn stays null unless the blob arrives as a byte array
                                        // or as a string the helper can convert.
                                        byte[] btIn =null;
                                        
                                        // A null blob element leaves btIn null. GetProperties_2013
                                        // is then skipped and the IPM.Note default stands.
                                        if (alClass[0] != null)
                                        {
                                            // The blob can arrive either as a byte array, whose
                                            // ToString is "System.Byte[]", or as a hex string that
                                            // must be converted first.
                                            if (alClass[0].ToString().ToUpper() == "SYSTEM.BYTE[]")
                                                btIn = (byte[])alClass[0];
                                            else
                                            btIn = m_appVariables.m_objHelper.HexStringToByteArray(alClass[0].ToString());

                                        // If HexStringToByteArray returns null, the call below is
                                        // skipped and the class stays IPM.Note.
                                        if (btIn != null)
                                        {
                                            // The class is returned through an out parameter, so
                                            // this call always overwrites the IPM.Note default set
                                            // above.
                                            GetProperties_2013(btIn, strExchangeVersion, out p_strType);
                                        }
                                               
                                    }
                                    }

                                }
                            }


                                // Exact labels are matched case-sensitively. Any other class goes
                                // to the default case, which tests substrings in a fixed order.
                                switch (p_strType)
                                {
                                    // Only the exact class IPM.Note matches this label. Classes
                                    // such as IPM.Note.SMIME reach the same mail handling through
                                    // the .Note substring test in the default case.
                                    case "IPM.Note":
                                        {

                                            // Mail item. The sender and subject from m_objParam
                                            // are set first, so that the field setters below can
                                            // replace them from the row.
                                            objEmailItem = new EmailItemWorker(m_appVariables);
                                            // Each row gets a fresh Mail object. The parameter
                                            // values below and the field setters both write into
                                            // this same instance.
                                            objEmailItem.m_oMail = new Mail();
                                            // The caller's message offset is kept on the item,
                                            // alongside the fields read from the row.
                                            objEmailItem.m_edbMessageOffset = p_edbMessageOffset;
                                            // Without m_objParam, sender and subject keep whatever
                                            // new Mail gives them until the row's columns are
                                            // read.
                                            if (m_objParam != null)
                                            {
                                                // Replace is called directly on strSubject, so the
                                                // subject must not be null. A null subject throws,
                                                // and the outer catch ends the row before its ID is
                                                // read.
                                                objEmailItem.m_oMail.SenderEmailAddress = m_objParam.strFrom;
                                                // NUL characters in the subject become spaces, not
                                                // removals. Each NUL keeps its place, for example
                                                // "Re:\0Hi" becomes "Re: Hi".
                                                objEmailItem.m_oMail.Subject = m_objParam.strSubject.Replace('\0', ' ');
                                            }

                                            itemID = string.Empty;
                                            // An item whose ID is empty is built but stored
                                            // nowhere. It is dropped when the method returns.
                                            itemID = getItemID(ref p_dictColVal, "N67b0", strExchangeVersion);

                                            // getItemID reads the N67b0 column and is passed the
                                            // mailbox key. The field setters run only after an ID
                                            // is found, so a row without an ID never reaches them.
                                            if (!string.IsNullOrEmpty(itemID))
                                            {
                                                // The same ID is written on the item and then used
                                                // as the map key below, so a stored entry and its
                                                // key always agree.
                                                objEmailItem.m_messageID = itemID;

                                                // 2013 rows also need the mailbox key, both on the
                                                // item and as an argument. Older formats share one
                                                // setter regardless of page size.
                                                if (m_appVariables.m_formatVersion != (int)EdbEngine.FormatVersion.EXCHANGE2013)
                                                    objEmailItem.SetMessageTableFields(ref p_dictColVal, ref p_objTable.m_strTableName, out strPstFolderName, ref objEmailItem.m_oMail);
                                                else
                                                {
                                                    objEmailItem.strMailBoxID = strExchangeVersion;
                                                    objEmailItem.SetMessageTableFields_2013(ref p_dictColVal, ref p_objTable.m_strTableName, out strPstFolderName, ref objEmailItem.m_oMail, strExchangeVersion);
                                                }

                                                // The message maps are shared, so both the lookup
                                                // and the write run under lock_hshMessageMap. If the
                                                // ID is already known in m_hshMessageMap, the entry
                                                // there is replaced. Otherwise the item goes to
                                                // m_hshAlternateMap. A failure while storing is
                                                // ignored, and the item is simply not kept.
                                                lock ((m_appVariables.lock_hshMessageMap))
                                                {
                                                    // The try sits inside the lock, so an error from
                                                    // either map write is swallowed here. It never
                                                    // reaches the outer catch, and nothing is logged for
                                                    // it.
                                                    try
                                                    {
                                                        if (!string.IsNullOrEmpty(itemID))
                                                        {
                                                            // Example: an ID already present in m_hshMessageMap
                                                            // is overwritten there with this item. An unseen ID
                                                            // lands in m_hshAlternateMap, where a later row with
                                                            // the same ID replaces it.
                                                            if (m_appVariables.m_hshMessageMap.ContainsKey(itemID))
                                                                m_appVariables.m_hshMessageMap[itemID] = objEmailItem;
                                                            else
                                                                m_appVariables.m_hshAlternateMap[itemID] = objEmailItem;
                                                        }
                                                    }
                                                    catch (Exception)
                                                    {
                                                    }
                                                }
                                            }
                                            break;
                                        }
                                    // Distribution lists and contacts share one item type. The
                                    // IPMClassType argument keeps them apart.
                                    case "IPM.DistList":
                                    case "IPM.Contact":
                                        {
                                            // The contact is built before its ID is known. It is
                                            // discarded with the method's locals if getItemID
                                            // returns nothing.
                                            edbContact = new EdbContact(m_appVariables);

                                            // The offset is set before the ID check, just as for
                                            // mail items.
                                            edbContact.m_edbMessageOffset = p_edbMessageOffset;

                                            itemID = string.Empty;
                                            itemID = getItemID(ref p_dictColVal, "N67b0", strExchangeVersion);

                                            if (!string.IsNullOrEmpty(itemID))
                                            {
                                                // The ID goes on the contact before its fields are
                                                // set, and the same value is the map key below.
                                                edbContact.m_messageID = itemID;
                                                // 2013 files use the mailbox-aware setter. Unlike
                                                // the older setters, it takes no table name.
                                                if (m_appVariables.m_formatVersion == (int)EdbEngine.FormatVersion.EXCHANGE2013)
                                                {
                                                    // The distribution-list test is case-insensitive,
                                                    // and it also catches any class containing ".DIST".
                                                    if (p_strType.ToUpper() == "IPM.DISTLIST" || p_strType.ToUpper().Contains(".DIST"))
                                                        edbContact.SetMessageTableFields_2013(ref p_dictColVal, strExchangeVersion, IPMClassType.IPM_DISTLIST);
                                                    else
                                                        edbContact.SetMessageTableFields_2013(ref p_dictColVal, strExchangeVersion, IPMClassType.IPM_CONTACT);
                                                }
                                                else
                                                {
                                                    // Before 2013, a page size of 32768 selects the 2010
                                                    // field layout. Every other page size uses the older
                                                    // setter.
                                                    if (m_appVariables.m_intPageSize == 32768)
                                                    {
                                                        // Example: IPM.DistList on a 32768-byte page goes to
                                                        // SetMessageTableFields_2010 with IPM_DISTLIST.
                                                        // IPM.Contact on an 8192-byte page goes to
                                                        // SetMessageTableFields with IPM_CONTACT.
                                                        if (p_strType.ToUpper() == "IPM.DISTLIST" || p_strType.ToUpper().Contains(".DIST"))
                                                            edbContact.SetMessageTableFields_2010(ref p_dictColVal, ref p_objTable.m_strTableName, IPMClassType.IPM_DISTLIST);
                                                        else
                                                            edbContact.SetMessageTableFields_2010(ref p_dictColVal, ref p_objTable.m_strTableName, IPMClassType.IPM_CONTACT);
                                                    }
                                                    else
                                                    {
                                                        // Page sizes 4096 and 8192, and any other size
                                                        // except 32768, end up in this branch.
                                                        if (p_strType.ToUpper() == "IPM.DISTLIST" || p_strType.ToUpper().Contains(".DIST"))
                                                            edbContact.SetMessageTableFields(ref p_dictColVal, ref p_objTable.m_strTableName, IPMClassType.IPM_DISTLIST);
                                                        else
                                                            edbContact.SetMessageTableFields(ref p_dictColVal, ref p_objTable.m_strTableName, IPMClassType.IPM_CONTACT);
                                                    }
                                                }

                                                // The contact, calendar, journal, task and note maps
                                                // are written without a lock; the alternate map, which
                                                // mail rows share, under lock_hshMessageMap. The same
                                                // rule applies as for mail: replace the entry if the
                                                // ID is already known, otherwise put it in the
                                                // alternate map.
                                                if (EdbContact.m_hshContactMap.ContainsKey(itemID))
                                                    EdbContact.m_hshContactMap[itemID] = edbContact;
                                                else
                                                    lock (m_appVariables.lock_hshMessageMap) m_appVariables.m_hshAlternateMap[itemID] = edbContact;
                                            }
                                            break;
                                        }
                                    // "IPM.Calender" is matched as spelled here. A class spelled
                                    // any other way falls to the substring tests in the default
                                    // case.
                                    case "IPM.Appointment":
                                    // IPM.Configuration.Calendar and the meeting NDR report class
                                    // reach the calendar handler by exact match. Other meeting
                                    // classes reach it through the .Meeting substring test in the
                                    // default case.
                                    case "IPM.Configuration.Calendar":
                                    case "IPM.Calender":
                                    case "REPORT.IPM.Schedule.Meeting.Request.NDR":
                                        {
                                            // A calendar object is created for every row that
                                            // matches. It is discarded if no N67b0 ID is found.
                                            edbCalendar = new EdbCalendar(m_appVariables);

                                            
                                            // The offset is kept on the calendar item, just as on
                                            // mail and contact items.
                                            edbCalendar.m_edbMessageOffset = p_edbMessageOffset;

                                            itemID = string.Empty;
                                            itemID = getItemID(ref p_dictColVal, "N67b0", strExchangeVersion);

                                            if (!string.IsNullOrEmpty(itemID))
                                            {
                                                // The ID is set on the item before any setter runs.
                                                // The setter chosen next depends first on the format
                                                // and then on the page size.
                                                edbCalendar.m_messageID = itemID;

                                                // The 2013 setter receives both the table name and
                                                // the mailbox key. The older setters receive only
                                                // the table name.
                                                if (m_appVariables.m_formatVersion == (int)EdbEngine.FormatVersion.EXCHANGE2013)
                                                    edbCalendar.SetMessageTableFields_2013(ref p_dictColVal, ref p_objTable.m_strTableName, strExchangeVersion);
                                                else
                                                {
                                                    // Calendar layout by page size: 4096 uses the 2003
                                                    // setter, 8192 the 2007 setter, and every other size
                                                    // the 2010 setter.
                                                    if (m_appVariables.m_intPageSize == 4096)
                                                    {
                                                        edbCalendar.SetMessageTableFields_2003(ref p_dictColVal, ref p_objTable.m_strTableName);
                                                    }
                                                    else if (m_appVariables.m_intPageSize == 8192)
                                                    {
                                                        edbCalendar.SetMessageTableFields_2007(ref p_dictColVal, ref p_objTable.m_strTableName);
                                                    }
                                                    else
                                                    {
                                                        // Example: a page size of 16384 is neither 4096 nor
                                                        // 8192, so it takes the 2010 setter, as 32768 does.
                                                        edbCalendar.SetMessageTableFields_2010(ref p_dictColVal, ref p_objTable.m_strTableName);
                                                    }
                                                }

                                              

                                                // Example: two rows share an ID that is not yet in
                                                // m_hshCalendarMap. Both go to m_hshAlternateMap,
                                                // and the second replaces the first.
                                                if (EdbCalendar.m_hshCalendarMap.ContainsKey(itemID))
                                                    EdbCalendar.m_hshCalendarMap[itemID] = edbCalendar;
                                                else
                                                    lock (m_appVariables.lock_hshMessageMap) m_appVariables.m_hshAlternateMap[itemID] = edbCalendar;
                                            }
                                            break;
                                        }
                                    // Only the exact class IPM.Journal matches here. IPM.Activity
                                    // and longer journal classes are matched by substring in the
                                    // default case.
                                    case "IPM.Journal":
                                        {
                                            edbJournal = new EdbJounal(m_appVariables);

                                            // The journal keeps the caller's offset, just as the
                                            // other message kinds do.
                                            edbJournal.m_edbMessageOffset = p_edbMessageOffset;

                                            itemID = string.Empty;
                                            itemID = getItemID(ref p_dictColVal, "N67b0", strExchangeVersion);

                                            if (!string.IsNullOrEmpty(itemID))
                                            {
                                                // The ID is set on the journal item and is then used
                                                // as its map key.
                                                edbJournal.m_messageID = itemID;

                                                if (m_appVariables.m_formatVersion == (int)EdbEngine.FormatVersion.EXCHANGE2013)
                                                    edbJournal.SetMessageTableFields_2013(ref p_dictColVal, ref p_objTable.m_strTableName, strExchangeVersion);
                                                else
                                                {
                                                    // For journals, 4096 and 8192 share the older
                                                    // setter. Any other page size uses the 2010 setter.
                                                    if (m_appVariables.m_intPageSize == 4096 || m_appVariables.m_intPageSize == 8192)
                                                        edbJournal.SetMessageTableFields(ref p_dictColVal, ref p_objTable.m_strTableName);
                                                    else
                                                        edbJournal.SetMessageTableFields_2010(ref p_dictColVal, ref p_objTable.m_strTableName);
                                                }

                                                if (EdbJounal.m_hshJournalMap.ContainsKey(itemID))
                                                    EdbJounal.m_hshJournalMap[itemID] = edbJournal;
                                                else
                                                    lock (m_appVariables.lock_hshMessageMap) m_appVariables.m_hshAlternateMap[itemID] = edbJournal;
                                            }
                                            break;
                                        }
                                    // Only the exact class IPM.Task matches here. Longer IPM.Task
                                    // classes go through the .Task substring test, provided they
                                    // contain neither .Note nor .StickyNote.
                                    case "IPM.Task":
                                        {
                                            edbTask = new EdbTask(m_appVariables);

                                            edbTask.m_edbMessageOffset = p_edbMessageOffset;

                                            itemID = string.Empty;
                                            itemID = getItemID(ref p_dictColVal, "N67b0", strExchangeVersion);

                                            if (!string.IsNullOrEmpty(itemID))
                                            {
                                                // The ID is set on the task before its fields are
                                                // read, and it is then used as the map key.
                                                edbTask.m_messageID = itemID;

                                                if (m_appVariables.m_formatVersion == (int)EdbEngine.FormatVersion.EXCHANGE2013)
                                                    edbTask.SetMessageTableFields_2013(ref p_dictColVal, ref p_objTable.m_strTableName, strExchangeVersion);
                                                else
                                                {
                                                    // For tasks only 32768 selects the 2010 setter. Note
                                                    // that 4096 and 8192 go to the older one, the
                                                    // reverse of how the journal test is written.
                                                    if (m_appVariables.m_intPageSize == 32768)
                                                        edbTask.SetMessageTableFields_2010(ref p_dictColVal, ref p_objTable.m_strTableName);
                                                    else
                                                        edbTask.SetMessageTableFields(ref p_dictColVal, ref p_objTable.m_strTableName);
                                                }



                                                if (EdbTask.m_hshTaskMap.ContainsKey(itemID))
                                                    EdbTask.m_hshTaskMap[itemID] = edbTask;
                                                else
                                                    lock (m_appVariables.lock_hshMessageMap) m_appVariables.m_hshAlternateMap[itemID] = edbTask;
                                            }
                                            break;
                                        }
                                    // Only the exact class IPM.StickyNote matches here. Its
                                    // page-size rule matches the journal rule: 4096 and 8192 use
                                    // the older setter, and any other size uses the 2010 setter.
                                    case "IPM.StickyNote":
                                        {
                                            edbNote = new EdbNote(m_appVariables);

                                            edbNote.m_edbMessageOffset = p_edbMessageOffset;

                                            itemID = string.Empty;
                                            itemID = getItemID(ref p_dictColVal, "N67b0", strExchangeVersion);

                                            if (!string.IsNullOrEmpty(itemID))
                                            {
                                                // The ID is set on the note before its fields are
                                                // read, and it is then used as the map key.
                                                edbNote.m_messageID = itemID;

                                                if (m_appVariables.m_formatVersion == (int)EdbEngine.FormatVersion.EXCHANGE2013)
                                                    edbNote.SetMessageTableFields_2013(ref p_dictColVal, ref p_objTable.m_strTableName, strExchangeVersion);
                                                else
                                                {
                                                    if (m_appVariables.m_intPageSize == 4096 || m_appVariables.m_intPageSize == 8192)
                                                        edbNote.SetMessageTableFields(ref p_dictColVal, ref p_objTable.m_strTableName);
                                                    else
                                                        edbNote.SetMessageTableFields_2010(ref p_dictColVal, ref p_objTable.m_strTableName);
                                                }

                                                // Notes are kept in the map named f_hshNoteMap. The
                                                // replace-or-alternate rule is the same as for the
                                                // other kinds.
                                                if (EdbNote.f_hshNoteMap.ContainsKey(itemID))
                                                    EdbNote.f_hshNoteMap[itemID] = edbNote;
                                                else
                                                    lock (m_appVariables.lock_hshMessageMap) m_appVariables.m_hshAlternateMap[itemID] = edbNote;
                                            }
                                            break;
                                        }
                                    // The substring tests run in this order and the first hit
                                    // wins. A class containing ".Note" is read as mail even if it
                                    // also contains ".Task" or ".Contact". "IPM.StickyNote" does
                                    // not contain ".Note", so it reaches the sticky-note test. All
                                    // tests are case-sensitive except the ".DIST" one.
                                    default:
                                        {

                                            // Example: IPM.Note.Receipt contains .Note and becomes
                                            // mail. IPM.Schedule.Meeting.Request contains none of
                                            // .Note, .StickyNote, .Task, .Journal or .Activity, so
                                            // it reaches the .Meeting test and becomes a calendar
                                            // item.
                                            if (p_strType.Contains(".Note"))
                                            {

                                                // This branch repeats the IPM.Note case line for
                                                // line. A change to mail handling has to be made in
                                                // that case, here, and in the final else below.
                                                objEmailItem = new EmailItemWorker(m_appVariables);
                                                objEmailItem.m_oMail = new Mail();
                                                objEmailItem.m_edbMessageOffset = p_edbMessageOffset;
                                                if (m_objParam != null)
                                                {
                                                    objEmailItem.m_oMail.SenderEmailAddress = m_objParam.strFrom;
                                                    objEmailItem.m_oMail.Subject = m_objParam.strSubject.Replace('\0', ' ');
                                                }

                                                itemID = string.Empty;
                                                // The ID comes from N67b0, just as in the
                                                // exact-label cases.
                                                itemID = getItemID(ref p_dictColVal, "N67b0", strExchangeVersion);

                                                if (!string.IsNullOrEmpty(itemID))
                                                {
                                                    
                                                    objEmailItem.m_messageID = itemID;

                                                            // Formats other than 2013 use the older mail setter,
                                                            // whatever the page size.
                                                            if (m_appVariables.m_formatVersion != (int)EdbEngine.FormatVersion.EXCHANGE2013)
                                                                objEmailItem.SetMessageTableFields(ref p_dictColVal, ref p_objTable.m_strTableName, out strPstFolderName, ref objEmailItem.m_oMail);
                                                            else
                                                            {
                                                                objEmailItem.strMailBoxID =strExchangeVersion;
                                                                objEmailItem.SetMessageTableFields_2013(ref p_dictColVal, ref p_objTable.m_strTableName, out strPstFolderName, ref objEmailItem.m_oMail, strExchangeVersion);
                                                            }

                                                    lock ((m_appVariables.lock_hshMessageMap))
                                                    {
                                                        try
                                                        {
                                                            if (!string.IsNullOrEmpty(itemID))
                                                            {
                                                                if (m_appVariables.m_hshMessageMap.ContainsKey(itemID))
                                                                    m_appVariables.m_hshMessageMap[itemID] = objEmailItem;
                                                                else
                                                                    m_appVariables.m_hshAlternateMap[itemID] = objEmailItem;
                                                            }
                                                        }
                                                        catch (Exception)
                                                        {
                                                        }
                                                    }
                                                }
                                            }
                                            else if (p_strType.Contains(".StickyNote"))
                                            {
                                                // IPM.StickyNote itself is matched exactly above, so
                                                // this branch only sees longer class names that
                                                // contain .StickyNote and do not contain .Note.
                                                edbNote = new EdbNote(m_appVariables);

                                                edbNote.m_edbMessageOffset = p_edbMessageOffset;

                                                itemID = string.Empty;
                                                // The ID column and the storage rule are the same as
                                                // in the IPM.StickyNote case.
                                                itemID = getItemID(ref p_dictColVal, "N67b0", strExchangeVersion);

                                                if (!string.IsNullOrEmpty(itemID))
                                                {
                                                    edbNote.m_messageID = itemID;

                                                    if (m_appVariables.m_formatVersion == (int)EdbEngine.FormatVersion.EXCHANGE2013)
                                                        edbNote.SetMessageTableFields_2013(ref p_dictColVal, ref p_objTable.m_strTableName, strExchangeVersion);
                                                    else
                                                    {
                                                        if (m_appVariables.m_intPageSize == 4096 || m_appVariables.m_intPageSize == 8192)
                                                            edbNote.SetMessageTableFields(ref p_dictColVal, ref p_objTable.m_strTableName);
                                                        else
                                                            edbNote.SetMessageTableFields_2010(ref p_dictColVal, ref p_objTable.m_strTableName);
                                                    }

                                                    if (EdbNote.f_hshNoteMap.ContainsKey(itemID))
                                                        EdbNote.f_hshNoteMap[itemID] = edbNote;
                                                    else
                                                        lock (m_appVariables.lock_hshMessageMap) m_appVariables.m_hshAlternateMap[itemID] = edbNote;
                                                }

                                            }
                                            else if (p_strType.Contains(".Task"))
                                            {
                                                // Example: IPM.TaskRequest.Accept contains .Task as
                                                // the start of .TaskRequest, so it is built as a
                                                // task.
                                                edbTask = new EdbTask(m_appVariables);

                                                edbTask.m_edbMessageOffset = p_edbMessageOffset;

                                                itemID = string.Empty;
                                                // The ID is read from N67b0 before the page-size
                                                // test chooses a setter.
                                                itemID = getItemID(ref p_dictColVal, "N67b0", strExchangeVersion);

                                                if (!string.IsNullOrEmpty(itemID))
                                                {
                                                    edbTask.m_messageID = itemID;

                                                    if (m_appVariables.m_formatVersion == (int)EdbEngine.FormatVersion.EXCHANGE2013)
                                                        edbTask.SetMessageTableFields_2013(ref p_dictColVal, ref p_objTable.m_strTableName, strExchangeVersion);
                                                    else
                                                    {
                                                        if (m_appVariables.m_intPageSize == 32768)
                                                            edbTask.SetMessageTableFields_2010(ref p_dictColVal, ref p_objTable.m_strTableName);
                                                        else
                                                            edbTask.SetMessageTableFields(ref p_dictColVal, ref p_objTable.m_strTableName);
                                                    }

                                                    if (EdbTask.m_hshTaskMap.ContainsKey(itemID))
                                                        EdbTask.m_hshTaskMap[itemID] = edbTask;
                                                    else
                                                        lock (m_appVariables.lock_hshMessageMap) m_appVariables.m_hshAlternateMap[itemID] = edbTask;
                                                }
                                            }
                                            else if (p_strType.Contains(".Journal") || p_strType.Contains(".Activity"))
                                            {
                                                // Both .Journal and .Activity select the journal
                                                // handler. For example, IPM.Activity becomes a
                                                // journal item.
                                                edbJournal = new EdbJounal(m_appVariables);

                                                edbJournal.m_edbMessageOffset = p_edbMessageOffset;

                                                itemID = string.Empty;
                                                // Journal rows found by substring are keyed and
                                                // stored exactly as in the IPM.Journal case.
                                                itemID = getItemID(ref p_dictColVal, "N67b0", strExchangeVersion);

                                                if (!string.IsNullOrEmpty(itemID))
                                                {
                                                    edbJournal.m_messageID = itemID;

                                                    if (m_appVariables.m_formatVersion == (int)EdbEngine.FormatVersion.EXCHANGE2013)
                                                        edbJournal.SetMessageTableFields_2013(ref p_dictColVal, ref p_objTable.m_strTableName, strExchangeVersion);
                                                    else
                                                    {
                                                        if (m_appVariables.m_intPageSize == 4096 || m_appVariables.m_intPageSize == 8192)
                                                            edbJournal.SetMessageTableFields(ref p_dictColVal, ref p_objTable.m_strTableName);
                                                        else
                                                            edbJournal.SetMessageTableFields_2010(ref p_dictColVal, ref p_objTable.m_strTableName);
                                                    }

                                                    if (EdbJounal.m_hshJournalMap.ContainsKey(itemID))
                                                        EdbJounal.m_hshJournalMap[itemID] = edbJournal;
                                                    else
                                                        lock (m_appVariables.lock_hshMessageMap) m_appVariables.m_hshAlternateMap[itemID] = edbJournal;
                                                }
                                            }
                                            else if (p_strType.Contains(".Appointment") || p_strType.Contains(".Meeting"))
                                            {
                                                // Example: IPM.Schedule.Meeting.Canceled contains
                                                // .Meeting, so it is built as a calendar item with
                                                // the same page-size rule as the exact calendar
                                                // labels.
                                                edbCalendar = new EdbCalendar(m_appVariables);


                                                edbCalendar.m_edbMessageOffset = p_edbMessageOffset;

                                                itemID = string.Empty;
                                                // The ID column and the replace-or-alternate storage
                                                // match the exact-label calendar case.
                                                itemID = getItemID(ref p_dictColVal, "N67b0", strExchangeVersion);

                                                if (!string.IsNullOrEmpty(itemID))
                                                {
                                                    edbCalendar.m_messageID = itemID;

                                                    if (m_appVariables.m_formatVersion == (int)EdbEngine.FormatVersion.EXCHANGE2013)
                                                        edbCalendar.SetMessageTableFields_2013(ref p_dictColVal, ref p_objTable.m_strTableName, strExchangeVersion);
                                                    else
                                                    {
                                                        if (m_appVariables.m_intPageSize == 4096)
                                                        {
                                                            edbCalendar.SetMessageTableFields_2003(ref p_dictColVal, ref p_objTable.m_strTableName);
                                                        }
                                                        else if (m_appVariables.m_intPageSize == 8192)
                                                        {
                                                            edbCalendar.SetMessageTableFields_2007(ref p_dictColVal, ref p_objTable.m_strTableName);
                                                        }
                                                        else
                                                        {
                                                            edbCalendar.SetMessageTableFields_2010(ref p_dictColVal, ref p_objTable.m_strTableName);
                                                        }
                                                    }


                                                    if (EdbCalendar.m_hshCalendarMap.ContainsKey(itemID))
                                                        EdbCalendar.m_hshCalendarMap[itemID] = edbCalendar;
                                                    else
                                                        lock (m_appVariables.lock_hshMessageMap) m_appVariables.m_hshAlternateMap[itemID] = edbCalendar;
                                                }
                                            }
                                            else if (p_strType.Contains(".Contact") || p_strType.ToUpper().Contains(".DIST"))
                                            {
                                                // The .Contact test is case-sensitive, but the .DIST
                                                // test works on an upper-cased copy. A lower-case
                                                // ipm.distlist therefore ends up here too.
                                                edbContact = new EdbContact(m_appVariables);

                                                edbContact.m_edbMessageOffset = p_edbMessageOffset;

                                                itemID = string.Empty;
                                                // Contacts found by substring are keyed by N67b0,
                                                // just as exact-label contacts are.
                                                itemID = getItemID(ref p_dictColVal, "N67b0", strExchangeVersion);

                                                if (!string.IsNullOrEmpty(itemID))
                                                {
                                                    edbContact.m_messageID = itemID;
                                                    if (m_appVariables.m_formatVersion == (int)EdbEngine.FormatVersion.EXCHANGE2013)
                                                    {
                                                        if (p_strType.ToUpper() == "IPM.DISTLIST" || p_strType.ToUpper().Contains(".DIST"))
                                                            edbContact.SetMessageTableFields_2013(ref p_dictColVal, strExchangeVersion, IPMClassType.IPM_DISTLIST);
                                                        else
                                                            edbContact.SetMessageTableFields_2013(ref p_dictColVal, strExchangeVersion, IPMClassType.IPM_CONTACT);
                                                    }
                                                    else
                                                    {
                                                        // Outside 2013 files this branch always passes
                                                        // IPM_CONTACT, including for classes that matched
                                                        // only through .DIST. Page size 32768 picks the 2010
                                                        // setter.
                                                        if (m_appVariables.m_intPageSize == 32768)
                                                            edbContact.SetMessageTableFields_2010(ref p_dictColVal, ref p_objTable.m_strTableName, IPMClassType.IPM_CONTACT);
                                                        else
                                                            edbContact.SetMessageTableFields(ref p_dictColVal, ref p_objTable.m_strTableName, IPMClassType.IPM_CONTACT);
                                                    }

                                                    if (EdbContact.m_hshContactMap.ContainsKey(itemID))
                                                        EdbContact.m_hshContactMap[itemID] = edbContact;
                                                    else
                                                        lock (m_appVariables.lock_hshMessageMap) m_appVariables.m_hshAlternateMap[itemID] = edbContact;
                                                }
                                            }
                                            else
                                            {
                                                 
                                                // Any class not matched above is recovered as a mail
                                                // item, so unknown classes are still exported.
                                                objEmailItem = new EmailItemWorker(m_appVariables);
                                                // Example: IPM.Post matches none of the substrings
                                                // above, so it is built here as mail with the same
                                                // ID and storage rule as IPM.Note.
                                                objEmailItem.m_oMail = new Mail();
                                                objEmailItem.m_edbMessageOffset = p_edbMessageOffset;
                                                if (m_objParam != null)
                                                {
                                                    objEmailItem.m_oMail.SenderEmailAddress = m_objParam.strFrom;
                                                    objEmailItem.m_oMail.Subject = m_objParam.strSubject.Replace('\0', ' ');
                                                }

                                                itemID = string.Empty;
                                                // Even an unknown class needs an N67b0 ID. Without
                                                // one, the mail item is built but not stored.
                                                itemID = getItemID(ref p_dictColVal, "N67b0", strExchangeVersion);

                                                if (!string.IsNullOrEmpty(itemID))
                                                {
                                                    objEmailItem.m_messageID = itemID;

                                                    if (m_appVariables.m_formatVersion != (int)EdbEngine.FormatVersion.EXCHANGE2013)
                                                        objEmailItem.SetMessageTableFields(ref p_dictColVal, ref p_objTable.m_strTableName, out strPstFolderName, ref objEmailItem.m_oMail);
                                                    else
                                                    {
                                                        objEmailItem.strMailBoxID = strExchangeVersion;
                                                        objEmailItem.SetMessageTableFields_2013(ref p_dictColVal, ref p_objTable.m_strTableName, out strPstFolderName, ref objEmailItem.m_oMail, strExchangeVersion);
                                                    }

                                                    lock ((m_appVariables.lock_hshMessageMap))
                                                    {
                                                        try
                                                        {
                                                            if (!string.IsNullOrEmpty(itemID))
                                                            {
                                                                if (m_appVariables.m_hshMessageMap.ContainsKey(itemID))
                                                                    m_appVariables.m_hshMessageMap[itemID] = objEmailItem;
                                                                else
                                                                    m_appVariables.m_hshAlternateMap[itemID] = objEmailItem;
                                                            }
                                                        }
                                                        catch (Exception)
                                                        {
                                                        }
                                                    }
                                                }
                                            }

                                            break;
                                        }
                                }


                            break;
                        }
                    // Attachment_ tables arrive here through the prefix rule, and so does a table
                    // named exactly 1-23. Unlike the Body- attachment cases, the key comes from
                    // getItemID on Q3f88 and is read before the setter runs.
                    case "1-23":
                        {

                            // Attachment table rows use the 1-23 case. The ID is read from Q3f88
                            // through getItemID, with the mailbox key.
                            edbAttachment = new EdbAttachment(m_appVariables);
                            objEA = new TORTEZA.SysMessagingItems.Attachment();

                            itemID = string.Empty;
                            // getItemID is passed the mailbox key, which is empty on formats other
                            // than 2013.
                            itemID = getItemID(ref p_dictColVal, "Q3f88", strExchangeVersion);

                            // Both setters assign objEA through an out parameter. The instance
                            // created just above is therefore replaced by the one the setter
                            // returns.
                            if (m_appVariables.m_formatVersion == (int)EdbEngine.FormatVersion.EXCHANGE2013)
                                edbAttachment.SetFields_2013(ref p_dictColVal, strExchangeVersion, out objEA);
                            else
                                edbAttachment.SetFields(ref p_dictColVal, out objEA);



                            // Attachments without an ID are parsed but not stored. An existing
                            // entry with the same ID is overwritten, so the last row read wins.
                            if (!string.IsNullOrEmpty(itemID))
                            {
                                // Every attachment case writes the attachment map only while
                                // holding lock_hshAttachmentMap. Here both format branches store
                                // objEA under itemID.
                                lock (m_appVariables.lock_hshAttachmentMap)
                                {
                                    if (m_appVariables.m_formatVersion == (int)EdbEngine.FormatVersion.EXCHANGE2013)
                                        m_appVariables.m_hshAttachmentMap[itemID] = objEA;
                                    else
                                        m_appVariables.m_hshAttachmentMap[itemID] = objEA;
                                }
                            }
                            break;
                        }
                    // Reached from Body- tables when L3705 is 1 and pages are 32768 bytes. The
                    // 2010 setter is given the whole table object as well as the row.
                    case "2k10_Attach":
                        {

                            edbAttachment = new EdbAttachment(m_appVariables);
                            // The new instance is replaced by the setter's out value before
                            // anything reads it.
                            objEA = new TORTEZA.SysMessagingItems.Attachment();

                            // Body-based attachments take their key from Q674a instead of Q3f88. A
                            // missing column is skipped silently, while an empty value is logged
                            // as an error.
                            edbAttachment.SetFields_2010(ref p_dictColVal, p_objTable, out objEA);

                            // Example: a Q674a value of 42 is stored under the key "42". A value
                            // whose ToString is empty logs "Q674a is empty", and the attachment is
                            // not stored.
                            if (p_dictColVal.ContainsKey("Q674a"))
                            {
                                // A null list or a null first element skips storage without
                                // logging. An empty list throws on the index and ends the row in
                                // the outer catch.
                                ArrayList alL674a = (ArrayList)p_dictColVal["Q674a"];
                                if (alL674a != null && null != alL674a[0])
                                {
                                    itemID = alL674a[0].ToString();
                                    if (itemID != "")
                                    {
                                        lock (m_appVariables.lock_hshAttachmentMap)
                                        {
                                            m_appVariables.m_hshAttachmentMap[itemID] = objEA;
                                        }
                                    }
                                    else
                                        EdbEngine.ObjectHolder.m_objLogFile.Error("Q674a is empty");
                                }
                            }


                            break;
                        }
                    // Reached from Body- tables when L3705 is 5. The attachment is parsed with the
                    // embedded flag, but no key is read for it.
                    case "2k10_Attach_Embedded":
                        {

                            edbAttachment = new EdbAttachment(m_appVariables);
                            objEA = new TORTEZA.SysMessagingItems.Attachment();
                            objEA.IsEmbeded = true;
                            // The embedded flag is set before the fields are read. This case
                            // writes nothing to the attachment map.
                            edbAttachment.IsEmbedded = true;
                             edbAttachment.SetFields_2010(ref p_dictColVal, p_objTable, out objEA);

                            break;
                        }
                    case "2k10_OLEAttach":
                        {

                            // Reached from Body- tables when L3705 is 6. Keying and storage are
                            // the same as in the 2k10_Attach case.
                            edbAttachment = new EdbAttachment(m_appVariables);
                            objEA = new TORTEZA.SysMessagingItems.Attachment();

                            // The same 2010 setter serves all three Body- attachment kinds, and it
                            // is given the table object.
                            edbAttachment.SetFields_2010(ref p_dictColVal, p_objTable, out objEA);

                            if (p_dictColVal.ContainsKey("Q674a"))
                            {
                                ArrayList alL674a = (ArrayList)p_dictColVal["Q674a"];
                                if (alL674a != null && null != alL674a[0])
                                {
                                    itemID = alL674a[0].ToString();
                                    if (itemID != "")
                                    {
                                        lock (m_appVariables.lock_hshAttachmentMap)
                                        {
                                            m_appVariables.m_hshAttachmentMap[itemID] = objEA;
                                        }
                                    }
                                    else
                                        EdbEngine.ObjectHolder.m_objLogFile.Error("Q674a is empty");
                                }
                            }

                            break;
                        }
                    // No prefix rule produces this key, so only a table named exactly 1-A reaches
                    // this case.
                    case "1-A":
                        {

                            edbAttachment = new EdbAttachment(m_appVariables);
                            objEA = new TORTEZA.SysMessagingItems.Attachment();
                            
                            // In the 1-A, 1-24, 1-78271C and 1-271A cases the row's own Q3f88
                            // value is the key, read directly rather than through getItemID.
                            edbAttachment.SetFields(ref p_dictColVal, out objEA);

                            // If Q3f88 is missing, null or empty, the parsed attachment is not
                            // stored, and nothing is logged in this case.
                            if (p_dictColVal.ContainsKey("Q3f88"))
                            {
                                // The key is read from Q3f88 after SetFields has run, so a failure
                                // inside the setter stops the row before any key is read.
                                ArrayList alQ3f88 = p_dictColVal["Q3f88"];

                                if (alQ3f88 != null && alQ3f88[0] != null)
                                {
                                    itemID = alQ3f88[0].ToString();
                                    if (!string.IsNullOrEmpty(itemID))
                                    {
                                        lock (m_appVariables.lock_hshAttachmentMap)
                                        {
                                            m_appVariables.m_hshAttachmentMap[itemID] = objEA;
                                        }
                                    }

                                }
                            }

                            break;
                        }
                    // Same handling as 1-A, for a table named exactly 1-24.
                    case "1-24":
                        {

                            edbAttachment = new EdbAttachment(m_appVariables);
                            objEA = new TORTEZA.SysMessagingItems.Attachment();

                            edbAttachment.SetFields(ref p_dictColVal, out objEA);

                            if (p_dictColVal.ContainsKey("Q3f88"))
                            {
                                ArrayList alQ3f88 = p_dictColVal["Q3f88"];

                                if (alQ3f88 != null && alQ3f88[0] != null)
                                {
                                    itemID = alQ3f88[0].ToString();
                                    if (itemID != "")
                                    {
                                        lock (m_appVariables.lock_hshAttachmentMap)
                                        {
                                            m_appVariables.m_hshAttachmentMap[itemID] = objEA;
                                        }
                                    }
                                }
                            }

                            break;
                        }
                    // Same handling as 1-A, for a table named 1-78271C, except that a missing
                    // Q3f88 column writes a debug log line.
                    case "1-78271C":
                        {

                            edbAttachment = new EdbAttachment(m_appVariables);
                            objEA = new TORTEZA.SysMessagingItems.Attachment();

                              // The older setter is used here whatever the format version or page
                              // size.
                              edbAttachment.SetFields(ref p_dictColVal, out objEA);

                              if (p_dictColVal.ContainsKey("Q3f88"))
                              {
                                  ArrayList alQ3f88 = p_dictColVal["Q3f88"];
                                if(alQ3f88!=null && alQ3f88[0]!=null)
                                {
                                    itemID = alQ3f88[0].ToString();
                                    if (itemID != "")
                                        lock (m_appVariables.lock_hshAttachmentMap) m_appVariables.m_hshAttachmentMap[itemID] = objEA;
                                }

                                alQ3f88=null;
                            }
                            else
                            {
                                EdbEngine.ObjectHolder.m_objLogFile.Debug("key not found for special attach");
                            }

                            edbAttachment = null;

                            break;
                        }
                    // Same handling as 1-78271C, for a table named 1-271A, including the debug
                    // line when Q3f88 is absent.
                    case "1-271A":
                        {

                            edbAttachment = new EdbAttachment(m_appVariables);
                            objEA = new TORTEZA.SysMessagingItems.Attachment();

                              // As in the other named attachment tables, the older setter runs
                              // regardless of format.
                              edbAttachment.SetFields(ref p_dictColVal, out objEA);

                              if (p_dictColVal.ContainsKey("Q3f88"))
                              {
                                ArrayList alQ3f88 = p_dictColVal["Q3f88"];
                                if(alQ3f88!=null && alQ3f88[0]!=null)
                                {
                                  itemID = alQ3f88[0].ToString();
                                  if (itemID != "")
                                      lock (m_appVariables.lock_hshAttachmentMap) m_appVariables.m_hshAttachmentMap[itemID] = objEA;
                                }

                                alQ3f88 = null;
                              }

                              else
                              {
                                  EdbEngine.ObjectHolder.m_objLogFile.Debug("key not found for special attach");
                              }

                              edbAttachment = null;

                            break;
                        }
                    // Reached from any table whose name starts with ExtendedPropertyNameMapping_.
                    // No item is created and no ID is read.
                    case "ExtendedPropertyNameMapping":
                        {
                            edbMessage = new EdbMessage(m_appVariables);

                          // This row adds a property-name mapping for the mailbox rather than
                          // creating an item. The mailbox key limits the mapping to that mailbox.
                          edbMessage.AddPropertyMappingToGlobalHash_2013(ref p_dictColVal, strExchangeVersion);


                            break;
                        }
                    // Every key not matched above lands here. That includes Message_ tables
                    // outside 2013, Message_ tables whose mailbox is in view-table population, and
                    // any other table name without a case of its own.
                    default:
                        {
                            // Folder-based path. An item is built only when the row's Q6748 value
                            // is a folder ID already listed in FolderIdToMailboxMap.
                            EdbFolder objFolder = null;
                            // Stays null unless the first element of Q6748 is found in
                            // FolderIdToMailboxMap.
                            string strFolderId = null;

                            // This empty name is passed by ref to the note, journal, task, contact
                            // and 2003 calendar setters. Nothing fills it from the row before
                            // those calls.
                            string strFolderName = "";
                            // Both the column and its list must be present. A first element that
                            // is not in FolderIdToMailboxMap leaves strFolderId null.
                            if (p_dictColVal.ContainsKey("Q6748"))
                            {
                                if (p_dictColVal["Q6748"] != null)
                                {
                                    ArrayList list = p_dictColVal["Q6748"];
                                    // The folder ID must be a string. Any other type throws on the
                                    // cast, and the row ends in the outer catch.
                                    if (m_appVariables.FolderIdToMailboxMap.Contains(list[0]))
                                        strFolderId = (string)list[0];
                                }
                            }
                            // A null or empty folder ID skips the folder lookup altogether, so
                            // objFolder stays null.
                            if (!string.IsNullOrEmpty(strFolderId))
                            {


                                // Public folder scans look folders up in the public folder table
                                // and bypass the per-mailbox maps.
                                if (m_appVariables.isPublicFolderScan)
                                {
                                    // A public folder scan always looks the folder up in the first
                                    // entry of hshEDBPublicFolder.
                                    EDBPublicFolder objpublicfolder = (EDBPublicFolder)m_appVariables.hshEDBPublicFolder[0];
                                    

                                    // The folder found here decides the item type through its
                                    // container class below.
                                    objFolder = (EdbFolder)objpublicfolder.PublicFolders[strFolderId];
                                }

                                else
                                {
                                    // Otherwise the lookup takes two steps: from folder ID to
                                    // mailbox key, then from mailbox to its folder table. A folder
                                    // missing from that mailbox gives null, and no item is
                                    // created.
                                    object mailbox = m_appVariables.FolderIdToMailboxMap[strFolderId];
                                        // Casting a null entry gives null. Reading MailBoxFolders
                                        // on it then throws, and the outer catch ends the row.
                                        EdbMailbox mailbox2 = (EdbMailbox)m_appVariables.hshMailbox[mailbox];
                                        objFolder = (EdbFolder)mailbox2.MailBoxFolders[strFolderId];
                                }
                            }

                            // When objFolder stays null, a 2013 row is still stored through the
                            // fallback at the end. On other formats such a row creates nothing.
                            if (objFolder != null)
                            {
                                // The count is logged before it is incremented, so the first row
                                // of each folder logs the count's starting value.
                                EdbEngine.ObjectHolder.m_objLogFile.Info("FolderName =" + objFolder.strFolderName + ", count =" + objFolder.logCount);
                                // logCount only numbers the log lines for each folder.
                                objFolder.logCount = objFolder.logCount + 1;

                                if (null != objFolder.strContainerClass)
                                {
                                    EdbEngine.ObjectHolder.m_objLogFile.Info("Container class : " + objFolder.strContainerClass);

                                    // The item type comes from the folder's container class. Any
                                    // class not listed is read as a generic message.
                                    switch (objFolder.strContainerClass)
                                    {
                                        // Calendar folders pick a setter by page size only. The
                                        // format version is not checked here, unlike on the
                                        // message path.
                                        case "IPF.Appointment":
                                            {
                                                edbCalendar = new EdbCalendar(m_appVariables);

                                                if (m_appVariables.m_intPageSize == 4096)
                                                {
                                                    // For the 2003 layout the calendar setter gets the
                                                    // empty folder name, not the table name as the other
                                                    // layouts do.
                                                    edbCalendar.SetMessageTableFields_2003(ref p_dictColVal, ref strFolderName);
                                                }
                                                else if (m_appVariables.m_intPageSize == 8192)
                                                {
                                                    // The 2007 and 2010 layouts receive the table name,
                                                    // as on the message path.
                                                    edbCalendar.SetMessageTableFields_2007(ref p_dictColVal, ref p_objTable.m_strTableName);
                                                }
                                                else
                                                {
                                                    edbCalendar.SetMessageTableFields_2010(ref p_dictColVal, ref p_objTable.m_strTableName);
                                                }

                                                // Folder-based items register themselves through
                                                // AddItemToGlobalHash instead of using the ID maps
                                                // of the message path.
                                                edbCalendar.AddItemToGlobalHash();
                                                break;
                                            }
                                        case "IPF.Contact":
                                            {
                                                edbContact = new EdbContact(m_appVariables);

                                                // GetHashCode of an int is the int itself, so this
                                                // is a plain comparison with the 2013 format value.
                                                if (((int)EdbEngine.FormatVersion.EXCHANGE2013).GetHashCode() == m_appVariables.m_formatVersion)
                                                {
                                                    // In 2013-format files a contact-folder row is
                                                    // stored as a message tied to its folder, with
                                                    // the row's ids; no contact is added.
                                                    edbMessage = new EdbMessage(m_appVariables);
                                                    edbMessage.SetFields_2013(ref p_dictColVal);
                                                    // strFolderId is assigned after SetFields_2013. The
                                                    // message therefore carries the Q6748 folder ID when
                                                    // it is added, whatever the setter wrote into that
                                                    // field.
                                                    edbMessage.strFolderId = strFolderId;
                                                    edbMessage.AddItemToGlobalHash();

                                                }
                                                else
                                                {
                                                        // Contacts choose their layout by format version
                                                        // here, not by page size as in the message path.
                                                        if (((int)EdbEngine.FormatVersion.EXCHANGE2010).GetHashCode() == m_appVariables.m_formatVersion)
                                                        edbContact.SetMessageTableFields_2010(ref p_dictColVal, ref strFolderName, IPMClassType.IPM_CONTACT);
                                                    else
                                                        edbContact.SetMessageTableFields(ref p_dictColVal, ref strFolderName, IPMClassType.IPM_CONTACT);

                                                    // The contact registers itself only on formats other
                                                    // than 2013. In the 2013 branch above, the message
                                                    // stands in for it.
                                                    edbContact.AddItemToGlobalHash();
                                                }
                                                break;
                                            }
                                        case "IPF.StickyNote":
                                            {
                                                // Note, journal and task folders all pass the empty
                                                // folder name to their setters.
                                                edbNote = new EdbNote(m_appVariables);

                                                // Notes, journals and tasks from folders always use
                                                // the older setter, whatever the page size.
                                                edbNote.SetMessageTableFields(ref p_dictColVal, ref strFolderName);
                                                edbNote.AddItemToGlobalHash();
                                                break;
                                            }
                                        // Here strFolderId is set before SetFields. If SetFields
                                        // also writes that field, its value is the one that is
                                        // kept.
                                        case "IPF.Note":
                                            {
                                                edbMessage = new EdbMessage(m_appVariables);
                                                edbMessage.strFolderId = strFolderId;
                                                edbMessage.SetFields(ref p_dictColVal);
                                                edbMessage.AddItemToGlobalHash();

                                                break;
                                            }
                                        case "IPF.Journal":
                                            {
                                                // Journal folders use the older setter and
                                                // self-registration, just as note folders do.
                                                edbJournal = new EdbJounal(m_appVariables);

                                                edbJournal.SetMessageTableFields(ref p_dictColVal, ref strFolderName);
                                                edbJournal.AddItemToGlobalHash();
                                                break;
                                            }
                                        case "IPF.Task":
                                            {
                                                // Task folders follow the same pattern, with the
                                                // older setter and self-registration.
                                                edbTask = new EdbTask(m_appVariables);

                                                edbTask.SetMessageTableFields(ref p_dictColVal, ref strFolderName);
                                                edbTask.AddItemToGlobalHash();
                                                break;
                                            }
                                        // Example: a folder whose class is IPF.Contact.Custom
                                        // matches no label exactly, so its rows are stored as
                                        // generic messages that carry the folder ID.
                                        default:
                                            {
                                                edbMessage = new EdbMessage(m_appVariables);
                                                edbMessage.strFolderId = strFolderId;
                                                edbMessage.SetFields(ref p_dictColVal);
                                                edbMessage.AddItemToGlobalHash();

                                                break;
                                            }
                                    }
                                }
                                else
                                {
                                    // When the container class is unknown, the row is stored as a
                                    // generic message with no folder ID set.
                                    EdbEngine.ObjectHolder.m_objLogFile.Info("Container class found null..");
                                    // This path is the same as the default container case, except
                                    // that the folder ID is not set.
                                    edbMessage = new EdbMessage(m_appVariables);
                                    edbMessage.SetFields(ref p_dictColVal);
                                    edbMessage.AddItemToGlobalHash();
                                }


                            }
                            else if (m_appVariables.m_formatVersion == (int)EdbEngine.FormatVersion.EXCHANGE2013)
                            {
                                // 2013 rows with no known folder are still kept as messages and
                                // registered with the mailbox key.
                                edbMessage = new EdbMessage(m_appVariables);
                                edbMessage.SetFields_2013(ref p_dictColVal);
                                edbMessage.AddItemToGlobalHash_2013(strExchangeVersion);
                            } 
                            break;
                        }
                }
            }
            catch (Exception ex)
            {
                // Any failure ends processing of this row. The message and stack trace are logged
                // and no error is passed to the caller, so one bad row does not stop the scan.
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                // The stack trace goes in a second log entry after the message, and both are
                // logged at error level.
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return isCreated;
        }

#endregion
    }
}
