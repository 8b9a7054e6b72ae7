/*
 * Fixed integer layer numbers, shared by name.
 */
namespace ProjectA
{
	public class Layer
	{
		public const int UI = 5;
		public const int GuideRail = 8;
		public const int FlowingBackward = 9;
		public const int StartPlayer = 10;
		public const int Specular = 11;
		public const int StaticUnit = 13;
		public const int DynamicUnit = 14;
		/// <summary>
		/// The values skip numbers: DynamicUnit3 is 20, not 16.
		/// </summary>
		public const int DynamicUnit2 = 15;
		public const int DynamicUnit3 = 20;
		public const int HeroCard = 22;
	}
}
