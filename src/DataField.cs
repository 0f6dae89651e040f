using UnityEngine;

/// <summary>
/// One value of a command or property. It belongs to the block it was added to, which it marks
/// changed when its value changes, and it writes and reads itself through a uLink BitStream.
/// </summary>
public abstract class DataField
{
    public DataBlock Owner { get; set; }

    public abstract void Write(uLink.BitStream stream);

    public abstract void Read(uLink.BitStream stream);

    protected void MarkChanged()
    {
        if (Owner != null)
        {
            Owner.SetDataBlockDirty2();
        }
    }
}
