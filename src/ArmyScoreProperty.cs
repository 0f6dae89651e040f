/*
 * Networked per-army score: kill, death and per-kind card-use counts as shorts, and capture score
 * as int, plus local trophy bookkeeping.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class ArmyScoreProperty : NetProperty
{
    public DataShort mKillCount = new DataShort();
    public DataShort mDeathCount = new DataShort();
    public DataInt mCaptureScore = new DataInt();
    public DataShort mCardUsed_Spell = new DataShort();
    public DataShort mCardUsed_Unit = new DataShort();
    public DataShort mCardUsed_Building = new DataShort();

    public ArmyScoreProperty() : base()
    {
        AddField(mKillCount);
        AddField(mDeathCount);
        AddField(mCaptureScore);
        AddField(mCardUsed_Spell);
        AddField(mCardUsed_Unit);
        AddField(mCardUsed_Building);
    }

    /// <summary>
    /// These auto-properties are never passed to AddField, so they stay outside the registered
    /// fields.
    /// </summary>
    public bool SaveToDB { get; set; }

    public TrophyGameData TheTrophyData { get; set; }

    public int GetTotalCardUsed()
    {
        // Each short is widened to int before adding, so the total can exceed the short range
        // without wrapping, e.g. 20000 + 20000 + 1 gives 40001.
        return (int)mCardUsed_Spell.Data + (int)mCardUsed_Unit.Data + (int)mCardUsed_Building.Data;
    }

    public List<UInt16> TheTrophyResult { get; set; }
}
