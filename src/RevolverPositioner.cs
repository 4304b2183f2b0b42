/*
 * Holds a single revolver instance and can snap it instantly to an idle pose. SnapToIdle kills the
 * stored tweens, then copies idleLocal's local position and rotation.
 */
using DG.Tweening;
using UnityEngine;

public class RevolverPositioner : MonoBehaviour
{
    public static RevolverPositioner Instance;

    [Header("Idle Transform (LOCAL)")]
    [SerializeField] private Transform idleLocal;

    [Header("Tween")]
    [SerializeField] private float moveDuration = 0.6f;
    [SerializeField] private Ease moveEase = Ease.OutCubic;

    private Tween moveTween;
    private Tween rotateTween;

    private void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Instantly snaps revolver to Idle transform
    /// </summary>
    public void SnapToIdle()
    {
        KillTweens();

        // The copied values are local, so the poses match in space only when both transforms share
        // a parent.
        transform.localPosition = idleLocal.localPosition;
        transform.localRotation = idleLocal.localRotation;
    }

    private void KillTweens()
    {
        moveTween?.Kill();
        rotateTween?.Kill();
    }
}
