/*
 * Flashes a white overlay to a chosen alpha and fades it back out, restarting cleanly if it is
 * flashed again mid-fade.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ScreenFlash : MonoBehaviour
{
    [SerializeField] private Image image;
    private Tween flashTween;

    private void Awake()
    {
        // inicia invisível
        if (image != null)
        {
            image.color = new Color(1f, 1f, 1f, 0f);
        }
    }

    /// <summary>
    /// By default it jumps to alpha 0.25 and fades to zero over 0.3 seconds. Any earlier tween is
    /// killed first, so two fades never fight over the color.
    /// </summary>
    public void Flash(float alpha = 0.25f, float fadeOutDuration = 0.3f)
    {
        // mata flash anterior
        flashTween?.Kill();

        if (image == null)
            return;

        // aparece rápido
        image.color = new Color(1f, 1f, 1f, alpha);

        // desvanece
        flashTween = image
            .DOFade(0f, fadeOutDuration)
            .SetEase(Ease.OutQuad)
            .SetUpdate(true); // ignora timeScale
    }
}
