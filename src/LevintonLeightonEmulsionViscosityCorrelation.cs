using System;
using System.Runtime.InteropServices;

namespace BelneLia.Hydraulics.PropertyUtilities
{
	[Guid("41501A05-C0A8-4F70-BF35-BDD031B2B337")]
	public class LevintonLeightonEmulsionViscosityCorrelation : IRelativeEmulsionViscosityCorrelation
	{
		public LevintonLeightonEmulsionViscosityCorrelation()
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
			double phi = 1.0 / (1.0 + (1.0 - w1) * dispersedPhase.Density.Value /w1/ continuousPhase.Density.Value);

			double mu1 = dispersedPhase.Viscosity.Value;
			double mu2 = continuousPhase.Viscosity.Value;
			double k = (mu1 + 0.4 * mu2) / (mu2 + mu1);
			// Adds higher powers of phi to the Taylor k factor. For example, phi = 0.2 gives about
			// 0.2 + 0.068 + 0.0027 = 0.271.
			double phi_2 = phi + Math.Pow(phi, 5.0/3.0) + Math.Pow(phi, 11.0/3.0);
			return Math.Exp(2.5 * k * phi_2);
		}
	}
}
