/*
 * Met when the bookshelf's big-book map is open for themeID, or for any theme when always is set.
 * Init takes the bookshelf from the scenario lobby UI, subscribes, and then checks the current
 * state so that a map already open counts. Later openBookMapEvent calls overwrite the flag with
 * each opened theme.
 */
using UnityEngine;

public class TutorialConditionOpenThemeMap : TutorialCondition
{
    private UI_BookShelf _bookShelf;

    public bool always;
    public int themeID;
    public bool sucess;

    public override void Init()
    {
        if (Singleton<UIManager>.Instance.GetUI<UI_ScenarioLobby>("ScenarioLobby") != null)
        {
            this._bookShelf = Singleton<UIManager>.Instance.GetUI<UI_ScenarioLobby>("ScenarioLobby").bookShelf;
        }
        this.AddEvent();
        if (null != this._bookShelf && this._bookShelf.isAppearBigBook)
        {
            if (this.always)
            {
                this.sucess = true;
            }
            else
            {
                ThemeData currentThemeData = this._bookShelf.GetCurrentThemeData();
                // With no current theme data, the flag keeps its earlier value.
                if (currentThemeData != null)
                {
                    this.sucess = (currentThemeData.id == this.themeID);
                }
            }
        }
    }

    public override bool UpdateCondition()
    {
        return this.sucess;
    }

    public void OnNotifyOpenThemeMap(int openThemeID)
    {
        // Example: with themeID 3, opening theme 3 sets true, and a later opening of theme 5 sets
        // false again.
        this.sucess = (this.always || this.themeID == openThemeID);
    }

    private void OnDestroy()
    {
        this.RemoveEvent();
    }

    private void AddEvent()
    {
        if (null == this._bookShelf)
        {
            return;
        }
        // Removing before adding keeps a single registration even if AddEvent runs twice, because
        // removing an absent delegate has no effect.
        this._bookShelf.openBookMapEvent -= this.OnNotifyOpenThemeMap;
        this._bookShelf.openBookMapEvent += this.OnNotifyOpenThemeMap;
    }

    private void RemoveEvent()
    {
        if (null == this._bookShelf)
        {
            return;
        }
        this._bookShelf.openBookMapEvent -= this.OnNotifyOpenThemeMap;
    }
}
