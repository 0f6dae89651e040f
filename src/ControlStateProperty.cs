/*
 * Networked property holding a single byte, mStateMask.
 */
using UnityEngine;

public class ControlStateProperty : NetProperty
{
    public DataByte mStateMask = new DataByte();

    public ControlStateProperty()
        : base()
    {
        AddField(mStateMask);
    }
}
