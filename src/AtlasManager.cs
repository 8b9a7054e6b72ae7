/*
 * Builds NGUI sprite atlases at runtime from lists of textures and keeps every atlas, built or
 * loaded from resources, in one name-keyed dictionary. BuildAtlas finds or creates the atlas and
 * clears its old material. UpdateAtlas then turns the textures into SpriteEntry records, sorts and
 * packs them into one new texture behind a new material, and merges the packed rects into the
 * atlas sprite list. LoadAtlas, GetAtlas, DestroyAtlas and OnDestroy all read or change that same
 * dictionary.
 */
using UnityEngine;
using System.Collections.Generic;
using ProjectA;

public class AtlasManager : Singleton<AtlasManager> {

    public static class AtlasName
    {
        public static string Heroes { get { return "DefenseHeroes"; } }
        public static string Deck { get { return "DefenseHeroDeck"; } }
        public static string BossDeck { get { return "BossHeroDeck"; } }
    }

    
    /// <summary>
    /// Pixel gap the packer leaves between neighbouring sprites.
    /// </summary>
    public const int atlasPadding = 1;

    /// <summary>
    /// Keyed by atlas name; built atlases are stored under their GameObject name, which equals
    /// atlasName when BuildAtlas creates them.
    /// </summary>
    Dictionary<string, UIAtlas> _atlasDict = new Dictionary<string, UIAtlas>();

    public UIAtlas BuildAtlas(string atlasName, List<Texture2D> textureList)
    {
        bool isNew = false;
        
        // A cached atlas is repacked in place: its old texture and material are destroyed first so
        // the new ones do not pile up beside them.
        UIAtlas atlas = GetAtlas(atlasName);
        if (null == atlas)
        {
            GameObject atlasGO = new GameObject(atlasName);
            atlas = atlasGO.AddComponent<UIAtlas>();
            isNew = true;
        }
        else if (null != atlas.spriteMaterial)
        {
            if (null != atlas.spriteMaterial.mainTexture)
            {
                GameObject.DestroyImmediate(atlas.spriteMaterial.mainTexture);
            }
            atlas.spriteMaterial.mainTexture = null;

            if (null != atlas.spriteMaterial)
            {
                GameObject.DestroyImmediate(atlas.spriteMaterial);
            }
            atlas.spriteMaterial = null;
        }
            
        // When UpdateAtlas fails to pack the textures, null is returned.
        if (false == UpdateAtlas(atlas, textureList))
        {
            // Only an atlas created in this call is thrown away on failure; a cached one stays in
            // the dictionary.
            if (isNew)
            {
                GameObject.Destroy(atlas.gameObject);
            }
            return null;
        }

        // Registering only new atlases keeps Dictionary.Add from seeing a key that is already
        // present.
        if(isNew)
        {
            AddAtlas(atlas);
        }
            

        return atlas;
    }

    public bool UpdateAtlas(UIAtlas atlas, List<Texture2D> textureList)
    {
        List<SpriteEntry> spriteList = GetSpriteEntries(textureList);

        // Starts without mipmaps and in linear colour space; PackTextures fills it.
        Texture2D packTex = new Texture2D(1024, 1024, TextureFormat.ARGB32, false, true);
        packTex.name = string.Format("{0}_Texture", atlas.name);
        if (!PackTextures(packTex, spriteList))
        {
            GameObject.DestroyImmediate(packTex);
            return false;
        }

        Shader shader = Shader.Find("Unlit/Transparent Colored");
        Material mat = new Material(shader);
        mat.SetTexture("_MainTex", packTex);
        mat.name = string.Format("{0}_Mat", atlas.name);

        atlas.spriteMaterial = mat;
        atlas.spriteMaterial.mainTexture = packTex;

        // Rects must be copied into the atlas before ReleaseSprites frees any temporary textures.
        ReplaceSprites(atlas, spriteList);
        ReleaseSprites(spriteList);

        return true;
    }

    void ReplaceSprites(UIAtlas atlas, List<SpriteEntry> sprites)
    {
        List<UISpriteData> Sprites = atlas.spriteList;

        List<UISpriteData> Added = new List<UISpriteData>();

        for (int i = 0; i < sprites.Count; ++i)
        {
            SpriteEntry s = sprites[i];
            UISpriteData sp = AddSprite(Sprites, s);
            Added.Add(sp);
        }

        // Walks backwards so RemoveAt does not shift entries still to be checked. Example: sprites
        // A,B,C and textures B,D give B updated, D appended, then A and C removed, leaving B,D
        // before sorting.
        int count = Sprites.Count;
        while (count > 0)
        {
            UISpriteData sp = Sprites[--count];
            if (!Added.Contains(sp)) Sprites.RemoveAt(count);
        }

		atlas.SortAlphabetically();
		atlas.MarkAsChanged();
	}

    /// <summary>
    /// Matches by name, so a texture whose name is already in the atlas updates that sprite's data
    /// instead of adding a second one.
    /// </summary>
    UISpriteData AddSprite (List<UISpriteData> sprites, SpriteEntry se)
    {
        for (int i = 0; i < sprites.Count; ++i)
        {
            UISpriteData s = sprites[i];

            if (s.name == se.name)
            {
                s.CopyFrom(se);
                return s;
            }
        }

        UISpriteData sprite = new UISpriteData();
        sprite.CopyFrom(se);
        sprites.Add(sprite);
        return sprite;
    }

    void ReleaseSprites(List<SpriteEntry> sprites)
    {
        for (int i = 0; i < sprites.Count; ++i)
        {
            SpriteEntry se = sprites[i];
            se.Release();
        }
        Resources.UnloadUnusedAssets();
    }

    List<SpriteEntry> GetSpriteEntries(List<Texture2D> textureList)
    {
        List<SpriteEntry> sprites = new List<SpriteEntry>();

        for (int i = 0; i < textureList.Count; ++i)
        {
            Texture2D t = textureList[i];
            SpriteEntry sprite = new SpriteEntry();
            // Placeholder rect at the texture's full size; PackTextures overwrites it with the
            // packed position.
            sprite.SetRect(0, 0, t.width, t.height);
            sprite.tex = t;
            sprite.name = t.name;
            // The textures belong to the caller, so Release must not destroy them.
            sprite.temporaryTexture = false;
            sprites.Add(sprite);
		}

        return sprites;
    }

    protected bool PackTextures(Texture2D tex, List<SpriteEntry> sprites)
    {
        Texture2D[] textures = new Texture2D[sprites.Count];
        Rect[] rects;

        // Packing is capped at 2048 or the device limit, whichever is smaller.
        int maxSize = Mathf.Min(SystemInfo.maxTextureSize, 2048);
        
        // Sorting first keeps the textures array, and so the returned rects, in the same order as
        // the sprites list.
        sprites.Sort(Compare);

        for (int i = 0; i < sprites.Count; ++i)
        {
            SpriteEntry si = sprites[i];
            textures[i] = si.tex;
        }

        rects = UITexturePacker.PackTextures(tex, textures, 4, 4, atlasPadding, maxSize);

        for (int i = 0; i < sprites.Count; ++i)
        {
            // Turns the packer's normalised rect into pixel coordinates of the packed texture.
            Rect rect = NGUIMath.ConvertToPixels(rects[i], tex.width, tex.height, true);

            if(null == textures[i])
            {
                return false;
            }

            // A packed width that differs from the source width means the texture was not placed
            // at its own size, so the whole pack counts as failed.
            if (Mathf.RoundToInt(rect.width) != textures[i].width)
            {
                return false;
            }

            SpriteEntry sprite = sprites[i];
            sprite.x = Mathf.RoundToInt(rect.x);
            sprite.y = Mathf.RoundToInt(rect.y);
            sprite.width = Mathf.RoundToInt(rect.width);
            sprite.height = Mathf.RoundToInt(rect.height);
        }

        return true;
    }

    /// <summary>
    /// Carries a texture along with sprite data while an atlas is packed; temporaryTexture marks
    /// whether tex, tempMat and tempGO are owned by the entry.
    /// </summary>
    public class SpriteEntry : UISpriteData
    {
        public Texture2D tex;
        public GameObject tempGO;
        public Material tempMat;
        public bool temporaryTexture = false;

        /// <summary>
        /// Swaps in a texture built from raw pixels, with a hidden material and renderer object
        /// that hold it. Any previously owned objects are released first.
        /// </summary>
        public void SetTexture(Color32[] newPixels, int newWidth, int newHeight)
        {
            Release();

            temporaryTexture = true;

            tex = new Texture2D(newWidth, newHeight);
            tex.name = this.name;
            tex.SetPixels32(newPixels);
            tex.Apply();

            Shader shader = Shader.Find("Unlit/Transparent Colored");
            tempMat = new Material(shader);
            tempMat.hideFlags = HideFlags.HideAndDontSave;
            tempMat.SetTexture("_MainTex", tex);

            tempGO = new GameObject(this.name);
            tempGO.AddComponent<MeshRenderer>();
            tempGO.hideFlags = HideFlags.HideAndDontSave;

            var meshRenderer = tempGO.GetComponent<MeshRenderer>();
            meshRenderer.hideFlags = HideFlags.HideAndDontSave;
            meshRenderer.sharedMaterial = tempMat;
        }

        /// <summary>
        /// Destroys only what SetTexture created, then clears the flag so a second call does
        /// nothing.
        /// </summary>
        public void Release()
        {
            if (temporaryTexture)
            {
                GameObject.DestroyImmediate(tempGO);
                GameObject.DestroyImmediate(tempMat);
                GameObject.DestroyImmediate(tex);
                tempGO = null;
                tempMat = null;
                tex = null;
                temporaryTexture = false;
            }
        }
    }

    /// <summary>
    /// Orders by area, largest first, with null entries last. Example: 64x32 (2048) comes before
    /// 40x40 (1600).
    /// </summary>
    static int Compare(SpriteEntry a, SpriteEntry b)
    {
        if (a == null && b != null)
            return 1;

        if (a != null && b == null)
            return -1;

        int aMax = a.width * a.height;
        int bMax = b.width * b.height;
        if (aMax > bMax) return -1;
        if (aMax < bMax) return 1;
        return 0;
    }

    /// <summary>
    /// Returns the cached entry if one exists; otherwise loads from the UIAtlas resource folder and
    /// caches whatever the load returns.
    /// </summary>
    public UIAtlas LoadAtlas(string atlasName)
    {
        if (_atlasDict.ContainsKey(atlasName))
        {
            return _atlasDict[atlasName];
        }
        
        var atlas = ProjectA.Util.ResourceLoad<UIAtlas>(Singleton<GameFramework>.Instance.GetResourceType(), "12.UIAtlas/" + atlasName);
        _atlasDict.Add(atlasName, atlas);

        return atlas;
    }

    void AddAtlas(UIAtlas atlas)
    {
        _atlasDict.Add(atlas.name, atlas);
        // Parenting under the manager ties the atlas object's lifetime to this object's hierarchy.
        atlas.transform.parent = this.transform;
    }

    public UIAtlas GetAtlas(string atlasName)
    {
        if (!_atlasDict.ContainsKey(atlasName))
        {
            return null;
        }
        return _atlasDict[atlasName];
    }

    /// <summary>
    /// Unknown names and null entries are ignored. Texture and material go at once, but the
    /// GameObject is removed later through the deferred Destroy.
    /// </summary>
    public void DestroyAtlas(string atlasName)
    {
        if (!_atlasDict.ContainsKey(atlasName))
        {
            return;
        }

        var atlas = _atlasDict[atlasName];
        if (null == atlas)
        {
            return;
        }

        _atlasDict.Remove(atlasName);

        GameObject.DestroyImmediate(atlas.spriteMaterial.mainTexture);
        atlas.spriteMaterial.mainTexture = null;
        GameObject.DestroyImmediate(atlas.spriteMaterial);
        atlas.spriteMaterial = null;

        GameObject.Destroy(atlas.gameObject);
    }

    /// <summary>
    /// Frees the packed texture and material of every cached atlas, including loaded ones, before
    /// their objects are destroyed.
    /// </summary>
    void OnDestroy()
    {
        foreach (var kv in _atlasDict)
        {
            var atlas = kv.Value;
            if (null != atlas.spriteMaterial)
            {
                GameObject.DestroyImmediate(atlas.spriteMaterial.mainTexture);
                GameObject.DestroyImmediate(atlas.spriteMaterial);
            }
            GameObject.Destroy(atlas.gameObject);
        }
    }
}
