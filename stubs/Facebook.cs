// Stand-in for the Facebook SDK for Unity and the sign-in and Graph API service behind it: a login
// is the user of a graph file (FACEBOOK_GRAPH, else facebook.json beside the program), and the
// Graph queries that the game makes are answered from that file, in the Graph API's JSON, on a later
// frame. Posted scores are kept for the run.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using UnityEngine;

namespace Facebook {
	public enum HttpMethod { GET, POST }
	public delegate void FacebookDelegate (FBResult result);
	public delegate void InitDelegate ();
	public delegate void HideUnityDelegate (bool isUnityShown);
}

public class FBResult {
	public string Text;
	public string Error;
}

public static class FB {
	static JsonNode graph;
	static string folder;
	public static bool IsLoggedIn { get; private set; }
	public static string UserId { get; private set; }

	internal static void Reset () {
		IsLoggedIn = false;
		UserId = "";
		graph = null;
	}

	public static void Init (Facebook.InitDelegate onInitComplete, Facebook.HideUnityDelegate onHideUnity = null) {
		Engine.later.Add(() => onInitComplete());
	}

	/// <summary>
	/// Signs in at once as the graph file's user, whatever the scope, without the login dialog that
	/// the real SDK shows.
	/// </summary>
	public static void Login (string scope = "", Facebook.FacebookDelegate callback = null) {
		Debug.Log("Facebook login asks for " + scope);
		string path = System.Environment.GetEnvironmentVariable("FACEBOOK_GRAPH") ?? Path.Combine(System.AppContext.BaseDirectory, "facebook.json");
		graph = graph ?? JsonNode.Parse(File.ReadAllText(path));
		folder = Path.GetDirectoryName(Path.GetFullPath(path));
		UserId = (string)graph["user"]["id"];
		IsLoggedIn = true;
		Answer(callback, JsonSerializer.Serialize(new { user_id = UserId }));
	}

	public static void Logout () {
		IsLoggedIn = false;
		UserId = "";
	}

	public static void API (string query, Facebook.HttpMethod method, Facebook.FacebookDelegate callback, Dictionary<string, string> formData = null) {
		Answer(callback, IsLoggedIn ? Query(query, method, formData) : null, query);
	}

	/// <summary>
	/// Only logs the post; the real FB.Feed opens Facebook's share dialog.
	/// </summary>
	public static void Feed (string link = "", string linkName = "", string linkCaption = "", string linkDescription = "", string picture = "") {
		Debug.Log("Facebook feed: " + linkName + " " + linkCaption + " " + linkDescription + " " + link);
	}

	static void Answer (Facebook.FacebookDelegate callback, string text, string query = null) {
		var result = new FBResult { Text = text, Error = text == null ? "Unsupported request: " + query : null };
		Engine.later.Add(() => { if (callback != null) callback(result); });
	}

	/// <summary>
	/// Answers only the queries the game makes. Any other gets an FBResult with Error set, where
	/// the real Graph API would answer it.
	/// </summary>
	static string Query (string query, Facebook.HttpMethod method, Dictionary<string, string> form) {
		var user = graph["user"];
		var friends = graph["friends"].AsArray().ToList();
		var people = friends.Prepend(user).ToList();
		Match m;
		if (method == Facebook.HttpMethod.POST) {
			if (query != "/v2.0/me/scores")
				return null;
			user["score"] = int.Parse(form["score"]);
			return JsonSerializer.Serialize(new { success = true });
		}
		if ((m = Regex.Match(query, @"^/me\?fields=id,name,friends\.limit\((\d+)\)")).Success)
			return JsonSerializer.Serialize(new { id = (string)user["id"], name = (string)user["name"],
				friends = new { data = friends.Take(int.Parse(m.Groups[1].Value)).Select(f => new { name = (string)f["name"], id = (string)f["id"] }) } });
		if (query == "me/score?fields=score")
			return Scores(new[] { user });
		if (query.StartsWith("/v2.0/app/scores?"))
			return Scores(people);
		if ((m = Regex.Match(query, @"^/(\w+)/picture\?.*redirect=false")).Success) {
			var p = m.Groups[1].Value == "me" ? user : people.FirstOrDefault(f => (string)f["id"] == m.Groups[1].Value);
			if (p != null)
				return JsonSerializer.Serialize(new { data = new { url = Path.Combine(folder, (string)p["picture"]), is_silhouette = false } });
		}
		return null;
	}

	static string Scores (IEnumerable<JsonNode> people) {
		return JsonSerializer.Serialize(new { data = people.Select(p => new { score = (int)p["score"], user = new { id = (string)p["id"], name = (string)p["name"] } }) });
	}
}
