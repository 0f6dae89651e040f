// An entry that names its own key in its bucket.
public interface IKeyValue {
	string VGetKey();
}
