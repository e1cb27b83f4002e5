/*
 * Sets a camera yaw when something enters this trigger and sends it to the game camera on every
 * physics step while it stays inside. On exit it restores the angle that Awake saved. The entry
 * step reads the camera's forward direction flattened onto the XZ plane, and two flags choose how
 * the angle follows it.
 */
using UnityEngine;

public class SetCameraRotation : MonoBehaviour {
	public bool keepParallelQuadrant;	// if the rotation is ~45deg
	public bool snapToNearestQuadrant;	// if the rotation is ~45deg
	[Range(0, 360)] public int rotationAngle = 0;
	private int startingRotationAngle;
	[Range(0f, 1f)] public float vertical = 0.5f;
	public float speed;

	// Use this for initialization
	void Awake () {
		startingRotationAngle = rotationAngle;
	}
	
	void OnTriggerEnter () {
		Vector3 cameraForward = HUDManager.i.gameCam.transform.TransformDirection(Vector3.forward).normalized;
		Vector2 forwardDir = new Vector2(cameraForward.x, cameraForward.z).normalized;

		if (snapToNearestQuadrant) {
			// The larger component picks the axis and its sign picks the side; for example,
			// forward (0.8, 0.6) is x-dominant and positive, giving 180.
			if (Mathf.Abs(forwardDir.x) > Mathf.Abs(forwardDir.y)) {
				if (forwardDir.x >= 0) {
					rotationAngle = 180;
				} else {
					rotationAngle = 0;
				}
			} else {
				if (forwardDir.y >= 0) {
					rotationAngle = 270;
				} else {
					rotationAngle = 90;
				}
			}
		}

		if (keepParallelQuadrant) {
			// Only changes the angle when the camera's dominant axis matches the axis of the
			// current angle (0 or 180 on x, any other value on z), and then only picks the side by
			// sign.
			bool cameraQuadrant = Mathf.Abs(forwardDir.x) > Mathf.Abs(forwardDir.y);
			bool objectQuadrant = (rotationAngle == 180 || rotationAngle == 0);
			if (cameraQuadrant && objectQuadrant) {
				if (forwardDir.x >= 0) {
					rotationAngle = 180;
				} else {
					rotationAngle = 0;
				}
			} else if (!cameraQuadrant && !objectQuadrant) {
				if (forwardDir.y >= 0) {
					rotationAngle = 270;
				} else {
					rotationAngle = 90;
				}
			}
		}
	}

	void OnTriggerStay (Collider other) {
		// The angle is passed in radians, and vertical 0..1 maps linearly to 0.9..4, so the
		// default 0.5 sends 2.45.
		HUDManager.i.gameCam.SetWantedOrientation(rotationAngle * Mathf.Deg2Rad, Mathf.Lerp(0.9f, 4f, vertical), speed);
	}

	void OnTriggerExit () {
		rotationAngle = startingRotationAngle;
	}
}
