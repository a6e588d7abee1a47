/*
 * Logs through Debug.Log, builds the Graph API picture path and reads Graph API JSON answers. Read
 * parses the text, and Value turns it into plain .NET values. Each Deserialize method casts its
 * way down to the one field it needs, so an answer of another shape throws.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text.Json;

/// <summary>
/// Logging, the Graph API's picture query and readers of its JSON answers: objects become
/// Dictionary&lt;string, object&gt;, arrays List&lt;object&gt;, and strings and numbers stay what they are.
/// </summary>
public class Util {

	public static void Log (string message) {
		Debug.Log(message);
	}

	public static void LogError (string message) {
		Debug.Log(message);
	}

	public static string GetPictureURL (string facebookID, int width, int height, string type) {
		// GetPictureURL("me", 128, 128, "square") gives
		// /me/picture?type=square&width=128&height=128&redirect=false. With redirect=false the
		// answer is JSON, whose data.url DeserializePictureURLString reads.
		return "/" + facebookID + "/picture?type=" + type + "&width=" + width + "&height=" + height + "&redirect=false";
	}

	public static List<object> DeserializeScores (string response) {
		return (List<object>)Read(response)["data"];
	}

	public static Dictionary<string, string> DeserializeJSONProfile (string response) {
		var profile = new Dictionary<string, string>();
		foreach (var entry in Read(response)) {
			// Numbers, objects and other non-string values are dropped.
			if (entry.Value is string)
				profile[entry.Key] = (string)entry.Value;
		}
		return profile;
	}

	public static List<object> DeserializeJSONFriends (string response) {
		var friends = new List<object>();
		var data = (List<object>)((Dictionary<string, object>)Read(response)["friends"])["data"];
		foreach (object friend in data)
			friends.Add(((Dictionary<string, object>)friend)["id"]);
		return friends;
	}

	public static string DeserializePictureURLString (string response) {
		return (string)((Dictionary<string, object>)Read(response)["data"])["url"];
	}

	static Dictionary<string, object> Read (string response) {
		return (Dictionary<string, object>)Value(JsonDocument.Parse(response).RootElement);
	}

	static object Value (JsonElement e) {
		switch (e.ValueKind) {
		case JsonValueKind.Object:
			var dict = new Dictionary<string, object>();
			foreach (var p in e.EnumerateObject())
				dict[p.Name] = Value(p.Value);
			return dict;
		case JsonValueKind.Array:
			var list = new List<object>();
			foreach (var item in e.EnumerateArray())
				list.Add(Value(item));
			return list;
		case JsonValueKind.String:
			return e.GetString();
		case JsonValueKind.Number:
			// Whole numbers come back as long, others as double: 42 is a long, 4.5 a double.
			return e.TryGetInt64(out long n) ? (object)n : e.GetDouble();
		case JsonValueKind.True:
		case JsonValueKind.False:
			return e.GetBoolean();
		default:
			// JSON null gives null.
			return null;
		}
	}
}
