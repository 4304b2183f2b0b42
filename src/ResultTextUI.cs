/*
 * Shows a single result message with a fade and scale-up, optionally hiding it afterwards. Both
 * showing and hiding kill any running sequence first, and hiding deactivates the object until the
 * next Show.
 */
using UnityEngine;
using DG.Tweening;
using TMPro;

public class ResultTextUI : MonoBehaviour
{
    public static ResultTextUI Instance;

    [SerializeField] private TMP_Text text;

    [SerializeField] private float showDuration = 1.5f;

    private Sequence currentSequence;

    void Awake()
    {
        Instance = this;
        text.text = "";
    }

    public void Show(string message, bool autoHide = true)
    {
        currentSequence?.Kill();

        gameObject.SetActive(true);

        text.text = message;
        text.alpha = 0f;
        text.transform.localScale = Vector3.one * 0.9f;

        currentSequence = DOTween.Sequence();
        // Unscaled update keeps the animation running regardless of Time.timeScale.
        currentSequence.SetUpdate(true);

        currentSequence
            .Append(text.DOFade(1f, 0.4f))
            .Join(text.transform.DOScale(1f, 0.4f).SetEase(Ease.OutBack));

        if (autoHide)
        {
            // By default the text shows for 0.4 s of fade plus 1.5 s, then hides.
            currentSequence.AppendInterval(showDuration);
            currentSequence.OnComplete(HideInstant);
        }
    }

    public void HideInstant()
    {
        currentSequence?.Kill();

        // Deactivating the object hides it; Show reactivates it.
        gameObject.SetActive(false);
        text.alpha = 0f;
    }
}
