/*
 * Ends a cinematic through the dialog's OffCinematic, passing the configured time, and undoes the
 * screen changes made when the cinematic began. If the cinematic step removed the ScreenCover, it
 * is recreated here. The shared offScreenCoverByCinematic flag is then cleared, so the cover is
 * restored only once.
 */
using System;
using UnityEngine;
using System.Xml;
using System.Globalization;

[Serializable]
public class FrameDataCinematicOff : FrameData
{
	public FrameDataCinematicOff()
	{
		type = FrameDataType.CinematicOff;
	}

	public float time = 0.0f;

	public override FrameData Clone()
	{
		FrameDataCinematicOff clone = new FrameDataCinematicOff();
		clone.time = time;

		return CloneBase(clone);
	}

	public override void CopyFrom(FrameData srcData, bool isExcludeID)
	{
		base.CopyFrom(srcData, isExcludeID);

		var t = srcData as FrameDataCinematicOff;

		time = t.time;
	}

	public override bool IsSame(FrameData data)
	{
		var t = data as FrameDataCinematicOff;
		if (t.time != time)
			return false;

		return base.IsSame(t);
	}

	public override void Load(XmlNode node, int version)
	{
		base.Load(node, version);

		// Time is optional and stays 0 when the attribute is absent.
		if (null != node.Attributes["Time"])
			time = float.Parse(node.Attributes["Time"].Value, CultureInfo.InvariantCulture);
	}

	public override void FrameBegin()
	{
		base.FrameBegin();

		Singleton<UIManager>.Instance.Dialog.OffCinematic(time);

		if (Singleton<UIManager>.Instance.Dialog.offScreenCoverByCinematic)
		{
			Singleton<UIManager>.Instance.CreateUI<UI_ScreenCover>("ScreenCover", true, true);
			Singleton<UIManager>.Instance.Dialog.offScreenCoverByCinematic = false;
		}

		if (Singleton<UIManager>.Instance.Dialog.PlayByScenarioPlayer)
		{
			// As at cinematic start, when a scenario player is present its dialog cover alpha is
			// set to 0.
			var scenarioPlyaer = Singleton<UIManager>.Instance.GetUI("ScenarioPlayer") as UI_ScenarioPlayer;
			if (null == scenarioPlyaer)
				return;
			scenarioPlyaer.SetDialogCoverAlpha(0f);
		}
	}

	public override bool Update()
	{
		return false;
	}
}
