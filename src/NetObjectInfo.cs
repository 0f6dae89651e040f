using UnityEngine;

/// <summary>
/// What the entity system keeps on one net entity.
/// </summary>
public class NetObjectInfo
{
    public NetInfo TheInfo { get; private set; }
    public GameObject TheObject { get; private set; }
    public IPropertyConfigurator TheConfigurator { get; private set; }

    public NetObjectInfo(NetInfo info)
    {
        TheInfo = info;
        TheObject = info.gameObject;
        TheConfigurator = TheObject.GetComponent(typeof(IPropertyConfigurator)) as IPropertyConfigurator;
    }
}
