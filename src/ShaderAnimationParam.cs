/*
 * Serializable settings for changing a material's shader: the material name to match, the
 * replacement shader, and for each shader property the texture to assign, the starting value and
 * the animation curve.
 */
using UnityEngine;

[System.Serializable]
public class ShaderPropertyTextureParam
{
	public string shaderParam;
	public Texture shaderTexture;
}

[System.Serializable]
public class ShaderPropertyInitializeParam
{
	public string shaderParam;
	public VariationValue shaderInitializeValue;
}

[System.Serializable]
public class ShaderPropertyAnimationParam
{
	public string shaderParam;
	public VariationAnimationCurve shaderAnimationCurve;
}

[System.Serializable]
public class ShaderAnimationParam
{
	public string srcMaterialName;
	public Shader changeShader;

	public ShaderPropertyTextureParam[] shaderPropertyTextures;
	public ShaderPropertyInitializeParam[] shaderPropertyInitializeParams;
	public ShaderPropertyAnimationParam[] shaderPropertyAnimationParams;
}
