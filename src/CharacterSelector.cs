/*
 * One entry of a character selection scroll. UpdateInfo spawns the model under charPivot, tints it
 * by availability and pauses its Animator. Entering a trigger collider named "Z" marks the entry
 * as centred; Select then moves the pivot under root, enlarges it and informs
 * CharactersSelectorView. Leaving the collider reverses this. Update spins the model by its
 * horizontal distance from x = 1000.
 */
using UnityEngine;
using System.Collections;

public class CharacterSelector : MonoBehaviour {

	private CharacterConfig config;
	private GameObject character;
	public GameObject charPivot;
	private Transform root;
	private Animator animator;
	private bool inside;
	
	private float rotationSpeed = 50;

	private bool first = true;
	
	public void UpdateInfo (CharacterConfig _config, Transform _root) {
		config = _config;
		root = _root;

		try {
			if(Resources.Load(config.path, typeof(GameObject)) as GameObject == null)
			{
			}

			// The negative z scale mirrors the model along depth.
			character = NGUITools.AddChild (charPivot, Resources.Load(config.path, typeof(GameObject)) as GameObject);
			character.transform.localScale = new Vector3(140,140,-140);
			character.transform.localPosition = new Vector3(0,-140,-100);
			charPivot.transform.localPosition = new Vector3(0,0,0);
			
			// The true argument includes inactive renderers. Reading .material gives this renderer
			// its own material copy, so the shader and colour changes affect only this entry.
			Material mat = character.GetComponentInChildren<Renderer>(true).material;
			Shader shader = Shader.Find("Mobile/VertexLit");
			// Unavailable and Locked characters become a flat dark-blue silhouette with different
			// shaders; any other state uses the lit shader.
			switch (config.state)
			{
			case CharacterAvailability.Unavailable:
				shader = Shader.Find("Unlit/Color");
				mat.shader = shader;

				mat.color = new Color32(8, 35, 55, 255);
				break;
			case CharacterAvailability.Locked:
				shader = Shader.Find("Blend/Color");
				mat.shader = shader;
				mat.color = new Color32(8, 35, 55, 255);
				break;
			default:
				mat.shader = shader;
				break;
			}
			GetComponent<UIDragScrollView>().scrollView = GetComponentInParent<UIScrollView>();
			
			animator = GetComponentInChildren<Animator>(true);
			animator.enabled = false;
		}
		catch (System.Exception e){
			Debug.LogException(e);
		}
	}

	/// <summary>
	/// Builds the entry from a given prefab and marks it Available, which also unlocks its skin
	/// through CharacterConfig.state.
	/// </summary>
	public void UpdateInfo (GameObject prefab, int id, Transform _root) {
		config = new CharacterConfig(id);
		config.state = CharacterAvailability.Available;
		root = _root;
		
		character = NGUITools.AddChild (charPivot, prefab);
		character.transform.localScale = new Vector3(140,140,-140);
		character.transform.localPosition = new Vector3(0,-140,-100);
		charPivot.transform.localPosition = new Vector3(0,0,0);
		
		GetComponent<UIDragScrollView>().scrollView = GetComponentInParent<UIScrollView>();
		
		animator = GetComponentInChildren<Animator>();
		animator.enabled = false;
	}
	
	public string GetName()
	{
		return config.name;
	}

	public CharacterConfig GetConfig()
	{
		return config;
	}
	
	void OnTriggerEnter(Collider other)
	{
		// The inside flag keeps repeated triggers from queuing Select twice.
		if (other.name == "Z" && !inside) 
		{
			inside = true;
			// Select checks inside again, so leaving the collider within the 0.05 s delay cancels
			// the selection.
			Invoke("Select", .05f);
		}
	}
	
	void OnTriggerExit(Collider other)
	{
		if (other.name == "Z")
		{
			inside = false;
			Deselect();
		}
	}

	public void Select ()
	{
		if (!inside)
			return;
		// Deselect and ImmidiateDeselect parent the pivot back under this entry.
		charPivot.transform.parent = root;
		Vector3 pos = new Vector3(0, charPivot.transform.localPosition.y, -300);
		TweenScale.Begin(charPivot, .15f, new Vector3(2.57f, 2.57f, 2.57f));
		TweenPosition.Begin(charPivot, .15f, pos);
		root.GetComponent<CharactersSelectorView>().OnCharacterCentered(gameObject);
		root.GetComponent<CharactersSelectorView>().UpdateInfo(config);
	}

	public void Deselect ()
	{
		charPivot.transform.parent = transform;
		Vector3 pos = new Vector3(0, 0, 0);
		TweenScale.Begin(charPivot, .15f, new Vector3(1f, 1f, 1f)).ignoreTimeScale = true;
		TweenPosition.Begin (charPivot, .15f, pos);
		gameObject.GetComponentInParent<CharactersSelectorView>().ResetSelectedCharacter();
	}

	/// <summary>
	/// Stops any running tweens so they cannot overwrite the reset, then snaps back without
	/// notifying the view.
	/// </summary>
	public void ImmidiateDeselect()
	{
		if (charPivot.GetComponent<TweenPosition>() != null)
			charPivot.GetComponent<TweenPosition>().enabled = false;
		
		if (charPivot.GetComponent<TweenScale>() != null)
			charPivot.GetComponent<TweenScale>().enabled = false;
		
		charPivot.transform.parent = transform;
		charPivot.transform.localScale = Vector3.one;
		charPivot.transform.localPosition = Vector3.zero;
		inside = false;
	}

	public void OnEnable()
	{
		first = true;
		ForceUpdate();
	}
	
	public void Update () {
		
		// At x = 1000 the model faces forward; at x = 1000.2 the angle is 0.2, which gives 10
		// degrees of rotation.
		float angle = transform.position.x-1000;
		if (first && Mathf.Abs(angle) > 0)
		{
			first = false;
			
		}
		if (character != null)
			character.transform.rotation = Quaternion.Euler(0, angle*rotationSpeed, 0);
	}

	public void PlayIdleAnimation(bool isPlay)
	{
		if(animator == null)
		{
			return;
		}
		// Idle animation is only switched on or off for Available characters.
		if (config.state == CharacterAvailability.Available)
		{
			animator.enabled = isPlay;
			animator.ResetTrigger("apear");
		}
	}

	public void BothCharacter()
	{
		ForceUpdate();
		animator.enabled = true;
		animator.SetTrigger("apear");
	}

	private IEnumerator WaitAndDisableAnimator()
	{
		yield return new WaitForSeconds(1.5f);
		animator.enabled = false;
	}

	public void ForceUpdate()
	{
		// An entry whose config id is 0 keeps its shader and rotation untouched.
		if(config != null && config.id == 0){
			return;
		}
		
		if (character != null)
		{
			Shader shader = Shader.Find("Mobile/VertexLit");
			Material mat = character.GetComponentInChildren<Renderer>().material;
			switch (config.state)
			{
			case CharacterAvailability.Unavailable:
				shader = Shader.Find("Unlit/Color");
				mat.shader = shader;
				
				mat.color = new Color32(8, 35, 55, 255);

				break;
			case CharacterAvailability.Locked:
				shader = Shader.Find("Blend/Color");
				mat.shader = shader;
				mat.color = new Color32(8, 35, 55, 255);
				break;
			case CharacterAvailability.Available:
				mat.shader = shader;
				break;
			}
		}
		
		// Runs Update so the rotation is applied immediately.
		Update();
	}
}
