/*
 * Builds JSON text as calls arrive, using a stack for the closing bracket of each open object or
 * list. Each key gets a leading comma unless it is the first entry of its container.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

/// <summary>
/// Writes a request body in call order. The first add or startList opens the top object; ToString closes
/// whatever is still open.
/// </summary>
public class JsonBuilder
{
	StringBuilder json = new StringBuilder();
	/// <summary>
	/// Innermost container on top, which is the order ToString appends the closers in.
	/// </summary>
	Stack<char> open = new Stack<char>();
	/// <summary>
	/// Stays true until the current container gets its first entry, so that entry gets no leading
	/// comma.
	/// </summary>
	bool first = true;

	public JsonBuilder add(string key, object value) {
		this.key(key);
		write(value);
		first = false;
		return this;
	}

	public JsonBuilder startDictionary() {
		if (open.Count > 0) separate();
		json.Append('{');
		open.Push('}');
		first = true;
		return this;
	}

	public JsonBuilder endDictionary() {
		return end();
	}

	public JsonBuilder startList(string key) {
		this.key(key);
		json.Append('[');
		open.Push(']');
		first = true;
		return this;
	}

	public JsonBuilder endList() {
		return end();
	}

	JsonBuilder end() {
		json.Append(open.Pop());
		first = false;
		return this;
	}

	void key(string key) {
		// A key written while nothing is open first opens the top-level object.
		if (open.Count == 0) startDictionary();
		separate();
		write(key);
		json.Append(':');
	}

	void separate() {
		if (!first) json.Append(',');
	}

	void write(object value) {
		if (value == null) json.Append("null");
		else if (value is string) writeString((string)value);
		else if (value is bool) json.Append((bool)value ? "true" : "false");
		else if (value is IFormattable) json.Append(((IFormattable)value).ToString(null, CultureInfo.InvariantCulture));
		else {
			// Any other non-null value is enumerated as an array, so a list of 1, 2 and 3 becomes
			// [1,2,3], with nested items written recursively.
			json.Append('[');
			string sep = "";
			foreach (object o in (IEnumerable)value) {
				json.Append(sep);
				write(o);
				sep = ",";
			}
			json.Append(']');
		}
	}

	void writeString(string s) {
		json.Append('"');
		foreach (char c in s) {
			if (c == '"' || c == '\\') json.Append('\\').Append(c);
			else if (c < ' ') json.Append("\\u").Append(((int)c).ToString("x4"));
			else json.Append(c);
		}
		json.Append('"');
	}

	public override string ToString() {
		if (json.Length == 0) return "{}";
		StringBuilder s = new StringBuilder(json.ToString());
		// Closers are added only to the returned copy, so the builder stays open and later calls
		// can still add to it.
		foreach (char c in open) s.Append(c);
		return s.ToString();
	}
}
