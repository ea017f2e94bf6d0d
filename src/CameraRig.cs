/*
 * Detaches the camera from its parent and has it follow a placeholder object left in its old
 * place, copying the placeholder's position every LateUpdate. With hardRig the rotation is copied
 * too; otherwise the X angle is blended halfway toward the X angle the camera started with.
 */
using UnityEngine;

public class CameraRig : MonoBehaviour
{
    public bool hardRig = false;

    private Transform rigReplacer;
    private Transform selfTransform;

    private Vector3 originRotation;

    void Awake()
    {
        selfTransform = transform;

        // The placeholder takes over the camera's transform and parent, so it keeps moving with
        // that parent after the camera is detached.
        rigReplacer = new GameObject("rigReplacer").transform;
        rigReplacer.Set(selfTransform);
        rigReplacer.SetParent(selfTransform.parent);
        // Captured in world space before the camera leaves its parent.
        originRotation = selfTransform.eulerAngles;
        selfTransform.SetParent(null);
    }

    private void LateUpdate()
    {
        selfTransform.position = rigReplacer.position;

        if (hardRig)
        {
            selfTransform.rotation = rigReplacer.rotation;
        }
        else
        {
            // A plain halfway blend: a placeholder at 30 and an origin at 10 give 20.
            float newX = Mathf.Lerp(rigReplacer.eulerAngles.x, originRotation.x, 0.5f);

            // Euler angles wrap at 360; with a placeholder at 10 and an origin at 350, the raw
            // midpoint would be 180, and adding 360 gives 360 instead (the other way round, 360 is
            // taken off).
            if (rigReplacer.eulerAngles.x < 180f && originRotation.x > 180f)
            {
                newX = Mathf.Lerp(rigReplacer.eulerAngles.x + 360f, originRotation.x, 0.5f);
            }
            else if (rigReplacer.eulerAngles.x > 180f && originRotation.x < 180f)
            {
                newX = Mathf.Lerp(rigReplacer.eulerAngles.x - 360f, originRotation.x, 0.5f);
            }

            selfTransform.rotation = Quaternion.Euler(rigReplacer.eulerAngles.Y(newX, 0f));
        }
        
    }
}
