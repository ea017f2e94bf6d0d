/*
 * Animates a UI Text by appending a dot to its original text every two seconds, up to three dots,
 * and then starting over. OnEnable restarts the coroutine and OnDisable stops it. startText is
 * captured once, at Awake.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LoadingText : MonoBehaviour
{
    private Text loadingText;
    private string startText = string.Empty;
    private string loadText = string.Empty;
    private CustomYieldInstruction yiRealtime;
    private YieldInstruction yi;
    private bool isLoading = false;
    private Coroutine loadCoroutine;

    private void Awake()
    {
        yi = new WaitForSeconds(2f);
        yiRealtime = new WaitForSecondsRealtime(2f);

        loadingText = GetComponent<Text>();
        if (loadingText)
        {
            startText = loadingText.text;
        }
    }

    private void OnEnable()
    {
        if (loadingText)
        {
            isLoading = true;
            if (loadCoroutine != null)
            {
                StopCoroutine(loadCoroutine);
            }
            loadCoroutine = StartCoroutine(LoadText());
        }
    }

    private void OnDisable()
    {
        if (isLoading)
        {
            StopCoroutine(loadCoroutine);
            loadCoroutine = null;
            isLoading = false;
        }
    }

    IEnumerator LoadText()
    {
        int i = 0;
        loadText = startText;
        loadingText.text = loadText;
        // The time scale is read once, when the coroutine starts. While the game is paused,
        // realtime waits keep the dots moving. A later change of timeScale does not switch which
        // wait is used.
        bool isTimeOff = Time.timeScale == 0;

        while (isLoading)
        {
            if (isTimeOff)
            {
                yield return yiRealtime;
            }
            else
            {
                yield return yi;
            }
            i++;
            // The counter runs 1, 2, 3 while adding dots and resets to the bare text at 4, so one
            // cycle is four two-second steps.
            if (i <= 3)
            {
                loadText += ".";
            }
            else
            {
                loadText = startText;
                i = 0;
            }

            loadingText.text = loadText;
        }
    }
}
