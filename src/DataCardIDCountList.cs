using UnityEngine;

/// <summary>
/// Each entry goes on the wire as its card id byte and then its count byte.
/// </summary>
public class DataCardIDCountList : DataListT<CardIDCount>
{
    protected override void WriteItem(uLink.BitStream stream, CardIDCount item)
    {
        stream.Write<byte>(item.cardId);
        stream.Write<byte>(item.count);
    }

    protected override CardIDCount ReadItem(uLink.BitStream stream)
    {
        byte id = stream.Read<byte>();
        byte count = stream.Read<byte>();
        return new CardIDCount(id, count);
    }
}
