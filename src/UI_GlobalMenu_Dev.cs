/*
 * Watches UIManager visibility events and turns bursts of certain tab events into hidden actions.
 * The visible flag is ignored, so show and hide events both count. Each action creates its own
 * CountInTimeLimitChecker on this object the first time it is needed, and acts only when AddCount
 * returns true. Quest events in ScenarioLobby mode attach UI_BookShelf_Dev to the book shelf. Shop
 * events load the Console scene, but only for a banned user. OnDestroy unsubscribes so UIManager
 * stops calling a destroyed component.
 */
using UnityEngine;

public class UI_GlobalMenu_Dev : UIBase
{


	UI_GlobalMenu			_globalMenu;
	CountInTimeLimitChecker	_bookShelfOptionChecker;
	CountInTimeLimitChecker	_stageUnlockChecker;
	CountInTimeLimitChecker	_castleLevelUpChecker;
	CountInTimeLimitChecker _rubyCreateChecker;

	void Awake()
	{
		Singleton<UIManager>.Instance.visibleUIEvent += OnNotify_UIVisibleEvent;
		_globalMenu = GetComponent<UI_GlobalMenu>();
	}

	void OnNotify_UIVisibleEvent(UIType type, bool visible)
	{
		switch(type)
		{
		case UIType.Quest	: OnTabQuest();		break;
		case UIType.MyInfo	: OnTabMyInfo();	break;
		case UIType.MailBox	: OnTabInbox();		break;
		case UIType.Shop	: OnTabShop();		break;
		case UIType.ShopGold: OnTabShopGold();	break;
		}
	}

	void OnTabQuest()
	{
		if(null == _bookShelfOptionChecker)
		{
			_bookShelfOptionChecker = gameObject.AddComponent<CountInTimeLimitChecker>();
			_bookShelfOptionChecker.Init(0.8f, 5);
		}

		if(_bookShelfOptionChecker.AddCount())
		{
            if(Singleton<GameFramework>.Instance.GetGameModeType() != GameModeType.ScenarioLobby)
            {
                return;
            }

            if(null == UI_BookShelf.Instance.gameObject)
            {
                return;
            }

            UI_BookShelf_Dev unitUpgradeLockGoldButtonData = UI_BookShelf.Instance.gameObject.GetComponent<UI_BookShelf_Dev>();
            // Checking for an existing component first keeps repeated triggers from stacking a
            // second UI_BookShelf_Dev.
            if(null == unitUpgradeLockGoldButtonData)
            {
                UI_BookShelf.Instance.gameObject.AddComponent<UI_BookShelf_Dev>();
            }
		}
	}

	void OnTabMyInfo()
	{
	}

	void OnTabInbox()
	{
	}

	void OnTabShop()
	{
		if(Singleton<PlayDataManager>.Instance.IsBannedUser)
		{
			if(null == _stageUnlockChecker)
			{
				_stageUnlockChecker = gameObject.AddComponent<CountInTimeLimitChecker>();
				_stageUnlockChecker.Init(1.2f, 5);
			}

			if(_stageUnlockChecker.AddCount())
			{
				Singleton<SceneManager>.Instance.LoadSceneByName("Console");
			}
		}
	}

	void OnTabShopGold()
	{
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

		// Only unsubscribes while a UIManager instance still exists, so teardown order does not
		// matter.
		if(Singleton<UIManager>.IsExistInstance())
		{
			Singleton<UIManager>.Instance.visibleUIEvent -= OnNotify_UIVisibleEvent;
		}

		_globalMenu = null;
	}
}
