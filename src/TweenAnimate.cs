/*
 * Pulses localScale out by offsetScale and back over animationTime, eased by Tweaser, starting
 * again whenever Play is called or the play flag is set.
 */
using UnityEngine;

public class TweenAnimate : MonoBehaviour {
	public bool play, playOnStart;
	public float animationTime;
	public Vector3 offsetScale;

	Vector3 startScale;
	float timer;

	// Use this for initialization
	void Start () {
		// Setting timer to animationTime skips the first pulse until Play resets it.
		if(playOnStart)
			timer = 0;
		else
			timer = animationTime;	
		
		startScale = transform.localScale;
	}
	
	// Update is called once per frame
	void Update () {
		float t = timer / Mathf.Max(animationTime, 0.001f);

		Tweaser.EaseType ease;
		// The first half maps t 0 to 1, and the second half maps it back to 0; for example, t =
		// 0.75 becomes 0.5.
		if(t > 0.5f) {
			t = 1 - (t - 0.5f) * 2;
			ease = Tweaser.EaseType.EaseOutQuad;
		}
		else {
			t *= 2;
			ease = Tweaser.EaseType.EaseOutQuad;
		}

		transform.localScale = startScale + offsetScale * Tweaser.ease (t, ease);

		timer += Time.deltaTime;

		if(play) {
			play = false;
			Play();
		}
	}

	public void Play () {
		timer = 0;
	}
}
