/*
 * Unlocks debug cheats after a run of taps that alternate between the left and right quarters of
 * the screen, each within timeBetweenTap seconds of the one before. Update passes each press to
 * CheckCheatCode only while BuildFlags.cheats is set and cheats are not yet unlocked. On the tenth
 * valid tap it shows the assigned cheat objects, or grants money through the game manager if they
 * are not assigned.
 */
using UnityEngine;

public class CheatsFullVersion : MonoBehaviour
{
    private int taps = 0;
    private int screenLeftEdge;
    private int screenRightEdge;
    private int heightScreen;
    float lastTapTime = -1f;
    public float timeBetweenTap = 3;

    private bool isCheatsActivated = false;
    public GameObject AddMoneyButton;
    public GameObject ClearDataButton;
    public GameObject CheatsContainer;

    void Awake()
    {
        // The left zone is x below a quarter of the width and the right zone is x above three
        // quarters. For example, 1000 pixels gives 250 and 750. The edges are fixed at Awake.
        screenLeftEdge = Screen.width / 4;
        screenRightEdge = screenLeftEdge * 3;
        heightScreen = Screen.height;
        isCheatsActivated = false;
    }

    void Update()
    {
        if (!isCheatsActivated && BuildFlags.cheats)
		{
			if (Input.GetMouseButtonDown(0))
			{
                		CheckCheatCode(Input.mousePosition, Time.realtimeSinceStartup);
			}
		}

    }

    void CheckCheatCode(Vector3 mousePos, float curTime)
    {
        taps++;
        if (taps == 1)
        {
            lastTapTime = curTime;
        }

        // Odd counts (1st, 3rd, ...) must land in the left zone and even counts in the right zone.
        // A miss, or a gap longer than timeBetweenTap, resets the count to zero, and the missed
        // tap itself is not counted.
        if (taps % 2 == 1)
        {
            if (mousePos.x < screenLeftEdge)
            {
                if (curTime - lastTapTime <= timeBetweenTap)
                {
                    lastTapTime = curTime;
                }
                else
                {
                    taps = 0;
                }
            }
            else
            {
                taps = 0;
            }
        }
        else
        {
            if (mousePos.x > screenRightEdge)
            {
                if (curTime - lastTapTime <= timeBetweenTap)
                {
                    lastTapTime = curTime;
                }
                else
                {
                    taps = 0;
                }
            }
            else
            {
                taps = 0;
            }
        }

        // Ten taps are five left-right pairs.
        if (taps >= 10)
        {
            // Without both buttons or the container, the code grants 10000 money instead and stays
            // usable, because isCheatsActivated remains false.
            if ((AddMoneyButton && ClearDataButton) || CheatsContainer)
            {

                if (AddMoneyButton)
                    AddMoneyButton.SetActive(true);
                if (ClearDataButton)
                    ClearDataButton.SetActive(true);
                if (CheatsContainer)
                    CheatsContainer.SetActive(true);

                isCheatsActivated = true;
            }
            else if (GameCore.GameManager.Instance)
            {
                GameCore.GameManager.Instance.AddMoney(10000);
            }

            taps = 0;
        }
    }

}
