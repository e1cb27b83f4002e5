using UnityEngine;

/// <summary>
/// The on-screen controls: a move stick (h, v), a second stick (h2, v2) and the fire button
/// (tap). Here they read cInput with the axes and keys InputManager binds (Horizontal and
/// Vertical, HorizontalDPad and VerticalDPad, Fire), when asked, so they always give this frame's
/// input whatever order the scripts update in. A held direction keeps the block rolling, one cell
/// per move; a held Fire is one tap, as PlayerBlock waits for its release.
/// </summary>
public class TouchController : MonoBehaviour {

    public static TouchController i;

    // Off on menus: the sticks then read zero. The fire button still works.
    public bool touchJoystickEnabled = true;
    public bool joystickTutorial;
    public bool buttonTutorial;

    // Set by ReleaseDirection; the move stick reads zero until it is let go.
    bool directionReleased;

    public float h { get { return directionReleased ? 0f : Stick("Horizontal"); } }
    public float v { get { return directionReleased ? 0f : Stick("Vertical"); } }
    public float h2 { get { return Stick("HorizontalDPad"); } }
    public float v2 { get { return Stick("VerticalDPad"); } }

    // 1 while Fire is held, else 0
    public float tap { get { return cInput.GetKey("Fire") ? 1f : 0f; } }

    void Awake() {
        i = this;
    }

    void Update() {
        if (directionReleased && cInput.GetAxisRaw("Horizontal") == 0f && cInput.GetAxisRaw("Vertical") == 0f) {
            directionReleased = false;
        }
    }

    // The block stops rolling until the stick is let go (the store calls this when it opens).
    public void ReleaseDirection() {
        directionReleased = true;
    }

    float Stick(string axis) {
        if (!touchJoystickEnabled) return 0f;
        return Mathf.Clamp(cInput.GetAxisRaw(axis), -1f, 1f);
    }
}
