/*
 * Stops another step by its id. Load reads TerminateFrameID from the XML node, and FrameBegin
 * passes it to the dialog's TerminateFrameData. Update returns false, so this step itself ends on
 * its first update.
 */
using System;
using System.Xml;

[Serializable]
public class FrameDataTerminate : FrameData
{
    public FrameDataTerminate()
    {
        type = FrameDataType.Terminate;
    }

    public int frameID;

    public override FrameData Clone()
    {
        FrameDataTerminate clone = new FrameDataTerminate();
        clone.frameID = frameID;

        return CloneBase(clone);
    }

    public override void CopyFrom(FrameData srcData, bool isExcludeID)
    {
        base.CopyFrom(srcData, isExcludeID);

        var t = srcData as FrameDataTerminate;
        frameID = t.frameID;
    }

    public override bool IsSame(FrameData data)
    {
        var t = data as FrameDataTerminate;
        if (t.frameID != frameID)
            return false;

        return base.IsSame(t);
    }

    public override void Load(XmlNode node, int version)
    {
        base.Load(node, version);

        // The attribute is required; a missing or non-numeric value throws during Load.
        frameID = int.Parse(node.Attributes["TerminateFrameID"].Value);
    }

    public override void FrameBegin()
    {
        base.FrameBegin();

        Singleton<UIManager>.Instance.Dialog.TerminateFrameData(frameID);
    }

    public override bool Update()
    {
        return false;
    }
}
