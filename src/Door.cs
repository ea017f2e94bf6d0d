/*
 * Swings a door open when a collider on the TriggerCollider layer enters, holds it open, then
 * swings it shut, each phase lasting openingTime. OnTriggerEnter picks the swing direction from
 * which way the entering animal faces relative to the door's right and starts Opening only from
 * Closed. Update then moves through Opening, Open, Closing and Closed, adding a per-frame step to
 * the Z Euler angle.
 */
using UnityEngine;

public class Door : MonoBehaviour
{
    private DoorState state = DoorState.Closed;
    private DoorOpeningSide side;

    public float openingTime = 1f;
    [Range( 30f, 120f )]
    public float openingAngle = 90f;

    /// <summary>
    /// Time the current phase started; Closing is entered with a new mark, and Closed leaves it
    /// unchanged.
    /// </summary>
    public float timeMark = 0f;

    /// <summary>
    /// Per-frame share of the total angle: 90 degrees over 1 s with 0.02 s frames gives 1.8 degrees
    /// a frame; with varying frame times the sum only approximates the full angle.
    /// </summary>
    private static float GetAngleDelta(float totalAngle, float totalTime)
    {
        return totalAngle / (totalTime / Time.deltaTime);
    }

    private void Update()
    {
        Vector3 delta = new Vector3(0f, 0f, GetAngleDelta(openingAngle, openingTime));

        switch (state)
        {
            case DoorState.Opening:
                // The positive side turns by +delta and the negative side by -delta; closing uses
                // the opposite sign.
                delta *= 1f * SideToAngleSign();
                transform.rotation = Quaternion.Euler(transform.rotation.eulerAngles + delta);
                if (Time.time - timeMark >= openingTime)
                {
                    state = DoorState.Open;
                    timeMark = Time.time;
                }
                break;
            case DoorState.Closing:
                delta *= -1f * SideToAngleSign();
                transform.rotation = Quaternion.Euler(transform.rotation.eulerAngles + delta);
                if (Time.time - timeMark >= openingTime)
                {
                    state = DoorState.Closed;
                }
                break;
            case DoorState.Open:
                // The door stays open for another openingTime before it starts closing.
                if (Time.time - timeMark >= openingTime)
                {
                    state = DoorState.Closing;
                    timeMark = Time.time;
                }
                
                break;
            default:
                break;
        }
    }

    private DoorOpeningSide GetSide(Collider other)
    {
        // Requires an Animal on the entering collider's object or one of its parents.
        bool isPositive = Vector3.Dot(other.gameObject.GetComponentInParent<Animal>().transform.forward, transform.right) >= 0f;
        if(isPositive)
        {
            return DoorOpeningSide.Positive;
        }
        else
        {
            return DoorOpeningSide.Negative;
        }
    }

    private int SideToAngleSign()
    {
        if(side == DoorOpeningSide.Positive)
        {
            return 1;
        }
        else
        {
            return -1;
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.layer == LayerMask.NameToLayer("TriggerCollider"))
        {
            // Entries while opening, open or closing are ignored, so the side stays fixed for a
            // whole cycle.
            if (state == DoorState.Closed)
            {
                side = GetSide(other);
                state = DoorState.Opening;
                timeMark = Time.time;
            }
        }
    }
}
