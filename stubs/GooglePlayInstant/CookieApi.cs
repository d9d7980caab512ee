// Stand-in for the Google Play Instant plugin's cookie API: the instant-app cookie kept in memory, empty until set.
using System;

namespace GooglePlayInstant
{
    public static class CookieApi
    {
        private static string _cookie = string.Empty;

        public static string GetInstantAppCookie()
        {
            return _cookie;
        }

        public static void SetInstantAppCookie(string cookie)
        {
            _cookie = cookie ?? string.Empty;
        }

        public class CookieApiException : Exception
        {
            public CookieApiException(string message) : base(message)
            {
            }
        }
    }
}
