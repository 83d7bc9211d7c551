// Stand-in for FullSerializer's reflection and converters: Newtonsoft.Json settings that serialize what FullSerializer
// would (public fields, [SerializeField] fields, auto-properties) and keep the runtime type of values held as object.
using System;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace FullSerializer
{
    internal static class fsNewtonsoft
    {
        private static readonly fsContractResolver resolver = new fsContractResolver();

        internal static JsonSerializer Create()
        {
            return JsonSerializer.Create(new JsonSerializerSettings
            {
                ContractResolver = resolver,
                TypeNameHandling = TypeNameHandling.Auto, // a subclass held in a base-typed member keeps its type
                ObjectCreationHandling = ObjectCreationHandling.Replace,
                DateParseHandling = DateParseHandling.None,
            });
        }
    }

    internal sealed class fsContractResolver : DefaultContractResolver
    {
        protected override List<MemberInfo> GetSerializableMembers(Type type)
        {
            var members = new List<MemberInfo>();
            var names = new HashSet<string>();
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                // Only [NonSerialized] excludes a member here, and only public access or
                // [SerializeField] includes one. FullSerializer's own [fsIgnore] and [fsProperty]
                // attributes are not checked.
                foreach (FieldInfo f in t.GetFields(flags))
                    if (!f.IsDefined(typeof(NonSerializedAttribute), false) && !f.Name.StartsWith("<") && (f.IsPublic || HasSerializeField(f)) && names.Add(f.Name))
                        members.Add(f);
                foreach (PropertyInfo p in t.GetProperties(flags))
                {
                    bool auto = p.GetIndexParameters().Length == 0 && p.GetMethod != null && p.SetMethod != null
                        && t.GetField("<" + p.Name + ">k__BackingField", flags) != null;
                    if (auto && (p.GetMethod.IsPublic || HasSerializeField(p)) && names.Add(p.Name))
                        members.Add(p);
                }
            }
            return members;
        }

        // Unity's [SerializeField] is matched by name so this folder needs no Unity.
        private static bool HasSerializeField(MemberInfo m)
        {
            foreach (object a in m.GetCustomAttributes(true))
                if (a.GetType().Name == "SerializeField" || a.GetType().Name == "SerializeFieldAttribute")
                    return true;
            return false;
        }

        protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
        {
            JsonProperty p = base.CreateProperty(member, memberSerialization);
            p.Readable = true;
            var f = member as FieldInfo;
            p.Writable = f != null ? !f.IsInitOnly : true;
            if (p.PropertyType == typeof(object))
                p.Converter = fsBoxedConverter.Instance;
            return p;
        }

        protected override JsonArrayContract CreateArrayContract(Type objectType)
        {
            JsonArrayContract c = base.CreateArrayContract(objectType);
            if (c.CollectionItemType == null || c.CollectionItemType == typeof(object))
                c.ItemConverter = fsBoxedConverter.Instance;
            return c;
        }

        protected override JsonDictionaryContract CreateDictionaryContract(Type objectType)
        {
            JsonDictionaryContract c = base.CreateDictionaryContract(objectType);
            if (c.DictionaryValueType == null || c.DictionaryValueType == typeof(object))
                c.ItemConverter = fsBoxedConverter.Instance;
            return c;
        }
    }

    // A value held as object is written {"$t": its type, "$v": its value}; strings and bools stay plain JSON.
    internal sealed class fsBoxedConverter : JsonConverter
    {
        internal static readonly fsBoxedConverter Instance = new fsBoxedConverter();
        private const string TypeKey = "$t", ValueKey = "$v";

        public override bool CanConvert(Type objectType)
        {
            return true;
        }

        /// <summary>
        /// The "$t"/"$v" wrapper is specific to this stub. FullSerializer records a runtime type
        /// under a "$type" key, so boxed values written by one are not read back as boxed by the
        /// other.
        /// </summary>
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if (value == null || value is string || value is bool)
            {
                writer.WriteValue(value);
                return;
            }
            writer.WriteStartObject();
            writer.WritePropertyName(TypeKey);
            writer.WriteValue(TypeName(value.GetType()));
            writer.WritePropertyName(ValueKey);
            serializer.Serialize(writer, value, value.GetType());
            writer.WriteEndObject();
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
                return null;
            JToken token = JToken.Load(reader);
            if (IsBoxed(token))
                return token[ValueKey].ToObject(ResolveType((string)token[TypeKey]), serializer);
            var plain = token as JValue;
            return plain != null ? plain.Value : token.ToObject(objectType, serializer);
        }

        internal static bool IsBoxed(JToken token)
        {
            var o = token as JObject;
            return o != null && o.Count == 2 && o[TypeKey] is JValue && o[ValueKey] != null;
        }

        // "Full.Name, Assembly" without version, generic arguments and arrays included; Type.GetType reads it back.
        private static string TypeName(Type t)
        {
            return TypeNameNoAssembly(t) + ", " + t.Assembly.GetName().Name;
        }

        private static string TypeNameNoAssembly(Type t)
        {
            if (t.IsArray)
                return TypeNameNoAssembly(t.GetElementType()) + "[" + new string(',', t.GetArrayRank() - 1) + "]";
            if (!t.IsGenericType || t.IsGenericTypeDefinition)
                return t.FullName;
            var args = new List<string>();
            foreach (Type a in t.GetGenericArguments())
                args.Add("[" + TypeName(a) + "]");
            return t.GetGenericTypeDefinition().FullName + "[" + string.Join(",", args) + "]";
        }

        private static Type ResolveType(string name)
        {
            return Type.GetType(name, FindAssembly, null, true);
        }

        // Matches by simple name, so a rebuilt assembly with another version still resolves.
        private static Assembly FindAssembly(AssemblyName name)
        {
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                if (a.GetName().Name == name.Name)
                    return a;
            return Assembly.Load(name.Name);
        }
    }
}
