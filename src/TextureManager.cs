/*
 * Caches textures by name. A texture is loaded through ProjectA.Util.ResourceLoad, using the
 * framework's resource type, on its first request or when its cached entry has become null.
 * Unloading goes through Resources.UnloadAsset and also removes the name from the cache, so a
 * later Load of that name reloads it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ProjectA;

public class TextureManager : Singleton<TextureManager>
{
    #region Variables
    Dictionary<string, Texture>	textureDict = new Dictionary<string, Texture>();	
    #endregion
    
    #region MonoBehavior
    protected override void Awake()
    {
        base.Awake();
        if (this != Singleton<TextureManager>.Instance)
        {
            return;
        }
    }
    #endregion
    //--------------------------------------------
    #region Methods
    public Texture Load(string textureName)
    {
        // A key that holds null, from a failed load or a destroyed asset, is loaded again and its
        // slot overwritten.
        if (textureDict.ContainsKey(textureName))
        {
            Texture findTexture = textureDict[textureName];
            if (null == findTexture)
            {
                findTexture = ProjectA.Util.ResourceLoad<Texture>(Singleton<GameFramework>.Instance.GetResourceType(), textureName);
                textureDict[textureName] = findTexture;
            }
            return findTexture;
        }
        else
        {
            Texture newTexture = ProjectA.Util.ResourceLoad<Texture>(Singleton<GameFramework>.Instance.GetResourceType(), textureName);
            // The result is cached even when it is null, so the next request for the name goes
            // through the retry branch above.
            textureDict.Add(textureName, newTexture);
            return newTexture;
        }
    }
    public Texture Load(string textureName, Texture unloadTexture)
    {
        Texture texture = Load(textureName);
        if (texture == null)
        {
            return null;
        }

        // The new texture is loaded first, and the old one is unloaded only when it is a different
        // object, so swapping to the same texture keeps it loaded.
        if (!texture.Equals(unloadTexture))
        {
            UnloadTexture(unloadTexture);
        }
        return texture;
    }
    public void UnloadTexture(Texture texture)
    {
        string key;

        // A texture that is not in the cache is left loaded and untouched.
        if (!textureDict.TryGetKey(texture, out key))
            return;

        textureDict.Remove(key);
        Resources.UnloadAsset(texture);
    }

    public void UnloadAllTextures()
    {
        foreach (var key in textureDict.Keys)
        {
            Texture texture = textureDict[key];
            if (null == texture)
                continue;

            Resources.UnloadAsset(texture);
        }

        textureDict.Clear();
    }
    #endregion
}
