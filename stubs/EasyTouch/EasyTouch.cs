// Stand-in for EasyTouch (touch gesture input): the simple-tap event and its Gesture. The host raises
// a tap on a named object with RaiseSimpleTap.
using UnityEngine;

public class Gesture
{
    public GameObject pickedObject;
}

public static class EasyTouch
{
    public delegate void SimpleTapHandler(Gesture gesture);

    public static event SimpleTapHandler On_SimpleTap;

    public static void RaiseSimpleTap(GameObject picked)
    {
        SimpleTapHandler handler = On_SimpleTap;
        // Raised from the frame, where the engine logs a script's exception and plays on.
        try { if (handler != null) handler(new Gesture { pickedObject = picked }); }
        catch (System.Exception e) { Debug.LogError(e); }
    }
}
