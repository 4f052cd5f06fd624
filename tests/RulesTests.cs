/*
 * Tests of the game's rules: which operations a level may draw, saving and loading progress, when
 * the ad panel shows, parsing the typed answer, and what a circle at the snake head costs. Most of
 * them go through DataController after a Play.NewGame launch.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

public class RulesTests
{
    [Fact]
    public void GenerateNextKeepsTotalsWholeAndNeverNegativeWithoutAllowNegatives()
    {
        Play.NewGame();
        SnakeData level = DataController.Instance.GetSnakeData(3);
        level.allowNegatives = false;
        // For each total from 0 to 59, 40 draws check that the result is never negative, that ÷
        // divides exactly, and that totals 0 and 1 get no × or ÷.
        for (int current = 0; current < 60; current++)
        {
            for (int draw = 0; draw < 40; draw++)
            {
                Operation operation = level.GenerateNext(current);
                Assert.True(operation.Apply(current) >= 0, current + " " + operation.Operator + " " + operation.Number);
                if (operation.Operator == '÷')
                    Assert.Equal(0, current % operation.Number);
                if (current <= 1)
                    Assert.DoesNotContain(operation.Operator, "×÷");
            }
        }
        // The member collection initializers call Add on the existing collections, adding 2 and 2
        // rather than replacing them.
        SnakeData timesAndDivide = new SnakeData { allowedOperators = "×÷".ToCharArray(), minRandomValue = { 2, 2 }, maxRandomValue = { 4, 4 } };
        // With only × and ÷ allowed, a total of 0 must draw ×, and from a total of 1 the result
        // lies between 1 and 3.
        Assert.Equal('×', timesAndDivide.GenerateNext(0).Operator);
        Assert.InRange(timesAndDivide.GenerateNext(1).Apply(1), 1, 3);
    }

    [Fact]
    public void ProgressIsSavedAndLoadedInTheNextRun()
    {
        Play.NewGame();
        DataController.Instance.mapCompleted[2] = true;
        DataController.Instance.tutorialShowed = true;
        DataController.Instance.SaveData();

        // The relaunch keeps the file, so the flags set before SaveData come back.
        Play.NewGame(keepProgress: true);
        Assert.Equal(new[] { true, false, true }, DataController.Instance.mapCompleted.Take(3));
        Assert.True(DataController.Instance.tutorialShowed);
    }

    [Fact]
    public void AdPanelShowsWhenItsTimeHasComeButNeverOnceAdsAreRemoved()
    {
        // A showAdAfterHours of -1 makes the ad panel due at once; the loop checks that
        // adsTurnedOff alone decides whether it shows.
        SaveData saved = new SaveData { showAdAfterHours = -1 };
        saved.mapCompleted[0] = true;
        foreach (bool adsTurnedOff in new[] { false, true })
        {
            // NewGame first sets the path and deletes the file, the save string is written next,
            // and the second launch loads it.
            Play.NewGame();
            saved.adsTurnedOff = adsTurnedOff;
            PlayerPrefs.SetString("saveData", JsonUtility.ToJson(saved));
            Play.NewGame(keepProgress: true);
            Assert.Equal(!adsTurnedOff, DataController.Instance.CanShowAdPanel());
            Play.Run("press play");
            Assert.Equal(!adsTurnedOff, Play.Named("ad panel") != null);
        }
        Play.Run("press close");
        Assert.Null(Play.Named("ad panel"));
    }

    [Fact]
    public void AnEmptyOrUnfinishedAnswerMatchesNothing()
    {
        Play.NewGame();
        Play.Run("press play", "tap 0");
        ResultObject answer = Play.Find<ResultObject>();
        // An empty field or a lone "-" yields null. "-12" parses to -12 and leaves the total at 5.
        Assert.Null(answer.GetResult());
        Play.Run("press -");
        Assert.Null(answer.GetResult());
        Play.Run("press 1", "press 2");
        Assert.Equal(-12, answer.GetResult());
        Assert.Equal("5", Play.Find<TotalFieldObject>().valueText.text);
    }

    [Fact]
    public void ACircleAtTheSnakeHeadCostsExactlyOneLife()
    {
        Play.NewGame();
        Play.Run("press play", "tap 0");
        CircleObject lowest = Object.FindObjectsOfType<CircleObject>().OrderBy(c => c.transform.position.y).First();
        // The lowest circle is put just above the head at y = 0.001. Two frames later exactly one
        // life is gone, the circle is back above y = 0, and the level is not lost.
        lowest.transform.position = new Vector3(0, 0.001f);
        Play.Run("wait 0", "wait 0");
        Assert.Equal(2, SnakeMathController.Instance.lifeLeft);
        Assert.Equal(2, Object.FindObjectsOfType<UnityEngine.UI.Image>().Count(i => i.gameObject.name == "heart"));
        Assert.True(lowest.transform.position.y > 0);
        Assert.Null(Play.Named("lost panel"));
    }
}
