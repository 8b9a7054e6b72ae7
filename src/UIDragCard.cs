using UnityEngine;

/// <summary>
/// The card that follows the finger while a unit card is dragged. AttachCard copies the pressed
/// card, CreateCard makes a real card from it where it is dropped, and PlayHide removes the copy.
/// With autoColor the copy turns red while the finger is over no unit card.
/// </summary>
public class UIDragCard : UIBase
{
	public float hideTime = 0.2f;
	public bool autoColor = false;

	private UI_UnitCard _card = null;
	private bool _hiding = false;

	public void AttachCard(UI_UnitCard pressCard)
	{
		if (null == pressCard)
		{
			return;
		}

		if (null == _card)
		{
			_card = GameObject.Instantiate(pressCard) as UI_UnitCard;
			_card.transform.SetParent(transform);
		}

		_card.transform.localScale = pressCard.transform.localScale;
		_card.transform.localPosition = Vector3.zero;
		transform.position = pressCard.transform.position;

		// The copy must not catch the ray, so the card under the finger can be found on release.
		if (null != _card.boxCollider)
		{
			_card.boxCollider.enabled = false;
		}
		_card.alpha = 1f;
		_card.SetData(pressCard);
		_card.SetActiveStatus(pressCard.activeStatus);
		_card.PlayAnimation(UnitCardState.DragStart);
	}

	/// <summary>
	/// A new card like the dragged one under parent, at the scale of the cards already there.
	/// </summary>
	public UI_UnitCard CreateCard(Transform parent)
	{
		if (null == _card)
		{
			return null;
		}

		Vector3 scale = (parent.childCount > 0) ? parent.GetChild(0).localScale : Vector3.one;

		UI_UnitCard card = GameObject.Instantiate(_card) as UI_UnitCard;
		card.transform.SetParent(parent);
		card.transform.localScale = scale;
		card.transform.localPosition = Vector3.zero;
		card.gameObject.SetActive(true);
		card.alpha = 1f;
		card.SetColor(false);
		card.dragEnable = true;
		return card;
	}

	public void SetColor(bool redColor)
	{
		if (null != _card)
		{
			_card.SetColor(redColor);
		}
	}

	public void PlayHide()
	{
		if (_hiding)
		{
			return;
		}
		_hiding = true;

		TweensPlayer player = GetComponent<TweensPlayer>();
		if (null != player)
		{
			player.PlayTween_Children(UITweener.ActionType.Hide);
		}
		Destroy(gameObject, hideTime);
	}

	void Update()
	{
		if (_hiding)
		{
			return;
		}

		UICamera uiCamera = Singleton<UIManager>.Instance.uiCamera;
		if (null != uiCamera && null != uiCamera.cachedCamera)
		{
			Vector3 pos = uiCamera.cachedCamera.ScreenToWorldPoint(TouchUtil.TouchPosition);
			pos.z = transform.position.z;
			transform.position = pos;
		}

		if (autoColor)
		{
			GameObject hit = UICamera.mRayHitObject;
			SetColor(null == hit || null == hit.GetComponent<UI_UnitCard>());
		}
	}
}
