/*
 * Adds a glow to each rendered frame as a post-process. Pass 0 draws the source into a smaller
 * temporary texture. Passes 1 and 2 are then applied in turn drawPass times. Pass 3 lays the
 * result over the source through _GlowTex. The material is created lazily on the first render and
 * destroyed when the component is disabled, and Start turns the component off if image effects or
 * the shader are unsupported.
 */
using UnityEngine;

[ExecuteInEditMode]
public class FX_Glow : MonoBehaviour {
	public Shader glowShader;
	private Material curMaterial;

	[Range(0f, 10f)]
	public float glowIntensity = 1.5f;

	[Range(0f, 10f)]
	public float glowSaturation = 2f;

	public Vector2 SampleRadio = new Vector2(360, 201);

	[Range(0, 4)]
	public int downsample = 1;

	[Range(0, 2)]
	public int drawPass = 1;

	[Range(0f, 10f)]
	public float glowSize = 1.0f;

	public Color glowColor = Color.white;

	protected void Start() {
		if (!SystemInfo.supportsImageEffects) {
			enabled = false;
			return;
		}

		if (!glowShader || !glowShader.isSupported)
			enabled = false;
	}

	public void OnDisable()	{
		if (curMaterial) {
			DestroyImmediate(curMaterial);
		}
	}
		
	private void OnRenderImage(RenderTexture sourceTexture, RenderTexture destTexture) {		
		if (curMaterial == null) {
			curMaterial = new Material(glowShader);
			curMaterial.hideFlags = HideFlags.HideAndDontSave;
		}

		curMaterial.SetColor("_GlowColor", glowColor);
		curMaterial.SetVector("_Parameter", new Vector4(glowSize, glowIntensity, glowSaturation, 0.0f));
		sourceTexture.filterMode = FilterMode.Bilinear;
		sourceTexture.wrapMode = TextureWrapMode.Clamp;

		// The buffer size comes from SampleRadio, not the screen, and is halved once per
		// downsample step; 360x201 with downsample 1 gives 180 and 100, because the integer shift
		// truncates.
		int rtW = (int)SampleRadio.x >> downsample;  
		int rtH = (int)SampleRadio.y >> downsample;

		RenderTexture buffer = RenderTexture.GetTemporary(rtH, rtW, 0, sourceTexture.format);

		buffer.filterMode = FilterMode.Bilinear;
		buffer.wrapMode = TextureWrapMode.Clamp;

		// render the glow texture
		Graphics.Blit(sourceTexture, buffer, curMaterial, 0);

		// Each step ping-pongs between temporaries and releases the old one right after its blit,
		// so only one is held between steps; with drawPass 0 the output of pass 0 goes straight to
		// compositing.
		for(int i = 0; i < drawPass; i++)
		{
			curMaterial.SetVector("_Parameter", new Vector4(glowSize, glowIntensity, glowSaturation, 0.0f));
			
			RenderTexture buffer2 = RenderTexture.GetTemporary(rtH, rtW, 0, sourceTexture.format);
			
			buffer2.filterMode = FilterMode.Bilinear;
			buffer2.wrapMode = TextureWrapMode.Clamp;

			Graphics.Blit(buffer, buffer2, curMaterial, 1);
			RenderTexture.ReleaseTemporary(buffer);
			buffer = buffer2;
			
			buffer2 = RenderTexture.GetTemporary(rtH, rtW, 0, sourceTexture.format);
			buffer2.filterMode = FilterMode.Bilinear;
			buffer2.wrapMode = TextureWrapMode.Clamp;

			Graphics.Blit(buffer, buffer2, curMaterial, 2);
			RenderTexture.ReleaseTemporary(buffer);
			buffer = buffer2;
		}

		// This must be bound before pass 3 and released only after it, because the final blit
		// samples this buffer.
		curMaterial.SetTexture ("_GlowTex", buffer);
		Graphics.Blit(sourceTexture, destTexture, curMaterial, 3);
		RenderTexture.ReleaseTemporary(buffer);
	}
}
