/*
 * Unity component holding an editable list that pairs a tile type, Normal by default, with an
 * integer move modifier.
 */
using System.Collections.Generic;
using UnityEngine;

public class TNEMovementModifier : MonoBehaviour {

	[System.Serializable]
    public class MovementInfo
    {
        public int movesModifier;
        public TileNode.TileType tileType = TileNode.TileType.Normal;
    }

    public List<MovementInfo> moveInfos = new List<MovementInfo>();
}
