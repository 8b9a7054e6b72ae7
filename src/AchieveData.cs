using UnityEngine;

// eAchievement_Type 저장 값과 동일, 목표에 대한 상세 타입(ex.id가 알맞지 않을시 사용)
public enum AchievementStatusType
{
	None, // 기본값
	Scenario, // 시나리오
}

// 클래스 타입( 실적 그룹)
public enum EAchieveClassType
{	
	None, // 기본형, 그룹핑 하지 않은 경우
	Scenario, // 시나리오
	CastleDefense, // 수호병
	Challenge, // 도전
}


// 카테고리 목록(실적 분류)
public enum EAchieveCategory
{
	None = 0,
	Daily, // 일간 실적
	Weekly, // 주간 실적
	Exploit, // 대업 실적
}

// 목표 개수에 대한 타입
public enum EAchieveComparisonType
{
	None = 0,
	Value, // 단순 값
	ValueSet, // 값 셋
	Accumulate, // 누적
	ValueMoreThan, // [단순 값] 이상
}



// 보상 타입
public enum EAchieveRewardType
{
	None = 0,
	Gold, // 황금 
	Ruby, // 루비
	Scroll, // 주문서
	ConqPoint, // 정복 포인트
	Title, // 타이틀
	Item, // 아이템
}


// 퀵 이동 타입
public enum EAchieveQuickType
{
	None = 0,
	Scenario,
	CastleDefense,
	BossAttack,
	ShopGacha,
}


/// <summary>
/// Values are stored and compared as numbers. SceStageClear is pinned to 1 and every later member
/// counts up from it, so QuestPointRecord is 57. Add new types at the end, because inserting one
/// shifts every value below it.
/// </summary>
public enum EAchieveType
{
	None = 0,
	/// <summary>
	/// Up to WeeklySendGold, members come in base, Daily, Weekly triplets with consecutive values.
	/// For example SoldierSurvival = 4, DailySoldierSurvival = 5 and WeeklySoldierSurvival = 6.
	/// Keep each triplet together.
	/// </summary>
	SceStageClear = 1, //[시나리오/스테이지]: 1스테이지 +1 클리어시마다 +1
	DailySceStageClear, //[일간]:1스테이지를 $$회 클리어시마다 +1	
	WeeklySceStageClear, //[주간]:1스테이지를 $$회 클리어시마다 +1
	SoldierSurvival, //[시나리오/스테이지]:$$ 군사 생존시마다 +1, 스테이지 클리어
	DailySoldierSurvival, //[일간]: 스테이지 $$군사 생존시마다 +1
	WeeklySoldierSurvival, //[주간]: 스테이지 $$군사 생존시마다 +1
	InvasionSuccess, // [시나리오/침입]:침입 행동 $$번 성공할때마다 +1, 스테이지 클리어
	DailyInvasionSuccess, //[일간]:침입 행동 $$번 성공할때마다 +1
	WeeklyInvasionSuccess, //[주간]:침입 행동 $$번 성공할때마다 +1
	GetConqPoint, //[시나리오/정복]:정복 포인트 $$획득시마다 +1, 스테이지 클리어
	DailyGetConqPoint, //[일간]:정복 포인트 $$획득
	WeeklyGetConqPoint, //[주간]:정복 포인트 $$획득
	InvasionMessage, // [시나리오/침입]나라 침입시 메일 보내기$$번 하면 +1, 스테이지 클리어
	DailyInvasionMessage, //[일간]나라 침입시 메일 보내기 $$회 달성마다 +1
	WeeklyInvasionMessage, //[주간]나라 침입시 메일 보내기 $$회 달성마다 +1
	SendScroll, // [시나리오/메일]주문서 보내기 $$회마다+1, 스테이지 클리어
	DailySendScroll, //[일간]:주문서 선물 보내기 $$회마다 +1
	WeeklySendScroll, //[주간]:주문서 선물 보내기 $$회마다 +1
	SendGold, // [시나리오/메일]황금 보내기 $$회마다+1, 스테이지 클리어
	DailySendGold, //[일간] :황금 선물 보내기 $$회마다 +1
	WeeklySendGold, //[주간] :황금 선물 보내기 $$회마다 +1
	DailyClear, //[일간]: 일간 실적 클리어 $$개마다 +1, 차원협곡 기지 주문서 보상, 스테이지 미클리어
	WeeklyClear, //[주간]: 주간 실적 클리어 $$개마다 +1, 차원협곡 기지 주문서 보상, 스테이지 미클리어
	ScenarioStar, //[시나리오/스테이지]: 시나리오 스테이지 $$개 △- 클리어(※ ($$개=색칠된 △의 개수))
	IncreaseLevel,//[시나리오/스테이지]:수호병 업그레이드 누를 때 +1, 스테이지 미클리어 주문서보상
	CompleteTheme, //[시나리오/테마]:1..5 지역을 스타4개로 클리어 시마다 +1, 스테이지 미클리어 황금보상
	PerfectTheme, //[시나리오/테마]: 1.5지역을 스타5개로 클리어 시마다 +1, 스테이지 미클리어 황금보상
	KillRace, //[시나리오/기타]: 종족 죽이기 $$개 +1,($$개 =1점)[테마미클리어 2000골드보상]
	MultiKill, //[시나리오/기타]: 연속 처치 $$회(10,20,30.40.50).+1, 스테이지 미클리어 추가 보상[테마미클리어 2000골드보상]
	StrongSoldierKill, //[시나리오/기타]: 강화군사 처치 $$회 +1, [테마미클리어 2000골드보상]
	RandomBoxDestruction, //[시나리오/기타]: 상자 파괴시 +1, 스테이지 미클리어 황금보상
	GoldCollect, //[시나리오/기타]: NolRang 화폐(구슬,푸른 물방울,황금) $$회 +1
	SoldierBound, //[시나리오/기타]: 군사 튕겨내기 +1, 스테이지 미클리어 3골드 보상
	LastSoldier, //[시나리오/기타]: 마지막 군사 2마리만 남았을 때(상자 제외) $$회 +1, (원소 벨과 싸울 때 제외), 스테이지미클리어 1골드보상
	AddSoldier, //[시나리오/기타]: 추가 병사 사용 $$개 +1, 스테이지 - 미클리어 주문서보상
	BuyRuby, //[시나리오/기타]: NolRang 신비의 상점에서 루비 구매 $$회 +1, 스테이지 - 미클리어 루비보상
	BuyGold, //[시나리오/기타]: NolRang 신비의 상점에서 황금 구매 $$회 +1, 스테이지 - 미클리어 루비보상
	BuyConqSoldier, //[시나리오/기타]: NolRang 신비의 상점에서 정복 군사 구매 $$회 +1, 스테이지 - 미클리어 루비보상
	BuyScroll, //[시나리오/기타]: NolRang 신비의 상점에서 주문서 구매 $$회 +1, 스테이지 - 미클리어 루비보상
	SetSupportItem, //[시나리오/기타]: 나만의 무기 설정시 $$회+1, 스테이지 - 미클리어 주문서보상
	GetVIP, // [시나리오/기타] VIP 됬을 때 +1, 주문서보상
	PlayRoulette, //시나리오/기타]: NolRang 신비의 상점에서 룰렛 사용 $$회 +1, 스테이지 - 미클리어 루비보상
	RouletteJackpot, //시나리오/기타]: NolRang 신비의 상점에서 룰렛 잭팟 $$회 +1,루비보상 5000개
	SetConqPoint, //[시나리오/기타]: 제한선 설정 $$회 +1, 스테이지 - 미클리어 주문서보상
	MaxBuffRecord, //[시나리오/기타]: 한 판에서 수호병 강화 $$회 +1, 스테이지 - 미클리어 주문서보상
	ShareRecord, //[시나리오/기타]: 도전장 보내기 버튼 누를 때 +1, 스테이지 - 미클리어 주문서보상
	Invasion,//[시나리오/침입침입]:연합 가입하기 +2, 스테이지 - 미클리어 2골드보상
	SufferingInvasion, //[시나리오/침입침입]:이벤트 몬스터 처치 $$회 +1, 스테이지 - 미클리어 2황금보상
	PrisonerRecord,
	ConqChannel,
	ConqGrade,
	ConqRanking,
	ConqCastleLevel,
	AddGameFriend,//[시나리오/친구 추가 연합 행동]: 접속 + 친구추가 패킷 보낼때마다 +1 , 블루 크리스탈 5개보상
	RecieveScroll,//[시나리오/선물하기 연합 행동]: 주문서 2페이지로 넘어갈때마다 +1, 스테이지 - 미클리어 주문서보상
	RecieveGold,//[시나리오/선물하기 연합 행동]: 황금 2페이지로 넘어갈때마다 +1, 스테이지 - 미클리어 주문서보상
	QuestPointRecord,//[시스템]: 시나리오 별 하나당 +1(기본 3개준비), 루비보상
}
