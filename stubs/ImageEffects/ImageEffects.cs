// Stand-in for Unity Standard Assets' image effects (UnityStandardAssets.ImageEffects): camera components that hold their settings; nothing is rendered.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    /// <summary>
    /// This class has no settings at all, unlike the Standard Assets MotionBlur, which exposes
    /// blurAmount and extraBlur.
    /// </summary>
    public class MotionBlur : MonoBehaviour
    {
    }

    public class BlurOptimized : MonoBehaviour
    {
        public float blurSize = 1f;
    }

    public class ColorCorrectionCurves : MonoBehaviour
    {
        public float mix = 1f;
        public float saturation = 1f;
        public AnimationCurve redChannel, greenChannel, blueChannel, zCurve, depthRedChannel, depthGreenChannel, depthBlueChannel;
        public bool selectiveCc;
        public Color selectiveFromColor = Color.white, selectiveToColor = Color.white;
    }

    public class ScreenOverlayRenderTexture : MonoBehaviour
    {
        public enum OverlayBlendMode { Additive, ScreenBlend, Multiply, Overlay, AlphaBlend, Discard }
        public OverlayBlendMode blendMode = OverlayBlendMode.Overlay;
        public float intensity = 1f;
        public Texture texture;
        public Vector2 Offset = Vector2.zero;
        public Vector2 scale = Vector2.one;
        public Shader overlayShader;
    }
}
