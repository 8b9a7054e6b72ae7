/*
 * Applies the contents of a mail item the player has opened. After the generic result check, it
 * overwrites currency, ticket, timer and legion values with the server's final figures and pushes
 * them to the managers that own them. It then removes the mail from its tab, merges gained items
 * into the scenario inventory and records gained units. Finally it refreshes the mailbox and
 * global menu if they are open.
 */
using UnityEngine;
using System.Collections.Generic;
using JsonFx.Json;

public class cGC_MAIL_READ_RES_HANDLER : RecvPacketHandler
{
    public cGC_MAIL_READ_RES_HANDLER() { }

    public override ePacketOpcode GetOpcode() { return ePacketOpcode.GC_MAIL_READ_RES; }

    public override void RecvPacket(string packetData)
    {
        cGC_MAIL_READ_RES res = JsonReader.Deserialize<cGC_MAIL_READ_RES>(packetData);
        if (PacketErrorMsg.CheckResultCode(res.resultCode))
        {
            return;
        }

        Singleton<PlayDataManager>.Instance.UserData.ruby = res.finalRuby;
        Singleton<PlayDataManager>.Instance.UserData.defSword = res.finalDefSword;
        Singleton<NetDataManager>.Instance.Boss.bossTicket = res.finalBossTicket;
        Singleton<PlayDataManager>.Instance.UserData.remainingTimeForNextScrollInSecs = res.remainingTimeForNextScrollInSecs;
        Singleton<PlayDataManager>.Instance.UserData.waitingTimeForGainingGameFriendGiftInSecs = res.waitingTimeForGainingGameFriendGiftInSecs;
        Singleton<PlayDataManager>.Instance.UserData.remainingTimeForNextDefSwordInSecs = res.remainingTimeForNextDefSwordInSecs;
        Singleton<NetDataManager>.Instance.CastleDefense.legionGrade = res.legionGrade;
        Singleton<NetDataManager>.Instance.CastleDefense.SetLegionLevel(res.legionLevel, res.legionExp);
        Singleton<PlayDataManager>.Instance.SetRemainWaitingTimeForGainingGameFriendGift(res.waitingTimeForGainingGameFriendGiftInSecs);
        Singleton<ScrollManager>.Instance.ResetConstractPoint(res.finalScroll, res.remainingTimeForNextScrollInSecs);
        Singleton<CastleDefenseManager>.Instance.SetSwordData(res.remainingTimeForNextDefSwordInSecs, res.finalDefSword);
        Singleton<BossManager>.Instance.SetBossTicket(res.finalBossTicket);

        // The mail is looked up before RemoveMail so that the receive popup below still has its
        // details.
        UI_MailBox.TabMailBoxType boxType = UI_MailBox.GetTabMailBoxType((eMailType)res.mailType);
        MailInfo mail = Singleton<NetDataManager>.Instance.GetMail(boxType, res.mailIdx);
        Singleton<NetDataManager>.Instance.RemoveMail(boxType, res.mailIdx);

        // The merge works on a new list, and SetScenarioItemList later replaces the inventory with
        // it in one step.
        List<cItemInfo> scenarioInfoList = new List<cItemInfo>(Singleton<PlayDataManager>.Instance.UserData.scenarioInventoryInfo.scenarioItemInfoList);
        // Merges by itemGuid. A gained item whose guid is already held adds its count to the first
        // match, so holding 3 and gaining 2 gives 5. A guid not yet held is appended as a new
        // entry.
        for(int i=0; i<res.gainedItemList.Length; ++i)
        {
            bool bExist = false;
            for (int j = 0; j < scenarioInfoList.Count; ++j)
            {
                if(scenarioInfoList[j].itemGuid == res.gainedItemList[i].itemGuid)
                {
                    scenarioInfoList[j].itemCount += res.gainedItemList[i].itemCount;
                    bExist = true;
                    break;
                }
            }

            if (false == bExist)
            {
                scenarioInfoList.Add(res.gainedItemList[i]);
            }
        }
        // Each gained unit updates the castle defense unit info before the whole list is passed to
        // AppendUnit.
        for (int i = 0; i < res.gainedUnitList.Length; ++i)
        {
            Singleton<NetDataManager>.Instance.CastleDefense.UpdateUnitInfo(res.gainedUnitList[i]);
        }
        cGC_GACHA_PURCHASE_RES_HANDLER.AppendUnit(res.gainedUnitList);
        Singleton<PlayDataManager>.Instance.UserData.SetScenarioItemList(scenarioInfoList.ToArray());

        UI_MailBox mailBox = Singleton<UIManager>.Instance.GetUI<UI_MailBox>("MailBox");
        if (mailBox != null)
        {
            mailBox.AddMailReceivePopup(mail);
            mailBox.OnRefreshMailBox();
        }

        // Invalidate runs only after every user-data field above has been written.
        Singleton<PlayDataManager>.Instance.UserData.Invalidate();

        UI_GlobalMenu globalMenu = Singleton<UIManager>.Instance.GetUI<UI_GlobalMenu>("GlobalMenu");
        if(null != globalMenu)
        {
            globalMenu.OnChangeMailCountListener();
        }
    }
}
