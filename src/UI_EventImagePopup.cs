/*
 * Shows an event image popup with a banner panel unless the player chose to hide it for today.
 * That choice is kept in PlayerPrefs as a day count from TimeUtil, with 0 meaning no choice. Start
 * reads it through Load, and OnTodayClose writes it through Save before closing. The close paths
 * end in UIManager destroying the popup.
 */
using UnityEngine;
using System.Collections;

public class UI_EventImagePopup : UIBase
{
	private const string StorageKey = "EventImagePopup";
	
	public UIPanel panel 						= null;
	public float	hideDuraion					= 0.2f;
	public float    timeOut						= 5.0f;
	public UITexture textureEventImage			= null;

	public GameObject	imageCheck				= null;
	public UIWidget objectContentRoot			= null;
	
	public TweensPlayer tweensPlayer			= null;
	
	
	
	
	private int _currentInfoIndex				= -1;
	private bool _active						= true;
	
	private AdminNoticeList _noticeList			= null;
	private AdminNoticeInfo _currentInfo		= null;
	private AdminNoticeStorage _noticeStorage	= null;
	
	private bool      _selectTodayClose			= false;
	private IEnumerator _loadImageCoroutine		= null;
	
	private bool _hideAnimaion					= false;
	private bool _emptyImagePopup				= false;
	
	private float _imageLoading_ExpireTime       = 0;
	
	public UI_BannerPanel _BannerPanel			= null;

	UIAnchor[] anchors							= null;
	
	private void Awake()
	{
		base.Awake();
		anchors = this.gameObject.GetComponentsInChildren<UIAnchor>();
	}
	
	
	void Start () 
	{
		// Load returns false when today was already chosen to be hidden, so the popup removes
		// itself before wiring up the banner panel.
		if(!Load())
		{
			_selectTodayClose = true;
			DestroySelf();
			return;
		}
		
		_BannerPanel._OnClickBannerListener += onClickBanner;
		_BannerPanel.bannerClear();
		_BannerPanel.createBannerSlot();
	}
	
	private void onClickBanner()
	{
		DestroySelf();
	}
	
	
	public void SetSelectTodayClose(bool selectState)
	{
		if(_selectTodayClose == selectState)
		{
			return;
		}
		
		_selectTodayClose = selectState;
		
		if(imageCheck)
		{
			imageCheck.SetActive(_selectTodayClose);
		}
	}
	
	public void OnClose()
	{
		// Cancels a pending delayed OnClose so it cannot run after the popup is gone.
		if(IsInvoking("OnClose"))
		{
			CancelInvoke("OnClose");
		}
		
		DestroySelf();
	}
	
	public void OnTodayClose()
	{
		// The flag is flipped before saving; from its default of false, the first press stores
		// today's day count.
		SetSelectTodayClose(!_selectTodayClose);
		Save();
		
		OnClose();
	}
	
	
	private void Save()
	{
		long currentDayTick = 0;
		if(_selectTodayClose)
		{
			currentDayTick = TimeUtil.UTC_NowToTotalDays();
		}
		else
		{
			currentDayTick = 0;
		}
		
		PlayerPrefs.SetString(StorageKey, currentDayTick.ToString());
	}
	
	private bool Load()
	{
		string dataString = "";
		long dayTick = 0;
		dataString =  PlayerPrefs.GetString(StorageKey, "0");

		// An unparsable value or 0 shows the popup. Otherwise it stays hidden only when the stored
		// day equals today's, so a value saved on an earlier day shows it again.
		if(!long.TryParse(dataString, out dayTick))
		{
			return true;
		}
		
		if(dayTick == 0)
		{
			return true;
		}
		
		long currentDayTick = TimeUtil.UTC_NowToTotalDays();
		if(currentDayTick != dayTick)
		{
			return true;
		}
		
		return false;
	}
	
	private void AlphaComplete(UIRect ui, float finalAlpha)
	{
		_hideAnimaion = false;
		objectContentRoot.gameObject.SetActive(false);
		if(_emptyImagePopup)
		{
			DestroyAnim();
		}
	}

	private void DestroyAnim()
	{
		// Fades the panel alpha from 1 to 0, passing 1/hideDuraion as the rate argument (5 for 0.2
		// seconds), and destroys the popup when the fade finishes.
		UIAlphaProcessor.Instance.AddUI(panel, 1.0f, 0.0f, 1.0f/hideDuraion, DestroyAnimFinish);	
	}
	
	private void DestroyAnimFinish(UIRect ui, float finalAlpha)
	{
		DestroySelf();	
	}

	private void DestroySelf()
	{
		UIManager.Instance.DestroyUI(UIManager.eUI.EventImagePopup.ToString());
	}
	public override bool AndroidBackButton ()
	{
		DestroySelf();
		
		return true;
	}
}
