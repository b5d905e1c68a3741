// A simple "semi-real life" example that demonstrates PlayerPrefsObscured API usage.
using UnityEngine;
using CodeStage.AntiCheat;

/// <summary>
/// Demo that saves the same five keys through plain PlayerPrefs or PlayerPrefsObscured, then reads
/// them back into gameData for display.
/// </summary>
public class PlayerPrefsObscuredTest : MonoBehaviour
{
	// this string holds saved data from the game and at the end of article contains print of initial data recovered from the save
 	internal string gameData = string.Empty;

	// to simplify the article example we just save lock to device into PlayerPrefs from the code
	// but you can do this anywhere else or just save it's state once using the Instantiator (check out help)
	void Awake()
	{
		// Set in Awake so the device lock is already on before any SaveGame or ReadSavedGame call.
		PlayerPrefsObscured.lockToDevice = true;
	}

	// this method used to save example game to PlayerPrefs or PlayerPrefsObscured
	public void SaveGame(bool obscured = false)
	{
		if (obscured)
		{
			// Clears earlier obscured values so only this save's five keys remain.
			PlayerPrefsObscured.DeleteAll();
            PlayerPrefsObscured.SetInt("itemsFound", 2805);
            PlayerPrefsObscured.SetInt("currentMoney", 2013);
            PlayerPrefsObscured.SetFloat("currentLifeBar", 25.9f);
            PlayerPrefsObscured.SetInt("currentLevel", 26);
            // The name is stored as a string, so it is read back with GetString, not GetInt.
            PlayerPrefsObscured.SetString("currentPlayerName", "2005");
            Debug.Log("Game saved using PlayerPrefsObscured. Try to find and change saved data now! ;)");
		}
		else
		{
			// delete all previous data from PlayerPrefs, including PlayerPrefsObscured values or they will win on read
			PlayerPrefs.DeleteAll();
			PlayerPrefs.SetInt("itemsFound", 2000);
			PlayerPrefs.SetInt("currentMoney", 1987);
			PlayerPrefs.SetFloat("currentLifeBar", 88.4f);
			PlayerPrefs.SetInt("currentLevel", 20);
			PlayerPrefs.SetString("currentPlayerName", "focus :D");
			Debug.Log("Game saved with regular PlayerPrefs. Try to find and change saved data now (it's easy)!");
		}

		// don't forget to call Save() if you want to enforce immediate write
		PlayerPrefsObscured.Save();
	}

	// this method used to load game from PlayerPrefs or PlayerPrefsObscured
	public void ReadSavedGame(bool obscured = false)
	{
		if (obscured)
		{
			// Missing keys read as 0 or an empty string, for example after a plain save has wiped
			// the obscured data.
			gameData = "Items: " + PlayerPrefsObscured.GetInt("itemsFound", 0) + "\n";
			gameData += "Money: " + PlayerPrefsObscured.GetInt("currentMoney", 0) + "\n";
			gameData += "Life bar: " + PlayerPrefsObscured.GetFloat("currentLifeBar", 0) + "\n";
			gameData += "Level: " + PlayerPrefsObscured.GetInt("currentLevel", 0) + "\n";
			gameData += "Player name: " + PlayerPrefsObscured.GetString("currentPlayerName", string.Empty);
		}
		else
		{
			gameData = "Items: " + PlayerPrefs.GetInt("itemsFound") + "\n";
			gameData += "Money: " + PlayerPrefs.GetInt("currentMoney") + "\n";
			gameData += "Life bar: " + PlayerPrefs.GetFloat("currentLifeBar") + "\n";
			gameData += "Level: " + PlayerPrefs.GetInt("currentLevel") + "\n";
			gameData += "Player name: " + PlayerPrefs.GetString("currentPlayerName");
		}
	}
}
