/*
 * Holds one tunable NavAgentRadius, 0.5 by default, with no behaviour of its own.
 */
using UnityEngine;

public class MemberMovementManager : MonoBehaviour {
	public float NavAgentRadius = 0.5f;
}
