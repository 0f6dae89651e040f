/*
 * Command factory component. On Awake it installs itself on NetCmdManager.Singleton, and CreateCmd
 * turns a numeric command id into a new, empty command of the matching class. Each case pairs a
 * NetCmdEnum value with the class whose constructor assigns that id through AssignCmdID, as the
 * commands in this document do. Ids without a case are logged and give null.
 */
using UnityEngine;

public class NetCmdFactory : MonoBehaviour, ICmdFactory
{
    #region Implement ICmdFactory
    public void Awake()
    {
        // The manager holds this factory only after the component has awakened; a second instance
        // would replace the first.
        NetCmdManager.Singleton.AllCmdFactory = this;
    }

    public NetCmd CreateCmd(int cmdID)
    {
        // The int is cast without a range check; ids with no case below fall through to the error
        // path.
        NetCmdEnum e = (NetCmdEnum)cmdID;
        // Each case builds a new instance, so every caller gets its own object to fill or decode
        // into.
        switch (e)
        {
            case NetCmdEnum.AcknowledgeConnection:
                return new AcknowledgeConnection();
            // PositionCmd and FormationMoveToCmd each carry a short net id and a Vector3.
            case NetCmdEnum.PositionCmd:
                return new PositionCmd();
            case NetCmdEnum.FormationMoveToCmd:
                return new FormationMoveToCmd();
            case NetCmdEnum.FormationAttackFormationCmd:
                return new FormationAttackFormationCmd();
            case NetCmdEnum.SpawnFormationCmd:
                return new SpawnFormationCmd();
            case NetCmdEnum.PoseCmd:
                return new PoseCmd();
            case NetCmdEnum.FirstPersonMoveCmd:
                return new FirstPersonMoveCmd();
            case NetCmdEnum.AnimationCmd:
                return new AnimationCmd();
            case NetCmdEnum.AimPointCmd:
                return new AimPointCmd();
            case NetCmdEnum.DestDegreeYCmd:
                return new DestDegreeYCmd();
            // Several enum names say Item while the class says Card, e.g. ItemCmd builds CardsCmd
            // and ItemMulliganCmd builds CardMulliganCmd.
            case NetCmdEnum.ItemCmd:
                return new CardsCmd();
            case NetCmdEnum.TrophyResultCmd:
                return new TrophyResultCmd();
            case NetCmdEnum.TutorialSawCmd:
                return new TutorialSawCmd();
            case NetCmdEnum.ItemDefaultCmd:
                return new CardDefaultChoiceCmd();
            case NetCmdEnum.InventoryCmd:
                return new InventoryCmd();
            case NetCmdEnum.QueueNewGameCmd:
                return new QueueNewGameCmd();
            case NetCmdEnum.UnqueueNewGameCmd:
                return new UnqueueNewGameCmd();
            case NetCmdEnum.QuitQueueStatusCmd:
                return new QuitQueueStatusCmd();
            case NetCmdEnum.ConfirmGameCmd:
                return new ConfirmGameCmd();
            case NetCmdEnum.MatchFindCmd:
                return new MatchFindCmd();
            case NetCmdEnum.AssignSceneCmd:
                return new AssignSceneCmd();
            case NetCmdEnum.GatchaCmd:
                return new GatchaCmd();
            case NetCmdEnum.RequestGachaCmd:
                return new RequestGachaCmd();
            case NetCmdEnum.CurrencyUpdateCmd:
                return new CurrencyUpdateCmd();
            case NetCmdEnum.MenuFeedbackCmd:
                return new MenuFeedbackCmd();
            case NetCmdEnum.PutItemInHandCmd:
                return new PutCardInHandCmd();
            case NetCmdEnum.TargetingCmd:
                return new TargetingCmd();
            case NetCmdEnum.UseItemCmd:
                return new UseCardCmd();
            case NetCmdEnum.UseActiveItemCmd:
                return new UseActiveSkillCmd();
            case NetCmdEnum.ItemMulliganCmd:
                return new CardMulliganCmd();
            case NetCmdEnum.DebugDrawCardCmd:
                return new DebugDrawCardCmd();
            // The enum value ReturnCode maps to the ReturnCodeCmd class.
            case NetCmdEnum.ReturnCode:
                return new ReturnCodeCmd();
            case NetCmdEnum.TeamHealthDeductionCmd:
                return new TeamHealthDeductionCmd();
            case NetCmdEnum.ProfileCmd:
                return new ProfileCmd();
            case NetCmdEnum.CraftItemCmd:
                return new CraftCardCmd();
            case NetCmdEnum.AuthenticationCmd:
                return new AuthenticationCmd();
            case NetCmdEnum.LobbyAccVerifyCmd:
                return new LobbyAccVerifyCmd();
            case NetCmdEnum.GameSessionCmd:
                return new GameSessionCmd();
            case NetCmdEnum.GameSessionEndCmd:
                return new GameSessionEndCmd();
            case NetCmdEnum.ConnectServerCmd:
                return new ConnectServerCmd();
            case NetCmdEnum.ServerIDCmd:
                return new ServerIDCmd();
            case NetCmdEnum.UnitCannotMoveTaskAbortCmd:
                return new UnitCannotMoveTaskAbortCmd();
            case NetCmdEnum.FormationTeleportCmd:
                return new FormationTeleportCmd();
            case NetCmdEnum.FormationMoraleShockCmd:
                return new FormationMoraleShockCmd();
        }
        // Reached only for ids without a case; callers must handle the null return.
        Debug.LogError("Error, please fix me CreateCmd " + e);
        return null;
    }
    #endregion
}
