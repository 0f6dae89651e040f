/*
 * Static helpers packing floats into shorts and bytes: unit and ranged scaling by
 * _UnitFloatToShort, and a sign-bit byte scheme in tenths.
 */
using UnityEngine;

public class EncodeUtil
{
    public const float FloatRangeByByte = 12.5f;

    /// <summary>
    /// Shared scale for all four short conversions; as a mutable static, changing it changes every
    /// encode and decode.
    /// </summary>
    public static float _UnitFloatToShort = 30000;

    #region Unit
    public static float ShortToUnitFloat(short s)
    {
        float a = s;
        return a / _UnitFloatToShort;
    }

    internal static short UnitFloatToShort(float value)
    {
        // Truncates toward zero, e.g. 0.5 becomes 15000 and ShortToUnitFloat(15000) gives back
        // 0.5.
        float a = _UnitFloatToShort * value;
        return (short)a;
    }

    internal static short FloatToShort(float value, float range)
    {
        // The check only logs; the value is still scaled and cast.
        if (value > range)
        {
            Debug.Log("Error, value > range");
        }

        // Steps are range/30000 wide; e.g. range 100 gives a = 300, so 50 encodes to 15000 and
        // ShortToFloat divides by the same 300 to return 50.
        float a = _UnitFloatToShort / range;
        float b = a * value;

        return (short)b;
    }

    internal static float ShortToFloat(short s, float range)
    {
        float a = _UnitFloatToShort / range;
        float b = s;

        return b / a; 
    }
    #endregion

    public static byte FloatToByte(float v)
    {
        if (v >= FloatRangeByByte || v <= -FloatRangeByByte)
        {
            Debug.Log("Error: FloatToByte out of range");
        }
        
        // Keeps whole tenths, truncated, then stores the magnitude in bits 1 to 7 and the sign in
        // bit 0: 1.5 gives 30, -1.5 gives 31.
        float a = v * 10f;
        int i = (int)a;
        bool isNeg = false;
        if (a < 0)
        {
            isNeg = true;
        }
        i = i << 1;
        if (isNeg)
        {
            i = -i;
            i = i + 1;
        }
        return (byte)i;
    }

    public static float ByteToFloat(byte b)
    {
        int i = b;
        // An odd byte means negative; e.g. 31 shifts to 15 and decodes as -1.5.
        bool isNeg = (i % 2 == 1);
        i = i >> 1;
        float v = i * 0.1f;
        if (isNeg)
        {
            v = -v;
        }
        return v;
    }
}
