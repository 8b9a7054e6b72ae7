/*
 * Stores one league member for a rank-up display and shows that member's name. The portrait
 * texture is not set here.
 */
using UnityEngine;

public class UIDefLeagueRankUpSlot : MonoBehaviour
{
	public GameObject objRoot;
	public UILabel labelName;
	public UITexture texturePortrait;
	public cDefLeagueMember leagueMember;

	public void SetData(cDefLeagueMember data)
	{
		leagueMember = data;
		this.labelName.text = data.playerName;
	}
}
