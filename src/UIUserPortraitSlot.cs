/*
 * Shows one user portrait. SetData stores the data, hides the race texture and loads the portrait
 * texture by file name, and GetPortraitId reports the stored id.
 */
using UnityEngine;
using ProjectA;

public class UIUserPortraitSlot : MonoBehaviour
{
    #region field
    public UITexture textureRace;
    public UITexture texturePortrait;

    public GameObject objSelectable;

    private UserPortraitData _data;

    #endregion



    #region public method
    public void SetData(UserPortraitData data)
    {
        _data = data;

        textureRace.gameObject.SetActive(false);
        texturePortrait.mainTexture = CastleDefenseUtil.LoadHeroPortrait(data.fileName);
    }

    public int GetPortraitId()
    {
        // Returns 0 until SetData has stored some data.
        if (null == _data)
            return 0;

        return _data.id;
    }
    #endregion
}
