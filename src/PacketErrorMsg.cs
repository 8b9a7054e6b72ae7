/// <summary>
/// Turns a server result code into on-screen feedback. CheckResultCode passes the code through
/// eleven category checkers in a fixed order. Each checker casts the code to eResultCode and, on a
/// matching case, usually shows a localized string from GameDataManager's message or text table
/// through UIManager, either as a message box or as an instant message, then returns true. The
/// first checker that returns true ends the chain, so a code listed in two checkers is handled only
/// by the earlier one. A non-success code that no checker claims gets a generic message containing
/// the number, so CheckResultCode returns false only for SUCCESS. The class holds no state and
/// reaches every table and UI through the singletons at call time.
/// </summary>
public class PacketErrorMsg
{
	/// <summary>
	/// Text-table id whose string is put into the {0} slot of text 3050 when the Facebook friend
	/// lookup fails.
	/// </summary>
	private const int FacebookTextId = 110;
	private const int LineTextId = 111;

	/// <summary>
	/// Handles token, server and account codes. SUCCESS breaks out to the final return false, and
	/// any code with no case also returns false, which lets CheckResultCode move on to the next
	/// checker.
	/// </summary>
	private static bool CheckBasicResultCode(int resultCode)
	{
		switch((eResultCode)resultCode)
		{
		case eResultCode.SUCCESS:
			break;
		case eResultCode.INVALID_GAME_TOKEN:
			Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(501), false);
			return true;
		case eResultCode.SYSTEM_ERROR:
			Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(502), false);
			return true;
		case eResultCode.TEMPORARILY_UNABLE_TO_HANDLE:
			Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(503), false);
			return true;
		case eResultCode.USER_GAME_DATA_ALREADY_EXISTS:
			Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(505), false);
			return true;
		case eResultCode.USER_NO_USER_WITH_THAT_NAME:
			Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(633), false);
			return true;
		case eResultCode.USER_NOT_FOUND:
			Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(1305), false);
			return true;
		// The player-name validation codes return true without showing anything here. Because they
		// count as handled, the generic fallback in CheckResultCode also stays silent for them.
		case eResultCode.USER_INVALID_LETTER_IN_PLAYER_NAME:
		case eResultCode.USER_NAME_ALREADY_EXIST:
		case eResultCode.USER_INVALID_WORD_IN_PLAYER_NAME:
		case eResultCode.USER_NAME_IS_TOO_SHORT:
		case eResultCode.USER_NAME_IS_TOO_LONG:
			return true;
		// The portrait code is handled the same way: it returns true and shows nothing.
		case eResultCode.USER_NOT_EXISTING_USER_PORTRAIT:
			return true;
		}
		return false;
	}

	/// <summary>
	/// Covers build, CDN, maintenance, authority, content-activation and device-link codes. Each
	/// one returns true after a single message box. SUCCESS and unlisted codes fall through to
	/// false.
	/// </summary>
	private static bool CheckSystemResultCode(int resultCode)
	{
		switch((eResultCode)resultCode)
		{
		case eResultCode.SUCCESS:
			break;
		case eResultCode.SYSTEM_UPDATE_BUILD:
			Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(3037), false);
			return true;
		case eResultCode.SYSTEM_UPDATE_CDN:
			Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(1302), false);
			return true;
		case eResultCode.SYSTEM_MAINTENANCE:
			Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(3038), false);
			return true;
		case eResultCode.SYSTEM_NO_AUTHORITY:
			Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(1304), false);
			return true;
		case eResultCode.SYSTEM_CONTENT_NOT_ACTIVATED:
			Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(1366), false);
			return true;
		case eResultCode.SYSTEM_MAYBE_OLD_VERSION_CLIENT:
			Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(1367), false);
			return true;
		case eResultCode.DEVICE_LINK_TIME_EXPIRED:
			Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(44), false);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Covers store purchase failures and the ITEM_*_MAX limit codes, so these limit codes are
	/// claimed here before any later checker sees them.
	/// </summary>
	private static bool CheckStoreResultCode(int resultCode)
	{
		switch((eResultCode)resultCode)
		{
		case eResultCode.SUCCESS:
			break;
		case eResultCode.STORE_THE_PRODUCT_DOESNT_EXIST:
			Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(547), false);
			return true;
		case eResultCode.STORE_NOT_ENOUGH_GOLD_FOR_THE_PRODUCT:
			Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(548), false);
			return true;
		case eResultCode.STORE_NOT_ENOUGH_RUBY_FOR_THE_PRODUCT:
			Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(549), false);
			return true;
		case eResultCode.STORE_INVALID_ACCESS_TO_THE_PRODUCT:
			Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(550), false);
			return true;
		case eResultCode.STORE_YOU_ALREADY_HAS_SUPPORT_ITEM_SLOT:
			Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(552), false);
			return true;
		case eResultCode.STORE_YOU_CANT_BUY_SCROLL_ONLY_WHEN_NO_SCROLL:
			Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(36), false);
			return true;
		case eResultCode.ITEM_RUBY_MAX:
			Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(1306), false);
			return true;
		// Unlike the boxes above, the scroll limit and boss ticket limit codes use
		// AddInstantMessage. The boss ticket case reads its string from textDataHandler, not
		// messageDataHandler.
		case eResultCode.ITEM_SCROLL_MAX:
			Singleton<UIManager>.Instance.AddInstantMessage(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(1310), 0);
			return true;
		case eResultCode.ITEM_MAX:
			Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(1555), false);
			return true;
		case eResultCode.ITEM_BOSS_TICKET_MAX:
			Singleton<UIManager>.Instance.AddInstantMessage(Singleton<GameDataManager>.Instance.textDataHandler.GetText(481), 0);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Gacha codes each map to one message box. SUCCESS and unlisted codes return false.
	/// </summary>
	private static bool CheckGachaResultCode(int resultCode)
	{
		switch((eResultCode)resultCode)
		{
		case eResultCode.SUCCESS:
			break;
		case eResultCode.GACHA_NOT_ENOUGH_FREE_TICKET:
			Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(1609), false);
			return true;
		case eResultCode.GACHA_TICKET_NOT_FOUND:
			Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(1610), false);
			return true;
		case eResultCode.GACHA_NEED_REFRESH:
			Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(1611), false);
			return true;
		case eResultCode.GACHA_NOT_ENOUGH_RUBY:
			Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(1612), false);
			return true;
		case eResultCode.GACHA_IS_NOT_OPEN:
			Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(1613), false);
			return true;
		case eResultCode.GACHA_TICKET_PURCHASE_LIMIT:
			Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(1616), false);
			return true;
		}
		return false;
	}

	/// <summary>
	/// This is the largest checker and covers stage entry, item, soldier, theme unsealing,
	/// kings-pass and book reward codes. Apart from the lobby case and one silent case, each match
	/// shows a single message box and returns true.
	/// </summary>
	private static bool CheckScenarioResultCode(int resultCode)
	{
		switch((eResultCode)resultCode)
		{
		case eResultCode.SUCCESS:
			break;
		case eResultCode.SCENARIO_NOT_ENOUGH_SCROLL:
			Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(17), false);
			return true;
		case eResultCode.SCENARIO_NOT_UNLOCKED_STAGE:
			Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(506), false);
			return true;
		case eResultCode.SCENARIO_CLOSED_STAGE:
			Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(507), false);
			return true;
		case eResultCode.SCENARIO_SAME_ITEMS_IN_MULTIPLE_SLOTS:
			Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(543), false);
			return true;
		case eResultCode.SCENARIO_THE_ITEM_DOESNT_EXIST:
			Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(544), false);
			return true;
		case eResultCode.SCENARIO_TOO_MANY_ITEMS:
			Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(545), false);
			return true;
		case eResultCode.SCENARIO_CANT_FIND_SCENARIO_MAP:
			Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(508), false);
			return true;
		case eResultCode.SCENARIO_NO_SEALED_THEME:
			Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(1604), false);
			return true;
		// Uses the MessageBox overload that also receives the UIEventHandler object and the method
		// name "LoadLobbyScene", so this box is tied to that handler. Only this case and the
		// castle defense equivalent pass such a target.
		case eResultCode.SCENARIO_HASNT_ENTER_STAGE:
			Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(510), Singleton<UIEventHandler>.Instance.gameObject, "LoadLobbyScene", false);
			return true;
		case eResultCode.SCENARIO_ALREADY_ADDED_SOLDIER:
			Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(511), false);
			return true;
		case eResultCode.SCENARIO_NOT_ENOUGH_RUBY_FOR_MORE_SOLDIER:
			Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(513), false);
			return true;
		case eResultCode.SCENARIO_MORE_SOLDIER_IS_NOT_ALLOWED_IN_STAGE:
			Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(515), false);
			return true;
		case eResultCode.SCENARIO_NOT_ENOUGH_CHALLENGE_COUNT_FOR_MORE_SOLDIER:
			Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(516), false);
			return true;
		case eResultCode.SCENARIO_NOT_ENOUGH_SCENARIO_ITEM:
			Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(538), false);
			return true;
		case eResultCode.SCENARIO_NOT_ENOUGH_GOLD_FOR_SCENARIO_ITEM:
			Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(558), false);
			return true;
		case eResultCode.SCENARIO_THE_ITEM_CANT_BE_USED_FOR_THE_STAGE:
			Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(1312), false);
			return true;
		case eResultCode.SCENARIO_NOT_ENOUGH_RUBY_FOR_UNSEALING_THEME:
			Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(406), false);
			return true;
		case eResultCode.SCENARIO_CANT_UNSEAL_THEME_YET:
			Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(401), false);
			return true;
		case eResultCode.SCENARIO_CANT_USE_KINGS_PASS_YET:
			Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(402), false);
			return true;
		case eResultCode.SCENARIO_CANT_USE_KINGS_PASS_ON_THAT_STAGE:
			Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(403), false);
			return true;
		case eResultCode.SCENARIO_CANT_USE_ITEM_YET:
			Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(1553), false);
			return true;
		case eResultCode.SCENARIO_KINGS_PASS_IS_ALREADY_USED:
			Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(1605), false);
			return true;
		// This code returns true without a message, which also suppresses the generic fallback.
		case eResultCode.SCENARIO_ONLY_ONE_ITEM_FROM_RANDOM_BOX_ALLOWED:
			return true;
		case eResultCode.SCENARIO_NOT_ENOUGH_RUBY_FOR_SCENARIO_ITEM:
			Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(1633), false);
			return true;
		// The three book reward cases read from textDataHandler. The first and last both show text
		// 361, so the user sees the same wording for either code.
		case eResultCode.SCENARIO_NOT_EXISTING_BOOK_REWARD_REQUESTED:
			Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.textDataHandler.GetText(361), false);
			return true;
		case eResultCode.SCENARIO_ALREADY_GAINED_BOOK_REWARD:
			Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.textDataHandler.GetText(363), false);
			return true;
		case eResultCode.SCENARIO_NOT_ENOUGH_CLEARING_RESULT_FOR_REWARD:
			Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.textDataHandler.GetText(361), false);
			return true;
		}
		return false;
	}

	/// <summary>
	/// This checker has no SUCCESS case. SUCCESS and every unlisted code reach the return false
	/// after the switch. Friendship duplicates and self-requests use AddInstantMessage, and the
	/// other cases use a message box.
	/// </summary>
	private static bool CheckSocialResultCode(int resultCode)
	{
		switch((eResultCode)resultCode)
		{
		case eResultCode.FRIEND_THE_FACEBOOK_FRIEND_DOESNT_EXIST:
			// Builds the text from template 3050 with text FacebookTextId (110) put into {0}. If
			// 3050 were "{0} friend not found", the box would show the string stored at text id
			// 110 in that slot.
			Singleton<UIManager>.Instance.MessageBox(string.Format(Singleton<GameDataManager>.Instance.textDataHandler.GetText(3050), Singleton<GameDataManager>.Instance.textDataHandler.GetText(FacebookTextId)), false);
			return true;
		case eResultCode.FRIEND_THE_GAME_FRIEND_DOESNT_EXIST:
			Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(622), false);
			return true;
		case eResultCode.FRIEND_YOU_CANT_BE_YOUR_FRIEND:
			Singleton<UIManager>.Instance.AddInstantMessage(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(623), 0);
			return true;
		case eResultCode.FRIEND_YOU_ALREADY_HAVE_REQUESTED_FRIENDSHIP:
			Singleton<UIManager>.Instance.AddInstantMessage(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(624), 0);
			return true;
		case eResultCode.FACEBOOK_YOU_ARENT_LOGGED_IN_FACEBOOK:
			Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(625), false);
			return true;
		case eResultCode.FRIEND_YOU_CANT_ADD_FRIEND_ANY_MORE:
			Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(626), false);
			return true;
		case eResultCode.FRIEND_THE_USER_IS_YOUR_FRIEND_ALREADY:
			Singleton<UIManager>.Instance.AddInstantMessage(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(627), 0);
			return true;
		case eResultCode.FRIEND_THE_USER_HAS_ALREADY_REQUESTED_FRIENDSHIP:
			Singleton<UIManager>.Instance.AddInstantMessage(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(628), 0);
			return true;
		case eResultCode.FRIEND_THE_USER_HAS_NOT_REQUESTED_FRIENDSHIP:
			Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(629), false);
			return true;
		case eResultCode.FRIEND_YOU_CANT_SEND_GIFT_TO_THE_FRIEND_YET:
			Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(630), false);
			return true;
		case eResultCode.FRIEND_YOU_CANT_REQUEST_SCROLL_TO_THE_FRIEND_YET:
			Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(631), false);
			return true;
		case eResultCode.FRIEND_THE_USER_CANT_ACCEPT_FRIENDSHIP_REQUEST:
			Singleton<UIManager>.Instance.AddInstantMessage(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(632), 0);
			return true;
		case eResultCode.FRIEND_CANT_REQUEST_UNSEALING_THEME_TO_THE_FRIEND_YET:
			Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(404), false);
			return true;
		case eResultCode.FRIEND_YOU_HAVE_NO_SEALED_THEME:
			Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(405), false);
			return true;
		case eResultCode.FRIEND_YOU_CANT_SEARCH_YOURSELF:
			Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(635), false);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Achievement codes each show one message box. There is no SUCCESS case, so SUCCESS falls
	/// through to false.
	/// </summary>
	private static bool CheckAchievementResultCode(int resultCode)
	{
		switch((eResultCode)resultCode)
		{
		case eResultCode.ACHIEVEMENT_NOT_EXIST:
			Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(1550), false);
			return true;
		case eResultCode.ACHIEVEMENT_NOT_DONE:
			Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(1551), false);
			return true;
		case eResultCode.ACHIEVEMENT_ALREADY_REWARDED:
			Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(1552), false);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Castle defense codes, which include the sword limit code shown as an instant message. The
	/// not-entered-stage case passes "LoadLobbyScene" the same way the scenario checker does.
	/// </summary>
	private static bool CheckCastleDefense(int resultCode)
	{
		switch((eResultCode)resultCode)
		{
		case eResultCode.CASTLE_DEFENSE_NEED_NOT_CALCULATE:
			Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(1000), false);
			return true;
		case eResultCode.CASTLE_DEFENSE_NOT_ENOUGH_SWORD:
			Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(1001), false);
			return true;
		case eResultCode.CASTLE_DEFENSE_HASNT_ENTER_STAGE:
			Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(1002), Singleton<UIEventHandler>.Instance.gameObject, "LoadLobbyScene", false);
			return true;
		case eResultCode.CASTLE_DEFENSE_NEED_CALCULATE:
			Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(1003), false);
			return true;
		case eResultCode.CASTLE_DEFENSE_UNIT_SLOT_INVALID:
			Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(1004), false);
			return true;
		case eResultCode.CASTLE_DEFENSE_ITEM_NOT_FOUND:
			Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(1005), false);
			return true;
		case eResultCode.CASTLE_DEFENSE_UNIT_NOT_EXIST:
			Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(1006), false);
			return true;
		case eResultCode.ITEM_CASTLE_DEFENSE_SWORD_MAX:
			Singleton<UIManager>.Instance.AddInstantMessage(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(1007), 0);
			return true;
		case eResultCode.CASTLE_DEFENSE_IS_NOT_OPEN:
			Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(113), false);
			return true;
		case eResultCode.CASTLE_DEFENSE_LEVEL_MAX_FULL:
			Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(121), false);
			return true;
		case eResultCode.CASTLE_DEFENSE_NOT_ENOUGH_RUBY:
			Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(142), false);
			return true;
		case eResultCode.CASTLE_DEFENSE_NOT_ENOUGH_STONE:
			Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(124), false);
			return true;
		case eResultCode.CASTLE_DEFENSE_IS_CALCULATING:
			Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(31332), false);
			return true;
		case eResultCode.CASTLE_DEFENSE_RESULT_IS_TOO_LATE:
			Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(152), false);
			return true;
		}
		return false;
	}

	/// <summary>
	/// No access modifier is given, so this is private like the other category checkers.
	/// CheckResultCode runs it after the scenario checker and before the social checker, which is
	/// why the daily game-friend gift limit code is handled here as an instant message.
	/// </summary>
	static bool CheckMailResultCode(int resultCode)
	{
		switch((eResultCode)resultCode)
		{
		case eResultCode.SUCCESS:
			break;
		case eResultCode.MAIL_THE_MAIL_DOESNT_EXIST:
			Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(1556), false);
			return true;
		case eResultCode.FRIEND_YOU_GAINED_ENOUGH_GIFT_FROM_GAME_FRIEND_TODAY:
			Singleton<UIManager>.Instance.AddInstantMessage(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(1559), 0);
			return true;
		}
		return false;
	}

	/// <summary>
	/// This method is public, so callers can check gamble codes alone. When called directly, an
	/// unlisted non-success code returns false with nothing shown, because the generic fallback
	/// exists only in CheckResultCode.
	/// </summary>
	public static bool CheckGambleResultCode(int resultCode)
	{
		switch((eResultCode)resultCode)
		{
		// Message ids 1000 and 1003 are also used by the castle defense calculate cases, so both
		// modes show the same wording for these cases.
		case eResultCode.GAMBLE_NEED_NOT_CALCULATE:
			Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(1000), false);
			return true;
		case eResultCode.GAMBLE_NEED_CALCULATE:
			Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(1003), false);
			return true;
		case eResultCode.GAMBLE_HASNT_ENTER_STAGE:
			Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(1621), false);
			return true;
		case eResultCode.GAMBLE_IS_NOT_OPEN:
			Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(1622), false);
			return true;
		case eResultCode.GAMBLE_NOT_ENOUGH_RUBY:
			Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(1623), false);
			return true;
		// This case is the only one in this switch that reads from textDataHandler.
		case eResultCode.GAMBLE_IS_CALCULATING:
			Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.textDataHandler.GetText(31332), false);
			return true;
		case eResultCode.GAMBLE_RESULT_IS_TOO_LATE:
			Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(152), false);
			return true;
		}
		return false;
	}

	/// <summary>
	/// This method is public, like CheckGambleResultCode. Every boss case reads from
	/// textDataHandler rather than messageDataHandler. Unlisted codes return false, and no generic
	/// fallback applies on a direct call.
	/// </summary>
	public static bool CheckBossResultCode(int resultCode)
	{
		switch((eResultCode)resultCode)
		{
		case eResultCode.BOSS_LOADING_SCHEDULE_INFO:
			Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.textDataHandler.GetText(467), false);
			return true;
		case eResultCode.BOSS_INVALID_BOSS:
			Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.textDataHandler.GetText(468), false);
			return true;
		case eResultCode.BOSS_NOT_ENOUGH_TICKET:
			Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.textDataHandler.GetText(469), false);
			return true;
		case eResultCode.BOSS_NEED_TO_GET_REWARD_FIRST:
			Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.textDataHandler.GetText(470), false);
			return true;
		case eResultCode.BOSS_CANT_FINISH_BATTLE_BECAUSE_LEAGUE_ENDED:
			Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.textDataHandler.GetText(471), false);
			return true;
		case eResultCode.BOSS_NO_LEAGUE_REWARD_TO_GET:
			Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.textDataHandler.GetText(472), false);
			return true;
		case eResultCode.BOSS_CANT_START_BATTLE_DUE_TO_CALCULATION_TIME:
			Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.textDataHandler.GetText(31332), false);
			return true;
		case eResultCode.BOSS_TWO_OR_MORE_HEROES_IN_THE_SAME_SLOT:
			Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.textDataHandler.GetText(474), false);
			return true;
		case eResultCode.BOSS_NON_EXISTING_HERO_DEPLOYED:
			Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.textDataHandler.GetText(475), false);
			return true;
		case eResultCode.BOSS_YOU_ALREADY_HAVE_BOSS_TICKET:
			Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.textDataHandler.GetText(476), false);
			return true;
		case eResultCode.BOSS_MODE_IS_NOT_OPEN:
			Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.textDataHandler.GetText(477), false);
			return true;
		}
		return false;
	}

	/// <summary>
	/// This is the entry point for a response's result code, and it returns true when the code was
	/// reported or deliberately silenced. Example trace: STORE_NOT_ENOUGH_RUBY_FOR_THE_PRODUCT
	/// makes the basic and system checkers return false, then the store checker shows message 549
	/// and returns true, so the remaining checkers never run.
	/// </summary>
	public static bool CheckResultCode(int resultCode)
	{
		// The order of these calls decides which checker claims a code. Moving a call changes the
		// result only if the same code is listed in two checkers.
		if(CheckBasicResultCode(resultCode) == true)
		{
			return true;
		}

		if(CheckSystemResultCode(resultCode) == true)
		{
			return true;
		}

		if(CheckStoreResultCode(resultCode) == true)
		{
			return true;
		}		

		if(CheckGachaResultCode(resultCode) == true)
		{
			return true;
		}

		if(CheckScenarioResultCode(resultCode) == true)
		{
			return true;
		}

		if(CheckMailResultCode(resultCode) == true)
		{
			return true;
		}

		if(CheckSocialResultCode(resultCode) == true)
		{
			return true;
		}

		if(CheckAchievementResultCode(resultCode) == true)
		{
			return true;
		}

		if (CheckCastleDefense(resultCode) == true)
		{
			return true;
		}

		if (CheckGambleResultCode(resultCode) == true)
		{
			return true;
		}

		if (CheckBossResultCode(resultCode) == true)
		{
			return true;
		}

		// This is the catch-all for codes no checker listed. Message 514 is formatted with the raw
		// number, so an unlisted code 9999 appears as that number in the template's {0} slot.
		if(resultCode != (int)eResultCode.SUCCESS)
		{
			Singleton<UIManager>.Instance.MessageBox(string.Format(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(514), resultCode), false);
			return true;
		}		

		// This line is reached only when the code equals SUCCESS after every checker passed on it,
		// so false means no error and no feedback was shown.
		return false;
	}
}
