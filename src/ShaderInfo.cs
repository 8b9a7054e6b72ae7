/*
 * GetID resolves the id lazily. When the id is -2, it copies the id and animation from
 * ShaderManager's dictionary entry with the same name, and falls back to -1 when no entry exists.
 */
using UnityEngine;

[System.Serializable]
public class ShaderInfo : CodeMap
{
    public ShaderAnimation shaderAnimation;

    public ShaderInfo()
    {
        this.shaderAnimation = null;
    }

    public ShaderInfo(string name) : base(name)
    {
    }

    public override int GetID()
    {
        if (id == -2)
        {
            ShaderInfo shaderInfo;
            if (Singleton<ShaderManager>.Instance.dicShader.TryGetValue(this.name, out shaderInfo) && null != shaderInfo)
            {
                this.id = shaderInfo.id;
                this.shaderAnimation = shaderInfo.shaderAnimation;
            }

            if (id == -2)
                id = -1;
        }

        return id;
    }
}
