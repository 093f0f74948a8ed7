/*
 * Each frame, rotates the object about its own axes by speed degrees per second, scaled by frame
 * time.
 */
using UnityEngine;

public class Spin : MonoBehaviour
{
    public Vector3 speed = new Vector3(0f, 10f, 0f);

    private void Update()
    {
        transform.Rotate(speed.x * Time.deltaTime, speed.y * Time.deltaTime, speed.z * Time.deltaTime);
    }
}
