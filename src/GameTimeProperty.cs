/*
 * Networked match clock stored as remaining time, counting down from 900.
 */
using UnityEngine;



public class GameTimeProperty : NetProperty
{
    public DataShort mTime = new DataShort();

    #region Constructor
    public GameTimeProperty()
        : base()
    {
        AddField(mTime);

        mTime.Data = 900;
    }
    #endregion

    public int TheTimePassed
    {
        get {
            // Elapsed time is derived from the remaining time: mTime 600 reads as 300 passed, and
            // setting 300 stores 600.
            return 900 - mTime.Data; // 15 minutes
        }
        set {
            mTime.Data = (short)(900 - value); // 15 minutes
        }
    }
}
