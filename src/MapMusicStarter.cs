/*
 * On clients, starts the configured music and ambient sound when the scene starts, and stops them
 * when this object is destroyed. It also draws a debug overlay of the game status and capture
 * list.
 */
using UnityEngine;

public class MapMusicStarter : MonoBehaviour
{
    private const int guiVoffset = 100;

    public  bool playBGM;
    public  BGM  musicToStart;

    public  bool         playAmbient;
    public  AmbientSnd ambientToStart;

    void Start()
    {
        if (GameUtil.IsServer()) { return; }

        if (playBGM)
        {
            // No duration is passed, so the music starts at once on the current source.
            AudioManager.Singleton.PlayMusic(musicToStart);
        }
        if (playAmbient)
        {
            AudioManager.Singleton.PlayAmbient(ambientToStart);
        }
    }

    void OnDestroy()
    {
        if (GameUtil.IsServer()) { return; }

        // Music stops immediately because the duration is 0, while ambient sound fades over the
        // default length.
        AudioManager.Singleton.StopMusic();
        AudioManager.Singleton.StopAmbient();
    }

    void OnGUI()
    {
        GUILayout.BeginArea( new Rect(10f, guiVoffset + 3, 768f, 28) );
            GUILayout.Label( "GameStatus: " + GameUtil.TheGameStatus );
        GUILayout.EndArea();

        int capListSz = CaptureIconManager.Singleton.capList.Count;
        // The area is 28 pixels tall per capture entry.
        GUILayout.BeginArea( new Rect(10f, guiVoffset + 56, 768f, 28 * capListSz) );
        int idx = 0;
        foreach (var kvp in CaptureIconManager.Singleton.capList)
        {
            GUILayout.Label( "[" + idx++ + "] : " + kvp.Value.GetDebugString() );
        }
        GUILayout.EndArea();
    }
}
