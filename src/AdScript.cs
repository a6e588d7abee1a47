/*
 * For players whose Purchased flag is 0, counts starts in PlayerPrefs; every fourth start freezes
 * time and shows one random child ad until CloseAd, and other counts hide this object.
 */
using UnityEngine;
using System.Collections.Generic;

public class AdScript : MonoBehaviour {

	int choice;
	void Start () {
		Ads.Clear ();
		foreach (Transform t in transform){
			Ads.Add(t.gameObject);
		}
		choice = Random.Range(0,Ads.Count);
		if(PlayerPrefs.GetInt("Purchased") == 0){
			PlayerPrefs.SetInt("AdCounter",PlayerPrefs.GetInt("AdCounter") + 1);
			Debug.Log ("AdCounter" + PlayerPrefs.GetInt("AdCounter"));
			if(PlayerPrefs.GetInt("AdCounter") == 4)
			{
				Time.timeScale = 0;
				Debug.Log("Timescale: " + Time.timeScale);
				Ads[choice].SetActive(true);
				// Resetting to 0 repeats the cycle: counts 1 to 3 hide the object and 4 shows an
				// ad.
				PlayerPrefs.SetInt("AdCounter",0);
			}
			else{
				gameObject.SetActive (false);
			}
		}
	}
	List<GameObject> Ads = new List<GameObject>();


	void OpenStore(){
		Application.OpenURL ("https://play.google.com/store/apps/developer?id=Example+Studio");
	}

	// The ad's close button: hides the ad and lets time run again.
	void CloseAd(){
		Ads[choice].SetActive(false);
		Time.timeScale = 1;
	}
}
