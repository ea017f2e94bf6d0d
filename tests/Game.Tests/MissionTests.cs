/*
 * Tests missions played in missions mode. It covers which task shows and when it fades, and how
 * eating, hunting, kills and wins advance tasks and pay. It also covers how age picks a mission,
 * how reset and restart treat saved progress, and how tasks are generated. StartMissions sets the
 * MissionsMode pref, reloads Game and waits so the first task is in place; free play is tested
 * without it. Results are read from the Mission objects, the currentLevel and per-mission progress
 * prefs, the score and the show dump.
 */
using System.Linq;
using GameCore;
using UnityEngine;
using Xunit;

public class MissionTests
{
    [Fact]
    public void MissionModeShowsTheFirstTaskFadesItAndPausesWithProgress()
    {
        StartMissions();
        // The task name appears after a short delay and is gone 2 s later; pausing then shows it
        // with the progress count.
        TestGame.Do("wait 2.5");
        Assert.Contains("text MissionName: Eat 1 times", TestGame.Do("show"));

        TestGame.Do("wait 2");
        Assert.DoesNotContain("MissionName", TestGame.Do("show"));
        TestGame.Do("call GameManager GameManager ButtonPause true");
        Assert.Contains("text PauseMissionName: Eat 1 times / 0/1", TestGame.Do("show"));
        TestGame.NoExceptions();
    }

    [Fact]
    public void EatingAndHuntingCompleteTasksPayAndThenATaskIsGenerated()
    {
        StartMissions();
        var eat = TestGame.Get<EatAbility>("Player");
        while (eat.food != null) TestGame.Do("press EatButton", "wait 0.6");
        string shown = TestGame.Do("show");
        // Finishing the eat task pays 50 and moves on to the kill task.
        Assert.Contains("money 50,", shown);
        Assert.Contains("text MissionName: Kill 1 peaceful animals", shown);

        Object.Instantiate(GamePrefabs.Instance.bots[0], new Vector3(0, 0.5f, 2.5f), Quaternion.identity);
        // Hunting the rabbit placed nearby pays 75 more, making 125. The mission then holds three
        // tasks, with index 2 current and saved.
        TestGame.Do("wait 1.5", "press HuntButton", "wait 2");
        var mission = TestGame.Get<Mission>("Mission0");
        Assert.Equal(125, GameManager.Instance.scores);
        Assert.Equal(3, mission.tasks.Count);
        Assert.Equal(2, mission.currentTask);
        Assert.Equal(2, PlayerPrefs.GetInt("Mission_Mission0_progress"));
        Assert.Contains("text MissionName: " + mission.tasks[2].name, TestGame.Do("show"));
        TestGame.NoExceptions();
    }

    [Fact]
    public void WinCompletesTheCurrentTaskAlsoAfterTheMissionChanged()
    {
        StartMissions();
        // Win completes the current task; unpausing returns to play.
        TestGame.Do("call GameManager GameManager Win", "call GameManager GameManager ButtonPause false");
        Assert.Equal(1, TestGame.Get<Mission>("Mission0").currentTask);

        // At age 1 Mission1 is current, so this Win advances it and leaves Mission0 at 1; two
        // completed tasks at 50 give 100.
        TestGame.Do("call Player AgeAbility SetAge 1", "wait 0.2", "call GameManager GameManager Win");
        Assert.Equal(1, TestGame.Get<Mission>("Mission1").currentTask);
        Assert.Equal(1, TestGame.Get<Mission>("Mission0").currentTask);
        Assert.Equal(100, GameManager.Instance.scores);
        TestGame.NoExceptions();
    }

    [Fact]
    public void AgePicksTheMissionAndStartsItOverAtItsFirstTask()
    {
        StartMissions();
        TestGame.Do("call Player AgeAbility SetAge 1", "wait 0.2");
        Assert.Contains("text MissionName: Find a female", TestGame.Do("show"));
        Assert.False(TestGame.Find("Mission0").activeSelf);

        TestGame.Do("call GameManager GameManager Win", "call GameManager GameManager ButtonPause false");
        // Growing to age 2 and back restarts Mission1 at task 0, while currentLevel is saved as 1
        // and the money earned stays.
        TestGame.Do("call Player AgeAbility SetAge 2", "wait 0.2", "call Player AgeAbility SetAge 1", "wait 0.2");
        Assert.Same(TestGame.Get<Mission>("Mission1"), MissionManager.Instance.currentMission);
        Assert.Equal(0, MissionManager.Instance.currentMission.currentTask);
        Assert.Equal(1, PlayerPrefs.GetInt("currentLevel"));
        string shown = TestGame.Do("show");
        Assert.Contains("text MissionName: Find a female", shown);
        Assert.Contains("money 50,", shown);

        // An age past the last mission plays the first one, and keeps its progress.
        var age = TestGame.Get<AgeAbility>("Player");
        // A fourth age with default values is appended so that age 3 exists.
        age.ages = age.ages.Concat(new[] { new AgeAbility.Age() }).ToArray();
        TestGame.Do("call Player AgeAbility SetAge 3", "wait 0.2", "call GameManager GameManager Win", "call GameManager GameManager ButtonPause false", "wait 0.2");
        // The Win at age 3 lands on Mission0, moving it from task 0 to 1.
        Assert.Equal(1, TestGame.Get<Mission>("Mission0").currentTask);
        TestGame.NoExceptions();
    }

    [Fact]
    public void ResetGoesBackAfterTheFirstTaskAndRestartClearsTheSavedProgress()
    {
        StartMissions();
        // Two wins save progress 2.
        TestGame.Do("call GameManager GameManager Win", "call GameManager GameManager Win", "call GameManager GameManager ButtonPause false");
        Assert.Equal(2, PlayerPrefs.GetInt("Mission_Mission0_progress"));

        // Reset steps back to task 1, not 0, once past the first task, and the 100 earned by both
        // wins stays.
        TestGame.Do("call MissionManager MissionManager Reset", "wait 0.2");
        Assert.Equal(1, TestGame.Get<Mission>("Mission0").currentTask);
        Assert.Contains("text MissionName: Kill 1 peaceful animals", TestGame.Do("show"));
        Assert.Equal(100, GameManager.Instance.scores);

        TestGame.Do("call GameManager GameManager ButtonRestart", "wait 0.2");
        // Restart clears the saved progress, and the eat task shows again.
        Assert.Equal(0, PlayerPrefs.GetInt("Mission_Mission0_progress"));
        Assert.Contains("text MissionName: Eat 1 times", TestGame.Do("show"));
        TestGame.NoExceptions();
    }

    [Fact]
    public void AMissionWithoutTasksGeneratesUpToTheOneItStartsAt()
    {
        TestGame.Load();
        TestGame.Do("pref MissionsMode 1");
        EngineHost.Host.LoadScene("Game");
        var mission = MissionManager.Instance.currentMission;
        // Clearing the list means every task must be generated.
        mission.tasks.Clear();
        // With this seed the mission takes its one-in-five start at task 1.
        Random.InitState(14);
        // The wait lets the mission start after the seed is set.
        TestGame.Do("wait 0.1");
        Assert.Equal(1, mission.currentTask);
        Assert.Contains("text MissionName: " + mission.tasks[1].name, TestGame.Do("show"));
        TestGame.NoExceptions();
    }

    [Fact]
    public void FreePlayCountsNothing()
    {
        TestGame.Load();
        // Without MissionsMode, eating and winning neither pay nor advance, and Progress returns
        // false; the pause panel shows the free-play label.
        TestGame.Do("wait 0.5", "press EatButton", "call GameManager GameManager Win");
        Assert.Equal(0, GameManager.Instance.scores);
        Assert.Equal(0, TestGame.Get<Mission>("Mission0").currentTask);
        Assert.False(Mission.Progress(TaskType.Eat));
        Assert.Contains("text PauseMissionName: 自由娱乐", TestGame.Do("call GameManager GameManager ButtonPause true", "show"));
        TestGame.NoExceptions();
    }

    [Fact]
    public void ProgressCountsOnlyItsOwnTypeUpToTheGoal()
    {
        StartMissions();
        var task = TestGame.Get<Mission>("Mission0").tasks[0];
        // With a goal of 3, a kill of another type counts nothing and one eat shows 1/3. Two more
        // eats reach the goal, complete the task and pay 50.
        task.neededProgress = 3;
        Assert.False(Mission.Progress(TaskType.KillPredator, 5));
        Assert.False(Mission.Progress(TaskType.Eat));
        Assert.Equal("Eat 1 times\n1/3", MissionManager.Instance.pauseMissionName.text);
        Assert.True(Mission.Progress(TaskType.Eat, 2));
        Assert.Equal(50, GameManager.Instance.scores);
        Assert.Equal(1, TestGame.Get<Mission>("Mission0").currentTask);
        TestGame.NoExceptions();
    }

    [Fact]
    public void KillsCountByKindAndTheLastLaunchNextMissionWrapsToTheFirst()
    {
        StartMissions();
        // Mission1 is current with task 1 after this Win.
        TestGame.Do("call Player AgeAbility SetAge 1", "wait 0.2", "call GameManager GameManager Win", "call GameManager GameManager ButtonPause false");
        var bots = GamePrefabs.Instance.bots;
        var rabbit = Object.Instantiate(bots[0], new Vector3(30, 0.5f, 30), Quaternion.identity);
        var bear = Object.Instantiate(bots[2], new Vector3(-30, 0.5f, 30), Quaternion.identity);
        TestGame.Do("wait 0.1");
        var attack = TestGame.Get<AttackAbility>("Player");
        // The peaceful rabbit's kill leaves the current task at 1, while the bear's kill takes
        // Mission1 to task 3.
        attack.Hit(rabbit.GetAbility<Health>(), 1000);
        Assert.Equal(1, MissionManager.Instance.currentMission.currentTask);
        attack.Hit(bear.GetAbility<Health>(), 1000);
        Assert.Equal(3, TestGame.Get<Mission>("Mission1").currentTask);

        TestGame.Do("call Player AgeAbility SetAge 2", "wait 0.2");
        // At age 2 four wins finish the last mission. The next launch then wraps to Mission0, sets
        // currentLevel to 0 and clears Mission2's saved progress.
        TestGame.Do("call GameManager GameManager Win", "call GameManager GameManager Win", "call GameManager GameManager Win", "call GameManager GameManager Win", "wait 0.2");
        Assert.Same(TestGame.Get<Mission>("Mission0"), MissionManager.Instance.currentMission);
        Assert.Equal(0, PlayerPrefs.GetInt("currentLevel"));
        Assert.Equal(0, PlayerPrefs.GetInt("Mission_Mission2_progress"));
        Assert.True(TestGame.Find("Mission0").activeSelf);
        Assert.False(TestGame.Find("Mission2").activeSelf);
        TestGame.NoExceptions();
    }

    static void StartMissions()
    {
        TestGame.Load();
        // The wait gives the first task time to be set up before the test acts.
        TestGame.Do("pref MissionsMode 1", "load Game", "wait 0.5");
    }
}
