/*
 * Bundles the inputs a CreateInstance overload collects for GenerateInstance, which chooses its
 * route from which of these fields are filled.
 */
using System.Runtime.CompilerServices;
using TORTEZA.MailExaminerCommon;
using TORTEZA.Reader.Reader2;

namespace EdbEngine
{
    public class GenerateInstanceParams
    {
        internal string m_strSourcePath;
        internal string m_strSTMPath;
        internal string m_strFileType;
        internal string m_DestFolderPath;
        internal DeSerialiseParams m_objDeSerialiseParams;
        internal CreateParam m_objCreateParams;
        internal IReader2 m_objReader2;
        internal string m_strkey;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal GenerateInstanceParams()
        {
            m_strSourcePath = string.Empty;
            m_strSTMPath = string.Empty;
            m_strFileType = string.Empty;
            m_DestFolderPath = string.Empty;
            m_objCreateParams = null;
            m_objReader2 = null;
            m_strkey = string.Empty;
        }
    }
}
