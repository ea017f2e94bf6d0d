/*
 * Drives the game through console commands and button presses to check screen flow. It covers the
 * panels and cameras shown for pause, shop and map, the tutorial, the win screen's stars, restart
 * and level changes, and money. It also covers the fading info text, the cheat tap sequence,
 * screen helpers and the door. Shown turns a list of object names into the active ones followed by
 * Time.timeScale, so one string checks both what is visible and whether time is stopped. Taps
 * builds a run of taps alternating between a left and a right screen point.
 */
using System.Linq;
using AnalyticsPack;
using EngineHost;
using GameCore;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class FlowTests
{
    /// <summary>
    /// Prefix for calling a GameManager method by console; the method name and its arguments are
    /// appended.
    /// </summary>
    const string Gm = "call GameManager GameManager ";

    [Fact]
    public void PanelsStopTimeShowAloneAndFreezeTheFrame()
    {
        TestGame.Load();
        var gm = GameManager.Instance;
        TestGame.Do("press PauseButton");
        Assert.Equal("PausePanel MainCamera 0", Shown());
        TestGame.Do("press ResumeButton", "press ShopButton");
        Assert.Equal("ShopPanel OtherCamera BackgroundImage 0", Shown());
        // The shop shows a still: the background image displays the main screen's render texture
        // while time stays at 0.
        Assert.Same(gm.mainScreenRenderTexture, gm.backgroundCamImage.texture);
        // Kept to check that opening the map destroys this frame and makes a new one; a destroyed
        // Unity object compares equal to null.
        var frame = gm.tempTexture2D;
        TestGame.Do("press ShopCloseButton", "press MapButton");
        Assert.Equal("MapPanel MapCamera OtherCamera BackgroundImage 0", Shown());
        // Each frozen frame replaces the one before.
        Assert.True(frame == null && gm.tempTexture2D != null);
        TestGame.Do("press MapCloseButton");
        Assert.Equal("GamePanel MainCamera 1", Shown());
        // One entry per press with the window it came from; both closes log TapResume, and the map
        // presses add none.
        Assert.Equal(new[] { "TapPause GameWindow", "TapResume PauseWindow", "TapShop GameWindow", "TapResume ShopWindow" },
            MonoSingleton<Analytics>.Instance.log);
        TestGame.NoExceptions();
    }

    [Fact]
    public void TutorialShowsOnceAndItsButtonStartsTheGame()
    {
        TestGame.Load(tutorialShown: false);
        // Showing the tutorial stops time and stores tutorialShown = 1 at once, so the later
        // reload goes straight to the Game state.
        Assert.Contains("state Tutorial, money 0, timeScale 0", TestGame.Do("show"));
        Assert.Equal(1, PlayerPrefs.GetInt("tutorialShown"));
        Assert.Contains("state Game, money 0, timeScale 1", TestGame.Do("press TutorialOkButton", "show"));
        Assert.Contains("CompleteTutorial 1", MonoSingleton<Analytics>.Instance.log);
        Assert.Contains("state Game, money 0, timeScale 1", TestGame.Do("load Game", "show"));
        TestGame.NoExceptions();
    }

    [Fact]
    public void WinShowsStarsByScoreAndKeepsTheLevelsBest()
    {
        TestGame.Load();
        // At age 1 the level's best stars are kept under levelStars1.
        TestGame.Do("pref age 1", "load Game", "wait 0.1");
        // The order matters because the best only rises: 250 gives 2, 0 keeps 2, 300 raises it to
        // 3, and 299 keeps 3. The stars shown follow the current score each time.
        foreach (var (score, shown, best) in new[] { (250, "Star0 Star1 NoStar2", 2), (0, "Star0 NoStar1 NoStar2", 2), (300, "Star0 Star1 Star2", 3), (299, "Star0 Star1 NoStar2", 3) })
        {
            GameManager.Instance.ScoresOnCurrentLevel = score;
            Assert.Contains("state Win", TestGame.Do(Gm + "Win", "show"));
            // NoStar objects are the empty counterparts of the stars; the trailing 0 is timeScale.
            Assert.Equal(shown + " 0", Shown("Star0 Star1 Star2 NoStar0 NoStar1 NoStar2"));
            Assert.Equal(best, PlayerPrefs.GetInt("levelStars1"));
        }
        TestGame.NoExceptions();
    }

    [Fact]
    public void RestartNextLevelAndMainMenu()
    {
        TestGame.Load();
        // Saved progress and young counts give the restart something to clear.
        TestGame.Do("pref MissionsMode 1", "load Game", "pref Mission_Mission0_progress 1", "pref childsCount 2", "pref alliesCount 3");
        var before = GameManager.Instance;
        TestGame.Do("press PauseButton", "press RestartButton");
        // A new GameManager instance shows the Game scene was reloaded.
        Assert.NotSame(before, GameManager.Instance);
        Assert.Equal(0, PlayerPrefs.GetInt("Mission_Mission0_progress") + PlayerPrefs.GetInt("childsCount") + PlayerPrefs.GetInt("alliesCount"));
        GameManager.Instance.ButtonNextLevel();
        // Host.Step lets the scene change requested by ButtonNextLevel take place before the level
        // is read.
        Host.Step();
        Assert.Equal(1, MissionManager.Instance.currentLevel);
        // The next level follows the age: 1 after the first call, 2 once age is set to 2.
        TestGame.Do("pref age 2", "load Game", "wait 0.1");
        GameManager.Instance.ButtonNextLevel();
        Host.Step();
        Assert.Equal(2, MissionManager.Instance.currentLevel);
        TestGame.Do(Gm + "Win", "press WinMenuButton");
        Assert.Contains("scene Menu, state Game", TestGame.Do("show"));
        Assert.False(TestGame.Find("LoadingPanel").activeSelf);
        TestGame.NoExceptions();
    }

    [Fact]
    public void MoneyIsShownSavedSpentAndRewarded()
    {
        TestGame.Load();
        // 150 covers one purchase of 100. The second fails with 50 left and opens NoMoneyPanel,
        // and the remaining 50 then buys exactly down to 0.
        Assert.Contains("= True", TestGame.Do(Gm + "AddMoney 150", Gm + "Buy 100"));
        Assert.Contains("= False", TestGame.Do(Gm + "Buy 100"));
        Assert.True(TestGame.Find("NoMoneyPanel").activeSelf);
        Assert.Contains("= True", TestGame.Do("press NoMoneyCloseButton", Gm + "Buy 50"));
        Assert.Equal("0", TestGame.Get<Text>("MoneyText").text);

        // With the scene's default rewards this is 100 + 25 + 0 for the unknown NONE key, and the
        // 125 survives the reload.
        TestGame.Do(Gm + "Reward", Gm + "AddMoney HUNT", Gm + "AddMoney NONE", "load Game");
        Assert.Equal("125", TestGame.Get<Text>("MoneyText").text);
        Assert.Equal(125, GameManager.Instance.scores);
        TestGame.NoExceptions();
    }

    [Fact]
    public void InfoTextFadesAndANewerOneReplacesIt()
    {
        TestGame.Load();
        var info = TestGame.Get<Text>("InfoText");
        // The second text is fully opaque 1.5 s after it replaced the first, so a newer text
        // restarts the fade; 3 s later it has faded out.
        TestGame.Do(Gm + "ShowInfo first", "wait 2", Gm + "ShowInfo second", "wait 1.5");
        Assert.Equal("second", info.text);
        Assert.Equal(1f, info.color.a);
        TestGame.Do("wait 3");
        Assert.Equal(0f, info.color.a);
        // The extra argument shortens the time: opaque at 0.9 s and gone by 1.1 s.
        TestGame.Do(Gm + "ShowInfo third 1", "wait 0.9");
        Assert.Equal(1f, info.color.a);
        TestGame.Do("wait 0.2");
        Assert.Equal(0f, info.color.a);
        TestGame.NoExceptions();
    }

    [Fact]
    public void TenAlternatingQuickTapsShowTheCheats()
    {
        TestGame.Load();
        var cheats = TestGame.Find("CheatsContainer");
        // Without the cheats build flag ten taps do nothing.
        TestGame.Do(Taps(10));
        Assert.False(cheats.activeSelf);
        BuildFlags.cheats = true;
        try
        {
            // A middle tap breaks the first run and a 3.1 s pause splits the second. The ten
            // alternating taps after the pause are still not enough; only the eleventh opens the
            // container.
            TestGame.Do(Taps(9).Concat(new[] { "tap 640 50" }).Concat(Taps(9)).Concat(new[] { "wait 3.1", "tap 1200 50" }).Concat(Taps(9)).ToArray());
            Assert.False(cheats.activeSelf);
            TestGame.Do("tap 1200 50");
            Assert.True(cheats.activeSelf);

            TestGame.Do("load Game");
            // With the container cleared, ten taps instead leave the scores at 10000.
            TestGame.Get<CheatsFullVersion>("Cheats").CheatsContainer = null;
            TestGame.Do(Taps(10));
            Assert.Equal(10000, GameManager.Instance.scores);
        }
        finally
        {
            // The flag is static, so it is reset in finally to keep it from leaking into other
            // tests.
            BuildFlags.cheats = false;
        }
        TestGame.NoExceptions();
    }

    [Fact]
    public void ScreenHelpersDoTheirPart()
    {
        TestGame.Load();
        const string trees = "Tree0 Tree1 Tree2 Tree3";
        Assert.Equal(trees + " 1", Shown(trees));
        // Less memory hides more trees: all four at the default, Tree1 and Tree3 at 2048, Tree1
        // and Tree2 at 512. Each setting applies on the scene reload.
        Host.SetMemory(2048);
        TestGame.Do("load Game");
        Assert.Equal("Tree1 Tree3 1", Shown(trees));
        Host.SetMemory(512);
        TestGame.Do("load Game");
        Assert.Equal("Tree1 Tree2 1", Shown(trees));
        Assert.True(TestGame.Find("AdBanner").activeSelf);

        TestGame.Do("press PauseButton");
        TestGame.Find("LoadingPanel").SetActive(true);
        var loading = TestGame.Get<Text>("LoadingText");
        // Although pause holds timeScale at 0, the loading text still changes: one dot after 2 s,
        // and none again after 8 s.
        TestGame.Do("wait 2");
        Assert.Equal("Loading.", loading.text);
        TestGame.Do("wait 6");
        Assert.Equal("Loading", loading.text);

        TestGame.Do(Gm + "SoundPlay SoundEffects");
        Assert.True(TestGame.Get<AudioSource>("SoundEffects").isPlaying);
        TestGame.NoExceptions();
    }

    [Fact]
    public void PlayersReachOpensTheDoorForAWhile()
    {
        TestGame.Load();
        var door = TestGame.Find("Door").transform;
        // The player walks right, then up, then stops. The door opens to about 90 degrees, stays
        // open at least 0.6 s more, and is back near 0 within another 1.5 s.
        TestGame.Do("move 1 0", "wait 1.3", "move 0 1", "wait 1.6", "move 0 0", "wait 1.1");
        Assert.InRange(door.eulerAngles.z, 85f, 95f);
        TestGame.Do("wait 0.6");
        Assert.InRange(door.eulerAngles.z, 85f, 95f);
        TestGame.Do("wait 1.5");
        // Euler angles wrap into 0 to 360, so a closed door reads just above 0 or just below 360.
        Assert.True(door.eulerAngles.z < 5 || door.eulerAngles.z > 355);
        TestGame.NoExceptions();
    }

    [Fact]
    public void DoorSwingsAwayFromTheFacingAndIgnoresOtherLayers()
    {
        TestGame.Load();
        var door = TestGame.Find("Door").transform;
        // A bot standing at the door leaves it shut, as the door ignores that bot's layer.
        UnityEngine.Object.FindObjectOfType<Bot>().transform.position = door.position;
        TestGame.Do("wait 0.5");
        Assert.Equal(0f, door.eulerAngles.z);

        var player = TestGame.Find("Player").transform;
        // Standing here and facing 270 degrees, the player swings the door the other way, to about
        // 270.
        player.position = new Vector3(8, 0.5f, -3);
        player.eulerAngles = new Vector3(0, 270, 0);
        TestGame.Do("wait 1.1");
        Assert.InRange(door.eulerAngles.z, 265f, 275f);
        TestGame.NoExceptions();
    }

    static string Shown(string names = "GamePanel PausePanel ShopPanel MapPanel MapCamera MainCamera OtherCamera BackgroundImage")
    {
        return string.Join(" ", names.Split(' ').Where(n => TestGame.Find(n).activeSelf)) + " " + Time.timeScale;
    }

    static string[] Taps(int count)
    {
        // Even indices tap the left point and odd ones the right, so every run starts on the left.
        return Enumerable.Range(0, count).Select(i => i % 2 == 0 ? "tap 100 50" : "tap 1200 50").ToArray();
    }
}
