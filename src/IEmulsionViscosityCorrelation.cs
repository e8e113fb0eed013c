using System;
using System.Runtime.InteropServices;


namespace BelneLia.Hydraulics.PropertyUtilities
{
	/// <summary>
	/// IEmulsionViscosityCorrelation.cs - Implementing classes allow the end user to select a different
	/// emulsion viscosity calculation method. New emulsion viscosit calculations are plugged in for different phase
	/// combinations as compared to for say a Hysys calculation. Accordingly, there is a BrinkmanEmulsionViscosityCorrelation
	/// and a HysysEmulsionViscosityCorrelation class which implement this interface. In the end, if you would prefer
	/// a better emulsion viscosity calculation, (more complicated solutions) add these onto your existing methods by
	/// implementing this allowed system.
	/// </summary>
	[Guid("4053810A-63CB-43A0-AA21-0CBDF2FD4B21")]
	public interface IEmulsionViscosityCorrelation
	{
		/// <summary>
		/// Method to calculate the emulsion viscosity given the viscosities of the two phases.
		/// </summary>
		/// <param name="oil">Lighter phase</param>
		/// <param name="water">Heavier phase</param>
		/// <returns>double representative of the emulsion viscosity</returns>
		double EmulsionViscosity(IPhase oil, IPhase water);

	} //interface IEmulsionViscosityCorrelation
}
