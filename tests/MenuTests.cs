/*
 * Checks the main menu through scripted sessions: first-launch grants in the saved prefs, panel
 * delays and back buttons, the sound switch, the start transition, exit, token reset, the
 * analytics session and starting lives. A Session built from another session's prefs path reloads
 * what that session saved on quit, which is how persistence is checked.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class MenuTests {

	[Fact]
	public void MenuOpensWithSavedScoreAndFirstLaunchGrants () {
		// A fresh session must show a high score of 0, start the analytics session, show only the
		// main layout with its tween running, and save 40 tokens on quit.
		var first = new Session();
		Assert.Contains("HighScore \"0\"", first.Do("look"));
		Assert.Contains("Flurry session started", first.Printed);
		Assert.False(Session.Shown("SettingsUI") || Session.Shown("CreditsUI") || Session.Shown("FacebookUI") || Session.Shown("TiledBackground"));
		Assert.True(Session.Shown("MainLayout"));
		Assert.True(Session.Get<TweenPosition>("MainAnimIn").enabled);
		first.Do("quit");
		Assert.Contains("Tokens=40", File.ReadAllText(first.prefs));

		// With tokenIsSet=1 the 40 tokens are not granted again, so 3 stays. Revive=0 is saved
		// back as 1, and Sound=0 gives the sound button the soundoff sprite.
		var again = new Session(null, null, "HighScore=17", "tokenIsSet=1", "Tokens=3", "Revive=0", "Sound=0");
		Assert.Contains("HighScore \"17\"", again.Do("look"));
		Assert.Equal("soundoff", Session.Get<UISprite>("SoundButtonCall").spriteName);
		again.Do("quit");
		Assert.Contains("Tokens=3", File.ReadAllText(again.prefs));
		Assert.Contains("Revive=1", File.ReadAllText(again.prefs));
	}

	[Fact]
	public void PanelsShowAfterTheirDelaysAndBackUndoesThem () {
		var s = new Session();
		// Settings must appear between 0.1 and 0.25 s after the press, and Credits between 1.9 and
		// 2.1 s. Each back press restarts the tween of the panel it returns to.
		s.Do("press Settings", "wait 0.1");
		Assert.False(Session.Shown("SettingsUI"));
		s.Do("wait 0.15");
		Assert.True(Session.Shown("SettingsUI") && Session.Get<TweenPosition>("SettingsAnimation").enabled);
		Assert.False(Session.Get<TweenPosition>("SettingsParent").enabled);
		s.Do("press Credits", "wait 1.9");
		Assert.False(Session.Shown("CreditsUI"));
		s.Do("wait 0.2");
		Assert.True(Session.Shown("CreditsUI") && Session.Get<TweenPosition>("Creditback").enabled);
		s.Do("press BacktoSettings", "press BacktoMain");
		Assert.True(Session.Get<TweenPosition>("SettingsParent").enabled && Session.Get<TweenPosition>("MainAnimIn").enabled);

		s.Do("press Facebook", "wait 0.6");
		Assert.True(Session.Shown("FacebookUI") && !Session.Shown("SettingsUI") && !Session.Shown("CreditsUI"));
		s.Do("press BacktoMainFacebook");
		Assert.True(Session.Get<TweenPosition>("FacebookParent").enabled);
		// More logs its click only after a delay: nothing has appeared by 2.9 s, and the message
		// has by 3.1 s.
		s.Do("press PremiumPressed", "wait 0.1");
		Assert.True(Session.Shown("PremiumUI") && Session.Get<TweenPosition>("PremiumSprite").enabled);
		s.Do("press BacktoMainPremium");
		Assert.True(Session.Get<TweenPosition>("PremiumParent").enabled);
		Assert.DoesNotContain("MorePressed", s.Do("press More", "wait 2.9"));
		Assert.Contains("MorePressed Clicked", s.Do("wait 0.2"));
	}

	[Fact]
	public void SoundSwitchIsKeptAndMusicFollows () {
		var s = new Session();
		// Turning sound off stops the music and survives a restart through the prefs; turning it
		// on again plays the music.
		s.Do("press Settings", "wait 0.3", "press SoundButtonCall", "wait 0.1");
		Assert.Equal("soundoff", Session.Get<UISprite>("SoundButtonCall").spriteName);
		Assert.False(Session.Get<AudioSource>("Music").isPlaying);
		s.Do("quit");
		var again = new Session(s.prefs);
		again.Do("wait 0.1");
		Assert.Equal("soundoff", Session.Get<UISprite>("SoundButtonCall").spriteName);
		Assert.False(Session.Get<AudioSource>("Music").isPlaying);
		again.Do("press Settings", "wait 0.3", "press SoundButtonCall", "wait 0.1");
		Assert.Equal("sound", Session.Get<UISprite>("SoundButtonCall").spriteName);
		Assert.True(Session.Get<AudioSource>("Music").isPlaying);
	}

	[Fact]
	public void StartGameFadesMusicAndLoadsGameplay () {
		var s = new Session();
		// The tiled background must show by 0.55 s with the music nearly silent. Game loads
		// between 1.0 and 2.1 s, and the music is back to full volume 0.4 s later.
		s.Do("press StartGame", "wait 0.55");
		Assert.True(Session.Shown("TiledBackground"));
		Assert.True(Session.Get<AudioSource>("Music").volume < 0.01f);
		s.Do("wait 0.45");
		Assert.Null(Session.Find("Game"));
		s.Do("wait 1.1");
		Assert.NotNull(Session.Find("Game"));
		s.Do("wait 0.4");
		Assert.Equal(1, Session.Get<AudioSource>("Music").volume);
	}

	[Fact]
	public void EscapeShowsExitAndExitQuits () {
		var s = new Session();
		// The exit button exists only once escape shows the modal. Pressing it stops the session,
		// and ending the analytics session is the last line printed.
		Assert.Contains("No button ExitGame", s.Do("press ExitGame"));
		Assert.True(s.running);
		s.Do("escape");
		Assert.True(Session.Shown("ExitModal"));
		s.Do("press ExitGame");
		Assert.False(s.running);
		Assert.EndsWith("Flurry session ended\n", s.Printed);
	}

	[Fact]
	public void ResetTokensGivesFortyAgain () {
		// ResetTokens sets the count back to 40 even when tokenIsSet is already 1.
		var s = new Session(null, null, "tokenIsSet=1", "Tokens=2");
		s.Do("press Settings", "wait 0.3", "press ResetTokens", "quit");
		Assert.Contains("Tokens=40", File.ReadAllText(s.prefs));
	}

	[Fact]
	public void AnalyticsSessionFollowsPauseResumeAndQuit () {
		var s = new Session();
		// Pause and quit each end the analytics session and resume starts it, each printing
		// exactly one line.
		Assert.Equal("Flurry session ended\n", s.Do("pause"));
		Assert.Equal("Flurry session started\n", s.Do("resume"));
		Assert.Equal("Flurry session ended\n", s.Do("quit"));
	}

	[Fact]
	public void HundredLivesOnFirstLaunchOnly () {
		// Life starts at 100 on a fresh prefs file, and appending Life=42 shows that a saved value
		// is read instead.
		var s = new Session();
		Assert.Contains("Life \"100\"", s.Do("look"));
		s.Do("quit");
		File.AppendAllLines(s.prefs, new[] { "Life=42" });
		Assert.Contains("Life \"42\"", new Session(s.prefs).Do("look"));
	}
}
