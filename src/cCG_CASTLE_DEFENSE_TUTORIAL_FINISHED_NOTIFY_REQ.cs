/// <summary>
/// Declares no members, so all its contents come from cClientReqBasePacketBody.
/// </summary>
public class cCG_CASTLE_DEFENSE_TUTORIAL_FINISHED_NOTIFY_REQ : cClientReqBasePacketBody
{

}
