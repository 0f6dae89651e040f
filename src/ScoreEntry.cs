using System;
using System.Collections.Generic;
using uGameDB;


/// Corresponds to a Riak/uGameDB data entry.
/// The IKeyValue interface is required because some of the more advanced uGameDB
/// functions that are used here depend on it.
internal class ScoreEntry : DBEntry, IKeyValue
{
    public DBString Name;
    public DBInt Score;

	// IKeyValue interface
	public override string VGetKey()
	{
		return Name.Data;
	}	
}


/// A bucket holds a number of entries of the same type. The name is kind of confusingly taken from Riak.
/// When you retrieve a bucket from the uGameDBClient you need to specify which entry type is used.
/// These buckets can only hold data entries of the same type.
internal class ScoreBucket : RiakBucket<ScoreEntry>
{
	public IEnumerable<ScoreEntry> HighscoreEntries = new List<ScoreEntry>();

    public ScoreBucket()
    {
        BucketName = "example-scores";
    }
	
	public MapReduceRequest GetHighscores( uint maxScoreCount )
	{
		MapReduceRequest mapReduceRequest = MyBucket.MapReduce(

            new JavaScriptMapPhase( @"
	    function(value, keydata, arg) {
		    var scoreEntry = JSON.parse(value.values[0].data);
		    return [scoreEntry];
	    }
	    " ),

            new JavaScriptReducePhase(@"
	    function(valueList, maxScoreCount) {
		    var descendingOrder = function(a, b) { return b.Score - a.Score; };
		    valueList.sort(descendingOrder);
		    if (valueList.length > maxScoreCount) { valueList.length = maxScoreCount; }
		    return valueList;
	    }
	    ", maxScoreCount )
        );

		return mapReduceRequest;
	}
	
    /// Creates a new ScoreEntry with random content.
    public static ScoreEntry Random()
    {
        ScoreEntry e = new ScoreEntry();
        e.Name.Data = "player" + UnityEngine.Random.Range(0, 100000);
        e.Score.Data = UnityEngine.Random.Range(100, 1000000000);
        return e;
    }
}
