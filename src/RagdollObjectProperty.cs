/*
 * Networked ragdoll trigger: a toggle flag plus the hit direction as a Vector3.
 */
using UnityEngine;



public class RagdollObjectProperty : NetProperty
{
    public DataBool mToggleRagdoll = new DataBool();
    public DataVector3 mHitDirection = new DataVector3();

    #region Constructor
    public RagdollObjectProperty()
        : base()
    {
        AddField(mToggleRagdoll);
        AddField(mHitDirection);
    }
    #endregion
}
