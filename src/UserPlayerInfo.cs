/*
 * Defines user login rows, keyed by name, and the "UserPlayer" bucket that holds them.
 */
using uGameDB;
using UnityEngine;
public class UserPlayerEntry : DBEntry, IKeyValue
{
	public DBString Name;
	public DBString Pwd;
	
	public override string VGetKey()
	{
		return Name.Data;
	}	
}


public class UserPlayerBucket : RiakBucket<UserPlayerEntry>
{
    public UserPlayerBucket()
    {
        BucketName = "UserPlayer";
    }
}
