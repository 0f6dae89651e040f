/*
 * Byte field; setting Data to a different value marks the owning block dirty.
 */
using UnityEngine;

public class DataByte : DataFieldT<byte>
{
}
