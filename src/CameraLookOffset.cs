/*
 * Adds a small mouse-driven look-around on top of the camera's current local rotation. Update
 * accumulates mouse deltas into clamped yaw and pitch targets, and LateUpdate eases the rotation
 * toward the base rotation combined with that offset. RebindBaseRotation adopts the current
 * rotation as the new base and clears the offset.
 */
using UnityEngine;

public class CameraLookOffset : MonoBehaviour
{
    [Header("Look Offset")]
    [SerializeField] private float sensitivity = 2.5f;
    [SerializeField] private float maxAngle = 4f;
    [SerializeField] private float smooth = 8f;

    private float targetX;
    private float targetY;

    private Quaternion baseRotation;

    void Awake()
    {
        // Store current camera rotation as base
        baseRotation = transform.localRotation;
    }

    void Update()
    {
        float mouseX = Input.GetAxis("Mouse X");
        float mouseY = Input.GetAxis("Mouse Y");

        targetX += mouseX * sensitivity;
        // Subtracting makes upward mouse movement a negative pitch, which tilts the view up.
        targetY -= mouseY * sensitivity;

        // With sensitivity 2.5 and maxAngle 4, a single mouse delta of 2 gives 5, which clamps to
        // 4 degrees.
        targetX = Mathf.Clamp(targetX, -maxAngle, maxAngle);
        targetY = Mathf.Clamp(targetY, -maxAngle, maxAngle);
    }

    void LateUpdate()
    {
        Quaternion offset = Quaternion.Euler(targetY, targetX, 0f);
        // Multiplying on the right applies the offset in the base rotation's own frame.
        Quaternion desiredRotation = baseRotation * offset;

        // At 60 fps with smooth 8 the step is about 0.13 of the remaining angle per frame.
        transform.localRotation = Quaternion.Slerp(
            transform.localRotation,
            desiredRotation,
            Time.deltaTime * smooth
        );
    }

    public void ResetOffset(bool instant = false)
    {
        targetX = 0f;
        targetY = 0f;

        if (instant)
        {
            // Without the snap, the rotation would ease back from its offset position.
            transform.localRotation = baseRotation;
        }
    }

    /// <summary>
    /// Called after camera move—locks new base rotation
    /// </summary>
    public void RebindBaseRotation()
    {
        baseRotation = transform.localRotation;
        // The base is captured before resetting, so the snap lands on the rotation just captured.
        ResetOffset(true);
    }
}
