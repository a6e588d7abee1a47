/*
 * Handles Facebook sign-in for the menu. Awake starts the SDK. When a session exists at init, or
 * after FacebookLogin's callback, OnLoggedIn fires three independent requests: profile and
 * friends, the player's picture, and the player's score. Their callbacks fill the static lists and
 * GameStateManager, reconcile the server score with the high score kept in PlayerPrefs, and hand
 * sorted scores to myGameManager. The picture download and FacebookLogout switch the same tutorial
 * and logout button objects in opposite directions.
 */
using UnityEngine;
using System.Collections;
using Facebook;
using System.Collections.Generic;
using System;

public class FacebookMenu : MonoBehaviour
{
    #region private members 	
    private delegate void LoadPictureCallback(Texture texture);
	
	private string url="http://game-server.example/api/";
	private string encryptedUserText=string.Empty;
    #endregion

    /// <summary>
    /// Set only by APICallback, so it stays null until the profile request succeeds;
    /// MyPictureCallback reads it for its fallback picture.
    /// </summary>
    public static List<object> friends;
    /// <summary>
    /// Rebuilt from scratch on each ScoresCallback, then sorted by descending score before being
    /// assigned to myGameManager.scoresList.
    /// </summary>
    private static List<object> scores;
    private static List<object> myScore;
    private static Dictionary<string, string> profile = null;
	
    #region facebook members     
    public UITexture UserTexture;
    public UITexture FriendTexture;
    public GameObject LoginPage;
    public GameObject MainMenu;
    public GameObject GameMenu;
    public GameObject FacebookFriendPrefab;
    public GameObject FriendScrollParent;
	public GameObject Loader;
	/// <summary>
	/// Both flags latch: Update sets each once and nothing shown clears them, so each state is
	/// logged a single time.
	/// </summary>
	public bool GotLoggedIn=false;
	public bool NotLoggedIn=false;
	public GameObject myPhoto;
	public GameObject LogoutTexture;
	public GameObject FacebookTutorial;
	public GameObject FacebookHelper;
	public GameObject FacebookLogoutParent;
    public GameObject HighScoreMenuLabel;
    #endregion

    // Use this for initialization
    void Start()
    {
  	
    }

    void Awake()
    {
        // Keeps Update from running until SetInit finds an existing session; a later login through
        // LoginCallback does not re-enable it.
        enabled = false;
        FB.Init(SetInit, OnHideUnity);
    }
	
	private void ChangeMessage()
	{
		// Runs one second after FacebookLogout via Invoke, pointing the logout button's activator
		// at FacebookHelper; LoadPictureEnumerator later clears that target again.
		LogoutTexture.transform.parent.gameObject.GetComponent<UIButtonActivate>().target=FacebookHelper;	
	}
	
	private void FacebookLogoutCall()
	{	
			FacebookLogoutParent.SetActive(true);
	}
	
	private void FacebookLogout()
	{
			FacebookLogoutParent.SetActive(false);
			FB.Logout();
			FacebookTutorial.SetActive(true);
			LogoutTexture.SetActive(false);
			LogoutTexture.transform.parent.gameObject.GetComponent<UIButtonActivate>().enabled=true;
			LogoutTexture.transform.parent.gameObject.GetComponent<UIButtonMessage>().enabled=false;
			// The string must match the method name ChangeMessage exactly, since Invoke looks it
			// up by name at runtime.
			Invoke("ChangeMessage",1.0f);
			myPhoto.GetComponent<UITexture>().mainTexture=null;
			myPhoto.transform.parent.gameObject.GetComponent<UIButtonMessage>().enabled=true;
			myPhoto.transform.parent.gameObject.GetComponent<UIButton>().enabled=true;
	}
    // Update is called once per frame
    void Update()
    {
        if (!FB.IsLoggedIn && !NotLoggedIn)
        {
            NotLoggedIn = true;
            Debug.Log("Update not logged in");
        }

        if (FB.IsLoggedIn && !GotLoggedIn)
        {
            GotLoggedIn = true;
            Debug.Log("Update Logged in");
        }
    }
    //Calling for Login
    private void FacebookLogin()
    {
    	FB.Login("publish_actions", LoginCallback);
    }

    private void SetInit()
    {
        Util.Log("SetInit");
        if (FB.IsLoggedIn)
        {
            enabled = true;
        }

        if (FB.IsLoggedIn)
        {
            Util.Log("Already logged in");
            OnLoggedIn();
        }
    }

    private void OnHideUnity(bool isGameShown)
    {
        Util.Log("OnHideUnity");

        // A time scale of 0 freezes time-driven updates while the SDK covers the game; 1 restores
        // normal speed.
        if (!isGameShown)
        {
            // pause the game - we will need to hide
            Time.timeScale = 0;
        }
        else
        {
            // start the game back up - we're getting focus again
            Time.timeScale = 1;
        }
    }

    private void LoginCallback(FBResult result)
    {
        Util.Log("LoginCallback");

        if (FB.IsLoggedIn)
        {
            OnLoggedIn();
        }
    }

    void OnLoggedIn()
    {
        Util.Log("Logged in. ID: " + FB.UserId);
        // These three calls are not chained and each completes on its own callback, so the score
        // and picture replies may be handled before friends is filled.
        FB.API("/me?fields=id,name,friends.limit(5000).fields(name,id)", Facebook.HttpMethod.GET, APICallback);
		LoadPicture (Util.GetPictureURL ("me", 128, 128, "large"), MyPictureCallback);
		QueryScores();
    }
    void QueryScores()
    {
        FB.API("me/score?fields=score",Facebook.HttpMethod.GET,ScoresCallback);
    }

    void ScoresCallback(FBResult result)
    {
        Util.Log("ScoresCallback");

        if (result.Error != null)
        {
            Util.LogError(result.Error);
            return;
        }
        
        scores = new List<object>();
        List<object> scoresList = Util.DeserializeScores(result.Text);
        foreach(object score in scoresList)
        {
            var entry = (Dictionary<string, object>)score;
            var user = (Dictionary<string, object>)entry["user"];

            string userId = (string)user["id"];

            // Only the player's own entry updates the stored high score and the label; other
            // entries are just collected.
            if (string.Equals(userId, FB.UserId))
            {
                // This entry is the current player
                int scoreFromEntry = getScoreFromEntry(entry);
                entry["score"] = scoreFromEntry.ToString();
                GameStateManager.HighScore = scoreFromEntry;
                // A higher server score replaces the local one; otherwise the local value is
                // posted back, even when equal. Example: server 120 and local 150 posts 150, while
                // GameStateManager.HighScore and the label still show 120.
                if (PlayerPrefs.GetInt("HighScore") < scoreFromEntry)
                {
                    PlayerPrefs.SetInt("HighScore", scoreFromEntry);
                    PlayerPrefs.Save();
                    Debug.Log("Highscore: " + scoreFromEntry);

                }
                else
                {
                    this.Post(PlayerPrefs.GetInt("HighScore"));
                    Debug.Log("Posting local score");
                    

                }
                HighScoreMenuLabel.GetComponent<UILabel>().text = scoreFromEntry.ToString();
                
            }

  

            scores.Add(entry);

        }

        // Negating CompareTo gives descending order: for 50 and 30, 50.CompareTo(30) is 1, negated
        // to -1, so 50 sorts first.
        scores.Sort((firstObj, secondObj)=>{ return -getScoreFromEntry( firstObj).CompareTo(getScoreFromEntry(secondObj));});

        myGameManager.scoresList = scores;
        myGameManager.SetFriends();
    
    }
   
    void Post(int highscore)
	{
        var scoreData = new Dictionary<string, string>();
        // The score is sent as a string form field; the reply is only logged.
        scoreData["score"] = highscore.ToString();

        FB.API("/v2.0/me/scores", HttpMethod.POST, delegate(FBResult r)
        {
             Util.Log("Result: " + r.Text);
            return;
            
        }, scoreData);
        
        

	}
    int getScoreFromEntry(object obj)
    {
        Dictionary<string, object> entry = (Dictionary<string, object>)obj;
        // Convert.ToInt32 accepts the string that ScoresCallback writes back into the entry as
        // well as numeric values.
        return Convert.ToInt32(entry["score"]);
    }
    void APICallback(FBResult result)
    {
        Util.Log("APICallback");

        if (result.Error != null)
        {
            Util.LogError(result.Error);

           // On error this asks once more with a friend limit of 100 instead of 5000; a second
           // error is only logged.
           FB.API("/me?fields=id,name,friends.limit(100).fields(name,id)", Facebook.HttpMethod.GET, r => { if (r.Error == null) APICallback(r); else Util.LogError(r.Error); });
            return;
        }

        profile = Util.DeserializeJSONProfile(result.Text);

        GameStateManager.Username = profile["name"];

        friends = Util.DeserializeJSONFriends(result.Text);
		
        Debug.Log("Friends Number " + friends.Count);
    }

    void MyPictureCallback(Texture texture)
    {
        Util.Log("MyPictureCallback");

        if (texture == null)
        {
            Util.LogError("Error loading user picture");
            // The fallback needs at least two friends already loaded and uses the entry at index
            // 1; its texture goes straight into GameStateManager.UserTexture.
            if (friends != null && friends.Count > 1)
                LoadPicture(Util.GetPictureURL((string)friends[1], 256, 256, "large"), friendTexture => GameStateManager.UserTexture = friendTexture);
            return;
        }
		
		GameStateManager.UserTexture=texture;
    }

    #region common code
    /// <summary>
    /// Works in two steps: the API reply is parsed for the image URL, which a coroutine then
    /// downloads. A failed first step returns without calling callback, so the menu swap in
    /// LoadPictureEnumerator never happens.
    /// </summary>
    private void LoadPicture(string url, LoadPictureCallback callback)
    {
        FB.API(url, Facebook.HttpMethod.GET, result =>
        {
            if (result.Error != null)
            {
                Util.LogError(result.Error);
                return;
            }

            string photoUrl = Util.DeserializePictureURLString(result.Text);

            StartCoroutine(LoadPictureEnumerator(photoUrl, callback));
        });
    }

    private IEnumerator LoadPictureEnumerator(string url, LoadPictureCallback callback)
    {
        WWW www = new WWW(url);
        // Yielding the WWW object suspends the coroutine until the download finishes.
        yield return www;
        // After the download, with or without a picture, the tutorial is swapped for the logout
        // button, reversing FacebookLogout's menu state.
        callback(www.texture);
        Debug.Log("Picture Loaded");
        FacebookTutorial.SetActive(false);
        LogoutTexture.SetActive(true);
		LogoutTexture.transform.parent.gameObject.GetComponent<UIButtonActivate>().enabled=false;
        LogoutTexture.transform.parent.gameObject.GetComponent<UIButtonActivate>().target=null;
        LogoutTexture.transform.parent.gameObject.GetComponent<UIButtonMessage>().enabled=true;
    }
    #endregion

}
