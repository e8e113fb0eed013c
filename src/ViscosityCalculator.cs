/*
 * Mixes two phases' viscosities in two ways: by mass-fraction-weighted logarithms, or linearly by
 * volume fraction taken as mass fraction over density.
 */
using System;
using System.Runtime.InteropServices;

namespace BelneLia.Hydraulics.PropertyUtilities
{
	[ComVisible(false)]
	public class ViscosityCalculator
	{
		public static double NonPolarMixingViscosity(IPhase liqPhase1, IPhase liqPhase2)
		{
			// The mixing rule for non-polar mixtures is derived from the equation on page 9.26
			// (Perry's):
			//      ln mu_mix = SUM(x_i * ln(mu_i))

			double w1 = liqPhase1.MassFraction.Value / (liqPhase1.MassFraction.Value + liqPhase2.MassFraction.Value);
			// Both fractions are renormalised to sum to 1. With w1 = w2 = 0.5 and viscosities 1
			// and 4, the result is exp(0.5 ln 4) = 2.
			double w2 = liqPhase2.MassFraction.Value / (liqPhase1.MassFraction.Value + liqPhase2.MassFraction.Value);

			return Math.Exp(w1 * Math.Log(liqPhase1.Viscosity.Value) + w2 * Math.Log(liqPhase2.Viscosity.Value));
		}

		public static double VolumeWeightedViscosity(IPhase phase1, IPhase phase2)
		{
			double fraction1 = phase1.MassFraction.Value/ phase1.Density.Value;
			// Equal mass fractions with densities 800 and 1000 give fraction1 = 0.00125/0.00225 ≈
			// 0.556.
			fraction1 = fraction1 / (phase1.MassFraction.Value/phase1.Density.Value + phase2.MassFraction.Value/phase2.Density.Value);
			return fraction1 * phase1.Viscosity.Value + (1.0 - fraction1) * phase2.Viscosity.Value;
		}
	}
}
