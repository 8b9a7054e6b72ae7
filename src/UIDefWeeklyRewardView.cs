using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Weekly-total gauge with one reward slot per DefWeeklyTotalData row, placed at the row's percent
/// of the gauge. InitLocation puts the pin at a rate (0..1) without rewards; MoveLocation moves it
/// to a new rate over time and reports each reward it passes through OnGetRewardItem.
/// </summary>
public class UIDefWeeklyRewardView : MonoBehaviour
{
	public UIDefWeeklyRewardSlot prefabSlot;
	public Transform transSlotRoot;
	public UISprite spriteGauge;
	public Transform transPin;
	public float gaugeWidth = 600f;
	public float moveTime = 1.0f;
	// MoveLocation waits this long first, so the steps it crosses reach a list that the owner opens
	// meanwhile (UI_CastleDefenseResult lists its rewards after showItemViewDelay, 2 s).
	public float moveDelay = 2.5f;

	public Action<DefWeeklyTotalData> OnGetRewardItem;

	private List<UIDefWeeklyRewardSlot> _slotList = new List<UIDefWeeklyRewardSlot>();
	private float _location = 0f;
	private Coroutine _moveCoroutine;

	public void InitLocation(float rate)
	{
		if (null != _moveCoroutine)
		{
			StopCoroutine(_moveCoroutine);
			_moveCoroutine = null;
		}

		CreateSlots();
		SetLocation(Mathf.Clamp01(rate));
	}

	public void MoveLocation(float rate)
	{
		if (null != _moveCoroutine)
		{
			StopCoroutine(_moveCoroutine);
		}
		_moveCoroutine = StartCoroutine(MoveCoroutine(_location, Mathf.Clamp01(rate)));
	}

	private IEnumerator MoveCoroutine(float from, float to)
	{
		yield return new WaitForSeconds(moveDelay);
		float elapsed = 0f;
		while (elapsed < moveTime)
		{
			elapsed += Time.deltaTime;
			MoveTo(Mathf.Lerp(from, to, elapsed / moveTime));
			yield return null;
		}
		MoveTo(to);
		_moveCoroutine = null;
	}

	/// <summary>
	/// Reports every reward whose threshold lies in (current, next], then moves the pin.
	/// </summary>
	private void MoveTo(float next)
	{
		for (int i = 0; i < _slotList.Count; ++i)
		{
			float threshold = GetThreshold(_slotList[i].weeklyData);
			if (_location < threshold && threshold <= next && null != OnGetRewardItem)
			{
				OnGetRewardItem(_slotList[i].weeklyData);
			}
		}
		SetLocation(next);
	}

	private void SetLocation(float rate)
	{
		_location = rate;

		if (null != spriteGauge)
		{
			spriteGauge.fillAmount = rate;
		}
		if (null != transPin)
		{
			transPin.localPosition = new Vector3(GetPosX(rate), transPin.localPosition.y, transPin.localPosition.z);
		}
		for (int i = 0; i < _slotList.Count; ++i)
		{
			_slotList[i].SetComplete(GetThreshold(_slotList[i].weeklyData) <= rate);
		}
	}

	private void CreateSlots()
	{
		if (_slotList.Count > 0 || null == prefabSlot)
		{
			return;
		}

		List<DefWeeklyTotalData> dataList = Singleton<GameDataManager>.Instance.DefWeeklyTotalDataHandler.GetDataList();
		if (null == dataList)
		{
			return;
		}

		Transform root = (null != transSlotRoot) ? transSlotRoot : transform;
		for (int i = 0; i < dataList.Count; ++i)
		{
			UIDefWeeklyRewardSlot slot = GameObject.Instantiate(prefabSlot) as UIDefWeeklyRewardSlot;
			slot.transform.SetParent(root);
			slot.transform.localScale = Vector3.one;
			slot.transform.localPosition = new Vector3(GetPosX(GetThreshold(dataList[i])), 0f, 0f);
			slot.gameObject.SetActive(true);
			slot.SetData(dataList[i]);
			_slotList.Add(slot);
		}
	}

	private float GetThreshold(DefWeeklyTotalData data)
	{
		return data.percent * 0.01f;
	}

	private float GetPosX(float rate)
	{
		return gaugeWidth * rate - gaugeWidth * 0.5f;
	}
}
