// Stand-in for iTween (Bob Berkebile / Pixelplacement): MoveTo along a path of points, driven by a
// component it adds to the moving object. Arguments come in a Hashtable (see Hash).
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		linear,
	}

	Vector3[] points;
	bool moveToPath = true;
	float time = 1f;
	float delay;
	Transform lookTarget;
	string onComplete;
	GameObject onCompleteTarget;

	float elapsed;
	bool moving;
	List<Vector3> route;
	float routeLength;

	// Pairs of name and value: Hash("time", 1f, "delay", 0.5f) -> { time: 1, delay: 0.5 }.
	public static Hashtable Hash(params object[] args)
	{
		Hashtable hash = new Hashtable(args.Length / 2);
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			hash[args[i]] = args[i + 1];
		}
		return hash;
	}

	// Moves target through the Vector3[] "path" in "time" seconds after "delay" seconds, at an even
	// pace ("easeType" linear, the only ease the game names). With "movetopath" (on unless false)
	// it first travels from where it is to the path's start.
	// "looktarget" (a Transform) is faced all the way; at the end "oncomplete" is sent to
	// "oncompletetarget" (target unless given).
	public static void MoveTo(GameObject target, Hashtable args)
	{
		iTween tween = target.AddComponent<iTween>();
		tween.points = (Vector3[])args["path"];
		if (args.Contains("movetopath")) tween.moveToPath = (bool)args["movetopath"];
		if (args.Contains("time")) tween.time = (float)args["time"];
		if (args.Contains("delay")) tween.delay = (float)args["delay"];
		tween.lookTarget = args["looktarget"] as Transform;
		tween.onComplete = args["oncomplete"] as string;
		tween.onCompleteTarget = args.Contains("oncompletetarget") ? (GameObject)args["oncompletetarget"] : target;
	}

	void Update()
	{
		elapsed += Time.deltaTime;
		if (elapsed < delay)
		{
			return;
		}
		if (!moving)
		{
			moving = true;
			route = new List<Vector3>();
			if (moveToPath)
			{
				route.Add(transform.position);
			}
			route.AddRange(points);
			for (int i = 1; i < route.Count; i++)
			{
				routeLength += Vector3.Distance(route[i - 1], route[i]);
			}
		}

		float t = time > 0f ? Mathf.Clamp01((elapsed - delay) / time) : 1f;
		transform.position = PointAt(t * routeLength);
		if (lookTarget != null)
		{
			transform.LookAt(lookTarget);
		}

		if (t >= 1f)
		{
			Destroy(this);
			if (!string.IsNullOrEmpty(onComplete) && onCompleteTarget != null)
			{
				onCompleteTarget.SendMessage(onComplete, null, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	// The point the given distance along the route.
	Vector3 PointAt(float distance)
	{
		for (int i = 1; i < route.Count; i++)
		{
			float step = Vector3.Distance(route[i - 1], route[i]);
			if (distance <= step && step > 0f)
			{
				return Vector3.Lerp(route[i - 1], route[i], distance / step);
			}
			distance -= step;
		}
		return route[route.Count - 1];
	}
}
