// Stand-in for the JSONObject library (a small JSON tree class). Parsing and printing are handed on to Newtonsoft.Json.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

/// <summary>
/// A JSON value. Objects and arrays keep their children in <see cref="list"/> (objects also keep
/// the names in <see cref="keys"/>, same order). Both lists are never null. Text that is not
/// valid JSON parses as NULL. Adding a field appends it, beside any of the same name (GetField
/// reads the first), so a field is replaced by removing it first.
/// </summary>
public class JSONObject
{
	public enum Type { NULL, STRING, NUMBER, OBJECT, ARRAY, BOOL }

	public Type type;
	public List<JSONObject> list = new List<JSONObject>();
	public List<string> keys = new List<string>();
	public string str;
	public float n;
	public bool b;

	/// <summary>The number, same as <see cref="n"/>.</summary>
	public float f { get { return n; } set { n = value; } }

	public JSONObject() : this(Type.OBJECT) { }

	public JSONObject(Type t) { type = t; }

	/// <summary>Parses the text; empty or invalid JSON gives NULL. The strict flag is ignored.</summary>
	public JSONObject(string text, bool strict)
	{
		type = Type.NULL;
		if (string.IsNullOrWhiteSpace(text)) return;
		try
		{
			using (JsonTextReader r = new JsonTextReader(new StringReader(text)))
			{
				r.DateParseHandling = DateParseHandling.None;
				// Of two fields of one name the first is kept, the one that GetField reads.
				JToken token = JToken.Load(r, new JsonLoadSettings { DuplicatePropertyNameHandling = DuplicatePropertyNameHandling.Ignore });
				while (r.Read())
					if (r.TokenType != JsonToken.Comment) return; // more text after the value
				Fill(this, token);
			}
		}
		catch (JsonException) { } // stays NULL
	}

	static void Fill(JSONObject o, JToken t)
	{
		switch (t.Type)
		{
			case JTokenType.Object:
				o.type = Type.OBJECT;
				foreach (JProperty p in ((JObject)t).Properties()) o.AddField(p.Name, From(p.Value));
				break;
			case JTokenType.Array:
				o.type = Type.ARRAY;
				foreach (JToken c in (JArray)t) o.list.Add(From(c));
				break;
			case JTokenType.Integer:
			case JTokenType.Float: o.type = Type.NUMBER; o.n = (float)(double)t; break;
			case JTokenType.String: o.type = Type.STRING; o.str = (string)t; break;
			case JTokenType.Boolean: o.type = Type.BOOL; o.b = (bool)t; break;
			default: o.type = Type.NULL; break;
		}
	}

	static JSONObject From(JToken t) { JSONObject o = new JSONObject(Type.NULL); Fill(o, t); return o; }

	public void AddField(string name, string value) { AddField(name, new JSONObject(Type.STRING) { str = value }); }
	public void AddField(string name, float value) { AddField(name, new JSONObject(Type.NUMBER) { n = value }); }

	/// <summary>Appends a field. A non-object becomes an OBJECT (array items get keys "0", "1", ...).</summary>
	public void AddField(string name, JSONObject value)
	{
		if (type != Type.OBJECT)
		{
			if (type != Type.ARRAY) list.Clear();
			keys.Clear();
			for (int i = 0; i < list.Count; i++) keys.Add(i.ToString(CultureInfo.InvariantCulture));
			type = Type.OBJECT;
		}
		keys.Add(name);
		list.Add(value ?? new JSONObject(Type.NULL));
	}

	/// <summary>The field's value, or null when absent or when this is not an object.</summary>
	public JSONObject GetField(string name)
	{
		int at = type == Type.OBJECT ? keys.IndexOf(name) : -1;
		return at >= 0 ? list[at] : null;
	}

	public void RemoveField(string name)
	{
		int at = type == Type.OBJECT ? keys.IndexOf(name) : -1;
		if (at >= 0) { keys.RemoveAt(at); list.RemoveAt(at); }
	}

	/// <summary>Appends to an array (a NULL becomes an ARRAY; on an object, the key is the index).</summary>
	public void Add(JSONObject value)
	{
		if (type == Type.OBJECT) { AddField(list.Count.ToString(CultureInfo.InvariantCulture), value); return; }
		if (type != Type.ARRAY) { type = Type.ARRAY; list.Clear(); }
		list.Add(value ?? new JSONObject(Type.NULL));
	}

	public string print(bool pretty)
	{
		StringWriter sw = new StringWriter(CultureInfo.InvariantCulture);
		using (JsonTextWriter w = new JsonTextWriter(sw))
		{
			w.Formatting = pretty ? Formatting.Indented : Formatting.None;
			Write(w);
		}
		return sw.ToString();
	}

	void Write(JsonWriter w)
	{
		switch (type)
		{
			case Type.OBJECT:
				w.WriteStartObject();
				for (int i = 0; i < list.Count; i++) { w.WritePropertyName(keys[i]); list[i].Write(w); }
				w.WriteEndObject();
				break;
			case Type.ARRAY:
				w.WriteStartArray();
				foreach (JSONObject c in list) c.Write(w);
				w.WriteEndArray();
				break;
			case Type.STRING: w.WriteValue(str); break;
			case Type.NUMBER:
				if (float.IsFinite(n)) w.WriteRawValue(n.ToString("R", CultureInfo.InvariantCulture));
				else w.WriteNull(); // JSON has no NaN or Infinity
				break;
			case Type.BOOL: w.WriteValue(b); break;
			default: w.WriteNull(); break;
		}
	}
}
