/*
 * Runs a play session. Start gathers the world and play-box children, builds eight hidden walls,
 * then either shows the tutorial or picks a world and starts spawning three seconds later.
 * WallPlace activates a random hidden wall every generateSpeed seconds and labels it with a
 * Facebook friend taken from sortedScores by the current score. Public members let other scripts
 * report score, speed up, level up, trigger power-ups and set wallHit for the camera shake.
 * WaitRestart fades the music and reloads, spending one Life.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Game : MonoBehaviour {

	public List<GameObject> worldList = new List<GameObject>();
	public int score;
	public GameObject wall;
	public GameObject player;
	public GameObject world;
	public GameObject playBox;
	public List<GameObject> playBoxList = new List<GameObject>();
	List<GameObject> wallList;
	public bool canGenerate;
	public Vector3 initialPosition;
	public float generateSpeed = 2;
	GameObject wallHolder;
	int randomChoice;
	public UILabel Score;
	public UILabel HighScore;
	public UILabel tutorialtext;
	public GameObject tutorial;
	public GameObject tap;
	public List<GameObject>tutWalls;
	int tutorialCounter;
	public Animator ScoreAnimator;
	int worldChoice;
	object friend;
	public bool wallHit;
	float shake_intensity;
	float shake_decay;
	Vector3 camera_originalPosition;
	Quaternion camera_originalRotation;
	public GameObject ghostParticle;
	public bool canGhost;
	public GameObject MainMusic;
	enum Fade {
		In = 0,
		Out = 1
	};
	void Start () {
		StartCoroutine(FadeAudio(0.4f, Fade.In));
		wallHit = false;
		// Shake starts at 0.2 and loses 0.005 per frame while wallHit is set, so it lasts 40
		// frames.
		shake_intensity = .2f;
		shake_decay = .005f;
		camera_originalPosition = Camera.main.transform.position;
		camera_originalRotation = Camera.main.transform.rotation;
		// Copies the manager's ranked entries into the local 5000-slot array that SetFacebookName
		// indexes by score.
		for(int i = 0; i<sortedScores.Length; i ++){
			sortedScores[i] = myGameManager.sortedScores[i];
		}
		ScoreAnimator = Score.gameObject.GetComponent<Animator> ();
		foreach(Transform t in world.transform){
			worldList.Add(t.gameObject);
		}
		foreach(Transform t in playBox.transform){
			playBoxList.Add(t.gameObject);
		}
		wallList = new List<GameObject>();
		wallHolder = GameObject.Find ("Walls");
		Score.text = "0";
		HighScore.text = PlayerPrefs.GetInt ("HighScore").ToString ();
		GameStateManager.HighScore = PlayerPrefs.GetInt("HighScore");
		initialPosition = new Vector3(-1.22f,1.55f,60f);
		canGenerate = true;

		CreateWalls ();
		Debug.Log ("Tutorial: " + PlayerPrefs.GetInt ("Tutorial"));
		// Tutorial counts showings: 0 and 1 show it and advance the count, so it appears in the
		// first two sessions only.
		if (PlayerPrefs.GetInt ("Tutorial") < 2) {
			if (PlayerPrefs.GetInt ("Tutorial") == 0) {
				PlayerPrefs.SetInt ("Tutorial", 1);
			} else if (PlayerPrefs.GetInt ("Tutorial") == 1) {
				PlayerPrefs.SetInt ("Tutorial", 2);
				PlayerPrefs.Save ();
			}
			tutorial.SetActive (true);
			player.SetActive (false);

		} else {
			StartInactiveWorld ();
			Invoke ("StartGame", 3);
		}

	}
	/// <summary>
	/// i advances by deltaTime/timer per frame; with timer 0.4 at 60 fps that is about 0.042 a
	/// frame, reaching 1 in about 24 frames.
	/// </summary>
	IEnumerator FadeAudio(float timer, Fade fadeType) {
		float start = fadeType == Fade.In ? 0.0f : 1.0f;
		float end = fadeType == Fade.In ? 1.0f : 0.0f;
		float i = 0.0f;
		float step = 1.0f/timer;
		
		// Using <= allows one frame past 1, which Mathf.Lerp clamps to the end volume.
		while (i <= 1.0f) {
			i += step * Time.deltaTime;
			MainMusic.audio.volume = Mathf.Lerp(start, end, i);
			yield return null;
		}
	}
	/// <summary>
	/// Shows s, plays AddScore, stores it in the manager and, when s ties or beats the saved best,
	/// saves it as HighScore at once.
	/// </summary>
	public void DisplayScore(int s){
		score = s;
		ScoreAnimator.SetTrigger ("AddScore");
		Score.text = s.ToString ();
		myGameManager.instance.myScore = s;
		if (s >= PlayerPrefs.GetInt ("HighScore")) {
			HighScore.text = s.ToString ();
			PlayerPrefs.SetInt ("HighScore", s);
			PlayerPrefs.Save ();
		}

	}

	bool canSpeed = true;

	/// <summary>
	/// Each call adds 30 to every world's speed and 3 to each existing wall's speed, and cuts the
	/// spawn interval by 0.2 s while it is still at least 1.2. A call made at score 75 clears
	/// canSpeed for good.
	/// </summary>
	public void SpeedUp(){
		if (score == 75) {
			canSpeed = false;
		}
		if (canSpeed) {
			foreach (GameObject go in worldList) {
				go.GetComponent<WorldScript> ().speed += 30;
			}
			for (int i = 0; i < wallList.Count; i++) {
				if (wallList [i] != null) {
					wallList [i].GetComponent<WallScript> ().AddSpeed (3);
					Debug.Log ("SPEED : " + wallList [i].GetComponent<WallScript> ().speed);
				}
			}
			if (generateSpeed >= 1.2f) {
				generateSpeed -= 0.2f;
			}
		}

	}

	/// <summary>
	/// Two batches of four: names run Wall1 to Wall8, but each batch gets generateCounter 1 to 4,
	/// so every counter value appears twice. Each wall is generated before being parented under
	/// Walls and placed at local x -1.02, y -6.3, keeping its z.
	/// </summary>
	public void CreateWalls(){
		wallList.Clear ();
		for(int i = 0; i<4; i++){
			var go = Instantiate (wall, initialPosition, wall.transform.rotation) as GameObject;
			go.name = "Wall" + (i+1);
			go.GetComponent<WallScript>().generateCounter = i+1;
			go.GetComponent<WallScript>().GenerateWall();
			go.transform.parent = wallHolder.transform;
			go.transform.localPosition = new Vector3(-1.02f,-6.3f,go.transform.localPosition.z);
			go.SetActive(false);	
			wallList.Add(go);
		}
		
		for (int i = 0; i < 4; i++) {
			var go = Instantiate (wall, initialPosition, wall.transform.rotation) as GameObject;
			go.name = "Wall" + (i+5);
			go.GetComponent<WallScript>().generateCounter = i+1;
			go.GetComponent<WallScript>().GenerateWall();
			go.transform.parent = wallHolder.transform;
			go.transform.localPosition = new Vector3(-1.02f,-6.3f,go.transform.localPosition.z);
			go.SetActive (false);
			wallList.Add(go);
		}



		
	}

	/// <summary>
	/// At scores 9, 24, 44 and 70 it clears canGenerate and waits 3 more seconds; spawning then
	/// stays off until something such as Breathe sets canGenerate again.
	/// </summary>
	public IEnumerator WallPlace(){
		while (true) {
			yield return new WaitForSeconds (generateSpeed);
			if(score == 9 || score== 24 ||score == 44 || score== 70 )
			{
				canGenerate = false;
				yield return new WaitForSeconds(3);
			}
			if (canGenerate) {
				if(score!= 4 || score != 24 || score != 44 || score != 99 || score!= 129)
					StartInactiveWall();
			}
		}
	}

	/// <summary>
	/// Retries with a new random index until it finds an inactive wall, then labels it, activates
	/// it at zero rotation and starts its WallSpin.
	/// </summary>
	void StartInactiveWall(){
		randomChoice = Random.Range (0, wallList.Count);
		if (!wallList [randomChoice].activeSelf) {
			SetFacebookName(wallList[randomChoice]);
			wallList [randomChoice].SetActive(true);
			wallList [randomChoice].transform.rotation = Quaternion.Euler (0, 0, 0);
			wallList [randomChoice].GetComponent<WallSpin>().SpinIt ();
		} 
		else {
			StartInactiveWall();
		}

	}

	/// <summary>
	/// Scores 1 to 4 clear the friend, and at 0 the previous friend is kept. Under 60 the entry at
	/// score + 2 is used, except that the first label at 10, 25 or 45 uses score + 1; from 60 on it
	/// is always score + 1. At score 12 the wall shows sortedScores[14].
	/// </summary>
	void SetFacebookName(GameObject currentWall){
		if (score != 0) {
			if (score < 60) {
				if (score < 5) {
					friend = null;
				} else if (score == 10 && can10) {
					can10 = false;
					friend = sortedScores [score + 1];
				} else if (score == 25 && can25) {
					can25 = false;
					friend = sortedScores [score + 1];
				} else if (score == 45 && can45) {
					can45 = false;
					friend = sortedScores [score + 1];
				} else
					friend = sortedScores [score + 2];
			} else if (score == 45 && can45) {
				can45 = false;
				friend = sortedScores [score + 1];
			} else if (score == 70 && can70) {
				can70 = false;
				friend = sortedScores [score + 1];
			} else if (score == 100 && can100) {
				can100 = false;
				friend = sortedScores [score + 1];
			} else if (score == 130 && can130) {
				can130 = false;
				friend = sortedScores [score + 1];
			} else
				friend = sortedScores [score + 1];
		}
		// An entry is a dictionary whose user dictionary holds the name; with no friend or no
		// login the label is blanked and the logo hidden.
		if (friend != null && FB.IsLoggedIn) {
			var friend_dict = (Dictionary<string, object>)friend;
			var user = (Dictionary<string, object>)friend_dict ["user"]; 
			var name = (string)user ["name"]+"\n";
			currentWall.GetComponent<WallScript>().facebook.text = name;
			currentWall.GetComponent<WallScript>().logo.enabled = true;
		}
		else{
			currentWall.GetComponent<WallScript>().facebook.text = string.Empty;
			currentWall.GetComponent<WallScript>().logo.enabled = false;
		}
	}

	/// <summary>
	/// Retries until it draws an inactive world, schedules every world to hide after 2.5 s,
	/// activates the chosen one and enables only the play box of the matching colour.
	/// </summary>
	public void StartInactiveWorld(){
		worldChoice = Random.Range(0,worldList.Count);
		if (worldList [worldChoice].activeSelf) {
			
			StartInactiveWorld ();
		} 
		else {
			foreach (GameObject world in worldList){
				StartCoroutine("DeactivateWorld", world);
			}
			worldList [worldChoice].SetActive (true);
			foreach(GameObject go in playBoxList){
				go.SetActive(false);
				if(worldList[worldChoice].name == "World_Blue" && go.name == "PlayBox_Blue"){
					go.SetActive(true);
				}
				if(worldList[worldChoice].name == "World_Green" && go.name == "PlayBox_Green"){
					go.SetActive(true);
				}
				if(worldList[worldChoice].name == "World_Red" && go.name == "PlayBox_Red"){
					go.SetActive(true);
				}
				if(worldList[worldChoice].name == "World_Orange" && go.name == "PlayBox_Orange"){
					go.SetActive(true);
				}
				if(worldList[worldChoice].name == "World_Purple" && go.name == "PlayBox_Purple"){
					go.SetActive(true);
				}
			}
		}
	}
	/// <summary>
	/// Re-enabling the chosen world after the hide keeps it active, even though it was in the list
	/// being hidden.
	/// </summary>
	IEnumerator DeactivateWorld(GameObject go){
		yield return new WaitForSeconds (2.5f);
		go.SetActive (false);
		worldList [worldChoice].SetActive (true);
	}

	public void AddLevel(){
		for(int i = 0; i < wallList.Count; i ++){
			if(wallList[i] != null){
				wallList[i].GetComponent<WallScript>().level ++;
				wallList[i].GetComponent<WallScript>().GenerateWall();
			}
		}
	}

	void StartGame(){

		StartCoroutine ("WallPlace");
	}

	/// <summary>
	/// Each frame jitters the camera around its original pose, by up to intensity in position and
	/// 0.2 times intensity per rotation component, then decays.
	/// </summary>
	private void Update(){
		if(wallHit && (shake_intensity > 0)){
			Camera.main.transform.position = camera_originalPosition + Random.insideUnitSphere * shake_intensity;
			Camera.main.transform.rotation = new Quaternion(
				camera_originalRotation.x + Random.Range (-shake_intensity, shake_intensity) * .2f,
				camera_originalRotation.y + Random.Range (-shake_intensity, shake_intensity) * .2f,
				camera_originalRotation.z + Random.Range (-shake_intensity, shake_intensity) * .2f,
				camera_originalRotation.w + Random.Range (-shake_intensity, shake_intensity) * .2f);
			shake_intensity -= shake_decay;
		}
	}

	public void WaitRestart(){
		StartCoroutine (FadeAudio (0.2f, Fade.Out));
		Invoke ("Restart", 1f);
	}

	void Restart(){
		Application.LoadLevel ("Restart");
		if (FB.IsLoggedIn) {
			myGameManager.SetFriends();
		}
		PlayerPrefs.SetInt ("Life", PlayerPrefs.GetInt ("Life") - 1);
	}

	/// <summary>
	/// Stops spawning, hides every wall and returns it to initialPosition, then re-enables spawning
	/// after breatheSpeed seconds.
	/// </summary>
	public IEnumerator Breathe(int breatheSpeed){
		canGenerate = false;
		for(int i = 0; i < wallList.Count; i ++){
			wallList[i].SetActive(false);
			wallList[i].transform.position = initialPosition;
		}
		yield return new WaitForSeconds (breatheSpeed);

		canGenerate = true;
	}

	void killTutorial(){
		StartInactiveWorld ();
		tutorial.SetActive (false);
		player.SetActive (true);
		StartCoroutine("Tutorial");

	}
	/// <summary>
	/// Resumes after a tutorial pause: input off again, time restored, prompt hidden, one more step
	/// counted.
	/// </summary>
	void TimeScale(){
		player.GetComponent<PlayerController> ().enabled = false;
		foreach(Transform t in player.transform){
			t.GetComponent<CubeScript> ().enabled = false;
		}
		Time.timeScale = 1;
		tap.SetActive (false);

		tutorialCounter++;
	}
	/// <summary>
	/// With input off, each tutorial wall that comes within 20 units of the camera while its
	/// canStop is set freezes time and turns input and the tap prompt on. After two counted steps
	/// the text reads Tap Twice; at three the spawn loop starts 2 s later with input left on.
	/// </summary>
	IEnumerator Tutorial(){
		player.GetComponent<PlayerController> ().enabled = false;
		foreach(Transform t in player.transform){
			t.GetComponent<CubeScript> ().enabled = false;
		}
		foreach (GameObject go in tutWalls) {
			go.SetActive(true);
		}
		while (true) {
			foreach(GameObject go in tutWalls){
				if(Vector3.Distance(go.transform.position,Camera.main.transform.position) < 20 && go.GetComponent<TutorialScript>().canStop == true)
				{
					go.GetComponent<TutorialScript>().canStop = false;
					tap.SetActive(true);
					foreach(Transform t in player.transform){
						t.GetComponent<CubeScript> ().enabled = true;
					}
					player.GetComponent<PlayerController> ().enabled = true;
					Time.timeScale = 0; 
				}
			}
			if(tutorialCounter == 2)
				tutorialtext.text = "Tap Twice";
			if (tutorialCounter == 3){
				Invoke ("StartGame", 2);
				player.GetComponent<PlayerController> ().enabled = true;
				foreach(Transform t in player.transform){
					t.GetComponent<CubeScript> ().enabled = true;
				}
				yield break;
			}
			// yield return null keeps this loop checking every frame even while timeScale is 0.
			yield return null;
		}

	}

	public void StartWallPlace(){
		StartCoroutine ("WallPlace");
	}

	public void StopWallPlace(){
		StopCoroutine ("WallPlace");
	}

	public void GhostModeOn(){
		StartCoroutine ("GhostMode");
		canGhost = false;
	}

	/// <summary>
	/// Walls enter ghost mode and the cubes get particles and a blue tint; after 3 s Flicker runs
	/// for 1 s, then renderers are re-enabled, walls restored and the cubes turned grey with a
	/// second particle burst.
	/// </summary>
	IEnumerator GhostMode(){
		foreach(GameObject go in wallList){
			
			go.GetComponent<WallScript>().GhostModeOn();
		}
		foreach(Transform t in player.transform){
			var go = Instantiate(ghostParticle, t.position, ghostParticle.transform.rotation) as GameObject;
			go.transform.parent = t.transform;
			go.transform.localScale = Vector3.one;
			t.gameObject.renderer.material.color = new Color(0.39607844f,0.6509804f,0.75686276f,1);
		}
		yield return new WaitForSeconds (3);
		StartCoroutine("Flicker");
		yield return new WaitForSeconds (1);
		StopCoroutine("Flicker");
		foreach(Transform t in player.transform){
			t.gameObject.GetComponent<MeshRenderer>().enabled = true;
		}
		foreach(GameObject go in wallList){
			go.GetComponent<WallScript>().GhostModeOff();
		}
		foreach(Transform t in player.transform){
			var go = Instantiate(ghostParticle, t.position, ghostParticle.transform.rotation) as GameObject;
			go.transform.parent = t.transform;
			go.transform.localScale = Vector3.one;
			t.gameObject.renderer.material.color = new Color(0.73333335f,0.73333335f,0.73333335f,1);
		}
	}

	/// <summary>
	/// Each colour holds 0.1 s, so the 1 s flicker window covers five blue-grey cycles.
	/// </summary>
	float flickerSpeed = 0.1f;
	IEnumerator Flicker(){
		while (true) {
			foreach(Transform t in player.transform){
				t.gameObject.renderer.material.color = new Color(0.39607844f,0.6509804f,0.75686276f,1);
			}
			yield return new WaitForSeconds(flickerSpeed);
			foreach(Transform t in player.transform){
				t.gameObject.renderer.material.color = new Color(0.73333335f,0.73333335f,0.73333335f,1);
			}
			yield return new WaitForSeconds(flickerSpeed);
		}
	}

	int powerUpTime = 6;
	int coolDown = 30;
	public IEnumerator SafeZone(){
		foreach(GameObject go in wallList){
			go.GetComponent<WallScript>().DisableAll();
		}
		yield return new WaitForSeconds(4);
		foreach(GameObject go in wallList){
			go.GetComponent<WallScript>().GhostModeOff();
		}
	}
	object[] sortedScores = new object[5000];
	/// <summary>
	/// Each flag is cleared the first time its milestone score labels a wall.
	/// </summary>
	bool can10 = true;
	bool can25 = true;
	bool can45 = true;
	bool can70 = true;
	bool can100 = true;
	bool can130 = true;

}
