/*
 * Checks music, the reset switch, camera fitting, scenery movement, the bus obstacle and
 * animations in the running game. Music looks up the AudioSource on the Music object on every use.
 * Playing tests which state layer 0 of the Animator under an object's Body child is in.
 */
using System.Reflection;
using UnityEngine;
using Xunit;

public class SceneryTests : Play
{
    private static AudioSource Music
    {
        get { return GameObject.Find("Music").GetComponent<AudioSource>(); }
    }

    private static bool Playing(Component owner, string clip)
    {
        return owner.ChildComponent<Animator>("Body").GetCurrentAnimatorStateInfo(0).IsName(clip);
    }

    [Fact]
    public void G16_MenuMusicPlaysAtStartInGameTracksPlayInTurnAndSoundOffSilencesIt()
    {
        // At the main menu the menu clip plays at full volume; each in-game call then switches
        // tracks, alternating ingame1 and ingame2.
        Assert.Equal("menu", Music.clip.name);
        Assert.True(Music.isPlaying);
        Assert.Equal(1, Music.volume);
        MusicManager music = Game.Instance.Music;
        string tracks = "";
        for (int i = 0; i < 3; i++)
        {
            music.setInGameMusic();
            tracks += Music.clip.name + " ";
        }
        Assert.Equal("ingame1 ingame2 ingame1 ", tracks);
        // Disabling music mutes it by volume, and enabling restores 1.
        music.setEnabled(false);
        Assert.Equal(0, Music.volume);
        music.setEnabled(true);
        Assert.Equal(1, Music.volume);

        // With sound turned off in the configuration, the music stays at 0 through a new run and a
        // reset.
        Configuration.Instance.changeSound();
        Run("tap btn_play", "tap btn_reset", "wait 0.1");
        Assert.Equal(0, Music.volume);
    }

    [Fact]
    public void G17_TheResetSwitchWipesTheSavedDataAndQuits()
    {
        // Coins, keys and a best score are stored, then the game quits on the same folder.
        BuyInStore("btn_buycoins", "btn_buyKeys");
        Configuration.Instance.reportScore(500);
        string folder = Host.DataFolder;
        Run("quit");

        // Started with true, the game must ask to quit; started after that with false, it shows
        // zeroed score, coins and keys.
        GameScenes.Start(folder, true);
        Commands.Frames(1);
        Assert.True(Host.QuitRequested);

        GameScenes.Start(folder, false);
        Commands.StartToMainMenu();
        Assert.Equal(0, Configuration.Instance.getBestScore());
        Assert.Equal(0, MyStore.Instance.FindCoin().Stock);
        Assert.Equal(0, MyStore.Instance.getProductCount("keys"));
    }

    [Fact]
    public void G18_CamerasFitTheScreenAndTheFpsBackgroundAndGroundMoveAfterTheRunnerIsRebuilt()
    {
        // The 60 degree view keeps the 16:9 width on 800x480: 2 atan(tan 30 * (16/9) / (800/480)).
        Assert.Equal(63.25, GameObject.Find("Main Camera").GetComponent<Camera>().fieldOfView, 2);
        // The GUI camera widens its half height of 5 by the same ratio: 5 × (16/9) / (800/480) ≈
        // 5.333.
        Assert.Equal(5 * (16f / 9f) / (800f / 480f), GameObject.Find("Gui Camera").GetComponent<Camera>().orthographicSize, 3);
        Transform background = GameObject.Find("Background").transform;
        float angle = background.eulerAngles.z;
        Run("wait 1.1");
        // After 1.1 s the FPS text shows 59 to 62, and the background has turned at 45 degrees a
        // second, 49.5 in all.
        Assert.InRange(int.Parse(GameObject.Find("FPS").GetComponent<TextMesh>().text), 59, 62);
        Assert.Equal(45 * 1.1f, background.eulerAngles.z - angle, 1);

        BuyInStore("btn_buycoins");
        // A character is bought and chosen before playing; past z 201 the two ground pieces sit at
        // 400 and 200, in the order they are found.
        Run("tap btn_character", "tap btn_nextCharacter", "tap btn_buyCharacter", "tap btn_back", "tap btn_play");
        Until(() => Runner.position.z > 201);
        Run("wait 0.1");
        float[] grounds = { 0, 0 };
        int i = 0;
        foreach (GameObject ground in GameObject.FindGameObjectsWithTag("Untagged"))
        {
            if (ground.GetComponent<GroundMove>() != null)
            {
                grounds[i++] = ground.transform.position.z;
            }
        }
        Assert.Equal(new float[] { 400, 200 }, grounds);
    }

    [Fact]
    public void G18_ABusDrivesTowardTheRunnerAndStopsWhenItHitsIt()
    {
        Run("tap btn_play", "wait 1", "swipe right", "wait 0.5");
        // The subwayStreet obstacle set is placed in the center lane 10 units behind the runner,
        // who has moved to the right lane.
        Object.Instantiate(Game.Instance.getPrefabsList().getObstacle(eStreetType.subwayStreet), new Vector3(0, 0, Runner.position.z - 10), Quaternion.identity);
        Run("wait 0.1");
        Transform bus = GameObject.Find("Bus").transform;
        float z = bus.position.z;
        // The bus must move more than 2 units toward lower z in half a second; once the runner is
        // caught, it stops 4 to 7 units ahead.
        Run("wait 0.5");
        Assert.True(bus.position.z < z - 2);

        Until(() => Controller.Atrapado, 10);
        z = bus.position.z;
        Run("wait 0.5");
        Assert.Equal(z, bus.position.z);
        Assert.InRange(z - Runner.position.z, 4, 7);
    }

    [Fact]
    public void G18_SurprisesSpinBoardsShowTheirTextureAndAnimatorsPlayTheRunnersState()
    {
        // Before play, the runner and the guard show their wait states.
        Assert.True(Playing(Runner, "wait"));
        Assert.True(Playing(Game.Instance.GuardController, "guard_wait"));
        Run("tap btn_play", "wait 1");
        Assert.True(Playing(Runner, "run_run"));
        Assert.True(Playing(Game.Instance.GuardController, "guard_run"));
        Run("swipe up", "wait 0.1");
        Assert.True(Playing(Runner, "run_jump"));

        // A gold surprise turns to about 90 degrees in 0.25 s.
        Transform surprise = ((GameObject)Object.Instantiate(Game.Instance.getPrefabsList().getSurprise(eSurpriseType.gold))).transform;
        Run("wait 0.25");
        Assert.InRange(surprise.eulerAngles.y, 89, 91);

        Run("tap btn_pause", "tap btn_mainmenu", "tap btn_board", "tap btn_nextBoard");
        BoardController board = GameObject.Find("board1(Clone)").GetComponent<BoardController>();
        // The private material field is read by reflection to check that the board shows the
        // board1 texture.
        Material material = (Material)typeof(BoardController).GetField("material", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(board);
        Assert.Equal("board1", material.mainTexture.name);
    }
}
