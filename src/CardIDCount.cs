using UnityEngine;

/// <summary>
/// A card id and how many copies of it. The text form "id:count" is how the database keeps it,
/// and the string constructor reads that form back.
/// </summary>
public class CardIDCount
{
    public byte cardId;
    public byte count;

    public CardIDCount(byte id, int num)
    {
        cardId = id;
        count = (byte)num;
    }

    public CardIDCount(string s)
    {
        string[] parts = s.Split(':');
        cardId = byte.Parse(parts[0]);
        count = byte.Parse(parts[1]);
    }

    public override string ToString()
    {
        return cardId + ":" + count;
    }
}
