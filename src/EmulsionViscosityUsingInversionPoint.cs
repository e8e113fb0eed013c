using System;
using System.Runtime.InteropServices;

namespace BelneLia.Hydraulics.PropertyUtilities
{
	/// <summary>
	/// This class provides the interface for the calculation of emulsion viscosity
	/// based on a relative viscosity correlation. It uses an Inversion Point approach to
	/// decide which phase of the mixture is dispersed and which is the external phase.
	/// </summary>
	[Guid("EC45DB13-A863-4883-8BE5-D813DF795319")]

	public class EmulsionViscosityUsingInversionPoint: IEmulsionViscosityCorrelation, IEmulsionInversionPointMethod
	{
		// inversion point in terms of the emulsion's external phase volume fraction.
		// Phase appearing with lesser volume fraction will be considered as dispersed else
		// as the external phase.
		private double mInversionPoint;
		// a class/object that implements correlation relationship
		private IRelativeEmulsionViscosityCorrelation mEmulsionViscosityCorr;

		/// <summary>
		/// The defaut constructor uses an inversion point of 0.5 to determine the phases.
		/// </summary>
		public EmulsionViscosityUsingInversionPoint()
		{
			mInversionPoint = 0.50;
			mEmulsionViscosityCorr = null;
		}

		/// <summary>
		/// explicitly specify an inversion point and an associated viscosity model/correlation
		/// </summary>
		/// <param name="invPt">inversion point</param>
		/// <param name="viscCorr">relative viscosity correlation</param>
		public EmulsionViscosityUsingInversionPoint(double invPt, IRelativeEmulsionViscosityCorrelation viscCorr)
		{
			// The inversion point is stored as given, with no range check. Values outside 0 to 1
			// make one branch unreachable.
			mInversionPoint = invPt;
			mEmulsionViscosityCorr = viscCorr;
		}

		/// <summary>
		/// Inversion point interface
		/// </summary>
		public double InversionPoint
		{
			// Changes take effect on the next EmulsionViscosity call, because the getter is read
			// there on every call.
			set{mInversionPoint = value;} get{return mInversionPoint;}
		}

		/// <summary>
		/// Emulsion viscorrelation interface
		/// </summary>
		public IRelativeEmulsionViscosityCorrelation EmulsionViscosityCorrelation
		{
			// Setting null makes EmulsionViscosity return FEMPTY.
			set{mEmulsionViscosityCorr = value;} get{return mEmulsionViscosityCorr;}
		}

		/// <summary>
		/// main interface for the calculation of an emulsion viscosity given the
		/// viscosity model and the inversion point
		/// </summary>
		/// <param name="oil">oil (or liquid phase1)</param>
		/// <param name="water">water (or liquid phase2)</param>
		/// <returns>viscosity</returns>
		public double EmulsionViscosity(IPhase oil, IPhase water)
		{
			// Stays FEMPTY when either phase or the correlation is null. Callers must check for
			// this value rather than expect an exception.
			double emulsionViscosity = RealValue.FEMPTY;
			if( oil != null && water != null && mEmulsionViscosityCorr != null)
			{
				// get the oil volume fraction
				double oilMassFraction = oil.MassFraction.Value / ( oil.MassFraction.Value + water.MassFraction.Value );
				// The mass-to-volume conversion is the same one used by the other correlations. A
				// zero total mass fraction yields NaN, and a NaN comparison below falls into the
				// water-dispersed branch.
				double volumeFractionOil = 1.0 / ( 1 + ( ( 1.0 - oilMassFraction ) / oilMassFraction ) * oil.Density.Value / water.Density.Value );

				// using the inversion point determine which phase should be considered as the dispersed phase

				if(( 1.0 - volumeFractionOil ) > InversionPoint)
				{
					// oil is considered as the dispersed phase
					emulsionViscosity = mEmulsionViscosityCorr.RelativeViscosity(oil, water) * water.Viscosity.Value ;
				}
				else
				{
					// water is considered as the dispersed phase
					emulsionViscosity = mEmulsionViscosityCorr.RelativeViscosity(water, oil) * oil.Viscosity.Value ;
				}
			}
			return emulsionViscosity;
		}
	}
}
