/*
 * Networked mana: maximum, current, and amounts locked by skills and by units, all as shorts.
 */
using UnityEngine;



public class ManaProperty : NetProperty
{
    public DataShort mMaxMana = new DataShort();
    public DataShort mCurrentMana = new DataShort();
    public DataShort mSkillLockMana = new DataShort();
    public DataShort mUnitLockMana = new DataShort();

    public ManaProperty() : base()
    {
        AddField(mMaxMana);
        AddField(mCurrentMana);
        AddField(mSkillLockMana);
        AddField(mUnitLockMana);
    }
}
