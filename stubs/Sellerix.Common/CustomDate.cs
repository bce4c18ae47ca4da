// Stand-in for the shared library's date helper (Sellerix.Common), which is not published.
namespace Sellerix.Common
{
    using System;

    public static class CustomDate
    {
        /// <summary>
        /// Seconds since 1970-01-01 UTC.
        /// </summary>
        public static int Now => (int) DateTimeOffset.UtcNow.ToUnixTimeSeconds ();
    }
}
