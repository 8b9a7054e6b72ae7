/// <summary>
/// Frame data kinds, plus a two-value enum for fade direction.
/// </summary>
public enum FrameDataType
{
	Talk,
	BgImage,
	Bgm,
	Se,
	CutScene,
	Fade,
	Effect,
	CameraShake,
	Terminate,
	WaitNext,
	SceneTitle,
	CameraAnimation,
	Cinematic,
	CinematicOff,
	FinalScreenCover,
	
	/// <summary>
	/// Count stays last so that its value, 15, equals the number of kinds above it.
	/// </summary>
	Count
	
}

public enum FrameDataFadeType
{
	FadeIn,
	FadeOut,
}
