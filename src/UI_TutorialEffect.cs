/*
 * A tutorial effect UI that, when destroyed, removes its registered effect from the tutorial
 * manager and clears its spotlight slot in the tutorial background. It passes the sequence along
 * so that a slot reused by a newer spotlight stays. A key or index of -1 means there is nothing to
 * release.
 */
#region

#endregion

using UnityEngine;

public class UI_TutorialEffect : UIBase
{
	public uint _spotLightSequence = 0;
	public int _effectKey = -1;
	public int _spotLightIndex = -1;

	private void RemoveEffect()
	{
		if (_effectKey != -1) 
		{
			if (Singleton<TutorialManager>.IsExistInstance() == false)
			{
				// Returning here also skips the spotlight release below when no tutorial manager
				// exists.
				return;
			}

			if (Singleton<TutorialManager>.Instance.HasEffect(_effectKey))
			{
				Singleton<TutorialManager>.Instance.RemoveEffect(_effectKey);
			}
			_effectKey = -1;
		}

		if (_spotLightIndex != -1)
		{
			var ui = Singleton<UIManager>.Instance.GetUI<UI_TutorialBG>("TutorialBG");
			if (null != ui)
			{
				ui.ClearClipRegion(_spotLightIndex, _spotLightSequence);
			}

			_spotLightIndex = -1;
		}
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

		RemoveEffect();
	}
}
