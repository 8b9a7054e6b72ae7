/*
 * Status screen panel that tracks the selected view mode and shows that mode's title text.
 * Selection comes from the tab notifications or from SelectStatusView, and the close notification
 * asks UIManager to destroy the panel by its registered name.
 */
using UnityEngine;
using JsonFx.Json;

public class UI_StatusInfo : UIBase
{
    public UILabel labelLevelATK;
    public UILabel labelLevelHP;
    public UILabel labelLevelMP;

    public UILabel labelAchieveATK;
    public UILabel labelAchieveHP;
    public UILabel labelAchieveMP;

    public UILabel labelTotalATK;
    public UILabel labelTotalHP;
    public UILabel labelTotalMP;

    public UISprite imageIncreaseATK;
    public UISprite imageIncreaseHP;
    public UISprite imageIncreaseMP;

    public UIButtonTab buttonTab;
    public UILabel labelSelectMode;

    private EStatusViewMode selectViewType = EStatusViewMode.None;

    public void SelectStatusView( EStatusViewMode viewType , bool selectTab = false )
    {
        // Reselecting the current mode is ignored, so the tab click and the text refresh run only
        // on a real change.
        if( selectViewType == viewType )
            return;
        selectViewType = viewType;

        // Pass selectTab true when selecting from code so the tab control shows the same mode; the
        // tab notifications use the default false.
        if( selectTab )
            buttonTab.TabClick( (int)viewType );
        
        UpdateStatusInfo();
    }

    private void UpdateStatusInfo()
    {
        if( selectViewType == EStatusViewMode.Scenario || selectViewType == EStatusViewMode.DefCastle )
        {
            if( selectViewType == EStatusViewMode.Scenario )
                labelSelectMode.text = Singleton<GameDataManager>.Instance.textDataHandler.GetText( 2354 );
            else
                labelSelectMode.text = Singleton<GameDataManager>.Instance.textDataHandler.GetText( 2355 );
        }
    }

    public void Notify_SelectScenarioTab()
    {
        SelectStatusView( EStatusViewMode.Scenario );
    }

    public void Notify_SelectDefCastleTab()
    {
        SelectStatusView( EStatusViewMode.DefCastle );
    }

    public void Notify_CloseStatusInfo()
    {
        Singleton<UIManager>.Instance.DestroyUI( "StatusInfo" );
    }
}
