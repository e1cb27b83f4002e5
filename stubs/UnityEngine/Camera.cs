// Stand-in for the Unity engine (UnityEngine): Camera (state only; nothing is rendered).
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;

		// The first enabled camera on an active object tagged "MainCamera".
		public static Camera main
		{
			get
			{
				foreach (GameObject go in FrameLoop.AllObjects())
				{
					if (go.tag != "MainCamera" || !go.activeInHierarchy) continue;
					Camera cam = go.GetComponent<Camera>();
					if ((object)cam != null && cam.enabled) return cam;
				}
				return null;
			}
		}
	}
}
