/*
 * Networked property naming an army's owner by connection id, base id and commander name string.
 */
using UnityEngine;

public class ArmyOwnerProperty : NetProperty
{
    public DataInt mConnectId = new DataInt();
    public DataInt mBaseId = new DataInt();
    public DataString mCommanderName = new DataString();

    public ArmyOwnerProperty() : base()
    {
        AddField(mConnectId);
        AddField(mBaseId);
        AddField(mCommanderName);
    }
}
