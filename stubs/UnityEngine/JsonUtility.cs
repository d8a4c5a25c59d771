// Stand-in for Unity's UnityEngine.JsonUtility: JSON for [Serializable] types (public and [SerializeField] fields, nested
// serializable classes/structs, arrays, List<T>, enums as numbers, Vector3/Quaternion/Color... as {"x":..}).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Text.Json;

#pragma warning disable SYSLIB0050 // IsNotSerialized / TypeAttributes.Serializable are what [NonSerialized] / [Serializable] compile to

namespace UnityEngine
{
	public static class JsonUtility
	{
		public static string ToJson(object obj) { return ToJson(obj, false); }
		public static string ToJson(object obj, bool prettyPrint)
		{
			if (obj == null) return "";
			StringBuilder sb = new StringBuilder();
			WriteObject(sb, obj, obj.GetType(), prettyPrint, 0);
			return sb.ToString();
		}

		public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }
		public static object FromJson(string json, Type type)
		{
			if (string.IsNullOrEmpty(json)) return null;
			// Any type is instantiated here; Unity's FromJson throws an ArgumentException for
			// MonoBehaviour and ScriptableObject types, which need FromJsonOverwrite instead.
			object obj = CreateInstance(type);
			FromJsonOverwrite(json, obj);
			return obj;
		}
		public static void FromJsonOverwrite(string json, object objectToOverwrite)
		{
			if (string.IsNullOrEmpty(json)) return;
			using (JsonDocument doc = JsonDocument.Parse(json))
			{
				if (doc.RootElement.ValueKind != JsonValueKind.Object) throw new ArgumentException("JSON must represent an object type.");
				ReadFields(doc.RootElement, objectToOverwrite);
			}
		}

		// fields Unity serializes: instance, not readonly/const, public or [SerializeField], not [NonSerialized], of a serializable type; base class fields first
		private static List<FieldInfo> SerializedFields(Type type)
		{
			List<FieldInfo> result = new List<FieldInfo>();
			if (type == null || type == typeof(object) || type == typeof(ValueType)) return result;
			result.AddRange(SerializedFields(type.BaseType));
			foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) continue;
				if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) continue;
				if (!IsSerializableType(f.FieldType)) continue;
				result.Add(f);
			}
			return result;
		}
		private static bool IsSerializableType(Type t)
		{
			if (t.IsPrimitive || t == typeof(string) || t.IsEnum) return t != typeof(IntPtr) && t != typeof(UIntPtr);
			if (t.IsArray) return t.GetArrayRank() == 1 && !ElementType(t).IsArray && !IsList(ElementType(t)) && IsSerializableType(ElementType(t));
			if (IsList(t)) return !ElementType(t).IsArray && !IsList(ElementType(t)) && IsSerializableType(ElementType(t));
			if (t.IsAbstract || t.IsInterface || t.IsGenericTypeDefinition || t == typeof(object)) return false;
			return (t.Attributes & TypeAttributes.Serializable) != 0;
		}
		private static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }
		private static Type ElementType(Type t) { return t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0]; }
		private static object CreateInstance(Type t)
		{
			if (t == typeof(string)) return "";
			return Activator.CreateInstance(t, true);
		}

		#region writing
		private static void Indent(StringBuilder sb, bool pretty, int depth)
		{
			if (!pretty) return;
			sb.Append('\n');
			sb.Append(' ', depth * 4);
		}
		private static void WriteObject(StringBuilder sb, object obj, Type type, bool pretty, int depth)
		{
			sb.Append('{');
			bool first = true;
			foreach (FieldInfo f in SerializedFields(type))
			{
				if (!first) sb.Append(',');
				first = false;
				Indent(sb, pretty, depth + 1);
				WriteString(sb, f.Name);
				sb.Append(pretty ? ": " : ":");
				WriteValue(sb, f.GetValue(obj), f.FieldType, pretty, depth + 1);
			}
			if (!first) Indent(sb, pretty, depth);
			sb.Append('}');
		}
		private static void WriteValue(StringBuilder sb, object value, Type type, bool pretty, int depth)
		{
			if (type == typeof(string)) { WriteString(sb, (string)value ?? ""); return; }
			if (type == typeof(bool)) { sb.Append((bool)value ? "true" : "false"); return; }
			if (type.IsEnum) { sb.Append(Convert.ToInt64(value).ToString(CultureInfo.InvariantCulture)); return; }
			if (type == typeof(float)) { WriteFloat(sb, (float)value); return; }
			if (type == typeof(double)) { WriteDouble(sb, (double)value); return; }
			if (type == typeof(char)) { sb.Append(((int)(char)value).ToString(CultureInfo.InvariantCulture)); return; }
			if (type.IsPrimitive) { sb.Append(Convert.ToString(value, CultureInfo.InvariantCulture)); return; }
			if (type.IsArray || IsList(type))
			{
				Type et = ElementType(type);
				sb.Append('[');
				int count = 0;
				if (value != null)
				{
					foreach (object item in (IEnumerable)value)
					{
						if (count++ > 0) sb.Append(',');
						Indent(sb, pretty, depth + 1);
						WriteValue(sb, item, et, pretty, depth + 1);
					}
				}
				if (count > 0) Indent(sb, pretty, depth);
				sb.Append(']');
				return;
			}
			// nested serializable class/struct: a null class is written with its default values, as Unity does
			if (value == null) value = CreateInstance(type);
			// Nested objects recurse with no depth cap in this stub; Unity's serializer stops at
			// ten levels of nested serializable classes.
			WriteObject(sb, value, type, pretty, depth);
		}
		private static void WriteFloat(StringBuilder sb, float f)
		{
			string s = f.ToString("R", CultureInfo.InvariantCulture);
			sb.Append(s);
			if (!float.IsNaN(f) && !float.IsInfinity(f) && s.IndexOfAny(new char[] { '.', 'E', 'e' }) < 0) sb.Append(".0");
		}
		private static void WriteDouble(StringBuilder sb, double d)
		{
			string s = d.ToString("R", CultureInfo.InvariantCulture);
			sb.Append(s);
			if (!double.IsNaN(d) && !double.IsInfinity(d) && s.IndexOfAny(new char[] { '.', 'E', 'e' }) < 0) sb.Append(".0");
		}
		private static void WriteString(StringBuilder sb, string s)
		{
			sb.Append('"');
			foreach (char c in s)
			{
				switch (c)
				{
					case '"': sb.Append("\\\""); break;
					case '\\': sb.Append("\\\\"); break;
					case '\n': sb.Append("\\n"); break;
					case '\r': sb.Append("\\r"); break;
					case '\t': sb.Append("\\t"); break;
					case '\b': sb.Append("\\b"); break;
					case '\f': sb.Append("\\f"); break;
					default:
						if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4"));
						else sb.Append(c);
						break;
				}
			}
			sb.Append('"');
		}
		#endregion

		#region reading
		private static void ReadFields(JsonElement element, object target)
		{
			foreach (FieldInfo f in SerializedFields(target.GetType()))
			{
				JsonElement value;
				if (!element.TryGetProperty(f.Name, out value)) continue;
				object current = f.GetValue(target);
				object read;
				if (ReadValue(value, f.FieldType, current, out read)) f.SetValue(target, read);
			}
		}
		// false when the JSON value does not fit the type (the field keeps its value)
		private static bool ReadValue(JsonElement e, Type type, object current, out object result)
		{
			result = null;
			switch (e.ValueKind)
			{
				case JsonValueKind.Null:
				case JsonValueKind.Undefined:
					return false;
				case JsonValueKind.String:
					if (type == typeof(string)) { result = e.GetString(); return true; }
					return false;
				case JsonValueKind.True:
				case JsonValueKind.False:
					if (type == typeof(bool)) { result = e.GetBoolean(); return true; }
					return false;
				case JsonValueKind.Number:
					if (type == typeof(bool)) { result = e.GetDouble() != 0.0; return true; }
					if (type == typeof(float)) { result = (float)e.GetDouble(); return true; }
					if (type == typeof(double)) { result = e.GetDouble(); return true; }
					if (type.IsEnum || type.IsPrimitive)
					{
						long l;
						if (!e.TryGetInt64(out l)) l = (long)e.GetDouble();
						if (type.IsEnum) result = Enum.ToObject(type, l);
						else if (type == typeof(char)) result = (char)l;
						else result = Convert.ChangeType(l, type, CultureInfo.InvariantCulture);
						return true;
					}
					return false;
				case JsonValueKind.Array:
					if (!type.IsArray && !IsList(type)) return false;
					{
						Type et = ElementType(type);
						List<object> items = new List<object>();
						foreach (JsonElement item in e.EnumerateArray())
						{
							object read;
							if (!ReadValue(item, et, null, out read)) read = CreateInstance(et);
							items.Add(read);
						}
						if (type.IsArray)
						{
							Array array = Array.CreateInstance(et, items.Count);
							for (int i = 0; i < items.Count; i++) array.SetValue(items[i], i);
							result = array;
						}
						else
						{
							IList list = (IList)Activator.CreateInstance(type);
							foreach (object item in items) list.Add(item);
							result = list;
						}
						return true;
					}
				case JsonValueKind.Object:
					if (type.IsPrimitive || type == typeof(string) || type.IsEnum || type.IsArray || IsList(type)) return false;
					{
						object target = current ?? CreateInstance(type);
						ReadFields(e, target);
						result = target;
						return true;
					}
			}
			return false;
		}
		#endregion
	}
}
