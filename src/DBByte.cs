/// <summary>
/// Byte field of a DBEntry; its Data becomes one JSON value.
/// </summary>
public class DBByte {
	public byte Data;
}
