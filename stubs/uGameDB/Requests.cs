// Stand-in for uGameDB's requests (Riak client): they run at once against the data folder and are waited on as coroutines.
using System.Collections;
using System.Collections.Generic;
using System.Text.Json;

namespace uGameDB
{
    public enum Encoding { JSON }

    public class Request
    {
        internal string m_Error;
        public bool isSuccessful { get { return m_Error == null; } }
        public bool hasFailed { get { return m_Error != null; } }
        // The answer comes back on a later frame, as a database round trip would, never inside the caller's own call.
        public IEnumerator WaitUntilDone() { yield return null; }
    }

    public class GetRequest : Request
    {
        internal string m_Json;
        public Encoding GetEncoding() { return Encoding.JSON; }
        public T GetValue<T>() { return hasFailed ? default(T) : Json.Read<T>(m_Json); }
    }

    public class SetRequest<T> : Request { }

    public class RemoveRequest : Request { }

    public class MapReduceRequest : Request
    {
        internal string m_Json;

        public IEnumerable<T> GetResult<T>()
        {
            List<T> result = new List<T>();
            if (isSuccessful)
                using (JsonDocument doc = JsonDocument.Parse(m_Json))
                    foreach (JsonElement e in doc.RootElement.EnumerateArray()) result.Add(Json.Read<T>(e.GetRawText()));
            return result;
        }
    }
}
