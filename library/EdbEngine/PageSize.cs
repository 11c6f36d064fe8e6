/*
 * Page size per version, cast to int for the engine constructors.
 */
using System.Runtime.CompilerServices;

namespace EdbEngine
{
    enum PageSize
    {
        EXCHANGE2003 = 4096,
        EXCHANGE2007 = 8192,
        EXCHANGE2010_16K = 16384,
        EXCHANGE2010_32K = 32768,
        EXCHANGE2013 = 32768
    }
}
