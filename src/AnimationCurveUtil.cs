/*
 * Builds a static table, indexed by AnimCurveType, of sampled AnimationCurves alongside the easing
 * functions they were sampled from. Init sizes both arrays from the enum's final member and then
 * calls GenerateCurve once for each easing kind, passing it a resolution value. FindCurve runs
 * Init lazily on first use. FindEasingFunction reads the same index but never runs Init, so a
 * FindCurve or Init call must come before it.
 */
using UnityEngine;

/// <summary>
/// Member order matters because values are cast to array indices: Linear is 0, and each block of
/// ten kinds follows it, so EaseIn is 1-10, EaseOut 11-20, EaseInOut 21-30 and EaseOutIn 31-40.
/// </summary>
public enum AnimCurveType
{
	Linear = 0,

	SineEaseIn,
	QuadEaseIn,
	CubicEaseIn,
	QuartEaseIn,
	QuintEaseIn,
	ExpoEaseIn,
	CircEaseIn,
	BackEaseIn,
	ElasticEaseIn,
	BounceEaseIn,

	SineEaseOut,
	QuadEaseOut,
	CubicEaseOut,
	QuartEaseOut,
	QuintEaseOut,
	ExpoEaseOut,
	CircEaseOut,
	BackEaseOut,
	ElasticEaseOut,
	BounceEaseOut,

	SineEaseInOut,
	QuadEaseInOut,
	CubicEaseInOut,
	QuartEaseInOut,
	QuintEaseInOut,
	ExpoEaseInOut,
	CircEaseInOut,
	BackEaseInOut,
	ElasticEaseInOut,
	BounceEaseInOut,

	SineEaseOutIn,
	QuadEaseOutIn,
	CubicEaseOutIn,
	QuartEaseOutIn,
	QuintEaseOutIn,
	ExpoEaseOutIn,
	CircEaseOutIn,
	BackEaseOutIn,
	ElasticEaseOutIn,
	BounceEaseOutIn,

	/// <summary>
	/// Sentinel equal to the count (41) that sizes both arrays; a new kind must go above it and get
	/// its own GenerateCurve call in Init, or its slot stays null.
	/// </summary>
	AnimCurveTypeNum
}

public class AnimationCurveUtil
{
	/// <summary>
	/// Parallel to easingFunctions: the same index holds a sampled curve and the function it came
	/// from.
	/// </summary>
	public static AnimationCurve[]				animCurves;
	public static CurveGenerator.EasingFunction[]	easingFunctions;

	/// <summary>
	/// Set to true before any curve is built; every later Init call returns at once.
	/// </summary>
	public static bool initialize = false;

	/// <summary>
	/// Both keys have value 1.0, so this curve stays flat at 1 from time 0 to 1; it is separate
	/// from animCurves[(int)AnimCurveType.Linear].
	/// </summary>
	public static AnimationCurve Linear = new AnimationCurve( new Keyframe[] {
		new Keyframe( 0.0f, 1.0f ),
		new Keyframe( 1.0f, 1.0f )
	} );

	public static void Init()
	{
		if( initialize == true ) return;
		initialize = true;

		animCurves    = new AnimationCurve[(int)AnimCurveType.AnimCurveTypeNum];
		easingFunctions = new CurveGenerator.EasingFunction[(int)AnimCurveType.AnimCurveTypeNum];

		// The last argument goes to CurveGenerator.GenerateCurve as the resolution: 2 for Linear,
		// 15 for the smooth kinds.
		GenerateCurve( AnimCurveType.Linear,    LookOrFeel.Animation.PennerDoubleAnimation.Linear,    2  );

		GenerateCurve( AnimCurveType.SineEaseIn,    LookOrFeel.Animation.PennerDoubleAnimation.SineEaseIn,    15 );
		GenerateCurve( AnimCurveType.QuadEaseIn,    LookOrFeel.Animation.PennerDoubleAnimation.QuadEaseIn,    15 );
		GenerateCurve( AnimCurveType.CubicEaseIn,   LookOrFeel.Animation.PennerDoubleAnimation.CubicEaseIn,   15 );
		GenerateCurve( AnimCurveType.QuartEaseIn,   LookOrFeel.Animation.PennerDoubleAnimation.QuartEaseIn,   15 );
		GenerateCurve( AnimCurveType.QuintEaseIn,   LookOrFeel.Animation.PennerDoubleAnimation.QuintEaseIn,   15 );
		GenerateCurve( AnimCurveType.ExpoEaseIn,    LookOrFeel.Animation.PennerDoubleAnimation.ExpoEaseIn,    15 );
		GenerateCurve( AnimCurveType.CircEaseIn,    LookOrFeel.Animation.PennerDoubleAnimation.CircEaseIn,    15 );
		// Back, Elastic and Bounce, whose values overshoot or oscillate, get 30 here and in every
		// other group.
		GenerateCurve( AnimCurveType.BackEaseIn,    LookOrFeel.Animation.PennerDoubleAnimation.BackEaseIn,    30 );
		GenerateCurve( AnimCurveType.ElasticEaseIn, LookOrFeel.Animation.PennerDoubleAnimation.ElasticEaseIn, 30 );
		GenerateCurve( AnimCurveType.BounceEaseIn,  LookOrFeel.Animation.PennerDoubleAnimation.BounceEaseIn,  30 );

		GenerateCurve( AnimCurveType.SineEaseOut,    LookOrFeel.Animation.PennerDoubleAnimation.SineEaseOut,    15 );
		GenerateCurve( AnimCurveType.QuadEaseOut,    LookOrFeel.Animation.PennerDoubleAnimation.QuadEaseOut,    15 );
		GenerateCurve( AnimCurveType.CubicEaseOut,   LookOrFeel.Animation.PennerDoubleAnimation.CubicEaseOut,   15 );
		GenerateCurve( AnimCurveType.QuartEaseOut,   LookOrFeel.Animation.PennerDoubleAnimation.QuartEaseOut,   15 );
		GenerateCurve( AnimCurveType.QuintEaseOut,   LookOrFeel.Animation.PennerDoubleAnimation.QuintEaseOut,   15 );
		GenerateCurve( AnimCurveType.ExpoEaseOut,    LookOrFeel.Animation.PennerDoubleAnimation.ExpoEaseOut,    15 );
		GenerateCurve( AnimCurveType.CircEaseOut,    LookOrFeel.Animation.PennerDoubleAnimation.CircEaseOut,    15 );
		GenerateCurve( AnimCurveType.BackEaseOut,    LookOrFeel.Animation.PennerDoubleAnimation.BackEaseOut,    30 );
		GenerateCurve( AnimCurveType.ElasticEaseOut, LookOrFeel.Animation.PennerDoubleAnimation.ElasticEaseOut, 30 );
		GenerateCurve( AnimCurveType.BounceEaseOut,  LookOrFeel.Animation.PennerDoubleAnimation.BounceEaseOut,  30 );

		GenerateCurve( AnimCurveType.SineEaseInOut,    LookOrFeel.Animation.PennerDoubleAnimation.SineEaseInOut,    15 );
		GenerateCurve( AnimCurveType.QuadEaseInOut,    LookOrFeel.Animation.PennerDoubleAnimation.QuadEaseInOut,    15 );
		GenerateCurve( AnimCurveType.CubicEaseInOut,   LookOrFeel.Animation.PennerDoubleAnimation.CubicEaseInOut,   15 );
		GenerateCurve( AnimCurveType.QuartEaseInOut,   LookOrFeel.Animation.PennerDoubleAnimation.QuartEaseInOut,   15 );
		GenerateCurve( AnimCurveType.QuintEaseInOut,   LookOrFeel.Animation.PennerDoubleAnimation.QuintEaseInOut,   15 );
		GenerateCurve( AnimCurveType.ExpoEaseInOut,    LookOrFeel.Animation.PennerDoubleAnimation.ExpoEaseInOut,    15 );
		GenerateCurve( AnimCurveType.CircEaseInOut,    LookOrFeel.Animation.PennerDoubleAnimation.CircEaseInOut,    15 );
		GenerateCurve( AnimCurveType.BackEaseInOut,    LookOrFeel.Animation.PennerDoubleAnimation.BackEaseInOut,    30 );
		GenerateCurve( AnimCurveType.ElasticEaseInOut, LookOrFeel.Animation.PennerDoubleAnimation.ElasticEaseInOut, 30 );
		GenerateCurve( AnimCurveType.BounceEaseInOut,  LookOrFeel.Animation.PennerDoubleAnimation.BounceEaseInOut,  30 );

		GenerateCurve( AnimCurveType.SineEaseOutIn,   LookOrFeel.Animation.PennerDoubleAnimation.SineEaseOutIn,   15 );
		GenerateCurve( AnimCurveType.QuadEaseOutIn,   LookOrFeel.Animation.PennerDoubleAnimation.QuadEaseOutIn,   15 );
		GenerateCurve( AnimCurveType.CubicEaseOutIn,  LookOrFeel.Animation.PennerDoubleAnimation.CubicEaseOutIn,  15 );
		GenerateCurve( AnimCurveType.QuartEaseOutIn,  LookOrFeel.Animation.PennerDoubleAnimation.QuartEaseOutIn,  15 );
		GenerateCurve( AnimCurveType.QuintEaseOutIn,  LookOrFeel.Animation.PennerDoubleAnimation.QuintEaseOutIn,  15 );
		GenerateCurve( AnimCurveType.ExpoEaseOutIn,   LookOrFeel.Animation.PennerDoubleAnimation.ExpoEaseOutIn,   15 );
		GenerateCurve( AnimCurveType.CircEaseOutIn,   LookOrFeel.Animation.PennerDoubleAnimation.CircEaseOutIn,   15 );
		GenerateCurve( AnimCurveType.BackEaseOutIn,   LookOrFeel.Animation.PennerDoubleAnimation.BackEaseOutIn,   30 );
		GenerateCurve( AnimCurveType.ElasticEaseOutIn,LookOrFeel.Animation.PennerDoubleAnimation.ElasticEaseOutIn,30 );
		GenerateCurve( AnimCurveType.BounceEaseOutIn, LookOrFeel.Animation.PennerDoubleAnimation.BounceEaseOutIn, 30 );
	}

	private static void GenerateCurve(
			AnimCurveType animCurve,
			CurveGenerator.EasingFunction easingFunction,
			int resolution )
	{
		// Both arrays are written at this one index, which keeps FindCurve and FindEasingFunction
		// in step for the same enum value.
		int  curveNumber = (int)animCurve;
		animCurves[curveNumber]    		= CurveGenerator.GenerateCurve( easingFunction, resolution );
		easingFunctions[curveNumber]	= easingFunction;
	}

	public static AnimationCurve FindCurve( AnimCurveType curveType ) {
		if( initialize == false ) Init();
		// There is no range check; passing AnimCurveTypeNum or a cast out-of-range value throws
		// IndexOutOfRangeException.
		return animCurves[(int)curveType];
	}
	
	public static CurveGenerator.EasingFunction FindEasingFunction( AnimCurveType curveType ) {
		// If Init has never run, easingFunctions is still null and this line throws
		// NullReferenceException.
		return easingFunctions[(int)curveType];
	}
}
