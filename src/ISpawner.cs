/// <summary>
/// A map marker that a net entity is spawned from.
/// </summary>
public interface ISpawner
{
}
