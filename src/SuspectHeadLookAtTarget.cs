using UnityEngine;

public class SuspectHeadLookAtTarget : MonoBehaviour
{
    [Header("Head to rotate")]
    [SerializeField] private Transform head;

    [Header("Target to look at")]
    [SerializeField] private Transform playerCamera;

    [Header("Rotation settings")]
    [SerializeField] private float rotationSpeed = 5f;
    [SerializeField] private float maxUpAngle = 45f;   // cima
    [SerializeField] private float maxDownAngle = -30f; // baixo

    private void Awake()
    {
        if (head == null)
            Debug.LogWarning("Head not assigned in SuspectHeadLookAtTarget!");

        if (playerCamera == null && Camera.main != null)
            playerCamera = Camera.main.transform;
    }

    private void LateUpdate()
    {
        if (head == null || playerCamera == null)
            return;

        // Direção desejada (para onde a cabeça deve olhar)
        Vector3 dir = playerCamera.position - head.position;

        // Rotação desejada
        Quaternion targetRotation = Quaternion.LookRotation(dir);

        // Converte para euler para limitar os ângulos
        Vector3 euler = targetRotation.eulerAngles;

        // Corrige valores negativos
        if (euler.x > 180f) euler.x -= 360f;
        if (euler.y > 180f) euler.y -= 360f;
        if (euler.z > 180f) euler.z -= 360f;

        // Limita ângulos
        // A positive pitch looks down, so the up limit bounds the negative side.
        euler.x = Mathf.Clamp(euler.x, -maxUpAngle, -maxDownAngle);
        euler.z = 0f;

        Quaternion clampedRotation = Quaternion.Euler(euler);

        // Aplica rotação suave
        head.rotation = Quaternion.Slerp(
            head.rotation,
            clampedRotation,
            rotationSpeed * Time.deltaTime
        );
    }
}
