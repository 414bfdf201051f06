/*
 * Dims a lens flare by viewing angle. Each frame it compares the camera's reversed forward with
 * the parent's forward, which is itself reversed when isBack is set. It then sets brightness from
 * that angle and from the camera's pitch.
 */
using UnityEngine;

[RequireComponent(typeof(LensFlare))]
public class LightRay : MonoBehaviour 
{
	public Transform cameraTransform;

	static Vector3 STANDARD_FORWARD;

	public LensFlare lights;
	public bool isBack;
	public Vector3 lightForward;

	public float xLookAtEndAngle = 25;
	public float xAlphaLerpEndAngle = 75;

	public float yAlphaLerpStartAngle = 15;
	public float yAlphaLerpEndAngle = 30;

	void Awake()
	{
	}
				
				
	void Start () 
	{
		lightForward = Vector3.zero;
		if(cameraTransform == null)
			cameraTransform = Camera.main.transform;
	}
	
	void Update () 
	{
		if(!isBack)
		{
			lightForward = (transform.parent.forward);
		}
		else
		{
			lightForward = (transform.parent.forward) * -1;
		}

		STANDARD_FORWARD = lightForward;

		Vector3 camToLightVector;
		float angle;			
		float targetAlpha;

		camToLightVector = -cameraTransform.transform.forward;
		angle = Vector3.Angle(camToLightVector, STANDARD_FORWARD);
		targetAlpha = 1;		

		//how much are we looking at the lens flare?
		if(angle < xAlphaLerpEndAngle)
		{
			// Between 25 and 75 degrees, brightness falls linearly. At 50 degrees it is 1 - 25/50
			// = 0.5. Below 25 degrees it clamps to 1.
			targetAlpha = (angle - xLookAtEndAngle) / (xAlphaLerpEndAngle - xLookAtEndAngle);
			targetAlpha = Mathf.Clamp01(1-targetAlpha);
			
			lights.brightness = targetAlpha;
		}
		else
		{
			lights.brightness = 0;
		}
		
		//visibility by looking down
		if(angle < xAlphaLerpEndAngle)
		{
			float alpha;				
			float angleX = cameraTransform.transform.eulerAngles.x;
			
			// This replaces the brightness set above with targetAlpha faded by pitch: full below
			// 15 degrees, half at 22.5 and zero from 30. Unity reports pitch from 0 to 360, so an
			// upward tilt such as 350 gives zero.
			if(angleX < yAlphaLerpEndAngle)
			{
				alpha = (angleX-yAlphaLerpStartAngle)/(yAlphaLerpEndAngle-yAlphaLerpStartAngle);
				alpha = targetAlpha * Mathf.Clamp01(1-alpha);
				
				lights.brightness = alpha;
			}
			else
			{
				lights.brightness = 0;
			}
		}	
	}
}
