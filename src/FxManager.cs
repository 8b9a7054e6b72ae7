using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays effects: looks them up by name in settingVariable.fxArray (FxManagerSetting), and takes
/// instances from a pool (FxBehaviour.reuseFX) or instantiates them. Finished effects return to
/// the pool or are destroyed by FxBehaviour itself.
/// </summary>
public class FxManager : Singleton<FxManager>
{
	public FxManagerSettingVar settingVariable;

	public GameObjectPoolManager _fxObjectPoolManager;

	Dictionary<string, FxInfo> _dicFx = new Dictionary<string, FxInfo>();
	FxInfo[] _fxTypeInfos;

	/// <summary>
	/// An entry's id is its index in fxArray, or -1 when it has no prefab. For duplicate names the
	/// first entry wins.
	/// </summary>
	public void Init()
	{
		if (_fxObjectPoolManager == null)
		{
			_fxObjectPoolManager = gameObject.AddComponent<GameObjectPoolManager>();
			_fxObjectPoolManager.Init();
		}

		_dicFx.Clear();
		if (settingVariable != null && settingVariable.fxArray != null)
		{
			for (int i = 0; i < settingVariable.fxArray.Length; i++)
			{
				FxInfo info = settingVariable.fxArray[i];
				if (info == null || string.IsNullOrEmpty(info.name) || _dicFx.ContainsKey(info.name))
					continue;

				info.id = (info.originFxBehavoiur != null) ? i : -1;
				_dicFx.Add(info.name, info);
			}
		}

		// EFxType names double as effect names.
		_fxTypeInfos = new FxInfo[(int)EFxType.Count];
		for (int i = 0; i < _fxTypeInfos.Length; i++)
			_fxTypeInfos[i] = new FxInfo(((EFxType)i).ToString());
	}

	public FxInfo FindFxInfo(string name)
	{
		FxInfo info;
		_dicFx.TryGetValue(name, out info);
		return info;
	}

	public FxInfo GetFxInfo(EFxType type)
	{
		if (_fxTypeInfos == null || (int)type < 0 || (int)type >= _fxTypeInfos.Length)
			return null;
		return _fxTypeInfos[(int)type];
	}

	/// <summary>
	/// "Owner" (or no name) is the given node itself; any other name is searched in its hierarchy.
	/// </summary>
	public Transform SearchFxNode(Transform current, string name)
	{
		if (string.IsNullOrEmpty(name) || name == "Owner")
			return current;

		return ProjectA.Util.SearchHierarchyNode(current, name);
	}

	public FxBehaviour PlayFx(FxInfo fxInfo, UnitBase unit = null, FxParamData fxParamData = null)
	{
		if (fxInfo == null || fxInfo.GetID() == -1)
			return null;

		return PlayFx(fxInfo.originFxBehavoiur, unit, fxParamData);
	}

	/// <summary>
	/// World position and rotation, not attached to anything.
	/// </summary>
	public FxBehaviour PlayFx(FxInfo fxInfo, Vector3 pos, Quaternion rot)
	{
		FxParamData fxParamData = new FxParamData();
		fxParamData.refNode = string.Empty;
		fxParamData.pos = pos;
		fxParamData.rot = rot.eulerAngles;
		fxParamData.isFixedRot = true;

		return PlayFx(fxInfo, null, fxParamData);
	}

	/// <summary>
	/// With a unit the effect is placed at its refNode (attached when isAttach); without one pos is
	/// a world position. A nonzero fxParamData.duration overrides the prefab's; a negative one
	/// keeps the effect until FxComplete is called.
	/// </summary>
	public FxBehaviour PlayFx(FxBehaviour originFxBehaviour, UnitBase unit = null, FxParamData fxParamData = null)
	{
		if (originFxBehaviour == null)
			return null;

		if (fxParamData == null)
			fxParamData = new FxParamData();

		FxBehaviour fx = null;
		if (originFxBehaviour.reuseFX && _fxObjectPoolManager != null)
			fx = _fxObjectPoolManager.GetGameObject(originFxBehaviour, true) as FxBehaviour;
		if (fx == null)
			fx = Object.Instantiate(originFxBehaviour) as FxBehaviour;
		if (fx == null)
			return null;

		// Named after the prefab so SearchFxNode can find an attached effect by its fx name.
		fx.gameObject.name = originFxBehaviour.name;
		if (!fx.gameObject.activeSelf)
			fx.gameObject.SetActive(true);

		Transform node = (unit != null) ? SearchFxNode(unit.transform, fxParamData.refNode) : null;
		Transform fxTrans = fx.transform;

		if (fxParamData.isAttach && node != null)
		{
			fxTrans.parent = node;
			fxTrans.localPosition = fxParamData.pos;
			fxTrans.localScale = fxParamData.size;
		}
		else
		{
			fxTrans.parent = null;
			fxTrans.position = (node != null) ? node.position + fxParamData.pos : fxParamData.pos;
			fxTrans.localScale = (fxParamData.isFollowScale && node != null) ? Vector3.Scale(node.lossyScale, fxParamData.size) : fxParamData.size;
		}

		if (fxParamData.isFixedRot || node == null)
			fxTrans.rotation = Quaternion.Euler(fxParamData.rot);
		else if (fxParamData.isAttach)
			fxTrans.localRotation = Quaternion.Euler(fxParamData.rot);
		else
			fxTrans.rotation = Quaternion.Euler(node.rotation.eulerAngles + fxParamData.rot);

		float duration = (fxParamData.duration != 0f) ? fxParamData.duration : originFxBehaviour.duration;
		fx.duration = duration;
		fx.autoComplete = duration >= 0f;

		// A pooled instance keeps the listeners of its last use.
		fx.OnComplteFxListener = null;
		fx.StartFx();

		return fx;
	}
}
