/*
 * Networked game result, stored as one byte.
 */
using UnityEngine;

using UnityEngine;

public class GameResultProperty : NetProperty
{
    public DataByte mResult = new DataByte();

    #region Constructor
    public GameResultProperty()
        : base()
    {
        AddField(mResult);
    }
    #endregion
}
