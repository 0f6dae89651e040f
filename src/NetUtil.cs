/*
 * Reads network ids off game objects: GetNetId from a NetInfo component and GetULinkNetId from a
 * NetworkComponent. Both return 0 for a null object or when the component is missing.
 */
using UnityEngine;

public class NetUtil
{
    public static int GetNetId(GameObject go)
    {
        if(go == null)
            return 0;
        NetInfo ni = go.GetComponent(typeof(NetInfo)) as NetInfo;
        if(ni != null)
            return ni.NetId;
        return 0;
    }
	
	public static int GetULinkNetId(GameObject go)
    {
        if(go == null)
            return 0;
        NetworkComponent nc
            = go.GetComponent(typeof(NetworkComponent)) as NetworkComponent;
        if (nc != null)
		{
            return nc.ULinkNetId;
		}

        return 0;
    }
}
