/*
 * Fills a row of hero slots from the equipped castle defense units and drives the deck Animator.
 * Awake builds the slots once. Each enable passes the running counter to the Animator and fires
 * OnInit. UpdateHeroSlot fires Next and advances that counter.
 */
using System.Collections.Generic;
using UnityEngine;

public class UI_CastleDefenseInGameDeck : UIBase
{
    const string OnInitTrigger = "OnInit";
    const string NumberTrigger = "Number";
    
    public List<UICastleDefenseInGameHeroSlot> heroList;

    /// <summary>
    /// Counts UpdateHeroSlot calls and is reset only by InitHeroData, so its value carries over
    /// when the object is disabled and enabled again.
    /// </summary>
    private int number;

    public UIPanel Panel { get; set; }

    void Awake()
    {
        Panel = GetComponent<UIPanel>();
        InitHeroData();
    }

    void OnEnable()
    {
        var animation = GetComponent<Animator>();
        // Number is set before OnInit fires, so the triggered transition can read the current
        // count.
        animation.SetInteger(NumberTrigger, number);
        animation.SetTrigger(OnInitTrigger);
    }

    void InitHeroData()
    {
        number = 0;
        
        var units = Singleton<NetDataManager>.Instance.CastleDefense.equippedHeroArray;
        // Every slot is hidden first, so slots with no matching hero stay hidden.
        for (var i = 0; i < heroList.Count; i++)
        {
            heroList[i].gameObject.SetActive(false);
        }
        
        for (var i = 0; i < units.Length; i++)
        {
            cCastleDefenseUnit data = units[i];

            if(data.unitType != (int)DefUnitType.Hero)
                continue;

            // Slot values start at 1, so slot 0 matches no list entry and is skipped.
            if(data.slot == 0)
                continue;

            // For example, slot 3 fills heroList[2]. Slots beyond the list are ignored.
            var index = data.slot - 1;
            if(!heroList.IsValidIndex(index))
                continue;

            heroList[index].gameObject.SetActive(true);

            heroList[index].SetData(data);
            
        }
    }

    public void UpdateHeroSlot()
    {
        var animation = GetComponent<Animator>();
        animation.SetTrigger("Next");
        // The new count reaches the Animator only on the next OnEnable.
        number += 1;
    }

    public void CloseAllHeroSlot()
    {
    }
}
