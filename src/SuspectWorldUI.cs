/*
 * Runs a suspect's dialogue panel. Open grows the panel and then types the configured lines one
 * character at a time; key presses either finish the current line or advance to the next. Escape,
 * or advancing past the last line, closes the panel, returns the camera and ends the interaction.
 * inputBlocked ignores keys during the opening and closing animations. CloseInstant hides
 * everything at once for the kill sequence, and currentSuspect remembers who opened the panel so
 * the kill button acts on that suspect.
 */
using System.Collections;
using DG.Tweening;
using TMPro;
using UnityEngine;

public class SuspectWorldUI : MonoBehaviour
{
    [Header("UI")]
    [SerializeField] private TMP_Text nameText;
    [SerializeField] private TMP_Text dialogueText;

    [Header("Panel Animation")]
    [SerializeField] private float scaleDuration = 0.35f;
    [SerializeField] private Ease showEase = Ease.OutBack;

    [Header("Typewriter")]
    [SerializeField] private float charDelay = 0.03f;

    [Header("Data")]
    [SerializeField] private string suspectName;
    [SerializeField, TextArea(3, 6)] private string[] lines;

    /// <summary>
    /// Index into lines of the line being typed or shown.
    /// </summary>
    private int currentIndex = 0;
    private bool isActive = false;
    private bool isTyping = false;
    /// <summary>
    /// True while the panel scales in or out, so Update ignores input.
    /// </summary>
    private bool inputBlocked = false;

    private Coroutine typingRoutine;
    private Tween punchTween;
    private Tween openTween;
    private Suspect currentSuspect;

    [Header("Panel Punch")]
    [SerializeField] private float punchScale = 0.06f;
    [SerializeField] private float punchDuration = 0.15f;

    private void Awake()
    {
        // Starts shrunk and hidden until Open is called.
        transform.localScale = Vector3.zero;
        gameObject.SetActive(false);
    }

    private void Update()
    {
        if (!isActive || inputBlocked)
            return;
        // Escape stops typing, closes the panel and restores the camera and interaction state, the
        // same as finishing the last line.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            StopTyping(); 
            Close();
            CameraController.Instance.ReturnToStart();
            InteractionManager.Instance.EndInteraction();
            return;
        }

        // M and right-click return early, so they neither punch the panel nor advance the text.
        if (Input.GetKeyDown(KeyCode.M))
            return;

        if (Input.GetMouseButtonDown(1))
            return;

        // Any other key or mouse press punches the panel, then either completes the current line
        // or moves on to the next.
        if (Input.anyKeyDown)
        {
            PunchPanel();

            if (isTyping)
                SkipTyping();
            else
                ShowNextLine();
        }
    }


    public void Open(Suspect suspect)
    {
        currentSuspect = suspect;

        currentIndex = 0;

        nameText.text = suspectName;

        gameObject.SetActive(true);
        transform.localScale = Vector3.zero;

        isActive = true;

        inputBlocked = true;

        // Typing starts only after the grow tween finishes, and it begins at lines[0], so lines
        // needs at least one entry.
        openTween = transform.DOScale(1f, scaleDuration)
            .SetEase(showEase)
            .OnComplete(() =>
            {
                inputBlocked = false;
                StartTyping(lines[currentIndex]);
            });
    }

    private void ShowNextLine()
    {
        currentIndex++;

        // Past the last line, the panel closes, the camera returns and the interaction ends.
        if (currentIndex >= lines.Length)
        {
            Close();
            CameraController.Instance.ReturnToStart();
            InteractionManager.Instance.EndInteraction();
            return;
        }

        StartTyping(lines[currentIndex]);
    }

    private void StartTyping(string text)
    {
        // Stops any running typewriter, so two coroutines never write into the same text.
        StopTyping();
        typingRoutine = StartCoroutine(TypeRoutine(text));
    }

    private IEnumerator TypeRoutine(string text)
    {
        isTyping = true;
        dialogueText.text = "";

        foreach (char c in text)
        {
            dialogueText.text += c;
            // For example, a 40-character line at 0.03 seconds per character takes about 1.2
            // seconds to type.
            yield return new WaitForSeconds(charDelay);
        }

        isTyping = false;
    }

    private void SkipTyping()
    {
        StopTyping();
        // Shows the whole current line at once.
        dialogueText.text = lines[currentIndex];
        isTyping = false;
    }

    private void StopTyping()
    {
        if (typingRoutine != null)
        {
            StopCoroutine(typingRoutine);
            typingRoutine = null;
        }
    }

    private void PunchPanel()
    {
        // Kills a punch that is still running, so punches don't stack on the panel's scale.
        punchTween?.Kill();

        punchTween = transform.DOPunchScale(
            Vector3.one * punchScale,
            punchDuration,
            1,
            0.5f
        );
    }


    public void Close()
    {
        isActive = false;
        // Input stays blocked until the shrink finishes and the object is disabled.
        inputBlocked = true;

        StopTyping();

        transform.DOScale(0f, scaleDuration)
            .SetEase(Ease.InBack)
            .OnComplete(() =>
            {
                gameObject.SetActive(false);
                inputBlocked = false;
            });
    }
    
    public void CloseInstant()
    {
        isActive = false;
        // Input is unblocked at once, since there is no closing tween to wait for.
        inputBlocked = false;
        StopTyping();
        // A grow tween still running would rescale the hidden panel and start typing on it.
        openTween?.Kill();

        transform.localScale = Vector3.zero;
        gameObject.SetActive(false);
    }

    public void KillButtonPressed()
    {
        // Hands control to the suspect that opened this panel.
        currentSuspect.StartKillSequence();
    }

}
