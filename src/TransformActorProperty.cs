/*
 * Links a moving or rotating actor unit to reactor units. The actor's progress through its
 * configured range becomes a rate from 0 to 1, and each reactor receives an offset interpolated
 * from its own range at that rate. Init records the start pose, builds world-space limits, sends
 * every reactor its rate-0 offset and forces one evaluation. After that, UpdateGimmick compares
 * the current transform with the previous frame's and sends new offsets when it has moved.
 * TransformFactor carries the position and rotation offsets handed to a reactor.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TransformFactor
{
    public Vector2 pos;
    public float rot;
    public float xFactor;
    public float yFactor;
}

[Serializable]
public class TransformReactorParam
{
    public TransformConstraintType reactorConstraintType;   //リアクター側の拘束タイプ 
    public PosConstraintType ractorPosConstraintType;       //リアクター側の拘束タイプ[Pos]

    public Vector2 Reactor_X;
    public Vector2 Reactor_Y;
    public Vector2 Reactor_Rot;

    public TransformReactorProperty reactor;
}

//トランスフォームの変化を監視し、その変化率に応じてリアクターの対応した値を変換するプロパティ
[Serializable]
public class TransformActorProperty : GimmickProperty
{
    public TransformConstraintType constraintType;  //アクター側の拘束タイプ
    public PosConstraintType posConstraintType;     //アクター側の拘束タイプ[Pos]

    public Vector2 Actor_X; //モノが動ける最小値-最大値　X
    public Vector2 Actor_Y; //モノが動ける最小値-最大値　Y
    public Vector2 Actor_Rot;

    public List<TransformReactorParam> reactorParams = new List<TransformReactorParam>();

    private Vector2 movedDistance;
    private float _rotatedAngle;

    private Vector2 _initPos;
    private float _initRot;
    private Vector2 actorStartPos;
    private Vector2 actorDestPos;
    private Vector2 actorRot;

    private Transform _unitTrans;
    /// <summary>
    /// Makes the next UpdateGimmick compute and send rates even when no movement is detected; Init
    /// sets it only around its own call.
    /// </summary>
    private bool _forceDelta;

    //１フレーム前のトランスフォームファクター
    TransformFactor preTransFactor = new TransformFactor();

    public override void Init(UnitBase unitBase)
    {
        base.Init(unitBase);

        _unitTrans = _unitBase.transform;

        _initPos = new Vector2(_unitTrans.position.x, _unitTrans.position.y);
        _initRot = _unitTrans.eulerAngles.z;

        // Wraps the start angle into the range -180 to 180, so 350 becomes -10 and the rotation
        // limits are relative to a signed angle.
        if (_initRot > 180)
        {
            _initRot -= 360;
        }
        if (_initRot < -180)
        {
            _initRot += 360;
        }

        // Actor_X and Actor_Y hold a minimum in x and a maximum in y, both as offsets from the
        // start position; for example, a start x of 2 with Actor_X (0,4) gives x limits of 2 to 6.
        actorStartPos = _initPos + new Vector2(Actor_X.x, Actor_Y.x);
        actorDestPos = _initPos + new Vector2(Actor_X.y, Actor_Y.y);
        actorRot = new Vector2(_initRot + Actor_Rot.x, _initRot + Actor_Rot.y);
        movedDistance = _initPos - actorStartPos;
        // preTransFactor holds last frame's position and raw z angle for computing deltas, not an
        // offset; the position starts at the range start rather than at the actual pose.
        preTransFactor.pos = actorStartPos;
        // Starting at 0 lets the forced first update add the whole signed start angle to
        // _rotatedAngle; for example, z 350 adds -10, which matches actorRot, since actorRot also
        // includes _initRot.
        preTransFactor.rot = 0;

        //リアクターさまご希望のポジションに行くんだよー
        foreach (var p in reactorParams)
        {
            // Every reactor is first placed at factor 0, the start of its range; the forced update
            // just after can overwrite this with the real rate.
            SetReactor(p, 0);
        }

        _forceDelta = true;
        UpdateGimmick(0);
        _forceDelta = false;
    }

    public void SetReactor(TransformReactorParam transformReactorParam, float factor)
    {
        if (transformReactorParam == null)
        {
            return;
        }

        if (transformReactorParam.reactor == null)
        {
            return;
        }

        // Builds a new offset for one reactor. With a Pos constraint, only the constrained axes
        // are interpolated and the others stay 0; with Rot, the angle is interpolated; any other
        // type sends zeros. For example, Reactor_X (0,2) at factor 0.25 gives x 0.5.
        var transFactor = new TransformFactor();

        if (transformReactorParam.reactorConstraintType == TransformConstraintType.Pos)
        {
            Vector2 changedPos = new Vector2();
            if (transformReactorParam.ractorPosConstraintType == PosConstraintType.X || transformReactorParam.ractorPosConstraintType == PosConstraintType.Both)
            {
                changedPos.x = Mathf.Lerp(transformReactorParam.Reactor_X.x, transformReactorParam.Reactor_X.y, factor);
            }
            if (transformReactorParam.ractorPosConstraintType == PosConstraintType.Y || transformReactorParam.ractorPosConstraintType == PosConstraintType.Both)
            {
                changedPos.y = Mathf.Lerp(transformReactorParam.Reactor_Y.x, transformReactorParam.Reactor_Y.y, factor);
            }
            transFactor.pos.x = changedPos.x;
            transFactor.pos.y = changedPos.y;
        }

        else if (transformReactorParam.reactorConstraintType == TransformConstraintType.Rot)
        {
            float changedRot = Mathf.Lerp(transformReactorParam.Reactor_Rot.x, transformReactorParam.Reactor_Rot.y, factor);
            transFactor.rot = changedRot;
        }

        transformReactorParam.reactor.SetTransformFactor(this, transFactor);
    }

    public override void UpdateGimmick(float deltaTime)
    {
        //Transformの移動を監視し、トランスブロックが有効なら、リアクター達にトランスフォームを引き渡す
        if (constraintType == TransformConstraintType.Pos)
        {
            //移動量の計算
            Vector2 pos = new Vector2(_unitTrans.position.x, _unitTrans.position.y);
            float dx = pos.x - preTransFactor.pos.x;
            float dy = pos.y - preTransFactor.pos.y;
            preTransFactor.pos = pos;

            // Only X-only and Y-only constraints skip frames without movement, and Both always
            // recomputes; since rates use the absolute position, a skipped frame loses nothing.
            if (!_forceDelta)
            {
                //移動してないので更新しない
                if (posConstraintType == PosConstraintType.X && Mathf.Approximately(dx, 0))
                {
                    return;
                }
                if (posConstraintType == PosConstraintType.Y && Mathf.Approximately(dy, 0))
                {
                    return;
                }
            }

            // Each rate is the position's fraction of its axis range, clamped to 0 to 1; for
            // example, x limits of 2 to 6 with x at 5 give 0.75.
            float xRate = (pos.x - actorStartPos.x) / (actorDestPos.x - actorStartPos.x);
            xRate = Mathf.Clamp01(xRate);
            float yRate = (pos.y - actorStartPos.y) / (actorDestPos.y - actorStartPos.y);
            yRate = Mathf.Clamp01(yRate);

            float rate = 0;

            if (posConstraintType == PosConstraintType.Both)
            {
                // Both weights each axis rate by that axis's share of the total range length;
                // ranges of 3 and 1 give 0.75 times xRate plus 0.25 times yRate.
                float xDis = Mathf.Abs(actorDestPos.x - actorStartPos.x);
                float yDis = Mathf.Abs(actorDestPos.y - actorStartPos.y);
                float xRatio = xDis / (xDis + yDis);
                float yRatio = yDis / (xDis + yDis);

                rate = xRatio * xRate + yRatio * yRate;
            }

            else if (posConstraintType == PosConstraintType.X)
            {
                rate = xRate;
            }

            else if (posConstraintType == PosConstraintType.Y)
            {
                rate = yRate;
            }

            rate = Mathf.Clamp01(rate);
            for (int i = 0; i < reactorParams.Count; i++)
            {
                SetReactor(reactorParams[i], rate);
            }
        }
        else if (constraintType == TransformConstraintType.Rot)
        {

            // The delta is wrapped into -180 to 180 so that crossing 0/360 counts as a small turn,
            // for example 2 after 358 gives +4; it is accumulated into _rotatedAngle so turns past
            // a full circle keep counting.
            float rotZDir = _unitTrans.eulerAngles.z - preTransFactor.rot;
            if (rotZDir > 180)
            {
                rotZDir -= 360;
            }
            if (rotZDir < -180)
            {
                rotZDir += 360;
            }
            preTransFactor.rot = _unitTrans.eulerAngles.z;

            if (Mathf.Approximately(0, rotZDir) && !_forceDelta)
            {
                return;
            }

            _rotatedAngle += rotZDir;
            // The rate is the accumulated angle's position between actorRot.x and actorRot.y,
            // clamped to 0 to 1.
            float rate = (_rotatedAngle - actorRot.x) / (actorRot.y - actorRot.x);
            rate = Mathf.Clamp01(rate);

            for (int i = 0; i < reactorParams.Count; i++)
            {
                SetReactor(reactorParams[i], rate);
            }
        }
    }
}
