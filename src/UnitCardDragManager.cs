/*
 * Turns a press on a unit card into either a scroll-view drag or a card drag. OnNotify_Press
 * records the card and the press point and enables the component. Each Update then runs DragCheck,
 * which waits out the hold time and compares the movement from the press point with
 * scrollDistance, dragAngleLimit and dragDistance. It also runs DragUpdate, which on release looks
 * at the object under the UI ray and fires the listener for that move. Both the scroll hand-off
 * and the release end in DragEnd, which clears the cards and state.
 */
using System.Text;
using UnityEngine;

public class UnitCardDragManager : Singleton<UnitCardDragManager> 
{
	public System.Action<UIDragCard> OnDragStartListener;
	public System.Action		 OnDragFinishListener;
	public System.Action<UI_UnitCard> OnEmptyDragCardListener;
	public System.Action<UI_UnitCard> OnUnEquipCardListener;
	public System.Action<UI_UnitCard, UI_UnitCard> OnEquipCardListener;

	public System.Action<UI_UnitCard, UI_UnitCard> OnSwitchCardListener;
	public System.Action<UI_UnitCard, UI_UnitCard> OnSwitchEquipCardListener;
	
	public float scrollDistance = 8.0f;
	public float dragDistance   = 10.0f;
	public float dragAngleLimit = 25.0f;
	
	/// <summary>
	/// tabDuraion is the hold time before any movement is judged; tabElaspe counts up from the
	/// press.
	/// </summary>
	public float tabDuraion = 0.0f;
	public float tabElaspe  = 0.0f;
	
	public UIDragCard dragCard = null;
	public UI_UnitCard pressCard = null;
	public UI_UnitCard releseCard = null;
	
	public Vector3 touchPressPos = Vector3.zero;
	/// <summary>
	/// Press point minus the current touch; DragCheck and IsScrollViewDrag use its length and
	/// direction.
	/// </summary>
	public Vector3 touchDistance = Vector3.zero;
	
	public DragState dragState = DragState.None;
	
	public UILabel debugLabel = null;
	public StringBuilder sb = new StringBuilder();

	public bool IsDragging
	{
		get { return (dragState == DragState.Dragging) ? true : false; }
	}
	
	public void Update()
	{

		DragCheck();
		DragUpdate();
	}

	void DragUpdate()
	{
		if (dragState != DragState.Dragging)
			return;

		if (null == pressCard)
		{
			DragEnd();
			return;	
		}
		
		if (TouchUtil.IsTouchUp)
		{
			// Restores the half alpha that DragStart set.
			pressCard.alpha = 1;
			
			// Releasing over nothing skips ProcessDrag. Releasing over an object without
			// UI_UnitCard leaves releseCard null, which counts as an empty drop.
			if (null != UICamera.mRayHitObject)
			{
				releseCard = UICamera.mRayHitObject.GetComponent<UI_UnitCard>();
				ProcessDrag();
			}
			
			OnDragFinishListener.Dispatch();
			DragEnd();
		}
	}
	
	void ProcessDrag()
	{
		if (null == pressCard && null == releseCard)
			return;
		
		// 같은 카드 end면 skip
		if (pressCard == releseCard)
			return;

		// Empty and fake cards cannot be the source of a drag.
		if (pressCard.IsEmptyCard || pressCard.IsFakeCard)
			return;
		
		if (null == releseCard) 
		{
			OnEmptyDragCardListener.Dispatch(pressCard);	
		}
		else if (pressCard.IsEquipCard)
		{
			// An equipped card dropped on an equipped or empty card switches places; dropped on an
			// unequipped or fake card, it unequips.
			if (releseCard.IsEquipCard || releseCard.IsEmptyCard)
				OnSwitchCardListener.Dispatch(pressCard, releseCard);
			else if (releseCard.IsUnEquipCard || releseCard.IsFakeCard)
			    OnUnEquipCardListener.Dispatch(pressCard);
		}
		else if (pressCard.IsUnEquipCard)
		{
			// An unequipped card dropped on an empty card equips; dropped on an equipped card, it
			// swaps in.
			if (releseCard.IsEmptyCard)
				OnEquipCardListener.Dispatch(pressCard, releseCard);
			else if (releseCard.IsEquipCard)
				OnSwitchEquipCardListener.Dispatch(pressCard, releseCard);
		}
	}
	
	public bool IsScrollViewDrag()
	{
		if (null == pressCard.scrollDelegate || 
		    null == pressCard.scrollDelegate.dragScrollView)
		    return false;
		
		if (touchDistance.magnitude < scrollDistance)
		    return false;
		
		// Acos of the dot product with up gives the angle from vertical, and |angle - 90| is the
		// deviation from horizontal. (10, 0) gives 90 degrees and a deviation of 0; (0, 10) gives
		// 0 degrees and a deviation of 90. Only the deviation is used, so the sign of
		// touchDistance does not matter.
		float angle = Mathf.Acos(Vector2.Dot(Vector2.up, touchDistance.normalized));
		float scrollReg = Mathf.Abs((angle * Mathf.Rad2Deg) - 90);
		
		// With the defaults, a movement of at least 8 within 25 degrees of horizontal goes to the
		// scroll view.
		return (scrollReg <= dragAngleLimit);
	}
	
	public void DragCheck()
	{
		if (dragState != DragState.Begin)
			return;
		
		if (TouchUtil.IsTouchUp)
		{
			DragEnd();
			return;
		}
		
		tabElaspe += Time.deltaTime;
		if (tabDuraion > tabElaspe)
		    return;
		
		if (null == pressCard)	
			return;
		
		touchDistance = (touchPressPos - TouchUtil.TouchPosition);
		// No movement yet, so there is nothing to judge.
		if (touchDistance.IsZero())
			return;
		
		float angle = Mathf.Acos(Vector2.Dot(Vector2.up, touchDistance.normalized));
		float dragreg = Mathf.Abs((angle * Mathf.Rad2Deg) - 90);

		sb.Length = 0;
		sb.Append(string.Format("Reg: {0}\n", dragreg));
		sb.Append(string.Format("dist: {0}\n", touchDistance.magnitude));

		if (null != debugLabel)
		    debugLabel.text = sb.ToString();
		
		// Scroll is checked before drag distance, so on a card with a scroll view, a mostly
		// horizontal move of 8 or more never becomes a card drag.
		if (IsScrollViewDrag())
		{
			UICamera.lastWorldPosition = UIManager.Instance.uiCamera.cachedCamera.ScreenToWorldPoint(touchPressPos);
			pressCard.OnNotify_StartDragScrollView();
			DragEnd();
			return;
		}

		// Example with the defaults: (0, 10) is 90 degrees off horizontal, so it is not a scroll,
		// and its length 10 reaches dragDistance, so the drag starts.
		if (touchDistance.magnitude < dragDistance)
		    return;
		
		DragStart();
	}

	public void DragStart() 
	{
		dragState = DragState.Dragging;
		// A drag card still shown from an earlier drag is hidden before a new one is fetched.
		if (null != dragCard)
			dragCard.PlayHide();

		dragCard = UIManager.Instance.GetOrCreateUI<UIDragCard>("DragCard", 
		                                                        true, 
		                                                        false,
		                                                        UIManager.Instance.topNonStaticUI.transform);
		dragCard.AttachCard(pressCard);
		pressCard.alpha = 0.5f;
		
		OnDragStartListener.Dispatch(dragCard);
	}

	public void DragEnd()
	{
		if (null != dragCard)
			dragCard.PlayHide();
		
		dragState 	= DragState.None;
		dragCard	= null;
		pressCard	= null;
		releseCard	= null;
		// Disabling the component stops Update until OnNotify_Press enables it again.
		enabled 	= false;
	}
	
	public void OnNotify_Press(UI_UnitCard touchCard)
	{
		// card, 스크롤뷰 중복입력 방지.
		if (null != pressCard)
			return;

		enabled = true;
		dragState= DragState.Begin;	
		pressCard = touchCard;
		tabElaspe = 0.0f;
		// The press position is the origin for every later distance.
		touchPressPos = TouchUtil.TouchPosition;
	}
}
