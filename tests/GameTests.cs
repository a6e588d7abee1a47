/*
 * Checks gameplay rules by running scripted sessions from given pref lines and inspecting the
 * scene's objects. The rules covered are lives, ads, the tutorial, scoring and growth, speed-ups,
 * the ghost hit, the game-over sequence, the coin and the skydome. Walls gathers every WallScript
 * in the scene, active or not, and Boxes gathers the colliders two levels below one wall, so tests
 * can check which walls show and whether their boxes collide. Tests that need the menu build a new
 * Session and press StartGame, while the others use Session.Run.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class GameTests {

	static WallScript[] Walls () {
		return Engine.objects.Select(o => o.GetComponent<WallScript>()).Where(w => w != null).ToArray();
	}

	static BoxCollider[] Boxes (WallScript w) {
		// Colliders sit on grandchildren of the wall, so the filter matches objects whose parent's
		// parent is the wall. A matched object with no BoxCollider gives a null entry.
		return Engine.objects.Where(o => o.transform.parent != null && o.transform.parent.parent == w.transform).Select(o => o.GetComponent<BoxCollider>()).ToArray();
	}

	[Fact]
	public void GameOverCostsALife () {
		// Starting from Life=10 with newLife=1, the game over after the second hit must leave
		// Life=9 in the saved prefs.
		var s = Session.Run("newLife=1", "Life=10");
		s.WaitForHit(2);
		s.Do("wait 1.1", "quit");
		Assert.Contains("Life=9", File.ReadAllText(s.prefs));
	}

	[Fact]
	public void EveryFourthStartShowsAnAdUntilClosed () {
		// With AdCounter starting at 2, the first game over shows no ad and the second does. The
		// ad holds time at 0 until CloseAd sets it back to 1.
		var s = Session.Run("AdCounter=2");
		s.WaitForHit(2);
		s.Do("wait 1.1");
		Assert.False(Session.Shown("Ads"));
		s.Do("press Play", "wait 2");
		s.WaitForHit(2);
		s.Do("wait 1.1");
		Assert.Equal(0, Time.timeScale);
		// Exactly one child of Ads may be active, so a single ad shows at a time.
		Assert.Single(Engine.objects, o => o.transform.parent == Session.Find("Ads").transform && o.activeInHierarchy);
		Assert.Contains("OpenURL https://play.google.com", s.Do("press OpenStore"));
		s.Do("press CloseAd");
		Assert.Equal(1, Time.timeScale);
		Assert.DoesNotContain(Engine.objects, o => o.transform.parent == Session.Find("Ads").transform && o.activeInHierarchy);
	}

	[Fact]
	public void TutorialOnTheFirstTwoRuns () {
		var s = new Session();
		s.Do("press StartGame", "wait 2.1");
		Assert.True(Session.Shown("Tutorial") && !Session.Shown("Player"));
		s.Do("press killTutorial");
		Assert.True(Session.Shown("Player") && !Session.Shown("tap"));
		// Three prompts each pause time, and the third asks for two taps. Each inner loop waits up
		// to 600 steps of 0.016 s for the prompt to appear.
		for (int step = 1; step <= 3; step++) {
			for (int i = 0; i < 600 && !Session.Shown("tap"); i++)
				s.Do("wait 0.016");
			Assert.Equal(0, Time.timeScale);
			Assert.Equal(step == 3 ? "Tap Twice" : "Tap", Session.Get<UILabel>("TutorialText").text);
			s.Do("tap", "press tap");
			Assert.Equal(1, Time.timeScale);
		}
		// After the last tap the cluster must end at 270 degrees, and walls appear only after a
		// further 2.2 s.
		s.Do("wait 1.9");
		Assert.Equal(270, Session.Get<PlayerController>("Player").currentAngle);
		Assert.DoesNotContain(Walls(), w => w.gameObject.activeSelf);
		s.Do("wait 2.2");
		Assert.Contains(Walls(), w => w.gameObject.activeSelf);

		// The third run shows no tutorial, yet walls still stay hidden for 2.8 s and appear by 5
		// s.
		var third = Session.Run();
		Assert.False(Session.Shown("Tutorial"));
		third.Do("wait 2.8");
		Assert.DoesNotContain(Walls(), w => w.gameObject.activeSelf);
		third.Do("wait 2.2");
		Assert.Contains(Walls(), w => w.gameObject.activeSelf);
	}

	[Fact]
	public void FittingTurnsPassAndScore () {
		var s = Session.Run();
		// Reaching score 3 without a hit must save HighScore=3 and leave the ghost unused.
		s.PlayTo(3);
		Assert.Contains("Score \"3\"", s.Do("look"));
		Assert.Contains("Score animates AddScore", s.Printed);
		Assert.Contains("HighScore=3", File.ReadAllText(s.prefs));
		Assert.Equal(0, Session.Get<PlayerController>("Player").GhostUsed);
	}

	[Fact]
	public void GrowthAtEachSetScore () {
		var s = Session.Run();
		var player = Session.Get<PlayerController>("Player");
		// At each threshold score the cluster grows to the given cube count, the walls move to the
		// next level, and the camera pulls back. For example, at 70 the cluster has 6 cubes and
		// the camera settles between z -14 and -14.2.
		var cubes = new[] { 3, 4, 5, 6, 7, 9 };
		var camera = new[] { -12, -12, -12, -14, -14, -16 };
		var scores = new[] { 10, 25, 45, 70, 100, 130 };
		for (int i = 0; i < 6; i++) {
			// Setting the score one below the threshold reaches it on the next wall instead of
			// playing every wall.
			player.score = scores[i] - 1;
			s.PlayTo(scores[i]);
			s.Do("wait 0.3");
			Assert.Equal(cubes[i], player.playerList.Count);
			Assert.DoesNotContain(Walls(), w => w.gameObject.activeSelf);
			Assert.All(Walls(), w => Assert.Equal(i + 1, w.level));
			// During growth the first wall's boxes are disabled and exactly one PlayBox is active;
			// four seconds later the boxes collide again.
			Assert.All(Boxes(Walls()[0]), c => Assert.False(c.enabled));
			Assert.Single(Engine.objects, o => o.name.StartsWith("PlayBox_") && o.activeSelf);
			s.Do("wait 4");
			Assert.True(Camera.main.transform.position.z < camera[i] && Camera.main.transform.position.z > camera[i] - 0.2f);
			Assert.All(Boxes(Walls()[0]), c => Assert.True(c.enabled));
		}

		// A growth before the cluster was ever turned ends too, and taps turn it again.
		var unturned = Session.Run();
		player = Session.Get<PlayerController>("Player");
		// The score goes from 9 to 10 by waiting alone, with no taps, so growth starts before the
		// cluster has turned. Afterwards adding must be false and one tap turns the cluster to 90
		// degrees.
		player.score = 9;
		for (int i = 0; i < 600 && player.score < 10; i++)
			unturned.Do("wait 0.016");
		unturned.Do("wait 2");
		Assert.Equal(3, player.playerList.Count);
		Assert.False(player.adding);
		unturned.Do("tap", "wait 0.1");
		Assert.Equal(90, player.currentAngle);
	}

	[Fact]
	public void SpeedUpEveryFiveWallsUntil75 () {
		var s = Session.Run();
		var game = Session.Get<Game>("Game");
		s.PlayTo(5);
		// At score 5 the walls must move at 23, generation at 1.8 and World_Blue at 60. Calling
		// SpeedUp at scores 75 and 80 must leave the wall speed at 23.
		Assert.Equal(23, Walls()[0].speed);
		Assert.Equal(1.8f, game.generateSpeed, 3);
		Assert.Equal(60, Engine.objects.First(o => o.name == "World_Blue").GetComponent<WorldScript>().speed);
		game.score = 75;
		game.SpeedUp();
		game.score = 80;
		game.SpeedUp();
		Assert.Equal(23, Walls()[0].speed);
	}

	[Fact]
	public void FirstHitIsAGhostAndTheNextEndsTheRun () {
		var s = Session.Run();
		var player = Session.Get<PlayerController>("Player");
		// After the first hit the ghost icon dims to 0.3 and the solid, non-trigger boxes of every
		// wall stop colliding. The player stays active while the hit wall keeps moving past.
		s.WaitForHit(1);
		var hit = Walls().Where(w => w.gameObject.activeSelf).OrderBy(w => w.transform.position.z).First();
		float z = hit.transform.position.z;
		var cube = player.transform.Cast<Transform>().First().renderer.material;
		Assert.Equal(0.3f, Session.Get<UIPanel>("GhostIcon").alpha);
		Assert.All(Walls(), w => Assert.All(Boxes(w).Where(b => !b.isTrigger), b => Assert.False(b.enabled)));
		s.Do("wait 0.1");
		Assert.True(player.gameObject.activeSelf && hit.transform.position.z < z);
		// Later, the cube colour must alternate between exactly two values over 55 steps. It then
		// settles on another value, and every box is enabled again.
		s.Do("wait 2.8");
		Assert.Equal(0.39607844f, cube.color.r);
		var flicker = Enumerable.Range(0, 55).Select(i => { s.Do("wait 0.016"); return cube.color.r; }).Distinct();
		Assert.Equal(2, flicker.Count());
		s.Do("wait 0.2");
		Assert.Equal(0.73333335f, cube.color.r);
		Assert.All(Walls(), w => Assert.All(Boxes(w), b => Assert.True(b.enabled)));
		// A second hit, with the ghost spent, hides the player.
		s.WaitForHit(2);
		Assert.False(player.gameObject.activeSelf);
	}

	[Fact]
	public void GameOverPostsShakesAndLoadsRestart () {
		var s = Session.Run("HighScore=33");
		s.WaitForHit(2);
		// The camera's x changes within 0.1 s, which is the shake, and the stored high score of 33
		// is what goes to the leaderboard.
		var camera = Camera.main.transform.position;
		s.Do("wait 0.1");
		Assert.NotEqual(camera.x, Camera.main.transform.position.x);
		Assert.Contains("Sound Death", s.Printed);
		Assert.Contains("Leaderboard YOUR_LEADERBOARD_ID: 33", s.Printed);
		Assert.Contains("Vibrate", s.Printed);
		Assert.True(Session.Shown("Crash(Clone)"));
		// Music falls below half volume by 0.8 s, and the Game object is gone by 1.0 s, leaving
		// the Play button.
		s.Do("wait 0.8");
		Assert.True(Session.Get<AudioSource>("Music").volume < 0.5f);
		Assert.NotNull(Session.Find("Game"));
		s.Do("wait 0.2");
		Assert.Null(Session.Find("Game"));
		Assert.True(Session.Shown("Play"));

		// With Sound=0, neither the sound effects nor the player's sounds are logged.
		var quiet = Session.Run("Sound=0");
		quiet.WaitForHit(2);
		Assert.DoesNotContain("Sound ", quiet.Printed);
		Assert.DoesNotContain("Player plays", quiet.Printed);
	}

	[Fact]
	public void GameOverScreenShowsScoresAndLeads () {
		// The stored 50 is above the run's score, so no NewHighscore badge shows. A fresh run that
		// scores 1 sets a record and shows it.
		var s = Session.Run("HighScore=50");
		s.WaitForHit(2);
		Assert.Contains("HighScore \"50\"", s.Do("wait 1.1", "look"));
		Assert.False(Session.Shown("NewHighscore"));
		s.Do("press Play", "wait 0.1");
		Assert.NotNull(Session.Find("Game"));

		var record = Session.Run();
		record.PlayTo(1);
		record.WaitForHit(2);
		record.Do("wait 1.1");
		Assert.True(Session.Shown("NewHighscore"));
		// Home must show Play within 0.9 s and StartGame 0.2 s later.
		record.Do("press Home", "wait 0.9");
		Assert.True(Session.Shown("Play"));
		record.Do("wait 0.2");
		Assert.True(Session.Shown("StartGame"));
	}

	[Fact]
	public void CoinRisesFacingTheCameraAndGoes () {
		var s = Session.Run();
		var coin = Session.Find("Coin").transform;
		var camera = Camera.main.transform.position;
		// Over one second the coin rises 3 units and faces the camera. The dot product of its
		// forward vector with the unit direction to the camera, measured from 0.3 below its start
		// height, is about 1. By 1.3 s the coin is gone.
		float y = coin.position.y;
		s.Do("wait 1");
		Assert.InRange(coin.position.y, y + 2.99f, y + 3.01f);
		var facing = coin.rotation * new Vector3(0, 0, 1);
		var toCamera = camera - new Vector3(coin.position.x, y - 0.3f, coin.position.z);
		Assert.InRange((facing.x * toCamera.x + facing.y * toCamera.y + facing.z * toCamera.z) / toCamera.magnitude, 0.999f, 1.001f);
		s.Do("wait 0.3");
		Assert.Null(Session.Find("Coin"));
	}

	[Fact]
	public void SkydomeGrowsFiveUnitsASecond () {
		var s = Session.Run();
		// The x scale is read first and y is compared after 2 s, so this relies on uniform scale;
		// 2 s at 5 units a second adds 10.
		float scale = Session.Find("Skydome").transform.localScale.x;
		s.Do("wait 2");
		Assert.Equal(scale + 10, Session.Find("Skydome").transform.localScale.y);
	}
}
