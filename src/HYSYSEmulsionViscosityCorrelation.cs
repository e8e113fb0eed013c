using System;
using System.Runtime.InteropServices;

namespace BelneLia.Hydraulics.PropertyUtilities
{
	/// <summary>
	/// Implements HYSYS's emuslion viscosity calculation (Triphase)
	/// </summary>
	[Guid("35C03750-B98C-4767-9432-9EF30A966AA7")]

	public class HYSYSEmulsionViscosityCorrelation:IEmulsionViscosityCorrelation
	{
		public HYSYSEmulsionViscosityCorrelation()
		{
            // Default constructot
		}

		/// <summary>
		/// Blends two relative-viscosity models by oil volume fraction. Below 0.33 it uses Taylor,
		/// above 0.5 it uses Barnea-Mizrahi, and in between it interpolates linearly.
		/// </summary>
		public double EmulsionViscosity(IPhase oil, IPhase water)
		{
			double	nu, nuc, nuo;
			double	oilMassFraction;
			double vfr;
			double nfort;
			double nu_barneaMizrahi;
			double nu_taylor;

			nu	 = nuo = oil.Viscosity.Value;
			nuc	 = water.Viscosity.Value;
			// This is the oil share of the liquid mass. If both mass fractions are zero it is NaN,
			// and the NaN carries through to the result.
			oilMassFraction	 = oil.MassFraction.Value/ (oil.MassFraction.Value+water.MassFraction.Value);
			// Converts the mass share to an oil volume fraction. For example, a share of 0.5 with oil at
			// 800 and water at 1000 kg/m3 gives 1/(1+0.8) = 0.556.
			vfr	 = 1.0 / (1 + ((1-oilMassFraction)/oilMassFraction) * oil.Density.Value/water.Density.Value);

			// for Barnea/Taylors's correlation, c = 3.6
			BarneaMizrahiGenEmulsionCorrelation barneaMizrahi = new BarneaMizrahiGenEmulsionCorrelation(3.6, 0.0);

			TaylorEmulsionViscosityCorrelation	taylor	= new TaylorEmulsionViscosityCorrelation();

			nfort = 0.33;

			// this bit to see which is the dispersing phase - gives relative viscosity
			nu_barneaMizrahi = nuo * barneaMizrahi.RelativeViscosity(water, oil);
			// The argument order is swapped from the call above: the Taylor value scales the water
			// viscosity, the Barnea-Mizrahi value scales the oil viscosity.
			nu_taylor   = nuc * taylor.RelativeViscosity(oil, water);
			if (vfr < nfort)
				nu = nu_taylor;
			else if (( vfr >= nfort ) && ( vfr <= 0.5 ))
			{
				// b runs from 0 at vfr 0.33 to 1 at vfr 0.5. For example, vfr 0.4 gives b =
				// 0.07/0.17, about 0.41.
				double b = ( vfr-nfort )/( 0.50-nfort );
				nu =  nu_taylor*( 1 - b ) + nu_barneaMizrahi*b;
			}
			else
				nu = nu_barneaMizrahi;

			return nu;
		}

	}
}
