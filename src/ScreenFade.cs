/*
 * Provides one shared full-screen fade. A black image is tweened to opaque or to transparent, and
 * an optional callback runs when the fade ends.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;

public class ScreenFade : MonoBehaviour
{
    public static ScreenFade Instance;

    [SerializeField] private float fadeDuration = 0.6f;
    [SerializeField] private Image fadeImage;

    private void Awake()
    {
        // The latest instance to wake becomes the shared one.
        Instance = this;
        fadeImage.color = new Color(0, 0, 0, 0); // inicio transparente
        gameObject.SetActive(true);
    }

    public void FadeIn(Action onComplete = null)
    {
        // SetUpdate(true) runs the tween on unscaled time, so the fade still plays while the game
        // is paused with timeScale at 0.
        fadeImage.DOFade(1f, fadeDuration)
            .SetUpdate(true)
            .OnComplete(() => onComplete?.Invoke());
    }

    public void FadeOut(Action onComplete = null)
    {
        fadeImage.DOFade(0f, fadeDuration)
            .SetUpdate(true)
            .OnComplete(() => onComplete?.Invoke());
    }
}
