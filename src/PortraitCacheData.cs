using System;
using UnityEngine;

/// <summary>
/// A user's portrait picture: where it comes from, the texture once loaded, the coroutine still
/// loading it, and who to tell when it arrives. NetDataManager.AddPortrait keeps one per user.
/// </summary>
public class PortraitCacheData
{
	public long userIdx;
	public string url;
	public Texture2D texture;
	public Coroutine loadingCoroutine;
	public Action<PortraitCacheData> onLoadingComplete;
}
