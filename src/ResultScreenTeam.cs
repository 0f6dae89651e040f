/*
 * Fills one team's column of results. On Start, when results exist and a team is set, it fills the
 * first team-size rows from the matching static array and hides the rest. SpawnIcon places a copy
 * of an icon under TeamIconPosition. ResultScreen sets the team and the icon anchor in its Awake,
 * which runs before this Start.
 */
using UnityEngine;

public class ResultScreenTeam : MonoBehaviour
{

    public TeamBaseEnum team;
    public GameObject TeamIconPosition { get; set; }
    public ResultScreenPlayer[] playersList;


    // Use this for initialization
    void Start()
    {
        if (!ClientResultSheet.ShowResultInMenu)
        {
            // With no results, the component disables itself and leaves all rows as serialized.
            this.enabled = false;
            return;
        }

        if (team == TeamBaseEnum.None)
        {
            Debug.LogError("Team Index has not been set.");
            return;
        }

        // With size -1 after Reset (no result for the team) no row is filled and every row is hidden.
        int showSize = -1;

        if (team == TeamBaseEnum.Team1)
        {
            showSize = ClientResultSheet.team1_Size;
            Debug.LogError("Team1 showsize " + showSize);
            // playersList must have at least team1_Size rows.
            for (int i = 0; i < showSize; i ++)
            {
                // myTeam is the same for every row, because it depends only on the panel's team.
                bool myTeam = (team == ClientResultSheet.ThePlayerTeam);
                playersList[i].Initiate(ref ClientResultSheet.team1[i], myTeam);
            }
            // Example: a size of 2 with three rows fills rows 0 and 1 and hides row 2.
            for (int i = Mathf.Max(showSize, 0); i < playersList.Length; i ++)
            {
                playersList[i].Hide();
            }
        }
        else if (team == TeamBaseEnum.Team2)
        {
            showSize = ClientResultSheet.team2_Size;
            Debug.LogError("Team2 showsize " + showSize);
            for (int i = 0; i < showSize; i ++)
            {
                bool myTeam = (team == ClientResultSheet.ThePlayerTeam);
                playersList[i].Initiate(ref ClientResultSheet.team2[i], myTeam);
            }
            for (int i = Mathf.Max(showSize, 0); i < playersList.Length; i ++)
            {
                playersList[i].Hide();
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public ResultScreenPlayer GetPlayer(int index)
    {
        // Only indices 0 to 2 are accepted, and any other index returns null.
        if (index < 0 || index > 2)
            return null;
        return playersList[index];
    }

    internal void SpawnIcon(GameObject icon)
    {
        GameObject winGO = (GameObject)GameObject.Instantiate(icon);
        GameUtil.AssignChildParent(winGO, TeamIconPosition);
        // Once the icon is parented, zero local position and unit scale place it on the anchor at
        // its authored size.
        winGO.transform.localPosition = Vector3.zero;
        winGO.transform.localScale = Vector3.one;
    }

}
