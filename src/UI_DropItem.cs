/*
 * Places drop-item boxes: SetTotalBoxCount picks one of three serialized position layouts, and
 * each instance's Start moves its first sprite to the next slot using a counter shared by all
 * instances. Refresh zeroes both statics, so it is needed between batches, and SetTotalBoxCount
 * has to run before the instances start or no case matches and nothing moves.
 */
using UnityEngine;

public class UI_DropItem : UIBase {
    private static int _boxCount;
    [SerializeField]
    private UISprite[] _itemSpriteList;
    [SerializeField]
    private float _destoryTime;


    /* 임시 박스 배치 데이터*/
    [SerializeField]
    private Vector3[] box_1 =
    {
        Vector3.zero
    };
    [SerializeField]
    private Vector3[] box_2 =
    {
        Vector3.zero ,
        Vector3.zero ,
    };
    [SerializeField]
    private Vector3[] box_3 =
    {
        Vector3.zero ,
        Vector3.zero ,
        Vector3.zero ,
    };



    private static int _totalBoxCount = 0;

    public static void SetTotalBoxCount(int count)
    {
        // Clamped to 1..3 to match the three layouts: 0 becomes 1, 5 becomes 3.
        _totalBoxCount = Mathf.Clamp(count, 1, 3) ;
    }

    public static void Refresh()
    {
        _totalBoxCount = 0;
        _boxCount = 0;
    }



    // Use this for initialization
    void Start() {
        Vector3[] setBoxPos = null;

        switch (_totalBoxCount)
        {
            case 1:
                setBoxPos = box_1;
                break;
            case 2:
                setBoxPos = box_2;
                break;
            case 3:
                setBoxPos = box_3;
                break;
        }

        if (setBoxPos == null)
            return;

        // With a total of 2: the first box goes to box_2[0], the second to box_2[1], and a third
        // sees _boxCount 2 and keeps its position.
        if (_boxCount >= setBoxPos.Length)
        {
            return;
        }

        _itemSpriteList[0].transform.localPosition = setBoxPos[_boxCount];

        _boxCount++;
    }


    public int GetItemSpriteCount
    {
        get
        {
            if (_itemSpriteList != null)
            {
                return _itemSpriteList.Length;
            }
            return 0;
        }
    }

    public void SetSpriteName(int index, string name)
    {
        if (index >= GetItemSpriteCount)
            return;
        if (_itemSpriteList[index] == null)
            return;
        _itemSpriteList[index].spriteName = name;
    }
}
