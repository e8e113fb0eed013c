using System;
using System.Runtime.InteropServices;

namespace BelneLia.Hydraulics.PropertyUtilities
{
	/// <summary>
	/// IPhaseZone
	/// </summary>
	[Guid("5486CA6B-CBA6-4E34-9EF6-591E1D1F4D1E")]
	public interface IPhaseZone
	{
		/// <summary>
		/// Clear stored data in the interpolator
		/// </summary>
		void Clear();
		/// <summary>
		/// Limit of interpolator range
		/// </summary>
		IRealValue TemperatureLimit{set; get;}
		/// <summary>
		/// Grid spacing of interpolating data, unit in same units as temperature
		/// </summary>
		double Grid { get; set; }
		/// <summary>
		/// Stream used as reference, not referenced directly
		/// </summary>
		IFlowStream ReferenceStream{set; get;}
		/// <summary>
		/// Get property of a given temperature - Two flash temperature must be present
		/// </summary>
		/// <param name="propertyType"></param>
		/// <param name="temp"></param>
		/// <returns></returns>
		double GetProperty(PropertyType propertyType, double temp);
		/// <summary>
		/// Interpolate a stream given a set of state parameter
		/// </summary>
		/// <param name="stream"></param>
		/// <param name="spType"></param>
		/// <param name="spData"></param>
		void InterpolateStreamUnderGivenStateParameter(IFlowStream stream, 
			PropertyType spType, double spData);
		/// <summary>
		/// Linked package 
		/// </summary>
		IPhysicalPropertyPackage LinkedPPP{get; set;}
		/// <summary>
		/// Number of nominal phase in database - Determined by selection of flash model
		/// </summary>
		int NumberOfPhase{set; get;}
		/// <summary>
		/// Different level of flash calcuation
		/// </summary>
		FlashCalculationLevelEnum FlashLevel{set; get;}
		/// <summary>
		/// Method of Interpolation
		/// </summary>
		InterpolationMethod Method { get; set; }
	} // interface IPhaseZone
}
