using UnityEngine;

/// <summary>
/// A tutorial wall: moves toward the player; Game clears canStop once it has frozen the game for it.
/// </summary>
public class TutorialScript : MonoBehaviour {

	public bool canStop = true;
	public float speed = 10;

	// Update is called once per frame
	void Update () {
		transform.Translate(0, 0, -speed * Time.deltaTime);
	}
}
