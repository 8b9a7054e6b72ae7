/// <summary>
/// Spawns one hidden normal boss unit and one hidden strong boss unit for each entry in the prefab
/// lists, using the stage's soldier launcher. It then hands out those units by race. Init has to
/// run before the getters, because it fills the arrays they index.
/// </summary>
[System.Serializable]
public class BossRoot : MonoBehaviourExtend
{
	public UnityEngine.GameObject[] bossNormalCharacters;
	public UnityEngine.GameObject[] bossStrongCharacters;
	public WaveUnit[] bossCharacters;
	
	private GameObjectExtend[] bossNormalCharactersEx;
	private GameObjectExtend[] bossStrongCharactersEx;
	
	public void Init()
	{
		SoldierLauncher soldierLauncher = Singleton<StageManager>.Instance.GetSoldierLauncher();

		UnityEngine.Vector3 pos = soldierLauncher.trans.position;
		// The spawn depth is held at -0.2 or lower. A launcher at z = 0 spawns at -0.2, while one
		// at -1 keeps -1.
		if (pos.z > -0.2f)
		{
			pos.z = -0.2f;
		}
		
		bossNormalCharactersEx = new GameObjectExtend[bossNormalCharacters.Length];
		bossStrongCharactersEx = new GameObjectExtend[bossStrongCharacters.Length];
	
		for (int i = 0; i < bossNormalCharacters.Length; ++i)
		{
			bossNormalCharactersEx[i] = soldierLauncher.CreatePlayer(bossNormalCharacters[i], pos).GetComponent<GameObjectExtend>();
			bossNormalCharactersEx[i].gameObject.SetActive(false);
			bossStrongCharactersEx[i] = soldierLauncher.CreatePlayer(bossStrongCharacters[i], pos).GetComponent<GameObjectExtend>();
			bossStrongCharactersEx[i].gameObject.SetActive(false);
			
			// Each normal and strong pair goes to the launcher together, after both are spawned
			// and hidden.
			soldierLauncher.PrepareSoldiers(bossNormalCharactersEx[i], bossStrongCharactersEx[i]);
		}
	}
	
	public GameObjectExtend GetWaveNormalCharacter(DefRaceType defRaceType)
	{
		// The race enum's integer value is the index, so the prefab lists have to be ordered by
		// that enum.
		return bossNormalCharactersEx[(int)defRaceType];
	}
	
	public GameObjectExtend GetWaveStrongCharacter(DefRaceType defRaceType)
	{
		return bossStrongCharactersEx[(int)defRaceType];
	}
}
