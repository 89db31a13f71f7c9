using System;
using System.Net;
using System.Net.Sockets;

namespace CydaNia.Util
{
    public static class ServerAddressUtil
    {
        private static bool ValidAddress(string policyserverURI)
        {
            if ((!policyserverURI.Trim().StartsWith("http:", StringComparison.InvariantCulture)) ||
                (!policyserverURI.Trim().EndsWith("/velnenorservice", StringComparison.InvariantCulture)))
            {
                // The server address is not valid for 6.0 client
                return false;
            }

            return true;
        }

        public static Uri FixURL(string policyserverURI)
        {
            // Lower-casing first lets the later StartsWith and EndsWith checks match any input
            // case; a null address throws here.
            policyserverURI = policyserverURI.Trim().ToLowerInvariant();
            if (!ValidAddress(policyserverURI))
            {
                IPAddress ipAddr = new IPAddress(0);

                // If this isn't a valid address, this may be a 3.1.3. server address
                // or IPv6 address. For IPv6 address, enclose it in brackets
                if (IPAddress.TryParse(policyserverURI, out ipAddr) &&
                    ipAddr.AddressFamily == AddressFamily.InterNetworkV6)
                {
                    // ToString gives the address without brackets, so e.g. "::1" becomes "[::1]"
                    // and can then take a scheme and path.
                    policyserverURI = "[" + ipAddr.ToString() + "]";
                }

                MATrace.WriteLine(MATrace.LogLevel.Engineering,
                                    string.Format("[FixURL] Server address '{0}' is not a valid address for 6.0 client. Needs to fixup.", policyserverURI));

                if (policyserverURI.ToLowerInvariant().Contains("mawebservice2"))
                {
                    MATrace.WriteLine(MATrace.LogLevel.Engineering,
                                        string.Format("[FixURL] Server address is for 3.1.3 client. Will be fixup later."));
                }
                else
                {
                    // An https address fails ValidAddress only because of its scheme and keeps
                    // https here; only the suffix is added if missing.
                    if (!policyserverURI.StartsWith("http:", StringComparison.InvariantCulture) &&
                        !policyserverURI.StartsWith("https:", StringComparison.InvariantCulture))
                    {
                        policyserverURI = "http://" + policyserverURI;
                    }

                    if (!policyserverURI.EndsWith("/velnenorservice", StringComparison.InvariantCulture))
                    {
                        policyserverURI = policyserverURI + "/VELNENORService";
                    }

                    MATrace.WriteLine(MATrace.LogLevel.Engineering,
                                        string.Format("[FixURL] Server address is fixed up to {0}", policyserverURI));
                }
            }

            Uri uri = null;

            try
            {
                uri = new Uri(policyserverURI);
            }
            catch (Exception)
            {
                MATrace.WriteLine(MATrace.LogLevel.Engineering,
                    string.Format("[FixURL] Server address '{0}' is not a valid Uri.", policyserverURI));
            }

            // Callers get null when the fixed-up text is still not a valid Uri, since the
            // exception is only logged.
            return uri;
        }
    }
}
