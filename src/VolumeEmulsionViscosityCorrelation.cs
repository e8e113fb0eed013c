/*
 * Returns the volume-weighted average of the two phase viscosities, passing oil as the first phase
 * and water as the second.
 */
using System;
using System.Runtime.InteropServices;

namespace BelneLia.Hydraulics.PropertyUtilities
{
	[Guid("1CFA8B38-4FCC-48AE-9BDE-9F3287D34394")]
	public class VolumeEmulsionViscosityCorrelation : IEmulsionViscosityCorrelation
	{
		public VolumeEmulsionViscosityCorrelation()
		{
		}

		public double EmulsionViscosity(IPhase oil, IPhase water)
		{
			return ViscosityCalculator.VolumeWeightedViscosity(oil, water);
		}
	}
}
