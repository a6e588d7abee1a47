/*
 * Drives the main menu scene. Start restores saved state (high score label, sound toggle and a
 * one-time grant of 40 tokens), opens a Flurry session and plays the slide-in tween. Button
 * handlers mostly schedule a panel method through a delayed Invoke by name. Each panel method
 * switches UI roots on or off and replays or parks NGUI TweenPosition components. Starting a game
 * fades the music out and loads the Gameplay scene two seconds later.
 */
using UnityEngine;
using System.Collections;

public class MainMenu : MonoBehaviour {
	
	public GameObject MainMenuUI;
	public GameObject SettingsUI;
	public GameObject CreditsUI;
	public GameObject TiledBackround;
	public GameObject Layout;
	public GameObject FacebookUI;
   /// <summary>
   /// Most of these are read with GetComponentInChildren, which also checks the object itself.
   /// CreditsAnimation and SoundAnimation are read with GetComponent, so their TweenPosition must
   /// sit on the object itself or the handlers throw.
   /// </summary>
   public GameObject SettingsAnimation, CreditsAnimation, SoundAnimation, MainMenuAnim, MainLayout, MainAnimIn;
   public GameObject SettingsParent, SettingsbtnAnim, Settingsbtnparent;
   public GameObject CreditParent,Creditback, CreditSprite;
   public GameObject FacebookParent,FacebookBack,FacebookSprite;
   
   public GameObject PremiumUI,PremiumParent,PremiumBack,PremiumSprite;
   public UISprite SoundButton;
   public GameObject HighScoreMenu;
   public GameObject ExitModal;
   
   public GameObject MainMusic;
   private enum Fade { In, Out };
   /// <summary>
   /// Mirror of the saved audio setting for the sound button, set by Start and flipped by
   /// SoundButtonCall together with the stored value.
   /// </summary>
   private bool Music = true;

	void Start () {
      PlayerPrefs.SetInt("Revive",1);
      PlayerPrefs.Save();
      // GetInt returns 0 when no high score is stored, so a fresh install shows 0.
      HighScoreMenu.GetComponent<UILabel>().text=PlayerPrefs.GetInt("HighScore").ToString();
      FlurryAgent.Instance.onStartSession("YOUR_FLURRY_API_KEY");
      Debug.Log("Flurry Started");
      if (myGameManager.instance.GetAudioSettings() == false)
      {
         SoundButton.spriteName = "soundoff";
         Music = false;
      }
      // tokenIsSet reads 0 until it is first written, so the 40 tokens are granted once per
      // install. Saving at once stops a crash before quit from granting them again.
      if (PlayerPrefs.GetInt("tokenIsSet") == 0)
      {
         PlayerPrefs.SetInt("tokenIsSet", 1);
         PlayerPrefs.SetInt("Tokens", 40);
         PlayerPrefs.Save();
      }
      // ResetToBeginning rewinds a tween to its start pose; leaving it disabled parks it there,
      // and enabling it plays it from the start. The Layout scale tween is only stopped where it
      // stands.
      Layout.GetComponent<TweenScale>().enabled = false;
      MainMenuAnim.GetComponentInChildren<TweenPosition>().ResetToBeginning();
      MainMenuAnim.GetComponentInChildren<TweenPosition>().enabled = false;
      MainAnimIn.GetComponentInChildren<TweenPosition>().ResetToBeginning();
      MainAnimIn.GetComponentInChildren<TweenPosition>().enabled = true;
      MainLayout.SetActive(true);
		FacebookUI.SetActive (false);
      TiledBackround.SetActive(false);
		CreditsUI.SetActive (false);
		SettingsUI.SetActive (false);
	}


   IEnumerator FadeAudio(float timer, Fade fadeType)
   {
      // Mathf.Lerp clamps its third argument to 0..1, so the last pass, where i has just gone past
      // 1, leaves the volume exactly at end.
      float start = fadeType == Fade.In ? 0.0f : 1.0f;
      float end = fadeType == Fade.In ? 1.0f : 0.0f;
      float i = 0.0f;
      // Example: timer 0.5 gives step 2, so at 60 fps i grows about 0.033 per frame and the fade
      // ends after about 30 frames.
      float step = 1.0f / timer;

      // A timer of 0 makes step infinite, so i becomes infinity on the first pass, Lerp clamps it
      // and the fade completes in one frame.
      while (i <= 1.0f)
      {
         i += step * Time.deltaTime;
         MainMusic.audio.volume = Mathf.Lerp(start, end, i);
         yield return null;
      }
   }

	void ExitGame()
	{
		Application.Quit ();
	
	}

	void Update () {
      // GetKey is true on every frame the key is held, so the modal is activated again each frame.
      // On Android the back button reaches Unity as Escape.
      if (Input.GetKey(KeyCode.Escape ))
		{
            	ExitModal.SetActive(true);
		}
	}

   public void OnApplicationPause(bool pauseStatus)
   {
      // Unity passes true on going to the background and false on return, so each pause closes the
      // session and each resume opens a new one.
      if (pauseStatus)
      {
         FlurryAgent.Instance.onEndSession();
      }
      else
      {
         FlurryAgent.Instance.onStartSession("YOUR_FLURRY_API_KEY");
      }
   }

   public void OnApplicationQuit()
   {
   FlurryAgent.Instance.onEndSession();
   }


   void SoundButtonCall(GameObject btn)
   {
      // Only the stored setting and the sprite change here. MusicScript polls myGameManager each
      // frame and pauses or resumes the music on its next Update.
      if (Music)
      {
         Debug.Log("SOUND CALL True");
         SoundButton.spriteName="soundoff";
         Music = false;
         myGameManager.instance.SetAudioSettings(false);
      }

      else
      {
         Debug.Log("SOUND CALL False");
         SoundButton.spriteName = "sound";
         Music = true;
         myGameManager.instance.SetAudioSettings(true);
      }
   }
   void StartGame()
   {
       // The 0.5 s fade ends well before the 2 s delay on GameStarted, so the music is silent by
       // the time the scene changes.
       StartCoroutine(FadeAudio(0.5f, Fade.Out));
       TiledBackround.SetActive(true);
       Invoke("GameStarted",2);
   }

   /// <summary>
   /// These handlers only delay the panel methods, which are found by name. Invoke never cancels a
   /// pending call, so a second click before the delay ends queues a second run.
   /// </summary>
   void Settings()
   {
      Invoke("SettingsPressed", 0.2f);
      
   }

   void More()
   {
      Invoke("MorePressed", 3);
      
   }

   void Credits()
   {
      Invoke("CreditsPressed", 2);
   }

   void Story()
   {
      Invoke("StoryPressed", 3);
   }

   void Facebook()
   {
      Invoke("FacebookPressed", 0.5f);
   }

   void GameStarted()
   {
       Application.LoadLevel("Gameplay");
   }

   /// <summary>
   /// SettingsPressed parks SettingsParent and plays SettingsbtnAnim; this method does the opposite
   /// and replays Settingsbtnparent. As Start does, it replays MainAnimIn and parks MainMenuAnim.
   /// </summary>
   void BacktoMain()
   {
      MainLayout.SetActive(true);
      SettingsParent.GetComponentInChildren<TweenPosition>().ResetToBeginning();
      SettingsParent.GetComponentInChildren<TweenPosition>().enabled = true;
      Settingsbtnparent.GetComponentInChildren<TweenPosition>().ResetToBeginning();
      Settingsbtnparent.GetComponentInChildren<TweenPosition>().enabled = true;
      SettingsbtnAnim.GetComponentInChildren<TweenPosition>().ResetToBeginning();
      SettingsbtnAnim.GetComponentInChildren<TweenPosition>().enabled = false;
      MainAnimIn.GetComponentInChildren<TweenPosition>().ResetToBeginning();
      MainAnimIn.GetComponentInChildren<TweenPosition>().enabled = true;
      MainMenuAnim.GetComponentInChildren<TweenPosition>().ResetToBeginning();
      MainMenuAnim.GetComponentInChildren<TweenPosition>().enabled = false;
   }

   /// <summary>
   /// Reverses CreditsPressed by parking SettingsParent and replaying CreditParent, then replays
   /// the settings item tweens. Unlike SettingsPressed, it hides MainLayout.
   /// </summary>
   void BacktoSettings()
   {
     MainLayout.SetActive(false);
     SettingsUI.SetActive(true);
     SettingsParent.GetComponentInChildren<TweenPosition>().ResetToBeginning();
     SettingsParent.GetComponentInChildren<TweenPosition>().enabled = false;
     SettingsAnimation.GetComponentInChildren<TweenPosition>().ResetToBeginning();
     SettingsAnimation.GetComponentInChildren<TweenPosition>().enabled = true;
     CreditParent.GetComponentInChildren<TweenPosition>().ResetToBeginning();
     CreditParent.GetComponentInChildren<TweenPosition>().enabled = true;
     CreditsAnimation.GetComponent<TweenPosition>().ResetToBeginning();
     CreditsAnimation.GetComponent<TweenPosition>().enabled = true;
     SoundAnimation.GetComponent<TweenPosition>().ResetToBeginning();
     SoundAnimation.GetComponent<TweenPosition>().enabled = true;
   }

   /// <summary>
   /// Shows settings over the main layout and hides credits. It plays MainMenuAnim, which Start
   /// parked, along with the settings item tweens, and parks SettingsParent at its start pose.
   /// </summary>
   void SettingsPressed()
   {
      MainLayout.SetActive(true);
      SettingsUI.SetActive(true);
      CreditsUI.SetActive(false);
      SettingsParent.GetComponentInChildren<TweenPosition>().ResetToBeginning();
      SettingsParent.GetComponentInChildren<TweenPosition>().enabled = false;
      SettingsbtnAnim.GetComponentInChildren<TweenPosition>().ResetToBeginning();
      SettingsbtnAnim.GetComponentInChildren<TweenPosition>().enabled = true;
      MainMenuAnim.GetComponentInChildren<TweenPosition>().ResetToBeginning();
      MainMenuAnim.GetComponentInChildren<TweenPosition>().enabled = true;
      SettingsAnimation.GetComponentInChildren<TweenPosition>().ResetToBeginning();
      SettingsAnimation.GetComponentInChildren<TweenPosition>().enabled = true;
      CreditsAnimation.GetComponent<TweenPosition>().ResetToBeginning();
      CreditsAnimation.GetComponent<TweenPosition>().enabled = true;
      SoundAnimation.GetComponent<TweenPosition>().ResetToBeginning();
      SoundAnimation.GetComponent<TweenPosition>().enabled = true;
   }

   void CreditsPressed()
   {
      CreditsUI.SetActive(true);
      SettingsParent.GetComponentInChildren<TweenPosition>().ResetToBeginning();
      SettingsParent.GetComponentInChildren<TweenPosition>().enabled = true;
      CreditParent.GetComponentInChildren<TweenPosition>().ResetToBeginning();
      CreditParent.GetComponentInChildren<TweenPosition>().enabled = false;
      Creditback.GetComponentInChildren<TweenPosition>().ResetToBeginning();
      Creditback.GetComponentInChildren<TweenPosition>().enabled = true;
      CreditSprite.GetComponentInChildren<TweenPosition>().ResetToBeginning();
      CreditSprite.GetComponentInChildren<TweenPosition>().enabled = true;
   }

   /// <summary>
   /// Follows the same steps as PremiumPressed for its own panel: it hides settings and credits,
   /// plays MainMenuAnim and SettingsbtnAnim, and parks the parent tween. BacktoMainFacebook
   /// reverses it.
   /// </summary>
   void FacebookPressed()
   {
      SettingsUI.SetActive(false);
      CreditsUI.SetActive(false);
      MainLayout.SetActive(true);
      FacebookUI.SetActive(true);
      
      MainMenuAnim.GetComponentInChildren<TweenPosition>().ResetToBeginning();
      MainMenuAnim.GetComponentInChildren<TweenPosition>().enabled = true;
      FacebookParent.GetComponentInChildren<TweenPosition>().ResetToBeginning();
      FacebookParent.GetComponentInChildren<TweenPosition>().enabled = false;
      FacebookBack.GetComponentInChildren<TweenPosition>().ResetToBeginning();
      FacebookBack.GetComponentInChildren<TweenPosition>().enabled = true;
      FacebookSprite.GetComponentInChildren<TweenPosition>().ResetToBeginning();
      FacebookSprite.GetComponentInChildren<TweenPosition>().enabled = true;
      SettingsbtnAnim.GetComponentInChildren<TweenPosition>().ResetToBeginning();
      SettingsbtnAnim.GetComponentInChildren<TweenPosition>().enabled = true;
   }

   void PremiumPressed()
   {
      SettingsUI.SetActive(false);
      CreditsUI.SetActive(false);
      MainLayout.SetActive(true);
      PremiumUI.SetActive(true);

      MainMenuAnim.GetComponentInChildren<TweenPosition>().ResetToBeginning();
      MainMenuAnim.GetComponentInChildren<TweenPosition>().enabled = true;
      PremiumParent.GetComponentInChildren<TweenPosition>().ResetToBeginning();
      PremiumParent.GetComponentInChildren<TweenPosition>().enabled = false;
      PremiumBack.GetComponentInChildren<TweenPosition>().ResetToBeginning();
      PremiumBack.GetComponentInChildren<TweenPosition>().enabled = true;
      PremiumSprite.GetComponentInChildren<TweenPosition>().ResetToBeginning();
      PremiumSprite.GetComponentInChildren<TweenPosition>().enabled = true;
      SettingsbtnAnim.GetComponentInChildren<TweenPosition>().ResetToBeginning();
      SettingsbtnAnim.GetComponentInChildren<TweenPosition>().enabled = true;
   }

   /// <summary>
   /// Reverses PremiumPressed the way BacktoMain reverses SettingsPressed. PremiumUI itself stays
   /// active; only its parent tween is replayed.
   /// </summary>
   void BacktoMainPremium()
   {
      MainLayout.SetActive(true);
      CreditsUI.SetActive(false);
      SettingsUI.SetActive(false);
      PremiumParent.GetComponentInChildren<TweenPosition>().ResetToBeginning();
      PremiumParent.GetComponentInChildren<TweenPosition>().enabled = true;
      Settingsbtnparent.GetComponentInChildren<TweenPosition>().ResetToBeginning();
      Settingsbtnparent.GetComponentInChildren<TweenPosition>().enabled = true;
      SettingsbtnAnim.GetComponentInChildren<TweenPosition>().ResetToBeginning();
      SettingsbtnAnim.GetComponentInChildren<TweenPosition>().enabled = false;
      MainAnimIn.GetComponentInChildren<TweenPosition>().ResetToBeginning();
      MainAnimIn.GetComponentInChildren<TweenPosition>().enabled = true;
      MainMenuAnim.GetComponentInChildren<TweenPosition>().ResetToBeginning();
      MainMenuAnim.GetComponentInChildren<TweenPosition>().enabled = false;
   }

   void BacktoMainFacebook()
   {
      MainLayout.SetActive(true);
      CreditsUI.SetActive(false);
      SettingsUI.SetActive(false);
      FacebookParent.GetComponentInChildren<TweenPosition>().ResetToBeginning();
      FacebookParent.GetComponentInChildren<TweenPosition>().enabled = true;
      Settingsbtnparent.GetComponentInChildren<TweenPosition>().ResetToBeginning();
      Settingsbtnparent.GetComponentInChildren<TweenPosition>().enabled = true;
      SettingsbtnAnim.GetComponentInChildren<TweenPosition>().ResetToBeginning();
      SettingsbtnAnim.GetComponentInChildren<TweenPosition>().enabled = false;
      MainAnimIn.GetComponentInChildren<TweenPosition>().ResetToBeginning();
      MainAnimIn.GetComponentInChildren<TweenPosition>().enabled = true;
      MainMenuAnim.GetComponentInChildren<TweenPosition>().ResetToBeginning();
      MainMenuAnim.GetComponentInChildren<TweenPosition>().enabled = false;
   }

   void MorePressed()
   {
      Debug.Log("MorePressed Clicked");
      
   }
   /// <summary>
   /// Restores the 40-token balance that Start grants, but without PlayerPrefs.Save, so it is
   /// written when Unity next saves preferences.
   /// </summary>
   void ResetTokens()
   {
      PlayerPrefs.SetInt("Tokens", 40);

   }
}
