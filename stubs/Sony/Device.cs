// Stand-in for the PS4 console and its network account (UnityEngine.PS4, Sony.PS4.SonyNP): nobody is signed in.
using System.Collections.Generic;

namespace UnityEngine.PS4
{
    // The console's user: not signed in to the network, so no PlayStation Plus and no auth code.
    internal static class Device
    {
        public static bool signedIn, plus;
        public static string authCode;
    }
}

namespace Sony.PS4.SonyNP
{
    // The network services: available only to a signed-in user; trophies are kept in memory.
    internal static class Service
    {
        public const int NotSignedIn = -1;
        public static readonly HashSet<int> trophies = new HashSet<int>();

        public static int CheckAvailability() { return UnityEngine.PS4.Device.signedIn ? 0 : NotSignedIn; }
    }
}
