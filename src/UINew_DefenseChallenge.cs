/*
 * Castle-defense badge that turns on when any enabled check passes: the open-content notice, or a
 * new hero, archer or gate unit flagged in CastleDefenseManager's unit storage. It listens for the
 * manager's new-unit notifications so that it rechecks when units arrive.
 */
using UnityEngine;

public class UINew_DefenseChallenge : UINewContentBase
{
	/// <summary>
	/// These are Inspector switches that choose which conditions count; with all of them false the
	/// badge stays hidden.
	/// </summary>
	public bool checkOpenContent = false;
	public bool checkHero = false;
	public bool checkArcher = false;
	public bool checkGate = false;

	public override void Init()
	{
		AddEvent();
	}

	public override void Relese()
	{
		RemoveEvent();
	}

	void AddEvent()
	{
		if(!Singleton<CastleDefenseManager>.IsExistInstance())
		{
			return;
		}

		// Sub before Add keeps a re-enabled object from registering the listener twice.
		Singleton<CastleDefenseManager>.Instance.SubNewUnitListener(OnNotify_NewUnit);
		Singleton<CastleDefenseManager>.Instance.AddNewUnitListener(OnNotify_NewUnit);
	}

	void RemoveEvent()
	{
		if(!Singleton<CastleDefenseManager>.IsExistInstance())
		{
			return;
		}

		Singleton<CastleDefenseManager>.Instance.SubNewUnitListener(OnNotify_NewUnit);
	}

	public override bool IsActive()
	{
		if(checkOpenContent && UINewContentNotice.IsActiveCastleDefense())
		{
			return true;
		}

		if(checkHero && Singleton<CastleDefenseManager>.Instance.defUnitStorage.newHeroUnit)
		{
			return true;
		}

		if(checkArcher && Singleton<CastleDefenseManager>.Instance.defUnitStorage.newArcherUnit)
		{
			return true;
		}

		if(checkGate && Singleton<CastleDefenseManager>.Instance.defUnitStorage.newGateUnit)
		{
			return true;
		}

		return false;
	}

	void OnNotify_NewUnit()
	{
		UpdateNewContentState();
	}
}
