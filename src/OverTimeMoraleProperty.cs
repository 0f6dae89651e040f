/*
 * Networked over-time morale amount, packed into a single byte.
 */
using UnityEngine;

public class OverTimeMoraleProperty : NetProperty
{
    public DataByte mMorale = new DataByte();

    public OverTimeMoraleProperty() : base()
    {
        AddField(mMorale);
    }
}
