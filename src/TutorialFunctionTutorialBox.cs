using System;
using UnityEngine;

[Serializable]
public class TutorialBoxData
{
	public Texture2D texture;											// raw image / only ui dir user can use it.
	public float visibleTime;											// how long view image.
	public string tutorialText;											// tutorial info text
	[HideInInspector] public float accumTime;
}

public class TutorialFunctionTutorialBox : TutorialFunction
{
	public string title = null;
	public float tutorialTextUpperMargine = 0f;
	public bool showBlackShadow = false;
	/// <summary>
	/// A value of 0 lets the box size itself.
	/// </summary>
	public int fixWidth = 0;  //0==auto
	public int fixHeight = 0; //0==auto
	public bool dontRecalcPos = false;
	public TutorialBoxData[] tutorialBoxDataArray = null;

	protected override void OnUpdateFunction(   )
	{
		// Time Stop.
		Singleton< TutorialManager >.Instance.TutorialBoxTimerKey = Singleton< TimeManager >.Instance.SetTimeScale( 0f );
		
		UI_TutorialBox ui = Singleton< UIManager >.Instance.CreateUI< UI_TutorialBox >( "TutorialBox", true, true, null, true );
		
		ui.fixWidth = fixWidth;
		ui.fixHeight = fixHeight;
		ui.visibleBlackShadow = showBlackShadow;
		ui.dontRecalcPos = dontRecalcPos;
		ui.centerVertMargine = tutorialTextUpperMargine;

		ui.tutorialBoxDataArray = tutorialBoxDataArray;
		// The title is a numeric text id. A null or non-numeric title leaves the title empty.
		int titleId;
		ui.labelTitle.text = int.TryParse( title, out titleId ) ? Singleton< GameDataManager >.Instance.textDataHandler.GetText( titleId ) : string.Empty;

		// The listener is subscribed before Init, so the end of the box is always reported to
		// TutorialManager.
		ui.endListener += Singleton< TutorialManager >.Instance.EndTutorialBox;
		ui.Init( );
	}
}
