using UnityEngine;

/// <summary>
/// Detects the tile that a unit is on. Useful for checking unit collisions with environment
/// </summary>
public class TileDetector : MonoBehaviour {
	
	public LayerMask TilesLayer;
	
	GameObject _curTile;
	GameObject _lastTile;
	
	// Update is called once per frame
	void Update () {		
		Vector3 fwd = transform.TransformDirection(-Vector3.up);
		RaycastHit rayCastHit;		
		if(Physics.Raycast(transform.position, fwd, out rayCastHit, 10, (int)TilesLayer))
		{
			_curTile = rayCastHit.collider.gameObject;
			TileFormations _curInfo = _curTile.GetComponent(typeof(TileFormations)) as TileFormations;
			// Leaving a tile removes this object from the previous tile's list before adding it to
			// the new one.
			if(_lastTile && _lastTile != _curTile){
				TileFormations _lastInfo = _lastTile.GetComponent(typeof(TileFormations)) as TileFormations;
				_lastInfo.Formations.Remove(gameObject);
			}
			// Contains check keeps the object listed at most once while it stays on the same tile.
			if(!_curInfo.Formations.Contains(this.gameObject))
				_curInfo.Formations.Add(gameObject);
			_lastTile = _curTile;
		}
	}
}
