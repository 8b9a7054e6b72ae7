/*
 * Shows a short-lived notice of a received item and its amount, then fades it out and reports back
 * to its owner. SetData restores full alpha, plays the show tweens, sets the text and icon and
 * schedules AlphaAni after lifeTime seconds. AlphaAni hands the panel to UIAlphaProcessor, whose
 * completion callback marks the fade done and raises onDestroyEvent. StopFade undoes whichever of
 * those two stages is still pending.
 */
using System;
using UnityEngine;

/// =====================================================
///  @file  UIRewardSlot.cs
///  @brief 보상 획득 슬롯
/// 
/// =====================================================

public class UIRewardSlot : UIBase
{
	/// =====================================================
	///  variable
	/// =====================================================

	public UIPanel panel;

	public UITexture texReceiveReward;
	public UITexture texReceiveRace;
	public UITexture texReceiveGrade;

	public UILabel labelreceiveCount;

	public TweensPlayer tweensPlayer; // 생성될때 열리는 애니
	public float lifeTime = 2f;
	public float alphaDuraion = 0.5f;
	
	public bool _alphaComplete;     // UIManager가 변경함. 스크립트에서 수정하지 않는다.
	public Action<UIRewardSlot> onDestroyEvent; // 파괴 될 때 호출하는 이벤트. UIManager가 변경함. 스크립트에서 수정하지 않는다.
	
	// --------------------------------------------------
	// funtion <= UIManager
	// --------------------------------------------------


	public void SetData(int itemId, int value)
	{
		panel.alpha = 1f;
		tweensPlayer.PlayTween_Children(UITweener.ActionType.Show, false);
		
		// A value of 1500 prints as "+1,500"; because every digit in the format is optional, 0
		// prints as just "+".
		labelreceiveCount.text = string.Format("+{0:#,###}", value);

		SetTextureIcon(itemId);

		Invoke("AlphaAni", lifeTime);
	}

	private void SetTextureIcon(int itemId)
	{
		texReceiveRace.gameObject.SetActive(false);
		texReceiveGrade.gameObject.SetActive(false);
		ItemData itemData = Singleton<GameDataManager>.Instance.itemDataHandler.GetData(itemId);
		if (itemData != null)
		{
			if (itemData.type == ItemType.DefItemBox)
			{
				// For a unit box the first entry of typeVal2Array is taken as the unit id, and the
				// portrait comes from that unit.
				int defUnitID = ListExtensions.First<int>(itemData.typeVal2Array);
				DefUnitData defUnitData = Singleton<GameDataManager>.Instance.DefUnitDataHandler.GetData(defUnitID);
				Texture2D defUnitIconTexture = CastleDefenseUtil.LoadHeroPortrait(defUnitData);
				texReceiveReward.mainTexture = defUnitIconTexture;

				if (defUnitData != null)
				{
					UnitData unitData = Singleton<GameDataManager>.Instance.unitDataHandler.GetData(defUnitData.unitId);
					if (unitData != null)
					{
						texReceiveRace.mainTexture = CastleDefenseUtil.LoadRaceFrame(unitData);
					}
					// The race frame is shown whenever the unit exists, even if its UnitData is
					// missing, in which case the previous race texture stays.
					texReceiveRace.gameObject.SetActive(true);
				}
			}
			else
			{
				texReceiveReward.mainTexture = Singleton<GameDataManager>.Instance.iconTextureDataHandler.GetIconTexture(itemData.icon);
			}
		}
		else
		{
			// An unknown item id clears the icon instead of leaving the last one.
			texReceiveReward.mainTexture = null;
		}
	}

	private void AlphaAni()
	{
		// Fades the panel from 1 to 0, passing the reciprocal of alphaDuraion, which is 2 for the
		// default 0.5.
		Singleton<UIAlphaProcessor>.Instance.AddUI(GetComponent<UIPanel>(), 1f, 0f, 1f / alphaDuraion, AlphaComplete);
	}

	private void AlphaComplete(UIRect ui, float finalAlpha)
	{
		_alphaComplete = true;

		if (onDestroyEvent != null)
		{
			onDestroyEvent(this);
		}
	}


    protected override void OnDestroy()
	{
		base.OnDestroy();
		StopFade();
	}

	/// <summary>
	/// Stops the pending and the running fade, for a slot that is destroyed or taken back to the pool.
	/// </summary>
	public void StopFade()
	{
		CancelInvoke("AlphaAni");

		// Removal from the processor is skipped once the fade has finished and when the processor
		// singleton no longer exists.
		if (!_alphaComplete && Singleton<UIAlphaProcessor>.IsExistInstance())
		{
			Singleton<UIAlphaProcessor>.Instance.Remove(gameObject);
		}
	}
}
