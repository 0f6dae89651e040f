using UnityEngine;

/// <summary>
/// Base for position encodings; holds no fields itself and links to higher and lower levels.
/// </summary>
public class PositionLevelProperty : NetProperty
{
    public PositionStateEnum PositionLevelEnum { get; set; }

    public PositionLevelProperty LevelUp { get; set; }

    public PositionLevelProperty LevelDown { get; set; }

    public Vector3 DeltaTemp { get; set; }

    public PositionLevelProperty()
        : base()
    {
        
    }

    /**
    【Function】
    Decide whether the passed-in v can be encoded by this property. Override this function to cook up your own logic

    【Return Value】
    true: means this property can encode passed-in v.

    false: means this property cannot encode passed-in v. And also means this property won't encode the passed-in v.

    */
    public virtual bool CanEncode(Vector3 v)
    {
        // The base class never accepts a vector; subclasses must override this.
        return false;
    }

    public virtual void Encode(Vector3 v)
    {

    }

    public virtual Vector3 Decode()
    {
        return Vector3.zero;
    }
}
