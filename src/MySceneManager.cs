using UnityEngine;
using UnityEngine.SceneManagement;

public class MySceneManager : MonoBehaviour
{
    void Update()
    {
        // GetKeyDown is true only in the frame the key goes down. Android's back button reports as
        // Escape.
        if (Input.GetKeyDown(KeyCode.Escape))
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
    /// Moves to the next level's data, then reloads the game scene. The last level has no next one.
    /// </summary>
    public void StartNextLevel()
    {
        if (DataController.Instance.mapIndex + 1 >= DataController.Instance.snakeData.Length)
            return;
        DataController.Instance.mapIndex++;
        DataController.Instance.currentSnakeData = DataController.Instance.GetSnakeData(DataController.Instance.mapIndex);
        RestartLevel();
    }
}
