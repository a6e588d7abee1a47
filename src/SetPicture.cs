/*
 * Each frame mirrors the Facebook login state. While logged in, it shows the user texture from
 * GameStateManager at depth 6 and switches the login button off. While logged out, it switches the
 * button back on and clears the picture.
 */
using UnityEngine;

public class SetPicture : MonoBehaviour {
   public GameObject loginButton;
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		if (FB.IsLoggedIn){
		gameObject.GetComponent<UITexture>().mainTexture = GameStateManager.UserTexture;
		gameObject.GetComponent<UITexture>().depth = 6;
         if (loginButton.GetComponent<UIButtonMessage>().enabled == true)
		{
         loginButton.GetComponent<UIButtonMessage>().enabled = false;
         loginButton.GetComponent<UIButton>().enabled = false;
		}
		}else{
         
          loginButton.GetComponent<UIButtonMessage>().enabled = true;
          loginButton.GetComponent<UIButton>().enabled = true;
			gameObject.GetComponent<UITexture>().mainTexture = null;
		}
	}
}
