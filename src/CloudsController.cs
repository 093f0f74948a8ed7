/*
 * Builds and maintains the background decor, a stack of cloud groups under cloudsParent. Init
 * compares the prefab chosen for the current skin with the one used last time. It then removes the
 * decor, rebuilds it, or only repositions it. Each created group is linked back to this
 * controller, and CloudsGroup and Cloud read its camera and tuning fields.
 */
using UnityEngine;
using System.Collections.Generic;

public class CloudsController : MonoBehaviour
{
    public GameObject cameraController;
    public GameObject cloudsParent;
    public GameObject defaultBackgroundDecor;
    /// <summary>
    /// Assigned in Awake, so the most recently awakened instance is the one returned.
    /// </summary>
    public static CloudsController Instance;
    public Camera cameraTarget;

    public int CloudGroupCount = 3;
    public int DistanceBetweenCloudsGroups = 35;

    public int StartYOffset = -10;
    public int SwitchLowerYOffset = -80;
    public int SwitchUpperYOffset = 50;
    public int RotationOffset = 60;
    public float SpeedMultiplier = 0.5f;
    public int windDirection = -1;

    private List<GameObject> clouds = new List<GameObject>();
    /// <summary>
    /// Remembers the prefab, not an instance, so Init can tell whether the skin's decor changed.
    /// </summary>
    private GameObject currentDecor;
    public void Awake()
    {
        Instance = this;
    }

    public void Init()
    {
        // A null prefab clears the decor. A different prefab rebuilds it. The same prefab only
        // resets the existing groups' heights.
        GameObject decorPrefab = GetBackgroundDecorPrefab();

        if (decorPrefab == null)
        {
            DestroyBackgroundDecor();
        }
        else if (currentDecor != decorPrefab)
        {
            DestroyBackgroundDecor();
            CreateBackgroundDecor(decorPrefab);
        }
        else
        {
            UpdateBackgroundDecor();
        }

        currentDecor = decorPrefab;
    }

    public GameObject GetBackgroundDecorPrefab()
    {
        Skin skin = SkinsController.Instance.CurrentSkin.GetComponent<Skin>();

        // The skin's disable flag overrides everything, then the skin's own decor is used, and the
        // default decor is the fallback.
        if(skin.disableBackGroundDecor)
        {
            return null;
        }
        if (skin.backgroundDecor)
        {
            return skin.backgroundDecor;
        }

        return defaultBackgroundDecor;
    }

    public void CreateBackgroundDecor(GameObject decorPrefab)
    {
        // Heights are DistanceBetweenCloudsGroups * (i - 1) + StartYOffset. With 3, 35 and -10
        // that gives 60, 25 and -10, added top first.
        for (int i = CloudGroupCount; i > 0; i--)
        {
            GameObject cloud = Instantiate(decorPrefab);
            cloud.transform.parent = cloudsParent.transform;
            cloud.transform.localPosition = new Vector3(0, DistanceBetweenCloudsGroups * (i - 1) + StartYOffset, 0);
            cloud.transform.localRotation = Quaternion.Euler(0, 0, 0);
            cloud.GetComponent<CloudsGroup>().UpdateInfo(this);
            clouds.Add(cloud);
        }
    }

    public void UpdateBackgroundDecor()
    {
        for (int i = CloudGroupCount; i > 0; i--)
        {
            // This expects the list to hold CloudGroupCount entries from CreateBackgroundDecor.
            // The index runs opposite to creation order, so the first-created group takes the
            // lowest slot.
            GameObject cloud = clouds[i - 1];
            cloud.transform.localPosition = new Vector3(0f, DistanceBetweenCloudsGroups * (i - 1) + StartYOffset, 0);
            cloud.GetComponent<CloudsGroup>().UpdatePosition();
        }
    }

    public void DestroyBackgroundDecor()
    {
        // Both the scene children and the list are cleared, so no entry is left pointing at a
        // destroyed group.
        NGUITools.DestroyChildren(cloudsParent.transform);
        clouds = new List<GameObject>();
    }
}
