using UnityEngine;

/// <summary>
/// A page of a menu, shown and hidden by turning its object on and off.
/// </summary>
public class MenuPanel : MonoBehaviour {
	public void On(){
		gameObject.SetActive(true);
	}

	public void Off(){
		gameObject.SetActive(false);
	}
}
