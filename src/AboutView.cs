/*
 * Shows a credits list that scrolls upward by itself and loops. Start fills a UITable with one
 * CreditItem per developer entry, in reverse index order. About 0.2 seconds later it measures the
 * list to set lastPoint, the scroll limit. The table's reposition and later growth of the geometry
 * recompute that limit and reset the content. Each enable schedules the StartMove coroutine. It
 * scrolls every frame while the user is not dragging, and jumps the content back near the start
 * once it passes lastPoint.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AboutView : BaseView
{
	public GameObject prefabDeveloper;
	public GameObject listDevelopers;

	public UIScrollView scrollView;
	public UICenterOnChild centerOnChild;

	bool isDrag = false;

	public float scrollSpeed = 0.5f;

	float speed = 110;

	float startWait;
	bool isStart = false;

	/// <summary>
	/// Scroll limit, held as a negative height; replaced by -(content height + half the clip
	/// height) once the bounds are known.
	/// </summary>
	float lastPoint = -4038;
	
	Vector3 newPositionTwo;

	private void Start()
	{
		for (int i = InfoSettings.Instance.developerInfo.Count - 1; i >= 0; i-- )
		{
			GameObject nextItem = NGUITools.AddChild(listDevelopers, prefabDeveloper);
			nextItem.GetComponent<CreditItem>().UpdateLabel(i);
		}
		listDevelopers.GetComponent<UITable>().enabled = true;
		
		listDevelopers.GetComponent<UITable>().onReposition += EndPointList;
		isStart = true;
		
		scrollView.InvalidateBounds();
		Invoke("ScrollEndPointList", 0.2f);

		
	}

	void ScrollEndPointList()
	{
		float heightDown = scrollView.bounds.size.y;
		lastPoint = -(heightDown + scrollView.panel.baseClipRegion.w/2);
	}

	void EndPointList()
	{
		ContentOnCenter(scrollView.bounds.size.y);
	}
	
	void ContentOnCenter(float heightDown)
	{
		// Example: content 3000 high in a clip 1000 high gives lastPoint -3500, so scrolling
		// continues until the local y passes 3500.
		lastPoint = -(heightDown + scrollView.panel.baseClipRegion.w/2);
		ResetContentPosition();
	}

	void Test()
	{
		float heightDown = scrollView.bounds.size.y;
		lastPoint = -(heightDown + scrollView.panel.baseClipRegion.w);
	}
	
	void ResetContentPosition(bool fromStart = false)
	{
		// Puts the content at a fixed y and shifts clipOffset by the opposite amount, so the
		// visible region stays in place. From the start that y is -(clip/2 + 200), otherwise 300 -
		// clip/2; with a clip of 1000 the start y is -700.
		newPositionTwo = new Vector3(0f, -(scrollView.panel.baseClipRegion.w/2 + scrollView.transform.localPosition.y - (fromStart ? -200 : 300)));
		scrollView.transform.localPosition += newPositionTwo;
		Vector2 clipOffset = scrollView.panel.clipOffset;
		clipOffset.x -= newPositionTwo.x;
		clipOffset.y -= newPositionTwo.y;
		
		scrollView.panel.clipOffset = clipOffset;
		
	}
	
	void ContentOnCenterFinish()
	{
		centerOnChild.enabled = false;
	}

	private float startBoundSize;
	void OnEnable()
	{
		base.OnEnable();

		scrollView.movement = UIScrollView.Movement.Vertical;		
		scrollView.onDragStarted += onDragStarted;
		scrollView.onDragFinished += onDragFinished;

		// Baseline height; OnGeometryUpdated waits for the bounds to grow past it before
		// recomputing the limit.
		startBoundSize = scrollView.bounds.size.y;

		if (!isStart)
		{
			if (scrollView.panel != null)
			{
				scrollView.panel.onGeometryUpdated += OnGeometryUpdated;
			}
		}
		else
		{

			ResetContentPosition();
		}
		Invoke("IM_startMove", startWait);

	}


	void OnGeometryUpdated()
	{
		if (scrollView.bounds.size.y > startBoundSize)
		{
			scrollView.panel.onGeometryUpdated -= OnGeometryUpdated;
			EndPointList();
		}

	}
	
	void OnDisable()
	{
		base.OnDisable();
		
		scrollView.onDragStarted -= onDragStarted;
		scrollView.onDragFinished -= onDragFinished;
		
		CancelInvoke();
		StopCoroutine(StartMove());
		isDrag = false;
	}

	void onDragStarted()
	{
		CancelInvoke("IM_DragFalse");
		isDrag = true;
	}

	void onDragFinished()
	{
		// isDrag stays true for startWait seconds after release, which holds the auto-scroll off
		// for that long.
		Invoke("IM_DragFalse", startWait);
	}

	void IM_DragFalse()
	{
		isDrag = false;
	}

	void IM_startMove()
	{
		StartCoroutine(StartMove());
	}

	IEnumerator StartMove()
	{

		while (true)
		{
			yield return null;

			if (!isDrag)
			{
				// Still inside the limit: below -(clip/2 + 400) the content is snapped to the
				// start position, otherwise it moves up speed units per second. Past the limit it
				// also wraps to the start.
				if (-scrollView.transform.localPosition.y >= lastPoint)
				{
					if (scrollView.transform.localPosition.y < -(scrollView.panel.baseClipRegion.w/2  + 400))
					{
						ResetContentPosition(true);
					}
					else
					{
						scrollView.MoveRelative(new Vector3(0f, speed * Time.deltaTime, 0f));
					}
				}
				else
				{
					if (-scrollView.transform.localPosition.y <= lastPoint && !isDrag)
					{
						ResetContentPosition(true);
					}
				}
			}
		}
	}





	public void OnBackButton()
	{
		ViewManager.Instance.ShowSettingsView();
	}
}
