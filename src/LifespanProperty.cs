/*
 * Networked property holding a single float lifespan.
 */
using UnityEngine;

public class LifespanProperty : NetProperty
{
    public DataFloat mLifespan = new DataFloat(); // second

    public LifespanProperty()
        : base()
    {
        AddField(mLifespan);
    }
}
