/*
 * Marks a platform with a kind of hint. ExecuteHint stores the target platform and reports this
 * object to the HintController singleton, which can then read back the platform and its direction.
 */
using UnityEngine;

public class HintObject : MonoBehaviour {
    [SerializeField]
    private Enums.HintType hintType;
    private Platform targetPlatform;
    public bool show;
    
    public Enums.HintType HintType {
        get {
            return this.hintType;
        }
        set {
            this.hintType = value;
        }
    }
    
    private void OnEnable() {
    }
    
    private void OnDisable() {
        // Clears show so the flag does not stay true across a disable.
        this.show = false;
    }
    
    public Platform GetPlatform() {
        return this.targetPlatform;
    }
    
    public Enums.PlatformDirection GetPlatformDirection() {
        // Throws NullReferenceException if ExecuteHint has not run yet, since targetPlatform is
        // set only there.
        return this.targetPlatform.platformDirection;
    }
    
    public void ExecuteHint(Platform _targetPlatform) {
        this.targetPlatform = _targetPlatform;
        Singleton<HintController>.Instance.OnExecuteHintObject(this);
    }
}
