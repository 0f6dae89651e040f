/*
 * Video player component whose Play and Pause return false without doing anything else, and whose
 * Stop, update, render and movie-event hooks have empty bodies. Start only creates the random
 * generator, and the play, stop and buffering events are not raised by this class.
 */
using System;

using UnityEngine;

/// <summary>
/// Main PS4 Movie Player Interface
/// </summary>
public class PS4VideoPlayback : MonoBehaviour
{
	#region i/f
    public event Action OnVideoPlay;
    public event Action OnVideoStop;
    public event Action OnVideoBuffering;

	[SerializeField]
	string videoPath;

	[SerializeField]
	UITexture texturePlane;

    GameObject videoPlane;

    System.Random rnd;
    int targetHeight = 1280;
    int targetWidth = 800;
    
    void Start()
    {
        rnd = new System.Random();
    }

    void Update()
    {
    }

    void OnMovieEvent(Int32 FMVevent)
    {
    }

    void OnPreRender()
    {
    }

    public bool Play()
    {
        bool tPlayInitSucceeded = false;

        return tPlayInitSucceeded;
    }

    public void Stop()
    {
    }

    public bool Pause()
    {
        bool tPauseSuccess = false;
        return tPauseSuccess;
    }
	#endregion // i/f
}
