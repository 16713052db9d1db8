// Stand-in for the NGUI 2.x UI library's tweens (no engine or NGUI on this machine).
using System;
using UnityEngine;

/// <summary>
/// Base of the tweens: advances a factor from 0 to 1 over duration seconds of engine time, shapes it
/// with method, and when done sends callWhenFinished to eventReceiver.
/// </summary>
public abstract class UITweener : MonoBehaviour
{
	public enum Method
	{
		Linear,
		EaseIn,
		EaseOut,
		EaseInOut,
		BounceIn,
		BounceOut,
	}

	public Method method = Method.Linear;
	public GameObject eventReceiver;
	public string callWhenFinished;
	public float duration = 1f;

	float mFactor = 0f;

	/// <summary>
	/// Puts the tween back at its start.
	/// </summary>
	protected void Restart ()
	{
		mFactor = 0f;
		eventReceiver = null;
		callWhenFinished = null;
		enabled = true;
	}

	protected void Update ()
	{
		mFactor += (duration > 0f) ? Time.deltaTime / duration : 1f;

		if (mFactor >= 1f)
		{
			mFactor = 1f;
			OnUpdate(1f);
			enabled = false;

			if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
				EngineHost.Send(eventReceiver, callWhenFinished, this);
		}
		else
		{
			OnUpdate(Shape(mFactor));
		}
	}

	/// <summary>
	/// Applies the tween at the shaped factor (0 = start, 1 = end).
	/// </summary>
	protected abstract void OnUpdate (float factor);

	float Shape (float t)
	{
		switch (method)
		{
			case Method.EaseIn: return 1f - (float)Math.Cos(t * Math.PI * 0.5);
			case Method.EaseOut: return (float)Math.Sin(t * Math.PI * 0.5);
			case Method.EaseInOut: return t - (float)(Math.Sin(t * Math.PI * 2.0) / (Math.PI * 2.0));
			case Method.BounceIn: return Bounce(t);
			case Method.BounceOut: return 1f - Bounce(1f - t);
		}
		return t;
	}

	/// <summary>
	/// Rises to 1 and bounces back on it three times with smaller and smaller hops.
	/// </summary>
	static float Bounce (float t)
	{
		const float k = 7.5625f;
		if (t < 1f / 2.75f) return k * t * t;
		if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return k * t * t + 0.75f; }
		if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return k * t * t + 0.9375f; }
		t -= 2.625f / 2.75f;
		return k * t * t + 0.984375f;
	}
}

/// <summary>
/// Moves the object's local position from "from" to "to".
/// </summary>
public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate (float factor)
	{
		transform.localPosition = Vector3.Lerp(from, to, factor);
	}

	/// <summary>
	/// Starts (or restarts) moving go from where it is now to pos over duration seconds.
	/// </summary>
	static public TweenPosition Begin (GameObject go, float duration, Vector3 pos)
	{
		TweenPosition comp = go.GetComponent<TweenPosition>();
		if (comp == null) comp = go.AddComponent<TweenPosition>();
		comp.Restart();
		comp.duration = duration;
		comp.from = go.transform.localPosition;
		comp.to = pos;
		return comp;
	}
}
