using UnityEngine;

/// <summary>
/// One entry of a SelectList. A plain serializable class, so a copied menu shares the prefab and
/// sprite it names rather than pointing into the menu.
/// </summary>
[System.Serializable]
public class ListItem {
	// Empty when the item needs no unlock.
	public string unlockable_id;
	// The character or level spawned when the item is chosen.
	public GameObject prefab;
	public Sprite sprite;
}
