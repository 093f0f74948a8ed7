/*
 * Base for views that show and hide by toggling their GameObject, with overridable enable and
 * disable hooks.
 */
using UnityEngine;

public abstract class BaseView : MonoBehaviour
{
	public void Show()
	{
		gameObject.SetActive(true);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	public virtual void OnEnable()
	{
	}

	public virtual void OnDisable()
	{
	}
}
