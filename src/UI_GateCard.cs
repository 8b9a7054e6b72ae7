/*
 * Drives a 3D gate card shown inside a UI panel. It keeps the card's skinned meshes clipped to the
 * panel's visible area, swaps in the unit's material and passes card actions to the animator as
 * triggers. Awake gathers the renderers, their shared materials and the hero renderer by name, and
 * Init must come after it. Update then recomputes the clip rectangle every frame and writes it,
 * together with the card's world origin, into every gathered material.
 */
using System;
using UnityEngine;

public class UI_GateCard : UIBase
{
	public float Scale = 6.4f;

    public Animator animator;
	public UILabel labelLevel;

	public UIPanel _panelClipArea;

	#region Valiable shader
	private int _panelSizeXProperty;
	private int _panelSizeYProperty;
	private int _panelOffsetAndSharpnessProperty;
	private float _virtualScreenWidth;
	private float _virtualScreenHeight;
	#endregion

	private SkinnedMeshRenderer[] _rendererArray;
	private Material[] _materialArray;
	private SkinnedMeshRenderer _heroRenderer;
	public string heroObjectName;

	private int _clipParamId;
	private int _originPosId;

	private void Awake()
	{
		_rendererArray = GetComponentsInChildren<SkinnedMeshRenderer>();
		_materialArray = new Material[_rendererArray.Length];
		_clipParamId = Shader.PropertyToID("_ClipParam");
		_originPosId = Shader.PropertyToID("_OriginPos");
		for( int rendererIndex = 0; rendererIndex < _rendererArray.Length; ++rendererIndex)
		{
			// Shared materials are stored, so clip values written later reach every renderer that
			// uses the same material, not just this card.
			_materialArray[rendererIndex] = _rendererArray[rendererIndex].sharedMaterial;
			if( _rendererArray[rendererIndex].name.Equals(heroObjectName))
			{
				_heroRenderer = _rendererArray[rendererIndex];
			}
		}
	}

	public void Init(DefUnitData defUnitData, UIPanel parentPanel)
	{
		_panelClipArea = parentPanel;
		Material loadMat = CastleDefenseUtil.LoadCommonUnitMaterial(defUnitData, false);
		if( loadMat != null)
		{
			// heroObjectName must match a child renderer's name, or the hero renderer stays null
			// and these lines fail.
			_heroRenderer.sharedMaterial = loadMat;
			// Keeps the material list in step so that Update also writes clip values into the
			// newly loaded material.
			_materialArray[Array.IndexOf(_rendererArray, _heroRenderer)] = loadMat;
		}	
	}


	private void Update()
	{
		if( null == _panelClipArea)
		{
			// Without a panel, the parent's UIPanel is taken and clipping starts on the next
			// frame.
			_panelClipArea = this.transform.parent.GetComponent<UIPanel>();
			return;
		}

		Vector4 cr = _panelClipArea.drawCallClipRange;
        // Shifts the clip range so it is relative to this card's position inside the panel.
        Vector3 parentPos = _panelClipArea.cachedTransform.InverseTransformPoint(this.transform.position);
        cr.x -= parentPos.x;
        cr.y -= parentPos.y;

        SetClipping(0, cr, _panelClipArea.clipSoftness);
	}

	private void SetClipping(int index, Vector4 cr, Vector2 soft)
    {
        Vector2 softness = new Vector2(1000.0f, 1000.0f);
        if (soft.x > 0f) softness.x = cr.z / soft.x;
        if (soft.y > 0f) softness.y = cr.w / soft.y;

        // Example: a range of (-100, 50, 400, 300) gives clip (0.15625, -0.078125, 0.625,
        // 0.46875).
        Vector4 clip = new Vector4(-cr.x/640f, -(cr.y/640f), cr.z/640f, cr.w/640f);

        Vector2 originPos = new Vector2(transform.position.x,transform.position.y);
        for(int rendererIndex = 0 ; rendererIndex < _materialArray.Length; ++rendererIndex)
        {
            _materialArray[rendererIndex].SetVector(_clipParamId, clip);
            _materialArray[rendererIndex].SetVector(_originPosId,originPos);
        }
    }

	/// <summary>
	/// These card actions only set animator triggers; the controller decides what plays.
	/// </summary>
	public void ObtainCard()
	{
		animator.SetTrigger("Get_Start");
	}
	public void ObtainLoopCard()
	{
		animator.SetTrigger("Get_Loop");
	}

	public void OpenCard()
	{
		animator.SetTrigger("Click_Start");
	}

	public void OpenCardCanceled()
	{
		animator.SetTrigger("Click_Cancel");
	}

	public void OpenLoopCard()
	{
		animator.SetTrigger("Click_Loop");
	}

	public void CloseCard()
	{
		animator.SetTrigger("Click_End");
	}

	public void OnClose()
	{
		// Removes this UI and both hero card UIs before notifying the listener.
		Singleton<UIManager>.Instance.DestroyUI(GDEUIType.GateCard.ToString());
		Singleton<UIManager>.Instance.DestroyUI(GDEUIType.HeroCard.ToString());
		Singleton<UIManager>.Instance.DestroyUI(GDEUIType.HeroCardGain.ToString());

		if(OnCloseListener != null)
       	 	OnCloseListener();
	}

	public void SetLayer(int layer)
	{
		setLayer(this.transform, layer);
	}

	/// <summary>
	/// Applies the layer to the transform and every descendant, depth first.
	/// </summary>
	void setLayer(Transform tran, int layer)
    {
        if (tran == null)
            return;

        tran.gameObject.layer = layer;

        for (int i = 0; i < tran.childCount; i++)
        {
            Transform child = tran.GetChild(i);
            setLayer(child, layer);
        }
    }

	public void SetScale()
	{
		transform.localScale = new Vector3(Scale, Scale, Scale);
	}

	public void OnNotify_Click()
	{
		OpenCard();
	}

	public System.Action OnCloseListener;
	public Transform EffectParentTransform;


	public override bool AndroidBackButton()
 	{
        OnClose();
        return true;
	}
}
