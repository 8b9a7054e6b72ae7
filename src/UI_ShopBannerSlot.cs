/*
 * Shows one shop banner: Initialize stores the slot number and notice, a coroutine downloads the
 * notice's content image into the main texture, and destruction stops the download.
 */
using UnityEngine;
using System.Collections;

public class UI_ShopBannerSlot : MonoBehaviour {

	public UITexture _TextureMainImage;
    
    public int SlotNumber { get; private set; }

	public AdminNoticeInfo _NoticeInfo;
	
	public void Initialize( int slotNum , AdminNoticeInfo noticeInfo )
	{
		SlotNumber = slotNum;
		_NoticeInfo = noticeInfo;
		StartCoroutine( loadImage( noticeInfo.content.url ) );
	}

	IEnumerator loadImage( string url )
	{
		WWW www = new WWW( url );
		yield return www;

		_TextureMainImage.mainTexture = www.texture;
	}
	
	void OnDestroy()
	{
		StopAllCoroutines();
	}
}
