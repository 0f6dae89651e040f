/*
 * Networked attack stats as four floats: speed, damage, melee range and ranged range, registered
 * in that order.
 */
using UnityEngine;


public class AttackProperty : NetProperty
{
    public DataFloat mSpeed = new DataFloat();
    public DataFloat mDamage = new DataFloat();
    public DataFloat mMeleeRange = new DataFloat();
    public DataFloat mRangeRange = new DataFloat();

    public AttackProperty()
        : base()
    {
        AddField(mSpeed);
        AddField(mDamage);
        AddField(mMeleeRange);
        AddField(mRangeRange);
    }
}
