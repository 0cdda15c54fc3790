/*
 * Converts between JSON text and game data. JsonDecode gives MiniJSON's generic shapes, and
 * CastValue builds a typed value from them, recursing through GetFields, GetDictFields and
 * GetListFields. GiantNetElement and IGiantCollection types are handed to their own UpdateValues.
 * UpdateValue refreshes an existing server data object in place rather than replacing it.
 * JsonEncode2 goes the other way, writing values by reflection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;

namespace AL
{
	public static class Util
	{
		public static string StringFormat(this string format, params object[] args)
		{
			return string.Format(format, args);
		}

		// MiniJSON 의 모양(Dictionary<string,object>, List<object>, long, double, string, bool, null)으로 푼다
		public static object JsonDecode(string json)
		{
			return MiniJSON.Json.Deserialize(json);
		}

		// 사전, 목록, 기본형과 객체의 public 필드를 JSON 문자열로 쓴다
		public static string JsonEncode2(object obj)
		{
			StringBuilder sb = new StringBuilder();
			WriteJson(sb, obj);
			return sb.ToString();
		}

		static void WriteJson(StringBuilder sb, object obj)
		{
			if (obj == null)
			{
				sb.Append("null");
				return;
			}

			Type type = obj.GetType();
			// String and IDictionary are tested before IEnumerable; otherwise a string would be
			// written as an array of chars and a dictionary as an array of its entries.
			if (obj is string)
			{
				WriteString(sb, (string)obj);
			}
			else if (obj is bool)
			{
				sb.Append((bool)obj ? "true" : "false");
			}
			else if (type.IsEnum)
			{
				// Enums are written as their number, e.g. ROLE.TANK as 1.
				sb.Append(Convert.ToInt64(obj).ToString(CultureInfo.InvariantCulture));
			}
			else if (obj is float)
			{
				sb.Append(((float)obj).ToString("R", CultureInfo.InvariantCulture));
			}
			else if (obj is double)
			{
				sb.Append(((double)obj).ToString("R", CultureInfo.InvariantCulture));
			}
			else if (type.IsPrimitive || obj is decimal)
			{
				sb.Append(Convert.ToString(obj, CultureInfo.InvariantCulture));
			}
			else if (obj is IDictionary)
			{
				sb.Append('{');
				bool first = true;
				foreach (DictionaryEntry entry in (IDictionary)obj)
				{
					if (!first) sb.Append(',');
					first = false;
					WriteString(sb, Convert.ToString(entry.Key, CultureInfo.InvariantCulture));
					sb.Append(':');
					WriteJson(sb, entry.Value);
				}
				sb.Append('}');
			}
			else if (obj is IEnumerable)
			{
				sb.Append('[');
				bool first = true;
				foreach (object item in (IEnumerable)obj)
				{
					if (!first) sb.Append(',');
					first = false;
					WriteJson(sb, item);
				}
				sb.Append(']');
			}
			else
			{
				// Any other object becomes a JSON object of its public instance fields; properties
				// are not written and [NonSerialized] fields are skipped.
				sb.Append('{');
				bool first = true;
				FieldInfo[] fields = type.GetFields(BindingFlags.Public | BindingFlags.Instance);
				for (int i = 0; i < fields.Length; i++)
				{
					if (fields[i].IsNotSerialized) continue;
					if (!first) sb.Append(',');
					first = false;
					WriteString(sb, fields[i].Name);
					sb.Append(':');
					WriteJson(sb, fields[i].GetValue(obj));
				}
				sb.Append('}');
			}
		}

		static void WriteString(StringBuilder sb, string str)
		{
			sb.Append('"');
			for (int i = 0; i < str.Length; i++)
			{
				char c = str[i];
				switch (c)
				{
					case '"': sb.Append("\\\""); break;
					case '\\': sb.Append("\\\\"); break;
					case '\b': sb.Append("\\b"); break;
					case '\f': sb.Append("\\f"); break;
					case '\n': sb.Append("\\n"); break;
					case '\r': sb.Append("\\r"); break;
					case '\t': sb.Append("\\t"); break;
					default:
						if (c < ' ')
						{
							sb.Append("\\u");
							sb.Append(((int)c).ToString("x4"));
						}
						else
						{
							sb.Append(c);
						}
						break;
				}
			}
			sb.Append('"');
		}

		// JSON 모양의 값을 type 으로 바꾼다 (기본형, enum, 목록, 배열, 사전, 서버 데이터 요소, 필드를 가진 객체)
		public static object CastValue(Type type, object value)
		{
			if (value == null)
			{
				// Null becomes the default of a value type (0, false, an enum's 0) and null for
				// anything else.
				return type.IsValueType ? Activator.CreateInstance(type) : null;
			}

			// A value already of the wanted type is returned unchanged, e.g. a decoded
			// Dictionary<string,object> for a field typed IDictionary.
			if (type.IsInstanceOfType(value))
			{
				return value;
			}

			if (type == typeof(string))
			{
				return Convert.ToString(value, CultureInfo.InvariantCulture);
			}

			if (type.IsEnum)
			{
				// Enums accept a number, a numeric string such as "2", or a member name;
				// Enum.Parse throws on an unknown name.
				if (value is string)
				{
					long number;
					if (long.TryParse((string)value, NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
					{
						return Enum.ToObject(type, number);
					}
					return Enum.Parse(type, (string)value);
				}
				return Enum.ToObject(type, Convert.ToInt64(value, CultureInfo.InvariantCulture));
			}

			if (type == typeof(bool) && value is string)
			{
				string str = (string)value;
				// Only "1" and "true" in any case give true; every other string gives false.
				return str == "1" || string.Equals(str, "true", StringComparison.OrdinalIgnoreCase);
			}

			if (type.IsPrimitive || type == typeof(decimal))
			{
				// MiniJSON hands numbers over as long or double; ChangeType narrows them to the
				// wanted type and throws OverflowException when the number does not fit.
				return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
			}

			if (type.IsArray)
			{
				IList source = value as IList;
				Type elementType = type.GetElementType();
				Array array = Array.CreateInstance(elementType, source.Count);
				for (int i = 0; i < source.Count; i++)
				{
					array.SetValue(CastValue(elementType, source[i]), i);
				}
				return array;
			}

			// Server data types are checked before the plain IDictionary and IList branches, so
			// they fill themselves through their own UpdateValues with isClear true.
			if (typeof(GiantNetElement).IsAssignableFrom(type))
			{
				var element = (GiantNetElement)Activator.CreateInstance(type);
				element.UpdateValues(value as IDictionary, true);
				return element;
			}

			if (typeof(IGiantCollection).IsAssignableFrom(type))
			{
				var collection = (IGiantCollection)Activator.CreateInstance(type);
				collection.UpdateValues(value, true);
				return collection;
			}

			if (typeof(IDictionary).IsAssignableFrom(type))
			{
				IDictionary dict = (IDictionary)Activator.CreateInstance(type);
				GetDictFields(dict, value);
				return dict;
			}

			if (typeof(IList).IsAssignableFrom(type))
			{
				IList list = (IList)Activator.CreateInstance(type);
				GetListFields(list, value);
				return list;
			}

			// Any other type needs a parameterless constructor; its public fields are filled from
			// the decoded dictionary.
			return GetFields(Activator.CreateInstance(type), value);
		}

		// 이미 있는 서버 데이터 요소(GiantNetElement, GiantDictionary, GiantList)는 그 자리에서 갱신하고, 그 밖은 type 의 새 값으로 바꾼다
		public static object UpdateValue(Type type, object current, object value, bool isClear)
		{
			GiantNetElement element = current as GiantNetElement;
			// An existing element is updated in place only from a dictionary; any other value
			// falls through, and CastValue's result replaces the element.
			if (element != null && value is IDictionary)
			{
				element.UpdateValues((IDictionary)value, isClear);
				return element;
			}

			IGiantCollection collection = current as IGiantCollection;
			if (collection != null && value != null)
			{
				collection.UpdateValues(value, isClear);
				return collection;
			}

			return CastValue(type, value);
		}

		// data(사전)의 값을 obj 의 같은 이름의 public 필드에 넣는다
		public static T GetFields<T>(T obj, object data)
		{
			object target = obj;
			if (target == null)
			{
				target = Activator.CreateInstance(typeof(T));
			}

			IDictionary dict = data as IDictionary;
			if (dict != null)
			{
				// Fields come from the runtime type, so CastValue's call with T as object still
				// fills the real type. A struct is changed in its boxed copy, and that copy is
				// what is returned.
				FieldInfo[] fields = target.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance);
				for (int i = 0; i < fields.Length; i++)
				{
					// Fields without a key keep their value, and keys without a field are ignored.
					if (dict.Contains(fields[i].Name))
					{
						fields[i].SetValue(target, CastValue(fields[i].FieldType, dict[fields[i].Name]));
					}
				}
			}

			return (T)target;
		}

		// data(사전)의 항목을 키와 값의 형에 맞춰 dict 에 넣는다
		public static void GetDictFields(IDictionary dict, object data)
		{
			IDictionary source = data as IDictionary;
			if (source == null)
			{
				return;
			}

			Type[] types = GetGenericArguments(dict.GetType(), typeof(Dictionary<,>));
			foreach (DictionaryEntry entry in source)
			{
				// Keys are cast too, e.g. for Dictionary<int,string> the JSON key "5" becomes the
				// int 5. An existing key is overwritten and other entries stay.
				dict[CastValue(types[0], entry.Key)] = CastValue(types[1], entry.Value);
			}
		}

		// data(목록)의 항목을 원소의 형에 맞춰 list 에 더한다
		public static void GetListFields(IList list, object data)
		{
			IList source = data as IList;
			if (source == null)
			{
				return;
			}

			Type elementType = GetGenericArguments(list.GetType(), typeof(List<>))[0];
			for (int i = 0; i < source.Count; i++)
			{
				list.Add(CastValue(elementType, source[i]));
			}
		}

		static Type[] GetGenericArguments(Type type, Type definition)
		{
			// Base types are walked, so a class deriving from Dictionary<,> or List<> still yields
			// its type arguments; without one, object is used.
			for (Type t = type; t != null; t = t.BaseType)
			{
				if (t.IsGenericType && t.GetGenericTypeDefinition() == definition)
				{
					return t.GetGenericArguments();
				}
			}
			return new Type[] { typeof(object), typeof(object) };
		}
	}
}
