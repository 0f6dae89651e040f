/*
 * Unsigned int field, sent as one value on the wire through DataFieldT.
 */
using UnityEngine;

public class DataUInt : DataFieldT<uint>
{
}
