/*
 * Spins the object each frame at angle degrees per second about Y, and in reverse about Z when
 * useZangle is set. Both can run together.
 */
using UnityEngine;

public class GoldRotate : MonoBehaviour {
    public bool useZangle;
    
    public float angle = 45;
    
    public bool useYangle = true;
    
    private void Update() {
        if (useYangle)
        {
            transform.Rotate(0, angle * Time.deltaTime, 0);
        }
        if (useZangle)
        {
            transform.Rotate(0, 0, -(angle * Time.deltaTime));
        }
    }
}
