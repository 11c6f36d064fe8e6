/*
 * Declares EdbFileHeader as an internal class that has no members.
 */
using Microsoft.Win32;

using log4net;
using log4net.Config;
namespace PrinoVex.Recovery.Edb
{
    class EdbFileHeader
    {
    }
}
