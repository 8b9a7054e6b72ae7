/*
 * A popup that announces one newly opened content. ShowContents turns on that content's open
 * effect if it has one, and shows its text by looking up openTextId. The opened content's sprites
 * are painted white and the other three groups get the disable colours. OnOk closes the popup
 * through UIManager.
 */
using UnityEngine;
using System;

public class UI_PopupContentsOpen : UIBase {
	
	/// <summary>
	/// Each value matches one SpriteGroup field in ShowContents.
	/// </summary>
	public enum ContentType {
		DefenseChallenge,
		ScoreChallenge,
		DailyQuest,
		ItemWheel,
	}
	
	[Serializable]
	public class SpriteGroup {
		public UISprite spriteBg;
		public UISprite spriteFrame;
		public UISprite spriteIcon;
		public GameObject openFx;
		public int openTextId;
	}

	/// <summary>
	/// Tints for the groups that are not opened. The opened group gets Color.white, which leaves
	/// its sprites untinted.
	/// </summary>
	public Color disableColorFrame;
	public Color disableColorBg;
	public Color disableColorIcon;

	public UILabel labelOpenText;
	public SpriteGroup groupDefenseChallenge;
	public SpriteGroup groupScoreChallenge;
	public SpriteGroup groupDailyQuest;
	public SpriteGroup groupItemWheel;

	public void ShowContents(ContentType contentType) {
		// Every case follows the same pattern. A new ContentType needs its own group, its own
		// case, and one more SetColor call in every case. For any other value, nothing changes.
		switch (contentType) {
		case ContentType.DefenseChallenge:
			// The effect is only switched on here, never off.
			if (null != groupDefenseChallenge.openFx) {
				groupDefenseChallenge.openFx.SetActive(true);
			}
			labelOpenText.text = Singleton<GameDataManager>.Instance.textDataHandler.GetText(groupDefenseChallenge.openTextId);
			SetColor(groupDefenseChallenge, Color.white, Color.white, Color.white);
			SetColor(groupScoreChallenge, disableColorBg, disableColorFrame, disableColorIcon);
			SetColor(groupDailyQuest, disableColorBg, disableColorFrame, disableColorIcon);
			SetColor(groupItemWheel, disableColorBg, disableColorFrame, disableColorIcon);
			break;
		case ContentType.ScoreChallenge:
			if (null != groupScoreChallenge.openFx) {
				groupScoreChallenge.openFx.SetActive(true);
			}
			labelOpenText.text = Singleton<GameDataManager>.Instance.textDataHandler.GetText(groupScoreChallenge.openTextId);
			SetColor(groupDefenseChallenge, disableColorBg, disableColorFrame, disableColorIcon);
			SetColor(groupScoreChallenge, Color.white, Color.white, Color.white);
			SetColor(groupDailyQuest, disableColorBg, disableColorFrame, disableColorIcon);
			SetColor(groupItemWheel, disableColorBg, disableColorFrame, disableColorIcon);
			break;
		case ContentType.DailyQuest:
			if (null != groupDailyQuest.openFx) {
				groupDailyQuest.openFx.SetActive(true);
			}
			labelOpenText.text = Singleton<GameDataManager>.Instance.textDataHandler.GetText(groupDailyQuest.openTextId);
			SetColor(groupDefenseChallenge, disableColorBg, disableColorFrame, disableColorIcon);
			SetColor(groupScoreChallenge, disableColorBg, disableColorFrame, disableColorIcon);
			SetColor(groupDailyQuest, Color.white, Color.white, Color.white);
			SetColor(groupItemWheel, disableColorBg, disableColorFrame, disableColorIcon);
			break;
		case ContentType.ItemWheel:
			if (null != groupItemWheel.openFx) {
				groupItemWheel.openFx.SetActive(true);
			}
			labelOpenText.text = Singleton<GameDataManager>.Instance.textDataHandler.GetText(groupItemWheel.openTextId);
			SetColor(groupDefenseChallenge, disableColorBg, disableColorFrame, disableColorIcon);
			SetColor(groupScoreChallenge, disableColorBg, disableColorFrame, disableColorIcon);
			SetColor(groupDailyQuest, disableColorBg, disableColorFrame, disableColorIcon);
			SetColor(groupItemWheel, Color.white, Color.white, Color.white);
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// The parameter order is bg, frame, icon, which differs from the order the disable colours are
	/// declared in.
	/// </summary>
	private void SetColor(SpriteGroup group, Color bgColor, Color frameColor, Color iconColor) {
		group.spriteBg.color = bgColor;
		group.spriteFrame.color = frameColor;
		group.spriteIcon.color = iconColor;
	}

	public void OnOk() {
		UITweener[] tweens = GetComponentsInChildren<UITweener>();

		DestroySelf();
	}
	
	/// <summary>
	/// UIManager is given only this GameObject's name to find the popup.
	/// </summary>
	private void DestroySelf() {
		Singleton<UIManager>.Instance.DestroyUI(name);
	}
}
