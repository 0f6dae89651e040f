/*
 * Networked siege position as a Vector3, with a flag saying whether it is valid.
 */
using UnityEngine;

public class SiegePositionProperty : NetProperty
{
    public DataVector3 mPosition = new DataVector3();
    public DataBool mIsValid = new DataBool();

    public SiegePositionProperty() : base()
    {
        AddField(mPosition);
        AddField(mIsValid);
    }
}
