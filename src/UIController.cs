/*
 * Drives the HUD: the money text, a full-screen fade, a progress bar with its icon, and the main
 * buttons. Fades and progress fills each run as a real-time tween through Play. Play stops the
 * earlier tween of the same kind, so a new call replaces an unfinished one.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UIController : MonoBehaviour
{
    private static UIController instance;

    public Text moneyText;
    public Image fadeImage;
    public StatBar progressBar;
    public Image progressIcon;
    public GameObject mainButtons;

    private Coroutine fadeCoroutine;
    private Coroutine progressCoroutine;

    public static UIController Instance
    {
        get
        {
            if (instance == null)
                instance = FindObjectOfType<UIController>();

            return instance;
        }
    }

    public void SetMoney(int money)
    {
        moneyText.text = money.ToString();
    }

    public void FadeTo(Color color, float duration)
    {
        Color from = fadeImage.color;
        // The start color is captured when FadeTo is called, so a fade started mid-fade goes on
        // from the color already reached.
        fadeCoroutine = Play(fadeCoroutine, duration, t => fadeImage.color = Color.Lerp(from, color, t), null);
    }

    public void ShowProgressBar(Sprite icon, float from, float to, float duration, bool hideAtEnd)
    {
        progressBar.gameObject.SetActive(true);
        progressIcon.sprite = icon;
        // A replaced tween never runs its end action, so only the latest call decides whether the
        // bar is hidden.
        progressCoroutine = Play(progressCoroutine, duration, t => progressBar.fillAmount = Mathf.Lerp(from, to, t),
            () => progressBar.gameObject.SetActive(!hideAtEnd));
    }

    public void SetMainButtons(bool show)
    {
        mainButtons.SetActive(show);
    }

    Coroutine Play(Coroutine running, float duration, Action<float> apply, Action end)
    {
        if (running != null)
            StopCoroutine(running);

        return StartCoroutine(Tween(duration, apply, end));
    }

    /// <summary>
    /// Applies 0..1 over duration seconds of real time, so it also runs while the game is paused.
    /// </summary>
    IEnumerator Tween(float duration, Action<float> apply, Action end)
    {
        float start = Time.realtimeSinceStartup;
        float t = 0;
        while (t < 1)
        {
            // A duration of zero or less gives 1 at once, so the final value is applied on the
            // first pass and the loop ends.
            t = duration > 0 ? Mathf.Clamp01((Time.realtimeSinceStartup - start) / duration) : 1;
            apply(t);
            yield return null;
        }

        if (end != null)
            end();
    }
}
