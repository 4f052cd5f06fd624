/*
 * Controls the map scene. Start places the camera near the last played level's button, sets each
 * button's lock state from DataController.mapCompleted, saves progress, and shows the ad panel
 * when it is due. StartGame writes the chosen level and the camera pose into DataController, which
 * outlives the scene change, and then loads the game scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MapController : MonoBehaviour
{
    public static MapController Instance;
    [HideInInspector]
    public SnakeData currentSnakeData;

    DataController dataController;

    public MapButton[] mapButtons;

    public GameObject adPanel;

    private void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        dataController = DataController.Instance;

        Vector3 cameraOffset = new Vector3(2.5f, 8f, -4f);
        // mapIndex must be a valid index into mapButtons; the offset puts the camera above and
        // behind that button.
        Camera.main.transform.position = mapButtons[dataController.mapIndex].transform.position + cameraOffset;

        int i = 0;
        foreach (MapButton m in mapButtons)
        {
            m.Init();
            // Button i uses mapCompleted[i] by array position, not by its index field, so the
            // array order has to match the level order.
            m.ChangeState(dataController.mapCompleted[i++]);
        }

        // Saving here persists any map unlocked during the level just played.
        dataController.SaveData();

        if (dataController.CanShowAdPanel())
        {
            adPanel.SetActive(true);
        }
    }


    public void HideAdPanel()
    {
        adPanel.SetActive(false);
    }

    public void UpdateLastLevel(int starCount)
    {
        // Refills mapButtons from the scene; FindMapWithIndex matches on the index field, so it
        // does not depend on this order.
        mapButtons = FindObjectsOfType<MapButton>();
    }

    MapButton FindMapWithIndex(int index)
    {
        foreach (MapButton b in mapButtons)
        {
            if (b.index == index)
            {
                return b;
            }
        }
        Debug.LogError("Cannot find mapButton with index: " + index);
        // Returns null after logging an error when no button has that index.
        return null;
    }

    public void StartGame(SnakeData snakeData, int mapIndex)
    {
        dataController.mapCameraPosition = Camera.main.transform.position;
        dataController.mapCameraRotation = Camera.main.transform.eulerAngles;
        dataController.mapIndex = mapIndex;
        dataController.currentSnakeData = snakeData;

        SceneManager.LoadScene("SnakeMath");
    }

    public void ShowAd(bool skippable)
    {
        dataController.ShowAd(skippable);
    }

    public void RemoveAds(bool isFree)
    {
        // The free path sets the flag directly; the paid path only starts a purchase, and the flag
        // is set later in ProcessPurchase.
        if(isFree)
            dataController.RemoveAds();
        else
        {
            IAPController.Instance.BuyRemoveAds();
        }
    }
}
