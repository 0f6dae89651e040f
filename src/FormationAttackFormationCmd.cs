/*
 * Command carrying two short ids, the acting formation's net id and a target formation id, tagged
 * with the FormationAttackFormationCmd id.
 */
using UnityEngine;

public class FormationAttackFormationCmd : NetCmd
{
    public DataShort mNetid = new DataShort();
    public DataShort mTargetFormationId = new DataShort();

    #region
    public FormationAttackFormationCmd()
        : base()
    {
        AddField(mNetid);
        AddField(mTargetFormationId);
        AssignCmdID(NetCmdEnum.FormationAttackFormationCmd);
    }
    #endregion
}
