/*
 * Builds an EML file from an EdbMessage through a Chilkat.Email object. It sets the subject, date,
 * a FlagRequest header and a priority header, then takes one body source, the attachments, the To,
 * CC and BCC recipients and the sender, and saves the result to p_strEmlPath. The return value is
 * true only when SaveEml reports success. Any exception is logged at Info level through
 * ObjectHolder.m_objLogFile and gives false.
 */
using System;
using System.Text;
using log4net;
using EdbEngine;

namespace PrinoVex.Recovery.Edb
{
    class ChilkatManager
    {
        #region Chilkat changes
        internal static bool CreateEml(string p_strEmlPath, EdbMessage p_objMessage)
        {
            // Stays false unless SaveEml is reached and succeeds, so an exception at any earlier
            // step leaves nothing saved and returns false.
            bool bsuccess = false;
            Chilkat.Email Obj = null;
            try
            {
                Obj = new Chilkat.Email();
                Obj.VerboseLogging = true;
                Obj.Subject = p_objMessage.strSubject;
                DateTime t_dateSentOn = p_objMessage.SentOn;

                Obj.EmailDate = t_dateSentOn;

                // The FlagRequest value is copied into a custom header for every message, whatever
                // its content.
                Obj.AddHeaderField("FlagRequest", p_objMessage.FlagRequest);
                // Importance 0, 1 and 2 (low, normal, high) map to X-Priority 5, 3 and 1; any
                // other value adds no priority header.
                switch (p_objMessage.Importance.ToString())
                {
                    case "0":
                        Obj.AddHeaderField("X-Priority", "5");
                        break;
                    case "1":
                        Obj.AddHeaderField("X-Priority", "3");
                        break;
                    case "2":
                        Obj.AddHeaderField("X-Priority", "1");
                        break;
                }

                // Set the body of an email message:
                if (p_objMessage.m_strMessageBody != "" && p_objMessage.m_strMessageBody!=null)
                {
                    // Only one body is used, checked in this order: the string body, then the raw
                    // bytes as HTML, then the RTF text. If none is present the saved message has
                    // no body. The chosen text body is also written in full to the log.
                    ObjectHolder.m_objLogFile.Info("Case 1");
                    ObjectHolder.m_objLogFile.Info(p_objMessage.m_strMessageBody);

                    Obj.Body = p_objMessage.m_strMessageBody;
                }
                else if (p_objMessage.m_btMessageBody != null)
                {
                    ObjectHolder.m_objLogFile.Info("Case 2");

                    // The bytes are first decoded as ASCII only so Chilkat can read a charset
                    // declared in the HTML. The body is then cleared and set again from the raw
                    // bytes using that charset, or utf-8 when none was found.
                    ASCIIEncoding ascEncoding = new ASCIIEncoding();
                    Obj.SetHtmlBody(ascEncoding.GetString(p_objMessage.m_btMessageBody));
                    string charset = Obj.Charset;
                    Obj.SetHtmlBody("");
                    if (charset == "" || charset == null)
                        Obj.SetMbHtmlBody("utf-8", p_objMessage.m_btMessageBody);
                    else
                        Obj.SetMbHtmlBody(charset, p_objMessage.m_btMessageBody);
                }
                else if (p_objMessage.RTFBody != null && p_objMessage.RTFBody != "")
                {
                    ObjectHolder.m_objLogFile.Info("Case 3");
                    ObjectHolder.m_objLogFile.Info(p_objMessage.RTFBody);
                    // The RTF text goes in unconverted as the plain body.
                    Obj.Body = p_objMessage.RTFBody;
                }

                if (p_objMessage.objAttachment != null)
                {
                    string temppath = System.Environment.CurrentDirectory + "\\temp2";
                    foreach (EdbAttachment att in p_objMessage.objAttachment)
                    {
                        
                        // Attachments with an empty file name are skipped. The check does not
                        // catch a null file name.
                        if (att != null && att .m_strAttachmentFileName != "")
                        {
                            Obj.AddDataAttachment(att.m_strAttachmentFileName, att.m_btAttachmentData);
                        }
                    }
                }
                if (p_objMessage.To != null)
                {
                    for (int i = 0; i < p_objMessage.To.Length; i++)
                    {
                        EdbRecipient RcpTo = p_objMessage.To[i];
                        // A recipient with no address uses its display name as the address as
                        // well: name "Sales" with an empty email becomes AddTo("Sales", "Sales").
                        // The CC and BCC loops below follow the same rule. A null array entry
                        // throws, which is caught and returns false without saving.
                        if (RcpTo.strEmail == null || RcpTo.strEmail == "")
                            Obj.AddTo(RcpTo.strName, RcpTo.strName);
                        else
                            Obj.AddTo(RcpTo.strName, RcpTo.strEmail);
                    }
                }

                if (p_objMessage.CC != null)
                {
                    for (int i = 0; i < p_objMessage.CC.Length; i++)
                    {
                        EdbRecipient RcpCC = p_objMessage.CC[i];
                        if (RcpCC.strEmail == null || RcpCC.strEmail == "")
                            Obj.AddCC(RcpCC.strName, RcpCC.strName);
                        else
                            Obj.AddCC(RcpCC.strName, RcpCC.strEmail);
                    }
                }


                if (p_objMessage.BCC != null)
                {
                    for (int i = 0; i < p_objMessage.BCC.Length; i++)
                    {
                        EdbRecipient RcpBCC = p_objMessage.BCC[i];
                        if (RcpBCC.strEmail == null || RcpBCC.strEmail == "")
                            Obj.AddBcc(RcpBCC.strName, RcpBCC.strName);
                        else
                            Obj.AddBcc(RcpBCC.strName, RcpBCC.strEmail);
                    }
                }


                // The sender's display name and address make the From header.
                if (p_objMessage.From != null)
                {
                    Obj.FromName = p_objMessage.From.strName;
                    Obj.FromAddress = p_objMessage.From.strEmail;
                }
                // The result of SaveEml becomes the method's result. A false here is returned
                // without logging.
                bsuccess = Obj.SaveEml(p_strEmlPath);
            }
            catch (Exception ex)
            {
                // The exception is logged at Info level, not Error, and the method falls through
                // to return false.
                ObjectHolder.m_objLogFile.Info(ex.Message);
                ObjectHolder.m_objLogFile.Info(ex.StackTrace);

            }
            return bsuccess;
        }
        #endregion
    }
}
