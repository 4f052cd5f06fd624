using UnityEngine;
using UnityEngine.SceneManagement;

public class MySceneManager : MonoBehaviour
{
    void Update()
    {
        // GetKey is true every frame while held. Android's back button reports as Escape.
        if (Input.GetKey(KeyCode.Escape))
        {

            string sceneName = SceneManager.GetActiveScene().name;

            switch (sceneName)
            {
                case "MainMenu":
                    Application.Quit();
                    break;

                case "SnakeMathMap":
                    GoToMainMenuScene();
                    break;

                case "SnakeMath":
                    GoToMapScene();
                    break;

                default:
                    Debug.Log("Could not find scene with name :" + sceneName);
                    break;

            }
        }
    }
    public void GoToMapScene()
    {
        SceneManager.LoadScene("SnakeMathMap");
    } 

    public void GoToMainMenuScene()
    {
        SceneManager.LoadScene("MainMenu");
    }
    public void RestartLevel()
    {
        // Reloads by build index, so the same scene restarts with DataController's current
        // selection.
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }

    public void LevelWon()
    {
        // Unlocks the next level in memory only. It is saved when the map scene starts.
        DataController.Instance.mapCompleted[DataController.Instance.mapIndex + 1] = true;
    }
    /// <summary>
    /// Moves to the next level's data, then reloads the game scene. mapIndex+1 must be a valid
    /// snakeData index.
    /// </summary>
    public void StartNextLevel()
    {
        DataController.Instance.mapIndex++;
        DataController.Instance.currentSnakeData = DataController.Instance.GetSnakeData(DataController.Instance.mapIndex);
        RestartLevel();
    }
}
