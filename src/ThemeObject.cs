/*
 * Serializable set of one theme's values, edited in the Inspector and exposed through read-only
 * properties. ThemeController copies these values onto render settings, two lights, the sky
 * objects and the sky mesh.
 */
using UnityEngine;

[System.Serializable]
public class ThemeObject
{
    /// <summary>
    /// Has no property here; it serves only as a label for the entry when it is edited.
    /// </summary>
    [SerializeField] private string parametrName;

    [SerializeField] private Color32 ambientLightColor;
    [SerializeField] private float ambientLightIntesity;

    [SerializeField] private Color32 directionLightColor;
    [SerializeField] private float directionLightIntesity;
    /// <summary>
    /// Applied as the directional light's world position.
    /// </summary>
    [SerializeField] private Vector3 directionLightTransform;
    /// <summary>
    /// Applied as the directional light's Euler angles.
    /// </summary>
    [SerializeField] private Vector3 directionLightRotate;

    /// <summary>
    /// Colour and intensity for the second light, which ThemeController sets separately from the
    /// main directional light.
    /// </summary>
    [SerializeField] private Color32 playerDirectionLightColor;
    [SerializeField] private float playerDirectionLightIntesity;

    /// <summary>
    /// Turns the star, comet and meteor object groups on or off.
    /// </summary>
    [SerializeField] private bool startsEnable;
    [SerializeField] private bool commetEnable;
    [SerializeField] private bool meteorEnable;

    /// <summary>
    /// ThemeController reads only the colour keys; each key's time sets where its colour band sits
    /// across the sky mesh.
    /// </summary>
    [SerializeField]
    private Gradient skyGradient;

    /// <summary>
    /// Read through UiBackGroundColor.
    /// </summary>
    [SerializeField] private Color32 uiBackGroundColor;

    public Color32 AmbientLightColor
    {
        get { return ambientLightColor; }
    }

    public float AmbientLightIntesity
    {
        get { return ambientLightIntesity; }
    }

    public Color32 DirectionLightColor
    {
        get { return directionLightColor; }
    }

    public float DirectionLightIntesity
    {
        get { return directionLightIntesity; }
    }

    public Vector3 DirectionLightTransform
    {
        get { return directionLightTransform; }
    }

    public Vector3 DirectionLightRotate
    {
        get { return directionLightRotate; }
    }

    public Color32 PlayerDirectionLightColor
    {
        get { return playerDirectionLightColor; }
    }

    public float PlayerDirectionLightIntesity
    {
        get { return playerDirectionLightIntesity; }
    }

    public bool StartsEnable
    {
        get { return startsEnable; }
    }

    public bool CommetEnable
    {
        get { return commetEnable; }
    }

    public bool MeteorEnable
    {
        get { return meteorEnable; }
    }

    public Gradient SkyGradient
    {
        get { return skyGradient; }
    }

    public Color32 UiBackGroundColor
    {
        get { return uiBackGroundColor; }
    }
}
