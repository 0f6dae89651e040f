// Stand-in for uLink's NetworkUtility: resolving a host name or dotted address.
using System;
using System.Net;
using System.Net.Sockets;

namespace uLink
{
    public static class NetworkUtility
    {
        public static IPAddress ResolveAddress(string host)
        {
            IPAddress address;
            if (IPAddress.TryParse(host, out address)) return address;
            IPAddress[] all = Dns.GetHostAddresses(host);
            return Array.Find(all, a => a.AddressFamily == AddressFamily.InterNetwork) ?? all[0];
        }
    }
}
