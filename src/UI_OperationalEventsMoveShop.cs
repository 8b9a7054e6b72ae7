/*
 * Event slot that links to a shop or forum page. Initialize reads the link type from the parent
 * panel's in-app event and picks the matching icon name and tint from inspector fields. Clicking
 * closes the events UI and opens the linked target. Without an in-app event, Initialize returns
 * early and the shop type keeps its default value.
 */
using UnityEngine;

public class UI_OperationalEventsMoveShop : UI_OperationalEventsSlot
{
	public UILabel	_LabelTitle;
	public UITexture _TextureIcon;

	/// <summary>
	/// Holds the enum default until Initialize assigns the link type.
	/// </summary>
	private BenzeneClientEvent.ShopType _shopType;
	public string _RubyShopTexture = "Global_Ruby";
	public string _GachaShopTexture = string.Empty;
	public string _ScenarioShoptexture = string.Empty;
	public string _ShopMainTexture = string.Empty;
	public string _ForumHomeTexture = string.Empty;
	public string _ForumEventTexture = string.Empty;

	public Color _RubyShopColor = Color.white;
	public Color _GachaShopColor = Color.white;
	public Color _ScenarioShopColor = Color.white;
	public Color _ShopMainColor = Color.white;
	public Color _ForumHomeColor = Color.white;
	public Color _ForumEventColor = Color.white;
	
	public override void Initialize()
	{
		if(_parentEventPanel._inAppEvent == null)
			return;

		// The raw link number is cast straight to the enum. A value that matches no case falls
		// through every switch below, giving no icon, a white tint and no action on click.
		_shopType = (BenzeneClientEvent.ShopType)_parentEventPanel._inAppEvent.linkshoptype;
		_TextureIcon.mainTexture = getIconTexture();
		_TextureIcon.color = getColor();
	}

	Texture getIconTexture()
	{
		Texture res = null;
		string textureName = string.Empty;

		switch( _shopType )
		{
		case BenzeneClientEvent.ShopType.Ruby:			textureName = _RubyShopTexture;		break;
		case BenzeneClientEvent.ShopType.Gacha:			textureName = _GachaShopTexture;	break;
		case BenzeneClientEvent.ShopType.ScenarioItem:	textureName = _ScenarioShoptexture;	break;
		case BenzeneClientEvent.ShopType.ShopMain:		textureName = _ShopMainTexture;		break;
		case BenzeneClientEvent.ShopType.ForumHome:		textureName = _ForumHomeTexture;	break;
		case BenzeneClientEvent.ShopType.ForumEvent:	textureName = _ForumEventTexture;	break;
		}

		// An empty name, the default for every type except Ruby, leaves the icon null.
		if(!string.IsNullOrEmpty(textureName))
			res = Singleton<UIManager>.Instance.GetItemIconTexture(textureName, IconSize.S128x128);

		return res;
	}

	Color getColor()
	{
		Color res = Color.white;
		switch( _shopType )
		{
		case BenzeneClientEvent.ShopType.Ruby:			res = _RubyShopColor;	break;
		case BenzeneClientEvent.ShopType.Gacha:			res = _GachaShopColor;	break;
		case BenzeneClientEvent.ShopType.ScenarioItem:	res = _ScenarioShopColor;	break;
		case BenzeneClientEvent.ShopType.ShopMain:		res = _ShopMainColor;	break;
		case BenzeneClientEvent.ShopType.ForumHome:		res = _ForumHomeColor;	break;
		case BenzeneClientEvent.ShopType.ForumEvent:	res = _ForumEventColor;	break;
		}
		return res;
	}

	public	void	OnClickMoveShop()
	{
		// The events UI is destroyed before the switch, so this happens for every type, including
		// unmatched ones.
		Singleton<UIManager>.Instance.DestroyUI("OperationalEvents");

		switch( _shopType )
		{
		case BenzeneClientEvent.ShopType.Ruby:			Singleton<UIManager>.Instance.CreateShop(EShopType.Ruby);		break;
		case BenzeneClientEvent.ShopType.Gacha:			Singleton<UIManager>.Instance.CreateShop(EShopType.Gacha);		break;
		case BenzeneClientEvent.ShopType.ScenarioItem:	Singleton<UIManager>.Instance.CreateShop(EShopType.SupportItem);break;
		case BenzeneClientEvent.ShopType.ShopMain:		Singleton<UIManager>.Instance.CreateShop(EShopType.Main);		break;
		// Forum types call entry points on Benzene.Instance instead of opening a shop.
		case BenzeneClientEvent.ShopType.ForumHome:		Benzene.Instance.NaverPlugHome();								break;
		case BenzeneClientEvent.ShopType.ForumEvent:	Benzene.Instance.NaverPlugEvent();								break;
		}
	}
}
