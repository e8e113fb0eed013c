using System;
using System.Runtime.InteropServices;

namespace BelneLia.Hydraulics.PropertyUtilities
{
	/// <summary>
	/// This class implements the Brinkman correlation for an oil-water emulsion that balances out between
	/// the oil viscosity and the water viscosity. The continuous phase is chosen by comparing the oil volume
	/// fraction with a critical volume fraction derived from the viscosity ratio.
	/// <P></P>
	/// nu_r = (nu_o/nu_w)^0.4; phi_crit = nu_r/(1+nu_r)
	/// </summary>
	[Guid("C5C07723-C544-4E4B-AD61-8A624BCF5949")]

	public class BrinkmanEmulsionViscosityCorrelation:IEmulsionViscosityCorrelation
	{
		public BrinkmanEmulsionViscosityCorrelation()
		{

		}

		public double EmulsionViscosity(IPhase oil, IPhase water)
		{
			double viscosityOil, viscosityWater, volumeFractionOil, ratioOilWaterViscosity, criticalOilVolumeFraction;
			double viscosity;
			viscosityOil = oil.Viscosity.Value;
			viscosityWater = water.Viscosity.Value;

			// Calculate change over volume fraction from mass fraction
			double oilMassFraction=0.0;
			oilMassFraction = oil.MassFraction.Value / (oil.MassFraction.Value + water.MassFraction.Value);
			// Converts the oil mass share to a volume fraction using the density ratio. A zero oil
			// mass share divides by zero.
			volumeFractionOil = 1.0 / (1 + ((1.0-oilMassFraction)/oilMassFraction) * oil.Density.Value/water.Density.Value);

			// The critical fraction grows with the oil/water viscosity ratio. For example, a ratio
			// of 10 gives 10^0.4 = 2.512 and a critical fraction of 2.512/3.512 = 0.715.
			ratioOilWaterViscosity = System.Math.Pow(viscosityOil/viscosityWater, 0.4);
			criticalOilVolumeFraction = ratioOilWaterViscosity / (1.0 + ratioOilWaterViscosity );

			// At exactly the critical fraction oil is taken as continuous. An oil fraction of 1
			// leaves water continuous only if the critical fraction exceeds 1, which never
			// happens, so the oil branch is used and returns the oil viscosity unchanged.
			if(volumeFractionOil < criticalOilVolumeFraction)
			{
				// Calculate for this case: Oil is the dispersed phase, water is continuous as volume fraction of oil is below the critical limit
				viscosity = viscosityWater * System.Math.Pow(( 1.0 - volumeFractionOil ), -2.5);
			}
			else
			{
				// Calculate for this relationship: Water is the dispersed phase, oil is the continuous phase
				viscosity = viscosityOil * System.Math.Pow(volumeFractionOil, -2.5);
			}

			return viscosity;
		}
	}
}
