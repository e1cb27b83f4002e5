/*
 * Registers the game's named keys with cInput when the object wakes, pairing each with a keyboard
 * key and an Xbox pad input. It then builds axes from pairs of those keys, negative key first. Two
 * inspector checkboxes act as one-shot buttons: Update runs the ResetControls task or clears the
 * cInput bindings, then unticks the box.
 */
using UnityEngine;

public class InputManager : MonoBehaviour {

    public enum InputKeys { Fire, Jump, Interact, Pause, Escape, Cancel, Start };

    public bool resetControls;

    public bool clear;

    void Awake()
    {
        //Setup inputs.
        // key name, key code
        cInput.SetKey("Left", "A", Keys.XboxLStickLeft);
        cInput.SetKey("Right", "D", Keys.XboxLStickRight);
        cInput.SetKey("Up", "W", Keys.XboxLStickUp);
        cInput.SetKey("Down", "S", Keys.XboxLStickDown);

        cInput.SetKey("LeftDPad", Keys.XboxDPadLeft);
        cInput.SetKey("RightDPad", Keys.XboxDPadRight);
        cInput.SetKey("UpDPad", Keys.XboxDPadUp);
        cInput.SetKey("DownDPad", Keys.XboxDPadDown);

        // The arrow keys and right stick feed RHorizontal and RVertical, which CameraBehavior
        // reads to orbit.
        cInput.SetKey("Left2", "LeftArrow", Keys.XboxRStickLeft);
        cInput.SetKey("Right2", "RightArrow", Keys.XboxRStickRight);
        cInput.SetKey("Up2", "UpArrow", Keys.XboxRStickUp);
        cInput.SetKey("Down2", "DownArrow", Keys.XboxRStickDown);

        // Refuel and Rehealth use the same pad inputs as UpDPad and DownDPad, and Escape and
        // Cancel both use the Back button, so one press triggers both names.
        cInput.SetKey("Refuel", "F", Keys.XboxDPadUp);
        cInput.SetKey("Rehealth", "R", Keys.XboxDPadDown);
        cInput.SetKey("Fire", "Space", Keys.XboxA);
        cInput.SetKey("Jump", "LeftAlt", Keys.XboxTriggerRight);
        cInput.SetKey("Interact", "E", Keys.XboxX);
        cInput.SetKey("Start", "Return", Keys.XboxStart);
        cInput.SetKey("Escape", "BackQuote", Keys.XboxBack);
        cInput.SetKey("Cancel", "Escape", Keys.XboxBack);
        cInput.SetAxis("Horizontal", "Left", "Right");
        cInput.SetAxis("Vertical", "Down", "Up");
        cInput.SetAxis("HorizontalDPad", "LeftDPad", "RightDPad");
        cInput.SetAxis("VerticalDPad", "DownDPad", "UpDPad");

        cInput.SetAxis("RHorizontal", "Left2", "Right2");
        cInput.SetAxis("RVertical", "Down2", "Up2");
    }

    void Update()
    {
        if (resetControls)
        {
            GameMaster.i.RunTask(GameMaster.Task.ResetControls);
            // The flag is cleared after the task runs, so each tick of the box triggers one reset.
            resetControls = false;
        }

        if (clear)
        {
            cInput.Clear();
            clear = false;
        }
    }

    
}
