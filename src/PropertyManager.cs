using UnityEngine;
using System;
using System.Collections.Generic;

public delegate void PropertyHandler(NetProperty np);

/// <summary>
/// Holds a net entity's properties and moves them from the server to the clients through the
/// state synchronisation of the entity's uLink view. At each send the server lets the registered
/// writers fill the properties, then writes every property with a flag telling whether it changed
/// since the last send (or ever). A client reads them all and then runs the handlers registered for
/// the type of each changed property; on the first state it receives, for every property that was
/// ever set.
/// The order of AddServerProperty is a property's identity, so both sides must add the same
/// properties in the same order. On a connection entity TheCmdHandler receives the commands.
/// </summary>
public class PropertyManager : MonoBehaviour
{
    private List<NetProperty> _properties = new List<NetProperty>();
    private Dictionary<Type, PropertyHandler> _handlers = new Dictionary<Type, PropertyHandler>();
    private List<IPropertyWriter> _writers = new List<IPropertyWriter>();
    private bool _hasReceived;

    public List<NetProperty> Properties
    {
        get { return _properties; }
    }

    public ICmdHandler TheCmdHandler { get; set; }

    public void AddServerProperty(NetProperty np)
    {
        _properties.Add(np);
    }

    public void AddPropertyHandler(Type propertyType, PropertyHandler handler)
    {
        PropertyHandler existing;
        _handlers.TryGetValue(propertyType, out existing);
        _handlers[propertyType] = existing + handler;
    }

    public NetProperty GetProperty(Type propertyType)
    {
        for (int i = 0; i < _properties.Count; i++)
        {
            if (_properties[i].GetType() == propertyType)
            {
                return _properties[i];
            }
        }
        return null;
    }

    public void RegisterPreServerWriteEvent(IPropertyWriter writer)
    {
        if (!_writers.Contains(writer))
        {
            _writers.Add(writer);
        }
    }

    void uLink_OnSerializeNetworkView(uLink.BitStream stream, uLink.NetworkMessageInfo info)
    {
        if (stream.isWriting)
        {
            if (uLink.Network.isServer && _properties.Count > 0)
            {
                WriteProperties(stream, info);
            }
        }
        else if (!uLink.Network.isServer)
        {
            ReadProperties(stream, info);
        }
    }

    public void WriteProperties(uLink.BitStream stream, uLink.NetworkMessageInfo info)
    {
        for (int i = 0; i < _writers.Count; i++)
        {
            _writers[i].net_PreWriteProperty(info);
        }
        stream.Write<ushort>((ushort)_properties.Count);
        for (int i = 0; i < _properties.Count; i++)
        {
            NetProperty np = _properties[i];
            stream.Write<byte>((byte)(np.IsDirty() ? 2 : np.WasEverDirty() ? 1 : 0));
            np.WriteFields(stream);
            np.ClearDirty();
        }
    }

    public void ReadProperties(uLink.BitStream stream, uLink.NetworkMessageInfo info)
    {
        int count = stream.Read<ushort>();
        if (count != _properties.Count)
        {
            Debug.LogError(name + ": " + count + " properties sent, " + _properties.Count + " registered");
            return;
        }
        List<NetProperty> changed = new List<NetProperty>();
        for (int i = 0; i < count; i++)
        {
            NetProperty np = _properties[i];
            byte changedState = stream.Read<byte>();
            np.ReadFields(stream);
            if (changedState == 2 || (changedState == 1 && !_hasReceived))
            {
                np.LastUpdateTime = info != null ? info.timestamp : uLink.Network.time;
                np.LastUpdateFrame = Time.frameCount;
                changed.Add(np);
            }
        }
        _hasReceived = true;
        for (int i = 0; i < changed.Count; i++)
        {
            PropertyHandler handler;
            if (_handlers.TryGetValue(changed[i].GetType(), out handler) && handler != null)
            {
                handler(changed[i]);
            }
        }
    }
}
