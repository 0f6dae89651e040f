/*
 * Networked property with a single byte-sized animation speed field.
 */
using UnityEngine;



public class AnimateSpeedProperty : NetProperty
{
    public DataByte mSpeed = new DataByte();

    public AnimateSpeedProperty()
        : base()
    {
        AddField(mSpeed);
    }
}
