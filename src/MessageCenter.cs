/*
 * Holds the single display used for card descriptions and forwards client and server text to the
 * on-screen text renderer when one exists. OnSelectCard looks up a selected card's content and
 * passes it to that display. ConfigLabels switches the label camera on and the cloned UI root off.
 */
using UnityEngine;

public class MessageCenter
{
    /// <summary>
    /// While true, InfoDisplayUI is refused as the display, so DisplayLabelNGUI is kept whichever
    /// registers first.
    /// </summary>
    bool UseNGUI = true;

    private static readonly MessageCenter _instance = new MessageCenter();
    
    public IDisplayUI TheDisplayUI { get; private set; }

    public MessageCenter() 
    {
        // Every message raised through GameUtil.ClientMsgLog reaches Log from construction on.
        GameUtil.ClientMsgLog += Log;

    }


    public void SetDisplayUI(IDisplayUI ui)
    {
        if(UseNGUI && ui is InfoDisplayUI)
        {
            return;
        }
        TheDisplayUI = ui;
    }

    public static MessageCenter Singleton
    {
        get { return _instance; }
    }

    internal void Log(string p)
    {
        if (TextRenderer.Singleton != null)
        { TextRenderer.Singleton.PushMessage(p, 2.0f); }
    }

    internal void LogMsgFromServer(string msg)
    {
        if (TextRenderer.Singleton != null)
        {
            TextRenderer.Singleton.PushMessage(msg, 2.0f);
        }
    }

    internal void OnSelectCard(CardInstanceProperty sc)
    {
        if (TheDisplayUI == null)
        { return; }

        if (sc != null)
        {
            CardBase cb = CardObjectManager.Singleton.GetCardContent(sc.mCardId.Data);
            TheDisplayUI.ShowCardDescription(cb);
        }
    }

    internal void OnSelectFormation(Formation formation)
    {
    }

    internal void ConfigLabels()
    {
        // The immediate-mode window draws only once hooked to the GUI event, which happens here
        // when NGUI is off.
        if (!UseNGUI)
        {
            InfoDisplayUI tempUI = TheDisplayUI as InfoDisplayUI;
            if (tempUI != null) { GameUtil.OnGUIEvent += tempUI.UpdateUI; }
        }


        GameObject go = GameObject.Find("UI Root(Labels)");
        if (go != null)
        {
            Transform cameraTransform = go.transform.FindChild("Camera");
            GameObject Field = cameraTransform != null ? cameraTransform.gameObject : null;
            if (Field != null)
            {
                GameUtil.SetActive(Field, true);
            }
        }

        go = GameObject.Find("UI Root(Clone)");
        if (go != null)
        {
            GameUtil.SetActive(go, false);
        }
    }
}
