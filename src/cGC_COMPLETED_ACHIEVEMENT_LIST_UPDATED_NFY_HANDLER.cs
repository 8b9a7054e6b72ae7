/*
 * Handles achievement-completed notifications. A notice is held in a static queue while the gacha
 * shop UI is open and locked, and processed at once otherwise. Processing updates achievements,
 * raises the completion notice and fires the daily-task-clear event when all daily tasks are done.
 * ProcessWaitPackets must be called from elsewhere to drain the queue.
 */
using System;
using System.Collections.Generic;
using JsonFx.Json;
using UnityEngine;

public class cGC_COMPLETED_ACHIEVEMENT_LIST_UPDATED_NFY_HANDLER : RecvPacketHandler
{
	public cGC_COMPLETED_ACHIEVEMENT_LIST_UPDATED_NFY_HANDLER()
	{
	}

    /// <summary>
    /// Static, so queued packets persist across handler instances until ProcessWaitPackets empties
    /// the queue.
    /// </summary>
    public static Queue<cGC_ACHIEVEMENT_LIST_UPDATED_NFY> waitPacketQueue = new Queue<cGC_ACHIEVEMENT_LIST_UPDATED_NFY>();

    public override ePacketOpcode GetOpcode()
	{
		return ePacketOpcode.GC_ACHIEVEMENT_LIST_UPDATED_NFY;
	}

    public override void RecvPacket(string packetData)
    {
        var packet = JsonReader.Deserialize<cGC_ACHIEVEMENT_LIST_UPDATED_NFY>(packetData);

        // 뽑기 씬에서는 바로 프로세싱하지 않고 큐에 넣어놓았다가 씬이 꺼질때 몰아서 프로세싱 한다.

        var ui = Singleton<UIManager>.Instance.GetUI<UI_ShopGacha>();
        
        // Both conditions are required; an open but unlocked gacha UI processes the packet
        // immediately.
        if (null != ui && ui.lockGacha == true)
        {
            waitPacketQueue.Enqueue(packet);
        }
        else
        {
            ProcessPacket(packet);
        }
    }

    public static void ProcessPacket(cGC_ACHIEVEMENT_LIST_UPDATED_NFY packet)
    {
        Singleton<AchievementManager>.Instance.UpdateAchievements(packet.AchievementInfoList);        

        Singleton<AchievementManager>.Instance.CompletedAchievementNotify(packet.AchievementInfoList);

        // This check runs for every processed notice, so the event can fire again on later notices
        // while all tasks stay done.
        if (Singleton<AchievementManager>.Instance.IsDailyTask_AllDone() == true)
        {
            Benzene.Instance.AdjustEvent(BzAdjustEventToken.dailyTaskAllClear);
        }
    }

    public static void ProcessWaitPackets()
    {
        if (0 >= waitPacketQueue.Count)
            return;

        // Packets are drained in arrival order (FIFO) until the queue is empty.
        while (waitPacketQueue.Count > 0)
        {
            var packet = waitPacketQueue.Dequeue();

            ProcessPacket(packet);
        }
    }
}
