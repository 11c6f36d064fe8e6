using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using PrinoVex.Recovery.Edb;
using System.Threading;
using System.Data;
using System.Globalization;
using TORTEZA.SysReader2Helper;
using TORTEZA.SysMessagingItems;
namespace PrinoVex.Recovery.Edb
{
    /// <summary>
    /// One instance is filled per attachment row; its public fields mirror what the SetFields
    /// overloads copied. The static members work only on the shared maps passed in through
    /// ApplicationVariables and do not touch instance state.
    /// </summary>
    public class EdbAttachment
    {
        #region Andaman Code
        /// <summary>
        /// Engine-wide state: the message, attachment and embedded-attachment maps with their lock
        /// objects, the hex helper, the stream path, the destination folder and the stop flag.
        /// Every instance method dereferences it without a null check, so the constructor argument
        /// has to be non-null.
        /// </summary>
        EdbEngine.ApplicationVariables m_appVariables = null;
        public string m_strAttachmentFileName;
        internal string m_strAttachmentId;
        public string m_strExtention;
        public string m_strContentId;
        /// <summary>
        /// Set by the SetFields overloads to true exactly when the content-id column holds a
        /// non-empty string, and to false when that column is present but empty.
        /// </summary>
        public bool IsHidden;
        /// <summary>
        /// Becomes true only when the B7fff value's text is exactly "True" (the ToString of a
        /// boolean true). No path sets it back to false after construction.
        /// </summary>
        public bool AttachmentContactPhoto;
        /// <summary>
        /// Category passed by ref to EdbTable.FindRecord during embedded lookups. When it is null
        /// or empty at lookup time it is replaced with "IPM.Note"; the SetFields_2010 overloads
        /// fill it from the S1a column first.
        /// </summary>
        public string strType;
        /// <summary>
        /// Assigned only by the overloads that resolve an EdbMessage (SetFields and SetFields_2010
        /// without an out Attachment); the overloads with an out Attachment store the embedded item
        /// on that Attachment instead.
        /// </summary>
        public EdbMessage Message = null;
        private bool m_IsEmbedded = false;
        public bool IsEmbedded
        {
            get { return m_IsEmbedded; }
            internal set { m_IsEmbedded = value; }
        }
        /// <summary>
        /// Raw attachment content. It is filled either from the F3701 stream extraction or from the
        /// inline N3701 column, and CreateAttachmentFile writes it out as is.
        /// </summary>
        public byte[] m_btAttachmentData;
        /// <summary>
        /// When true, the F3701 branch skips stream extraction, so content can then only come from
        /// the N3701 fallback, which runs for non-embedded attachments whose data is still null.
        /// </summary>
        internal bool m_IsPartial = false;
        /// <summary>
        /// Starts every flag as false and strType as empty, so the first embedded lookup falls back
        /// to the default category unless an S1a column has been read.
        /// </summary>
        internal EdbAttachment(EdbEngine.ApplicationVariables p_appVariables)
        {          
            m_appVariables = p_appVariables;
            m_IsPartial = false;
            IsHidden = false;
            AttachmentContactPhoto = false;
            IsEmbedded = false;
            Message = null;
            strType = "";
        }

        /// <summary>
        /// Fills this object from one attachment row without producing an Attachment. Columns are
        /// handled in dictionary order; values that depend on several columns (embedding, file
        /// name, times) are settled after the loop. Returns true once the loop and the
        /// post-processing finish, even if single columns failed and were only logged; false only
        /// when an exception escapes to the outer catch.
        /// </summary>
        internal bool SetFields(ref Dictionary<string, ArrayList> p_dictColVal)
        {
            bool flag = false;
            F3701 objF3701 = null;
            string strDuration = "";
            ArrayList aVal;
            try
            {
                string strData = "";
                byte[] btData = null;
                // Each column gets its own try, so a bad value (for example an empty ArrayList,
                // where aVal[0] throws) is logged and the remaining columns are still read.
                foreach (string key in p_dictColVal.Keys)
                {
                    aVal = p_dictColVal[key];
                    try
                    {
                        if (aVal != null)
                        {
                            if (aVal[0] != null)
                            {
                                switch (key)
                                {
                                    case ("L3705"):
                                        strData = aVal[0].ToString();
                                        // Values are compared as text, so both an integer 5 and
                                        // the string "5" mark the attachment as embedded.
                                        if (strData == "5") IsEmbedded = true;
                                        break;
                                    case ("B7fff"):
                                        try
                                        {
                                            strData = aVal[0].ToString();
                                            if (strData == "True") AttachmentContactPhoto = true;
                                        }
                                        catch (Exception ex)
                                        {

                                        }
                                        break;
                                    case ("S3707"):
                                        m_strAttachmentFileName = aVal[0].ToString();
                                        break;
                                    case ("Q3f88"):
                                        m_strAttachmentId = aVal[0].ToString();
                                        break;

                                    case ("S3703"):
                                        m_strExtention = aVal[0].ToString();
                                        break;
                                    case ("S3712"):
                                        m_strContentId = aVal[0].ToString();
                                        // A non-empty content id marks the attachment hidden; an
                                        // empty one clears IsHidden again, so the flag follows the
                                        // last S3712 value read.
                                        if (m_strContentId != null && m_strContentId != "") IsHidden = true;
                                        else IsHidden = false;
                                        break;
                                    case ("F3701"):
                                        {
                                            objF3701 = new F3701();
                                            // Partial mode leaves F3701 alone; objF3701 is still
                                            // created but not used further.
                                            if (m_IsPartial == false)
                                            {
                                                aVal = p_dictColVal["F3701"];
                                                if (aVal != null)
                                                {
                                                    if (aVal[0] != null)
                                                    {
                                                        strData = "";
                                                        // A byte-array value becomes uppercase hex text with
                                                        // the dashes removed, for example bytes 0x0A,0xFF
                                                        // give "0A-FF" and then "0AFF"; any other type is
                                                        // passed on through ToString.
                                                        if (aVal[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                                            strData = BitConverter.ToString((byte[])aVal[0]).Replace("-", "");
                                                        else
                                                            strData = aVal[0].ToString();
                                                        objF3701.Init(strData,m_appVariables);
                                                        btData = null;
                                                        // Stm.m_appVariables is a static member, so it is
                                                        // set just before ExtractAttachment so that the call
                                                        // sees this engine's variables. The extracted bytes
                                                        // replace m_btAttachmentData, which also stops the
                                                        // N3701 fallback below.
                                                        Stm.m_appVariables = m_appVariables;
                                                        Stm.ExtractAttachment(ref objF3701, out btData, m_appVariables.strStmPath);
                                                        m_btAttachmentData = btData;
                                                    }
                                                }
                                            }
                                        }
                                        break;
                                    case ("Te06"):
                                        // The Te06 text is only kept here; it is parsed as a file
                                        // time after the loop, once the embedded message exists.
                                        strDuration = aVal[0].ToString();
                                        break;
                                    default:
                                        {

                                        }
                                        break;
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                        EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
                    }
                }

                // Embedding is decided after the loop because L3705 may be enumerated after N67b0
                // or the name columns; by now IsEmbedded, the file name and the time text are all
                // known.
                if (IsEmbedded)
                {
                    if (p_dictColVal.ContainsKey("N67b0"))
                    {
                        aVal = p_dictColVal["N67b0"];
                        if (aVal != null)
                        {
                            if (aVal[0] != null)
                            {
                                string strId = aVal[0].ToString();
                                EdbMessage objMessage = null;
                                // Embedded messages are looked up in the "Msg" table; objMessage
                                // stays null when nothing was found or the map held no EdbMessage.
                                GetEmbeddedAttachment(strId, "Msg", out objMessage);
                                Message = objMessage;
                                // File-name fallback order: S3707 from the loop, then S3704, then
                                // the embedded message's subject.
                                if (string.IsNullOrEmpty(m_strAttachmentFileName))
                                {
                                    if (p_dictColVal.ContainsKey("S3704"))
                                    {
                                        aVal = p_dictColVal["S3704"];
                                        if (aVal != null)
                                        {
                                            if (aVal[0] != null)
                                            {
                                                m_strAttachmentFileName = aVal[0].ToString();
                                            }
                                        }
                                    }
                                }
                                // Name and subject are synchronised in one direction only: an
                                // empty name takes the subject, while a non-empty name overwrites
                                // the subject.
                                if (string.IsNullOrEmpty(m_strAttachmentFileName))
                                {
                                    if (Message != null) m_strAttachmentFileName = Message.strSubject;
                                }
                                else if (Message != null)
                                    Message.strSubject = m_strAttachmentFileName;
                                // An empty or non-numeric strDuration makes long.Parse throw, and
                                // a null Message throws on the first assignment; in both cases the
                                // empty catch leaves SentOn and ReceivedTime unchanged.
                                try
                                {
                                    Message.SentOn = DateTime.FromFileTime(long.Parse(strDuration));
                                    Message.ReceivedTime = DateTime.FromFileTime(long.Parse(strDuration));
                                }
                                catch
                                { }
                                if (objMessage != null)
                                {
                                    // This instance is registered under its attachment id only
                                    // when a message was found, so the static lookups can see that
                                    // an embedded row was seen.
                                    m_appVariables.m_hshEmbeddedAttachment[m_strAttachmentId] = this;
                                }
                            }
                        }
                    }
                }
                else if (m_btAttachmentData == null)
                {
                    // Inline content is used only when the attachment is not embedded and stream
                    // extraction left no data.
                    if (p_dictColVal.ContainsKey("N3701"))
                    {
                        aVal = p_dictColVal["N3701"];
                        if (aVal != null)
                            if (aVal[0] != null)
                            {
                                // A byte[] value is taken as is; text is treated as hex and
                                // converted by the shared helper.
                                if (aVal[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                    m_btAttachmentData = (byte[])aVal[0];
                                else
                                    m_btAttachmentData = m_appVariables.m_objHelper.HexStringToByteArray(aVal[0].ToString());
                            }
                    }
                }
                // Reached only when no exception escaped the post-loop steps; failures inside the
                // column loop were already logged and do not clear this flag.
                flag = true;
            }
            catch (Exception ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return flag;
        }

        /// <summary>
        /// Same column walk as the first SetFields, but every value is also copied into a new
        /// Attachment returned through p_attachment, more name and extension columns are read, and
        /// extension, size, name trimming and a content-id-based file name are derived after the
        /// loop.
        /// </summary>
        internal bool SetFields(ref Dictionary<string, ArrayList> p_dictColVal
            , out TORTEZA.SysMessagingItems.Attachment p_attachment)
        {
            bool flag = false;
            F3701 objF3701 = null;
            // The Attachment is created before the try, so the out parameter is non-null even when
            // the method returns false.
            p_attachment = new TORTEZA.SysMessagingItems.Attachment();
            string strDuration = "";
            ArrayList aVal;
            try
            {
                string strData = "";
                string strVal = "";
                byte[] btData = null;
                foreach (string key in p_dictColVal.Keys)
                {
                    // A raised stop flag ends the walk at once with false; p_attachment keeps
                    // whatever columns were copied before.
                    if (m_appVariables.isStopEventRaised) return false;
                    aVal = p_dictColVal[key];
                    try
                    {
                        if (aVal != null)
                        {
                            if (aVal[0] != null)
                            {
                                switch (key)
                                {
                                    case ("L3705"):
                                        strData = aVal[0].ToString();
                                        if (strData == "5")
                                        {
                                            // Chained assignment keeps IsEmbedded and the
                                            // Attachment's IsEmbeded flag in step.
                                            IsEmbedded = p_attachment.IsEmbeded = true;
                                        }
                                        break;
                                    case "B7fff":
                                        try
                                        {
                                            strData = aVal[0].ToString();
                                            if (strData == "True")
                                            {
                                                AttachmentContactPhoto = p_attachment.AttachmentContactPhoto = true;
                                            }
                                        }
                                        catch (Exception ex)
                                        {

                                        }
                                        break;
                                    case "S3707":
                                    case "S3704":
                                    case "S3001":
                                        // Three columns share one target, so when several are
                                        // present the one enumerated last decides FileName.
                                        p_attachment.FileName = m_strAttachmentFileName = aVal[0].ToString();
                                        break;
                                    case "Q3f88":
                                        m_strAttachmentId = aVal[0].ToString();
                                        try
                                        {
                                            // A non-numeric id makes int.Parse throw; the empty
                                            // catch leaves AttachmentLinkID at its default while
                                            // m_strAttachmentId keeps the text.
                                            p_attachment.AttachmentLinkID = int.Parse(m_strAttachmentId);
                                        }
                                        catch { }
                                        break;

                                    case "S3703":
                                        p_attachment.Extension = m_strExtention = aVal[0].ToString();
                                        break;
                                    case "S3712":
                                        p_attachment.ContentID = m_strContentId = aVal[0].ToString();
                                        if (m_strContentId != null && m_strContentId != "")
                                        {
                                            p_attachment.Hidden = IsHidden = true;
                                        }
                                        else
                                        {
                                            p_attachment.Hidden = IsHidden = false;
                                        }
                                        break;
                                    case "S10f3":
                                        strVal = aVal[0].ToString();
                                        if (!string.IsNullOrEmpty(strVal))
                                        {
                                            try
                                            {
                                                // Path.GetExtension keeps the dot: "report.pdf"
                                                // gives ".pdf"; a value without a dot gives an empty
                                                // string.
                                                p_attachment.Extension = Path.GetExtension(strVal);
                                            }
                                            catch (Exception ex)
                                            {
                                                // Fallback used when GetExtension throws, for
                                                // example on characters invalid in a path. It takes
                                                // the text after the last dot without the dot, so
                                                // "x|y.pdf" gives "pdf"; with no dot LastIndexOf
                                                // returns -1 and the whole string is kept.
                                                p_attachment.Extension = strVal.Substring(strVal.LastIndexOf('.') + 1, strVal.Length - strVal.LastIndexOf('.') - 1);
                                            }
                                        }
                                        break;
                                    case ("F3701"):
                                        {
                                            objF3701 = new F3701();
                                            if (m_IsPartial == false)
                                            {
                                                aVal = p_dictColVal["F3701"];
                                                if (aVal != null)
                                                {
                                                    if (aVal[0] != null)
                                                    {
                                                        strData = "";
                                                        if (aVal[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                                            strData = BitConverter.ToString((byte[])aVal[0]).Replace("-", "");
                                                        else
                                                            strData = aVal[0].ToString();
                                                        objF3701.Init(strData,m_appVariables);
                                                        btData = null;
                                                        Stm.m_appVariables = m_appVariables;
                                                        Stm.ExtractAttachment(ref objF3701, out btData, m_appVariables.strStmPath);
                                                        // Setting m_btAttachmentData here as well makes the
                                                        // N3701 fallback below skip this row.
                                                        p_attachment.AsArray = m_btAttachmentData = btData;
                                                    }
                                                }
                                            }
                                        }
                                        break;
                                    case ("Te06"):
                                        strDuration = aVal[0].ToString();
                                        break;
                                    default:
                                        {

                                        }
                                        break;
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                        EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
                    }
                }

                // Embedded branch: the item comes from the shared message map as an
                // EmailItemWorker, and the name, extension and times are completed from it.
                if (IsEmbedded)
                {
                    if (p_dictColVal.ContainsKey("N67b0"))
                    {
                        aVal = p_dictColVal["N67b0"];
                        if (aVal != null)
                        {
                            if (aVal[0] != null)
                            {
                                string strId = aVal[0].ToString();
                                EmailItemWorker objWorker = null;
                                // The lookup result is stored even when null, so EmbeddedMessage
                                // is cleared when nothing was found.
                                GetEmbeddedAttachment(strId, "Msg", out objWorker);
                                p_attachment.EmbeddedMessage = objWorker;
                                // Name fallback order for embedded items: the loop's value, then
                                // S3704, then S3001, and finally the message subject below.
                                if (string.IsNullOrEmpty(m_strAttachmentFileName))
                                {
                                    if (p_dictColVal.ContainsKey("S3704"))
                                    {
                                        aVal = p_dictColVal["S3704"];
                                        if (aVal != null)
                                        {
                                            if (aVal[0] != null)
                                            {
                                                p_attachment.FileName = m_strAttachmentFileName = aVal[0].ToString();
                                            }
                                        }
                                    }
                                    if (string.IsNullOrEmpty(m_strAttachmentFileName))
                                    {
                                        if (p_dictColVal.ContainsKey("S3001"))
                                        {
                                            aVal = p_dictColVal["S3001"];
                                            if (aVal != null)
                                            {
                                                if (aVal[0] != null)
                                                {
                                                    p_attachment.FileName = m_strAttachmentFileName = aVal[0].ToString();
                                                }
                                            }
                                        }
                                    }
                                }
                                                                
                                // Covers a FileName cleared by the earlier lookups while
                                // m_strAttachmentFileName still holds text.
                                if (string.IsNullOrEmpty(p_attachment.FileName))
                                    p_attachment.FileName = m_strAttachmentFileName;
                                // A null objWorker throws on the first member access below,
                                // whichever branch is taken, so the ".eml" default and both times
                                // are then skipped; an unparsable strDuration skips only the two
                                // time assignments.
                                try
                                {
                                    if (string.IsNullOrEmpty(p_attachment.FileName))
                                        p_attachment.FileName = objWorker.m_oMail.Subject.Replace('\0', ' ');
                                    if (string.IsNullOrEmpty(objWorker.m_oMail.Subject))
                                        objWorker.m_oMail.Subject = m_strAttachmentFileName;
                                    // Only embedded attachments receive the ".eml" default, and
                                    // only when no extension column supplied one.
                                    if (string.IsNullOrEmpty(p_attachment.Extension))
                                        p_attachment.Extension = ".eml";
                               
                                    objWorker.m_oMail.SentOn = DateTime.FromFileTime(long.Parse(strDuration));
                                    objWorker.m_oMail.ReceivedDateTime = DateTime.FromFileTime(long.Parse(strDuration));
                                }
                                catch
                                {
                                }                               
                            }
                        }
                    }
                }
                else
                {
                    // For non-embedded rows inline data goes only into AsArray; m_btAttachmentData
                    // stays null in this path.
                    if (m_btAttachmentData == null)
                    {
                        if (p_dictColVal.ContainsKey("N3701"))
                        {
                            aVal = p_dictColVal["N3701"];
                            if (aVal != null)
                                if (aVal[0] != null)
                                {
                                    if (aVal[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                        p_attachment.AsArray = (byte[])aVal[0];
                                    else
                                        p_attachment.AsArray = m_appVariables.m_objHelper.HexStringToByteArray(aVal[0].ToString());
                                }
                        }
                    }
                    // The extension is rebuilt from the name when it is missing or lacks a leading
                    // dot. Example: FileName "scan.final.PDF" with Extension "PDF" ends with
                    // Extension ".PDF"; a name without a dot leaves Extension as it was.
                    if (!string.IsNullOrEmpty(p_attachment.FileName))
                    {
                        if (p_attachment.FileName.LastIndexOf('.') != -1)
                        {
                            if (string.IsNullOrEmpty(p_attachment.Extension) || (!string.IsNullOrEmpty(p_attachment.Extension) && !p_attachment.Extension.StartsWith(".")))
                            {
                                string extension = Path.GetExtension(p_attachment.FileName);
                                if (!string.IsNullOrEmpty(extension))
                                    p_attachment.Extension = extension;
                            }
                        }
                    }


                    // Size is derived from the content length only when no size was set. Type is
                    // then raised from 0 to 1; a Type set earlier is kept.
                    if (p_attachment.FileSize == 0 && p_attachment.AsArray != null)
                    {
                        p_attachment.FileSize = p_attachment.AsArray.Length;
                        if (p_attachment.Type == 0)
                            p_attachment.Type = 1;
                    }
                }
                // Trim removes NUL characters only at the two ends: "a\0b\0" becomes "a\0b".
                if (p_attachment != null && !string.IsNullOrEmpty(p_attachment.FileName))
                {
                    p_attachment.FileName = p_attachment.FileName.Trim(new char[] { (char)0 });
                }
                // Last name fallback uses the content id up to the first '@': "logo.png@part1"
                // gives "logo.png". A content id without '@' leaves FileName empty.
                if (p_attachment != null && string.IsNullOrEmpty(p_attachment.FileName)
                    && p_attachment.ContentID != null && p_attachment.ContentID.IndexOf("@") != -1)
                {
                    p_attachment.FileName = p_attachment.ContentID.Substring(0, p_attachment.ContentID.IndexOf("@"));
                    if (p_attachment.Attachment_Path == null)
                    {
                        // The path is joined with a backslash and kept only when its full form
                        // stays inside the destination folder; a content id such as "..\x@y"
                        // yields the name "..\x", which resolves outside, so Attachment_Path stays
                        // null.
                        string strAttachmentPath = m_appVariables.m_strDestFolderPath + "\\" + p_attachment.FileName;
                        if (IsPathInsideFolder(m_appVariables.m_strDestFolderPath, strAttachmentPath))
                            p_attachment.Attachment_Path = strAttachmentPath;
                    }
                }

                flag = true;
            }
            catch (Exception ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return flag;
        }
        /// <summary>
        /// Reads a row whose columns carry plain names (Content, Name, PropertyBlob and so on) into
        /// a new Attachment. Embedded items are resolved per id from SubobjectsBlob through
        /// GetEmbeddedAttachment_2013 in the mailbox's attachment table. Since the dictionary order
        /// is not fixed, columns that read each other's results (Size and Name used by
        /// SubobjectsBlob, ContentId against PropertyBlob) depend on which one comes first.
        /// </summary>
        internal bool SetFields_2013(ref Dictionary<string, ArrayList> p_dictColVal, string p_strMailboxID
                                                                    , out TORTEZA.SysMessagingItems.Attachment p_attachment)
        {
            bool flag = false;
            p_attachment = new TORTEZA.SysMessagingItems.Attachment();
            string strData = "";
            try
            {
                byte[] btData = null;
                foreach (string key in p_dictColVal.Keys)
                {
                    if (m_appVariables.isStopEventRaised) return false;
                    ArrayList aVal = p_dictColVal[key];
                    try
                    {
                        if (aVal != null)
                        {
                            if (aVal[0] != null)
                            {
                                switch (key)
                                {
                                    // Content is taken as a byte[] directly or converted from hex
                                    // text; nothing here derives FileSize from it.
                                    case "Content":
                                        {
                                            if (aVal[0] != null)
                                            {
                                                if (aVal[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                                    p_attachment.AsArray = (byte[])aVal[0];
                                                else
                                                    p_attachment.AsArray = m_appVariables.m_objHelper.HexStringToByteArray(aVal[0].ToString());
                                            }
                                        }
                                        break;
                                    // The method value drives three outputs: "5" marks the item
                                    // embedded, "6" marks an OLE object, and any integer text is
                                    // also copied into Type; non-numeric text makes Convert throw
                                    // and Type is left unchanged.
                                    case "AttachmentMethod":
                                        {
                                            if (aVal[0] != null && aVal[0].ToString() == "5")
                                            {
                                                IsEmbedded = p_attachment.IsEmbeded = true;
                                            }
                                            if (aVal[0] != null && aVal[0].ToString() == "6")
                                                p_attachment.IsOLEObject = true;
                                            if (aVal[0] != null && !string.IsNullOrEmpty(aVal[0].ToString()))
                                            {
                                                try
                                                {
                                                    p_attachment.Type = Convert.ToInt32(aVal[0].ToString());
                                                }
                                                catch (Exception e) { }
                                            }

                                            break;
                                        }
                                    case "Size":
                                        // Convert.ToInt32 throws on non-numeric text; the
                                        // per-column catch logs it and FileSize stays 0.
                                        p_attachment.FileSize = Convert.ToInt32(aVal[0].ToString());
                                        break;
                                    case "RenderingPosition":
                                        p_attachment.Position = Convert.ToInt32(aVal[0].ToString());
                                        break;
                                    case "Name":
                                        {
                                            // The name goes to both the Attachment and
                                            // m_strAttachmentFileName, which SubobjectsBlob later
                                            // copies back; NUL characters are trimmed from its
                                            // ends.
                                            p_attachment.FileName = m_strAttachmentFileName = aVal[0].ToString();
                                            if (!string.IsNullOrEmpty(p_attachment.FileName))
                                            {
                                                p_attachment.FileName = p_attachment.FileName.Trim(new char[] { (char)0 });
                                            }
                                        } break;
                                    // The content-id column fills ContentID.
                                    case "ContentId":
                                        p_attachment.ContentID = m_strContentId = aVal[0].ToString();
                                        break;
                                    // The property blob can set ContentID and Hidden, so whichever
                                    // of ContentId and PropertyBlob is enumerated later decides
                                    // ContentID.
                                    case "PropertyBlob":
                                        {
                                            byte[] bytData = null;
                                            if (aVal[0] != null)
                                            {
                                                // ToString on a byte[] returns its type name
                                                // "System.Byte[]", so this test picks out byte
                                                // arrays like the GetType checks elsewhere; other
                                                // values are treated as hex text.
                                                if (aVal[0].ToString().ToUpper() == "SYSTEM.BYTE[]")
                                                    bytData = (byte[])aVal[0];
                                                else
                                                    bytData = m_appVariables.m_objHelper.HexStringToByteArray(aVal[0].ToString());
                                            }
                                            if (bytData != null) SetProperties_2013(bytData, p_strMailboxID, p_attachment);
                                        }
                                        break;
                                    case "SubobjectsBlob":
                                        {
                                            // SubobjectsBlob lists the embedded items. Its value
                                            // is turned into hex text, split into record ids, and
                                            // each id is looked up as an embedded message.
                                            ArrayList subObjectsBlobVal = null;
                                            string[] attachmentDetails = null;
                                            TORTEZA.SysMessagingItems.Attachment attachment = null;
                                            try
                                            {
                                                subObjectsBlobVal = p_dictColVal[key];
                                                if (subObjectsBlobVal[0] != null)
                                                {
                                                    string strData1 = string.Empty;
                                                    if (subObjectsBlobVal[0].ToString().ToUpper() == "SYSTEM.BYTE[]")
                                                        strData1 = BitConverter.ToString((byte[])subObjectsBlobVal[0]).Replace("-", "");
                                                    else
                                                        strData1 = subObjectsBlobVal[0].ToString();
                                                    attachmentDetails = null;
                                                    // An empty value skips parsing and leaves
                                                    // attachmentDetails null, so nothing is marked
                                                    // embedded.
                                                    if (!string.IsNullOrEmpty(strData1))
                                                        GetAttachmentIds_2013(strData1, out attachmentDetails, m_appVariables);
                                                    if (attachmentDetails != null)
                                                    {
                                                        // Each id overwrites EmbeddedMessage, so with
                                                        // several ids only the last lookup's result stays on
                                                        // the Attachment.
                                                        for (int i = 0; i < attachmentDetails.Length; i++)
                                                        {
                                                            attachment = null;
                                                            EmailItemWorker objWorker = null;
                                                            // The table name is built from the mailbox id, e.g.
                                                            // mailbox "101" gives "Attachment_101"; the map key
                                                            // is the record id followed by the mailbox id.
                                                            GetEmbeddedAttachment_2013(attachmentDetails[i], p_strMailboxID, "Attachment_" + p_strMailboxID, out objWorker);
                                                            p_attachment.IsEmbeded = true;
                                                            p_attachment.EmbeddedMessage = objWorker;
                                                            // The message size is copied from FileSize only when
                                                            // the message reports 0, and FileSize is set only if
                                                            // the Size column was read before this one.
                                                            if (objWorker != null && objWorker.m_oMail != null && objWorker.m_oMail.Size == 0)
                                                            {
                                                                objWorker.m_oMail.Size = p_attachment.FileSize;
                                                            }
                                                            // Resets FileName from m_strAttachmentFileName,
                                                            // which is null unless the Name column came first in
                                                            // the enumeration.
                                                            p_attachment.FileName = m_strAttachmentFileName;
                                                        }
                                                    }
                                                }
                                            }
                                            catch (Exception ex)
                                            {
                                                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                                                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
                                            }
                                            finally
                                            {
                                                subObjectsBlobVal = null;
                                                attachmentDetails = null;
                                                attachment = null;
                                            }
                                        }
                                        break;
                                    default:
                                        {

                                        }
                                        break;
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                        EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
                    }
                }
                // Repeats the NUL trim because SubobjectsBlob may have reassigned FileName from
                // the untrimmed field.
                if (p_attachment != null && !string.IsNullOrEmpty(p_attachment.FileName))
                {
                    p_attachment.FileName = p_attachment.FileName.Trim(new char[] { (char)0 });
                }
                flag = true;

            }
            catch (Exception ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return flag;
        }
        /// <summary>
        /// Parses a property blob: a 6-byte header, a 16-bit entry count, then 8-byte entries of a
        /// 16-bit selector, a 16-bit property type and a 32-bit value or offset. Only two property
        /// types affect the Attachment: one hides it when its inline value is 1, the other sets
        /// ContentID and hides it. Nothing is parsed when the mailbox id is not in hshMailbox.
        /// </summary>
        internal bool SetProperties_2013(byte[] p_btData, string p_strMailboxId
            , TORTEZA.SysMessagingItems.Attachment p_attachment)
        {
            bool flag = false;
            // BinaryReader reads little-endian, so the bytes 02 00 at the count position give 2
            // entries.
            MemoryStream memStream = new MemoryStream(p_btData);
            BinaryReader binReader = new BinaryReader(memStream);

            ushort noOfProperties = 0;
            uint property_extra = 0;

            ushort length = 0;
            ushort type = 0;

            ulong longval = 0;
            uint val = 0;
            DateTime dtval = DateTime.Now;
            string strVal = "";

            ushort propKey;

            double dblVal = 0;
            byte[] btVal = null;
            EdbMailbox objMailbox;
            try
            {
                // The mailbox supplies the type remapping table; a missing mailbox leaves the
                // Attachment untouched.
                objMailbox = m_appVariables.hshMailbox[p_strMailboxId] as EdbMailbox;

                if (objMailbox != null)
                {
                    // Skips the 6 header bytes and reads the entry count from bytes 6 and 7.
                    memStream.Position = memStream.Position + 6;
                    noOfProperties = binReader.ReadUInt16();
                    while (noOfProperties > 0)
                    {
                        // Each entry needs 8 bytes; the loop stops early when fewer remain, so a
                        // 40-byte blob holds at most (40 - 8) / 8 = 4 entries.
                        if (binReader.BaseStream.Length - binReader.BaseStream.Position < 8)
                            break;
                        try
                        {
                            // The first field, kept in the variable named length, selects how
                            // property_extra is read: inline, or as an offset to a date, a double,
                            // a string or multi-valued data.
                            length = binReader.ReadUInt16();
                            type = binReader.ReadUInt16();
                            property_extra = binReader.ReadUInt32();

                            // For these two selectors the 32-bit field is itself the value, which
                            // the 0x7ffe case below tests.
                            if (length == 0x1818 || length == 0x0808)
                            {
                                val = property_extra;
                            }
                            else if (length == 0x3838)
                            {
                                //Datetime
                                propKey = (ushort)binReader.BaseStream.Position;
                                // The position is saved, the reader jumps to property_extra + 1
                                // for an 8-byte file time, and then returns, so the next entry
                                // header is read where this one ended. An offset of 0x20 reads
                                // bytes 33 to 40. The saved position passes through a ushort cast.
                                dtval = DateTime.Now;
                                binReader.BaseStream.Position = property_extra + 1;
                                longval = binReader.ReadUInt64();
                                try
                                {
                                    if (binReader.BaseStream.Length - binReader.BaseStream.Position >= 8)
                                        dtval = DateTime.FromFileTime((long)longval);
                                }
                                catch (Exception ex) { }
                                binReader.BaseStream.Position = propKey;
                            }
                            else if (length == 0xC8C8)
                            {
                                // Multi-valued data at the offset is flattened into strVal by the
                                // helper.
                                m_appVariables.m_objHelper.ReadMultivaluedData_2013(p_btData, property_extra, out strVal);
                            }
                            else if (length == 0x4848)
                            {
                                // Both selectors read a record at the offset and decode it as
                                // UTF-8 into strVal.
                                m_appVariables.m_objHelper.ReadRecord(p_btData, property_extra, Encoding.UTF8.CodePage, out strVal);
                            }
                            else if (length == 0x5050)
                            {
                                m_appVariables.m_objHelper.ReadRecord(p_btData, property_extra, Encoding.UTF8.CodePage, out strVal);
                            }
                            else if (length == 0x3030)
                            {
                                // A double is read at property_extra + 1 and the position is
                                // restored in the same way as for dates.
                                propKey = (ushort)binReader.BaseStream.Position;
                                val = 0;
                                binReader.BaseStream.Position = property_extra + 1;
                                dblVal = binReader.ReadDouble();
                                binReader.BaseStream.Position = propKey;
                            }
                            else
                            {
                            }

                            // The type can be remapped through the mailbox table, keyed by the
                            // decimal text of the type: type 0x8005 is looked up as "32773", and a
                            // mapped value "14335" turns it into 0x37FF. A mapped value that is
                            // not a number throws and leaves the type unchanged.
                            if (objMailbox.m_extendedPropertyNameMapping != null)
                            {
                                if (objMailbox.m_extendedPropertyNameMapping.ContainsKey(type.ToString()))
                                {
                                    try
                                    {
                                        string strNewType = objMailbox.m_extendedPropertyNameMapping[type.ToString()] as string;
                                        if (!string.IsNullOrEmpty(strNewType))
                                            type = Convert.ToUInt16(strNewType);
                                    }
                                    catch (Exception ex)
                                    {
                                    }
                                }
                            }
                            switch (type)
                            {
                                // Only the inline value counts here; any value other than 1 leaves
                                // Hidden as it was.
                                case (0x7ffe):
                                    if (val == 1)
                                        p_attachment.Hidden = true;
                                    break;
                                // A non-empty string sets ContentID and also hides the attachment.
                                case (0x3712):
                                    if (!string.IsNullOrEmpty(strVal))
                                    {
                                        p_attachment.ContentID = strVal;
                                        p_attachment.Hidden = true;
                                    }
                                    break;

                            }
                            // The count drops only after an entry was fully handled.
                            noOfProperties--;
                        }
                        catch (Exception ex)
                        {
                            EdbEngine.ObjectHolder.m_objLogFile.Error("in loop");
                            EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                            EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return flag;
        }

        /// <summary>
        /// Resolves an embedded message as an EdbMessage through the shared message map. If the id
        /// is not in the map, a placeholder is stored, FindRecord searches p_strAttachmentTable,
        /// and the entry then found under the id is taken out. If the id is already present, that
        /// entry is taken out directly.
        /// </summary>
        private bool GetEmbeddedAttachment(string p_strId, string p_strAttachmentTable, out EdbMessage p_objMsg)
        {
            bool flag = false;
            string strCat = null;
            p_objMsg = null;
            try
            {
                // A raised stop flag returns false with p_objMsg null.
                if (m_appVariables.isStopEventRaised) return false;
                // The presence check is made outside the lock; the lock is taken only around the
                // map changes below.
                if (m_appVariables.m_hshMessageMap.Contains(p_strId) == false)
                {
                    MsgParam objMsgParam = new MsgParam();
                    objMsgParam.boolIsPartial = false;
                    try
                    {
                        lock (m_appVariables.lock_hshMessageMap)
                        {
                            // The enum placeholder marks the id as being recovered as an
                            // EdbMessage while FindRecord runs.
                            m_appVariables.m_hshMessageMap.Add(p_strId, enmMessageRecoveryAs.RECOVER_AS_EDB_MESSAGE_OBJ);
                        }
                        EdbEngine.ObjectHolder.m_objLogFile.Info("Find Record for Embedded Attachments");
                        // FindRecord takes the category by ref, so an empty strType is given the
                        // default first and keeps any value FindRecord writes back.
                        if (strType == null || strType == "") strType = "IPM.Note";
                        flag = EdbTable.FindRecord(p_strAttachmentTable, p_strId, ref objMsgParam, ref strType, m_appVariables);
                        lock (m_appVariables.lock_hshMessageMap)
                        {
                            if (flag)
                                if (m_appVariables.m_hshMessageMap.Contains(p_strId))
                                {
                                    // The entry is removed once taken, so a second call for the
                                    // same id searches again. If the entry is still the
                                    // placeholder the cast throws; the empty catch leaves p_objMsg
                                    // null while flag keeps FindRecord's true.
                                    p_objMsg = (EdbMessage)m_appVariables.m_hshMessageMap[p_strId];
                                    m_appVariables.m_hshMessageMap.Remove(p_strId);
                                    flag = true;
                                }
                        }
                    }                    
                    catch (Exception ex)
                    {

                    }
                }
                else
                {
                    // The id was already in the map, so the entry is taken and removed without a
                    // search; a failed cast is logged by the outer catch and false is returned.
                    lock (m_appVariables.lock_hshMessageMap)
                    {
                        p_objMsg = (EdbMessage)m_appVariables.m_hshMessageMap[p_strId];
                        m_appVariables.m_hshMessageMap.Remove(p_strId);
                    }
                    flag = true;
                }
            }
            catch (Exception ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return flag;
        }
        /// <summary>
        /// Same resolution as the EmailItemWorker overload of GetEmbeddedAttachment, except that
        /// map keys are the record id followed by the mailbox id, while FindRecord still receives
        /// the plain record id.
        /// </summary>
        internal bool GetEmbeddedAttachment_2013(string p_strId, string p_mailBoxId, string p_strAttachmentTable
                                                                                , out EmailItemWorker p_emailItemWorker)
        {
            bool flag = false;
            p_emailItemWorker = null;
            try
            {
                // The cached path is used only when the key is present and its entry is no longer
                // the enum placeholder; for example id "12" and mailbox "MB1" give the key
                // "12MB1".
                if (m_appVariables.m_hshMessageMap.Contains(p_strId + p_mailBoxId) &&
                    (m_appVariables.m_hshMessageMap[p_strId + p_mailBoxId].GetType().ToString()
                    != enmMessageRecoveryAs.RECOVER_AS_EDB_MESSAGE_OBJ.GetType().ToString()))
                {
                    lock (m_appVariables.lock_hshMessageMap)
                    {
                        // An entry that is not an EmailItemWorker is wrapped by GetEmailItemWorker
                        // from the alternate map; in that case the message-map entry is left in
                        // place.
                        p_emailItemWorker = m_appVariables.m_hshMessageMap[p_strId + p_mailBoxId] as EmailItemWorker;
                        if (p_emailItemWorker != null)
                            m_appVariables.m_hshMessageMap.Remove(p_strId + p_mailBoxId);
                        else
                            p_emailItemWorker = GetEmailItemWorker(p_strId + p_mailBoxId);
                    }
                    flag = true;
                }
                else
                {
                    MsgParam objMsgParam = new MsgParam();
                    objMsgParam.boolIsPartial = false;
                    try
                    {
                        lock (m_appVariables.lock_hshMessageMap)
                        {
                            // The indexer writes the placeholder even if the key already exists,
                            // unlike the Add used by the EdbMessage overload.
                            m_appVariables.m_hshMessageMap[p_strId + p_mailBoxId] = enmMessageRecoveryAs.RECOVER_AS_EDB_MESSAGE_OBJ;
                        }
                        if (strType == null || strType == "") strType = "IPM.Note";
                        // FindRecord gets the plain id; the result is looked for under the
                        // combined key afterwards.
                        flag = EdbTable.FindRecord(p_strAttachmentTable, p_strId, ref objMsgParam, ref strType, m_appVariables);

                        lock (m_appVariables.lock_hshMessageMap)
                        {
                            if (flag)
                                if (m_appVariables.m_hshMessageMap.Contains(p_strId + p_mailBoxId))
                                {
                                    p_emailItemWorker = m_appVariables.m_hshMessageMap[p_strId + p_mailBoxId] as EmailItemWorker;
                                    if (p_emailItemWorker != null)
                                        m_appVariables.m_hshMessageMap.Remove(p_strId + p_mailBoxId);
                                    else
                                        p_emailItemWorker = GetEmailItemWorker(p_strId + p_mailBoxId);
                                    flag = true;
                                }
                        }
                    }
                    catch (Exception ex)
                    {

                    }
                }
            }
            catch (Exception ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return flag;
        }

        /// <summary>
        /// Returns an EmailItemWorker for a message-map key using the alternate map. An
        /// EmailItemWorker stored there is reused; otherwise a new one is made. The first non-null
        /// calendar, journal, task, contact or note entry, checked in that order, supplies the
        /// wrapped item and its offsets, and the alternate entry is removed.
        /// </summary>
        internal EmailItemWorker GetEmailItemWorker(string p_strMessageIndex)
        {
            EmailItemWorker workerObject = m_appVariables.m_hshAlternateMap[p_strMessageIndex] as EmailItemWorker;
            EdbCalendar calendarWork = m_appVariables.m_hshAlternateMap[p_strMessageIndex] as EdbCalendar;
            EdbJounal journalWork = m_appVariables.m_hshAlternateMap[p_strMessageIndex] as EdbJounal;
            EdbTask tasklWork = m_appVariables.m_hshAlternateMap[p_strMessageIndex] as EdbTask;
            EdbContact contact = m_appVariables.m_hshAlternateMap[p_strMessageIndex] as EdbContact;
            EdbNote noteWork = m_appVariables.m_hshAlternateMap[p_strMessageIndex] as EdbNote;
            // With no matching entry at all, an empty worker is returned rather than null.
            if (workerObject == null) workerObject = new EmailItemWorker(m_appVariables);
            if (calendarWork != null)
            {
                workerObject.m_embededMsgOtherThanMail = calendarWork.m_oCalendar;
                workerObject.m_edbMessageOffset = calendarWork.m_edbMessageOffset;
                workerObject.m_attachOffsetList = calendarWork.m_attachOffsetList;
            }
            else if (journalWork != null)
            {
                workerObject.m_embededMsgOtherThanMail = journalWork.m_oJournal;
                workerObject.m_edbMessageOffset = journalWork.m_edbMessageOffset;
                workerObject.m_attachOffsetList = journalWork.m_attachOffsetList;
            }
            else if (tasklWork != null)
            {
                workerObject.m_embededMsgOtherThanMail = tasklWork.m_oTaskItem;
                workerObject.m_edbMessageOffset = tasklWork.m_edbMessageOffset;
                workerObject.m_attachOffsetList = tasklWork.m_attachOffsetList;
            }
            else if (contact != null)
            {
                // A contact entry provides either its contact item or, when that is null, its
                // distribution list.
                if (contact.m_oContact != null)
                {
                    workerObject.m_embededMsgOtherThanMail = contact.m_oContact;
                }
                else
                    workerObject.m_embededMsgOtherThanMail = contact.m_oDistList;

                workerObject.m_edbMessageOffset = contact.m_edbMessageOffset;
                workerObject.m_attachOffsetList = contact.m_attachOffsetList;
            }
            else if (noteWork != null)
            {
                workerObject.m_embededMsgOtherThanMail = noteWork.m_oNoteItem;
                workerObject.m_edbMessageOffset = noteWork.m_edbMessageOffset;
                workerObject.m_attachOffsetList = noteWork.m_attachOffsetList;
            }
            else
            { }
            // Removing the alternate entry means a second call for the same key returns a fresh,
            // empty worker.
            if (m_appVariables.m_hshAlternateMap.ContainsKey(p_strMessageIndex)) m_appVariables.m_hshAlternateMap.Remove(p_strMessageIndex);
            return workerObject;
        }

        /// <summary>
        /// EmailItemWorker version used by the overloads that build an Attachment: a cached
        /// non-placeholder entry is taken at once, otherwise a placeholder is stored, FindRecord
        /// runs, and the entry found under p_strId becomes the worker. Returns FindRecord's result
        /// or true on a cache hit; exceptions inside the search are swallowed.
        /// </summary>
        internal bool GetEmbeddedAttachment(string p_strId, string p_strAttachmentTable, out EmailItemWorker p_emailItemWorker)
        {
            bool flag = false;
            string strCat = null;
            p_emailItemWorker = null;
            try
            {
                if (m_appVariables.m_hshMessageMap.Contains(p_strId) && (m_appVariables.m_hshMessageMap[p_strId].GetType().ToString() != enmMessageRecoveryAs.RECOVER_AS_EDB_MESSAGE_OBJ.GetType().ToString()))
                {
                    lock (m_appVariables.lock_hshMessageMap)
                    {
                        p_emailItemWorker = m_appVariables.m_hshMessageMap[p_strId] as EmailItemWorker;
                        if (p_emailItemWorker != null)
                            m_appVariables.m_hshMessageMap.Remove(p_strId);
                        else
                            p_emailItemWorker = GetEmailItemWorker(p_strId);
                    }
                    flag = true;
                }
                else
                {
                    MsgParam objMsgParam = new MsgParam();
                    objMsgParam.boolIsPartial = false;

                    try
                    {
                        lock (m_appVariables.lock_hshMessageMap)
                        {
                            m_appVariables.m_hshMessageMap[p_strId] = enmMessageRecoveryAs.RECOVER_AS_EDB_MESSAGE_OBJ;
                        }
                        EdbEngine.ObjectHolder.m_objLogFile.Info("Find Record for Embedded Attachments");
                        if (strType == null || strType == "") strType = "IPM.Note";
                        flag = EdbTable.FindRecord(p_strAttachmentTable, p_strId, ref objMsgParam, ref strType, m_appVariables);
                        lock (m_appVariables.lock_hshMessageMap)
                        {
                            if (flag)
                                if (m_appVariables.m_hshMessageMap.Contains(p_strId))
                                {
                                    p_emailItemWorker = m_appVariables.m_hshMessageMap[p_strId] as EmailItemWorker;
                                    if (p_emailItemWorker != null)
                                        m_appVariables.m_hshMessageMap.Remove(p_strId);
                                    else
                                        p_emailItemWorker = GetEmailItemWorker(p_strId);
                                    flag = true;
                                }
                        }
                    }
                    catch (Exception ex)
                    {

                    }
                }

            }
            catch (Exception ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return flag;
        }
        /// <summary>
        /// Variant of SetFields for rows whose columns use other keys (S3001 name, Q674a id, S1a
        /// category, T39 time). It fills this object only. IsEmbedded is not set from any column
        /// here, so the embedded branch depends on the value it already had.
        /// </summary>
        internal bool SetFields_2010(ref Dictionary<string, ArrayList> p_dictColVal, EdbTable p_objTable)
        {

            bool flag = false;
            F3701 objF3701 = null;
            // Every key and value is logged at Info level, including binary values through their
            // ToString.
            EdbEngine.ObjectHolder.m_objLogFile.Info("In Set attachment fields");
            string strDuration = "";
            ArrayList aVal;
            try
            {
                foreach (string key in p_dictColVal.Keys)
                {

                    aVal = p_dictColVal[key];
                    try
                    {
                        if (aVal != null)
                        {
                            if (aVal[0] != null)
                            {
                                EdbEngine.ObjectHolder.m_objLogFile.Info("Attachment Key " + key);
                                EdbEngine.ObjectHolder.m_objLogFile.Info("Attachment Value " + aVal[0]);
                                switch (key)
                                {
                                    case ("B7fff"):
                                        try
                                        {
                                            string strData = aVal[0].ToString();
                                            if (strData == "True") AttachmentContactPhoto = true;
                                        }
                                        catch (Exception ex)
                                        {

                                        }
                                        break;
                                    case ("S3001"):
                                        m_strAttachmentFileName = aVal[0].ToString();
                                        break;
                                    case ("Q674a"):
                                        m_strAttachmentId = aVal[0].ToString();
                                        break;
                                    case ("S3703"):
                                        m_strExtention = aVal[0].ToString();
                                        break;
                                    case ("S3712"):
                                        m_strContentId = aVal[0].ToString();
                                        if (m_strContentId != null && m_strContentId != "") IsHidden = true;
                                        else IsHidden = false;
                                        break;
                                    // The category read here is passed to FindRecord when the
                                    // embedded message is looked up after the loop.
                                    case ("S1a"):
                                        strType = aVal[0].ToString();
                                        break;
                                    case ("T39"):
                                        strDuration = aVal[0].ToString();
                                        break;
                                    default:
                                        {

                                        }
                                        break;
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                        EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
                    }
                }

                if (IsEmbedded)
                {
                    if (p_dictColVal.ContainsKey("N67b0"))
                    {
                        aVal = p_dictColVal["N67b0"];
                        if (aVal != null)
                        {
                            if (aVal[0] != null)
                            {
                                string strId = aVal[0].ToString();
                                EdbMessage objMessage = null;
                                // The embedded message is searched in the same table the row came
                                // from, named by p_objTable.
                                GetEmbeddedAttachment(strId, p_objTable.m_strTableName, out objMessage);
                                Message = objMessage;
                                // The subject is overwritten with the file name whenever a message
                                // was found, even when the name is null or empty.
                                if (Message != null) Message.strSubject = m_strAttachmentFileName;
                                try
                                {
                                    Message.SentOn = DateTime.FromFileTime(long.Parse(strDuration));
                                    Message.ReceivedTime = DateTime.FromFileTime(long.Parse(strDuration));
                                }
                                catch
                                { }
                                if (objMessage != null)
                                {
                                    m_appVariables.m_hshEmbeddedAttachment[m_strAttachmentId] = this;
                                }
                            }
                        }


                    }
                }
                else if (m_btAttachmentData == null)
                {
                    // Inline N3701 content is used only when the attachment is not embedded and no
                    // data was set earlier.
                    if (p_dictColVal.ContainsKey("N3701"))
                    {
                        aVal = p_dictColVal["N3701"];
                        if (aVal != null)
                            if (aVal[0] != null)
                            {
                                if (aVal[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                    m_btAttachmentData = (byte[])aVal[0];
                                else
                                    m_btAttachmentData = m_appVariables.m_objHelper.HexStringToByteArray(aVal[0].ToString());
                            }
                    }
                }
                flag = true;
            }
            catch (Exception ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            // Logged after the try, so the name also appears when the method returns false.
            EdbEngine.ObjectHolder.m_objLogFile.Info("Attachment name " + m_strAttachmentFileName);
            return flag;
        }

        /// <summary>
        /// SetFields_2010 that also builds an Attachment: names, id, extension, content id,
        /// category, time and size (Le08) are copied. Embedded rows are resolved from the row's own
        /// table and the Attachment is stored in the shared attachment map under the attachment id.
        /// Non-embedded rows take inline content from N3701 or O3701 and get their extension and
        /// size derived.
        /// </summary>
        internal bool SetFields_2010(ref Dictionary<string, ArrayList> p_dictColVal
            , EdbTable p_objTable, out TORTEZA.SysMessagingItems.Attachment p_attachment)
        {
            bool flag = false;
            F3701 objF3701 = null;
            p_attachment = new TORTEZA.SysMessagingItems.Attachment();
            EdbEngine.ObjectHolder.m_objLogFile.Info("In Set attachment fields");
            string strDuration = "";
            ArrayList aVal;
            try
            {
                foreach (string key in p_dictColVal.Keys)
                {
                    if (m_appVariables.isStopEventRaised) return false;
                    aVal = p_dictColVal[key];
                    try
                    {
                        if (aVal != null)
                        {
                            if (aVal[0] != null)
                            {
                                EdbEngine.ObjectHolder.m_objLogFile.Debug("Key....." + key);
                                string strVal = Convert.ToString(aVal[0]);
                                EdbEngine.ObjectHolder.m_objLogFile.Debug("Value....." + strVal);
                                // Debug only: the value's UTF-16 bytes as hex, so "AB" is logged
                                // as "41004200".
                                string dataCategory = System.BitConverter.ToString(System.Text.Encoding.Unicode.GetBytes(aVal[0].ToString())).Replace("-", "");
                                EdbEngine.ObjectHolder.m_objLogFile.Debug("DataCat....." + dataCategory);
                                switch (key)
                                {
                                    case ("B7fff"):
                                        try
                                        {
                                            string strData = aVal[0].ToString();
                                            if (strData == "True")
                                            {
                                                AttachmentContactPhoto = p_attachment.AttachmentContactPhoto = true;
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                        }
                                        break;
                                    case ("S3001"):
                                        m_strAttachmentFileName = p_attachment.FileName = aVal[0].ToString();
                                        break;
                                    case ("Q674a"):
                                        m_strAttachmentId = aVal[0].ToString();
                                        try
                                        {
                                            p_attachment.AttachmentLinkID = int.Parse(m_strAttachmentId);
                                        }
                                        catch { }
                                        break;
                                    case ("S3703"):
                                        m_strExtention = p_attachment.Extension = aVal[0].ToString();
                                        break;
                                    case ("S3712"):
                                        m_strContentId = p_attachment.ContentID = aVal[0].ToString();
                                        if (m_strContentId != null && m_strContentId != "")
                                        {
                                            p_attachment.Hidden = IsHidden = true;
                                        }
                                        else
                                        {
                                            p_attachment.Hidden = IsHidden = false;
                                        }
                                        break;
                                    case ("S1a"):
                                        strType = aVal[0].ToString();
                                        break;
                                    case ("T39"):
                                        strDuration = aVal[0].ToString();
                                        break;
                                    // A non-numeric size throws and the empty catch leaves
                                    // FileSize at 0, to be derived later from the content length
                                    // for non-embedded rows.
                                    case ("Le08"):
                                        try
                                        {
                                            if (aVal[0] != null)
                                                p_attachment.FileSize = Convert.ToInt32(aVal[0].ToString());
                                        }
                                        catch
                                        { }
                                        break;
                                    default:
                                        {

                                        }
                                        break;
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                        EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
                    }
                }

                if (IsEmbedded)
                {
                    if (p_dictColVal.ContainsKey("N67b0"))
                    {
                        aVal = p_dictColVal["N67b0"];
                        if (aVal != null)
                        {
                            if (aVal[0] != null)
                            {
                                string strId = aVal[0].ToString();
                                EmailItemWorker objWorker = null;
                                GetEmbeddedAttachment(strId, p_objTable.m_strTableName, out objWorker);
                                // The Attachment is marked embedded even when the lookup returned
                                // no worker.
                                p_attachment.IsEmbeded = true;
                                p_attachment.EmbeddedMessage = objWorker;
                                // The message takes the row's size only when its own size is 0,
                                // and only if Le08 came earlier in the enumeration.
                                if (objWorker != null && objWorker.m_oMail != null && objWorker.m_oMail.Size == 0)
                                {
                                    objWorker.m_oMail.Size = p_attachment.FileSize;
                                }
                                // Overwrites FileName with m_strAttachmentFileName; when it is
                                // empty, the message subject is used next, with NULs turned into
                                // spaces.
                                p_attachment.FileName = m_strAttachmentFileName;


                                try
                                {
                                    if (string.IsNullOrEmpty(p_attachment.FileName))
                                        p_attachment.FileName = objWorker.m_oMail.Subject.Replace('\0', ' ');
                                    if (string.IsNullOrEmpty(objWorker.m_oMail.Subject))
                                        objWorker.m_oMail.Subject = m_strAttachmentFileName;
                                    objWorker.m_oMail.SentOn = DateTime.FromFileTime(long.Parse(strDuration));
                                    objWorker.m_oMail.ReceivedDateTime = DateTime.FromFileTime(long.Parse(strDuration));
                                }
                                catch
                                { }
                                object objLockObject;
                                // Monitor.Enter and Exit in try/finally work like a lock. The
                                // Attachment is stored under m_strAttachmentId, the key
                                // GetAttachment later checks and removes, even when no worker was
                                // found.
                                Monitor.Enter(objLockObject = m_appVariables.lock_hshAttachmentMap);
                                try
                                {
                                    m_appVariables.m_hshAttachmentMap[m_strAttachmentId] = p_attachment;
                                }
                                finally
                                {
                                    Monitor.Exit(objLockObject);
                                }
                            }
                        }
                    }
                }
                else
                {
                    if (m_btAttachmentData == null)
                    {
                        if (p_dictColVal.ContainsKey("N3701"))
                        {
                            aVal = p_dictColVal["N3701"];
                            // O3701 is tried only when N3701 exists but holds a null value; if
                            // N3701 is missing altogether, O3701 is not read.
                            if (aVal == null || aVal[0] == null)
                            {
                                if (p_dictColVal.ContainsKey("O3701")) aVal = p_dictColVal["O3701"];
                            }
                            if (aVal != null)
                            {
                                if (aVal[0] != null)
                                {
                                    if (aVal[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                        p_attachment.AsArray = (byte[])aVal[0];
                                    else
                                        p_attachment.AsArray = m_appVariables.m_objHelper.HexStringToByteArray(aVal[0].ToString());
                                }
                            }
                        }
                    }
                    // Same extension rebuild as the second SetFields, with a substring fallback
                    // when GetExtension throws; that fallback has no leading dot, so "x|y.pdf"
                    // gives "pdf".
                    if (!string.IsNullOrEmpty(p_attachment.FileName) && p_attachment.FileName.LastIndexOf('.') != -1)
                    {
                        if (string.IsNullOrEmpty(p_attachment.Extension) || (!string.IsNullOrEmpty(p_attachment.Extension) && !p_attachment.Extension.StartsWith(".")))
                        {
                            string extension = "";
                            try
                            {
                                extension = Path.GetExtension(p_attachment.FileName);
                            }
                            catch (Exception ex)
                            {
                                extension = p_attachment.FileName.Substring(p_attachment.FileName.LastIndexOf(".") + 1, p_attachment.FileName.Length - p_attachment.FileName.LastIndexOf(".") - 1);
                            }
                            if (!string.IsNullOrEmpty(extension))
                                p_attachment.Extension = extension;
                        }
                    }

                    // Size from the content length when none was read; an unset Type becomes 1.
                    if (p_attachment.FileSize == 0 && p_attachment.AsArray != null)
                    {
                        p_attachment.FileSize = p_attachment.AsArray.Length;
                        if (p_attachment.Type == 0)
                            p_attachment.Type = 1;
                    }
                }
                if (p_attachment != null && !string.IsNullOrEmpty(p_attachment.FileName))
                {
                    p_attachment.FileName = p_attachment.FileName.Trim(new char[] { (char)0 });
                }
                flag = true;
            }
            catch (Exception ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            // Logged after the try, so the name is reported even on failure.
            EdbEngine.ObjectHolder.m_objLogFile.Info("Attachment name " + m_strAttachmentFileName);
            return flag;
        }

        //***Finds Attachments in edb
        internal static bool GetAttachment_2013(string p_strAttachmentId, string p_mailBoxId,
                                        bool p_blIsPartial, string p_strAttachmentTable
                                        , out TORTEZA.SysMessagingItems.Attachment p_Attachment
                                        , EdbEngine.ApplicationVariables m_appVariables)
        {
            // Looks an attachment up for one mailbox: the map key is the attachment id followed by
            // the mailbox id, FindRecord runs only when that key is missing, and the entry is
            // removed once taken. FileSize is taken from the content length only in the search
            // branch. The finally clears the embedded-attachment map however the method ends.
            bool flag = false;
            p_Attachment = null;
            string strCat = null;
            try
            {
                try
                {
                    if (m_appVariables.m_hshAttachmentMap.Contains(p_strAttachmentId + p_mailBoxId) == false)
                    {
                        MsgParam objMsgParam = new MsgParam();
                        objMsgParam.boolIsPartial = p_blIsPartial;
                        try
                        {
                            // FindRecord gets the plain id and a null category by ref; the result
                            // is looked for under the combined key.
                            flag = EdbTable.FindRecord(p_strAttachmentTable, p_strAttachmentId, ref objMsgParam, ref strCat, m_appVariables);
                            if (flag)
                                if (m_appVariables.m_hshAttachmentMap.Contains(p_strAttachmentId + p_mailBoxId))
                                {
                                    object objLockObject;
                                    Monitor.Enter(objLockObject = m_appVariables.lock_hshAttachmentMap);
                                    try
                                    {
                                        p_Attachment = (TORTEZA.SysMessagingItems.Attachment)m_appVariables.m_hshAttachmentMap[p_strAttachmentId + p_mailBoxId];
                                        m_appVariables.m_hshAttachmentMap.Remove(p_strAttachmentId + p_mailBoxId);
                                    }
                                    finally
                                    {
                                        Monitor.Exit(objLockObject);
                                    }
                                    flag = true;
                                }
                        }
                        catch (Exception ex)
                        {

                        }
                        // Only the search branch refreshes FileSize from the content; a cached
                        // entry is returned with the size it already had.
                        if (p_Attachment != null && p_Attachment.AsArray != null)
                            p_Attachment.FileSize = p_Attachment.AsArray.Length;
                    }
                    else
                    {
                        // Cached hit: the entry is taken and removed under the lock; a null entry
                        // is returned as null with true.
                        lock (m_appVariables.lock_hshAttachmentMap)
                        {
                            p_Attachment = (TORTEZA.SysMessagingItems.Attachment)m_appVariables.m_hshAttachmentMap[p_strAttachmentId + p_mailBoxId];
                            m_appVariables.m_hshAttachmentMap.Remove(p_strAttachmentId + p_mailBoxId);
                        }
                        flag = true;
                    }
                }
                catch (Exception ex)
                {
                    flag = false;
                    EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                    EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
                }
            }
            finally
            {
                // Clearing here stops embedded entries registered during this lookup from being
                // found by the next one.
                if (m_appVariables.m_hshEmbeddedAttachment.Count > 0)
                    m_appVariables.m_hshEmbeddedAttachment.Clear();
            }

            return flag;
        }

        /// <summary>
        /// Recovers an attachment from a transaction-log file. The id is normalised, turned into a
        /// byte pattern, all occurrences are located in the log, and
        /// ValidateAttachmenRecordPosition parses the first one that matches a table record. The
        /// result is then taken from the attachment map or the embedded map; a found attachment
        /// without content gets a one-byte placeholder and the name "Untitled".
        /// </summary>
        internal static bool GetLogAttachment(string p_strAttachmentId, bool p_blIsPartial,
                                            string p_strAttachmentTable, out TORTEZA.SysMessagingItems.Attachment p_Attachment,
                                            EdbEngine.ApplicationVariables m_appVariables, EdbLogReader.LogRecordParams p_objLogRecordParams)
        {
            bool flag = false;
            p_Attachment = null;
            string strCat = null;
            string strNameFiles = "";
            string strSearchAttachmentID = "";
            string strLogFilesList = "";
            byte[] bytePattern = null;
            byte[] byteData = null;
            List<int> lstAttachmentID = null;
            string tempExtention = string.Empty;
            try
            {
                try
                {
                    // FilePath names the log file that is scanned.
                    strLogFilesList = p_objLogRecordParams.FilePath;
                    // The first map check uses the id as given; the lookups after the scan use the
                    // shortened id.
                    if (m_appVariables.m_hshAttachmentMap.Contains(p_strAttachmentId) == false)
                    {
                        if (p_strAttachmentId.Contains("-"))
                        {
                            // Everything up to and including the last '-' is removed: "1-23-4A5B"
                            // becomes "4A5B".
                            p_strAttachmentId = p_strAttachmentId.Remove(0, p_strAttachmentId.LastIndexOf("-") + 1);
                        }
                        // The search pattern depends on format and page size. For id "4A5B": not
                        // 2013 with 32 KiB pages gives "7F4A5B"; not 2013 with any other page size
                        // gives "7F4A5B08"; the 2013 format searches "4A5B" alone.
                        if (m_appVariables.m_formatVersion != (int)EdbEngine.FormatVersion.EXCHANGE2013)
                        {
                            if (m_appVariables.m_intPageSize == 32 * 1024 || m_appVariables.m_intPageSize == 32 * 1024)
                                strSearchAttachmentID = "7F" + p_strAttachmentId;
                            else
                                strSearchAttachmentID = "7F" + p_strAttachmentId + "08";
                        }
                        else
                            strSearchAttachmentID = p_strAttachmentId;

                        // The whole log file is read into memory and searched for every occurrence
                        // of the pattern; the stop flag's current value is passed along.
                        bytePattern = EdbLogReader.EdbLogCommon.StringToByteArray(strSearchAttachmentID);
                        byteData = File.ReadAllBytes(strLogFilesList);
                        lstAttachmentID = EdbLogReader.EdbLogCommon.Locate(byteData, bytePattern, m_appVariables.isStopEventRaised);

                        // Parses the first occurrence that sits in a recognisable record and hands
                        // it to the table's log-record reader; nothing is returned, so the result
                        // is looked for in the maps next.
                        ValidateAttachmenRecordPosition(lstAttachmentID, p_objLogRecordParams, m_appVariables, bytePattern.Length, p_strAttachmentId, strLogFilesList);

                        MsgParam objMsgParam = new MsgParam();
                        objMsgParam.boolIsPartial = p_blIsPartial;
                        try
                        {
                            // A hit in the attachment map is taken and removed under the lock.
                            if (m_appVariables.m_hshAttachmentMap.Contains(p_strAttachmentId))
                            {
                                lock (m_appVariables.lock_hshAttachmentMap)
                                {
                                    p_Attachment = (TORTEZA.SysMessagingItems.Attachment)m_appVariables.m_hshAttachmentMap[p_strAttachmentId];
                                    m_appVariables.m_hshAttachmentMap.Remove(p_strAttachmentId);
                                }
                                flag = true;
                            }
                            else if (m_appVariables.m_hshEmbeddedAttachment.Contains(p_strAttachmentId))
                            {
                                // An entry that SetFields filed as an EdbAttachment is no Attachment: not found.
                                p_Attachment = m_appVariables.m_hshEmbeddedAttachment[p_strAttachmentId] as TORTEZA.SysMessagingItems.Attachment;
                                m_appVariables.m_hshEmbeddedAttachment.Remove(p_strAttachmentId);
                                flag = p_Attachment != null;
                            }
                            else
                            {
                                lock (m_appVariables.lock_hshAttachmentMap)
                                {
                                    if (flag && m_appVariables.m_hshAttachmentMap.Contains(p_strAttachmentId))
                                    {
                                        p_Attachment = (TORTEZA.SysMessagingItems.Attachment)m_appVariables.m_hshAttachmentMap[p_strAttachmentId];
                                        m_appVariables.m_hshAttachmentMap.Remove(p_strAttachmentId);
                                        flag = true;
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {

                        }

                        try
                        {
                            if (!flag)
                            {
                                lock (m_appVariables.lock_hshAttachmentMap)
                                {
                                    if (flag && m_appVariables.m_hshAttachmentMap.Contains(p_strAttachmentId))
                                    {
                                        p_Attachment = (TORTEZA.SysMessagingItems.Attachment)m_appVariables.m_hshAttachmentMap[p_strAttachmentId];
                                        m_appVariables.m_hshAttachmentMap.Remove(p_strAttachmentId);
                                        flag = true;
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                            EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
                        }
                    }
                    else
                    {
                        p_Attachment = (TORTEZA.SysMessagingItems.Attachment)m_appVariables.m_hshAttachmentMap[p_strAttachmentId];
                        m_appVariables.m_hshAttachmentMap.Remove(p_strAttachmentId);
                        flag = true;
                    }
                    // An attachment without content gets a single zero byte, so FileSize becomes
                    // 1, and an empty name becomes "Untitled".
                    if (p_Attachment != null && p_Attachment.AsArray == null)
                    {
                        p_Attachment.AsArray = new byte[] { 0x00 };
                        if (string.IsNullOrEmpty(p_Attachment.FileName))
                            p_Attachment.FileName = "Untitled";

                    }
                    // FileSize is recomputed from the content length, replacing any size read from
                    // the row.
                    if (p_Attachment != null && p_Attachment.AsArray != null)
                    {
                        p_Attachment.FileSize = p_Attachment.AsArray.Length;
                        if (string.IsNullOrEmpty(p_Attachment.FileName))
                            p_Attachment.FileName = "Untitled";
                    }
                    else if (p_Attachment != null && p_Attachment.IsEmbeded && p_Attachment.EmbeddedMessage != null)
                    {
                        EmailItemWorker objWorker = p_Attachment.EmbeddedMessage as EmailItemWorker;
                        if (objWorker != null && objWorker.m_oMail != null)
                            p_Attachment.FileSize = objWorker.m_oMail.Size;
                    }
                }
                catch (Exception ex)
                {
                    EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                    EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
                }
            }
            finally
            {
                // The embedded-attachment map is cleared after every log lookup, and a failure
                // while clearing is swallowed.
                try
                {
                    if (m_appVariables.m_hshEmbeddedAttachment.Count > 0)
                        m_appVariables.m_hshEmbeddedAttachment.Clear();
                }
                catch { }
            }
            return flag;
        }
        private byte[] GetLongValueTableIDs(EdbTable p_objTable)
        {
            byte[] lstTables = null;

            try
            {
                if (m_appVariables != null)
                {
                    if (m_appVariables.m_hshTabNameMap != null && m_appVariables.m_hshTabNameMap.Count > 0)
                    {
                        if (m_appVariables.m_hshEDBTable != null && m_appVariables.m_hshEDBTable.Count > 0)
                        {
                            if (m_appVariables.m_hshTabNameMap.ContainsKey("LV"))
                            {
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
            }
            return lstTables;
        }

        /// <summary>
        /// Finds the record around a pattern match in the log file and hands it to the matching
        /// table's GetLogRecord. With no table name given, each match position is tried against up
        /// to five candidate tables until one fits the record layout; with a table name, the record
        /// is read directly from the stored start position and size. The stop flag ends the search
        /// early.
        /// </summary>
        static void ValidateAttachmenRecordPosition(List<int> f_ListAttachmentIDPos, EdbLogReader.LogRecordParams p_objLogRecordParams, EdbEngine.ApplicationVariables p_objApplicationVariables, int p_iAttachmentIDleng, string p_strAttachmentID, string p_strAttachLogFile)
        {
            int nTable = 0;
            EdbTable objTable = null;
            string[] strTableName = null;
            int m_i32RootPgNo = 0;
            byte[] byteMarker = null;
            int iAttachmentOrder = 0;
            byte[] bytes = null;
            int decVal = 0;
            int lengthDecVal = 0;
            byte[] edbKey = null;
            byte[] edbScatterDateKey = null;
            try
            {
                if (string.IsNullOrEmpty(p_objLogRecordParams.AttachmentTableName))
                {
                    // Candidate attachment tables, tried in this order; names missing from the
                    // table-name map are skipped.
                    strTableName = new string[5] { "1-23", "1-24", "1-78271C", "1-271A", "1-A" };
                    if (p_objApplicationVariables != null)
                    {
                        if (p_objApplicationVariables.m_hshTabNameMap != null && p_objApplicationVariables.m_hshTabNameMap.Count > 0)
                        {
                            if (p_objApplicationVariables.m_hshEDBTable != null && p_objApplicationVariables.m_hshEDBTable.Count > 0)
                            {
                                // Outer loop over match positions, inner loop over tables; the
                                // method returns right after the first position and table whose
                                // layout fits.
                                for (int i = 0; i < f_ListAttachmentIDPos.Count; i++)
                                {
                                    iAttachmentOrder = f_ListAttachmentIDPos[i];
                                    if (!p_objApplicationVariables.isStopEventRaised)
                                    {
                                        for (int j = 0; j < strTableName.Length; j++)
                                        {
                                            if (!p_objApplicationVariables.isStopEventRaised)
                                            {
                                                if (p_objApplicationVariables.m_hshTabNameMap.ContainsKey(strTableName[j]))
                                                    nTable = (int)p_objApplicationVariables.m_hshTabNameMap[strTableName[j]];
                                                else
                                                    continue;

                                                // The table number from the name map selects the
                                                // EdbTable, whose root page number is used for the
                                                // record marker.
                                                objTable = (EdbTable)p_objApplicationVariables.m_hshEDBTable[nTable];
                                                m_i32RootPgNo = objTable.m_i32RootPgNo;
                                                // The marker built from the table number and root
                                                // page is expected 8 bytes long, 14 bytes before the
                                                // match.
                                                byteMarker = EdbLogReader.EdbLogCommon.CreateRecordMarker(nTable, m_i32RootPgNo);
                                                // Worked offsets for a match at 1000: marker at
                                                // 986..993, first length at 994, second at 996,
                                                // record length at 998, so the record starts at 1000
                                                // plus the summed lengths.
                                                int iAttachmentMarkerPos = iAttachmentOrder = f_ListAttachmentIDPos[i] - 14;
                                                bytes = EdbLogReader.EdbLogCommon.readData(p_objLogRecordParams.FilePath, iAttachmentOrder, 8);
                                                iAttachmentOrder = iAttachmentOrder + 8;
                                                if (!EdbLogReader.EdbLogCommon.Compare(bytes, byteMarker))
                                                    continue;
                                                // The 4-byte page key lies 32 bytes before the
                                                // marker (954..957 for a match at 1000) and the
                                                // 8-byte scattered-data key follows it (958..965).
                                                iAttachmentMarkerPos = iAttachmentMarkerPos - 32;
                                                edbKey = EdbLogReader.EdbLogCommon.readData(p_objLogRecordParams.FilePath, iAttachmentMarkerPos, 4); iAttachmentMarkerPos += 4;
                                                edbScatterDateKey = EdbLogReader.EdbLogCommon.readData(p_objLogRecordParams.FilePath, iAttachmentMarkerPos, 8);


                                                // The two 2-byte values after the marker must add up
                                                // to the pattern's byte length; otherwise this table
                                                // is rejected and the next is tried.
                                                bytes = EdbLogReader.EdbLogCommon.readData(p_objLogRecordParams.FilePath, iAttachmentOrder, 2);
                                                iAttachmentOrder = iAttachmentOrder + 2;
                                                decVal = EdbLogReader.EdbLogCommon.ConvertHexToDecimalVal(bytes);

                                                bytes = EdbLogReader.EdbLogCommon.readData(p_objLogRecordParams.FilePath, iAttachmentOrder, 2);
                                                decVal = decVal + EdbLogReader.EdbLogCommon.ConvertHexToDecimalVal(bytes);
                                                iAttachmentOrder = iAttachmentOrder + 2;

                                                if (decVal != p_iAttachmentIDleng)
                                                    continue;

                                                // The third 2-byte value gives the record length;
                                                // the record itself starts after the id bytes, which
                                                // are skipped by adding decVal.
                                                bytes = EdbLogReader.EdbLogCommon.readData(p_objLogRecordParams.FilePath, iAttachmentOrder, 2);
                                                lengthDecVal = EdbLogReader.EdbLogCommon.ConvertHexToDecimalVal(bytes);
                                                iAttachmentOrder = iAttachmentOrder + 2;
                                                iAttachmentOrder = iAttachmentOrder + decVal;
                                                bytes = EdbLogReader.EdbLogCommon.readData(p_objLogRecordParams.FilePath, iAttachmentOrder, lengthDecVal);
                                                MemoryStream MemStream = new MemoryStream(bytes);
                                                BinaryReader binaryReaderRecord = new BinaryReader(MemStream);
                                                short tagID = 0;
                                                short tagValue = 0;
                                                
                                                // The parameters describe the record found, so later
                                                // reads can find its scattered data starting right
                                                // after the record.
                                                EdbLogReader.LogRecordParams objLogRecordParams = new EdbLogReader.LogRecordParams();
                                                objLogRecordParams.FilePath = p_strAttachLogFile;
                                                objLogRecordParams.RecordSize = (short)lengthDecVal;
                                                objLogRecordParams.EdbPageNo = edbKey;
                                                objLogRecordParams.ScatteredDataKey = edbScatterDateKey;
                                                objLogRecordParams.RecordStartPosition = iAttachmentOrder;
                                                objLogRecordParams.MSGRecordMarker = byteMarker;
                                                objLogRecordParams.ScatteredDataSearchStartPostion = iAttachmentOrder + lengthDecVal;
                                                objLogRecordParams.AttachmentID = p_strAttachmentID;
                                                objLogRecordParams.AttachmentTableName = strTableName[j];

                                                // The found record is added to the caller's list
                                                // when one was supplied, so the caller can see which
                                                // table and position matched.
                                                if (p_objLogRecordParams.AttachmentRecordParams != null)
                                                    p_objLogRecordParams.AttachmentRecordParams.Add(objLogRecordParams);

                                                // After the table has parsed the record, the search
                                                // stops.
                                                objTable.GetLogRecord(binaryReaderRecord, objLogRecordParams);
                                                return;
                                            }
                                            else
                                                break;
                                        }
                                    }
                                    else
                                        break;
                                }
                            }

                        }
                    }
                }
                else
                {
                    // Known table: the stored start and size are used directly, without checking
                    // the marker.
                    bytes = EdbLogReader.EdbLogCommon.readData(p_objLogRecordParams.FilePath, p_objLogRecordParams.RecordStartPosition,
                                                  p_objLogRecordParams.RecordSize);
                    MemoryStream MemStream = new MemoryStream(bytes);
                    BinaryReader binaryReaderRecord = new BinaryReader(MemStream);
                    // A table name missing from the maps makes the cast throw; the catch logs it
                    // and nothing is parsed.
                    nTable = (int)p_objApplicationVariables.m_hshTabNameMap[p_objLogRecordParams.AttachmentTableName];
                    objTable = (EdbTable)p_objApplicationVariables.m_hshEDBTable[nTable];
                    objTable.GetLogRecord(binaryReaderRecord, p_objLogRecordParams);
                }

            }
            catch (Exception ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
        }

        //***Extracts attachment
        /// <summary>
        /// Main attachment extraction function
        /// </summary>
        internal static bool GetAttachment(string p_strAttachmentId, bool p_blIsPartial,
                                    string p_strAttachmentTable, out TORTEZA.SysMessagingItems.Attachment p_Attachment,
                                    EdbEngine.ApplicationVariables m_appVariables)
        {
            // Main lookup: a cached attachment-map entry is taken directly. Otherwise FindRecord
            // runs on the given table for 16 or 32 KiB pages, or on the first known table name for
            // other page sizes; the result is taken from the attachment map or the embedded map,
            // with further searches in "1-24" and then "1-A". Found entries are removed from the
            // map, FileSize is refreshed, and the embedded-attachment map is cleared at the end.
            bool flag = false;
            p_Attachment = null;
            string strCat = null;
            string strSearchAttachmentID = "";
            try
            {
                try
                {
                    //*** Check in Hashtable for attachment if attachment availabel or not
                    if (m_appVariables.m_hshAttachmentMap.Contains(p_strAttachmentId) == false)
                    {
                        MsgParam objMsgParam = new MsgParam();
                        objMsgParam.boolIsPartial = p_blIsPartial;
                        try
                        {
                            // For 16 and 32 KiB pages only the caller's table is searched; other
                            // page sizes ignore p_strAttachmentTable.
                            if (m_appVariables.m_intPageSize == 16 * 1024 || m_appVariables.m_intPageSize == 32 * 1024)
                            {
                                flag = EdbTable.FindRecord(p_strAttachmentTable, p_strAttachmentId, ref objMsgParam, ref strCat, m_appVariables);
                            }
                            else
                            {
                                //*** Check in 1-23
                                if (m_appVariables.m_hshTabNameMap.Contains("1-23"))
                                    flag = EdbTable.FindRecord("1-23", p_strAttachmentId, ref objMsgParam, ref strCat, m_appVariables);
                                else
                                    //*** Check in 1-24
                                    if (m_appVariables.m_hshTabNameMap.Contains("1-24"))
                                        flag = EdbTable.FindRecord("1-24", p_strAttachmentId, ref objMsgParam, ref strCat, m_appVariables);
                                    else
                                    {
                                        // Only the first of these names present in the table map
                                        // is searched; later names are not tried even when that
                                        // search fails.
                                        if (m_appVariables.m_hshTabNameMap.Contains("1-78271C"))
                                        {
                                            flag = EdbTable.FindRecord("1-78271C", p_strAttachmentId, ref objMsgParam, ref strCat, m_appVariables);
                                        }
                                        else if (m_appVariables.m_hshTabNameMap.Contains("1-271A"))
                                        {
                                            flag = EdbTable.FindRecord("1-271A", p_strAttachmentId, ref objMsgParam, ref strCat, m_appVariables);
                                        }
                                        else
                                        {
                                            // No candidate table exists, so flag stays false and
                                            // only the "1-A" search below can still succeed.
                                            EdbEngine.ObjectHolder.m_objLogFile.Info("Niether 1-23 nor 1-24 present");
                                        }
                                    }
                            }

                            //*** if attachment is found
                            if (flag)
                                if (m_appVariables.m_hshAttachmentMap.Contains(p_strAttachmentId))
                                {
                                    // A found attachment is removed from the map, so asking again
                                    // for the same id searches again.
                                    object objLockObject;
                                    Monitor.Enter(objLockObject = m_appVariables.lock_hshAttachmentMap);
                                    try
                                    {
                                        p_Attachment = (TORTEZA.SysMessagingItems.Attachment)m_appVariables.m_hshAttachmentMap[p_strAttachmentId];
                                        m_appVariables.m_hshAttachmentMap.Remove(p_strAttachmentId);
                                    }
                                    finally
                                    {
                                        Monitor.Exit(objLockObject);
                                    }
                                    flag = true;
                                }
                                else if (m_appVariables.m_hshEmbeddedAttachment.Contains(p_strAttachmentId))
                                {
                                    // An entry that SetFields filed as an EdbAttachment is no Attachment: not found.
                                    p_Attachment = m_appVariables.m_hshEmbeddedAttachment[p_strAttachmentId] as TORTEZA.SysMessagingItems.Attachment;
                                    m_appVariables.m_hshEmbeddedAttachment.Remove(p_strAttachmentId);
                                    flag = p_Attachment != null;
                                }
                                else
                                {
                                    // If the first search succeeded but left nothing in either
                                    // map, "1-24" is searched, and the map is checked again under
                                    // the lock.
                                    flag = EdbTable.FindRecord("1-24", p_strAttachmentId, ref objMsgParam, ref strCat, m_appVariables);
                                    if (!flag)
                                    {
                                        flag = EdbTable.FindRecord(strSearchAttachmentID, p_strAttachmentId, ref objMsgParam, ref strCat, m_appVariables);
                                    }
                                    lock (m_appVariables.lock_hshAttachmentMap)
                                    {
                                        if (flag && m_appVariables.m_hshAttachmentMap.Contains(p_strAttachmentId))
                                        {
                                            p_Attachment = (TORTEZA.SysMessagingItems.Attachment)m_appVariables.m_hshAttachmentMap[p_strAttachmentId];
                                            m_appVariables.m_hshAttachmentMap.Remove(p_strAttachmentId);
                                            flag = true;
                                        }
                                    }
                                }
                        }
                        catch (Exception ex)
                        {

                        }


                        try
                        {
                            //*** Not found yet, look in 1-A
                            if (!flag)
                            {
                                // Last table tried, whatever the page size; a find is counted only
                                // when the id then appears in the attachment map.
                                flag = EdbTable.FindRecord("1-A", p_strAttachmentId, ref objMsgParam, ref strCat, m_appVariables);
                                lock (m_appVariables.lock_hshAttachmentMap)
                                {
                                    if (flag && m_appVariables.m_hshAttachmentMap.Contains(p_strAttachmentId))
                                    {
                                        p_Attachment = (TORTEZA.SysMessagingItems.Attachment)m_appVariables.m_hshAttachmentMap[p_strAttachmentId];
                                        m_appVariables.m_hshAttachmentMap.Remove(p_strAttachmentId);
                                        flag = true;
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {

                        }
                    }
                    else
                    {
                        // Cached hit: taken and removed; the cast throws for a non-Attachment
                        // entry, which the outer catch logs.
                        p_Attachment = (TORTEZA.SysMessagingItems.Attachment)m_appVariables.m_hshAttachmentMap[p_strAttachmentId];
                        m_appVariables.m_hshAttachmentMap.Remove(p_strAttachmentId);
                        flag = true;
                    }

                    // Size comes from the content length when there is content; otherwise, for an
                    // embedded message worker, from the message's own size.
                    if (p_Attachment != null && p_Attachment.AsArray != null)
                        p_Attachment.FileSize = p_Attachment.AsArray.Length;
                    else if (p_Attachment != null && p_Attachment.IsEmbeded && p_Attachment.EmbeddedMessage != null)
                    {
                        EmailItemWorker objWorker = p_Attachment.EmbeddedMessage as EmailItemWorker;
                        if (objWorker != null && objWorker.m_oMail != null)
                            p_Attachment.FileSize = objWorker.m_oMail.Size;
                    }
                }
                catch (Exception ex)
                {
                    EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                    EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
                }
            }
            finally
            {
                // The embedded-attachment map is cleared after every lookup; a failure while
                // clearing is swallowed.
                try
                {
                    if (m_appVariables.m_hshEmbeddedAttachment.Count > 0)
                        m_appVariables.m_hshEmbeddedAttachment.Clear();
                }
                catch { }
            }
            return flag;
        }
        /// <summary>
        /// For 2013
        /// </summary>
        public static bool GetAttachmentIds_2013(string p_subObjectsData, out string[] p_attachIDList, EdbEngine.ApplicationVariables p_objAppvar)
        {
            // Extracts the record ids of embedded items from a hex-encoded sub-objects blob. The
            // item count is read from hex characters 4 and 5; the first id starts right after a
            // fixed marker, and each further id follows a stride that grows by one byte after the
            // 128th entry. Each key is turned into a record index by the helper. Returns true only
            // when at least one id was read without error.
            bool blnStatus = false;
            int noOfAttach = 0;
            int j = 0;

            byte[] iByteAttchArr = null;
            string attachID = "182";
            int nextByteToReadIndicator = 0;
            int nextPageKeyByte = 0x00;
            int intAttachIndex = 0;
            p_attachIDList = null;
            string tempP_subObjectsData = "";
            try
            {
                // Input starting with "1800" keeps only every second byte: "1800AB00CD00" becomes
                // "18ABCD".
                if (p_subObjectsData.StartsWith("1800"))
                {
                    int x1 = 0;

                    for (int x = 0; x < p_subObjectsData.Length / 2; x++)
                    {

                        if (x % 2 == 0)
                            tempP_subObjectsData = tempP_subObjectsData + p_subObjectsData.Substring(x1, 2);
                        x1 = x1 + 2;
                    }
                    p_subObjectsData = tempP_subObjectsData;
                }

                if (!string.IsNullOrEmpty(p_subObjectsData))
                {
                    // The bytes back a reader used for seeking, while the marker is searched for
                    // in the hex text.
                    iByteAttchArr = p_objAppvar.m_objHelper.HexStringToByteArray(p_subObjectsData);
                    if (iByteAttchArr != null)
                    {
                        BinaryReader binReader = new BinaryReader(new MemoryStream(iByteAttchArr));

                        string strHex = BitConverter.ToString(iByteAttchArr).Replace("-", "");

                        // The marker is searched for in the hex text, so its index counts
                        // characters, not bytes. The seek below halves it to get a byte offset and
                        // adds one to step past the marker's first byte.
                        int attachIdLocation = p_subObjectsData.IndexOf(attachID);
                        // Without the marker the method returns false and the output stays null.
                        if (attachIdLocation != -1)
                        {
                            // Hex characters 4 and 5 hold the item count, so "120003…" gives 3;
                            // the array is sized before the count is checked, so a count of 0
                            // returns false with an empty array.
                            string tempNo = p_subObjectsData.Substring(4, 2);
                            noOfAttach = getNumberFromHexString(tempNo, p_objAppvar);
                            p_attachIDList = new string[noOfAttach];
                            if (noOfAttach > 0)
                            {
                                binReader.BaseStream.Position = (attachIdLocation / 2) + 1;
                                // The low four bits of the byte after the marker select how many
                                // bytes the key takes; the getLocalPageKey call reads exactly that
                                // many.
                                nextByteToReadIndicator = Convert.ToInt16(binReader.ReadByte().ToString()) & 0x0F;
                                nextPageKeyByte = getLocalPageKey(nextByteToReadIndicator, binReader);
                                // The key is passed as uppercase hex without leading zeros, so 300
                                // becomes "12C".
                                p_attachIDList[intAttachIndex] = p_objAppvar.m_objHelper.GetEdb2013RecordIndex(nextPageKeyByte.ToString("X"), true);
                                intAttachIndex++;

                                if (noOfAttach > 1)
                                {
                                    while (true)
                                    {
                                        // Between keys the reader skips one byte plus one more, or
                                        // two more once more than 128 ids have been read, and then
                                        // reads the next width byte.
                                        binReader.BaseStream.Position = binReader.BaseStream.Position + 1;
                                        if (intAttachIndex > 127)
                                            binReader.BaseStream.Position = binReader.BaseStream.Position + 2;
                                        else
                                            binReader.BaseStream.Position = binReader.BaseStream.Position + 1;
                                        nextByteToReadIndicator = Convert.ToInt16(binReader.ReadByte().ToString()) & 0x0F;
                                        nextPageKeyByte = getLocalPageKey(nextByteToReadIndicator, binReader);
                                        p_attachIDList[intAttachIndex] = p_objAppvar.m_objHelper.GetEdb2013RecordIndex(nextPageKeyByte.ToString("X"), true);
                                        intAttachIndex++;
                                        // The loop stops at the declared count; reading past the
                                        // end throws, which is logged, and false is returned with
                                        // the ids read so far kept in the array.
                                        if (intAttachIndex == noOfAttach) break;
                                    }
                                }
                                blnStatus = true;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return blnStatus;
        }
        /// <summary>
        /// Reads a little-endian key whose width is chosen by the selector: 1 reads one byte, 2
        /// reads a signed 16-bit value, 3 and 4 read 32 bits, 8 reads 64 bits narrowed to int. Any
        /// other selector returns 0 and reads nothing, so the stream does not move.
        /// </summary>
        private static int getLocalPageKey(int f_nextByteToReadIndicator, BinaryReader f_binaryReader)
        {
            switch (f_nextByteToReadIndicator)
            {
                case 0x01:
                    return Convert.ToInt16(f_binaryReader.ReadByte().ToString());
                case 0x02:
                    return f_binaryReader.ReadInt16();
                case 0x08:
                    return (int)f_binaryReader.ReadInt64();
                case 0x03:
                case 0x04:
                    return f_binaryReader.ReadInt32();
                default:
                    return 0x00;
            }
        }
        /// <summary>
        /// Turns hex text into a count by its byte length: one byte as plain hex ("1A" gives 26),
        /// two or four bytes as little-endian integers ("0100" and "01000000" both give 1). Other
        /// lengths, or a null conversion, give 0.
        /// </summary>
        private static int getNumberFromHexString(string f_tempNo, EdbEngine.ApplicationVariables p_objAppVar)
        {
            int iByteLength = 0;
            byte[] byteTemp = p_objAppVar.m_objHelper.HexStringToByteArray(f_tempNo);
            if (byteTemp != null)
            {
                switch (byteTemp.Length)
                {
                    case 1:
                        iByteLength = int.Parse(f_tempNo, System.Globalization.NumberStyles.HexNumber);
                        break;
                    case 2:
                        iByteLength = BitConverter.ToInt16(byteTemp, 0);
                        break;
                    case 4:
                        iByteLength = BitConverter.ToInt32(byteTemp, 0);
                        break;
                    default:
                        break;
                }
            }
            return iByteLength;
        }
        //***Find Attachments
        /// <summary>
        /// Splits the packed attachment id list into individual attachment ids
        /// </summary>
        internal static bool GetAttachmentIds(string p_strN67b3, out string[] p_strAttachmentIds)
        {

            // Splits packed ids: the text must be a non-empty multiple of 24 characters, and each
            // 24-character block keeps its first 16. A 48-character input gives two ids; a
            // 30-character input returns false with a null array.
            p_strAttachmentIds = null;
            int length = 0;
            bool flag = false;
            try
            {
                if ((p_strN67b3.Length % 24) == 0 && p_strN67b3.Length != 0)
                {
                    int j = 0;
                    p_strAttachmentIds = new string[(p_strN67b3.Length / 24)];
                    length = p_strN67b3.Length / 24;
                    for (int i = 0; i < length; i++)
                    {
                        // The block is cut at j and then shortened to 16 characters; j moves by 24
                        // so the blocks never overlap.
                        p_strAttachmentIds[i] = p_strN67b3.Substring(j, 24);
                        p_strAttachmentIds[i] = p_strAttachmentIds[i].Substring(0, 16);
                        j += 24;
                    }
                    flag = true;
                }
            }
            catch (Exception ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return flag;
        }

        /// <summary>
        /// Writes m_btAttachmentData to the temp2 folder under the current directory, using the
        /// attachment's file name. Returns the written path, or an empty string when the name would
        /// leave that folder or opening the file fails.
        /// </summary>
        internal string CreateAttachmentFile()
        {
            string p_strFilePath = "";
            string strPath = "";
            try
            {
                strPath = Environment.CurrentDirectory + "\\temp2";
                // Only the empty string is skipped here; the file name is used as stored.
                if (m_strAttachmentFileName != "")
                {
                    string strFolder = strPath;
                    strPath = strPath + "\\" + m_strAttachmentFileName;
                    // A name containing ".." or a rooted path is refused before any file is
                    // opened, and the refusal is logged.
                    if (!IsPathInsideFolder(strFolder, strPath))
                    {
                        EdbEngine.ObjectHolder.m_objLogFile.Error("Attachment file name resolves outside of the attachment folder: " + m_strAttachmentFileName);
                        return p_strFilePath;
                    }
                    // FileMode.Create replaces an existing file of the same name; a missing temp2
                    // folder makes the constructor throw, and the outer catch returns an empty
                    // string.
                    FileStream fsObjStru = new FileStream(strPath, FileMode.Create);
                    BinaryWriter bwObjStru = new BinaryWriter(fsObjStru);
                    try
                    {
                        bwObjStru.Write(m_btAttachmentData);
                    }
                    catch (Exception ex)
                    {
                        EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                        EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
                    }
                    finally
                    {
                        // Closing the writer also closes the file stream. The path is returned
                        // even when the write failed, for example with null data, because it is
                        // set in this finally.
                        bwObjStru.Close();
                        p_strFilePath = strPath;
                    }
                }
            }
            catch (Exception ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return p_strFilePath;
        }

        /// <summary>
        /// Tests whether a path resolves under a folder after full-path normalisation, ignoring
        /// case. The folder gets exactly one trailing backslash, so "C:\out" does not accept
        /// "C:\outside\a", and "C:\out\..\x" resolves to "C:\x" and is refused.
        /// </summary>
        private static bool IsPathInsideFolder(string p_strFolder, string p_strPath)
        {
            try
            {
                // A null folder is treated as empty text, which GetFullPath resolves against the
                // current directory.
                string strBase = Path.GetFullPath((p_strFolder ?? "") + "\\").TrimEnd('\\', '/') + "\\";
                string strFull = Path.GetFullPath(p_strPath);
                return strFull.StartsWith(strBase, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception)
            {
                // Any exception from GetFullPath, such as invalid characters, counts as outside.
                return false;
            }
        }
        #endregion
    }
}
