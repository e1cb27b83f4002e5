using UnityEngine;

/// <summary>
/// Prices of the unlockable items: ids[n] costs costs[n] coins.
/// </summary>
public class PriceManager : MonoBehaviour {
	public static PriceManager i;

	public string[] ids;
	public int[] costs;

	void Awake(){
		i = this;
	}

	public bool Purchaseable(string unlockable_id){
		return System.Array.IndexOf(ids, unlockable_id) >= 0 && !GameMaster.i.IsUnlocked(unlockable_id);
	}

	public int GetCost(string unlockable_id){
		int n = System.Array.IndexOf(ids, unlockable_id);
		return n >= 0 ? costs[n] : 0;
	}

	/// <summary>
	/// Unlocks first, so the save in AddCoin writes both the unlock and the coins.
	/// </summary>
	public void Purchase(string unlockable_id){
		GameMaster.i.SetUnlockState(unlockable_id, true);
		GameMaster.i.AddCoin(-GetCost(unlockable_id));
	}
}
