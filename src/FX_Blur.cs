/*
 * Blurs a camera's image through a shader at reduced resolution. Start disables the component when
 * image effects are unsupported or the shader is missing or unsupported. OnRenderImage makes the
 * material on first use and runs shader pass 0 into a small temporary texture. It then runs passes
 * 1 and 2 drawPass times and copies the result to the destination.
 */
using UnityEngine;

[ExecuteInEditMode]
public class FX_Blur : MonoBehaviour
{
    protected void Start()
    {
        if (!SystemInfo.supportsImageEffects)
        {
            enabled = false;
            return;
        }

        if (!blurShader || !blurShader.isSupported)
        {
            enabled = false;
            return;
        }
    }

    public Shader blurShader;

    public Vector2 SampleRadio = new Vector2(360, 201);

    private Material curMaterial;


    [Range(0, 4)]
    public int downsample = 1;

    [Range(0, 2)]
    public int drawPass = 1;

    [Range(0, 10)]
    public float blurSize = 1.0f;

    public void OnDisable()
    {
        if (curMaterial)
        {
            DestroyImmediate(curMaterial);
        }
    }

    void OnRenderImage(RenderTexture sourceTexture, RenderTexture destTexture)
    {
        if (curMaterial == null)
        {
            // HideAndDontSave keeps this runtime material out of the scene, so OnDisable destroys
            // it and the next render builds a new one.
            curMaterial = new Material(blurShader);
            curMaterial.hideFlags = HideFlags.HideAndDontSave;
        }

        curMaterial.SetVector("_Parameter", new Vector4(blurSize, 0.0f, 0.0f, 0.0f));
        sourceTexture.filterMode = FilterMode.Bilinear;

        // Each downsample step halves the size: with the default (360, 201) and downsample 1, this
        // gives 180 and 100.
        int renderWidth = (int)SampleRadio.x >> downsample;
        int renderHeight = (int)SampleRadio.y >> downsample;

        RenderTexture rt = RenderTexture.GetTemporary(renderHeight, renderWidth, 0, sourceTexture.format);
        rt.filterMode = FilterMode.Bilinear;
        rt.wrapMode = TextureWrapMode.Repeat;

        Graphics.Blit(sourceTexture, rt, curMaterial, 0);

        // With drawPass 0 only pass 0 runs. Each iteration releases the previous temporary once it
        // has been read, so one remains for the final copy and release.
        for (int i = 0; i < drawPass; i++)
        {
            curMaterial.SetVector("_Parameter", new Vector4(blurSize, 0.0f, 0.0f, 0.0f));

            RenderTexture rt1 = RenderTexture.GetTemporary(renderHeight, renderWidth, 0, sourceTexture.format);
            rt1.filterMode = FilterMode.Bilinear;
            Graphics.Blit(rt, rt1, curMaterial, 1);
            RenderTexture.ReleaseTemporary(rt);
            rt = rt1;

            rt1 = RenderTexture.GetTemporary(renderHeight, renderWidth, 0, sourceTexture.format);
            rt1.filterMode = FilterMode.Bilinear;
            Graphics.Blit(rt, rt1, curMaterial, 2);
            RenderTexture.ReleaseTemporary(rt);
            rt = rt1;
        }

        Graphics.Blit(rt, destTexture);
        RenderTexture.ReleaseTemporary(rt);
    }
}
