/// <summary>
/// Linear is 0, followed by four blocks of ten (EaseIn, EaseOut, EaseInOut, EaseOutIn), each in
/// Sine..Bounce order. QuadEaseOut = 1 + 10 + 1 = 12. Max = 41 is the curve count, so keep it last.
/// </summary>
#if UNUSED_DUPLICATE // built from AnimationCurveUtil.cs
public enum AnimCurveType
{
	Linear,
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
	Max,
}
#endif

public enum AutoApplySchedule
{
	OnStart,
	OnAwake,
	Never,
}

public enum BaseRotType
{
	Global,
	Local,
}

public enum DragState
{
	None,
	Begin,
	Dragging,
	Finish,
}

[System.Serializable]
public enum EDataType
{
	CSV,
	XML,
	Json,
	InternalData,
}

public enum ESFormatType
{
	Default,
	Comma,
	DecimalPoint1,
	DecimalPoint2,
	Comma_DecimalPoint1,
	Comma_DecimalPoint2,
	NONE = Default,
	COMMA = Comma,
}

public enum EOperatorType
{
	Greater,
	GreaterEqual,
	Equal,
	LessEqual,
	Less,
}

public enum EConditionOperator
{
	And,
	Or,
}

public enum EValueType
{
	Value,
	Rate,
}

/// <summary>
/// Values start at 1, so the default value 0 matches no language.
/// </summary>
public enum ConsoleLang
{
	Korean = 1,
	English = 2,
}

public enum EGraphicQuality
{
	None = 0,
	Low,
	Medium,
	High,
}
