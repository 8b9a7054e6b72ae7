/*
 * Singleton lookup tables, filled through serialization, that match textures by exact name to
 * their original size. Character and expression entries also carry pivot offsets. Each getter
 * scans its array linearly and returns the first entry whose name matches, or null.
 */
using UnityEngine;

public class UITextureSetting : Singleton<UITextureSetting>
{
#region pivot setting
    [System.Serializable]
    public class SizeData
    {
        public string textureName;
        public Vector2 originalSize;
    }
    public SizeData[] bgTextureSizeArray;

    [System.Serializable]
    public class PivotData
    {
        public string textureName;
        public Vector2 originalSize;
        public int pivotX;
    }
    public PivotData[] characterPivotDataArray;

    [System.Serializable]
    public class PivotData2
    {
        public string textureName;
        public Vector2 originalSize;
        public int pivotX;
        public int pivotY;
    }
    public PivotData2[] expressionPivotDataArray;

    public SizeData GetSizeData(Texture2D texture)
    {
        // Matches texture.name against bgTextureSizeArray with ordinal, case-sensitive equality.
        foreach (SizeData pivotData in bgTextureSizeArray)
        {
            if (texture.name.Equals(pivotData.textureName))
            {
                return pivotData;
            }
        }
        return null;
    }

    public PivotData GetPivotData(Texture2D texture)
    {
        // A null texture returns null before the scan starts.
        if (null == texture)
        {
            return null;
        }

        foreach (PivotData pivotData in characterPivotDataArray)
        {
            if (texture.name.Equals(pivotData.textureName))
            {
                return pivotData;
            }
        }
        return null;
    }

    public PivotData2 GetExpressionPivotData(Texture2D texture)
    {
        if (null == texture)
        {
            return null;
        }

        // When names are duplicated, the earliest array entry wins.
        foreach (PivotData2 pivotData in expressionPivotDataArray)
        {
            if (texture.name.Equals(pivotData.textureName))
            {
                return pivotData;
            }
        }
        return null;
    }

    public PivotData2 GetExpressionPivotData(string textureName)
    {
        // An empty name returns null at once; a null string would throw when its Length is read.
        if (textureName.Length == 0)
        {
            return null;
        }

        foreach (PivotData2 pivotData in expressionPivotDataArray)
        {
            if (textureName.Equals(pivotData.textureName))
            {
                return pivotData;
            }
        }
        return null;
    }
    #endregion
}
