/*
 * Shows a cooldown overlay on the parent button: SetTimer starts a countdown of xTime times
 * CD_multiplier, and each LateUpdate keeps the button disabled while the countdown runs and sets
 * this Image's fill to the remaining share.
 */
using UnityEngine;
using UnityEngine.UI;

public class btnCd : MonoBehaviour
{

    public float timer;
    public float duration;
    public float startTimer;
    public int water;
    public int energy;
    public float CD_multiplier = 1f;

    private Button button;

    void Start()
    {
        // The Button sits on the parent, so this object has to be its child.
        button = transform.parent.GetComponent<Button>();
    }

    // Update is called once per frame
    void LateUpdate()
    {
        if (timer > Time.time)
        {
            GetComponent<Image>().enabled = true;
            button.interactable = false;
        }
        else
        {
            button.interactable = true;
        }

        // Remaining share: a 3 s duration with 1.5 s left gives 0.5; after expiry the value is
        // negative, which the Image clamps to empty.
        GetComponent<Image>().fillAmount = (timer - Time.time)/duration;
    }

    public void SetTimer(float xTime)
    {
        duration = xTime * CD_multiplier;
        startTimer = Time.time;
        timer = Time.time + duration;
    }
}
