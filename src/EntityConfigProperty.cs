using UnityEngine;

/// <summary>
/// The actor type is sent as a single byte.
/// </summary>
public class EntityConfigProperty : NetProperty
{
    public DataByte mActorType = new DataByte();

    public EntityConfigProperty()
        : base()
    {
        AddField(mActorType);
    }
}
