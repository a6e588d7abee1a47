using UnityEngine;
using System.Collections;

public class WallSpin : MonoBehaviour {

	public float spinTime = 0.5f;

	/// <summary>
	/// One whole turn about z as the wall sets off, ending at the turn it was given.
	/// </summary>
	public void SpinIt () {
		StartCoroutine(Spin());
	}

	IEnumerator Spin () {
		Quaternion end = transform.rotation;
		for (float t = 0; t < spinTime; t += Time.deltaTime) {
			transform.rotation = end * Quaternion.Euler(0, 0, 360 * t / spinTime);
			yield return null;
		}
		transform.rotation = end;
	}
}
