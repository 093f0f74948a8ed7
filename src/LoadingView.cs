/*
 * Runs the loading screen. Each enabling turns on the perspective camera, centres the label,
 * starts a dot animation coroutine and shows the current character's model. The model is reloaded
 * only when the selected character config changes. GetLeftBound and GetRightBound give half-screen
 * edges in NGUI units and cache them after the first call.
 */
using System.Collections;
using System.Text;
using UnityEngine;

public class LoadingView : MonoBehaviour {
    
    [SerializeField] UILabel   loadingDotLabel;
    [SerializeField] UILabel   loadingTextLabel;
    [SerializeField] Transform loadingRootTrasform;
    [SerializeField] float     dotAnimationGap = 0.2f;

    [SerializeField] private GameObject perspectiveCameraObject;
    [SerializeField] private GameObject rootForCharacter;
    
    [SerializeField] private Light  lightDirection;
    private GameObject      characterObject;
    private Coroutine       dotAnimationCoroutina;
    public  int             direction = -1;
    private CharacterConfig currentCharacterConfig;
    public  Camera          renderCamera;
    private float           rightBound;
    private float           leftBound;
    
    private void OnEnable() {
        perspectiveCameraObject.SetActive(true);
        RepositionLodingLabel();
        StartLoadingAniamtion();
        StartCharacterAnimation();
        ThemeController.Instance.SetDefaultLightning();
    }
    
    private void OnDisable() {
        perspectiveCameraObject.SetActive(false);
        if (dotAnimationCoroutina != null) {
            StopCoroutine(dotAnimationCoroutina);
        }        
    }   
    
    private void RepositionLodingLabel() {
        string localization = Localization.Get("const_loading");
        loadingTextLabel.text = localization;
        // Shifts the root right by half the label width plus 20. Example: a width of 200 gives x =
        // 120.
        loadingRootTrasform.localPosition = new Vector3((loadingTextLabel.width + 40) / 2f, 0);
    }   
    
    void StartLoadingAniamtion() {
      if (dotAnimationCoroutina!=null) {
         StopCoroutine(dotAnimationCoroutina); 
      }
      dotAnimationCoroutina = StartCoroutine(DotAnimationCourotina());
    }
    
    /// <summary>
    /// Cycles the dots through "", ".", "..", "..." and back, with each step shown for
    /// dotAnimationGap seconds. Capacity and maximum capacity are both 3, so the text never grows
    /// past three dots.
    /// </summary>
    IEnumerator DotAnimationCourotina() {
        StringBuilder dotBuilder = new StringBuilder(3, 3);
        while (true) {
            loadingDotLabel.text   = dotBuilder.ToString();
            yield return new WaitForSeconds(dotAnimationGap);
            if (dotBuilder.Length >= 3) {
                dotBuilder.Length   = 0;
                dotBuilder.Capacity = 0;
            }
            else {
                dotBuilder.Append('.');
            }
        }
    }

    /// <summary>
    /// Exits early when the chosen config is already shown, keeping the existing model. When no
    /// config matches the current id, nothing changes.
    /// </summary>
    private void StartCharacterAnimation() {
        int             currentCharcterId = CharacterController.Instance.CurrentCharacter;
        CharacterConfig config            = CharactersConfig.Instance.characters.Find(p => p.id == currentCharcterId);
        
        if (config != null) {
            if (currentCharacterConfig == config) {
                return;
            }
            if (characterObject != null) {
                Destroy(characterObject);
            }
            
            currentCharacterConfig = config;
            // Loads the prefab from Resources by the config's path and parents it under
            // rootForCharacter.
            characterObject = NGUITools.AddChild (rootForCharacter, (GameObject)Resources.Load (config.path, 
                typeof (GameObject)));
            characterObject.transform.localScale = Vector3.one * 600f;
            lightDirection.intensity = 0.5f;
            characterObject.transform.localPosition = Vector3.zero;
            rootForCharacter.layer = 16;
            // Includes inactive children and the root itself, so the whole model is moved to layer
            // 16.
            foreach (Transform items in rootForCharacter.GetComponentsInChildren<Transform>(true)){
                items.gameObject.layer = 16;
            }
            characterObject.GetComponent<CharacterParticlesSystem>().DisableTrailParticleSystem();
        }
    }
    
    /// <summary>
    /// Zero means not yet computed, so the half-width is measured on first use and then reused.
    /// </summary>
    public float GetRightBound() {
        if (rightBound == 0f) {
            rightBound = GetSizeWindow().x/2f;
        }
        return rightBound;
    }
    
    public float GetLeftBound() {
        if (leftBound == 0f) {
            leftBound = -(GetSizeWindow().x/2f);
        }
        return leftBound;
    }
    
    private Vector2 GetSizeWindow() {
        UIRoot  parentuirootcomponent = NGUITools.FindInParents<UIRoot> (this.gameObject);
        float   scalee                = (float)parentuirootcomponent.activeHeight / (float)Screen.height;
        Vector2 realandNgtuiScreen    = new Vector2(Mathf.Ceil(Screen.width * scalee), Mathf.Ceil(Screen.height * scalee));
        return realandNgtuiScreen;
    }
}
