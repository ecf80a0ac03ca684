/*
 * Plays the runner game through the Play base class. Tests tap and swipe with scripted commands,
 * step frames, and check the runner's position, state, score, coins and power-ups against fixed
 * numbers. Helpers check a lane, find the nearest obstacle ahead, spawn a power-up in front of the
 * runner, and sample the jump height frame by frame.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class RunTests : Play
{
    private static void InLane(string lane)
    {
        // Maps left, center and right to −1, 0 and 1 lane widths and allows 0.3 units either side;
        // e.g. "right" checks x within LaneWidth ± 0.3. Any other name gives index −1 and so −2
        // lane widths.
        float x = (new List<string> { "left", "center", "right" }.IndexOf(lane) - 1) * GameScenes.LaneWidth;
        Assert.InRange(Runner.position.x, x - 0.3f, x + 0.3f);
    }

    // The nearest obstacle of that name ahead in the lane.
    private static GameObject Ahead(string name, string lane)
    {
        // Stays null when no obstacle matches.
        GameObject nearest = null;
        foreach (GameObject go in GameObject.FindGameObjectsWithTag("Obstacle"))
        {
            // Only obstacles strictly ahead in z count, and the smallest z among them wins.
            if (go.name == name && Commands.Lane(go.transform.position.x) == lane && go.transform.position.z > Runner.position.z
                && (nearest == null || go.transform.position.z < nearest.transform.position.z))
            {
                nearest = go;
            }
        }
        return nearest;
    }

    private static GameObject PlaceAhead(ePowerUpType type, float distance)
    {
        // The prefab for the type comes from the game's prefab list. It is placed distance units
        // straight ahead of the runner and parented under the power-ups root, where the G6 tests
        // list power-ups.
        GameObject prefab = Game.Instance.getPrefabsList().getPowerUp(type);
        GameObject powerUp = (GameObject)Object.Instantiate(prefab, Runner.position + Vector3.forward * distance, Quaternion.identity);
        powerUp.transform.parent = Game.Instance.getPowerUpsRoot();
        return powerUp;
    }

    private static float HighestY(float seconds)
    {
        // Steps seconds × 60 single frames, e.g. 0.5 s is 30 frames, and keeps the greatest runner
        // y seen, starting from the current height.
        float highest = Runner.position.y;
        for (int i = 0; i < seconds * 60; i++)
        {
            Commands.Frames(1);
            highest = System.Math.Max(highest, Runner.position.y);
        }
        return highest;
    }

    [Fact]
    public void G3_ARunSpeedsUpLaysStreetsInTheCycleAndScoresTheDistance()
    {
        Transform camera = GameObject.Find("Main Camera").transform;
        Run("tap btn_play", "wait 2");
        // The label text is kept so the test can later check that the distance display changed.
        string label = Text("Distance");
        float speed = Controller.getForwardVelocity();
        Transform streets = GameObject.Find("Streets").transform;
        List<string> laid = new List<string>();
        // Streets are recorded by their name without "(Clone)" plus their z, each only once, until
        // eight different ones have appeared; a street seen on many frames is still one entry.
        while (laid.Count < 8)
        {
            Commands.Frames(1);
            foreach (Transform street in streets)
            {
                string name = street.name.Replace("(Clone)", "") + " " + street.position.z;
                if (!laid.Contains(name))
                {
                    laid.Add(name);
                }
            }
        }
        Commands.Frames(1);

        // Streets are laid every 60 units in a fixed order, starting with StreetInicial at 0,
        // which must be gone by now.
        Assert.Equal(new[] { "StreetInicial 0", "city 60", "city 120", "tunnel 180", "subwaySewer 240", "city 300", "tunnel 360", "subwayStreet 420" }, laid);
        Assert.False(GameObject.Find("StreetInicial(Clone)"));
        foreach (Transform street in streets)
        {
            List<string> children = new List<string>();
            foreach (Transform child in street)
            {
                children.Add(child.name);
            }
            string type = street.GetComponent<StreetController>().StreetType.ToString();
            // A street holds an obstacle set named after its own type when that type starts with
            // "sub" or is tunnel, and the city set otherwise.
            Assert.Contains("Obstacles_" + (type.StartsWith("sub") || type == "tunnel" ? type : "city") + "(Clone)", children);
        }
        // The run has sped up. The score trails the runner's z by at most 1, the camera sits 10
        // units behind, and the guard is between 3.5 and 12.01 behind.
        Assert.True(Controller.getForwardVelocity() > speed);
        Assert.True(Game.Instance.getRunSpeedFactor() > 1.05f);
        Assert.InRange(Game.Instance.getScore(), Runner.position.z - 1, Runner.position.z);
        Assert.NotEqual(label, Text("Distance"));
        Assert.Equal(Runner.position.z - 10, camera.position.z, 1);
        float behind = Runner.position.z - Game.Instance.GuardController.transform.position.z;
        Assert.InRange(behind, 3.5f, 12.01f);
    }

    [Fact]
    public void G3_TheRunSpeedGrowsWithDistanceUpToTheMaximum()
    {
        Run("tap btn_play", "wait 0.5");
        // Placing the runner straight at a distance shows its speed factor: 2 at 4000 and 40/15 ≈
        // 2.667 at 9000.
        Runner.position = new Vector3(0, 0, 4000);
        Run("wait 0.02");
        Assert.Equal(2, Game.Instance.getRunSpeedFactor(), 2);
        Runner.position = new Vector3(0, 0, 9000);
        Run("wait 0.02");
        Assert.Equal(40f / 15f, Game.Instance.getRunSpeedFactor(), 3);
    }

    [Fact]
    public void G4_SwipesChangeLanesUpToTheOuterLanesJumpAndCrouchUnderAnOverheadBarrier()
    {
        // A second left from the left lane stays there; three rights from the left end in the
        // right lane.
        Run("tap btn_play", "wait 1", "swipe left", "wait 0.6");
        InLane("left");
        Run("swipe left", "wait 0.6");
        InLane("left");
        Run("swipe right", "wait 0.6", "swipe right", "wait 0.6", "swipe right", "wait 0.6");
        InLane("right");

        // The jump peaks between 2.3 and 2.6 within 0.5 s, and after another 0.5 s the runner is
        // back at height 0 and running.
        Run("swipe up");
        Assert.InRange(HighestY(0.5f), 2.3f, 2.6f);
        Run("wait 0.5");
        Assert.Equal(0, Runner.position.y);
        Assert.Equal(eCharacterState.Running, Controller.CharacterState);

        // The crouch starts once the high barrier in the right lane is less than 6 units ahead,
        // and the run must still be on 2 units past it.
        GameObject overhead = Ahead("BarrierHigh", "right");
        Until(() => overhead.transform.position.z - Runner.position.z < 6);
        Run("swipe down");
        Assert.Equal(eCharacterState.Crouching, Controller.CharacterState);
        Until(() => Runner.position.z > overhead.transform.position.z + 2);
        Assert.Equal(eGameState.play, Game.Instance.GameState);
    }

    [Fact]
    public void G4_ADoubleTapRidesABoardOnlyWithABoardsProduct()
    {
        // Without a boards product, a double tap starts no board.
        Run("tap btn_play", "wait 1", "doubletap", "wait 0.2");
        Assert.Equal(0, Controller.BoardTimer);

        // With one board, the timer starts between 7 and 8 s, the product is used up, and the
        // label begins "Board 8".
        MyStore.Instance.Give("boards", 1);
        Run("doubletap", "wait 0.2");
        Assert.InRange(Controller.BoardTimer, 7, 8);
        Assert.Equal(0, MyStore.Instance.getProductCount("boards"));
        Assert.StartsWith("Board 8", Text("BoardTimer"));

        // A double tap while the board still runs keeps the product.
        MyStore.Instance.Give("boards", 1);
        Run("doubletap", "wait 0.2");
        Assert.Equal(1, MyStore.Instance.getProductCount("boards"));
    }

    [Fact]
    public void G4_InButtonsModeTheArrowButtonsSteerAndInGesturesModeTheyAreHidden()
    {
        Run("tap btn_play");
        // In gesture mode the arrow buttons are absent; Find returns null, which fails the Unity
        // bool check.
        Assert.False(GameObject.Find("DirectionButtons"));

        // Buttons mode is switched on, followed by pause and resume before the arrows are tapped;
        // the up arrow must then lift the runner above 2 within 0.4 s.
        Configuration.Instance.setInputMode(eInputMode.buttons);
        Run("tap btn_pause", "tap btn_resume", "wait 0.5", "tap btn_left", "wait 0.6");
        InLane("left");
        Run("tap btn_up");
        Assert.True(HighestY(0.4f) > 2);
    }

    [Fact]
    public void G5_CoinsRunThroughAreCountedLeftOnesGoBackToThePoolAndAMagnetPullsThem()
    {
        Run("tap btn_play", "wait 1");
        // Coins laid at the start include some high in the left lane and some on the ground in the
        // center beyond z 60.
        GameObject[] laid = GameObject.FindGameObjectsWithTag("PowerUpCoin");
        Assert.Contains(laid, c => c.transform.position.x < -3 && c.transform.position.y > 1.5f);
        Assert.Contains(laid, c => c.transform.position.x == 0 && c.transform.position.y == 0 && c.transform.position.z > 60);
        Until(() => Runner.position.z > 95);
        // By z 95 exactly 10 coins are counted.
        Assert.Equal(10, Game.Instance.getCoinsCount());
        Assert.Equal("Coins: 10", Text("CoinsCount"));
        GameObject pool = GameObject.Find("Coins");
        foreach (GameObject coin in GameObject.FindGameObjectsWithTag("PowerUpCoin"))
        {
            // A coin more than 11 units behind the runner must be inactive, and a coin is active
            // exactly when it is not parented to the pool.
            bool left = coin.transform.position.z < Runner.position.z - 11;
            Assert.True(!left || !coin.GetComponent<CoinController>().Active);
            Assert.Equal(coin.GetComponent<CoinController>().Active, coin.transform.parent != pool.transform);
        }

        // A magnet placed 3 units ahead is picked up within half a second; with it, the count by z
        // 150 must land between 20 and 27.
        PlaceAhead(ePowerUpType.magnet, 3);
        Run("wait 0.5", "swipe right");
        Assert.True(Controller.Magnet);
        Until(() => Runner.position.z > 150);
        Assert.InRange(Game.Instance.getCoinsCount(), 20, 27);

        // Once the magnet is over, coins it caught come back from the pool and stay where laid.
        Until(() => !Game.Instance.getMagnet());
        // The spot is one lane width to the side opposite the runner, or the right lane when the
        // runner is centered. It sits 1 unit up and 3 units ahead.
        Vector3 spot = new Vector3(Runner.position.x > 0 ? -GameScenes.LaneWidth : GameScenes.LaneWidth, 1, Runner.position.z + 3);
        // One coin is taken from the pool for each coin the pool holds, and each is moved to the
        // spot.
        foreach (Transform idle in pool.transform)
        {
            Game.Instance.getCoinPool().getCoin().transform.position = spot;
        }
        Run("wait 0.5");
        // Half a second later, every pool child is still exactly at the spot.
        foreach (Transform coin in pool.transform)
        {
            Assert.Equal(spot, coin.position);
        }
    }

    [Fact]
    public void G6_ShoesPogoAndJetpackRaiseTheRunnerAndLayCoins()
    {
        Transform camera = GameObject.Find("Main Camera").transform;
        Run("tap btn_play", "wait 1");
        // Picked-up shoes show a timer starting "Shoes 1", and their jump peaks between 3.9 and
        // 4.2 within 1 s, above the plain jump's 2.3 to 2.6.
        PlaceAhead(ePowerUpType.shoes, 3);
        Run("wait 0.5");
        Assert.StartsWith("Shoes 1", Text("ShoesTimer"));
        Run("swipe up");
        Assert.Equal(eCharacterState.ShoesJumping, Controller.CharacterState);
        Assert.InRange(HighestY(1), 3.9f, 4.2f);
        Run("wait 1");

        // The pogo starts on pickup, lays coins above height 4 in the left lane, and peaks between
        // 5.8 and 6.8.
        PlaceAhead(ePowerUpType.pogo, 3);
        Run("wait 0.4");
        Assert.Equal(eCharacterState.PogoJumping, Controller.CharacterState);
        Assert.Contains(GameObject.FindGameObjectsWithTag("PowerUpCoin"), c => c.transform.position.y > 4 && c.transform.position.x < -3);
        Assert.InRange(HighestY(1.5f), 5.8f, 6.8f);
        Run("wait 1.5");

        // The jetpack holds the runner at height 8, with coins laid at 8 more than 30 units ahead,
        // and the camera falls back to more than 12 behind.
        PlaceAhead(ePowerUpType.jetpack, 3);
        Run("wait 2");
        Assert.Equal(eCharacterState.JetPackJumping, Controller.CharacterState);
        Assert.Contains(GameObject.FindGameObjectsWithTag("PowerUpCoin"), c => c.transform.position.y == 8 && c.transform.position.z > Runner.position.z + 30);
        Run("wait 2");
        Assert.Equal(8, Runner.position.y, 1);
        Assert.True(Runner.position.z - camera.position.z > 12);
        Assert.StartsWith("JetPack ", Text("JetPackTimer"));
        // The jetpack timer must still show time left, not "JetPack 0s".
        Assert.NotEqual("JetPack 0s", Text("JetPackTimer"));
    }

    [Fact]
    public void G6_MagnetMultiplierAndSurpriseBoxTakeEffect()
    {
        Run("tap btn_play", "wait 1");
        // Three power-ups 3 units apart are all picked up within a second.
        PlaceAhead(ePowerUpType.magnet, 3);
        PlaceAhead(ePowerUpType.scoremultiplier, 6);
        PlaceAhead(ePowerUpType.surprisebox, 9);
        Run("wait 1");

        // Timers near 9 s show that the magnet and multiplier have just begun.
        Assert.StartsWith("Magnet 9", Text("MagnetTimer"));
        Assert.StartsWith("Multiplier 9", Text("MultiplierTimer"));
        Assert.EndsWith("X2", Text("Distance"));
        Assert.True(Game.Instance.SurpriseCollected);
        float score = Game.Instance.getScore();
        float z = Runner.position.z;
        Run("wait 1");
        // Over the next second the score must grow by twice the distance run, e.g. 10 units run
        // add 20.
        Assert.Equal(2 * (Runner.position.z - z), Game.Instance.getScore() - score, 0);
    }

    [Fact]
    public void G6_NoSecondSurpriseBoxWhileOneLiesAhead()
    {
        Run("tap btn_play", "wait 0.5");
        // Existing power-ups are destroyed first, so the root lists only what the spawners add.
        foreach (Transform powerUp in Game.Instance.getPowerUpsRoot())
        {
            Object.Destroy(powerUp.gameObject);
        }
        Run("wait 0.1");
        List<string> spawned = new List<string>();
        // Each round builds a spawner 20 units ahead with the surprise box switch on and records
        // every name under the root. The first round adds the box and the second finds that same
        // box again, so a second box would make three names.
        for (int i = 0; i < 2; i++)
        {
            GameObject spawner = new GameObject("PowerUpSpawner");
            spawner.transform.position = Runner.position + Vector3.forward * 20;
            PowerUpSpawner script = spawner.AddComponent<PowerUpSpawner>();
            GameScenes.Set(script, "SurpriseBox", true);
            GameScenes.Set(script, "_spawnPoints", new[] { spawner.transform });
            Run("wait 0.1");
            foreach (Transform powerUp in Game.Instance.getPowerUpsRoot())
            {
                spawned.Add(powerUp.name);
            }
        }

        Assert.Equal(new[] { "PowerUp_surprisebox(Clone)", "PowerUp_surprisebox(Clone)" }, spawned);
    }

    [Fact]
    public void G7_AFrontHitEndsTheRunAndTheGuardCatchesTheRunner()
    {
        // After the move left, the low barrier in that lane ends the run.
        Run("tap btn_play", "wait 1", "swipe left");
        GameObject barrier = Ahead("BarrierLow", "left");
        Until(() => Game.Instance.GameState != eGameState.play);

        Assert.Equal(eGameState.lose, Game.Instance.GameState);
        // Once the guard catches the runner, who stands 3 units before the barrier, the guard's z
        // matches within 0.011. A tenth of a second later the state is Atrapa and the game waits.
        Until(() => Controller.Atrapado, 5);
        Assert.Equal(barrier.transform.position.z - 3, Runner.position.z, 0);
        Assert.InRange(Game.Instance.GuardController.transform.position.z - Runner.position.z, -0.011f, 0.011f);
        Run("wait 0.1");
        Assert.Equal(eCharacterState.Atrapa, Controller.CharacterState);
        Assert.Equal(eGameState.wait, Game.Instance.GameState);
    }

    [Fact]
    public void G7_ABoardTakesAFrontHitAndClearsTheObstaclesNearby()
    {
        // With a board given before the run and ridden by double tap, the same barrier is removed
        // instead; a destroyed object compares false.
        MyStore.Instance.Give("boards", 1);
        Run("tap btn_play", "wait 1", "swipe left", "doubletap");
        GameObject barrier = Ahead("BarrierLow", "left");
        Until(() => Runner.position.z > barrier.transform.position.z + 1);

        Assert.False(barrier);
        Assert.Equal(eGameState.play, Game.Instance.GameState);
        // The board is spent on the hit.
        Assert.Equal(0, Controller.BoardTimer);
    }

    [Fact]
    public void G7_ASideHitSendsTheRunnerBackALaneAndASecondOneWithTheGuardNearEndsTheRun()
    {
        Run("tap btn_play", "wait 1");
        // At z 77.9 a left swipe hits something at the side: the runner returns to the center, the
        // run goes on, and the guard closes to within 5 units.
        Until(() => Runner.position.z > 77.9f);
        Run("swipe left", "wait 0.1");
        Assert.Equal(eCharacterState.Returning, Controller.CharacterState);
        Run("wait 0.5");
        InLane("center");
        Assert.Equal(eGameState.play, Game.Instance.GameState);
        Until(() => Runner.position.z - Game.Instance.GuardController.transform.position.z < 5, 3);

        // A second side hit at 107.8 with the guard close ends the run, and the runner stays near
        // z 108.
        Until(() => Runner.position.z > 107.8f);
        Run("swipe left", "wait 0.2");
        Assert.Equal(eGameState.lose, Game.Instance.GameState);
        Until(() => Game.Instance.GameState == eGameState.wait, 5);
        Assert.Equal(108, Runner.position.z, 0);
    }
}
