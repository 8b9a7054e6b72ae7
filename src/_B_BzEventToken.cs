/*
 * Two static lookup tables turn game ids into analytics event names, one for Facebook log events
 * and one for Adjust event tokens. Each lookup is a switch that returns a constant. Any id it does
 * not list gives an empty string, or null for the parameter dictionary, so callers such as the
 * purchase callback check IsNullOrEmpty before logging.
 */
using System.Collections.Generic;

class BzFacebookLogEvent
{
    public const string nicknameCreation = "nickname_creation";

    public const string stage5Clear = "clear_chap5";
    public const string stage25Clear = "clear_chap25";

    /// <summary>
    /// Only order ids 5 and 25 map to a name; for example, 5 gives stage5Clear and 7 gives an empty
    /// string.
    /// </summary>
    public static string GetStageClearTokenByOrderID(int orderID)
    {
        switch (orderID)
        {
            case 5: return stage5Clear;
            case 25: return stage25Clear;
            default: return string.Empty;
        }
    }

    /// <summary>
    /// Builds a one-entry dictionary keyed by the same event name, with an empty-string value. For
    /// any other id the switch leaves ret null, so callers get null rather than an empty
    /// dictionary.
    /// </summary>
    public static Dictionary<string, object> GetStageClearParamByOrderID(int orderID)
    {
        Dictionary<string, object> ret = null;

        switch (orderID)
        {
            case 5:
                ret = new Dictionary<string, object>();
                ret.Add(stage5Clear, string.Empty);
                break;
            case 25:
                ret = new Dictionary<string, object>();
                ret.Add(stage25Clear, string.Empty);
                break;
        }

        return ret;
    }
}

class BzAdjustEventToken
{
    public const string createNickName      = "iuqez9";
    
    public const string stage1Clear         = "4250z4";
    public const string stage2Clear         = "k6wl49";
    public const string stage3Clear         = "bug4vf";
    public const string stage4Clear         = "46sfdk";
    public const string stage5Clear         = "6wgano";
    public const string stage17Clear        = "zao0va";
    public const string stage22Clear        = "l65215";
    public const string stage24Clear        = "axbrxx";
    public const string stage25Clear        = "70v4v9";

    public const string castleDefenceClear  = "dqmgf5";
    public const string scoreChallengeClear = "vkb16u";

    public const string rageItemUse         = "5rnpz2";
    public const string bombItemUse         = "k9mtp0";
    public const string lightingItemUse     = "f8vew4";

    public const string augmentationForces  = "d1axe8";

    public const string rubyBuy             = "mzszzc";

    public const string normalItemGacha     = "accs8d";
    public const string PremiumItemGacha    = "1d1ee2";

    public const string dailyTaskAllClear   = "k9skeh";

    /// <summary>
    /// Stage order ids that are not listed, such as 6 or 23, give an empty string.
    /// </summary>
    public static string GetStageClearTokenByOrderId(int orderId)
    {
        switch (orderId)
	    {
            case 1: return stage1Clear;
            case 2: return stage2Clear;
            case 3: return stage3Clear;
            case 4: return stage4Clear;
            case 5: return stage5Clear;
            case 17: return stage17Clear;
            case 22: return stage22Clear;
            case 24: return stage24Clear;
            case 25: return stage25Clear;
            default: return string.Empty;
	    }
    }

    /// <summary>
    /// Store ids 1 through 6 all fall through to the single rubyBuy token; for example, 4 returns
    /// rubyBuy and 7 returns an empty string.
    /// </summary>
    public static string GetStoreTokenByStoreId(int storeId)
    {
        switch (storeId)
        {
            case 1:
            case 2:
            case 3:
            case 4:
            case 5:
            case 6: 
                return rubyBuy;
            default: 
                return string.Empty;
        }
    }

    /// <summary>
    /// Item ids 101, 111 and 121 map to the rage, bomb and lighting tokens; any other id gives an
    /// empty string.
    /// </summary>
    public static string GetItemUseTokenByItemId(int itemId)
    {
        switch (itemId)
        {
            case 101: return rageItemUse;
            case 111: return bombItemUse;
            case 121: return lightingItemUse;
            default: return string.Empty;
        }
    }
}
