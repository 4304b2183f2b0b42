using UnityEngine;

/// <summary>
/// Owns the aim-and-shoot state for one target at a time; Escape leaves it without firing.
/// </summary>
public class KillModeManager : MonoBehaviour
{
    public static KillModeManager Instance;

    private Suspect currentTarget;
    private bool isKillMode;

    [Header("Revolver Effects")]
    [SerializeField] private RevolverMuzzleEffect muzzleEffect;

    public bool IsKillMode => isKillMode;

    void Awake()
    {
        Instance = this;
    }

    void Update()
    {
        if (!isKillMode) return;

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            CancelKillMode();
        }
    }

    /// <summary>
    /// Enter kill mode and focus camera on suspect
    /// </summary>
    public void EnterKillMode(Suspect suspect, Transform killCameraPoint)
    {
        // Entering again while already aiming is ignored, so the first target stays chosen.
        if (isKillMode) return;

        isKillMode = true;
        currentTarget = suspect;

        InteractionManager.Instance.StartInteraction();
        CameraController.Instance.FocusOn(killCameraPoint);

        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;
    }

    /// <summary>
    /// Called when revolver fires at a suspect
    /// </summary>
    public void TryShoot(Suspect suspect)
    {
        // Only the suspect that opened kill mode can be shot; any other is ignored.
        if (!isKillMode || suspect != currentTarget)
            return;

        suspect.Kill();

        muzzleEffect?.Play();

        // Kill mode ends at the shot, and the level's win or lose flow now holds the interaction.
        // The camera returns only after the recoil sequence and its post-impact delay finish, so it
        // does not return mid-kick.
        isKillMode = false;
        Revolver.Instance.FireImpact(() =>
        {
            ExitKillMode();
        });
    }

    /// <summary>
    /// Cancels kill mode without shooting
    /// </summary>
    public void CancelKillMode()
    {
        if (!isKillMode) return;

        ExitKillMode();
        InteractionManager.Instance.EndInteraction();
    }

    private void ExitKillMode()
    {
        isKillMode = false;
        currentTarget = null;

        CameraController.Instance.ReturnToStart();
    }
}
