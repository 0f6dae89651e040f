/*
 * Networked health state: maximum health, current health and morale, all floats.
 */
using UnityEngine;

public class HealthProperty : NetProperty
{
    public DataFloat mMaxHealth = new DataFloat();
    public DataFloat mCurrentHealth = new DataFloat();
    public DataFloat mMorale = new DataFloat();

    public HealthProperty() : base()
    {
        AddField(mMaxHealth);
        AddField(mCurrentHealth);
        AddField(mMorale);
    }
}
