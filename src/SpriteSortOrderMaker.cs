using UnityEngine;

[System.Serializable]
public class SpriteSortOrderInfo
{
    public SpriteSortOrder spriteSortOrder;
    public string[] spriteName;
}

/// <summary>
/// Holds per-order lists of sprite names set in the inspector.
/// </summary>
public class SpriteSortOrderMaker : MonoBehaviour
{
    public SpriteSortOrderInfo[] spriteSortOrderInfos;
}
