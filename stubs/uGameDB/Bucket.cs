// Stand-in for uGameDB's Bucket (a Riak bucket): one sub-folder of the data folder, one JSON file per key; map-reduce runs its JavaScript with Jint.
using System;
using System.Collections.Generic;
using System.IO;

namespace uGameDB
{
    public class JavaScriptMapPhase
    {
        internal readonly string m_Source;
        public JavaScriptMapPhase(string source) { m_Source = source; }
    }

    public class JavaScriptReducePhase
    {
        internal readonly string m_Source;
        internal readonly object m_Arg;
        public JavaScriptReducePhase(string source, object arg) { m_Source = source; m_Arg = arg; }
    }

    public class Bucket
    {
        readonly string m_Name;

        public Bucket(string name) { m_Name = name; }

        // Keys are escaped to letters, digits, '-', '_', '~' and '%', so no name holds a '.' (the temp files do).
        static string FileName(string s) { return Uri.EscapeDataString(s).Replace(".", "%2E"); }

        string Folder { get { return Path.Combine(Database.dataFolder, FileName(m_Name)); } }

        string PathOf(string key)
        {
            if (string.IsNullOrEmpty(key)) throw new ArgumentException("Empty key");
            return Path.Combine(Folder, FileName(key));
        }

        static R Run<R>(R request, Action work) where R : Request
        {
            if (!Database.isConnected) request.m_Error = "Not connected to the database";
            else
                try { work(); }
                catch (Exception e) { request.m_Error = e.Message; }
            return request;
        }

        public GetRequest Get(string key)
        {
            GetRequest r = new GetRequest();
            return Run(r, () =>
            {
                string path = PathOf(key);
                if (!File.Exists(path)) throw new FileNotFoundException("not found");
                r.m_Json = File.ReadAllText(path);
            });
        }

        // Written to a temp file and moved over the old one, so another process never reads half a value.
        public SetRequest<T> Set<T>(string key, T value)
        {
            return Run(new SetRequest<T>(), () =>
            {
                string path = PathOf(key);
                Directory.CreateDirectory(Folder);
                string temp = Path.Combine(Folder, Guid.NewGuid().ToString("N") + ".tmp");
                File.WriteAllText(temp, Json.Write(value));
                File.Move(temp, path, true);
            });
        }

        public RemoveRequest Remove(string key)
        {
            return Run(new RemoveRequest(), () => File.Delete(PathOf(key)));
        }

        public MapReduceRequest MapReduce(JavaScriptMapPhase map, JavaScriptReducePhase reduce)
        {
            MapReduceRequest r = new MapReduceRequest();
            return Run(r, () =>
            {
                List<object> inputs = new List<object>();
                if (Directory.Exists(Folder))
                    foreach (string file in Directory.GetFiles(Folder))
                    {
                        string fileName = Path.GetFileName(file);
                        if (fileName.Contains('.')) continue;
                        string data;
                        try { data = File.ReadAllText(file); }
                        catch (FileNotFoundException) { continue; }
                        inputs.Add(new { bucket = m_Name, key = Uri.UnescapeDataString(fileName), values = new[] { new { data } } });
                    }
                Jint.Engine js = new Jint.Engine();
                js.SetValue("inputs", Json.Write(inputs)).SetValue("reduceArg", Json.Write(reduce.m_Arg));
                js.Execute("var map = (" + map.m_Source + ");\nvar reduce = (" + reduce.m_Source + ");");
                // Each stored value is mapped once and reduce runs a single time over the whole
                // list, whereas Riak may run reduce several times on partial results and feed its
                // output back in.
                r.m_Json = js.Evaluate("var list = []; JSON.parse(inputs).forEach(function (v) { list = list.concat(map(v, null, null)); });" +
                    " JSON.stringify(reduce(list, JSON.parse(reduceArg)));").ToString();
            });
        }
    }
}
