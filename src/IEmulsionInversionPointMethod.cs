using System;
using System.Runtime.InteropServices;

namespace BelneLia.Hydraulics.PropertyUtilities
{
	/// <summary>
	/// Multiphase methods exposed to the user, such as Pipesim.  These methods are to manipulate the user
	/// input of the multiphase emulsion calculation method.
	/// </summary>
	[Guid("2A9AD38F-AA46-45C9-BD0C-4AAB671A9896")]
    public interface IEmulsionInversionPointMethod
    {
		/// <summary>
		/// Inversion point used to combine two emulsion viscosity models.
		/// </summary>
        double InversionPoint { get; set; }

		/// <summary>
		/// Relative viscosity correlation used with the inversion point.
		/// </summary>
		IRelativeEmulsionViscosityCorrelation EmulsionViscosityCorrelation { get; set; }
    }
}
