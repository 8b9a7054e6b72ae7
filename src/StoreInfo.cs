/*
 * Holds the purchased product id, null until a caller sets one.
 */
using UnityEngine;

public class StoreInfo
{
    public string purchasedProductId = null;
}
