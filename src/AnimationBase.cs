/*
 * Declares an empty Singleton-based component that adds no members of its own.
 */
using UnityEngine;

public class AnimationBase : Singleton<AnimationBase>
{
	
}
