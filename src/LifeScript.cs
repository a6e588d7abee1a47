using UnityEngine;

public class LifeScript : MonoBehaviour {
	public UILabel life;
	// Use this for initialization
	void Start () {
		// newLife 0 marks the first launch: lives are set to 100 only once.
		if(PlayerPrefs.GetInt("newLife") == 0){
			PlayerPrefs.SetInt("Life",100);
			PlayerPrefs.SetInt("newLife",1);
		}
		life.text = PlayerPrefs.GetInt ("Life").ToString ();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
