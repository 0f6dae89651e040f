/// <summary>
/// Marks a net entity that the camera can be sent to.
/// </summary>
public interface INavigatable
{
}
