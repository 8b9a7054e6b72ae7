/// <summary>
/// Abstract UIBase that adds a public slotNum field for derived slot views.
/// </summary>
public abstract class UI_Slot : UIBase
{
    public int slotNum;
}
