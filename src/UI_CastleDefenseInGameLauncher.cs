/*
 * Only holds public references for the in-game launcher view and defines no behaviour of its own.
 */
using UnityEngine;
using ProjectA;

public class UI_CastleDefenseInGameLauncher : UIBase
{
	public UISprite        _SpriteUnitPortrait;
	public UISprite        _SpriteRaceFrame;
	public GameObject      _SkillObj;
	public string          _HeroChangeFX;
	public UI_BuffIconManager _BuffIconManager;
	public GameObject GroupStageBuffImage;
}
