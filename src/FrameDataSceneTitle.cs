/*
 * Sets the dialog's stage-name label from a scene title. Load reads the title and, if it is a text
 * id, resolves it through the text manager into SceneName text, falling back to an empty title.
 * Load also decides whether the title is shown. FrameBegin hides the label when the title is not
 * shown, is empty, or is a single space.
 */
using System;
using System.Xml;
using UnityEngine;

[Serializable]
public class FrameDataSceneTitle : FrameData
{
    public int sceneTitleTextId;
    [HideInInspector] public bool showSceneTitle;
    public string sceneTitle = string.Empty;

    public FrameDataSceneTitle()
    {
        type = FrameDataType.SceneTitle;
    }

    public override FrameData Clone()
    {
        FrameDataSceneTitle clone = new FrameDataSceneTitle();
        clone.CopyFrom(this, true);

        return CloneBase(clone);
    }

    public override void CopyFrom(FrameData srcData, bool isExcludeID)
    {
        base.CopyFrom(srcData, isExcludeID);
        
        var t = srcData as FrameDataSceneTitle;
        sceneTitle = t.sceneTitle;
        showSceneTitle = t.showSceneTitle;
    }

    public override bool IsSame(FrameData data)
    {
        var t = data as FrameDataSceneTitle;
        if (t.sceneTitle != sceneTitle)
            return false;

        if (t.showSceneTitle != showSceneTitle)
            return false;

        return base.IsSame(t);
    }

    public override void Load(XmlNode node, int version)
    {
        base.Load(node, version);

        if (null != node.Attributes["SceneTitle"])
            sceneTitle = node.Attributes["SceneTitle"].Value;

        // There are three outcomes. A valid id with text keeps the resolved text. A zero id or an
        // empty lookup leaves an empty title with id 0. A value that is not a text id is
        // discarded, so a literal title never survives Load.
        if (Singleton<TextManager>.Instance.IsTextID(sceneTitle))
        {
            sceneTitleTextId = Singleton<TextManager>.Instance.GetTextId(sceneTitle);
            if (sceneTitleTextId != 0)
            {
                sceneTitle = Singleton<TextManager>.Instance.GetText(TextManager.TextType.SceneName, sceneTitleTextId);
                if (string.IsNullOrEmpty(sceneTitle))
                {
                    sceneTitle = string.Empty;
                    sceneTitleTextId = 0;
                }
            }
            else
                sceneTitle = string.Empty;
        }
        else
        {
            sceneTitleTextId = 0;
            sceneTitle = string.Empty;
        }

        // Without the SceneTitleV attribute, visibility follows whether a text id was resolved: an
        // id of 0 hides the title.
        if (null != node.Attributes["SceneTitleV"])
            showSceneTitle = bool.Parse(node.Attributes["SceneTitleV"].Value);
        else
            showSceneTitle = 0 == sceneTitleTextId ? false : true;
    }

    public override void FrameBegin()
    {
        base.FrameBegin();

        if (!showSceneTitle || sceneTitle.Equals(" "))
            sceneTitle = string.Empty;
        // The label is active only when text remains, so an empty title hides the label instead of
        // showing it blank.
        Singleton<UIManager>.Instance.Dialog.labelStageName.gameObject.SetActive(!string.IsNullOrEmpty(this.sceneTitle));
        Singleton<UIManager>.Instance.Dialog.labelStageName.text = sceneTitle;
    }

    public override bool Update()
    {
        return false;
    }
}
