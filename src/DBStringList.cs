/*
 * String list field of a DBEntry, stored as a JSON array of strings.
 */
using System.Collections.Generic;

public class DBStringList {
	public List<string> Data=new List<string>();
}
