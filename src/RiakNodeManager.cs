using System.Collections.Generic;

// The Riak nodes of the cluster; 8087 is Riak's protocol buffers port.
public class RiakNodeManager {
	public static readonly RiakNodeManager Singleton=new RiakNodeManager();

	private List<RiakNode> _nodes=new List<RiakNode>();

	public RiakNodeManager(){
		_nodes.Add(new RiakNode("riak@127.0.0.1","127.0.0.1",8087,20));
	}

	public List<RiakNode> GetRiakNodes(){
		return _nodes;
	}
}
