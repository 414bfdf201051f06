// Stand-in for FingerGestures' DragGesture (William Ravaine): how far a drag moved since the last
// report.
using UnityEngine;

public class DragGesture
{
	public Vector2 DeltaMove { get; internal set; }
}
