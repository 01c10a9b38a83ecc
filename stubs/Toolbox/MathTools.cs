// Stand-in for the maker's Toolbox library: MathTools, as far as the game calls it.
namespace Toolbox
{
	public static class MathTools
	{
		/// <summary>
		/// Wraps value into 0 .. length - 1, negative values too: Repeat(-1, 5) is 4.
		/// </summary>
		public static int Repeat(int value, int length)
		{
			return ((value % length) + length) % length;
		}

		/// <summary>
		/// Wraps value into min .. max: Repeat(190, -180, 180) is -170.
		/// </summary>
		public static float Repeat(float value, float min, float max)
		{
			float length = max - min;
			float offset = (value - min) % length;
			return min + (offset < 0 ? offset + length : offset);
		}

		/// <summary>
		/// Maps value from one range onto another, unclamped.
		/// </summary>
		public static double Remap(double value, double fromMin, double fromMax, double toMin, double toMax)
		{
			return toMin + (value - fromMin) * (toMax - toMin) / (fromMax - fromMin);
		}
	}
}
