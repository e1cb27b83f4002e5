using UnityEngine;

/// <summary>
/// The mode select menu: a character page and a level page, each with its list. The
/// GameMasterStateModeSelect state drives it.
/// </summary>
public class ModeSelectMenu : MonoBehaviour {
	public MenuPanel characterSelectMenu;
	public MenuPanel levelSelectMenu;
	public SelectList characterList;
	public SelectList levelList;
	public EffectsManager effectsManager;
}
