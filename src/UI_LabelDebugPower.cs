using UnityEngine;

/// <summary>
/// UI label debug power.
/// 우상단 현재 전력 표시
/// </summary>
public class UI_LabelDebugPower : UIBase {

	UILabel			_label;
	SoldierLauncher	_soldierLauncher;
	bool			_showPower = true;

	// Use this for initialization
	void Start () {
		// Destroy is deferred to the end of the frame, so the rest of Start still runs.
		Destroy(gameObject);

		FPSDisplay fpsDisplay = Singleton<GameFramework>.Instance.GetComponent<FPSDisplay>();
		if(fpsDisplay && null != _label)
		{
			_label.enabled = fpsDisplay.enabled;
		}
	}
	
	void Update () {
	}

	public void ShowPower(bool showPower)
	{
		_showPower = showPower;
	}
}
