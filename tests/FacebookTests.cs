/*
 * Drives the game through scripted sessions built on a fake Facebook graph, and checks login,
 * logout, score sync, friends' names on walls and sharing. Each test presses buttons, waits
 * simulated seconds, then reads the printed log, the scene and the saved prefs file. LogIn is the
 * shared start: it builds a session from an online score, a picture file, a friend score and saved
 * pref lines, then presses the two login buttons with waits between them. Die and NamesUpTo only
 * advance a run, so they must follow a press of StartGame or Play.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class FacebookTests {

	/// <summary>
	/// The defaults give an online score of 12, a picture that loads and a friend score of 7. The
	/// waits after each press give the menu and the login time to act before the caller inspects
	/// anything.
	/// </summary>
	static Session LogIn (int online = 12, string picture = "blank.png", int friend = 7, params string[] saved) {
		var s = Session.FacebookGraph(online, picture, friend, saved);
		s.Do("press Facebook", "wait 0.6", "press FacebookLogin", "wait 0.2");
		return s;
	}

	// A run to its end, on to the game-over screen.
	static void Die (Session s) {
		// Waits for the second hit, because the first hit of a run only ghosts the player (see
		// GameTests), then 1.1 seconds for the game-over screen.
		s.WaitForHit(2);
		s.Do("wait 1.1");
	}

	/// <summary>
	/// Only active walls with their logo enabled count, so a wall with no name adds nothing; each
	/// entry is the text of that wall's facebook label.
	/// </summary>
	static string[] WallNames () {
		return Engine.objects.Select(o => o.GetComponent<WallScript>()).Where(w => w != null && w.gameObject.activeSelf && w.logo.enabled)
			.Select(w => w.facebook.text).ToArray();
	}

	// Plays a run to the score and gives every name that a wall showed.
	static List<string> NamesUpTo (Session s, int score) {
		var names = new List<string>();
		// The predicate runs on each step of Play, so names are gathered from every step until the
		// score reaches the target, repeats included.
		s.Play(() => { names.AddRange(WallNames()); return Session.Get<Game>("Game").score >= score; });
		return names;
	}

	[Fact]
	public void LoginReadsProfileFriendsAndPicture () {
		var s = LogIn();
		Assert.Contains("Avatar <blank.png>", s.Do("look"));
		Assert.Equal("Alex Player", GameStateManager.Username);
		// Friend ids come back as objects, so the expected array is typed object[] for Equal to
		// compare element by element.
		Assert.Equal(new object[] { "1002", "1003", "1004" }, FacebookMenu.friends);
		Assert.True(!Session.Shown("FacebookTutorial") && Session.Shown("LogoutTexture"));
		Assert.False(Session.Get<UIButton>("FacebookLogin").enabled);
		// A second press of the login button must not ask again, since the button is disabled
		// while logged in.
		Assert.DoesNotContain("login asks", s.Do("press FacebookLogin"));

		s.Do("press StartGame", "wait 2.1");
		Die(s);
		s.Do("press Home", "wait 1.2");
		// Going home after a run must not log in again, and the Facebook panel shows the stored
		// avatar.
		Assert.Contains("Already logged in", s.Printed);
		Assert.Contains("Avatar <blank.png>", s.Do("press Facebook", "wait 0.6", "look"));

		// A session that has expired: the failing profile is asked for again once, not forever.
		FB.Logout();
		// OnLoggedIn fires after FB.Logout, so the profile request fails. The first 0.1 s allows
		// the single retry, and the next 0.2 s must print no further APICallback.
		Engine.objects.Find(o => o.GetComponent<FacebookMenu>() != null).SendMessage("OnLoggedIn");
		s.Do("wait 0.1");
		Assert.DoesNotContain("APICallback", s.Do("wait 0.2"));
	}

	[Fact]
	public void MissingPictureAsksForAFriendsInstead () {
		// The user's picture is missing, so an error is logged, yet the avatar still ends up as
		// blank.png.
		var s = LogIn(12, "missing.png");
		Assert.Contains("Error loading user picture", s.Printed);
		Assert.Contains("Avatar <blank.png>", s.Do("look"));
	}

	[Fact]
	public void LogoutResetsTheMenu () {
		var s = LogIn();
		s.Do("press FacebookLogoutCall");
		Assert.True(Session.Shown("LogoutConfirm"));
		s.Do("press FacebookLogout");
		Assert.False(FB.IsLoggedIn);
		Assert.True(Session.Shown("FacebookTutorial") && !Session.Shown("LogoutTexture") && !Session.Shown("LogoutConfirm"));
		Assert.True(Session.Get<UIButton>("FacebookLogin").enabled);
		Assert.DoesNotContain("Avatar <", s.Do("look"));
		// Once logged out, this button opens neither panel at first. Only after a second's wait
		// does it bring up the helper panel, and never the confirm.
		s.Do("press FacebookLogoutCall");
		Assert.False(Session.Shown("FacebookHelper") || Session.Shown("LogoutConfirm"));
		s.Do("wait 1");
		s.Do("press FacebookLogoutCall");
		Assert.True(Session.Shown("FacebookHelper") && !Session.Shown("LogoutConfirm"));
	}

	[Theory]
	[InlineData(20, 5, 20, false)]
	[InlineData(12, 20, 20, true)]
	[InlineData(12, 12, 12, true)]
	public void ScoreSyncKeepsTheHigherScore (int online, int local, int saved, bool posted) {
		// The label shows the online score in every row, while the prefs keep the higher of the
		// two. The local score is posted whenever it is not below the online one, so the 12 and 12
		// tie posts too, but 5 against 20 does not.
		var s = LogIn(online, "blank.png", 7, "HighScore=" + local);
		Assert.Contains("HighScore \"" + online + "\"", s.Do("look"));
		Assert.Equal(posted, s.Printed.Contains("Posting local score"));
		Assert.Equal(posted, s.Printed.Contains("Result: {\"success\":true}"));
		s.Do("quit");
		Assert.Contains("HighScore=" + saved, File.ReadAllText(s.prefs));
	}

	[Fact]
	public void FriendsScoresSortedAndNamedOnWalls () {
		var s = LogIn();
		s.Do("press StartGame", "wait 2.1");
		Die(s);
		// Each score is converted to long so that whatever numeric type the entry holds compares.
		// The order must be descending, with the online 12 and the friend's 7 among the entries.
		Assert.Equal(new long[] { 55, 30, 12, 7 }, myGameManager.scoresList.Select(e => System.Convert.ToInt64(((Dictionary<string, object>)e)["score"])));
		s.Do("press Play", "wait 0.1");
		// Plays until the first named wall appears, which must come at score 5; its label carries
		// a trailing newline.
		s.Play(() => WallNames().Length > 0);
		Assert.Equal(5, Session.Get<Game>("Game").score);
		Assert.Equal(new[] { "Sam Friend\n" }, WallNames());
		Assert.Contains("FacebookName \"Sam Friend\"", s.Do("look"));
	}

	[Fact]
	public void NoNameBelowFiveOrLoggedOut () {
		// A friend score of 6 instead of the default 7 leaves no name on any wall through score 6.
		var below = LogIn(12, "blank.png", 6);
		below.Do("press StartGame", "wait 2.1");
		Die(below);
		below.Do("press Play", "wait 0.1");
		Assert.Empty(NamesUpTo(below, 6));

		var loggedOut = LogIn();
		loggedOut.Do("press StartGame", "wait 2.1");
		Die(loggedOut);
		// Logging out before the second run also leaves every wall unnamed.
		loggedOut.Do("press Home", "wait 1.2", "press Facebook", "wait 0.6", "press FacebookLogoutCall", "press FacebookLogout", "press StartGame", "wait 2.1");
		Assert.Empty(NamesUpTo(loggedOut, 6));
	}

	[Fact]
	public void ShareTheHighScore () {
		// Built without LogIn, so the first FBPost press asks for publish permission. After the
		// login completes, the second press shares the saved high score of 44.
		var s = Session.FacebookGraph(12, "blank.png", 7, "HighScore=44");
		s.Do("press StartGame", "wait 2.1");
		Die(s);
		Assert.Contains("Facebook login asks for publish_actions", s.Do("press FBPost"));
		s.Do("wait 0.1");
		Assert.Contains("I passed 44 walls!", s.Do("press FBPost"));
	}

	[Fact]
	public void GameOverPostsTheHighScoreWhenLoggedIn () {
		var s = LogIn(50, "blank.png", 7, "HighScore=40");
		s.Do("press StartGame", "wait 2.1");
		Die(s);
		// Searching only after the death sound shows that the score is posted at game over, not
		// just at login.
		Assert.Contains("Result: {\"success\":true}", s.Printed.Substring(s.Printed.IndexOf("Sound Death")));
	}
}
