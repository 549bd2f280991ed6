/*
 * toObject, toObjectArray, toList, toDictionary and convertObject all lead into convert, which
 * turns one parsed value into the requested type. convert in turn calls fill, which copies a
 * dictionary's entries onto an object's members by name. getMembers builds a type's name-to-member
 * table once and keeps it in the cache it is given, which is memberCache unless the caller
 * supplies one. A key with no matching member is ignored, and a member that fails to convert is
 * logged and skipped, so one bad value does not stop the rest. The remaining methods are small
 * helpers for logging, null-checked callbacks, server time, buttons, components, coroutines and UI
 * creation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using UnityEngine;

/// <summary>
/// Logging, callbacks, time and the mapping of MiniJSON values (dictionaries, lists, long, double, string,
/// bool) onto the project's data classes: a key sets the field or settable property of the same name.
/// </summary>
public static class Util
{
	/// <summary>
	/// Sets one field or property of a mapped type; cached per type by name.
	/// </summary>
	public class IMemberOperator
	{
		public Type type;
		FieldInfo field;
		PropertyInfo property;

		public IMemberOperator(FieldInfo f) { field = f; type = f.FieldType; }
		public IMemberOperator(PropertyInfo p) { property = p; type = p.PropertyType; }

		public object get(object target) {
			// A property without a getter reads as null, so fill converts a fresh value for it
			// instead of filling it in place.
			return field != null ? field.GetValue(target) : property.CanRead ? property.GetValue(target, null) : null;
		}

		public void set(object target, object value) {
			if (field != null) field.SetValue(target, value);
			else property.SetValue(target, value, null);
		}
	}

	/// <summary>
	/// Used by every call that passes no cache of its own; entries are only added.
	/// </summary>
	static Dictionary<Type, Dictionary<string, IMemberOperator>> memberCache = new Dictionary<Type, Dictionary<string, IMemberOperator>>();

	public static void Log(object format, params object[] args) {
		Debug.Log(text(format, args));
	}

	public static void LogError(object format, params object[] args) {
		Debug.LogError(text(format, args));
	}

	public static void LogWarning(object format, params object[] args) {
		Debug.LogWarning(text(format, args));
	}

	/// <summary>
	/// With no args the text is returned unchanged, so a message containing braces is not parsed as
	/// a format string.
	/// </summary>
	static string text(object format, object[] args) {
		string s = format == null ? "null" : format.ToString();
		return args == null || args.Length == 0 ? s : string.Format(s, args);
	}

	public static void trigger(Action action) {
		if (action != null) action();
	}

	public static void trigger<T>(Action<T> action, T arg) {
		if (action != null) action(arg);
	}

	public static T toObject<T>(T obj, Dictionary<string, object> dict) {
		if (dict == null) return default(T);
		object o = obj;
		// With no object given, one is created through its parameterless constructor, non-public
		// allowed; fill then sets only the keys that are present.
		if (o == null) o = Activator.CreateInstance(typeof(T), true);
		return (T)fill(o, dict, memberCache);
	}

	public static T toObjectArray<T>(List<object> list) {
		return toObjectArray<T>(list, null);
	}

	public static T toObjectArray<T>(List<object> list, Dictionary<Type, Dictionary<string, IMemberOperator>> operators) {
		if (list == null) return default(T);
		// T is the whole target type, e.g. List<Foo> or Foo[], not the element type.
		return (T)convert(list, typeof(T), operators ?? memberCache);
	}

	public static List<T> toList<T>(this List<object> list) {
		return toObjectArray<List<T>>(list);
	}

	public static Dictionary<K, V> toDictionary<K, V>(Dictionary<string, object> dict) {
		if (dict == null) return null;
		return (Dictionary<K, V>)convert(dict, typeof(Dictionary<K, V>), memberCache);
	}

	public static T convertObject<T>(this object obj) {
		return convertObject<T>(obj, default(T));
	}

	public static T convertObject<T>(object obj, T defaultValue) {
		if (obj == null) return defaultValue;
		try {
			// Any failure inside convert, such as an unknown enum name or a bad number string,
			// returns defaultValue with a warning.
			return (T)convert(obj, typeof(T), memberCache);
		} catch (Exception e) {
			LogWarning("convertObject<{0}>: {1}", typeof(T).Name, e.Message);
			return defaultValue;
		}
	}

	public static T[] toArray<T>(IEnumerable<T> items) {
		return new List<T>(items).ToArray();
	}

	static object convert(object value, Type type, Dictionary<Type, Dictionary<string, IMemberOperator>> operators) {
		// null becomes the zero value for a value type (0, false) and null for anything else.
		if (value == null) return type.IsValueType ? Activator.CreateInstance(type) : null;
		Type nullable = Nullable.GetUnderlyingType(type);
		// A Nullable<int> target is mapped as int.
		if (nullable != null) type = nullable;
		// A value already of the target type is returned unchanged, except a list bound for a
		// generic type, which is rebuilt so its elements are converted.
		if (type == typeof(object) || (type.IsInstanceOfType(value) && !(value is IList && type.IsGenericType))) return value;
		if (type.IsEnum) {
			// Enum names match regardless of case; numbers go through Int64, so 2.0 gives member
			// 2.
			if (value is string) return Enum.Parse(type, (string)value, true);
			return Enum.ToObject(type, Convert.ToInt64(value, CultureInfo.InvariantCulture));
		}
		if (type == typeof(string)) return Convert.ToString(value, CultureInfo.InvariantCulture);
		if (type.IsPrimitive || type == typeof(decimal)) {
			// Numeric strings are parsed as invariant-culture doubles first; a string for bool is
			// left for Convert to read as true or false text.
			if (value is string && type != typeof(bool)) value = double.Parse((string)value, CultureInfo.InvariantCulture);
			// Doubles bound for an integral type are rounded first; Math.Round rounds halves to
			// even, so 2.5 gives 2 and 3.5 gives 4.
			if (value is double && type != typeof(float) && type != typeof(double) && type != typeof(decimal)) value = Math.Round((double)value);
			return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
		}
		IList list = value as IList;
		// The array is sized to the list, and each element is converted in turn.
		if (type.IsArray && list != null) {
			Type element = type.GetElementType();
			Array array = Array.CreateInstance(element, list.Count);
			for (int i = 0; i < list.Count; i++) array.SetValue(convert(list[i], element, operators), i);
			return array;
		}
		// Covers generic IList types with a parameterless constructor, e.g. List<int> built from a
		// list of longs.
		if (type.IsGenericType && list != null && typeof(IList).IsAssignableFrom(type)) {
			Type element = type.GetGenericArguments()[0];
			IList result = (IList)Activator.CreateInstance(type);
			foreach (object item in list) result.Add(convert(item, element, operators));
			return result;
		}
		Dictionary<string, object> dict = value as Dictionary<string, object>;
		// Any other value that is not a JSON object cannot be mapped and throws; fill and
		// convertObject catch this, while toObjectArray and toDictionary do not.
		if (dict == null) throw new InvalidCastException("cannot map " + value.GetType().Name + " to " + type.Name);
		if (type.IsGenericType && typeof(IDictionary).IsAssignableFrom(type)) {
			Type[] args = type.GetGenericArguments();
			IDictionary result = (IDictionary)Activator.CreateInstance(type);
			// Keys are converted as well, so the key "3" becomes 3 for a Dictionary<int, V>.
			foreach (var kv in dict) result[convert(kv.Key, args[0], operators)] = convert(kv.Value, args[1], operators);
			return result;
		}
		// Any other class is built through its constructor (non-public allowed) and then filled.
		return fill(Activator.CreateInstance(type, true), dict, operators);
	}

	static object fill(object obj, Dictionary<string, object> dict, Dictionary<Type, Dictionary<string, IMemberOperator>> operators) {
		Dictionary<string, IMemberOperator> members = getMembers(obj.GetType(), operators);
		foreach (var kv in dict) {
			IMemberOperator op;
			// Keys without a matching member are skipped silently.
			if (!members.TryGetValue(kv.Key, out op)) continue;
			try {
				// A nested object is filled in place, so copies sharing it (ItemInfo.clone's SubData) see the update.
				object cur = kv.Value is Dictionary<string, object> ? op.get(obj) : null;
				// A dictionary-typed member is replaced rather than filled, because fill would try
				// to match the keys against the dictionary's own fields.
				op.set(obj, cur != null && !(cur is IDictionary) ? fill(cur, (Dictionary<string, object>)kv.Value, operators) : convert(kv.Value, op.type, operators));
			} catch (Exception e) {
				// The failure is logged for this member only, and the remaining keys are still
				// applied.
				LogWarning("{0}.{1}: {2}", obj.GetType().Name, kv.Key, e.Message);
			}
		}
		return obj;
	}

	static Dictionary<string, IMemberOperator> getMembers(Type type, Dictionary<Type, Dictionary<string, IMemberOperator>> operators) {
		Dictionary<string, IMemberOperator> members;
		if (operators.TryGetValue(type, out members)) return members;
		members = new Dictionary<string, IMemberOperator>();
		const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		// Walks from the type up through its base types; DeclaredOnly limits each step to that
		// level's own members, and the ContainsKey checks let a derived member win over a base
		// member of the same name, with a property winning over a field at the same level.
		for (Type t = type; t != null && t != typeof(object); t = t.BaseType) {
			foreach (PropertyInfo p in t.GetProperties(flags)) {
				// A property qualifies if it has a setter of any visibility and no index
				// parameters.
				if (p.GetSetMethod(true) != null && p.GetIndexParameters().Length == 0 && !members.ContainsKey(p.Name))
					members[p.Name] = new IMemberOperator(p);
			}
			foreach (FieldInfo f in t.GetFields(flags)) {
				// Backing fields of auto-properties are marked compiler-generated and are left
				// out, because the property itself is mapped.
				if (!f.IsDefined(typeof(System.Runtime.CompilerServices.CompilerGeneratedAttribute), false) && !members.ContainsKey(f.Name))
					members[f.Name] = new IMemberOperator(f);
			}
		}
		// The table is cached even when empty, so each type is reflected once per cache.
		operators[type] = members;
		return members;
	}

	public static DateTime longToDateTime(long time) {
		// time is seconds since the Unix epoch, shifted by DataStore.serverTimeOffset.
		return DataStore.unixEpoch.AddSeconds(time + DataStore.serverTimeOffset);
	}

	public static bool equalServerDate(long time) {
		// Both times get the same offset before their dates are compared, so two times an hour
		// apart across midnight count as different days.
		return longToDateTime(time).Date == longToDateTime(DataStore.serverTime).Date;
	}

	public static void enableButton(GameObject go, bool enable) {
		if (go == null) return;
		UIButton button = go.GetComponent<UIButton>();
		// A UIButton is switched through isEnabled; without one the Collider is toggled instead,
		// and an object with neither is left unchanged.
		if (button != null) button.isEnabled = enable;
		else if (go.GetComponent<Collider>() != null) go.GetComponent<Collider>().enabled = enable;
	}

	public static T getComponent<T>(Component c) where T : Component {
		return c == null ? null : c.GetComponent<T>();
	}

	public static T getComponent<T>(GameObject go) where T : Component {
		return go == null ? null : go.GetComponent<T>();
	}

	public static T getOrAddComponent<T>(GameObject go) where T : Component {
		T c = go.GetComponent<T>();
		return c != null ? c : go.AddComponent<T>();
	}

	/// <summary>
	/// wait is yielded unchanged: null resumes on the next frame, and WaitForEndOfFrame resumes
	/// after rendering; nothing runs until the enumerator is started as a coroutine.
	/// </summary>
	public static IEnumerator runAt(Action action, object wait) {
		yield return wait;
		action();
	}

	public static IEnumerator runAtEndOfFrame(Action action) {
		return runAt(action, new WaitForEndOfFrame());
	}

	public static IEnumerator runAtNextFrame(Action action) {
		return runAt(action, null);
	}

	public static string toUtf8String(byte[] bytes) {
		return bytes == null ? null : Encoding.UTF8.GetString(bytes);
	}

	public static string getString(Dictionary<string, string> strings, string key) {
		string s;
		// A missing key returns the key itself, so an unknown name shows as its own text; a null
		// key returns null.
		return key != null && strings.TryGetValue(key, out s) ? s : key;
	}

	/// <summary>
	/// The prefab at path instantiated under "UI Root", or null (logged) when there is none.
	/// </summary>
	public static T createUI<T>(string path) where T : Component {
		GameObject prefab = Resources.Load(path) as GameObject;
		if (prefab == null) {
			LogError("could not load {0} prefab", path);
			return null;
		}
		// The prefab is parented under the object named "UI Root" via NGUITools.AddChild;
		// GetComponent returns null if the prefab's root has no T.
		return NGUITools.AddChild(GameObject.Find("UI Root"), prefab).GetComponent<T>();
	}

	public static void destroyAllChildrenImmediate(GameObject go) {
		Transform t = go.transform;
		// Counts down so that removing children does not shift the indices still to be visited.
		for (int i = t.childCount - 1; i >= 0; i--) UnityEngine.Object.DestroyImmediate(t.GetChild(i).gameObject);
	}
}
