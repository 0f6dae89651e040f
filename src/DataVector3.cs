/*
 * Position field, e.g. the target mPosition that FormationTeleportCmd carries for the warp.
 */
using UnityEngine;

public class DataVector3 : DataFieldT<Vector3>
{
}
