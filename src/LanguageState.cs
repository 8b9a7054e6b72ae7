using UnityEngine;

/// <summary>
/// Three language display states, where Show is zero and the default.
/// </summary>
public enum LanguageState
{
	Show,
	Hide,
	Disabled,
}
