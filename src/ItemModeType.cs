/// <summary>
/// Order sets the values, so Scenario is 0 and Shop is 4.
/// </summary>
public enum ItemModeType
{
    Scenario,   // ëìì§
    Conquest,   // ì í´
    Defense,    // ìì±ë°©ì´
    Boss,
	Shop

}
