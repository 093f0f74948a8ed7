/*
 * Sets up one selectable gift box each time it is enabled and passes it to the unpack view when
 * clicked. On enable it takes the original box material and a random mesh from the shared
 * UnpackCharacterView, sets local z to 0, applies a random tilt, and resets the scale and the
 * unpack trigger. On disable it rewinds the scale tween and restores the material, so a reused box
 * comes back looking the same. A click is forwarded only while the view's isBoxSellected flag is
 * false.
 */
using System;
using UnityEngine;

public class GiftBoxTrigger : MonoBehaviour {
    [SerializeField]
    private Renderer material;
    [SerializeField]
    private UnpackCharacterView unpackCharacterSelectView;
    [SerializeField]
    private MeshFilter meshFilter;
    [SerializeField]
    private TweenScale tweenScale;
    [SerializeField]
    private Animator boxAnimator;
    
    public Animator BoxAnimator {
        get {
            return boxAnimator;
        }
    }
    
    public TweenScale TweenScale {
        get {
            return tweenScale;
        }
    }
    
    private void OnEnable() {
        material.material = unpackCharacterSelectView.materialBoxOriginal;
        transform.localPosition = new Vector3(this.transform.localPosition.x, this.transform.localPosition.y, 0);
        meshFilter.mesh = unpackCharacterSelectView.GetRandomMesh();
        transform.eulerAngles = GetRandomAngle();
        transform.localScale = Vector3.one;
        // Clears any boxUnpack trigger left over from earlier use, so the animator does not unpack
        // the box as soon as it reappears.
        boxAnimator.ResetTrigger("boxUnpack");
    }
    
    private void OnDisable() {
        tweenScale.enabled = false;
        tweenScale.from = Vector3.one;
        tweenScale.to = Vector3.one;
        // With from and to both set to one, rewinding leaves the box at full size rather than at a
        // mid-tween scale.
        tweenScale.ResetToBeginning();
        tweenScale.enabled = false;
        transform.localScale = Vector3.one;
        material.material = unpackCharacterSelectView.materialBoxOriginal;
    }
    
    public void StartScaleEffect() {
        boxAnimator.SetTrigger("shakeBox");
    }
    
    /// <summary>
    /// Shrinks from the current scale to zero over 0.2 s. The tween is disabled, reset and then
    /// re-enabled, so it restarts from the new from value.
    /// </summary>
    private void ScaleToZero() {
        this.tweenScale.enabled = false;
        this.tweenScale.from = this.transform.localScale;
        this.tweenScale.to = Vector3.zero;
        this.tweenScale.duration = 0.2f;
        this.tweenScale.ResetToBeginning();
        this.tweenScale.enabled = true;
    }
    
    private Vector3 GetRandomAngle() {
        // Example: (-30, -7.5, 0) lies inside these ranges. x is always negative, between -35 and
        // -25.
        float xAngle = UnityEngine.Random.Range(-35f, -25f);
        float yAngle = UnityEngine.Random.Range(-30f, 15f);
        float zAngle = UnityEngine.Random.Range(-10f, 10f);
        return new Vector3(xAngle, yAngle, zAngle);
    }
    
    public Renderer Material {
        get {
            return material;
        }
    }
    
    public void OnClick() {
        if (!unpackCharacterSelectView.isBoxSellected)
        {
            unpackCharacterSelectView.OnSelectBox(this);
        }
    }
}
