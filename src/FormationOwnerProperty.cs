/*
 * Networked formation owner, stored as one int id.
 */
using UnityEngine;

public class FormationOwnerProperty : NetProperty
{
    public DataInt mOwner = new DataInt();

    #region
    public FormationOwnerProperty() : base()
    {
        AddField(mOwner);
    }
    #endregion
}
