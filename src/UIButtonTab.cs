/*
 * Makes a group of buttons act as exclusive tabs. Awake wires each button's click to TabClick with
 * that button's index and records its starting local position. TabClick marks only the chosen
 * button as selected, raises it by pressHeight and recolors every label. Start selects defaultTab
 * unless a tab was already chosen, and SetTab goes through the button's own click message so it
 * follows the same path.
 */
#region

using System;
using UnityEngine;

#endregion

[Serializable]
public class UIButtonTab : UIBase
{
    public UIButton[] tabButtonArray;
    /// <summary>
    /// Rest positions captured in Awake. TabClick always offsets from these, so repeated clicks
    /// never add up height.
    /// </summary>
    private Vector3[] _srcPosArray;
    private int _tabIndex;

    private bool _initializedClick;
    public Color normalTextColor = new Color(0.73046875f, 0.6953125f, 0.5859375f);
    public int pressHeight;
    public Color selectedTextColor = new Color(1.0f, 1.0f, 1.0f);
    public int defaultTab;

    #region Default Methods

    void Awake()
    {
        var cntTab = tabButtonArray.Length;

        _srcPosArray = new Vector3[cntTab];

        for (var indexTab = 0; indexTab < cntTab; indexTab++)
        {
            var tabButton = tabButtonArray[indexTab];

            EventDelegate tabClickDelegate = new EventDelegate(this, "TabClick");
            // Each delegate passes its loop index as TabClick's int argument, e.g. the third
            // button calls TabClick(2).
            tabClickDelegate.parameters[0].value = indexTab;

            EventDelegate.Add(tabButton.onClick, tabClickDelegate);

            _srcPosArray[indexTab] = tabButton.transform.localPosition;
        }
    }

    void Start()
    {
        // Skipped if a click or SetTab already ran before Start, so the default does not override
        // that choice.
        if (!_initializedClick)
        {
            TabClick(defaultTab);
        }
    }

    #endregion

    #region implement

    public void TabClick(int index)
    {
        // An index outside the array selects nothing and leaves every button at its rest position
        // with the normal color.
        for (var loopCount = 0; loopCount < tabButtonArray.Length; loopCount++)
        {
            tabButtonArray[loopCount].selected = loopCount == index;
            tabButtonArray[loopCount].transform.localPosition = loopCount == index
                ? _srcPosArray[loopCount] + new Vector3(0, pressHeight, 0)
                : _srcPosArray[loopCount];


            UILabel tabLabel = tabButtonArray[loopCount].GetComponentInChildren<UILabel>();
            if (null != tabLabel)
            {
                tabLabel.color = tabButtonArray[loopCount].selected ? selectedTextColor : normalTextColor;
            }

#region Refresh tab button font style

            tabButtonArray[loopCount].gameObject.SetActive(false);
            tabButtonArray[loopCount].gameObject.SetActive(true);

#endregion
        }

        _tabIndex = index;
        _initializedClick = true;
    }

    public void SetTab(int index)
    {
        // Relies on the button's OnClick to fire onClick, which leads to TabClick; an index
        // outside the array throws here.
        tabButtonArray[index].SendMessage("OnClick");
        return;
    }

    public int GetTabIndex()
    {
        return _tabIndex;
    }

#endregion
}
