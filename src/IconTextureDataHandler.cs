/*
 * Loads every asset under the handler's path and keeps the Texture2D ones in a dictionary keyed by
 * asset name. Those textures are then served by name.
 */
using System.Collections.Generic;
using ProjectA;
using System;
using UnityEngine;

public class IconTextureDataHandler : DataHandlerBase
{
    Dictionary<string, Texture2D> _dicIconTextures = new Dictionary<string, Texture2D>();

	public IconTextureDataHandler(EDataType dataType, string filePath) : base(dataType, filePath)
	{ }

	public override void Load()
	{
		UnityEngine.Object[] textures = Util.ResourceLoadAll<UnityEngine.Object>(Singleton<GameFramework>.Instance.GetResourceType(), _filePath);

		if(textures != null)
		{
			for(int i = 0; i < textures.Length; ++i)
			{
				Texture2D texture = textures[i] as Texture2D;
				// Non-texture assets are skipped, and the first texture with a given name wins
				// over later duplicates.
				if(texture != null && _dicIconTextures.ContainsKey(texture.name) == false)
				{
					_dicIconTextures.Add(texture.name, texture);
				}
			}
		}

		// Runs even when the load returned nothing, so the handler still reports completion with
		// an empty dictionary.
		LoadComplete();
	}

	public Texture2D GetIconTexture(string iconName)
	{
		Texture2D iconTexture = null;

		if(_dicIconTextures.TryGetValue(iconName, out iconTexture) != false)
		{
			return iconTexture;
		}

		// An unknown name returns null.
		return null;
	}
}
