/*
 * Keeps one group of clouds moving against the camera's vertical motion for a parallax effect. It
 * attaches a drifting Cloud to each child and recycles the group to the top of the stack once it
 * drops below the controller's lower limit.
 */
using UnityEngine;

public class CloudsGroup : MonoBehaviour
{
    private CloudsController cloudsController;
    private Vector3 prevCameraPosition = Vector3.zero;
    private Spin spin;

    public void UpdateInfo(CloudsController cc)
    {
        cloudsController = cc;
        // Records the camera height before the children are set up, so the first Update starts
        // from a zero offset.
        UpdatePosition();
        for (int i = 0; i < this.transform.childCount; i++)
        {
            this.transform.GetChild(i).gameObject.AddComponent<Cloud>().UpdateInfo(cc);
        }
    }

    /// <summary>
    /// Resets the baseline so that repositioning the group does not add a jump equal to the
    /// camera's earlier movement.
    /// </summary>
    public void UpdatePosition()
    {
        prevCameraPosition = cloudsController.cameraController.transform.localPosition;
    }

    public void Update()
    {
        if (cloudsController != null)
        {
            Vector3 currentCameraPosition = cloudsController.cameraController.transform.localPosition;
            bool spining = false;
            // The group moves opposite to the camera. If the camera rises 2, the group drops 2,
            // and x and z are forced to 0.
            float positionOffset = currentCameraPosition.y - prevCameraPosition.y;
            this.transform.localPosition = new Vector3(0f, this.transform.localPosition.y - positionOffset, 0f);
            // spining is always false here, so the recycle check runs every frame.
            if (!spining)
            {
                if (this.transform.localPosition.y <= cloudsController.SwitchLowerYOffset)
                {
                    // The group jumps up by the full stack height, 3 * 35 = 105 with the defaults.
                    // From -80 it goes to 25, which keeps the stack cycling endlessly.
                    this.transform.localPosition += new Vector3(0f, cloudsController.CloudGroupCount * cloudsController.DistanceBetweenCloudsGroups, 0f);
                }
            }
            prevCameraPosition = currentCameraPosition;
        }
    }
}
