using System;
using log4net;

namespace Logger
{
    /// <summary>
    /// Logs the exceptions of one component through log4net, as the rest of the code does.
    /// </summary>
    [Serializable()]
    public class ExceptionLogger
    {
        [NonSerialized]
        private ILog m_objLog;
        private string m_strName;

        public ExceptionLogger(string p_strName)
        {
            m_strName = p_strName;
        }

        public void LogError(string p_strClassName, string p_strMethodName, Exception p_objException)
        {
            if (null == m_objLog)
                m_objLog = LogManager.GetLogger(m_strName);
            m_objLog.Error(p_strClassName + "." + p_strMethodName + ": " + p_objException.Message, p_objException);
        }
    }
}
