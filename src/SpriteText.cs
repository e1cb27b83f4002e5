/*
 * Draws the integer in number as a row of child sprite objects: a prefix glyph from sprites[10],
 * then one sprite per decimal digit from sprites[0..9]. Start builds the row once. Setting refresh
 * rebuilds it on the next Update, destroying the previous children first.
 */
using UnityEngine;

public class SpriteText : MonoBehaviour {
	public bool refresh;
	public int number;
	public enum Alignment {
		Left,
		Center,
		Right
	}
	public Alignment alignment;
	public float spacing;

	public Sprite[] sprites;
	private SpriteRenderer[] currentSprites;
	private GameObject[] currentGameObjects;

	/// <summary>
	/// Peels off n % 10 until n is zero, then reverses, so 305 collects 5, 0, 3 and returns 3, 0,
	/// 5; zero is special-cased because the loop would collect nothing.
	/// </summary>
	private int[] digitArr (int n) {

		if (n == 0) {
			return new int[1]{0};
		}

		System.Collections.Generic.List<int> tempArr = new System.Collections.Generic.List<int>();
		for (; n != 0; n /= 10) {
			tempArr.Add(n % 10);
		}
		int[] arr = tempArr.ToArray();
		System.Array.Reverse(arr);
		return arr;
	}
	
	// Use this for initialization
	void Start () {
		// Empty arrays let the first RefreshText run its destroy loop with nothing to remove.
		currentGameObjects = new GameObject[0];
		currentSprites = new SpriteRenderer[0];
		RefreshText();
	}
	
	// Update is called once per frame
	void Update () {
		if (refresh) {
			refresh = false;
			RefreshText();
		}
	}
	
	void RefreshText () {
		int[] arr = digitArr(number);

		foreach (GameObject go in currentGameObjects) {
			Destroy(go);
		}

		float initPos = 0;
		// The width counts the prefix glyph plus every digit; with 3 digits and spacing 1 it is 4,
		// so Center starts at -2 and places the glyphs at -2, -1, 0 and 1.
		float totalWidth = (arr.Length+1)*spacing;
		switch (alignment) {
		case Alignment.Left:
			initPos = 0;
			break;
		case Alignment.Center:
			initPos = totalWidth*-0.5f;
			break;
		case Alignment.Right:
			initPos = -totalWidth;
			break;
		}

		currentGameObjects = new GameObject[arr.Length+1];
		currentSprites = new SpriteRenderer[arr.Length+1];
		currentGameObjects[0] = new GameObject();
		currentGameObjects[0].name = gameObject.name +"$";
		currentSprites[0] = currentGameObjects[0].AddComponent<SpriteRenderer>();
		// Index 10 is read here, so sprites needs at least eleven entries.
		currentSprites[0].sprite = sprites[10];
		currentGameObjects[0].transform.parent = transform;
		currentGameObjects[0].transform.localPosition = new Vector3(initPos,0,0);
		currentGameObjects[0].layer = gameObject.layer;
		int j = 1;
		foreach (int i in arr)
		{
			currentGameObjects[j] = new GameObject();
			currentGameObjects[j].name = gameObject.name + i.ToString();
			currentSprites[j] = currentGameObjects[j].AddComponent<SpriteRenderer>();
			currentSprites[j].sprite = sprites[i];
			currentGameObjects[j].transform.parent = transform;
			currentGameObjects[j].transform.localPosition = new Vector3(spacing*j + initPos,0,0);
			currentGameObjects[j].layer = gameObject.layer;
			j++;
		}
	}
}
