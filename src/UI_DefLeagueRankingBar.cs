/*
 * Animates the player's entry into a league ranking list when their rank has risen. Init copies
 * the member list, pulls the player's entry out, shifts the later ranks up by one and builds the
 * scroll panel without that entry. UpdateCo then focuses the spot and waits for the spring
 * callback. It puts the entry back, with RestoreRank undoing the shift, repositions the grid and
 * reveals the slot with an effect. The list elements are shared with the network data, so their
 * ranks must be restored before this object goes away.
 */
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UI_DefLeagueRankingBar : UIBase 
{
	public UIDefLeagueRankingSlot prefabSlot;

	public UIDraggablePanel draggablePanel;

	public List<cDefLeagueMember> memberList = new List<cDefLeagueMember>();

	public GameObject objFxEffect;

	public UIGrid grid;

	public bool isSameRanking = false;

	public bool isCalcRank = false;

	public cDefLeagueMember myMemberInfo;

	public int _insertIndex = 0;

	public UIDefLeagueRankingSlot insertSlot;

	public bool focusFinish = false;

	private void Awake()
	{
		// The template stays hidden, and direct children named "GameObject" are hidden too; only
		// one level of children is checked.
		prefabSlot.gameObject.SetActive(false);
		for (int transformIndex = 0; transformIndex < this.transform.childCount; ++transformIndex)
		{
			Transform childTransform = this.transform.GetChild(transformIndex);
			if( null == childTransform)
			{
				continue;
			}
			if( string.Equals(childTransform.name, "GameObject"))
			{
				childTransform.gameObject.SetActive(false);
			}
		}
	}

	public void Init()
	{
		// Only the list is new. The rank edits below compile only if cDefLeagueMember is a
		// reference type, so they also change the entries held by NetDataManager.
		memberList = new List<cDefLeagueMember>(Singleton<NetDataManager>.Instance.CastleDefense.leagueMemberList);

		// A smaller rank number is better, so a drop from beforeRank to afterRank means the player
		// moved up.
		var isUp = Singleton<NetDataManager>.Instance.CastleDefense.afterRank < Singleton<NetDataManager>.Instance.CastleDefense.beforeRank;

		if( isUp )
		{
			// 랭킹 계산을 할 데이터 추출
			_insertIndex = memberList.FindIndex((info)=>{return info.userIdx == Singleton<PlayDataManager>.Instance.userIdx;});
			myMemberInfo = memberList.FindItem_Index(_insertIndex);

			// 리스트 내에 데이터 삭제
			memberList.RemoveAt(_insertIndex);

			// Example: ranks 1,2,3(me),4,5 with me at index 2 become 1,2,4,5 after removal and
			// 1,2,3,4 after this loop. If another member already has my rank, isSameRanking is
			// set, the loop stops there and RestoreRank will skip its undo.
			isSameRanking = false;
			for( int index = 0; index < memberList.Count; ++index)
			{
				var info = memberList[index];
				// 같은 랭킹인 경우 그대로 진행
				if( info.rank == myMemberInfo.rank)
				{
					isSameRanking = true;
					break;
				}

				if( index < _insertIndex )
				{
					continue;
				}

				if( myMemberInfo.rank < memberList[index].rank )
				{
					memberList[index].rank--;
				}
			}

			isCalcRank = true;
		}

		// The panel calls OnNotify_ChangeIndex to fill each visible item from memberList.
		draggablePanel.Init(memberList.Count, OnNotify_ChangeIndex);

		if( isUp )
		{
			StartCoroutine(UpdateCo());
		}else{
			// When the rank did not rise, _insertIndex keeps its current value, which is 0 unless
			// it was set before.
			draggablePanel.FocusItem(_insertIndex, false);
		}
		
	}


	public void TestCode(int insertIndex)
	{
		_insertIndex = insertIndex;
		StartCoroutine(UpdateCo());
	}

	IEnumerator UpdateCo()
	{
		yield return new WaitForSeconds(1.0f);
		draggablePanel.FocusItem(_insertIndex, false, new SpringPanel.OnFinished(finishEvent));

		// Polls each frame until finishEvent reports that the spring focus has ended.
		while(!focusFinish)
		{
			yield return null;
		}

		CreateSlot(_insertIndex);
		UpdateGrid();

		yield return new WaitForSeconds(0.5f);
		InsertSlot();

		// Reset so that a later run waits for its own focus callback.
		focusFinish = false;
	}

	public void finishEvent()
	{
		focusFinish = true;
	}

	public void CreateSlot(int inserIndex)
	{
		// Undoes the shift before the entry goes back. Example: 1,2,3,4 becomes 1,2,4,5, and
		// inserting rank 3 at index 2 yields 1,2,3,4,5.
		RestoreRank();

		memberList.Insert(inserIndex,myMemberInfo);
		UIListItem listItem = draggablePanel.AddItem(inserIndex);
		// The new item starts hidden; InsertSlot shows it 0.5 seconds after the grid starts
		// moving.
		listItem.Target.SetActive(false);
		insertSlot = listItem.Target.GetComponent<UIDefLeagueRankingSlot>();
	}


	public void UpdateGrid()
	{
		if( null == grid)
		{
			return;
		}
		grid.skipTransList.Clear();
		// The panel's first and last template transforms are left out of repositioning, and the
		// grid is offset by the panel's head position.
		grid.skipTransList.Add(draggablePanel.mFirstTemplate);
		grid.skipTransList.Add(draggablePanel.mLastTemplate);
		grid.offSetPos = new Vector3(draggablePanel.headLocalPosX, 0f);
		grid.animateSmoothly = true;
		grid.Reposition();
	}

	public void InsertSlot()
	{
		if( null == insertSlot)
		{
			return;
		}
		insertSlot.gameObject.SetActive(true);
		if( null != objFxEffect )
		{
			objFxEffect.SetActive(false);
			// The effect is switched off, moved under the new slot at its center, then switched on
			// again.
			objFxEffect.transform.parent = insertSlot.transform;
			objFxEffect.transform.localPosition = Vector3.zero;
			objFxEffect.SetActive(true);
		}
		
		draggablePanel.ResetData();
		draggablePanel.UpdateBounds();
	}

	/// <summary>
	/// 랭킹을 갱신합니다
	/// </summary>
	private void UpdateRanking()
	{
		int ranking = 0;
		long lastScore = long.MinValue;
		for( int index = 0; index < memberList.Count; ++index)
		{
			var info = memberList[index];
			if( null == info)
			{
				continue;
			}
			// 값이 적은 경우
			if( info.score < lastScore )
			{
				ranking++;
			}

			info.rank = ranking;
			lastScore = info.score;
			
		}
	}

	public void RestoreRank()
	{
		if(!( isCalcRank && !isSameRanking ))
		{
			return;
		}

		for( int index = _insertIndex; index < memberList.Count; ++index )
		{
			if( memberList[index].rank < myMemberInfo.rank )
			{
				continue;
			}

			memberList[index].rank++;
		}

		// Cleared so the undo runs only once, whether it comes from CreateSlot or OnDestroy.
		isCalcRank = false;
	}

	public void OnNotify_ChangeIndex(UIListItem item, int index)
	{

			
		UIDefLeagueRankingSlot slot = item.Target.GetComponent<UIDefLeagueRankingSlot>();

		// ScrollView가 아닌 경우 로직 패스
		if( null == slot )
		{
			return;
		}

		// If FindItem_Index yields null, the item is left as it was.
		var info = memberList.FindItem_Index(index);
		if( null == info )
		{
			return;
		}
		slot.SetData(info);
		slot.UpdateRankImage((int)info.rank);
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		// Puts the shared rank values back even if the animation never reached CreateSlot.
		RestoreRank();
	}
}
