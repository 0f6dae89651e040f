using UnityEngine;

/// <summary>
/// Starts empty rather than null, and a null value is sent as empty.
/// </summary>
public class DataString : DataFieldT<string>
{
    public DataString()
    {
        _data = string.Empty;
    }

    public override void Write(uLink.BitStream stream)
    {
        stream.Write<string>(_data == null ? string.Empty : _data);
    }
}
