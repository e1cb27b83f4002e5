/*
 * Sets GameMaster.i.timeScale to wantedTime while enabled, and back to 1 when disabled.
 */
using UnityEngine;

public class TimeRamp : MonoBehaviour {
	public float wantedTime = 0.5f;

	void OnEnable () {
		GameMaster.i.timeScale = wantedTime;
	}
	void OnDisable () {
		GameMaster.i.timeScale = 1f;
	}
}
