/// <summary>
/// Carries one scene ID byte under the AssignScene command ID.
/// </summary>
public class AssignSceneCmd : NetCmd
{
    public DataByte mSceneID = new DataByte();
    public AssignSceneCmd()
    {
        AddField(mSceneID);
        AssignCmdID(NetCmdEnum.AssignScene);
    }
}
