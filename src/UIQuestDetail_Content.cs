/*
 * Base class for the expandable detail area of a quest row. Awake finds the owning
 * UIQuestItemRenderer in the parents and then calls the subclass Init, which in both subclasses
 * binds that row's record.
 */
using UnityEngine;

public abstract class UIQuestDetail_Content : MonoBehaviourExtend
{
	protected UIQuestItemRenderer _itemRenderer;
	private UIPanel _panel;
	public abstract float content_Height { get; }

	public AchievementInfo _achievementInfo { get; protected set; }

	protected abstract void Init();

	public abstract void SetData(AchievementInfo data);

	protected override void Awake()
	{
		base.Awake();

		_panel = GetComponent<UIPanel>();
		_itemRenderer = GetComponentInParent<UIQuestItemRenderer>();
		
		Init();
	}
}
