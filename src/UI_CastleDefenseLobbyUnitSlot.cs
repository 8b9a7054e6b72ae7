/*
 * Keeps at most one unit card per slot. CreateCard instantiates the prefab under this slot at the
 * given scale only when no card exists. EmptySlot shows the empty marker and destroys the card.
 */
using UnityEngine;

public class UI_CastleDefenseLobbyUnitSlot : MonoBehaviour {

	public GameObject objEmptySlot;
	public UI_UnitCard unitCard;
	
	public void CreateCard(UI_UnitCard prefabCard, float scale)
	{
		if(null != unitCard)
			return;
		
		unitCard = Instantiate(prefabCard) as UI_UnitCard;
		unitCard.transform.SetParent(transform);
		unitCard.transform.localScale = new Vector3(scale, scale, 1.0f);
		unitCard.transform.localPosition = Vector3.zero;
	}
	
	
	public void EmptySlot()
	{
		if(null == unitCard)
			return;
		
		objEmptySlot.SetActive(true);
		if(null != unitCard)
		{
			Destroy(unitCard.gameObject);
			unitCard = null;
		}
	}
}
