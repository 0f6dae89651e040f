/*
 * Networked game status byte together with a count byte.
 */
using UnityEngine;



public class GameStatusProperty : NetProperty
{
    public DataByte mStatus = new DataByte();
    public DataByte mCount = new DataByte();

    #region Constructor
    public GameStatusProperty()
        : base()
    {
        AddField(mStatus);
        AddField(mCount);
    }
    #endregion
}
