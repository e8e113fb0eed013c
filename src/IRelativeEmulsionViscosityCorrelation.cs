namespace BelneLia.Hydraulics.PropertyUtilities
{
	/// <summary>
	/// Viscosity of an emulsion relative to its continuous phase.
	/// </summary>
	public interface IRelativeEmulsionViscosityCorrelation
	{
		double RelativeViscosity(IPhase dispersedPhase, IPhase continuousPhase);
	}

	/// <summary>
	/// Correlation with two parameters.
	/// </summary>
	public interface ITwoParameterViscosityCorrelation
	{
		double K1 { get; set; }
		double K2 { get; set; }
	}

	/// <summary>
	/// Correlation with three parameters.
	/// </summary>
	public interface IThreeParameterViscosityCorrelation
	{
		double K1 { get; set; }
		double K2 { get; set; }
		double K3 { get; set; }
	}
}
