/*
 * Applies commands from one connection, choosing a handler by each command's numeric id in
 * HandleCmd. Awake registers this component with the PropertyManager on the same object and caches
 * the ConnectionPropertyConfigurator, whose server slot leads to the sender's army. Card commands
 * go to that army's card hand agent; formation commands resolve the formation by network id
 * through NetEntitySystem and pass the command to it. First-person movement input is stored in
 * fields that others read through the three properties.
 */
using UnityEngine;

public class InputReciever : MonoBehaviour, ICmdHandler
{
    /// <summary>
    /// Latest horizontal axis from a first-person move command; 0 until one arrives.
    /// </summary>
    private float _horizontalAmount = 0.0f; //input
    private float _verticalAmount = 0.0f;   //input
    /// <summary>
    /// Ground-plane camera direction, with Y always 0.
    /// </summary>
    private Vector3 _cameraVector; //input
    private ConnectionPropertyConfigurator _ConnectionPConfig;

    public InputReciever()
    { }

    /// <summary>
    /// Cleared whenever a first-person move arrives; nothing here sets it to true.
    /// </summary>
    public bool InputCmdDirty
    {
        get;
        set;
    }

    public void Awake()
    {
        PropertyManager TheProperyManager = GetComponent(typeof(PropertyManager)) as PropertyManager;
        TheProperyManager.TheCmdHandler = this;
        // Cached once; the spawn, card and skill handlers all reach TheServerSlot through it.
        _ConnectionPConfig = GetComponent(typeof(ConnectionPropertyConfigurator)) as ConnectionPropertyConfigurator;
    }

    public void HandleCmd(NetCmd nc)
    {
        // Ids not listed fall through and the command is ignored; the as-cast gives null when the
        // object's class does not match its id.
        NetCmdEnum cmdTypeEnum = (NetCmdEnum)nc.CmdID.Data;

        switch (cmdTypeEnum)
        {
            case NetCmdEnum.AcknowledgeConnection:
                OnAcknowledgeConnection(nc as AcknowledgeConnection);
                break;
            case NetCmdEnum.Position:
                OnPositionCmd(nc as PositionCmd);
                break;
            case NetCmdEnum.SpawnFormation:
                OnSpawnFormationCmd(nc as SpawnFormationCmd);
                break;
            case NetCmdEnum.FirstPersonMove:
                OnFirstPersonMoveCmd(nc as FirstPersonMoveCmd);
                break;
            case NetCmdEnum.PoseCmd:
                OnPoseCmd(nc as PoseCmd);
                break;
            case NetCmdEnum.UseCardCmd:
                OnUseCardCmd(nc as UseCardCmd);
                break;
            case NetCmdEnum.CardMulliganCmd:
                OnCardMulliganCmd(nc as CardMulliganCmd);
                break;
            case NetCmdEnum.PutCardInHandCmd:
                OnPutCardInHandCmd(nc as PutCardInHandCmd);
                break;
            case NetCmdEnum.FormationMoveToCmd:
                OnFormationMoveToCmd(nc as FormationMoveToCmd);
                break;
            case NetCmdEnum.FormationAttackFormationCmd:
                OnFormationAttackFormationCmd(nc as FormationAttackFormationCmd);
                break;
            case NetCmdEnum.UseActiveSkillCmd:
                OnUseActiveSkillCmd(nc as UseActiveSkillCmd);
                break;
            case NetCmdEnum.DestDegreeYCmd:
                OnDestDegreeYCmd(nc as DestDegreeYCmd);
                break;
                
            case NetCmdEnum.DebugDrawCardCmd:
                OnDebugDrawCardCmd(nc as DebugDrawCardCmd);
                break;
        }
    }

    public float HorizontalAmt
    {
        get
        {
            return _horizontalAmount;
        }
    }

    public float VerticalAmt
    {
        get
        {
            return _verticalAmount;
        }
    }

    public Vector3 CamVector
    {
        get
        {
            return _cameraVector;
        }
    }

    public void OnAcknowledgeConnection(AcknowledgeConnection p)
    {
        ConnectionSlot cs = GetComponent(typeof(ConnectionSlot)) as ConnectionSlot;
        // Requires a ConnectionSlot on this object; the cast result is used directly.
        cs.AcknowledgeByClient = true;
    }

    public void OnPositionCmd(PositionCmd p)
    {
        int nid = p.mNetid.Data;
        // The id must name an existing entity, since the returned object is used directly.
        GameObject go = NetEntitySystem.Singleton.GetNetEntityGameObject(nid);
        go.transform.position = p.mPos.Data;
    }

    public void OnSpawnFormationCmd(SpawnFormationCmd p)
    {
        UnityEngine.Debug.Log("receive request to spawn formation " + p.mArmyId.Data);
        ServerSlot ss = _ConnectionPConfig.TheServerSlot;
        ss.CreateFormationByCmd(p);
        UnityEngine.Debug.Log("process request to spawn formation " + p.mArmyId.Data);
    }

    public void OnPoseCmd(PoseCmd p)
    {
    }

    public void OnFirstPersonMoveCmd(FirstPersonMoveCmd ucp)
    {
        _horizontalAmount = ucp.HAxis;
        _verticalAmount = ucp.VAxis;
        // Built from X and Z only and not normalized, e.g. CameraVX 0.6 and CameraVZ 0.8 give
        // (0.6, 0, 0.8).
        _cameraVector = new Vector3(ucp.CameraVX, 0.0f, ucp.CameraVZ);
        InputCmdDirty = false;
    }

    public void OnDestDegreeYCmd(DestDegreeYCmd p)
    {
        int nid = p.mNetid.Data;
        NetObjectInfo noi = NetEntitySystem.Singleton.GetNetEntityInfo(nid);
        // The entity's configurator must be a formation's; otherwise the as-cast gives null.
        FormationPropertyConfigurator fpc = noi.TheConfigurator as FormationPropertyConfigurator;
        fpc.TheFormation.OnDestDegreeYCmd(p);
    }

    void ChangePlayerUnit()
    {
    }




    void ToggleFormationControlMode()
    {
    }


    public void OnUseCardCmd(UseCardCmd cmd)
    {
        ServerSlot ss = _ConnectionPConfig.TheServerSlot;
        // The slot is stored on the command so code further down can reach the sending player's
        // slot.
        cmd.TheServerSlot = ss;

        ArmyPropertyConfigurator apc = ss.ArmyPConfig;
        apc.TheCardHandAgent.OnUseCardCmd( cmd );
        
    }

    public void OnCardMulliganCmd(CardMulliganCmd cmd)
    {
        ServerSlot ss = _ConnectionPConfig.TheServerSlot;
        ArmyPropertyConfigurator apc = ss.ArmyPConfig;
        apc.TheCardHandAgent.OnCardMulliganCmd(cmd);
    }

    public void OnPutCardInHandCmd(PutCardInHandCmd cmd)
    {
        ServerSlot ss = _ConnectionPConfig.TheServerSlot;
        ArmyPropertyConfigurator apc = ss.ArmyPConfig;
        apc.TheCardHandAgent.OnPutCardInHandCmd(cmd);
    }

    public void OnDebugDrawCardCmd(DebugDrawCardCmd cmd)
    {
        ServerSlot ss = _ConnectionPConfig.TheServerSlot;
        ArmyPropertyConfigurator apc = ss.ArmyPConfig;
        apc.TheCardHandAgent.OnDebugDrawCardCmd(cmd);
    }
    
    //break-free: properly processes FormationMoveToCmd for other players
    public void OnFormationMoveToCmd(FormationMoveToCmd p)
    {
        int nid = p.mNetid.Data;
        NetObjectInfo noi = NetEntitySystem.Singleton.GetNetEntityInfo(nid);
        FormationPropertyConfigurator fpc = noi.TheConfigurator as FormationPropertyConfigurator;
        // This only resolves the formation; the formation applies the move itself.
        fpc.TheFormation.OnFormationMoveToCmd(p);
    }

    public void OnFormationAttackFormationCmd(FormationAttackFormationCmd p)
    {
        int nid = p.mNetid.Data;
        NetObjectInfo noi = NetEntitySystem.Singleton.GetNetEntityInfo(nid);
        FormationPropertyConfigurator fpc = noi.TheConfigurator as FormationPropertyConfigurator;
        fpc.TheFormation.OnFormationAttackFormationCmd(p);
    }

    public void OnUseActiveSkillCmd(UseActiveSkillCmd cmd)
    {
        Debug.Log("Skill command received");
        // Attached before the lookup so the formation's skill handler can reach the sender's slot.
        cmd.TheServerSlot = _ConnectionPConfig.TheServerSlot;

        int nid = cmd.mFormationNetId.Data;
        // The target id is only logged here; the formation reads it from the command.
        int idTarget = cmd.mTarget.Data;
        Debug.Log("ID: " + idTarget);
        NetObjectInfo noi = NetEntitySystem.Singleton.GetNetEntityInfo(nid);
        FormationPropertyConfigurator fpc = noi.TheConfigurator as FormationPropertyConfigurator;
        fpc.TheFormation.OnUseActiveSkillCmd(cmd);
    }
}
