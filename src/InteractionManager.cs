/*
 * Holds one shared busy flag. Awake destroys any later copy, so the first instance stays. Start
 * and Block both set the flag; only End clears it.
 */
using UnityEngine;

public class InteractionManager : MonoBehaviour
{
    public static InteractionManager Instance;

    public bool IsInteracting { get; private set; }

    void Awake()
    {
        if (Instance != null)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;
    }

    public void StartInteraction()
    {
        IsInteracting = true;
    }

    public void EndInteraction()
    {
        IsInteracting = false;
    }
    public void BlockInteraction()
    {
        IsInteracting = true;
    }
}
