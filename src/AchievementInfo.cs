using UnityEngine;
using System;
using System.Collections.Generic;
			
public class AchievementInfo
{
    public int id;
    public int curr;
    public int max;
    public int defaultValue;

    public bool complete;
    public bool reciveReward;

    public AchievementData scriptData;
    public cAchievementInfo packetData;
    public IAchieveItemRenderer itemRenderer;

    public AchievementInfo Head;
    public AchievementInfo Prev;
    public AchievementInfo Next;

    /// <summary>
    ///   [Next Chain 방식 : 이전 업적 체인의 업적 모두 완료 시 다음 체인 업적 잠금 해제] 
    ///     업적을 받아서, 아직 보정을 받지 않은 마지막 업적을 반환하다. 수행 중이면, 진행 업적 리턴 / 보상 받지 않은 업적 이면, 보상 받지 않은 업적이 리턴됨.
    /// </summary>
    /// <returns></returns>
    public AchievementInfo FindLastInfo()
    {
        // The walk starts at Head regardless of which chain element it is called on, and returns
        // null when Head is unset.
        AchievementInfo result = this.Head;

        for (; result != null; result = result.Next)
        {
            if (!result.reciveReward)
            {
                break;
            }

            // When every achievement has been rewarded, the last one is returned rather than null.
            if (result.Next == null) // 마지막 업적까지 완료 했으면...
            {
                break;
            }
        }

        return result;
    }


    public void SetData(cAchievementInfo achievementPacketData)
    {
        this.packetData = achievementPacketData;

        this.complete = this.packetData.bDone;
        this.reciveReward = this.packetData.bRewarded;
        // The progress shown adds the server value to a local base. For example, a defaultValue of
        // 5 and a server value of 3 give curr 8.
        this.curr = defaultValue + this.packetData.achievementValue;

        this.UpdateUI();
    }

    /// <summary>
    ///  초기화.
    /// </summary>
    public void Clear()
    {
        this.curr = this.defaultValue;

        this.complete = false;
        this.reciveReward = false;

        this.UpdateUI();
    }

    /// <summary>
    ///  업적 UI 갱신. 
    /// </summary>
    public void UpdateUI()
    {
        if (itemRenderer == null)
        {
            return;
        }

        itemRenderer.UpdateData();
    }

    /// <summary>
    /// 업적이 완료 상태, 보상 수령을 완료 하여 업적을 완료한 상태
    /// </summary>
    public bool IsDone
    {
        get
        {
            return (this.complete && this.reciveReward);
        }
    }
    /// <summary>
    /// 업적은 달성했지만, 아직 보상을 수령하지 않은 상태.
    /// </summary>
    public bool IsReward
    {
        get
        {
            return (this.complete && !this.reciveReward);
        }
    }
    /// <summary>
    /// 업적이 완료되지도 않았고 보상 수령도 안한 상태, 즉 클리어를 위해 진행하고 있는 상태
    /// </summary>
    public bool IsProgressing
    {
        get
        {
            // A rewarded but incomplete state matches none of the three properties.
            return (!this.complete && !this.reciveReward);
        }
    }

    /// <summary>
    ///  보상 수령 가능 확인, 
    /// </summary>
    public Boolean IsCanReciveReward()
    {
        return (this.complete == true && this.reciveReward == false);
    }
}


[Serializable]
public class UnlockAchieveStorage
{
    public Dictionary<int, bool> dictionary = new Dictionary<int, bool>();
}
