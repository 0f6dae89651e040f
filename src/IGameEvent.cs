/// <summary>
/// Something a handler is told about; net properties are handed to their handlers as one.
/// </summary>
public interface IGameEvent
{
}
