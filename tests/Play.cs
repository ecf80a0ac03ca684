/*
 * Test helpers that start a fresh game on a new data folder, run it to the main menu, drive it
 * with text commands and single frames, and read the screen shown. Each Play object is disposed
 * with a check that no script threw while it ran. A recursive search finds components under a
 * transform, and a listener turns the store's callbacks into strings that tests compare.
 */
using System;
using System.Collections.Generic;
using Market;
using UnityEngine;
using Xunit;

public static class Hierarchy
{
    // The first component of that type under the root, on a child of that name if one is given.
    public static T ChildComponent<T>(this Component root, string name = null) where T : Component
    {
        // Depth first: each child is tried, then its subtree, before the next sibling. The root
        // itself is never checked.
        foreach (Transform child in root.transform)
        {
            T found = child.GetComponent<T>();
            // A child with the component but the wrong name is no match, yet its descendants are
            // still searched.
            if (found == null || (name != null && child.name != name))
            {
                found = child.ChildComponent<T>(name);
            }
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }
}

// Records the store's calls to its listeners; OnBegin runs as a transaction begins.
public class MarketListener : IStoreListener
{
    public readonly List<string> Calls = new List<string>();
    public Action<ITransaction> OnBegin;

    public void TransactionBegin(ITransaction transaction)
    {
        // Begin is recorded before OnBegin runs, so any calls OnBegin causes come after it in
        // Calls.
        Calls.Add("Begin");
        if (OnBegin != null)
        {
            OnBegin(transaction);
        }
    }
    public void TransactionEnd(ITransaction transaction) { Calls.Add("End"); }
    public void TransactionSuccess(ITransaction transaction) { Calls.Add("Success"); }
    public void TransactionFail(ITransaction transaction) { Calls.Add("Fail"); }
    public void ProductEquipped(Product product) { Calls.Add("Equipped " + product.Id); }
    public void ProductUnequipped(Product product) { Calls.Add("Unequipped " + product.Id); }
    public void StockIncrease(Product product, float quantity) { Calls.Add("+" + quantity + " " + product.Id); }
    public void StockDecrease(Product product, float quantity) { Calls.Add("-" + quantity + " " + product.Id); }
}

// Starts the game as the example does, and reads the screen. No script may throw.
public abstract class Play : IDisposable
{
    public void Dispose()
    {
        // Every exception a script threw during the test lands here, so any one of them fails the
        // test at disposal.
        Assert.Empty(Host.Exceptions);
    }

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
        // The condition is checked before each frame, up to seconds * 60 frames (1800 for the
        // default 30). The assert then checks it once more.
        for (int i = 0; i < seconds * 60 && !condition(); i++)
        {
            Commands.Frames(1);
        }
        Assert.True(condition());
    }

    protected static string Screen
    {
        // Instantiated objects carry "(Clone)", so removing it gives the prefab's name.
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
