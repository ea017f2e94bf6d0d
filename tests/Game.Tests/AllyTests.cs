/*
 * Drives the game through text commands given to TestGame.Do and checks what "show" prints, the
 * values in PlayerPrefs, GameManager scores and where objects stand. Each test begins, directly or
 * through MakeYoung, with Start or TestGame.Load; Start turns its arguments into "pref" commands
 * ahead of "load Game", so saved values are in place before the scene is built. WalkTo steers the
 * Player with joystick commands, and MakeYoung builds on Start and WalkTo to bring an adult Player
 * and its saved mate to the Home and make young. PlayerPrefs is one static store in the stubs, so
 * saved counts are read from it right after the commands.
 */
using System;
using System.Globalization;
using System.Linq;
using EngineHost;
using GameCore;
using UnityEngine;
using Xunit;

public class AllyTests
{
    [Fact]
    public void RecruitedFemaleFollowsIsSavedAndCountsForTheMission()
    {
        Start("MissionsMode 1", "age 1");
        var ally = TestGame.Get<AllyAbility>("Ally(Clone)");
        // Stops 1.5 units short of the ally, close enough that the AllyButton is expected in the
        // next show.
        WalkTo(ally.transform.position, 1.5f);
        Assert.Contains("button AllyButton", TestGame.Do("show"));

        TestGame.Do("press AllyButton");
        string shown = TestGame.Do("show");
        Assert.Contains("text InfoText: 你的小组里有了新的动物！", shown);
        // Recruiting completes the current task: the mission name has moved on to the kill task
        // and 50 points are credited.
        Assert.Contains("text MissionName: Kill 1 predators", shown);
        Assert.Equal(50, GameManager.Instance.scores);
        // A recruited ally follows the Player: its path target is the Player's transform, it is
        // tagged ally, and the saved count goes from 0 to 1.
        Assert.True(ally.isAlly);
        Assert.Equal("ally", ally.animal.tag);
        Assert.Equal(TestGame.Find("Player").transform, ally.GetAbility<PathFindAbility>().target);
        Assert.Equal(1, PlayerPrefs.GetInt("alliesCount"));
        TestGame.NoExceptions();
    }

    [Fact]
    public void AnAllyIsNotOfferedAgainAndPastTheCapTheUpgradeIsAsked()
    {
        Start("alliesCount 1");
        // With one ally already saved, no AllyButton is shown at load, and the press below is
        // refused with the upgrade message, leaving the count at 1.
        Assert.DoesNotContain("AllyButton", TestGame.Do("show"));

        // Picks an active ally that is not yet recruited.
        var free = Host.AllObjects().Select(o => o.GetComponent<AllyAbility>()).First(a => a != null && !a.isAlly && a.gameObject.activeInHierarchy);
        WalkTo(free.transform.position, 1.5f);
        TestGame.Do("press AllyButton");
        Assert.Contains("text InfoText: 升级你在角色面板的团队能力，获得更多的动物！", TestGame.Do("show"));
        Assert.False(free.isAlly);
        Assert.Equal(1, PlayerPrefs.GetInt("alliesCount"));
        TestGame.NoExceptions();
    }

    [Fact]
    public void SavedAlliesAndYoungComeBackNextToThePlayerGrownAndJoined()
    {
        Start("alliesCount 3", "childsCount 1");
        var player = TestGame.Find("Player").transform;
        var allies = TestGame.Get<GetAllysAbility>("Player").allies;
        // alliesCount 3 with childsCount 1 comes back as 3 allies, 2 Ally clones and 1 Child
        // clone, so the child is counted inside alliesCount.
        Assert.Equal(3, allies.Count);
        Assert.Equal(2, allies.Count(a => a.name == "Ally(Clone)"));
        Assert.All(allies, a => Assert.True(a.isAlly && Vector3.Distance(a.transform.position, player.position) < 3.5f));

        var child = allies.Single(a => a.name == "Child(Clone)").GetAbility<ChildAbility>();
        // The child comes back already grown: inactive, at full scale and with no timer bar shown.
        Assert.False(child.active);
        Assert.Equal(Vector3.one, child.transform.localScale);
        Assert.DoesNotContain("ChildTimerBar", TestGame.Do("show"));
        TestGame.NoExceptions();
    }

    [Fact]
    public void OnlyAdultsAreOfferedYoungAndFedOnesGrowOneSurvivesPaidAndSaved()
    {
        Start("alliesCount 1", "age 1");
        WalkTo(TestGame.Find("Home").transform.position, 1);
        // Neither the age 1 run nor the run that sets only age 2 shows the ChildButton at the
        // Home; MakeYoung, which sets alliesCount 1 with age 2, expects it.
        Assert.DoesNotContain("ChildButton", TestGame.Do("show"));
        Start("age 2");
        WalkTo(TestGame.Find("Home").transform.position, 1);
        Assert.DoesNotContain("ChildButton", TestGame.Do("show"));

        var mate = MakeYoung(true);
        // The mate leaves the group: not an ally, Neutral, and alliesCount saved back from 1 to 0,
        // while one young exists and the score stands at 100.
        Assert.False(mate.isAlly);
        Assert.True(mate.iFuckedWithYou);
        Assert.Equal(Animal.Side.Neutral, mate.animal.side);
        Assert.Equal(0, PlayerPrefs.GetInt("alliesCount"));
        Assert.Equal(1, Count("Child(Clone)"));
        Assert.Equal(100, GameManager.Instance.scores);
        string shown = TestGame.Do("show");
        Assert.Contains("bar ChildTimerBar", shown);
        Assert.Contains("text MissionName: Get a child to the group", shown);

        // GrabButton is pressed with the bag still held from MakeYoung; 15.5 s later the young has
        // grown, the score goes from 100 to 150 and grownChildsCount is saved as 1.
        TestGame.Do("press GrabButton", "wait 15.5");
        Assert.Equal(1, Count("Child(Clone)"));
        Assert.False(TestGame.Get<ChildAbility>("Child(Clone)").active);
        Assert.Equal(150, GameManager.Instance.scores);
        Assert.Equal(Vector3.one, TestGame.Find("Child(Clone)").transform.localScale);
        Assert.Equal(1, PlayerPrefs.GetInt("grownChildsCount"));
        Assert.DoesNotContain("ChildTimerBar", TestGame.Do("show"));
        TestGame.NoExceptions();
    }

    [Fact]
    public void UnfedYoungStarveWithTheirMotherAfterAChildJoined()
    {
        var mate = MakeYoung(false);
        // Without food, pressing AllyButton takes the young into the group: the task becomes
        // growing it and childsCount is saved as 1.
        Assert.Contains("text MissionName: Grow a child", TestGame.Do("press AllyButton", "show"));
        Assert.Equal(1, PlayerPrefs.GetInt("childsCount"));

        // After 17 s the young have starved; the next 4 s add no points, the mother is gone and
        // childsCount is back to 0.
        TestGame.Do("wait 17");
        string shown = TestGame.Do("show");
        Assert.Contains("text InfoText: 你所有的孩子都饿死了!", shown);
        Assert.DoesNotContain("AllyButton", shown);
        int money = GameManager.Instance.scores;
        TestGame.Do("wait 4");
        Assert.Equal(money, GameManager.Instance.scores);
        Assert.True(mate == null);
        Assert.Equal(0, Count("Child(Clone)"));
        Assert.Equal(0, PlayerPrefs.GetInt("childsCount"));
        TestGame.NoExceptions();
    }

    [Fact]
    public void BotsFillTheRingAndAFarBotGivesItsPlaceToANewOne()
    {
        TestGame.Load();
        var manager = BotManager.Instance;
        Assert.Equal(3, manager.bots.Count);
        foreach (var bot in manager.bots)
        {
            // Each bot stands between 5 and 40 from the origin in the XZ plane and on a point the
            // manager has spawned.
            float d = bot.transform.position.XZ().magnitude;
            Assert.True(d > 5 && d < 40 && manager.spawnedTransforms.Contains(bot.spawnPoint));
        }
        var ally = TestGame.Find("Ally(Clone)").transform.position;
        // The ally lies within 2 of (6, 6) on both X and Z.
        Assert.True(Mathf.Abs(ally.x - 6) <= 2 && Mathf.Abs(ally.z - 6) <= 2);

        var far = manager.bots[0];
        // Placed 100 out, the bot is removed within 0.5 s and a new one takes its place, keeping 3
        // bots on 3 spawned points.
        far.transform.position = new Vector3(0, 0.5f, 100);
        TestGame.Do("wait 0.5");
        Assert.True(far == null);
        Assert.Equal(3, manager.bots.Count);
        Assert.Equal(3, manager.spawnedTransforms.Count);
        Assert.DoesNotContain(far, manager.bots);
        Assert.All(manager.bots, b => Assert.Contains(b.spawnPoint, manager.spawnedTransforms));

        // 80 out no waypoint is in range; the spawning goes on yielding, also when one cycle tries
        // every point, and on the way back the bots come again.
        var player = TestGame.Find("Player").transform;
        player.position = new Vector3(0, 0.5f, 80);
        manager.respawnSpeed = 10;
        // Runs the frames on a background thread so a spawn loop that never yields fails the 5 s
        // Join instead of hanging the run; IsBackground keeps such a stuck thread from holding the
        // process open.
        var frames = new System.Threading.Thread(() => TestGame.Do("wait 1")) { IsBackground = true };
        frames.Start();
        Assert.True(frames.Join(5000));
        Assert.Empty(manager.bots);
        // Back at the origin, one second of frames brings the count back to 3.
        player.position = new Vector3(0, 0.5f, 0);
        TestGame.Do("wait 1");
        Assert.Equal(3, manager.bots.Count);
        TestGame.NoExceptions();
    }

    [Fact]
    public void FindFemaleIsCreditedWhenItComesUpOnlyForAnAdultAllyAlreadyThere()
    {
        Start("alliesCount 1", "childsCount 1", "MissionsMode 1");
        // With childsCount 1 the one saved ally is the child, so no adult is there and the task
        // stays at Find a female.
        TestGame.Do("call Player AgeAbility SetAge 1", "wait 0.5");
        Assert.Contains("text MissionName: Find a female", TestGame.Do("show"));

        // Here the one saved ally is an adult, so reaching age 1 credits the task at once and the
        // mission moves on.
        Start("alliesCount 1", "MissionsMode 1");
        TestGame.Do("call Player AgeAbility SetAge 1", "wait 0.5");
        Assert.Contains("text MissionName: Kill 1 predators", TestGame.Do("show"));
        // Credited once, though the mission's start makes that task current again.
        Assert.Equal(50, GameManager.Instance.scores);
        TestGame.NoExceptions();
    }

    /// <summary>
    /// An adult Player with one saved ally at the Home (a food bag in its mouth when fed); young are
    /// born; with feed, the bag is still held for the next press. Returns the mate.
    /// </summary>
    static AllyAbility MakeYoung(bool feed)
    {
        Start("alliesCount 1", "age 2", "MissionsMode 1");
        if (feed)
            TestGame.Do("press GrabButton", "wait 3.2");
        var home = TestGame.Find("Home").transform.position;
        WalkTo(home, 1);
        var mate = TestGame.Get<GetAllysAbility>("Player").allies.Single();
        string shown = TestGame.Do("show");
        Assert.Contains("button ChildButton", shown);
        Assert.Contains("text MissionName: Make a child", shown);

        TestGame.Do("press ChildButton");
        // The press first brings the mate to within 0.5 of the Home in the XZ plane.
        Assert.True(Vector3.Distance(mate.transform.position.XZ(), home.XZ()) < 0.5f);
        TestGame.Do("wait 3.5");
        // 3.5 s after the press the fade image is fully opaque to 2 decimal places; 2.6 s more,
        // 6.1 s in all, lets the young be born.
        Assert.Equal(1, UIController.Instance.fadeImage.color.a, 2);
        TestGame.Do("wait 2.6");
        return mate;
    }

    static void Start(params string[] prefs)
    {
        TestGame.Load();
        // Prefs become "pref" commands run before "load Game", so Start("age 2") runs "pref age 2"
        // then "load Game".
        TestGame.Do(prefs.Select(p => "pref " + p).Concat(new[] { "load Game" }).ToArray());
    }

    static int Count(string name)
    {
        return Host.AllObjects().Count(o => o.name == name);
    }

    /// <summary>
    /// Typed joystick moves: turn to face the target (90° a second), then walk (3 a second) to
    /// stop short of it.
    /// </summary>
    static void WalkTo(Vector3 target, float stop)
    {
        var player = TestGame.Find("Player").transform;
        var to = target - player.position;
        // Atan2(x, z) gives the heading to the target in degrees, 0 along +Z, and the Player's
        // current yaw is taken from it.
        float angle = Mathf.Atan2(to.x, to.z) * Mathf.Rad2Deg - player.eulerAngles.y;
        // Wraps into [-180, 180); the raw angle lies in (-540, 180], so adding 540 keeps it
        // non-negative before C#'s sign-keeping %: 350 gives (350 + 540) % 360 - 180 = -10, and
        // -350 gives 190 % 360 - 180 = 10.
        angle = (angle % 360 + 540) % 360 - 180;
        // Turns toward the sign of the angle for |angle| / 90 s, then walks forward for (distance
        // - stop) / 3 s; a target 7.5 away in XZ with stop 1.5 walks 2 s.
        TestGame.Do("move " + Math.Sign(angle) + " 0", "wait " + Fmt(Math.Abs(angle) / 90), "move 0 1",
            "wait " + Fmt((to.XZ().magnitude - stop) / 3), "move 0 0", "wait 0.3");
    }

    static string Fmt(float v)
    {
        // Invariant culture keeps a dot as the decimal separator, so 0.5 is never written as "0,5"
        // in a wait command.
        return v.ToString(CultureInfo.InvariantCulture);
    }
}
