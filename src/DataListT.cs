using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A list field: Data is a ready list, sent as its count and then each item in order. Changing
/// the list's items does not mark the owner changed; assigning Data does.
/// </summary>
public class DataListT<T> : DataFieldT<List<T>>
{
    public DataListT()
    {
        _data = new List<T>();
    }

    public override void Write(uLink.BitStream stream)
    {
        int count = _data == null ? 0 : _data.Count;
        stream.Write<int>(count);
        for (int i = 0; i < count; i++)
        {
            WriteItem(stream, _data[i]);
        }
    }

    public override void Read(uLink.BitStream stream)
    {
        int count = stream.Read<int>();
        List<T> list = new List<T>(count);
        for (int i = 0; i < count; i++)
        {
            list.Add(ReadItem(stream));
        }
        _data = list;
    }

    protected virtual void WriteItem(uLink.BitStream stream, T item)
    {
        stream.Write<T>(item);
    }

    protected virtual T ReadItem(uLink.BitStream stream)
    {
        return stream.Read<T>();
    }

    public override string ToString()
    {
        return "[" + string.Join(", ", _data) + "]";
    }
}
