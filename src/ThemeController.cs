/*
 * Applies visual themes to the scene: ambient and directional lighting, star, comet and meteor
 * objects, and a gradient sky mesh, all taken from a ThemeObject in themeObjectList. A theme is
 * chosen at random, either from the whole list or from the ids that skinsList gives for a skin id.
 * SetTheme applies every part and remembers the theme so RestoreCurrentTheme can apply it again.
 * Start picks a theme for the skin that SkinsController reports. CurrentThemeObject calls Start
 * itself when no theme is set yet, so it can be read before Start runs.
 */
using System.Collections.Generic;
using UnityEngine;

public class ThemeController : Singleton<ThemeController>
{
    [SerializeField] private MeshFilter skyMeshFilter;
    [SerializeField] private Light directionalLight;
    [SerializeField] private Light playerDirectionLight;
    [SerializeField] private GameObject startObjects;
    [SerializeField] private GameObject cometObjects;
    [SerializeField] private GameObject meteorObjects;
    /// <summary>
    /// Lighting applied by SetDefaultLightning, which leaves the sky objects, the sky mesh and the
    /// remembered theme unchanged.
    /// </summary>
    public ThemeObject defaultLightning;

    private ThemeObject currentThemeObject;
    private int currentThemeId;

    [SerializeField] private List<ThemeObject> themeObjectList = new List<ThemeObject>();

    /// <summary>
    /// Indexed by skin id; each entry lists the indices into themeObjectList that the skin may use.
    /// </summary>
    public List<ThemesList> skinsList = new List<ThemesList>();

    public ThemeObject CurrentThemeObject
    {
        get
        {
            // If the skin id has no skinsList entry, Start sets no theme and this still returns
            // null.
            if (currentThemeObject == null)
            {
                Start();
            }
            return currentThemeObject;
        }
    }

    private void Start()
    {
        SetThemeForSkin(SkinsController.Instance.GetCurrentSkinId());
    }

    public void SetDefaultLightning()
    {
        SetAmbientLight(defaultLightning);//ambient
        SetDirectionalLight(defaultLightning); //sun
        SetPlayerDirectionLight(defaultLightning);//prizes

    }

    public void SetRandomTheme()
    {
        if (themeObjectList.Count == 0)
        {
            Debug.LogWarning("Please update theme list");
            return;
        }

        SetTheme(Random.Range(0, themeObjectList.Count));
    }

    public void SetThemeForSkin(int skinId)
    {
        // Skin ids beyond skinsList are logged and leave the current theme unchanged.
        if (skinId >= skinsList.Count)
        {
            Debug.Log("Please setup themes for skin " + skinId);
            return;
        }
        ThemesList themeIds = skinsList[skinId];
        // For themesIds [3,7], the index is 0 or 1, so theme 3 or theme 7 is applied.
        int randomIndex = Random.Range(0, themeIds.themesIds.Count);
        SetTheme(themeIds.themesIds[randomIndex]);

    }

    private void SetTheme(int index)
    {
        // An index beyond the list only logs a warning; nothing is applied and the remembered
        // theme stays as it was.
        if (index >= themeObjectList.Count)
        {
            Debug.LogWarning("index is not valid");
            return;
        }

        ThemeObject tmpTheme = themeObjectList[index];
        SetAmbientLight(tmpTheme);//ambient
        SetDirectionalLight(tmpTheme); //sun
        SetPlayerDirectionLight(tmpTheme);//prizes
        SetStar(tmpTheme);
        SetComet(tmpTheme);
        SetMeteor(tmpTheme);
        SetSkyGradientColor(tmpTheme);
        SetUiBackgroundColor(tmpTheme);

        currentThemeObject = tmpTheme;
        currentThemeId = index;
	}

	public void RestoreCurrentTheme()
	{
		SetTheme(currentThemeId);
	}

    private void SetAmbientLight(ThemeObject newThemeObject)
    {
        RenderSettings.ambientLight = newThemeObject.AmbientLightColor;
        RenderSettings.ambientIntensity = newThemeObject.AmbientLightIntesity;
    }
    private void SetDirectionalLight(ThemeObject newThemeObject)
    {
        directionalLight.color = newThemeObject.DirectionLightColor;
        directionalLight.intensity = newThemeObject.DirectionLightIntesity;
        directionalLight.transform.position = newThemeObject.DirectionLightTransform;
        directionalLight.transform.eulerAngles = newThemeObject.DirectionLightRotate;
    }
    private void SetPlayerDirectionLight(ThemeObject newThemeObject)
    {
        playerDirectionLight.color = newThemeObject.PlayerDirectionLightColor;
        playerDirectionLight.intensity = newThemeObject.PlayerDirectionLightIntesity;
    }
    private void SetStar(ThemeObject newThemeObject)
    {
        startObjects.SetActive(newThemeObject.StartsEnable);
    }
    private void SetComet(ThemeObject newThemeObject)
    {
        cometObjects.SetActive(newThemeObject.CommetEnable);
    }
    private void SetMeteor(ThemeObject newThemeObject)
    {
        meteorObjects.SetActive(newThemeObject.MeteorEnable);
    }

    /// <summary>
    /// Builds a strip mesh spanning x and y from -0.5 to 0.5. Each gradient colour key becomes a
    /// vertical edge at x = lerp(-0.5, 0.5, key.time), with u = key.time and the key's colour, so
    /// the GPU blends colours between edges. Only colour keys are read; alpha keys are ignored.
    /// </summary>
    private void SetSkyGradientColor(ThemeObject theme)
    {
        Mesh mesh = new Mesh();

        Color32 c = Color.white;
        Vector4 v = new Vector4(-0.5f, -0.5f, 0.5f, 0.5f);

        float left = v.x;
        float top = v.y;
        float right = v.w;

        float leftUV = 0;
        float top2 = 0;
        float right2 = 1;

        Color32 col = c;

        var quads = new BetterList<Vector3>();
        var uvs = new BetterList<Vector2>();
        var cols = new List<Color32>();

        for (int i = 0, imax = theme.SkyGradient.colorKeys.Length; i < imax; ++i)
        {
            GradientColorKey key = theme.SkyGradient.colorKeys[i];

            // White times the key colour, which is the key colour itself.
            col = c * key.color;

            left = Mathf.Lerp(v.x, v.z, key.time);
            leftUV = key.time;

            // The first and last keys add one edge of two vertices. Inner keys add the same edge
            // twice in opposite order, closing one quad and opening the next.
            if ((i == 0) || (i == imax - 1))
            {
                quads.Add(new Vector3(left, top));
                quads.Add(new Vector3(left, right));
                uvs.Add(new Vector2(leftUV, top2));
                uvs.Add(new Vector2(leftUV, right2));

                // These three lines swap top and right (from -0.5 and 0.5 to 0.5 and -0.5), and
                // the next three swap the v values, so each quad's vertices run around its
                // outline. With keys at 0 and 1, the vertices are (-.5,-.5), (-.5,.5), (.5,.5),
                // (.5,-.5).
                top -= right;
                right += top;
                top = right - top;

                top2 -= right2;
                right2 += top2;
                top2 = right2 - top2;

                cols.Add(col);
                cols.Add(col);
            }
            else
            {
                quads.Add(new Vector3(left, top));
                quads.Add(new Vector3(left, right));
                quads.Add(new Vector3(left, right));
                quads.Add(new Vector3(left, top));

                uvs.Add(new Vector2(leftUV, top2));
                uvs.Add(new Vector2(leftUV, right2));
                uvs.Add(new Vector2(leftUV, right2));
                uvs.Add(new Vector2(leftUV, top2));

                cols.Add(col);
                cols.Add(col);
                cols.Add(col);
                cols.Add(col);
            }
        }
        int count = quads.size;
        // Each quad has 4 vertices and 6 indices, so three keys give 8 vertices and 12 indices.
        int indexCount = (count >> 1) * 3;
        int[] indices = new int[indexCount];

        int index = 0;
        // Each group of four vertices becomes the triangles (0,1,2) and (2,3,0).
        for (int it = 0; it < count; it += 4)
        {
            indices[index++] = it;
            indices[index++] = it + 1;
            indices[index++] = it + 2;

            indices[index++] = it + 2;
            indices[index++] = it + 3;
            indices[index++] = it;
        }

        mesh.vertices = quads.ToArray();
        mesh.uv = uvs.ToArray();
        mesh.SetColors(cols);
        mesh.triangles = indices;
        // The previous mesh is destroyed before the new one is assigned, so meshes rebuilt on each
        // theme change do not pile up.
        Destroy(skyMeshFilter.mesh);
        skyMeshFilter.mesh = mesh;
    }

    private void SetUiBackgroundColor(ThemeObject newThemeobject)
    {
    }
}
