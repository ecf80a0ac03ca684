/*
 * Drives the game from the main menu through whole runs and checks each screen that follows a
 * crash: the paid continue and its countdown, rewards, a new best score, game over, restart,
 * pause, and the return to the main menu. Each test sends scripted input such as taps, swipes and
 * waits through Run and polls a condition with Until. It then reads the shown screen, label texts,
 * store counts, game state and the runner's position. Crash is the shared opening for most of the
 * tests.
 */
using UnityEngine;
using Xunit;

public class FlowTests : Play
{
    // Runs into the first barrier in the left lane and waits until the guard has caught the runner.
    private static void Crash()
    {
        Run("tap btn_play", "wait 1", "swipe left");
        Until(() => Controller.Atrapado);
        Run("wait 0.1");
    }

    [Fact]
    public void G8_ContinueSpendsTheKeysPutsTheRunnerBackAtItsSegmentAndCostsOneMoreNextTime()
    {
        // Coins are bought first, then two key packs; the assertions below show this leaves two
        // keys.
        BuyInStore("btn_buycoins", "btn_buyKeys", "btn_buyKeys");
        Crash();

        Assert.Equal("GuiContinue", Screen);
        Assert.Equal("1 keys", Text("textcontinuekeys"));
        Assert.Equal("Keys left: 2", Text("textkeys"));
        // The countdown shows 5 at once and 4 after 1.1 seconds, so it counts down in whole
        // seconds.
        Assert.Equal("5", Text("textTimer"));
        Run("wait 1.1");
        Assert.Equal("4", Text("textTimer"));

        Run("tap btn_continue");
        Assert.Equal("GuiHud", Screen);
        Assert.Equal(1, MyStore.Instance.getProductCount("keys"));
        // The continue puts the runner back at z 60, the start of its segment, and raises the next
        // cost from 1 key to 2.
        Assert.Equal(60, Runner.position.z, 0);
        Assert.Equal(2, Game.Instance.getKeysToContinue());
        Run("wait 1");
        Assert.True(Runner.position.z > 65);
        Assert.Equal(eGameState.play, Game.Instance.GameState);

        // With 1 key left and a cost of 2, the second crash offers no continue: the HUD stays and
        // the state is wait.
        Run("swipe left");
        Until(() => Controller.Atrapado);
        Run("wait 0.1");
        Assert.Equal("GuiHud", Screen);
        Assert.Equal(eGameState.wait, Game.Instance.GameState);
    }

    [Fact]
    public void G8_HoldingJustTheKeysItCostsStillOffersTheContinue()
    {
        // A single pack gives exactly the 1 key the first continue costs.
        BuyInStore("btn_buycoins", "btn_buyKeys");
        Crash();
        Assert.Equal("GuiContinue", Screen);
    }

    [Fact]
    public void G8_WhenTheCountdownRunsOutTheRunMovesOnToTheRewards()
    {
        BuyInStore("btn_buycoins", "btn_buyKeys", "btn_buyKeys");
        Crash();
        // 5.5 seconds outlasts the five-second countdown, so no key is spent, and the rewards
        // screen follows within two more seconds.
        Run("wait 5.5");

        Assert.Equal(2, MyStore.Instance.getProductCount("keys"));
        Run("wait 2");
        Assert.Equal("GuiRewards", Screen);
    }

    [Fact]
    public void G9_ANewBestScoreIsSavedAndShownAfterTheSurpriseBoxReward()
    {
        Run("tap btn_play", "wait 1");
        // The surprise box is put in the left lane 15 units ahead, so the swipe left collects it
        // before the crash.
        GameObject box = (GameObject)Object.Instantiate(Game.Instance.getPrefabsList().getPowerUp(ePowerUpType.surprisebox), new Vector3(-GameScenes.LaneWidth, 0, Runner.position.z + 15), Quaternion.identity);
        box.transform.parent = Game.Instance.getPowerUpsRoot();
        Run("swipe left");
        Until(() => Controller.Atrapado);
        Run("wait 2.1");
        // The score is floored before it is compared with the saved best score.
        int score = Mathf.FloorToInt(Game.Instance.getScore());

        Assert.Equal("GuiRewards", Screen);
        Assert.Equal("Reward " + Game.Instance.SurpriseType, Text("textTitulo"));
        Assert.Equal(score, Configuration.Instance.getBestScore());
        Run("tap btn_resume");
        // The record title shows the score formatted with n0 group separators.
        Assert.Equal("New Record: " + Game.Instance.getScore().ToString("n0"), Text("textTitulo"));
        Run("tap btn_resume");
        Assert.Equal("GuiGameOver", Screen);
    }

    [Fact]
    public void G10_GameOverRestartsARunAndAScoreNoBetterThanTheBestGoesStraightToGameOver()
    {
        Crash();
        Run("wait 2", "tap btn_resume");
        Assert.Equal("GuiGameOver", Screen);

        Run("tap btn_restart");
        Assert.Equal("GuiHud", Screen);
        Assert.Equal(eGameState.play, Game.Instance.GameState);
        // A restarted run begins near z 7 to 8 with no coins.
        Assert.InRange(Runner.position.z, 7, 8);
        Assert.Equal(0, Game.Instance.getCoinsCount());

        Run("wait 1", "swipe left");
        Until(() => Controller.Atrapado);
        // This second score does not beat the first run's best, so it skips the rewards and goes
        // straight to game over.
        Run("wait 2.1");
        Assert.Equal("GuiGameOver", Screen);
        Game before = Game.Instance;
        Run("tap btn_mainmenu");
        Assert.Equal("GuiMainMenu", Screen);
        // A different Game instance shows that the main menu reloaded the scene.
        Assert.NotSame(before, Game.Instance);
    }

    [Fact]
    public void G11_PauseFreezesTheRunResumeGoesOnAndMainMenuOrResetReloadTheScene()
    {
        Run("tap btn_play", "wait 1", "tap btn_pause");
        float z = Runner.position.z;
        float score = Game.Instance.getScore();
        Run("wait 1");

        Assert.Equal("GuiPause", Screen);
        // Position and score stay unchanged over a second of waiting, which shows the pause stops
        // the run.
        Assert.Equal(z, Runner.position.z);
        Assert.Equal(score, Game.Instance.getScore());
        Run("tap btn_resume", "wait 0.5");
        Assert.Equal("GuiHud", Screen);
        Assert.True(Runner.position.z > z + 5);

        Game before = Game.Instance;
        Run("tap btn_pause", "tap btn_mainmenu");
        Assert.Equal("GuiMainMenu", Screen);
        Assert.NotSame(before, Game.Instance);
        // Leaving through the pause menu must leave Time.timeScale at 1 again.
        Assert.Equal(1, Time.timeScale);

        before = Game.Instance;
        // btn_reset during a run also reloads the scene at the main menu.
        Run("tap btn_play", "wait 0.5", "tap btn_reset");
        Assert.Equal("GuiMainMenu", Screen);
        Assert.NotSame(before, Game.Instance);
    }
}
