/*
 * Sets up a connection object. In Awake it fetches the network and property components, renames
 * the object by replacing everything from "@" onward with the uLink net ID, marks its
 * ConnectionSlot unreliable when the kept prefix contains "UnReliable", and registers the slot
 * with ConnectionPairSystem. RegisterArmy binds the local client's team, army and camera on the
 * owned connection, and SetChannel sets the slot's channel.
 */
using System;
using uLink;
using UnityEngine;
[RequireComponent(typeof(NetworkComponent))]
public class ConnectionPropertyConfigurator : UnityEngine.MonoBehaviour
{

    #region accessor

    public ServerSlot TheServerSlot { set; get; }

    public PropertyManager ThePropertyManager { set; get; }

    private NetworkComponent TheNetwork { get; set; }
    #endregion

    private void Awake()
    {
        TheNetwork = GetComponent(typeof(NetworkComponent)) as NetworkComponent;
        ThePropertyManager = GetComponent(typeof(PropertyManager)) as PropertyManager;
        RegisterPropertyEvent();
        ConnectionSlot tempSlot = GetComponent(typeof(ConnectionSlot)) as ConnectionSlot;


        // Expects the name to contain "@". Only the text before it survives the rename.
        int index = name.IndexOf("@");
        name = name.Substring(0, index) + TheNetwork.ULinkNetId;
        // Checked after the rename, so only the text before "@" is searched.
        if (name.IndexOf("UnReliable") >= 0)
        {
            tempSlot.TheChannelType = NetChannel.UnReliable;
            GameUtil.Log2Cyan("My channel " + tempSlot.TheChannelType);
        }

        ConnectionPairSystem.Singleton.RegisterToRoot(tempSlot);
    }

    // Use this for initialization
    void Start()
    {
    }

    //bind all the event call back to its property 
    #region event
    //netProperty event
    public void RegisterPropertyEvent()
    {

    }


    #endregion //netProperty event
    #region client init
    //Running on owner only


    internal void RegisterArmy(Army army, GameObject teamObject)
    {
        // Runs only on the connection this client owns. It makes it the client in control and
        // picks the camera by team net ID.
        if (TheNetwork.networkView.isOwner)
        {
            // Register Properties for client in control.
            ClientManager.Singleton.TheNetwork = TheNetwork;
            ClientManager.Singleton.TeamInControl = (teamObject.GetComponent(typeof(SpawnNexusPropertyConfigurator)) as SpawnNexusPropertyConfigurator).TheTeam;
            ClientManager.Singleton.ArmyInControl = army;

            army.TheConfig.CreatManaAgent();
            if (TopDownCamera.UseTopDown == true)
                ClientCameraUI.Singleton.SetTopDownCamera(ClientManager.Singleton.TeamInControl.TeamNetId);
            else
                ClientCameraUI.Singleton.SetThirdPersonCamera(ClientManager.Singleton.TeamInControl.TeamNetId);

            army.gameObject.name += TheNetwork.GetNetTag();
        }
    }

    internal void SetChannel(NetChannel netChannel)
    {
        if (netChannel == NetChannel.UnReliable)
        {
            // Only the unreliable channel changes state synchronization. Other channels leave the
            // network view as it is.
            TheNetwork.networkView.stateSynchronization = uLink.NetworkStateSynchronization.Unreliable;
        }
        ConnectionSlot tempSlot = GetComponent(typeof(ConnectionSlot)) as ConnectionSlot;
        tempSlot.TheChannelType = netChannel;
        GameUtil.Log3Green("ConnectObj " + netChannel + "" + TheNetwork.ULinkNetId);
    }
    #endregion //client init
}
