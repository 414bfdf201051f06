using UnityEngine;

/// <summary>
/// Shows the LensFlare on this object at maxBrightness while its light is in front of the main
/// camera and on screen, and hides it otherwise.
/// </summary>
[RequireComponent(typeof(LensFlare))]
public class LensFlareSensor : MonoBehaviour
{
	public float maxBrightness = 1;

	LensFlare lensFlare;

	void Awake()
	{
		lensFlare = GetComponent<LensFlare>();
	}

	void Update()
	{
		Camera cam = Camera.main;
		if (cam == null)
		{
			return;
		}

		Vector3 screenPos = cam.WorldToScreenPoint(transform.position);
		bool visible = screenPos.z > 0 && screenPos.x >= 0 && screenPos.x <= Screen.width && screenPos.y >= 0 && screenPos.y <= Screen.height;

		lensFlare.brightness = visible ? maxBrightness : 0;
	}
}
