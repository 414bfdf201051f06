/*
 * Moves a target from the first transform of a path to the second, lerping position and rotation
 * by the interpolator's value. It runs the finish callbacks once per Reset.
 */
using System.Collections.Generic;
using UnityEngine;

public class MoveTween : MonoBehaviour 
{
	Interpolator interpolator;
	Transform[] path;
	public GameObject moveTarget;
	
	bool isFinishedCalled = false;
	
	List<EventDelegate> onFinished = new List<EventDelegate>();
	
	void Awake()
	{
	    interpolator = Interpolator.CREATE(Interpolator.EaseType.Linear, 0, 1, 0.0001f);
		// With no target set, the tween moves its own object.
		if(moveTarget == null)
			moveTarget = gameObject;
	}
	
	public void Reset(Transform[] path, float time, float speed)
	{
		this.path = path;
		interpolator.Init(0, 1, time);		
		isFinishedCalled = false;
	}
	
	public void SetOnFinished(EventDelegate del)
	{
		EventDelegate.Set(onFinished, del);
	}
	
	void Update () 
	{
		// Needs a target and at least two non-null points. Only path[0] and path[1] are used.
		if(moveTarget == null || path == null 
			|| path.Length < 2 || path[0] == null|| path[1] == null)
			return;
		
		interpolator.Update(Time.deltaTime);
		float ratio = interpolator.Get();

		moveTarget.transform.position = Vector3.Lerp(path[0].position, path[1].position, ratio);
		moveTarget.transform.rotation = Quaternion.Lerp(path[0].rotation, path[1].rotation, ratio);

		if(interpolator.IsCompleted() && !isFinishedCalled)
		{
			isFinishedCalled = true;
			EventDelegate.Execute(onFinished);
		}
	}
}
