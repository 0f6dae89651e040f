/*
 * Networked property holding a request code byte, the sender's int id and a toggle flag,
 * registered in that order.
 */
using UnityEngine;


public class AimRequestProperty : NetProperty
{
    public DataByte mRequestEnum = new DataByte();
    public DataInt mSenderId = new DataInt();
    public DataBool mToggle = new DataBool();

    #region Constructor
    public AimRequestProperty()
        : base()
    {
        AddField(mRequestEnum);
        AddField(mSenderId);
        AddField(mToggle);
    }
    #endregion
}
