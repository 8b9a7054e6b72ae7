/*
 * When a player leaves this trigger while on the forward flowing layer, moves it to a backward
 * layer. Reward soldiers also get their alive time set.
 */
using UnityEngine;

public class FlowingBackwardCheck : MonoBehaviour {

    private void OnTriggerExit2D(Collider2D collider)
    {
        Player player = collider.gameObject.GetComponentInParent<Player>();
        if (player == null)
        {
            return;
        }

        if (player.gameObject.layer == (int)EnvCollisionLayerType.DynamicFlowingForward)
        {
            player.SetLayer((int)EnvCollisionLayerType.DynamicFlowingBackward);
            // With both flags set, SetLayer is called three times in this order, ending with
            // DynamicUnit2.
            if (player.useLayer_DynamicUnit3)
            {
                player.SetLayer((int)EnvCollisionLayerType.DynamicUnit3);
            }
            if (player.useLayer_DynamicUnit2)
            {
                player.SetLayer((int)EnvCollisionLayerType.DynamicUnit2);
            }

            if (player.IsRewardSoldier())
            {
                player.SetRewardSoldierAliveTime();
            }
        }
    }
}
