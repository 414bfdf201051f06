// Stand-in for FingerGestures' DragGesture (William Ravaine): where a drag is and how far it moved
// since the last report.
using UnityEngine;

public class DragGesture
{
	public Vector2 Position { get; internal set; }
	public Vector2 DeltaMove { get; internal set; }
}
