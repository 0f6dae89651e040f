using uGameDB;

// A bucket of entries of one type, each stored under its VGetKey().
public class RiakBucket<T> where T : DBEntry {
	public string BucketName;

	public Bucket MyBucket{
		get{
			return new Bucket(BucketName);
		}
	}

	public SetRequest<T> AddRow(T entry){
		return MyBucket.Set(entry.VGetKey(),entry);
	}

	public SetRequest<T> UpdateRow(T entry){
		return MyBucket.Set(entry.VGetKey(),entry);
	}

	public RemoveRequest RemoveRow(string key){
		return MyBucket.Remove(key);
	}
}
