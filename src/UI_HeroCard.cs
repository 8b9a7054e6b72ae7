/*
 * Shows a hero card: a 3D unit model with up to four buff skill icons, a new-unit badge and
 * animator-driven obtain, open and close states. Each UIHeroSkillSlot shows or hides one icon from
 * a buff entry. UI_HeroCard finds the hero renderer and hooks animation events in Awake. Init then
 * loads the unit's material, shows or hides frame parts by grade and type, fills the skill slots
 * and marks new units. ObtainCard and GetExpCard shrink the skill root and rely on a delayed call
 * or an animation event to restore it, while SetScale and SetLayer size and layer the whole card.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Collections;

[Serializable]
public class UIHeroSkillSlot
{
	public GameObject objectSkill;
	public UISprite spriteIcon;

	public bool activeSelf{
		get
		{
			return objectSkill.activeSelf;
		}
	}

	public bool IsNullOrEmpty()
	{
		// True when either reference is unassigned; SetBuffData then does nothing.
		return null == objectSkill || null == spriteIcon;
	}

	public void SetActive(bool active)
	{
		// The active state is changed only when it differs from the target.
		if( objectSkill.activeSelf != active)
		{
			objectSkill.SetActive(active);
		}

		if( spriteIcon.gameObject.activeSelf != active)
		{
			spriteIcon.gameObject.SetActive(active);
		}
	}

	public void SetBuffData(DefUnitLevelData.BuffData buffData)
	{
		if( IsNullOrEmpty() )
		{
			return;
		}
		// isEmpty is true when a buff with a non-zero id exists, so the slot is shown for a real
		// buff and hidden otherwise.
		bool isEmpty = null != buffData && 0 != buffData.buffId;

		SetActive(isEmpty);

		if( isEmpty )
		{
			var data = Singleton<GameDataManager>.Instance.DefUnitBuffDataHandler.GetData(buffData.buffId);
			if( null != data)
			{
						// The sprite name is the buff's lobby icon with a _28 suffix; for example
						// "x" becomes "x_28".
						spriteIcon.spriteName = string.Format("{0}_{1}", data.lobbyicon, 28);
			}
		}

	}
}


public class UI_HeroCard : UIBase
{
	[HideInInspector]
	public UISprite spriteCommingCharacter;

    public Animator animator;

	public GameObject objNewImage;

	public string heroObjectName;

	public cCastleDefenseUnit commingUnit;

	public DefUnitData unitData;
	public DefUnitLevelData unitLevelData;

	public GameObject objSkillFrame3;
	public GameObject objSkillCover;
	public GameObject objCostCover;

	[HideInInspector]
	public bool useDisable = true;
	public float ShowLevelDelay = 2f;
	public bool copyMaterial = false;


	public Transform dummyHero;
	public Transform dummyLevel;
	public Transform dummyName;
	public Transform EffectParentTransform;

	private UIPanel _panelClipArea;

	private SkinnedMeshRenderer[] _rendererArray;
	private SkinnedMeshRenderer _heroRenderer;

	private int _clipParamId;
	private int _originPosId;

	private Color DisabledColor = new Color( 0.2734375f,0.2734375f,0.2734375f);

	public GameObject objSkillRoot;

	public UIHeroSkillSlot skillSlot1;
	public UIHeroSkillSlot skillSlot2;
	public UIHeroSkillSlot skillSlot3;
	public UIHeroSkillSlot skillSlot4;

	[SerializeField]
	private float baseScaleOf3DCam = 6.4f;
	public float Scale = 6.4f;

	public Action<UI_HeroCard> OnTapListener;
	public Action OnArriveListener;
	public Action OnCloseListener;
	
	public UI_CastleDefenseAnimEvent animEvent;

	private void Awake()
	{
		// Passing true includes inactive children, so a hero renderer that starts hidden is still
		// found; if several renderers share heroObjectName, the last one wins.
		_rendererArray = GetComponentsInChildren<SkinnedMeshRenderer>(true);
		for( int childIndex = 0; childIndex < _rendererArray.Length; ++childIndex)
		{
			if( _rendererArray[childIndex].name.Equals(heroObjectName))
			{
				_heroRenderer = _rendererArray[childIndex];
			}
		}

		if( null != animEvent)
		{
			// Both animation events restore the skill root's scale, ending the shrink set by
			// ObtainCard or GetExpCard.
			animEvent.OnEvent_GetExp += this.ObtainCardComplete;
			animEvent.OnEvent_GetStart += this.ObtainCardComplete;
		}
	}

	public void Init(DefUnitData defUnitData, int level, UIPanel parentPanel)
	{
		// If this lookup gives null, SkillUpdate fails when it reads the buff entries, so the unit
		// and level must exist in the table.
		DefUnitLevelData defUnitLevelData = Singleton<GameDataManager>.Instance.DefUnitLevelDataHandler.GetDataByCharIDLevel(defUnitData.id, level);

		Init(defUnitData, defUnitLevelData, parentPanel);
	}

	public void Init(DefUnitData defUnitData, DefUnitLevelData defUnitLevelData, UIPanel parentPanel)
	{
		unitData = defUnitData;
		unitLevelData = defUnitLevelData;
		// A null panel keeps the one set earlier.
		if( null != parentPanel)
		{
			_panelClipArea = parentPanel;
		}

		Material loadMat = CastleDefenseUtil.LoadCommonUnitMaterial(defUnitData, false);
		if( loadMat != null)
		{
			_heroRenderer.material = loadMat;
		}		
		// Frame 3 is kept only for Legend units, and nothing here turns it back on.
		if( defUnitData.unitGrade != DefUnitGradeType.Legend && null != objSkillFrame3)
		{
			objSkillFrame3.SetActive(false);
		}

		if( defUnitData.unitType == DefUnitType.Archer )
		{
			// The skill cover is turned on for archers and is otherwise left in its prefab state.
			objSkillCover.SetActive(true);
		}

		UpdateData();

		SkillUpdate();

		// The new badge is handled only when a parent panel was given.
		if(null != objNewImage && null != parentPanel)
		{
			bool isNew = Singleton<CastleDefenseManager>.Instance.IsNewUnit(defUnitData.id);
			if( objNewImage.activeSelf != isNew)
			{
				objNewImage.SetActive(isNew);
			}

			if( isNew)
			{
				var serverType = CastleDefenseManager.UnitTypeToServerUnitType(defUnitData.unitType);
				// Showing a new unit also sets the category flag for the unit's server type.
				Singleton<CastleDefenseManager>.Instance.SetUnitCategory(serverType, true);
			}
		}
	}

	public int GetHeroID()
	{
		if( null != unitData)
		{
			return unitData.id;
		}
		return 0;
	}

	public int GetHeroLevel()
	{
		if( null != unitLevelData)
		{
			return unitLevelData.level;
		}
		return 0;
	}

	private void setLevel(int level)
	{

	}

	public void SkillUpdate()
	{
		var data = Singleton<NetDataManager>.Instance.CastleDefense.equippedHeroArray;
		int slot = 0;
		for( int index = 0; index < data.Length; ++index )
		{
			if( data[index].unitNo == unitLevelData.defUnitId )
			{
				slot = data[index].slot;
			}
		}

		// Each slot shows or hides itself from the matching buff entry, so unitLevelData must be
		// set.
		skillSlot1.SetBuffData(unitLevelData.buffData1);
		skillSlot2.SetBuffData(unitLevelData.buffData2);
		skillSlot3.SetBuffData(unitLevelData.buffData3);
		skillSlot4.SetBuffData(unitLevelData.buffData4);
	}

	public void UpdateData()
	{
	}

	private void ApplyColor()
	{

	}

	private void OnWillRenderObjectDelegate(Material mat)
	{
		if( null == _panelClipArea)
		{
			// Without a panel, a 10000 by 10000 range at the origin is used, which SetClipping
			// turns into clip (0, 0, 15.625, 15.625).
			SetClipping(0, new Vector4(0,0,10000,10000), Vector2.zero);
			return;
		}

		Vector4 cr = _panelClipArea.drawCallClipRange;
        Vector3 parentPos = _panelClipArea.cachedTransform.InverseTransformPoint(this.transform.position);
        cr.x -= parentPos.x;
        cr.y -= parentPos.y;

        SetClipping(0, cr, _panelClipArea.clipSoftness);
	}

	private void SetClipping(int index, Vector4 cr, Vector2 soft)
    {
        Vector2 softness = new Vector2(1000.0f, 1000.0f);
        if (soft.x > 0f) softness.x = cr.z / soft.x;
        if (soft.y > 0f) softness.y = cr.w / soft.y;

        Vector4 clip = new Vector4(-cr.x/640f, -(cr.y/640f), cr.z/640f, cr.w/640f);

        Vector2 originPos = new Vector2(transform.position.x,transform.position.y);
        for(int rendererIndex = 0 ; rendererIndex < _rendererArray.Length; ++rendererIndex)
        {
            // Writes to shared materials, so every renderer that uses the same material gets these
            // clip values.
            _rendererArray[rendererIndex].sharedMaterial.SetVector(_clipParamId, clip);
            _rendererArray[rendererIndex].sharedMaterial.SetVector(_originPosId,originPos);
        }
    }

	private int getSoundNumber()
	{
		// Normal maps to 0, Rare to 1, Legend to 2 and any other grade to 0.
		switch(unitData.unitGrade)
		{
			case DefUnitGradeType.Normal:
			{
				return 0;
			}
			case DefUnitGradeType.Rare:
			{
				return 1;
			}
			case DefUnitGradeType.Legend:
			{
				return 2;
			}
		}
		return 0;
	}

	public void ObtainCard()
	{
        animator.SetInteger("SoundNumber",getSoundNumber());
		animator.SetTrigger("Get");
		// The skill root is shrunk to near zero. ShowCost restores it after ShowLevelDelay
		// seconds, or the GetStart animation event restores it earlier, whichever comes first;
		// both set the same scale.
		objSkillRoot.transform.localScale = new Vector3(0.01f,0.01f,0.01f);
		Invoke("ShowCost",ShowLevelDelay);
	}

	private void ShowCost ()
	{
		objSkillRoot.transform.localScale = new Vector3(Scale,Scale,Scale);
	}

	public void ObtainCardComplete()
	{
		objSkillRoot.transform.localScale = new Vector3(Scale,Scale,Scale);
	}

	public void OpenCard()
	{
		animator.SetTrigger("Click_Start");
	}

	public void OpenCardCanceled()
	{
		animator.SetTrigger("Click_Cancel");
	}

	public void CloseCard()
	{
		animator.SetTrigger("Click_End");
	}

	public void ResetCard()
	{
		animator.SetTrigger("Reset");
	}

	public void GetExpCard()
	{
		animator.SetInteger("SoundNumber",getSoundNumber());

		animator.SetTrigger("Get_Exp");
		// Restored by GetExpCardComplete or by the GetExp animation event.
		objSkillRoot.transform.localScale = new Vector3(0.01f,0.01f,0.01f);
	}

	public void GetExpCardComplete()
	{
		objSkillRoot.transform.localScale = new Vector3(Scale,Scale,Scale);
	}

	public void OnTap()
	{
		if(OnTapListener != null)
            OnTapListener(this);
	}

	public void OnClose(UI_HeroCard heroCard)
	{
		// Destroys the UI registered under this card's object name as well as the fixed hero card
		// entries.
		Singleton<UIManager>.Instance.DestroyUI(heroCard.name);
		Singleton<UIManager>.Instance.DestroyUI(GDEUIType.HeroCard.ToString());
		Singleton<UIManager>.Instance.DestroyUI(GDEUIType.HeroCardGain.ToString());

		 if(OnCloseListener != null)
            OnCloseListener();
	}

	public void SetLayer(int layer)
	{
		setLayer(this.transform, layer);

		// On layer 22 the skill root and the badge go to z -100; on any other layer they go to z
		// -12.
		float localZ = layer == 22 ? -100f : -12f;
		objSkillRoot.transform.SetLocalZ(localZ);
		if( null != objNewImage )
		{
			objNewImage.transform.SetLocalZ(localZ);
		}
	}

	void setLayer(Transform tran, int layer)
    {
        if (tran == null)
            return;

        tran.gameObject.layer = layer;

        for (int i = 0; i < tran.childCount; i++)
        {
            Transform child = tran.GetChild(i);
            setLayer(child, layer);
        }
    }

	public void SetScale()
	{
		// Depth scale is capped at baseScaleOf3DCam: with Scale 8 and the default 6.4, the
		// animator scales to (8, 8, 6.4).
		float zRate = Mathf.Clamp(Scale,0f,baseScaleOf3DCam);
		animator.transform.localScale = new Vector3(Scale, Scale, zRate);

		objSkillRoot.transform.localScale = new Vector3(Scale,Scale,Scale);
		// Positions are multiplied by Scale from their current values, so two calls with Scale 2
		// move them by a factor of 4, while z is reset to -12 each time.
		objSkillRoot.transform.localPosition = new Vector3(objSkillRoot.transform.localPosition.x * Scale, objSkillRoot.transform.localPosition.y * Scale, -12f);

		if(null != objNewImage)
		{
			float scale = ProjectA.Util.Clamp(Scale,0.8f);
			objNewImage.transform.localScale = new Vector3(scale,scale,scale);
			objNewImage.transform.localPosition = new Vector3(objNewImage.transform.localPosition.x * Scale, objNewImage.transform.localPosition.y * Scale, -12f);

		}

		BoxCollider collider = GetComponent<BoxCollider>();
		// A BoxCollider must be on this object; with the defaults, its size becomes 300 × 6.4 =
		// 1920 on each axis.
		collider.size = boxColliderDefaultSize * Scale;
	}

	public Vector3 boxColliderDefaultSize = new Vector3(300,300,300);

	public void OnArrive()
	{
		if(OnArriveListener != null)
			OnArriveListener();

		// The arriving sprite is destroyed and cleared after the listener runs, so
		// spriteCommingCharacter must be set and OnArrive is expected to run only once.
		Destroy(spriteCommingCharacter.gameObject);
		spriteCommingCharacter = null;
	}

	public void DestroyWithAlpha()
	{
		// Destroys the card at once.
		Destroy(gameObject);
	}

	private IEnumerator SmoothDestroy()
	{
		float alpha = 1;
		float speed = 5;
		Color color = new Color(1,1,1,1);
		while(alpha > 0)
		{
			for(int i=0; i < _rendererArray.Length; i++)
			{
				_rendererArray[i].sharedMaterial.SetColor("_TintColor",color);
			}

			alpha -= TimeManager.GetDeltaTime() * speed;
			color.a = alpha;

			yield return null;
		}
		Destroy(gameObject);
	}

	public override bool AndroidBackButton()
	{
		OnClose(this);
        return true;
	}
}
