// Stand-in for the JsonFx plug-in: JsonWriter and JsonReader hand on to Newtonsoft.Json, with
// JsonFx's rules: public read-write properties, then public fields, less those marked [JsonIgnore];
// enums by name; a fresh object for every value read.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;

namespace JsonFx.Json
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class JsonIgnoreAttribute : Attribute { }

    class JsonFxContract : DefaultContractResolver
    {
        protected override List<MemberInfo> GetSerializableMembers(Type objectType)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public;
            IEnumerable<MemberInfo> fields = objectType.GetFields(flags).Where(f => !f.IsInitOnly);
            IEnumerable<MemberInfo> properties = objectType.GetProperties(flags)
                .Where(p => p.GetGetMethod() != null && p.GetSetMethod() != null && p.GetIndexParameters().Length == 0);
            return properties.Concat(fields).Where(m => !m.IsDefined(typeof(JsonIgnoreAttribute), true)).ToList();
        }

        protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
        {
            JsonProperty p = base.CreateProperty(member, memberSerialization);
            p.Readable = p.Writable = true;
            return p;
        }
    }

    public static class JsonWriter
    {
        internal static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            ContractResolver = new JsonFxContract(),
            Converters = { new StringEnumConverter() },
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
        };

        public static string Serialize(object value) { return JsonConvert.SerializeObject(value, Settings); }
    }

    public static class JsonReader
    {
        public static T Deserialize<T>(string value) { return JsonConvert.DeserializeObject<T>(value, JsonWriter.Settings); }

        /// <summary>As JsonFx does, a JSON array read for a list type comes back as an array of its items.</summary>
        public static object Deserialize(string value, Type type)
        {
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) && value != null && value.TrimStart().StartsWith("["))
                type = type.GetGenericArguments()[0].MakeArrayType();
            return JsonConvert.DeserializeObject(value, type, JsonWriter.Settings);
        }
    }
}
