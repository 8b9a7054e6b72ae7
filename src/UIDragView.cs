/*
 * Runs a looping carousel of UIDragItem copies instantiated from a prefab, laid out along x or,
 * when vertical is set, along y, with the item nearest the local origin counted as the center.
 * Every movement goes through Drag, which shifts each item's cached localPos, picks the new
 * center, re-lays the ring from it so items leaving one end reappear at the other, and then copies
 * positions to transforms. OnUpdate drives three sources of motion: a constant forced scroll,
 * touch flicks whose power decays, and a smooth run toward a chosen center, followed by a spring
 * back that snaps the nearest item to the origin. DragEventListener hears every move and
 * StopEventListener hears stops.
 */
using UnityEngine;
using System.Collections.Generic;


public class UIDragView : MonoBehaviour
{
	public UIDragItem 	prefabDragItem;
	/// <summary>
	/// Items in the order they were added; every index used for the center, hiding and speed math
	/// refers to this list.
	/// </summary>
	protected List<UIDragItem> _itemList = new List<UIDragItem>();
	protected List<UIDragItem> _sequenceList = new List<UIDragItem>();
	public float 		itemWidth;
	public float 		itemHeight;
	/// <summary>
	/// Index in _itemList of the item nearest the origin, rewritten by every Drag; -1 makes the
	/// next Drag reset it to 0 and re-lay the ring.
	/// </summary>
	protected int 		_currentCenter;
	/// <summary>
	/// Index the smooth centering run is heading for; -1 means none is set.
	/// </summary>
	protected int 		_targetCenter = -1;
	public bool 		vertical;
	public bool 		enableInputDrag;
	public float 		centerSmoothSpeed = 120.0f;
	public Transform 	clipPanel;

	private float		_speedRatio = 1.0f;
	/// <summary>
	/// Step count between current and target center set by ApplySpeed, scaling the smooth run so
	/// farther targets move faster.
	/// </summary>
	protected float 	_dragAdjustSpeedRate = 1.0f;

	public bool			adjustSpeedByTarget;

	protected float 	accumMovedRatio = 0.0f;

	protected bool 		_dragCenterSmooth;
	protected float 	_dragCenterSpeed;
	public string 		debugName = "DragView1";
	protected bool 		_disableUpdate;

	protected bool 		_isMouseDown;
	protected Vector3 	_mousePrevPos = Vector3.one;
	protected bool 		_isIgnoreDrag = false;


	/// <summary>
	/// Scroll velocity in local units per second; its sign gives direction, and UpdateDragPower
	/// decays it toward zero while UpdateForce uses it undecayed.
	/// </summary>
	public float 		_dragPower;
	public float 		revAccel 	  = 30;
	/// <summary>
	/// Per-frame displacement of the spring back; it grows by realAccel each second and is passed
	/// to Drag as is.
	/// </summary>
	protected float	revPower;
	protected bool 	_isStopped 	 	= true;
	protected bool 	_updateForce;
	/// <summary>
	/// Cleared by each new touch drag, so the spring back recomputes its direction and distance
	/// once.
	/// </summary>
	protected bool 	_isInitKeepCenter;
	protected float realAccel;
	protected float realDist;
	protected float plusMinus	= 1;
	/// <summary>
	/// Items whose index is at or above this are inactive; the large default hides none.
	/// </summary>
	protected int 	_hideFromIndex 		 = 99999;
	/// <summary>
	/// Index at which Drag snaps and ends a forced scroll; -1 disables it.
	/// </summary>
	private int		_stopAtCenterIndex	 = -1;

	public delegate void DragEvent(float dragAmount) ;
	public DragEvent DragEventListener;

	public delegate void StopEvent();
	public StopEvent StopEventListener;

	/// <summary>
	/// Set when the flick is expected to stop within a short distance; UpdateDragPower then decays
	/// power by _parkingReduce instead of reduceDragPower.
	/// </summary>
	protected bool 	_isParkingMode;
	protected bool 	_isZeroPower;
	public float 	dragPowerLimit 		= 20;
	public float 	reduceDragPower 	= 4;
	public float 	dragPowerRatio 		= 10;
	public float 	snapPower 			= 1;
	public float 	ignoreTime 			= 0.4f;
	public float 	overMoveRatio 		= 0.2f;
	/// <summary>
	/// Negative deceleration for parking mode, computed so the power reaches zero over
	/// itemWidth*overMoveRatio.
	/// </summary>
	protected float _parkingReduce;
	protected bool 	_isReduceDragPower	= true;

	//--------------- Unity Lifecycle Methods

	void Awake()
	{
		_currentCenter 	= 0;
		_targetCenter	= -1;

		_dragPower = 0.1f;
		_isIgnoreDrag = false;
		OnInit();
	}

	protected virtual void OnInit()
	{

	}

	//--------------- Methods

	public virtual UIDragItem AddItem()
	{
		return AddItem(clipPanel);
	}

	/// <summary>
	/// Instantiates and activates the prefab, parents it with zero position and unit scale, then
	/// re-lays every item symmetrically, so the new item's final spot depends on the count.
	/// </summary>
	public virtual UIDragItem AddItem(Transform parent)
	{
		UIDragItem item;
		item = (UIDragItem)GameObject.Instantiate(prefabDragItem);
		if(!item.gameObject.activeSelf)
		{
			item.gameObject.SetActive(true);
		}
		item.transform.parent 		= parent;
		item.transform.localPosition = Vector3.zero;
		item.transform.localScale = Vector3.one;
		item.Init();
		_itemList.Add(item);
		_sequenceList.Add(item);
		AdjustItemPosition();
		return item;
	}

	/// <summary>
	/// Targets the previous index at normal speed, wrapping from 0 to the last item.
	/// </summary>
	public void NextSmoothCenter()
	{
		if(_currentCenter - 1 < 0)
		{
			SetCenterSmooth(_itemList.Count - 1, 1);
		}
		else
		{
			SetCenterSmooth(_currentCenter - 1, 1);
		}
	}

	/// <summary>
	/// Lays items out in list order, centered on the origin. Example: three items, itemWidth 100,
	/// give startX 100 and x = -100, 0, 100; vertically the first item is highest, at y = 100, 0,
	/// -100. The other axis keeps each transform's current value.
	/// </summary>
	protected virtual void AdjustItemPosition()
	{
		int totalCount = _itemList.Count;
		if(totalCount == 0)			return;
		if(!vertical)
		{
			if(totalCount == 1)
			{
				UIDragItem item = _itemList[ 0 ];
				item.localPos = new Vector3(0, item.transform.localPosition.y, item.transform.localPosition.z);
				item.transform.localPosition = item.localPos;
			}
			else
			{
				float startX = itemWidth * (totalCount - 1) * 0.5f;
				int i = 0;
				foreach(UIDragItem item in _itemList)
				{
					float posX 		= (i * itemWidth - startX);
					item.localPos = new Vector3(posX, item.transform.localPosition.y, item.transform.localPosition.z);
					item.transform.localPosition = item.localPos;
					// Only the multi-item path re-inits items and passes each its slot to
					// OnUpdateAppearance.
					item.Init();
					item.OnUpdateAppearance(i++);
				}
			}
		}
		else
		{
			if(totalCount == 1)
			{
				UIDragItem item = _itemList[ 0 ];
				item.localPos = new Vector3(item.transform.localPosition.x, 0, item.transform.localPosition.z);
				item.transform.localPosition = item.localPos;
			}
			else
			{
				float startY = -itemHeight * (totalCount - 1) * 0.5f;
				int i = 0;
				foreach(UIDragItem item in _itemList)
				{
					float posY 		= (i * -itemHeight - startY);
					item.localPos = new Vector3(item.transform.localPosition.x, posY, item.transform.localPosition.z);
					item.transform.localPosition = item.localPos;
					item.Init();
					item.OnUpdateAppearance(i++);
				}
			}
		}
	}

	/// <summary>
	/// Snaps the ring so _currentCenter sits exactly at 0: it and the next count/2-1 items go to
	/// the positive side, the rest fill the negative side ending one step before it. Example: five
	/// items, width 100, center 1 put items 1,2 at 0,100 and items 3,4,0 at -300,-200,-100. The
	/// vertical branch mirrors this downward.
	/// </summary>
	protected virtual void AdjustCenter()
	{
		if(!vertical)
		{
			int totalCount = _itemList.Count;
			int right = totalCount / 2;
			int left  = totalCount - right;

			int index = _currentCenter;
			// An out-of-range center is clamped to 0 or wrapped by the count before use.
			if(index < 0)	index = 0;
			if(index >= totalCount)
			{
				index = index % totalCount;
			}

			float posX 	= 0.0f;
			int i = 0;
			for(i = 0; i < right; i++)
			{
				UIDragItem item = _itemList[ index ];
				item.localPos = new Vector3(posX, item.transform.localPosition.y, item.transform.localPosition.z);
				item.transform.localPosition = item.localPos;
				index++;
				if(index >= totalCount)
				{
					index = 0;
				}
				posX 		+= itemWidth;
			}

			posX 		= itemWidth * left * -1.0f;
			for(i = 0; i < left; i++)
			{
				UIDragItem item = _itemList[ index ];
				item.localPos = new Vector3(posX, item.transform.localPosition.y, item.transform.localPosition.z);
				item.transform.localPosition = item.localPos;
				index++;
				if(index >= totalCount)
				{
					index = 0;
				}
				posX 		+= itemWidth;
			}
		}
		else
		{
			int totalCount = _itemList.Count;
			int bottom = totalCount / 2;
			int top  = totalCount - bottom;

			int index = _currentCenter;
			if(index < 0)	index = 0;
			if(index >= totalCount)
			{
				index = index % totalCount;
			}
			
			float posY 	= 0.0f;
			int i = 0;
			for(i = 0; i < bottom; i++)
			{
				UIDragItem item = _itemList[ index ];
				item.localPos = new Vector3(item.transform.localPosition.x, posY, item.transform.localPosition.z);
				item.transform.localPosition = item.localPos;
				index++;
				if(index >= totalCount)
				{
					index = 0;
				}
				posY 		-= itemHeight;
			}
			
			posY 		= -itemHeight * top * -1.0f;
			for(i = 0; i < top; i++)
			{
				UIDragItem item = _itemList[ index ];
				item.localPos = new Vector3(item.transform.localPosition.x, posY, item.transform.localPosition.z);
				item.transform.localPosition = item.localPos;
				index++;
				if(index >= totalCount)
				{
					index = 0;
				}
				posY 		-= itemHeight;
			}
		}
	}

	/// <summary>
	/// Shifts every item's localPos by drag along the active axis and returns true when any item
	/// crossed the origin in this step, which callers treat as reaching a center.
	/// </summary>
	protected virtual bool Drag(float drag)
	{
		if(_currentCenter == -1)
		{
			_currentCenter = 0;
			AdjustCenter();
		}
		float 	nearestLength  	= 99999;
		int 	nearestIndex 	= -1;
		int		i				= 0;
		bool	isZeroPassed 	= false;

		if(!vertical)
		{
			for(i = 0; i < _itemList.Count; i++)
			{
				UIDragItem item = _itemList[ i ];
				if(drag >= 0)
				{
					// A crossing counts only when an item starts strictly on one side and ends on
					// or past zero in the drag direction.
					if(item.localPos.x < 0 && item.localPos.x + drag >= 0)
					{
						isZeroPassed = true;
					}
				}
				else
				{
					if(item.localPos.x > 0 && item.localPos.x + drag <= 0)
					{
						isZeroPassed = true;
					}
				}
				item.localPos = new Vector3(item.localPos.x + drag, item.localPos.y, item.localPos.z);

				// Positions beyond ten item widths are folded back with %, which keeps the sign.
				if(item.localPos.x > itemWidth * 10 || item.localPos.x < -itemWidth * 10)
				{
					item.localPos = new Vector3(item.localPos.x % ( itemWidth * 10), item.localPos.y, item.localPos.z);
				}
				// Nearest is full 3D distance from the origin, so y and z offsets count too.
				float distance = Vector3.Distance(item.localPos, Vector3.zero);
				if(distance < nearestLength)
				{
					nearestLength = distance;
					nearestIndex  = i;
				}
			}
		}
		else
		{
			for(i = 0; i < _itemList.Count; i++)
			{
				UIDragItem item = _itemList[ i ];
				if(drag >= 0)
				{
					if(item.localPos.y < 0 && item.localPos.y + drag >= 0)
					{
						isZeroPassed = true;
					}
				}
				else
				{
					if(item.localPos.y > 0 && item.localPos.y + drag <= 0)
					{
						isZeroPassed = true;
					}
				}
				item.localPos = new Vector3(item.localPos.x, item.localPos.y + drag, item.localPos.z);

				if(item.localPos.y > itemHeight * 10)
				{
					item.localPos = new Vector3(item.localPos.x, item.localPos.y % (itemHeight * 10), item.localPos.z);
				}
				else if(item.localPos.y < -itemHeight * 10)
				{
					item.localPos = new Vector3(item.localPos.x, item.localPos.y % (-itemHeight * 10), item.localPos.z);
				}

				float distance = Vector3.Distance(item.localPos, Vector3.zero);
				if(distance < nearestLength)
				{
					nearestLength = distance;
					nearestIndex  = i;
				}
			}
		}
		_currentCenter = nearestIndex;

		// When the nearest item is the StopAtCenter index, the view snaps there with SetCenter,
		// ends the forced scroll and reports a crossing regardless of isZeroPassed.
		if(_stopAtCenterIndex == _currentCenter)
		{
			UIDragItem item = _itemList.FindItem_Index(_currentCenter);
			if(null != item)
			{
				drag -= item.localPos.y;
			}
			if(DragEventListener != null) DragEventListener(drag);
			SetCenter(_stopAtCenterIndex);
			_updateForce = false;
			return true;
		}
		// The ring is re-laid from the new nearest item before transforms are written, so items
		// that scrolled off one end reappear on the other.
		MoveObjectsByCenter();
		AdjustPosition();
		if(DragEventListener != null) DragEventListener(drag);

		return isZeroPassed;
	}

	/// <summary>
	/// Drag changes only localPos until this copies it to the transforms.
	/// </summary>
	protected virtual void AdjustPosition()
	{
		for(int i=0; i<_itemList.Count; i++)
		{
			UIDragItem item = _itemList[ i ];
			item.transform.localPosition = new Vector3(item.localPos.x, item.localPos.y, item.localPos.z);
		}
	}

	/// <summary>
	/// Same ring layout as AdjustCenter, offset by the center item's current position, so spacing
	/// is restored without snapping. Example: width 100 and a center item at 30 among five items
	/// put the positive group at 30,130 and the other three at -270,-170,-70. It writes localPos
	/// only, taking the other axis from the transform.
	/// </summary>
	protected void MoveObjectsByCenter()
	{
		if(!vertical)
		{
			int index = _currentCenter;
			int totalCount = _itemList.Count;
			int right = totalCount / 2;
			int left  = totalCount - right;

			UIDragItem size = _itemList[ index ];
			float posX 	= size.localPos.x;

			for(int i=0; i<right; i++)
			{
				UIDragItem item = _itemList[ index ];
				item.localPos = new Vector3(posX, item.transform.localPosition.y, item.transform.localPosition.z);
				index++;
				if(index >= totalCount)
				{
					index = 0;
				}
				posX 		+= itemWidth;
			}

			posX 		= itemWidth * left * -1.0f + size.localPos.x;
			for(int i=0; i<left; i++)
			{
				UIDragItem item = _itemList[ index ];
				item.localPos = new Vector3(posX, item.transform.localPosition.y, item.transform.localPosition.z);
				index++;
				if(index >= totalCount)
				{
					index = 0;
				}
				posX 		+= itemWidth;
			}
		}
		else
		{
			int index = _currentCenter;
			int totalCount = _itemList.Count;
			int bottom = totalCount / 2;
			int top  = totalCount - bottom;
			
			UIDragItem size = _itemList[ index ];
			float posY 	= size.localPos.y;
			
			for(int i=0; i<bottom; i++)
			{
				UIDragItem item = _itemList[ index ];
				item.localPos = new Vector3(item.transform.localPosition.x, posY, item.transform.localPosition.z);
				index++;
				if(index >= totalCount)
				{
					index = 0;
				}
				posY 		-= itemHeight;
			}
			
			posY 		= -itemHeight * top * -1.0f + size.localPos.y;
			for(int i=0; i<top; i++)
			{
				UIDragItem item = _itemList[ index ];
				item.localPos = new Vector3(item.transform.localPosition.x, posY, item.transform.localPosition.z);
				index++;
				if(index >= totalCount)
				{
					index = 0;
				}
				posY 		-= itemHeight;
			}
			
		}
	}

	public int GetCurrentCenter()
	{
		return _currentCenter;
	}

	public int GetItemCount()
	{
		return _itemList.Count;
	}

	/// <summary>
	/// Snaps to centerIndex at once. For any index but -1, every item gets OnStartDrag, then only
	/// the center gets OnStopped and the stop listener fires; that index is read from the list
	/// directly.
	/// </summary>
	public virtual void SetCenter(int centerIndex)
	{
		_currentCenter = centerIndex;
		AdjustCenter();
		if(_currentCenter != -1)
		{
			if(_itemList.Count == 0)				return;
			for(int i=0; i<_itemList.Count; i++)
			{
				UIDragItem item = _itemList[ i ];
				item.OnStartDrag();
			}

			UIDragItem size = _itemList[ _currentCenter ];
			size.OnStopped();
			if(StopEventListener != null) StopEventListener();
		}
	}

	/// <summary>
	/// Sets the smooth run speed and, with adjustSpeedByTarget, a step rate. Example: current 7,
	/// target 3 gives 4; current 2, target 8 gives 10-8+2 = 4; current 0, target 9 gives 1.
	/// </summary>
	public void ApplySpeed()
	{
		_dragCenterSpeed = centerSmoothSpeed * _speedRatio;
		if(!adjustSpeedByTarget)		return;

		if(_currentCenter == 0 && _targetCenter == 9)
		{
			_dragAdjustSpeedRate = 1.0f;
		}
		else
		if( _currentCenter > _targetCenter)
		{
			_dragAdjustSpeedRate = (float)(_currentCenter - _targetCenter);
		}
		else
		if(_currentCenter < _targetCenter)
		{
			_dragAdjustSpeedRate = 10-_targetCenter + _currentCenter;
		}
		else
		{
			_dragAdjustSpeedRate = 1.0f;
		}
	}

	/// <summary>
	/// Calls for the current center or the target already in progress are ignored, so repeated
	/// calls do not restart the run.
	/// </summary>
	public virtual void SetCenterSmooth(int centerIndex, float speedRatio = 1.0f)
	{
		if(centerIndex == _currentCenter)		return;
		if(centerIndex == _targetCenter)		return;
		_dragCenterSmooth 	= true;
		_targetCenter 		= centerIndex;
		_speedRatio			= speedRatio;

		ApplySpeed();
	}

	void Update()
	{
		OnUpdate();
	}

	/// <summary>
	/// A forced scroll takes priority; _disableUpdate pauses input, smooth centering and spring
	/// back but not the forced scroll.
	/// </summary>
	protected virtual void OnUpdate()
	{
		if(_updateForce)
		{
			UpdateForce();
		}
		else
		if(_disableUpdate)
		{
		}
		else
		{
			if(enableInputDrag)
			{
				UpdateInput();
			}
			if(_dragCenterSmooth)
			{
				UpdateDragCenterSmooth();
			}

			UpdateKeepCenter();
		}
	}

	/// <summary>
	/// Moves at _dragPower per second with no decay; it ends when Drag reaches the StopAtCenter
	/// index or SetUpdateForce(false) is called.
	/// </summary>
	void UpdateForce()
	{
		Drag(_dragPower * TimeManager.GetDeltaTime());
	}

	/// <summary>
	/// Always drags in the negative direction with TimeManager's unscaled delta, letting the ring
	/// wrap until the target is nearest. It finishes only on a frame where the target is nearest
	/// and some item crossed the origin, then snaps with SetCenter.
	/// </summary>
	protected virtual void UpdateDragCenterSmooth()
	{
		float dragAmount = -_dragCenterSpeed;
		if(adjustSpeedByTarget)
		{
			dragAmount *= _dragAdjustSpeedRate;
		}
		bool isZeroPassed = Drag(dragAmount * TimeManager.GetUnscaledDeltaTime());
		if(_targetCenter == _currentCenter && isZeroPassed)
		{
			_dragCenterSmooth = false;
			SetCenter(_targetCenter);
		}
	}

	/// <summary>
	/// Same spring back as UpdateKeepCenter but without its guards on _isStopped and remaining
	/// power and without the hidden-index reset.
	/// </summary>
	protected virtual void UpdateKeepCenterForDragCenterSmooth()
	{
		float nearestLength = 99999;
		float xPos = 0;
		if(!_isInitKeepCenter)
		{
			revPower 			 = 0;
			_isInitKeepCenter 	 = true;

			foreach(UIDragItem item in _itemList)
			{
				if(NGUITools.GetActive(item.gameObject) == false)
				{
					continue;
				}
				if(nearestLength > Mathf.Abs(item.localPos.x))
				{
					nearestLength = Mathf.Abs(item.localPos.x);
					xPos = item.localPos.x;
				}
			}
			if(MathUtil.NearlyEqual(nearestLength, 0.0f))
			{
				return;
			}
			plusMinus = 1;
			if(xPos > 0)
			{
				plusMinus = -1;
			}
			realAccel = revAccel * plusMinus;
			realDist  = nearestLength * plusMinus;
		}


		float velocity 		= 0 + 2 * realAccel * realDist;
		velocity 		= Mathf.Sqrt(Mathf.Abs(velocity));

		float time = velocity/realAccel;
		revPower += (TimeManager.GetDeltaTime() * (realAccel));

		if(Drag(revPower))
		{
			_isStopped = true;
			UIDragItem item = _itemList[ _currentCenter ];
			item.OnStopped();

			if(StopEventListener != null) StopEventListener();
		}
	}

	/// <summary>
	/// Reads only the first touch; with no touch, or on its last frame, the flick coasts through
	/// UpdateDragPower. A new touch only decides acceptance by raycasting from the UI camera for a
	/// collider tagged DragView; a miss ignores the whole gesture, coasting included, until the
	/// next touch.
	/// </summary>
	protected virtual void UpdateInput()
	{
		if(Input.touches.Length == 0)
		{
			UpdateDragPower();
			return;
		}
		Touch touch = Input.touches[ 0 ];
		if(touch.phase == TouchPhase.Ended)
		{
			UpdateDragPower();
			return;
		}
		if(touch.phase == TouchPhase.Began)
		{
			Ray ray = Singleton<UIManager>.Instance.GetUICamera().GetComponent<Camera>().ScreenPointToRay(Input.touches[ 0 ].position);
			RaycastHit[] results = Physics.RaycastAll(ray, 1000.0f);

			_isIgnoreDrag = true;
			foreach(RaycastHit hit in results)
			{
				if(hit.collider.tag.Equals("DragView"))
				{
					_isIgnoreDrag = false;
					break;
				}
			}
			return;
		}

		if(_isIgnoreDrag)
		{
			return;
		}


		// Only the x component of finger motion is read. Example: dragPowerLimit 20,
		// dragPowerRatio 10 and a delta of 35 give 20 and a power of 200.
		float dragValue = Mathf.Clamp(touch.deltaPosition.x, -dragPowerLimit, dragPowerLimit);

		// A motionless frame keeps the last power and moves nothing.
		if(MathUtil.NearlyEqual(0, dragValue))
		{
			return;
		}
		_isStopped 	  = false;
		_isParkingMode= false;
		_isInitKeepCenter = false;
		foreach(UIDragItem item in _itemList)
		{
			item.OnStartDrag();
		}
		_dragPower = dragValue * dragPowerRatio;

		// The deceleration passed is opposite in sign to the power.
		CheckParkMode(_dragPower >= 0 ? -reduceDragPower : reduceDragPower);
		UpdateDragPower();
	}

	/// <summary>
	/// Coasting distance until power reaches zero under deceleration v0: t = -power/v0, d = power·t
	/// + ½·v0·t². Example: power 200, v0 -4 give t 50 and d 5000. Parking mode is set only when d
	/// is under one item width; this never clears it.
	/// </summary>
	private void CheckParkMode(float v0)
	{
		float time = (0 - _dragPower)/ v0;
		float dist 		= _dragPower * time + 0.5f * v0 * time * time;
		if(Mathf.Abs(dist) < Mathf.Abs(itemWidth))
		{
			_isParkingMode = true;
		}
	}

	/// <summary>
	/// While true, OnUpdate runs only the forced scroll.
	/// </summary>
	public void SetUpdateForce(bool isUpdateForce)
	{
		_updateForce = isUpdateForce;
	}

	public bool IsStopped()
	{
		return _isStopped;
	}

	/// <summary>
	/// After a flick, while power remains it only signals StopEventListener each frame. Then, once
	/// per drag, it finds the active item with the smallest |x| and accelerates all items toward
	/// the origin by revAccel until Drag reports a crossing, marking the view stopped. Distance and
	/// sign are measured along x.
	/// </summary>
	protected virtual  void UpdateKeepCenter()
	{
		if(_isStopped)					
		{
			return;
		}
		if(!MathUtil.NearlyEqual(_dragPower, 0.0f))
		{
			if(StopEventListener != null) StopEventListener();
			return;
		}

		float nearestLength = 99999;
		float xPos = 0;
		if(!_isInitKeepCenter)
		{
			revPower 			 = 0;
			_isInitKeepCenter 	 = true;

			foreach(UIDragItem item in _itemList)
			{
				if(NGUITools.GetActive(item.gameObject) == false)
				{
					continue;
				}
				if(nearestLength > Mathf.Abs(item.localPos.x))
				{
					nearestLength = Mathf.Abs(item.localPos.x);
					xPos = item.localPos.x;
				}
			}
			// If an item already sits at the origin, nothing moves this frame.
			if(MathUtil.NearlyEqual(nearestLength, 0.0f))
			{
				return;
			}

			// Acceleration points toward the origin: an item on the positive side gives a negative
			// direction.
			plusMinus = 1;
			if(xPos > 0)
			{
				plusMinus = -1;
			}
			realAccel = revAccel * plusMinus;
			realDist  = nearestLength * plusMinus;
		}

		float velocity 		= 0 + 2 * realAccel * realDist;
		velocity 		= Mathf.Sqrt(Mathf.Abs(velocity));

		float time = velocity/realAccel;
		revPower += (TimeManager.GetDeltaTime() * (realAccel));

		if(Drag(revPower))
		{
			_isStopped = true;
			UIDragItem item = _itemList[ _currentCenter ];
			item.OnStopped();
			if(StopEventListener != null) StopEventListener();
			// If the stop lands on a hidden index, the stored powers are cleared.
			if(item.GetIndex() >= _hideFromIndex)
			{
				revPower 	= 0;
				_dragPower 	= 0;
			}
		}
	}

	public bool IsZeroPower()
	{
		return _isZeroPower;
	}

	/// <summary>
	/// Re-enables every item, then disables those from fromIndex on. Drag still moves hidden items
	/// and may pick one as nearest, but the spring back skips them when choosing its target.
	/// </summary>
	public void HideItemFrom(int fromIndex)
	{
		for(int i=0; i<_itemList.Count; i++)
		{
			UIDragItem item = _itemList[ i ];
			NGUITools.SetActive(item.gameObject, true);
		}

		_hideFromIndex = fromIndex;
		for(int i=fromIndex; i<_itemList.Count; i++)
		{
			UIDragItem item = _itemList[ i ];
			NGUITools.SetActive(item.gameObject, false);
		}

	}

	public void SetDragPower(float dragPower)
	{
		_dragPower = dragPower;
	}

	/// <summary>
	/// The index stays armed, so any later Drag landing on it also snaps there until another index
	/// or -1 is given.
	/// </summary>
	public void StopAtCenter(int centerIndex)
	{
		_stopAtCenterIndex = centerIndex;
	}

	/// <summary>
	/// When false, UpdateDragPower neither applies nor decays the power.
	/// </summary>
	public void SetReducePower(bool isReducePower)
	{
		_isReduceDragPower = isReducePower;
	}

	/// <summary>
	/// Applies one frame of flick motion with Unity's Time.deltaTime, then decays the power with
	/// TimeManager's delta: parking mode uses _parkingReduce; otherwise a crossing of the origin
	/// cuts power to 70% and may enter parking, and power then falls linearly until within
	/// snapPower of zero, when it is zeroed and the stop listener fires.
	/// </summary>
	protected virtual void UpdateDragPower()
	{
		if(_isIgnoreDrag)
		{
			return;
		}
		if(MathUtil.NearlyEqual(_dragPower, 0.0f))
		{
			_isZeroPower  = true;
			return;
		}
		if(!_isReduceDragPower)
		{
			return;
		}
		_isZeroPower  = false;
		int 	previousIndex 	= _currentCenter;
		bool	isZeroPassed 	= Drag(_dragPower * Time.deltaTime);

		if(_isParkingMode)
		{
			// The parking deceleration is negative, so it is turned against the motion either way.
			float direction = Mathf.Sign(_dragPower);
			_dragPower  += TimeManager.GetDeltaTime() * _parkingReduce * direction;
			// Example: power 12, _parkingReduce -2.5 and a 0.1 s frame leave 11.75.
			if(_dragPower * direction <= snapPower)
			{
				_dragPower 	 = 0;
				_isZeroPower = true;

				if(StopEventListener != null) StopEventListener();
			}
			return;
		}

		if(isZeroPassed)
		{
			if(_dragPower > 0)
			{
				// Speed after coasting one more item width, and the time to get there; the
				// absolute value keeps the root real when the power cannot cover that width, and
				// only then can the time be negative.
				float velocity 		= _dragPower * _dragPower + 2 * -reduceDragPower * itemWidth;
				velocity 		= Mathf.Sqrt(Mathf.Abs(velocity));

				float time = (velocity - _dragPower)/-reduceDragPower;

				float dist = _dragPower * time + 0.5f * -reduceDragPower * time * time;

				_dragPower 	= _dragPower * 0.7f;
				if(_dragPower <= 0)
				{
					_dragPower  = 0;
					_isZeroPower = true;
				}
				else
				{
					if(time < 0)
					{
						_isParkingMode = true;
					}
					else
					{
						CheckParkMode(-reduceDragPower);
					}
					if(_isParkingMode)
					{
						float nearestLength = 99999;
						foreach(UIDragItem item in _itemList)
						{
							if(NGUITools.GetActive(item.gameObject) == false)
							{
								continue;
							}
							if(item.localPos.x >= 0)					continue;
							nearestLength = Mathf.Min(Mathf.Abs(item.localPos.x), nearestLength);
						}

						// The parking distance is fixed at itemWidth*overMoveRatio. Example: power
						// 10, itemWidth 100, overMoveRatio 0.2 give 20 and _parkingReduce =
						// -100/2/20 = -2.5.
						nearestLength = itemWidth * overMoveRatio;
						velocity 		= _dragPower * _dragPower + 2 * -reduceDragPower * nearestLength;
						velocity 		= Mathf.Sqrt(Mathf.Abs(velocity));
						
						time = (velocity - _dragPower)/-reduceDragPower;

						_parkingReduce 	= ( 0 - _dragPower * _dragPower)/2/(nearestLength);

						// If covering that distance takes at least ignoreTime, the flick is
						// dropped at once instead of parking.
						if(time >= ignoreTime)
						{
							_dragPower = 0;
							_isZeroPower 	= true;
						}
					}
				}
			}
			else
			{
				// Mirror of the positive branch for negative power, with deceleration signs
				// flipped.
				float velocity 		= _dragPower * _dragPower + 2 * reduceDragPower * itemWidth;
				velocity 		= Mathf.Sqrt(Mathf.Abs(velocity));

				float time = (velocity - _dragPower)/reduceDragPower;

				float dist = _dragPower * time + 0.5f * reduceDragPower * time * time;

				_dragPower 	= _dragPower * 0.7f;
				if(_dragPower >= 0)
				{
					_dragPower  = 0;
					_isZeroPower = true;
				}
				else
				{
					if(time < 0)
					{
						_isParkingMode = true;
					}
					else
					{
						CheckParkMode(reduceDragPower);
					}
					if(_isParkingMode)
					{
						float nearestLength = 99999;
						foreach(UIDragItem item in _itemList)
						{
							if(NGUITools.GetActive(item.gameObject) == false)
							{
								continue;
							}
							if(item.localPos.x <= 0)					continue;
							nearestLength = Mathf.Min(Mathf.Abs(item.localPos.x), nearestLength);
						}

						nearestLength = itemWidth * overMoveRatio;
						velocity 		= _dragPower * _dragPower + 2 * reduceDragPower * nearestLength;

						velocity 		= Mathf.Sqrt(Mathf.Abs(velocity));
						
						time = (velocity - _dragPower)/reduceDragPower;

						_parkingReduce 	= ( 0 - _dragPower * _dragPower)/2/(nearestLength);

						if(time >= ignoreTime)
						{
							_dragPower = 0;
							_isZeroPower 	= true;
						}
					}
				}
			}
		}

		// Example: power 5, reduceDragPower 4, snapPower 1 and a 0.5 s frame leave 3; it is zeroed
		// once at or below 1.
		if(_dragPower > 0)
		{
			_dragPower  -= TimeManager.GetDeltaTime() * reduceDragPower;
			if(_dragPower <= snapPower)
			{
				_dragPower 	 = 0;
				_isZeroPower = true;

				if(StopEventListener != null) StopEventListener();
			}
		}
		else
		{
			_dragPower  += TimeManager.GetDeltaTime() * reduceDragPower;
			if(_dragPower >= -snapPower)
			{
				_dragPower 	 = 0;
				_isZeroPower = true;

				if(StopEventListener != null) StopEventListener();
			}
		}
	}

	/// <summary>
	/// Moves the ring once and fires the drag listener; whether an item crossed the origin is
	/// discarded.
	/// </summary>
	public void DragByExtern(float dragAmount)
	{
		Drag(dragAmount);
	}

	/// <summary>
	/// While true, OnUpdate skips input, smooth centering and spring back; a forced scroll still
	/// runs.
	/// </summary>
	public void SetDisableUpdate(bool disableUpdate)
	{
		this._disableUpdate = disableUpdate;
	}

}
