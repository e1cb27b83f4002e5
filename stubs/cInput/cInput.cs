// Stand-in for cInput (a rebindable input manager): named actions bound to a primary and a secondary
// input, axes made of a negative and a positive action, and the Keys names of gamepad inputs.
// Keyboard inputs are read through UnityEngine.Input; gamepad inputs are kept by name but nothing presses them.
using System.Collections.Generic;
using UnityEngine;

public static class Keys
{
    public const string XboxA = "Xbox A";
    public const string XboxX = "Xbox X";
    public const string XboxBack = "Xbox Back";
    public const string XboxStart = "Xbox Start";
    public const string XboxTriggerRight = "Xbox Right Trigger";
    public const string XboxDPadUp = "Xbox DPad Up";
    public const string XboxDPadDown = "Xbox DPad Down";
    public const string XboxDPadLeft = "Xbox DPad Left";
    public const string XboxDPadRight = "Xbox DPad Right";
    public const string XboxLStickUp = "Xbox Left Stick Up";
    public const string XboxLStickDown = "Xbox Left Stick Down";
    public const string XboxLStickLeft = "Xbox Left Stick Left";
    public const string XboxLStickRight = "Xbox Left Stick Right";
    public const string XboxRStickUp = "Xbox Right Stick Up";
    public const string XboxRStickDown = "Xbox Right Stick Down";
    public const string XboxRStickLeft = "Xbox Right Stick Left";
    public const string XboxRStickRight = "Xbox Right Stick Right";
}

public static class cInput
{
    // action -> its inputs (primary, secondary); axis -> (negative action, positive action)
    private static readonly Dictionary<string, string[]> keys = new Dictionary<string, string[]>();
    private static readonly Dictionary<string, string[]> axes = new Dictionary<string, string[]>();
    // The first bindings set for each action and axis, restored by ResetInputs.
    private static readonly Dictionary<string, string[]> defaultKeys = new Dictionary<string, string[]>();
    private static readonly Dictionary<string, string[]> defaultAxes = new Dictionary<string, string[]>();

    public static void SetKey(string description, string primary)
    {
        SetKey(description, primary, "");
    }

    public static void SetKey(string description, string primary, string secondary)
    {
        keys[description] = new[] { primary, secondary };
        if (!defaultKeys.ContainsKey(description)) defaultKeys[description] = new[] { primary, secondary };
    }

    public static void SetAxis(string description, string negativeInput, string positiveInput)
    {
        axes[description] = new[] { negativeInput, positiveInput };
        if (!defaultAxes.ContainsKey(description)) defaultAxes[description] = new[] { negativeInput, positiveInput };
    }

    public static void ResetInputs()
    {
        keys.Clear();
        axes.Clear();
        foreach (KeyValuePair<string, string[]> kv in defaultKeys) keys[kv.Key] = (string[])kv.Value.Clone();
        foreach (KeyValuePair<string, string[]> kv in defaultAxes) axes[kv.Key] = (string[])kv.Value.Clone();
    }

    public static void Clear()
    {
        keys.Clear();
        axes.Clear();
    }

    // Gamepads are not read here: there is no resting position to record.
    public static void Calibrate()
    {
        Debug.Log("cInput: calibrated");
    }

    private static bool IsKeyboard(string input)
    {
        return !string.IsNullOrEmpty(input) && !input.StartsWith("Xbox ");
    }

    public static bool GetKey(string description)
    {
        return AnyInput(description, Input.GetKey);
    }

    public static bool GetKeyDown(string description)
    {
        return AnyInput(description, Input.GetKeyDown);
    }

    // One of the action's keyboard inputs passes the query.
    private static bool AnyInput(string description, System.Func<string, bool> query)
    {
        string[] inputs;
        if (!keys.TryGetValue(description, out inputs)) return false;
        foreach (string input in inputs)
            if (IsKeyboard(input) && query(input)) return true;
        return false;
    }

    // A key of any bound action went down this frame.
    public static bool anyKeyDown
    {
        get
        {
            foreach (string description in keys.Keys)
                if (GetKeyDown(description)) return true;
            return false;
        }
    }

    public static float GetAxisRaw(string description)
    {
        string[] actions;
        if (!axes.TryGetValue(description, out actions)) return 0f;
        return (GetKey(actions[1]) ? 1f : 0f) - (GetKey(actions[0]) ? 1f : 0f);
    }

    public static float GetAxis(string description)
    {
        return GetAxisRaw(description);
    }
}
