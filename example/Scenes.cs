// The scenes that the game loads by name, made in code: each script's public fields get the plainest
// objects that it uses, and each handler a player can reach gets a button named after its function.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Build is the builder that Engine.Boot takes and Engine.Load calls with each scene's name. Engine
/// holds back Awake and OnEnable while it runs, then wakes each new active root, so every field a
/// script uses is set before its Awake.
/// </summary>
public static class Scenes {

	public static void Build (string scene) {
		// Each scene has a camera tagged MainCamera, which Camera.main finds, and a music object.
		// A scene name not handled below gives just these two.
		var camera = Make("Main Camera");
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		camera.transform.position = new Vector3(-1.22f, 2.5f, -10);
		var music = Make("Music");
		music.AddComponent<AudioSource>();
		music.AddComponent<MusicScript>();
		if (scene == "MainMenu")
			MainMenu(music);
		if (scene == "Gameplay")
			Gameplay(music);
		if (scene == "Restart")
			Restart();
	}

	static void MainMenu (GameObject music) {
		// A second manager, made on a later visit to the menu, destroys itself in Awake and leaves
		// the kept one in place.
		Make("GameManager").AddComponent<myGameManager>();
		var ui = Make("UI");
		var menu = Make("Menu", ui).AddComponent<MainMenu>();
		var m = menu.gameObject;
		menu.MainMusic = music;
		menu.Layout = Make("Layout", ui);
		menu.Layout.AddComponent<TweenScale>();
		menu.TiledBackround = Make("TiledBackground", ui);
		menu.MainLayout = Make("MainLayout", ui);
		menu.MainMenuAnim = Tween("MainMenuAnim", menu.MainLayout);
		menu.MainAnimIn = Tween("MainAnimIn", menu.MainLayout);
		menu.SettingsbtnAnim = Tween("SettingsbtnAnim", menu.MainLayout);
		menu.Settingsbtnparent = Tween("Settingsbtnparent", menu.MainLayout);
		menu.HighScoreMenu = Label("HighScore", menu.MainLayout).gameObject;
		// Each button's name is the handler it calls on the MainMenu script, with the menu object
		// m as target.
		foreach (var name in new[] { "StartGame", "Settings", "Facebook", "More", "Story", "PremiumPressed" })
			Button(name, m, menu.MainLayout);
		Lives(menu.MainLayout);

		menu.SettingsUI = Make("SettingsUI", ui);
		menu.SettingsParent = Tween("SettingsParent", menu.SettingsUI);
		menu.SettingsAnimation = Tween("SettingsAnimation", menu.SettingsUI);
		menu.SoundAnimation = Tween("SoundAnimation", menu.SettingsUI);
		menu.CreditsAnimation = Tween("CreditsAnimation", menu.SettingsUI);
		menu.SoundButton = Button("SoundButtonCall", m, menu.SettingsUI).AddComponent<UISprite>();
		menu.SoundButton.spriteName = "sound";
		foreach (var name in new[] { "Credits", "ResetTokens", "BacktoMain" })
			Button(name, m, menu.SettingsUI);

		menu.CreditsUI = Make("CreditsUI", ui);
		menu.CreditParent = Tween("CreditParent", menu.CreditsUI);
		menu.Creditback = Tween("Creditback", menu.CreditsUI);
		menu.CreditSprite = Tween("CreditSprite", menu.CreditsUI);
		Button("BacktoSettings", m, menu.CreditsUI);

		// PremiumUI and ExitModal start inactive, so their buttons can't be pressed until a script
		// shows them.
		menu.PremiumUI = Make("PremiumUI", ui, false);
		menu.PremiumParent = Tween("PremiumParent", menu.PremiumUI);
		menu.PremiumBack = Tween("PremiumBack", menu.PremiumUI);
		menu.PremiumSprite = Tween("PremiumSprite", menu.PremiumUI);
		Button("BacktoMainPremium", m, menu.PremiumUI);

		menu.ExitModal = Make("ExitModal", ui, false);
		Button("ExitGame", m, menu.ExitModal);

		menu.FacebookUI = Make("FacebookUI", ui);
		menu.FacebookParent = Tween("FacebookParent", menu.FacebookUI);
		menu.FacebookBack = Tween("FacebookBack", menu.FacebookUI);
		menu.FacebookSprite = Tween("FacebookSprite", menu.FacebookUI);
		Button("BacktoMainFacebook", m, menu.FacebookUI);
		var facebook = Make("Facebook").AddComponent<FacebookMenu>();
		var f = facebook.gameObject;
		facebook.HighScoreMenuLabel = menu.HighScoreMenu;
		facebook.FacebookTutorial = Make("FacebookTutorial", menu.FacebookUI);
		facebook.FacebookHelper = Make("FacebookHelper", menu.FacebookUI, false);
		facebook.FacebookLogoutParent = Make("LogoutConfirm", menu.FacebookUI, false);
		Button("FacebookLogout", f, facebook.FacebookLogoutParent);
		var login = Button("FacebookLogin", f, menu.FacebookUI);
		facebook.myPhoto = Make("Avatar", login);
		facebook.myPhoto.AddComponent<UITexture>();
		facebook.myPhoto.AddComponent<SetPicture>().loginButton = login;
		// FacebookLogoutCall's message is turned off, so a click only shows FacebookHelper through
		// UIButtonActivate. Press still finds the button, since it has both components.
		var logout = Button("FacebookLogoutCall", f, menu.FacebookUI);
		logout.GetComponent<UIButtonMessage>().enabled = false;
		logout.AddComponent<UIButtonActivate>().target = facebook.FacebookHelper;
		facebook.LogoutTexture = Make("LogoutTexture", logout, false);
	}

	static void Gameplay (GameObject music) {
		var game = Make("Game").AddComponent<Game>();
		var g = game.gameObject;
		game.MainMusic = music;
		game.world = Make("Worlds");
		game.playBox = Make("PlayBoxes");
		// All five worlds and play boxes start inactive; each world turns about z at 30 degrees a
		// second.
		foreach (var colour in new[] { "Blue", "Green", "Red", "Orange", "Purple" }) {
			Make("World_" + colour, game.world, false).AddComponent<WorldScript>().speed = 30;
			Make("PlayBox_" + colour, game.playBox, false);
		}
		// Game places its walls at (-1.02, -6.3) in this holder: in line with the player.
		Make("Walls").transform.position = new Vector3(-0.2f, 7.85f, 0);
		// The wall is a template. Engine.Asset takes it and its FacebookName and Logo children out
		// of the scene, so it gets no Start or Update and no contacts; only copies made by
		// Instantiate play.
		game.wall = Make("Wall");
		game.wall.AddComponent<Rigidbody>();
		game.wall.AddComponent<WallSpin>();
		var wall = game.wall.AddComponent<WallScript>();
		wall.facebook = Label("FacebookName", game.wall);
		wall.logo = Make("Logo", game.wall).AddComponent<UISprite>();
		wall.logo.spriteName = "facebook";
		Engine.Asset(game.wall);

		var ui = Make("UI");
		game.Score = Label("Score", ui);
		game.Score.gameObject.AddComponent<Animator>();
		game.HighScore = Label("HighScore", ui);
		game.tutorial = Make("Tutorial", ui, false);
		Button("killTutorial", g, game.tutorial);
		// The tap button calls TimeScale on Game, not a handler named tap, and starts hidden.
		game.tap = Button("tap", g, ui, "TimeScale");
		game.tap.SetActive(false);
		game.tutorialtext = Label("TutorialText", game.tap);
		game.tutorialtext.text = "Tap";
		game.tutWalls = new List<GameObject>();
		// Makes three hidden tutorial walls in line with the player, 25, 45 and 65 units ahead on
		// z.
		for (int i = 0; i < 3; i++) {
			var tutWall = Make("TutorialWall", null, false);
			tutWall.AddComponent<TutorialScript>();
			tutWall.transform.position = new Vector3(-1.22f, 1.55f, 25 + 20 * i);
			game.tutWalls.Add(tutWall);
		}
		game.ghostParticle = Engine.Asset(Make("GhostParticle"));
		game.ghostParticle.AddComponent<ParticleSystem>();

		var player = Make("Player");
		player.transform.position = new Vector3(-1.22f, 1.55f, 0);
		player.AddComponent<Rigidbody>();
		player.AddComponent<AudioSource>();
		var controller = player.AddComponent<PlayerController>();
		game.player = player;
		controller.game = g;
		controller.world = game.world;
		controller.playerList = new List<GameObject>();
		// This is the cube template that the controller copies, made without a parent and taken
		// out of the scene. The player itself starts with two cubes, at 0 and one cube width (0.4)
		// up.
		controller.cube = Engine.Asset(Cube(null, 0));
		Cube(player, 0);
		Cube(player, 0.4f);
		var crash = Engine.Asset(Make("Crash"));
		controller.crash = crash.AddComponent<ParticleSystem>();
		controller.GhostIcon = Make("GhostIcon", ui);
		controller.GhostIcon.AddComponent<UIPanel>();
		// The clips only carry names, which the NGUI sound call prints.
		controller.DeathClip = new AudioClip { name = "Death" };
		controller.AddClip = new AudioClip { name = "Add" };
		controller.GhostClip = new AudioClip { name = "Ghost" };

		Make("Coin").AddComponent<CoinScript>();
		Make("Skydome").AddComponent<SkydomeScript>();
	}

	/// <summary>
	/// Restart's buttons have no target, so each one's message goes to its own object, to the
	/// Restart, BackToMainMenu and Post scripts beside it.
	/// </summary>
	static void Restart () {
		var ui = Make("UI");
		var set = ui.AddComponent<SetHighscore>();
		set.HighScore = Label("HighScore", ui);
		set.score = Label("Score", ui);
		set.newHighscore = Make("NewHighscore", ui, false);
		Button("Play", null, ui).AddComponent<Restart>();
		Button("Home", null, ui).AddComponent<BackToMainMenu>();
		Button("FBPost", null, ui).AddComponent<Post>();
		Make("Friends").AddComponent<GetFriends>();
		Lives(ui);
		var ads = Make("Ads", ui);
		ads.AddComponent<AdScript>();
		// Makes three hidden ads, each with its own OpenStore and CloseAd, all sending to AdScript
		// on Ads. Since the names repeat, press picks the first active one.
		for (int i = 1; i <= 3; i++) {
			var ad = Make("Ad" + i, ads, false);
			Button("OpenStore", ads, ad);
			Button("CloseAd", ads, ad);
		}
	}

	/// <summary>
	/// Objects made while a scene loads are woken later by Engine.Load, so SetActive here wakes
	/// nothing.
	/// </summary>
	static GameObject Make (string name, GameObject parent = null, bool active = true) {
		var go = new GameObject(name);
		if (parent != null)
			go.transform.parent = parent.transform;
		go.SetActive(active);
		return go;
	}

	static void Lives (GameObject parent) {
		var life = Label("Life", parent);
		life.gameObject.AddComponent<LifeScript>().life = life;
	}

	static GameObject Tween (string name, GameObject parent) {
		var go = Make(name, parent);
		go.AddComponent<TweenPosition>();
		return go;
	}

	static UILabel Label (string name, GameObject parent) {
		return Make(name, parent).AddComponent<UILabel>();
	}

	/// <summary>
	/// The function defaults to the button's name, so the name doubles as the handler.
	/// </summary>
	static GameObject Button (string name, GameObject target, GameObject parent, string function = null) {
		var go = Make(name, parent);
		go.AddComponent<UIButton>();
		var message = go.AddComponent<UIButtonMessage>();
		message.target = target;
		message.functionName = function ?? name;
		return go;
	}

	static GameObject Cube (GameObject player, float y) {
		var cube = Make("Cube", player);
		cube.transform.localPosition = new Vector3(0, y, 0);
		// Boxes of 0.36 in cells of 0.4 leave 0.02 on each side, so a cube passes a hole cell of a
		// wall without touching it.
		cube.AddComponent<BoxCollider>().size = new Vector3(0.36f, 0.36f, 0.36f);
		cube.AddComponent<MeshRenderer>();
		cube.AddComponent<CubeScript>();
		return cube;
	}
}
