/*
 * Networked vision data: a float range plus a flag for true sight.
 */
using UnityEngine;

public class VisionProperty : NetProperty
{
    public DataFloat mVisionRange = new DataFloat();
    public DataBool mHasTrueSight = new DataBool();

    public VisionProperty() : base()
    {
        AddField(mVisionRange);
        AddField(mHasTrueSight);
    }
}
