using UnityEngine;

public class SetHighscore : MonoBehaviour {
	public UILabel HighScore;
	public UILabel score;
	public GameObject newHighscore;

	// Use this for initialization
	void Start () {
	// A new record is assumed when the score's text equals the stored high score's text, so tying
	// the old best also shows the banner.
	HighScore.text=PlayerPrefs.GetInt("HighScore").ToString();
	score.text=myGameManager.instance.myScore.ToString();
	if(score.text==HighScore.text){
			newHighscore.SetActive(true);
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
