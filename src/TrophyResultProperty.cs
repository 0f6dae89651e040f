/*
 * Networked trophy results in exactly four unsigned short slots, registered in order from mTrophy1
 * to mTrophy4.
 */
using UnityEngine;

public class TrophyResultProperty : NetProperty
{
    public DataUShort mTrophy1 = new DataUShort();
    public DataUShort mTrophy2 = new DataUShort();
    public DataUShort mTrophy3 = new DataUShort();
    public DataUShort mTrophy4 = new DataUShort();

    public TrophyResultProperty() : base()
    {
        AddField(mTrophy1);
        AddField(mTrophy2);
        AddField(mTrophy3);
        AddField(mTrophy4);
    }
}
