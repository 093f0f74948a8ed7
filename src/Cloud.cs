/*
 * Drifts one cloud along its local Z axis at a random speed in the wind direction set by
 * CloudsController. When the cloud passes the opposite screen edge, it is wrapped back to the far
 * side.
 */
using UnityEngine;

public class Cloud : MonoBehaviour
{
    public float speed = 1f;
    private CloudsController cloudsController;
    private float rightBound;
    private float leftBound;
    private float hideOffset = 30;

    public void UpdateInfo(CloudsController cc)
    {
        cloudsController = cc;
        // The speed is randomised per cloud, from 0.8 up to 1.5, so clouds in a group drift apart.
        speed = Random.Range(0.8f, 1.5f);
        // The bounds are the world X of the right and left screen edges at depth 100 from the
        // camera, computed once. Update compares them with localPosition.z.
        rightBound = cloudsController.cameraTarget.ScreenToWorldPoint(new Vector3(Screen.width, 0f, 100)).x;
        leftBound = cloudsController.cameraTarget.ScreenToWorldPoint(new Vector3(0, 0f, 100)).x;
    }

    public void Update()
    {
        // windDirection is an int that is multiplied in, so -1 moves clouds toward lower Z and 1
        // toward higher Z.
        transform.localPosition += cloudsController.windDirection * new Vector3(0f, 0f, Time.deltaTime * speed);

        // A wrapped cloud is placed up to 70 beyond the far bound, which staggers re-entry.
        // Leftward clouds travel hideOffset, 30, past the left bound before they wrap.
        if (transform.localPosition.z > rightBound && cloudsController.windDirection > 0)
        {
            transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, leftBound - Random.Range(0, 70));
        }
        else if (transform.localPosition.z + hideOffset < leftBound && cloudsController.windDirection < 0)
        {
            transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, rightBound + Random.Range(0, 70));
        }
    }
}
