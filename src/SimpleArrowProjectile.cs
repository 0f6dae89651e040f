/*
 * Flies a pooled arrow on a ballistic arc and recycles it. Reset must be called after TargetPoint
 * and the flight settings are set and before the first Update, because it rebuilds the starting
 * velocity and caches the transform. Update then applies gravity, moves the arrow along its own
 * axes and pitches ChildMesh to follow the climb or fall.
 */
using UnityEngine;

public class SimpleArrowProjectile: ObjectTranslationBase {
    public enum ArrowFlightType {
        AutoCalculatePath,
        SlowParabola,
        FreeAim,
    }

    /// <summary>
    /// Gravity is subtracted from a velocity that Translate applies in local axes, so it pulls
    /// along the arrow's own down direction.
    /// </summary>
    public Vector3 Gravity = new Vector3(0, 9.81f, 0);
    private float _firingAngleRad;
    public float FiringAngleDeg;
    public float U;
    public bool AllowSticking = false;
    public ArrowFlightType FlightType = ArrowFlightType.AutoCalculatePath;
    public GameObject ChildMesh;
    private Transform _transform;
    private float _horizontalV;
    private float _verticalV;
    private Vector3 _velocity;
    private float _originalXRotation;
    private float _originalYRotation;
    private float _originalZRotation;
    private Quaternion _meshLocalRotation;
    private bool _meshLocalRotationStored = false;

    public GameObject TargetFormation;
    bool isStuck = false;

    public void Reset() {
        isStuck = false;
        if (gameObject.collider != null) {
            gameObject.collider.enabled = true;
        }
        // The x velocity stays 0; Config sets only y (up) and z (forward).
        _velocity = new Vector3(0, 0, 0);
        Config();
    }

    private void Config() {
        _transform = gameObject.transform;
        float d = 0;
        if (FlightType == ArrowFlightType.AutoCalculatePath) {
            // This takes the lower launch angle for a fixed speed U: with U 20 and d 20, g·d/U² is
            // 0.49, so the angle is 0.256 rad (about 14.7°), giving forward 19.35 and up 5.07. The
            // target must lie within U²/g for the arcsine to be defined.
            d = Vector3.Distance(_transform.position, TargetPoint);
            float temp1 = Gravity.y * d / Mathf.Pow(U, 2.0f);
            _firingAngleRad = 0.5f * Mathf.Asin(temp1);
            _horizontalV = U * Mathf.Cos(_firingAngleRad);
            _verticalV = U * Mathf.Sin(_firingAngleRad);

            _velocity.y = _verticalV;
            _velocity.z = _horizontalV;
        } else if (FlightType == ArrowFlightType.SlowParabola) {
            d = Vector3.Distance(_transform.position, TargetPoint);
            // Here the angle is fixed and U is derived instead: at 45° and d 20, U is √196.2 ≈
            // 14.0, giving forward and up speeds of about 9.9 each.
            U = Mathf.Sqrt((d * Gravity.y) / Mathf.Sin(2 * FiringAngleDeg * Mathf.Deg2Rad));
            _horizontalV = U * Mathf.Cos(FiringAngleDeg * Mathf.Deg2Rad);
            _verticalV = U * Mathf.Sin(FiringAngleDeg * Mathf.Deg2Rad);

            _velocity.y = _verticalV;
            _velocity.z = _horizontalV;
        } else if (FlightType == ArrowFlightType.FreeAim) {
            _horizontalV = U * Mathf.Cos(FiringAngleDeg * Mathf.Deg2Rad);
            _verticalV = U * Mathf.Sin(FiringAngleDeg * Mathf.Deg2Rad);

            _velocity.y = _verticalV;
            _velocity.z = _horizontalV;
        }

        if (ChildMesh != null) {
            if (!_meshLocalRotationStored) {
                _meshLocalRotation = ChildMesh.transform.localRotation;
                _meshLocalRotationStored = true;
            }
            ChildMesh.transform.localRotation = _meshLocalRotation;
            _originalXRotation = ChildMesh.transform.rotation.eulerAngles.x;
            _originalYRotation = ChildMesh.transform.rotation.eulerAngles.y;
            _originalZRotation = ChildMesh.transform.rotation.eulerAngles.z;
        }
    }

    void Update() {
        if (isStuck) {
            return;
        }

        _velocity -= Gravity * Time.deltaTime;
        Vector3 dist = _velocity * Time.deltaTime;
        _transform.Translate(dist);

        if (ChildMesh != null) {
            // The pitch follows vertical speed relative to U: rising at 0.7 U pitches the mesh
            // about −63° from its stored angle, and falling at 0.7 U pitches it about +63°.
            float clampedYOverU = Mathf.Clamp(_velocity.y / U, -1.0f, 1.0f);
            ChildMesh.transform.rotation = Quaternion.Euler(_originalXRotation - clampedYOverU * 90, _originalYRotation, _originalZRotation);
        }
    }

    void OnTriggerEnter(Collider hit) {
        if (AllowSticking) {
            isStuck = true;
            // The arrow is parented to what it hit and its collider turned off before it is
            // recycled; this happens only when AllowSticking is set.
            _transform.parent = hit.gameObject.transform;
            gameObject.collider.enabled = false;
            TryRecycle();
        }
    }

    public GameObject ThePrefab { get; set; }


    internal void TryRecycle() {
        GameObjectPool.Singleton.RecycleGameObject(ThePrefab, gameObject);
        GameUtil.AssignChildParent(gameObject, RootManager.Singleton.TheArrowPool);
        VisualEffectManager.Singleton.EnableEffect(gameObject, false);
        // Deactivating last stops Update and trigger events until the pool reactivates the arrow.
        if (gameObject.activeSelf) {
            gameObject.SetActive(false);
        }
    }
}
