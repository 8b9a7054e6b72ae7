using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// 유닛 객체
/// 지형지물, 구조물, 영웅, 병력
/// </summary>
public abstract class UnitBase : GroupBase, IUnitBattleSystem
{
    public ModelProperty modelProperty;
    public Physics2DProperty physics2DProperty;
    public MaterialAnimatorProperty materialAnimatorProperty;

    protected bool _init;
    public abstract EUnitType GetUnitType();

    // <--- 이펙트

    // 사용중인 Fx들
    protected List<FxBehaviour> _useFxList = new List<FxBehaviour>();
    protected StringBuilder _stringBuilder = new StringBuilder(100);

    // ---> 이펙트

    /// <summary>
    /// 생성자
    /// </summary>
    protected UnitBase()
    {
    }

    public override EObjType GetType()
    {
        return EObjType.Unit;
    }

    public ModelProperty GetModelProperty()
    {
        return modelProperty;
    }

    public Physics2DProperty GetPhysics2DProperty()
    {
        return physics2DProperty;
    }

    public MaterialAnimatorProperty GetMaterialAnimatorProperty()
    {
        return materialAnimatorProperty;
    }

    public bool IsInit()
    {
        return _init;
    }

    public override void UpdateObj(float deltaTime)
    {
        _objectElaspedTime += deltaTime;   // 경과시간		
    }


    /// <summary>
    /// 초기화한다.
    /// </summary>
    public override void Init()
    {
        base.Init();

        // property 초기화 호출 순서는 중요하지 않음.
        if (modelProperty)
        {
            modelProperty.Init(this);
        }

        if (physics2DProperty)
        {
            physics2DProperty.Init(this);
        }

        if (materialAnimatorProperty)
        {
            materialAnimatorProperty.Init(this);
        }
    }

    // 캐릭터가 보이게 한다. 아이템 등의 미리보기등으로 나타나는 시점에 한번만 호출하는 것 권장
    // 호출 후 보이지 않게 하는 것 권장
    public virtual void SetVisibleUnit(bool visible, bool activation = true)
    {
        // The first call initialises the unit. The object is activated beforehand when it is about
        // to be shown, so Init runs on an active object.
        if (_init == false)
        {
            if (visible && activation && !gameObject.activeInHierarchy)
            {
                gameObject.SetActive(true);
            }

            Init();
        }

        if (visible && activation)
        {
            // Gameobject active 설정
            if (!gameObject.activeInHierarchy)
            {
                gameObject.SetActive(true);
            }

            SetEnableObj(true);
        }

        // 모델
        ModelProperty modelProperty = GetModelProperty();
        if (modelProperty != null)
        {
            modelProperty.SetVisible(visible);
        }

        // 피직스
        Physics2DProperty physics2DProperty = GetPhysics2DProperty();
        if (physics2DProperty != null)
        {
            physics2DProperty.SetEnablePhysics(visible);
        }

        // Hiding with activation turns the whole GameObject off as well as the model and the
        // physics.
        if (!visible && activation)
        {
            gameObject.SetActive(false);
            SetEnableObj(false);
        }
    }


    // Editor에서 Prefab을 reload 했을 경우
    public void ReloadPrefab()
    {
    }

    public static void CreateDefaultCollider(UnitBase unitbase)
    {
    }

    // modelmanager에서 sprite flip 변수를 refresh 할 때
    public static void SetSpriteFlip(UnitBase unitbase)
    {
    }

    public virtual bool IsDead()
    {
        return false;
    }
    public virtual void ForceDead()
    {
    }

    /// <summary>
    /// 레이어를 설정한다.
    /// </summary>
    /// <param name="layer">int: LayerMgr.UNIT</param>
    public void SetLayer(int layer)
    {
        gameObject.layer = layer;

        Physics2DProperty physics2dProperty = GetPhysics2DProperty();
        if (physics2dProperty != null)
        {
            physics2dProperty.SetLayer(layer);
        }
    }

    /// <summary>
    /// 이펙트를 표시한다.
    /// </summary>
    public FxBehaviour PlayFx(FxInfo fxInfo, FxParamData fxParamData, Vector3 extraPos, Quaternion extraRot)
    {
        FxBehaviour result = null;

        if (fxParamData.isExtraTrans)
        {
            FxParamData fxParamData1 = new FxParamData();

            fxParamData1.pos = extraPos;
            fxParamData1.rot = extraRot.eulerAngles;
            fxParamData1.refNode = string.Empty;

            fxParamData1.size = fxParamData.size;
            fxParamData1.isFixedRot = fxParamData.isFixedRot;
            fxParamData1.isFollowScale = fxParamData.isFollowScale;
            fxParamData1.isRemoveLoopFx = fxParamData.isRemoveLoopFx;

            result = Singleton<FxManager>.Instance.PlayFx(fxInfo, null, fxParamData1);
        }
        else
        {
            result = Singleton<FxManager>.Instance.PlayFx(fxInfo, this, fxParamData);
        }

        // 실행할 때 마다 등록한다.
        if (result != null)
        {
            // 이펙트 삭제 리스너 등록
            result.OnComplteFxListener += OnCompleteFx;

            // 자기 자신이 사용중인 이펙트 리스트에 추가
            _useFxList.Add(result);
        }

        return result;
    }

    /// <summary>
    /// Fx 초기화
    /// </summary>
    public void ClearFxList()
    {
        // 이벤트 리스너 삭제
        for (int i = 0; i < _useFxList.Count; ++i)
        {
            _useFxList[i].OnComplteFxListener -= OnCompleteFx;
        }

        _useFxList.Clear();
    }

    /// <summary>
    /// 이펙트가 종료되면 호출된다.
    /// </summary>
    /// <param name="fxBehaviour"></param>
    public void OnCompleteFx(FxBehaviour fxBehaviour)
    {
        // 이벤트 리스너 삭제
        fxBehaviour.OnComplteFxListener -= OnCompleteFx;

        if (fxBehaviour != null)
        {
            _useFxList.Remove(fxBehaviour);
        }
    }

    public void OnDestroy()
    {
        ClearFxList();
    }
}
