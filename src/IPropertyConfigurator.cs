/// <summary>
/// The script of a net entity that creates its properties, hooks their handlers and reads its
/// settings from the map marker that spawned it.
/// </summary>
public interface IPropertyConfigurator
{
    void RegisterProperties();

    void RegisterPropertyEvent();

    void ReadConfigParameter(ISpawner sp);
}
