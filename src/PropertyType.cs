
namespace BelneLia.Hydraulics.PropertyUtilities
{
	/// <summary>
	/// Types of physical properties.
	/// </summary>
	public enum PropertyType : int
	{
		/// <summary>
		/// Acentric factor
		/// </summary>
		Acentricity,
		/// <summary>
		/// kg/m3
		/// </summary>
		Density,
		/// <summary>
		/// KJ/Kg
		/// </summary>
		Enthalpy,
		/// <summary>
		/// KJ/KgK
		/// </summary>
		Entropy,
		/// <summary>
		/// KJ/Kg
		/// </summary>
		InternalEnergy,
		/// <summary>
		/// K
		/// </summary>
		Temperature,
		/// <summary>
		/// N/m
		/// </summary>
		SurfaceTension,
		/// <summary>
		/// Relative to water
		/// </summary>				
		SpecificGravity,
		/// <summary>
		/// Pa
		/// </summary>
		Pressure,
		/// <summary>
		/// m/s
		/// </summary>
		SonicVelocity,
		/// <summary>
		/// Cp
		/// </summary>
		Viscosity,
		/// <summary>
		/// Critical volume
		/// </summary>
		CriticalVolume,
		/// <summary>
		/// Pa
		/// </summary>
		CriticalPressure,
		/// <summary>
		/// K
		/// </summary>
		CriticalTemperature,
		/// <summary>
		/// W/mK
		/// </summary>
		Conductivity,
		/// <summary>
		/// kJ/kgK
		/// </summary>
		Cp,
		/// <summary>
		/// kJ/kgK
		/// </summary>
		Cv,
		/// <summary>
		/// kg/Kmol
		/// </summary>
		MolecularWeight,
		/// <summary>
		/// These members have implicit ordinals that follow MolecularWeight. Inserting or
		/// reordering members shifts the numeric value of every later member, including
		/// HeatOfVaporisationAtT1 onward, so stored or COM-passed values would change meaning.
		/// </summary>
		OilVolumeFraction,
		GasVolumeFraction,
		WaterVolumeFraction,
		/// <summary>
		/// The six oil members are consecutive, so code that computes an index from OilCosta1
		/// relies on this order.
		/// </summary>
		OilCosta1,
		OilCosta2,
		OilCosta3,
		OilCosta4,
		OilCosta5,
		OilCosta6,
		/// <summary>
		/// The gas members follow the oil members directly. Keep both groups the same length and
		/// contiguous.
		/// </summary>
		GasCosta1,
		GasCosta2,
		GasCosta3,
		GasCosta4,
		GasCosta5,
		GasCosta6,
		/// <summary>
		/// Joule/Kmol
		/// </summary>
		HeatOfVaporisationAtT1,
		/// <summary>
		/// Undefined
		/// </summary>
		SG,
		/// <summary>
		/// Unspecified or the property type has not been assigned
		/// </summary>
		Unspecified,
		/// <summary>
		/// Unknown property type
		/// </summary>
		Unknown,
		/// <summary>
		/// dimensionless
		/// </summary>
		CompressibilityFactor,
		/// <summary>
		/// Pa.s
		/// </summary>
		DynamicViscosity,
		/// <summary>
		/// dimensionless
		/// </summary>
		IsentropicExponent,
		/// <summary>
		/// Molar density
		/// </summary>
		MolarDensity,
		/// <summary>
		/// m^3/Kmol
		/// </summary>
		MolarVolume,
		/// <summary>
		/// dimensionless
		/// </summary>
		PengRobinsonVolTrans,
		/// <summary>
		/// m2/s
		/// </summary>
		KinematicViscosity,
		/// <summary>
		/// Not supported
		/// </summary>
		VapourPressure,
		/// <summary>
		/// m/s
		/// </summary>
		IsentropicVelocity,
		/// <summary>
		/// Mole fraction
		/// </summary>
		MolarFraction,
		/// <summary>
		/// Mass fraction
		/// </summary>
		MassFraction,
		/// <summary>
		/// kg/m3/Pa
		/// </summary>
		DerivativeOfDensityToPressure,
		/// <summary>
		/// kg/m3/K
		/// </summary>
		DerivativeOfDensityToTemperature,
		/// <summary>
		/// KJ/Kg/Pa
		/// </summary>
		DerivativeOfInternalEnergyToPressure,
		/// <summary>
		/// KJ/Kg/K
		/// </summary>
		DerivativeOfInternalEnergyToTemperature
    }
}
