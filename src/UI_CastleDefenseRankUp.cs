/*
 * Animates a rank-up banner. Each queued league member is shown in turn, with the rank label and
 * that member's portrait in the friend texture, while the player's own portrait is loaded once at
 * Start. Update does nothing until Append_MemberInfo queues a member. After that it dequeues one
 * entry each time more than nextRankUpTime has passed, and it destroys the UI once more than
 * lifeTime passes after the last entry shown.
 */
using System.Collections.Generic;
using UnityEngine;

public class UI_CastleDefenseRankUp : UIBase
{
    public float nextRankUpTime = 0.2f;
    public float lifeTime = 2f;

    public Queue<cDefLeagueMember> memberInfoQueue = new Queue<cDefLeagueMember>();

    public UILabel labelRank;
    public UITexture texturePortrait;
    public UITexture texturePortraitFriend;

    /// <summary>
    /// Starting at MaxValue lets the first Update after an append show that member at once.
    /// </summary>
    private float _elapseTime = float.MaxValue;
    private bool _play;

    private void Start()
    {
        if (null != Singleton<UIManager>.Instance.GetUI("CastleDefenseBestScore"))
        {
            // When the best score UI is open, the banner moves up by 240 units scaled by the UI
            // root's y scale.
            transform.Translate(0f,240f * Singleton<UIManager>.Instance.transform.localScale.y, 0f);
        }

        LoadPortrait(Singleton<NetDataManager>.Instance.CastleDefense.myLeagueInfo.userPortraitGuid, texturePortrait);
    }

    private void Update()
    {
        if (_play == false)
        {
            return;
        }

        _elapseTime += Time.deltaTime;

        if (_elapseTime > nextRankUpTime && memberInfoQueue.Count > 0)
        {
            UpdateRankUp();
            _elapseTime = 0f;
        }

        if (_elapseTime > lifeTime)
        {
            DestroySelf();
        }
    }

    private void UpdateRankUp()
    {
        cDefLeagueMember term = memberInfoQueue.Dequeue();

        // 내 순위 업데이트
        labelRank.text = Singleton<GameDataManager>.Instance.textDataHandler.GetText(10044, term.rank);

        LoadPortrait(term.userPortraitGuid, texturePortraitFriend);
    }

    private void LoadPortrait(int userPortraitGuid, UITexture texture)
    {
        UserPortraitData portraitData = Singleton<GameDataManager>.Instance.UserPortraitDataHandler.GetData(userPortraitGuid);
        if (portraitData != null)
        {
            texture.mainTexture = CastleDefenseUtil.LoadHeroPortrait(portraitData.fileName);
        }
        else
        {
            texture.mainTexture = null;
        }
    }

    public void Append_MemberInfo(cDefLeagueMember memberInfo)
    {
        _play = true;
        memberInfoQueue.Enqueue(memberInfo);
    }

    private void DestroySelf()
    {
        enabled = false;
        Singleton<UIManager>.Instance.DestroyUI("CastleDefenseRankUp");
    }
}
