using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// Starts the game as the example does, and reads the screen.
public abstract class Play
{
    protected Play()
    {
        GameScenes.Start(TestData.NewFolder(), false);
        Commands.StartToMainMenu();
    }

    protected static Transform Runner
    {
        get { return Game.Instance.getPlayer().transform; }
    }

    protected static PlayerController Controller
    {
        get { return Game.Instance.getPlayerController(); }
    }

    protected static void Run(params string[] lines)
    {
        foreach (string line in lines)
        {
            Commands.Run(line);
        }
    }

    // Runs frames until the condition holds, and fails if it never does.
    protected static void Until(Func<bool> condition, float seconds = 30)
    {
        for (int i = 0; i < seconds * 60 && !condition(); i++)
        {
            Commands.Frames(1);
        }
        Assert.True(condition());
    }

    protected static string Screen
    {
        get { return GameObject.FindGameObjectsWithTag("Gui")[0].name.Replace("(Clone)", ""); }
    }

    protected static string Text(string name)
    {
        return GameObject.Find(name).GetComponent<TextMesh>().text;
    }

    protected static void BuyInStore(params string[] buttons)
    {
        Run("tap btn_store");
        foreach (string button in buttons)
        {
            Run("tap " + button);
        }
        Run("tap btn_back");
    }
}
