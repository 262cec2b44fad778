// Stand-in for the LitJson library the game ships as MIVEFEN.LitJson (JsonMapper, JsonInclude);
// not the real library. Hands on to Newtonsoft.Json: objects are written as their public instance
// fields plus the private ones marked [JsonInclude]; properties are not written. Enums are
// numbers, arrays and lists are replaced (not appended to) when read.
using System;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace MIVEFEN.LitJson
{
	[AttributeUsage(AttributeTargets.Field)]
	public class JsonIncludeAttribute : Attribute
	{
	}

	public static class JsonMapper
	{
		private static readonly JsonSerializerSettings settings = new JsonSerializerSettings {
			ContractResolver = new FieldsContractResolver(),
			ObjectCreationHandling = ObjectCreationHandling.Replace,
			ReferenceLoopHandling = ReferenceLoopHandling.Error,
			Culture = System.Globalization.CultureInfo.InvariantCulture
		};

		public static string ToJson(object obj)
		{
			return JsonConvert.SerializeObject(obj, settings);
		}

		public static T ToObject<T>(string json)
		{
			return JsonConvert.DeserializeObject<T>(json, settings);
		}

		private class FieldsContractResolver : DefaultContractResolver
		{
			protected override List<MemberInfo> GetSerializableMembers(Type objectType)
			{
				List<MemberInfo> members = new List<MemberInfo>();
				for (Type t = objectType; t != null && t != typeof(object); t = t.BaseType) {
					foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
						if (field.IsPublic || field.IsDefined(typeof(JsonIncludeAttribute), false))
							members.Add(field);
					}
				}
				return members;
			}

			protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
			{
				JsonProperty property = base.CreateProperty(member, memberSerialization);
				FieldInfo field = member as FieldInfo;
				if (field != null) {
					property.Readable = true;
					property.Writable = !field.IsInitOnly;
				}
				return property;
			}
		}
	}
}
