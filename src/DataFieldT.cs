using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A field of one value type. Writing Data marks the owning block changed when the value differs.
/// </summary>
public class DataFieldT<T> : DataField
{
    protected T _data;

    public T Data
    {
        get { return _data; }
        set
        {
            bool changed = !EqualityComparer<T>.Default.Equals(_data, value);
            _data = value;
            if (changed)
            {
                MarkChanged();
            }
        }
    }

    public override void Write(uLink.BitStream stream)
    {
        stream.Write<T>(_data);
    }

    public override void Read(uLink.BitStream stream)
    {
        _data = stream.Read<T>();
    }

    public override string ToString()
    {
        return _data == null ? "null" : _data.ToString();
    }
}
