using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// An ordered list of fields, shared by commands and properties. The order of AddField calls is
/// the wire order, so both sides must add the same fields in the same order.
/// </summary>
public class DataBlock
{
    private List<DataField> _fields = new List<DataField>();
    private bool _dirty, _everDirty;

    protected void AddField(DataField field)
    {
        field.Owner = this;
        _fields.Add(field);
    }

    public bool IsDirty()
    {
        return _dirty;
    }

    /// <summary>
    /// Marks the block to be sent even when no field value changed.
    /// </summary>
    public void SetDataBlockDirty2()
    {
        _dirty = true;
        _everDirty = true;
    }

    /// <summary>
    /// Whether the block was ever marked changed: a client that joins later takes these values as news.
    /// </summary>
    public bool WasEverDirty()
    {
        return _everDirty;
    }

    public void ClearDirty()
    {
        _dirty = false;
    }

    public void WriteFields(uLink.BitStream stream)
    {
        for (int i = 0; i < _fields.Count; i++)
        {
            _fields[i].Write(stream);
        }
    }

    public void ReadFields(uLink.BitStream stream)
    {
        for (int i = 0; i < _fields.Count; i++)
        {
            _fields[i].Read(stream);
        }
    }

    public override string ToString()
    {
        string s = GetType().Name;
        for (int i = 0; i < _fields.Count; i++)
        {
            s += " " + _fields[i];
        }
        return s;
    }
}
