/*
 * Turns a hex-encoded recipient blob into To, CC and BCC strings, either written onto a mail item
 * or handed back through ref strings. Each overload converts the hex text to bytes with the helper
 * held in the application variables, passes the bytes to a HelperMethods extractor, then
 * post-processes each non-empty field. In reader demo mode a field goes through
 * AddStringsForDemoReader; otherwise its trailing semicolons are trimmed. Exceptions are caught
 * and written to the shared log file instead of reaching the caller.
 */
namespace PrinoVex.Recovery.Edb
{
    using System;

    [Serializable]
    public class EdbRecipient
    {
        private string m_strName;
        private string m_strEmail;

        public string strName
        {
            get { return m_strName; }
            internal set { m_strName = value; }
        }
        public string strEmail
        {
            get { return m_strEmail; }
            internal set { m_strEmail = value; }
        }

        /// <summary>
        /// Both values start as empty strings, so reading them before assignment gives "" rather
        /// than null.
        /// </summary>
        internal EdbRecipient()
        {
            this.strName = "";
            this.strEmail = "";
        }
        /// <summary>
        /// Fills the mail item's To, CC and BCC in place. If the hex conversion yields null, the
        /// item is left as it came in.
        /// </summary>
        internal static bool GetRecepients(string p_strBinData,ref TORTEZA.SysMessagingItems.Mail p_emailItem, EdbEngine.ApplicationVariables p_objAppVar)
        {
            var bAns = false;
            try
            {
                var aryRecord = p_objAppVar.m_objHelper.HexStringToByteArray(p_strBinData);
                if (aryRecord != null)
                {
                    
                    HelperMethods.ExtractRecipientsEmailItem(ref aryRecord, ref p_emailItem, p_objAppVar);
                    
                    // Null or empty fields are skipped, so TrimEnd is never called on null.
                    // TrimEnd removes every trailing semicolon: "a@x;b@y;;" becomes "a@x;b@y".
                    if (!string.IsNullOrEmpty(p_emailItem.To))
                    {
                        // In demo mode this overload does not trim first, unlike the ref-string
                        // overload, which trims before adding the demo strings.
                        if (p_objAppVar.isReaderDemo)
                        {
                            p_emailItem.To = p_objAppVar.m_objHelper.AddStringsForDemoReader(p_emailItem.To);
                        }
                        else
                        {
                            p_emailItem.To = p_emailItem.To.TrimEnd(';');
                        }
                    }
                    if (!string.IsNullOrEmpty(p_emailItem.CC))
                    {
                        if (p_objAppVar.isReaderDemo)
                        {
                            p_emailItem.CC = p_objAppVar.m_objHelper.AddStringsForDemoReader(p_emailItem.CC);
                        }
                        else
                        {
                            p_emailItem.CC = p_emailItem.CC.TrimEnd(';');
                        }
                    }
                    if (!string.IsNullOrEmpty(p_emailItem.BCC))
                    {
                        if (p_objAppVar.isReaderDemo)
                        {
                            p_emailItem.BCC = p_objAppVar.m_objHelper.AddStringsForDemoReader(p_emailItem.BCC);
                        }
                        else
                        {
                            p_emailItem.BCC = p_emailItem.BCC.TrimEnd(';');
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return bAns;
        }
        /// <summary>
        /// Returns recipients through the three ref strings, picking the extractor by the blob's
        /// leading hex characters.
        /// </summary>
        internal static bool GetRecepients(string p_strBinData, ref string p_sTo, ref string p_sCC, ref string p_sBCC, EdbEngine.ApplicationVariables p_objAppVar)
        {
            var bAns = false;
            try
            {

                byte[] aryRecord = null;
                // Input containing the text "System.Byte" is not converted. aryRecord then stays
                // null, no extraction runs, and the ref strings keep their incoming values.
                if (!p_strBinData.Contains("System.Byte"))
                    aryRecord = p_objAppVar.m_objHelper.HexStringToByteArray(p_strBinData);
                if (aryRecord != null)
                {
                    // Hex starting with "d1" or "D1" (first byte 0xD1) goes to
                    // ExtractRecepients2013. Every other blob goes to ExtractRecipientsObject.
                    if (p_strBinData.StartsWith("d1") || p_strBinData.StartsWith("D1"))
                        HelperMethods.ExtractRecepients2013(ref aryRecord, ref p_sTo, ref p_sCC, ref p_sBCC, p_objAppVar);
                    else
                        HelperMethods.ExtractRecipientsObject(ref aryRecord, ref p_sTo, ref p_sCC, ref p_sBCC, p_objAppVar);

                    // Each non-empty field is trimmed first and then passed to
                    // AddStringsForDemoReader. The demo strings are therefore added to a value
                    // without trailing separators.
                    if (p_objAppVar.isReaderDemo)
                    {
                        if (!string.IsNullOrEmpty(p_sTo))
                        {
                            p_sTo = p_sTo.TrimEnd(';');
                            p_sTo = p_objAppVar.m_objHelper.AddStringsForDemoReader(p_sTo); 
                        }
                        if (!string.IsNullOrEmpty(p_sCC))
                        {
                            p_sCC = p_sCC.TrimEnd(';');
                            p_sCC = p_objAppVar.m_objHelper.AddStringsForDemoReader(p_sCC);

                        }
                        if (!string.IsNullOrEmpty(p_sBCC))
                        {
                            p_sBCC = p_sBCC.TrimEnd(';');
                            p_sBCC = p_objAppVar.m_objHelper.AddStringsForDemoReader(p_sBCC);

                        }
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(p_sTo))
                            p_sTo = p_sTo.TrimEnd(';');
                        if (!string.IsNullOrEmpty(p_sCC))
                            p_sCC = p_sCC.TrimEnd(';');
                        if (!string.IsNullOrEmpty(p_sBCC))
                            p_sBCC = p_sBCC.TrimEnd(';');
                    }
                }
            }
            catch (Exception ex)
            {
                // After logging, the ref parameters keep whatever values they held when the
                // exception was thrown.
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return bAns;
        }
    }
}
