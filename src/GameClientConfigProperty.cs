/*
 * Networked client config: log switch and unit type bytes plus a float unit scale.
 */
using UnityEngine;


public class GameClientConfigProperty : NetProperty
{
    public DataByte mEnableLog = new DataByte();
    public DataByte mUnitType = new DataByte();
    public DataFloat mUnitScale = new DataFloat();

    #region Constructor
    public GameClientConfigProperty()
        : base()
    {
        AddField(mEnableLog);
        AddField(mUnitType);
        AddField(mUnitScale);

        // The log flag starts at 1 for every new instance.
        mEnableLog.Data = 1;
    }
    #endregion
}
