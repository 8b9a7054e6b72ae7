/*
 * Six HP gauge styles numbered 0 to 5, with normalHpGauge as the default.
 */
using UnityEngine;
public enum HpGaugeType
{
	normalHpGauge,
	greatHpGauge,
	greenHpGauge,
	purpleHpGauge,
	purpleMediumGauge,
	purpleSmallHpGauge,
}
