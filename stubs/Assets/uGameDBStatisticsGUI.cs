// Stand-in for uGameDB's utility script uGameDBStatisticsGUI: draws the connection state and node count as labels.
using UnityEngine;

public static class uGameDBStatisticsGUI
{
    public static void DrawStatisticsBox(float width)
    {
        GUILayout.BeginVertical("Box", GUILayout.Width(width));
        GUILayout.Label("Connected: " + uGameDB.Database.isConnected);
        GUILayout.Label("Online nodes: " + uGameDB.Database.onlineNodeCount);
        GUILayout.EndVertical();
    }
}
