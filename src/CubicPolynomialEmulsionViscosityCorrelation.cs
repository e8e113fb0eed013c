/*
 * Computes an emulsion's viscosity relative to its continuous phase as a cubic polynomial in the
 * dispersed phase's volume fraction. The coefficients K1, K2 and K3 are plain mutable fields, set
 * through the constructor or the properties before RelativeViscosity is called.
 */
using System;
using System.Runtime.InteropServices;

namespace BelneLia.Hydraulics.PropertyUtilities
{
	[Guid("8370F23F-7FDA-41FB-8B28-D085A3B55B5B")]
	public class CubicPolynomialEmulsionViscosityCorrelation : IRelativeEmulsionViscosityCorrelation, IThreeParameterViscosityCorrelation
	{

		private double mK1;
		private double mK2;
		private double mK3;
		#region Constructors and Destrcutors

		/// <summary>
		/// With every coefficient zero the polynomial reduces to 1, so the emulsion is reported as
		/// exactly as viscous as its continuous phase.
		/// </summary>
		public CubicPolynomialEmulsionViscosityCorrelation()
		{
			mK1 = 0.0;
			mK2 = 0.0;
			mK3 = 0.0;
		}

		public CubicPolynomialEmulsionViscosityCorrelation(double linearCoeff, double quadCoeff,
			double cubicCoeff)
		{
			mK1 = linearCoeff;
			mK2 = quadCoeff;
			mK3 = cubicCoeff;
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

		public double K3
		{
			get
			{
				return mK3;
			}
			set
			{
				mK3 = value;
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
			// Converts the dispersed mass fraction to a volume fraction using both densities. With
			// w1 = 0.5 and equal densities, phi = 1/(1+1) = 0.5, giving 1 + 0.5*K1 + 0.25*K2 +
			// 0.125*K3. A w1 of zero makes the middle term infinite, so phi is 0 and the result is
			// 1.
			double phi = 1.0/( 1 + (1-w1) * dispersedPhase.Density.Value/w1/continuousPhase.Density.Value);
            return 1.0 + K1 * phi + K2 * phi * phi + K3 * phi * phi * phi;
		}
		#endregion
	}
}
