/*
 * Holds one Facebook player's names, id, picture, score and extra string data.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerFB
{
	public string FirstName;
	public string Name;
	public string FacebookId;
	public Texture ProfilePic;
	public int Score;
	public Dictionary<string,string> Data;
	public PlayerFB ()
	{

	}
	public void setProfilePic (Texture pic)
	{
		ProfilePic=pic;
	}
}
