/// <summary>
/// Int field of a DBEntry, stored by DBEntry as a JSON number.
/// </summary>
public class DBInt {
	public int Data;
}
