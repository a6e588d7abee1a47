using UnityEngine;
using System.Collections;

public class SkydomeScript : MonoBehaviour {
	// Use this for initialization
	void Start () {
		StartCoroutine("Play");
	}
	
	// Update is called once per frame
	void Update () {
	
	}


	/// <summary>
	/// Grows the skydome by 5 units on each axis every second, for as long as it exists.
	/// </summary>
	IEnumerator Play () {

		while (true)
		{


			transform.localScale += new Vector3(5, 5, 5);
			yield return new WaitForSeconds(1f);
		}
	}
}
