/*
 * Setting UseDatabase to true connects only when uGameDB is not already connected; setting it to
 * false just clears the flag and leaves any connection open until DisconnectFromDB is called.
 */
using System.Collections.Generic;
using UnityEngine;

// Turning the database on connects to the nodes of RiakNodeManager (the game server has no other place that does).
public static class MyGameDBConnection {
	private static bool _useDatabase;

	public static bool UseDatabase{
		get{
			return _useDatabase;
		}
		set{
			_useDatabase=value;
			if(value&&!uGameDB.Database.isConnected)
				ConnectToDB();
		}
	}

	private static void ConnectToDB(){
		// Starts from an empty node list, so only RiakNodeManager's current nodes are used.
		uGameDB.Database.RemoveAllNodes();
		List<RiakNode> nodes=RiakNodeManager.Singleton.GetRiakNodes();
		for(int i=0;i<nodes.Count;i++){
			uGameDB.Database.AddNode(nodes[i].UniqueId,nodes[i].HostName,nodes[i].RiakPbcPort,nodes[i].SocketPoolSize,5000,5000);
		}
		// The outcome is only logged, through OnDBConnect or OnDBError.
		uGameDB.Database.Connect(OnDBConnect,OnDBError);
	}

	private static void OnDBConnect(){
		Debug.Log("Connected to the database, nodes: "+uGameDB.Database.onlineNodeCount);
	}

	private static void OnDBError(string error){
		Debug.LogError("Database connect error: "+error);
	}

	public static void DisconnectFromDB(){
		uGameDB.Database.Disconnect();
	}
}
