// Stand-in for FingerGestures (William Ravaine): the swipe directions, the global touch filter and
// the host's entry point for a one-finger drag (Drag), which the filter may hold back.
using UnityEngine;

public class FingerGestures : MonoBehaviour
{
	public enum SwipeDirection
	{
		Right,
		Left,
		LowerRight,
		LowerLeft,
	}

	public delegate bool GlobalTouchFilterDelegate(int fingerIndex, Vector2 position);

	public static GlobalTouchFilterDelegate GlobalTouchFilter;

	// A drag of finger 0 at position that moved by deltaMove: sent as OnDrag(DragGesture) to
	// receiver unless the global filter turns the touch down.
	public static void Drag(GameObject receiver, Vector2 position, Vector2 deltaMove)
	{
		if (GlobalTouchFilter != null && !GlobalTouchFilter(0, position))
		{
			return;
		}
		DragGesture gesture = new DragGesture();
		gesture.DeltaMove = deltaMove;
		receiver.SendMessage("OnDrag", gesture, SendMessageOptions.DontRequireReceiver);
	}
}
