/*
 * Command sending first-person movement input, two axis bytes and two camera shorts, each exposed
 * through a float accessor that applies its own scale.
 */
using UnityEngine;

public class FirstPersonMoveCmd : NetCmd
{
    public DataByte mHorizontalAxis = new DataByte();
    public DataByte mVerticalAxis = new DataByte();
    public DataShort mCameraVX = new DataShort();
    public DataShort mCameraVZ = new DataShort();

    #region
    public FirstPersonMoveCmd()
        : base()
    {
        AddField(mHorizontalAxis);
        AddField(mVerticalAxis);
        AddField(mCameraVX);
        AddField(mCameraVZ);
        AssignCmdID(NetCmdEnum.FirstPersonMoveCmd);
    }
    #endregion

    public float CameraVX
    {
        // Uses EncodeUtil's unit scale, so 0.5 is stored as 15000.
        get { return EncodeUtil.ShortToUnitFloat(mCameraVX.Data); }
        set { mCameraVX.Data = EncodeUtil.UnitFloatToShort(value); }
    }

    public float CameraVZ
    {
        get
        {
            // CameraVZ uses a scale of 500 instead, so 0.5 is stored as 250 and the short spans
            // roughly -65.5 to 65.5.
            float a = mCameraVZ.Data;
            return a / 500f;
        }
        set
        {
            float a = 500f * (value);
            mCameraVZ.Data = (short)a;
        }
    }

    public float HAxis
    {
        get
        {
            float a = mHorizontalAxis.Data;
            // Maps the stored byte back to -1..1: 0 reads as -1, 10 as 0, 20 as 1.
            return 0.1f * a - 1f;
        }
        set
        {
            // Shifts -1..1 to 0..20 and truncates, so 0.35 stores 13 and reads back as 0.3.
            float a = (value + 1f) * 10f;
            mHorizontalAxis.Data = (byte)a;
        }
    }

    public float VAxis
    {
        get
        {
            float a = mVerticalAxis.Data;
            return 0.1f * a - 1f;
        }
        set
        {
            // Same encoding as HAxis.
            float a = (value + 1f) * 10f;
            mVerticalAxis.Data = (byte)a;
        }
    }
}
