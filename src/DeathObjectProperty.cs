/*
 * Networked death object spawn: an int prefab id, a world position, a rotation and a toggle flag,
 * registered in that order.
 */
using UnityEngine;



public class DeathObjectProperty : NetProperty
{
    public DataInt mObjID = new DataInt(); //PrefabID
    public DataVector3 mPosition = new DataVector3();
    public DataQuaternion mRotation = new DataQuaternion();
    public DataBool mToggle = new DataBool();

    #region Constructor
    public DeathObjectProperty() : base()
    {
        AddField(mObjID);
        AddField(mPosition);
        AddField(mRotation);
        AddField(mToggle);
    }
    #endregion
}
