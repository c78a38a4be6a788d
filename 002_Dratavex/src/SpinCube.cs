/*
 * Spins the object around its local up axis at speed degrees per second.
 */
using UnityEngine;

public class SpinCube : MonoBehaviour
{
    public float speed = 10f;

    void Update()
    {
        transform.Rotate(Vector3.up, speed * Time.deltaTime);
    }
}
