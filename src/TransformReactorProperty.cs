/*
 * Reactor gimmick that moves its unit by the sum of the offsets pushed by every registered
 * TransformActorProperty. Init records the starting position and z angle, and SetTransformFactor
 * stores or replaces the latest offset for each actor. UpdateGimmick adds all stored offsets to
 * the start pose and writes x/y position and z rotation, leaving the z position and the other
 * angles as they are.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class TransformReactorProperty : GimmickProperty
{
    public Dictionary<TransformActorProperty, TransformFactor> _dicTransformFactor = new Dictionary<TransformActorProperty, TransformFactor>();

    private Vector2 _initPos;
    private float _initRot;
    Transform _unitTrans;
    public override void Init(UnitBase unitBase)
    {
        base.Init(unitBase);

        _unitTrans = unitBase.transform;

        _initPos = new Vector2(_unitTrans.position.x, _unitTrans.position.y);
        _initRot = _unitTrans.eulerAngles.z;
    }

    public void SetTransformFactor(TransformActorProperty transformActor, TransformFactor transformFactor)
    {
        // Keeps one entry per actor, so repeated calls retain only the newest offset; entries are
        // never removed here.
        if (!_dicTransformFactor.ContainsKey(transformActor))
        {
            _dicTransformFactor.Add(transformActor, transformFactor);
        }
        else
        {
            _dicTransformFactor[transformActor] = transformFactor;
        }
    }

    public override void UpdateGimmick(float deltaTime)
    {
        //登録されているアクター達から来たポジションを反映させる。
        Vector2 pos = Vector2.zero;
        float rot = 0;

        // For example, two actors sending x 1 and x 2 place the unit 3 units to the right of its
        // start.
        foreach (var transFactorPair in _dicTransformFactor)
        {
            pos += transFactorPair.Value.pos;
            rot += transFactorPair.Value.rot;
        }

        //トランスフォームにアクターたちからの移動量を設定する
        Vector3 unitPos = _unitTrans.transform.position;
        Vector3 unitRot = _unitTrans.transform.eulerAngles;
        float zRot = unitRot.z;
        unitPos.x = _initPos.x + pos.x;
        unitPos.y = _initPos.y + pos.y;
        zRot = _initRot + rot;
        unitRot.z = zRot;
        _unitTrans.transform.position = unitPos;
        _unitTrans.transform.eulerAngles = unitRot;
    }
}
