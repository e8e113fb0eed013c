namespace BelneLia.Hydraulics.PropertyUtilities
{
	/// <summary>
	/// Pressure drop against mass flow for one molecular weight.
	/// </summary>
	public interface IPressureDropCurve
	{
		double MolecularWeight { get; set; }
		double GetPressureDrop(double massFlow, bool extrapolate);
	}

	/// <summary>
	/// Pressure drop curves ordered by molecular weight.
	/// </summary>
	public interface IPressureDropCurveCollection
	{
	}
}
