/*
 * Maps one message row, given as a dictionary from column name to an ArrayList of values, onto a
 * Mail object, decoding hex text, compressed RTF and sender blobs on the way.
 * SetMessageTableFields either extracts the EML from an STM file, writes it with CreateEml and
 * re-parses it in ConvertEmlToEdbMsgObj, or maps the columns one by one; SetMessageTableLogFields
 * takes the column route for log records. SetMessageTableFields_2013 unpacks a property blob
 * through SetProperties_2013 before the named columns, and the view-table methods fill gaps in
 * m_oMail. Attachment passes rebuild m_attachOffsetList, tagging each kept attachment with
 * m_messageID.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using TORTEZA.MessagingHelper;
using EdbEngine;
using TORTEZA.SysMessagingItems;
using TORTEZA.MailExaminerCommon;
using TORTEZA.DDStreamReader;
using Chilkat;

namespace PrinoVex.Recovery.Edb
{
    /// <summary>
    /// An instance keeps per-message state between calls: m_oMail, m_messageID, m_attachOffsetList
    /// and the sender and subject properties. One worker therefore describes one message at a time.
    /// Most public properties have internal setters, so outside code can only read them, except
    /// SentOn, RTFBody and Importance, which are publicly writable.
    /// </summary>
    [Serializable]
    /// <summary>
    /// This class represents a EmailItem
    /// </summary>
    public class EmailItemWorker
    {
        #region Private Members
        /// <summary>
        /// Settings and helpers handed in at construction: the STM and destination paths, the demo
        /// flag, the stop flag, the sender mapping tables, the mailbox table and m_objHelper for
        /// hex and decompression work. The methods below use it without a null check.
        /// </summary>
        private EdbEngine.ApplicationVariables m_appVariables;
        #region Logger Members
        internal static log4net.ILog m_objLogFile = log4net.LogManager.GetLogger("");
        #endregion        

        internal GenericMessageItem m_embededMsgOtherThanMail;
        /// <summary>
        /// Target Mail for SetPropertiesFromViewTable, SetMessageTableFields_2013 and
        /// SetProperties_2013. These methods take no Mail argument, so it must be assigned before
        /// they run; only the second view-table overload checks it for null.
        /// </summary>
        internal Mail m_oMail;
        internal EdbMessageOffset m_edbMessageOffset;
        /// <summary>
        /// Replaced by a new list whenever an attachment pass starts, then given one
        /// AttachmentOffset for each attachment that is kept. Within a pass it therefore matches
        /// the Mail's Attachments list in order and count.
        /// </summary>
        internal ArrayList m_attachOffsetList;
        /// <summary>
        /// Copied into every AttachmentOffset built in this class. In the 2013 path it also goes
        /// into the MailID that is placed on m_oMail.
        /// </summary>
        internal string m_messageID;


        private string m_Subject;
        private EdbRecipient[] m_objTo;
        private EdbRecipient[] m_objCC;
        private EdbRecipient[] m_objBCC;
        private EdbRecipient m_objFrom;
        private string m_strSenderEmail;
        private string m_mailBoxID;

        private DateTime m_SentOn;
        private string m_RTFBody;
        /// <summary>
        /// Backs Importance. The two older SetMessageTable methods also use Importance as scratch
        /// space while parsing L26 and L17, so after a call it holds the last parsed value plus
        /// one, even when that value was rejected.
        /// </summary>
        private int m_Importance;
        internal string m_Body;

        // added derived fields
        internal EdbAttachment[] objAttachment;
        private string m_strMessageID;
        private string m_strTransportHeader;
        #endregion
        #region Public Members

        /// <summary>
        /// Both older SetMessageTable methods test this worker-level subject, not the Mail's,
        /// before copying the S70 and Le08 columns. Those columns are copied only while it is null
        /// or empty.
        /// </summary>
        public string strSubject { get { return m_Subject; } internal set { m_Subject = value; } }
        public EdbRecipient[] To { get { return m_objTo; } internal set { m_objTo = value; } }
        public EdbRecipient[] CC { get { return m_objCC; } internal set { m_objCC = value; } }
        public EdbRecipient[] BCC { get { return m_objBCC; } internal set { m_objBCC = value; } }
        /// <summary>
        /// The two older SetMessageTable methods read this From, when it has been set, to seed
        /// SenderName and SenderEmailAddress before decoding the sender columns.
        /// </summary>
        public EdbRecipient From { get { return m_objFrom; } internal set { m_objFrom = value; } }

        public string strSenderEmail { get { return m_strSenderEmail; } internal set { m_strSenderEmail = value; } }
        public string strMailBoxID { get { return m_mailBoxID; } internal set { m_mailBoxID = value; } }

        /// <summary>
        /// The catch blocks around the T836e date and the S7d header log this worker's SentOn, not
        /// the Mail's.
        /// </summary>
        public DateTime SentOn { get { return m_SentOn; } set { m_SentOn = value; } }
        public string RTFBody { get { return m_RTFBody; } set { m_RTFBody = value; } }
        public int Importance { get { return m_Importance; } set { m_Importance = value; } }
        public string MessageBody { get { return m_Body; } internal set { m_Body = value; } }

        public EdbAttachment[] Attachments { get { return objAttachment; } internal set { objAttachment = value; } }

        public string strMessageID { get { return m_strMessageID; } internal set { m_strMessageID = value; } }
        public string strTransportHeader { get { return m_strTransportHeader; } internal set { m_strTransportHeader = value; } }
        #endregion
        /// <summary>
        /// public parameterized constructor
        /// </summary>
        /// <param name="p_appVariables"></param>
        public EmailItemWorker(EdbEngine.ApplicationVariables p_appVariables)
        {
            // Stored as given. Every method that reads settings, paths or helpers goes through
            // this reference.
            m_appVariables = p_appVariables;
        }

        #region ConversionEML
        /// <summary>
        /// This function is used to convert raw EML array to EDB Email structure 
        /// </summary>
        /// <param name="p_objEmldata">Raw EML array</param>
        /// <param name="p_emailItem">Converted EdbEmailItem structure</param>
        /// <returns>New EML file path</returns>
        private string ConvertEmlToEdbMsgObj(object p_objEmldata, ref Mail p_emailItem)
        {
            // Writes the raw EML bytes to a new file and fills p_emailItem from it. The header
            // mapping of MailManipulator is tried first; when it succeeds, p_emailItem is replaced
            // by the manipulator's Mail and the file is kept. Otherwise the Email class loads the
            // file, and attachments, recipients, sender, subject, size, bodies and header are
            // copied field by field before the file is deleted. Every exception is swallowed, and
            // the path is returned on all routes.
            string strEmlPath = null;
            int iLoopCount = 0;
            int iAttachmentCnt = 0;
            try
            {
                // true selects the raw-bytes route of CreateEml. When writing fails, the returned
                // path is empty and the parsing steps that follow fail inside the outer try.
                strEmlPath = CreateEml(p_objEmldata, true);

                MailManipulator oMailManipulator = new MailManipulator();
                // The Mail's FolderPath is read here, before p_emailItem may be replaced on the
                // next line, and is passed together with the destination folder.
                if (oMailManipulator.MailHeaderPropertiesMapping(strEmlPath, p_emailItem.FolderPath, m_appVariables.m_strDestFolderPath, null))
                {
                    // Because p_emailItem is a ref parameter, the caller's variable now points at
                    // the manipulator's Mail. Anything set earlier on the old object, such as its
                    // class type, is not carried over.
                    p_emailItem = oMailManipulator.m_objMail;
                    m_attachOffsetList = new ArrayList();
                    // Attachments here come from the manipulator. Every entry gets an offset, with
                    // no blank-entry filter, and a null Attachments list simply skips the loop.
                    for (iLoopCount = 0; p_emailItem.Attachments != null && iLoopCount < p_emailItem.Attachments.Count; iLoopCount++)
                    {
                        Attachment objAttachment = (Attachment)p_emailItem.Attachments[iLoopCount];
                        // IDs come from the loop index, so the first attachment gets
                        // generateSTMAttachmentID(0). The same call feeds the offset entry on the
                        // next line, so the Attachment_ID and the AttachmentOffset carry the same
                        // key.
                        objAttachment.Attachment_ID = new AttachmentID("", "", "", "", ObjectHolder.generateSTMAttachmentID(iLoopCount));
                        m_attachOffsetList.Add(new AttachmentOffset("", ObjectHolder.generateSTMAttachmentID(iLoopCount), m_messageID, objAttachment.FileName));
                    }
                }
                else
                {
                    // Fallback when the header mapping fails. If LoadEml also fails, nothing is
                    // copied and the file stays on disk.
                    Email Msg = new Email();
                    bool success = Msg.LoadEml(strEmlPath);
                    if (success)
                    {
                        // iAttachmentCnt is reused below as the Bcc, CC and To counts in turn.
                        iAttachmentCnt = Msg.NumAttachments;
                        if (iAttachmentCnt > 0)
                        {

                            // Both lists are replaced only when the message has attachments. With
                            // zero attachments, they keep whatever they held before.
                            p_emailItem.Attachments = new ArrayList();
                            m_attachOffsetList = new ArrayList();
                            for (iLoopCount = 0; iLoopCount < iAttachmentCnt; iLoopCount++)
                            {
                                Attachment objAttachmentsArray = new Attachment();
                                objAttachmentsArray.FileName = Msg.GetAttachmentFilename(iLoopCount);

                                try
                                {
                                    // Path.GetExtension keeps the leading dot, so "report.pdf"
                                    // gives ".pdf". A name it rejects throws, and the empty catch
                                    // leaves Extension unset.
                                    if (!string.IsNullOrEmpty(objAttachmentsArray.FileName))
                                        objAttachmentsArray.Extension = System.IO.Path.GetExtension(objAttachmentsArray.FileName);
                                }
                                catch { }

                                objAttachmentsArray.AsArray = Msg.GetAttachmentData(iLoopCount);

                                // FileSize stays at its default when GetAttachmentData returns
                                // null.
                                if (objAttachmentsArray.AsArray != null)
                                    objAttachmentsArray.FileSize = objAttachmentsArray.AsArray.Length;

                                objAttachmentsArray.ContentID = Msg.GetAttachmentContentID(iLoopCount);


                                if (objAttachmentsArray != null)
                                {
                                    bool boolAttachValid = false;
                                    // boolAttachValid becomes true only for a wholly blank entry:
                                    // no data, no file name, no extension, zero size and not
                                    // embedded. Only entries where it stays false are kept. Kept
                                    // entries still take IDs from their original index, so a blank
                                    // second attachment leaves IDs for indexes 0 and 2.
                                    if (objAttachmentsArray.AsArray == null && string.IsNullOrEmpty(objAttachmentsArray.FileName) &&
                                        string.IsNullOrEmpty(objAttachmentsArray.Extension) && objAttachmentsArray.FileSize == 0 &&
                                        !objAttachmentsArray.IsEmbeded)
                                        boolAttachValid = true;

                                    if (!boolAttachValid)
                                    {
                                        objAttachmentsArray.Attachment_ID = new AttachmentID("", "", "", "", ObjectHolder.generateSTMAttachmentID(iLoopCount));

                                        p_emailItem.Attachments.Add(objAttachmentsArray);

                                        AttachmentOffset oAttachmentOffset = new AttachmentOffset("", ObjectHolder.generateSTMAttachmentID(iLoopCount),
                                                                                                  m_messageID, objAttachmentsArray.FileName);

                                        m_attachOffsetList.Add(oAttachmentOffset);
                                    }
                                }
                                else
                                    ObjectHolder.m_objLogFile.Info("Attachment object null");
                            }
                        }

                        iAttachmentCnt = Msg.NumBcc;
                        if (iAttachmentCnt > 0)
                        {
                            // Each address is appended with a trailing ';' to whatever BCC already
                            // holds. Starting from null, "a@x" and "b@x" give "a@x;b@x;", and
                            // TrimEnd then drops the final separator. The CC and To blocks below
                            // follow the same pattern.
                            for (iLoopCount = 0; iLoopCount < iAttachmentCnt; iLoopCount++)
                                p_emailItem.BCC = p_emailItem.BCC + Msg.GetBcc(iLoopCount) + ";";

                            if (!string.IsNullOrEmpty(p_emailItem.BCC))
                                p_emailItem.BCC = p_emailItem.BCC.TrimEnd(';');
                        }

                        iAttachmentCnt = Msg.NumCC;
                        if (iAttachmentCnt > 0)
                        {
                            for (iLoopCount = 0; iLoopCount < iAttachmentCnt; iLoopCount++)
                                p_emailItem.CC = p_emailItem.CC + Msg.GetCC(iLoopCount) + ";";

                            if (!string.IsNullOrEmpty(p_emailItem.CC))
                                p_emailItem.CC = p_emailItem.CC.TrimEnd(';');
                        }

                        iAttachmentCnt = Msg.NumTo;
                        if (iAttachmentCnt > 0)
                        {
                            for (iLoopCount = 0; iLoopCount < iAttachmentCnt; iLoopCount++)
                                p_emailItem.To = p_emailItem.To + Msg.GetTo(iLoopCount) + ";";

                            if (!string.IsNullOrEmpty(p_emailItem.To))
                                p_emailItem.To = p_emailItem.To.TrimEnd(';');
                        }

                        // Sender fields change only when the From header text is non-empty.
                        // Otherwise values already on p_emailItem remain.
                        if (!string.IsNullOrEmpty(Msg.From))
                        {
                            p_emailItem.SenderEmailAddress = Msg.FromAddress;
                            p_emailItem.SenderName = Msg.FromName;
                        }

                        // Each NUL character in the subject becomes a space, so "Hi\0there" turns
                        // into "Hi there".
                        p_emailItem.Subject = Msg.Subject.Replace('\0', ' ');

                        // A failure while reading Size is ignored, so the body and header steps
                        // still run.
                        try
                        {
                            p_emailItem.Size = Msg.Size;
                        }
                        catch (Exception ex)
                        { }

                        // Plain and HTML bodies are each copied when present; neither replaces the
                        // other.
                        if (Msg.HasPlainTextBody())
                            p_emailItem.Body = Msg.GetPlainTextBody();

                        if (Msg.HasHtmlBody())
                        {
                            string strBody = null;
                            strBody = Msg.GetHtmlBody();
                            if (!string.IsNullOrEmpty(strBody))
                            {
                                // Both checks are case-sensitive and look anywhere in the text. A
                                // body starting with "<HTML>" still gets a lowercase "<html>"
                                // prefix, and a body whose text merely contains "</html>" gets no
                                // suffix.
                                if (!strBody.Contains("<html>"))
                                    strBody = "<html>" + strBody;

                                if (!strBody.Contains("</html>"))
                                    strBody = strBody + "</html>";

                                // The HTML is stored as UTF-8 bytes rather than as a string.
                                p_emailItem.ByteArrHtmlBody = new UTF8Encoding().GetBytes(strBody);
                            }
                        }
                        p_emailItem.TransportMessageHeader = Msg.Header;

                        // The temporary file is deleted only on this branch. After the
                        // MailManipulator branch it remains, and its path is what the caller
                        // receives.
                        if (File.Exists(strEmlPath))
                            File.Delete(strEmlPath);
                    }
                }
            }
            catch (Exception)
            {
            }
            // The returned path may name a file that has already been deleted on the Email branch.
            // It is empty when CreateEml could not write.
            return strEmlPath;
        }

        #endregion
        /// <summary>
        /// This function is used to generate an demo reader from MailAttribute value
        /// </summary>
        /// <param name="p_ReaderValue"></param>
        /// <returns></returns>
        internal string AddStringsForDemoReader(string p_ReaderValue)
        {
            // Replaces every space with a fixed marker and appends m_appVariables.m_ReaderGuid, so
            // "a b" becomes "a", the marker, "b", then the GUID. A null input throws inside the
            // try; the exception is logged and null is returned. The mapping methods in this class
            // call the same-named method on m_objHelper, not this one.
            string strDemoValue = null;
            try
            {
                p_ReaderValue = p_ReaderValue.Replace(" ", "PrinoVex_Demo");
                strDemoValue = string.Concat(p_ReaderValue, m_appVariables.m_ReaderGuid);
            }
            catch (Exception x)
            {
                ObjectHolder.m_objLogFile.Error(x.Message);
                ObjectHolder.m_objLogFile.Error(x.StackTrace);
            }
            return strDemoValue;
        }

        /// <summary>
        /// This method is used to set properties of mail from EDB messages
        /// </summary>
        /// <param name="p_dictColVal">Dictionary containing PropID and value</param>
        /// <param name="p_strTableName">Message table name</param>
        /// <param name="p_strEmlPath">extracted file path</param>
        /// <param name="p_emailItem">Mail Item that needs to be set a properties</param>
        /// <returns>success/failure</returns>
        internal bool SetMessageTableFields(ref Dictionary<string, ArrayList> p_dictColVal, ref string p_strTableName, out string p_strEmlPath, ref Mail p_emailItem)
        {
            // Fills p_emailItem from one message-table row by one of two routes. When F6659 holds
            // data and an STM path is set, the EML is pulled from the STM file and parsed, and its
            // path comes back in p_strEmlPath. Otherwise each known column is mapped in turn, each
            // inside its own try so one bad column does not stop the rest. Returns false for a
            // null dictionary, a stop request, or an exception escaping the outer try.
            bool boolReturn = false;
            string strHex = "";

            p_strEmlPath = "";
            ASCIIEncoding objAscii = new ASCIIEncoding();
            UnicodeEncoding objUni = new UnicodeEncoding();
            ArrayList objDataValue = null;

            ObjectHolder.m_objLogFile.Info("New 1");
            if (p_dictColVal == null)
            {
                ObjectHolder.m_objLogFile.Info("Dictionary is null in SetMessageTableFields()");
                return false;
            }
            try
            {
                // Set before any column is read, so even a row that yields nothing else is marked
                // as an email item.
                p_emailItem.m_objIPMClassType = IPMClassType.EmailItem;
                if (p_dictColVal.ContainsKey("F6659"))
                {
                    objDataValue = p_dictColVal["F6659"];
                    if (objDataValue != null && objDataValue[0] != null)
                    {
                        // A byte[] value becomes uppercase hex with the dashes removed, so bytes
                        // 0x0A, 0xFF give "0AFF". Any other value is used through ToString.
                        if (objDataValue[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                            strHex = BitConverter.ToString((byte[])objDataValue[0]).Replace("-", "");
                        else
                            strHex = objDataValue[0].ToString();
                    }
                }

                // Both conditions are needed. Without an STM path, the row is decoded from its
                // columns even when F6659 has data.
                if (!string.IsNullOrEmpty(strHex) && !string.IsNullOrEmpty(m_appVariables.strStmPath))
                {
                    F6659 oF6659 = new F6659();
                    oF6659.Init(strHex, m_appVariables);
                    byte[] bytEmlData = null;

                    p_dictColVal.TryGetValue("T836e", out objDataValue);
                    // The stop flag is checked before and after extraction, so a cancelled run
                    // neither starts ExtractEml nor parses its output. Either check returns false
                    // with p_strEmlPath still empty.
                    if (m_appVariables.isStopEventRaised)
                        return false;

                    // ExtractEml reads its settings through the Stm type's own m_appVariables
                    // member, which is assigned from this worker immediately before the call.
                    Stm.m_appVariables = m_appVariables;

                    Stm.ExtractEml(ref oF6659, out bytEmlData, m_appVariables.strStmPath);

                    if (m_appVariables.isStopEventRaised)
                        return false;

                    // ConvertEmlToEdbMsgObj may swap p_emailItem for a new Mail, so after this
                    // line the caller's reference can point at a different object from the one
                    // passed in.
                    p_strEmlPath = ConvertEmlToEdbMsgObj(bytEmlData, ref p_emailItem);
                    ObjectHolder.m_objLogFile.Info("Message In Stm!!!");
                }
                else
                {
                    // Body sources follow a fixed priority: N1013 as HTML bytes, then S1000 into
                    // Body, then N827b decoded as ASCII into Body, then N1009 decompressed into
                    // RTFBody. Each later source is tried only while the earlier ones left no HTML
                    // and no non-empty Body.
                    string strValue = "";

                    #region HtmlHandling
                    try
                    {
                        if (p_dictColVal.ContainsKey("N1013"))
                        {
                            ArrayList colArrayListValue = null;
                            colArrayListValue = p_dictColVal["N1013"];
                            if (colArrayListValue[0] != null)
                            {
                                // N1013 arrives either as bytes or as hex text that m_objHelper
                                // turns back into bytes. The HTML is kept as bytes, with no
                                // encoding applied here.
                                if (colArrayListValue[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                    p_emailItem.ByteArrHtmlBody = (byte[])colArrayListValue[0];
                                else
                                    p_emailItem.ByteArrHtmlBody = m_appVariables.m_objHelper.HexStringToByteArray(colArrayListValue[0].ToString());
                            }
                        }
                    }
                    catch (Exception EdbHtmlException)
                    { }

                    try
                    {

                        if (p_emailItem.ByteArrHtmlBody == null)
                        { //S1000 //NA

                            ArrayList colArrayListValue = null;
                            if (p_dictColVal.ContainsKey("S1000"))
                            {
                                colArrayListValue = p_dictColVal["S1000"];
                                if (colArrayListValue[0] != null)
                                {
                                    ObjectHolder.m_objLogFile.Info("Ascii Html");
                                    ObjectHolder.m_objLogFile.Info(colArrayListValue[0].ToString());
                                    // A byte[] S1000 value is stored as its hex text, not decoded,
                                    // so bytes 0x48, 0x69 give "4869". A string value is stored
                                    // unchanged.
                                    if (colArrayListValue[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                    {

                                        // In demo mode every copied text passes through
                                        // m_objHelper.AddStringsForDemoReader first. The same
                                        // switch guards the N827b, N1009, S70 and S7d copies.
                                        if (m_appVariables.isReaderDemo)
                                            p_emailItem.Body = m_appVariables.m_objHelper.AddStringsForDemoReader(BitConverter.ToString((byte[])colArrayListValue[0]).Replace("-", ""));
                                        else
                                            p_emailItem.Body = BitConverter.ToString((byte[])colArrayListValue[0]).Replace("-", "");
                                    }
                                    else
                                    {
                                        if (m_appVariables.isReaderDemo)
                                            p_emailItem.Body = m_appVariables.m_objHelper.AddStringsForDemoReader(colArrayListValue[0].ToString());
                                        else
                                            p_emailItem.Body = colArrayListValue[0].ToString();
                                    }
                                }
                            }

                        }
                    }
                    catch (Exception EdbHtmlException)
                    { }

                    try
                    {

                        if (p_emailItem.ByteArrHtmlBody == null && (p_emailItem.Body == null || p_emailItem.Body == ""))
                        { //N827b //NA
                            ArrayList colArrayListValue = null;
                            if (p_dictColVal.ContainsKey("N827b"))
                            {
                                colArrayListValue = p_dictColVal["N827b"];
                                if (colArrayListValue[0] != null)
                                {
                                    try
                                    {
                                        byte[] bytAsciiData = null;

                                        if (colArrayListValue[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                            bytAsciiData = (byte[])colArrayListValue[0];
                                        else
                                            bytAsciiData = m_appVariables.m_objHelper.HexStringToByteArray(colArrayListValue[0].ToString());

                                        // ASCII decoding turns every byte above 0x7F into '?', so
                                        // non-ASCII characters in N827b do not survive.
                                        if (bytAsciiData != null)
                                        {
                                            if (m_appVariables.isReaderDemo)
                                                p_emailItem.Body = m_appVariables.m_objHelper.AddStringsForDemoReader(objAscii.GetString(bytAsciiData));
                                            else
                                                p_emailItem.Body = objAscii.GetString(bytAsciiData);
                                        }
                                        bytAsciiData = null;
                                    }
                                    catch (Exception ex)
                                    {

                                    }
                                }
                            }
                        }
                    }
                    catch (Exception EdbBodyException)
                    { }


                    try
                    {

                        if (p_emailItem.ByteArrHtmlBody == null && (p_emailItem.Body == null || p_emailItem.Body == ""))
                        { //N1009 //NA
                            ArrayList colArrayListValue = null;

                            if (p_dictColVal.ContainsKey("N1009"))
                            {
                                colArrayListValue = p_dictColVal["N1009"];
                                if (colArrayListValue[0] != null)
                                {
                                    try
                                    {
                                        ObjectHolder.m_objLogFile.Info("RTF");
                                        byte[] bytEmlData = null;

                                        if (colArrayListValue[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                            bytEmlData = (byte[])colArrayListValue[0];
                                        else
                                            bytEmlData = m_appVariables.m_objHelper.HexStringToByteArray(colArrayListValue[0].ToString());

                                        // RTFBody is set only when the decoder returns true, which
                                        // happens for the two header types it recognises.
                                        if (LzfuDecoderVersion2(bytEmlData, out strValue))
                                        {
                                            if (m_appVariables.isReaderDemo)
                                                p_emailItem.RTFBody = m_appVariables.m_objHelper.AddStringsForDemoReader(strValue);
                                            else
                                                p_emailItem.RTFBody = strValue;
                                        }

                                    }
                                    catch (Exception ex)
                                    {

                                    }
                                }
                            }
                        }
                    }
                    catch (Exception EdbBodyException)
                    { }
                    #endregion

                    #region Subject
                    try
                    {
                        if (p_dictColVal.ContainsKey("S70"))
                        {
                            objDataValue = p_dictColVal["S70"];
                            // S70 is copied as plain text; strHex is only a holder here. An empty
                            // value list throws on the [0] index and the catch skips the subject.
                            if (objDataValue[0] != null && string.IsNullOrEmpty(strSubject))
                            {
                                strHex = objDataValue[0].ToString();
                                if (m_appVariables.isReaderDemo)
                                    p_emailItem.Subject = m_appVariables.m_objHelper.AddStringsForDemoReader(strHex);
                                else
                                    p_emailItem.Subject = strHex;

                                p_emailItem.Subject = p_emailItem.Subject.Replace('\0', ' ');
                            }
                        }
                    }
                    catch (Exception EdbSubjectException)
                    {
                    }
                    #endregion

                    #region Size
                    try
                    {
                        if (p_dictColVal.ContainsKey("Le08"))
                        {
                            objDataValue = p_dictColVal["Le08"];
                            if (objDataValue[0] != null && string.IsNullOrEmpty(strSubject))
                            {
                                strHex = objDataValue[0].ToString();
                                // Convert.ToInt32 parses the column's text, so "2048" gives 2048.
                                // Text that is not a whole number, or is out of Int32 range,
                                // throws and leaves the size unchanged.
                                p_emailItem.Size = Convert.ToInt32(strHex);
                            }
                        }
                    }
                    catch (Exception EdbSizeException)
                    {
                    }
                    #endregion
                    #region Importance

                    string strImportance;

                    try
                    {
                        objDataValue = null;
                        // L26 is parsed and shifted up by one, then accepted only in the range 0
                        // to 2. A stored 0 becomes 1 and -1 becomes 0, while 2 becomes 3 and falls
                        // through to L17, which gets the same treatment. A missing L26, or a null
                        // first value, defaults Importance to 1. An empty string sets nothing, and
                        // non-numeric text throws into the catch, also setting nothing.
                        if (p_dictColVal.TryGetValue("L26", out objDataValue))
                        {
                            if (objDataValue[0] != null)
                            {
                                strImportance = objDataValue[0].ToString();
                                if (strImportance != null && strImportance != "")
                                {
                                    // The worker's own Importance property holds the intermediate
                                    // value, so it changes even when the result is rejected.
                                    Importance = int.Parse(strImportance);
                                    Importance = Importance + 1;

                                    if (Importance >= 0 && Importance <= 2)
                                        p_emailItem.Importance = Importance;
                                    else if (p_dictColVal.TryGetValue("L17", out objDataValue))
                                    {
                                        if (objDataValue[0] != null)
                                        {
                                            strImportance = objDataValue[0].ToString();
                                            if (strImportance != null && strImportance != "")
                                            {
                                                Importance = int.Parse(strImportance);
                                                Importance = Importance + 1;

                                                if (Importance >= 0 && Importance <= 2)
                                                    p_emailItem.Importance = Importance;
                                            }
                                        }
                                    }
                                }
                            }
                            else { p_emailItem.Importance = 1; }
                        }
                        else { p_emailItem.Importance = 1; }
                    }
                    catch (Exception f6659Exception)
                    {
                    }

                    try
                    {
                        objDataValue = null;
                        // FlagStatus is written from L8076, L80cb, L8120 and L8146, in that order,
                        // each in its own try. The last of these columns that holds a parsable
                        // integer decides the final value; a column that fails to parse leaves the
                        // previous value in place.
                        if (p_dictColVal.TryGetValue("L8076", out objDataValue))
                        {
                            if (objDataValue[0] != null)
                            {
                                strImportance = objDataValue[0].ToString();
                                if (!string.IsNullOrEmpty(strImportance))
                                {
                                    p_emailItem.FlagStatus = int.Parse(strImportance);
                                }
                            }
                        }
                    }
                    catch (Exception f6659Exception)
                    {
                    }

                    try
                    {
                        objDataValue = null;
                        if (p_dictColVal.TryGetValue("L80cb", out objDataValue))
                        {
                            if (objDataValue[0] != null)
                            {

                                strImportance = objDataValue[0].ToString();
                                if (!string.IsNullOrEmpty(strImportance))
                                {
                                    p_emailItem.FlagStatus = int.Parse(strImportance);
                                }

                            }
                        }
                    }
                    catch (Exception f6659Exception)
                    {
                    }

                    try
                    {
                        objDataValue = null;
                        if (p_dictColVal.TryGetValue("L8120", out objDataValue))
                        {
                            if (objDataValue[0] != null)
                            {
                                strImportance = objDataValue[0].ToString();
                                if (!string.IsNullOrEmpty(strImportance))
                                {
                                    p_emailItem.FlagStatus = int.Parse(strImportance);
                                }
                            }
                        }
                    }
                    catch (Exception f6659Exception)
                    {
                    }

                    try
                    {
                        objDataValue = null;
                        if (p_dictColVal.TryGetValue("L8146", out objDataValue))
                        {
                            if (objDataValue[0] != null)
                            {
                                strImportance = objDataValue[0].ToString();
                                if (!string.IsNullOrEmpty(strImportance))
                                {
                                    p_emailItem.FlagStatus = int.Parse(strImportance);
                                }
                            }
                        }
                    }
                    catch (Exception f6659Exception)
                    {
                    }

                    try
                    {
                        objDataValue = null;
                        if (p_dictColVal.TryGetValue("S8027", out objDataValue))
                        {
                            if (objDataValue[0] != null)
                            {
                                strImportance = objDataValue[0].ToString();
                                // FlagRequest is taken only when the text equals "FOLLOW UP"
                                // ignoring case, and its original casing is kept. S802a is checked
                                // next and wins when both columns match.
                                if (!string.IsNullOrEmpty(strImportance) && strImportance.ToUpper() == "FOLLOW UP")
                                {
                                    p_emailItem.FlagRequest = strImportance;
                                }
                            }

                        }
                    }
                    catch (Exception f6659Exception)
                    {
                    }
                    

                    try
                    {
                        objDataValue = null;
                        if (p_dictColVal.TryGetValue("S802a", out objDataValue))
                        {
                            if (objDataValue[0] != null)
                            {

                                strImportance = objDataValue[0].ToString();
                                if (!string.IsNullOrEmpty(strImportance) && strImportance.ToUpper() == "FOLLOW UP")
                                {
                                    p_emailItem.FlagRequest = strImportance;  

                                }
                            }

                        }
                    }
                    catch (Exception f6659Exception)
                    {
                    }
                    #endregion
                    #region Attachment
                    try
                    {
                        // GetAttachmentIds splits the N67b3 text into attachment IDs, and each ID
                        // is then read from the attachment table. Both lists are replaced only
                        // when at least one ID comes back, so a message without IDs keeps the
                        // Attachments value it already had.
                        if (p_dictColVal.ContainsKey("N67b3"))
                        {
                            objDataValue = null;

                            objDataValue = p_dictColVal["N67b3"];
                            if (objDataValue[0] != null)
                            {
                                ObjectHolder.m_objLogFile.Info("N67b3 attachments");

                                strHex = objDataValue[0].ToString();
                                string[] strAttachmentIds = null;
                                if (EdbAttachment.GetAttachmentIds(strHex, out strAttachmentIds))
                                {
                                    if (strAttachmentIds != null)
                                    {
                                        if (strAttachmentIds != null && strAttachmentIds.Length > 0)
                                        {
                                            m_attachOffsetList = new ArrayList();
                                            p_emailItem.Attachments = new System.Collections.ArrayList();
                                            ObjectHolder.m_objLogFile.Info("Attachment cnt " + strAttachmentIds.Length);
                                            for (int Ind = 0; Ind < strAttachmentIds.Length; Ind++)
                                            {
                                                // A stop request returns false at once, leaving
                                                // p_emailItem with the attachments read so far.
                                                if (m_appVariables.isStopEventRaised)
                                                    return false;

                                                Attachment objAttachmentsArray = null;
                                                // For a table named "Msg", the lookup is given
                                                // "1-23" instead. The AttachmentOffset below still
                                                // records p_strTableName, and every other table name
                                                // is passed through unchanged.
                                                if (p_strTableName == "Msg")
                                                    EdbAttachment.GetAttachment(strAttachmentIds[Ind], false, "1-23", out objAttachmentsArray, m_appVariables);
                                                else
                                                    EdbAttachment.GetAttachment(strAttachmentIds[Ind], false, p_strTableName, out objAttachmentsArray, m_appVariables);
                                                ObjectHolder.m_objLogFile.Info("Attachment Table " + p_strTableName);

                                                if (objAttachmentsArray != null)
                                                {
                                                    // boolAttachValid is true only for a wholly empty
                                                    // result: no data, name or extension, zero size, not
                                                    // embedded. Only results where it stays false are
                                                    // added, so empty reads leave no entry in either
                                                    // list.
                                                    bool boolAttachValid = false;
                                                    if (objAttachmentsArray.AsArray == null &&
                                                        String.IsNullOrEmpty(objAttachmentsArray.FileName) &&
                                                        String.IsNullOrEmpty(objAttachmentsArray.Extension) &&
                                                        objAttachmentsArray.FileSize == 0 && !objAttachmentsArray.IsEmbeded)
                                                        boolAttachValid = true;

                                                    if (!boolAttachValid)
                                                    {
                                                        // The stored ID is the raw string from N67b3, the
                                                        // same value recorded in the offset entry, so the
                                                        // attachment and its offset carry the same key.
                                                        objAttachmentsArray.Attachment_ID = new AttachmentID("", "", "", "",
                                                                                                             strAttachmentIds[Ind]);

                                                        p_emailItem.Attachments.Add(objAttachmentsArray);
                                                        AttachmentOffset oAttachmentOffset = new AttachmentOffset(
                                                            p_strTableName, strAttachmentIds[Ind], m_messageID, objAttachmentsArray.FileName);

                                                        m_attachOffsetList.Add(oAttachmentOffset);
                                                    }
                                                }
                                                else
                                                    ObjectHolder.m_objLogFile.Info("Attachment object null");
                                            }

                                            ObjectHolder.m_objLogFile.Info("Return from attachment");
                                        }
                                    }
                                }

                            }

                        }
                    }
                    catch (Exception EdbAttachmentException)
                    {
                    }
                    #endregion
                    #region Recipients


                    // T836e is read as a decimal FILETIME count of 100-nanosecond ticks since 1601
                    // UTC and converted to local time. For example, 116444736000000000 is
                    // 1970-01-01 UTC. Text that does not parse, or a value outside DateTime's
                    // range, throws and leaves both dates unchanged. A year whose text starts with
                    // "8" is only logged.
                    if (p_dictColVal.TryGetValue("T836e", out objDataValue))
                    {
                        try
                        {
                            if (objDataValue[0] != null)
                            {
                                strHex = objDataValue[0].ToString();
                                p_emailItem.SentOn = DateTime.FromFileTime(long.Parse(strHex));
                                p_emailItem.ReceivedDateTime = p_emailItem.SentOn;
                                if (p_emailItem.SentOn.Year.ToString().StartsWith("8"))
                                {
                                    ObjectHolder.m_objLogFile.Info("wrong date");
                                }
                                else
                                {
                                    ObjectHolder.m_objLogFile.Info("date");
                                }
                            }
                        }
                        catch (Exception exc)
                        {
                            ObjectHolder.m_objLogFile.Info(exc.Message);
                            ObjectHolder.m_objLogFile.Info("Sent on " + SentOn.ToString());
                        }
                    }
                    #endregion

                    if (p_dictColVal.ContainsKey("N67b4"))
                    {
                        try
                        {
                            objDataValue = null;
                            objDataValue = p_dictColVal["N67b4"];
                            if (objDataValue[0] != null)
                            {
                                if (objDataValue[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                    strHex = BitConverter.ToString((byte[])objDataValue[0]).Replace("-", "");
                                else
                                    strHex = objDataValue[0].ToString();

                                // An empty string would not match the "0000" prefix test, so the
                                // explicit empty check is what stops it. For any other value,
                                // GetRecepients writes the recipients straight into p_emailItem.
                                if (!strHex.StartsWith("0000") && strHex != "")
                                {                                    
                                    EdbRecipient.GetRecepients(strHex, ref p_emailItem, m_appVariables);
                                }
                            }
                        }
                        catch (Exception EdbRecipException)
                        {
                        }
                    }

                    #region From


                    try
                    {
                        string strFromName = "";
                        string strFromEmail = "";

                        // When this worker's From was set beforehand, its name and address seed
                        // the sender. Successful decoding below overwrites them.
                        if (From != null)
                        {
                            strFromName = From.strName;
                            p_emailItem.SenderName = strFromName;

                            strFromEmail = From.strEmail;
                            p_emailItem.SenderEmailAddress = strFromEmail;
                        }


                        if (p_dictColVal.ContainsKey("N67b6") || p_dictColVal.ContainsKey("N67b5"))
                        { //N67b6 //N67b5

                            // N67b6 is preferred. N67b5 takes over when N67b6's first value is
                            // null, empty, or the text "NULL" in any casing.
                            objDataValue = null;
                            if (p_dictColVal.ContainsKey("N67b6"))
                                objDataValue = p_dictColVal["N67b6"];
                            if (objDataValue[0] == null || string.IsNullOrEmpty(objDataValue[0].ToString()) || objDataValue[0].ToString().ToUpper() == "NULL")
                            {
                                if (p_dictColVal.ContainsKey("N67b5"))
                                    objDataValue = p_dictColVal["N67b5"];
                            }
                            if (objDataValue[0] != null)
                            {
                                EdbRecipient objFrom = null;
                                ArrayList arrVal = null;

                                ObjectHolder.m_objLogFile.Info(objDataValue[0].ToString());

                                byte[] objBtResult = null;
                                if (objDataValue[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                    objBtResult = (byte[])objDataValue[0];
                                else
                                    objBtResult = m_appVariables.m_objHelper.HexStringToByteArray(objDataValue[0].ToString());

                                string str = BitConverter.ToString(objBtResult).Replace("-", "");
                                // L3fde, when present, sets InternetCodepage before decoding, so
                                // the sender bytes are read with the message's code page, for
                                // example 65001 for UTF-8.
                                p_dictColVal.TryGetValue("L3fde", out arrVal);
                                if (arrVal != null && null != arrVal[0])
                                {
                                    p_emailItem.InternetCodepage = int.Parse(arrVal[0].ToString());
                                }
                                if (FromFieldReader.GetFromValueWithCodePage(objBtResult, out objFrom, p_emailItem.InternetCodepage))
                                {
                                    string dirtyEmail = objFrom.strEmail;
                                    if (dirtyEmail.Contains("<"))
                                    {
                                        int x = dirtyEmail.LastIndexOf('<');
                                        x = dirtyEmail.Length - x;
                                        dirtyEmail = dirtyEmail.Remove(dirtyEmail.LastIndexOf('<'), x);

                                        if (dirtyEmail.Contains("@"))
                                            objFrom.strEmail = dirtyEmail;
                                    }
                                
                                    string fromEmail;
                                    string fromEmailName;
                                    string originalName = objFrom.strName;


                                    // The mapping tables are keyed by the uppercased display name.
                                    // A hit in fromFieldMapping_1 keeps the decoded name and uses
                                    // the mapped address. A hit in fromFieldMapping_2 takes the
                                    // address from it and the name from fromFieldMapping_3, where
                                    // an absent key gives null. With no hit, SenderName becomes
                                    // the address when there is one, else the name.
                                    if (m_appVariables.fromFieldMapping_1 != null && m_appVariables.fromFieldMapping_1.TryGetValue(originalName.ToUpper(), out fromEmail))
                                    {
                                        p_emailItem.SenderName = objFrom.strName;
                                        p_emailItem.SenderEmailAddress = fromEmail;
                                    }
                                    else if (m_appVariables.fromFieldMapping_2 != null && m_appVariables.fromFieldMapping_2.TryGetValue(originalName.ToUpper(), out fromEmail))
                                    {
                                        m_appVariables.fromFieldMapping_3.TryGetValue(originalName.ToUpper(), out fromEmailName);
                                        p_emailItem.SenderName = fromEmailName;
                                        p_emailItem.SenderEmailAddress = fromEmail;
                                    }
                                    else
                                    {
                                        if (objFrom.strEmail != "")
                                            p_emailItem.SenderName = objFrom.strEmail;
                                        else
                                            p_emailItem.SenderName = objFrom.strName;

                                        p_emailItem.SenderEmailAddress = objFrom.strEmail;

                                        if (strFromName != "" && strFromName != From.strName)
                                            p_emailItem.SenderName = strFromName;
                                    }
                                }
                            }
                        }

                        // Trim removes NULs only at either end of the name; NULs inside it stay.
                        if (!string.IsNullOrEmpty(p_emailItem.SenderName))
                            p_emailItem.SenderName = p_emailItem.SenderName.Trim('\0');
                    }
                    catch (Exception EdbRecipException)
                    {
                    }

                    // Second attempt, reached when the block above left no sender address. It
                    // decodes N67b5 with the code page already stored on the Mail, applying the
                    // same bracket trimming and mapping rules.
                    if (string.IsNullOrEmpty(p_emailItem.SenderEmailAddress) && p_dictColVal.ContainsKey("N67b5"))
                    {
                        try
                        {
                            string strFromName = "";
                            string strFromEmail = "";

                            objDataValue = null;
                            objDataValue = p_dictColVal["N67b5"];

                            EdbRecipient objFrom = null;

                            byte[] objBtResult = null;
                            if (objDataValue[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                objBtResult = (byte[])objDataValue[0];
                            else
                                objBtResult = m_appVariables.m_objHelper.HexStringToByteArray(objDataValue[0].ToString());

                            if (objDataValue[0] != null)
                            {

                                if (FromFieldReader.GetFromValueWithCodePage(objBtResult, out objFrom, p_emailItem.InternetCodepage))
                                {
                                    string dirtyEmail = objFrom.strEmail;
                                    if (dirtyEmail.Contains("<"))
                                    {
                                        int x = dirtyEmail.LastIndexOf('<');
                                        x = dirtyEmail.Length - x;
                                        dirtyEmail = dirtyEmail.Remove(dirtyEmail.LastIndexOf('<'), x);

                                        if (dirtyEmail.Contains("@"))
                                            objFrom.strEmail = dirtyEmail;
                                    }

                                    string fromEmail;
                                    string fromEmailName;
                                    string originalName = objFrom.strName;


                                    if (m_appVariables.fromFieldMapping_1 != null && m_appVariables.fromFieldMapping_1.TryGetValue(originalName.ToUpper(), out fromEmail))
                                    {
                                        p_emailItem.SenderName = objFrom.strName;
                                        p_emailItem.SenderEmailAddress = fromEmail;
                                    }
                                    else if (m_appVariables.fromFieldMapping_2 != null && m_appVariables.fromFieldMapping_2.TryGetValue(originalName.ToUpper(), out fromEmail))
                                    {
                                        m_appVariables.fromFieldMapping_3.TryGetValue(originalName.ToUpper(), out fromEmailName);
                                        p_emailItem.SenderName = fromEmailName;
                                        p_emailItem.SenderEmailAddress = fromEmail;
                                    }
                                    else
                                    {
                                        if (objFrom.strEmail != "")
                                            p_emailItem.SenderName = objFrom.strEmail;
                                        else
                                            p_emailItem.SenderName = objFrom.strName;

                                        p_emailItem.SenderEmailAddress = objFrom.strEmail;

                                        if (strFromName != "" && strFromName != From.strName)
                                            p_emailItem.SenderName = strFromName;
                                    }
                                }

                            }
                        }
                        catch (Exception EdbRecipException)
                        {

                        }

                    }
                    #endregion

                    #region Categories

                    // Categories is copied as text from MS8003 and then from MS80db. When both are
                    // present, the MS80db value is kept.
                    if (p_dictColVal.TryGetValue("MS8003", out objDataValue))
                    {
                        try
                        {
                            if (objDataValue[0] != null)
                                p_emailItem.Categories = objDataValue[0].ToString();
                        }
                        catch (Exception EdbSubjectException)
                        {
                        }
                    }
                    if (p_dictColVal.TryGetValue("MS80db", out objDataValue))
                    {
                        try
                        {
                            if (objDataValue[0] != null)
                                p_emailItem.Categories = objDataValue[0].ToString();
                        }
                        catch (Exception EdbSubjectException)
                        {
                        }
                    }
                    #endregion

                    #region Header

                    // The transport header is copied as text from S7d, passing through the demo
                    // filter when that mode is on.
                    if (p_dictColVal.TryGetValue("S7d", out objDataValue)) //S7d
                    {
                        try
                        {
                            if (objDataValue[0] != null)
                            {
                                if (m_appVariables.isReaderDemo)
                                    p_emailItem.TransportMessageHeader = m_appVariables.m_objHelper.AddStringsForDemoReader(objDataValue[0].ToString());
                                else
                                    p_emailItem.TransportMessageHeader = objDataValue[0].ToString();
                            }
                        }
                        catch (Exception Edbex)
                        {
                            ObjectHolder.m_objLogFile.Info(Edbex.Message);
                            ObjectHolder.m_objLogFile.Info("TransportMessageHeader " + SentOn.ToString());
                        }
                    }

                    #endregion
                }
                // Reached after either route, including the STM route, so true does not mean that
                // any column was found.
                boolReturn = true;
            }
            catch (Exception Edbex)
            {
                // An exception outside the per-column tries, such as a null p_emailItem, lands
                // here. It is logged and false is returned, with fields already set left in place.
                ObjectHolder.m_objLogFile.Error(Edbex.Message);
                ObjectHolder.m_objLogFile.Error(Edbex.StackTrace);
            }
            ObjectHolder.m_objLogFile.Info("Return from SetMessageTableFields");
            return boolReturn;
        }

        /// <summary>
        /// This method is used to set properties of mail from EDB messages
        /// </summary>
        /// <param name="p_dictColVal">Dictionary containing PropID and value</param>
        /// <param name="p_strTableName">Message table name</param>
        /// <param name="p_strEmlPath">extracted file path</param>
        /// <param name="p_emailItem">Mail Item that needs to be set a properties</param>
        /// <returns>success/failure</returns>
        internal bool SetMessageTableLogFields(ref Dictionary<string, ArrayList> p_dictColVal, ref string p_strTableName, out string p_strEmlPath, ref Mail p_emailItem, EdbLogReader.LogRecordParams p_objLogRecordParams)
        {
            // Column mapping for rows recovered from log records, following the rules of
            // SetMessageTableFields with these differences: no STM extraction, attachments read
            // through GetLogAttachment with p_objLogRecordParams, no L17 fallback for Importance,
            // T39 as a second date column with a lower bound, and no second N67b5 sender attempt.
            bool boolReturn = false;
            string strHex = "";

            p_strEmlPath = "";
            ASCIIEncoding objAscii = new ASCIIEncoding();
            UnicodeEncoding objUni = new UnicodeEncoding();
            ArrayList objDataValue = null;

            ObjectHolder.m_objLogFile.Info("New 1");
            if (p_dictColVal == null)
            {
                ObjectHolder.m_objLogFile.Info("Dictionary is null in SetMessageTableFields()");
                return false;
            }

             try
            {
                p_emailItem.m_objIPMClassType = IPMClassType.EmailItem;
                if (p_dictColVal.ContainsKey("F6659"))
                {
                    objDataValue = p_dictColVal["F6659"];
                    if (objDataValue != null && objDataValue[0] != null)
                    {
                        if (objDataValue[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                            strHex = BitConverter.ToString((byte[])objDataValue[0]).Replace("-", "");
                        else
                            strHex = objDataValue[0].ToString();
                    }
                }

                // When F6659 holds data and an STM path is set, nothing is read: this branch is
                // empty, p_strEmlPath stays empty and the method still returns true.
                if (!string.IsNullOrEmpty(strHex) && !string.IsNullOrEmpty(m_appVariables.strStmPath))
                {
                }               
                else
                {
                    string strValue = "";

                    #region HtmlHandling
                    // Same body priority as in SetMessageTableFields: N1013, then S1000, then
                    // N827b, then N1009, each tried only while nothing earlier was found.
                    try
                    {
                        if (p_dictColVal.ContainsKey("N1013"))
                        {
                            ArrayList colArrayListValue = null;
                            colArrayListValue = p_dictColVal["N1013"];
                            if (colArrayListValue[0] != null)
                            {
                                if (colArrayListValue[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                    p_emailItem.ByteArrHtmlBody = (byte[])colArrayListValue[0];
                                else
                                    p_emailItem.ByteArrHtmlBody = m_appVariables.m_objHelper.HexStringToByteArray(colArrayListValue[0].ToString());
                            }
                        }
                    }
                    catch (Exception EdbHtmlException)
                    { }

                    try
                    {

                        if (p_emailItem.ByteArrHtmlBody == null)
                        { //S1000 //NA

                            ArrayList colArrayListValue = null;
                            if (p_dictColVal.ContainsKey("S1000"))
                            {
                                colArrayListValue = p_dictColVal["S1000"];
                                if (colArrayListValue[0] != null)
                                {
                                    ObjectHolder.m_objLogFile.Info("Ascii Html");
                                    ObjectHolder.m_objLogFile.Info(colArrayListValue[0].ToString());
                                    // As before, a byte[] S1000 value is stored as its hex text
                                    // rather than decoded.
                                    if (colArrayListValue[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                    {

                                        if (m_appVariables.isReaderDemo)
                                            p_emailItem.Body = m_appVariables.m_objHelper.AddStringsForDemoReader(BitConverter.ToString((byte[])colArrayListValue[0]).Replace("-", ""));
                                        else
                                            p_emailItem.Body = BitConverter.ToString((byte[])colArrayListValue[0]).Replace("-", "");
                                    }
                                    else
                                    {
                                        if (m_appVariables.isReaderDemo)
                                            p_emailItem.Body = m_appVariables.m_objHelper.AddStringsForDemoReader(colArrayListValue[0].ToString());
                                        else
                                            p_emailItem.Body = colArrayListValue[0].ToString();
                                    }
                                }
                            }

                        }
                    }
                    catch (Exception EdbHtmlException)
                    { }

                    try
                    {

                        if (p_emailItem.ByteArrHtmlBody == null && (p_emailItem.Body == null || p_emailItem.Body == ""))
                        { //N827b //NA
                            ArrayList colArrayListValue = null;
                            if (p_dictColVal.ContainsKey("N827b"))
                            {
                                colArrayListValue = p_dictColVal["N827b"];
                                if (colArrayListValue[0] != null)
                                {
                                    try
                                    {
                                        byte[] bytAsciiData = null;

                                        if (colArrayListValue[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                            bytAsciiData = (byte[])colArrayListValue[0];
                                        else
                                            bytAsciiData = m_appVariables.m_objHelper.HexStringToByteArray(colArrayListValue[0].ToString());

                                        if (bytAsciiData != null)
                                        {
                                            if (m_appVariables.isReaderDemo)
                                                p_emailItem.Body = m_appVariables.m_objHelper.AddStringsForDemoReader(objAscii.GetString(bytAsciiData));
                                            else
                                                p_emailItem.Body = objAscii.GetString(bytAsciiData);
                                        }
                                        bytAsciiData = null;
                                    }
                                    catch (Exception ex)
                                    {

                                    }
                                }
                            }
                        }
                    }
                    catch (Exception EdbBodyException)
                    { }


                    try
                    {

                        if (p_emailItem.ByteArrHtmlBody == null && (p_emailItem.Body == null || p_emailItem.Body == ""))
                        { //N1009 //NA
                            ArrayList colArrayListValue = null;

                            if (p_dictColVal.ContainsKey("N1009"))
                            {
                                colArrayListValue = p_dictColVal["N1009"];
                                if (colArrayListValue[0] != null)
                                {
                                    try
                                    {
                                        ObjectHolder.m_objLogFile.Info("RTF");
                                        byte[] bytEmlData = null;

                                        if (colArrayListValue[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                            bytEmlData = (byte[])colArrayListValue[0];
                                        else
                                            bytEmlData = m_appVariables.m_objHelper.HexStringToByteArray(colArrayListValue[0].ToString());

                                        if (LzfuDecoderVersion2(bytEmlData, out strValue))
                                        {
                                            if (m_appVariables.isReaderDemo)
                                                p_emailItem.RTFBody = m_appVariables.m_objHelper.AddStringsForDemoReader(strValue);
                                            else
                                                p_emailItem.RTFBody = strValue;
                                        }

                                    }
                                    catch (Exception ex)
                                    {

                                    }
                                }
                            }
                        }
                    }
                    catch (Exception EdbBodyException)
                    { }
                    #endregion

                    #region Subject
                    try
                    {
                        // The S70 copy is gated on this worker's strSubject, as in
                        // SetMessageTableFields.
                        if (p_dictColVal.ContainsKey("S70"))
                        {
                            objDataValue = p_dictColVal["S70"];
                            if (objDataValue[0] != null && string.IsNullOrEmpty(strSubject))
                            {
                                strHex = objDataValue[0].ToString();
                                if (m_appVariables.isReaderDemo)
                                    p_emailItem.Subject = m_appVariables.m_objHelper.AddStringsForDemoReader(strHex);
                                else
                                    p_emailItem.Subject = strHex;

                                p_emailItem.Subject = p_emailItem.Subject.Replace('\0', ' ');
                            }
                        }
                    }
                    catch (Exception EdbSubjectException)
                    {
                    }
                    #endregion

                    #region Size
                    try
                    {
                        if (p_dictColVal.ContainsKey("Le08"))
                        {
                            objDataValue = p_dictColVal["Le08"];
                            if (objDataValue[0] != null && string.IsNullOrEmpty(strSubject))
                            {
                                strHex = objDataValue[0].ToString();
                                p_emailItem.Size = Convert.ToInt32(strHex);
                            }
                        }
                    }
                    catch (Exception EdbSizeException)
                    {
                    }
                    #endregion
                    #region Importance

                    string strImportance;

                    try
                    {
                        objDataValue = null;
                        // Same parse-and-shift rule as SetMessageTableFields, where a stored 0
                        // becomes 1 and the accepted range is 0 to 2. An out-of-range value is
                        // simply dropped, with no second column tried.
                        if (p_dictColVal.TryGetValue("L26", out objDataValue))
                        {
                            if (objDataValue[0] != null)
                            {
                                strImportance = objDataValue[0].ToString();
                                if (strImportance != null && strImportance != "")
                                {
                                    Importance = int.Parse(strImportance);
                                    Importance = Importance + 1;

                                    if (Importance >= 0 && Importance <= 2)
                                        p_emailItem.Importance = Importance;
                                }
                            }
                            else { p_emailItem.Importance = 1; }
                        }
                        else { p_emailItem.Importance = 1; }
                    }
                    catch (Exception f6659Exception)
                    {
                    }

                    try
                    {
                        objDataValue = null;
                        // As above, the four flag columns are read in order and the last parsable
                        // one decides FlagStatus.
                        if (p_dictColVal.TryGetValue("L8076", out objDataValue))
                        {
                            if (objDataValue[0] != null)
                            {
                                strImportance = objDataValue[0].ToString();
                                if (!string.IsNullOrEmpty(strImportance))
                                {
                                    p_emailItem.FlagStatus = int.Parse(strImportance);
                                }
                            }
                        }
                    }
                    catch (Exception f6659Exception)
                    {
                    }

                    try
                    {
                        objDataValue = null;
                        if (p_dictColVal.TryGetValue("L80cb", out objDataValue))
                        {
                            if (objDataValue[0] != null)
                            {

                                strImportance = objDataValue[0].ToString();
                                if (!string.IsNullOrEmpty(strImportance))
                                {
                                    p_emailItem.FlagStatus = int.Parse(strImportance);
                                }

                            }
                        }
                    }
                    catch (Exception f6659Exception)
                    {
                    }

                    try
                    {
                        objDataValue = null;
                        if (p_dictColVal.TryGetValue("L8120", out objDataValue))
                        {
                            if (objDataValue[0] != null)
                            {
                                strImportance = objDataValue[0].ToString();
                                if (!string.IsNullOrEmpty(strImportance))
                                {
                                    p_emailItem.FlagStatus = int.Parse(strImportance);
                                }
                            }
                        }
                    }
                    catch (Exception f6659Exception)
                    {
                    }

                    try
                    {
                        objDataValue = null;
                        if (p_dictColVal.TryGetValue("L8146", out objDataValue))
                        {
                            if (objDataValue[0] != null)
                            {
                                strImportance = objDataValue[0].ToString();
                                if (!string.IsNullOrEmpty(strImportance))
                                {
                                    p_emailItem.FlagStatus = int.Parse(strImportance);
                                }
                            }
                        }
                    }
                    catch (Exception f6659Exception)
                    {
                    }

                    try
                    {
                        objDataValue = null;
                        // FlagRequest again needs the exact text "FOLLOW UP", ignoring case, and
                        // S802a wins over S8027.
                        if (p_dictColVal.TryGetValue("S8027", out objDataValue))
                        {
                            if (objDataValue[0] != null)
                            {
                                strImportance = objDataValue[0].ToString();
                                if (!string.IsNullOrEmpty(strImportance) && strImportance.ToUpper() == "FOLLOW UP")
                                {
                                    p_emailItem.FlagRequest = strImportance;
                                }
                            }

                        }
                    }
                    catch (Exception f6659Exception)
                    {
                    }
                    

                    try
                    {
                        objDataValue = null;
                        if (p_dictColVal.TryGetValue("S802a", out objDataValue))
                        {
                            if (objDataValue[0] != null)
                            {

                                strImportance = objDataValue[0].ToString();
                                if (!string.IsNullOrEmpty(strImportance) && strImportance.ToUpper() == "FOLLOW UP")
                                {
                                    p_emailItem.FlagRequest = strImportance;  

                                }
                            }

                        }
                    }
                    catch (Exception f6659Exception)
                    {
                    }
                    #endregion
                    #region Attachment
                    try
                    {
                        if (p_dictColVal.ContainsKey("N67b3"))
                        {
                            objDataValue = null;

                            objDataValue = p_dictColVal["N67b3"];
                            if (objDataValue[0] != null)
                            {
                                ObjectHolder.m_objLogFile.Info("N67b3 attachments");

                                strHex = objDataValue[0].ToString();
                                string[] strAttachmentIds = null;
                                if (EdbAttachment.GetAttachmentIds(strHex, out strAttachmentIds))
                                {
                                    if (strAttachmentIds != null)
                                    {
                                        if (strAttachmentIds != null && strAttachmentIds.Length > 0)
                                        {
                                            // A fresh AttachmentRecordParams list is placed on
                                            // p_objLogRecordParams before the loop, and the same
                                            // object is passed to every GetLogAttachment call.
                                            p_objLogRecordParams.AttachmentRecordParams = new List<EdbLogReader.LogRecordParams>();
                                            m_attachOffsetList = new ArrayList();
                                            p_emailItem.Attachments = new System.Collections.ArrayList();
                                            ObjectHolder.m_objLogFile.Info("Attachment cnt " + strAttachmentIds.Length);
                                            for (int Ind = 0; Ind < strAttachmentIds.Length; Ind++)
                                            {
                                                if (m_appVariables.isStopEventRaised)
                                                    return false;

                                                Attachment objAttachmentsArray = null;
                                                // The "Msg" to "1-23" substitution applies here too,
                                                // while the offset entry keeps p_strTableName.
                                                if (p_strTableName == "Msg")
                                                    EdbAttachment.GetLogAttachment(strAttachmentIds[Ind], false, "1-23", out objAttachmentsArray, m_appVariables, p_objLogRecordParams);
                                                else
                                                    EdbAttachment.GetLogAttachment(strAttachmentIds[Ind], false, p_strTableName, out objAttachmentsArray, m_appVariables, p_objLogRecordParams);
                                                ObjectHolder.m_objLogFile.Info("Attachment Table " + p_strTableName);

                                                if (objAttachmentsArray != null)
                                                {
                                                    bool boolAttachValid = false;
                                                    if (objAttachmentsArray.AsArray == null &&
                                                        String.IsNullOrEmpty(objAttachmentsArray.FileName) &&
                                                        String.IsNullOrEmpty(objAttachmentsArray.Extension) &&
                                                        objAttachmentsArray.FileSize == 0 && !objAttachmentsArray.IsEmbeded)
                                                        boolAttachValid = true;

                                                    if (!boolAttachValid)
                                                    {
                                                        objAttachmentsArray.Attachment_ID = new AttachmentID("", "", "", "",
                                                                                                             strAttachmentIds[Ind]);

                                                        p_emailItem.Attachments.Add(objAttachmentsArray);
                                                        AttachmentOffset oAttachmentOffset = new AttachmentOffset(
                                                            p_strTableName, strAttachmentIds[Ind], m_messageID, objAttachmentsArray.FileName);

                                                        m_attachOffsetList.Add(oAttachmentOffset);
                                                    }
                                                }
                                                else
                                                    ObjectHolder.m_objLogFile.Info("Attachment object null");
                                            }

                                            ObjectHolder.m_objLogFile.Info("Return from attachment");
                                        }
                                    }
                                }

                            }

                        }
                    }
                    catch (Exception EdbAttachmentException)
                    {
                    }
                    #endregion
                    #region Recipients


                    // T39 is tried only when the T836e key is absent. If T836e exists but its
                    // first value is null, neither column sets a date.
                    if (p_dictColVal.TryGetValue("T836e", out objDataValue) || p_dictColVal.TryGetValue("T39", out objDataValue))
                    {
                        try
                        {
                            if (objDataValue[0] != null)
                            {
                                strHex = objDataValue[0].ToString();
                                p_emailItem.SentOn = DateTime.FromFileTime(long.Parse(strHex));
                                p_emailItem.ReceivedDateTime = p_emailItem.SentOn;
                                if (p_emailItem.SentOn.Year.ToString().StartsWith("8"))
                                {
                                    ObjectHolder.m_objLogFile.Info("wrong date");
                                }
                                else
                                {
                                    ObjectHolder.m_objLogFile.Info("date");
                                }
                            }
                        }
                        catch (Exception exc)
                        {
                            ObjectHolder.m_objLogFile.Info(exc.Message);
                            ObjectHolder.m_objLogFile.Info("Sent on " + SentOn.ToString());
                        }

                        // A date earlier than EdbLogCommon.DefaultDate, including one left unset
                        // after a failed parse, is raised to DefaultDate for both SentOn and
                        // ReceivedDateTime.
                        if (p_emailItem.SentOn < EdbLogReader.EdbLogCommon.DefaultDate)
                        {
                            p_emailItem.SentOn = EdbLogReader.EdbLogCommon.DefaultDate;
                            p_emailItem.ReceivedDateTime = p_emailItem.SentOn;
                        }
                    }
                    #endregion

                    if (p_dictColVal.ContainsKey("N67b4"))
                    {
                        try
                        {
                            objDataValue = null;
                            objDataValue = p_dictColVal["N67b4"];
                            if (objDataValue[0] != null)
                            {
                                if (objDataValue[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                    strHex = BitConverter.ToString((byte[])objDataValue[0]).Replace("-", "");
                                else
                                    strHex = objDataValue[0].ToString();

                                // Recipient hex that is empty or starts with "0000" is skipped, as
                                // in SetMessageTableFields.
                                if (!strHex.StartsWith("0000") && strHex != "")
                                {                                    
                                    EdbRecipient.GetRecepients(strHex, ref p_emailItem, m_appVariables);
                                }
                            }
                        }
                        catch (Exception EdbRecipException)
                        {
                        }
                    }

                    #region From


                    try
                    {
                        string strFromName = "";
                        string strFromEmail = "";

                        if (From != null)
                        {
                            strFromName = From.strName;
                            p_emailItem.SenderName = strFromName;

                            strFromEmail = From.strEmail;
                            p_emailItem.SenderEmailAddress = strFromEmail;
                        }


                        if (p_dictColVal.ContainsKey("N67b6") || p_dictColVal.ContainsKey("N67b5"))
                        { //N67b6 //N67b5

                            objDataValue = null;
                            if (p_dictColVal.ContainsKey("N67b6"))
                                objDataValue = p_dictColVal["N67b6"];
                            // objDataValue is null-checked here, so a row with N67b5 but no N67b6
                            // reaches the N67b5 fallback.
                            if (objDataValue == null || objDataValue[0] == null || string.IsNullOrEmpty(objDataValue[0].ToString()) || objDataValue[0].ToString().ToUpper() == "NULL")
                            {
                                if (p_dictColVal.ContainsKey("N67b5"))
                                    objDataValue = p_dictColVal["N67b5"];
                            }
                            if (objDataValue[0] != null)
                            {
                                EdbRecipient objFrom = null;
                                ArrayList arrVal = null;

                                ObjectHolder.m_objLogFile.Info(objDataValue[0].ToString());

                                byte[] objBtResult = null;
                                if (objDataValue[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                    objBtResult = (byte[])objDataValue[0];
                                else
                                    objBtResult = m_appVariables.m_objHelper.HexStringToByteArray(objDataValue[0].ToString());

                                // L3fde sets the code page used to decode the sender bytes, as in
                                // SetMessageTableFields.
                                p_dictColVal.TryGetValue("L3fde", out arrVal);
                                if (arrVal != null && null != arrVal[0])
                                {
                                    p_emailItem.InternetCodepage = int.Parse(arrVal[0].ToString());
                                }
                                if (FromFieldReader.GetFromValueWithCodePage(objBtResult, out objFrom, p_emailItem.InternetCodepage))
                                {
                                    string dirtyEmail = objFrom.strEmail;
                                    if (dirtyEmail.Contains("<"))
                                    {
                                        int x = dirtyEmail.LastIndexOf('<');
                                        x = dirtyEmail.Length - x;
                                        dirtyEmail = dirtyEmail.Remove(dirtyEmail.LastIndexOf('<'), x);

                                        if (dirtyEmail.Contains("@"))
                                            objFrom.strEmail = dirtyEmail;
                                    }
                                
                                    string fromEmail;
                                    string fromEmailName;
                                    string originalName = objFrom.strName;


                                    // Same mapping-table lookup by uppercased display name as in
                                    // SetMessageTableFields.
                                    if (m_appVariables.fromFieldMapping_1 != null && m_appVariables.fromFieldMapping_1.TryGetValue(originalName.ToUpper(), out fromEmail))
                                    {
                                        p_emailItem.SenderName = objFrom.strName;
                                        p_emailItem.SenderEmailAddress = fromEmail;
                                    }
                                    else if (m_appVariables.fromFieldMapping_2 != null && m_appVariables.fromFieldMapping_2.TryGetValue(originalName.ToUpper(), out fromEmail))
                                    {
                                        m_appVariables.fromFieldMapping_3.TryGetValue(originalName.ToUpper(), out fromEmailName);
                                        p_emailItem.SenderName = fromEmailName;
                                        p_emailItem.SenderEmailAddress = fromEmail;
                                    }
                                    else
                                    {
                                        if (objFrom.strEmail != "")
                                            p_emailItem.SenderName = objFrom.strEmail;
                                        else
                                            p_emailItem.SenderName = objFrom.strName;

                                        p_emailItem.SenderEmailAddress = objFrom.strEmail;

                                        if (strFromName != "" && strFromName != From.strName)
                                            p_emailItem.SenderName = strFromName;
                                    }
                                }
                            }
                        }

                        if (!string.IsNullOrEmpty(p_emailItem.SenderName))
                            p_emailItem.SenderName = p_emailItem.SenderName.Trim('\0');
                    }
                    catch (Exception EdbRecipException)
                    {
                    }
                    #endregion

                    #region Categories

                    // MS80db overrides MS8003 when both are present.
                    if (p_dictColVal.TryGetValue("MS8003", out objDataValue))
                    {
                        try
                        {
                            if (objDataValue[0] != null)
                                p_emailItem.Categories = objDataValue[0].ToString();
                        }
                        catch (Exception EdbSubjectException)
                        {
                        }
                    }
                    if (p_dictColVal.TryGetValue("MS80db", out objDataValue))
                    {
                        try
                        {
                            if (objDataValue[0] != null)
                                p_emailItem.Categories = objDataValue[0].ToString();
                        }
                        catch (Exception EdbSubjectException)
                        {
                        }
                    }
                    #endregion

                    #region Header

                    if (p_dictColVal.TryGetValue("S7d", out objDataValue)) //S7d
                    {
                        try
                        {
                            if (objDataValue[0] != null)
                            {
                                if (m_appVariables.isReaderDemo)
                                    p_emailItem.TransportMessageHeader = m_appVariables.m_objHelper.AddStringsForDemoReader(objDataValue[0].ToString());
                                else
                                    p_emailItem.TransportMessageHeader = objDataValue[0].ToString();
                            }
                        }
                        catch (Exception Edbex)
                        {
                            ObjectHolder.m_objLogFile.Info(Edbex.Message);
                            ObjectHolder.m_objLogFile.Info("TransportMessageHeader " + SentOn.ToString());
                        }
                    }

                    #endregion
                }
                
                // True is returned whenever no exception escapes the outer try, including after
                // the empty STM branch.
                boolReturn = true;
            }
            catch (Exception Edbex)
            {
                ObjectHolder.m_objLogFile.Error(Edbex.Message);
                ObjectHolder.m_objLogFile.Error(Edbex.StackTrace);
            }
            ObjectHolder.m_objLogFile.Info("Return from SetMessageTableFields");
            return boolReturn;
        }

        /// <summary>
        /// This method is used to set properties for 2007 messages
        /// </summary>
        /// <param name="p_Row"></param>
        internal void SetPropertiesFromViewTable(ViewTableMailProperties p_Row)
        {
            // Fills gaps in m_oMail from a view-table row. The date is taken only when SentOn is
            // before 1950 and the sender only when no sender address is set, while subject,
            // message ID, size, read state and importance overwrite when the row supplies them. A
            // null row does nothing. An exception is logged, and the steps after it are skipped.
            try
            {
                if (p_Row != null)
                {
                    // A year below 1950, such as DateTime.MinValue or a FILETIME of zero (1601),
                    // counts as unset; SentOn and ReceivedDateTime then both take the row date.
                    if (m_oMail.SentOn.Year < 1950)
                    {
                        DateTime dtTime = p_Row.Date;
                        if (dtTime != null)
                        {
                            m_oMail.SentOn = p_Row.Date;
                            m_oMail.ReceivedDateTime = m_oMail.SentOn;
                        }
                    }

                    if (!string.IsNullOrEmpty(p_Row.Subject))
                    {
                        if (m_appVariables.isReaderDemo)
                            m_oMail.Subject = m_appVariables.m_objHelper.AddStringsForDemoReader(p_Row.Subject);
                        else
                            m_oMail.Subject = p_Row.Subject;

                        m_oMail.Subject = m_oMail.Subject.Replace('\0', ' ');
                    }

                    if (string.IsNullOrEmpty(m_oMail.SenderEmailAddress))
                    {
                        if (p_Row.From != null)
                        {
                            string dirtyEmail = p_Row.From;
                            string dirtyEmailName = p_Row.From;
                            if (dirtyEmail.Contains("<"))
                            {
                                int x = dirtyEmail.LastIndexOf('<');
                                x = dirtyEmail.Length - x;
                                dirtyEmail = dirtyEmail.Remove(dirtyEmail.LastIndexOf('<'), x);

                                if (dirtyEmail.Contains("@"))
                                    m_oMail.SenderEmailAddress = dirtyEmail;
                            }
                            else
                                m_oMail.SenderEmailAddress = p_Row.From;

                            if (dirtyEmailName.Contains("<"))
                            {

                                // If a '<' has no '>' after it, LastIndexOf returns -1 and Remove
                                // throws. The catch logs it, and the message ID, size, read and
                                // importance steps are skipped.
                                dirtyEmailName = dirtyEmailName.Remove(0, dirtyEmailName.LastIndexOf('<') + 1);
                                dirtyEmailName = dirtyEmailName.Remove(dirtyEmailName.LastIndexOf('>'), 1);
                                if (!dirtyEmailName.Contains("@"))
                                    m_oMail.SenderName = dirtyEmailName;
                            }
                        }
                    }

                    if (p_Row.MessageID != null)
                        m_oMail.InternetMessageID = p_Row.MessageID;

                    // A row size of zero leaves the existing size in place.
                    if (p_Row.Size != 0)
                        m_oMail.Size = p_Row.Size;

                    // UnRead is always taken from the row, even when other fields are kept.
                    m_oMail.UnRead = !p_Row.Read;

                    // The value is stored as parsed, without the +1 shift applied to column L26
                    // elsewhere. Non-numeric text throws into the catch.
                    if (!string.IsNullOrEmpty(p_Row.Importance))
                        m_oMail.Importance = Convert.ToInt32(p_Row.Importance);
                }
            }
            catch (Exception Edbex)
            {
                ObjectHolder.m_objLogFile.Error(Edbex.Message);
                ObjectHolder.m_objLogFile.Error(Edbex.StackTrace);
            }
        }

        /// <summary>
        /// Same gap filling as the single-argument overload, with three differences. It also
        /// returns without action when m_oMail is null, it does not copy Importance, and it sets
        /// f_bIsMsgFound to true after every step has run. The flag is never set to false, so the
        /// caller supplies its starting value.
        /// </summary>
        internal void SetPropertiesFromViewTable(ViewTableMailProperties p_Row, ref bool f_bIsMsgFound)
        {
            try
            {
                if (p_Row != null && m_oMail != null)
                {
                    if (m_oMail.SentOn.Year < 1950)
                    {
                        DateTime dtTime = p_Row.Date;
                        if (dtTime != null)
                        {
                            m_oMail.SentOn = p_Row.Date;
                            m_oMail.ReceivedDateTime = m_oMail.SentOn;
                        }
                    }
                   
                    if (!string.IsNullOrEmpty(p_Row.Subject))
                    {
                        if (m_appVariables.isReaderDemo)
                            m_oMail.Subject = m_appVariables.m_objHelper.AddStringsForDemoReader(p_Row.Subject);
                        else
                            m_oMail.Subject = p_Row.Subject;

                        m_oMail.Subject = m_oMail.Subject.Replace('\0', ' ');
                    }

                    if (string.IsNullOrEmpty(m_oMail.SenderEmailAddress))
                    {
                        if (p_Row.From != null)
                        {
                            string dirtyEmail = p_Row.From;
                            string dirtyEmailName = p_Row.From;
                            if (dirtyEmail.Contains("<"))
                            {
                                int x = dirtyEmail.LastIndexOf('<');
                                x = dirtyEmail.Length - x;
                                dirtyEmail = dirtyEmail.Remove(dirtyEmail.LastIndexOf('<'), x);

                                if (dirtyEmail.Contains("@"))
                                    m_oMail.SenderEmailAddress = dirtyEmail;
                            }
                            else
                                m_oMail.SenderEmailAddress = p_Row.From;

                            if (dirtyEmailName.Contains("<"))
                            {

                                dirtyEmailName = dirtyEmailName.Remove(0, dirtyEmailName.LastIndexOf('<') + 1);
                                dirtyEmailName = dirtyEmailName.Remove(dirtyEmailName.LastIndexOf('>'), 1);
                                if (!dirtyEmailName.Contains("@"))
                                    m_oMail.SenderName = dirtyEmailName;
                            }
                        }
                    }

                    if (p_Row.MessageID != null)
                        m_oMail.InternetMessageID = p_Row.MessageID;

                    if (p_Row.Size != 0)
                        m_oMail.Size = p_Row.Size;

                    m_oMail.UnRead = !p_Row.Read;

                    // An exception in any earlier step skips this line, so the flag keeps the
                    // caller's value when the copy did not finish.
                    f_bIsMsgFound = true;
                }
            }
            catch (Exception Edbex)
            {
                ObjectHolder.m_objLogFile.Error(Edbex.Message);
                ObjectHolder.m_objLogFile.Error(Edbex.StackTrace);
            }
        }
        /// <summary>
        /// This method is used to save the extracted raw EML array to .eml file
        /// </summary>
        /// <param name="p_objEmlData"></param>
        /// <param name="p_boolIsRaw"></param>
        /// <returns></returns>
        private string CreateEml(object p_objEmlData, bool p_boolIsRaw)
        {
            // Writes the bytes to a new file at a path from m_objHelper.GenerateEmlPath and
            // returns that path. Returns an empty string when p_boolIsRaw is false or any step
            // throws. A null array still produces an empty file.
            string strFilePath = "";

            try
            {
                if (p_boolIsRaw)
                {
                    byte[] bytEmlData = (byte[])p_objEmlData;

                    strFilePath = m_appVariables.m_objHelper.GenerateEmlPath();
                    // FileMode.Create truncates an existing file at the same path, and closing the
                    // writer also closes this stream.
                    FileStream objStream = new FileStream(strFilePath, FileMode.Create);
                    System.IO.BinaryWriter objWriter = new System.IO.BinaryWriter(objStream);

                    if (!(null == bytEmlData))
                        objWriter.Write(bytEmlData);

                    objWriter.Close();
                }

            }
            catch (Exception Edbex)
            {
                ObjectHolder.m_objLogFile.Error(Edbex.Message);
                ObjectHolder.m_objLogFile.Error(Edbex.StackTrace);
                // On failure the caller gets "", even if a file was partly written at the
                // generated path.
                strFilePath = "";
            }

            return strFilePath;
        }
        #region 2013 Working

        /// <summary>
        /// Set Email Properties of a selected message from EDB Message Table
        /// </summary>
        /// <param name="p_dictColVal"></param>
        /// <param name="p_strTableName"></param>
        /// <param name="p_strEmlPath"></param>
        /// <param name="p_emailItem"></param>
        /// <returns></returns>
        internal bool SetMessageTableFields_2013(ref Dictionary<string, ArrayList> p_dictColVal, ref string p_strTableName, out string p_strEmlPath, ref Mail p_emailItem, string p_strMailBoxID)
        {
            // Fills m_oMail from a 2013-style row in three passes; only the class type is set on
            // p_emailItem. The code page and body type columns come first, then the PropertyBlob
            // and OffPagePropertyBlob blobs through SetProperties_2013, then every remaining
            // column by name. Later passes overwrite earlier ones, so a DateSent column replaces a
            // sent date from the blob. p_strEmlPath is always returned empty.
            bool boolReturn = false;
            p_strEmlPath = "";
            ASCIIEncoding objAscii = new ASCIIEncoding();
            UnicodeEncoding objUni = new UnicodeEncoding();
            // Two code pages are tracked, both starting at 1252. InternetCodepage holds what the
            // CodePage column gave, while pidTagInternetCodepage is the one body decoding uses;
            // the 0x3fde entry of the main blob can replace it.
            int InternetCodepage = 1252;
            int BodyType = 3;
            ArrayList arrValueList = null;
            MailID msgID = null;
            FolderID folderID = null;
            byte[] bytPropertyBlob = null;
            int pidTagInternetCodepage = 1252;

            ObjectHolder.m_objLogFile.Info("New 1");

            p_strEmlPath = "";
            if (p_dictColVal == null)
            {
                ObjectHolder.m_objLogFile.Info("Dictionary is null in SetMessageTableFields_2013()");
                return false;
            }
            try
            {
                p_emailItem.m_objIPMClassType = IPMClassType.EmailItem;
                msgID = new MailID();
                folderID = new FolderID();

                // Retrieve the InternetCodePage
                arrValueList = null;
                if (p_dictColVal.ContainsKey("CodePage"))
                {
                    arrValueList = p_dictColVal["CodePage"];
                    if (arrValueList != null)
                    {
                        try
                        {
                            // A CodePage value that does not parse falls back to 1252, which is
                            // still written to m_oMail.
                            InternetCodepage = Convert.ToInt32(arrValueList[0].ToString());
                        }
                        catch (Exception ex)
                        {
                            InternetCodepage = 1252;
                        }
                        m_oMail.InternetCodepage = InternetCodepage;
                        pidTagInternetCodepage = InternetCodepage;
                    }
                }
                
                arrValueList = null;
                if (p_dictColVal.ContainsKey("BodyType"))
                {
                    arrValueList = p_dictColVal["BodyType"];
                    if (arrValueList != null)
                    {
                        try
                        {
                            // Values above 3 are clamped to 3 and unparsable ones also become 3,
                            // while negative values pass through unchanged. m_oMail.BodyFormat is
                            // written only when the column exists.
                            BodyType = Convert.ToInt32(arrValueList[0].ToString());
                            if (BodyType > 3)
                                BodyType = 3;
                        }
                        catch (Exception ex)
                        {
                            BodyType = 3;
                        }
                        m_oMail.BodyFormat = BodyType;
                    }
                }

                arrValueList = null;
                if (p_dictColVal.ContainsKey("PropertyBlob"))
                {
                    arrValueList = p_dictColVal["PropertyBlob"];
                    if (arrValueList[0] != null)
                    {
                        // ToString of a byte[] yields its type name, which is how the byte[] case
                        // is detected here. Any other value is treated as hex text.
                        if (arrValueList[0].ToString().ToUpper() == "SYSTEM.BYTE[]")
                            bytPropertyBlob = (byte[])arrValueList[0];
                        else
                            bytPropertyBlob = m_appVariables.m_objHelper.HexStringToByteArray(arrValueList[0].ToString());
                    }
                    // SetProperties_2013 starts from m_oMail.InternetCodepage, just set from
                    // CodePage, and hands back the blob's 0x3fde code page when the blob has one.
                    if (bytPropertyBlob != null)
                        SetProperties_2013(bytPropertyBlob, p_strMailBoxID, out pidTagInternetCodepage);
                }

                if (p_dictColVal.ContainsKey("OffPagePropertyBlob"))
                {
                    arrValueList = p_dictColVal["OffPagePropertyBlob"];
                    if (arrValueList[0] != null)
                    {
                        if (arrValueList[0].ToString().ToUpper() == "SYSTEM.BYTE[]")
                            bytPropertyBlob = (byte[])arrValueList[0];
                        else
                            bytPropertyBlob = m_appVariables.m_objHelper.HexStringToByteArray(arrValueList[0].ToString());
                    }
                    // The off-page blob's code page is discarded, so the main blob's code page
                    // stays in force for body decoding.
                    int nUnusedOutVar = 0;
                    if (bytPropertyBlob != null)
                        SetProperties_2013(bytPropertyBlob, p_strMailBoxID, out nUnusedOutVar);
                }

                // Columns are handled in the dictionary's enumeration order. Where two columns
                // touch the same field, the later one wins: DisplayTo against RecipientList for
                // To, for example. SubjectPrefix prepends to whatever subject the blob pass left.
                foreach (String strKey in p_dictColVal.Keys)
                {
                    arrValueList = p_dictColVal[strKey];
                    // Null values, empty text and the text "NULL" in any casing are skipped, so no
                    // case sees them.
                    if (arrValueList != null && arrValueList.Count > 0 && arrValueList[0] != null && arrValueList[0].ToString().ToUpper() != "NULL" && !string.IsNullOrEmpty(arrValueList[0].ToString()))
                    {
                        try
                        {
                            switch (strKey)
                            {
                                case "DateSent":
                                    {
                                        // DateTime.Parse uses the current culture. Text it cannot
                                        // read is logged by the per-column catch, and only this
                                        // column is lost.
                                        m_oMail.SentOn = DateTime.Parse(arrValueList[0].ToString());
                                        break;
                                    }
                                case "DateReceived":
                                    {
                                        m_oMail.ReceivedDateTime = DateTime.Parse(arrValueList[0].ToString());
                                        break;
                                    }
                                case "IsRead":
                                    {
                                        // Any text other than "true", ignoring case, marks the
                                        // message unread.
                                        if (arrValueList[0].ToString().ToLower().Equals("true"))
                                        {
                                            m_oMail.UnRead = false;
                                        }
                                        else
                                            m_oMail.UnRead = true;
                                        break;
                                    }
                                case "MessageFlagsActual":
                                    {
                                        m_oMail.Flags = Int32.Parse(arrValueList[0].ToString());
                                        break;
                                    }
                                case "Content":
                                case "NativeBody":
                                    {
                                        string strValue = "";
                                        if (arrValueList[0] != null)
                                        {
                                            if (arrValueList[0].ToString().ToUpper() == "SYSTEM.BYTE[]")
                                                bytPropertyBlob = (byte[])arrValueList[0];
                                            else
                                                bytPropertyBlob = m_appVariables.m_objHelper.HexStringToByteArray(arrValueList[0].ToString());
                                        }

                                        if (bytPropertyBlob != null)
                                        {
                                            // Data the helper reports as LzfuDecoderVersion2 data
                                            // is decompressed with pidTagInternetCodepage.
                                            // Otherwise a first byte of 0x18 routes to
                                            // DecompressWin2k3, whose output is kept as uppercase
                                            // hex. Anything else is read as UTF-16 when the helper
                                            // reports Unicode, or with pidTagInternetCodepage
                                            // otherwise.
                                            if (m_appVariables.m_objHelper.isLzfuDecoderVersion2Data(bytPropertyBlob))
                                                m_appVariables.m_objHelper.LzfuDecoderVersion2(bytPropertyBlob, pidTagInternetCodepage, out strValue);
                                            else
                                            {
                                                if (bytPropertyBlob[0] == (byte)0x18)
                                                {
                                                    byte[] btUncompressedRTF = null;
                                                    m_appVariables.m_objHelper.DecompressWin2k3(ref bytPropertyBlob, out btUncompressedRTF);
                                                    if (btUncompressedRTF != null)
                                                        strValue = BitConverter.ToString(btUncompressedRTF).Replace("-", "");
                                                }
                                                else
                                                {
                                                    // Encoding.GetEncoding throws for a code page the
                                                    // runtime does not provide. The per-column catch
                                                    // then logs it, and no body is set from this column.
                                                    Encoding enc = Encoding.GetEncoding(pidTagInternetCodepage);

                                                    if (m_appVariables.m_objHelper.IsUnicode(ref bytPropertyBlob))
                                                    {
                                                        strValue = objUni.GetString(bytPropertyBlob);
                                                    }
                                                    else
                                                        strValue = enc.GetString(bytPropertyBlob);

                                                    // Every "&nbsp;" becomes "<br>" in plain-decoded
                                                    // bodies.
                                                    if (strValue.Contains("&nbsp;"))
                                                    {
                                                        strValue = strValue.Replace("&nbsp;", "<br>");
                                                    }
                                                }
                                            }
                                        }

                                        // BodyFormat chooses the target. Format 0 sends text
                                        // containing "{\rtf" in any case to RTFBody and everything
                                        // else to HTMLBody. Format 1 wraps the text, so "Hi"
                                        // becomes "<pre>Hi</pre>" in HTMLBody. Format 2 goes to
                                        // RTFBody, and any other value to HTMLBody.
                                        switch (m_oMail.BodyFormat)
                                        {
                                            case 0:
                                                {
                                                    if (strValue.ToUpper().Contains("{\\RTF"))
                                                        m_oMail.RTFBody = strValue;
                                                    else
                                                        m_oMail.HTMLBody = strValue;
                                                }
                                                break;

                                            // Plain Text
                                            case 1:
                                                {
                                                    strValue = "<pre>" + strValue + "</pre>";
                                                    m_oMail.HTMLBody = strValue;
                                                    // Because BodyFormat becomes 0 here, a second body
                                                    // column later in the loop is routed through case 0,
                                                    // since Content and NativeBody share this case. It
                                                    // then replaces HTMLBody unless it contains RTF.
                                                    m_oMail.BodyFormat = 0;
                                                }
                                                break;

                                            // RTF
                                            case 2:
                                                {
                                                    m_oMail.RTFBody = strValue;
                                                }
                                                break;

                                            default:
                                                {
                                                    m_oMail.HTMLBody = strValue;
                                                }
                                                break;
                                        }
                                    }
                                    break;

                                case "Importance":
                                    {

                                        try
                                        {
                                            // The parsed value is stored as is, without the +1
                                            // shift applied to L26 in SetMessageTableFields.
                                            int strImportance = Int32.Parse(arrValueList[0].ToString());
                                            if (m_oMail.Importance >= 0 && m_oMail.Importance <= 2)
                                                m_oMail.Importance = strImportance;

                                        }
                                        catch (Exception ex)
                                        {
                                            ObjectHolder.m_objLogFile.Info(ex.Message);
                                            ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                        }
                                    }
                                    break;

                                case "MessageId":
                                    {
                                        // The MailID takes m_messageID, not the column's value.
                                        msgID.m_strMailID = m_messageID;
                                    }
                                    break;

                                case "FolderId":
                                    {
                                        // FolderId text becomes the folder part of the same
                                        // MailID.
                                        folderID.m_strFolderID = arrValueList[0].ToString();
                                        msgID.m_objFolderID = folderID;
                                    }
                                    break;

                                case "SubobjectsBlob":
                                    {
                                        ArrayList arrVals = null;
                                        string[] arrAttachmentIds = null;
                                        Attachment objAttVal = null;
                                        try
                                        {
                                            // GetAttachmentIds_2013 turns the blob into IDs. Each
                                            // ID is read from the table named "Attachment_" plus
                                            // this worker's strMailBoxID property, not the
                                            // p_strMailBoxID argument, so mailbox ID "101" gives
                                            // "Attachment_101". Both lists are replaced only when
                                            // IDs come back.
                                            arrVals = p_dictColVal["SubobjectsBlob"];
                                            if (arrVals[0] != null)
                                            {
                                                string strHex = string.Empty;
                                                if (arrVals[0].ToString().ToUpper() == "SYSTEM.BYTE[]")
                                                    strHex = BitConverter.ToString((byte[])arrVals[0]).Replace("-", "");
                                                else
                                                    strHex = arrVals[0].ToString();

                                                arrAttachmentIds = null;
                                                if (!string.IsNullOrEmpty(strHex))
                                                    EdbAttachment.GetAttachmentIds_2013(strHex, out arrAttachmentIds, m_appVariables);

                                                if (arrAttachmentIds != null)
                                                {
                                                    //Read Attachment object and add to the mail
                                                    m_oMail.Attachments = new ArrayList();
                                                    m_attachOffsetList = new ArrayList();
                                                    for (int Ind = 0; Ind < arrAttachmentIds.Length; Ind++)
                                                    {
                                                        objAttVal = null;

                                                        string strAttTableName = "Attachment_" + strMailBoxID;
                                                        EdbAttachment.GetAttachment_2013(arrAttachmentIds[Ind], strMailBoxID, false, strAttTableName, out objAttVal, m_appVariables);

                                                        if (objAttVal != null)
                                                        {
                                                            // Data with no extension that the helper identifies
                                                            // as an OLE file gets ".ole" appended to both
                                                            // Extension and FileName, so "image" becomes
                                                            // "image.ole".
                                                            if (objAttVal.AsArray != null && string.IsNullOrEmpty(objAttVal.Extension))
                                                                if (m_appVariables.m_objHelper.CheckIfOLEFile(objAttVal.AsArray))
                                                                {
                                                                    objAttVal.Extension = ".ole";
                                                                    objAttVal.FileName = objAttVal.FileName + ".ole";
                                                                }
                                                            bool boolAttachValid = false;
                                                            // Same blank-entry test as the other attachment
                                                            // passes. Only results where boolAttachValid stays
                                                            // false are added, each with the raw ID as key.
                                                            if (objAttVal.AsArray == null &&
                                                                String.IsNullOrEmpty(objAttVal.FileName) &&
                                                                String.IsNullOrEmpty(objAttVal.Extension) &&
                                                                objAttVal.FileSize == 0 && !objAttVal.IsEmbeded)
                                                                boolAttachValid = true;

                                                            if (!boolAttachValid)
                                                            {
                                                                objAttVal.Attachment_ID = new AttachmentID("", "", "", "", arrAttachmentIds[Ind]);

                                                                m_oMail.Attachments.Add(objAttVal);
                                                                AttachmentOffset oAttachmentOffset = new AttachmentOffset(
                                                                     strAttTableName, arrAttachmentIds[Ind], m_messageID,
                                                                     objAttVal.FileName);

                                                                m_attachOffsetList.Add(oAttachmentOffset);
                                                            }
                                                        }
                                                        else
                                                            ObjectHolder.m_objLogFile.Info("Attachment object null");
                                                    }
                                                }
                                            }
                                        }
                                        catch (Exception Edbex)
                                        {
                                            ObjectHolder.m_objLogFile.Error(Edbex.Message);
                                            ObjectHolder.m_objLogFile.Error(Edbex.StackTrace);
                                        }
                                        finally
                                        {
                                            // The finally clears locals only. m_oMail.Attachments
                                            // and m_attachOffsetList keep what was added, even
                                            // when a later attachment throws.
                                            arrVals = null;
                                            arrAttachmentIds = null;
                                            objAttVal = null;
                                        }
                                    }
                                    break;

                                case "Size":
                                    {
                                        // Int32.Parse throws on non-numeric text; the per-column
                                        // catch logs it and the size stays as it was.
                                        m_oMail.Size = Int32.Parse(arrValueList[0].ToString());
                                        break;
                                    }
                                case "MessageClass":
                                    {
                                        m_oMail.MessageClass = arrValueList[0].ToString();
                                        break;
                                    }
                                case "RecipientList":
                                    {
                                        string strTo = null;
                                        string strCC = null;
                                        string strBCC = null;
                                        try
                                        {
                                            string strHex = null;
                                            if (arrValueList[0] != null)
                                            {
                                                if (arrValueList[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                                    strHex = BitConverter.ToString((byte[])arrValueList[0]).Replace("-", "");
                                                else
                                                    strHex = arrValueList[0].ToString();
                                            }

                                            // The parser writes the three lists into locals, which
                                            // are all assigned afterwards even when left null.
                                            // This column therefore replaces any To, CC or BCC set
                                            // earlier in the loop.
                                            if (strHex != null)
                                                EdbRecipient.GetRecepients(strHex, ref strTo, ref strCC, ref strBCC, m_appVariables);

                                            m_oMail.To = strTo;
                                            m_oMail.CC = strCC;
                                            m_oMail.BCC = strBCC;

                                            strHex = null;
                                            strTo = null;
                                            strCC = null;
                                            strBCC = null;
                                        }
                                        catch (Exception ex)
                                        {
                                            ObjectHolder.m_objLogFile.Info(ex.Message);
                                            ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                        }
                                        break;
                                    }
                                case "DisplayTo":
                                    {
                                        m_oMail.To = arrValueList[0].ToString();
                                        break;
                                    }
                                case "SubjectPrefix":
                                    {
                                        // NULs are stripped from the prefix, and a space joins it
                                        // to the subject, so "RE:" and "Hello" give "RE: Hello".
                                        // With an empty subject, the result ends in a space.
                                        m_oMail.Subject = arrValueList[0].ToString().Replace("\0", string.Empty) + " " + m_oMail.Subject;
                                        break;
                                    }

                                default:
                                    {
                                        break;
                                    }
                            }
                        }
                        catch (Exception ex)
                        {
                            ObjectHolder.m_objLogFile.Error(ex.Message);
                            ObjectHolder.m_objLogFile.Error(ex.StackTrace);
                        }
                    }
                }
                // msgID is attached even when neither MessageId nor FolderId was present, in which
                // case its fields stay unset.
                m_oMail.m_objMail_ID = msgID;
                boolReturn = true;
            }
            catch (Exception Edbex)
            {
                ObjectHolder.m_objLogFile.Error(Edbex.Message);
                ObjectHolder.m_objLogFile.Error(Edbex.StackTrace);
            }

            return boolReturn;
        }

        /// <summary>
        /// This method is used to set properties from blob
        /// </summary>
        /// <param name="p_btData">propertyBlob</param>
        /// <param name="p_strMailboxId">Mailbox ID</param>
        /// <param name="p_PidTagInternetCodepage">PidTag for Internet Code page, out</param>
        /// <returns>success/failure</returns>
        internal bool SetProperties_2013(byte[] p_btData, string p_strMailboxId, out int p_PidTagInternetCodepage)
        {
            // Walks a packed property blob and copies recognised tags onto m_oMail. A 6-byte
            // header is followed by a 16-bit entry count and then 8-byte entries of type, tag and
            // a 32-bit value. Depending on the type, the value is used inline or as an offset into
            // the same blob. Nothing happens unless p_strMailboxId names an EdbMailbox in
            // m_appVariables.hshMailbox.
            bool boolReturn = false;
            MemoryStream objMS = new MemoryStream(p_btData);
            BinaryReader objBR = new BinaryReader(objMS);

            ushort propCount = 0;
            uint value = 0;
            ushort propType = 0;
            ushort propTag = 0;

            ulong ulUnsigned64 = 0;
            uint prevValue = 0;
            DateTime tempDate = DateTime.MinValue;

            string strVal = "";

            ushort pos = 0;
            double dbDouble = 0.0;
            byte[] btBinaryData = null;
            // The out value defaults to the Mail's current code page and changes only through tag
            // 0x3fde.
            p_PidTagInternetCodepage = m_oMail.InternetCodepage;
            EdbMailbox oMailbox;
            try
            {
                oMailbox = m_appVariables.hshMailbox[p_strMailboxId] as EdbMailbox;
                if (oMailbox != null)
                {
                    // Skipping 6 bytes lands on the entry count; the entries begin right after it,
                    // at offset 8.
                    objMS.Position += 6;

                    propCount = objBR.ReadUInt16();

                    // The loop ends after propCount entries or when fewer than 8 bytes remain, so
                    // a count larger than the blob holds stops at the end of the data. A 40-byte
                    // blob, for example, holds at most (40 - 8) / 8 = 4 entries.
                    while (propCount > 0
                           && !((objBR.BaseStream.Length - (objBR.BaseStream.Position)) < 8))
                    {
                        try
                        {
                            propType = objBR.ReadUInt16();

                            propTag = objBR.ReadUInt16();

                            value = objBR.ReadUInt32();
                            // For these two types the 32-bit value is kept in prevValue, which tag
                            // 0x3fde later reads as the code page.
                            if (propType == 0x1818
                                || propType == 0x0808)
                            {
                                prevValue = value;
                            }

                            // For this type the value is an offset: the 8 bytes at value + 1 are
                            // read as a FILETIME into tempDate. tempDate stays DateTime.MinValue
                            // when fewer than 8 bytes remain there or the conversion throws. The
                            // position is then restored so the next entry is read in sequence.
                            if (propType == 0x3838)
                            {
                                pos = (ushort)objBR.BaseStream.Position;

                                tempDate = DateTime.MinValue;
                                objBR.BaseStream.Position = value + 1;

                                if (!((objBR.BaseStream.Length - (objBR.BaseStream.Position)) < 8))
                                {
                                    ulUnsigned64 = objBR.ReadUInt64();
                                    try
                                    {
                                        tempDate = DateTime.FromFileTime((long)ulUnsigned64);

                                    }
                                    catch (Exception ex)
                                    {
                                    }
                                }
                                objBR.BaseStream.Position = pos;
                            }

                            else if (propType == 0xC8C8)
                            {
                                // Multi-valued data at the offset is read by the helper into
                                // strVal.
                                m_appVariables.m_objHelper.ReadMultivaluedData_2013(p_btData, value, out strVal);
                            }

                            else if (propType == 0x4848)
                            {
                                // String data at the offset is read with the Mail's current code
                                // page into strVal. strVal is not cleared between entries, so a
                                // tag whose type reads no string sees the last string read.
                                m_appVariables.m_objHelper.ReadRecord(p_btData, value, m_oMail.InternetCodepage, out strVal);
                            }

                            else if (propType == 0x5050)
                            {
                                m_appVariables.m_objHelper.ReadRecord(p_btData, value, m_oMail.InternetCodepage, out strVal);
                            }

                            else if (propType == 0x3030)
                            {
                                // The double at value + 1 is read with the stream position saved
                                // and restored around it, and prevValue is reset to 0.
                                pos = (ushort)objBR.BaseStream.Position;
                                prevValue = 0;

                                objBR.BaseStream.Position = value + 1;

                                dbDouble = objBR.ReadDouble();

                                objBR.BaseStream.Position = pos;

                            }

                            // A tag listed in the mailbox's m_extendedPropertyNameMapping is
                            // replaced by the mapped number before the switch. Keys and mapped
                            // values are decimal strings, so a key "32768" mapped to "32770" makes
                            // tag 0x8000 act as 0x8002 (categories). A mapped value that does not
                            // parse leaves the tag unchanged.
                            if (oMailbox.m_extendedPropertyNameMapping != null && oMailbox.m_extendedPropertyNameMapping.ContainsKey(propTag.ToString()))
                            {
                                try
                                {
                                    string strNewPropTag = oMailbox.m_extendedPropertyNameMapping[propTag.ToString()] as string;
                                    if (!string.IsNullOrEmpty(strNewPropTag))
                                        propTag = Convert.ToUInt16(strNewPropTag);
                                }
                                catch (Exception ex)
                                {
                                }
                            }

                            switch (propTag)
                            {
                                case 0x1a:
                                    {
                                        m_oMail.MessageClass = strVal;
                                        break;
                                    }
                                case 0x37:
                                    {
                                        // The subject is re-read at the entry's offset as UTF-8,
                                        // whatever the message code page, overwriting strVal. Tag
                                        // 0xe1d does the same, but only while the subject is still
                                        // empty.
                                        m_appVariables.m_objHelper.ReadRecord(p_btData, value, System.Text.Encoding.UTF8.CodePage, out strVal);
                                        m_oMail.Subject = strVal;
                                        break;
                                    }
                                case 0xe1d:
                                    {
                                        if (string.IsNullOrEmpty(m_oMail.Subject))
                                        {
                                            m_appVariables.m_objHelper.ReadRecord(p_btData, value, System.Text.Encoding.UTF8.CodePage, out strVal);
                                            m_oMail.Subject = strVal;
                                        }
                                        break;
                                    }
                                case 0xc1a:
                                    {
                                        // Tag 0xc1a sets the sender name outright, while 0x42
                                        // fills it only when empty, so a non-empty 0xc1a value
                                        // wins whichever entry comes first.
                                        m_oMail.SenderName = strVal;
                                        break;
                                    }
                                case 0x42:
                                    {
                                        if (string.IsNullOrEmpty(m_oMail.SenderName)) m_oMail.SenderName = strVal;

                                        break;
                                    }
                                case 0xc1e:
                                    {
                                        m_oMail.SenderEmailType = strVal;
                                        break;
                                    }
                                case 0xc1f:
                                case 0x5d01:
                                case 0x5d02:
                                    {
                                        if (string.IsNullOrEmpty(m_oMail.SenderEmailAddress))
                                        {
                                            m_oMail.SenderEmailAddress = strVal;
                                            if (m_oMail.SenderEmailAddress.IndexOf("@") != -1)
                                                m_oMail.SenderEmailType = "SMTP";
                                        }
                                        else
                                            if (m_oMail.SenderEmailAddress.IndexOf("@") == -1)
                                        {
                                            m_oMail.SenderEmailAddress = strVal;
                                            m_oMail.SenderEmailType = "SMTP";
                                        }
                                        break;
                                    }
                                case 0xe06:
                                    {
                                        // Dates from the blob fill only fields still at
                                        // DateTime.MinValue, so dates already on m_oMail are kept.
                                        // tempDate holds whatever the latest date-typed entry
                                        // produced.
                                        if (System.DateTime.MinValue == m_oMail.ReceivedDateTime)
                                            m_oMail.ReceivedDateTime = tempDate;
                                        break;
                                    }
                                case 0x39:
                                    {
                                        if (System.DateTime.MinValue == m_oMail.SentOn)
                                        {
                                            m_oMail.SentOn = tempDate;
                                        }
                                        break;
                                    }
                                case 0x3fde:
                                    {
                                        // The code page comes from prevValue, the last inline
                                        // value of type 0x1818 or 0x0808. An entry with type
                                        // 0x0808, tag 0x3fde and value 65001 gives 65001, which is
                                        // both returned and stored on the Mail.
                                        p_PidTagInternetCodepage = (int)prevValue;
                                        m_oMail.InternetCodepage = p_PidTagInternetCodepage;
                                        break;
                                    }
                                case 0x8002:
                                    {
                                        m_oMail.Categories = strVal;
                                        break;
                                    }
                                default:
                                    {
                                        break;
                                    }
                            }
                            // An entry that throws is logged and not counted, so the loop moves on
                            // to the next 8 bytes with the same remaining count.
                            propCount--;
                        }
                        catch (Exception ex)
                        {
                            ObjectHolder.m_objLogFile.Error("in loop");
                            ObjectHolder.m_objLogFile.Error(ex.Message);
                            ObjectHolder.m_objLogFile.Error(ex.StackTrace);
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return boolReturn;
        }

        /// <summary>
        /// This method is used to decompress RTF body from binary data
        /// </summary>
        /// <param name="p_InBufferArr">Buffer String</param>
        /// <param name="p_StrValue">Decompressed RTF body, out</param>
        /// <returns>success/failure</returns>
        private bool LzfuDecoderVersion2(byte[] p_InBufferArr, out string p_StrValue)
        {
            // Decodes a compressed RTF body. Its 16-byte header holds four little-endian Int32
            // values: compressed size, raw size, a type value and a CRC. One type value selects
            // the LZ decompression below, and another copies the bytes after the header unchanged.
            // Any other type, or an exception while reading, returns false with p_StrValue null.
            p_StrValue = null;
            // This text is copied into the start of the 4096-byte dictionary so that
            // back-references can point into it before any output exists. The decoder depends on
            // its exact bytes and length.
            string strcompletehtml = "{\\rtf1\\ansi\\mac\\deff0\\deftab720{\\fonttbl;}{\\f0\\fnil \\froman " +
                                "\\fswiss \\fmodern \\fscript \\fdecor MS Sans SerifSymbolArialTimes New RomanCourier" +
                                "{\\colortbl\\red0\\green0\\blue0\r\n\\par " +
                                "\\pard\\plain\\f0\\fs20\\b\\i\\u\\tab\\tx";

            byte[] outbuf = null;
            byte[] inputbuffer = new byte[4096], tmpbuffer = null;

            MemoryStream objMStream = new MemoryStream(p_InBufferArr);
            BinaryReader objBReader = new BinaryReader(objMStream);

            try
            {
                int cSize = objBReader.ReadInt32();
                int rawSize = objBReader.ReadInt32();
                int compType = objBReader.ReadInt32();
                int crcval = objBReader.ReadInt32();

                if (compType == 0x75465A4C)
                {
                    // A negative raw size is rejected before any buffer is allocated.
                    if (rawSize < 0)
                        return false;

                    // each compressed byte expands to at most 9 output bytes
                    long maxOutputSize = (long)(p_InBufferArr.Length - 16) * 9;
                    if (maxOutputSize < 0)
                        maxOutputSize = 0;
                    // The output buffer takes the smaller of the declared raw size and the bound
                    // from the input length. 100 input bytes allow at most (100 - 16) * 9 = 756
                    // bytes, so a header claiming 1000000 gets a 756-byte buffer.
                    outbuf = new byte[(int)Math.Min((long)rawSize, maxOutputSize)];

                    int writeposition = 0;

                    try
                    {
                        tmpbuffer = Encoding.UTF8.GetBytes(strcompletehtml);
                        Array.Copy(tmpbuffer, 0, inputbuffer, 0, strcompletehtml.Length);
                    }
                    catch (Exception ex)
                    {
                        ObjectHolder.m_objLogFile.Error(ex.Message);
                        ObjectHolder.m_objLogFile.Error(ex.StackTrace);
                    }

                    // writeOffset is where the next byte enters the dictionary. It starts right
                    // after the preset text and wraps at 4096.
                    int writeOffset = strcompletehtml.Length; // prefix size

                    int compPos = 16;//12+4

                    // Each group starts with a control byte whose 8 bits, lowest first, mark the
                    // next token as a literal byte (0) or a 2-byte dictionary reference (1). The
                    // loop stops when fewer than 3 input bytes remain or the output is full.
                    while (compPos < p_InBufferArr.Length - 2 && writeposition < outbuf.Length)
                    {
                        int controlword = p_InBufferArr[compPos++] & 0xFF;

                        for (int bitcount = 0; bitcount < 8 && writeposition < outbuf.Length; bitcount++)
                        {
                            bool dictionaryreference = (controlword & 1) == 1;

                            controlword >>= 1;

                            if (dictionaryreference)
                            {
                                // Reading a token past the end of the input throws, and the outer
                                // catch then makes the method return false.
                                int offsetHigh = p_InBufferArr[compPos++] & 0xFF;

                                int offsetLow = p_InBufferArr[compPos++] & 0xFF;

                                // A reference packs a 12-bit dictionary offset and a 4-bit length.
                                // Bytes 0x12, 0x34 give offset (0x12 << 4) | (0x34 >> 4) = 0x123
                                // and length 0x4 + 2 = 6, so lengths run from 2 to 17.
                                int offset = (offsetHigh << 4) | (offsetLow >> 4);

                                int length = (offsetLow & 0xF) + 2;

                                try
                                {
                                    int referenceoffset = offset;
                                    for (int readcount = 0; readcount < length && writeposition < outbuf.Length; readcount++)
                                    {
                                        // Each copied byte is also written back into the
                                        // dictionary, with both positions wrapping at 4096. A
                                        // reference may therefore overlap the bytes it is
                                        // producing and repeat a short pattern.
                                        outbuf[writeposition++] = inputbuffer[referenceoffset];
                                        inputbuffer[writeOffset] = inputbuffer[referenceoffset];
                                        writeOffset++;
                                        writeOffset %= 4096;
                                        referenceoffset++;
                                        referenceoffset %= 4096;
                                    }
                                }
                                catch (Exception ex)
                                {
                                    ObjectHolder.m_objLogFile.Error(ex.Message);
                                    ObjectHolder.m_objLogFile.Error(ex.StackTrace);
                                }
                            }
                            else
                            {
                                // A literal goes into the dictionary at writeOffset and to the
                                // output, each advancing by one.
                                inputbuffer[writeOffset] = p_InBufferArr[compPos];
                                writeOffset++;
                                writeOffset %= 4096;
                                outbuf[writeposition++] = p_InBufferArr[compPos++];
                            }
                        }
                    }
                    // A size mismatch is only logged; the method still returns true.
                    if (writeposition != rawSize)
                    {
                        ObjectHolder.m_objLogFile.Info("Error decompressing RTF! Expected " + rawSize + " bytes, got " + writeposition + "bytes");
                    }
                    // The whole buffer is decoded as UTF-8, so when fewer bytes were produced than
                    // it holds, the string ends in NUL characters.
                    p_StrValue = Encoding.UTF8.GetString(outbuf);

                    return true;
                }
                else if (compType == 0x414C454D)
                {
                    // For this type, the payload after the 16-byte header is returned as UTF-8
                    // text without decompression.
                    outbuf = new byte[p_InBufferArr.Length - 16];
                    Array.Copy(p_InBufferArr, 16, outbuf, 0, p_InBufferArr.Length - 16);
                    p_StrValue = Encoding.UTF8.GetString(outbuf);
                    return true;
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                // The finally closes the reader and stream on every path, including the early
                // returns inside the try.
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

                outbuf = null;
                tmpbuffer = null;
                inputbuffer = null;
            }
            // Reached when the type value matches neither branch or an exception was caught.
            return false;
        }
        #endregion
    }
}
