// Stand-in for uGameDB's JSON encoding of values: a value that is an IJsonValue writes and fills itself, others go through System.Text.Json.
using System;
using System.Text.Json;

namespace uGameDB
{
    // A value that writes its own JSON and reads it back into itself (the project's database entries).
    public interface IJsonValue
    {
        string ToJson();
        void FromJson(string json);
    }

    internal static class Json
    {
        static readonly JsonSerializerOptions s_Options = new JsonSerializerOptions { IncludeFields = true };

        public static string Write(object value)
        {
            IJsonValue own = value as IJsonValue;
            return own != null ? own.ToJson() : JsonSerializer.Serialize(value, value == null ? typeof(object) : value.GetType(), s_Options);
        }

        public static T Read<T>(string json)
        {
            if (!typeof(IJsonValue).IsAssignableFrom(typeof(T))) return JsonSerializer.Deserialize<T>(json, s_Options);
            T value = Activator.CreateInstance<T>();
            ((IJsonValue)value).FromJson(json);
            return value;
        }
    }
}
