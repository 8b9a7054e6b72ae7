using System;
using UnityEngine;

/// <summary>
/// An effect by name. GetID resolves it once against FxManagerSetting.fxArray and copies the id
/// and the effect prefab; an unknown or empty name ends as -1.
/// </summary>
[Serializable]
public class FxInfo : CodeMap
{
	public FxBehaviour originFxBehavoiur;

	public FxInfo()
	{
	}

	public FxInfo(string name) : base(name)
	{
	}

	public override int GetID()
	{
		if (id == -2)
		{
			FxInfo info = string.IsNullOrEmpty(name) ? null : Singleton<FxManager>.Instance.FindFxInfo(name);
			if (info != null && info != this)
			{
				id = info.GetID();
				originFxBehavoiur = info.originFxBehavoiur;
			}

			if (id == -2)
				id = -1;
		}

		return id;
	}
}
