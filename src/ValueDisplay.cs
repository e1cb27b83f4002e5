/*
 * Counts a TextMeshPro number up from zero to a target after a delay, stepping every 0.06 seconds
 * and enlarging the text on each step, while Update eases the scale back to its starting size.
 */
using UnityEngine;
using TMPro;

public class ValueDisplay : MonoBehaviour {
    public int value;
    public float delay;
    int currentValue;
    float timer;
    TextMeshPro tmpro;
    bool animating;
    Vector3 startScale;

	// Use this for initialization
	void Start () {
        currentValue = 0;
        tmpro = gameObject.GetComponent<TextMeshPro>();
        ChangeValue(value);
        InvokeRepeating("SlowUpdate", 0.0f, 0.06f);
        startScale = transform.localScale;
	}

    void Update() {
        transform.localScale = Vector3.Lerp(transform.localScale, startScale, Time.deltaTime * 10);
    }

    void SlowUpdate() {
        if (timer > 0 && animating) {
            // The step is the remaining gap clamped to 1 through 8, so counting from 0 to 20 shows
            // 8, 16, then 20.
            currentValue += Mathf.Clamp(Mathf.Abs(value - currentValue), 1, 8);
            // Caps the last step so the count stops exactly on the target.
            currentValue = Mathf.Min(currentValue, value);

            if (currentValue != value || animating) {
                tmpro.text = currentValue.ToString();
                transform.localScale = startScale * 1.2f;
                if (currentValue == value) {
                    animating = false;
                }
            }
        }
        timer += 0.06f;
    }

    public void ChangeValue(int val) {
        currentValue = 0;
        value = val;
        // A negative timer holds the counting back until delay seconds of 0.06 ticks have passed.
        timer = -delay;
        animating = true;
        tmpro.text = currentValue.ToString();
    }
}
