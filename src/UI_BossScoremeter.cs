/*
 * Boss attack timer gauge. Awake reads the current rotation data, converts its two record times to
 * milliseconds and places the dot and reward icons along the gauge. Every frame, Update asks
 * StageManager for the clear time and fills the bar and label from it. The bar is full at 0 ms and
 * empty once the time reaches record time 2.
 */
using UnityEngine;

public class UI_BossScoremeter : UIBase
{
	public GameObject prefabScoreUpFx;	

	public UILabel labelRemainTime;

	public UISprite imageGaugeBar;		// 게이지바 (왼쪽 1/4 잘린 빈 스프라이트)
	public UISprite imageGaugeBar2;
	public GameObject objNoramlGauge;
	public GameObject objectGaugePin;
	public Animation scoreAnimation;	// 게이지 up 했을때의 에니메이션

	public Renderer	rendererGaugeEffect;	// 보스 게이지에 웨이브,노일즈 효과 줄 때 참조
	public UISprite spriteScoreMeterDot;

	public UITexture[] textureRewardTicketList;	// 보상 스프라이트 (티켓 이미지 + 보상 개수)
	public UILabel[] rewardCountList;
	public UILabel[] labelRewardTimeList;		// 보상 시간 표시 레이블
	[HideInInspector]public Material materialGaugeEffect;

	public UITweener	scoreTween;

	bool _upperPos;
	int _remainTimeMilisecs;	// 추가 보상점수를 얻었을때 이를 보고 시간제한 계산
	int _recordTime1Milisecs;
	int _recordTime2Milisecs;
	bool _gaugeWaveEffect;
	SequencialNumberUpdater _numberUpdater = new SequencialNumberUpdater();	// 숫자 변환 값 만들기
	GameObject _scoreFx;


	float _gaugeRatioRecordTime1 = 0.8f;	// 기록경신1 시간 값을 게이지 시간으로 나눈 값
	float _gaugeRatioRecordTime2 = 0.44f;	// 기록경신2 시간 값을 게이지 시간으로 나눈 값

	/// <summary>
	/// Local x where the gauge starts; the dot and ticket icons are placed relative to it.
	/// </summary>
	float _spriteScoreMeterDotStartX = 165f;	// 점수미터의 dot sprite의 초기 값

	GambleRewardGrade lastGambleRewardGrade;

	public UIPanel Panel { get; set; }

	void Awake()
	{
		Panel = GetComponent<UIPanel>();

		// Renderer.material returns this renderer's own material instance, so changes to it affect
		// only this gauge.
		materialGaugeEffect = rendererGaugeEffect.material;

		Initialize(Singleton<NetDataManager>.Instance.Boss.reqBossType);
		UpdateRemainTime(true);
	}

	void Initialize(eBossModeType bossModeType)
	{
		// 보스 기록 경신 시간, 경신 시 받은 보상 표시, 게이지 하단에 경신 시간 지점으로 이동
		int combatGradeGuid = 0;

		BossInfo bossInfo = Singleton<NetDataManager>.Instance.Boss;
		BossAttackRotationData bossAttackRotationData = null;
		// The rotation comes from the stored reqBossType while the league grade follows the
		// bossModeType argument; Awake passes reqBossType, so the two agree there.
		if(bossInfo.reqBossType == eBossModeType.BossModeType_Original)
		{
			bossAttackRotationData = Singleton<GameDataManager>.Instance.BossAttackRotationDataHandler.GetData(bossInfo.originalBossRotationGuid);
		}
		else if(bossInfo.reqBossType == eBossModeType.BossModeType_Scenario)
		{
			bossAttackRotationData = Singleton<GameDataManager>.Instance.BossAttackRotationDataHandler.GetData(bossInfo.scenarioBossRotationGuid);
		}

		if(bossModeType == eBossModeType.BossModeType_Original)
		{
			combatGradeGuid = Singleton<NetDataManager>.Instance.Boss.originalBossLeagueGradeGuid;
		}
		else if(bossModeType == eBossModeType.BossModeType_Scenario)
		{
			combatGradeGuid = Singleton<NetDataManager>.Instance.Boss.scenarioBossLeagueGradeGuid;
		}

		if(bossAttackRotationData != null)
		{
			// Record times are whole seconds; for example, 90 s shows 01:30.000 and becomes 90000
			// ms.
			System.DateTime time = new System.DateTime(bossAttackRotationData.recordTime1 * System.TimeSpan.TicksPerSecond); 
			System.DateTime time2 = new System.DateTime(bossAttackRotationData.recordTime2 * System.TimeSpan.TicksPerSecond); 
			
			_recordTime1Milisecs = bossAttackRotationData.recordTime1 * 1000;
			_recordTime2Milisecs = bossAttackRotationData.recordTime2 * 1000;
			
			if(labelRewardTimeList[0] != null) labelRewardTimeList[0].text = time.ToString("mm:ss.fff");
			if(labelRewardTimeList[1] != null) labelRewardTimeList[1].text = time2.ToString("mm:ss.fff");
			
			// Dot x = start + gauge width × (1 − record1/record2); for example, record1 60 s,
			// record2 100 s and width 400 put the dot at 165 + 160 = 325. A record2 of zero makes
			// the ratio NaN or infinite.
			float ratio = 1f - (((float)_recordTime1Milisecs / _recordTime2Milisecs));
			float startX = _spriteScoreMeterDotStartX + imageGaugeBar2.width * ratio;
			Vector3 pos = spriteScoreMeterDot.transform.localPosition;
			pos.x = startX;
			spriteScoreMeterDot.transform.localPosition = pos;

			if(textureRewardTicketList[0] != null)
			{
				Vector3 pos0 = textureRewardTicketList[0].transform.localPosition;
				// With the dot at 325, this icon sits at 165 + 160/2 = 245.
				pos0.x = _spriteScoreMeterDotStartX + ( ( startX - _spriteScoreMeterDotStartX ) / 2f );	// 앞에는 시작 지점 기준을 잡았기 때문에 거기서 중간 지점 찾고 대입
				textureRewardTicketList[0].transform.localPosition = pos0;

				// Slot 0, placed before the dot, shows reward 2; slot 1 shows reward 1; slot 2
				// keeps its position and shows reward 3.
				ItemData itemData = Singleton<GameDataManager>.Instance.itemDataHandler.GetItemData(bossAttackRotationData.rewardId2);
				if(itemData != null) textureRewardTicketList[0].mainTexture = Singleton<GameDataManager>.Instance.iconTextureDataHandler.GetIconTexture(itemData.icon);

				rewardCountList[0].text = bossAttackRotationData.rewardAmount2.ToString();
			}
			if(textureRewardTicketList[1] != null)
			{
				Vector3 pos1 = textureRewardTicketList[1].transform.localPosition;
				// With width 400 and the dot at 325, this icon sits at 325 + (565 − 325)/2 = 445.
				pos1.x = startX + ( ( _spriteScoreMeterDotStartX + imageGaugeBar2.width - startX ) / 2f );	// 보스게이지바 길이 중 startX 만큼을 뺀 나머지 크기 값의 절반에 startX 위치 할당
				textureRewardTicketList[1].transform.localPosition = pos1;

				ItemData itemData = Singleton<GameDataManager>.Instance.itemDataHandler.GetItemData(bossAttackRotationData.rewardId1);
				if(itemData != null) textureRewardTicketList[1].mainTexture = Singleton<GameDataManager>.Instance.iconTextureDataHandler.GetIconTexture(itemData.icon);

				rewardCountList[1].text = bossAttackRotationData.rewardAmount1.ToString();
			}

			if(textureRewardTicketList[2] != null)
			{
				ItemData itemData = Singleton<GameDataManager>.Instance.itemDataHandler.GetItemData(bossAttackRotationData.rewardId3);
				if(itemData != null) textureRewardTicketList[2].mainTexture = Singleton<GameDataManager>.Instance.iconTextureDataHandler.GetIconTexture(itemData.icon);

				rewardCountList[2].text = bossAttackRotationData.rewardAmount3.ToString();
			}
		}
	}

	void Update()
	{
		// Passing true refreshes the gauge on every frame; false would skip the whole update.
		UpdateRemainTime(true);
	}

	void UpdateRemainTime(bool immediate)
	{
		if(!immediate) return;

		_remainTimeMilisecs = Singleton<StageManager>.Instance.GetBossAttackClearTimeInMillisecs(true);
		
		float ratio = 0;
		// InverseLerp clamps to 0..1, so 25000 ms against a record2 of 100000 ms gives a fill of
		// 0.75, and times beyond record2 give 0. Without rotation data record2 stays 0,
		// InverseLerp returns 0 and the bar stays full.
		ratio = 1f - Mathf.InverseLerp(0, _recordTime2Milisecs, _remainTimeMilisecs);

		imageGaugeBar2.fillAmount = ratio;

		System.DateTime time = new System.DateTime(_remainTimeMilisecs * System.TimeSpan.TicksPerMillisecond); 
		labelRemainTime.text = time.ToString("mm:ss.fff");
	}

	/// <summary>
	/// Moves the named UI up by 240 units with an added Translate component; nothing happens if
	/// that UI is not open.
	/// </summary>
	void TranslateToUpperPosition(string uiName)
	{
		UIBase ui = Singleton<UIManager>.Instance.GetUI(uiName);
		if(null != ui)
		{
			Translate translate = ui.gameObject.AddComponent<Translate>();
			translate.Init(ui.transform, new Vector3(ui.transform.localPosition.x, ui.transform.localPosition.y + 240f, ui.transform.localPosition.z),
			               1000f, true, false, 2f);
		}
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
	}
}
