/*
 * Map marker for a capture point; it holds the capture time, cooldown, vision positions and group
 * settings for the spawned object.
 */
using UnityEngine;

public class CapturePointEntitySpawner : NetEntitySpawner
{
    public CapturePointEntitySpawner()
        : base()
    {
        TheNetType = NetEditorTypeEnum.CapturePoint;
    }

    public CapturePointType capturePointType;

    public int value;
    public Transform[] VisionPosition;
    public float CaptureTime = 20.0f;
    public float Cooldown = 150.0f;
    public float FirstAvailableTime;// 允许被占领的时间

    public bool DisplayCooldown = true;// 坐标显示倒数
    public int GroupID;
	
	void Awake()
	{
		// Set again here because Unity applies serialized inspector values after the constructor
		// runs.
		TheNetType = NetEditorTypeEnum.CapturePoint;
	}
}
