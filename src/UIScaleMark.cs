/*
 * Places evenly spaced mark objects across a sprite's width. CreateMark grows or shrinks the pool
 * of instances to match count, and SortMark lays them out horizontally inside the width minus the
 * pixel and relative margins. Init sets count and runs both steps in that order; Start calls Init
 * only when awakeInit is set.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UIScaleMark : MonoBehaviour 
{
	public UISprite	targetImage;
	public int      count = 3;				// 생성 개수
	public GameObject markPrefab;			// 생성 프리팹
    public float PixcelOffSet_Left;
    public float PixcelOffSet_Right;
    public float RelativeOffSet_Left;
    public float RelativeOffSet_Right;
    public bool awakeInit = false;
    public bool alignCenter = true;

	List<GameObject> markList = new List<GameObject>();	// 표시

    void Start()
    {
        if (awakeInit)
            Init(count);
    }

    public void Init(int createCount)
    {
        count = createCount;

        CreateMark();
        SortMark();
    }

	public void CreateMark()
	{
		if( targetImage == null || markPrefab == null )
			return;

		// With a minimum of 0 and a maximum of count, a negative count becomes 0 and a
		// non-negative count is unchanged.
		count = Mathf.Clamp( count, 0, count );
		if( count > markList.Count )
		{
            for (int i = markList.Count; i < count; i++) 
			{
                var GO = GameObject.Instantiate(markPrefab) as GameObject;
                // A failed instantiate stops creation, which leaves fewer marks than count.
                if (null == GO)
                    return;
                var goTransform = GO.transform;
                goTransform.SetParent(targetImage.transform);
                // Sets the world position to zero; the real placement comes from SortMark.
                goTransform.position = Vector3.zero;
                goTransform.localScale = Vector3.one;	// 가끔씩 거리가 작열지는 경우가 발생하여 그 문제 해결
				// 생성후 리스트에 추가
				markList.Add( GO );
			}
		}
		else
		{
			// Shrinking removes marks from the front of the list.
			int subCount = markList.Count - count;
			for( int i=0; i<subCount; i++ )
			{
				GameObject.Destroy( markList[i] );
			}
			markList.RemoveRange( 0, subCount );
		}
	}

	public void SortMark()
	{
		if( markList.Count <= 0 )
			return;

        float imageWidthSize = targetImage.width;
        float markRangeSize = imageWidthSize - PixcelOffSet_Left - PixcelOffSet_Right;
        markRangeSize -= imageWidthSize * (RelativeOffSet_Left + RelativeOffSet_Right);

        float scaleValue = 0f;
        float fStartPos = 0f; 
        if (count > 1)      // 눈금이 두개 이상이면 좋은데... 한개면 -_-; 1 / (1-1) = 나누기 0이 됨
        {
            if (alignCenter)
            {
                // Example with width 100, no margins and count 3: centered spacing is 100/4 = 25
                // starting from -50, which gives -25, 0 and 25. Uncentered spacing is 100/2 = 50,
                // which gives -50, 0 and 50.
                scaleValue = markRangeSize / (count + 1);
            }
            else
            {
                scaleValue = markRangeSize / (count - 1);
            }
            fStartPos = (PixcelOffSet_Left) + -imageWidthSize * .5f + (imageWidthSize * RelativeOffSet_Left);
        }
        else
        {
            // A single mark sits at this offset. With no margins the offset is 0, the sprite's
            // center.
            fStartPos = PixcelOffSet_Left - PixcelOffSet_Right + (imageWidthSize * RelativeOffSet_Left) + (imageWidthSize * RelativeOffSet_Right);
        }

        for (int i = 0; i < markList.Count; i++)
        {
            var someTrans = markList[i].transform;
            someTrans.gameObject.SetActive(true);

            if (alignCenter)
            {
                // 중앙 기준으로 표시
                someTrans.localPosition = new Vector3(fStartPos + (i + 1) * scaleValue, 0f);
            }
            else
            {
                // 왼쪽부터 표시
                someTrans.localPosition = new Vector3(fStartPos + (i) * scaleValue, 0f);
            }
        }
	}
}
