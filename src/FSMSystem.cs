using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A stack of FSMStates. The top state is the current one: each frame its Reason and then its
/// OnUpdate run. GoToState replaces the top state, PushState enters a state over it and PopState
/// leaves the top state so the one below carries on. The first state added is entered on the
/// first frame, after the subclass has set up its states in Awake.
/// </summary>
public class FSMSystem : MonoBehaviour {

    List<FSMState> states = new List<FSMState>();
    List<FSMState> stack = new List<FSMState>();
    bool entered;

    // The state on top of the stack, or null before the first one is entered
    public FSMState CurrentState {
        get { return stack.Count > 0 ? stack[stack.Count - 1] : null; }
    }

    public void AddState(FSMState state) {
        states.Add(state);
    }

    public void GoToState(FSMState state) {
        ExitTop();
        PushState(state);
    }

    public void GoToState(FSMState state, object userData) {
        ExitTop();
        entered = true;
        stack.Add(state);
        state.OnEnter(userData);
    }

    public void PushState(FSMState state) {
        entered = true;
        stack.Add(state);
        state.OnEnter();
    }

    public void PopState() {
        ExitTop();
    }

    // The state leaves the stack before its OnExit runs, so a transition made there or in the
    // next state's OnEnter sees the stack as it now is.
    void ExitTop() {
        if (stack.Count == 0) return;
        FSMState top = stack[stack.Count - 1];
        stack.RemoveAt(stack.Count - 1);
        top.OnExit();
    }

    // Protected so the engine finds it on subclasses such as GameMaster.
    protected void Update() {
        if (!entered && states.Count > 0) {
            GoToState(states[0]);
        }

        FSMState current = CurrentState;
        if (current == null) return;

        current.Reason();
        // A state left during Reason does not update this frame.
        if (current == CurrentState) {
            current.OnUpdate();
        }
    }
}
