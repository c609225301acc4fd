// Replaces the SimpleJSON library (not SimpleJSON): string values and ordered objects written as JSON, as the analytics code builds them.
using System.Collections.Generic;
using System.Text;

namespace SimpleJSON
{
	public abstract class JSONNode
	{
		public virtual JSONNode this[string key] { get { return new JSONLazy(this, key); } set { } }

		// prefix is the nesting depth; the output is compact JSON whatever its value.
		public abstract string ToJSON(int prefix);

		public static implicit operator JSONNode(string value) { return value == null ? null : new JSONString(value); }

		internal static string Quote(string s)
		{
			StringBuilder sb = new StringBuilder("\"");
			foreach (char c in s)
			{
				switch (c)
				{
					case '"': sb.Append("\\\""); break;
					case '\\': sb.Append("\\\\"); break;
					case '\n': sb.Append("\\n"); break;
					case '\r': sb.Append("\\r"); break;
					case '\t': sb.Append("\\t"); break;
					default: if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4")); else sb.Append(c); break;
				}
			}
			return sb.Append('"').ToString();
		}
	}

	internal class JSONString : JSONNode
	{
		readonly string value;
		public JSONString(string value) { this.value = value; }
		public override string ToJSON(int prefix) { return Quote(value); }
	}

	// A missing key read from an object: assigning into it creates the object in its parent.
	internal class JSONLazy : JSONNode
	{
		readonly JSONNode parent;
		readonly string key;
		JSONClass made;
		public JSONLazy(JSONNode parent, string key) { this.parent = parent; this.key = key; }
		public override JSONNode this[string k]
		{
			get { return made != null ? made[k] : base[k]; }
			set
			{
				if (made == null) parent[key] = made = new JSONClass();
				made[k] = value;
			}
		}
		public override string ToJSON(int prefix) { return "null"; }
	}

	public class JSONClass : JSONNode
	{
		readonly List<string> keys = new List<string>();
		readonly Dictionary<string, JSONNode> values = new Dictionary<string, JSONNode>();

		public override JSONNode this[string key]
		{
			get { JSONNode n; return values.TryGetValue(key, out n) ? n : base[key]; }
			set { if (!values.ContainsKey(key)) keys.Add(key); values[key] = value; }
		}

		public void Add(string key, JSONNode item) { this[key] = item; }

		public override string ToJSON(int prefix)
		{
			StringBuilder sb = new StringBuilder("{");
			for (int i = 0; i < keys.Count; i++)
			{
				JSONNode n = values[keys[i]];
				sb.Append(i > 0 ? "," : "").Append(Quote(keys[i])).Append(':').Append(n == null ? "null" : n.ToJSON(prefix + 1));
			}
			return sb.Append('}').ToString();
		}
	}
}
