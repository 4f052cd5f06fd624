/*
 * Runs one level of the snake math game. Start reads the level chosen on the map from
 * DataController, builds the whole chain of operations up front, and spawns an operator circle and
 * a number circle for each step plus two empty tail pairs. It also schedules the tutorial. Each
 * frame the player's input is compared with the current step's answer; a match removes that pair
 * and advances, and passing the last step wins and unlocks the next map. LoseLife removes a heart
 * and pulls the remaining circles back, then either resumes them or ends the level.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SnakeMathController : MonoBehaviour
{
    public static SnakeMathController Instance;
    [HideInInspector]
    public SnakeData snakeData;
    [HideInInspector]
    public int lifeLeft;
    [HideInInspector]
    public bool isMovingBack;
    public GameObject snakeHead;
    public GameObject numberCirclePrefab;
    public GameObject operatorCirclePrefab;
    public GameObject canvas;
    public GameObject youLostPanel;
    public GameObject youWonPanel;
    public GameObject tutorialPanel;
    public ResultObject inputField;
    public TotalFieldObject totalValueField;
    public GameObject[] hearths;

    /// <summary>
    /// Index of the next step to answer; it equals snakeData.length once every step is done.
    /// </summary>
    int snakeSegmentIndex = 0;
    SnakeSegment[] snakeSegments;
    CircleObject[] operatorCircles, numberCircles;

    bool isWon = false;

    private void Start()
    {
        Instance = this;
        // currentSnakeData must already be set, as MapController.StartGame and
        // MySceneManager.StartNextLevel do before loading this scene.
        snakeData = DataController.Instance.currentSnakeData;
        lifeLeft = snakeData.totalLife;
        snakeSegments = new SnakeSegment[snakeData.length];
        totalValueField.SetText(snakeData.startingValue.ToString());

        // Two extra slots hold the tail pairs made by CreateTail.
        operatorCircles = new CircleObject[snakeData.length + 2];
        numberCircles = new CircleObject[snakeData.length + 2];

        // CalculateSnake must run before InstantiateSnake, which reads the generated operations
        // and numbers.
        CalculateSnake(snakeData);
        InstantiateSnake();
        StartCoroutine(ShowTutorialPanel());
    }

    private void OnDestroy()
    {
        // Leaving the level while the tutorial pauses it must not keep the game paused.
        Time.timeScale = 1f;
    }

    private void Update()
    {
        if(!isWon)
            CheckCorrectAnswer();
    }

    void CheckCorrectAnswer()
    {
        if(snakeSegmentIndex == snakeData.length){
            // isWon is set first, so the win coroutine and panel start only once.
            isWon = true;
            StartCoroutine(MoveSnakeBack(false));
            ShowYouWonPanel();
        }
        else if (inputField.GetResult() == snakeSegments[snakeSegmentIndex].Answer)
        {
            // Answered pairs are destroyed, and their slots below snakeSegmentIndex are skipped by
            // MoveSnakeBack.
            Destroy(operatorCircles[snakeSegmentIndex].gameObject);
            Destroy(numberCircles[snakeSegmentIndex].gameObject);
           
            totalValueField.SetText(snakeSegments[snakeSegmentIndex].Answer.ToString());
            snakeSegmentIndex++;
            // Without the reset, a next answer equal to this one, for example after an operand of
            // 0, would be accepted on the next frame with no input.
            inputField.ResetValue();
        }
    }

    void CalculateSnake(SnakeData snakeData)
    {
        int startingValue = snakeData.startingValue;
        // Each answer feeds the next step: starting at 4, "+3" gives 7 and then "×2" gives 14.
        for (int i = 0; i < snakeData.length; i++)
        {
            snakeSegments[i] = new SnakeSegment();
            snakeSegments[i].Operation = snakeData.GenerateNext(startingValue);

            snakeSegments[i].Answer = snakeSegments[i].Operation.Apply(startingValue);
            startingValue = snakeSegments[i].Answer;
        }
    }

    void InstantiateSnake()
    {
        Vector3 spawnPosition = new Vector3(0, 10, 0);

        for (int i = 0; i < snakeSegments.Length; i++)
        {

            operatorCircles[i] = Instantiate(operatorCirclePrefab).AddComponent<CircleObject>();
            // Pairs stack upward one unit apart, with the operator at y = 10 + i and its number
            // half a unit higher.
            operatorCircles[i].SetCircle(snakeSegments[i].Operation.Operator.ToString(), snakeData.ySpeed, spawnPosition + new Vector3(0, i * 1), snakeSegments[i].Operation.OpColor);

            numberCircles[i] = Instantiate(numberCirclePrefab).AddComponent<CircleObject>();
            numberCircles[i].SetCircle(snakeSegments[i].Operation.Number.ToString(), snakeData.ySpeed, spawnPosition + new Vector3(0, 0.5f + i * 1), snakeSegments[i].Operation.OpColor);
        }

        CreateTail(spawnPosition);
    }

    void CreateTail(Vector3 spawnPosition)
    {
        // Tail circles shrink in turn: operator 0.8, number 0.7, then 0.6 and 0.5.
        float scaleFactor = 0.8f;
        for (int i = snakeSegments.Length; i < snakeSegments.Length + 2; i++)
        {

            operatorCircles[i] = Instantiate(operatorCirclePrefab).AddComponent<CircleObject>();
            operatorCircles[i].transform.localScale *= scaleFactor;
            operatorCircles[i].SetCircle(string.Empty, snakeData.ySpeed, spawnPosition + new Vector3(0, i * 1), Color.white);

            scaleFactor -= 0.1f;

            numberCircles[i] = Instantiate(numberCirclePrefab).AddComponent<CircleObject>();
            numberCircles[i].transform.localScale *= scaleFactor;
            numberCircles[i].SetCircle(string.Empty, snakeData.ySpeed, spawnPosition + new Vector3(0, 0.5f + i * 1), Color.white);

            scaleFactor -= 0.1f;
        }
    }

    public void ShowYouLostPanel()
    {
        youLostPanel.SetActive(true);
    }

    public void ShowYouWonPanel()
    {
        EnableNextMap();
        youWonPanel.SetActive(true);
    }


    void EnableNextMap()
    {
        // The last map slot has no next map, so winning it unlocks nothing.
        int index = DataController.Instance.mapIndex + 1;
        if (index < DataController.Instance.mapCompleted.Length)
        {
            DataController.Instance.mapCompleted[index] = true;
        }
    }

    public IEnumerator ShowTutorialPanel()
    {
        // WaitForSeconds uses scaled time. The tutorial appears only the first time, and the flag
        // is saved only when DataController.SaveData next runs.
        yield return new WaitForSeconds(6);
        if (!DataController.Instance.tutorialShowed)
        {
            DataController.Instance.tutorialShowed = true;
            tutorialPanel.SetActive(true);
            // A time scale of 0 freezes scaled movement until HideTutorialPanel restores it.
            Time.timeScale = 0f;
        }
    }

    public void StartHideTutorialPanel()
    {
        StartCoroutine(HideTutorialPanel());
    }

    IEnumerator HideTutorialPanel()
    {
        // Time is restored first, because the scaled WaitForSeconds below would never finish at
        // scale 0.
        Time.timeScale = 1f;
        float timer = 3f;
        // dTime is sampled once, so the loop runs about 3 / dTime steps; at 60 fps that is about
        // 180 steps of 50 units each.
        float dTime = Time.unscaledDeltaTime;

        float speed = 50;

        while (timer > 0)
        {
            timer -= dTime;
            tutorialPanel.GetComponent<RectTransform>().anchoredPosition += Vector2.left * speed; 
            yield return new WaitForSeconds(dTime);
        }
    }

    public IEnumerator MoveSnakeBack(bool restart)
    {
        StopYSpeed();
       
        // The step is fixed from the starting frame and repeated every frame until 10 units are
        // covered, about 600 frames at 60 fps.
        float distance = -1 * Time.deltaTime;
        float totalDistance = 10;

        while (totalDistance > 0)
        {
            totalDistance += distance;
            // Pairs below snakeSegmentIndex were answered and destroyed.
            for (int i = snakeSegmentIndex; i < operatorCircles.Length; i++)
            {
                operatorCircles[i].ChangeYPosition(distance);
                numberCircles[i].ChangeYPosition(distance);
            }

            yield return new WaitForEndOfFrame();
        }

        if (restart)
            StartYSpeed();
    }

    void StartYSpeed()
    {
        isMovingBack = false;
        for (int i = 0; i < operatorCircles.Length; i++)
        {
            operatorCircles[i].ySpeed = snakeData.ySpeed;
            numberCircles[i].ySpeed = snakeData.ySpeed;
        }
    }

    public void StopYSpeed()
    {
        // isMovingBack stays true from here until StartYSpeed runs.
        isMovingBack = true;
        for (int i = 0; i < operatorCircles.Length; i++)
        {
            operatorCircles[i].ySpeed = 0;
            numberCircles[i].ySpeed = 0;
        }
    }

    public bool LoseLife()
    {
        lifeLeft--;
        // Hearts are removed from the end, so hearths needs at least totalLife entries. With 3
        // lives, the first loss removes hearths[2].
        Destroy(hearths[lifeLeft]);

        if (lifeLeft == 0)
        {
            ShowYouLostPanel();
            StartCoroutine(MoveSnakeBack(false));
            // Returns true only when the last life is lost.
            return true;
        }
        else
        {
            StartCoroutine(MoveSnakeBack(true));
            return false;
        }
    }
}

/// <summary>
/// One step of the chain: its operation and the value that results from applying it to the previous
/// answer.
/// </summary>
public class SnakeSegment
{
    public Operation Operation { get; set; }
    public int Answer { get; set; }
}
