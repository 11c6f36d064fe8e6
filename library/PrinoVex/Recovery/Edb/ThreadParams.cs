/*
 * Groups an EdbFolder, a GetParams object and a PreviewAll flag into one object that can be passed
 * as a single argument.
 */
using TORTEZA.MailExaminerCommon;
using PrinoVex;


#region TORTEZA_RELOCATION_NAMESPACE
namespace PrinoVex.Recovery.Edb
#endregion // TORTEZA_RELOCATION_NAMESPACE
{
    internal class ThreadParams
    {
        internal EdbFolder edbFolder;
        internal GetParams objGetParams;
        internal bool PreviewAll = false;

        /// <summary>
        /// Sets only the folder and clears PreviewAll, so objGetParams stays null until a caller
        /// assigns it.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] internal ThreadParams (EdbFolder edbFolder)
        {
            this.PreviewAll = false;
            this.edbFolder = edbFolder;
        }
    }
}
