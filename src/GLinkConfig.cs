/*
 * Internal static class, visible only within its own assembly, holding login and community
 * identifiers as const fields; const values are copied into each caller at compile time, so
 * changing one needs every caller rebuilt.
 */
using UnityEngine;

internal static class GLinkConfig
{
	// naver ë¡ê·¸ì¸
	public const string NaverLoginClientId = "YOUR_NAVER_LOGIN_CLIENT_ID";
	public const string NaverLoginClientSecret = "YOUR_NAVER_LOGIN_CLIENT_SECRET";

	// ì¤í¬ë¦°ìº¡ì³ìì ì¬ì©
	public const int CafeId = 0;
	public const string NeoIdConsumerKey = "YOUR_NEOID_CONSUMER_KEY";
	public const int CommunityId = 0;

	public const string Language = "";
}
