/*
 * Timed action events (sound, effect, animation, camera shake, shader, model parts, 2D physics
 * parts) that are saved to and loaded from XML attributes. ActionInfo holds a name, a duration and
 * a list of Action_Param. Its Load reads each child node's ActionParamType, builds the matching
 * subclass and lets that subclass read its own attributes. Its Save writes one ActionParam child
 * element per entry. Each subclass's Load and Save call the base first, so Time and Name pass
 * through Action_Param, and then add their own attributes or hand the same element to a param-data
 * object.
 */
using UnityEngine;
using System;
using System.Xml;
using System.Globalization;
using System.Collections.Generic;

/// <summary>
/// Base event: a time offset and a display name. Each subclass sets the name in its constructor and
/// adds its own payload fields.
/// </summary>
[System.Serializable]
public class Action_Param
{
	public float    time;
	public string   name;
	
	public Action_Param(float time = 0.0f)
	{
		this.time = time;
	}
	
	/// <summary>
	/// The returned tag is written as the ActionParamType attribute, and ActionInfo.Load switches
	/// on it, so each subclass must return its own value. Calls through an Action_Param reference
	/// reach this method rather than object.GetType.
	/// </summary>
	public virtual EActionParam GetType()
	{
		return EActionParam.None;
	}
	
	// Load
	public virtual void Load(XmlNode actionParamNode, int version)
	{
		// A missing Name or Time attribute makes the indexer return null, and .Value then throws
		// NullReferenceException.
		name = actionParamNode.Attributes["Name"].Value;
		// Numbers are written with the invariant culture; older files written in the current
		// culture are still read.
		time = ParseFloat(actionParamNode.Attributes["Time"].Value);
	}
	
	/// <summary>
	/// The invariant culture is tried first, so "1.5" gives 1.5 under any culture. Only if that
	/// fails does float.Parse use the current culture, so "1,5" read under a comma-decimal culture
	/// such as de-DE also gives 1.5. Text that neither can read throws FormatException.
	/// </summary>
	internal static float ParseFloat(string s)
	{
		float value;
		if (float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
			return value;
		return float.Parse(s);
	}
	
	// Save
	public virtual void Save(XmlDocument xmlDoc, XmlElement element)
	{
		// Invariant formatting always writes a period as the decimal point, which matches the
		// first attempt in ParseFloat.
		element.SetAttribute("Time", time.ToString(CultureInfo.InvariantCulture));
		element.SetAttribute("Name", name);
		// The enum's name is stored so that ActionInfo.Load can turn it back into the tag with
		// Enum.Parse.
		element.SetAttribute("ActionParamType", GetType().ToString());
	}
}

[System.Serializable]
public class Action_Sound : Action_Param
{
	public SoundInfo    soundInfo;
	public SoundParamData soundParamData = new SoundParamData();
	
	public Action_Sound(float time = 0.0f) : base(time)
	{
		name = "Sound";
		// Load assigns only soundInfo.name, so the other SoundInfo fields keep whatever this
		// constructor leaves in them.
		soundInfo = new SoundInfo();
	}
	
	public override EActionParam GetType()
	{
		return EActionParam.Sound;
	}
	
	// Load
	public override void Load(XmlNode actionParamNode, int version)
	{
		base.Load(actionParamNode, version);
		soundInfo.name = actionParamNode.Attributes["Sound"].Value;
		// The param data reads from and writes to the same node as the base attributes, so its
		// attribute names share one space with Time, Name, ActionParamType and Sound. SetAttribute
		// on a repeated name overwrites the earlier value.
		soundParamData.Load(actionParamNode, version);
	}
	
	// Save
	public override void Save(XmlDocument xmlDoc, XmlElement element)
	{
		base.Save(xmlDoc, element);
		element.SetAttribute("Sound", soundInfo.name);
		soundParamData.Save(xmlDoc, element);
	}
}

[System.Serializable]
public class Action_Fx : Action_Param
{
	public FxInfo 		fxInfo = new FxInfo();
	public FxParamData fxParamData = new FxParamData();
	
	public Action_Fx(float time = 0.0f) : base(time)
	{
		name = "Fx";
		fxInfo = new FxInfo();
	}
	
	public override EActionParam GetType()
	{
		return EActionParam.Fx;
	}
	
	// Load
	public override void Load(XmlNode actionParamNode, int version)
	{
		base.Load(actionParamNode, version);
		// Only fxInfo's name goes through XML; all other effect settings travel through
		// fxParamData.
		fxInfo.name = actionParamNode.Attributes["Fx"].Value;
		fxParamData.Load(actionParamNode, version);
	}
	
	// Save
	public override void Save(XmlDocument xmlDoc, XmlElement element)
	{
		base.Save(xmlDoc, element);
		element.SetAttribute("Fx", fxInfo.name);
		
		fxParamData.Save(xmlDoc, element);
	}
}

[System.Serializable]
public class Action_Animation : Action_Param
{
	public string           animationName;
	
	public Action_Animation(float time = 0.0f) : base(time)
	{
		name = "Anim";
	}
	
	public override EActionParam GetType()
	{
		return EActionParam.Animation;
	}
	
	// Load
	public override void Load(XmlNode actionParamNode, int version)
	{
		base.Load(actionParamNode, version);
		// The clip name round-trips through the Animation attribute; this subclass has no
		// param-data object.
		animationName = actionParamNode.Attributes["Animation"].Value;
	}
	
	// Save
	public override void Save(XmlDocument xmlDoc, XmlElement element)
	{
		base.Save(xmlDoc, element);
		element.SetAttribute("Animation", animationName);
	}
}

[System.Serializable]
public class Action_CameraShake : Action_Param
{
	public ShakeParamData shakeParamData = new ShakeParamData();
	
	public Action_CameraShake(float time = 0.0f) : base(time)
	{
		name = "Shake";
	}
	
	public override EActionParam GetType()
	{
		return EActionParam.CameraShake;
	}
	
	// Load
	public override void Load(XmlNode actionParamNode, int version)
	{
		base.Load(actionParamNode, version);
		// Shake, shader, model-parts and physics-parts events keep all their payload in the
		// param-data object, stored on the shared element.
		shakeParamData.Load(actionParamNode, version);
	}
	
	// Save
	public override void Save(XmlDocument xmlDoc, XmlElement element)
	{
		base.Save(xmlDoc, element);
		
		shakeParamData.Save(xmlDoc, element);
	}
}

[System.Serializable]
public class Action_Shader : Action_Param
{
	public ShaderParamData shaderParamData = new ShaderParamData();
	
	public Action_Shader(float time = 0.0f) : base(time)
	{
		name = "Shader";
	}
	
	public override EActionParam GetType()
	{
		return EActionParam.Shader;
	}
	
	// Load
	public override void Load(XmlNode actionParamNode, int version)
	{
		base.Load(actionParamNode, version);
		shaderParamData.Load(actionParamNode, version);
	}
	
	// Save
	public override void Save(XmlDocument xmlDoc, XmlElement element)
	{
		base.Save(xmlDoc, element);
		shaderParamData.Save(xmlDoc, element);
	}
}

[System.Serializable]
public class Action_ModelParts : Action_Param
{
	public ModelPartsParamData modelPartsParamData = new ModelPartsParamData();
	
	public Action_ModelParts(float time = 0.0f) : base(time)
	{
		name = "ModelParts";
	}
	
	public override EActionParam GetType()
	{
		return EActionParam.ModelParts;
	}
	
	// Load
	public override void Load(XmlNode actionParamNode, int version)
	{
		base.Load(actionParamNode, version);
		modelPartsParamData.Load(actionParamNode, version);
	}
	
	// Save
	public override void Save(XmlDocument xmlDoc, XmlElement element)
	{
		base.Save(xmlDoc, element);
		modelPartsParamData.Save(xmlDoc, element);
	}
}

[System.Serializable]
public class Action_Physics2DParts : Action_Param
{
	public Physics2DPartsParamData physics2DPartsParamData = new Physics2DPartsParamData();

	
	public Action_Physics2DParts(float time = 0.0f) : base(time)
	{
		name = "Physics2DParts";
	}
	
	public override EActionParam GetType()
	{
		return EActionParam.Physics2DParts;
	}
	
	// Load
	public override void Load(XmlNode actionParamNode, int version)
	{
		base.Load(actionParamNode, version);
		physics2DPartsParamData.Load(actionParamNode, version);
	}
	
	// Save
	public override void Save(XmlDocument xmlDoc, XmlElement element)
	{
		base.Save(xmlDoc, element);
		physics2DPartsParamData.Save(xmlDoc, element);
	}
}

[System.Serializable]
public class ActionInfo
{
	public string   name;
	public float    duration;
	/// <summary>
	/// Entries stay in file order. Load appends to this list without clearing it, so loading into
	/// an instance that already holds params adds to them.
	/// </summary>
	public List<Action_Param> acParams = new List<Action_Param>();

	public ActionInfo()
	{
	}
	
	public ActionInfo(string name, float duration = 0.0f)
	{
		this.name   = name;
		this.duration=duration;
	}
	
	public void Load(XmlNode actionNode, int version)
	{
		name    = actionNode.Attributes["Name"].Value;
		// Duration uses the same parse as each param's Time: invariant culture first, then the
		// current culture.
		duration= Action_Param.ParseFloat(actionNode.Attributes["Duration"].Value);
		
		// Every child node is treated as a param, so each one must carry ActionParamType; a node
		// without that attribute throws before the switch is reached.
		foreach(XmlNode actionParamNode in actionNode.ChildNodes)
		{
			// Enum.Parse here is case-sensitive and throws ArgumentException for any name that
			// EActionParam lacks.
			EActionParam actionParamType = (EActionParam)System.Enum.Parse(typeof(EActionParam), actionParamNode.Attributes["ActionParamType"].Value);
			Action_Param actionParam = null;
			
			switch(actionParamType)
			{
			case EActionParam.Fx:
				actionParam = new Action_Fx();
				break;
			case EActionParam.Sound:
				actionParam = new Action_Sound();
				break;
			case EActionParam.CameraShake:
				actionParam = new Action_CameraShake();
				break;
			case EActionParam.Animation:
				actionParam = new Action_Animation();
				break;
			case EActionParam.Shader:
				actionParam = new Action_Shader();
				break;
			case EActionParam.ModelParts:
				actionParam = new Action_ModelParts();
				break;
			case EActionParam.Physics2DParts:
				actionParam = new Action_Physics2DParts();
				break;
			}

			// Tags without a case, such as None, leave actionParam null, and the node is skipped
			// without error.
			if(actionParam != null)
			{
				actionParam.Load(actionParamNode, version);
				acParams.Add(actionParam);
			}
		}
	}
	
	public void Save(XmlDocument xmlDoc, XmlElement element)
	{
		element.SetAttribute("Duration", duration.ToString(CultureInfo.InvariantCulture));
		element.SetAttribute("Name", name);
		
		foreach(Action_Param acGroup in acParams){
			// Each param gets its own ActionParam element. Load reads every child node whatever
			// its element name.
			XmlElement groupElem = xmlDoc.CreateElement("ActionParam");
			acGroup.Save(xmlDoc, groupElem);
			element.AppendChild(groupElem);
		}
	}
}
