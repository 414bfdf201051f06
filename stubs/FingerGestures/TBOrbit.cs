// Stand-in for the FingerGestures Toolbox TBOrbit (William Ravaine): keeps its object (a camera)
// on a sphere round target, at a distance held within [minDistance, maxDistance], turned by yaw
// and pitch and looking at the target; the yaw follows IdealYaw, which a horizontal drag turns.
using UnityEngine;

public class TBOrbit : MonoBehaviour
{
	public Transform target;
	public float initialDistance = 10f;
	public float minDistance = 1f;
	public float maxDistance = 30f;
	public float yawSensitivity = 80f;

	float distance;
	float yaw;
	float pitch;
	float idealYaw;

	public float IdealYaw
	{
		get { return idealYaw; }
		set { idealYaw = value; }
	}

	void Start()
	{
		Init();
	}

	// Starts orbiting from the object's present angles at initialDistance.
	public void Init()
	{
		Vector3 angles = transform.eulerAngles;
		distance = Mathf.Clamp(initialDistance, minDistance, maxDistance);
		yaw = idealYaw = angles.y;
		pitch = angles.x;
	}

	void OnDrag(DragGesture gesture)
	{
		if (enabled)
		{
			IdealYaw += gesture.DeltaMove.x * yawSensitivity * 0.02f;
		}
	}

	void LateUpdate()
	{
		if (target == null)
		{
			return;
		}
		distance = Mathf.Clamp(distance, minDistance, maxDistance);
		yaw = idealYaw;
		Quaternion rotation = Quaternion.Euler(pitch, yaw, 0f);
		transform.rotation = rotation;
		transform.position = target.position - rotation * Vector3.forward * distance;
	}
}
