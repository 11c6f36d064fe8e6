/*
 * Converts between the readers' Mail objects and MIME messages through MimeKit, derives a hash for
 * spotting duplicate mails, and writes an appointment's recurrence as a sentence. Writing runs
 * convertEmailItemToEml → ToMimeMessage, which calls AddAddresses for each recipient field and
 * calls itself for each embedded Mail. Reading runs MailHeaderPropertiesMapping → JoinAddresses
 * and leaves the result in m_objMail, the only state the class keeps, so a caller reads that field
 * right after a true return. Recipients travel as one ';'-joined string both ways, so AddAddresses
 * can split what JoinAddresses built.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using MimeKit;
using TORTEZA.SysMessagingItems;

namespace TORTEZA.MessagingHelper
{
    /// <summary>
    /// Turns mails into .eml files and back, gives the hash by which duplicate mails are told
    /// apart, and writes an appointment's recurrence as text.
    /// </summary>
    public class MailManipulator
    {
        /// <summary>The mail read by MailHeaderPropertiesMapping.</summary>
        public Mail m_objMail;

        /// <summary>
        /// Writes the mail as a MIME message to the path (separators written with '\' are taken
        /// as this system's), creating its folder.
        /// </summary>
        public void convertEmailItemToEml(ref Mail p_objMail, string p_strEmlPath, string p_strDestFolder)
        {
            // Each '\' becomes the platform separator, so stored Windows-style paths also resolve
            // on other systems; on Windows the string is unchanged.
            string strPath = p_strEmlPath.Replace('\\', Path.DirectorySeparatorChar);
            string strFolder = Path.GetDirectoryName(strPath);
            if (!string.IsNullOrEmpty(strFolder))
                Directory.CreateDirectory(strFolder);
            ToMimeMessage(p_objMail).WriteTo(strPath);
        }

        /// <summary>The mail as a MIME message; an embedded mail becomes an attached message.</summary>
        private static MimeMessage ToMimeMessage(Mail p_objMail)
        {
            MimeMessage objMessage = new MimeMessage();
            // Missing sender fields become empty strings, so a From entry is written even for a
            // mail with no sender.
            objMessage.From.Add(new MailboxAddress(p_objMail.SenderName ?? "", p_objMail.SenderEmailAddress ?? ""));
            AddAddresses(objMessage.To, p_objMail.To);
            AddAddresses(objMessage.Cc, p_objMail.CC);
            AddAddresses(objMessage.Bcc, p_objMail.BCC);
            objMessage.Subject = p_objMail.Subject ?? "";
            // DateTime.MinValue, the default of an unset DateTime field, counts as no sent time,
            // so the Date header is not taken from SentOn then.
            if (p_objMail.SentOn != DateTime.MinValue)
                objMessage.Date = new DateTimeOffset(p_objMail.SentOn);
            // MessageId takes the bare id, so surrounding angle brackets are stripped first, e.g.
            // "<id-1>" becomes "id-1".
            if (!string.IsNullOrEmpty(p_objMail.InternetMessageID))
                objMessage.MessageId = p_objMail.InternetMessageID.Trim('<', '>');
            BodyBuilder objBody = new BodyBuilder();
            objBody.TextBody = p_objMail.Body;
            // The byte form of the HTML wins over the HTMLBody string and is read as UTF-8.
            // MailHeaderPropertiesMapping fills both from one string, so a mail read and then
            // written keeps its HTML.
            if (null != p_objMail.ByteArrHtmlBody)
                objBody.HtmlBody = Encoding.UTF8.GetString(p_objMail.ByteArrHtmlBody);
            else
                objBody.HtmlBody = p_objMail.HTMLBody;
            if (null != p_objMail.Attachments)
            {
                // An entry with bytes becomes a file part, named "attachment" when it has no name.
                // An entry with no bytes, marked embedded, whose EmbeddedMessage is a Mail becomes
                // a nested message built by a recursive call. Any other entry is left out of the
                // message.
                foreach (Attachment objAttachment in p_objMail.Attachments)
                {
                    if (null != objAttachment && null != objAttachment.AsArray)
                        objBody.Attachments.Add(string.IsNullOrEmpty(objAttachment.FileName) ? "attachment" : objAttachment.FileName, objAttachment.AsArray);
                    else if (null != objAttachment && objAttachment.IsEmbeded && objAttachment.EmbeddedMessage is Mail)
                    {
                        MessagePart objPart = new MessagePart { Message = ToMimeMessage((Mail)objAttachment.EmbeddedMessage) };
                        objPart.ContentDisposition = new ContentDisposition(ContentDisposition.Attachment) { FileName = objAttachment.FileName };
                        objBody.Attachments.Add(objPart);
                    }
                }
            }
            objMessage.Body = objBody.ToMessageBody();
            return objMessage;
        }

        private static void AddAddresses(InternetAddressList p_objList, string p_strAddresses)
        {
            if (string.IsNullOrEmpty(p_strAddresses))
                return;
            // Each piece is trimmed and parsed. Text that does not parse is kept as a display name
            // with an empty address, and empty pieces, like the one after a trailing ';', are
            // dropped.
            foreach (string strOne in p_strAddresses.Split(';'))
            {
                MailboxAddress objAddress;
                if (MailboxAddress.TryParse(strOne.Trim(), out objAddress))
                    p_objList.Add(objAddress);
                else if (strOne.Trim().Length > 0)
                    p_objList.Add(new MailboxAddress(strOne.Trim(), ""));
            }
        }

        /// <summary>
        /// The MD5 of what makes a mail itself: sender, recipients, subject, sent time and body,
        /// as 32 hex digits.
        /// </summary>
        public string GetMD5Value(Mail p_objMail)
        {
            // string.Join writes null fields as empty strings, and the '\n' separators keep fields
            // apart. BCC, sender name and attachments are not in the key, so mails differing only
            // there hash alike. SentOn enters as ticks, so copies must match to the 100-nanosecond
            // step.
            string strKey = string.Join("\n", p_objMail.SenderEmailAddress, p_objMail.To, p_objMail.CC, p_objMail.Subject,
                p_objMail.SentOn.Ticks.ToString(), p_objMail.Body, p_objMail.HTMLBody);
            return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(strKey)));
        }

        /// <summary>
        /// Reads the .eml file into m_objMail: sender, recipients, subject, dates, headers,
        /// bodies and attachments. False when the file cannot be read as a message.
        /// </summary>
        public bool MailHeaderPropertiesMapping(string p_strEmlPath, string p_strFolderPath, string p_strDestFolder, object p_objOptions)
        {
            MimeMessage objMessage;
            try
            {
                // Any failure to open or parse ends the call with false and leaves m_objMail as it
                // was.
                objMessage = MimeMessage.Load(p_strEmlPath);
            }
            catch (Exception)
            {
                return false;
            }
            Mail objMail = new Mail();
            MailboxAddress objFrom = objMessage.From.Mailboxes.FirstOrDefault();
            if (null != objFrom)
            {
                objMail.SenderName = objFrom.Name;
                objMail.SenderEmailAddress = objFrom.Address;
            }
            objMail.To = JoinAddresses(objMessage.To);
            objMail.CC = JoinAddresses(objMessage.Cc);
            objMail.BCC = JoinAddresses(objMessage.Bcc);
            objMail.Subject = objMessage.Subject;
            // The offset is converted to this machine's local time, so one file read under
            // different time zones gives different SentOn values.
            objMail.SentOn = objMessage.Date.LocalDateTime;
            objMail.InternetMessageID = objMessage.MessageId;
            objMail.FolderPath = p_strFolderPath;
            objMail.TransportMessageHeader = string.Join("\r\n", objMessage.Headers.Select(h => h.ToString()));
            objMail.Body = objMessage.TextBody;
            if (null != objMessage.HtmlBody)
            {
                objMail.HTMLBody = objMessage.HtmlBody;
                objMail.ByteArrHtmlBody = Encoding.UTF8.GetBytes(objMessage.HtmlBody);
            }
            objMail.Size = (int)new FileInfo(p_strEmlPath).Length;
            objMail.Attachments = new ArrayList();
            // Only MimePart entries are read. A nested message, which is what ToMimeMessage writes
            // for an embedded Mail, is not a MimePart and does not come back into Attachments.
            foreach (MimePart objPart in objMessage.Attachments.OfType<MimePart>())
            {
                Attachment objAttachment = new Attachment();
                objAttachment.FileName = objPart.FileName;
                objAttachment.Extension = string.IsNullOrEmpty(objPart.FileName) ? null : Path.GetExtension(objPart.FileName);
                objAttachment.ContentID = objPart.ContentId;
                using (MemoryStream objData = new MemoryStream())
                {
                    // DecodeTo undoes the transfer encoding, e.g. base64 text becomes the file's
                    // bytes again, so AsArray holds raw content.
                    objPart.Content.DecodeTo(objData);
                    objAttachment.AsArray = objData.ToArray();
                }
                objAttachment.FileSize = objAttachment.AsArray.Length;
                objMail.Attachments.Add(objAttachment);
            }
            m_objMail = objMail;
            return true;
        }

        private static string JoinAddresses(InternetAddressList p_objList)
        {
            return string.Join(";", p_objList.Mailboxes.Select(m => m.ToString()));
        }

        /// <summary>
        /// Writes the appointment's recurrence as text from its recurrence type and first and last
        /// dates, such as "Occurs every week from 1/5/2026 to 3/30/2026".
        /// </summary>
        public void SetRecurrenceString(ref AppointmentItem p_objItem)
        {
            if (!p_objItem.IsRecurring)
                return;
            string strEvery;
            // Codes 0 and 1 give day and week, 2 and 3 month, 5 and 6 year. Any other code, 4
            // included, returns without touching RecurrenceString.
            switch (p_objItem.RecurrenceType)
            {
                case 0: strEvery = "day"; break;
                case 1: strEvery = "week"; break;
                case 2: case 3: strEvery = "month"; break;
                case 5: case 6: strEvery = "year"; break;
                default: return;
            }
            StringBuilder sbText = new StringBuilder("Occurs every ").Append(strEvery);
            if (p_objItem.ClipStart != DateTime.MinValue)
                sbText.Append(" from ").Append(p_objItem.ClipStart.ToShortDateString());
            // An end in year 4500 or later is left out, so the text then ends after the " from"
            // part.
            if (p_objItem.ClipEnd != DateTime.MinValue && p_objItem.ClipEnd.Year < 4500)
                sbText.Append(" to ").Append(p_objItem.ClipEnd.ToShortDateString());
            p_objItem.RecurrenceString = sbText.ToString();
        }
    }
}
