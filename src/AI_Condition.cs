/*
 * Describes where an AI should aim. AITarget turns a target type, an offset and a random range
 * into a position, and AITargetPrefabData picks one of its AITarget entries at random.
 */
using UnityEngine;
using System;



[System.Serializable]
public class AITarget
{
    // 取得ターゲットタイプ.
    public AITargetType aiTargetType;
    // ターゲット相対座標.
    public Vector3 pos;
    // ランダム範囲.
    public Vector3 range;

    /// <summary>
    /// ターゲットタイプから相対座標を取得.
    /// </summary>
    /// <returns>ターゲット相対座標</returns>
    public Vector3 GetPositionByTargetType(Vector3 unitPos)
    {
        Vector3 randomPos = Vector3.zero;
        // Each axis with a nonzero range gets a uniform offset in the interval from minus range to
        // range. For example, a range of (2,0,0) gives x between -2 and 2, and leaves y and z at
        // 0.
        if (!Mathf.Approximately(range.x, 0.0f))
        {
            randomPos.x = UnityEngine.Random.Range(-range.x, range.x);
        }
        if (!Mathf.Approximately(range.y, 0.0f))
        {
            randomPos.y = UnityEngine.Random.Range(-range.y, range.y);
        }
        if (!Mathf.Approximately(range.z, 0.0f))
        {
            randomPos.z = UnityEngine.Random.Range(-range.z, range.z);
        }

        switch (aiTargetType)
        {
            case AITargetType.GlobalPos:
                // ステージ内のワールド座標.
                return pos + randomPos;
            case AITargetType.LocalPos:
                // ユニットからの相対座標.
                return unitPos + pos + randomPos;
        }
        // Target types other than the two handled above yield the zero vector.
        return Vector3.zero;
    }

}

public class AITargetPrefabData : MonoBehaviourExtend
{
    public AITarget[] aiTargets;

    public AITarget DecisionTarget()
    {
        // A null or empty array gives no target rather than an error.
        if( aiTargets == null || aiTargets.Length == 0 )
        {
            return null;
        }
        // The integer form of Random.Range excludes the upper bound, so the index always falls
        // inside the array.
        var randomIdx = UnityEngine.Random.Range(0, aiTargets.Length);
        return aiTargets[randomIdx];
    }
}
