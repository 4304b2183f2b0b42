/*
 * Plays a muzzle flash with optional particles and a light that flickers and then fades to dark.
 * Awake starts the light dark, and each Play builds an unscaled tween sequence from flashIntensity
 * down to zero.
 */
using UnityEngine;
using DG.Tweening;

public class RevolverMuzzleEffect : MonoBehaviour
{
    [Header("Muzzle Flash Light")]
    [SerializeField] private Light muzzleLight;
    [SerializeField] private float flashIntensity = 8f;
    [SerializeField] private float fadeDuration = 0.4f;

    [Header("Optional Particles")]
    [SerializeField] private ParticleSystem muzzleParticles;

    [Header("Randomness")]
    [SerializeField] private float randomFlicker = 0.2f;

    private float originalIntensity;

    void Awake()
    {
        if (muzzleLight != null)
        {
            // Darkened at startup so the light stays off until fired.
            originalIntensity = muzzleLight.intensity;
            muzzleLight.intensity = 0f;
        }
    }

    /// <summary>
    /// Play muzzle flash (light + particles)
    /// </summary>
    public void Play()
    {
        // Particles
        if (muzzleParticles != null)
            muzzleParticles.Play();

        // Light flash
        if (muzzleLight != null)
        {
            muzzleLight.intensity = flashIntensity;

            Sequence seq = DOTween.Sequence();
            seq.SetUpdate(true);

            // The dip is a random fraction up to randomFlicker: with intensity 8 and a roll of
            // 0.15 it drops to 6.8 in 0.05 s.
            seq.Append(
                muzzleLight.DOIntensity(
                    flashIntensity * (1f - Random.Range(0f, randomFlicker)),
                    0.05f)
            );

            seq.Append(
                muzzleLight.DOIntensity(
                    flashIntensity,
                    0.05f)
            );

            // The flicker and recovery take 0.1 s, so by default the light is dark 0.5 s after
            // Play.
            seq.Append(
                muzzleLight.DOIntensity(
                    0f,
                    fadeDuration)
                .SetEase(Ease.OutQuad)
            );
        }
    }
}
