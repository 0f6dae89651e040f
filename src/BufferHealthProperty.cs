/*
 * Networked property pairing a current value with a buff health amount, both floats.
 */
using UnityEngine;

public class BufferHealthProperty : NetProperty
{
    public DataFloat mCurrent = new DataFloat();
    public DataFloat mBuffHealth = new DataFloat();

    #region Constructor
    public BufferHealthProperty()
        : base()
    {
        AddField(mCurrent);
        AddField(mBuffHealth);
    }
    #endregion
}
