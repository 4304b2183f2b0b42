/*
 * Drives a clickable suspect. A click either shoots it while kill mode is active or opens its
 * dialogue panel with the camera focused on it. It starts with physics held still so the animator
 * moves it. On death it hands control to the Rigidbody, gets flung away, shrinks and is disabled,
 * and OnKilled tells listeners.
 */
using DG.Tweening;
using System;
using UnityEngine;

public class Suspect : MonoBehaviour
{
    [Header("Camera Points")]
    [SerializeField] private Transform cameraPoint;
    [SerializeField] private Transform killCameraPoint;
    [Header("UI")]
    [SerializeField] private SuspectWorldUI worldUI;

    [Header("Animation")]
    [SerializeField] private Animator animator;
    [SerializeField] private string idleState = "Idle";

    [Header("Gameplay")]
    [SerializeField] private bool isRealKiller;

    public bool IsRealKiller => isRealKiller;

    /// <summary>
    /// Blocks further clicks and a second Kill once the suspect has died.
    /// </summary>
    private bool isDead = false;

    [Header("Death Impulse")]
    [SerializeField] private float impulseForce = 6f;
    [SerializeField] private float upwardForce = 1.5f;
    [SerializeField] private float torqueForce = 3f;

    [Header("Death Scale")]
    [SerializeField] private float scaleDownDuration = 1.2f;
    [SerializeField] private Ease scaleEase = Ease.InQuad;


    private Rigidbody rb;

    public event Action<Suspect> OnKilled;

    private void Awake()
    {
        rb = GetComponent<Rigidbody>();
        // Falls back to an Animator on the same object when none is assigned.
        if (animator == null)
            animator = GetComponent<Animator>();

        if (animator != null && !string.IsNullOrEmpty(idleState))
            animator.Play(idleState);


        if (rb != null)
        {
            // Kinematic and without gravity, so the body stays put until Kill releases it.
            rb.isKinematic = true;
            rb.useGravity = false;
        }
    }

    private void OnMouseDown()
    {
        if (isDead) return;

        // Kill mode takes priority, so a click shoots the suspect instead of opening dialogue.
        if (KillModeManager.Instance != null && KillModeManager.Instance.IsKillMode)
        {
            KillModeManager.Instance.TryShoot(this);
            return;
        }

        // No new dialogue can start while another interaction is already open.
        if (InteractionManager.Instance.IsInteracting)
            return;

        InteractionManager.Instance.StartInteraction();

        // Ajusta a câmera
        CameraController.Instance.FocusOn(cameraPoint);

        // Abre o menu da vítima
        worldUI.Open(this);
    }

    public void StartKillSequence()
    {
        // fecha menu
        worldUI.CloseInstant();
        // Passes this suspect and its kill camera point, so kill mode knows both the target and
        // where to put the camera.
        KillModeManager.Instance.EnterKillMode(this, killCameraPoint);
    }

    public void Kill()
    {
        if (isDead) return;
        // Set before any other work, so a repeated call returns at the guard above.
        isDead = true;

        worldUI.CloseInstant();

        // Desativa animação
        animator.enabled = false;

        // Ativa física
        rb.isKinematic = false;
        rb.useGravity = true;

        // Aplica empurrão
        Vector3 dir = (transform.position - Camera.main.transform.position).normalized;

        // Pushes the body away from the camera and up. With the defaults that is an impulse of 6
        // along the direction plus 1.5 upward.
        rb.AddForce(dir * impulseForce + Vector3.up * upwardForce, ForceMode.Impulse);
        rb.AddTorque(UnityEngine.Random.insideUnitSphere * torqueForce, ForceMode.Impulse);

        // ---------- Animação de encolhimento ----------
        transform.DOScale(Vector3.zero, scaleDownDuration).SetEase(scaleEase).SetUpdate(true);

        // Disables the object once the shrink duration has passed.
        Invoke(nameof(HideObject), scaleDownDuration);

        // Listeners hear of the death at once, before the shrink finishes.
        OnKilled?.Invoke(this);
    }

    private void HideObject()
    {
        gameObject.SetActive(false);
    }
}
