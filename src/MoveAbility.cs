/*
 * Drives an animal's rigidbody from moveDirection: x turns the body about the vertical axis, and z
 * moves it along its flattened forward, with backward input scaled down. Act runs Move and then
 * UpdateAnimator, which feeds smoothed values to the animator and can lean the model sideways;
 * OnDeactivate undoes that lean. FixedUpdate tilts the body toward the ground normal, and Update
 * plays or pauses a movement sound based on the distance moved since the previous frame.
 */
using UnityEngine;

#pragma warning disable 618

public class MoveAbility : PassiveAbility
{
    [Header("Move")]
    public Vector3 moveDirection;
    public bool rotateToGround;
    public LayerMask layerMask;

    public float moveSpeed = 1;
    public float speedMultiplyer = 1;
    public float rotateSpeed = 90;

    /// <summary>
    /// Lean angle in degrees at full forward speed and a full turn; zRotateOffset is the model
    /// shift matched to that angle.
    /// </summary>
    public float zRotateAngle = 30;
    public bool rotateZ;
    public float zRotateOffset = 2;
    /// <summary>
    /// Factor applied to negative z input, so a full backward input of -1 becomes -0.3 by default.
    /// </summary>
    public float maxMoveBackSpeed = 0.3f;
    /// <summary>
    /// Cap on the y component of the blended forward vector when aligning to the ground.
    /// </summary>
    public float maxUpCoefficient = 0.6f;

    public bool rotationSlowsAnimation = false;
    public AudioClip moveSound;

    protected AudioSource moveAudioSource;

    protected Vector3 totalVelocity;

    float velocity;
    Vector3 lastPosition;

    bool moveSoundPlaying;

    public override void AbilityAwake()
    {
        base.AbilityAwake();
        moveAudioSource = GetComponent<AudioSource>();
        if (moveAudioSource == null)
            moveAudioSource = animal.audioSource;
    }

    protected virtual void FixedUpdate()
    {
        if (rotateToGround)
        {
            RaycastHit hit;
            // Casts 10 units along the body's own down from 0.2 above its pivot; if that misses,
            // it tries 100 units straight down, so alignment still finds ground when the body is
            // tilted.
            var ray = new Ray(animal.transform.position + animal.transform.up * 0.2f, -animal.transform.up);
            if (Physics.Raycast(ray, out hit, 10, layerMask, QueryTriggerInteraction.Ignore))
            {
                // Up and forward are blended toward the ground normal by 8 times the step length
                // per call, so tilting is gradual; forward is rebuilt from the right axis and the
                // normal so it follows the slope.
                var upp = Vector3.Lerp(animal.transform.up, hit.normal, Time.deltaTime * 8);
                var fwd = Vector3.Lerp(animal.transform.forward, Vector3.Cross(animal.transform.right, hit.normal), Time.deltaTime * 8);
                if (fwd.y > maxUpCoefficient)
                    fwd.y = maxUpCoefficient;
                animal.transform.LookAt(animal.transform.position + fwd, upp);
                animal.transform.eulerAngles = animal.transform.eulerAngles.XY();
            }
            else
            {
                ray.direction = Vector3.down;
                if (Physics.Raycast(ray, out hit, 100, layerMask, QueryTriggerInteraction.Ignore))
                {
                    var upp = Vector3.Lerp(animal.transform.up, hit.normal, Time.deltaTime * 8);
                    var fwd = Vector3.Lerp(animal.transform.forward, Vector3.Cross(animal.transform.right, hit.normal), Time.deltaTime * 8);
                    if (fwd.y > maxUpCoefficient)
                        fwd.y = maxUpCoefficient;// если падаешь с обрыва у тебя ноги не могут на 90 градусов повернуться - а так выглядит брутально. так нормально.
                    animal.transform.LookAt(animal.transform.position + fwd, upp);
                    animal.transform.eulerAngles = animal.transform.eulerAngles.XY();
                }
            }
        }
    }

    protected virtual void Update()
    {
        if (moveSound != null)
        {
            // Speed is the distance since the last Update divided by refreshTime; between 0.3 and
            // 0.8 nothing changes, so the sound does not toggle on small speed changes.
            velocity = Vector3.Distance(lastPosition, animal.transform.position) / refreshTime;

            if (velocity > 0.8f)
            {
                if (!moveAudioSource.isPlaying)
                {
                    moveAudioSource.clip = moveSound;
                    moveAudioSource.volume = 10f;
                    moveAudioSource.Play();
                }
            }
            else if (velocity < 0.3f)
            {
                moveAudioSource.Pause();
            }
        }

        if (animal != null)
        {
            // lastPosition is stored after the speed check, so the next Update measures this
            // frame's movement.
            lastPosition = animal.transform.position;
        }
    }

    public override void Act()
    {
        base.Act();

        // Backward input is scaled first, then the vector is clamped to length 1: input (1, 0, 1)
        // has length 1.414 and becomes (0.707, 0, 0.707).
        if (moveDirection.z < 0)
            moveDirection.z *= maxMoveBackSpeed;

        if (moveDirection.magnitude > 1)
            moveDirection.Normalize();

        Move();

        UpdateAnimator();
    }

    protected virtual void UpdateAnimator()
    {
        if (animal.animator)
        {
            // While turning (|x| > 0.3) the stored moveForward carries an extra 0.3; it is
            // subtracted before smoothing toward z * speedMultiplyer at rate 12 and added back
            // afterward, and RotateModel gets the value without it.
            var fwd = Mathf.Lerp(animal.animator.GetFloat("moveForward") - ((Mathf.Abs(moveDirection.x) > 0.3f) ? 0.3f : 0), moveDirection.z * speedMultiplyer, Time.deltaTime * 12);
            animal.animator.SetFloat("moveForward", fwd + ((Mathf.Abs(moveDirection.x) > 0.3f) ? 0.3f : 0));
            animal.animator.SetFloat("rotate", moveDirection.x);
            RotateModel(fwd);
        }
    }

    protected virtual void Move()
    {
        // s slows movement when the forward axis points up: s is 1 minus the body's tilt over 90
        // degrees, so a 30 degree tilt gives 0.667 and level ground gives 1.
        var s = 1.0f;
        var look = animal.transform.forward;
        if (look.y > 0)
        {
            s = 1.0f - Vector3.Angle(Vector3.up, animal.transform.up) / 90.0f;
        }

        // Horizontal velocity is replaced while the current vertical velocity is kept, so falling
        // is unaffected; yaw grows by x * rotateSpeed * refreshTime, for example 1 * 90 * 0.1 = 9
        // degrees.
        totalVelocity = animal.transform.forward.XZ().normalized * moveDirection.z * moveSpeed * speedMultiplyer * s;
        animal.rb.velocity = totalVelocity + animal.rb.velocity.Y();// ибо кубики раллируют
        animal.transform.eulerAngles += Vector3.up * moveDirection.x * rotateSpeed * refreshTime;
    }

    void RotateModel(float forward)
    {
        // Leans only while moving forward; rot is -zRotateAngle * forward * x, so full speed and x
        // = 1 with the default of 30 give -30.
        if (forward > 0 && rotateZ)
        {
            var tform = animal.animator.transform;
            float rot = -zRotateAngle * forward * moveDirection.x;

            var ang = tform.eulerAngles;
            // When the current z angle reads above 180, the target gets +360 (-30 becomes 330), so
            // the Lerp works in the same 0 to 360 range instead of swinging around the circle.
            if (ang.z > 180)
                rot += 360;

            tform.eulerAngles = Vector3.Lerp(tform.eulerAngles, tform.eulerAngles.XY(rot), Time.deltaTime * 4);

            // The angle is mapped back to -180..180 and scaled by zRotateOffset / zRotateAngle:
            // 330 becomes -30, and -30 * 2 / 30 gives -2 for the local position.
            float z = tform.eulerAngles.z;
            if (z > 180)
                z -= 360;
            z *= zRotateOffset / zRotateAngle;
            tform.localPosition = tform.localPosition.YZ(z);
        }
    }

    protected override void OnActivate()
    {
        base.OnActivate();

        if (animal.animator)
        {
            animal.animator.SetInteger("moveType", 0);
        }
    }

    protected override void OnDeactivate()
    {
        base.OnDeactivate();
        if (animal.animator)
        {
            // Resets the model's local rotation and position, so a lean from RotateModel does not
            // persist while movement is off.
            var tform = animal.animator.transform;
            tform.localRotation = Quaternion.identity;
            tform.localPosition = Vector3.zero;
        }
    }
}
