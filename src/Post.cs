/*
 * Shares the stored high score to the user's Facebook feed when logged in. Otherwise it starts a
 * login asking for publish_actions and posts nothing on that call.
 */
using UnityEngine;

public class Post : MonoBehaviour {
   
	void FBPost () {
       
      if (FB.IsLoggedIn)
      {
         FB.Feed(
          link: "https://play.google.com/store/apps/developer?id=Example+Studio",
          linkName: "I just got a new highscore in Cubama!",
          linkCaption: "I passed " +PlayerPrefs.GetInt("HighScore") +" walls!",
          linkDescription:"Can you beat that?",
          picture: "http://media.example/cubama/cubama.png"
          
        );
      }
      else
      {
         FB.Login("publish_actions");
      }
	}
}
