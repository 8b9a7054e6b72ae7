/*
 * Shows one deployed unit in the in-game castle defense hero bar. SetData either fills a portrait
 * and race frame from the Deck atlas or, for a null unit, switches the slot to its empty image.
 * The IsEnabled setter handles visibility and calls Clear when disabling.
 */
using UnityEngine;

public class UICastleDefenseInGameHeroSlot : MonoBehaviour
{
	public UISprite imageEmpty;
	public UISprite imageUnitPortrait;
	public UISprite imageRaceFrame;
	
	private int _index;
	
	private bool _enabled = false;
	
	private cCastleDefenseUnit _defUnitData;
	private DefUnitData _defUnitScriptData;
	
	private bool _closed = false;	
	
	
	public bool IsEnabled
	{
		get
		{
			return _enabled;
		}
		set
		{
			// Visibility changes only on transitions. Because _enabled starts false, a first
			// SetData(null) leaves the images exactly as they are set in the scene.
			if (_enabled == value)
			{
				return;
			}
			
			_enabled = value;
			
			if (!_enabled)
			{
				Clear();
			}
			
			imageEmpty.gameObject.SetActive(!_enabled);
			this.imageUnitPortrait.gameObject.SetActive (_enabled);
			this.imageRaceFrame.gameObject.SetActive (_enabled);
		}
	}
	
	// 유닛 데이터 셋팅
	public void SetData(cCastleDefenseUnit data)
	{
		_defUnitData = data;
		
		IsEnabled = (null != _defUnitData);
		
		if (!IsEnabled)
		{
			return;
		}

		this._defUnitScriptData = Singleton<GameDataManager>.Instance.DefUnitDataHandler.GetData (this._defUnitData.unitNo);
		// Converts the unit's slot to a zero-based index, so slot 1 becomes 0.
		this._index = this._defUnitData.slot - 1;
		
		UIAtlas atlas = Singleton<AtlasManager>.Instance.GetAtlas(AtlasManager.AtlasName.Deck);
		this.imageUnitPortrait.atlas = atlas;
		this.imageUnitPortrait.spriteName = this._defUnitScriptData.icon;

		var unitData = Singleton<GameDataManager>.Instance.unitDataHandler.GetData (this._defUnitScriptData.unitId);

		this.imageRaceFrame.atlas = atlas;
		// The race frame comes from the general unit table, looked up by the castle defense unit's
		// unitId.
		this.imageRaceFrame.spriteName = CastleDefenseUtil.GetRaceFrameTextureName(unitData);
		
		_closed = false;
	}
	
	public void Clear()
	{
		_index = 0;
		_defUnitData = null;
		_defUnitScriptData = null;
	}
}
