/*
 * Turns a two-part camera rig from the controls panel. While the panel is inactive and the animal
 * moves forward or back, both parts ease back to their rest rotation; otherwise the panel's vector
 * rotates them.
 */
using UnityEngine;

#pragma warning disable 618

public class RotateCamAbility : PassiveAbility
{
    MoveAbility moveAbility;

    public Transform camRigX;
    public Transform camRigY;

    public override void AbilityStart()
    {
        base.AbilityStart();
        moveAbility = GetAbility<MoveAbility>();
    }

    public override void Act()
    {
        if (ControlsPanel.Instance == null)
            return;

        var fwd = moveAbility.moveDirection.z;
        // |z| above 0.1 counts as moving; easing at 8 times the frame time returns the rig over a
        // few frames rather than snapping.
        if (!ControlsPanel.Instance.active && Mathf.Abs(fwd) > 0.1f)
        {
            camRigX.localRotation = Quaternion.Lerp(camRigX.localRotation, Quaternion.identity, Time.deltaTime * 8);
            camRigY.localRotation = Quaternion.Lerp(camRigY.localRotation, Quaternion.identity, Time.deltaTime * 8);
        }
        else
        {
            // The vector's y pitches camRigY and its negated x yaws camRigX on each call, so the
            // rotation accumulates while input is held.
            var angles = ControlsPanel.Instance.currentVector;
            camRigY.Rotate(angles.y, 0, 0);
            camRigX.Rotate(0, -angles.x, 0);
        }
    }
}
