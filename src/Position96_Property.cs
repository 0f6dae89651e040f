/*
 * Position level that keeps the full Vector3 unchanged, so it can encode any position.
 */
using UnityEngine;

public class Position96_Property : PositionLevelProperty
{
    public DataVector3 mPos = new DataVector3();
    public Position96_Property() : base()
    {
        // The channel and level tag are set before the field is added.
        TheChannel = NetChannel.ENTITY_TO_MENU;
        PositionLevelEnum = PositionStateEnum.Position96;

        AddField(mPos);
    }

    public override void Encode(Vector3 v)
    {
        mPos.Data = v;
    }

    public override Vector3 Decode()
    {
        return mPos.Data;
    }

    public override bool CanEncode(Vector3 v)
    {
        // Encoding loses nothing, so every vector is accepted.
        return true;
    }
}
