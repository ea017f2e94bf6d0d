/*
 * Runs a typed session through the Game scene: moving, a button press, pause freezing time, and
 * scene switches to the main menu at index 0 and the next level at index 1.
 */
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void TypedSessionMovesPausesAndSwitchesScenes()
    {
        TestGame.Load();
        Assert.Contains("state Game", TestGame.Do("show"));

        float z = TestGame.Find("Player").transform.position.z;
        TestGame.Do("move 0 1", "wait 2", "move 0 0");
        Assert.True(TestGame.Find("Player").transform.position.z > z + 1);

        Assert.Contains("pressed JumpButton", TestGame.Do("press JumpButton"));
        TestGame.Do("call GameManager GameManager ButtonPause true");
        Assert.Equal(0f, Time.timeScale);

        TestGame.Do("call GameManager GameManager ButtonMainMenu");
        // Scene changes are read back through the loaded level index.
        Assert.Equal(0, Application.loadedLevel);
        TestGame.Do("call GameManager GameManager ButtonNextLevel");
        Assert.Equal(1, Application.loadedLevel);
        TestGame.NoExceptions();
    }
}
