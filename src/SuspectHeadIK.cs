using UnityEngine;

[RequireComponent(typeof(Animator))]
public class SuspectHeadIK : MonoBehaviour
{
    [SerializeField] private Transform lookTarget; // o olho do player
    private Animator animator;

    [Range(0f, 1f)]
    [SerializeField] private float lookWeight = 1f;

    [SerializeField] private float rotationSpeed = 5f; // suavidade da rotação da cabeça

    private void Awake()
    {
        animator = GetComponent<Animator>();

        if (lookTarget == null && Camera.main != null)
            lookTarget = Camera.main.transform;
    }

    /// <summary>
    /// The Animator calls this only for layers with IK Pass enabled. A weight of 1 turns the head
    /// fully toward the target.
    /// </summary>
    private void OnAnimatorIK(int layerIndex)
    {
        if (animator == null || lookTarget == null) return;

        // Peso do LookAt
        animator.SetLookAtWeight(lookWeight);

        // Aplica o alvo
        animator.SetLookAtPosition(lookTarget.position);
    }
}
