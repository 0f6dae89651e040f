/*
 * Float field, sent as one value through uLink's generic stream calls.
 */
using UnityEngine;

public class DataFloat : DataFieldT<float>
{
}
