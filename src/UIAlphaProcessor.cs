/*
 * A singleton that fades UIRect widgets' alpha over time. AddUI normalises the speed sign, builds
 * an AlphaIncrease or AlphaDecrease entry, sets the widget to its starting alpha and queues the
 * entry in _addList. Each Update moves queued entries into _alphaDataList, advances every entry by
 * speed × unscaled delta time, and removes finished or widget-less entries through _deleteList, so
 * the list being looped over is never changed mid-loop. When an entry reaches its target, its own
 * listener receives the widget and the final alpha. Awake creates the lists, so it must run before
 * any other call.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIAlphaProcessor : Singleton<UIAlphaProcessor>
{
	public delegate void AlphaComplete(UIRect ui, float finalAlpha);
	public event AlphaComplete AlphaCompleteListener = null;

	private List<AlphaBase> _alphaDataList;	
	private List<AlphaBase> _deleteList;
	private List<AlphaBase> _addList;

	protected override void Awake()
	{
		base.Awake();

		_alphaDataList = new List<AlphaBase>();
		_deleteList = new List<AlphaBase>();
		_addList = new List<AlphaBase>();
	}
	
	public void Remove(GameObject gameObject)
	{
		// Queued entries are dropped first. Removing from _alphaDataList invalidates the foreach
		// enumerator, so after one removal the method returns and calls itself again to rescan.
		// This repeats until no entry for the object remains.
		_addList.RemoveAll(data => gameObject == data.gameObject);
		foreach (AlphaBase data in _alphaDataList)
		{
			if (gameObject == data.gameObject)
			{
				_alphaDataList.Remove(data);
				this.Remove(gameObject);
				return;
			}
		}
	}

	public void Clear()
	{
		_alphaDataList.Clear();
		_deleteList.Clear();
		_addList.Clear();
	}

	void Update()
	{
		// Skips frames until Awake has created the lists.
		if (_alphaDataList == null)	return;

		// Entries added since the last frame join the active list here. This includes entries
		// added by a listener running inside Do, so the loop below never sees the list grow under
		// it.
		if (0 < _addList.Count)
		{
			for (int i = 0; i < _addList.Count; i++)
			{
				_alphaDataList.Add(_addList[i]);
			}
			_addList.Clear();
		}

		for (int i = 0; i < _alphaDataList.Count; i++)
		{
			AlphaBase data = _alphaDataList[i];
			
			if (data.Do())
			{
				_deleteList.Add(data);
			}
			else if (null == data.ui)
			{
				_deleteList.Add(data);
			}
		}
		
		if (0 < _deleteList.Count)
		{
			for (int i = 0; i < _deleteList.Count; i++)
			{
				_alphaDataList.Remove(_deleteList[i]);
			}
			_deleteList.Clear();
		}
	}

	public void AddUI(UIRect ui, float alphaFrom, float alphaTo, float alphaSpeed, AlphaComplete completeEventListener)
	{
		// A null widget completes at once: the listener gets null and the target alpha, and
		// nothing is queued.
		if (null == ui)
		{
			if (completeEventListener != null)
				completeEventListener(null, alphaTo);
			return;
		}

		AlphaBase alpha = null;
		// The speed sign is made to match the direction. From 1 to 0 at speed 2 becomes -2 with
		// AlphaDecrease, and from 0 to 1 at speed -2 becomes +2 with AlphaIncrease. Equal from and
		// to values finish on the first Do. A speed of 0 queues nothing and never calls the
		// listener.
		if (0 < alphaSpeed)
		{
			if (alphaFrom > alphaTo)
			{
				alphaSpeed *= -1;
				alpha = new AlphaDecrease();
			}
			else if (alphaFrom < alphaTo)
			{
				alpha = new AlphaIncrease();
			}
			else
			{
				alpha = new AlphaIncrease();
			}
		}
		else if (0 > alphaSpeed)
		{
			if (alphaFrom < alphaTo)
			{
				alphaSpeed *= -1;
				alpha = new AlphaIncrease();
			}
			else if (alphaFrom > alphaTo)
			{
				alpha = new AlphaDecrease();
			}
			else
			{
				alpha = new AlphaDecrease();
			}
		}
		else
		{
			return;
		}

		alpha.ui = ui;

		alpha.name = ui.name;
		alpha.alphaFrom = alphaFrom;
		alpha.alphaTo = alphaTo;
		alpha.alphaSpeed = alphaSpeed;
		alpha.alpha = alphaFrom;
		alpha.completeEventListener = completeEventListener;

		// Sets the widget to the start alpha now, so it does not show its old alpha during the
		// frame before Update picks up the queued entry.
		ui.alpha = alphaFrom;
		alpha.gameObject = ui.gameObject;

		_addList.Add(alpha);
	}

	/// <summary>
	/// Returns progress from 0 to 1 for the widget's active fade. Example: from 1 to 0.2 with alpha
	/// 0.6 gives (1 − 0.6) / 0.8 = 0.5. Returns 0 for a widget with no active entry, including one
	/// still waiting in _addList.
	/// </summary>
	public float GetAlphaRatio(UIRect ui)
	{
		if (null == ui)
		{
			return 0;
		}

		foreach (AlphaBase data in _alphaDataList)
		{
			if (data.ui == ui)
			{
				if (data.alphaTo < data.alphaFrom)
				{
					return (data.alphaFrom  - data.alpha) / (data.alphaFrom - data.alphaTo);
				}
				else
				{
					return (data.alpha - data.alphaFrom) / (data.alphaTo - data.alphaFrom);
				}
			}
		}
		
		return 0;
	}

	#region 자료구조
	/// <summary>
	/// One fade in progress. Do advances it by one frame and returns true once the entry is
	/// finished and should be removed.
	/// </summary>
	public abstract class AlphaBase
	{
		public string name;

		public UIRect ui;

		public float alphaFrom;
		public float alphaTo;
		public float alphaSpeed;

		public float alpha;

		public AlphaComplete completeEventListener;

		public GameObject gameObject;

		public abstract bool Do();
	}

	public class AlphaIncrease : AlphaBase
	{
		public override bool Do()
		{
			if (null == ui)
			{
				return true;
			}
			// alphaSpeed is positive here because AddUI flipped its sign. An overshooting step is
			// clamped to alphaTo before the listener fires.
			alpha += alphaSpeed * TimeManager.GetUnscaledDeltaTime();

			if (alpha >= alphaTo)
			{
				ui.alpha = alphaTo;
				if (completeEventListener != null)
					completeEventListener(ui, alphaTo);
				return true;
			}
			else
			{
				ui.alpha = alpha;
				return false;
			}
		}
	}

	public class AlphaDecrease : AlphaBase
	{
		public override bool Do()
		{
			if (null == ui)
			{
				return true;
			}
			// alphaSpeed is negative here, so adding it lowers alpha toward alphaTo.
			alpha += alphaSpeed * TimeManager.GetUnscaledDeltaTime();

			if (alpha <= alphaTo)
			{
				ui.alpha = alphaTo;
				if (completeEventListener != null)
					completeEventListener(ui, alphaTo);
				return true;
			}
			else
			{
				ui.alpha = alpha;
				return false;
			}
		}
	}
	#endregion
}
