/*
 * Exercises the player's abilities in the Game scene: jump, howl, regeneration, hunting, attack,
 * poison, charge, grab, ageing, and death with its continue option. Tests press UI buttons and
 * issue calls through typed commands, then read Health, Endurance, money, particle systems and the
 * printed state of buttons and bars. Small helpers look components up by object name, and AtWolf
 * places a spawned bot beside the player so attacks can reach it. Timings in the waits are chosen
 * just around each cooldown or effect duration, so shifting those durations changes which side of
 * the limit a test lands on.
 */
using EngineHost;
using GameCore;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlayerActionTests
{
    // A typed walk to the Rabbit spawned at (12, 0, 12).
    static readonly string[] ToRabbit = { "move 1 0", "wait 0.5", "move 0 1", "wait 5.1", "move 0 0", "wait 1.1" };

    /// <summary>
    /// Find returns the first object with the name, so each helper reads the first matching object
    /// only.
    /// </summary>
    static Health Hp(string name) { return TestGame.Get<Health>(name); }
    static Endurance Stamina { get { return TestGame.Get<Endurance>("Player"); } }
    static Vector3 At(string name) { return TestGame.Find(name).transform.position; }
    static bool Playing(string name) { return TestGame.Get<ParticleSystem>(name).isPlaying; }
    static int Money { get { return GameManager.Instance.scores; } }

    static void AtWolf()
    {
        TestGame.Load();
        // The spawned copy of bots[1] is what the tests later find as Wolf(Clone); the short wait
        // lets it settle next to the player.
        Object.Instantiate(GamePrefabs.Instance.bots[1], new Vector3(1, 0.5f, 0), Quaternion.identity);
        TestGame.Do("wait 0.1");
    }

    [Fact]
    public void JumpRisesForwardAndLands()
    {
        TestGame.Load();
        TestGame.Do("press JumpButton", "wait 0.3");
        // After 0.3 s stamina sits between 90 and 93.5, covering the jump's cost minus what has
        // recovered meanwhile.
        Assert.InRange(Stamina.Value, 90f, 93.5f);
        Assert.True(TestGame.Get<Player>("Player").animator.GetBool("jump"));
        Assert.True(At("Player").y > 1.4f && At("Player").z > 0.05f);
        TestGame.Do("wait 2");
        // 0.5 is the player's resting height on the ground.
        Assert.InRange(At("Player").y, 0.49f, 0.51f);
        TestGame.NoExceptions();
    }

    [Fact]
    public void HowlRefillsStopsMovingAndCoolsDown()
    {
        TestGame.Load();
        Stamina.Value = 20;
        // Right after pressing, the button is disabled and its cooldown shows as a fraction just
        // under 1.
        Assert.Contains("button HowlButton (not interactable), cooldown 0.996", TestGame.Do("press HowlButton", "show"));
        Assert.Equal(100f, Stamina.Value);
        Assert.True(Playing("HowlParticle"));
        TestGame.Do("move 0 1", "wait 2.5");
        // The stick is held forward for 2.5 s yet z stays 0: howling locks movement.
        Assert.Equal(0f, At("Player").z);
        // After 5.1 s in total the cooldown reads 0 and the stick held since then has moved the
        // player.
        Assert.Contains("button HowlButton, cooldown 0", TestGame.Do("wait 2.6", "show"));
        Assert.True(At("Player").z > 1);
        TestGame.NoExceptions();
    }

    [Fact]
    public void RegenerationNeedsSatiety()
    {
        TestGame.Load();
        TestGame.Do("call Player Health ApplyDamage 30", "wait 4");
        // From 70 the value reaches about 72 in four seconds, so 0.5 a second at level 1.
        Assert.InRange(Hp("Player").Value, 71.9f, 72.1f);
        // With satiety down to 0.1 the value holds at 72: regeneration stops.
        TestGame.Do("call Player Satiety set_Value 0.1", "wait 2");
        Assert.InRange(Hp("Player").Value, 71.9f, 72.1f);
    }

    [Fact]
    public void LevelsRaiseJumpAndRegenShortenHowlCooldown()
    {
        TestGame.Load();
        TestGame.Get<JumpAbility>("Player").level = 2;
        TestGame.Get<HowlAbility>("Player").level = 2;
        TestGame.Get<RegenerationAbility>("Player").level = 2;
        Stamina.Value = 5;
        TestGame.Do("call Player Health ApplyDamage 2", "wait 0.1", "press JumpButton", "wait 0.3");
        // At level 2 the jump peaks above 2, against above 1.4 at level 1.
        Assert.True(At("Player").y > 2f);
        Assert.InRange(Stamina.Value, 3f, 4f);
        // From 98 health the gain over about 0.4 s shows level 2 regenerating faster than 0.5 a
        // second.
        Assert.InRange(Hp("Player").Value, 98.5f, 98.8f);
        TestGame.Do("press HowlButton", "wait 4.1");
        // Howl's cooldown at level 2 ends between 4.1 and 4.2 s.
        Assert.Contains("is not interactable", TestGame.Do("press HowlButton"));
        Assert.EndsWith("pressed HowlButton", TestGame.Do("wait 0.1", "press HowlButton"));
    }

    [Fact]
    public void HuntLeapsKillsPaysAndCarries()
    {
        TestGame.Load();
        // The hunt button appears only with prey in range.
        Assert.DoesNotContain("HuntButton", TestGame.Do("show"));
        TestGame.Do(ToRabbit);
        Assert.Contains("button HuntButton", TestGame.Do("show"));
        TestGame.Do("press HuntButton");
        // The hunt takes about a quarter of full stamina.
        Assert.InRange(Stamina.Value, 75f, 76f);
        TestGame.Do("wait 0.5");
        Assert.Equal(0f, Hp("Rabbit(Clone)").Value);
        Assert.Equal(25, Money);
        // The dead rabbit is no longer a target, so the attack button is gone.
        Assert.DoesNotContain("AttackButton", TestGame.Do("show"));
        TestGame.Do("wait 3.5");
        // The kill is picked up and held in the mouth some seconds later.
        Assert.NotNull(TestGame.Get<GrabAbility>("Player").foodInMouth);
        Assert.DoesNotContain("HuntButton", TestGame.Do("wait 1", "show"));
        TestGame.NoExceptions();
    }

    [Fact]
    public void HuntNeedsEnduranceAndAWolfPaysMore()
    {
        TestGame.Load();
        Stamina.recoverySpeed = 0;
        Stamina.Value = 20;
        TestGame.Do(ToRabbit);
        // With 20 stamina and no recovery the hunt button stays hidden.
        Assert.Equal("HuntButton is not shown", TestGame.Do("press HuntButton"));
        Stamina.Value = 100;
        var player = TestGame.Find("Player").transform;
        Object.Instantiate(GamePrefabs.Instance.bots[1], player.position + player.right * 1.2f, Quaternion.identity);
        TestGame.Do("wait 1.1", "press HuntButton", "wait 1");
        Assert.Equal(0f, Hp("Wolf(Clone)").Value);
        // The wolf alone pays 50, twice the rabbit, as the rabbit was never hunted here.
        Assert.Equal(50, Money);
    }

    [Fact]
    public void AttackHitsShowsTheBarAndLetsGoOfTheDead()
    {
        AtWolf();
        TestGame.Do("press AttackButton", "wait 2.9");
        // One press deals 10; 2.9 s later the enemy bar still shows 0.9.
        Assert.Equal(90f, Hp("Wolf(Clone)").Value);
        Assert.Contains("bar EnemyHealthBar: 0.9\n", TestGame.Do("show"));
        TestGame.Do("wait 0.2");
        // The bar hides within 3.1 s of the hit.
        Assert.False(TestGame.Find("EnemyHealthBar").activeInHierarchy);
        Hp("Wolf(Clone)").Value = 5;
        TestGame.Do("press AttackButton");
        // A killing hit clears the target, so the attack button hides.
        Assert.DoesNotContain("AttackButton", TestGame.Do("show"));
        TestGame.NoExceptions();
    }

    [Fact]
    public void KillsPayByKindAndFoodInMouthBlocksAttack()
    {
        AtWolf();
        var attack = TestGame.Get<AttackAbility>("Player");
        foreach (var bot in new[] { "Rabbit", "Wolf", "Bear", "Bear" })
            attack.Hit(Hp(bot + "(Clone)"), 1000);
        Assert.Equal(175, Money);
        TestGame.Do("press GrabButton", "wait 3.1");
        Object.Instantiate(GamePrefabs.Instance.bots[1], new Vector3(-1, 0.5f, 0), Quaternion.identity);
        // Holding food hides the attack button even with a wolf in reach; pressing grab again
        // drops it and allows attacks.
        Assert.EndsWith("AttackButton is not shown", TestGame.Do("wait 0.1", "press AttackButton"));
        Assert.EndsWith("pressed AttackButton", TestGame.Do("press GrabButton", "press AttackButton"));
    }

    [Fact]
    public void PoisonHitsAtOnceThenEachSecond()
    {
        AtWolf();
        TestGame.Do("press PoisonButton");
        // Poison hits for 10 at once, then over 5.1 s five more ticks of 10 bring 90 to 40.
        Assert.Equal(90f, Hp("Wolf(Clone)").Value);
        Assert.True(Playing("PoisonParticle") && Playing("SuperAttackParticle"));
        TestGame.Do("wait 5.1");
        Assert.Equal(40f, Hp("Wolf(Clone)").Value);
        TestGame.NoExceptions();
    }

    [Fact]
    public void PoisonKillPaysOnceAndLetsGoOfTheDead()
    {
        AtWolf();
        Hp("Wolf(Clone)").Value = 30;
        TestGame.Do("press PoisonButton", "wait 5.1");
        // Killed by a tick from 30, the wolf pays its 50 only once.
        Assert.Equal(50, Money);
        Assert.DoesNotContain("AttackButton", TestGame.Do("show"));
    }

    [Fact]
    public void ChargeHitsOncePlaysAndCoolsDown()
    {
        AtWolf();
        Assert.False(Playing("SuperAttackParticle"));
        TestGame.Do("press ChargeButton");
        // Charge deals 20 in one hit and is still cooling down one second later.
        Assert.Equal(80f, Hp("Wolf(Clone)").Value);
        Assert.True(Playing("SuperAttackParticle"));
        Assert.Contains("is not interactable", TestGame.Do("wait 1", "press ChargeButton"));
        TestGame.NoExceptions();
    }

    [Fact]
    public void AgeScalesPlaysOnChangeAndIsSaved()
    {
        TestGame.Load();
        // Setting the current age plays no particle; only a real change does.
        TestGame.Do("call Player AgeAbility SetAge 0");
        Assert.False(Playing("AgeParticle"));
        TestGame.Do("call Player AgeAbility SetAge 1");
        Assert.True(Playing("AgeParticle"));
        Assert.Equal(1.5f, TestGame.Find("Player").transform.localScale.x);
        // The new age is stored under the age preference, which the rig test reads back at start.
        Assert.Equal(1, PlayerPrefs.GetInt("age"));
        TestGame.NoExceptions();
    }

    [Fact]
    public void DeathOpensLosePanelAndContinueResurrects()
    {
        TestGame.Load();
        TestGame.Do("call Player Health ApplyDamage 150");
        // Lethal damage switches to Lose, freezes time and shows the dead animal's sprite.
        Assert.Contains("state Lose, money 0, timeScale 0", TestGame.Do("show"));
        Assert.Equal("Wolf", TestGame.Get<Image>("DeadAnimalImage").sprite.name);
        Assert.Contains("state Game, money 0, timeScale 1", TestGame.Do("press ContinueButton", "show"));
        Assert.Equal(100f, Hp("Player").Value);
        TestGame.NoExceptions();
    }

    [Fact]
    public void ContinueNeedsRewardTypeOneAndNetwork()
    {
        TestGame.Load();
        // A reward type other than 1 leaves the player dead after continue.
        TestGame.Get<RewardedVideoButton>("ContinueButton").rewardType = 2;
        Assert.Contains("state Lose", TestGame.Do("call Player Health ApplyDamage 150", "press ContinueButton", "show"));
        TestGame.Load();
        // Without network the continue button is not even shown.
        Host.SetReachability(NetworkReachability.NotReachable);
        TestGame.Do("call Player Health ApplyDamage 150");
        Assert.Equal("ContinueButton is not shown", TestGame.Do("press ContinueButton"));
    }
}
