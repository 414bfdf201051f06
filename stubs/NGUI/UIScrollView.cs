// Stand-in for NGUI's UIScrollView (Tasharen NGUI 3.x): the scrolled panel on the same object.
// Nothing drags it here; ResetPosition brings the clip offset back to the start.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	UIPanel mPanel;

	public UIPanel panel
	{
		get
		{
			if (mPanel == null)
			{
				mPanel = GetComponent<UIPanel>();
			}
			return mPanel;
		}
	}

	public void ResetPosition()
	{
		if (panel != null)
		{
			panel.clipOffset = Vector2.zero;
		}
	}

	// Updates the scroll bars, which this stand-in has none of.
	public void UpdatePosition()
	{
	}
}
