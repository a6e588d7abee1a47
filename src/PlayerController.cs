/*
 * Runs the player's cluster of cubes during play. A click or Jump press turns it a quarter turn in
 * 30-degree steps, walls entering its trigger raise the score, and set scores add cubes and pull
 * the camera back. Touching anything not tagged WallTrigger spends the ghost pass if it is unused,
 * or else ends the run through Game. Coroutines and delayed Invokes share three flags: adding
 * blocks turning during growth, canchange holds off the next growth until the last cube stops, and
 * canScore counts each wall once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PlayerController : MonoBehaviour {

	public GameObject world, cube;
	public GameObject game;
	/// <summary>
	/// Sum of the steps taken in the current turn, wrapped from 360 to 0. The stop checks compare
	/// it for equality with 90, 180, 270 and 360, so rotationSpeed must divide 90 for any of them
	/// to match.
	/// </summary>
	public int currentAngle;
	int rotationSpeed;
	bool canRotate, canScore = true, canchange = true;
	public bool adding;
	/// <summary>
	/// Start fills this with the direct children. Its Count picks AddCube's next slot and
	/// ChangeCam's camera distance.
	/// </summary>
	public List<GameObject> playerList;
	public int score;
	int wallCounter;

	public ParticleSystem crash; 
	public GameObject deathSound, addSound;

	public int GhostPurchased;
	public int GhostUsed;
	public GameObject GhostIcon;
   public AudioClip DeathClip, AddClip, GhostClip;



	// Use this for initialization
	void Start () {
		GhostPurchased = 1;
		rotationSpeed = 30;
		canRotate = false;
		adding = false;
		foreach (Transform child in gameObject.transform) {
         playerList.Add(child.gameObject);
		}


	}
	
	// Update is called once per frame
	void Update () {

        if (Input.GetMouseButtonDown(0) || Input.GetButtonDown("Jump"))
		{
			canRotate = true;
			// A press mid-turn starts a second coroutine on the same canRotate and currentAngle.
			// Whichever reaches the next multiple of 90 clears the flag and the other exits, so
			// the turn still stops on a quarter. For example, pressing at 60 steps straight to 90
			// and ends both.
			StartCoroutine("RotatePlayer");
		}





	}

	IEnumerator RotatePlayer()
	{
		// While adding is true the coroutine ends at once, so presses during growth are dropped.
		if (adding == false)
		{
			while (canRotate)
			{

				transform.Rotate(0, 0, rotationSpeed);
				currentAngle +=rotationSpeed;
				if (currentAngle == 90)
				{
					canRotate = false;
					break;
				}

				else if (currentAngle == 180)
				{
					canRotate = false;
					break;
				}

				else if (currentAngle == 270)
				{
					canRotate = false;
					break;
				}
				else if (currentAngle == 360)
				{
					canRotate = false;
					currentAngle = 0;
					break;
				}

				// The first step runs when the coroutine starts, so a quarter turn of three
				// 30-degree steps takes two 0.018 s waits.
				yield return new WaitForSeconds(0.018f);
			}
		}
	}
	void OnCollisionEnter(Collision n)
	{

		// The ghost branch needs the other object to carry a rigidbody and a WallScript. It sets
		// that object's velocity to its own speed along -z.
		if (n.gameObject.tag != "WallTrigger" && GhostPurchased == 1 && GhostUsed == 0)
		{
			GhostIcon.GetComponent<UIPanel>().alpha = 0.3f;
         GhostUsed =1;
         game.GetComponent<Game>().GhostModeOn();
				n.gameObject.rigidbody.velocity = new Vector3(0, 0, -n.gameObject.GetComponent<WallScript>().speed);
            if (myGameManager.instance.GetAudioSettings())
            {
               NGUITools.PlaySound(GhostClip);
            }
		}
		else
		{

         if (myGameManager.instance.GetAudioSettings())
         {
            NGUITools.PlaySound(DeathClip);
         }
         // PostScore reads the stored HighScore rather than this run's score, so it posts whatever
         // best is saved at this moment.
         PostScore();

		game.GetComponent<Game>().DisplayScore(score);
		game.GetComponent<Game>().WaitRestart();
      game.GetComponent<Game>().wallHit = true;
		Handheld.Vibrate();
         gameObject.SetActive(false);
        Instantiate(crash, transform.position, transform.rotation);
		
		}
	}

   
   /// <summary>
   /// The Facebook post happens only when logged in, while Social.ReportScore runs either way. Both
   /// callbacks only log.
   /// </summary>
   public static void PostScore()
   {
      int score = PlayerPrefs.GetInt("HighScore");
      if (FB.IsLoggedIn)
      {
         var data = new Dictionary<string, string>();
         data["score"] = score.ToString();
         FB.API("/v2.0/me/scores", Facebook.HttpMethod.POST,
          delegate(FBResult r)
         {
            Util.Log("Result: " + r.Text);
         },
          data
          );
      }
      Social.ReportScore(score, "YOUR_LEADERBOARD_ID", success => { Debug.Log("Successfully posted Score"); });
   }
   void canScoreTrue()
	{
		canScore = true;

	}


	void OnTriggerEnter(Collider n)
	{
		if (n.transform.tag == "WallTrigger")
		{
			if (myGameManager.instance.GetAudioSettings())
			{
            audio.Play();
			}
			// Trigger entries within 0.2 s of a scored one count once: canScore stays false until
			// the Invoke below calls canScoreTrue.
			if (canScore)
			{
				score++;
				wallCounter++;
			}
			canScore = false;
			

			Invoke ("canScoreTrue",0.2f);

			game.GetComponent<Game>().DisplayScore(score);
			// Each threshold clears canchange, adds a cube 0.2 s later and tells Game to add a
			// level. RotateCube sets canchange again when the new cube stops. Score rises by one,
			// so a threshold met while canchange is false is not tried again.
			if (score == 10 && canchange == true)
			{
				canchange = false;
				Invoke("AddCube", 0.2f);
				game.GetComponent<Game>().AddLevel();
				game.GetComponent<Game>().StartInactiveWorld();
			}

			else if (score == 25 && canchange == true)
			{
				canchange = false;
				Invoke ("AddCube",0.2f);
				game.GetComponent<Game>().AddLevel();
				game.GetComponent<Game>().StartInactiveWorld();
			}
			else if (score == 45 && canchange == true)
			{
				Invoke("AddCube", 0.2f);
				canchange = false;
				game.GetComponent<Game>().AddLevel();
				game.GetComponent<Game>().StartInactiveWorld();
			}
			else if (score == 70 && canchange == true)
			{
				Invoke("AddCube", 0.2f);
				canchange = false;
				game.GetComponent<Game>().AddLevel();
				game.GetComponent<Game>().StartInactiveWorld();
			}
			else if (score == 100 && canchange == true)
			{
				Invoke("AddCube", 0.2f);
				canchange = false;
				game.GetComponent<Game>().AddLevel();
				game.GetComponent<Game>().StartInactiveWorld();
			}
			else if (score == 130 && canchange == true)
			{
				Invoke("AddCube", 0.2f);
			canchange = false;
			game.GetComponent<Game>().AddLevel();
			game.GetComponent<Game>().StartInactiveWorld();
			}


			// wallCounter rises only with score, so Game speeds up after every fifth scored wall.
			if (wallCounter == 5)
			{
				wallCounter = 0;
				game.GetComponent<Game>().SpeedUp();
			}




		}
		

	}
	/// <summary>
	/// If the player starts with two child cubes, thresholds 10, 25, 45, 70, 100 and 130 reach the
	/// Count branches 2 to 7 in order. The cluster then grows to 3, 4, 5, 6, 7 and finally 9 cubes.
	/// Branches 2, 5 and 7 start ChangeCam after adding, so it sees Count 3, 6 and 9.
	/// </summary>
	void AddCube()
	{
		adding = true;
		if (myGameManager.instance.GetAudioSettings())
		{
         NGUITools.PlaySound(AddClip, 0.6f);

		}
      Invoke("Breathe", 0.025f);
			
		if (playerList.Count == 2)
		{
			game.GetComponent<Game>().StartCoroutine("SafeZone");

			// The world position passed to Instantiate is replaced once the cube is parented, so
			// localPosition, on a 0.4 grid, decides the slot.
			var newCube = Instantiate(cube, new Vector3(0.36f, 0.71f, -7), Quaternion.identity) as GameObject;
			newCube.transform.parent = this.transform;
			newCube.transform.localPosition = new Vector3(0.4f, 0.4f, 0f);
			newCube.transform.localScale = new Vector3(1F, 1F, 1F);
			newCube.transform.localRotation = Quaternion.identity;
			playerList.Add(newCube);
			StartCoroutine("RotateCube", newCube);
			StartCoroutine("ChangeCam");

		}

		else if (playerList.Count == 3)
		{
			game.GetComponent<Game>().StartCoroutine("SafeZone");
			var newCube = Instantiate(cube, new Vector3(0.36f, -0.01000017f, -7), Quaternion.identity) as GameObject;
			newCube.transform.parent = this.transform;
			newCube.transform.localPosition = new Vector3(0.4f, 0.8f, 0f);
			newCube.transform.localScale = new Vector3(1F, 1F, 1F);
			newCube.transform.localRotation = Quaternion.identity;
			StartCoroutine("RotateCube", newCube);
			playerList.Add(newCube);
		}

		else if (playerList.Count == 4)
		{
			game.GetComponent<Game>().StartCoroutine("SafeZone");
			var newCube = Instantiate(cube, new Vector3(0.36f, -0.01000017f, -7), Quaternion.identity) as GameObject;
			newCube.transform.parent = this.transform;
			newCube.transform.localPosition = new Vector3(0f, 0.8f, 0f);
			newCube.transform.localScale = new Vector3(1F, 1F, 1F);
			newCube.transform.localRotation = Quaternion.identity;
			StartCoroutine("RotateCube", newCube);
			playerList.Add(newCube);
		}

		else if (playerList.Count == 5)
		{
			game.GetComponent<Game>().StartCoroutine("SafeZone");
			var newCube = Instantiate(cube, new Vector3(0.36f, -0.01000017f, -7), Quaternion.identity) as GameObject;
			newCube.transform.parent = this.transform;
			newCube.transform.localPosition = new Vector3(0.8f, 0.4f, 0f);
			newCube.transform.localScale = new Vector3(1F, 1F, 1F);
			newCube.transform.localRotation = Quaternion.identity;
			playerList.Add(newCube);
			StartCoroutine("RotateCube", newCube);
			StartCoroutine("ChangeCam");
		}

		else if (playerList.Count == 6)
		{
			game.GetComponent<Game>().StartCoroutine("SafeZone");
			var newCube = Instantiate(cube, new Vector3(0.36f, -0.01000017f, -7), Quaternion.identity) as GameObject;
			newCube.transform.parent = this.transform;
			newCube.transform.localPosition = new Vector3(-0.4f, 0.4f, 0f);
			newCube.transform.localScale = new Vector3(1F, 1F, 1F);
			newCube.transform.localRotation = Quaternion.identity;
			StartCoroutine("RotateCube", newCube);
			playerList.Add(newCube);
		}
		else if (playerList.Count == 7)
		{
			game.GetComponent<Game>().StartCoroutine("SafeZone");
			var newCube = Instantiate(cube, new Vector3(0.36f, -0.01000017f, -7), Quaternion.identity) as GameObject;
			newCube.transform.parent = this.transform;
			newCube.transform.localPosition = new Vector3(-0.8f, 0f, 0f);
			newCube.transform.localScale = new Vector3(1F, 1F, 1F);
			newCube.transform.localRotation = Quaternion.identity;
			StartCoroutine("RotateCube", newCube);
			playerList.Add(newCube);

			newCube = Instantiate(cube, new Vector3(0.36f, -0.01000017f, -7), Quaternion.identity) as GameObject;
			newCube.transform.parent = this.transform;
			newCube.transform.localPosition = new Vector3(-0.8f, 0.8f, 0f);
			newCube.transform.localScale = new Vector3(1F, 1F, 1F);
			newCube.transform.localRotation = Quaternion.identity;
			playerList.Add(newCube);
			StartCoroutine("RotateCube", newCube);
			StartCoroutine("ChangeCam");
		}



	}
		
	
	
	
	




	/// <summary>
	/// Spins the new cube about local y, 10 degrees per step; counter rises only while its local
	/// rotation quaternion's y is positive, and the spin stops when it passes 35.
	/// </summary>
	IEnumerator RotateCube (GameObject go)
	{
		
		int counter = 0;
		// go is flagged directly because the Count 3, 4 and 6 branches of AddCube add it to
		// playerList only after this coroutine has run to its first yield.
		go.GetComponent<CubeScript>().adding= true;
		foreach (GameObject cube in playerList)
		{
			cube.GetComponent<CubeScript>().adding = true;
		}
		
		while (true)
		{
			go.transform.Rotate(0,10,0);
			if (go.transform.localRotation.y > 0)
			{
				counter ++;
			}
			if (counter > 35)
			{
				
				canchange = true;
				go.transform.rotation = Quaternion.identity;
				adding = false;
				foreach (GameObject cube in playerList)
				{
					cube.GetComponent<CubeScript>().adding = false;
				}
				
				break;
			}
			// A wait this short resumes on the next frame, so the cube turns 10 degrees per frame.
			yield return new WaitForSeconds(0.000000001f);
		}
	}

	IEnumerator ChangeCam ()
	{
       
        if  (this.gameObject.activeSelf)
		{
			if (playerList.Count == 3)
			{
				
				// Translate moves along the camera's own z axis. The loop stops on the first step
				// that takes world z below the target, up to 0.1 past it.
				while (Camera.main.transform.position.z >= -12)
				{
					Camera.main.transform.Translate(0f, 0f, -0.1f);
					yield return new WaitForSeconds(0.01f);
				}
			}
			
			if (playerList.Count == 6)
			{
				while (Camera.main.transform.position.z >= -14)
				{
					Camera.main.transform.Translate(0f, 0f, -0.1f);
					yield return new WaitForSeconds(0.01f);
				}
			}
			if (playerList.Count == 9)
			{
				while (Camera.main.transform.position.z >= -16)
				{
					Camera.main.transform.Translate(0f, 0f, -0.1f);
					yield return new WaitForSeconds(0.01f);
				}
			}
		}
	}

   void Breathe()
   {
      game.GetComponent<Game>().StartCoroutine("Breathe", 2);
   }
}
