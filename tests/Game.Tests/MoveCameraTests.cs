/*
 * Drives the loaded Game scene through typed commands and checks how the player, its animator, its
 * move sound, the camera rigs, the map camera and a billboard respond. Each test starts from a
 * fresh engine via TestGame.Load, issues move, drag, wait or call commands through TestGame.Do,
 * and reads transforms, animator floats or component fields afterwards. Positions and angles are
 * compared within ranges or decimal places because time advances in steps. Every test ends by
 * requiring an exception-free engine log.
 */
using GameCore;
using UnityEngine;
using Xunit;

public class MoveCameraTests
{
    [Fact]
    public void JoystickMovesTurnsAndBacksThePlayer()
    {
        TestGame.Load();
        var player = TestGame.Find("Player").transform;
        var animator = player.GetComponentInChildren<Animator>();

        // Two seconds forward must land z between 5.7 and 6.1, so about 2.85 to 3.05 units a
        // second, with moveForward at full 1.
        TestGame.Do("move 0 1", "wait 2");
        Assert.InRange(player.position.z, 5.7f, 6.1f);
        Assert.Equal(1f, animator.GetFloat("moveForward"), 2);

        float z = player.position.z;
        // Stick fully sideways turns the body to yaw 90 while moving forward less than 0.1 units,
        // and the animator reports rotate 1 with moveForward cut to 0.3.
        TestGame.Do("move 1 0", "wait 1");
        Assert.Equal(90f, player.eulerAngles.y, 0);
        Assert.InRange(player.position.z - z, 0, 0.1f);
        Assert.Equal(1f, animator.GetFloat("rotate"));
        Assert.Equal(0.3f, animator.GetFloat("moveForward"), 2);

        // Pulling back while facing +x moves the player towards -x, and moveForward goes negative
        // at -0.3.
        TestGame.Do("move 0 -1", "wait 1");
        Assert.InRange(player.position.x, -0.95f, -0.8f);
        Assert.Equal(-0.3f, animator.GetFloat("moveForward"), 2);
        TestGame.NoExceptions();
    }

    [Fact]
    public void MoveSoundKeepsItsStateBetweenTheLimits()
    {
        TestGame.Load();
        var sound = TestGame.Get<AudioSource>("Player");
        // Halving the speed keeps the backward speed inside the band where the sound's state is
        // held, so the test can tell hysteresis apart from a plain speed check.
        TestGame.Get<MoveAbility>("Player").speedMultiplyer = 0.5f;

        TestGame.Do("move 0 1", "wait 0.5");
        Assert.True(sound.isPlaying);
        // Back at 0.45 a second: between 0.3 and 0.8 nothing changes.
        TestGame.Do("move 0 -1", "wait 0.5");
        Assert.True(sound.isPlaying);
        // Standing still drops the speed below the lower limit and stops the sound; backing off
        // again at 0.45 must not restart it.
        TestGame.Do("move 0 0", "wait 0.2");
        Assert.False(sound.isPlaying);
        TestGame.Do("move 0 -1", "wait 0.5");
        Assert.False(sound.isPlaying);
        TestGame.NoExceptions();
    }

    [Fact]
    public void RotateToGroundTiltsTheBodyToTheSlope()
    {
        TestGame.Load();
        var hill = TestGame.Find("Hill").transform;
        var player = TestGame.Find("Player").transform;
        // The first leg is checked on level ground, where up must match world up within a degree.
        TestGame.Do("move 1 0", "wait 1", "move 0 1", "wait 6");
        Assert.Equal(0f, Vector3.Angle(player.up, Vector3.up), 1);

        TestGame.Do("wait 1.8", "move 0 0", "wait 1");
        // The hill is treated as a sphere, so the direction from its centre to the player is the
        // slope's normal that the body's up must follow.
        var normal = (player.position - hill.position).normalized;
        Assert.True(Vector3.Angle(player.up, normal) < 1, "up " + player.up + " normal " + normal);
        Assert.True(Vector3.Angle(player.up, Vector3.up) > 15);
        TestGame.NoExceptions();
    }

    [Fact]
    public void DragTurnsTheRigsAndMovingEasesThemBack()
    {
        TestGame.Load();
        var x = TestGame.Find("CamRigX").transform;
        var y = TestGame.Find("CamRigY").transform;

        // Dragging right and up: the panel's vector is (-5, -1).
        Assert.Contains("dragged", TestGame.Do("drag 720 144"));
        // The panel's x component turns the yaw rig by its negation, so -5 gives 5 degrees, and -1
        // on y pitches the other rig to 359, which is -1 wrapped.
        Assert.Equal(5f, x.localEulerAngles.y, 2);
        Assert.Equal(359f, y.localEulerAngles.x, 2);
        // A finished drag clears the panel's vector and marks it inactive, so the rotation cannot
        // keep accumulating.
        Assert.Equal(Vector3.zero, ControlsPanel.Instance.currentVector);
        Assert.False(ControlsPanel.Instance.active);

        TestGame.Do("wait 0.5");
        // Half a second idle leaves the yaw unchanged: the rigs ease back only while the player
        // moves.
        Assert.Equal(5f, x.localEulerAngles.y, 2);

        TestGame.Do("move 0 1", "wait 1");
        Assert.True(Quaternion.Angle(x.localRotation, Quaternion.identity) < 0.1f);
        Assert.True(Quaternion.Angle(y.localRotation, Quaternion.identity) < 0.1f);
        TestGame.NoExceptions();
    }

    [Fact]
    public void CameraRigFollowsSoftlyAcrossTheWrapOrHard()
    {
        TestGame.Load();
        var rig = TestGame.Find("CameraRig").transform;
        var place = TestGame.Find("rigReplacer").transform;

        TestGame.Do("move 0 1", "wait 1", "move 0 0");
        // Checks the placeholder has actually moved away from the start before testing that the
        // rig sits on it.
        Assert.True(place.position.z > 2);
        Assert.Equal(0f, Vector3.Distance(rig.position, place.position), 3);

        // The placeholder pitches to 359 and yaws to 5: soft mode takes 359.5 and keeps 5.
        TestGame.Do("drag 720 144");
        Assert.Equal(359.5f, rig.eulerAngles.x, 1);
        Assert.Equal(5f, rig.eulerAngles.y, 1);
        Assert.Equal(0f, rig.eulerAngles.z, 1);

        // In hard mode the rig must copy the placeholder's rotation within a single short step.
        rig.GetComponent<CameraRig>().hardRig = true;
        TestGame.Do("wait 0.02");
        Assert.True(Quaternion.Angle(rig.rotation, place.rotation) < 0.01f);
        TestGame.NoExceptions();
    }

    [Fact]
    public void RigScaleFollowsTheAge()
    {
        TestGame.Load();
        Assert.Equal(Vector3.one, TestGame.Find("CameraRig").transform.localScale);

        // Age 2 gives scale 2 and, below, age 1 gives 1.5, values that fit one plus half the age.
        TestGame.Do("call Player AgeAbility SetAge 2");
        Assert.Equal(Vector3.one * 2, TestGame.Find("CameraRig").transform.localScale);

        // The saved age of an earlier run scales the rig at start.
        TestGame.Do("pref age 1", "load Game");
        Assert.Equal(Vector3.one * 1.5f, TestGame.Find("CameraRig").transform.localScale);
        TestGame.NoExceptions();
    }

    [Fact]
    public void MapCentresOnThePlayerWithinTheLimits()
    {
        TestGame.Load();
        var map = TestGame.Find("MapCamera");
        var player = TestGame.Find("Player").transform;

        player.position = new Vector3(10, 0.5f, 5);
        // Opening the map places its camera 100 above the player's x and z.
        TestGame.Do("call GameManager GameManager ButtonMap true");
        Assert.True(map.activeInHierarchy);
        Assert.Equal(GameManager.GameState.Map, GameManager.Instance.state);
        Assert.Equal(new Vector3(10, 100, 5), map.transform.position);

        TestGame.Do("call GameManager GameManager ButtonMap false");
        Assert.False(map.activeInHierarchy);
        Assert.Equal(GameManager.GameState.Game, GameManager.Instance.state);
        // Closing the map must also put the time scale back to 1.
        Assert.Equal(1f, Time.timeScale);

        // Limits at +-100 and orthographic size 40: the centre stays within +-80.
        player.position = new Vector3(95, 0.5f, -95);
        TestGame.Do("call GameManager GameManager ButtonMap true");
        Assert.Equal(new Vector3(80, 100, -80), map.transform.position);
        TestGame.NoExceptions();
    }

    [Fact]
    public void BillboardFacesTheCameraAndKeepsItsSize()
    {
        TestGame.Load();
        var sign = TestGame.Find("Sign").transform;
        var cam = Camera.main.transform;

        // Turned round, the camera looks towards the sign, then backs away from it.
        TestGame.Do("move 1 0", "wait 2", "move 0 0", "wait 0.1");
        // Depth along the camera's forward axis is used rather than plain distance, since that is
        // what a perspective projection divides by.
        float near = Vector3.Dot(sign.position - cam.position, cam.forward);
        Assert.True(Vector3.Angle(sign.forward, cam.position - sign.position) < 0.5f);
        float ratio = sign.localScale.x / near;

        TestGame.Do("move 0 -1", "wait 2", "move 0 0", "wait 0.1");
        float far = Vector3.Dot(sign.position - cam.position, cam.forward);
        Assert.True(far > near + 1);
        Assert.True(Vector3.Angle(sign.forward, cam.position - sign.position) < 0.5f);
        // An unchanged scale-to-depth ratio at two depths means the sign keeps the same on-screen
        // size.
        Assert.Equal(ratio, sign.localScale.x / far, 4);
        TestGame.NoExceptions();
    }
}
