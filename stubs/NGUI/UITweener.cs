// Stand-in for NGUI's UITweener (Tasharen NGUI 3.x): runs a tween over duration seconds after
// delay, once, looping or back and forth, on real time unless ignoreTimeScale is off, and runs
// onFinished when a one-shot tween ends (then disables itself).
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Style
	{
		Once,
		Loop,
		PingPong,
	}

	public Style style = Style.Once;
	public float delay;
	public float duration = 1f;
	public bool ignoreTimeScale = true;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	// Progress from 0 (from) to 1 (to).
	public float factor;

	// +1 playing forward, -1 on the way back of a ping-pong.
	float direction = 1f;
	float delayLeft;

	void Update()
	{
		float delta = ignoreTimeScale ? RealTime.deltaTime : Time.deltaTime;
		if (delayLeft > 0f)
		{
			delayLeft -= delta;
			if (delayLeft > 0f)
			{
				return;
			}
			delta = -delayLeft;
		}

		factor += duration > 0f ? direction * delta / duration : direction;

		if (style == Style.Loop)
		{
			if (factor > 1f) factor -= Mathf.Floor(factor);
		}
		else if (style == Style.PingPong)
		{
			if (factor > 1f)
			{
				factor = 1f - (factor - Mathf.Floor(factor));
				direction = -direction;
			}
			else if (factor < 0f)
			{
				factor = -factor - Mathf.Floor(-factor);
				direction = -direction;
			}
		}

		if (style == Style.Once && (direction > 0f ? factor >= 1f : factor <= 0f))
		{
			factor = Mathf.Clamp01(factor);
			OnUpdate(factor);
			enabled = false;
			EventDelegate.Execute(onFinished);
		}
		else
		{
			OnUpdate(factor);
		}
	}

	// Applies the value at the given progress.
	protected abstract void OnUpdate(float factor);

	// Sets up the tween of type T on go for Begin: enabled, forward, from the start.
	protected static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T comp = go.GetComponent<T>();
		if (comp == null)
		{
			comp = go.AddComponent<T>();
		}
		comp.style = Style.Once;
		comp.duration = duration;
		comp.direction = 1f;
		comp.factor = 0f;
		comp.delayLeft = comp.delay;
		comp.enabled = true;
		return comp;
	}
}
