/*
 * Looks up AddSoldier records by order, clamping any order above the loaded count to the last one.
 */
using UnityEngine;


/// <summary>
///  AddSoldier 데이터에 대한 핸들러 입니다.
/// </summary>
public class AddSoldierDataHandler : GenericDataHandler<AddSoldierData>
{
    ////Constructor//////////////////////////////////////////////////////////
    public AddSoldierDataHandler(EDataType dataType, string filePath)
        : base(dataType, filePath, false)
    {
    }

    public AddSoldierData GetAddSoldierData(int order)
    {
        // Orders past the record count clamp down, so with 5 records a request for 9 reads order
        // 5.
        if(order > GetCount())
        {
            order = GetCount();
        }
        return GetData(order);
    }

}
