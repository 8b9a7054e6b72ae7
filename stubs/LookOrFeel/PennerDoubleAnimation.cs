// Stand-in for the LookOrFeel.Animation PennerDoubleAnimation package: Robert Penner's easing equations on doubles.
using System;

namespace LookOrFeel.Animation
{
	// Each function maps time t in [0, d] to a value going from b to b + c. Every family is written once as
	// a normalized ease-in curve f(x) on [0, 1] with f(0) = 0, f(1) = 1; out, in-out and out-in are built from it.
	public static class PennerDoubleAnimation
	{
		const double BackOvershoot = 1.70158, ElasticPeriod = 0.3;

		static double Out(Func<double, double> f, double x) => 1 - f(1 - x);
		static double InOut(Func<double, double> f, double x) => x < 0.5 ? f(2 * x) / 2 : 1 - f(2 - 2 * x) / 2;
		static double OutIn(Func<double, double> f, double x) => x < 0.5 ? Out(f, 2 * x) / 2 : 0.5 + f(2 * x - 1) / 2;

		static double Sine(double x) => 1 - Math.Cos(x * Math.PI / 2);
		static double Quad(double x) => x * x;
		static double Cubic(double x) => x * x * x;
		static double Quart(double x) => x * x * x * x;
		static double Quint(double x) => x * x * x * x * x;
		static double Expo(double x) => x == 0 ? 0 : Math.Pow(2, 10 * (x - 1));
		static double Circ(double x) => 1 - Math.Sqrt(1 - x * x);
		// Cubic that dips below 0 before rising; s sets the overshoot (1.70158 gives about 10%).
		static double Back(double x, double s) => x * x * ((s + 1) * x - s);
		static double Back(double x) => Back(x, BackOvershoot);
		static double BackInOutShape(double x) => Back(x, BackOvershoot * 1.525);
		// Sine of period p under a 2^(10(x-1)) envelope, phase-shifted by p/4 so it is 1 at x = 1.
		static double Elastic(double x, double p) => x == 0 || x == 1 ? x : -Math.Pow(2, 10 * (x - 1)) * Math.Sin((x - 1 - p / 4) * 2 * Math.PI / p);
		static double Elastic(double x) => Elastic(x, ElasticPeriod);
		static double ElasticInOutShape(double x) => Elastic(x, ElasticPeriod * 1.5);
		// Four parabolic hops of decreasing height (1, 1/4, 1/16, 1/64 of the fall), as an ease-out.
		static double BounceOut(double x)
		{
			const double k = 7.5625; // 2.75^2: the first arc reaches 1 at x = 1/2.75
			if (x < 1 / 2.75) return k * x * x;
			if (x < 2 / 2.75) { x -= 1.5 / 2.75; return k * x * x + 0.75; }
			if (x < 2.5 / 2.75) { x -= 2.25 / 2.75; return k * x * x + 0.9375; }
			x -= 2.625 / 2.75; return k * x * x + 0.984375;
		}
		static double Bounce(double x) => 1 - BounceOut(1 - x);

		public static double Linear(double t, double b, double c, double d) => b + c * t / d;

		public static double SineEaseIn(double t, double b, double c, double d) => b + c * Sine(t / d);
		public static double SineEaseOut(double t, double b, double c, double d) => b + c * Out(Sine, t / d);
		public static double SineEaseInOut(double t, double b, double c, double d) => b + c * InOut(Sine, t / d);
		public static double SineEaseOutIn(double t, double b, double c, double d) => b + c * OutIn(Sine, t / d);

		public static double QuadEaseIn(double t, double b, double c, double d) => b + c * Quad(t / d);
		public static double QuadEaseOut(double t, double b, double c, double d) => b + c * Out(Quad, t / d);
		public static double QuadEaseInOut(double t, double b, double c, double d) => b + c * InOut(Quad, t / d);
		public static double QuadEaseOutIn(double t, double b, double c, double d) => b + c * OutIn(Quad, t / d);

		public static double CubicEaseIn(double t, double b, double c, double d) => b + c * Cubic(t / d);
		public static double CubicEaseOut(double t, double b, double c, double d) => b + c * Out(Cubic, t / d);
		public static double CubicEaseInOut(double t, double b, double c, double d) => b + c * InOut(Cubic, t / d);
		public static double CubicEaseOutIn(double t, double b, double c, double d) => b + c * OutIn(Cubic, t / d);

		public static double QuartEaseIn(double t, double b, double c, double d) => b + c * Quart(t / d);
		public static double QuartEaseOut(double t, double b, double c, double d) => b + c * Out(Quart, t / d);
		public static double QuartEaseInOut(double t, double b, double c, double d) => b + c * InOut(Quart, t / d);
		public static double QuartEaseOutIn(double t, double b, double c, double d) => b + c * OutIn(Quart, t / d);

		public static double QuintEaseIn(double t, double b, double c, double d) => b + c * Quint(t / d);
		public static double QuintEaseOut(double t, double b, double c, double d) => b + c * Out(Quint, t / d);
		public static double QuintEaseInOut(double t, double b, double c, double d) => b + c * InOut(Quint, t / d);
		public static double QuintEaseOutIn(double t, double b, double c, double d) => b + c * OutIn(Quint, t / d);

		public static double ExpoEaseIn(double t, double b, double c, double d) => b + c * Expo(t / d);
		public static double ExpoEaseOut(double t, double b, double c, double d) => b + c * Out(Expo, t / d);
		public static double ExpoEaseInOut(double t, double b, double c, double d) => b + c * InOut(Expo, t / d);
		public static double ExpoEaseOutIn(double t, double b, double c, double d) => b + c * OutIn(Expo, t / d);

		public static double CircEaseIn(double t, double b, double c, double d) => b + c * Circ(t / d);
		public static double CircEaseOut(double t, double b, double c, double d) => b + c * Out(Circ, t / d);
		public static double CircEaseInOut(double t, double b, double c, double d) => b + c * InOut(Circ, t / d);
		public static double CircEaseOutIn(double t, double b, double c, double d) => b + c * OutIn(Circ, t / d);

		public static double BackEaseIn(double t, double b, double c, double d) => b + c * Back(t / d);
		public static double BackEaseOut(double t, double b, double c, double d) => b + c * Out(Back, t / d);
		public static double BackEaseInOut(double t, double b, double c, double d) => b + c * InOut(BackInOutShape, t / d);
		public static double BackEaseOutIn(double t, double b, double c, double d) => b + c * OutIn(Back, t / d);

		public static double ElasticEaseIn(double t, double b, double c, double d) => b + c * Elastic(t / d);
		public static double ElasticEaseOut(double t, double b, double c, double d) => b + c * Out(Elastic, t / d);
		public static double ElasticEaseInOut(double t, double b, double c, double d) => b + c * InOut(ElasticInOutShape, t / d);
		public static double ElasticEaseOutIn(double t, double b, double c, double d) => b + c * OutIn(Elastic, t / d);

		public static double BounceEaseIn(double t, double b, double c, double d) => b + c * Bounce(t / d);
		public static double BounceEaseOut(double t, double b, double c, double d) => b + c * BounceOut(t / d);
		public static double BounceEaseInOut(double t, double b, double c, double d) => b + c * InOut(Bounce, t / d);
		public static double BounceEaseOutIn(double t, double b, double c, double d) => b + c * OutIn(Bounce, t / d);
	}
}
