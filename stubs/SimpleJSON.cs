// Stand-in for SimpleJSON: a read-only view over System.Text.Json. A missing member, or text
// that is not JSON, gives a node whose Value is "" and AsInt 0.
using System;
using System.Collections;
using System.Linq;
using System.Text.Json;

namespace SimpleJSON
{
	public class JSONNode
	{
		internal JsonElement element;

		public static JSONNode Parse(string aJSON)
		{
			try
			{
				return Wrap(JsonDocument.Parse(aJSON).RootElement);
			}
			catch (Exception)
			{
				return new JSONNode();
			}
		}

		internal static JSONNode Wrap(JsonElement e)
		{
			var node = e.ValueKind == JsonValueKind.Object ? new JSONClass() : new JSONNode();
			node.element = e;
			return node;
		}

		public JSONNode this[string aKey]
		{
			get
			{
				JsonElement value;
				return element.ValueKind == JsonValueKind.Object && element.TryGetProperty(aKey, out value) ? Wrap(value) : new JSONNode();
			}
		}

		public string Value
		{
			get
			{
				switch (element.ValueKind)
				{
				case JsonValueKind.Undefined: return "";
				case JsonValueKind.String: return element.GetString();
				default: return element.GetRawText();
				}
			}
		}

		public int AsInt { get { int i; int.TryParse(Value, out i); return i; } }
		/// <summary>
		/// A node that is not an array still gives a JSONArray here, one that enumerates nothing,
		/// where SimpleJSON gives null.
		/// </summary>
		public JSONArray AsArray { get { return new JSONArray { element = element }; } }
	}

	public class JSONClass : JSONNode { }

	public class JSONArray : JSONNode, IEnumerable
	{
		public IEnumerator GetEnumerator()
		{
			return (element.ValueKind == JsonValueKind.Array ? element.EnumerateArray().Select(Wrap) : Enumerable.Empty<JSONNode>()).GetEnumerator();
		}
	}

	public static class JSON
	{
		public static JSONNode Parse(string aJSON) { return JSONNode.Parse(aJSON); }
	}
}
