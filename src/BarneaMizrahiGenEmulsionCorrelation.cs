using System;
using System.Runtime.InteropServices;

namespace BelneLia.Hydraulics.PropertyUtilities
{
	[Guid("642BEC8C-62B4-4FBA-979D-6B2F9432CAE9")]
	public class BarneaMizrahiGenEmulsionCorrelation:IRelativeEmulsionViscosityCorrelation, ITwoParameterViscosityCorrelation
	{
		
		private double mK1;
		private double mK2;
		#region Constructors and Destrcutors

		public BarneaMizrahiGenEmulsionCorrelation()
		{
			mK1 = 0.0;
			mK2 = 0.0;
		}

		public BarneaMizrahiGenEmulsionCorrelation(double K1, double K2)
		{
			mK1 = K1;
			mK2 = K2;
		}
		#endregion

		public double K1
		{
			get
			{
				return mK1;
			}
			set
			{
				mK1 = value;
			}
		}
		public double K2
		{
			get
			{
				return mK2;
			}
			set
			{
				mK2 = value;
			}
		}

		#region Implementation of IViscosityCorrelation
		/// <summary>
		/// Returns the emulsion viscosity based on the viscosities and fractions of the liquid phases.
		/// </summary>
		/// <param name="dispersedPhase">Phase dispersed in the emulsion</param>
		/// <param name="continuousPhase">Phase continuous in the emulsion</param>
		/// <returns></returns>
		public double RelativeViscosity(IPhase dispersedPhase, IPhase continuousPhase)
		{
            double w1 = dispersedPhase.MassFraction.Value / (dispersedPhase.MassFraction.Value + continuousPhase.MassFraction.Value);
			double phi = 1.0/( 1 + (1-w1) * dispersedPhase.Density.Value/w1/continuousPhase.Density.Value);

			// With both K1 and K2 at their default of 0, the result is 1. The denominator reaches
			// zero when phi = 1/K2.
			return Math.Exp(K1 * phi/ (1 - K2 * phi));
		}
		#endregion
	}
}
