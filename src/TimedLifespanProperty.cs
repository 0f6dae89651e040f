/*
 * Networked float lifespan paired with a toggle flag, with the lifespan registered first.
 */
using UnityEngine;



public class TimedLifespanProperty : NetProperty
{
    public DataFloat mLifespan = new DataFloat(); // second
    public DataBool mToggle = new DataBool();

    #region Constructor
    public TimedLifespanProperty()
        : base()
    {
        AddField(mLifespan);
        AddField(mToggle);
    }
    #endregion

}
