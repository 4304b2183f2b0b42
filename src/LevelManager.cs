using System.Collections;
using UnityEngine;

/// <summary>
/// Serializable so the level array can be filled in the Inspector.
/// </summary>
[System.Serializable]
public class LevelData
{
    public GameObject levelRoot;                           // snow & decoration to turn this level off
    public Suspect[] suspects;                             // suspects

    [Header("Newspaper")]
    public NewspaperUI newspaper;

    [TextArea(2, 4)]
    public string winText;
}

public class LevelManager : MonoBehaviour
{
    public static LevelManager Instance;

    [SerializeField] private LevelData[] levels;

    [Header("Intro Timings")]
    [SerializeField] private float newspaperShowDelay = 0.5f;
    [SerializeField] private float newspaperVisibleTime = 2.5f;

    [Header("Lose Text")]
    [TextArea(2, 4)]
    [SerializeField] private string loseText = "YOU FAILED";

    private int currentLevelIndex;
    private bool isResolving;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        LoadLevel(0);
    }

    public void LoadLevel(int index)
    {
        // Every level root is hidden before the chosen one is shown, so only one level is active.
        foreach (var l in levels)
            l.levelRoot.SetActive(false);

        currentLevelIndex = index;
        // Clearing this lets the first kill in the freshly loaded level resolve it.
        isResolving = false;
        // Input blocked by the win or lose flow comes back with the loaded level.
        InteractionManager.Instance.EndInteraction();

        LevelData level = levels[currentLevelIndex];
        level.levelRoot.SetActive(true);
        foreach (var s in level.suspects)
        {
            // Removing before adding keeps one subscription per suspect when a level is reloaded
            // after a loss.
            s.OnKilled -= OnSuspectKilled;
            s.OnKilled += OnSuspectKilled;
        }

        StartCoroutine(LevelIntro(level));
    }

    private void OnSuspectKilled(Suspect suspect)
    {
        // Only the first kill after a load decides the outcome; later kills are ignored until
        // LoadLevel clears the flag.
        if (isResolving)
            return;

        isResolving = true;

        if (suspect.IsRealKiller)
            StartCoroutine(WinFlow());
        else
            StartCoroutine(LoseFlow());
    }

    private IEnumerator WinFlow()
    {
        InteractionManager.Instance.BlockInteraction();

        ScreenFade.Instance.FadeIn();
        // Realtime waits run the same regardless of Time.timeScale.
        yield return new WaitForSecondsRealtime(0.7f);

        // With three levels, index 2 is final: the win text stays up and no further level loads.
        bool isFinalLevel = currentLevelIndex == levels.Length - 1;

        ResultTextUI.Instance.Show(
            levels[currentLevelIndex].winText,
            autoHide: !isFinalLevel
        );

        yield return new WaitForSecondsRealtime(2.2f);

        if (!isFinalLevel)
        {
            ResultTextUI.Instance.HideInstant();

            // LoadLevel ends the blocked interaction and starts the next level's intro.
            LoadLevel(currentLevelIndex + 1);

            ScreenFade.Instance.FadeOut();
            yield return new WaitForSecondsRealtime(0.7f);
        }
        else
        {
            // On the final level nothing reloads; the flow only logs a message.
            Debug.Log("Последний уровень пройден — финальный текст победы остался на экране.");
        }
    }

    private IEnumerator LoseFlow()
    {
        InteractionManager.Instance.BlockInteraction();

        ScreenFade.Instance.FadeIn();
        yield return new WaitForSecondsRealtime(0.7f);

        ResultTextUI.Instance.Show(loseText, true);

        yield return new WaitForSecondsRealtime(2.2f);

        ResultTextUI.Instance.HideInstant();

        // A loss reloads the same index, resetting that level's state and subscriptions.
        LoadLevel(currentLevelIndex);

        ScreenFade.Instance.FadeOut();
        yield return new WaitForSecondsRealtime(0.7f);
    }

    private IEnumerator LevelIntro(LevelData level)
    {
        ScreenFade.Instance.FadeIn();
        yield return new WaitForSecondsRealtime(0.7f);

        if (level.newspaper != null)
        {
            yield return new WaitForSecondsRealtime(newspaperShowDelay);

            // The first level's newspaper is not opened here; OpenNewspaper opens it when called.
            if(currentLevelIndex!=0)
            {
                level.newspaper.gameObject.SetActive(true);
                level.newspaper.Open();
                // Indexing the previous level is only reached when the current index is not 0.
                if (levels[currentLevelIndex - 1].newspaper != null)
                    levels[currentLevelIndex - 1].newspaper.gameObject.SetActive(false);
            }
        }

        
        yield return new WaitForSecondsRealtime(0.6f);
        ScreenFade.Instance.FadeOut();


        yield return new WaitForSecondsRealtime(0.7f);
    }

    /// <summary>
    /// Opens the current level's newspaper if it has one.
    /// </summary>
    public void OpenNewspaper()
    {
        if (levels[currentLevelIndex].newspaper != null)
            levels[currentLevelIndex].newspaper.Open();
    }
}
