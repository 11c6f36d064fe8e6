/*
 * Page header size per version; 2003 and 2007 share 40, 2010 and 2013 share 80.
 */
using System.Runtime.CompilerServices;

namespace EdbEngine
{
    enum PageHeadSize
    {
        Exchange2003 = 40,
        Exchange2007 = 40,
        Exchange2010 = 80,
        Exchange2013 = 80,
    }
}
