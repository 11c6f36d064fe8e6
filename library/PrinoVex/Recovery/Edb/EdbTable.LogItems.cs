/*
 * Turns one decoded log record, given as a map from column name to a list of values, into a
 * recovered mailbox, folder, message, contact, calendar, journal, task, note, attachment or
 * property-mapping object. CreatePublicObject first maps the source table's name, and for some
 * tables a column value, onto a routing key. A switch on that key then picks the object type and
 * the field setter that matches the format version or page size. Most built objects are not
 * returned: they are stored, keyed by an item ID, in shared maps on m_appVariables or in static
 * maps on the item classes, where other code finds them. Only a mail whose class is exactly
 * IPM.Note and which has some content comes back to the caller, through p_objItem.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using TORTEZA.SysMessagingItems;


namespace PrinoVex.Recovery.Edb
{
    internal partial class EdbTable
    {
        /// <summary>
        /// Builds the object for one log record and registers it in the shared maps. p_strType
        /// carries the caller's message class in; for the 2013 format it is overwritten from the
        /// record, so the caller sees the class actually used. blnrrec is never reassigned in this
        /// body, so the return value is false on every path, including the stop check and a caught
        /// exception. NoInlining keeps the method as its own frame in logged stack traces.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool CreatePublicObject(ref EdbTable p_objTable,
                        ref Dictionary<string, ArrayList> p_dictColVal,
                        ref string p_strType, out GenericMessageItem p_objItem,
                        EdbLogReader.LogRecordParams p_objLogRecordParams)
        {
            bool blnrrec = false;
            EdbMailbox objMailbox = null;
            EdbFolder objFolder = null;
            EdbMessage objMessage = null;
            EdbAttachment objAttachment = null;
            EdbContact objContact = null;
            EdbCalendar objCalendarMessage = null;
            EdbJounal objJournalItem = null;
            EdbNote objStickyNote = null;
            EdbTask objTask = null;
            TORTEZA.SysMessagingItems.Attachment objItemAttachment = null;
            EmailItemWorker objEmailItem = null;
            // Out parameters must be assigned on every path, so this is cleared first. Any path
            // that does not build an IPM.Note mail with content leaves the caller with null.
            p_objItem = null;

            string strKey = "";
            string strMsgTableSuffix = "";
            // Stays empty unless the format is 2013. getItemID and the field setters receive it
            // either way, so for older formats they get an empty mailbox ID.
            string strMailboxID = "";

            try
            {

                // Checked only once, before any work; a stop raised while this record is being
                // built does not interrupt it. Returning here leaves p_objItem null.
                if (m_appVariables.isStopEventRaised)
                {
                    return false;
                }

                // For 2013 the mailbox ID is the part of this instance's own table name after the
                // first underscore, e.g. "Message_101" gives "101". Without an underscore IndexOf
                // returns -1, the start becomes 0 and the whole name is taken. Routing below uses
                // p_objTable's name instead.
                if (m_appVariables.m_formatVersion == ((int)EdbEngine.FormatVersion.EXCHANGE2013))
                    strMailboxID = m_strTableName.Substring(m_strTableName.IndexOf('_') + 1);

                // strTemp is the routing key for the switch below. It starts as the table name, so
                // a table with none of the prefixes below, such as one named exactly "Mailbox",
                // "1-A" or "1-24", matches a case label by its full name. Any other name falls to
                // the folder-lookup default case.
                string strTemp = p_objTable.m_strTableName;
                // The prefixes are tested in this order and case-sensitively, so every table whose
                // name begins with "Folder" routes to Folders whatever follows.
                if (p_objTable.m_strTableName.StartsWith("Folder"))
                {
                    strTemp = "Folders";
                }
                else if (p_objTable.m_strTableName.StartsWith("Body-"))
                {
                    // For Body- tables the first L3705 value picks the attachment kind. "1" maps
                    // to 2k10_Attach only when the page size is 32768 and is otherwise treated as
                    // a message. "5" and "6" map regardless of page size. Any other value, a null
                    // value or a missing column makes the record a message.
                    if (p_dictColVal.ContainsKey("L3705"))
                    {
                        EdbEngine.ObjectHolder.m_objLogFile.Info("L3705 present");
                        ArrayList value = p_dictColVal["L3705"];
                        EdbEngine.ObjectHolder.m_objLogFile.Info("L3705 Value " + value[0]);
                        if ((value[0] != null && value[0].ToString() == "1") && (m_appVariables.m_intPageSize == 32768))
                             strTemp = "2k10_Attach";  //Exchange 2010 Attachment - Table name
                        else if ((value[0] != null && value[0].ToString() == "5"))
                            strTemp = "2k10_Attach_Embedded";  //Exchange 2010 Attachment - Table name
                        else if ((value[0] != null && value[0].ToString() == "6"))
                            strTemp = "2k10_OLEAttach";  //Exchange 2010 Attachment - Table name
                        else
                            strTemp = "Msg";
                    }

                    else
                    {
                        strTemp = "Msg";
                    }

                }
                else if(p_objTable.m_strTableName.StartsWith("Message_"))
                {
                    // With an empty mailbox ID, which is the case for every format but 2013,
                    // strTemp keeps the full table name, so the record reaches the default case,
                    // not Msg.
                    if (!string.IsNullOrEmpty(strMailboxID))
                    {
                        // When the lookup gives null or a value that is not an EdbMailbox, the
                        // as-cast yields null and the record is treated as a message. A mailbox
                        // whose m_isViewTablePopulation flag is set keeps the table name instead.
                        // That name matches no case label, so the record goes to the default
                        // folder-lookup case.
                        EdbMailbox objMB = m_appVariables.hshMailbox[strMailboxID] as EdbMailbox;
                        if (objMB != null && objMB.m_isViewTablePopulation)
                        {
                            strTemp = p_objTable.m_strTableName;
                        }
                        else
                            strTemp = "Msg";
                    }
                }
                else if (p_objTable.m_strTableName.StartsWith("Attachment_"))
                {
                    // Attachment tables default to the 1-23 attachment case. Only a first
                    // IsEmbeddedMessage value whose text upper-cases to "TRUE" (so "True" or
                    // "true" as well) reroutes the row to Msg.
                    strTemp ="1-23";
                    if (p_dictColVal.ContainsKey("IsEmbeddedMessage"))
                    {
                        ArrayList column = p_dictColVal["IsEmbeddedMessage"];
                        if (column != null && column[0] != null && column[0].ToString().ToUpper() == "TRUE")
                        {
                            strTemp = "Msg";
                        }
                    }
                }
                else if (p_objTable.m_strTableName.StartsWith("ExtendedPropertyNameMapping_"))
                {
                    // Every per-mailbox mapping table shares this one key; rows are told apart by
                    // strMailboxID, taken from this instance's table name.
                    strTemp = "ExtendedPropertyNameMapping";
                }
                // Logs the routing key under the label strKey, although strKey itself is still
                // empty at this point.
                EdbEngine.ObjectHolder.m_objLogFile.Debug("strKey : " + strTemp);
                switch (strTemp)
                {
                    case "Mailbox":
                        // This method neither stores nor returns the mailbox or folder object
                        // built in these two cases; only their SetFields calls see them.
                        objMailbox = new EdbMailbox(m_appVariables);
                        objMailbox.SetFields(ref p_dictColVal);
                        break;
                    case "Folders":
                        objFolder = new EdbFolder(false, m_appVariables);
                        // The folder setter gets the mailbox ID, which is empty for formats other
                        // than 2013.
                        objFolder.SetFields(ref p_dictColVal, strMailboxID);
                        break;
                    case "Msg":
                        EdbEngine.ObjectHolder.m_objLogFile.Info("Inner key : " + p_strType);
                        // For 2013 the message class comes from the record itself: the
                        // MessageClass column if present, otherwise the class that
                        // GetProperties_2013 reads out of PropertyBlob, with IPM.Note as the
                        // starting value. For other formats p_strType arrives from the caller
                        // unchanged.
                        if (m_appVariables.m_formatVersion == ((int)EdbEngine.FormatVersion.EXCHANGE2013))
                        {
                            if (p_dictColVal.ContainsKey("MessageClass"))
                            {
                                ArrayList list = p_dictColVal["MessageClass"];
                                // Only the first value of the list is read. A null list or null
                                // value leaves p_strType as it was passed in.
                                if ((list != null) && (list[0] != null))
                                {
                                    p_strType = list[0].ToString();
                                    // new char[1] holds one default '\0', so TrimEnd strips
                                    // trailing NUL padding: "IPM.Note\0\0" becomes "IPM.Note".
                                    // Leading or inner NULs stay.
                                    p_strType = p_strType.TrimEnd(new char[1]);
                                }
                            }
                            else
                            {
                                // Default class before the blob is read. GetProperties_2013
                                // assigns p_strType through its out parameter, so when a blob is
                                // parsed its result replaces this value. When the column is
                                // missing or its first value is null, IPM.Note stays.
                                p_strType = "IPM.Note";
                                if (p_dictColVal.ContainsKey("PropertyBlob"))
                                {
                                    ArrayList value = p_dictColVal["PropertyBlob"];
                                    byte[] buffer = null;
                                    if (value[0] != null)
                                    {

                                        // The column value may hold a raw byte array or its hex
                                        // text. ToString on a byte[] returns the type name
                                        // "System.Byte[]", which is how the raw form is
                                        // recognised. Anything else is parsed as hex by
                                        // HexStringToByteArray.
                                        if (value[0].ToString().ToUpper() == "SYSTEM.BYTE[]")
                                            buffer = (byte[])(value[0]);
                                        else
                                            buffer = m_appVariables.m_objHelper.HexStringToByteArray(value[0].ToString());

                                        // If the conversion yields null, parsing is skipped and
                                        // p_strType stays IPM.Note.
                                        if (buffer != null)
                                        {
                                            GetProperties_2013(buffer, strMailboxID, out p_strType);
                                        }
                                    }
                                }
                            }
                        }
                        // Exact class names are matched first. A class with a suffix, such as
                        // "IPM.Note.X", falls to the default branch, which matches by substring.
                        switch (p_strType)
                        {
                            case "IPM.Note":
                                objEmailItem = new EmailItemWorker(m_appVariables);
                                objEmailItem.m_oMail = new Mail();
                                // When m_objParam is set, its sender and subject are copied into
                                // this Mail. NUL characters in the subject become spaces, e.g.
                                // "Hi\0\0" becomes "Hi  ".
                                if (m_objParam != null)
                                {
                                    objEmailItem.m_oMail.SenderEmailAddress = m_objParam.strFrom;
                                    objEmailItem.m_oMail.Subject = m_objParam.strSubject.Replace('\0', ' ');
                                }
                                strKey = String.Empty;
                                // getItemID builds the item key from column N67b0 and the mailbox
                                // ID. An empty key drops the record: no fields are set, nothing is
                                // stored and p_objItem stays null. Every item case below follows
                                // this same rule.
                                strKey = getItemID(ref p_dictColVal, "N67b0", strMailboxID);
                                if (!string.IsNullOrEmpty(strKey))
                                {
                                    // A fresh Mail replaces the one created above before any
                                    // fields are set. This fresh instance is the one that is
                                    // filled, stored and possibly returned.
                                    objEmailItem.m_oMail = new Mail();
                                    objEmailItem.m_messageID = strKey;
                                    // For 2013 the mailbox ID is kept on the worker and passed to
                                    // the setter. Older formats use the log-specific setter, which
                                    // also receives p_objLogRecordParams. m_oMail is passed by
                                    // ref, so the setter may replace it.
                                    if (m_appVariables.m_formatVersion == (int)EdbEngine.FormatVersion.EXCHANGE2013)
                                    {
                                        objEmailItem.strMailBoxID = strMailboxID;
                                        objEmailItem.SetMessageTableFields_2013(ref p_dictColVal, ref p_objTable.m_strTableName, out strMsgTableSuffix, ref objEmailItem.m_oMail, strMailboxID);
                                    }
                                    else
                                        objEmailItem.SetMessageTableLogFields(ref p_dictColVal, ref p_objTable.m_strTableName, out strMsgTableSuffix, ref objEmailItem.m_oMail, p_objLogRecordParams);
                                    int intFieldSize = 0;

                                    // The lock on lock_hshMessageMap covers both m_hshMessageMap
                                    // and m_hshAlternateMap in the email paths. A key already in
                                    // m_hshMessageMap has its entry replaced by this worker; any
                                    // other key goes to m_hshAlternateMap. The indexer overwrites
                                    // an earlier item with the same key, so the last record seen
                                    // for a key wins.
                                    lock (m_appVariables.lock_hshMessageMap)
                                    {
                                        try
                                        {
                                            if (!String.IsNullOrEmpty(strKey))
                                            {
                                                if (m_appVariables.m_hshMessageMap.ContainsKey(strKey))
                                                    m_appVariables.m_hshMessageMap[strKey] = objEmailItem;
                                                else
                                                {
                                                    m_appVariables.m_hshAlternateMap[strKey] = objEmailItem;
                                                }
                                            }
                                        }
                                        catch (Exception ex)
                                        { }
                                    }

                                    // Returns the mail only when at least one of To, sender
                                    // address, sender name, body or subject is non-empty, or when
                                    // it has an attachment. A mail with all of these empty is
                                    // still stored in the map above, but the caller gets null.
                                    if (!string.IsNullOrEmpty(objEmailItem.m_oMail.To) || !string.IsNullOrEmpty(objEmailItem.m_oMail.SenderEmailAddress) || !string.IsNullOrEmpty(objEmailItem.m_oMail.SenderName) || !string.IsNullOrEmpty(objEmailItem.m_oMail.Body) || !string.IsNullOrEmpty(objEmailItem.m_oMail.Subject) || ((GenericMessageItem)objEmailItem.m_oMail).Attachments.Count > 0)
                                        p_objItem = objEmailItem.m_oMail;
                                    else
                                        p_objItem = null;
                                }
                                break;
                            // Distribution lists share the contact case. The exact class, or any
                            // class whose upper-case form contains ".DIST", picks
                            // DistributionList. The setter is chosen by format first, then by page
                            // size: 32768 uses the _2010 setter and any other page size uses the
                            // plain one.
                            case "IPM.DistList":
                            case "IPM.Contact":
                                objContact = new EdbContact(m_appVariables);
                                strKey = String.Empty;
                                strKey = getItemID(ref p_dictColVal, "N67b0", strMailboxID);
                                if (!string.IsNullOrEmpty(strKey))
                                {
                                    objContact.m_messageID = strKey;
                                    if (m_appVariables.m_formatVersion == (int)EdbEngine.FormatVersion.EXCHANGE2013)
                                    {
                                        if (p_strType.ToUpper() == "IPM.DISTLIST" || p_strType.ToUpper().Contains(".DIST"))
                                            objContact.SetMessageTableFields_2013(ref p_dictColVal, strMailboxID, IPMClassType.DistributionList);
                                        else
                                            objContact.SetMessageTableFields_2013(ref p_dictColVal, strMailboxID, IPMClassType.Contact);
                                    }
                                    else if (m_appVariables.m_intPageSize == 32768)
                                    {
                                        if (p_strType.ToUpper() == "IPM.DISTLIST" || p_strType.ToUpper().Contains(".DIST"))
                                            objContact.SetMessageTableFields_2010(ref p_dictColVal, ref p_objTable.m_strTableName, IPMClassType.DistributionList);
                                        else
                                            objContact.SetMessageTableFields_2010(ref p_dictColVal, ref p_objTable.m_strTableName, IPMClassType.Contact);
                                    }
                                    else
                                    {
                                        if (p_strType.ToUpper() == "IPM.DISTLIST" || p_strType.ToUpper().Contains(".DIST"))
                                            objContact.SetMessageTableFields(ref p_dictColVal, ref p_objTable.m_strTableName, IPMClassType.DistributionList);
                                        else
                                            objContact.SetMessageTableFields(ref p_dictColVal, ref p_objTable.m_strTableName, IPMClassType.Contact);
                                    }

                                    // A contact goes into the static EdbContact.m_hshContactMap
                                    // when its key is already there, otherwise into
                                    // m_hshAlternateMap. This store is done without taking
                                    // lock_hshMessageMap, and the calendar, journal, task and note
                                    // stores below work the same way.
                                    if (EdbContact.m_hshContactMap.ContainsKey(strKey))
                                        EdbContact.m_hshContactMap[strKey] = objContact;
                                    else
                                        m_appVariables.m_hshAlternateMap[strKey] = objContact;
                                }
                                break;
                            // For formats other than 2013 the setter follows the page size: 4096
                            // uses _2003, 8192 uses _2007, and every other size, including 32768,
                            // uses _2010.
                            case "IPM.Appointment":
                                objCalendarMessage = new EdbCalendar(m_appVariables);
                                strKey = String.Empty;
                                strKey = getItemID(ref p_dictColVal, "N67b0", strMailboxID);
                                if (!string.IsNullOrEmpty(strKey))
                                {
                                    objCalendarMessage.m_messageID = strKey;
                                    if (m_appVariables.m_formatVersion == (int)EdbEngine.FormatVersion.EXCHANGE2013)
                                        objCalendarMessage.SetMessageTableFields_2013(ref p_dictColVal, ref p_objTable.m_strTableName, strMailboxID);
                                    else if (m_appVariables.m_intPageSize == 4096)
                                        objCalendarMessage.SetMessageTableFields_2003(ref p_dictColVal, ref p_objTable.m_strTableName);
                                    else if (m_appVariables.m_intPageSize == 8192)
                                        objCalendarMessage.SetMessageTableFields_2007(ref p_dictColVal, ref p_objTable.m_strTableName);
                                    else
                                        objCalendarMessage.SetMessageTableFields_2010(ref p_dictColVal, ref p_objTable.m_strTableName);

                                    if (EdbCalendar.m_hshCalendarMap.ContainsKey(strKey))
                                        EdbCalendar.m_hshCalendarMap[strKey] = objCalendarMessage;
                                    else
                                        m_appVariables.m_hshAlternateMap[strKey] = objCalendarMessage;
                                }
                                break;
                            // Outside 2013, 4096- and 8192-byte pages share the plain journal
                            // setter, and any other size uses _2010. Stored in the static
                            // EdbJounal.m_hshJournalMap when the key is already present there.
                            case "IPM.Journal":
                                objJournalItem = new EdbJounal(m_appVariables);
                                strKey = String.Empty;
                                strKey = getItemID(ref p_dictColVal, "N67b0", strMailboxID);
                                if (!string.IsNullOrEmpty(strKey))
                                {
                                    objJournalItem.m_messageID = strKey;
                                    if (m_appVariables.m_formatVersion == (int)EdbEngine.FormatVersion.EXCHANGE2013)
                                        objJournalItem.SetMessageTableFields_2013(ref p_dictColVal, ref p_objTable.m_strTableName, strMailboxID);
                                    else if (m_appVariables.m_intPageSize == 4096 || m_appVariables.m_intPageSize == 8192)
                                        objJournalItem.SetMessageTableFields(ref p_dictColVal, ref p_objTable.m_strTableName);
                                    else
                                        objJournalItem.SetMessageTableFields_2010(ref p_dictColVal, ref p_objTable.m_strTableName);

                                    if (EdbJounal.m_hshJournalMap.ContainsKey(strKey))
                                        EdbJounal.m_hshJournalMap[strKey] = objJournalItem;
                                    else
                                        m_appVariables.m_hshAlternateMap[strKey] = objJournalItem;
                                }
                                break;
                            // Outside 2013, only a 32768-byte page selects _2010; 4096, 8192 and
                            // any other size use the plain task setter.
                            case "IPM.Task":
                                objTask = new EdbTask(m_appVariables);
                                strKey = String.Empty;
                                strKey = getItemID(ref p_dictColVal, "N67b0", strMailboxID);
                                if (!string.IsNullOrEmpty(strKey))
                                {
                                    objTask.m_messageID = strKey;
                                    if (m_appVariables.m_formatVersion == (int)EdbEngine.FormatVersion.EXCHANGE2013)
                                        objTask.SetMessageTableFields_2013(ref p_dictColVal, ref p_objTable.m_strTableName, strMailboxID);
                                    else if (m_appVariables.m_intPageSize == 32768)
                                        objTask.SetMessageTableFields_2010(ref p_dictColVal, ref p_objTable.m_strTableName);
                                    else
                                        objTask.SetMessageTableFields(ref p_dictColVal, ref p_objTable.m_strTableName);

                                    if (EdbTask.m_hshTaskMap.ContainsKey(strKey))
                                        EdbTask.m_hshTaskMap[strKey] = objTask;
                                    else
                                        m_appVariables.m_hshAlternateMap[strKey] = objTask;
                                }
                                break;
                            // Sticky notes follow the journal page-size rule: 4096 and 8192 use
                            // the plain setter, any other size uses _2010. The static map here is
                            // EdbNote.f_hshNoteMap.
                            case "IPM.StickyNote":
                                objStickyNote = new EdbNote(m_appVariables);
                                strKey = String.Empty;
                                strKey = getItemID(ref p_dictColVal, "N67b0", strMailboxID);
                                if (!string.IsNullOrEmpty(strKey))
                                {
                                    objStickyNote.m_messageID = strKey;
                                    if (m_appVariables.m_formatVersion == (int)EdbEngine.FormatVersion.EXCHANGE2013)
                                        objStickyNote.SetMessageTableFields_2013(ref p_dictColVal, ref p_objTable.m_strTableName, strMailboxID);
                                    else if (m_appVariables.m_intPageSize == 4096 || m_appVariables.m_intPageSize == 8192)
                                        objStickyNote.SetMessageTableFields(ref p_dictColVal, ref p_objTable.m_strTableName);
                                    else
                                        objStickyNote.SetMessageTableFields_2010(ref p_dictColVal, ref p_objTable.m_strTableName);

                                    if (EdbNote.f_hshNoteMap.ContainsKey(strKey))
                                        EdbNote.f_hshNoteMap[strKey] = objStickyNote;
                                    else
                                        m_appVariables.m_hshAlternateMap[strKey] = objStickyNote;
                                }
                                break;
                            // Classes that matched no exact label are tested by substring in the
                            // order below. The tests are case-sensitive except the upper-cased
                            // ".DIST" check, and the first test that passes wins. For example,
                            // "IPM.Task.X" contains ".Task" and becomes a task, and
                            // "IPM.Schedule.Meeting.Request" contains ".Meeting" and becomes a
                            // calendar item.
                            default:
                                // Suffixed note classes are built and stored like IPM.Note but are
                                // never returned through p_objItem. For older formats they use
                                // SetMessageTableFields rather than the log-specific setter.
                                if (p_strType.Contains(".Note"))
                                {
                                    objEmailItem = new EmailItemWorker(m_appVariables);
                                    objEmailItem.m_oMail = new Mail();
                                    if (m_objParam != null)
                                    {
                                        objEmailItem.m_oMail.SenderEmailAddress = m_objParam.strFrom;
                                        objEmailItem.m_oMail.Subject = m_objParam.strSubject.Replace('\0', ' ');
                                    }
                                    strKey = String.Empty;
                                    strKey = getItemID(ref p_dictColVal, "N67b0", strMailboxID);
                                    if (!string.IsNullOrEmpty(strKey))
                                    {
                                        objEmailItem.m_messageID = strKey;
                                        if (m_appVariables.m_formatVersion == (int)EdbEngine.FormatVersion.EXCHANGE2013)
                                        {
                                            objEmailItem.strMailBoxID = strMailboxID;
                                            objEmailItem.SetMessageTableFields_2013(ref p_dictColVal, ref p_objTable.m_strTableName, out strMsgTableSuffix, ref objEmailItem.m_oMail, strMailboxID);
                                        }
                                        else
                                            objEmailItem.SetMessageTableFields(ref p_dictColVal, ref p_objTable.m_strTableName, out strMsgTableSuffix, ref objEmailItem.m_oMail);

                                        lock (m_appVariables.lock_hshMessageMap)
                                        {
                                            try
                                            {
                                                if (!String.IsNullOrEmpty(strKey))
                                                {
                                                    if (m_appVariables.m_hshMessageMap.ContainsKey(strKey))
                                                        m_appVariables.m_hshMessageMap[strKey] = objEmailItem;
                                                    else
                                                        m_appVariables.m_hshAlternateMap[strKey] = objEmailItem;
                                                }
                                            }
                                            catch (Exception ex)
                                            { }
                                        }
                                    }
                                }
                                else if (p_strType.Contains(".StickyNote"))
                                {
                                    // A class such as "IPM.StickyNote.X" does not contain ".Note",
                                    // because its dot comes before "StickyNote", so it reaches
                                    // this branch rather than the email one.
                                    objStickyNote = new EdbNote(m_appVariables);
                                    strKey = String.Empty;
                                    strKey = getItemID(ref p_dictColVal, "N67b0", strMailboxID);
                                    if (!string.IsNullOrEmpty(strKey))
                                    {
                                        objStickyNote.m_messageID = strKey;
                                        if (m_appVariables.m_formatVersion == (int)EdbEngine.FormatVersion.EXCHANGE2013)
                                            objStickyNote.SetMessageTableFields_2013(ref p_dictColVal, ref p_objTable.m_strTableName, strMailboxID);
                                        else if (m_appVariables.m_intPageSize == 4096 || m_appVariables.m_intPageSize == 8192)
                                            objStickyNote.SetMessageTableFields(ref p_dictColVal, ref p_objTable.m_strTableName);
                                        else
                                            objStickyNote.SetMessageTableFields_2010(ref p_dictColVal, ref p_objTable.m_strTableName);

                                        if (EdbNote.f_hshNoteMap.ContainsKey(strKey))
                                            EdbNote.f_hshNoteMap[strKey] = objStickyNote;
                                        else
                                            m_appVariables.m_hshAlternateMap[strKey] = objStickyNote;
                                    }
                                }
                                else if (p_strType.Contains(".Task"))
                                {
                                    objTask = new EdbTask(m_appVariables);
                                    strKey = String.Empty;
                                    strKey = getItemID(ref p_dictColVal, "N67b0", strMailboxID);
                                    if (!string.IsNullOrEmpty(strKey))
                                    {
                                        objTask.m_messageID = strKey;
                                        if (m_appVariables.m_formatVersion == (int)EdbEngine.FormatVersion.EXCHANGE2013)
                                            objTask.SetMessageTableFields_2013(ref p_dictColVal, ref p_objTable.m_strTableName, strMailboxID);
                                        else if (m_appVariables.m_intPageSize == 32768)
                                            objTask.SetMessageTableFields_2010(ref p_dictColVal, ref p_objTable.m_strTableName);
                                        else
                                            objTask.SetMessageTableFields(ref p_dictColVal, ref p_objTable.m_strTableName);

                                        if (EdbTask.m_hshTaskMap.ContainsKey(strKey))
                                            EdbTask.m_hshTaskMap[strKey] = objTask;
                                        else
                                            m_appVariables.m_hshAlternateMap[strKey] = objTask;
                                    }
                                }
                                else if (p_strType.Contains(".Journal") || p_strType.Contains(".Activity"))
                                {
                                    // Both ".Journal" and ".Activity" classes become journal
                                    // items, using the same setter and page-size rule as the exact
                                    // IPM.Journal case.
                                    objJournalItem = new EdbJounal(m_appVariables);
                                    strKey = String.Empty;
                                    strKey = getItemID(ref p_dictColVal, "N67b0", strMailboxID);
                                    if (!string.IsNullOrEmpty(strKey))
                                    {
                                        objJournalItem.m_messageID = strKey;
                                        if (m_appVariables.m_formatVersion == (int)EdbEngine.FormatVersion.EXCHANGE2013)
                                            objJournalItem.SetMessageTableFields_2013(ref p_dictColVal, ref p_objTable.m_strTableName, strMailboxID);
                                        else if (m_appVariables.m_intPageSize == 4096 || m_appVariables.m_intPageSize == 8192)
                                            objJournalItem.SetMessageTableFields(ref p_dictColVal, ref p_objTable.m_strTableName);
                                        else
                                            objJournalItem.SetMessageTableFields_2010(ref p_dictColVal, ref p_objTable.m_strTableName);

                                        if (EdbJounal.m_hshJournalMap.ContainsKey(strKey))
                                            EdbJounal.m_hshJournalMap[strKey] = objJournalItem;
                                        else
                                            m_appVariables.m_hshAlternateMap[strKey] = objJournalItem;
                                    }
                                }
                                else if (p_strType.Contains(".Appointment") || p_strType.Contains(".Meeting"))
                                {
                                    // ".Meeting" classes are built as calendar items, with the
                                    // same page-size rule as the exact IPM.Appointment case.
                                    objCalendarMessage = new EdbCalendar(m_appVariables);
                                    strKey = String.Empty;
                                    strKey = getItemID(ref p_dictColVal, "N67b0", strMailboxID);
                                    if (!string.IsNullOrEmpty(strKey))
                                    {
                                        objCalendarMessage.m_messageID = strKey;
                                        if (m_appVariables.m_formatVersion == (int)EdbEngine.FormatVersion.EXCHANGE2013)
                                            objCalendarMessage.SetMessageTableFields_2013(ref p_dictColVal, ref p_objTable.m_strTableName, strMailboxID);
                                        else if (m_appVariables.m_intPageSize == 4096)
                                            objCalendarMessage.SetMessageTableFields_2003(ref p_dictColVal, ref p_objTable.m_strTableName);
                                        else if (m_appVariables.m_intPageSize == 8192)
                                            objCalendarMessage.SetMessageTableFields_2007(ref p_dictColVal, ref p_objTable.m_strTableName);
                                        else
                                            objCalendarMessage.SetMessageTableFields_2010(ref p_dictColVal, ref p_objTable.m_strTableName);

                                        if (EdbCalendar.m_hshCalendarMap.ContainsKey(strKey))
                                            EdbCalendar.m_hshCalendarMap[strKey] = objCalendarMessage;
                                        else
                                            m_appVariables.m_hshAlternateMap[strKey] = objCalendarMessage;
                                    }
                                }
                                else if (p_strType.Contains(".Contact") || p_strType.ToUpper().Contains(".DIST"))
                                {
                                    // ".Contact" is matched case-sensitively, while ".DIST" is
                                    // matched on the upper-cased class. For 2013 the list type
                                    // follows the class as in the exact case; for other formats
                                    // the setters get IPMClassType.Contact in this branch.
                                    objContact = new EdbContact(m_appVariables);
                                    strKey = String.Empty;
                                    strKey = getItemID(ref p_dictColVal, "N67b0", strMailboxID);
                                    if (!string.IsNullOrEmpty(strKey))
                                    {
                                        objContact.m_messageID = strKey;
                                        if (m_appVariables.m_formatVersion == (int)EdbEngine.FormatVersion.EXCHANGE2013)
                                        {
                                            if (p_strType.ToUpper() == "IPM.DISTLIST" || p_strType.ToUpper().Contains(".DIST"))
                                                objContact.SetMessageTableFields_2013(ref p_dictColVal, strMailboxID, IPMClassType.DistributionList);
                                            else
                                                objContact.SetMessageTableFields_2013(ref p_dictColVal, strMailboxID, IPMClassType.Contact);
                                        }
                                        else if (m_appVariables.m_intPageSize == 32768)
                                            objContact.SetMessageTableFields_2010(ref p_dictColVal, ref p_objTable.m_strTableName, IPMClassType.Contact);
                                        else
                                            objContact.SetMessageTableFields(ref p_dictColVal, ref p_objTable.m_strTableName, IPMClassType.Contact);

                                        if (EdbContact.m_hshContactMap.ContainsKey(strKey))
                                            EdbContact.m_hshContactMap[strKey] = objContact;
                                        else
                                            m_appVariables.m_hshAlternateMap[strKey] = objContact;
                                    }
                                }
                                else
                                {
                                    // Any class that passes none of the tests, including an empty
                                    // one, becomes an email stored under its key, but it is not
                                    // returned to the caller. A null p_strType also reaches the
                                    // default label; Contains then throws, the outer catch logs it
                                    // and no item is built.
                                    objEmailItem = new EmailItemWorker(m_appVariables);
                                    objEmailItem.m_oMail = new Mail();
                                    if (m_objParam != null)
                                    {
                                        objEmailItem.m_oMail.SenderEmailAddress = m_objParam.strFrom;
                                        objEmailItem.m_oMail.Subject = m_objParam.strSubject.Replace('\0', ' ');
                                    }
                                    strKey = String.Empty;
                                    strKey = getItemID(ref p_dictColVal, "N67b0", strMailboxID);
                                    if (!string.IsNullOrEmpty(strKey))
                                    {
                                        objEmailItem.m_messageID = strKey;
                                        if (m_appVariables.m_formatVersion == (int)EdbEngine.FormatVersion.EXCHANGE2013)
                                        {
                                            objEmailItem.strMailBoxID = strMailboxID;
                                            objEmailItem.SetMessageTableFields_2013(ref p_dictColVal, ref p_objTable.m_strTableName, out strMsgTableSuffix, ref objEmailItem.m_oMail, strMailboxID);
                                        }
                                        else
                                            objEmailItem.SetMessageTableFields(ref p_dictColVal, ref p_objTable.m_strTableName, out strMsgTableSuffix, ref objEmailItem.m_oMail);

                                        lock (m_appVariables.lock_hshMessageMap)
                                        {
                                            try
                                            {
                                                if (!String.IsNullOrEmpty(strKey))
                                                {
                                                    if (m_appVariables.m_hshMessageMap.ContainsKey(strKey))
                                                        m_appVariables.m_hshMessageMap[strKey] = objEmailItem;
                                                    else
                                                        m_appVariables.m_hshAlternateMap[strKey] = objEmailItem;
                                                }
                                            }
                                            catch (Exception ex)
                                            { }
                                        }
                                    }
                                }
                                break;
                        }

                        break;
                    // The key comes from getItemID over column Q3f88 and the mailbox ID, not from
                    // the raw column as in the numbered attachment cases below. The setter assigns
                    // objItemAttachment through out, replacing the instance created just before.
                    case "1-23":
                        objAttachment = new EdbAttachment(m_appVariables);
                        objItemAttachment = new TORTEZA.SysMessagingItems.Attachment();
                        strKey = String.Empty;
                        strKey = getItemID(ref p_dictColVal, "Q3f88", strMailboxID);
                        if (m_appVariables.m_formatVersion == (int)EdbEngine.FormatVersion.EXCHANGE2013)
                        {
                            objAttachment.SetFields_2013(ref p_dictColVal, strMailboxID, out objItemAttachment);
                        }
                        else
                            objAttachment.SetFields(ref p_dictColVal, out objItemAttachment);

                        // Fields are set even when the key is empty, but only a non-empty key
                        // stores the attachment. A repeated key overwrites the earlier attachment
                        // in m_hshAttachmentMap.
                        if (!string.IsNullOrEmpty(strKey))
                        {
                            // Every write to m_hshAttachmentMap in this method is made under
                            // lock_hshAttachmentMap.
                            lock (m_appVariables.lock_hshAttachmentMap)
                            {
                                m_appVariables.m_hshAttachmentMap[strKey] = objItemAttachment;
                            }
                        }

                        break;
                    // Reached only from Body- tables with an L3705 value of "1" and 32768-byte
                    // pages. The key is the text of the first Q674a value. An empty key logs an
                    // error; a missing column or null value skips storing without a log.
                    case "2k10_Attach":
                        objAttachment = new EdbAttachment(m_appVariables);
                        objItemAttachment = new TORTEZA.SysMessagingItems.Attachment();
                        objAttachment.SetFields_2010(ref p_dictColVal, p_objTable,out objItemAttachment);
                        if (p_dictColVal.ContainsKey("Q674a"))
                        {
                            ArrayList value = p_dictColVal["Q674a"];
                            if (value != null && null != value[0])
                            {
                                strKey = value[0].ToString();
                                if (strKey != "")
                                {
                                    lock (m_appVariables.lock_hshAttachmentMap)
                                    {
                                        m_appVariables.m_hshAttachmentMap[strKey] = objItemAttachment;
                                    }
                                }
                                else
                                    EdbEngine.ObjectHolder.m_objLogFile.Error("Q674a is empty");
                            }
                        }
                        break;

                    // Reached from Body- tables with an L3705 value of "5". Unlike the other
                    // attachment cases, this one stores nothing in m_hshAttachmentMap and returns
                    // nothing. objAttachment.IsEmbedded is set before SetFields_2010 runs.
                    case "2k10_Attach_Embedded":
                        objAttachment = new EdbAttachment(m_appVariables);
                        objItemAttachment = new TORTEZA.SysMessagingItems.Attachment();
                        objItemAttachment.IsEmbeded = true;
                        objAttachment.IsEmbedded = true;
                        objAttachment.SetFields_2010(ref p_dictColVal, p_objTable, out objItemAttachment);
                        break;

                    // Reached from Body- tables with an L3705 value of "6". Keyed and stored
                    // exactly like 2k10_Attach, with an error logged for an empty Q674a value.
                    case "2k10_OLEAttach":
                        objAttachment = new EdbAttachment(m_appVariables);
                        objItemAttachment = new TORTEZA.SysMessagingItems.Attachment();
                        objAttachment.SetFields_2010(ref p_dictColVal, p_objTable, out objItemAttachment);
                        if (p_dictColVal.ContainsKey("Q674a"))
                        {
                            ArrayList value = p_dictColVal["Q674a"];
                            if (value != null && null != value[0])
                            {
                                strKey = value[0].ToString();
                                if (strKey != "")
                                {
                                    lock (m_appVariables.lock_hshAttachmentMap)
                                    {
                                        m_appVariables.m_hshAttachmentMap[strKey] = objItemAttachment;
                                    }
                                }
                                else
                                    EdbEngine.ObjectHolder.m_objLogFile.Error("Q674a is empty");
                            }
                        }
                        break;
                    // Reached only by a table named exactly "1-A", because no prefix rule produces
                    // this key. The key is the raw first Q3f88 value rather than getItemID's
                    // result, and for every format the plain SetFields is used.
                    case "1-A":
                        objAttachment = new EdbAttachment(m_appVariables);
                        objItemAttachment = new TORTEZA.SysMessagingItems.Attachment();
                        objAttachment.SetFields(ref p_dictColVal, out objItemAttachment);
                        if (p_dictColVal.ContainsKey("Q3f88"))
                        {
                            ArrayList value = p_dictColVal["Q3f88"];
                            if (value != null && null != value[0])
                            {
                                strKey = value[0].ToString();
                                if (!string.IsNullOrEmpty(strKey))
                                {
                                    lock (m_appVariables.lock_hshAttachmentMap)
                                    {
                                        m_appVariables.m_hshAttachmentMap[strKey] = objItemAttachment;
                                    }
                                }
                            }
                        }
                        break;
                    // Same as 1-A but for a table named exactly "1-24": raw Q3f88 key, and stored
                    // only when the key is non-empty.
                    case "1-24":
                        objAttachment = new EdbAttachment(m_appVariables);
                        objItemAttachment = new TORTEZA.SysMessagingItems.Attachment();
                        objAttachment.SetFields(ref p_dictColVal, out objItemAttachment);
                        if (p_dictColVal.ContainsKey("Q3f88"))
                        {
                            ArrayList value = p_dictColVal["Q3f88"];
                            if (value != null && null != value[0])
                            {
                                strKey = value[0].ToString();
                                if (strKey != "")
                                {
                                    lock (m_appVariables.lock_hshAttachmentMap)
                                    {
                                        m_appVariables.m_hshAttachmentMap[strKey] = objItemAttachment;
                                    }
                                }
                            }
                        }
                        break;
                    // A missing Q3f88 column is logged at debug level, and nothing is stored.
                    // Setting value and objAttachment to null afterwards only drops local
                    // references.
                    case "1-78271C":
                        objAttachment = new EdbAttachment(m_appVariables);
                        objItemAttachment = new TORTEZA.SysMessagingItems.Attachment();
                        objAttachment.SetFields(ref p_dictColVal, out objItemAttachment);
                        if (p_dictColVal.ContainsKey("Q3f88"))
                        {
                            ArrayList value = p_dictColVal["Q3f88"];
                            if (value != null && null != value[0])
                            {
                                strKey = value[0].ToString();
                                if (strKey != "")
                                {
                                    lock (m_appVariables.lock_hshAttachmentMap)
                                    {
                                        m_appVariables.m_hshAttachmentMap[strKey] = objItemAttachment;
                                    }
                                }
                                value = null;
                            }
                        }
                        else
                            EdbEngine.ObjectHolder.m_objLogFile.Debug("key not found for special attach");

                        objAttachment = null;
                        break;
                    // Same handling as 1-78271C for a table named exactly "1-271A", including the
                    // debug log when Q3f88 is missing.
                    case "1-271A":
                        objAttachment = new EdbAttachment(m_appVariables);
                        objItemAttachment = new TORTEZA.SysMessagingItems.Attachment();
                        objAttachment.SetFields(ref p_dictColVal, out objItemAttachment);
                        if (p_dictColVal.ContainsKey("Q3f88"))
                        {
                            ArrayList value = p_dictColVal["Q3f88"];
                            if (value != null && null != value[0])
                            {
                                strKey = value[0].ToString();
                                if (strKey != "")
                                {
                                    lock (m_appVariables.lock_hshAttachmentMap)
                                    {
                                        m_appVariables.m_hshAttachmentMap[strKey] = objItemAttachment;
                                    }
                                }
                                value = null;
                            }
                        }
                        else
                            EdbEngine.ObjectHolder.m_objLogFile.Debug("key not found for special attach");

                        objAttachment = null;
                        break;

                    // A new EdbMessage is used only to add this row's property mapping to a global
                    // hash for the mailbox; no item is built or returned.
                    case "ExtendedPropertyNameMapping":
                        objMessage = new EdbMessage(m_appVariables);
                        objMessage.AddPropertyMappingToGlobalHash_2013(ref p_dictColVal,  strMailboxID);
                        break;
                    // Rows from tables not mapped above are placed by their folder. The first
                    // Q6748 value is taken as the folder ID only when FolderIdToMailboxMap
                    // contains it. The string cast throws InvalidCastException if that value is
                    // not a string, and the outer catch logs it.
                    default:

                        EdbFolder objMailBoxFolder = null;
                        string strFolderName = "";
                        string strFolderId = null;
                        if (p_dictColVal.ContainsKey("Q6748") && p_dictColVal["Q6748"] != null)//for public folders
                        {
                            ArrayList objData = p_dictColVal["Q6748"];
                            if (m_appVariables.FolderIdToMailboxMap.Contains(objData[0]))
                                strFolderId = (string)objData[0];
                        }

                        if (!string.IsNullOrEmpty(strFolderId))
                        {
                            // In a mailbox scan the folder ID leads to a mailbox ID, then to the
                            // mailbox, then to the folder in its MailBoxFolders. In a
                            // public-folder scan the folder is looked up in PublicFolders of the
                            // entry under key 0 in hshEDBPublicFolder. A cast to the wrong type,
                            // or a null mailbox, throws here and is logged by the outer catch.
                            if (!m_appVariables.isPublicFolderScan)
                            {
                                object objMailboxID = m_appVariables.FolderIdToMailboxMap[strFolderId];
                                EdbMailbox objEdbMailbox = (EdbMailbox)m_appVariables.hshMailbox[objMailboxID];
                                objMailBoxFolder = (EdbFolder)objEdbMailbox.MailBoxFolders[strFolderId];
                            }
                            else
                            {
                                //--public folder
                                EDBPublicFolder objEDBPublicFolder = (EDBPublicFolder)m_appVariables.hshEDBPublicFolder[0];
                                objMailBoxFolder = (EdbFolder)objEDBPublicFolder.PublicFolders[strFolderId];
                            }
                        }

                        if (objMailBoxFolder != null)
                        {

                            // Logs the count before incrementing it, so the first record routed to
                            // a folder logs 0. logCount lives on the folder object and keeps
                            // counting across calls.
                            EdbEngine.ObjectHolder.m_objLogFile.Info("FolderName =" + objMailBoxFolder.strFolderName + ", count =" + objMailBoxFolder.logCount);
                            objMailBoxFolder.logCount++;


                            // The folder's container class picks the item type; a null class, or a
                            // class with no label here, builds a generic EdbMessage. Most setters
                            // below receive strFolderName, which is always empty, in place of a
                            // table name. The 8192 and other page-size calendar setters get the
                            // table name instead.
                            if (null != objMailBoxFolder.strContainerClass)
                            {
                                EdbEngine.ObjectHolder.m_objLogFile.Info("Container class : " + objMailBoxFolder.strContainerClass);
                                switch (objMailBoxFolder.strContainerClass)
                                {
                                    case "IPF.Appointment":
                                        objCalendarMessage = new EdbCalendar(m_appVariables);
                                        // There is no format check in this case: any page size
                                        // other than 4096 or 8192 uses _2010, whatever the format
                                        // version.
                                        if (m_appVariables.m_intPageSize == 4096)
                                            objCalendarMessage.SetMessageTableFields_2003(ref p_dictColVal, ref strFolderName);
                                        else if (m_appVariables.m_intPageSize == 8192)
                                            objCalendarMessage.SetMessageTableFields_2007(ref p_dictColVal, ref p_objTable.m_strTableName);
                                        else
                                            objCalendarMessage.SetMessageTableFields_2010(ref p_dictColVal, ref p_objTable.m_strTableName);
                                        objCalendarMessage.AddItemToGlobalHash();

                                        break;
                                    case "IPF.Contact":

                                        objContact = new EdbContact(m_appVariables);
                                        // For 2013 the record is stored as an EdbMessage tagged
                                        // with the folder ID instead of being read into the
                                        // contact. 2010 uses the _2010 contact setter, and any
                                        // other format uses the plain one.
                                        if ((int)EdbEngine.FormatVersion.EXCHANGE2013 == m_appVariables.m_formatVersion)
                                        {
                                            
                                            objMessage = new EdbMessage(m_appVariables);
                                            objMessage.strFolderId = strFolderId;
                                            objMessage.AddItemToGlobalHash();
                                        }
                                        else if ((int)EdbEngine.FormatVersion.EXCHANGE2010 == m_appVariables.m_formatVersion)
                                        {
                                                objContact.SetMessageTableFields_2010(ref p_dictColVal, ref strFolderName, IPMClassType.Contact);
                                        }
                                        else
                                        {
                                                objContact.SetMessageTableFields(ref p_dictColVal, ref strFolderName, IPMClassType.Contact);
                                        }
                                        // Runs after the format branch above, for every format.
                                        objContact.AddItemToGlobalHash();
                                        break;
                                    // Sticky notes, journals and tasks in a known folder use their
                                    // plain setters regardless of format or page size.
                                    case "IPF.StickyNote":
                                        objStickyNote = new EdbNote(m_appVariables);
                                        objStickyNote.SetMessageTableFields(ref p_dictColVal, ref strFolderName);
                                        objStickyNote.AddItemToGlobalHash();
                                        break;
                                    // Mail folders store a generic EdbMessage tagged with its
                                    // folder ID. The default label below does the same for any
                                    // container class not listed here.
                                    case "IPF.Note":
                                        objMessage = new EdbMessage(m_appVariables);
                                        objMessage.strFolderId = strFolderId;
                                        objMessage.SetFields(ref p_dictColVal);
                                        objMessage.AddItemToGlobalHash();
                                        break;
                                    case "IPF.Journal":
                                        objJournalItem = new EdbJounal(m_appVariables);
                                        objJournalItem.SetMessageTableFields(ref p_dictColVal, ref strFolderName);
                                        objJournalItem.AddItemToGlobalHash();
                                        break;
                                    case "IPF.Task":
                                        objTask = new EdbTask(m_appVariables);
                                        objTask.SetMessageTableFields(ref p_dictColVal, ref strFolderName);
                                        objTask.AddItemToGlobalHash();
                                        break;

                                    default:
                                        {
                                            objMessage = new EdbMessage(m_appVariables);
                                            objMessage.strFolderId = strFolderId;
                                            objMessage.SetFields(ref p_dictColVal);
                                            objMessage.AddItemToGlobalHash();
                                        }
                                        break;
                                }
                            }
                            else
                            {
                                // With no container class the message is stored without
                                // strFolderId being set.
                                EdbEngine.ObjectHolder.m_objLogFile.Info("Container class found null..");
                                objMessage = new EdbMessage(m_appVariables);
                                objMessage.SetFields(ref p_dictColVal);
                                objMessage.AddItemToGlobalHash();
                            }
                        }
                        else if (m_appVariables.m_formatVersion == ((int)EdbEngine.FormatVersion.EXCHANGE2013))
                        {
                            objMessage = new EdbMessage(m_appVariables);
                            objMessage.SetFields_2013(ref p_dictColVal);
                            objMessage.AddItemToGlobalHash_2013(strMailboxID);
                        }

                        break;

                }
            }
            catch (Exception ex)
            {
                // Any exception thrown while building or storing, including from the field setters
                // and casts, is logged with its message and stack trace and is not rethrown.
                // p_objItem stays null, since it is assigned only as the last step of the IPM.Note
                // case.
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            // Callers learn what was built through p_objItem and the shared maps, not from this
            // value, which stays false.
            return blnrrec;

        }
    }
    
    
}
