/*
 * Checks two areas through the test game host. The first is balance values read from CSV sheets in
 * a folder named by the CLOUD_FOLDER environment variable. The second is AnimationsHelper driving
 * legacy Animation clips or an Animator. Cloud tests build the folder with Cloud and run inside
 * WithSetting, which restores the variable and removes the folder even when an assertion throws.
 * They then load the game and compare food, money and reward values, and Rewards flattens the
 * reward list into one string for that comparison. Animation tests send triggers and bools by
 * console command and check which clip plays and which action is current.
 */
using System;
using System.IO;
using GameCore;
using UnityEngine;
using Xunit;

public class CloudAnimationTests
{
    [Fact]
    public void CloudBalanceSetsFoodMoneyAndRewards()
    {
        WithSetting(() =>
        {
            // The shop sheet sets the standard reward and the paid-version start money. The
            // rewards sheet overrides HUNT and adds EGG, while CHILD keeps its scene value of 50.
            Cloud("name,health,satiety,isSpecial\nApple,7,33,true\nPear,1,1,false",
                "name,value\nREWARD,120\nAMAZON,777", "name,value\nHUNT,40\nEGG,5");
            TestGame.Load();
            var apple = TestGame.Get<Food>("Apple");
            Assert.Equal(new[] { 7f, 33f }, new[] { apple.healthRestore, apple.satietyRestore });
            Assert.True(apple.isSpecial);
            // Meat has no row in the sheet, so it keeps its scene value of 20.
            Assert.Equal(20, TestGame.Get<Food>("Meat").healthRestore);
            Assert.Equal(120, GameManager.Instance.standartReward);
            Assert.Equal(777, GameManager.Instance.paidVersionStartMoney);
            Assert.Equal("HUNT 40, CHILD 50, EGG 5", Rewards());

            // AMAZON only the first time; the reward sheet goes on updating.
            File.WriteAllText(Path.Combine(Folder, "balance", "Rewards.csv"), "name,value\nCHILD,70");
            // After the reload, the shop value 120 still holds but the start money is back at
            // 10000. The rewards keep HUNT 40 and EGG 5 from the first load, although the new
            // sheet lists only CHILD.
            TestGame.Do("load Game");
            Assert.Equal(120, GameManager.Instance.standartReward);
            Assert.Equal(10000, GameManager.Instance.paidVersionStartMoney);
            Assert.Equal("HUNT 40, CHILD 70, EGG 5", Rewards());
            TestGame.NoExceptions();
        });
    }

    [Fact]
    public void NoSettingOrNoSheetLoadsNothing()
    {
        WithSetting(() =>
        {
            // With the variable cleared no sheet is read, so every value below is the scene
            // default.
            Environment.SetEnvironmentVariable("CLOUD_FOLDER", null);
            TestGame.Load();
            Assert.Equal(5, TestGame.Get<Food>("Apple").healthRestore);
            Assert.Equal(100, GameManager.Instance.standartReward);
            Assert.Equal(10000, GameManager.Instance.paidVersionStartMoney);
            Assert.Equal("HUNT 25, CHILD 50", Rewards());

            // Only the food sheet; rewards not wanted from the cloud.
            Cloud("name,health,satiety,isSpecial\nMeat,9,9,false", null, "name,value\nHUNT,1");
            // This is set after Cloud and before the direct LoadData, so the reload reads the food
            // sheet but leaves the rewards list at HUNT 25 and CHILD 50. No shop sheet was
            // written, so the standard reward stays 100.
            GameRewardsController.Instance.loadFromCloud = false;
            CloudHelper.Instance.LoadData();
            Assert.Equal(9, TestGame.Get<Food>("Meat").healthRestore);
            Assert.Equal(100, GameManager.Instance.standartReward);
            Assert.Equal("HUNT 25, CHILD 50", Rewards());
            TestGame.NoExceptions();
        });
    }

    [Fact]
    public void LegacyActionSendsItsEventAndQueuesBehindAMustEnd()
    {
        // The tutorial is left on so the click wired below can be seen moving the state from
        // Tutorial to Game.
        TestGame.Load(tutorialShown: false);
        var model = TestGame.Find("AnimatedProp").GetComponentInChildren<Animation>().gameObject;
        var animation = model.GetComponent<Animation>();
        var helper = TestGame.Get<AnimationsHelper>("AnimatedProp");
        // The Wave event has no target: it reaches the model's click, here wired to leave the tutorial.
        var click = model.GetComponent<ClickBehaviour>();
        click.clickObject = GameManager.Instance.gameObject;
        click.clickFunction = "ExitTutorial";
        Assert.Equal(GameManager.GameState.Tutorial, GameManager.Instance.state);

        TestGame.Do("call AnimatedProp AnimationsHelper SetTrigger Wave");
        Assert.Equal(GameManager.GameState.Game, GameManager.Instance.state);
        Assert.Equal("Wave", helper.currentAction.name);
        Assert.True(animation.IsPlaying("wave"));

        // Wave must end: Idle waits behind it, then the current action follows the clip playing,
        // whatever the default clip.
        animation.clip = animation["wave"].clip;
        // Idle set while Wave is current does not switch at once: the action stays Wave until its
        // clip ends, which one second of game time covers.
        TestGame.Do("call AnimatedProp AnimationsHelper SetBool Idle true");
        Assert.Equal("Wave", helper.currentAction.name);
        TestGame.Do("wait 1");
        Assert.True(animation.IsPlaying("idle"));
        Assert.Equal("Idle", helper.currentAction.name);
        TestGame.NoExceptions();
    }

    [Fact]
    public void InterruptPlaysAtItsSpeedAndAnAnimatorTakesTheCalls()
    {
        TestGame.Load();
        var animation = TestGame.Find("AnimatedProp").GetComponentInChildren<Animation>();
        var helper = TestGame.Get<AnimationsHelper>("AnimatedProp");
        // The assertions treat action 1 as Wave. Without mustEnd, Idle takes over at once, and at
        // speed 2 the clip is still playing after 0.4 s but has stopped by 0.6 s.
        helper.actions[1].mustEnd = false;
        helper.actions[1].speed = 2;

        TestGame.Do("call AnimatedProp AnimationsHelper SetTrigger Wave", "call AnimatedProp AnimationsHelper SetTrigger Idle");
        Assert.True(animation.IsPlaying("idle"));
        TestGame.Do("call AnimatedProp AnimationsHelper SetTrigger Wave", "wait 0.4");
        Assert.True(animation.IsPlaying("wave"));
        TestGame.Do("wait 0.2");
        Assert.False(animation.IsPlaying("wave"));

        // On the Player, which has an Animator, the helper passes SetTrigger and SetBool through
        // to the Animator, so both parameters read back true.
        var withAnimator = TestGame.Find("Player").AddComponent<AnimationsHelper>();
        withAnimator.SetTrigger("jump");
        withAnimator.SetBool("run", true);
        var animator = TestGame.Find("Player").GetComponentInChildren<Animator>();
        Assert.True(animator.GetBool("jump") && animator.GetBool("run"));
        TestGame.NoExceptions();
    }

    static string Rewards()
    {
        return string.Join(", ", GameRewardsController.Instance.rewards.ConvertAll(r => r.name + " " + r.value));
    }

    /// <summary>
    /// A fixed folder under the temp path; WithSetting deletes it after each test, so one test's
    /// sheets are gone before the next runs.
    /// </summary>
    static readonly string Folder = Path.Combine(Path.GetTempPath(), "tmove-cloud");

    /// <summary>Runs the check, then gives the setting back its value and removes the cloud folder.</summary>
    static void WithSetting(Action check)
    {
        string before = Environment.GetEnvironmentVariable("CLOUD_FOLDER");
        try
        {
            check();
        }
        finally
        {
            Environment.SetEnvironmentVariable("CLOUD_FOLDER", before);
            // Checked first because Directory.Delete throws on a missing folder, as in tests that
            // never call Cloud.
            if (Directory.Exists(Folder))
                Directory.Delete(Folder, true);
        }
    }

    /// <summary>A cloud folder with the given sheets (null: none), named by the setting.</summary>
    static void Cloud(string food, string shop, string rewards)
    {
        Directory.CreateDirectory(Path.Combine(Folder, "balance"));
        // config.json names the balance subfolder, which is why the sheets are written under
        // balance.
        File.WriteAllText(Path.Combine(Folder, "config.json"), "{\"CloudBalanceId\": \"balance\"}");
        // Flat name/content pairs read two at a time: index i is the file name and i + 1 is its
        // CSV text.
        string[] sheets = { "Food", food, "ShopParameters", shop, "Rewards", rewards };
        for (int i = 0; i < sheets.Length; i += 2)
            if (sheets[i + 1] != null)
                File.WriteAllText(Path.Combine(Folder, "balance", sheets[i] + ".csv"), sheets[i + 1]);
        // Set last, after every file is in place.
        Environment.SetEnvironmentVariable("CLOUD_FOLDER", Folder);
    }
}
