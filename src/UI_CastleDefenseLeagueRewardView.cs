/*
 * Lists league grades with their rank reward ranges and required combat levels, then highlights
 * the player's league. Start fills the entries by position from the league reward and combat grade
 * tables and locks every entry. InitOpenLeague then unlocks the open grades and records the
 * highest one. HighlightMyLeague moves the highlight to the player's grade.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UI_CastleDefenseLeagueRewardView : UIBase
{
    [System.Serializable]
	public class LeagueGradeInfo
	{
		public UISprite spriteIcon;
		public GameObject objLockImage;
		public UILabel labelReward;
		public UILabel labelLevel;
		public UILabel labelText;

		public Transform transLocation;
		/// <summary>
		/// The bottom edge of the highlight is placed this far below its anchor when this entry is
		/// targeted.
		/// </summary>
		public float height = 230;

		public void Lock()
		{
			objLockImage.SetActive(true);
			labelLevel.gameObject.SetActive(false);
			labelText.gameObject.SetActive(false);
		}

		public void Unlock()
		{
			objLockImage.SetActive(false);
			labelLevel.gameObject.SetActive(true);
			labelText.gameObject.SetActive(true);
		}
	}

	public GameObject objTargetHighlight;
	public TweenPosition tweenTargetHighlight;
	public Transform transHighlightBottom;

	public List<LeagueGradeInfo> gradeInfoList = new List<LeagueGradeInfo>();
	/// <summary>
	/// Starts at -1 and is raised by InitOpenLeague to the highest open grade found in
	/// gradeInfoList.
	/// </summary>
	public int openMaxLeague = -1;

	public override void Awake()
	{
		base.Awake();
	}

	void Start()
	{
		var rewardDataList = Singleton<GameDataManager>.Instance.DefLeagueDataHandler.GetDataList();
		var gradeDataList = Singleton<GameDataManager>.Instance.CombatGradeDataHandler.GetDataList();

		// gradeInfoList needs at least as many entries as there are reward rows. Reward row i and
		// grade row i both describe entry i.
		for (int i = 0; i < rewardDataList.Count; i++)
		{
			var gradeInfo = gradeInfoList[i];
			if (gradeInfo == null)
				continue;

			var reward = rewardDataList.FindItem_Index(i);
			if (reward != null)
			{
				// The range runs from the first-rank reward to the eighth-rank reward, for example
				// 500~100.
				gradeInfo.labelReward.text = string.Format("{0}~{1}", reward.reward_Rank1, reward.reward_Rank8);
			}

			var grade = gradeDataList.FindItem_Index(i);
			if (grade != null)
			{
				gradeInfo.labelLevel.text = Singleton<GameDataManager>.Instance.textDataHandler.GetText(10314, grade.combatLevel);
			}

			// Every entry is locked here, and InitOpenLeague unlocks the open ones afterwards.
			gradeInfo.Lock();
		}

		playTutorial();
		// InitOpenLeague must run before HighlightMyLeague, because the highlight uses
		// openMaxLeague.
		InitOpenLeague();
		HighlightMyLeague();
	}

    void playTutorial()
    {
        if (Singleton<TutorialManager>.Instance.IsTutorialComplete_CastleDefense(TutorialState_CastleDefense.LeagueInfo) == true)
            return;

        Singleton<TutorialManager>.Instance.PlayTutorial("Tutorial_CastleDefenseLeague", false);
    }

    void InitOpenLeague()
    {
        if (Singleton<NetDataManager>.Instance.CastleDefense.openLeagueGradeArray.IsNullOrEmpty())
        {
            // With no open grades the highlight stays hidden and openMaxLeague stays at -1.
            objTargetHighlight.gameObject.SetActive(false);
            return;
        }

        for (int i = 0; i < Singleton<NetDataManager>.Instance.CastleDefense.openLeagueGradeArray.Length; i++)
        {
            var openIndex = Singleton<NetDataManager>.Instance.CastleDefense.openLeagueGradeArray[i];
            // Open grades start at 1, so grade 3 maps to gradeInfoList[2]. Grades with no matching
            // entry are skipped.
            var gradeInfo = gradeInfoList.FindItem_Index(openIndex - 1);
            if (gradeInfo == null)
                continue;

            gradeInfo.Unlock();
			
			this.openMaxLeague = Mathf.Max(this.openMaxLeague, openIndex);
		}
    }

    void HighlightMyLeague()
    {
        var index = Singleton<NetDataManager>.Instance.CastleDefense.leagueGrade;
        // When leagueGrade is 0 or negative, legionGrade is used instead.
        if(index <= 0) index = Singleton<NetDataManager>.Instance.CastleDefense.legionGrade;

        index = ProjectA.Util.ClampMax(index, this.openMaxLeague);
        // A positive result is a grade starting at 1 and is turned into a list index.
        if (index > 0)
        {
            this.SetTargetHighlight(index - 1);
        }
        else
        {
            this.objTargetHighlight.SetActive(false);
        }
    }

    public void SetTargetHighlight(int index)
    {
        var info = gradeInfoList.FindItem_Index(index);
        if (info == null)
            return;

		// The highlight's bottom edge is stretched down by the entry's height, for example 230 by
		// default.
		transHighlightBottom.SetLocalY(-info.height);

		tweenTargetHighlight.from = objTargetHighlight.transform.localPosition;
		// The target is the entry's world position converted into this view's local space, so it
		// matches the highlight's localPosition start.
		tweenTargetHighlight.to = this.transform.InverseTransformPoint(info.transLocation.position);
        // The tween is rewound before playing, so every call animates from the highlight's current
        // spot.
        tweenTargetHighlight.ResetToBeginning();
        tweenTargetHighlight.PlayForward(0f);
    }

    public void OnNotify_Close()
    {
        Singleton<UIManager>.Instance.DestroyUI("CastleDefenseLeagueRewardView");
    }
}
