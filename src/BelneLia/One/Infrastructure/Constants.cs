namespace BelneLia.One.Infrastructure
{
	/// <summary>
	/// Shared constants
	/// </summary>
	public static class Constants
	{
		/// <summary>
		/// Sentinels of unset values, the same as those of the property utilities' RealValue
		/// </summary>
		public static class RealValue
		{
			public const double FEMPTY = -32767;
			public const int EMPTY = -32767;
		}
	}
}
