/*
 * Rotation field, written and read through uLink's generic stream calls.
 */
using UnityEngine;

public class DataQuaternion : DataFieldT<Quaternion>
{
}
