/// <summary>
/// Fills properties on the server just before they are written to the network.
/// </summary>
public interface IPropertyWriter
{
    void net_PreWriteProperty(uLink.NetworkMessageInfo info);
}
