/*
 * Networked property holding a single float move speed.
 */
using UnityEngine;



public class MoveSpeedProperty : NetProperty
{
    public DataFloat mSpeed = new DataFloat();

    public MoveSpeedProperty()
        : base()
    {
        AddField(mSpeed);
    }
}
