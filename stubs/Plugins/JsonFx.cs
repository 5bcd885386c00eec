// Stand-in for the JsonFx.Json library: a thin shim over Newtonsoft.Json (public fields and get/set properties by name, JsonName, JsonOptIn).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace JsonFx.Json
{
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Enum | AttributeTargets.Class)]
	public class JsonNameAttribute : Attribute
	{
		public string Name;
		public JsonNameAttribute(string name) { Name = name; }
	}

	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct)]
	public class JsonOptInAttribute : Attribute { }

	internal class JsonFxResolver : DefaultContractResolver
	{
		internal static readonly JsonSerializerSettings Settings = new JsonSerializerSettings {
			ContractResolver = new JsonFxResolver(), ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
			ObjectCreationHandling = ObjectCreationHandling.Replace };

		protected override List<MemberInfo> GetSerializableMembers(Type objectType)
		{
			var flags = BindingFlags.Public | BindingFlags.Instance;
			var members = objectType.GetFields(flags).Cast<MemberInfo>()
				.Concat(objectType.GetProperties(flags).Where(p => p.GetIndexParameters().Length == 0 && p.GetGetMethod() != null && p.GetSetMethod() != null));
			if (objectType.IsDefined(typeof(JsonOptInAttribute), true))
				members = members.Where(m => m.IsDefined(typeof(JsonNameAttribute), true));
			return members.ToList();
		}

		protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
		{
			var prop = base.CreateProperty(member, memberSerialization);
			var name = member.GetCustomAttribute<JsonNameAttribute>(true);
			if (name != null) prop.PropertyName = name.Name;
			prop.Ignored = false;
			return prop;
		}
	}

	public class JsonReader
	{
		private readonly string m_text;

		public JsonReader(string input)
		{
			m_text = input;
		}

		// Untyped read: objects become Dictionary<string, object>, arrays object[], numbers int/long/double.
		public object Deserialize()
		{
			using (var reader = new JsonTextReader(new System.IO.StringReader(m_text)) { DateParseHandling = DateParseHandling.None })
				return Plain(JToken.ReadFrom(reader));
		}

		public static T Deserialize<T>(string value)
		{
			return JsonConvert.DeserializeObject<T>(value, JsonFxResolver.Settings);
		}

		private static object Plain(JToken token)
		{
			switch (token.Type)
			{
				case JTokenType.Object:
					var dic = new Dictionary<string, object>();
					foreach (var p in (JObject)token) dic[p.Key] = Plain(p.Value);
					return dic;
				case JTokenType.Array: return token.Select(Plain).ToArray();
				case JTokenType.Integer:
					long l = token.Value<long>();
					return (l >= int.MinValue && l <= int.MaxValue) ? (object)(int)l : l;
				case JTokenType.Null:
				case JTokenType.Undefined: return null;
				default: return ((JValue)token).Value;
			}
		}
	}

	public class JsonWriter
	{
		public static string Serialize(object value)
		{
			return JsonConvert.SerializeObject(value, JsonFxResolver.Settings);
		}
	}
}
