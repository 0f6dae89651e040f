/*
 * Gives player game-data entries their own storage bucket, named "PlayerGameData".
 */
using uGameDB;

public class PlayGameDataBucket:RiakBucket<PlayGameDataEntry>
{
	public PlayGameDataBucket()
	{
		BucketName = "PlayerGameData";
	}
}
