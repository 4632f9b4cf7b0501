// Replacement for the SimpleJSON plugin (SimpleJSON 2.x: JSONNode, JSONArray, JSONObject, JSON.Parse),
// written from its callers (GameDB, DataManager, StageManager, GameSetting, GachaMgr, MissionMgr,
// AchievementMgr, TextConfig, WatchAdsValidation, Localization). The enums JSONNodeType and
// JSONTextMode stay in src/Assets/_Plugins/SimpleJSON/SimpleJSONEnums.cs.
// As in the plugin, a missing key or index reads as an empty node that compares equal to null
// and gives an empty array/object for AsArray/AsObject.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace SimpleJSON
{
	public abstract class JSONNode : IEnumerable<JSONNode>
	{
		public abstract JSONNodeType Tag { get; }

		/// <summary>
		/// Assigning through a missing key or index is dropped in this stub, because the empty node
		/// it reads has no parent to write into; in SimpleJSON, an assignment such as
		/// node["a"]["b"] = x on a missing "a" creates that object inside its parent.
		/// </summary>
		public virtual JSONNode this[int index] { get { return new JSONLazyCreator(); } set { } }
		public virtual JSONNode this[string key] { get { return new JSONLazyCreator(); } set { } }
		public virtual string Value { get { return ""; } set { } }
		public virtual int Count { get { return 0; } }
		public virtual IEnumerable<string> Keys { get { yield break; } }
		public virtual IEnumerable<JSONNode> Children { get { yield break; } }
		public virtual void Add(JSONNode item) { }
		public virtual void Add(string key, JSONNode item) { }

		public virtual double AsDouble
		{
			get { double v; return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : 0.0; }
		}
		public virtual int AsInt { get { return (int)AsDouble; } }
		public virtual float AsFloat { get { return (float)AsDouble; } }
		public virtual bool AsBool
		{
			get { bool v; return bool.TryParse(Value, out v) ? v : (!string.IsNullOrEmpty(Value) && Value != "0"); }
		}
		public virtual JSONArray AsArray { get { return this as JSONArray; } }
		public virtual JSONObject AsObject { get { return this as JSONObject; } }

		public IEnumerator<JSONNode> GetEnumerator() { return Children.GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

		public override string ToString() { return ToString(JSONTextMode.Compact); }

		public string ToString(JSONTextMode mode)
		{
			var sb = new StringBuilder();
			Write(sb, mode == JSONTextMode.Indent ? 0 : -1);
			return sb.ToString();
		}

		// indent < 0: compact
		internal abstract void Write(StringBuilder sb, int indent);

		internal static void NewLine(StringBuilder sb, int indent)
		{
			if (indent >= 0)
				sb.Append('\n').Append(' ', indent * 2);
		}

		internal static void WriteString(StringBuilder sb, string s)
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

		/// <summary>
		/// A JSONNull or a missing-key node converts to an empty string here, because only a real
		/// null reference gives null; SimpleJSON tests with its null-aware ==, so those nodes
		/// convert to null there.
		/// </summary>
		public static implicit operator string(JSONNode d) { return ReferenceEquals(d, null) ? null : d.Value; }
		public static implicit operator int(JSONNode d) { return d == null ? 0 : d.AsInt; }

		static bool IsNullLike(object o)
		{
			return o == null || o is JSONNull || o is JSONLazyCreator;
		}

		public static bool operator ==(JSONNode a, object b)
		{
			if (ReferenceEquals(a, b))
				return true;
			bool aNull = IsNullLike(a), bNull = IsNullLike(b);
			if (aNull || bNull)
				return aNull && bNull;
			return a.Equals(b);
		}

		public static bool operator !=(JSONNode a, object b) { return !(a == b); }

		/// <summary>
		/// In this stub, leaf nodes compare equal when their tag and text match, and a string
		/// compares equal to a node with the same text; SimpleJSON's Equals compares references
		/// only.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (ReferenceEquals(this, obj))
				return true;
			if (this is JSONArray || this is JSONObject)
				return false;
			if (obj is string)
				return Value == (string)obj;
			JSONNode n = obj as JSONNode;
			return n != null && n.Tag == Tag && n.Value == Value;
		}

		public override int GetHashCode() { return base.GetHashCode(); }
	}

	public class JSONArray : JSONNode
	{
		private readonly List<JSONNode> m_List = new List<JSONNode>();

		public override JSONNodeType Tag { get { return JSONNodeType.Array; } }
		public override int Count { get { return m_List.Count; } }
		public override IEnumerable<JSONNode> Children { get { return m_List; } }

		public override JSONNode this[int index]
		{
			get { return index >= 0 && index < m_List.Count ? m_List[index] : new JSONLazyCreator(); }
			set
			{
				if (value == null) value = new JSONNull();
				if (index >= 0 && index < m_List.Count) m_List[index] = value;
				else m_List.Add(value);
			}
		}

		public override JSONNode this[string key]
		{
			get { return new JSONLazyCreator(); }
			set { Add(value); }
		}

		public override void Add(JSONNode item) { m_List.Add(item ?? new JSONNull()); }
		public override void Add(string key, JSONNode item) { Add(item); }

		internal override void Write(StringBuilder sb, int indent)
		{
			sb.Append('[');
			for (int i = 0; i < m_List.Count; i++)
			{
				if (i > 0) sb.Append(',');
				NewLine(sb, indent < 0 ? -1 : indent + 1);
				m_List[i].Write(sb, indent < 0 ? -1 : indent + 1);
			}
			if (m_List.Count > 0) NewLine(sb, indent);
			sb.Append(']');
		}
	}

	public class JSONObject : JSONNode
	{
		private readonly Dictionary<string, JSONNode> m_Dict = new Dictionary<string, JSONNode>();
		private readonly List<string> m_Keys = new List<string>();

		public override JSONNodeType Tag { get { return JSONNodeType.Object; } }
		public override int Count { get { return m_Keys.Count; } }
		public override IEnumerable<string> Keys { get { return m_Keys; } }

		public override IEnumerable<JSONNode> Children
		{
			get { foreach (string k in m_Keys) yield return m_Dict[k]; }
		}

		public override JSONNode this[string key]
		{
			get { JSONNode n; return key != null && m_Dict.TryGetValue(key, out n) ? n : new JSONLazyCreator(); }
			set { Add(key, value); }
		}

		public override JSONNode this[int index]
		{
			get { return index >= 0 && index < m_Keys.Count ? m_Dict[m_Keys[index]] : new JSONLazyCreator(); }
			set { if (index >= 0 && index < m_Keys.Count) m_Dict[m_Keys[index]] = value ?? new JSONNull(); }
		}

		public override void Add(string key, JSONNode item)
		{
			if (key == null)
				key = Guid.NewGuid().ToString();
			if (!m_Dict.ContainsKey(key))
				m_Keys.Add(key);
			m_Dict[key] = item ?? new JSONNull();
		}

		public override void Add(JSONNode item) { Add(null, item); }

		internal override void Write(StringBuilder sb, int indent)
		{
			sb.Append('{');
			for (int i = 0; i < m_Keys.Count; i++)
			{
				if (i > 0) sb.Append(',');
				NewLine(sb, indent < 0 ? -1 : indent + 1);
				WriteString(sb, m_Keys[i]);
				sb.Append(indent < 0 ? ":" : ": ");
				m_Dict[m_Keys[i]].Write(sb, indent < 0 ? -1 : indent + 1);
			}
			if (m_Keys.Count > 0) NewLine(sb, indent);
			sb.Append('}');
		}
	}

	public class JSONString : JSONNode
	{
		private string m_Data;
		public JSONString(string data) { m_Data = data; }
		public override JSONNodeType Tag { get { return JSONNodeType.String; } }
		public override string Value { get { return m_Data; } set { m_Data = value; } }
		internal override void Write(StringBuilder sb, int indent) { WriteString(sb, m_Data); }
	}

	public class JSONNumber : JSONNode
	{
		private double m_Data;
		public JSONNumber(double data) { m_Data = data; }
		public override JSONNodeType Tag { get { return JSONNodeType.Number; } }
		public override double AsDouble { get { return m_Data; } }
		public override string Value
		{
			get { return m_Data.ToString("R", CultureInfo.InvariantCulture); }
			set { double v; if (double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out v)) m_Data = v; }
		}
		internal override void Write(StringBuilder sb, int indent) { sb.Append(Value); }
	}

	public class JSONBool : JSONNode
	{
		private bool m_Data;
		public JSONBool(bool data) { m_Data = data; }
		public override JSONNodeType Tag { get { return JSONNodeType.Boolean; } }
		public override bool AsBool { get { return m_Data; } }
		public override double AsDouble { get { return m_Data ? 1 : 0; } }
		public override string Value { get { return m_Data ? "true" : "false"; } set { bool.TryParse(value, out m_Data); } }
		internal override void Write(StringBuilder sb, int indent) { sb.Append(Value); }
	}

	public class JSONNull : JSONNode
	{
		public override JSONNodeType Tag { get { return JSONNodeType.NullValue; } }
		internal override void Write(StringBuilder sb, int indent) { sb.Append("null"); }
	}

	// What a missing key or index reads as: empty, equal to null; AsArray/AsObject give empty containers.
	internal class JSONLazyCreator : JSONNode
	{
		public override JSONNodeType Tag { get { return JSONNodeType.None; } }
		public override JSONArray AsArray { get { return new JSONArray(); } }
		public override JSONObject AsObject { get { return new JSONObject(); } }
		internal override void Write(StringBuilder sb, int indent) { sb.Append("null"); }
	}

	public static class JSON
	{
		public static JSONNode Parse(string json)
		{
			if (json == null)
				return null;
			int pos = 0;
			JSONNode node = ParseValue(json, ref pos);
			SkipSpace(json, ref pos);
			if (pos < json.Length)
				throw new FormatException("JSON: unexpected '" + json[pos] + "' at " + pos);
			return node;
		}

		static void SkipSpace(string s, ref int pos)
		{
			while (pos < s.Length && (char.IsWhiteSpace(s[pos]) || s[pos] == '\uFEFF'))
				pos++;
		}

		static JSONNode ParseValue(string s, ref int pos)
		{
			SkipSpace(s, ref pos);
			if (pos >= s.Length)
				throw new FormatException("JSON: unexpected end");
			char c = s[pos];
			if (c == '{')
			{
				var obj = new JSONObject();
				pos++;
				SkipSpace(s, ref pos);
				if (pos < s.Length && s[pos] == '}') { pos++; return obj; }
				while (true)
				{
					SkipSpace(s, ref pos);
					string key = ParseString(s, ref pos);
					SkipSpace(s, ref pos);
					Expect(s, ref pos, ':');
					obj.Add(key, ParseValue(s, ref pos));
					SkipSpace(s, ref pos);
					if (pos < s.Length && s[pos] == ',') { pos++; continue; }
					Expect(s, ref pos, '}');
					return obj;
				}
			}
			if (c == '[')
			{
				var arr = new JSONArray();
				pos++;
				SkipSpace(s, ref pos);
				if (pos < s.Length && s[pos] == ']') { pos++; return arr; }
				while (true)
				{
					arr.Add(ParseValue(s, ref pos));
					SkipSpace(s, ref pos);
					if (pos < s.Length && s[pos] == ',') { pos++; continue; }
					Expect(s, ref pos, ']');
					return arr;
				}
			}
			if (c == '"')
				return new JSONString(ParseString(s, ref pos));
			// This stub accepts only the lower-case words true, false and null and plain numbers
			// as bare values, and any other unquoted token throws; SimpleJSON's parser matches
			// those words in any case and keeps any other unquoted token as a string.
			if (Word(s, ref pos, "true")) return new JSONBool(true);
			if (Word(s, ref pos, "false")) return new JSONBool(false);
			if (Word(s, ref pos, "null")) return new JSONNull();
			int start = pos;
			while (pos < s.Length && "+-0123456789.eE".IndexOf(s[pos]) >= 0)
				pos++;
			double d;
			if (pos == start || !double.TryParse(s.Substring(start, pos - start), NumberStyles.Float, CultureInfo.InvariantCulture, out d))
				throw new FormatException("JSON: bad value at " + start);
			return new JSONNumber(d);
		}

		static bool Word(string s, ref int pos, string word)
		{
			if (string.CompareOrdinal(s, pos, word, 0, word.Length) != 0)
				return false;
			pos += word.Length;
			return true;
		}

		static void Expect(string s, ref int pos, char c)
		{
			if (pos >= s.Length || s[pos] != c)
				throw new FormatException("JSON: expected '" + c + "' at " + pos);
			pos++;
		}

		static string ParseString(string s, ref int pos)
		{
			Expect(s, ref pos, '"');
			var sb = new StringBuilder();
			while (pos < s.Length && s[pos] != '"')
			{
				char c = s[pos++];
				if (c != '\\') { sb.Append(c); continue; }
				if (pos >= s.Length) break;
				char e = s[pos++];
				switch (e)
				{
					case 'n': sb.Append('\n'); break;
					case 'r': sb.Append('\r'); break;
					case 't': sb.Append('\t'); break;
					case 'b': sb.Append('\b'); break;
					case 'f': sb.Append('\f'); break;
					case 'u':
						sb.Append((char)int.Parse(s.Substring(pos, 4), NumberStyles.HexNumber));
						pos += 4;
						break;
					default: sb.Append(e); break;
				}
			}
			Expect(s, ref pos, '"');
			return sb.ToString();
		}
	}
}
