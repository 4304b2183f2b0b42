using UnityEngine;

/// <summary>
/// Spins around local Y at RotateSpeed degrees per second; at 25 one full turn takes 14.4 s.
/// </summary>
public class Gun_rotation : MonoBehaviour
{
 

    public float RotateSpeed = 25f;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        transform.Rotate(0, RotateSpeed * Time.deltaTime, 0);
    }
}
