/*
 * Ten networked skill property classes in two families. The five animation classes each hold a
 * skill id, an animation id and a toggle flag in the same order, and differ only by type: attack,
 * support, passive, unit-specific and formation-wide. The five object classes each start with a
 * prefab id and mTransID and end with a toggle. Between those, the attack, unit-specific and
 * formation-wide classes add a target flag and point, the formation-wide class also adds a
 * rotation, and the support class has a parent flag instead.
 */
using UnityEngine;



public class AttackSkillAnimationProperty : NetProperty
{
    public DataInt mSkillID = new DataInt();
    public DataInt mAnimID = new DataInt();
    public DataBool mToggle = new DataBool();

    #region Constructor
    public AttackSkillAnimationProperty()
        : base()
    {
        // Registers skill id, animation id, then toggle; the other four animation classes keep
        // this same order.
        AddField(mSkillID);
        AddField(mAnimID);
        AddField(mToggle);
    }
    #endregion
}

public class SupportSkillAnimationProperty : NetProperty
{
    /// <summary>
    /// Field layout matches AttackSkillAnimationProperty exactly.
    /// </summary>
    public DataInt mSkillID = new DataInt();
    public DataInt mAnimID = new DataInt();
    public DataBool mToggle = new DataBool();

    #region Constructor
    public SupportSkillAnimationProperty()
        : base()
    {
        AddField(mSkillID);
        AddField(mAnimID);
        AddField(mToggle);
    }
    #endregion
}

public class PassiveSkillAnimationProperty : NetProperty
{
    /// <summary>
    /// Same three fields, in the same order, as the attack and support animation classes.
    /// </summary>
    public DataInt mSkillID = new DataInt();
    public DataInt mAnimID = new DataInt();
    public DataBool mToggle = new DataBool();

    #region Constructor
    public PassiveSkillAnimationProperty()
        : base()
    {
        AddField(mSkillID);
        AddField(mAnimID);
        AddField(mToggle);
    }
    #endregion
}

public class UnitSpecificSkillAnimationProperty : NetProperty
{
    /// <summary>
    /// Same three-field layout as the other animation classes.
    /// </summary>
    public DataInt mSkillID = new DataInt();
    public DataInt mAnimID = new DataInt();
    public DataBool mToggle = new DataBool();

    #region Constructor
    public UnitSpecificSkillAnimationProperty()
        : base()
    {
        AddField(mSkillID);
        AddField(mAnimID);
        AddField(mToggle);
    }
    #endregion
}

public class FormationWideSkillAnimationProperty : NetProperty
{
    /// <summary>
    /// Same three-field layout as the other animation classes.
    /// </summary>
    public DataInt mSkillID = new DataInt();
    public DataInt mAnimID = new DataInt();
    public DataBool mToggle = new DataBool();

    #region Constructor
    public FormationWideSkillAnimationProperty()
        : base()
    {
        AddField(mSkillID);
        AddField(mAnimID);
        AddField(mToggle);
    }
    #endregion
}

public class AttackSkillObjectProperty : NetProperty
{
    public DataInt mObjID = new DataInt(); //PrefabID
    public DataInt mTransID = new DataInt();
    /// <summary>
    /// mTargetPoint is registered whether or not mHasTarget is set, so it is always among this
    /// property's fields.
    /// </summary>
    public DataBool mHasTarget = new DataBool();
    public DataVector3 mTargetPoint = new DataVector3();
    public DataBool mToggle = new DataBool();

    #region Constructor
    public AttackSkillObjectProperty()
        : base()
    {
        AddField(mObjID);
        AddField(mTransID);
        AddField(mHasTarget);
        AddField(mTargetPoint);
        AddField(mToggle);
    }
    #endregion
}

public class SupportSkillObjectProperty : NetProperty
{
    public DataInt mObjID = new DataInt(); //PrefabID
    public DataInt mTransID = new DataInt();
    /// <summary>
    /// In place of a target flag and point, the support object has only this parent flag.
    /// </summary>
    public DataBool mParent = new DataBool();
    public DataBool mToggle = new DataBool();

    #region Constructor
    public SupportSkillObjectProperty()
        : base()
    {
        AddField(mObjID);
        AddField(mTransID);
        AddField(mParent);
        AddField(mToggle);
    }
    #endregion
}

public class PassiveSkillObjectProperty : NetProperty
{
    public DataInt mObjID = new DataInt(); //PrefabID
    public DataInt mTransID = new DataInt();
    /// <summary>
    /// The passive object has no target or parent data, only the two ids and the toggle.
    /// </summary>
    public DataBool mToggle = new DataBool();

    #region Constructor
    public PassiveSkillObjectProperty()
        : base()
    {
        AddField(mObjID);
        AddField(mTransID);
        AddField(mToggle);
    }
    #endregion
}

public class UnitSpecificSkillObjectProperty : NetProperty
{
    public DataInt mObjID = new DataInt(); //PrefabID
    public DataInt mTransID = new DataInt();
    /// <summary>
    /// Same target flag and point as AttackSkillObjectProperty, in the same position.
    /// </summary>
    public DataBool mHasTarget = new DataBool();
    public DataVector3 mTargetPoint = new DataVector3();
    public DataBool mToggle = new DataBool();

    #region Constructor
    public UnitSpecificSkillObjectProperty()
        : base()
    {
        AddField(mObjID);
        AddField(mTransID);
        AddField(mHasTarget);
        AddField(mTargetPoint);
        AddField(mToggle);
    }
    #endregion
}

public class FormationWideSkillObjectProperty : NetProperty
{
    public DataInt mObjID = new DataInt(); //PrefabID
    public DataInt mTransID = new DataInt();
    public DataBool mHasTarget = new DataBool();
    public DataVector3 mTargetPoint = new DataVector3();
    /// <summary>
    /// Only this object class adds a rotation, registered after the target point.
    /// </summary>
    public DataQuaternion mRotation = new DataQuaternion();
    public DataBool mToggle = new DataBool();

    #region Constructor
    public FormationWideSkillObjectProperty()
        : base()
    {
        AddField(mObjID);
        AddField(mTransID);
        AddField(mHasTarget);
        AddField(mTargetPoint);
        AddField(mRotation);
        // The toggle is registered last here, as in every class in this file.
        AddField(mToggle);
    }
    #endregion
}
