// Stand-in for NGUI's UIPanel (Tasharen NGUI 3.x): depth, alpha and clip offset kept as set.
// Nothing is drawn here, so the redraw requests have no draw calls to rebuild.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	public int depth;
	public Vector2 clipOffset;
	float mAlpha = 1f;

	public float alpha
	{
		get { return mAlpha; }
		set { mAlpha = Mathf.Clamp01(value); }
	}

	public void SetDirty()
	{
	}

	public void Invalidate(bool includeChildren)
	{
	}
}
