/*
 * Caches the string form of small integers and actor enum values so repeated formatting reuses one
 * string per value. The caches are static dictionaries that grow with each new value and have no
 * locking.
 */
using System.Collections.Generic;
using UnityEngine;

public class StringUtil
{
    static Dictionary<int, string> _byteMap = new Dictionary<int, string>();

    static Dictionary<int, string> _actorMap = new Dictionary<int, string>();
    public static string ByteToString(byte p)
    {
        string retv;
        if (!_byteMap.TryGetValue(p, out retv))
        {
            retv = p.ToString();
            _byteMap.Add(p, retv);
        }
        return retv;
    }

    public static string IntToStr(int p)
    {
        // Values above 255 are formatted fresh each time. Smaller ones, negatives included, share
        // the byte cache with ByteToString.
        if (p > 255)
        {
            return p.ToString();
        }
        string retv;
        if (!_byteMap.TryGetValue(p, out retv))
        {
            retv = p.ToString();
            _byteMap.Add(p, retv);
        }
        return retv;
    }

    public static string ActorEnumToString(ActorEnum ae)
    {
        int p = (int)ae;
        string retv;
        // Keyed by numeric value, so enum members with the same value share whichever name was
        // cached first.
        if (!_actorMap.TryGetValue(p, out retv))
        {
            retv = ae.ToString();
            _actorMap.Add(p, retv);
        }
        return retv;
    }
}
