/*
 * Fades a CanvasGroup between transparent and opaque black with DOTween, using the O and P keys as
 * shortcuts. Each fade kills the running tween first, so only one fade drives alpha at a time.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Blackscreen : MonoBehaviour
{
    public float fadeTime;

    CanvasGroup screen;
    Tween fadeTween;

    private void Awake() => screen = GetComponent<CanvasGroup>();

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.O)) Fade(true);
        if (Input.GetKeyDown(KeyCode.P)) Fade();
    }

    public void Fade(bool intoBlack = false, float time = -1)
    {
        // A time of -1 means use fadeTime. A time of exactly 0 sets alpha at once through Show or
        // Hide instead of starting a tween.
        if (time == -1) time = fadeTime;
        else
        {
            if (time == 0 && intoBlack)
            {
                fadeTween.Kill();
                Show();
                return;
            }
            else if (time == 0)
            {
                fadeTween.Kill();
                Hide();
                return;
            }
        }

        fadeTween.Kill();

        if (!intoBlack)
            fadeTween = screen.DOFade(0, time);
        else
            fadeTween = screen.DOFade(1, time);
    }

    public void Show()
    {
        screen.alpha = 1;
    }

    public void Hide()
    {
        screen.alpha = 0;
    }
}
