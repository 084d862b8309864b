/*
 * Holds the default UserData value, a static read-only empty string.
 */
using System.Web.Caching;

namespace BraneLia.BillIt.Common
{
    static class Defaults
    {
        internal static readonly string UserData = string.Empty;
    }
}
