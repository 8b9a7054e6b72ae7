/*
 * Declares boss-mode packet bodies: cCG_ requests derive from cClientReqBasePacketBody and cGC_
 * responses from cClientResBasePacketBody, so each carries its base's sequence number. Requests
 * give a boss mode type or clear time; responses return resultCode with updated tickets, ruby,
 * inventory and ranking values.
 */
using UnityEngine;

public class cCG_BOSS_BEGIN_ATTACK_REQ : cClientReqBasePacketBody
{
	public int bossModeType;
}
public class cGC_BOSS_BEGIN_ATTACK_RES : cClientResBasePacketBody
{
	public int resultCode;
	public int finalBossTicket;
}
public class cCG_BOSS_FINISH_ATTACK_REQ : cClientReqBasePacketBody
{
	public int clearTimeInMillisecs;
}
public class cGC_BOSS_FINISH_ATTACK_RES : cClientResBasePacketBody
{
	public int resultCode;
	public int clearTimeInMillisecs;
	public long gainedRuby;
	public long finalRuby;
	public int gainedItemGuid;
	public int gainedItemCount;
	public cScenarioInventoryInfo finalInventoryInfo;
	public long oldRanking;
	public long newRanking;
	public long totalRankingUserCount;
}
public class cCG_BOSS_GET_RANKING_REWARD_REQ : cClientReqBasePacketBody
{
	public int bossModeType;
}
public class cGC_BOSS_GET_RANKING_REWARD_RES : cClientResBasePacketBody
{
	public int resultCode;
	public int bossModeType;
	public long gainedRuby;
	public bool isRewardSentToMailbox;
	public long finalRuby;
}
public class cCG_BOSS_GET_RANKING_LIST_REQ : cClientReqBasePacketBody
{
	public int bossModeType;
}
