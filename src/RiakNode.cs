/// <summary>
/// One Riak node as RiakNodeManager lists it: id, host, protocol buffers port and socket pool size.
/// </summary>
public class RiakNode {
	public string UniqueId;
	public string HostName;
	public int RiakPbcPort;
	public int SocketPoolSize;

	public RiakNode(string uniqueId,string hostName,int riakPbcPort,int socketPoolSize){
		UniqueId=uniqueId;
		HostName=hostName;
		RiakPbcPort=riakPbcPort;
		SocketPoolSize=socketPoolSize;
	}
}
