/*
 * Shows an indexed image for an item that can be dragged and stopped. Init chooses a UISprite or
 * UITexture backend. OnUpdateAppearance stores the index and shows the spriteName image,
 * OnStartDrag shows that image again, and OnStopped shows the stoppedSpriteName image. Each image
 * name is a prefix, then Util.GetZeroNumberString(index, zeroCount), then "_Img". Init must run
 * first, because _image is null until then.
 */
using UnityEngine;
using ProjectA;

public class UIDragItem : MonoBehaviour
{
    [HideInInspector]
    public Vector3 localPos;
    public string spriteName;
    public string stoppedSpriteName;
    public int zeroCount;

    private IImage _image;

    protected int _index;

    /// <summary>
    /// Lets SetSpriteName set an image by name the same way whether the item draws with a UISprite
    /// or a UITexture.
    /// </summary>
    private abstract class IImage
    {
        public abstract void SetImageName(string imageName);
    }

    private class SpriteImage : IImage
    {
        public UISprite sprite = null;

        public override void SetImageName(string imageName)
        {
            sprite.spriteName = imageName;
            // Resizes the widget to the new sprite's native size.
            sprite.MakePixelPerfect();
        }
    }

    private class TextureImage : IImage
    {
        public UITexture texture = null;

        public override void SetImageName(string imageName)
        {
            // Path is the folder string joined to the image name with a separator.
            texture.mainTexture = Resources.Load("5.Textures/3.UI/" + imageName)as Texture;
        }
    }

    public virtual void Init()
    {
        if(this._image != null)
        {
            this._image = null;
        }

        // A UISprite is preferred. Without one, a UITexture is assumed, and the texture field is
        // null if none is attached.
        UISprite sprite = GetComponent<UISprite>();
        if(null != sprite)
        {
            this._image = new SpriteImage();
            SpriteImage img = (SpriteImage)this._image;
            img.sprite = sprite;
        }
        else
        {
            this._image = new TextureImage();
            TextureImage img = (TextureImage)this._image;
            img.texture = GetComponent<UITexture>();
        }
    }

    public virtual void OnUpdateAppearance(int index)
    {
        _index = index;
        SetSpriteName(this.spriteName, index);
    }

    public virtual void OnStartDrag()
    {
        SetSpriteName(this.spriteName, _index);
    }

    public virtual void OnStopped()
    {
        SetSpriteName(this.stoppedSpriteName, _index);
    }

    protected virtual void SetSpriteName(string prefixSpriteName, int index)
    {
        this._image.SetImageName(string.Format("{0}{1}_Img", prefixSpriteName, Util.GetZeroNumberString(index, this.zeroCount)));
    }

    public int GetIndex()
    {
        return _index;
    }
}
