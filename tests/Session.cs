using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// One start of the example host, with its own PlayerPrefs file, and what it printed.
public class Session {
	public readonly string prefs;
	readonly Host host;
	readonly StringWriter output = new StringWriter();

	public Session (string prefs = null, string graph = null, params string[] saved) {
		this.prefs = prefs ?? Path.GetTempFileName();
		if (saved.Length > 0)
			File.WriteAllLines(this.prefs, saved);
		Environment.SetEnvironmentVariable("PLAYERPREFS", this.prefs);
		Environment.SetEnvironmentVariable("FACEBOOK_GRAPH", graph);
		myGameManager.ClearFriends();
		Console.SetOut(output);
		host = new Host();
	}

	public bool running = true;

	public string Do (params string[] commands) {
		int from = output.GetStringBuilder().Length;
		foreach (var c in commands)
			running = host.Run(c);
		return output.ToString().Substring(from);
	}

	public string Printed { get { return output.ToString(); } }

	public static GameObject Find (string name) { return Engine.objects.Find(o => o.name == name); }
	public static T Get<T> (string name) where T : Component { return Find(name).GetComponent<T>(); }
	public static bool Shown (string name) { return Find(name) != null && Find(name).activeInHierarchy; }

	// Starts a run from the menu, past the tutorial.
	public static Session Run (params string[] saved) {
		var s = new Session(null, null, saved.Append("Tutorial=2").ToArray());
		s.Do("press StartGame", "wait 2.1");
		return s;
	}

	// The shipped graph with the user's score and picture and the first friend's score set.
	public static Session FacebookGraph (int userScore, string picture, int friendScore, params string[] saved) {
		string graph = Path.GetTempFileName();
		File.WriteAllText(graph, File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "facebook.json"))
			.Replace("\"score\": 12, \"picture\": \"blank.png\"", "\"score\": " + userScore + ", \"picture\": \"" + picture + "\"")
			.Replace("\"score\": 7", "\"score\": " + friendScore)
			.Replace("blank.png", Path.Combine(AppContext.BaseDirectory, "blank.png")));
		return new Session(null, graph, saved.Append("Tutorial=2").ToArray());
	}

	// Lets the walls come without a turn until the player is hit (three in four walls don't fit):
	// hits 1 stops at the ghost, 2 at the end of the run.
	public void WaitForHit (int hits) {
		var player = Get<PlayerController>("Player");
		for (int i = 0; i < 6000 && player.gameObject.activeSelf && player.GhostUsed < hits; i++)
			Do("wait 0.016");
	}

	// Turns the cluster to each coming wall, as a player would, until the score is reached.
	public void PlayTo (int score) {
		Play(() => Get<PlayerController>("Player").score >= score);
	}

	public void Play (Func<bool> done) {
		var player = Get<PlayerController>("Player");
		for (int frame = 0; !done(); frame++) {
			Assert.True(frame < 60 * 300 && player.gameObject.activeSelf, "the player was stopped at " + player.score);
			var wall = Engine.objects.Where(o => o.activeInHierarchy && o.GetComponent<WallScript>() != null && o.transform.position.z > -0.5f)
				.OrderBy(o => o.transform.position.z).FirstOrDefault();
			bool turn = wall != null && player.currentAngle % 90 == 0 && !player.adding && player.currentAngle != wall.GetComponent<WallScript>().generateCounter * 90 % 360;
			Do(turn ? "tap" : "wait 0.016");
		}
	}
}
