using UnityEngine;
using TMPro;

/// <summary>
/// Holds the HUD's parts for the states and scripts that show, hide or read them.
/// </summary>
public class HUDManager : MonoBehaviour {

    public static HUDManager i;

    // The news ticker's object: shown in play, hidden in menus
    public GameObject newsOverlay;
    // The ticker's text, which NewsTextScroll writes
    public TextMeshPro textScrollTMPro;
    // The game camera, which rotation zones turn
    public CameraBehavior gameCam;

    void Awake() {
        i = this;
    }
}
