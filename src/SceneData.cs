/*
 * Holds one scene's settings and its ordered frame list. The scene is loaded from an XML node,
 * deep-copied with CopyFrom (which Clone wraps) and compared field by field with IsSame. CopyFrom
 * resizes the destination list to the source length and swaps in a new frame wherever the types
 * differ, creating frames through ScenarioDataManager.CreateFrameData. Load resolves a tagged
 * scene name through TextManager and shortens asset paths.
 */
using UnityEngine;
using System;
using System.Xml;
using System.Globalization;
using System.Collections.Generic;

[Serializable]
public class SceneData
{
	public int id; //< シーン ID
	public string name; //< シーン名
	public bool showSceneName; //< シーン名を表示するかどうか
	[HideInInspector]
	public int nameTextId; //< タグ付きの名称で設定している場合に設定される text_id
	public string bgImageUrl; //< 使用する背景画像の URL
	public float bgImageXPosition; //< 背景の x 座標。 普通は画面中央（0.5）。 0 は画面左端。
	public bool enableBlur = true; //< キャラクター表示時に背景をブラー状にするか

	public string bgmUrl;//< 使用する BGM の URL
	public float bgmDelay;
	public List<FrameData> frameDataList; //< シーンを構成するフレームデータリスト

	public string cinematicSceneName = string.Empty; //< 空文字の場合は使用しない

	public SceneData ()
	{
	}

	/// <summary>
	/// The new scene's list starts null, so every frame is created fresh through CreateFrameData
	/// and then copied with its ID.
	/// </summary>
	public SceneData Clone()
	{
		var ret = new SceneData();
		ret.CopyFrom(this, false, false);

		return ret;
	}

	/// <summary>
	/// isExcludeID keeps this scene's ID and is passed on to each frame's CopyFrom.
	/// isExcludeFrameData copies only the scene-level fields. nameTextId is never copied.
	/// </summary>
	public void CopyFrom(SceneData srcData, bool isExcludeID, bool isExcludeFrameData)
	{
		if (!isExcludeID)
		{
			id = srcData.id;
		}
		name = srcData.name;
		showSceneName = srcData.showSceneName;

		enableBlur = srcData.enableBlur;
		bgImageXPosition = srcData.bgImageXPosition;
		bgImageUrl = srcData.bgImageUrl;
		bgmUrl = srcData.bgmUrl;
		bgmDelay = srcData.bgmDelay;
		cinematicSceneName = srcData.cinematicSceneName;

		// Runs before the early return, so the list is non-null afterwards even when frames are
		// skipped.
		if (frameDataList == null)
		{
			frameDataList = new List<FrameData>();
		}

		if (isExcludeFrameData)
		{
			return;
		}

		// Matches the source length first. With 5 destination frames against 3 source frames, the
		// last 2 are removed from the end. With 2 against 4, copies of source frames 2 and 3 are
		// appended.
		if (frameDataList.Count != srcData.frameDataList.Count)
		{
			int diff = frameDataList.Count - srcData.frameDataList.Count;
			if (diff > 0)
			{
				for (int i = 0; i < diff; ++i)
				{
					frameDataList.RemoveAt(frameDataList.Count-1);
				}
			}
			else
			{
				for (int i = frameDataList.Count; i < srcData.frameDataList.Count; ++i)
				{
					var srcFrameData = srcData.frameDataList[i];
					var frameData = Singleton<ScenarioDataManager>.Instance.CreateFrameData(srcFrameData.type);
					frameData.CopyFrom(srcFrameData, isExcludeID);
					frameDataList.Add(frameData);
				}
			}
		}
		// The lists now have equal length. Frames appended above already match their source type
		// and take the plain copy path again.
		for (int i = 0; i < frameDataList.Count; ++i)
		{
			var srcFrameData = srcData.frameDataList[i];
			var dstFrameData = frameDataList[i];
			// カット変更タグ/タグ無しカット変更 はタイプ名を「変更後の値」にしているのでタイプが異なるものをコピーしようとすると例外が発生する.
			// これを回避するために、
			//   - タイプが異なる場合は、一貫性を保ちつつ（IDを保持しつつ）コピー先を生成して、フレームデータ全体を入れ替える。
			//   - タイプが同じ場合はタイプチェックなしでコピー先にコピーする
			// という処理にしてある。
			if (srcFrameData.type != dstFrameData.type)
			{
				// Idだけは、入れ替えても一貫性を保つことができるノードのIDを保持する。
				// 一貫性無し => 「一貫性が保たれない」こと。
				// 「一貫性」がなにを指すかというと、
				// 例：セリフを追加したときに、追加前に選択されていたフレームが「これ」かを判断して選択状態を保つ、
				// といった処理が正しく動くこと。
				var saved_id = dstFrameData.id;
				dstFrameData = Singleton<ScenarioDataManager>.Instance.CreateFrameData(srcFrameData.type);
				dstFrameData.CopyFrom(srcFrameData, isExcludeID);
				// Restored after CopyFrom, which copies the source ID whenever isExcludeID is
				// false.
				dstFrameData.id = saved_id;
				frameDataList[i] = dstFrameData;
			}
			else
			{
				dstFrameData.CopyFrom(srcData.frameDataList[i], isExcludeID);
			}
		}	
	}

	/// <summary>
	/// Calls Equals on compareData's strings, so those fields must not be null. Frames are compared
	/// by position, so the same frames in a different order count as different. nameTextId is not
	/// compared.
	/// </summary>
	public bool IsSame(SceneData compareData)
	{
		if (compareData.id != id)
		{
			return false;
		}
		if (!compareData.name.Equals(name))
		{
			return false;
		}
		if (!compareData.showSceneName.Equals(showSceneName))
		{
			return false;
		}

		if (!compareData.enableBlur.Equals(enableBlur))
		{
			return false;
		}
		if (!MathUtil.NearlyEqual(compareData.bgImageXPosition, bgImageXPosition, float.Epsilon))
		{
			return false;
		}
		if (!compareData.bgImageUrl.Equals(bgImageUrl))
		{
			return false;
		}
		if (!compareData.bgmUrl.Equals(bgmUrl))
		{
			return false;
		}
		if (compareData.bgmDelay != bgmDelay)
		{
			return false;
		}
		if (!compareData.cinematicSceneName.Equals(cinematicSceneName))
		{
			return false;
		}

		if (compareData.frameDataList.Count != frameDataList.Count)
		{
			return false;
		}
		for (int i = 0, max = compareData.frameDataList.Count; i < max; ++i)
		{
			var frameData = compareData.frameDataList[i];
			if (!frameData.IsSame(frameDataList[i]))
			{
				return false;
			}
		}
		return true;
	}
	
	/// <summary>
	/// ID, Name, BgImage, Bgm and BgmDelay are required. NameVisible, EnableBlur and BgImageXPos
	/// keep their current values when absent. A missing CinematicSceneName resets to empty.
	/// </summary>
	public void Load(XmlNode node, int version)
	{
		id = int.Parse(node.Attributes["ID"].Value);
		name = node.Attributes["Name"].Value;
		if (node.Attributes["NameVisible"] != null)
		{
			showSceneName = bool.Parse(node.Attributes["NameVisible"].Value);
		}
		
		if (node.Attributes["EnableBlur"] != null)
		{
			this.enableBlur = bool.Parse(node.Attributes["EnableBlur"].Value);
		}
		
		bgImageUrl = node.Attributes["BgImage"].Value;
		if (node.Attributes["BgImageXPos"] != null)
		{
			// Invariant culture makes "0.5" parse as 0.5 even under locales that use a comma
			// decimal separator.
			bgImageXPosition = float.Parse(node.Attributes["BgImageXPos"].Value, CultureInfo.InvariantCulture);
		}
		
		bgmUrl = node.Attributes["Bgm"].Value;
		bgmDelay = float.Parse(node.Attributes["BgmDelay"].Value, CultureInfo.InvariantCulture);

		if (node.Attributes["CinematicSceneName"] != null)
		{
			cinematicSceneName = node.Attributes["CinematicSceneName"].Value;
		}
		else
		{
			cinematicSceneName = string.Empty;
		}

		// A tagged name stores its ID in nameTextId and is replaced by the SceneName text. An ID
		// of 0, or one with no SceneName entry, leaves the name empty.
		if (Singleton<TextManager>.Instance.IsTextID(this.name))
		{
			this.nameTextId = Singleton<TextManager>.Instance.GetTextId(this.name);
			// text_id が 0 の場合は、エディタ上ではタグつきの文字列は使えない。
			// => 空として扱う。
			if(this.nameTextId == 0){
				this.name = string.Empty;
			}
			else if (Singleton<TextManager>.Instance.HaveTextId(TextManager.TextType.SceneName, this.nameTextId))
			{
				this.name = Singleton<TextManager>.Instance.GetText(TextManager.TextType.SceneName, this.nameTextId);
			}
			else
			{
				// 該当する text_id の場所がシナリオのタグと対象辞書に無い場合は、タグ文字列を使わずに素の文字列として扱う
				this.nameTextId = 0;
				this.name = string.Empty;
			}
		}

		// Removes a known asset root prefix and the separator after it. For example, the Resources
		// prefix followed by "/Sound/bgm01" leaves "Sound/bgm01". Paths without either prefix stay
		// unchanged.
		if (this.bgmUrl.Length > 0)
		{
			if (this.bgmUrl.StartsWith("Assets/ProjectA/AssetBundle_Resources"))
			{
				this.bgmUrl = this.bgmUrl.Substring("Assets/ProjectA/AssetBundle_Resources".Length + 1);
			}
			else if (this.bgmUrl.StartsWith("Assets/ProjectA/Resources"))
			{
				this.bgmUrl = this.bgmUrl.Substring("Assets/ProjectA/Resources".Length + 1);
			}
		}
		// Applies the same prefix stripping to the background image path.
		if (this.bgImageUrl.Length > 0)
		{
			if (this.bgImageUrl.StartsWith("Assets/ProjectA/AssetBundle_Resources"))
			{
				this.bgImageUrl = this.bgImageUrl.Substring("Assets/ProjectA/AssetBundle_Resources".Length + 1);
			}
			else if (this.bgImageUrl.StartsWith("Assets/ProjectA/Resources"))
			{
				this.bgImageUrl = this.bgImageUrl.Substring("Assets/ProjectA/Resources".Length + 1);
			}
		}

	}
}
