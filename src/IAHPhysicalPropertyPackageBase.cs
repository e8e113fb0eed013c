using System;
using System.Runtime.InteropServices;

namespace BelneLia.Hydraulics.PropertyUtilities
{
	/// <summary>
	/// Common settings shared by the optional physical property packages
	/// </summary>
	[Guid("174BEE8F-45A9-4BB0-9D9A-094DF6354009")]
	public interface IAHPhysicalPropertyPackageBase : IPhysicalPropertyPackage
	{
		/// <summary>
		/// Behaviour when the compounds of a phase are changed
		/// </summary>
		ChangedComponentsActionEnum ChangedComponentsAction {get; set;}

		/// <summary>
		/// Define the method of combining the liquid-liquid phases
		/// </summary>
		CombinationMethodForLiquidPhases LiquidPhaseCombination {get; set;}

		/// <summary>
		/// Correlation used to calculate the emulsion viscosity
		/// </summary>
		IEmulsionViscosityCorrelation EmulsionViscosityCorrelation {get; set;}

		/// <summary>
		/// Event log of the package
		/// </summary>
		object Log {get; set;}

		/// <summary>
		/// Set the license cookie
		/// </summary>
		int LicenseCookie {set;}

		/// <summary>
		/// Security object of the calling application
		/// </summary>
		object HysysSecurity {get; set;}

		/// <summary>
		/// Define how phase is treated
		/// </summary>
		CalculatedPhasesEnum CalculatedPhases {get; set;}

		/// <summary>
		/// Switch for checking the enthalpy base
		/// </summary>
		BooleanSwitchEnum CheckEnthalpyBase {get; set;}

		/// <summary>
		/// Zone in which no reflash is done
		/// </summary>
		double NoReflashZone {get; set;}

		/// <summary>
		/// Thermodynamic base of the package
		/// </summary>
		ThermoBaseEnum ThermoBase {get; set;}
	}
}
