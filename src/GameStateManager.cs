using UnityEngine;

/// <summary>
/// The player's high score, Facebook name and picture, shared between the scenes.
/// </summary>
public class GameStateManager {

	public static int HighScore;
	public static string Username;
	public static Texture UserTexture;
}
