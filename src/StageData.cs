/*
 * Defines a stage row and its cutscene steps. CSV_Parser matches each known header and fills its
 * field, parsing compound cells by splitting: ';' separates the parts of a pair or list, '&'
 * separates scene steps, and '|' separates reward entries. Scene cells become StageScene objects
 * whose accessors give a scenario id or a cinema name depending on type. After every column is
 * read, DataConversion turns a "None" spot image path into an empty string.
 */
using System.Globalization;

/// <summary>
/// One cutscene step: type decides whether value is read as a numeric scenario id or as a cinema
/// scene name.
/// </summary>
public class StageScene
{
	public StageSceneType type;
	public string value;

	public StageScene()
	{

	}

	/// <summary>
	/// Returns 0 both for non-scenario steps and for a value that is not an integer, so callers
	/// cannot tell those cases from a real id of 0.
	/// </summary>
	public int GetScenarioSCNID()
	{
		if(type == StageSceneType.Scenario)
		{
			int id = 0;
			if(int.TryParse(value, out id) == true)
			{
				return id;
			}
		}
		return 0;
	}

	/// <summary>
	/// Gives an empty string for any step that is not Cinema.
	/// </summary>
	public string GetCinemaSceneName()
	{
		if(type == StageSceneType.Cinema)
		{
			return value;
		}
		return string.Empty;
	}
}

public class StageData : BaseData
{
	/// <summary>
	/// One reward entry; ratio is the table's integer divided by 10000.
	/// </summary>
	public class RewardData
	{
		public int itemId;
		public int itemCount;
		public float ratio;

		public RewardData() { }
	}

	public int orderId;
	public string name;

	public string	sceneName;
	public string	spotImagePath;

	/// <summary>
	/// Stored as the int value of the parsed StageType, and compared the same way in
	/// StageDataHandler.GetTutorialStage.
	/// </summary>
	public int stageType;

	public int clearScore;
	public int heroScore;
	public int legendScore;
	public int scenarioMaxScore;
	public int survivorPoint;

	public int minPowerMin;
	public int minPowerMax;
	public int maxPowerMin;
	public int maxPowerMax;

	public int startPowerMin;
	public int startPowerMax;

	public float randomBoxProbability;

	public float startRandomBoxTime;
	public float endRandomBoxTime;
	public int randomBoxListID;

	public int difficulty;

	public int startScenarioChapterID;
	public int startScenarioSceneID;
	public int endScenarioChapterID;
	public int endScenarioSceneID;

	public int playerSoldier;

	public int playerMaxHp;
	public int playerAtk;
	public int enemyMaxHp;
	public int enemyAtk;

	public float scenarioEnemyMaxHpRatio;
	public float scenarioEnemyAtkRatio;

	public int cashItemAddSoldier;


	public string bgm;

	public string mapThumbnail;

	public string storyLine;
	/// <summary>
	/// Index of the matched EStageClearConditionType member; left unchanged when the cell names
	/// none of the first six.
	/// </summary>
	public int clearCondition;
	public int clearUseThreshold;
	public int clearConditionTextID;
	public int scenarioClearCount;
	public int scenarioRushMpPerSoldier;

	public uint disableScenarioItem;
	/// <summary>
	/// Empty when the cell is "0", otherwise one item id per ';' part; StageDataHandler maps each
	/// to a unit id.
	/// </summary>
	public int[] newHeroOpenArray;
	public int[] starDefItemArray;

	public StageScene[] stageStartScene1;
	public StageScene[] stageStartScene2;
	public StageScene[] stageStartScene3;
	public StageScene[] stageEndScene1;
	public StageScene[] stageEndScene2;
	public StageScene[] stageEndScene3;

	public RewardData[] reward1stArray;
	public RewardData[] reward2ndArray;
	public RewardData[] rewardOnOffArray;

	public override bool CSV_Parser(string[] headers, string[] inputData, int lineCount)
	{
		int headerLength = headers.Length;
		for (int i = 0; i < headerLength; i++)
		{
			string header = headers[i];
			switch (header)
			{
				case "id":
					id = int.Parse(inputData[i]);
					break;

				case "orderid":
					orderId = int.Parse(inputData[i]);
					break;

				case "nameid":
					name = Singleton<GameDataManager>.Instance.textDataHandler.GetText(int.Parse(inputData[i]));
					break;

				case "scenename":
					sceneName = inputData[i];
					break;

				case "spotimagepath":
					spotImagePath = inputData[i];
					break;

				case "stagetype":
					// Enum.Parse throws if the cell is not a StageType member name.
					StageType type = (StageType)System.Enum.Parse(typeof(StageType), inputData[i]);
					stageType = (int)type;
					break;

				case "clearcondition":
					{
						string str = inputData[i];
						// Compares the cell against the names of enum values 0 through 5 only,
						// case-sensitively; a cell equal to the name of value 2 stores 2.
						for(int enumIndex = 0; enumIndex < 6; enumIndex++)
						{
							EStageClearConditionType condition = (EStageClearConditionType)enumIndex;
							if(str.Equals(condition.ToString()))
							{
								clearCondition = enumIndex;
								break;
							}
						}
					}
					break;

				case "clearusethreshold":
					clearUseThreshold = int.Parse(inputData[i]);
					break;

				case "clearconditiontext":
					clearConditionTextID = int.Parse(inputData[i]);
					break;

				case "scenarioclearcount":
					scenarioClearCount = int.Parse(inputData[i]);
					break;

				case "sce_clear_score":
					clearScore = int.Parse(inputData[i]);
					break;

				case "sce_hero_score":
					heroScore = int.Parse(inputData[i]);
					break;

				case "sce_legend_score":
					legendScore = int.Parse(inputData[i]);
					break;

				case "sce_max_score":
					scenarioMaxScore = int.Parse(inputData[i]);
					break;

				case "survivor_point":
					survivorPoint = int.Parse(inputData[i]);
					break;

				case "minpowermin":
					minPowerMin = int.Parse(inputData[i]);
					break;

				case "minpowermax":
					minPowerMax = int.Parse(inputData[i]);
					break;

				case "maxpowermin":
					maxPowerMin = int.Parse(inputData[i]);
					break;

				case "maxpowermax":
					maxPowerMax = int.Parse(inputData[i]);
					break;

				case "startpowermin":
					startPowerMin = int.Parse(inputData[i]);
					break;

				case "startpowermax":
					startPowerMax = int.Parse(inputData[i]);
					break;

				case "randomboxprobability":
					// Parsed as an integer and stored as a float, so the cell must hold a whole
					// number.
					randomBoxProbability = int.Parse(inputData[i]);
					break;

				case "randomboxtime":
					{
						string tempstr = inputData[i];
						// Expects "start;end", e.g. "10.5;30" gives start 10.5 and end 30; a cell
						// with fewer than two parts makes the indexing throw.
						string[] tempArray = tempstr.Split(';');

						startRandomBoxTime = float.Parse(tempArray[0], CultureInfo.InvariantCulture);
						endRandomBoxTime = float.Parse(tempArray[1], CultureInfo.InvariantCulture);
					}
					break;

				case "randomboxlistid":
					{
						randomBoxListID = int.Parse(inputData[i]);
					}
					break;

				case "difficulty":
					difficulty = int.Parse(inputData[i]);
					break;

				case "scenarioplayersoldier":
					playerSoldier = int.Parse(inputData[i]);
					break;

				case "playermaxhp":
					playerMaxHp = int.Parse(inputData[i]);
					break;

				case "playeratk":
					playerAtk = int.Parse(inputData[i]);
					break;

				case "enemymaxhp":
					enemyMaxHp = int.Parse(inputData[i]);
					break;

				case "enemyatk":
					enemyAtk = int.Parse(inputData[i]);
					break;

				case "scenarioenemymaxhp":
					scenarioEnemyMaxHpRatio = float.Parse(inputData[i], CultureInfo.InvariantCulture);
					break;

				case "scenarioenemyatk":
					scenarioEnemyAtkRatio = float.Parse(inputData[i], CultureInfo.InvariantCulture);
					break;

				case "cashitem_add_soldier":
					cashItemAddSoldier = int.Parse(inputData[i]);
					break;

				case "thumbnail":
					mapThumbnail = inputData[i];
					break;

				case "scenariorushmp":
					scenarioRushMpPerSoldier = int.Parse(inputData[i]);
					break;

				case "bgm":
					bgm = inputData[i];
					break;

				case "stagestartscene":
					{
						// Expects "chapter;scene", e.g. "3;12" gives chapter 3 and scene 12.
						var scenarioStage = inputData[i].Split(';');
						startScenarioChapterID = int.Parse(scenarioStage[0]);
						startScenarioSceneID = int.Parse(scenarioStage[1]);
					}
					break;

				case "stageendscene":
					{
						var scenarioStage = inputData[i].Split(';');
						endScenarioChapterID = int.Parse(scenarioStage[0]);
						endScenarioSceneID = int.Parse(scenarioStage[1]);
					}
					break;

				case "disable_sceitem":
					disableScenarioItem = uint.Parse(inputData[i]);
					break;

				case "newheroopen":
					// A lone "0" means no heroes and yields an empty array rather than a
					// one-element array holding 0.
					if(inputData[i].Equals("0"))
					{
						newHeroOpenArray = new int[0];
					}
					else
					{
						var tempList = inputData[i].Split(';');

						newHeroOpenArray = new int[tempList.Length];
						for(int arrayIndex = 0; arrayIndex < newHeroOpenArray.Length; ++arrayIndex)
						{
							newHeroOpenArray[arrayIndex] = int.Parse(tempList[arrayIndex]);
						}
					}
					break;

				case "stardefitem":
					{
						// No "0" special case here, so "0" yields a one-element array holding 0.
						var tempList = inputData[i].Split(';');

						starDefItemArray = new int[tempList.Length];
						for(int arrayIndex = 0; arrayIndex < starDefItemArray.Length; ++arrayIndex)
						{
							starDefItemArray[arrayIndex] = int.Parse(tempList[arrayIndex]);
						}
					}
					break;

				case "stagestartscene1":
					// Each numbered scene column is parsed on its own into its own array.
					ParseStageScene(inputData[i], out this.stageStartScene1);
					break;

				case "stagestartscene2":
					ParseStageScene(inputData[i], out this.stageStartScene2);
					break;

				case "stagestartscene3":
					ParseStageScene(inputData[i], out this.stageStartScene3);
					break;

				case "stageendscene1":
					ParseStageScene(inputData[i], out this.stageEndScene1);
					break;

				case "stageendscene2":
					ParseStageScene(inputData[i], out this.stageEndScene2);
					break;

				case "stageendscene3":
					ParseStageScene(inputData[i], out this.stageEndScene3);
					break;

				case "storyline":
					// The cell is a text id; the stored storyLine is the resolved text.
					SetStoryLine(int.Parse(inputData[i]));
					break;

				case "reward_1st":
					ParseReward(inputData[i], out this.reward1stArray);
					break;

				case "reward_2nd":
					ParseReward(inputData[i], out this.reward2ndArray);
					break;

				case "reward_onoff":
					ParseReward(inputData[i], out this.rewardOnOffArray);
					break;
			}
		}

		// Runs after the loop, so it sees the final spotImagePath whatever the column order.
		this.DataConversion( this );

		return true;
	}

	/// <summary>
	/// Splits steps on '&amp;' and each step on ';' into type and value, e.g.
	/// "Cinema;Intro&amp;Scenario;7" gives two steps. A step that does not split into exactly two
	/// parts leaves a null slot at its position, so the array length still equals the number of
	/// steps.
	/// </summary>
	private void ParseStageScene(string intputData, out StageScene[] stageStartScene)
	{
		var tempList = intputData.Split('&');

		stageStartScene = new StageScene[tempList.Length];
		for(int arrayIndex = 0; arrayIndex < tempList.Length; ++arrayIndex)
		{
			var tempData = tempList[arrayIndex].Split(';');

			if( tempData.Length != 2 )
				continue;

			stageStartScene[arrayIndex] = new StageScene();
			// Enum.Parse is case-sensitive here and throws on a name that is not a StageSceneType
			// member.
			stageStartScene[arrayIndex].type = (StageSceneType)System.Enum.Parse(typeof(StageSceneType), tempData[0]);
			stageStartScene[arrayIndex].value = tempData[1];
		}
	}

	private void SetStoryLine(int textId)
	{
		this.storyLine = Singleton<GameDataManager>.Instance.textDataHandler.GetText(textId);
	}

	private void DataConversion(StageData data)
	{
		if( data.spotImagePath.Equals( "None" ) == true )
			data.spotImagePath = string.Empty;
	}

	/// <summary>
	/// Splits entries on '|' and each into itemId;count;ratio, e.g. "101;5;2500" gives item 101,
	/// count 5, ratio 0.25. Every entry needs all three numeric parts.
	/// </summary>
	private void ParseReward(string inputStr, out RewardData[] rewardData)
	{
		var rewardList = inputStr.Split('|');

		rewardData = new RewardData[rewardList.Length];
		for(int arrayIndex = 0; arrayIndex < rewardList.Length; ++arrayIndex)
		{
			var tempList = rewardList[arrayIndex].Split(';');

			rewardData[arrayIndex] = new RewardData();
			rewardData[arrayIndex].itemId = int.Parse(tempList[0]);
			rewardData[arrayIndex].itemCount = int.Parse(tempList[1]);
			// Dividing by a float literal keeps the fraction; integer division would turn
			// 2500/10000 into 0.
			rewardData[arrayIndex].ratio = int.Parse(tempList[2]) / 10000.0f;
		}
	}

	/// <summary>
	/// Matches the resolved display name ignoring case, so "forest" matches "Forest".
	/// </summary>
	public override bool IsMyData(string name)
	{
		return string.Compare(this.name, name, true) == 0 ? true : false;
	}
}
