// The example host: it does Unity's part for the game's scripts. It loads MainMenu, runs frames of
// 1/60 s and takes the player's commands, one a line, on standard input.
using System;
using System.Globalization;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Drives Engine from standard input. The constructor boots MainMenu and runs one frame. Run then
/// turns each line into frames, a tap or escape frame, a button click, a printout of the object
/// tree, a pause broadcast or a quit. Engine.quit, set by quit or by a script's Application.Quit,
/// makes Run return false and ends Main.
/// </summary>
public class Host {

	public static void Main () {
		var host = new Host();
		string line;
		while ((line = Console.ReadLine()) != null)
			if (!host.Run(line))
				return;
		// End of input still quits, so scripts get OnApplicationQuit and PlayerPrefs are saved.
		host.Run("quit");
	}

	public Host () {
		Engine.Boot(Scenes.Build, "MainMenu");
		Engine.Frame();
	}

	// Runs one command; false once the game has quit.
	public bool Run (string line) {
		// The line splits into at most two parts, so a button name after press keeps its spaces;
		// an empty line gives the help text.
		var words = line.Trim().Split(' ', 2);
		float seconds = 0;
		switch (words[0]) {
		case "wait":
			if (words.Length < 2 || !float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
				Console.WriteLine("wait takes seconds: wait 2.5");
			// Counts frames, not game time: wait 2.5 runs 150 frames, and fewer if the game quits.
			// A bad number leaves seconds at 0 and runs none.
			for (int i = (int)Math.Round(seconds * 60); i > 0 && Engine.Frame(); i--) ;
			break;
		case "tap":
			Engine.Frame(true);
			break;
		case "escape":
			Engine.Frame(false, true);
			break;
		case "press":
			Press(words.Length < 2 ? "" : words[1]);
			break;
		case "look":
			Show(Engine.objects.Where(o => o.transform.parent == null), 0);
			break;
		case "pause":
		case "resume":
			Engine.Broadcast("OnApplicationPause", words[0] == "pause");
			break;
		case "quit":
			Engine.quit = true;
			break;
		default:
			Console.WriteLine("Commands: wait S, tap, escape, press NAME, look, pause, resume, quit");
			break;
		}
		if (Engine.quit)
			Engine.Quit();
		return !Engine.quit;
	}

	// A click on the active button of that name, as NGUI gives it; a disabled UIButton takes none.
	static void Press (string name) {
		// Takes the first match in Engine.objects order; a button whose object or any parent is
		// inactive can't be pressed.
		var button = Engine.objects.Find(o => o.name == name && o.activeInHierarchy && (o.GetComponent<UIButtonMessage>() != null || o.GetComponent<UIButtonActivate>() != null));
		if (button == null) {
			Console.WriteLine("No button " + name + " on the screen");
			return;
		}
		var b = button.GetComponent<UIButton>();
		if (b == null || b.enabled)
			button.SendMessage("OnClick");
		Engine.Frame();
	}

	static void Show (IEnumerable<GameObject> objects, int depth) {
		// Inactive objects are left out along with their children. Siblings with the same name
		// print once with their count, and only the first one's children follow.
		foreach (var group in objects.Where(o => o.activeSelf).GroupBy(o => o.name)) {
			var o = group.First();
			var line = new string(' ', 2 * depth) + o.name + (group.Count() > 1 ? " x" + group.Count() : "");
			var label = o.GetComponent<UILabel>();
			var sprite = o.GetComponent<UISprite>();
			var texture = o.GetComponent<UITexture>();
			if (label != null && label.enabled)
				line += " \"" + label.text.Trim() + "\"";
			if (sprite != null && sprite.enabled)
				line += " [" + sprite.spriteName + "]";
			if (texture != null && texture.mainTexture != null)
				line += " <" + texture.mainTexture.name + ">";
			var q = o.transform.localRotation;
			// Gives the turn about z in whole degrees, 0 to 359. A quarter turn, q = (0, 0, 0.707,
			// 0.707), gives atan2(1, 0) = 90, and -90 becomes 270.
			int turn = ((int)Math.Round(Math.Atan2(2 * (q.w * q.z + q.x * q.y), 1 - 2 * (q.x * q.x + q.z * q.z)) * 180 / Math.PI) + 360) % 360;
			if (turn != 0)
				line += " turn " + turn;
			if (o.GetComponent<Rigidbody>() != null)
				line += " z " + o.transform.position.z.ToString("0.0", CultureInfo.InvariantCulture);
			Console.WriteLine(line);
			Show(o.transform.Cast<Transform>().Select(t => t.gameObject), depth + 1);
		}
	}
}
