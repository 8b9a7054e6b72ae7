/*
 * Shows or removes the ScreenCover UI at the end of a sequence. Turning it on creates the cover
 * under the UI manager and, when alphaTime is nonzero, fades its sprite from 0 to 1. Turning it
 * off either destroys the cover at once or fades it from 1 to 0 and destroys it in the callback.
 * If a dialog exists, FinalCoverNotice tells it which way the cover went.
 */
using System;
using System.Xml;
using System.Globalization;

[Serializable]
public class FrameDataFinalScreenCover : FrameData
{
    public FrameDataFinalScreenCover()
    {
        type = FrameDataType.FinalScreenCover;
    }

	public bool turnOn = true;
	public float alphaTime = 1.0f; 

    public override FrameData Clone()
    {
        FrameDataFinalScreenCover clone = new FrameDataFinalScreenCover();
        clone.turnOn = turnOn;
        clone.alphaTime = alphaTime;

        return CloneBase(clone);
    }

    public override void CopyFrom(FrameData srcData, bool isExcludeID)
    {
        base.CopyFrom(srcData, isExcludeID);

        var t = srcData as FrameDataFinalScreenCover;
        turnOn = t.turnOn;
        alphaTime = t.alphaTime;
    }

    public override bool IsSame(FrameData data)
    {
        var t = data as FrameDataFinalScreenCover;
        if (t.turnOn != turnOn || t.alphaTime != alphaTime)
            return false;

        return base.IsSame(t);
    }

    public override void Load(XmlNode node, int version)
    {
        base.Load(node, version);

        // Both attributes are optional; the defaults are turn on and a one-second fade.
        if (null != node.Attributes["TurnOn"])
            turnOn = bool.Parse(node.Attributes["TurnOn"].Value);
		if (null != node.Attributes["Time"])
			alphaTime = float.Parse(node.Attributes["Time"].Value, CultureInfo.InvariantCulture);
    }

    public override void FrameBegin()
    {
        base.FrameBegin();

		if (turnOn)
		{
			UI_ScreenCover cover = Singleton<UIManager>.Instance.CreateUI<UI_ScreenCover>("ScreenCover", true, true, Singleton<UIManager>.Instance.transform);
			// The alpha processor gets a rate of 1/alphaTime: an alphaTime of 0.5 gives 2. With an
			// alphaTime of 0, the cover appears at once without a fade.
			if (alphaTime != 0.0f)
			{
				// When the fade-in finishes, the cover stays on screen until a later fade-out step.
				Singleton<UIAlphaProcessor>.Instance.AddUI(cover.spriteCover, 0f, 1f, 1f/alphaTime, this.KeepScreenCover);
			}
		}
		else
		{
			if (alphaTime == 0.0f)
			{
				Singleton<UIManager>.Instance.DestroyUI("ScreenCover");
			}
			else
			{
				// A fade-out requires an existing ScreenCover; it is destroyed in
				// DestroyScreenCover once the alpha processor finishes going from 1 to 0.
				Singleton<UIAlphaProcessor>.Instance.AddUI(Singleton<UIManager>.Instance.GetUI<UI_ScreenCover>("ScreenCover").spriteCover, 1f, 0f, 1f/alphaTime, DestroyScreenCover);	
			}
		}

		if (null != Singleton<UIManager>.Instance.Dialog) 
			Singleton<UIManager>.Instance.Dialog.FinalCoverNotice(turnOn);
    }

	/// <summary>
	/// Callback for the alpha processor after a fade-in. The cover is kept.
	/// </summary>
	void KeepScreenCover(UIRect ui, float finalAlpha)
	{
	}

	void DestroyScreenCover(UIRect ui, float finalAlpha)
	{
		Singleton<UIManager>.Instance.DestroyUI("ScreenCover");
	}
}
