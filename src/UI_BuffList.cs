/*
 * Shows up to MAX_BUFFCOUNT active buffs in a grid of pooled icons. Awake lays out colCount by
 * rowCount icons. Each frame, Update rebuilds the buff list from the StageManager lists of four
 * target types, then shows, fills or hides each icon by its position in that list.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class UI_BuffList : UIBase {
    // 1) 버프 리스트
    public const int MAX_BUFFCOUNT = 8;
    
	public Transform basicCoordinate;

    UI_Icon[] _uiIconArray;
    string _iconSuffix;

    public int iconWidth = 42;
    public int iconHeight = 42;
    public int colCount = 4;
    public int rowCount = 2;

    public void Awake()
    {
        // The grid must hold at least MAX_BUFFCOUNT icons because Update reads indexes 0 to 7; the
        // defaults give 4 * 2 = 8.
        int buffIconCount = colCount * rowCount;
        _uiIconArray = new UI_Icon[buffIconCount];
        for (int i = 0; i < buffIconCount; ++i)
        {
            _uiIconArray[i] = Singleton<UIManager>.Instance.CreateIcon(); //pool 이용하는 중
            if (_uiIconArray[i] != null)
            {
                _uiIconArray[i].gameObject.SetActive(false);
                int tempRow = i / colCount;
                int tempCol = i % colCount;
                _uiIconArray[i].gameObject.name = "UI_Icon" + i.ToString();
                _uiIconArray[i].gameObject.transform.parent = basicCoordinate;
                // Icons fill rows left to right, going down from basicCoordinate; e.g. icon 5 is
                // row 1, column 1, at (42, -42) with the default size.
                _uiIconArray[i].gameObject.transform.localPosition = new Vector3(tempCol * iconWidth, -(tempRow * iconHeight), 0);
                _uiIconArray[i].gameObject.transform.localScale = Vector3.one;
                _uiIconArray[i].SetPosStackCount(new Vector2(iconWidth, iconHeight), new Vector2(-3, -3), 18);
            }
        }

        _iconSuffix = iconWidth.ToString() + "x" + iconHeight.ToString() + "_Icon";
    }

    List<Buff> _uiBuffList = new List<Buff>();
    /// <summary>
    /// Only the first of Update's four calls passes allRemove as true, so the other target types
    /// append to its list. From each of the four dictionaries given by GetAllBuffs, every non-empty
    /// group adds its first buff, or all its buffs when mix is MultipleApplicationsOfSameGroup.
    /// </summary>
    void FillUIBuffList(bool allRemove, BuffTargetType buffTargetType)
    {
        if (allRemove)
            _uiBuffList.Clear();

        if (_uiBuffList.Count > MAX_BUFFCOUNT)
            return;

        BuffList buffList = Singleton<StageManager>.Instance.GetBuffList(buffTargetType);
        if (buffList != null)
        {
            Dictionary<int,List<Buff>>[] list = buffList.GetAllBuffs();
            for (int listIndex = 0; listIndex < 4; ++listIndex)
            {
                Dictionary<int, List<Buff>> dicBuff;
                dicBuff = list[listIndex];
                for (int i = 0; i < dicBuff.Count; ++i)
                {
                    List<Buff> quickBuffList = dicBuff.ElementAt(i).Value;
                    if (quickBuffList.Count == 0)
                        continue;

                    BuffData buffData = quickBuffList[0].GetOriginBuffData();
                    BuffType newBuffType = buffData.buffType;
                    _uiBuffList.Add(quickBuffList[0]);
                    if (buffData.mix == BuffMixType.MultipleApplicationsOfSameGroup)
                    {
                        for (int j = 1; j < quickBuffList.Count;++j)
                        {
                            _uiBuffList.Add(quickBuffList[j]);
                        }
                    }

                    // This break leaves only the current dictionary, so later dictionaries and
                    // calls can still add entries. The list can therefore exceed MAX_BUFFCOUNT,
                    // and Update shows just the first eight.
                    if (_uiBuffList.Count > MAX_BUFFCOUNT)
                        break;
                }
            }

        }
    }

    void BlinkBuffIcon(float remainTime, UISprite buffIcon)
    {
        if (remainTime >= 3f)
        {
            buffIcon.alpha = 1;
            return;
        }

        // With under three seconds left, the alpha follows the absolute sine of remainTime * 270,
        // so the icon blinks as its time runs out.
        buffIcon.alpha = Mathf.Abs(MathUtil.SinTable(remainTime * 270));
    }

   


    // Update is called once per frame
    void Update () 
    {
        FillUIBuffList(true, BuffTargetType.ALL_UNIT);
        FillUIBuffList(false, BuffTargetType.ALL_PLAYER);
        FillUIBuffList(false, BuffTargetType.ALL_STRONGPLAYER);
        FillUIBuffList(false, BuffTargetType.ALL_ENEMY);
        
		int count = _uiBuffList.Count;
        for (int i = 0; i < MAX_BUFFCOUNT; ++i)
        {
            if (i < count)
            {
                if (!_uiIconArray[i].cachedGameObject.activeSelf)
                    _uiIconArray[i].cachedGameObject.SetActive(true);
                _uiIconArray[i].SetIcon(_uiBuffList[i].originBuffData, 0, 0f, 0, UI_Icon.noHaveCountStyle, UI_Icon.defaultFormat);
                _uiIconArray[i].SetStackCount(_uiBuffList[i].stackCount);
                _uiIconArray[i].SetRemainTime(_uiBuffList[i]);
            }
            else
            {
                if (_uiIconArray[i].cachedGameObject.activeSelf)
                    _uiIconArray[i].cachedGameObject.SetActive(false);
            }
        }
    }

    public void AddBuff(ItemBuff buff)
    {
    }

    public void ClearBuff()
    {
    }
}
