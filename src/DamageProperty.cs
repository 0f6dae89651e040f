/*
 * Networked tally of damage, critical damage and healing as shorts, sent on the ENTITY_TO_MENU
 * channel and accumulated while dirty.
 */
using UnityEngine;

public class DamageProperty : NetProperty
{
    public DataShort mDamage = new DataShort();
    public DataShort mCriticalDamage = new DataShort();
    public DataShort mHeal = new DataShort();

    public DamageProperty() : base()
    {
        AddField(mDamage);
        AddField(mCriticalDamage);
        AddField(mHeal);

        TheChannel = NetChannel.ENTITY_TO_MENU;
    }

    public void UpdateDamage(short damage, bool isCritical)
    {
        // Totals restart from zero only when the property is not already dirty, so hits between
        // sends add up; e.g. 10 normal, 5 critical and -3 yields 10, 5 and 3.
        if( !IsDirty() )
        {
            mDamage.Data = 0;
            mCriticalDamage.Data = 0;
            mHeal.Data = 0;
        }

        if( damage < 0 )
        {
            // Subtracting the negative damage adds its magnitude to the heal total.
            mHeal.Data = (short)(mHeal.Data - damage);
        }
        else if( isCritical )
        {
            mCriticalDamage.Data = (short)(mCriticalDamage.Data + damage);
        }
        else
        {
            mDamage.Data = (short)(mDamage.Data + damage);
        }

        // Marking dirty makes the next call keep adding instead of resetting.
        SetDataBlockDirty2();
    }
}
