using UnityEngine;

/// <summary>
/// Stat panel shown on a unit card instead of its content: attack, HP and guard soldiers of the
/// card's level row. A stat of 0 (an archer's soldiers, for example) hides its line.
/// </summary>
public class UIUnitCardStatus : MonoBehaviour
{
	public UILabel labelAtk;
	public UILabel labelHp;
	public UILabel labelSoldier;

	/// <summary>
	/// The unit shown last; UI_UnitCard compares it to skip a second Init for the same unit.
	/// </summary>
	[System.NonSerialized]
	public DefUnitData _defUnitData = null;

	public void Init(DefUnitLevelData defUnitLevelData)
	{
		if (null == defUnitLevelData)
		{
			_defUnitData = null;
			return;
		}

		_defUnitData = Singleton<GameDataManager>.Instance.DefUnitDataHandler.GetData(defUnitLevelData.defUnitId);

		SetStatus(labelAtk, defUnitLevelData.atk);
		SetStatus(labelHp, defUnitLevelData.hp);
		SetStatus(labelSoldier, defUnitLevelData.soldier);
	}

	private void SetStatus(UILabel label, int value)
	{
		if (null == label)
		{
			return;
		}

		label.gameObject.SetActive(value > 0);
		label.text = value.ToString("n0");
	}
}
