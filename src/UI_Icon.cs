/*
 * A reusable icon slot that draws a buff or item texture with optional layers: frame, select
 * overlay, owned count, lock, cool-time fill, duration label and stack label. SetIcon switches the
 * layers on or off from a UI_IconStyle, loads the icon texture, and then resizes the frame, icon
 * and select overlay from a UI_IconFormat. Cool time is a sprite fill that is either set directly
 * or animated from 1 to 0 by a coroutine, which OnDisable stops. For a non-looping buff with 9
 * seconds or less left, SetRemainTime creates a UI_CoolDown child on first need and feeds it the
 * remaining time.
 */
using System.Text;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using ProjectA;

public class UI_Icon  : UIBase
{
	public UITexture	texIcon;
	public UILabel		lbStackCount;
	public UITexture	texSelect;
	public UILabel		lbHaveCount;

	public UISprite		sprIconFrame;

	public UILabel		lbDuration;							
	public UISprite		sprCoolTime;
	public UISprite		sprLock;
	public UISprite		sprOutline;

	[HideInInspector]
	public new GameObject cachedGameObject = null;

	UI_CoolDown coolDown;

	/// <summary>
	/// Default layout: a 98-pixel frame, an 80-pixel icon, and the owned-count label placed 30
	/// units left and 30 up.
	/// </summary>
	static public UI_IconFormat defaultFormat	= new UI_IconFormat("128x128_Icon", 98, 80, new Vector3(-30f,30f,0f));
	/// <summary>
	/// Style arguments are (frame, select, haveCount, lock). The default shows the frame and owned
	/// count; noHaveCountStyle shows only the frame.
	/// </summary>
	static public UI_IconStyle defaultStyle		= new UI_IconStyle(true, false, true, false);	
	static public UI_IconStyle noHaveCountStyle = new UI_IconStyle(true, false, false, false);	

	const string scenarioIconSelectName = "Scenario_ShopItemSelect_Img";
	const string scenarioPassiveEmptyName = "Scenario_ItemPassiveEmpty_Img";
	const string scenarioActiveEmptyName = "Scenario_ItemActiveEmpty_Img";

	Texture2D scenarioIconSelectTex = null;	

	Texture2D scenarioPassiveEmptyTex = null;
	Texture2D scenarioActiveEmptyTex = null;

	/// <summary>
	/// Toggles for which icon layers show. useCoolTime and useDuration are not set by the
	/// constructor and stay false.
	/// </summary>
	public class UI_IconStyle
	{
		public bool useFrame	 = false;
		public bool useSelect	 = false;
		public bool useHaveCount = false;
		public bool useLock		 = false;	
		public bool useCoolTime  = false;
		public bool useDuration  = false;

		public UI_IconStyle(bool useFrame, bool useSelect, bool useHaveCount, bool useLock)
		{
			this.useFrame = useFrame;
			this.useSelect = useSelect;			
			this.useLock = useLock;
			this.useHaveCount = useHaveCount;
		}
	}

	public class UI_IconFormat
	{
		public string iconSuffix;
		public int frameSize;	
		public int iconSize;
		public Vector3 haveCountLocalPos;

		public UI_IconFormat(string iconSuffx, int frameSize, int iconSize, Vector3 haveCountPos)
		{
			this.iconSuffix = iconSuffx;
			this.frameSize = frameSize;		
			this.iconSize = iconSize;
			this.haveCountLocalPos = haveCountPos;
		}
	}

	void Awake()
	{
		// Both textures are cleared so the icon shows nothing until SetIcon. The three scenario
		// textures are fetched once here and reused by SetIcon and SetEmptyIcon.
		cachedGameObject = gameObject;	

		texIcon.mainTexture = null;
		texSelect.mainTexture = null;			

		scenarioIconSelectTex = Singleton<GameDataManager>.Instance.iconTextureDataHandler.GetIconTexture(scenarioIconSelectName);

		scenarioPassiveEmptyTex = Singleton<GameDataManager>.Instance.iconTextureDataHandler.GetIconTexture(scenarioPassiveEmptyName);
		scenarioActiveEmptyTex = Singleton<GameDataManager>.Instance.iconTextureDataHandler.GetIconTexture(scenarioActiveEmptyName);
	}

	/// <summary>
	/// Also moves the owned-count label to the format's offset. SetIcon calls this after assigning
	/// the texture.
	/// </summary>
	void SetIconFormat(UI_IconFormat iconFormat)
	{
		sprIconFrame.width = iconFormat.frameSize;
		sprIconFrame.height = iconFormat.frameSize;

		texIcon.width = iconFormat.iconSize;
		texIcon.height = iconFormat.iconSize;

		texSelect.width = iconFormat.iconSize;
		texSelect.height = iconFormat.iconSize;

		lbHaveCount.transform.localPosition = iconFormat.haveCountLocalPos;  
	}

	public void SetIcon(BuffData buffData, int haveCount, float coolTime, int duration, UI_IconStyle uiIconStyle, UI_IconFormat uiIconFormat, Transform parent)
	{
		SetIcon(buffData, haveCount, coolTime, duration, uiIconStyle, uiIconFormat)	;

		// Reparenting runs even when the overload above returned early on a null buff, so the icon
		// is moved under parent even if nothing was drawn.
		transform.parent = parent;
	}

	public void SetIcon(BuffData buffData, int haveCount, float coolTime, int duration, UI_IconStyle uiIconStyle, UI_IconFormat uiIconFormat)
	{
		// A null buff leaves every layer as it was.
		if( buffData == null )
		{
			return;
		}
	
		StringBuilder iconPath = new StringBuilder(50);
		iconPath.Append(buffData.icon);

		SetFrame(uiIconStyle.useFrame, uiIconFormat.frameSize);
		SetLock(uiIconStyle.useLock);
		SetHaveCount(uiIconStyle.useHaveCount, haveCount);
		SetCoolTime(coolTime);
		SetDurationTime(duration);		
	
		// The overlay gets the scenario highlight for scenario-mode items and for stage or
		// defense-unit buffs. A non-scenario item keeps whatever overlay texture it already had;
		// every other container type clears it.
		if( uiIconStyle.useSelect)
		{
			texSelect.enabled = true;
			
			if( buffData.buffConationerType == BuffContainerType.ItemBuffContainer )
			{				
				ItemData itemData = buffData as ItemData;

				if( itemData != null && itemData.mode == ItemModeType.Scenario )
				{
					texSelect.mainTexture = scenarioIconSelectTex;
				}
			}
			else if(  buffData.buffConationerType == BuffContainerType.StageBuffContainer )
			{
				texSelect.mainTexture = scenarioIconSelectTex;
			}
			else if(  buffData.buffConationerType == BuffContainerType.DefUnitBuffContainer )
			{
				texSelect.mainTexture = scenarioIconSelectTex;
			}
			else
			{
				texSelect.mainTexture = null;
			}
		}
		else
		{
			texSelect.enabled = false;
		}

		Texture2D iconTex = Singleton<GameDataManager>.Instance.iconTextureDataHandler.GetIconTexture(iconPath.ToString());
		
		texIcon.mainTexture = iconTex;
		SetIconFormat(uiIconFormat);
	}

	public void SetEmptyIcon(BuffData buffData, Vector2 size, Transform parent)
	{
		if( buffData == null )
		{
			return;
		}

		// Picks the empty-slot texture by active or passive method for scenario items, then hides
		// the overlay anyway. The texture shows only once texSelect is enabled again.
		if( buffData.buffConationerType == BuffContainerType.ItemBuffContainer )
		{			
			ItemData itemData = buffData as ItemData;

			if( itemData != null && itemData.mode == ItemModeType.Scenario )
			{
				if( itemData.method == ItemMethodType.ACTIVE )
				{
					texSelect.mainTexture = scenarioActiveEmptyTex;
				}
				else if( itemData.method == ItemMethodType.PASSIVE )
				{
					texSelect.mainTexture = scenarioPassiveEmptyTex;
				}
				else
				{
					texSelect.mainTexture = null;	
				}
			}
		}

		texSelect.enabled = false;
	}

	public void SetFrame(bool useFrame, int frameSize)
	{
		sprIconFrame.width = frameSize;
		sprIconFrame.height = frameSize;
		
		if (useFrame == true)
		{
			sprIconFrame.gameObject.SetActive(true);
		}
		else
		{
			sprIconFrame.gameObject.SetActive(false);
		}
	}

	public void SetStackCount(int count)
	{
		if (lbStackCount == null)
			return;

		// Counts of 0 and 1 hide the label but still write the text; for example, 3 shows "3".
		if (count == 0 || count == 1)
		{
			lbStackCount.enabled = false;
		}
		else
		{
			lbStackCount.enabled = true;
		}

		lbStackCount.text = count.ToString();
	}

	public void SetHaveCount(bool useHaveCount, int haveCount)
	{
		if (lbHaveCount == null)
			return;

		if (useHaveCount == true)
		{
			if (lbHaveCount.gameObject.activeSelf == false)
			{
				lbHaveCount.gameObject.SetActive(true);
			}

			// Counts above 99 are capped in the text; for example, 150 shows "99+".
			if (haveCount > 99)
			{
				lbHaveCount.text = "99+";
			}
			else
			{
				lbHaveCount.text = haveCount.ToString();
			}
		}
		else
		{
			if (lbHaveCount.gameObject.activeSelf == true)
			{
				lbHaveCount.gameObject.SetActive(false);
			}
		}
	}

	public void SetPosStackCount(Vector2 size, Vector2 extra, int fontsize)
	{
		if (lbStackCount == null) return;
		Vector3 localPos = Vector3.zero;

		// Places the stack label at the bottom-right corner plus an extra offset. For example,
		// size (80,80) with extra (4,2) gives (44,-42).
		localPos.x = size.x / 2.0f + extra.x;
		localPos.y = -size.y / 2.0f - extra.y;

		lbStackCount.transform.localPosition = localPos;
		lbStackCount.fontSize = fontsize;

		lbStackCount.MakePixelPerfect();
	}

	public void SetDurationTime(float sec)
	{
		// Zero or negative seconds hide both the duration label and the outline.
		if (sec <= 0.0f)
		{
			Util.SetActiveByActiveSelf( lbDuration.gameObject , false );
			Util.SetActiveByActiveSelf( sprOutline.gameObject , false );
		}
		else
		{
			Util.SetActiveByActiveSelf( lbDuration.gameObject , true );
			Util.SetActiveByActiveSelf( sprOutline.gameObject , true );
						
			// Rounds up before display, so 2.1 seconds shows 3.
			int iSec = Util.Clamp(Mathf.CeilToInt(sec), 1);
			lbDuration.text = iSec.ToString();					
		}
	}

	public bool IsDurationTime()
	{
		if (lbDuration.gameObject.activeSelf == true)
		{
			return true;
		}

		return false;
	}

	public void SetLock(bool isLock)
	{
		if (sprLock == null)
		{
			return;
		}

		if (isLock == true)
		{
			sprLock.gameObject.SetActive(true);
			// Locking hides the owned count. SetIcon calls SetLock before SetHaveCount, so with
			// useHaveCount set the count is shown again.
			lbHaveCount.gameObject.SetActive(false);
		}
		else
		{
			sprLock.gameObject.SetActive(false);
		}
	}

	public bool IsLock()
	{
		if (sprLock != null)
		{
			return sprLock.gameObject.activeSelf;
		}

		return false;
	}

	Coroutine _coolTimeCoroutine = null;

	public void SetCoolTime(float value)
	{
		if (sprCoolTime != null)
		{
			sprCoolTime.fillAmount = value;
		}
	}

	public bool IsCoolTime()
	{
		if (sprCoolTime != null && sprCoolTime.fillAmount > 0)
		{
			return true;
		}

		return false;
	}

	public bool IsDisable()
	{
		// The icon counts as disabled while the cool-time fill is above zero or the lock sprite is
		// active.
		if (IsCoolTime() == true)
			return true;

		if (IsLock() == true)
			return true;

		return false;
	}

	public void PlayRemainCoolTime(float duration)
	{
		if (sprCoolTime == null)
			return;
		
		// Restarting stops any running animation first, so only one coroutine writes the fill.
		if (_coolTimeCoroutine != null)
			StopCoroutine(_coolTimeCoroutine);

		_coolTimeCoroutine = StartCoroutine(_playRemainCoolTime(duration));
	}

	void OnDisable()
	{
		// Stops a running cool-time animation and clears the fill, so a re-enabled icon does not
		// show a frozen partial fill.
		if (_coolTimeCoroutine != null)
		{
			StopCoroutine(_coolTimeCoroutine);
			sprCoolTime.fillAmount = 0;
		}
	}

	IEnumerator _playRemainCoolTime(float duration)
	{
		float time = 0.0f;
		
		// The fill falls linearly from 1 to 0 over the duration; duration 4 at 1 second elapsed
		// gives 0.75. A duration of 0 or less skips the loop and clears the fill at once.
		while ( time < duration )
		{
			sprCoolTime.fillAmount = 1.0f - ( time / duration );

			time += Time.deltaTime;
			yield return null;
		}

		sprCoolTime.fillAmount = 0.0f;
		_coolTimeCoroutine = null;
	}

	public void SetRemainTime(Buff buff)
	{
		// Looping buffs get no countdown.
		if (buff.IsLoop() == true)
		{
			return;
		}

		float remainTime = buff.GetRemainTime();

		// Above 9 seconds the countdown child is hidden. At 9 or less it is created once and then
		// updated on each call.
		if (remainTime > 9.0f)
		{
			if (null != coolDown && coolDown.gameObject.activeSelf == true)
			{
				coolDown.gameObject.SetActive(false);
			}

			return;
		}

		// The prefab path joins a fixed UI folder with UIManager.coolDownPath. The instance is
		// parented to this icon with identity rotation, unit scale and zero position.
		if (null == coolDown)
		{
			StringBuilder prefabPath = new StringBuilder(20);

			prefabPath.Append("1.Prefabs/5.UI");
			prefabPath.Append("/");
			prefabPath.Append(Singleton<UIManager>.Instance.coolDownPath);

			GameObject obj = Util.ResourceLoad<GameObject>(ResourceType.Anything, prefabPath.ToString());
			GameObject copy = MonoBehaviour.Instantiate(obj) as GameObject;
			coolDown = copy.GetComponent<UI_CoolDown>();
			if (null == coolDown)
			{
				return;
			}
			coolDown.transform.parent = transform;
			coolDown.transform.localRotation = Quaternion.identity;
			coolDown.transform.localScale = Vector3.one;
			coolDown.transform.localPosition = Vector3.zero;
		}
		
		coolDown.UpdateCoolDown(remainTime);
	}
}
