/*
 * Drives a reward button that has one visual group per ButtonType, showing only the group for the
 * requested state and filling in its reward count, icon, text and enabled flag. Both public
 * SetButtonInfo overloads first switch the visible group and then write into the ButtonInfo at the
 * enum's index. The string overload first looks the icon up through UIManager at 128x128. The
 * static SetButtonProgressingState picks Lock or Move for an achievement from its quick type and
 * from whether the matching game mode is open.
 */
using System;
using UnityEngine;

// --------------------------------------------------
// class UIReceiveButton
// -------------------------------------------------- 

public class UIReceiveButton : MonoBehaviour
{
	/// -------------------------------------------------
	[Serializable]
	class ButtonInfo
	{
		public GameObject GroupButton;
		public UIButton Button;
		public UILabel LabelRewardCount;
		public UILabel LabelContents;
		public UITexture TextureRewardIcon;
	}

	/// <summary>
	/// Each value's integer is the index into ButtonInfos, so the inspector entries must follow
	/// this order: Move 0, Receive 1, Complete 2, Lock 3, TimeOver 4. The array is sized from the
	/// count of these names.
	/// </summary>
	public enum ButtonType
	{
		Move = 0,
		Receive,
		Complete,
		Lock,
		TimeOver,
	}
	/// -------------------------------------------------

	[SerializeField] private ButtonInfo[] ButtonInfos = new ButtonInfo[Enum.GetNames(typeof(ButtonType)).Length];


	// --------------------------------------------------

	public void SetButtonInfo(ButtonType buttonType, string rewardIconTextureName, int rewardCount, string contents, bool buttonEnable)
	{
		Texture textureRewardIcon = Singleton<UIManager>.Instance.GetItemIconTexture(rewardIconTextureName, IconSize.S128x128);

		setButtonGroupActive(buttonType);
		setButtonInfo(ButtonInfos[(int)buttonType], textureRewardIcon, rewardCount, contents, buttonEnable);
	}

	public void SetButtonInfo(ButtonType buttonType, Texture rewardIconTexture, int rewardCount, string contents, bool buttonEnable)
	{
		setButtonGroupActive(buttonType);
		setButtonInfo(ButtonInfos[(int)buttonType], rewardIconTexture, rewardCount, contents, buttonEnable);
	}


	// --------------------------------------------------

	private void setButtonGroupActive(ButtonType buttonType)
	{
		if (ButtonInfos.IsNullOrEmpty())
		{
			return;
		}

		for (int i = 0; i < ButtonInfos.Length; i++)
		{
			if (ButtonInfos[i] == null)
			{
				continue;
			}

			if (ButtonInfos[i].GroupButton == null)
			{
				continue;
			}

			// Activates only the entry whose index equals the requested type and deactivates the
			// rest; null entries or entries without a GroupButton are skipped and keep their
			// current state.
			ButtonInfos[i].GroupButton.SetActive(i == (int)buttonType);
		}
	}

	private void setButtonInfo(ButtonInfo buttonInfo, Texture rewardIconTexture, int rewardCount, string contents, bool buttonEnable)
	{
		if (buttonInfo == null)
		{
			return;
		}

		if (buttonInfo.LabelRewardCount != null)
		{
			buttonInfo.LabelRewardCount.text = rewardCount.ToString();
		}

		// A null texture leaves the previously shown icon in place.
		if (buttonInfo.TextureRewardIcon != null && rewardIconTexture != null)
		{
			buttonInfo.TextureRewardIcon.mainTexture = rewardIconTexture;
		}

		// A null or empty contents string keeps whatever text the label already had, while the
		// count label is rewritten on every call.
		if (buttonInfo.LabelContents != null && ! string.IsNullOrEmpty(contents))
		{
			buttonInfo.LabelContents.text = contents;
		}

		if (buttonInfo.Button != null)
		{
			buttonInfo.Button.isEnabled = buttonEnable;
		}
	}


	// --------------------------------------------------

	public static void SetButtonProgressingState(int rewardCount, Texture rewardTexture, AchievementInfo takInfo, UIReceiveButton receiveButton)
	{
		if (takInfo == null || receiveButton == null)
		{
			return;
		}

		// Only a quick type of None gets a text. For other types the text stays empty, which the
		// Move branch passes on and setButtonInfo ignores, so the label keeps its earlier text.
		string text = string.Empty;
		if (takInfo.scriptData.quickType == EAchieveQuickType.None)
		{
			text = Singleton<GameDataManager>.Instance.textDataHandler.GetText(17225);
		}

		// Each locked mode formats the same message id with the stage order number that opens that
		// mode, and the Lock button is still passed as enabled; a type whose mode is open, or
		// None, falls through to Move.
		if (takInfo.scriptData.quickType == EAchieveQuickType.BossAttack && ! Singleton<PlayDataManager>.Instance.isOpenBossMode())
		{
			string lockString = Singleton<GameDataManager>.Instance.textDataHandler.GetText(10303, Singleton<GameDataManager>.Instance.GameConstant.constantData.Boss.ActivationStageOrderNumber);
			receiveButton.SetButtonInfo(ButtonType.Lock, rewardTexture, rewardCount, lockString, true);
		}
		else if (takInfo.scriptData.quickType == EAchieveQuickType.CastleDefense && ! Singleton<PlayDataManager>.Instance.isOpenDefCastleMode())
		{
			string lockString = Singleton<GameDataManager>.Instance.textDataHandler.GetText(10303, Singleton<GameDataManager>.Instance.GameConstant.constantData.CastleDefense.DefActivationStageOrderNumber);
			receiveButton.SetButtonInfo(ButtonType.Lock, rewardTexture, rewardCount, lockString, true);
		}
		else if (takInfo.scriptData.quickType == EAchieveQuickType.ShopGacha && ! Singleton<PlayDataManager>.Instance.IsOpenGacha())
		{
			string lockString = Singleton<GameDataManager>.Instance.textDataHandler.GetText(10303, Singleton<GameDataManager>.Instance.GameConstant.constantData.Gacha.ActivationStageOrderNumber);
			receiveButton.SetButtonInfo(ButtonType.Lock, rewardTexture, rewardCount, lockString, true);
		}
		else
		{
			receiveButton.SetButtonInfo(ButtonType.Move, rewardTexture, rewardCount, text, true);
		}
	}
}
