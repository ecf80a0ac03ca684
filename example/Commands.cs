using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

/// <summary>
/// The player's hands and eyes: typed commands go in as touches and keys through the engine
/// stand-in's Input, frame by frame, and the game's own scripts read them; "show" tells the screen
/// in words.
/// </summary>
public static class Commands
{
    public const float Step = 1f / 60f;

    public static void Frames(int count)
    {
        for (int i = 0; i < count && !Host.QuitRequested; i++)
        {
            Host.Frame(Step);
        }
    }

    // Runs the loading scene until the main menu is on screen.
    public static void StartToMainMenu()
    {
        for (int i = 0; i < 120 && !GameObject.Find("GuiMainMenu(Clone)"); i++)
        {
            Frames(1);
        }
    }

    // Runs one command line; returns what it prints.
    public static string Run(string line)
    {
        string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return "";
        }
        switch (words[0])
        {
            case "tap":
                return words.Length == 2 ? Tap(words[1]) : "usage: tap NAME";
            case "swipe":
                return words.Length == 2 ? Swipe(words[1]) : "usage: swipe left|right|up|down";
            case "doubletap":
                Vector2 center = new Vector2(Screen.width / 2f, Screen.height / 2f);
                Feed(center, TouchPhase.Began);
                Feed(center, TouchPhase.Ended);
                Feed(center, TouchPhase.Began);
                Feed(center, TouchPhase.Ended);
                return "";
            case "back":
                Host.KeyDown(KeyCode.Escape);
                Frames(1);
                return "";
            case "wait":
                float seconds;
                if (words.Length != 2 || !float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
                {
                    return "usage: wait SECONDS";
                }
                Frames((int)Math.Round(seconds / Step));
                return "";
            case "show":
                return Show();
            case "quit":
                Application.Quit();
                Host.Frame(Step);
                return "";
            default:
                return "commands: tap NAME, swipe left|right|up|down, doubletap, back, wait SECONDS, show, quit";
        }
    }

    private static void Feed(Vector2 position, TouchPhase phase)
    {
        Touch touch = new Touch();
        touch.position = position;
        touch.phase = phase;
        Host.Touch(touch);
        Frames(1);
    }

    private static Camera GuiCamera()
    {
        return Array.Find(Camera.allCameras, c => c.name == "Gui Camera");
    }

    // A GUI's active buttons: its children with a box collider.
    private static List<GameObject> Buttons(GameObject gui)
    {
        return Descendants(gui).FindAll(go => go.activeInHierarchy && go.GetComponent<BoxCollider>() != null);
    }

    private static List<GameObject> Descendants(GameObject root)
    {
        List<GameObject> list = new List<GameObject>();
        foreach (Transform child in root.transform)
        {
            list.Add(child.gameObject);
            list.AddRange(Descendants(child.gameObject));
        }
        return list;
    }

    // A touch begins and ends on the button, at its point on the Gui Camera's screen; one more
    // frame lets what it opened start.
    private static string Tap(string name)
    {
        GameObject button = null;
        foreach (GameObject gui in GameObject.FindGameObjectsWithTag("Gui"))
        {
            button = button ?? Buttons(gui).Find(b => b.name == name);
        }
        Camera camera = GuiCamera();
        if (button == null || camera == null)
        {
            return "no button " + name + " on screen";
        }
        Vector2 point = Host.ScreenPoint(camera, button.transform.position);
        Feed(point, TouchPhase.Began);
        Feed(point, TouchPhase.Ended);
        Frames(1);
        return "";
    }

    // A finger goes down at the middle of the screen and moves 100 pixels.
    private static string Swipe(string direction)
    {
        int index = Array.IndexOf(new[] { "left", "right", "up", "down" }, direction);
        if (index < 0)
        {
            return "usage: swipe left|right|up|down";
        }
        Vector2 start = new Vector2(Screen.width / 2f, Screen.height / 2f);
        Vector2[] moves = { new Vector2(-100, 0), new Vector2(100, 0), new Vector2(0, 100), new Vector2(0, -100) };
        Vector2 end = new Vector2(start.x + moves[index].x, start.y + moves[index].y);
        Feed(start, TouchPhase.Began);
        Feed(end, TouchPhase.Moved);
        Feed(end, TouchPhase.Ended);
        return "";
    }

    public static string Lane(float x)
    {
        return x < -LaneHalf ? "left" : x > LaneHalf ? "right" : "center";
    }

    private const float LaneHalf = GameScenes.LaneWidth / 2;

    private static string Name(GameObject go)
    {
        return go.name.Replace("(Clone)", "");
    }

    // The screen in words.
    public static string Show()
    {
        StringBuilder text = new StringBuilder();
        GameObject[] guis = GameObject.FindGameObjectsWithTag("Gui");
        foreach (GameObject gui in guis)
        {
            text.AppendLine("screen: " + Name(gui));
            text.AppendLine("  buttons: " + string.Join(" ", Buttons(gui).ConvertAll(b => b.name)));
            foreach (GameObject go in Descendants(gui))
            {
                TextMesh mesh = go.GetComponent<TextMesh>();
                if (mesh != null && go.activeInHierarchy)
                {
                    text.AppendLine("  " + go.name + ": " + mesh.text);
                }
                PlayerController model = go.GetComponent<PlayerController>();
                if (model != null)
                {
                    Texture skin = Descendants(go).Find(d => d.name == "Body").GetComponent<Renderer>().material.mainTexture;
                    text.AppendLine("  showing: " + model.getCharacterType() + ", skin " + skin.name);
                }
                if (go.GetComponent<BoardController>() != null)
                {
                    text.AppendLine("  showing: " + Name(go));
                }
            }
        }
        GameObject loader = GameObject.Find("Loader");
        if (loader)
        {
            text.AppendLine("loading: " + loader.GetComponent<TextMesh>().text);
        }
        if (Game.Instance == null || Game.Instance.getPlayer() == null)
        {
            return text.ToString();
        }
        Game game = Game.Instance;
        MyStore store = MyStore.Instance;
        text.AppendLine(string.Format(CultureInfo.InvariantCulture, "game: {0}, score {1:0}, coins {2}, multiplier x{3:0}",
            game.GameState, game.getScore(), game.getCoinsCount(), game.getScoreMultiplier()));
        text.AppendLine(string.Format(CultureInfo.InvariantCulture, "store: coins {0:0}, keys {1}, boards {2}",
            store.FindCoin().Stock, store.getProductCount("keys"), store.getProductCount("boards")));
        Transform runner = game.getPlayer().transform;
        PlayerController controller = game.getPlayerController();
        text.AppendLine(string.Format(CultureInfo.InvariantCulture, "runner: {0}, {1} lane, x {2:0.00}, y {3:0.00}, z {4:0.00}, {5}",
            controller.getCharacterType(), Lane(runner.position.x), runner.position.x, runner.position.y, runner.position.z, controller.CharacterState));
        AudioSource music = GameObject.Find("Music").GetComponent<AudioSource>();
        text.AppendLine(string.Format(CultureInfo.InvariantCulture, "music: {0}, volume {1}", music.clip.name, music.volume));
        if (game.GuardController)
        {
            float behind = runner.position.z - game.GuardController.transform.position.z;
            text.AppendLine(string.Format(CultureInfo.InvariantCulture, "guard: {0:0.00} behind", behind));
        }
        text.Append(Ahead(runner.position.z));
        return text.ToString();
    }

    // What lies in each lane in the next 80 units: barriers, power-ups and coins.
    private static string Ahead(float z)
    {
        Dictionary<string, List<string>> lanes = new Dictionary<string, List<string>>
        {
            { "left", new List<string>() }, { "center", new List<string>() }, { "right", new List<string>() }
        };
        List<GameObject> things = new List<GameObject>(GameObject.FindGameObjectsWithTag("Obstacle"));
        foreach (Transform powerUp in Game.Instance.getPowerUpsRoot())
        {
            things.Add(powerUp.gameObject);
        }
        things.Sort((a, b) => a.transform.position.z.CompareTo(b.transform.position.z));
        foreach (GameObject go in things)
        {
            float at = go.transform.position.z;
            if (at > z - 1 && at < z + 80 && go.activeInHierarchy)
            {
                lanes[Lane(go.transform.position.x)].Add(string.Format(CultureInfo.InvariantCulture, "{0} z {1:0}", Name(go), at));
            }
        }
        Dictionary<string, int> coins = new Dictionary<string, int> { { "left", 0 }, { "center", 0 }, { "right", 0 } };
        foreach (GameObject coin in GameObject.FindGameObjectsWithTag("PowerUpCoin"))
        {
            float at = coin.transform.position.z;
            if (coin.GetComponent<CoinController>().Active && at > z && at < z + 80)
            {
                coins[Lane(coin.transform.position.x)]++;
            }
        }
        StringBuilder text = new StringBuilder("ahead:\n");
        foreach (string lane in lanes.Keys)
        {
            string list = string.Join(", ", lanes[lane]);
            text.AppendLine(string.Format("  {0}: {1}{2}{3} coins", lane, list, list.Length > 0 ? ", " : "", coins[lane]));
        }
        return text.ToString();
    }
}
