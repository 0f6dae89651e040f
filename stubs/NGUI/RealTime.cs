// Stand-in for NGUI's RealTime: time that runs on while the game's time scale is changed, counted by the frame loop.
using UnityEngine;

public static class RealTime
{
    static float s_Time;

    static RealTime() { Engine.FrameStart += () => s_Time += Time.unscaledDeltaTime; }

    public static float time { get { return s_Time; } }
    public static float deltaTime { get { return Time.unscaledDeltaTime; } }
}
