// Stand-in for Chilkat.Email (Chilkat .NET's e-mail object): only the members that the engines
// call, building and reading messages through MimeKit.
using System;
using System.IO;
using System.Linq;
using System.Text;
using MimeKit;

namespace Chilkat
{
    public class Email
    {
        private MimeMessage m_objMessage = new MimeMessage();
        private string m_strTextBody;
        private string m_strHtmlBody;
        private string m_strCharset;
        private readonly AttachmentCollection m_objAttachments = new AttachmentCollection();

        /// <summary>
        /// Only holds the flag in this stub and no log is ever written, unlike Chilkat, where
        /// setting it makes the object's log more detailed.
        /// </summary>
        public bool VerboseLogging { get; set; }

        public string Subject
        {
            get { return m_objMessage.Subject ?? ""; }
            set { m_objMessage.Subject = value; }
        }

        public DateTime EmailDate
        {
            get { return m_objMessage.Date.LocalDateTime; }
            set { m_objMessage.Date = new DateTimeOffset(value); }
        }

        /// <summary>The sender as text ("Name &lt;address&gt;"); set with a display name alone.</summary>
        public string From
        {
            get { return m_objMessage.From.Count > 0 ? m_objMessage.From.ToString() : ""; }
            set
            {
                m_objMessage.From.Clear();
                // The whole text becomes the display name, and also the address when it contains
                // an @. It is not split into a name and an address, unlike Chilkat, which parses a
                // value such as Name <address>.
                if (!string.IsNullOrEmpty(value))
                    m_objMessage.From.Add(new MailboxAddress(value, value.Contains("@") ? value : ""));
            }
        }

        public string FromName
        {
            get { MailboxAddress from = m_objMessage.From.Mailboxes.FirstOrDefault(); return from == null ? "" : from.Name ?? ""; }
            set { SetFrom(value, FromAddress); }
        }

        public string FromAddress
        {
            get { MailboxAddress from = m_objMessage.From.Mailboxes.FirstOrDefault(); return from == null ? "" : from.Address ?? ""; }
            set { SetFrom(FromName, value); }
        }

        private void SetFrom(string p_strName, string p_strAddress)
        {
            m_objMessage.From.Clear();
            m_objMessage.From.Add(new MailboxAddress(p_strName, p_strAddress ?? ""));
        }

        public string Body
        {
            get { return m_strTextBody ?? m_strHtmlBody; }
            set { m_strTextBody = value; }
        }

        /// <summary>The charset that an HTML body declares in its meta tag, if any.</summary>
        public string Charset
        {
            // In this stub the charset is read-only and comes only from a charset declaration in
            // an HTML body; it is null otherwise. In Chilkat the email's charset can also be set.
            get { return m_strCharset; }
        }

        public string Header
        {
            get { return string.Join("\r\n", m_objMessage.Headers.Select(h => h.ToString())); }
        }

        public int Size
        {
            get { using (MemoryStream ms = new MemoryStream()) { Build().WriteTo(ms); return (int)ms.Length; } }
        }

        public int NumTo { get { return m_objMessage.To.Mailboxes.Count(); } }
        public int NumCC { get { return m_objMessage.Cc.Mailboxes.Count(); } }
        public int NumBcc { get { return m_objMessage.Bcc.Mailboxes.Count(); } }
        public int NumAttachments { get { return m_objAttachments.Count; } }

        public string GetTo(int p_iIndex) { return m_objMessage.To.Mailboxes.ElementAt(p_iIndex).ToString(); }
        public string GetCC(int p_iIndex) { return m_objMessage.Cc.Mailboxes.ElementAt(p_iIndex).ToString(); }
        public string GetBcc(int p_iIndex) { return m_objMessage.Bcc.Mailboxes.ElementAt(p_iIndex).ToString(); }

        public bool AddTo(string p_strName, string p_strAddress) { return Add(m_objMessage.To, p_strName, p_strAddress); }
        public bool AddCC(string p_strName, string p_strAddress) { return Add(m_objMessage.Cc, p_strName, p_strAddress); }
        public bool AddBcc(string p_strName, string p_strAddress) { return Add(m_objMessage.Bcc, p_strName, p_strAddress); }

        private static bool Add(InternetAddressList p_objList, string p_strName, string p_strAddress)
        {
            p_objList.Add(new MailboxAddress(p_strName, p_strAddress ?? ""));
            return true;
        }

        public void AddHeaderField(string p_strName, string p_strValue)
        {
            if (p_strValue != null)
                m_objMessage.Headers.Add(p_strName, p_strValue);
        }

        public void SetHtmlBody(string p_strHtml)
        {
            m_strHtmlBody = p_strHtml;
            m_strCharset = null;
            if (!string.IsNullOrEmpty(p_strHtml))
            {
                System.Text.RegularExpressions.Match m = System.Text.RegularExpressions.Regex.Match(p_strHtml, "charset\\s*=\\s*[\"']?([A-Za-z0-9_\\-]+)", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                if (m.Success)
                    m_strCharset = m.Groups[1].Value;
            }
        }

        public void SetMbHtmlBody(string p_strCharset, byte[] p_btHtml)
        {
            Encoding enc;
            try { enc = Encoding.GetEncoding(p_strCharset); }
            catch (ArgumentException) { enc = Encoding.UTF8; }
            SetHtmlBody(enc.GetString(p_btHtml));
        }

        public void AddDataAttachment(string p_strFileName, byte[] p_btData)
        {
            m_objAttachments.Add(p_strFileName, p_btData ?? new byte[0]);
        }

        public bool HasHtmlBody() { return !string.IsNullOrEmpty(m_strHtmlBody); }
        public bool HasPlainTextBody() { return !string.IsNullOrEmpty(m_strTextBody); }
        public string GetHtmlBody() { return m_strHtmlBody; }
        public string GetPlainTextBody() { return m_strTextBody; }

        public string GetAttachmentFilename(int p_iIndex) { return ((MimePart)m_objAttachments[p_iIndex]).FileName; }
        public string GetAttachmentContentID(int p_iIndex) { return m_objAttachments[p_iIndex].ContentId; }

        public byte[] GetAttachmentData(int p_iIndex)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                ((MimePart)m_objAttachments[p_iIndex]).Content.DecodeTo(ms);
                return ms.ToArray();
            }
        }

        public bool SaveEml(string p_strPath)
        {
            try
            {
                Build().WriteTo(p_strPath);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public bool LoadEml(string p_strPath)
        {
            try
            {
                m_objMessage = MimeMessage.Load(p_strPath);
            }
            catch (Exception)
            {
                return false;
            }
            m_strTextBody = m_objMessage.TextBody;
            SetHtmlBody(m_objMessage.HtmlBody);
            m_objAttachments.Clear();
            foreach (MimeEntity entity in m_objMessage.Attachments)
                m_objAttachments.Add(entity);
            return true;
        }

        private MimeMessage Build()
        {
            BodyBuilder builder = new BodyBuilder();
            builder.TextBody = m_strTextBody;
            builder.HtmlBody = m_strHtmlBody;
            foreach (MimeEntity entity in m_objAttachments)
                builder.Attachments.Add(entity);
            m_objMessage.Body = builder.ToMessageBody();
            return m_objMessage;
        }
    }
}
