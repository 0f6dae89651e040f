/*
 * Tints and places a capture point's minimap icon, colouring it magenta when the point's team
 * differs from the client's team and white or green otherwise. It also scales itself once to the
 * map camera's zoom. It stores a squared distance to a selector and reports its own and its
 * parent's positions through IRift.
 */
using UnityEngine;

public class CaptureMapIcon : MonoBehaviour, IRift {

    private Material _mapMaterial;
    private CapturePointPropertyConfigurator _Config;
    private bool findCameraReference;
    private Transform _transform;
    public float SqrDisToSelector;
	
	void Awake() {
        _transform = transform;
        _Config = _transform.parent.gameObject.GetComponent<CapturePointPropertyConfigurator>();
        // Reading renderer.material gives this icon its own material copy, so the colour changes
        // below affect only this icon.
        _mapMaterial = renderer.material;
        _mapMaterial.color = Color.blue;
    }
	
	void Update () {
        if (!findCameraReference) {
            Camera mapCamera = GridManager.Singleton.GetMapCamera();
            if (mapCamera != null) {
                // This runs once, on the first frame a map camera exists; an orthographicSize of
                // 200 gives a factor of 2, doubling the icon's x and z scale.
                float newSize = mapCamera.orthographicSize / 100f;

                Vector3 cachedScale = _transform.localScale;
                cachedScale.x *= newSize;
                cachedScale.z *= newSize;
                _transform.localScale = cachedScale;
                findCameraReference = true;
            }
        }
        _transform.localPosition = new Vector3(0, 100, 0);

        if(!CanBeSelected()){
            _mapMaterial.color = Color.magenta;
        } else if( _mapMaterial.color == Color.magenta){
            _mapMaterial.color = Color.white;
        }
	}

    public void SetSelection(bool selected) {
        if (!CanBeSelected()) {
            _mapMaterial.color = Color.magenta;
        } else if (selected) {
            _mapMaterial.color = Color.green;
        }else{
            _mapMaterial.color = Color.white;
        }
    }

    public bool CanBeSelected() {
        if (_Config.TheTeamBelong == ClientManager.Singleton.TheTeamBaseId) {
            return true;
        } else {
            return false;
        }
    }

    /// <summary>
    /// Cached the last computed sqr distance to the selector to caculate selectable distance
    /// </summary>
    public void ComputeMetric(Vector3 pos) {
        // The stored value is squared, and GetDistanceToSelector returns it as is, without a
        // square root.
        Vector3 dist = this.transform.position - pos;
        SqrDisToSelector = dist.sqrMagnitude;
    }

    public float GetDistanceToSelector() {
        return SqrDisToSelector;
    }


    #region IRift Members

    public Vector3 GetPosition() {
        return transform.position;
    }
    public Vector3 GetRiftPosition() {
        return transform.parent.position;
    }

    public bool IsCapturePoint() {
        return true;
    }

    #endregion
}
