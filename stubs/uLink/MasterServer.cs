// Stand-in for uLink's MasterServer: only its address, which the client prefetches a socket policy for.
namespace uLink
{
    public static class MasterServer
    {
        public static string ipAddress = "127.0.0.1";
    }
}
