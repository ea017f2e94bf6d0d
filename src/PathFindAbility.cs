using UnityEngine;

/// <summary>
/// Steers the animal's MoveAbility towards target and stops within stopDistance of it.
/// </summary>
public class PathFindAbility : PassiveAbility
{
    public Transform target;
    public float stopDistance = 2;

    MoveAbility moveAbility;

    public override void AbilityStart()
    {
        base.AbilityStart();
        moveAbility = GetAbility<MoveAbility>();
    }

    public override void Act()
    {
        base.Act();

        var direction = Vector3.zero;
        if ( target != null )
        {
            var forward = animal.transform.forward;
            var toTarget = target.position - animal.transform.position;
            forward.y = 0;
            toTarget.y = 0;

            // A full turn from 30° off; the cross product's sign says which way.
            var angle = Vector3.Angle(forward, toTarget) * Mathf.Sign(Vector3.Cross(forward, toTarget).y);
            direction.x = Mathf.Clamp(angle / 30f, -1, 1);
            direction.z = toTarget.magnitude > stopDistance ? 1 : 0;
        }

        moveAbility.moveDirection = direction;
    }
}
