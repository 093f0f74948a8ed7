// Stand-in for NGUI's UITweener (headless, for this game's scripts).
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays each tween once and forward only: it has no Loop or PingPong style, animation curve or
/// reverse play, unlike NGUI's UITweener.
/// </summary>
public abstract class UITweener : MonoBehaviour
{
	public enum Method { Linear, EaseIn, EaseOut, EaseInOut }

	public Method method = Method.Linear;
	public bool ignoreTimeScale = true;
	public float delay = 0f;
	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	private float mFactor;
	private bool mStarted;
	private float mDelayLeft;

	protected abstract void OnUpdate(float t, bool isFinished);

	void Update()
	{
		float dt = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
		if (!mStarted)
		{
			mStarted = true;
			mDelayLeft = delay;
			dt = 0f;
		}
		if (mDelayLeft > 0f)
		{
			mDelayLeft -= dt;
			if (mDelayLeft > 0f) return;
			dt = -mDelayLeft;
			mDelayLeft = 0f;
		}

		mFactor += duration > 0f ? dt / duration : 1f;

		if (mFactor >= 1f)
		{
			mFactor = Mathf.Clamp01(mFactor);
			Sample(mFactor, true);
			enabled = false;
			Finish();
		}
		else
		{
			Sample(mFactor, false);
		}
	}

	private void Finish()
	{
		List<EventDelegate> done = onFinished;
		onFinished = new List<EventDelegate>();
		EventDelegate.Execute(done);
		foreach (EventDelegate del in done)
		{
			if (!onFinished.Contains(del)) onFinished.Add(del);
		}
	}

	public void Sample(float factor, bool isFinished)
	{
		float t = Mathf.Clamp01(factor);
		if (t > 0f && t < 1f)
		{
			if (method == Method.EaseIn) t = 1f - Mathf.Cos(t * Mathf.PI * 0.5f);
			else if (method == Method.EaseOut) t = Mathf.Sin(t * Mathf.PI * 0.5f);
			else if (method == Method.EaseInOut) t = t - Mathf.Sin(t * Mathf.PI * 2f) / (Mathf.PI * 2f);
		}
		OnUpdate(t, isFinished);
	}

	public void ResetToBeginning()
	{
		mStarted = false;
		mFactor = 0f;
		Sample(mFactor, false);
	}

	// Starts the tween of that type on go toward the ends that setEnds gives it; with no duration it is at its end at once.
	protected static T Begin<T>(GameObject go, float duration, Action<T> setEnds) where T : UITweener
	{
		T comp = go.GetComponent<T>();
		if (comp == null) comp = go.AddComponent<T>();
		comp.mStarted = false;
		comp.mFactor = 0f;
		comp.duration = duration;
		comp.onFinished.Clear();
		comp.enabled = true;
		setEnds(comp);
		if (duration <= 0f)
		{
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}

	protected static Vector3 Lerp(Vector3 from, Vector3 to, float t)
	{
		return t >= 1f ? to : (t <= 0f ? from : from + (to - from) * t);
	}
}
