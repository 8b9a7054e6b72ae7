using UnityEngine;

[System.Serializable]
public class UIAppearScaleData
{
	public AnimationCurve scaleCurve;
}

[System.Serializable]
public class UIDisappearScaleData
{
	public AnimationCurve scaleCurve;
}

/// <summary>
/// Shared UI tuning values set in the inspector; the arrays are read by index elsewhere, so their
/// order matters.
/// </summary>
public class UIShareProperty : MonoBehaviour 
{
	/// <summary>
	/// Five entries by default, one colour per stage type.
	/// </summary>
	public Color[] stageTypeColorArray = new Color[5];
	public Vector2[] stageClearConditionIconPosArray;

	public float[] expGaugeUpTime; // 경험치 게이지 애니가 끝나도록 걸리는 시간.
	public float[] hexagonRaiseArray; // 경험치 아이콘이 튀어 오르는 높이.
	public Vector3 castleAngle; // 메인화면의 성은 UI1이 아니므로 카메라가 BT 방향을 바라보고있음. UI1의 성으로 위장하기위해 오브젝트를 회전시킨다.
	public Vector3 prisonerAngle; // 한명 카메라 방향에서 봤을 각도
	public string[] uiAnimationNameArray; // UI의 애니메이션 때문에 추가.
	public UIAppearScaleData appearScaleData;
	public UIDisappearScaleData disappearScaleData;
	public string[] mapSpotIconNameArray;

	public HeroSlotInfo heroSlotInfo;
}
