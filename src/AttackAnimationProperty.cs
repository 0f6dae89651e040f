/*
 * Networked property with an int attack animation index and a toggle flag.
 */
using UnityEngine;



public class AttackAnimationProperty : NetProperty
{
    public DataInt mAnimationIndex = new DataInt();
    public DataBool mToggle = new DataBool();

    public AttackAnimationProperty() : base()
    {
        AddField(mAnimationIndex);
        AddField(mToggle);
    }
}
