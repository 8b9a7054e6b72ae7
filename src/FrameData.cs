/*
 * Abstract base for one frame of a scene. Subclasses override the empty lifecycle and input hooks
 * and extend Load, CopyFrom, IsSame and Clone for their own fields. This base reads, copies and
 * compares only the shared id, type and hidePrevTalk fields.
 */
using UnityEngine;
using System;
using System.Xml;


public abstract class FrameData
{
		public int id; //< フレーム ID

		public FrameDataType type;
		public bool hidePrevTalk;
		/// <summary>
		/// Load, CopyFrom, CloneBase and IsSame in this class leave this field and IsTouching
		/// untouched.
		/// </summary>
		public SceneData parentSceneData;
		
		public bool IsTouching { get; set; }
		
		public abstract FrameData Clone();
		
		public virtual void FrameEnd()
		{
		}

		public virtual bool Update()
		{
				return false;
		}
		
		public virtual void Tap()
		{
		}
		
		public virtual void BeginTouch()
		{
		}
		
		public virtual void EndTouch()
		{
		}
		
		public virtual void FrameBegin()
		{
				// An override that does not call the base loses this hiding of the previous talk
				// UI.
				if (this.hidePrevTalk)
				{
						Singleton<UIManager>.Instance.Dialog.HideTalkUI();
				}
		}
		
		public virtual void Terminate()
		{
		}

		public virtual void CopyFrom(FrameData srcData, bool isExcludeID)
		{
				if (!isExcludeID)
				{
						this.id = srcData.id;
				}
				this.type = srcData.type;
				this.hidePrevTalk = srcData.hidePrevTalk;
		}
		
		/// <summary>
		/// Sets the ID and the other shared fields on the target, then returns that same target.
		/// </summary>
		protected FrameData CloneBase(FrameData target)
		{
				target.id = this.id;
				target.type = this.type;
				target.hidePrevTalk = this.hidePrevTalk;
				return target;
		}
		
		public virtual bool IsSame(FrameData compareData)
		{
				if (compareData.id != this.id)
				{
						return false;
				}
				if (compareData.type != this.type)
				{
						return false;
				}
				if (compareData.hidePrevTalk != this.hidePrevTalk)
				{
						return false;
				}
				return true;
		}
		
		public virtual void Load(XmlNode node, int version)
		{
				// All three attributes are required. A missing attribute or a non-numeric value
				// throws here.
				this.id = int.Parse(node.Attributes["ID"].Value);
				this.type = (FrameDataType)int.Parse(node.Attributes["Type"].Value);
				// Only the value 1 sets hidePrevTalk. Any other integer clears it.
				this.hidePrevTalk = int.Parse(node.Attributes["FinishTalk"].Value) == 1 ? true : false;
		}
}
