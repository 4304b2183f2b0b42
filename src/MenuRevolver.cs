using UnityEngine;
using DG.Tweening;
using System.Collections;

/// <summary>
/// Clickable menu revolver: it flies into a camera-local pose, hands aiming over to
/// RevolverLookAtCursor, then opens the first newspaper.
/// </summary>
public class MenuRevolver : MonoBehaviour
{
    [Header("Move Settings")]
    [SerializeField] private float moveDuration = 1.0f;
    [SerializeField] private Ease moveEase = Ease.InOutSine;

    [Header("Target Transform (Local to Camera)")]
    [SerializeField] private Transform playerRevolverPoint; // ← локальная цель внутри камеры

    [Header("Scripts")]
    [SerializeField] private RevolverLookAtCursor lookAtScript;

    [Header("Delay before starting level")]
    [SerializeField] private float postMoveDelay = 0.7f;   // ← время ожидания после окончания движения


    private bool isMoving;

    void Awake()
    {
        // Aiming stays off until the revolver has landed, so it does not turn while still on the
        // menu.
        if (lookAtScript != null)
            lookAtScript.enabled = false;
    }

    void OnMouseDown()
    {
        // Clicks during the flight, or with no target point set, do nothing.
        if (isMoving || playerRevolverPoint == null) return;

        StartSequence();
    }

    void StartSequence()
    {
        isMoving = true;

        // Возвращаем камеру назад
        CameraController.Instance.ReturnToStart();

        // Перемещаем револьвер как ДОЧЕРНИЙ объект камеры
        transform
            .DOLocalMove(playerRevolverPoint.localPosition, moveDuration)
            .SetEase(moveEase);

        // The target is read in local space, so playerRevolverPoint must share the revolver's
        // parent for the two poses to match.
        transform
            .DOLocalRotateQuaternion(playerRevolverPoint.localRotation, moveDuration)
            .SetEase(moveEase)
            .OnComplete(() =>
            {
                // После приземления включаем LookAtCursor
                if (lookAtScript != null)
                    lookAtScript.enabled = true;

                isMoving = false;

                // Отключаем MenuRevolver чтобы его нельзя было нажать второй раз
                this.enabled = false;
                // Turning off the collider stops further clicks from reaching OnMouseDown.
                GetComponent<Collider>().enabled = false;

                // Даем времени револьверу постоять и потом открываем газету
                StartCoroutine(StartLevelAfterDelay());
            });
    }
    IEnumerator StartLevelAfterDelay()
    {
        // This is a scaled-time wait, unlike LevelManager's realtime ones, so it follows
        // Time.timeScale.
        yield return new WaitForSeconds(postMoveDelay);

        // теперь уровень стартует через газету
        LevelManager.Instance.OpenNewspaper();
    }
}
