using System.Collections;
using UnityEngine;

/// <summary>
/// Runs one coroutine at a time on its owner: Run stops the one still running before it starts the
/// new one.
/// </summary>
public class InterruptableCoroutine
{
	MonoBehaviour _owner;
	Coroutine _coroutine;

	public InterruptableCoroutine(MonoBehaviour owner)
	{
		_owner = owner;
	}

	public void Run(IEnumerator routine)
	{
		if (_coroutine != null)
			_owner.StopCoroutine(_coroutine);

		_coroutine = _owner.StartCoroutine(routine);
	}
}
