using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Kept across scenes: the last run's score, the sound setting and the friends' scores, each friend
/// at the index of their score so that a wall can name the friend the player is about to pass.
/// </summary>
public class myGameManager : MonoBehaviour {

	public static myGameManager instance;
	public static List<object> scoresList = new List<object>();
	public static object[] sortedScores = new object[5000];
	public int myScore;

	void Awake () {
		if (instance != null && instance != this) {
			Destroy(gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad(gameObject);
	}

	// Sound is on until it is switched off.
	public bool GetAudioSettings () {
		return PlayerPrefs.GetInt("Sound", 1) == 1;
	}

	public void SetAudioSettings (bool on) {
		PlayerPrefs.SetInt("Sound", on ? 1 : 0);
		PlayerPrefs.Save();
	}

	public static void SetFriends () {
		foreach (object entry in scoresList) {
			int score = Convert.ToInt32(((Dictionary<string, object>)entry)["score"]);
			if (score >= 0 && score < sortedScores.Length)
				sortedScores[score] = entry;
		}
	}

	public static void ClearFriends () {
		scoresList = new List<object>();
		sortedScores = new object[5000];
	}
}
