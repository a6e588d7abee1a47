using UnityEngine;

public class Restart : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	/// <summary>
	/// Reloads the gameplay scene, starting a new run.
	/// </summary>
	void Play(){
		Application.LoadLevel("Gameplay");

	}
}
