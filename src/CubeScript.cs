/*
 * Each mouse or Jump press rolls this cube about its z axis in 15-degree steps, stopping at the
 * next quarter turn; nothing turns while adding is set.
 */
using UnityEngine;
using System.Collections;

public class CubeScript : MonoBehaviour {

	bool canRotate;
	public int currentAngle;
	int rotationSpeed;
	public GameObject cube;
	public bool adding;
	// Use this for initialization
	void Start () {
		rotationSpeed = 15;
		canRotate = false;
		
	}
	
	// Update is called once per frame
	void Update () {
		if(Input.GetMouseButtonDown(0) || Input.GetButtonDown("Jump")){
			canRotate = true;
			StartCoroutine("RotateCube");
		}
	}

	IEnumerator RotateCube()
	{
		if (adding == false) {
			while (canRotate) {
				transform.Rotate(0, 0, -rotationSpeed);
				// Whole-degree steps of 15 land exactly on 90 after six steps, 0.02 s apart, and
				// 360 wraps back to 0.
				currentAngle += rotationSpeed;
				if (currentAngle == 90) {
					canRotate = false;
					yield break;
				}
				if (currentAngle == 180) {
					canRotate = false;
					yield break;
				}
				if (currentAngle == 270) {
					canRotate = false;
					yield break;
				}
				if (currentAngle == 360) {
					canRotate = false;
					currentAngle = 0;
					yield break;
				}
				else
					
					yield return new WaitForSeconds (0.02f);
			}
		}
	}
		

	
}
