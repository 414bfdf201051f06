// Stand-in for NGUI's UITweener (Tasharen NGUI 3.x): runs a tween once over duration seconds of
// real time, then disables itself.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Style
	{
		Once,
	}

	public Style style = Style.Once;
	public float duration = 1f;

	// Progress from 0 (from) to 1 (to).
	float factor;

	void Update()
	{
		factor += duration > 0f ? RealTime.deltaTime / duration : 1f;

		if (factor >= 1f)
		{
			factor = Mathf.Clamp01(factor);
			OnUpdate(factor);
			enabled = false;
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
		comp.duration = duration;
		comp.factor = 0f;
		comp.enabled = true;
		return comp;
	}
}
