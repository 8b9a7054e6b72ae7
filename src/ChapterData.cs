/*
 * Describes one chapter as an id, a display name, an optional text id for that name and an ordered
 * list of scenes. Clone builds a deep copy through SceneData.Clone. CopyFrom resizes this
 * chapter's scene list to match a source, then copies scene by scene. IsSame compares the fields
 * in order and stops at the first difference. Load fills the id and name from an XML node's
 * attributes and resolves the name through TextManager when it is a text ID.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

[System.Serializable]
public class ChapterData
{
    public int id;
    public string name;

    [HideInInspector]
    public int nameTextId;

    public List<SceneData> sceneDataList;

    /// <summary>
    /// 0 is the value Load also uses for a name that is plain text rather than a text ID.
    /// </summary>
    public ChapterData()
    {
        nameTextId = 0;
    }

    /// <summary>
    /// 에디터에서 커스텀 UI 구성
    /// </summary>
    public virtual void EditorUI()
    {
    }

    /// <summary>
    /// Each scene is duplicated through SceneData.Clone, so the new list holds new scene objects;
    /// nameTextId keeps the constructor's 0.
    /// </summary>
    public ChapterData Clone()
    {
        ChapterData newChapterData = new ChapterData();

        newChapterData.id = this.id;
        newChapterData.name = name;
        newChapterData.sceneDataList = new List<SceneData>();

        foreach (SceneData sceneData in sceneDataList)
        {
            SceneData newSceneData = sceneData.Clone();
            newChapterData.sceneDataList.Add(newSceneData);
        }

        return newChapterData;
    }


    /// <summary>
    /// The index is a list position, not a scene id; an index out of range throws from List.
    /// </summary>
    public SceneData GetScene(int index)
    {
        return sceneDataList[index];
    }

    /// <summary>
    /// Linear scan by scene id that returns true at the first match.
    /// </summary>
    public bool IsHaveScene(int sceneID)
    {
        foreach (SceneData sceneData in this.sceneDataList)
        {
            if (sceneData.id == sceneID)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// 어떤 정보를 복사하는 지 결정할 수 있도록 한다.
    /// </summary>
    /// <param name="srcData"></param>
    /// <param name="isExcludeID"></param>
    /// <param name="isExcludeSceneData"></param>
    /// <param name="isExcludeFrameData"></param>
    public void CopyFrom(ChapterData srcData, bool isExcludeID, bool isExcludeSceneData, bool isExcludeFrameData)
    {
        if (isExcludeID == false)
        {
            id = srcData.id;
        }

        name = srcData.name;

        if (sceneDataList == null)
        {
            sceneDataList = new List<SceneData>();
        }

        if (isExcludeSceneData == false)
        {
            // Example: with 5 scenes here and 3 in the source, offsetCount is 2 and the last two
            // are removed; with 2 against 3, offsetCount is -1 and one new SceneData is appended.
            // Either way both lists line up index by index before copying.
            if (sceneDataList.Count != srcData.sceneDataList.Count)
            {
                int offsetCount = sceneDataList.Count - srcData.sceneDataList.Count;
                if (offsetCount > 0)
                {
                    for (int i = 0; i < offsetCount; ++i)
                    {
                        sceneDataList.RemoveAt(sceneDataList.Count - 1);
                    }
                }
                else
                {
                    for (int i = 0; i < -offsetCount; ++i)
                    {
                        SceneData sceneData = new SceneData();
                        sceneDataList.Add(sceneData);
                    }
                }
            }

            for (int i = 0; i < sceneDataList.Count; ++i)
            {
                SceneData desSceneData = (SceneData)sceneDataList[i];
                // The second argument is always true here, and isExcludeFrameData is passed
                // through unchanged.
                desSceneData.CopyFrom((SceneData)srcData.sceneDataList[i], true, isExcludeFrameData);
            }
        }
    }

    /// <summary>
    /// 어떤 정보를 비교하는 지 결정할 수 있도록 한다.
    /// </summary>
    /// <param name="compareData"></param>
    /// <param name="isExcludeID"></param>
    /// <param name="isExcludeSceneData"></param>
    public bool IsSame(ChapterData compareData, bool isExcludeID, bool isExcludeSceneData)
    {
        if (isExcludeID == false && compareData.id != id)
        {
            return false;
        }

        // The name is always compared, even when the ID is excluded.
        if (compareData.name.Equals(name) == false)
        {
            return false;
        }

        if (isExcludeSceneData == false)
        {
            if (sceneDataList.Count != compareData.sceneDataList.Count)
            {
                return false;
            }

            for (int i = 0; i < sceneDataList.Count; ++i)
            {
                SceneData mySceneData = (SceneData)sceneDataList[i];
                SceneData otherSceneData = (SceneData)compareData.sceneDataList[i];
                // The comparison is positional, so the same scenes in a different order count as
                // different.
                if (otherSceneData.IsSame(mySceneData) == false)
                {
                    return false;
                }
            }
        }

        return true;
    }

    public void Load(XmlNode node, int version)
    {
        // int.Parse throws a FormatException when the ID attribute is not an integer.
        id = int.Parse(node.Attributes["ID"].Value);
        name = node.Attributes["Name"].Value;

        // Check if it's a raw text or a text ID
        if (Singleton<TextManager>.Instance.IsTextID(name))
        {
            // It's a text ID
            nameTextId = Singleton<TextManager>.Instance.GetTextId(name);

            // Set temporarily to avoid null text. It will be overwritten when being loaded from cloud.
            name = Singleton<TextManager>.Instance.GetText(TextManager.TextType.ChapterName, nameTextId);
        }
        else
        {
            // It's an ordinary string
            nameTextId = 0;
            name = node.Attributes["Name"].Value;
        }
    }
}
