/*
 * Keeps the fade state for a black full-screen overlay. Awake builds a 1x1 black texture as the
 * style background and starts at startAlpha. FadeIn and FadeOut set the target alpha, duration,
 * direction and remaining distance. The static *Main methods forward to the instance on
 * Camera.main.
 */
using UnityEngine;

public class CameraFade : MonoBehaviour {
	
	public float startAlpha;
	public UnityEngine.Texture2D fadeTexture;
	public float fadeDuration = 2.0f;					// 効果が適用される時間
	public int guiDepth = -1000;

	public bool fadeIntoScene = true;					// 起動時にフェードインさせるかどうか
	private float currentDuration = 0;
	private float currentAlpha = 1.0f;					// 現在の透明度
	private float targetAlpha = 0;						// フェード目標の透明度
	private float alphaDifference = 0;					// currentAlphaからtargetAlphaまでの残り距離
	private int fadeDirection = -1;						// 値が正の時はフェードアウトし、負の時はフェードインする

	GUIStyle backgroundStyle = new GUIStyle ();
	Color alphaColor = new Color ();
	private Texture2D dummyTex;
	
	// 指定したシーンの明るさを指定した時間をかけて置き換える
	public void FadeIn(float duration, float to)
	{
		this.currentDuration	= duration;
		this.targetAlpha		= to;
		// Clamp01 gives 0 when the target is above the current alpha: with current 0.3 and target
		// 0.8, this is Clamp01(-0.5) = 0; with current 1 and target 0, it is 1.
		this.alphaDifference	= Mathf.Clamp01( currentAlpha - targetAlpha );
		this.fadeDirection		= -1;
	}

	public void FadeIn(float duration, float from, float to)
	{
		// currentAlpha is set first, so the distance is measured from "from".
		this.currentAlpha = from;
		FadeIn( duration, to );
	}

	public void FadeIn()
	{
		FadeIn( fadeDuration, 0.0f );
	}
	
	public void FadeIn(float duration)
	{
		FadeIn( duration, 0.0f );
	}


	// 指定したシーンの明るさを指定した時間をかけて置き換える
	public void FadeOut(float duration, float to)
	{
		this.currentDuration	= duration;
		this.targetAlpha		= to;
		// Mirror of FadeIn: with current 0.2 and target 1, the distance is 0.8, but a target below
		// the current alpha gives 0.
		this.alphaDifference	= Mathf.Clamp01( targetAlpha - currentAlpha );
		this.fadeDirection		= 1;
	}

	public void FadeOut()
	{
		FadeOut( fadeDuration, 1.0f );
	}

	public void FadeOut(float duration)
	{
		FadeOut( duration, 1.0f );
	}

	public void FadeOutImmediately()
	{
		// Current and target are equal, so IsFading returns false at once.
		this.currentAlpha	= 1;
		this.targetAlpha	= 1;
		this.fadeDirection	= 1;
		this.alphaDifference= 0;
	}

	public void FadeInImmediately()
	{
		this.currentAlpha	= 0;
		this.targetAlpha	= 0;
		this.fadeDirection	= -1;
		this.alphaDifference= 0;
	}

	public bool IsFading()
	{
		// float.Epsilon is passed as the tolerance, so this is close to an exact comparison.
		return !MathUtil.NearlyEqual( currentAlpha, targetAlpha, float.Epsilon );
	}



	public static bool IsFadingMain()
	{
		return GetInstance().IsFading();
	}

	// 指定したシーンの明るさを指定した時間をかけて置き換える
	public static void FadeInMain(float duration, float to)
	{
		GetInstance().FadeIn( duration, to );
	}

	public static void FadeInMain()
	{
		GetInstance().FadeIn();
	}

	public static void FadeInMain(float duration)
	{
		GetInstance().FadeIn( duration );
	}


	// 指定したシーンの明るさを指定した時間をかけて置き換える
	public static void FadeOutMain(float duration, float to)
	{
		GetInstance().FadeOut( duration, to );
	}

	public static void FadeOutMain()
	{
		GetInstance().FadeOut();
	}

	public static void FadeOutMain(float duration)
	{
		GetInstance().FadeOut( duration );
	}

	public static void FadeOutImmediatelyMain()
	{
		GetInstance().FadeOutImmediately();
	}

	public static void FadeInImmediatelyMain()
	{
		GetInstance().FadeInImmediately();
	}



	public static CameraFade GetInstance()
	{
		// The lookup runs on every call; if there is no main camera, or it has no CameraFade, the
		// *Main methods throw.
		CameraFade thisCameraFade = Camera.main.GetComponent<CameraFade>();

		return thisCameraFade;
	}

	public void Awake () {

		dummyTex = new Texture2D (1, 1);
		dummyTex.SetPixel (0, 0, Color.black);
		dummyTex.Apply ();

		// This replaces any texture set in the Inspector.
		this.fadeTexture = dummyTex;
		this.backgroundStyle.normal.background = this.fadeTexture;
		// Overrides the initializer value of 1.0.
		this.currentAlpha = startAlpha;
	}

	public void Start() {
	}
}
