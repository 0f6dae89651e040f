// Stand-in for uLink's HostData: the address of a game server to connect to.
namespace uLink
{
    public class HostData
    {
        public string ipAddress;
        public int port;
    }
}
