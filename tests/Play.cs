using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the game as host/ does, on a PlayerPrefs file of the tests' own, and plays it.
static class Play
{
    public static void NewGame(bool keepProgress = false)
    {
        PlayerPrefs.path = Path.Combine(Path.GetTempPath(), "snake-math-tests.json");
        if (!keepProgress)
            File.Delete(PlayerPrefs.path);
        // Each game is a new launch of the app, whose statics start empty.
        FPSDisplay.fpsDisplay = null;
        Game.Start();
    }

    public static void Run(params string[] commands)
    {
        foreach (string command in commands)
        {
            Game.Run(command);
        }
    }

    public static string Scene
    {
        get { return SceneManager.GetActiveScene().name; }
    }

    public static T Find<T>()
    {
        return Object.FindObjectsOfType<T>().FirstOrDefault();
    }

    public static GameObject Named(string name)
    {
        return Engine.objects.FirstOrDefault(o => o.name == name && o.activeSelf);
    }

    // Reads the total and the lowest pair off the screen, as a player does.
    public static void TypeAnswer()
    {
        int total = int.Parse(Find<TotalFieldObject>().valueText.text);
        TextMeshPro[] lowest = Object.FindObjectsOfType<CircleObject>()
            .OrderBy(c => c.transform.position.y)
            .Select(c => c.GetComponent<TextMeshPro>())
            .Where(t => t.text != "").ToArray();
        Operation operation = new Operation(lowest[0].text[0], int.Parse(lowest[1].text), Color.white);
        foreach (char key in operation.Apply(total).ToString())
        {
            Game.Run("press " + key);
        }
    }
}
