using System;

/// <summary>
/// Serializable; stat ids are stored by number, so append new stats only.
/// </summary>
[Serializable]
public enum StatusType
{
	/// <summary>
	/// Max hp.
	/// </summary>
	MaxHP,
	
	/// <summary>
	/// The h p.
	/// </summary>
	HP,

	/// <summary>
	/// Atk.
	/// </summary>
	Atk,

	/// <summary>
	/// Def.
	/// </summary>
	Def,

	/// <summary>
	/// Block.
	/// </summary>
	Block,

	/// <summary>
	/// The critical rate.
	/// </summary>
	CriticalRate,

	/// <summary>
	/// The critical damage rate.
	/// </summary>
	CriticalDamageRate,

	/// <summary>
	/// The normal damage rate.
	/// </summary>
	NormalDamageRate,

	/// <summary>
	/// The bump.
	/// </summary>
	Bump,

	/// <summary>
	/// The alive time.
	/// </summary>
	AliveTime,


	/// <summary>
	/// Last stat, value 10.
	/// </summary>
	RefreshAttackTime
}
