/// <summary>
/// Marks the units that take part in battle (UnitBase).
/// </summary>
public interface IUnitBattleSystem
{
}
