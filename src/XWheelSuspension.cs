using UnityEngine;

/// <summary>
/// One wheel's contact with the road: isTouchGround comes from a ray cast down to the road layer
/// every physics step. A rear wheel blows its skid smoke while it touches the road and the car
/// drifts.
/// </summary>
public class XWheelSuspension : MonoBehaviour
{
	public bool isRearWheel;
	public bool isTouchGround;
	public ParticleSystem skidSmoke;

	// how far below the wheel the road still counts as touched
	public float rayLength = 1.0f;

	XCarController carController;
	RaycastHit hit;

	void Awake()
	{
		Transform t = transform;
		while (t != null && carController == null)
		{
			carController = t.GetComponent<XCarController>();
			t = t.parent;
		}
	}

	void FixedUpdate()
	{
		isTouchGround = Physics.Raycast(transform.position, -Vector3.up, out hit, rayLength, Var.LAYER_Road_Mask);

		if (!isRearWheel || skidSmoke == null || carController == null)
		{
			return;
		}

		bool drifting = carController.state == XCarController.CarState.Drift || carController.state == XCarController.CarState.DriftOver;
		skidSmoke.enableEmission = isTouchGround && drifting && GlobalDefine.GetEffectEnable(GlobalDefine.EFFECT_SkidSmoke);
	}
}
