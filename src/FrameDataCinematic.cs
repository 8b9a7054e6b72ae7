/*
 * Starts a cinematic by name through the dialog UI and prepares the screen for it. If the
 * ScreenCover UI exists, it is destroyed and the dialog's offScreenCoverByCinematic flag is set;
 * the cinematic-off step reads that flag to recreate the cover. Update returns false, so the step
 * finishes on its first update.
 */
using System;
using UnityEngine;
using System.Xml;

[Serializable]
public class FrameDataCinematic : FrameData
{
	public FrameDataCinematic()
	{
		type = FrameDataType.Cinematic;
	}

	public string cinematicName = string.Empty;
	public bool offGameCamera = false;

	public override FrameData Clone()
	{
		FrameDataCinematic clone = new FrameDataCinematic();
		clone.cinematicName = cinematicName;
		clone.offGameCamera = offGameCamera;

		return CloneBase(clone);
	}

	public override void CopyFrom(FrameData srcData, bool isExcludeID)
	{
		base.CopyFrom(srcData, isExcludeID);

		var t = srcData as FrameDataCinematic;

		cinematicName = t.cinematicName;
		offGameCamera = t.offGameCamera;
	}

	public override bool IsSame(FrameData data)
	{
		var t = data as FrameDataCinematic;
		if (!t.cinematicName.Equals(cinematicName))
			return false;
		if (t.offGameCamera != offGameCamera)
			return false;

		return base.IsSame(t);
	}

	public override void Load(XmlNode node, int version)
	{
		base.Load(node, version);

		// Both attributes are optional; a missing one keeps the default empty name or false.
		if (null != node.Attributes["CinematicName"])
			cinematicName = node.Attributes["CinematicName"].Value;

		// bool.Parse accepts "true" or "false" in any letter case; any other text throws.
		if (null != node.Attributes["OffGameCamera"])
			offGameCamera = bool.Parse(node.Attributes["OffGameCamera"].Value);
	}

	public override void FrameBegin()
	{
		base.FrameBegin();

		Singleton<UIManager>.Instance.Dialog.PlayCinematic(cinematicName);

		var gameCamera = Singleton<CameraManager>.Instance.GetGameCamera();
		// The game camera is disabled only when offGameCamera is set and a camera exists; nothing
		// in this class turns it back on.
		if(gameCamera != null && offGameCamera)
			gameCamera.enabled = false;

		if(Singleton<UIManager>.Instance.GetUI("ScreenCover") != null)
		{
			Singleton<UIManager>.Instance.DestroyUI("ScreenCover");
			Singleton<UIManager>.Instance.Dialog.offScreenCoverByCinematic = true;
		}

		// When the scenario player drives the dialog, that UI's dialog cover is made fully
		// transparent; if the player UI is missing, the method simply returns.
		if (Singleton<UIManager>.Instance.Dialog.PlayByScenarioPlayer)
		{
			var scenarioPlayer = Singleton<UIManager>.Instance.GetUI("ScenarioPlayer") as UI_ScenarioPlayer;
			if (null == scenarioPlayer)
				return;
			scenarioPlayer.SetDialogCoverAlpha(0f);
		}
	}

	public override bool Update()
	{
		return false;
	}
}
