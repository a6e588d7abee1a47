/*
 * When logged in to Facebook, clears the manager's friends, fetches the app's score list, sorts it
 * from highest to lowest and hands it to myGameManager, which sets up friends from it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GetFriends : MonoBehaviour {

	void Start () {
		if(FB.IsLoggedIn){
			myGameManager.ClearFriends();
			FB.API("/me?fields=id,name,friends.limit(5000).fields(name,id)", Facebook.HttpMethod.GET,null);
			QueryScores();
		}
	}

	private void QueryScores()
	{
		FB.API("/v2.0/app/scores?fields=score,user.limit(5000)", Facebook.HttpMethod.GET, ScoresCallback);

	}
	
	static List<object> scores = null;
	private void ScoresCallback(FBResult result)
	{
		Util.Log("ScoresCallback");
		if (result.Error != null)
		{
			Util.LogError(result.Error);
			return;
		}
		
		scores = new List<object>();
		var scoresList  = Util.DeserializeScores(result.Text);
		foreach (object obj in scoresList){
			var score_entry = (Dictionary<string,object>)obj;
			var user = (Dictionary<string, object>)score_entry ["user"]; 
			var id = (string)user ["id"];
			// The player's own score is stored back as a string; Convert.ToInt32 in
			// getScoreFromEntry reads either form.
			if(string.Equals(id, FB.UserId)){
				int score = getScoreFromEntry(score_entry);
				score_entry["score"] = score.ToString();
				GameStateManager.HighScore = PlayerPrefs.GetInt ("HighScore");
			}scores.Add(score_entry);
		}
		// Negating CompareTo sorts in descending order, so scores 30, 80 and 55 become 80, 55, 30.
		scores.Sort(delegate(object firstObj, 
		                     object secondObj) {
			return -getScoreFromEntry(firstObj).CompareTo(getScoreFromEntry(secondObj));
		});

		myGameManager.scoresList = scores;
		myGameManager.SetFriends ();
	}

	private int getScoreFromEntry(object obj) {
		Dictionary<string,object> entry = (Dictionary<string,object>) obj;
		return Convert.ToInt32(entry["score"]);
	}

}
