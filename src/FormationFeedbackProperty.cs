/*
 * Networked feedback code, an unsigned short, sent on the ENTITY_TO_MENU channel.
 */
using UnityEngine;


public class FormationFeedbackProperty : NetProperty
{
    public DataUShort mCode = new DataUShort();

    public FormationFeedbackProperty()
        : base()
    {
        AddField(mCode);

        TheChannel = NetChannel.ENTITY_TO_MENU;
    }

    internal void UpdateCode(ushort p)
    {
        // Overwrites rather than accumulates, then marks the block dirty.
        mCode.Data = p;
        SetDataBlockDirty2();
    }
}
