/*
 * Defines serializable settings holders that are edited in the Unity Inspector, plus an abstract
 * MonoBehaviour base for art objects. SpeedConfig, PatchConfig and AnimationConfig expose their
 * serialized fields read-only. PatchConfig samples three separate curves, one per axis, at a given
 * progress. AbstractArtObject carries an id, an Animator reference shared with subclasses, and
 * integer offsets.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class SpeedConfig
{
    [SerializeField]
    private float speed;

    public float Speed
    {
        get { return speed; }
    }
}

[System.Serializable]
public class PatchConfig
{
    [SerializeField]
    private Vector3 from;
    public Vector3 From { get { return from; } }

    [SerializeField]
    private Vector3 to;
    public Vector3 To { get { return to; } }

    [SerializeField]
    private AnimationCurve animationXcurve;
    [SerializeField]
    private AnimationCurve animationYcurve;
    [SerializeField]
    private AnimationCurve animationZcurve;

    /// <summary>
    /// Each axis has its own curve, so X, Y and Z can follow different shapes over the same
    /// progress value; the curve's keys set its useful range.
    /// </summary>
    public float GetXpositionByCurve(float progress)
    {
        return animationXcurve.Evaluate(progress);
    }

    public float GetYpositionByCurve(float progress)
    {
        return animationYcurve.Evaluate(progress);
    }

    public float GetZpositionByCurve(float progress)
    {
        return animationZcurve.Evaluate(progress);
    }
}

[System.Serializable]
public class AnimationConfig
{
    [SerializeField]
    private List<string> animationStateList = new List<string>();

    public List<string> AnimationStateList
    {
        get
        {
            return animationStateList;
        }
    }
}

public abstract class AbstractArtObject : MonoBehaviour
{

    [SerializeField]
    private int artObjectId;
    public int GetArtObjectId
    {
        get { return artObjectId; }
    }

    [SerializeField]
    protected Animator animator;

    public int xOffset;
    public int yOffset;

    /// <summary>
    /// The base body is empty, so calling this on a subclass that does not override it has no
    /// effect.
    /// </summary>
    public virtual void PlayAnimation()
    {

    }
}
