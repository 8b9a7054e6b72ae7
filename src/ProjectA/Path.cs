namespace ProjectA
{
	public class Path
	{
#if PROJECT_DOWNLOADABLE_RESOURCE
		public const string PF_StageDevice = "";
		public const string PF_Structure = "2.Unit/1.Structure";
		public const string PF_Creature = "2.Unit/2.Creature";
		public const string PF_Player = "2.Unit/3.Player";
		public const string PF_Structure_Ani = "2.Unit/1.Structure/Ani";
		public const string PF_Structure_Gimmick = "2.Unit/1.Structure/Gimmick";
		public const string PF_Custom = "2.Unit/4.Custom";

		public const string Materials = "";
		public const string Materials_StageMaterials = "2.Materials/1.StageMaterials";
		public const string Materials_UnitMaterials = "2.Materials/2.UnitMaterials";
		public const string Materials_UIMaterials = "2.Materials/3.UiMaterials";
		public const string Materials_UICastleDefense = "2.Materials/3.UiMaterials/CastleDefense";

		public const string PF_GameData = "7.GameDatas";

		public const string LightMap = "8.LightMap";

		public const string PF_Sound = "6.Sounds";
		public const string PF_Fx = "FX/Prefabs";
		public const string PF_Fx_UI = "FX/1.Prefabs/4.UI";
		public const string PF_UI = "5.UI";
		public const string PF_UI_ScenarioLobby = "5.UI/ScenarioLobby";
		public const string PF_UI_MapSpotIcon = "5.UI/ScenarioLobby/MapIcons";

		public const string PF_Tutorial = "9.Tutorial";
		public const string PF_TextID = "7.GameDatas/Localize";

		public const string PF_Texture = "5.Textures";
		public const string PF_UITexture = "5.Textures/3.UI";

		public const string PF_Texture_UI_BossPageImage = "5.Textures/3.UI/BossPageImage";
		public const string PF_Texture_UI_BackGround = "5.Textures/3.UI/BackGround";
		public const string PF_Texture_UI_Title = "5.Textures/3.UI/PlayerTitle";
		public const string PF_Texture_UI_Character = "5.Textures/3.UI/Scenario/Character";
		public const string PF_Texture_UI_Thumbnail = "5.Textures/3.UI/Scenario/Background/Thumbnail";
		public const string PF_Texture_UI_HeroPortrait = "5.Textures/3.UI/HeroPortrait";
		public const string PF_Texture_UI_HeroRace = "5.Textures/3.UI/HeroRaceIcon";
		public const string PF_Texture_UI_Icon = "5.Textures/3.UI/Icon";

		public const string PF_Manager = "9.Manager";

		public const string PF_Font = "4.Fonts";

		public const string PF_UIAtlas = "Sprites";
#else
		public const string PF_StageDevice = "1.Prefabs/1.StageDevice";
		public const string PF_Structure = "1.Prefabs/2.Unit/1.Structure";
		public const string PF_Creature = "1.Prefabs/2.Unit/2.Creature";
		public const string PF_Player = "1.Prefabs/2.Unit/3.Player";
		public const string PF_Structure_Ani = "1.Prefabs/2.Unit/1.Structure/Ani";
		public const string PF_Structure_Gimmick = "1.Prefabs/2.Unit/1.Structure/Gimmick";
		public const string PF_Custom = "1.Prefabs/2.Unit/4.Custom";

		public const string Materials = "2.Materials";
		public const string Materials_StageMaterials = "2.Materials/1.StageMaterials";
		public const string Materials_UnitMaterials = "2.Materials/2.UnitMaterials";
		public const string Materials_UIMaterials = "2.Materials/3.UiMaterials";
		public const string Materials_UICastleDefense = "2.Materials/3.UiMaterials/CastleDefense";

		public const string PF_GameData = "7.GameDatas";

		public const string LightMap = "8.LightMap";

		public const string PF_Sound = "6.Sounds";
		public const string PF_Fx = "11.FX/1.Prefabs";
		public const string PF_Fx_UI = "11.FX/1.Prefabs/4.UI";
		public const string PF_UI = "1.Prefabs/5.UI";
		public const string PF_UI_ScenarioLobby = "1.Prefabs/5.UI/ScenarioLobby";
		public const string PF_UI_MapSpotIcon = "1.Prefabs/5.UI/ScenarioLobby/MapIcons";

		public const string PF_Tutorial = "1.Prefabs/9.Tutorial";
		public const string PF_TextID = "7.GameDatas/Localize";

		public const string PF_Texture = "5.Textures";
		public const string PF_UITexture = "5.Textures/3.UI";

		public const string PF_Texture_UI_BossPageImage = "5.Textures/3.UI/BossPageImage";
		public const string PF_Texture_UI_BackGround = "5.Textures/3.UI/BackGround";
		public const string PF_Texture_UI_Title = "5.Textures/3.UI/PlayerTitle";
		public const string PF_Texture_UI_Character = "5.Textures/3.UI/Scenario/Character";
		public const string PF_Texture_UI_Thumbnail = "5.Textures/3.UI/Scenario/Background/Thumbnail";
		public const string PF_Texture_UI_HeroPortrait = "5.Textures/3.UI/HeroPortrait";
		public const string PF_Texture_UI_HeroRace = "5.Textures/3.UI/HeroRaceIcon";
		public const string PF_Texture_UI_Icon = "5.Textures/3.UI/Icon";

		public const string PF_Manager = "1.Prefabs/9.Manager";

		public const string PF_Font = "1.Prefabs/10.Fonts";

		public const string PF_UIAtlas = "12.UIAtlas";
#endif
		public const string prefab_ui = PF_UI;
		public const string s = "/";
	}
}
