using UnityEngine;

/// <summary>
/// One state of an FSMSystem: a plain serialized class that the scene fills inline. Each
/// subclass declares its own Parent. Instantiate and Destroy are forwarded to the engine's so the
/// states can call them unqualified.
/// </summary>
[System.Serializable]
public class FSMState {

    // Called when the state becomes the current one, by GoToState or PushState
    public virtual void OnEnter() {
    }

    // Called by GoToState(state, userData); states that take no data just enter
    public virtual void OnEnter(object userData) {
        OnEnter();
    }

    // Called every frame while the state is on top, after Reason
    public virtual void OnUpdate() {
    }

    // Called every frame while the state is on top; the place for transitions
    public virtual void Reason() {
    }

    // Called when the state is left by GoToState or PopState
    public virtual void OnExit() {
    }

    protected static T Instantiate<T>(T original) where T : UnityEngine.Object {
        return UnityEngine.Object.Instantiate(original);
    }

    protected static void Destroy(UnityEngine.Object obj) {
        UnityEngine.Object.Destroy(obj);
    }

    protected static void Destroy(UnityEngine.Object obj, float t) {
        UnityEngine.Object.Destroy(obj, t);
    }
}
