/*
 * Shared tile base. It holds the tile's data, widget and collider, and on Start it sizes the
 * widget to the screen width in UI units minus 10. It also plays the show animation.
 */
using UnityEngine;

public class TileComponentBase : MonoBehaviour 
{
	public Animator animator;
	public UIWidget thisWidget;
	public Collider buttonCollider;
	
	protected TileData tileData;
	public TileData TileData
	{
		get
		{
			return tileData;
		}

		set
		{
			// Once tileData holds a value, later assignments are ignored.
			if (tileData == null)
			{
				tileData = value;
			}
		}
	}
	
	
	
	public void Start()
	{
		thisWidget.width = (int)GetSizeWindow().x - 10;
	}

	protected Vector2 GetSizeWindow()
	{
		UIRoot root = NGUITools.FindInParents<UIRoot>(gameObject);
		// UI units per pixel: with activeHeight 720 on a 1440x1080 screen this is 0.667, giving
		// (960, 720).
		float pixelSize = (float) root.activeHeight / (float) Screen.height; 
		return new Vector2(Mathf.Ceil(Screen.width * pixelSize), Mathf.Ceil(Screen.height * pixelSize));
	}
	
	public void StartShowAnimation()
	{
		animator.SetTrigger("Activate");
	}
	
	public int GetPriority()
	{
		return TileData.GetITileComponent.GetPriority();
	}

	public virtual void OnExecuteGlassEffect()
	{

	}

	public virtual void OnActivateTile()
	{

	}

}
