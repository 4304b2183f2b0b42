using UnityEngine;

public class RevolverLookAtCursor : MonoBehaviour
{
    [SerializeField] private Camera cam;
    [SerializeField] private float rotationSpeed = 20f;

    [Header("Cursor Offset")]
    [SerializeField] private float cursorZOffset = 2f; // расстояние до “точки прицела”

    void Awake()
    {
        if (cam == null)
            cam = Camera.main;
    }

    void Update()
    {
        // 1. Берём позицию курсора
        Vector3 mousePos = Input.mousePosition;

        // 2. Отодвигаем маус в 3D пространство на расстояние до нашего цилиндра + offset
        float distance = Vector3.Distance(cam.transform.position, transform.position);
        // Screen depth is the camera-to-revolver distance plus cursorZOffset, which puts the aim
        // point about 2 units beyond the gun.
        mousePos.z = distance + cursorZOffset;

        // 3. Преобразуем в world point
        Vector3 worldMouse = cam.ScreenToWorldPoint(mousePos);

        // 4. Разворачиваем револьвер
        Quaternion targetRot = Quaternion.LookRotation(worldMouse - transform.position);
        // Eases instead of snapping; rotationSpeed 20 at 60 fps closes about a third of the gap
        // per frame.
        transform.rotation = Quaternion.Slerp(transform.rotation, targetRot, Time.deltaTime * rotationSpeed);
    }
}
