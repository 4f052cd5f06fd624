/*
 * Play-driven tests that launch the game on its own PlayerPrefs file and check what the player
 * sees and what gets saved. They cover the menu, map, level and keypad flow, hearts and losing,
 * the tutorial pause, and the ad and purchase buttons. Each test begins with Play.NewGame, so no
 * test depends on another's progress. Play.NewGame(keepProgress: true) relaunches on the same file
 * to prove a value was saved.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class JobTests
{
    /// <summary>
    /// Counts the heart images on screen, which the tests read as lives left.
    /// </summary>
    static int Hearts()
    {
        return Object.FindObjectsOfType<Image>().Count(i => i.gameObject.name == "heart");
    }

    /// <summary>
    /// The tests treat the map button's material colour as its lock state: white is open and gray
    /// is locked.
    /// </summary>
    static Color LevelColor(int index)
    {
        return Play.Find<MapController>().mapButtons[index].myRenderer.material.color;
    }

    [Fact]
    public void FirstStartResetsProgressAndOpensTheMenuWithFrameTimes()
    {
        Play.NewGame();
        Assert.Equal("MainMenu", Play.Scene);
        Assert.Equal(ScreenOrientation.Portrait, Screen.orientation);
        Assert.True(PlayerPrefs.HasKey("saveData"));
        // A fresh save has only the first entry set, so only the first level is open.
        Assert.Equal(new[] { true, false }, DataController.Instance.mapCompleted.Take(2));
        // Two seconds let the frame-time label appear; at 60 fps one frame is 1000 / 60 = 16.7 ms.
        // F1 then hides it.
        Play.Run("wait 2");
        Assert.Equal("16.7 ms (60 fps)", Engine.labels.Single());
        Play.Run("key F1");
        Assert.Empty(Engine.labels);
    }

    [Fact]
    public void BackGoesFromLevelToMapToMenuThenQuits()
    {
        Play.NewGame();
        Play.Run("press play", "tap 0", "key Escape", "key Escape", "key Escape");
        Assert.Equal("SnakeMathMap", Play.Scene);
        // One Escape on the map returns to the menu without quitting; a further Escape on the menu
        // sets Engine.quit.
        Play.Run("wait 0", "key Escape");
        Assert.Equal("MainMenu", Play.Scene);
        Assert.False(Engine.quit);
        Play.Run("wait 0", "key Escape");
        Assert.True(Engine.quit);
    }

    [Fact]
    public void MapShowsLevelsAndLockedOnesIgnoreTaps()
    {
        Play.NewGame();
        Play.Run("press play");
        MapButton third = Play.Find<MapController>().mapButtons[2];
        Assert.Equal("3", third.levelNumber.text);
        // Joining the operator labels lets one string check the third level's four operator glyphs
        // in order.
        Assert.Equal("+-×+", string.Concat(third.operators.Select(t => t.text)));
        Assert.Equal(Color.white, LevelColor(0));
        Assert.Equal(Color.gray, LevelColor(1));
        // Vector3.ToString rounds each part, so comparing strings avoids an exact float
        // comparison.
        Assert.Equal(new Vector3(2.5f, 8, -4).ToString(), Camera.main.transform.position.ToString());
        Play.Run("tap 1");
        Assert.Equal("SnakeMathMap", Play.Scene);
        Play.Run("tap 0");
        Assert.Equal("SnakeMath", Play.Scene);
    }

    [Fact]
    public void DraggingMovesTheMapCamera()
    {
        Play.NewGame();
        // The drag moves the camera from (2.5, 8, -4) to (2, 8, -3): x goes down by 0.5 and z up
        // by 1.
        Play.Run("press play", "drag 600 -1200");
        Assert.Equal("(2.0, 8.0, -3.0)", Camera.main.transform.position.ToString());
    }

    [Fact]
    public void TypingEachTotalWinsTheLevelAndOpensTheNextForLaterRuns()
    {
        Play.NewGame();
        Play.Run("press play", "tap 0");
        for (int pair = 0; pair < 3; pair++)
        {
            Play.TypeAnswer();
            Play.Run("wait 0");
            // TypeAnswer reads circles as operator and number pairs, so half the count is the
            // pairs left: 4, 3 and then 2 after the three answers. The answer field is empty again
            // after each correct total.
            Assert.Equal(4 - pair, Object.FindObjectsOfType<CircleObject>().Count() / 2);
            Assert.Equal("", Play.Find<ResultObject>().valueText.text);
        }
        Assert.NotNull(Play.Named("won panel"));
        Play.Run("press map");
        Assert.Equal(Color.white, LevelColor(1));
        // The relaunch reads the saved file, so level two stays open in a later run.
        Play.NewGame(keepProgress: true);
        Assert.True(DataController.Instance.mapCompleted[1]);
    }

    [Fact]
    public void EachCircleAtTheHeadCostsAHeartUntilTheLevelIsLost()
    {
        Play.NewGame();
        // Setting tutorialShowed keeps the tutorial from pausing the level, so the waits below run
        // in game time.
        DataController.Instance.tutorialShowed = true;
        Play.Run("press play", "tap 0");
        Play.TypeAnswer();
        // The first heart is lost between 21.8 s and 22 s.
        Play.Run("wait 21.8");
        Assert.Equal(3, Hearts());
        Play.Run("wait 0.2");
        Assert.Equal(2, Hearts());
        Play.Run("wait 10");
        // Ten seconds later the lowest circle sits near y = 10 and the snake is not moving back.
        CircleObject lowest = Object.FindObjectsOfType<CircleObject>().OrderBy(c => c.transform.position.y).First();
        Assert.InRange(lowest.transform.position.y, 9.5f, 10.5f);
        Assert.False(SnakeMathController.Instance.isMovingBack);
        Play.Run("wait 60");
        Assert.Equal(0, Hearts());
        Assert.NotNull(Play.Named("lost panel"));
    }

    [Fact]
    public void TutorialPausesTheFirstLevelOnlyUntilItsButton()
    {
        Play.NewGame();
        // Six seconds into the first level the tutorial panel is shown and time is frozen at
        // timeScale 0.
        Play.Run("press play", "tap 0", "wait 6");
        Assert.NotNull(Play.Named("tutorial panel"));
        Assert.Equal(0, Time.timeScale);
        Play.Run("press tutorial", "wait 3");
        Assert.Equal(1, Time.timeScale);
        // Its button resumes time and slides the panel out past the left edge of the screen.
        Assert.True(Play.Named("tutorial panel").GetComponent<RectTransform>().anchoredPosition.x < -Screen.width);
        Play.Run("press restart", "wait 7");
        Assert.Equal(1, Time.timeScale);
        Assert.Null(Play.Named("tutorial panel"));

        // Leaving for the map while the tutorial is paused must also set timeScale back to 1.
        Play.NewGame();
        Play.Run("press play", "tap 0", "wait 6", "press map");
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void KeypadTypesAndDeletesAndALongHoldClears()
    {
        Play.NewGame();
        // Typing "-42" and then one delete gives "-4".
        Play.Run("press play", "tap 0", "press -", "press 4", "press 2", "press del");
        TextMeshPro answer = Play.Find<ResultObject>().valueText;
        Assert.Equal("-4", answer.text);
        // A 0.4 s hold deletes one character like a tap, taking "-42" back to "-4". A 0.6 s hold
        // clears the whole field.
        Play.Run("press 2", "hold del 0.4");
        Assert.Equal("-4", answer.text);
        Play.Run("hold del 0.6");
        Assert.Equal("", answer.text);
    }

    [Fact]
    public void AfterALevelRestartNextAndMapButtonsWork()
    {
        Play.NewGame();
        // Restart reloads the level and drops the typed 7.
        Play.Run("press play", "tap 0", "press 7", "press restart");
        Assert.Equal("SnakeMath", Play.Scene);
        Assert.Equal("", Play.Find<ResultObject>().valueText.text);
        Play.Run("press next");
        Assert.Equal(1, DataController.Instance.mapIndex);
        // Next moves to index 1, and the level's controller holds the same SnakeData object that
        // DataController returns for that index.
        Assert.Same(DataController.Instance.GetSnakeData(1), SnakeMathController.Instance.snakeData);
        DataController.Instance.mapCompleted[3] = true;
        Play.Run("press map");
        Assert.Equal(Color.white, LevelColor(1));
        // The map button at index 3 is labelled "4", its index plus one.
        Play.Run("tap 3", "press next", "press map");
        Assert.Equal("4", Play.Find<MapController>().mapButtons[3].levelNumber.text);
    }

    [Fact]
    public void AWatchedAdPutsTheNextPanelOffForSixHours()
    {
        Play.NewGame();
        Play.Run("press play", "press video", "press menu", "press play");
        Assert.Contains("\"showAdAfterHours\":6", PlayerPrefs.GetString("saveData"));
    }

    [Fact]
    public void AdsAreRemovedFreeOrOnlyWhenTheStorePays()
    {
        Play.NewGame();
        Play.Run("press play", "press buy");
        Assert.False(DataController.Instance.adsTurnedOff);
        // testPayments is static, so it is turned off again right away to keep it out of later
        // tests.
        UnityPurchasing.testPayments = true;
        Play.Run("press buy");
        UnityPurchasing.testPayments = false;
        Assert.True(DataController.Instance.adsTurnedOff);

        Play.NewGame();
        // The free button alone sets adsTurnedOff, and the relaunch shows the flag in the saved
        // JSON.
        Play.Run("press play", "press free", "press menu", "press play");
        Assert.Contains("\"adsTurnedOff\":true", PlayerPrefs.GetString("saveData"));
    }

    [Fact]
    public void ColorButtonTogglesBetweenTranslucentRedAndBlack()
    {
        Play.NewGame();
        Image image = Play.Find<ChangeButtonColor>().buttonImage;
        // Each press switches between red and black; alpha stays at 0.4.
        Play.Run("press color");
        Assert.Equal(new Color(1, 0, 0, 0.4f), image.color);
        Play.Run("press color");
        Assert.Equal(new Color(0, 0, 0, 0.4f), image.color);
        Play.Run("press color");
        Assert.Equal(new Color(1, 0, 0, 0.4f), image.color);
    }

    [Fact]
    public void ResetLocksAllButTheFirstLevel()
    {
        Play.NewGame();
        DataController.Instance.mapCompleted[1] = true;
        DataController.Instance.tutorialShowed = true;
        // Reset clears completion and the tutorial flag in the saved file but keeps the first
        // level open.
        Play.Run("press reset");
        Play.NewGame(keepProgress: true);
        Assert.Equal(new[] { true, false }, DataController.Instance.mapCompleted.Take(2));
        Assert.False(DataController.Instance.tutorialShowed);
    }

    [Fact]
    public void CategoryGivesItsQuestionWithACorrectAnswer()
    {
        // No scene is needed here: GetQuestion(1) returns the second question, and its answer is
        // marked correct.
        CategoryData category = new CategoryData();
        category.questions = new[] { new QuestionData(), new QuestionData { topText = "2 + 2" } };
        Assert.Equal("2 + 2", category.GetQuestion(1).topText);
        Assert.True(category.GetQuestion(1).answer.isCorrect);
    }
}
