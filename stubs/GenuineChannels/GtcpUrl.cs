// Stand-in part of the outside Genuine Channels library (namespace Belikov.GenuineChannels.Connection):
// maps gtcp:// addresses to the tcp:// addresses of the framework TcpChannel that carries them.
using System;

namespace Belikov.GenuineChannels.Connection
{
    public static class GtcpUrl
    {
        public const string Scheme = "gtcp://";
        private const string TcpScheme = "tcp://";

        public static bool IsGtcp(string url)
        {
            return url != null && url.StartsWith(Scheme, StringComparison.OrdinalIgnoreCase);
        }

        public static string ToTcp(string url)
        {
            return TcpScheme + url.Substring(Scheme.Length);
        }

        public static string ToGtcp(string url)
        {
            if (url == null || !url.StartsWith(TcpScheme, StringComparison.OrdinalIgnoreCase))
            {
                return url;
            }
            return Scheme + url.Substring(TcpScheme.Length);
        }
    }
}
