/*
 * Drives the connection screen's alpha tween and message when joining a game succeeds or fails.
 * Awake registers the instance and subscribes to the lobby client's disconnect event, which
 * OnDestroy removes again; a lobby disconnect runs the failure path. That path stops the music,
 * shows a failure text, waits three seconds, reverses the visual root's TweenAlpha, waits for the
 * tween's finish through stopDelegate, runs the callback and reloads the Client scene.
 */
using UnityEngine;
using System.Collections;

public class ClientGameConnectionScreen : MonoBehaviour
{
    private static ClientGameConnectionScreen _instance;
    public GameObject visualObjectRoot;
    public UILabel text;

    private TweenAlpha visualTweener;
    private bool fading;
    private EventDelegate stopDelegate;

    /// <summary>
    /// Cached and reused as the per-frame wait, so the polling loops don't allocate a new object
    /// each frame.
    /// </summary>
    private WaitForEndOfFrame eof = new WaitForEndOfFrame(); 

    public static ClientGameConnectionScreen Singleton
    {
        get { return _instance; }
    }

    void Awake()
    {
        _instance = this;
        // Built once; when a tween finishes, its StopFading call ends the fading wait loops.
        stopDelegate = new EventDelegate(StopFading);
        LobbyClient.Singleton.OnLobbyDisconnected += DisconnectFromLobby;
    }

    void Start()
    {
        if (visualObjectRoot != null)
        {
            visualTweener = visualObjectRoot.GetComponent<TweenAlpha>();
        }
    }

    void Update()
    {
    }

    void OnDestroy()
    {
        LobbyClient.Singleton.OnLobbyDisconnected -= DisconnectFromLobby;
    }

    void DisconnectFromLobby(string msg)
    {
        ConnectionFailedFade();
    }

    public void ConnectionSuccessFade(Fader.FadeCallbackEvent finishCallback = null)
    {
        if (visualTweener != null)
        {
            visualTweener.PlayReverse();
        }
    }

    public void ConnectionFailedFade(Fader.FadeCallbackEvent finishCallback = null)
    {
        AudioManager.Singleton.StopMusic(0f);
        text.text = "Failed to connect to the game";

        StartCoroutine(ConnectionFailedFadeCoroutine(finishCallback));
    }

    private void StopFading()
    {
        fading = false;
    }

    IEnumerator ConnectionSuccessFadeCoroutine(Fader.FadeCallbackEvent finishCallback)
    {
        if (visualTweener != null)
        {
            visualTweener.enabled = true;
            visualTweener.PlayForward();
            visualTweener.onFinished.Add(stopDelegate);
        }
        fading = true;
        while (fading) yield return eof;
        fading = false;

        if (finishCallback != null)
            finishCallback();

        visualTweener.onFinished.Clear();
    }

    IEnumerator ConnectionFailedFadeCoroutine(Fader.FadeCallbackEvent finishCallback)
    {
        yield return new WaitForSeconds(3);
        if (visualTweener != null)
        {
            visualTweener.enabled = true;
            visualTweener.PlayReverse();
            visualTweener.onFinished.Add(stopDelegate);
        }
        // Without a tweener nothing would clear fading, so in that case the wait is skipped.
        fading = visualTweener != null;
        while (fading) yield return eof;

        if (finishCallback != null)
            finishCallback();

        if (visualTweener != null)
            visualTweener.onFinished.Clear();

        LoadingScreen.LoadScene(false, "Client", true);
    }

    internal void ShowWaiting(int count)
    {
        text.text ="Waiting for others players";
    }
}
