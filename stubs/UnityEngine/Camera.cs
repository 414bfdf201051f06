// Stand-in for UnityEngine.Camera (Unity 4 engine): a perspective camera looking down its
// transform's forward axis; projects between world and screen pixels (Screen.width/height, rect).
using System;

namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		public float fieldOfView { get; set; } = 60f;
		public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
		public float farClipPlane { get; } = 1000f;
		public float[] layerCullDistances { get; set; } = new float[32];

		const float nearClipPlane = 0.3f;

		// The first enabled camera tagged MainCamera on an active object.
		public static Camera main
		{
			get
			{
				foreach (GameObject go in EngineLoop.sceneObjects)
				{
					if (go == null || !go.activeInHierarchy || go.tag != "MainCamera")
						continue;
					Camera cam = go.GetComponent<Camera>();
					if (cam != null && cam.enabled)
						return cam;
				}
				return null;
			}
		}

		// Pixels per world unit at view depth 1, and the middle of the camera's pixel rect.
		float Focal()
		{
			return rect.height * Screen.height * 0.5f / (float)Math.Tan(fieldOfView * 0.5f * Math.PI / 180.0);
		}

		Vector2 Middle()
		{
			return new Vector2((rect.x + rect.width * 0.5f) * Screen.width, (rect.y + rect.height * 0.5f) * Screen.height);
		}

		// x, y in pixels from the bottom left; z = depth in front of the camera in world units.
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 view = transform.InverseTransformDirection(position - transform.position);
			float f = Focal();
			Vector2 m = Middle();
			return new Vector3(m.x + view.x / view.z * f, m.y + view.y / view.z * f, view.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float f = Focal();
			Vector2 m = Middle();
			Vector3 view = new Vector3((position.x - m.x) / f * position.z, (position.y - m.y) / f * position.z, position.z);
			return transform.position + transform.rotation * view;
		}

		// From the near plane through the pixel.
		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 near = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			return new Ray(near, near - transform.position);
		}

		// Nothing is rendered here, so the cubemap cannot be filled.
		public bool RenderToCubemap(Cubemap cubemap)
		{
			return false;
		}
	}
}
