/*
 * Networked formation target: a short target formation id and a flag marking whether it is a melee
 * target.
 */
using UnityEngine;

public class FormationTargetProperty : NetProperty
{
    public DataShort mTargetFormationId = new DataShort();

    public DataBool mIsMeleeTarget = new DataBool();

    #region
    public FormationTargetProperty()
        : base()
    {
        AddField(mTargetFormationId);

        AddField(mIsMeleeTarget);
    }
    #endregion

}
