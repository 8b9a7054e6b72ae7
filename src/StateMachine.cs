/*
 * Runs one coroutine per unit state on an owning MonoBehaviourExtend and calls the previous
 * state's exit handler when switching. Each state value maps to a pair of delegates: a state
 * coroutine and an exit action. Idle, Hit and Dead are bound up front to the owner's DynamicUnit.
 * Any other state is found by reflection on the owner as methods named after the enum value with
 * _State and _Exit suffixes, falls back to no-ops and is then cached. StopStateCoroutine halts the
 * running coroutine without calling its exit.
 */
using System;
 using System.Collections;
 using System.Collections.Generic;
 using ProjectA;
 using UnityEngine;

internal class State
{
    /// <summary>
    /// Holds the boxed enum value of the current state, starting as EState.None.
    /// </summary>
    public Enum state = EState.None;
    public Func<IEnumerator> stateFunc;
    public Action exitFunc;
    private float time;

}

internal class StateMachine
{
    private enum DelegateType
    {
        StateFunc,
        ExitFunc,

        Count,
    }

    // Property
    MonoBehaviourExtend _onwerbehaviour;
    private DynamicUnit _dynamicUnit;
    private State _currentState;
    private Coroutine _currentStateCoroutine;
    /// <summary>
    /// Keyed by boxed enum values, which match by both type and value, so two enum types with the
    /// same number stay separate keys.
    /// </summary>
    Dictionary<object, Delegate[]> _cache = new Dictionary<object, Delegate[]>();
    /// <summary>
    /// Each array holds the state coroutine factory at index 0 and the exit action at index 1,
    /// following DelegateType; Count sizes the array.
    /// </summary>
    Delegate[] _currentStateDelegates = new Delegate[(int)DelegateType.Count];

    public StateMachine(MonoBehaviourExtend behaviour)
    {
        _onwerbehaviour = behaviour;
        _dynamicUnit = _onwerbehaviour.GetComponent<DynamicUnit>();
        _currentState = new State();

        // Initializer order must match DelegateType, with the coroutine first and the exit second.
        _cache.Add(EUnitState.Idle, new Delegate[((int) DelegateType.Count)]
        {
            new Func<IEnumerator>(_dynamicUnit.Idle_State),
            new Action(DoNothing),
        });
        _cache.Add(EUnitState.Hit, new Delegate[((int) DelegateType.Count)]
        {
            new Func<IEnumerator>(_dynamicUnit.Hit_State),
            new Action(_dynamicUnit.Hit_Exit),
        });
        _cache.Add(EUnitState.Dead, new Delegate[((int) DelegateType.Count)]
        {
            new Func<IEnumerator>(_dynamicUnit.Dead_State),
            new Action(_dynamicUnit.Dead_Exit),
        });
    }

    public State GetCurrentState()
    {
        return _currentState;
    }

    public bool IsCompareState(Enum state)
    {
        // Enum.Equals is true only for the same enum type and the same value.
        return _currentState.state.Equals(state);
    }

    public static void DoNothing()
    {
    }

    public static IEnumerator DoNothingCoroutine()
    {
        yield break;
    }

    /// <summary>
    /// Returns false when already in that state and not forced; otherwise it switches and returns
    /// true.
    /// </summary>
    public bool TransitionState(Enum transitionState, bool forceTrans = false)
    {
        if (forceTrans == false && IsCompareState(transitionState))
            return false;

        // The state field is updated before the previous exit runs, so that exit handler already
        // sees the new state through GetCurrentState.
        _currentState.state = transitionState;

        Delegate[] actions = null;

        if (_cache.TryGetValue(_currentState.state, out actions) == false)
        {
            actions = new Delegate[(int) DelegateType.Count];

            // Method names come from the enum value's name: a value Attack looks up Attack_State
            // and Attack_Exit on the owner's runtime type, public or not.
            var funcInfo = _onwerbehaviour.GetType().GetMethod(_currentState.state + "_State",
                System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic |
                System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.InvokeMethod);
            // A missing method or a wrong return type yields an empty coroutine, so the transition
            // still succeeds.
            if (funcInfo != null && funcInfo.ReturnType == typeof(IEnumerator))
                actions[(int) DelegateType.StateFunc] = Delegate.CreateDelegate(typeof(Func<IEnumerator>), _onwerbehaviour, funcInfo);
            else
            {
                actions[(int) DelegateType.StateFunc] = new Func<IEnumerator>(DoNothingCoroutine);
            }

            funcInfo = _onwerbehaviour.GetType().GetMethod(_currentState.state + "_Exit",
                System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic |
                System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.InvokeMethod);
            if (funcInfo != null && funcInfo.ReturnType == typeof(void))
                actions[(int) DelegateType.ExitFunc] = Delegate.CreateDelegate(typeof(Action), _onwerbehaviour, funcInfo);
            else
            {
                actions[(int) DelegateType.ExitFunc] = new Action(DoNothing);
            }

            // Cached so reflection runs once per state value.
            _cache[_currentState.state] = actions;
        }

        if (actions != null)
        {
            // The exit handler runs only while a coroutine is recorded. Only StopStateCoroutine
            // clears the record, so a coroutine that finished on its own still triggers the exit
            // here.
            if (_currentStateCoroutine != null)
            {
                if (_currentStateDelegates != null)
                    (_currentStateDelegates[(int) DelegateType.ExitFunc] as Action)();
                StopStateCoroutine();
            }
            _currentStateCoroutine = _onwerbehaviour.StartCoroutine((actions[(int) DelegateType.StateFunc] as Func<IEnumerator>)());
            _currentStateDelegates = actions;
            return true;
        }
        return false;
    }

    public void StopStateCoroutine()
    {
        if (_currentStateCoroutine != null)
        {
            _onwerbehaviour.StopCoroutine(_currentStateCoroutine);
            _currentStateCoroutine = null;
        }
    }
}
