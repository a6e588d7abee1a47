using UnityEngine;

public class BackToMainMenu : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// The main menu loads one second after the press, not at once.
	/// </summary>
	void Home(){
		Invoke ("HomePressed", 1f);	
	}

	void HomePressed(){
		Application.LoadLevel("MainMenu");
	}
}
