/*
 * Networked objective point state: a short type, an active flag, float cooldown timer and
 * cooldown, the last capturing team as a short, a display-cooldown flag and a byte group id,
 * registered in that order.
 */
using UnityEngine;



public class ObjectivePointProperty : NetProperty
{
    public DataShort mObjectivePointType = new DataShort();
    public DataBool mObjectiveActive = new DataBool();
    public DataFloat mCooldownTimer = new DataFloat();
    public DataShort mLastCapturedTeam = new DataShort();
    public DataFloat mCooldown = new DataFloat();
    public DataBool mDisplayCooldown = new DataBool();
    public DataByte mGroupID = new DataByte();

    public ObjectivePointProperty() : base()
    {
        AddField(mObjectivePointType);
        AddField(mObjectiveActive);
        AddField(mCooldownTimer);
        AddField(mLastCapturedTeam);
        AddField(mCooldown);
        AddField(mDisplayCooldown);
        AddField(mGroupID);
    }
}
