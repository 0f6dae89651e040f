/*
 * Defines networked position properties at several precisions, plus the agent that splits one
 * position across them. Each PositionLevelProperty subclass packs a Vector3 into fewer bits, and
 * CanEncode reports the range it can hold. PositionPropertyAgent links the levels found on a
 * PropertyManager into a chain. The base level holds the absolute position; each level above holds
 * the residual the levels below could not express. Reading the position back sums every level's
 * decoded value. Small single-field properties for facing and supply sit beside them.
 */
using UnityEngine;
using System.Collections.Generic;

public class Position48_Property : PositionLevelProperty
{
    /// <summary>
    /// Per-axis limit for this level; CanEncode rejects larger components, and the same value is
    /// passed as the range to the short conversions.
    /// </summary>
    private const float FloatRangeByShort = 3000f;
    public DataShort mDx = new DataShort();
    public DataShort mDy = new DataShort();
    public DataShort mDz = new DataShort();

    public Position48_Property():base()
    {
        // Sent on the unreliable channel, so a lost packet is replaced by the next update rather
        // than resent.
        TheChannel = NetChannel.Unreliable;
        PositionLevelEnum = PositionStateEnum.Position48;

        AddField(mDx);
        AddField(mDy);
        AddField(mDz);
    }

    public override bool CanEncode(Vector3 v)
    {
        if (v.x > FloatRangeByShort || v.x < -FloatRangeByShort)
        {
            return false;
        }
        if (v.y > FloatRangeByShort || v.y < -FloatRangeByShort)
        {
            return false;
        }
        if (v.z > FloatRangeByShort || v.z < -FloatRangeByShort)
        {
            return false;
        }

        return true;
    }

    public override void Encode(Vector3 delta)
    {
        mDx.Data = EncodeUtil.FloatToShort(delta.x, FloatRangeByShort);
        mDy.Data = EncodeUtil.FloatToShort(delta.y, FloatRangeByShort);
        mDz.Data = EncodeUtil.FloatToShort(delta.z, FloatRangeByShort);

    }

    public override Vector3 Decode()
    {
        return new Vector3()
        {
            x = EncodeUtil.ShortToFloat(mDx.Data, FloatRangeByShort),
            y = EncodeUtil.ShortToFloat(mDy.Data, FloatRangeByShort),
            z = EncodeUtil.ShortToFloat(mDz.Data, FloatRangeByShort)
        };
    }

}

public class Position32_Property : PositionLevelProperty
{
    public DataUInt mCompress = new DataUInt();

    public Position32_Property() : base()
    {
        AddField(mCompress);
        PositionLevelEnum = PositionStateEnum.Position32;
    }

    public override void Encode(Vector3 v)
    {
        uint EncX = EncodeFloat(v.x, 11);
        uint EncY = EncodeFloat(v.y, 10);
        uint EncZ = EncodeFloat(v.z, 11);
        // Bit layout: x in bits 21–31, y in bits 11–20, z in bits 0–10.
        uint res = (EncX << 21) + (EncY << 11) + (EncZ);
        mCompress.Data = res;
    }

    public override Vector3 Decode()
    {
        uint res = mCompress.Data;
        // Splits the word back into the three fields by shifting off the high part and subtracting
        // it. Example: 0x00200801 gives msb 1, mbb 1, lsb 1, which decode to -0.0 on each axis.
        uint msb = res >> 21;
        res = res - (msb << 21);
        uint mbb = res >> 11;
        res = res - (mbb << 11);
        uint lsb = res;
        float x = DecodeToFloat(msb);
        float y = DecodeToFloat(mbb);
        float z = DecodeToFloat(lsb);
        return new Vector3(x, y, z);
    }

    // use 11bit , the precise is 0.1
    private uint EncodeFloat(float f, int num)
    {
        // Keeps one decimal by scaling by 10 and truncating toward zero, then stores the magnitude
        // in the upper bits and the sign in bit 0 (1 for negative). Example: -2.37 → 23.7 → 23 →
        // 46 → 47.
        float res = f * 10;
        bool isNeg = true;
        if (res < 0)
        {
            isNeg = false;
            res = -res;
        }
        uint u_res = (uint)res;
        u_res = u_res << 1;
        if (!isNeg)
        {
            u_res = u_res + 1;
        }
        return u_res;
    }

    private float DecodeToFloat(uint v)
    {
        bool isPos = true;
        // Bit 0 set means negative. Example: 47 → magnitude 23 → 2.3 → -2.3.
        if ((v & 0x1) == 0x1)
        {
            isPos = false;
        }
        v = v >> 1;
        float f = (float)v * 0.1f;
        if (!isPos)
        {
            f = -f;
        }
        return f;
    }

    public override bool CanEncode(Vector3 v)
    {
        // Bounds follow the field widths: 11 bits leave 10 for the magnitude, at most 1023 tenths
        // (about 102.3), and y's 10 bits allow 511 tenths (about 51.1).
        if (v.x > 102 || v.x < -102)
        {
            return false;
        }
        if (v.y > 51 || v.y < -51)
        {
            return false;
        }
        if (v.z > 102 || v.z < -102)
        {
            return false;
        }
        return true;
    }

}

public class Position24_Property : PositionLevelProperty
{
    public DataByte mDx = new DataByte();
    public DataByte mDy = new DataByte();
    public DataByte mDz = new DataByte();

    public Position24_Property() : base()
    {
        AddField(mDx);
        AddField(mDy);
        AddField(mDz);
        PositionLevelEnum = PositionStateEnum.Position24;
    }

    public override void Encode(Vector3 delta)
    {
        mDx.Data = EncodeUtil.FloatToByte(delta.x);
        mDy.Data = EncodeUtil.FloatToByte(delta.y);
        mDz.Data = EncodeUtil.FloatToByte(delta.z);
    }

    public override Vector3 Decode()
    {
        return new Vector3()
        {
            x = EncodeUtil.ByteToFloat(mDx.Data),
            y = EncodeUtil.ByteToFloat(mDy.Data),
            z = EncodeUtil.ByteToFloat(mDz.Data)
        };
    }

    public override bool CanEncode(Vector3 v)
    {
        // The limit is EncodeUtil.FloatRangeByByte, the same range the byte conversions use,
        // applied to each axis.
        if (v.x > EncodeUtil.FloatRangeByByte || v.x < -EncodeUtil.FloatRangeByByte)
        {
            return false;
        }
        if (v.y > EncodeUtil.FloatRangeByByte || v.y < -EncodeUtil.FloatRangeByByte)
        {
            return false;
        }
        if (v.z > EncodeUtil.FloatRangeByByte || v.z < -EncodeUtil.FloatRangeByByte)
        {
            return false;
        }
        return true;
    }

}




public class Position16_Property : PositionLevelProperty
{
    public DataUShort mCompress = new DataUShort();
    public Position16_Property() : base()
    {
        AddField(mCompress);
        PositionLevelEnum = PositionStateEnum.Position16;
    }

    public override bool CanEncode(Vector3 v)
    {
        // Six bits for x and z leave at most 31 tenths (3.1), and four bits for y leave 7 tenths
        // (0.7).
        if (v.x > 3.1 || v.x < -3.1)
        {
            return false;
        }
        if (v.y > 0.7 || v.y < -0.7)
        {
            return false;
        } 
        if (v.z > 3.1 || v.z < -3.1) 
        {
            return false;
        }
        return true;
    }
    public override void Encode(Vector3 v)
    {
        int EncX = EncodeFloat(v.x);
        int EncY = EncodeFloat(v.y);
        int EncZ = EncodeFloat(v.z);
        // Bit layout: x in bits 10–15, y in bits 6–9, z in bits 0–5, filling all 16 bits.
        int res = (EncX << 10) + (EncY << 6) + EncZ;
        mCompress.Data = (ushort)res;
    }

    public override Vector3 Decode()
    {
        int res = mCompress.Data;
        int msb = res >> 10;
        res = res - (msb << 10);
        int mbb = res >> 6;
        res = res - (mbb << 6);
        int lsb = res;

        float x = DecodeToFloat(msb);
        float y = DecodeToFloat(mbb);
        float z = DecodeToFloat(lsb);
        return new Vector3(x, y, z);
    }

    // abs ignore the last bit ( times 10 -> then to int)
    private int EncodeFloat(float f)
    {
        // Same scheme as the 32-bit level: tenths truncated toward zero, with the sign in bit 0.
        float res = f * 10;
        bool isNeg = true;
        if (res < 0)
        {
            isNeg = false;
            res = -res;
        }
        int u_res = (int)res;
        u_res = u_res << 1;
        if (!isNeg)
        {
            u_res = u_res + 1;
        }
        return u_res;
    }

    private float DecodeToFloat(int v)
    {
        bool isPos = true;
        if ((v & 0x1) == 0x1)
        {
            isPos = false;
        }
        v = v >> 1;
        float f = (float)v * 0.1f;
        if (!isPos)
        {
            f = -f;
        }
        return f;
    }
}

public class Position8_Property : PositionLevelProperty
{
    public DataByte mCompress = new DataByte();
    public Position8_Property() : base()
    {
        AddField(mCompress);
        PositionLevelEnum = PositionStateEnum.Position8;
    }

    public override bool CanEncode(Vector3 v)
    {
        if (v.x > 0.7 || v.x < -0.7)
        {
            return false;
        }
        // y is not transmitted at all; only vectors with |y| ≤ 0.1 are accepted, and Decode
        // returns y as 0.
        if (v.y > 0.1 || v.y < -0.1)
        {
            return false;
        }
        if (v.z > 0.7 || v.z < -0.7)
        {
            return false;
        }
        return true;
    }

	public override void Encode(Vector3 v)
    {
        int EncX = EncodeFloat(v.x);
        int EncZ = EncodeFloat(v.z);
        // x goes in the high nibble and z in the low nibble; 4 bits allow magnitudes up to 7
        // tenths (0.7).
        int res = (EncX << 4) + EncZ;
        mCompress.Data = (byte)(res);
    }

    public override Vector3 Decode()
    {
        int res = mCompress.Data;
        int msb = res >> 4;
        int mbb = res - ( msb << 4 );

        float x = DecodeToFloat(msb);
        float y = 0f;
        float z = DecodeToFloat(mbb);
        return new Vector3(x, y, z);
    }

    // abs ignore the last bit ( times 10 -> then to int)
    private int EncodeFloat(float f)
    {
        float res = f * 10;
        bool isNeg = true;
        if (res < 0)
        {
            isNeg = false;
            res = -res;
        }
        int u_res = (int)res;
        u_res = u_res << 1;
        if (!isNeg)
        {
            u_res = u_res + 1;
        }
        return u_res;
    }

    private float DecodeToFloat(int v)
    {
        bool isPos = true;
        if ((v & 0x1) == 0x1)
        {
            isPos = false;
        } 
        v = v >> 1;
        float f = (float)v * 0.1f;
        if (!isPos)
        {
            f = -f;
        }
        return f; 
    }
}

public class DegreeYProperty : NetProperty
{
    /// <summary>
    /// Facing around Y packed into one byte, sent unreliably like the positions.
    /// </summary>
    public DataByte mDegree = new DataByte();

    public DegreeYProperty():base()
    {
        AddField(mDegree);

        TheChannel = NetChannel.Unreliable;
    }
}

public class DestDegreeYProperty : NetProperty
{
    public DataByte mDegree = new DataByte();

    public DestDegreeYProperty()
        : base()
    {
        AddField(mDegree);

        TheChannel = NetChannel.Unreliable;
    }
}


public class SupplyProperty : NetProperty
{
    public DataByte mSupply = new DataByte();

    public SupplyProperty():base()
    {
        AddField(mSupply);

        // Unlike the position and facing properties, supply is sent on the reliable channel.
        TheChannel = NetChannel.Reliable;
    }
}


[System.Serializable]
public class PositionPropertyAgent
{
    private PropertyManager _pm;
    private PositionLevelProperty _baseLevel = null;
    private PositionLevelProperty _topLevel = null;
    public Vector3 P96;
    public Vector3 P48;
    public Vector3 P32;
    public Vector3 P24;
    public Vector3 P16;
    public Vector3 P8;
    /// <summary>
    /// Ordered from the base (index 0) to the top level. The constructor fills it only from
    /// Position96_Property and Position48_Property, in that order.
    /// </summary>
    public List<PositionLevelProperty> PLevels = new List<PositionLevelProperty>();
    /// <summary>
    /// The level most recently written or received. WritePositionProperty uses it to limit how far
    /// up the chain the next write may go.
    /// </summary>
    private PositionStateEnum ThePositionEnum;

    public int LastUpdateFrame;

    public PositionPropertyAgent(PropertyManager pm)
    {
        _pm = pm;
        Position96_Property p96 = _pm.GetProperty(typeof(Position96_Property)) as Position96_Property;
        Position48_Property p48 = _pm.GetProperty(typeof(Position48_Property)) as Position48_Property;
        if (p96 != null) PLevels.Add(p96);
        if (p48 != null) PLevels.Add(p48);
        // Takes the first and last entries as the ends of the chain; a single level is both base
        // and top.
        _baseLevel = PLevels[0];
        _topLevel = PLevels[ PLevels.Count - 1];

        // Links each level to the next one up, then each to the one below. The ends are then
        // cleared so both walks stop at null.
        for (int i = 0; i < PLevels.Count - 1; i++)
        {
            PLevels[i].LevelUp = PLevels[i + 1];
        }
        for (int i = (PLevels.Count - 1); i >= 1; i--)
        {
            PLevels[i].LevelDown = PLevels[i - 1];
        }
        _topLevel.LevelUp = null;
        _baseLevel.LevelDown = null;
    }


    // This one is on the client
    // this function is called when local update 
    public void WritePositionProperty( Vector3 tpos, bool isMoving)
    {
        // A base decoding to zero is taken as "nothing written yet", so the full position goes
        // straight into the base and the upper levels are left as they are.
        if (_baseLevel.Decode() == Vector3.zero)
        {
            _baseLevel.Encode(tpos);
        }
        else
        {
            // Stationary entities send nothing, and the debug check below is also skipped.
            if (!isMoving)
            {
                return;
            }
            PositionLevelProperty temp = _baseLevel;

            // Computes each level's residual bottom-up. The base gets the target, and every level
            // above gets what remains after subtracting the value currently decoded below it.
            // Example: target (100.5, 0, 51) with the base holding (100, 0, 50) gives the 48-bit
            // level (0.5, 0, 1).
            _baseLevel.DeltaTemp = tpos;
            temp = _baseLevel;
            while (temp.LevelUp != null)
            {
                temp.LevelUp.DeltaTemp = temp.DeltaTemp - temp.Decode();
                temp = temp.LevelUp;
            }

            temp = _topLevel;
            
            while (temp != null)
            {
                // Searches from the top down for the first level whose residual fits. The enum
                // check allows a level only if it is at most one step above the last level used,
                // so each write can move the choice up by one level at most.
                if (temp.CanEncode(temp.DeltaTemp) && (ThePositionEnum >= (temp.PositionLevelEnum - 1)) )
                {
                    // If the base level is chosen, its residual is the absolute target, so the
                    // whole position is rewritten there.
                    temp.Encode(temp.DeltaTemp);

                    ThePositionEnum = temp.PositionLevelEnum;
                    // zero out the upper level after encoded. 
                    PositionLevelProperty upper = temp.LevelUp;
                    // Zeroing every level above the chosen one keeps LatestPosition equal to the
                    // sum of levels up to the chosen one.
                    while (upper != null)
                    {
                        upper.Encode(Vector3.zero);
                        upper = upper.LevelUp;
                    }
                    break;
                }
                temp = temp.LevelDown;
            }


        }


        UpdateDebugInfo();

        // Logs when the reconstructed position is more than √2 units from the target; this only
        // logs and does not correct anything.
        if ((LatestPosition - tpos).sqrMagnitude > 2f)
        {
            Debug.Log("Error1 " + tpos.x + " " + tpos.y + " " + tpos.z);
            Debug.Log("Error2 " + LatestPosition.x + " " + LatestPosition.y + " " + LatestPosition.z);
        }
    }

    private void UpdateDebugInfo()
    {
         // Copies each level's decoded value into the public P fields by index. Only indices
         // present in PLevels are refreshed; the rest keep their last values.
         P96 = PLevels[ 0 ].Decode();
         int num = PLevels.Count;
         if (num > 1)
         {
             P48 = PLevels[1].Decode();
         }
         if (num > 2)
         {
             P32 = PLevels[2].Decode();
         }
         if (num > 3)
         {
             P24 = PLevels[3].Decode();
         }
         if (num > 4)
         {
             P16 = PLevels[4].Decode();
         }
         if (num > 5)
         {
             P8 = PLevels[5].Decode();
         }
    }

    // This one is on the server, called when position update is found
    // from client side.
    public bool PositionUpdated
    {
        get;
        set;
    }

    public Vector3 LatestPosition
    {
        get
        {
            // Sums the decoded value of every level from the base upward; the base is absolute and
            // the rest are residuals.
            Vector3 latestp = Vector3.zero;
            PositionLevelProperty temp = _baseLevel;
            while (temp != null)
            {
                latestp = latestp + temp.Decode();
                temp = temp.LevelUp;
            }
            return latestp;
        }
    }

    public void OnPositionUpdate(IGameEvent dp)
    {
        PositionUpdated = false;
        // Searches from the top down for the highest level whose LastUpdateFrame is the current
        // frame, meaning it was received this frame.
        PositionLevelProperty temp = _topLevel;
        while (temp != null)
        {
            if (temp.LastUpdateFrame == Time.frameCount)
            {
                LastUpdateFrame = Time.frameCount;
                ThePositionEnum = temp.PositionLevelEnum;
                // Zeroes levels above the received one locally, matching the sender, which zeroed
                // them before sending.
                PositionLevelProperty upper = temp.LevelUp;
                while (upper != null)
                {
                    upper.Encode(Vector3.zero);
                    upper = upper.LevelUp;
                }
                // Stays false when no level was received this frame, so callers can tell a real
                // update from an unrelated event.
                PositionUpdated = true;
                break;
            }
            temp = temp.LevelDown;
        }


        UpdateDebugInfo();
    }
}
