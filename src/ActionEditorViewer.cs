/*
 * Runs a preview scene for unit action animations. Start loads every unit prefab from four
 * resource folders into one list, and OnGUI shows them as paged buttons, plus one button for each
 * action of the unit on screen. ChangeUnit rebuilds the shown unit from the list entry at
 * _unitArrayIdx: it wraps the prefab under a fresh holder object with a Player component and sets
 * the action list read from the UnitPrefabData file. Update drives the unit's per-frame update
 * and, with the loop toggle on, replays the last chosen action each time its duration runs out.
 */
using System;
using System.Collections.Generic;
using ProjectA;
using UnityEngine;

public class ActionEditorViewer: MonoBehaviour
{
    private UnitPrefabDataHandler _unitPrefabDataHandler;

    /// <summary>
    /// Index into pfUnitList of the unit on screen; ChangeUnit wraps any value that falls past
    /// either end.
    /// </summary>
    private int _unitArrayIdx = 0;
    /// <summary>
    /// Zero-based page of the unit button list, with 15 buttons per page.
    /// </summary>
    private int _unitArrayPage = 0;
    /// <summary>
    /// Empty holder object created by ChangeUnit; the instantiated prefab is its child, and the
    /// Player component sits on the holder itself.
    /// </summary>
    private GameObject _selectedUnit;
    private bool _loopAction;

    /// <summary>
    /// Seconds since _currentAction was last started, compared with its duration when looping.
    /// </summary>
    private float _currentActionDeltaTime;
    private ActionInfo _currentAction = null;

    /// <summary>
    /// Prefabs in load order: players, creatures, animated structures, then gimmick structures;
    /// button order and _unitArrayIdx follow this order.
    /// </summary>
    private  List<GameObject> pfUnitList = new List<GameObject>();
    void Start()
    {
        // UnitPrefabData GameData 파일 생성
        _unitPrefabDataHandler = new UnitPrefabDataHandler(EDataType.XML, "7.GameDatas/UnitPrefabData");

        // Each folder is loaded in turn, and its objects are cast to GameObject and appended.
        UnityEngine.Object[] pfUnits;
        pfUnits = Util.ResourceLoadAll<UnityEngine.Object>(Singleton<GameFramework>.Instance.GetResourceType(), "1.Prefabs/2.Unit/3.Player");
        for (int i = 0; i < pfUnits.Length; ++i)
        {
            pfUnitList.Add((GameObject)pfUnits[i]);
        }
        pfUnits = Util.ResourceLoadAll<UnityEngine.Object>(Singleton<GameFramework>.Instance.GetResourceType(), "1.Prefabs/2.Unit/2.Creature");
        for (int i = 0; i < pfUnits.Length; ++i)
        {
            pfUnitList.Add((GameObject)pfUnits[i]);
        }
        pfUnits = Util.ResourceLoadAll<UnityEngine.Object>(Singleton<GameFramework>.Instance.GetResourceType(), "1.Prefabs/2.Unit/1.Structure/Ani");
        for (int i = 0; i < pfUnits.Length; ++i)
        {
            pfUnitList.Add((GameObject)pfUnits[i]);
        }
        pfUnits = Util.ResourceLoadAll<UnityEngine.Object>(Singleton<GameFramework>.Instance.GetResourceType(), "1.Prefabs/2.Unit/1.Structure/Gimmick");
        for (int i = 0; i < pfUnits.Length; ++i)
        {
            pfUnitList.Add((GameObject)pfUnits[i]);
        }
        // Shows the first unit, since _unitArrayIdx starts at 0.
        ChangeUnit();
    }

    void Update()
    {
        if (_loopAction && _currentAction != null)
        {
            // The timer resets only when a replay happens, so with no DynamicUnit on the holder it
            // keeps growing.
            if (_currentActionDeltaTime > _currentAction.duration && _selectedUnit != null)
            {
                var dynamicUnit = _selectedUnit.GetComponent<DynamicUnit>();
                if (dynamicUnit != null)
                {
                    dynamicUnit.SetVisibleUnit(true, true);
                    dynamicUnit.ResetShader();
                    _currentActionDeltaTime = 0;
                    dynamicUnit.PlayAction(_currentAction.name);
                }
            }
            _currentActionDeltaTime += Time.deltaTime;
        }

        // The unit's UpdateObj gets the frame time here every frame, whether or not looping is on.
        if (_selectedUnit != null)
        {
            var dynamicUnit = _selectedUnit.GetComponent<DynamicUnit>();
            if (dynamicUnit != null)
            {
                dynamicUnit.UpdateObj(Time.deltaTime);
            }
        }
    }

    void ChangeUnit()
    {
        // An index past the end goes to 0, and one below 0 goes to the last entry.
        if (_unitArrayIdx >= pfUnitList.Count)
            _unitArrayIdx = 0;
        if (_unitArrayIdx < 0)
            _unitArrayIdx = pfUnitList.Count - 1;

        // The old holder and its prefab are destroyed, and the action state is cleared so Update
        // does not replay an action from the previous unit.
        Util.Destroy(_selectedUnit);
        _selectedUnit = new GameObject();
        _currentAction = null;
        _currentActionDeltaTime = 0;

        GameObject unit = Instantiate(pfUnitList[_unitArrayIdx]) as GameObject;
        unit.transform.parent = _selectedUnit.transform;

        // Properties are looked up in the children, where the instantiated prefab's components
        // live.
        var player = _selectedUnit.AddComponent<Player>();
        player.actionProperty = player.GetComponentInChildren<ActionProperty>();
        player.modelProperty = player.GetComponentInChildren<ModelProperty>();
        player.modelProperty.Init(player);

        // The entry in the data file named after the prefab supplies the action list, replacing
        // the prefab's own list before Init is called.
        player.actionProperty._actionInfoList = _unitPrefabDataHandler.GetUnitPrefabData(pfUnitList[_unitArrayIdx].name)._actionInfoList;
        player.actionProperty.Init(player);
    }

    void OnGUI()
    {
        // The top row starts at (0, 75) with buttons 100 wide; rc.x steps 100 for each control.
        Rect rc = new Rect(0, 75, 100, 30);
        int horizonUnitCount = 15;

        // < 다음 페이지 >
        if (GUI.Button(rc, "Next Page"))
        {
            // Advances only while more units lie beyond this page, otherwise wraps to the first
            // page. With 20 units, page 0 goes to 1 (20 > 15), and page 1 returns to 0 (20 > 30
            // fails).
            if (pfUnitList.Count > horizonUnitCount * (_unitArrayPage + 1))
            {
                _unitArrayPage++;
            }
            else
                _unitArrayPage = 0;
        }

        // < 이전 페이지 >
        rc.x += 100;
        if (GUI.Button(rc, "Prev Page"))
        {
            _unitArrayPage--;
            // Going below page 0 jumps to Count / 15, which is page 1 with 20 units.
            if (_unitArrayPage < 0)
                _unitArrayPage = pfUnitList.Count / horizonUnitCount;
        }

        // < Data Reload>
        rc.x += 100;
        if (GUI.Button(rc, "Reload Data"))
        {
            // A new handler re-reads the XML file, then the current unit is rebuilt with the fresh
            // action list.
            _unitPrefabDataHandler = new UnitPrefabDataHandler(EDataType.XML, "7.GameDatas/UnitPrefabData");
            ChangeUnit();
        }

        // < Play Loop >
        rc.x += 100;
        _loopAction = GUI.Toggle(rc, _loopAction, "loop Action");

        // < 유닛 버튼들
        Rect rcActionList = new Rect(Screen.width - 300, 0, 300, 30);
        {
            int line = 0;
            // Buttons on this page are the units left after earlier pages, capped at 15; with 20
            // units, page 1 shows 5.
            int remainCnt = (pfUnitList.Count - horizonUnitCount * _unitArrayPage);
            int pageListCnt = remainCnt;
            if (remainCnt > horizonUnitCount)
                pageListCnt = horizonUnitCount;
            for (int i = 0; i < pageListCnt; ++i)
            {
                // Unit buttons stack down the right edge in a column 300 wide, 30 pixels apart.
                rcActionList.y = line * 30;
                if (GUI.Button(rcActionList, pfUnitList[horizonUnitCount * _unitArrayPage + i].name))
                {
                    _unitArrayIdx = horizonUnitCount * _unitArrayPage + i;
                    ChangeUnit();
                }

                line++;
            }
        }

        // < Action Play 버튼들 >
        rc.x = 0;
        // Action buttons are drawn only when the holder has a DynamicUnit with an ActionProperty
        // among its children.
        var dynamicUnit = _selectedUnit.GetComponent<DynamicUnit>();
        if (dynamicUnit == null)
            return;

        var actionProperty = dynamicUnit.GetComponentInChildren<ActionProperty>();
        if (actionProperty == null)
            return;

        foreach (var action in actionProperty._actionInfoDic)
        {
            // rc.y starts at 75, so the first action button sits at 105, just under the top row,
            // and each next one is 30 lower.
            rc.y += 30;
            if (GUI.Button(rc, action.Key))
            {
                dynamicUnit.SetVisibleUnit(true, true);
                dynamicUnit.ResetShader();

                // Stored so Update can replay this action in loop mode, with the timer restarting
                // from 0.
                _currentAction = dynamicUnit.GetAction(action.Key);
                _currentActionDeltaTime = 0;
                dynamicUnit.PlayAction(action.Key);
            }
        }
    }

    void OnApplicationQuit()
    {
    }
}
