using UnityEngine;

/// <summary>
/// A piece of an entity's state that the server sends to the clients. Its fields are the ones its
/// constructor adds; a field write that changes a value marks it to be sent. On the receiving side
/// LastUpdateTime and LastUpdateFrame tell when it last arrived.
/// </summary>
public class NetProperty : DataBlock, IGameEvent
{
    public NetChannel TheChannel { get; set; }

    /// <summary>
    /// Network time of the last arrival.
    /// </summary>
    public double LastUpdateTime { get; set; }

    /// <summary>
    /// Frame of the last arrival.
    /// </summary>
    public int LastUpdateFrame { get; set; }

    public NetProperty()
    {
        TheChannel = NetChannel.Reliable;
        LastUpdateFrame = -1;
    }
}
