/*
 * Ushort field; NetCmd keeps its command id in one, written ahead of the fields.
 */
using UnityEngine;

public class DataUShort : DataFieldT<ushort>
{
}
