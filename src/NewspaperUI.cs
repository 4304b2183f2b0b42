/*
 * Slides and fades a newspaper panel in and out, setting its text from a serialized string on each
 * open. Awake records the panel's placed position as the shown pose and starts it hidden above
 * that position, fully transparent. M toggles the panel and Escape closes it when it is open.
 */
using UnityEngine;
using DG.Tweening;

public class NewspaperUI : MonoBehaviour
{
    [SerializeField] private TMPro.TMP_Text newspaperText;
    [TextArea(5, 15)]
    [SerializeField] private string detailsText;

    [Header("Animation")]
    [SerializeField] private float animDuration = 0.6f;
    [SerializeField] private float startYOffset = 300f;
    [SerializeField] private Ease moveEase = Ease.OutCubic;

    private RectTransform rect;
    private CanvasGroup canvasGroup;

    private Vector2 hiddenPos;
    private Vector2 shownPos;

    private bool isOpen;
    private Sequence seq;

    void Awake()
    {
        rect = GetComponent<RectTransform>();
        canvasGroup = GetComponent<CanvasGroup>();

        // With the panel placed at (0,0) and startYOffset 300, the hidden position is (0,300).
        shownPos = rect.anchoredPosition;
        hiddenPos = shownPos + Vector2.up * startYOffset;

        rect.anchoredPosition = hiddenPos;
        canvasGroup.alpha = 0f;
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.M))
        {
            if (isOpen)
                Close();
            else
                Open();
        }

        if (isOpen && Input.GetKeyDown(KeyCode.Escape))
        {
            Close();
        }
    }

    public void Open()
    {
        if (isOpen) return;

        // Text is reassigned on every open.
        newspaperText.text = detailsText;

        // Killing the old sequence lets an open interrupt a running close cleanly, and the
        // reverse.
        seq?.Kill();
        seq = DOTween.Sequence();

        seq.Join(
            rect.DOAnchorPos(shownPos, animDuration)
                .SetEase(moveEase)
        );

        // The fade takes 0.48 s of the 0.6 s move, so the panel is opaque before it settles.
        seq.Join(
            canvasGroup.DOFade(1f, animDuration * 0.8f)
        );

        // Set immediately rather than on completion, so a toggle mid-animation reverses it.
        isOpen = true;
    }

    public void Close()
    {
        if (!isOpen) return;

        seq?.Kill();
        seq = DOTween.Sequence();

        seq.Join(
            rect.DOAnchorPos(hiddenPos, animDuration)
                .SetEase(Ease.InCubic)
        );

        // The closing fade takes 0.36 s, so the panel is invisible before the slide ends.
        seq.Join(
            canvasGroup.DOFade(0f, animDuration * 0.6f)
        );

        isOpen = false;
    }
}
