/*
 * Lays out drag-list items on a half circle and runs their fling scrolling. Each center adjustment
 * maps an item's flat x to a rotation and a sine-compressed x, and hides items outside the arc.
 * UpdateDragPower spends the fling power through Drag each frame, slowing linearly or, near a
 * stop, in parking mode. Once power is zero, UpdateKeepCenter pulls the nearest active item back
 * to x = 0.
 */
using UnityEngine;

public class UIDragViewRound : UIDragView
{
	const float StartAngle = -90.0f;
	const float AngleRange = 180.0f;
	
	public float widthForRoatationRatio; // 180도 대신 회전했을 때, 비율이 같은 컨트롤의 폭

	public UILabel debugPowerLabel;
	public UILabel debugTouchLabel;

	public int			testDataCount = 20;
	protected override void OnInit()
	{
		base.OnInit();

		_currentCenter = 0;
		for (int i = 0; i < testDataCount; ++i)
		{
			AddItem();
		}

		SetCenter(0);
	}

	/// <summary>
	/// Base centering runs first, and the arc layout is applied on top of its result.
	/// </summary>
	protected override void AdjustCenter()
	{
		base.AdjustCenter();
		AdjustPosition();
	}
	
	protected override void AdjustPosition()
	{
		// The flat range [-w/2, w/2] maps linearly onto -90..90 degrees. With w = 400, x = 100
		// gives offs 300, ratio 0.75, angle 45 and newX = sin 45° × 200 ≈ 141.4, while x = 0 stays
		// at 0 facing forward.
		float width = widthForRoatationRatio;
		float half = width;

		foreach (UIDragItem item in _itemList)
		{
			float offs = Vector3.Distance(new Vector3(item.localPos.x, 0.0f, 0.0f), new Vector3(-width / 2.0f, 0.0f, 0.0f));
			float ratio = offs / half;
			float angle = ratio * AngleRange + StartAngle;

			float newX = Mathf.Sin(Mathf.Deg2Rad * angle) * (width / 2.0f);

			item.transform.localEulerAngles = new Vector3(0.0f, angle, 0.0f);
			item.transform.localPosition = new Vector3(newX, item.localPos.y, item.localPos.z);

			// Items at or past either edge are hidden. Inside the arc only items whose index is
			// below _hideFromIndex are shown again, and later items keep the visibility they had.
			if (item.localPos.x <= -(width/2.0f) || item.localPos.x >= (width/2.0f))
			{
				NGUITools.SetActive(item.gameObject, false);
			}
			else if (item.GetIndex() < _hideFromIndex)
			{
				// base.AdjustCenter() 에서 가시성 처리 해 줘야 함.
				//    아니면, 중앙이 아닐 때, FillWithLastItem 라인을 처리하다가
				//    inactive object error 발생할 수 있음.
				NGUITools.SetActive(item.gameObject, true);
			}
		}
	}

	void DebugInfo()
	{
	}
	
	/// <summary>
	/// v0 is a signed deceleration: t is the time for _dragPower to reach zero and dist is the
	/// distance covered meanwhile. For example, power 300 with v0 -600 gives t 0.5 and dist 75,
	/// which turns on parking when itemWidth exceeds 75.
	/// </summary>
	void CheckParkMode(float v0)
	{
		float t = (0.0f - _dragPower) / v0;
		float dist = _dragPower * t + 0.5f * v0 * t * t;

		if(Mathf.Abs(dist) < Mathf.Abs(itemWidth))
		{
			_isParkingMode = true;
		}
	}

	protected override void UpdateKeepCenter()
	{
		// Runs only while not yet stopped and after the fling power has died out.
		if(_isStopped)
			return;

		if(MathUtil.NearlyEqual(_dragPower, 0.0f) == false)
			return;

		float dist = 99999.0f;
		float tPos = 0.0f;

		// First pass: picks the active item closest to x = 0 and sets the sign so it travels
		// toward center. An item at +30 gives plusMinus -1 and realDist -30.
		if(_isInitKeepCenter == false)
		{
			revPower = 0.0f;

			_isInitKeepCenter = true;

			foreach(var item in _itemList)
			{
				if(NGUITools.GetActive(item.gameObject) == false)
					continue;            

				if(dist > Mathf.Abs(item.localPos.x))
				{
					dist = Mathf.Abs(item.localPos.x);
					tPos = item.localPos.x;
				}
			}

			if(MathUtil.NearlyEqual(dist, 0.0f))
				return;

			plusMinus = 1.0f;

			if(tPos > 0.0f)
				plusMinus = -1.0f;


			realAccel = revAccel * plusMinus;
			realDist = dist * plusMinus;
		}

		float t = 0.0f + 2.0f * realAccel * realDist;
		t = Mathf.Sqrt(Mathf.Abs(t));
		float revTime = (t) / realAccel;

		// revPower grows by realAccel per second and is applied whole each frame, so the return
		// motion speeds up. When Drag returns true, the view latches _isStopped and notifies the
		// item at _currentCenter.
		revPower += TimeManager.GetDeltaTime() * realAccel;


		bool b = Drag(revPower);

		if(b)
		{
			_isStopped = true;

			UIDragItem item = _itemList[_currentCenter];
			item.OnStopped();
		}
	}

	private void UpdateDragPower()
	{
		if(MathUtil.NearlyEqual(_dragPower, 0.0f))
			return;

		int currentCenter = _currentCenter;
		
		bool b = Drag(_dragPower * Time.deltaTime);
		
		// In parking mode the negative _parkingReduce shrinks the power's magnitude, and any value
		// within snapPower becomes zero. The normal deceleration below is skipped.
		if (_isParkingMode == true)
		{
			if(null != debugTouchLabel)
				debugTouchLabel.text = "ParkingMode";
			
			if (_dragPower > 0.0f)
			{
				_dragPower += TimeManager.GetDeltaTime() * _parkingReduce;
				if (_dragPower <= snapPower)
					_dragPower = 0.0f;
			}
			else
			{
				_dragPower -= TimeManager.GetDeltaTime() * _parkingReduce;
				if (_dragPower >= -snapPower)
					_dragPower = 0.0f;
			}
			
			return;            
		}
		
		if(null != debugTouchLabel)
			debugTouchLabel.text = string.Empty;
		
		// When Drag returns true, power is cut to 70% and parking is considered. _parkingReduce =
		// -v²/(2d), with d = itemWidth × overMoveRatio, stops the view within d: v 200 and d 50
		// give -400. Power is dropped outright once reduceTime reaches ignoreTime.
		if (b == true &&
		    _dragPower > 0.0f)
		{
			float dragPower = _dragPower * _dragPower + 2.0f * -reduceDragPower * itemWidth;
			dragPower = Mathf.Sqrt(Mathf.Abs(dragPower));
			float reduceTime = (dragPower - _dragPower) / -reduceDragPower;
			
			float dist = (_dragPower) * reduceTime + 0.5f * -reduceDragPower * reduceTime * reduceTime;
			
			_dragPower = _dragPower * 0.7f;
			
			if (_dragPower <= 0.0f)
			{
				_dragPower = 0.0f;
			}
			else
			{
				if(reduceTime < 0.0f)
					_isParkingMode = true;
				else
					CheckParkMode(-reduceDragPower);
				
				if (_isParkingMode == true)
				{
					float itemWidth2 = 99999.0f;
					foreach (UIDragItem item in _itemList)
					{
						if (NGUITools.GetActive(item.gameObject) == false)
							continue;
						
						if (item.localPos.x >= 0.0f)
							continue;
						
						itemWidth2 = Mathf.Min(Mathf.Abs(item.localPos.x), itemWidth2);
					}
					itemWidth2 = itemWidth * overMoveRatio;
					
					dragPower = _dragPower * _dragPower + 2.0f * -reduceDragPower * itemWidth2;
					dragPower = Mathf.Sqrt(Mathf.Abs(dragPower));
					reduceTime = (dragPower - _dragPower) / -reduceDragPower;
					_parkingReduce = (-_dragPower * _dragPower) / 2.0f / itemWidth2;
					
					if(reduceTime >= ignoreTime)
						_dragPower = 0.0f;
				}
			}
		}
		else if (b == true)
		{
			float dragPower = _dragPower * _dragPower + 2.0f * reduceDragPower * itemWidth;
			dragPower = Mathf.Sqrt(Mathf.Abs(dragPower));
			float reduceTime = (dragPower - _dragPower) / reduceDragPower;
			
			float dist = (_dragPower) * reduceTime + 0.5f * reduceDragPower * reduceTime * reduceTime;
			
			_dragPower = _dragPower * 0.7f;
			
			if (_dragPower >= 0.0f)
			{
				_dragPower = 0.0f;
			}
			else
			{
				if(reduceTime < 0.0f)
					_isParkingMode = true;
				else
					CheckParkMode(reduceDragPower);
				
				if (_isParkingMode == true)
				{
					float itemWidth2 = 99999.0f;
					foreach (UIDragItem item in _itemList)
					{
						if (NGUITools.GetActive(item.gameObject) == false)
							continue;
						
						if (item.localPos.x <= 0.0f)
							continue;
						
						itemWidth2 = Mathf.Min(Mathf.Abs(item.localPos.x), itemWidth2);
					}
					itemWidth2 = itemWidth * overMoveRatio;
					
					dragPower = _dragPower * _dragPower + 2.0f * reduceDragPower * itemWidth2;
					dragPower = Mathf.Sqrt(Mathf.Abs(dragPower));
					reduceTime = (dragPower - _dragPower) / reduceDragPower;
					_parkingReduce = (-_dragPower * _dragPower) / 2.0f / itemWidth2;
					
					if(reduceTime >= ignoreTime)
						_dragPower = 0.0f;
				}
			}
		}
		
		// Linear deceleration toward zero. Power 10 with reduceDragPower 100 over a 0.02 s frame
		// becomes 8, and becomes 0 if that is within snapPower.
		if (_dragPower > 0.0f)
		{
			_dragPower -= TimeManager.GetDeltaTime() * reduceDragPower;
			if (_dragPower <= snapPower)
				_dragPower = 0.0f;
		}
		else
		{
			_dragPower += TimeManager.GetDeltaTime() * reduceDragPower;
			if (_dragPower >= -snapPower)
				_dragPower = 0.0f;
		}
	}
}
