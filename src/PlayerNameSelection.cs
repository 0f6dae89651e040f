/*
 * Uses the child label's text as the player identity. On the first call only, it selects this
 * object and sets the text as both the lobby user name and password, or as the local player ID
 * when there is no LobbyClient.
 */
using UnityEngine;

public class PlayerNameSelection : MonoBehaviour {

    private UILabel nameLabel;

    void Start()
    {
        nameLabel = this.GetComponentInChildren<UILabel>();
    }

    public void SetPlayerInfo()
    {
        ConnectToLobby();
    }

    bool connected = false;

    public void ConnectToLobby()
    {
        if (connected)
            return;
        connected = true;

        UICamera.selectedObject = this.gameObject;
        if (LobbyClient.Singleton != null)
        {
            LobbyClient.Singleton.UserName = nameLabel.text;
            LobbyClient.Singleton.UserPassword = nameLabel.text;
        }
        else
            ClientGameState.playerID = nameLabel.text;
    }
}
