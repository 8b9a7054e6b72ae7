/*
 * Base MonoBehaviour that caches its own Transform in trans when Awake runs.
 */
using UnityEngine;

/// <summary>
/// 最終親クラス
/// </summary>
public class MonoBehaviourExtend : MonoBehaviour
{
    [HideInInspector]
    public Transform trans;

    // -------------------------------------------------- //
    // public変数化可能なコンポーネントなど
    // -------------------------------------------------- //

    /// <summary>
    /// 各初期化処理を実行致します.
    /// </summary>
    protected virtual void Awake()
    {
        // Subclasses that override Awake must call base.Awake, or trans stays null.
        trans = transform;
    }
}
