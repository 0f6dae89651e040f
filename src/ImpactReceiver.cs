/*
 * Moves an object by an accumulated impact vector that decays every frame, which gives a push-back
 * without physics simulation. AddImpact adds the normalised direction times force, divided by
 * Mass. Update translates the object by the impact while its length exceeds 0.2, and lerps the
 * impact toward zero. Ticking addImpact in the inspector fires a single knockback through
 * DebugImpact.
 */
using UnityEngine;

// impact on objects 
public class ImpactReceiver : MonoBehaviour {
	
	private Transform _transform;
	private Vector3 _impact = Vector3.zero;
    public float Mass = 1f;

    public bool addImpact = false;
    public Vector3 vec;
    public float force;

    // Use this for initialization
    void Awake () {
		_transform=transform;
	}

    void Start() {
        // Start replaces the inspector value of Mass with the Rigidbody's mass.
        Mass = rigidbody.mass;

    }

	public void Reset() {
		_impact = Vector3.zero;
	}

    // Update is called once per frame
    void Update () {
		if(_impact != Vector3.zero)
		{
            // Below a length of 0.2 the object stops moving, but the impact keeps decaying.
            if (_impact.sqrMagnitude > 0.2f * 0.2f) {
                _transform.Translate(_impact*Time.deltaTime);
            }
			// consumes the impact
			_impact = Vector3.Lerp(_impact,Vector3.zero,5*Time.deltaTime);
		}

        if (addImpact) {
            addImpact = false;
            DebugImpact ();
        }
	}

	public void AddImpact(Vector3 dir,float force) 
	{
        Debug.Log ("IMPACT ADDED");
		dir.Normalize();
		// A downward component is flipped so the impact never pushes into the ground. For example,
		// (1,-1,0) normalises to about (0.71,-0.71,0) and becomes (0.71,0.71,0).
		if (dir.y < 0)
			dir.y = -dir.y;
		// transforms impact into velocity (conversion not physic realism)
        _impact += dir * force / Mass;
        Debug.Log ("Impact: " + _impact);
    }

    public void DebugImpact() {
		(gameObject.GetComponent(typeof(MemberEngagementClient)) as MemberEngagementClient).TriggerKnockBack (vec, force);
    }
}
