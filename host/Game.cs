/*
 * Builds the game's scenes and drives them from text commands. Start registers four scenes in
 * build order, each with a builder that creates the objects and components the game scripts need
 * and fills their inspector fields, then loads scene 0. Each builder also fills the shared buttons
 * table with the actions a player can press in that scene. AddScene clears that table before every
 * build, so only the active scene's buttons remain. Run turns one command into frames, presses,
 * map taps, drags or keys, then advances one frame unless the game has quit. Screen renders the
 * active objects as text lines for the caller to print.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Plays the part of Unity's editor and player: builds each scene from the game's classes with the
/// inspector values they expect, and turns commands into frames, taps, keys and button presses.
/// </summary>
public static class Game
{
    /// <summary>
    /// Maps a command word to the action it triggers; its keys change with the active scene, and
    /// Screen lists them so a player can see what may be pressed.
    /// </summary>
    public static Dictionary<string, Action> buttons = new Dictionary<string, Action>();
    /// <summary>
    /// Set by BuildLevel and used by the hold command; it points at the delete button of the last
    /// level scene built.
    /// </summary>
    static DeleteButton deleteButton;

    public static void Start()
    {
        // Clears objects, kept objects, coroutines and registered scenes, so a second Start begins
        // without anything left from an earlier run.
        Engine.Reset();
        // Each level gives as many min and max values as it has operators, in the same order; only
        // the fourth level allows negatives.
        SnakeData[] levels =
        {
            Level("+", new[] { 1 }, new[] { 10 }, false),
            Level("+-", new[] { 1, 1 }, new[] { 10, 10 }, false),
            Level("+-×", new[] { 1, 1, 2 }, new[] { 10, 10, 4 }, false),
            Level("+-×÷", new[] { 1, 1, 2, 2 }, new[] { 10, 20, 4, 4 }, true),
        };
        // Registration order is the build index, so Loading is scene 0 and is the one that
        // LoadScene(0) below opens.
        AddScene("Loading", () => BuildLoading(levels));
        AddScene("MainMenu", BuildMainMenu);
        AddScene("SnakeMathMap", () => BuildMap(levels));
        AddScene("SnakeMath", BuildLevel);
        SceneManager.LoadScene(0);
        // The requested load happens at the end of this frame, so by the time Start returns,
        // Loading has been built and its components have had Start.
        Engine.Frame();
    }

    /// <summary>
    /// Every level shares the same length, speed, three lives and starting value; only the
    /// operators, value ranges and negatives differ.
    /// </summary>
    static SnakeData Level(string operators, int[] minValues, int[] maxValues, bool allowNegatives)
    {
        SnakeData level = new SnakeData();
        level.allowedOperators = operators.ToCharArray();
        level.minRandomValue.AddRange(minValues);
        level.maxRandomValue.AddRange(maxValues);
        level.allowNegatives = allowNegatives;
        level.length = 3;
        level.ySpeed = 0.5f;
        level.totalLife = 3;
        level.startingValue = 5;
        return level;
    }

    static void AddScene(string name, Action build)
    {
        // Clearing before the build drops the previous scene's buttons, so a press can never reach
        // an action of a scene that is no longer active.
        SceneManager.AddScene(name, () =>
        {
            buttons.Clear();
            build();
        });
    }

    static void BuildLoading(SnakeData[] levels)
    {
        // BuildMainMenu and BuildLevel read DataController.Instance, so this scene has to be built
        // before them.
        DataController dataController = new GameObject("DataController").AddComponent<DataController>();
        dataController.firstLoadedSceneName = "MainMenu";
        dataController.saveData = new SaveData();
        dataController.snakeData = levels;
        new GameObject("FPSDisplay").AddComponent<FPSDisplay>();
    }

    static void BuildMainMenu()
    {
        MySceneManager sceneManager = new GameObject("MySceneManager").AddComponent<MySceneManager>();
        GameObject colorButton = new GameObject("color button");
        ChangeButtonColor changeButtonColor = colorButton.AddComponent<ChangeButtonColor>();
        changeButtonColor.buttonImage = colorButton.AddComponent<Image>();
        buttons["play"] = sceneManager.GoToMapScene;
        buttons["reset"] = DataController.Instance.ResetProgress;
        buttons["color"] = changeButtonColor.ChangeColor;
    }

    static void BuildMap(SnakeData[] levels)
    {
        GameObject mainCamera = new GameObject("Main Camera");
        mainCamera.AddComponent<Camera>();
        mainCamera.AddComponent<CameraMovement>();
        MapController mapController = new GameObject("MapController").AddComponent<MapController>();
        // One map button per level, indexed from 0; the tap command finds a button by this index.
        mapController.mapButtons = new MapButton[levels.Length];
        for (int i = 0; i < levels.Length; i++)
        {
            GameObject buttonObject = new GameObject("level " + (i + 1));
            // Buttons sit 3 units apart along z, so level 3 is at (0.0, 0.0, 6.0), which Screen
            // prints because the object has a Renderer.
            buttonObject.transform.position = new Vector3(0, 0, i * 3);
            MapButton mapButton = buttonObject.AddComponent<MapButton>();
            mapButton.index = i;
            mapButton.snakeData = levels[i];
            mapButton.myRenderer = buttonObject.AddComponent<Renderer>();
            // Each button gets a material of its own, whose colour Screen lists.
            mapButton.myRenderer.materials = new[] { new Material() };
            mapButton.levelNumber = Label(buttonObject.name + " number");
            // Four operator labels per button, as many as the level with the most operators uses.
            mapButton.operators = Enumerable.Range(0, 4).Select(n => Label(buttonObject.name + " operator")).ToArray();
            mapController.mapButtons[i] = mapButton;
        }
        mapController.adPanel = Panel("ad panel");
        new GameObject("IAPController").AddComponent<IAPController>();
        MySceneManager sceneManager = new GameObject("MySceneManager").AddComponent<MySceneManager>();
        buttons["menu"] = sceneManager.GoToMainMenuScene;
        // true and false pick between the two forms of ShowAd and RemoveAds; the command words
        // video/rewarded and free/buy name those forms.
        buttons["video"] = () => mapController.ShowAd(true);
        buttons["rewarded"] = () => mapController.ShowAd(false);
        buttons["free"] = () => mapController.RemoveAds(true);
        buttons["buy"] = () => mapController.RemoveAds(false);
        buttons["close"] = mapController.HideAdPanel;
    }

    static void BuildLevel()
    {
        SnakeMathController controller = new GameObject("SnakeMathController").AddComponent<SnakeMathController>();
        // Circles compare their y with this object's y to decide when a life is lost.
        controller.snakeHead = new GameObject("snake head");
        controller.snakeHead.AddComponent<Renderer>().materials = new[] { new Material() };
        controller.numberCirclePrefab = Prefab("number circle");
        controller.operatorCirclePrefab = Prefab("operator circle");
        controller.canvas = new GameObject("canvas");
        controller.youWonPanel = Panel("won panel");
        controller.youLostPanel = Panel("lost panel");
        controller.tutorialPanel = Panel("tutorial panel");
        // The RectTransform lets the tutorial panel be hidden from Screen by moving its
        // anchoredPosition beyond the screen width.
        controller.tutorialPanel.AddComponent<RectTransform>();
        GameObject total = new GameObject("total");
        controller.totalValueField = total.AddComponent<TotalFieldObject>();
        controller.totalValueField.valueText = total.AddComponent<TextMeshPro>();
        GameObject answer = new GameObject("answer");
        controller.inputField = answer.AddComponent<ResultObject>();
        controller.inputField.valueText = answer.AddComponent<TextMeshPro>();
        // One heart per life of the level chosen before this scene was entered, so 3 for every
        // level built above.
        controller.hearths = new GameObject[DataController.Instance.currentSnakeData.totalLife];
        for (int i = 0; i < controller.hearths.Length; i++)
        {
            controller.hearths[i] = new GameObject("heart");
            controller.hearths[i].AddComponent<Image>().color = Color.red;
        }
        deleteButton = new GameObject("DeleteButton").AddComponent<DeleteButton>();
        MySceneManager sceneManager = new GameObject("MySceneManager").AddComponent<MySceneManager>();
        // Keys 0 to 9 and minus each append their own character; because key is the foreach
        // variable, each lambda keeps its own character.
        foreach (string key in "0123456789-".Select(c => c.ToString()))
        {
            buttons[key] = () => controller.inputField.AddCharacter(key);
        }
        buttons["del"] = controller.inputField.DeleteCharacter;
        buttons["tutorial"] = controller.StartHideTutorialPanel;
        buttons["restart"] = sceneManager.RestartLevel;
        // next records the win first and only then starts the following level.
        buttons["next"] = () =>
        {
            sceneManager.LevelWon();
            sceneManager.StartNextLevel();
        };
        buttons["map"] = sceneManager.GoToMapScene;
    }

    static TextMeshPro Label(string name)
    {
        return new GameObject(name).AddComponent<TextMeshPro>();
    }

    static GameObject Panel(string name)
    {
        GameObject panel = new GameObject(name);
        panel.AddComponent<Image>();
        panel.SetActive(false);
        return panel;
    }

    // A prefab is an asset, not an object of the scene.
    static GameObject Prefab(string name)
    {
        GameObject prefab = new GameObject(name);
        prefab.AddComponent<Renderer>().materials = new[] { new Material() };
        prefab.AddComponent<TextMeshPro>();
        // Without this removal the prefab would count as a live scene object: Screen would list
        // it, frames would update it and a scene load would destroy it.
        Engine.objects.Remove(prefab);
        return prefab;
    }

    /// <summary>
    /// Runs one command, then one frame.
    /// </summary>
    public static void Run(string command)
    {
        // A blank line splits into no words, reaches the null case and just runs one frame.
        string[] words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (words.FirstOrDefault())
        {
            case "wait":
                Wait(words[1]);
                break;
            case "press":
                Press(words[1]);
                break;
            // Only del gets a real MouseDown and MouseUp around the wait; any other name just
            // waits and then is pressed. For example, "hold del 1" spans 60 frames between
            // MouseDown and MouseUp and ends with one press of del.
            case "hold":
                if (words[1] == "del")
                    deleteButton.MouseDown();
                Wait(words[2]);
                if (words[1] == "del")
                    deleteButton.MouseUp();
                Press(words[1]);
                break;
            case "tap":
                // If no active map button has the tapped index, nothing is tapped.
                MapButton mapButton = UnityEngine.Object.FindObjectsOfType<MapButton>().FirstOrDefault(b => b.index == int.Parse(words[1]));
                mapButton?.gameObject.SendMessage("OnMouseDown");
                break;
            case "drag":
                Vector2 delta = new Vector2(Number(words[1]), Number(words[2]));
                // The drag lasts one frame, because Frame clears the touches after OnGUI.
                Input.touches = new[] { new Touch { phase = TouchPhase.Moved, deltaPosition = delta } };
                break;
            case "key":
                // The word must name a KeyCode member, or Enum.Parse throws; the key counts as
                // down for the next frame only.
                Input.keys.Add(Enum.Parse<KeyCode>(words[1]));
                break;
            case null:
                break;
            default:
                Console.Error.WriteLine("Unknown command: " + command);
                break;
        }
        // After a command that quits, no further frame runs.
        if (!Engine.quit)
            Engine.Frame();
    }

    static float Number(string word)
    {
        // Invariant culture, so "0.5" parses the same whatever the machine's locale.
        return float.Parse(word, CultureInfo.InvariantCulture);
    }

    static void Wait(string seconds)
    {
        // Seconds are rounded to a whole number of frames: 0.5 gives 30 frames, 0.01 gives 0.6 and
        // rounds to 1, and 0.005 gives 0.3 and rounds to 0. The loop stops early once the game
        // quits.
        for (int i = (int)Math.Round(Number(seconds) / Engine.frameTime); i > 0 && !Engine.quit; i--)
        {
            Engine.Frame();
        }
    }

    static void Press(string name)
    {
        Action action;
        // An unknown word is reported and skipped, so a script of commands keeps going.
        if (!buttons.TryGetValue(name, out action))
        {
            Console.Error.WriteLine("No button " + name + " here");
            return;
        }
        // An exception from the action is logged like one from Update, so one failing press does
        // not end the run.
        try
        {
            action();
        }
        catch (Exception e)
        {
            Debug.LogError(e);
        }
    }

    /// <summary>
    /// The scene's name, then each active object a player sees, with its text, colour or position.
    /// </summary>
    public static string Screen()
    {
        List<string> lines = new List<string>();
        // The heading shows the orientation and adds ": quit" after Application.Quit.
        lines.Add("== " + SceneManager.GetActiveScene().name + " (" + UnityEngine.Screen.orientation + ")" + (Engine.quit ? ": quit" : ""));
        // Objects come in creation order; inactive ones, such as the hidden panels, are skipped.
        foreach (GameObject o in Engine.objects.Where(o => o.activeSelf))
        {
            RectTransform rect = o.GetComponent<RectTransform>();
            // An object moved sideways by more than the screen width counts as hidden; for
            // example, x = -1200 is off the 1080-wide screen.
            if (rect != null && Math.Abs(rect.anchoredPosition.x) > UnityEngine.Screen.width)
                continue;
            string line = o.name;
            TextMeshPro text = o.GetComponent<TextMeshPro>();
            if (text != null)
                line += " \"" + text.text + "\"";
            Image image = o.GetComponent<Image>();
            if (image != null)
                line += " " + ColorName(image.color);
            Renderer renderer = o.GetComponent<Renderer>();
            if (renderer != null)
                line += " " + string.Join(" ", renderer.materials.Select(m => ColorName(m.color)));
            // Only objects with a Renderer or a Camera get a position.
            if (renderer != null || o.GetComponent<Camera>() != null)
                line += " at " + o.transform.position;
            // Objects with nothing to show, such as the managers, are left out.
            if (line != o.name)
                lines.Add(line);
        }
        lines.AddRange(Engine.labels);
        lines.Add("buttons: " + string.Join(" ", buttons.Keys));
        return string.Join(Environment.NewLine, lines) + Environment.NewLine;
    }

    static string ColorName(Color color)
    {
        string[] names = { "white", "black", "red", "yellow", "blue", "gray", "magenta" };
        Color[] colors = { Color.white, Color.black, Color.red, Color.yellow, Color.blue, Color.gray, Color.magenta };
        // Only an exact match on r, g and b gets a name, so other colours print as rgb(...). Alpha
        // is reported on its own, so red at half alpha prints "red (0.5 alpha)".
        int index = Array.FindIndex(colors, c => c.r == color.r && c.g == color.g && c.b == color.b);
        string name = index < 0 ? string.Format(CultureInfo.InvariantCulture, "rgb({0}, {1}, {2})", color.r, color.g, color.b) : names[index];
        return color.a < 1 ? string.Format(CultureInfo.InvariantCulture, "{0} ({1:0.0} alpha)", name, color.a) : name;
    }
}
