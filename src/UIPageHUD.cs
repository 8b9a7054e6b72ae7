/*
 * Builds the page indicator dots. Init makes one dot per page, taking each dot from a pool or from
 * the prefab, lays the dots out in a grid, and resizes the widget and collider to fit. Dots from
 * the previous call are hidden and queued for reuse, so repeated Init calls reuse earlier
 * instances before instantiating new ones.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class UIPageHUD : MonoBehaviour
{
	public GameObject prefabPageDot;

	public UICenterOnPage	centerOnPage;
	public UIGrid	grid;
	public UIWidget widget;
	public BoxCollider collider;
	public Vector2 colliderSizeOffset;

	public Queue<GameObject> poolQueue = new Queue<GameObject>();
	public List<GameObject> dotList = new List<GameObject>();
	public void Awake()
	{
		// Clones copy this inactive state until CreateDot activates them.
		prefabPageDot.SetActive(false);
	}
	
	public void Init(int currentPage, int maxPage)
	{
		// Makes maxPage + 1 dots; for example, maxPage 2 gives 3 dots.
		InitDot(maxPage + 1);
	}

	void InitDot(int maxpage)
	{
		// 기존 놈 재활용을 위해 넣어주자.
		for (int i = 0; i < dotList.Count; ++i)
		{
			var dot = dotList[i];
			dot.SetActive(false);
			poolQueue.Enqueue(dot);
		}
		dotList.Clear();

		// 새로운 도트 할당
		for (int i = 0; i < maxpage; ++i)
		{
			dotList.Add(CreateDot());
		}
		grid.Reposition();

		// 위젯 크기를 강제로 조정.
		float width = maxpage * grid.cellWidth + 2.0f;
		widget.width = (int)width;
		collider.size = new Vector3(widget.width + colliderSizeOffset.x, widget.height + colliderSizeOffset.y);
	}

	GameObject CreateDot()
	{
		GameObject go = null;
		if(poolQueue.Count > 0)
		{
			go = poolQueue.Dequeue();
		}
		else
		{
			// Only new clones are parented and scaled; pooled dots are already under the grid.
			go = GameObject.Instantiate(prefabPageDot) as GameObject;
			go.transform.SetParent(grid.transform);
			go.transform.localScale = Vector3.one;
		}
		go.SetActive(true);
		return go;
	}

	public void OnNotify_Release()
	{
		centerOnPage.Repostion();
	}

}
