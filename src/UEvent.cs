/*
 * Concrete serializable UnityEvent subclasses, so events with these argument types appear in the
 * Unity inspector.
 */
using UnityEngine;

[System.Serializable]
public class UEvent_Bool : UnityEngine.Events.UnityEvent <bool>
{
}

[System.Serializable]
public class UEvent_UIHeroSlot : UnityEngine.Events.UnityEvent <UIHeroSlot>
{
}

[System.Serializable]
public class UEvent_UIHeroCard : UnityEngine.Events.UnityEvent <UI_HeroCard>
{
}
