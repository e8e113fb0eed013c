namespace BelneLia.Hydraulics.Utility
{
	/// <summary>
	/// Fill state of an interpolation table
	/// </summary>
	public enum TableState
	{
		Empty,
		FullSet
	}
}
