// Stand-in for the Unity 4 Standard Assets image effect MotionBlur (Pro only): holds the blur
// amount while enabled; nothing is rendered here.
using UnityEngine;

public class MotionBlur : MonoBehaviour
{
	public float blurAmount = 0.8f;
}
