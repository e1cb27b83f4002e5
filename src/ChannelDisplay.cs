/*
 * Shows text on this object's TextMeshPro when DisplayChannel is called, then hides the object
 * once displayTime seconds have passed.
 */
using UnityEngine;
using TMPro;

public class ChannelDisplay : MonoBehaviour {
    public float displayTime;
    TextMeshPro textMesh;
    Color startColor;

    void Awake() {
        textMesh = gameObject.GetComponent<TextMeshPro>();
        startColor = textMesh.color;
    }

    void Start() {
        gameObject.SetActive(false); // Hide at first
    }

    float timer;
    void Update() {
        // Update stops running while the object is inactive, so timer freezes until DisplayChannel
        // restarts it.
        if (timer >= displayTime) {
            gameObject.SetActive(false);
        }

        timer += Time.deltaTime;
    }

    public void DisplayChannel(string text) {
        textMesh.text = text;
        // Recolor
        textMesh.color = startColor;
        // Resetting before activating keeps the next Update from hiding the text at once.
        timer = 0;
        gameObject.SetActive(true);
    }
}
