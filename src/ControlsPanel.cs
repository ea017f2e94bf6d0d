/*
 * Turns pointer drags on a UI panel into a per-frame look vector. The event handlers add up drag
 * movement between frames; Update scales the sum by multiplier over screen height into
 * currentVector and clears it, so currentVector holds only the latest frame's movement. The
 * handlers are public so they can be wired to event triggers.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ControlsPanel : MonoBehaviour
{
    private static ControlsPanel instance;
    
    public float multiplier = 5f;

    public Vector3 currentVector;
    public Transform moveTarget;
    public Transform moveTargetX;
    public bool active { get; private set; }


    private Vector2 deltaVector2;
    private Vector2 lastPoint;

    public static ControlsPanel Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<ControlsPanel>();
            }
            return instance;
        }
    }

    /// <summary>
    /// Setting the start point here keeps the first Drag from measuring against an old position.
    /// </summary>
    public void PointerDown(BaseEventData eventData)
    {
        PointerEventData pointerEvetData = eventData as PointerEventData;

        lastPoint = pointerEvetData.position;

        active = true;
    }

    public void Drag(BaseEventData eventData)
    {
        PointerEventData pointerEvetData = eventData as PointerEventData;
        // Old minus new, so dragging right or up gives negative components: moving 20 px right on
        // a 1000 px tall screen with multiplier 5 gives x = -0.1.
        deltaVector2 += (lastPoint - pointerEvetData.position);
        lastPoint = pointerEvetData.position;

        active = true;
    }

    /// <summary>
    /// active stays true until this handler runs.
    /// </summary>
    public void PointerExit(BaseEventData eventData)
    {
        active = false;
        currentVector = Vector3.zero;
    }

    public void Update()
    {
        // Dividing by screen height keeps the sensitivity the same across resolutions.
        currentVector = (multiplier * deltaVector2 / Screen.height);
        deltaVector2 = Vector2.zero;
    }
}
