/*
 * Gives the screen a sketch style: each frame it pushes the inspector values into the shader's
 * _TintColor, _Parameter, _Parameter2 and _SketchTexture, then draws the source to the destination
 * in a single pass 0. As with the glow effect, the material is created lazily and hidden,
 * destroyed on disable, and Start disables the component when the shader or image effects are
 * unsupported.
 */
using UnityEngine;

[ExecuteInEditMode]
public class FX_Sketch : MonoBehaviour {
	
	public Shader blurShader;
	public Texture SketchTexture;
	
	private Material curMaterial;

	public Color TintColor = new Color(0.50f,0.42f,0.32f,1.00f);
	
	[Range(0f, 20f)]
	public float AddColor = 8.00f;
	
	[Range(0f, 5f)]
	public float PowColor = 0.6f;
	
	[Range(0f, 1f)]
	public float DarkColor = 0.4f;
	
	[Range(1f, 8f)]
	public float HighLight = 2f;
	
	[Range(0.1f, 10f)]
	public float TextureSize = 9f;
	
	[Range(0f, 1f)]
	public float Blend = 1f;

	protected void Start() {
		if (!SystemInfo.supportsImageEffects) {
			enabled = false;
			return;
		}
		
		if (!blurShader || !blurShader.isSupported)
			enabled = false;
	}
	
	public void OnDisable()	{
		if (curMaterial) {
			DestroyImmediate(curMaterial);
		}
	}
	
	private void OnRenderImage(RenderTexture sourceTexture, RenderTexture destTexture)
	{		
		if (curMaterial == null) {
			curMaterial = new Material(blurShader);
			curMaterial.hideFlags = HideFlags.HideAndDontSave;
		}

		curMaterial.SetVector("_TintColor", TintColor);
		// The shader depends on this packing order: x holds Blend, y TextureSize, z AddColor and w
		// PowColor, while _Parameter2 carries HighLight then DarkColor and leaves z and w at zero.
		curMaterial.SetVector("_Parameter", new Vector4(Blend, TextureSize, AddColor, PowColor));
		curMaterial.SetVector("_Parameter2", new Vector4(HighLight, DarkColor, 0,0));
		curMaterial.SetTexture("_SketchTexture", SketchTexture);
		
		sourceTexture.filterMode = FilterMode.Bilinear;
		
		RenderTexture buffer = RenderTexture.GetTemporary(sourceTexture.width, sourceTexture.height, 0, sourceTexture.format);
		
		buffer.filterMode = FilterMode.Bilinear;
		buffer.wrapMode = TextureWrapMode.Repeat;
		
		Graphics.Blit(sourceTexture, destTexture, curMaterial, 0);
		RenderTexture.ReleaseTemporary(buffer);	
	}
}
