/*
 * Networked over-time health amount, packed into a single byte.
 */
using UnityEngine;

public class OverTimeHealthProperty : NetProperty
{
    public DataByte mHealth = new DataByte();

    public OverTimeHealthProperty() : base()
    {
        AddField(mHealth);
    }
}
