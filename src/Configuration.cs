/*
 * Keeps player settings and progress in PlayerPrefs behind a lazily created singleton, so the
 * values survive restarts, while the current scene marker lives only in memory for the session.
 * Each getter supplies a default when nothing is saved, so a first run sees gestures, the first
 * character, board and skin, sound on and a best score of zero.
 */
using UnityEngine;

/*
 * 	Configuration containes the application settings and global variables.
 *  It's a singleton class so never instance it. Use Instance.get
 *  
*/

public class Configuration
{
	private static Configuration g_instance;

	private eScene _scene;

	public static Configuration Instance
	{
		get
		{
            if (g_instance == null)
			{
				g_instance = new Configuration();

			}
			return g_instance;
		}
	}

    public void resetGame()
    {
        Debug.LogError("********************   RESET GAME   ********************");

        // Deletes every saved key, including any written through PlayerPrefs by other code.
        PlayerPrefs.DeleteAll();

        Application.Quit();

        MyStore.Instance.ResetStore();
    }

    public eInputMode getInputMode()
    {
        // Defaults to gestures when nothing has been saved.
        return (eInputMode)PlayerPrefs.GetInt("InputMode", (int)eInputMode.gestures);
    }

    public void setInputMode(eInputMode pMode)
    {
        PlayerPrefs.SetInt("InputMode", (int)pMode);
        Debug.Log("setInputMode()");
    }

    public eCharacterType getCharacterType()
    {
        return (eCharacterType)PlayerPrefs.GetInt("CharacterType", (int)eCharacterType.character1);
    }

    public void setCharacterType(eCharacterType pType)
    {
        PlayerPrefs.SetInt("CharacterType", (int)(pType));
    }

    public eBoardType getBoardType()
    {
        return (eBoardType)PlayerPrefs.GetInt("BoardType", (int)(eBoardType.board0));
    }

    public void setBoardType(eBoardType pType)
    {
        PlayerPrefs.SetInt("BoardType", (int)pType);
    }

    public eSkinType getSkinType(eCharacterType pType)
    {
        // Skins are saved per character under a key built from the enum name, so each character
        // keeps its own choice.
        return (eSkinType)PlayerPrefs.GetInt("SkinType_" + pType.ToString(), (int)eSkinType.skin0);
    }

    public void setSkinType(eCharacterType pCharacterType, eSkinType pSkinType)
    {
        PlayerPrefs.SetInt("SkinType_" + pCharacterType.ToString(), (int)pSkinType);
    }

    /// <summary>
    /// Flips the stored sound flag, saves it and returns the new value; with nothing saved the
    /// sound starts on, so the first call returns false.
    /// </summary>
    public bool changeSound()
    {
        bool soundOn = !getSound();
        PlayerPrefs.SetInt("Sound", soundOn ? 1 : 0);
        return soundOn;
    }

    public bool getSound()
    {
        return PlayerPrefs.GetInt("Sound", 1) == 1;
    }

    public bool getLoginLeaderboardShowed()
    {
        return PlayerPrefs.GetInt("LoginLeaderboardShowed", 0) == 1;
    }

    public void setLoginLeaderboardShowed()
    {
        PlayerPrefs.SetInt("LoginLeaderboardShowed", 1);
    }

    public int getBestScore()
    {
        return PlayerPrefs.GetInt("BestScore", 0);
    }

    public void reportScore(int pScore)
    {
        // Only raises the best score; an equal or lower score leaves it unchanged.
        if(PlayerPrefs.GetInt("BestScore", 0) < pScore)
            PlayerPrefs.SetInt("BestScore", pScore);
    }

    public void setInMainMenu()
    {
        _scene = eScene.mainmenu;
    }

    public void setInGameOver()
    {
        _scene = eScene.gameover;
    }

    public void setInGame()
    {
        _scene = eScene.ingame;
    }

	public void setIntutorial()
	{
		_scene = eScene.tutorial;
	}

    public eScene getScene()
    {
        return _scene;
    }

    public bool getShowUnlockGui()
    {
        bool showUnlockGui = false;

        return showUnlockGui;
    }

    
}
