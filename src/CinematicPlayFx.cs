/*
 * Spawns the effect prefab held by a CinematicPlayFxData on the given object. The effect is placed
 * relative to a node found by name under this component's transform. Nothing happens outside play
 * mode, or when the data or its prefab is missing. Attach mode parents the effect to the node and
 * uses local offsets. Otherwise the effect sits at the node's world position plus the offset.
 * Rotation is one of three: a fixed world rotation, the node's angles plus the offset, or a local
 * rotation.
 */
using UnityEngine;

public class CinematicPlayFx : MonoBehaviourExtend {

    public Transform SearchFxNode( Transform current, string name)
    {
        // The name "Owner" stands for this transform itself and skips the hierarchy search.
        if (name == "Owner")
        {
           return current;
        }
        else
        {
            return ProjectA.Util.SearchHierarchyNode(current, name);
		}
    }
	public void PlayFx(GameObject go)
	{
        //for editor mode (don't play fx in editor mode)

        if( Application.isPlaying == false )
		{
			return;
		}
        
		CinematicPlayFxData	playFxData = go.GetComponent<CinematicPlayFxData>();
		if( playFxData == null )
		{
			return;
		}
		
		if( playFxData.pfFx == null )
		{
			return;
		}
		
		FxParamData paramData = playFxData.paramData;
		
		GameObject effect = (GameObject)GameObject.Instantiate(playFxData.pfFx, Vector3.zero, Quaternion.identity);
		if( effect == null )
		{
			return;
		}
        // The found node is kept in a local, so each call searches from the component's own
        // transform.
        Transform trans = SearchFxNode(this.trans, paramData.refNode);
        
		if( paramData.isAttach )
		{
            effect.transform.parent = trans;

			effect.transform.localPosition = paramData.pos;	
			if( paramData.isFollowScale )
			{
				effect.transform.localScale = Vector3.one;
			}
		}
		else
		{
			// Without a node the unparented effect's local position is its world position, so the
			// offset becomes an absolute position.
			if( trans == null )
			{
				effect.transform.localPosition = paramData.pos;
			}
			else
			{
				effect.transform.position = trans.position + paramData.pos;
			}
			
			if( (paramData.isFollowScale) && ( trans != null ) )
			{
				effect.transform.localScale = trans.localScale;
			}
		}
        
		if( paramData.isFixedRot )
		{
			effect.transform.rotation = Quaternion.Euler(paramData.rot);
		}
		else
		{
			if( ( paramData.isAttach == false ) && ( trans != null ) )
			{
				// Node Euler angles and the offset add per axis; for example, node yaw 90 plus
				// offset yaw 45 gives yaw 135.
				effect.transform.rotation = Quaternion.Euler( trans.rotation.eulerAngles + paramData.rot );
			}
			else
			{
				// For attached effects this rotation is relative to the node.
				effect.transform.localRotation = Quaternion.Euler(paramData.rot);
			}
		}
	}
}
