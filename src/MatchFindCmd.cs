/*
 * Carries an integer match ID and a list of member strings, under the MatchFound command ID.
 */
using UnityEngine;

public class MatchFindCmd : NetCmd
{
    public DataInt mMatchID = new DataInt();
    public DataStringList mMembers = new DataStringList();
    public MatchFindCmd()
    {
        AddField(mMatchID);
        AddField(mMembers);
        AssignCmdID(NetCmdEnum.MatchFound);
    }
}
