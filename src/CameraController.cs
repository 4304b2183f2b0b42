/*
 * Moves the camera between a fixed start pose and inspection points with paired DOTween position
 * and rotation tweens that share one duration and ease curve. FocusOn enters inspecting mode, and
 * ReturnToStart leaves it, either when called from outside or when Escape is pressed while
 * inspecting. Each move first kills the tweens still running so two moves never drive the
 * transform at once. When the rotation tween finishes, the look-offset component is told to adopt
 * the arrived rotation as its new base.
 */
using UnityEngine;
using DG.Tweening;

public class CameraController : MonoBehaviour
{
    public static CameraController Instance;

    [SerializeField] private AnimationCurve moveCurve;
    [SerializeField] private float moveDuration = 1.2f;

    /// <summary>
    /// The return pose is taken from these serialized values, not read from the transform at
    /// startup, so it must match the scene's intended resting view.
    /// </summary>
    [Header("Start Transform (Set in Inspector)")]
    [SerializeField] private Vector3 startPosition;
    [SerializeField] private Quaternion startRotation;

    [Header("Look Offset")]
    [SerializeField] private CameraLookOffset lookOffset;


    private Tween moveTween;
    private Tween rotateTween;
    /// <summary>
    /// True only between FocusOn and ReturnToStart; Update ignores Escape while it is false.
    /// </summary>
    private bool isInspecting;

    void Awake()
    {
        Instance = this;
    }

    void Update()
    {
        if (!isInspecting) return;

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            ReturnToStart();
        }
    }

    /// <summary>
    /// Camera moves to the specified inspection point
    /// </summary>
    public void FocusOn(Transform cameraPoint)
    {
        // Killing first stops a half-finished move from continuing to pull the camera toward its
        // old target.
        KillTweens();

        isInspecting = true;

        moveTween = transform
            .DOMove(cameraPoint.position, moveDuration)
            .SetEase(moveCurve);

        rotateTween = transform
            .DORotateQuaternion(cameraPoint.rotation, moveDuration)
            .SetEase(moveCurve)
            .OnComplete(() =>
            {
                // Runs only when the rotation tween completes; a tween killed by a newer move
                // skips it, and the newer move rebinds instead.
                lookOffset?.RebindBaseRotation();
            });
    }

    /// <summary>
    /// Camera returns to its original position
    /// </summary>
    public void ReturnToStart()
    {
        KillTweens();

        isInspecting = false;

        moveTween = transform
            .DOMove(startPosition, moveDuration)
            .SetEase(moveCurve);

        rotateTween = transform
            .DORotateQuaternion(startRotation, moveDuration)
            .SetEase(moveCurve)
            .OnComplete(() =>
            {
                lookOffset?.RebindBaseRotation();
            });
    }

    private void KillTweens()
    {
        moveTween?.Kill();
        rotateTween?.Kill();
    }
}
