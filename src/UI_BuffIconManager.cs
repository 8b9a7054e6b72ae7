/*
 * Lays out buff icons in an arc. AddBuff takes a pooled icon, inserts it into the ordered active
 * list and attaches its keep effect. Each frame, Update turns every icon about z toward the slot
 * angle for its list position, so icons behind an insertion or removal swing into new slots.
 * OffBuff only starts the disable effect, and the icon returns to the pool when that effect
 * reports back through onBuffDisableFxEnd. Hero skill slots keep looping effects, and hero
 * on-effects queue to play one at a time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UI_BuffIconManager : UnityEngine.MonoBehaviour {
	const int MAXHEROSKILL = 3;

	[SerializeField] Transform _pool;
	[SerializeField] UI_BuffIcon _originIconObject;
	[SerializeField] GameObject[] _heroSkillIcon;
	[SerializeField] GameObject[] _stageBuffCover;

	[SerializeField] 
	private float _iconMoveSpeed = 4f;
	[SerializeField] 
	private float _iconStartZRot = 150f;
	[SerializeField]
	private float _iconInterval = 30f;
	[SerializeField]
	private float _heroOnFxTime = 1.5f;

	FxBehaviour _curHeroOnFx;
	float _HeroOnFxElapsedTime;

	List<UI_BuffIcon> _activeSkillIcon = new List<UI_BuffIcon>(); //방어영웅 버프들 
	Queue<UI_BuffIcon> _skillIconPool = new Queue<UI_BuffIcon>();

	FxBehaviour[] _heroKeepFx = new FxBehaviour[MAXHEROSKILL]; //방어영웅 버프들의 loopFx를 유지하기 위해서
	Queue<FxInfo> _heroOnFxReserve = new Queue<FxInfo>();

	public void Start()
	{
		// Without a template icon nothing can be pooled, so the whole manager switches itself off.
		if (_originIconObject == null) {
			gameObject.SetActive (false);
			return;
		}

		_originIconObject.gameObject.SetActive (false);

		// Five icons are taken before any is returned, because getPoolingIcon would otherwise
		// dequeue the icon just added and the pool would never grow past one.
		int gap = 5;
		var iconQ = new Queue<UI_BuffIcon>();
		for(int i=0; i<gap; i++)
			iconQ.Enqueue(getPoolingIcon());
		for(int i=0; i<gap; i++)
			AddPool(iconQ.Dequeue());

		updateStageBuffCover();	
	}

	/// <summary>
	/// Reuses a pooled icon or clones the template, then parents it here at the origin with unit
	/// scale, inactive; its rotation is left unchanged.
	/// </summary>
	private UI_BuffIcon getPoolingIcon()
	{
		UI_BuffIcon skillIcon = null;
		if(_skillIconPool.Count > 0)
			skillIcon = _skillIconPool.Dequeue();
		else
		{
			GameObject poolingIcon = GameObject.Instantiate(_originIconObject.gameObject) as GameObject;
			skillIcon = poolingIcon.GetComponent<UI_BuffIcon>();
		}

		skillIcon.transform.parent = this.transform;
		skillIcon.transform.localPosition = Vector3.zero;
		skillIcon.transform.localScale = Vector3.one;
		skillIcon.gameObject.SetActive(false);		
		return skillIcon;
	}

	private void AddPool(UI_BuffIcon deactivateIcon)
	{
		if (deactivateIcon == null)
			return;

		deactivateIcon.gameObject.SetActive (false);
		_skillIconPool.Enqueue (deactivateIcon);
		deactivateIcon.transform.parent = _pool.transform;
	}

	public void OnFxPlay(Buff buff, UnitBase dynamicUnit)
	{
		if (buff == null)
			return;

		if (buff.originBuffData is DefUnitBuffData)
			return;
		
		var fx = Singleton<FxManager>.Instance.PlayFx(buff.originBuffData.onFxInfo.originFxBehavoiur, dynamicUnit);
		fx.transform.parent = this.transform;
		fx.transform.localPosition = Vector3.zero;
	}

	//한개만add하는 경우엔 이함수 사용
	public FxBehaviour AddBuff(Buff buff)
	{
		int index = _activeSkillIcon.Count;
		return AddBuff (buff, index);
	}

	//해당인덱스 자리에 주입 , 인덱스 번호가 ActiveSkill 갯수보다 큰 경우 가차없이 맨뒤로 넣어버림
	//방어 영웅 buff는 현재 active 중인 스킬인지 아닌지 판단 해줌
	public FxBehaviour AddBuff(Buff buff, int index)
	{
		if(buff == null)
			return null;

		// A defense-unit buff gets an icon only when its id matches buffData4 of the current
		// defense hero.
		if (buff.originBuffData is DefUnitBuffData && !isCurrentHeroActiveSkill(buff))
			return null;

		UI_BuffIcon skillIcon = getPoolingIcon ();
		skillIcon.Initialize (buff);
		skillIcon.OnDisableFxEnd = onBuffDisableFxEnd;
		skillIcon.gameObject.SetActive (true);

		// An index at or past the end appends. The rotation call below passes float.MaxValue as
		// dTime, so the step overflows to infinity and the icon snaps to its slot. If index was
		// past the end, it fails that call's range check, and the icon turns into place over later
		// frames instead.
		if (index >= _activeSkillIcon.Count)
		{
			_activeSkillIcon.Add (skillIcon); 
		}
		else
		{
			_activeSkillIcon.Insert (index, skillIcon);
		}
		//더하고 관련된 갯수가 정해진 후에 렌더 위치를 바꿔줘야해서 넣음
		updateIconRotation (index, float.MaxValue);
		updateStageBuffCover ();

		return createFX(buff, skillIcon.IconTranform);
	}

	private bool isCurrentHeroActiveSkill(Buff buff)
	{
		if (buff == null)
			return false;

		var heroInfo = Singleton<StageManager>.Instance.GetCurrentDefHeroInfo();
			
		if(heroInfo == null)
			return false;

		if (heroInfo.defUnitLevelData.buffData4 == null)
			return false;

		if (heroInfo.defUnitLevelData.buffData4.buffId == buff.originBuffData.id)
		{
			return true;
		}

		return false;
	}

	FxBehaviour createFX(Buff buff, Transform parent)
	{
		FxBehaviour fx = Singleton<FxManager>.Instance.PlayFx(buff.originBuffData.keepFxIfno);
		if(fx == null)
			return null;
		 
		fx.transform.parent = parent;
		fx.transform.localPosition = Vector3.zero;

		return fx;
	}

	/// <summary>
	/// Cover i is hidden while slot i holds an icon; e.g. with three covers and one icon, cover 0
	/// is off and covers 1 and 2 are on.
	/// </summary>
	void updateStageBuffCover()
	{
		for (int i = 0; i < _stageBuffCover.Length; ++i)
		{
			if (i < _activeSkillIcon.Count)
				_stageBuffCover[i].SetActive(false);
			else
				_stageBuffCover[i].SetActive(true);
		}
	}

	/// <summary>
	/// Turns one icon toward its slot by at most dTime times the speed for its current angle,
	/// snapping when that covers the rest. The stored z is the slot angle plus _iconStartZRot.
	/// Example with defaults: an icon at z 150 (slot 0) now at index 1 targets -30 at speed 60, so
	/// with dTime 0.02 it moves to z 148.8.
	/// </summary>
	void updateIconRotation(int index, float dTime)
	{
		if (index < 0 || index >= _activeSkillIcon.Count)
			return;

		UI_BuffIcon icon = _activeSkillIcon [index];
		if (icon == null)
			return;

		Vector3 angle = icon.transform.localRotation.eulerAngles;		
		float curAngle = convertToStartPointAngle(angle.z);		
		float endAngle = getTargetRotationValue(index);
		float endDist = endAngle - curAngle;		
		float moveDist = dTime * getSpeedByAngle(curAngle);
		
		if(moveDist >= Mathf.Abs(endDist))
			angle.z = endAngle + _iconStartZRot;
		else
		angle.z += moveDist * Mathf.Sign(endDist);

		Quaternion tempQ;
		tempQ = new Quaternion ();
		tempQ.eulerAngles = angle;
		icon.transform.localRotation = tempQ;
	}

	/// <summary>
	/// Maps a Euler z in [0,360) onto the slot scale, where slot 0 is 0 and later slots are
	/// negative. For example, with a start of 150, z 90 gives -60, while z 160 wraps to -350.
	/// </summary>
	float convertToStartPointAngle(float angle)
	{
		float result = angle - _iconStartZRot;
		if (result > 0.05f)
			result -= 360f;
		return result;
	}

	/// <summary>
	/// Returns the slot whose band holds the angle, with 0 down to -_iconInterval as slot 0, so -45
	/// gives 1. A positive angle gives -1, and the search stops at 11.
	/// </summary>
	int getIconIndexbyAngle(float angle)
	{
		if(angle > 0)
			return -1;

		int currentIndex = 0;
		float startRot = 0f;
		
		while (true)
		{
			if (startRot >= angle && angle > startRot - _iconInterval)
				return currentIndex;
			else
			{
				currentIndex += 1;
				startRot -= _iconInterval;
				if(currentIndex > 10)
					return currentIndex;
			}
		}
	}

	/// <summary>
	/// With the default _iconMoveSpeed of 4, the product stays below 60 for every index from -1 up,
	/// so icons turn at 60 degrees per second.
	/// </summary>
	float getSpeed(int index) 
	{
		return Mathf.Max(60f, _iconMoveSpeed * (1f - 0.15f * index));
	}

	float getSpeedByAngle(float angle)
	{
		int index = getIconIndexbyAngle(angle);
		return getSpeed(index);
	}
	
	float getTargetRotationValue(int index)
	{
		float interval = 0f;
		interval = (0- index) * _iconInterval;
		return interval;
	}

	public void OffBuff(Buff buff)
	{
		if(buff == null)
			return;

		int index = _activeSkillIcon.FindIndex(x => x.Buff == buff);

		OffBuff (index);
	}

	void onBuffDisableFxEnd(Buff buff)
	{
		if(buff == null)
			return;

		// The icon has already run its disable effect, so it goes back to the pool without another Release.
		int index = _activeSkillIcon.FindIndex(x => x.Buff == buff);
		if( index < 0)
			return;

		UI_BuffIcon skillIcon = _activeSkillIcon [index];
		_activeSkillIcon.RemoveAt (index);
		AddPool (skillIcon);
		updateStageBuffCover ();
	}

	/// <summary>
	/// Only starts the disable effect; the icon keeps its list entry and slot until
	/// onBuffDisableFxEnd removes it.
	/// </summary>
	public void OffBuff(int index)
	{
		if( index < 0 || index >= _activeSkillIcon.Count)
			return;

		_activeSkillIcon[index].Release();
	}

	public void RemoveBuff(Buff buff)
	{
		if(buff == null)
			return;

		int index = _activeSkillIcon.FindIndex(x => x.Buff == buff);

		RemoveBuff (index);
	}
	//항상 이걸 부를때는 이미 화면에서 제거하고 불러야함. 그렇지 않는다면  active되어있는 skill이 삭제되서 잔상이 남음
	public void RemoveBuff(int index)
	{
		if( index < 0 || index >= _activeSkillIcon.Count)
			return;

		// Unlike OffBuff, the icon leaves the list and returns to the pool at once, yet Release
		// still schedules DisableFxOff. If that later reports this buff, onBuffDisableFxEnd finds
		// no entry and returns.
		UI_BuffIcon skillIcon = _activeSkillIcon [index];
		_activeSkillIcon.RemoveAt (index);
		skillIcon.Release ();
		AddPool (skillIcon); 
		updateStageBuffCover ();
	}

	void Update () 
	{
		updateSkillIconPostion (Time.deltaTime);
		updateHeroSkillOnFx();		
	}

	/// <summary>
	/// Plays queued hero on-effects one at a time. The current effect is completed after
	/// _heroOnFxTime seconds (1.5 by default) or cleared earlier by OnHeroOnFxComplate, and only
	/// then is the next one dequeued.
	/// </summary>
	void updateHeroSkillOnFx()
	{
		if (_curHeroOnFx != null && _HeroOnFxElapsedTime >= _heroOnFxTime)
		{
			_curHeroOnFx.transform.parent = null;
			_curHeroOnFx.FxComplete(0);
			_curHeroOnFx = null;
		}

		if (_curHeroOnFx == null && _heroOnFxReserve.Count > 0)
		{
			FxInfo fxInfo = _heroOnFxReserve.Dequeue();
			_curHeroOnFx = Singleton<FxManager>.Instance.PlayFx(fxInfo);

			_curHeroOnFx.transform.parent = this.transform;
			_curHeroOnFx.transform.localPosition = Vector3.zero;
			_HeroOnFxElapsedTime = 0;
			_curHeroOnFx.OnComplteFxListener = this.OnHeroOnFxComplate;
		}

		_HeroOnFxElapsedTime += Time.deltaTime;
	}

	void OnHeroOnFxComplate(FxBehaviour fx)
	{
		if(_curHeroOnFx == fx)
			_curHeroOnFx = null;
	}

	void updateSkillIconPostion(float dtime)
	{
		for (int i = 0; i < _activeSkillIcon.Count; ++i)
		{
			updateIconRotation(i, dtime);
		}
	}

	/// <summary>
	/// First ends any looping effect kept for this slot, then shows the slot icon and toggles its
	/// ImageActive child by whether buffId is 0. A new keep effect is attached and the on-effect
	/// queued only when isEnable is true, ImageActive exists and is active, and the buff data is
	/// found.
	/// </summary>
	public void SetHeroSkillIcon(DefUnitLevelData.BuffData buffData, int skillIndex, bool isEnable)
	{
		if (skillIndex < 0 || skillIndex >= MAXHEROSKILL)
			return;

		if (_heroKeepFx[skillIndex] != null)
		{
			if (_heroKeepFx[skillIndex].gameObject.activeSelf)
			{
				_heroKeepFx[skillIndex].transform.parent = null;
				_heroKeepFx[skillIndex].FxComplete(0); //BeginToClear해도 안되서 바로 종료
			}
			_heroKeepFx[skillIndex] = null;
		}

		_heroSkillIcon[skillIndex].SetActive(true);

		if (buffData == null)
			return;

		var imageActive = _heroSkillIcon[skillIndex].transform.FindChild("ImageActive");
		if (imageActive != null)
		{
			if (buffData.buffId == 0)//0은 비어있는 값임
				imageActive.gameObject.SetActive(false);
			else
				imageActive.gameObject.SetActive(true);
		}


		if(imageActive == null || !isEnable ||!imageActive.gameObject.activeSelf)
			return;

		DefUnitBuffData defUnitBuffDate = Singleton<GameDataManager>.Instance.DefUnitBuffDataHandler.GetData(buffData.buffId);
		if(defUnitBuffDate == null)
			return;

		_heroKeepFx[skillIndex] = Singleton<FxManager>.Instance.PlayFx(defUnitBuffDate.keepFxIfno);

		_heroKeepFx[skillIndex].transform.parent = imageActive.transform;
		_heroKeepFx[skillIndex].transform.localPosition = Vector3.zero;

		_heroOnFxReserve.Enqueue(defUnitBuffDate.onFxInfo);
	}
}
