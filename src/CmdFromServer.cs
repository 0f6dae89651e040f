/*
 * Routes incoming network commands to handlers by their numeric command id. Awake registers this
 * component as the command handler of the PropertyManager on the same object, so that component
 * must be present there. The formation handlers look the formation's game object up by network id
 * through NetEntitySystem and then act on its components: cancelling a movement indication,
 * warping living members, or playing morale shock effects. Ids not listed in the switch are
 * ignored.
 */
using UnityEngine;
using System.Collections.Generic;

public class CmdFromServer : MonoBehaviour , ICmdHandler
{
    public CmdFromServer()
    { }

    public void Awake()
    {
        PropertyManager TheProperyManager = GetComponent(typeof(PropertyManager)) as PropertyManager;
        // The as-cast result is used directly, so a PropertyManager is required on this object.
        TheProperyManager.TheCmdHandler = this;
    }

    public void OnReturnCodeCmd(ReturnCodeCmd nc)
    {
        ReturnCodeManager.Singleton.LogReturnCode(nc);
    }

    public void OnTeamHealthDeductionCmd(TeamHealthDeductionCmd nc)
    {
        TeamManager.Singleton.OnTeamHealthDeductionCmd(nc);
    }

    public void OnUnitCannotMoveTaskAbortCmd(UnitCannotMoveTaskAbortCmd nc)
    {
        ReturnCodeManager.Singleton.LogReturnCode(ReturnCodeEnum.Formation_CannotMove_TaskAbort);
        // A formation with no game object on this side is skipped without error.
        GameObject go = NetEntitySystem.Singleton.GetNetEntityGameObject(nc.mFormationID.Data);
        if (go != null)
        {
            ClientFormationControl cfc = go.GetComponent<ClientFormationControl>();
            // The object is expected to carry a ClientFormationControl; the result is used
            // unchecked.
            cfc.CancelMovementIndication();
        }
    }

    public void OnFormationTeleportCmd(FormationTeleportCmd nc)
    {
        GameObject go = NetEntitySystem.Singleton.GetNetEntityGameObject(nc.mFormationID.Data);
        if (go != null)
        {
            FormationPropertyConfigurator fpc = go.GetComponent<FormationPropertyConfigurator>();
            //for other client's version of the formation (which is the targeted formation!)
            if (fpc != null && !fpc.IsDead())
            {
                // Only living members are warped, each to the same position from the command.
                List<Member> memberList = fpc.TheFormationMemSpawner.MembersAlive;
                for (int k = 0; k < memberList.Count; k++)
                {
                    memberList[k].TheMemAI.WarpToPosition(nc.mPosition.Data);
                }
            }
        }
    }

    public void OnFormationMoraleShockCmd(FormationMoraleShockCmd nc)
    {
        GameObject go = NetEntitySystem.Singleton.GetNetEntityGameObject(nc.mFormationID.Data);
        if (go != null)
        {
            FormationPropertyConfigurator fpc = go.GetComponent<FormationPropertyConfigurator>();
            if (fpc != null)
            {
                fpc.TheFormation.PlayMoraleShockEffects();
            }
        }
    }

    public void HandleCmd(NetCmd nc)
    {
        // The id field alone picks the case; each as-cast gives null if the object's class does
        // not match that id.
        NetCmdEnum cmdTypeEnum = (NetCmdEnum)nc.CmdID.Data;

        switch (cmdTypeEnum)
        {
            case NetCmdEnum.ReturnCodeCmd: OnReturnCodeCmd(nc as ReturnCodeCmd); break;
            case NetCmdEnum.TeamHealthDeductionCmd: OnTeamHealthDeductionCmd(nc as TeamHealthDeductionCmd); break;
            case NetCmdEnum.UnitCannotMoveTaskAbortCmd: OnUnitCannotMoveTaskAbortCmd(nc as UnitCannotMoveTaskAbortCmd); break;
            case NetCmdEnum.FormationTeleportCmd: OnFormationTeleportCmd(nc as FormationTeleportCmd); break;
            case NetCmdEnum.FormationMoraleShockCmd: OnFormationMoraleShockCmd(nc as FormationMoraleShockCmd); break;
        }
    }

}
