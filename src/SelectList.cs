using UnityEngine;

/// <summary>
/// A list browsed with Left and Right while its object is on. Shows the current item's sprite and,
/// while the item is locked, its price.
/// </summary>
public class SelectList : MonoBehaviour {
	public ListItem[] items;
	public int selectedIndex;
	public SpriteRenderer display;
	// Holds a SpriteText for the price and a TweenAnimate that "Play" shakes.
	public GameObject itemCostDisplay;

	void Update(){
		if (cInput.GetKeyDown("Left")){
			selectedIndex = (selectedIndex + items.Length - 1) % items.Length;
			UpdateSprite();
		}
		if (cInput.GetKeyDown("Right")){
			selectedIndex = (selectedIndex + 1) % items.Length;
			UpdateSprite();
		}
	}

	public void UpdateSprite(){
		display.sprite = GetCurrentItem().sprite;

		bool available = IsCurrentAvailable();
		itemCostDisplay.SetActive(!available);
		if (!available){
			SpriteText costText = itemCostDisplay.GetComponent<SpriteText>();
			costText.number = PriceManager.i.GetCost(GetCurrentItem().unlockable_id);
			costText.refresh = true;
		}
	}

	public bool IsCurrentAvailable(){
		string id = GetCurrentItem().unlockable_id;
		return string.IsNullOrEmpty(id) || GameMaster.i.IsUnlocked(id);
	}

	public ListItem GetCurrentItem(){
		return items[selectedIndex];
	}
}
