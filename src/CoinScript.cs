using UnityEngine;

public class CoinScript : MonoBehaviour {

	// Use this for initialization
	void Start () {
		gameObject.transform.LookAt(Camera.main.transform.position);
		Invoke ("DestroyCoin", 1.25f);
	}
	
	// Update is called once per frame
	void Update () {
		// Rises 3 units per second, so over its 1.25 second life it climbs 3.75 units.
		gameObject.transform.position = new Vector3(gameObject.transform.position.x, gameObject.transform.position.y + 3*Time.deltaTime, gameObject.transform.position.z);
	
	}

	void DestroyCoin(){

		Destroy(gameObject);
	}
}
