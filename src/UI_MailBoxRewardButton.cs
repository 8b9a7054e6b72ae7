/*
 * Fills and toggles the reward button shown in a mail slot. ShowButton sets the icon textures
 * under the button through SetTextureIcon and activates the button object. It then switches each
 * UIButton on that object either to the normal, enabled state or to the disabled state.
 * IsButtonEnable reports the enabled flag of the first UIButton found on that object.
 */
using UnityEngine;

public class UI_MailBoxRewardButton : MonoBehaviour
{
	public GameObject    _Button_Reward;	                // 보상확인 버튼
	
	public void Awake()
	{
	}

	// 우편함 버튼이 활성화 상태인가
	public bool IsButtonEnable()
	{
		UIButton uiButton = _Button_Reward.GetComponent<UIButton>();
		
		// A button object without a UIButton counts as disabled.
		if(uiButton == null)
			return false;
		
		return uiButton.enabled;
	}

	private void SetTextureIcon(int itemId)
	{
		// Inactive children are included. The code expects at least three textures in hierarchy
		// order: 0 is the icon, 1 the frame, and 2 is only ever hidden here. With fewer than
		// three, nothing changes.
		UITexture[] uiTextures = _Button_Reward.GetComponentsInChildren<UITexture>(true);
		if (uiTextures == null || uiTextures.Length < 3) return;
		uiTextures[1].gameObject.SetActive(false);
		uiTextures[2].gameObject.SetActive(false);
		ItemData itemData = Singleton<GameDataManager>.Instance.itemDataHandler.GetData(itemId);
        if (itemData != null)
        {
            if (itemData.type == ItemType.DefItemBox)
            {
                // For a defense item box, the first entry of typeVal2Array is taken as the defense
                // unit id whose portrait becomes the icon.
                int defUnitId = itemData.typeVal2Array.First();
                DefUnitData defUnitData = Singleton<GameDataManager>.Instance.DefUnitDataHandler.GetData(defUnitId);
                Texture2D tmpTex = CastleDefenseUtil.LoadHeroPortrait(defUnitData);
                uiTextures[0].mainTexture = tmpTex;
                //테두리
                if (defUnitData != null)
                {
                    UnitData unitData = Singleton<GameDataManager>.Instance.unitDataHandler.GetData(defUnitData.unitId);
                    if (unitData != null)
                    {
                        uiTextures[1].mainTexture = CastleDefenseUtil.LoadRaceFrame(unitData);
                    }
                    // The frame is shown whenever the defense unit exists, even when its unit data
                    // is missing and no new frame texture was assigned.
                    uiTextures[1].gameObject.SetActive(true);
                }
            }
            else
            {
                uiTextures[0].mainTexture =
                    Singleton<GameDataManager>.Instance.iconTextureDataHandler.GetIconTexture(itemData.icon);
            }
		}
		else
		{
			// An unknown item id clears the icon, while textures 1 and 2 stay hidden.
			uiTextures[0].mainTexture = null;
		}
	}
	
	public void ShowButton(int itemId, bool buttonActive = true)
	{
		if(_Button_Reward != null)
		{
			SetTextureIcon(itemId);

			_Button_Reward.SetActive(true);
	
			UIButton[] buttonArray = _Button_Reward.GetComponents<UIButton>();

			for(int i=0; i<buttonArray.Length; ++i)
			{
				if(buttonActive)
				{
					// The enabled flag mirrors the visual state, so IsButtonEnable reads back what
					// ShowButton set.
					buttonArray[i].SetState(UIButtonColor.State.Normal, true);
					buttonArray[i].enabled = true;
				}
				else
				{
					buttonArray[i].SetState(UIButtonColor.State.Disabled, true);
					buttonArray[i].enabled = false;
				}
			}
		}
	}
}
