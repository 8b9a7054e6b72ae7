using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Portrait pictures of the player and friends, downloaded once per user and shared by every slot.
/// </summary>
public partial class NetDataManager
{
	private Dictionary<long, PortraitCacheData> _portraitCache = new Dictionary<long, PortraitCacheData>();

	/// <summary>
	/// Returns the user's cache entry, starting the download when the picture is new, its url
	/// changed, or refresh is set. Callers use texture when it is set, else wait for
	/// onLoadingComplete.
	/// </summary>
	public PortraitCacheData AddPortrait(long userIdx, string url, bool refresh = false)
	{
		PortraitCacheData data;
		if (_portraitCache.TryGetValue(userIdx, out data))
		{
			if (!refresh && data.url == url && (null != data.texture || null != data.loadingCoroutine))
				return data;
		}
		else
		{
			data = new PortraitCacheData();
			data.userIdx = userIdx;
			_portraitCache.Add(userIdx, data);
		}

		data.url = url;
		if (null != data.loadingCoroutine)
		{
			StopCoroutine(data.loadingCoroutine);
			data.loadingCoroutine = null;
		}

		if (!string.IsNullOrEmpty(url))
			data.loadingCoroutine = StartCoroutine(LoadPortrait(data));

		return data;
	}

	IEnumerator LoadPortrait(PortraitCacheData data)
	{
		WWW www = new WWW(data.url);
		yield return www;

		if (string.IsNullOrEmpty(www.error))
			data.texture = www.texture;

		www.Dispose();
		data.loadingCoroutine = null;

		if (null != data.onLoadingComplete)
			data.onLoadingComplete(data);
	}
}
