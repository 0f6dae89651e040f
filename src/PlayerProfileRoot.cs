/*
 * A singleton panel showing the player's name, gold and ticket counts from a ProfileCmd. It
 * refreshes on login success, at Start when already logged in, and whenever ProfileUpdateCallback
 * is called.
 */
using UnityEngine;

public class PlayerProfileRoot : MonoBehaviour {

    private static PlayerProfileRoot _inst;

    ProfileCmd _profileCmd;

    [SerializeField]
    private UILabel playerName;
    [SerializeField]
    private UILabel goldCount;
    [SerializeField]
    private UILabel ticketCount;



    public static PlayerProfileRoot Singleton { get { return _inst; } }

    void Awake()
    {
        _inst = this;

        // The handler is removed from the static event when this object is destroyed.
        LoginMenu.OnLoginSuccess += HandleLoginSuccess;
    }

    private void HandleLoginSuccess()
    {
        ProfileUpdateCallback(LobbyPlayerAgent.Singleton.TheProfileCmd);
    }

    void OnDestroy()
    {
        LoginMenu.OnLoginSuccess -= HandleLoginSuccess;
    }

    void Start()
    {
        if(ClientGameState.loggedIn)
        {
            ProfileUpdateCallback(LobbyPlayerAgent.Singleton.TheProfileCmd);
        }
    }

    public void ProfileUpdateCallback(ProfileCmd cmd)
    {
        _profileCmd = cmd;
        // A null command is still stored, but the labels keep their old text.
        if (cmd == null)
            return;

        playerName.text = _profileCmd.ClientID.Data;
        goldCount.text = _profileCmd.Money.Data.ToString();
        ticketCount.text = _profileCmd.Ticket.Data.ToString();
    }


}
