// Stand-in for uGameDB's Database (the Riak client's connection): nodes are recorded, the store is a local data folder.
using System;
using System.Collections.Generic;
using System.IO;

namespace uGameDB
{
    public static class Database
    {
        struct Node { public string id, host; public int port; }
        static readonly List<Node> s_Nodes = new List<Node>();

        public static bool isConnected { get; private set; }
        public static int onlineNodeCount { get { return isConnected ? s_Nodes.Count : 0; } }

        // Setting GAMEDB_DATA names the folder shared by every process that uses the database.
        internal static string dataFolder
        {
            get { return Environment.GetEnvironmentVariable("GAMEDB_DATA") ?? Path.Combine(Path.GetTempPath(), "gamedb"); }
        }

        public static void AddNode(string id, string host, int port, int poolSize, int connectTimeout, int requestTimeout)
        {
            s_Nodes.Add(new Node { id = id, host = host, port = port });
        }

        public static void RemoveAllNodes() { s_Nodes.Clear(); }

        public static void Connect(Action onConnected, Action<string> onError)
        {
            string error = null;
            if (s_Nodes.Count == 0) error = "No database nodes added";
            else
                try { Directory.CreateDirectory(dataFolder); }
                catch (Exception e) { error = e.Message; }
            isConnected = error == null;
            if (isConnected) { if (onConnected != null) onConnected(); }
            else if (onError != null) onError(error);
        }

        public static void Disconnect() { isConnected = false; }
    }
}
