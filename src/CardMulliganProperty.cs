/*
 * Networked maximum and current mulligan counts as bytes; CoolDownTime is local and not registered
 * as a field.
 */
using UnityEngine;

public class CardMulliganProperty : NetProperty
{
    public DataByte mMax = new DataByte();
    public DataByte mCurrent = new DataByte();

    public float CoolDownTime { get; set; }

    public CardMulliganProperty() : base()
    {
        AddField(mMax);
        AddField(mCurrent);
    }

} 
