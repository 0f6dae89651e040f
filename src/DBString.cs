/// <summary>
/// String field of a DBEntry; Data starts empty rather than null.
/// </summary>
public class DBString {
	public string Data="";
}
