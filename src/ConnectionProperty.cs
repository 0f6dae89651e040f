/*
 * Networked connection info: a user name string and a short formation id.
 */
using UnityEngine;

public class ConnectionProperty : NetProperty
{
    public DataString mUserName = new DataString();
    public DataShort mFormationId = new DataShort();

    public ConnectionProperty() : base()
    {
        AddField(mUserName);
        AddField(mFormationId);
    } 
}
