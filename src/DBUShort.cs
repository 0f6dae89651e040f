/// <summary>
/// Ushort field of a DBEntry, stored by DBEntry as a plain number.
/// </summary>
public class DBUShort {
	public ushort Data;
}
