// Stand-in for the Unity 4 Standard Assets image effects that sit in the global namespace (MotionBlur, ColorCorrectionMode), still used by some scripts.
using UnityEngine;

public class MotionBlur : MonoBehaviour
{
    public float blurAmount = 0.8f;
}

public enum ColorCorrectionMode { Simple, Advanced }
