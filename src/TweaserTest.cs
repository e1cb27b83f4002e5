/*
 * Moves the object toward each entry of positions in turn and spins it one turn around Y, both
 * shaped by Tweaser easing; each left click restarts the move from wherever the object stands.
 */
using UnityEngine;

public class TweaserTest : MonoBehaviour {
	public float animationTime; //seconds
	public Tweaser.EaseType easeType;
	public Vector3[] positions;
	public bool animatePosition = true;
	public bool animateRotation = true;
	
	int positionIndex;
	float timer;
	Vector3 startPosition, wantedPosition;

	void Start () {
		ResetTimer ();
	}
	void Update () {
		if(Input.GetMouseButtonDown(0))
			ResetTimer();

		if(animatePosition)
			transform.position = startPosition + (wantedPosition - startPosition) * Tweaser.ease (timer, easeType);
		if(animateRotation)
			transform.eulerAngles = new Vector3(0, 360 * Tweaser.ease (timer, easeType), 0);
		// The timer advances by one per animationTime seconds, so it reaches 1 when the move
		// should end; the Max keeps a zero time from dividing by zero.
		timer += Time.deltaTime / Mathf.Max(animationTime, 0.0001f);
	}

	void ResetTimer () {
		startPosition = transform.position;
		wantedPosition = positions[positionIndex];
		// Wraps the index, so with 3 positions the targets cycle 0, 1, 2, 0.
		positionIndex = (positionIndex+1)%positions.Length;
		timer = 0;
	}
}
