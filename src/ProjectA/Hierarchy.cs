/*
 * Holds string constants naming objects, and slash-separated paths to nested objects, so that
 * every lookup spells them the same way. Each path starts at its top-level name.
 */
namespace ProjectA
{
	public class Hierarchy
	{
		public const string ProjectA = "ProjectA";
		public const string GameFramework = "GameFramework";
		public const string Stage = "Stage";
		public const string StageResource = "StageResource";
		/// <summary>
		/// These paths begin at the Stage root, so that name must not change unless they change
		/// with it.
		/// </summary>
		public const string Stage_UnitRoot = "Stage/UnitRoot";
		public const string Stage_UnitRoot_StaticUnits = "Stage/UnitRoot/StaticUnits";
		public const string Stage_UnitRoot_DynamicUnits = "Stage/UnitRoot/DynamicUnits";
		public const string Stage_TriggerRoot = "Stage/TriggerRoot";
		public const string Stage_CinematicRoot = "Stage/CinematicRoot";
		/// <summary>
		/// The MainStage paths hang under the ProjectA root, not under Stage.
		/// </summary>
		public const string MainStage = "ProjectA/MainStage";
		public const string MainStage_UnitRoot = "ProjectA/MainStage/UnitRoot";
		public const string MainStage_TriggerRoot = "ProjectA/MainStage/TriggerRoot";
		public const string PlayerPost = "ProjectA/PlayerPost";
		public const string SoldierLauncher = "Stage/StageDeviceRoot/PF_SoldierLauncher";
		public const string BackGroundTex = "ProjectA/BackgroundTex";
		public const string ScenarioDataManager = "GameFramework/ScenarioDataManager";
	}
}
