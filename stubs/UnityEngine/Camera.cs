// Stand-in for Unity's Camera (UnityEngine): Camera.main and screen-point rays (perspective).
using System;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		const float near = 0.3f;

		// The enabled camera on the active object tagged "MainCamera".
		public static Camera main
		{
			get
			{
				GameObject go = GameObject.FindGameObjectWithTag("MainCamera");
				Camera c = go != null ? go.GetComponent<Camera>() : null;
				return c != null && c.enabled ? c : null;
			}
		}

		// Screen point in pixels (origin bottom left) -> ray from the near plane through that point.
		public Ray ScreenPointToRay(Vector3 position)
		{
			float aspect = (float)Screen.width / Screen.height;
			float nx = 2f * position.x / Screen.width - 1f, ny = 2f * position.y / Screen.height - 1f;
			Transform t = transform;
			float tan = (float)Math.Tan(fieldOfView * Math.PI / 360.0);
			Vector3 d = new Vector3(nx * tan * aspect, ny * tan, 1f);
			return new Ray(t.position + t.rotation * (d * near), t.rotation * d);
		}
	}
}
