/*
 * Starts the game from a new data folder and checks the loading scene, the main menu buttons, and
 * quitting with the back key.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class StartTests : Play
{
    [Fact]
    public void G1_TheLoadingSceneCountsToAHundredAndOpensTheMainMenuWithTheRunnerWaiting()
    {
        GameScenes.Start(TestData.NewFolder(), false);
        TextMesh loader = GameObject.Find("Loader").GetComponent<TextMesh>();
        List<string> counts = new List<string>();
        // The loader is read each frame until it is destroyed, and its first and last texts must
        // be "0 %" and "100 %".
        while (loader)
        {
            Host.Frame(Commands.Step);
            counts.Add(loader.text);
        }
        Commands.StartToMainMenu();

        Assert.Equal("0 %", counts[0]);
        Assert.Equal("100 %", counts[counts.Count - 1]);
        Assert.Equal("Main", GameObject.Find("PrefabsList").transform.parent.name);
        Assert.Equal("GuiMainMenu", Screen);
        // At the main menu the runner waits at z 7, with the guard behind it at no more than 6.9.
        Assert.Equal(7, Runner.position.z);
        Assert.Equal(eCharacterState.Wait, Controller.CharacterState);
        Assert.InRange(Game.Instance.GuardController.transform.position.z, 0, 6.9f);
        Assert.Equal(Vector3.zero.z, GameObject.Find("StreetInicial(Clone)").transform.position.z);
    }

    [Theory]
    [InlineData("btn_character", "GuiCharacterSelection")]
    [InlineData("btn_board", "GuiBoardSelection")]
    [InlineData("btn_store", "GuiStore")]
    [InlineData("btn_play", "GuiHud")]
    public void G2_EachMainMenuButtonOpensWhatItNames(string button, string screen)
    {
        Run("tap " + button);

        Assert.Equal(screen, Screen);
        // Only the play button starts the game.
        Assert.Equal(button == "btn_play", Game.Instance.GameState == eGameState.play);
    }

    [Fact]
    public void G2_EscapeQuitsAndTheStoreIsSaved()
    {
        // The back command must request quit and leave store.json and PlayerPrefs.txt in the data
        // folder.
        Run("back");

        Assert.True(Host.QuitRequested);
        Assert.True(File.Exists(Path.Combine(Host.DataFolder, "store.json")));
        Assert.True(File.Exists(Path.Combine(Host.DataFolder, "PlayerPrefs.txt")));
    }
}
