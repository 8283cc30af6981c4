/*
 * Drives the game through the Play helper, which starts scenes, reads tiles by board cell and
 * feeds scripted drags, taps, button presses and waits, then checks score, gold, timer, game state
 * and the board. The tests share static state through GameData and the board. So most tests begin
 * with Play.Start and then Play.Fill, Play.Settle or Play.Run3 to set up a known board before
 * acting. HasRun scans the 8 by 8 board for a line of three, and a reflected field reads and seeds
 * the game's private obstacle counter.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class GameTests
{
    /// <summary>
    /// Reaches the private instance field HinderCount of Game by reflection, so tests can set the
    /// obstacle count and check how clears change it.
    /// </summary>
    static readonly FieldInfo hinders = typeof(Game).GetField("HinderCount", BindingFlags.Instance | BindingFlags.NonPublic);

    /// <summary>
    /// Returns true when any cell starts a horizontal or vertical line of three equal ids. The x
    /// &lt; 6 and y &lt; 6 guards keep x + 2 and y + 2 within 0..7. Only the next two cells are
    /// compared, so a longer line is found from its first cell.
    /// </summary>
    static bool HasRun()
    {
        for (int x = 0; x < 8; x++)
        {
            for (int y = 0; y < 8; y++)
            {
                if ((x < 6 && Play.At(x, y).id == Play.At(x + 1, y).id && Play.At(x, y).id == Play.At(x + 2, y).id)
                    || (y < 6 && Play.At(x, y).id == Play.At(x, y + 1).id && Play.At(x, y).id == Play.At(x, y + 2).id))
                {
                    return true;
                }
            }
        }
        return false;
    }

    [Fact]
    public void MatchingDragClearsScoresAndRefills_OthersSwapBackOrAreRefused()
    {
        Play.Start();
        Play.Settle();
        // The settled board is expected to hold no ready line of three.
        Assert.False(HasRun());
        Play.Run3();
        int score = GameData.score;
        // Dragging the tile at (2,1) up to (2,0) lines it up with (0,0) and (1,0), so these three
        // form the run. The 30 points are 10 per cleared tile, the same 10 the hammer gives for
        // one tile.
        Animal[] run = { Play.At(0, 0), Play.At(1, 0), Play.At(2, 1) };
        Play.Do("drag 2 1 2 0", "wait 0.4");
        Assert.Equal((score + 30).ToString(), Play.Text("Score"));
        Assert.DoesNotContain(run[0], Play.Tiles());
        Assert.DoesNotContain(run[2], Play.Tiles());
        // After the refill, all 64 cells must hold distinct non-null tiles.
        Assert.Equal(64, Play.Tiles().Distinct().Count(a => a != null));

        Play.Fill();
        Animal left = Play.At(0, 0), right = Play.At(1, 0);
        // On a filled board a swap with no match is undone: both tiles end in their old cells and
        // left.ax is back to 0.
        Play.Do("drag 0 0 1 0", "wait 1");
        Assert.Same(left, Play.At(0, 0));
        Assert.Same(right, Play.At(1, 0));
        Assert.Equal(0, left.ax);
        // Drags to x = -1 or from x = 8 leave the 0..7 grid, and they are refused without moving
        // the tile.
        Play.Do("drag 0 0 -1 0", "drag 7 0 8 0", "wait 1");
        Assert.Same(left, Play.At(0, 0));
    }

    [Fact]
    public void RunOfFourLeavesOneSpecialTile()
    {
        Play.Run3();
        // Giving (3,0) id 6 stretches the run to four. Exactly one board tile, and it one of the
        // four, must be left with state 2, the special state used in the theory below.
        Play.At(3, 0).id = 6;
        Animal[] four = { Play.At(0, 0), Play.At(1, 0), Play.At(2, 1), Play.At(3, 0) };
        Play.Do("drag 2 1 2 0", "wait 0.4");
        Assert.Single(Play.Tiles(), a => a.state == 2);
        Assert.Single(four, a => Play.Tiles().Contains(a) && a.state == 2);
    }

    /// <summary>
    /// Each case puts a special tile of the given id at (3,3) with 100 seconds left and clears it
    /// with the hammer. It then counts how many original tiles are gone; for example, id 6 removes
    /// its 3x3 block, 9 tiles, and adds no time.
    /// </summary>
    [Theory]
    [InlineData(1, 8, 0)]   // its row
    [InlineData(2, 8, 0)]   // its column
    [InlineData(3, 1, 20)]  // 20 seconds more
    [InlineData(4, 5, 0)]   // its four neighbours
    [InlineData(5, 13, 0)]  // every id 5
    [InlineData(6, 9, 0)]   // the 3x3 block around it
    public void ClearingASpecialFiresItsEffect(int id, int cleared, int seconds)
    {
        Play.Start();
        Play.Fill();
        Play.At(3, 3).id = id;
        Play.At(3, 3).state = 2;
        Play.Screen().allTime = 100;
        Animal[] before = Play.Tiles().ToArray();
        Play.Do("press Btn_Hammer", "tap 3 3");
        Assert.Equal(cleared, before.Except(Play.Tiles()).Count());
        // allTime - 100 - seconds must lie in -0.2..0. For id 3, 119.9 left gives -0.1 and passes,
        // while 120.1 gives 0.1 and fails.
        Assert.InRange(Play.Screen().allTime - 100 - seconds, -0.2f, 0);
    }

    [Fact]
    public void ClearNextToObstaclesDowngradesOrRemovesThem()
    {
        Play.Start();
        Play.Run3();
        // With the run on row 0, these three cells touch it. A state 3 tile drops to state 1 and
        // stays, an id 8 block drops to state 7 and stays, and an id 7 tile is removed.
        Animal cage = Play.At(0, 1), block = Play.At(1, 1), broken = Play.At(3, 0);
        cage.SetState(3);
        block.id = block.state = 8;
        broken.id = broken.state = 7;
        Play.Do("drag 2 1 2 0", "wait 0.4");
        Assert.Equal(1, cage.state);
        Assert.Contains(cage, Play.Tiles());
        Assert.Equal(7, block.state);
        Assert.Contains(block, Play.Tiles());
        Assert.DoesNotContain(broken, Play.Tiles());

        // A cage in the run itself goes with it and is no longer counted; from 180 s left on no
        // obstacle is added.
        Play.Run3();
        Play.Screen().allTime = 200;
        Play.At(0, 0).SetState(3);
        hinders.SetValue(Play.TheGame(), 1);
        Play.Do("drag 2 1 2 0", "wait 0.4");
        // The counter reaches 0, so the counted cage left with the run and the 200 s left added no
        // new obstacle.
        Assert.Equal(0, hinders.GetValue(Play.TheGame()));

        // A pass that refills many cells adds at most one obstacle, and counts only what it adds.
        for (int i = 0; i < 4; i++)
        {
            Play.Fill();
            Play.Screen().allTime = 30;
            Play.At(3, 3).id = 5;
            Play.At(3, 3).state = 2;
            int count = (int)hinders.GetValue(Play.TheGame());
            Play.Do("press Btn_Hammer", "tap 3 3");
            // Ids above 6 are the obstacle ids set up above, so this counts obstacles the id 5
            // clear brought in at 30 s left.
            int added = Play.Tiles().Count(a => a.id > 6);
            Assert.InRange(added, 0, 1);
            Assert.Equal(count + added, hinders.GetValue(Play.TheGame()));
        }
    }

    [Fact]
    public void HammerCostsSixGoldAndRemovesTheTappedTile_BuyScreenWhenShort()
    {
        Play.Start();
        Play.Fill();
        Animal tile = Play.At(3, 3);
        // Six gold pays for exactly one hammer, taken on the press before any tap. A second press
        // with no gold opens Buy and sets State 2, the same value Pause sets.
        GameData.gold = 6;
        Play.Do("press Btn_Hammer");
        Assert.Equal(0, GameData.gold);
        int score = GameData.score;
        Play.Do("tap 3 3");
        Assert.DoesNotContain(tile, Play.Tiles());
        Assert.Equal(score + 10, GameData.score);
        Play.Do("wait 1", "press Btn_Hammer");
        Assert.Equal(0, GameData.gold);
        Assert.True(Play.Shown("Buy"));
        Assert.Equal(2, GameData.State);
    }

    [Fact]
    public void ForceSwapKeepsASwapWithNoMatch_SwitchingFromHammerRefunds()
    {
        Play.Start();
        Play.Fill();
        Animal left = Play.At(0, 0);
        Play.Do("press Btn_Hammer", "press Btn_Change");
        // The start gives 100 gold. Choosing the force swap while the hammer is armed refunds the
        // hammer, so only one charge remains: 100 - 6 + 6 - 6 = 94.
        Assert.Equal(94, GameData.gold);
        Play.Do("drag 0 0 1 0", "wait 1");
        Assert.Same(left, Play.At(1, 0));
        // The forced swap stays even though it makes no match. left now sits at (1,0) with ax 1,
        // and the mask image is off once the swap is used.
        Assert.Equal(1, left.ax);
        Assert.False(GameObject.Find("ChangeMask").GetComponent<UnityEngine.UI.Image>().enabled);
    }

    [Fact]
    public void RefreshCostsSixGoldAndPutsTheSameTilesOnNewCells()
    {
        // A pass that clears nothing on a board with no move reshuffles it by itself.
        Play.Start();
        Play.Do("wait 3");
        // NoMove leaves a board with no move; the next pass clears nothing and reshuffles the
        // board on its own.
        Play.NoMove();
        Animal[] before = Play.Tiles().ToArray();
        Play.Do("wait 0.6");
        Assert.Equal(94, GameData.gold);
        Assert.NotEqual(before, Play.Tiles());

        Play.Fill();
        before = Play.Tiles().ToArray();
        int gold = GameData.gold;
        Play.Do("press Btn_Refresh");
        Assert.Equal(gold - 6, GameData.gold);
        // Refresh keeps the same set of tile objects, compared by sorting both on hash code, but
        // in a different cell order.
        Assert.Equal(before.OrderBy(a => a.GetHashCode()), Play.Tiles().OrderBy(a => a.GetHashCode()));
        Assert.NotEqual(before, Play.Tiles());
    }

    [Fact]
    public void HourglassAddsSixtySecondsForSixGoldUpToTheCap()
    {
        Play.Start();
        GameScreen screen = Play.Screen();
        screen.allTime = 100;
        Play.Do("press Btn_Hourglass");
        // Each press adds 60 seconds for 6 gold, capped at 240, so 200 becomes 240, not 260. The
        // ranges allow 0.1 s of elapsed time, and with 5 gold a press changes nothing and opens
        // Buy.
        Assert.InRange(screen.allTime, 159.9f, 160);
        Assert.Equal(94, GameData.gold);
        screen.allTime = 200;
        Play.Do("press Btn_Hourglass");
        Assert.InRange(screen.allTime, 239.9f, 240);
        GameData.gold = 5;
        screen.allTime = 100;
        Play.Do("press Btn_Hourglass");
        Assert.Equal(100, screen.allTime);
        Assert.True(Play.Shown("Buy"));
    }

    [Fact]
    public void TimeOutOpensSaveMe_YesRevivesForThirtyGold_NoEndsTheGame()
    {
        Play.Start();
        GameScreen screen = Play.Screen();
        screen.allTime = 0.01f;
        // The 0.01 s left runs out within the 0.1 s wait. This opens SaveMe and sets State 2.
        Play.Do("wait 0.1");
        Assert.True(Play.Shown("SaveMe"));
        Assert.Equal(2, GameData.State);
        Play.Do("press Btn_Yes");
        // Yes costs 30 of the 100 gold and restores the full 240 seconds. The clock then runs at
        // normal speed, about 10 s per 10 s wait.
        Assert.Equal(70, GameData.gold);
        Assert.InRange(screen.allTime, 239.9f, 240);
        Assert.False(Play.Shown("SaveMe"));
        Assert.Equal(1, GameData.State);
        Play.Settle();
        float left = screen.allTime;
        Play.Do("wait 10");
        Assert.InRange(left - screen.allTime, 9.9f, 10.1f);

        GameData.maxScore = 500;
        GameData.score = 120;
        screen.allTime = 0.01f;
        StringWriter log = new StringWriter();
        TextWriter stderr = Console.Error;
        // Console.Error is redirected to capture the message written when No ends the game. It is
        // restored before the asserts, so a failing assert still leaves stderr in place.
        Console.SetError(log);
        Play.Do("wait 0.1", "press Btn_No");
        Console.SetError(stderr);
        Assert.True(Play.Shown("Over"));
        Assert.Equal("120", Play.Text("OverScore"));
        Assert.Equal("500", Play.Text("OverMaxScore"));
        // The Over screen shows the score and best score, and State 3 marks the game as over.
        Assert.Equal(3, GameData.State);
        Assert.Contains("GameCenter上传失败", log.ToString());
    }

    [Fact]
    public void ClosingTheBuyScreenResumesUnlessTheGameIsOver()
    {
        Play.Start();
        GameData.gold = 0;
        Play.Do("press Btn_Hammer", "press Btn_BuyClose");
        Assert.False(Play.Shown("Buy"));
        Assert.Equal(1, GameData.State);
        Play.Screen().allTime = 0.01f;
        Play.Do("wait 0.1", "press Btn_No", "press Btn_Hammer", "press Btn_BuyClose");
        Assert.False(Play.Shown("Buy"));
        // Closing Buy while playing returns to State 1, but after the game has ended it stays at
        // 3.
        Assert.Equal(3, GameData.State);
    }

    [Fact]
    public void StoreCreditsPaidOrdersOnly()
    {
        Play.Start();
        ADAndIAP store = GameObject.Find("ADAndIAP").GetComponent<ADAndIAP>();
        GameData.gold = 0;
        Play.Do("press Btn_Hammer", "press Btn_Buy099", "press Btn_Buy999");
        // Pressing the buy buttons adds no gold by itself; only BuyOK credits gold, and the three
        // product ids together give 1790, shown as X1790.
        Assert.Equal(0, GameData.gold);
        store.BuyOK("animalsquare099");
        store.BuyOK("animalsquare499");
        store.BuyOK("animalsquare999");
        Assert.Equal(1790, GameData.gold);
        Assert.Equal("X1790", Play.Text("Gold"));
        store.SetOrder("order", "article");
        store.BuyOK("fall");
        // A BuyOK for an id outside the three products resets the stored order to two single
        // spaces.
        Assert.Equal(new[] { " ", " " }, store.GetOrder());
    }

    [Fact]
    public void PauseResumeRestartAndHome()
    {
        Play.Start();
        Play.Do("press Btn_Pause");
        float left = Play.Screen().allTime;
        Play.Do("wait 2");
        // Pause sets timeScale to 0 and State 2, so the clock stays frozen through the wait.
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(2, GameData.State);
        Assert.Equal(left, Play.Screen().allTime);
        Play.Do("press Btn_Resume", "wait 1");
        Assert.Equal(1, GameData.State);
        Assert.True(Play.Screen().allTime < left);

        Animal tile = Play.At(0, 0);
        Play.Do("press Btn_Pause", "press Btn_PauseRestart", "wait 0.1");
        Assert.Equal("Game", Application.loadedLevelName);
        // Restart reloads the Game scene with new tile objects and timeScale back at 1.
        Assert.NotSame(tile, Play.At(0, 0));
        Assert.Equal(1, Time.timeScale);

        Play.Do("press Btn_Pause", "press Btn_PauseHome");
        Assert.Equal("BeginScene", Application.loadedLevelName);
        Play.Do("wait 5");
        // Home loads BeginScene, which moves on to Game within 5 s with the clock already running.
        Assert.Equal("Game", Application.loadedLevelName);
        Assert.True(Play.Screen().allTime < 240);
    }

    [Fact]
    public void GoldAndBestScoreSurviveASceneLoadAndANewRead()
    {
        string prefs = Play.Start();
        Play.Run3();
        // The forced swap spends 6 gold, leaving 94, and its clear sets a best score of at least
        // 30.
        Play.Do("press Btn_Hammer", "press Btn_Change", "drag 2 1 2 0", "wait 3");
        int best = GameData.maxScore;
        Assert.True(best >= 30);
        GameData.gold = GameData.maxScore = 0;
        // The statics are zeroed and PlayerPrefs is pointed at the path Start returned, so after
        // the restart both values must come back from the saved prefs.
        PlayerPrefs.path = prefs;
        Play.Do("press Btn_Pause", "press Btn_PauseRestart", "wait 0.1");
        Assert.Equal(94, GameData.gold);
        Assert.Equal(best, GameData.maxScore);
        Assert.Equal("X94", Play.Text("Gold"));
    }

    [Fact]
    public void TutorialEndsInTheGameAfterItsFiveSteps()
    {
        // Start(false) opens the tutorial scene Learn, where the first hammer press costs no gold.
        string prefs = Play.Start(false);
        Assert.Equal("Learn", Application.loadedLevelName);
        Play.Do("wait 3", "press Btn_Hammer");
        Assert.Equal(100, GameData.gold);
        // The scripted steps must run in this order, each followed by a wait long enough for its
        // animation.
        Play.Do("drag 5 4 5 3", "wait 3", "press Btn_Hammer", "tap 4 3", "wait 3",
            "press Btn_Change", "drag 4 3 4 4", "wait 3", "drag 5 3 6 3", "wait 3",
            "press Btn_Refresh", "wait 3", "drag 4 3 3 3", "wait 3", "drag 2 4 2 3", "wait 3",
            "drag 4 3 5 3", "wait 3", "press Btn_Hourglass", "wait 3");
        Assert.Equal("Game", Application.loadedLevelName);
        Assert.Equal(70, GameData.gold);
        PlayerPrefs.path = prefs;
        // The tutorial ends in Game with 70 gold and stores 99 under IsFrist in the saved prefs.
        Assert.Equal(99, PlayerPrefs.GetInt("IsFrist"));
    }

    [Fact]
    public void ClearingTheScenesAnimalPlaysItAndDoublesTheScore()
    {
        Play.Start();
        Play.Run3();
        SpriteRenderer scene = GameObject.Find("SceneAnimal").GetComponent<SpriteRenderer>();
        Sprite first = scene.sprite;
        GameData.AnimalIndex = 6;
        int score = GameData.score;
        Play.Do("drag 2 1 2 0", "wait 0.4");
        // With AnimalIndex 6 the same run is worth 60 instead of 30, and the scene's sprite
        // changes.
        Assert.Equal(score + 60, GameData.score);
        Assert.NotSame(first, scene.sprite);
    }

    [Fact]
    public void CameraFitsAScreenOtherThanNineBySixteen()
    {
        UnityEngine.Screen.height = 2340;
        try
        {
            Play.Start();
            // The expected size is 3.195 scaled by 2340 / 1080, about 6.9225, checked to 4
            // decimals. The finally block restores a height of 1920 for later tests.
            Assert.Equal(3.195f * 2340 / 1080, Camera.allCameras[0].orthographicSize, 4);
        }
        finally
        {
            UnityEngine.Screen.height = 1920;
        }
    }

    [Fact]
    public void HandHintCloudAndObstacleOverlays()
    {
        Play.Start(false);
        // The hand hint shows when the tutorial starts and is hidden after 2.5 s.
        Assert.True(Play.Shown("Hand"));
        Play.Do("wait 2.5");
        Assert.False(Play.Shown("Hand"));

        Transform cloud = GameObject.Find("Cloud").transform;
        cloud.position = new Vector3(-4.99f, 4.5f, 6);
        Play.Do("wait 0.1");
        // The cloud placed just inside x = -5 must wrap to the right side, past 4.8, within 0.1 s.
        Assert.True(cloud.position.x > 4.8f);

        Animal tile = Play.At(3, 3);
        tile.SetState(3);
        Play.Do("wait 0.6");
        // State 3 parents the LL overlay to the tile. Moving to state 4 hides LL and parents BK
        // instead, and state 1 hides both.
        Assert.Same(tile.transform, GameObject.Find("LL").transform.parent);
        tile.SetState(1);
        tile.SetState(4);
        Assert.False(Play.Shown("LL"));
        Assert.Same(tile.transform, GameObject.Find("BK").transform.parent);
        tile.SetState(1);
        Assert.False(Play.Shown("BK"));
    }

    [Fact]
    public void StatsLineHoldsTheCountersAndZeroesThem()
    {
        Play.Start();
        // This first call zeroes counters left from earlier play, so the later line reports only
        // this test's presses.
        GameData.GetData();
        Play.Settle();
        Play.Do("press Btn_Hammer", "press Btn_Refresh");
        string line = GameData.GetData();
        Assert.Contains("DJ锤子:1,", line);
        Assert.Contains("DJ刷新:1,", line);
        Assert.Equal(0, GameData.DJCZ + GameData.DJSX);
        // Reading the line resets DJCZ and DJSX, so the next line reports 0.
        Assert.Contains("DJ锤子:0,", GameData.GetData());
    }
}
