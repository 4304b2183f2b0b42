/*
 * Plays the shot feedback: a sound, a screen flash, and an unscaled DOTween sequence that kicks
 * the camera and the revolver, shakes the camera, then eases it back slightly. After the sequence
 * and a further delay it invokes the caller's callback.
 */
using DG.Tweening;
using UnityEngine;

public class Revolver : MonoBehaviour
{
    public static Revolver Instance;

    [Header("References")]
    [SerializeField] private Transform cameraTransform;
    [SerializeField] private ScreenFlash screenFlash;

    [Header("SlowMo & Timing")]
    [Range(0.1f, 0.25f)]
    [SerializeField] private float slowMoScale = 0.12f;
    [SerializeField] private float slowMoDuration = 0.15f;
    [SerializeField] private float postImpactDelay = 1.0f;

    [Header("Camera Recoil")]
    [SerializeField] private float cameraRecoilBack = 0.08f;
    [SerializeField] private float cameraShakeStrength = 0.015f;
    [SerializeField] private float cameraShakeDuration = 0.15f;
    [SerializeField] private float cameraRecoilFinal = 0.03f;
    [SerializeField] private float cameraRecoilFinalDuration = 0.12f;

    [Header("Revolver Recoil")]
    [SerializeField] private float revolverPunchDistance = 0.06f;
    [SerializeField] private float revolverPunchRotation = 8f;

    [Header("Flash")]
    [SerializeField] private float flashAlpha = 0.25f;
    [SerializeField] private float flashFadeDuration = 0.35f;

    [Header("Audio")]
    [SerializeField] private AudioSource audioSource;
    [SerializeField] private AudioClip fireClip;

    private void Awake()
    {
        Instance = this;

        // An AudioSource is added at runtime when none is assigned.
        if (audioSource == null)
            audioSource = gameObject.AddComponent<AudioSource>();
    }

    /// <summary>
    /// Play revolver shot + impact kick
    /// </summary>
    public void FireImpact(System.Action onComplete = null)
    {
        // Without a camera nothing plays and the callback is never invoked.
        if (cameraTransform == null)
        {
            Debug.LogError("Revolver: Camera Transform not assigned");
            return;
        }

        if (fireClip != null && audioSource != null)
            audioSource.PlayOneShot(fireClip);

        // Flash first
        screenFlash?.Flash(flashAlpha, flashFadeDuration);

        Sequence impactSeq = DOTween.Sequence();
        // Unscaled update keeps the whole kick running at real speed regardless of Time.timeScale.
        impactSeq.SetUpdate(true);

        // The four punches are joined, so camera and revolver kick together for slowMoDuration
        // (0.15 s by default); arguments after the duration are vibrato and elasticity.
        impactSeq
            .Append(
                cameraTransform.DOPunchPosition(
                    new Vector3(0f, 0.05f, -cameraRecoilBack),
                    slowMoDuration,
                    6,
                    0.8f)
            )
            .Join(
                cameraTransform.DOPunchRotation(
                    new Vector3(-3f, Random.Range(-0.5f, 0.5f), 0),
                    slowMoDuration,
                    5,
                    0.8f)
            )
            .Join(
                transform.DOPunchPosition(
                    -transform.forward * revolverPunchDistance,
                    slowMoDuration,
                    6,
                    1f)
            )
            .Join(
                transform.DOPunchRotation(
                    new Vector3(-revolverPunchRotation, 0f, 0f),
                    slowMoDuration,
                    6,
                    1f)
            );

        // The shake starts after the punches; its z strength is 0, so it moves the camera only
        // sideways and vertically.
        impactSeq.Append(
            cameraTransform.DOShakePosition(
                cameraShakeDuration,
                new Vector3(cameraShakeStrength, cameraShakeStrength, 0f),
                4,
                90,
                false,
                true)
        );

        // Computed at call time from the camera's pose before any kick, so it is 0.03 units behind
        // that pose by default.
        Vector3 finalCamTarget =
            cameraTransform.position - cameraTransform.forward * cameraRecoilFinal;

        impactSeq.Append(
            cameraTransform
                .DOMove(finalCamTarget, cameraRecoilFinalDuration)
                .SetEase(Ease.OutQuad)
        );

        // With defaults the callback fires after 0.15 + 0.15 + 0.12 s of sequence plus 1.0 s of
        // unscaled delay, about 1.42 s in total.
        impactSeq.OnComplete(() =>
        {
            DOVirtual.DelayedCall(
                postImpactDelay,
                () => onComplete?.Invoke(),
                true).SetUpdate(true);
        });
    }
}
