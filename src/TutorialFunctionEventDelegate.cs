/*
 * Sends each configured method name to its target through Unity's SendMessage, in array order. An
 * unassigned array makes the step do nothing.
 */
using System;
using UnityEngine;

public class TutorialFunctionEventDelegate : TutorialFunction
{
    [Serializable]
    class eventDelegateTarget
    {
        public GameObject _Target = null;
        public string _EventName;
    }

    [SerializeField]
    private eventDelegateTarget[] _Target = null;

    protected override void OnUpdateFunction()
    {
        if (_Target == null)
            return;

        for (int i = 0; i < _Target.Length; i++)
        {
            _Target[i]._Target.SendMessage(_Target[i]._EventName);
        }
    }
}
