/*
 * Byte list, sent as an int count and then each byte in order.
 */
using UnityEngine;

public class DataByteList : DataListT<byte>
{
}
