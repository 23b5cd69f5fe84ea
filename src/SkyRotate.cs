/*
 * Spins this object about its own up axis at rotationSpeed degrees per second, independent of
 * frame rate.
 */
using UnityEngine;

public class SkyRotate : MonoBehaviour
{
    [Tooltip("Degrees to rotate per second (use a small value for very slow rotation)")]
    [SerializeField] private float rotationSpeed = 1f;

    void Start() {}

    void Update()
    {
        transform.Rotate(Vector3.up, rotationSpeed * Time.deltaTime, Space.Self);
    }
}
