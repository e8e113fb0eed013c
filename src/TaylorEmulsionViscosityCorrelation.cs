using System;
using System.Runtime.InteropServices;

namespace BelneLia.Hydraulics.PropertyUtilities
{
	[Guid("1F341A86-720F-49E8-8335-378953E37CAC")]
	public class TaylorEmulsionViscosityCorrelation : IRelativeEmulsionViscosityCorrelation
	{
		public TaylorEmulsionViscosityCorrelation()
		{
		}

		/// <summary>
		/// Returns the emulsion viscosity based on the viscosities and masses of the liquid phases.
		/// </summary>
		/// <param name="dispersedPhase">Phase dispersed in the emulsion</param>
		/// <param name="continuousPhase">Phase continuous in the emulsion</param>
		/// <returns></returns>
		public double RelativeViscosity(IPhase dispersedPhase, IPhase continuousPhase)
		{
			double w1 = dispersedPhase.MassFraction.Value / (dispersedPhase.MassFraction.Value + continuousPhase.MassFraction.Value);
			// Dispersed volume fraction obtained from the mass fraction. For example, w1 = 0.5
			// with equal densities gives phi = 0.5. A zero dispersed mass fraction divides by
			// zero.
			double phi = 1.0 / (1.0 + (1.0 - w1) * dispersedPhase.Density.Value /w1/ continuousPhase.Density.Value);

			double mu1 = dispersedPhase.Viscosity.Value;
			double mu2 = continuousPhase.Viscosity.Value;
			// k runs from 0.4, when the dispersed phase is very thin, to 1 when it is very
			// viscous. For example, equal viscosities give 0.7, so phi = 0.2 yields 1.35.
			double k = (mu1 + 0.4 * mu2) / (mu2 + mu1);
			return 1.0 + 2.5 * k * phi;
		}
	}
}
