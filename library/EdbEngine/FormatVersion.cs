/*
 * Header format numbers used as inclusive upper bounds when EDBFactory maps a version to an
 * engine.
 */
using System.Runtime.CompilerServices;

namespace EdbEngine
{
    enum FormatVersion
    {
        EXCHANGE2003 = 11,
        EXCHANGE2007 = 12,
        EXCHANGE2010 = 17,
        EXCHANGE2013 = 20
    }
}
