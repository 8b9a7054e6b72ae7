/// <summary>
/// Plain holder for a random box type, its type id and a rate.
/// </summary>
public class RandomBoxInfo
{
    public RandomBoxType randomBoxType;
    public int randomBoxTypeId;
    public int randomBoxRate;
}
