using System;
using System.Runtime.InteropServices;

namespace BelneLia.Hydraulics.PropertyUtilities
{
	/// <summary>
	/// <para>
	/// Physical property package virtual base class interface
	/// </para>
	///
	/// <para>
	/// While a physical property package identifies itself with an interface,
	/// it doesn't require the interface to be explicitly inherited.  The important
	/// thing is that the custome physical property package contains each of the
	/// references.  This is more important for the object containing an instance
	/// of the user defined package which delegates to the methods.
	/// </para>
	/// </summary>

	[Guid("004422F7-9FB4-4563-9B71-B75C524360BE")]
	public interface IPhysicalPropertyPackage
	{
		/// <summary>
		/// Flash the stream with the specification of flash model and its input property - result is cached
		/// </summary>
		/// <param name="flashType">Type of flash</param>
		/// <param name="Stream">Workable Stream</param>
		void FlashStream(IFlowStream Stream, FlashType flashType);

		/// <summary>
		/// Flash stream with fluid composition
		///
		/// The specIFication of flash p & h requires the phase composition is given in the stream.
		/// A p/h - single phase flash can be very fast computing since the phase volume ratio is
		/// needed to Flash.  However if enthalpy is not defined, the phase envelope needs to be
		/// established prior a P/H flash.
		/// </summary>
		/// <param name="Stream"></param>
		/// <param name="flashType"></param>
		/// <param name="data1"></param>
		/// <param name="data2"></param>
		void FlashStream(IFlowStream Stream, FlashType flashType,
			double data1, double data2);

		/// <summary>
		/// ReflashStreamWithSameComposition
		/// Certain thermodynamic (physical property packages use enthalpy and entropy
		/// flash to do other flash. p-h flash is easier to find phase envelope than
		/// p-t flash. The primary flash in multiflash is the enthalpy flash.<p>
		///
		/// Like the call for glvxAPI->GLVXstreamFlash(), this function is for
		/// situation after a temperature or pressure change within the pressure
		/// envelope without mass flowrate change. This function will flash the
		/// stream with the same fluid composition in the input stream $ph$sp.
		///
		/// This function is to be used after a call of flash routine. If not
		/// flash then a call of flash will be made. Therefore this function must
		/// be called after flash(), or new and change_composition() function calls,
		/// similar to the original property package interface.
		///
		/// All other property values except the enthalpy are NOT calculated.
		/// There is no warning if the enthalpy is not calculated, but value
		/// returned will be inconsistent with other stream/fluid specification.
		///
		/// There is NO guarantee this function will produced correct result if
		/// the thermodynamic change unrealistically. It is recommanded that
		/// after the stream is reflashed. A call of T-P flash is to be made with
		/// properties calculated in stream. Or when the stream is change, a call of
		/// flash() routine should be made to calculate fluid properties as in
		/// original PPP interface.
		/// </summary>
		/// <param name="Stream"></param>
		/// <param name="flashType"></param>
		void ReflashStreamWithSameComposition(IFlowStream Stream, FlashType flashType);

		/// <summary>
		/// Auto-flash with fluid compositions
		/// </summary>
		/// <param name="Stream"></param>
		/// <param name="flashType"></param>
		/// <param name="data1"></param>
		/// <param name="data2"></param>
		void ReflashStreamWithSameComposition(IFlowStream Stream, FlashType flashType,
			double data1, double data2);

		/// <summary>
		/// Call the PPP to get the property of interest from the flash results.
		/// No flash will be done within the function if the flash specification
		/// is not matched by the stream data - This add-in function is to provide the maximum
		/// compatibility to the next PPP interface.
		///
		/// As the functions used in earlier PPP interfaces are used here,
		/// the concept of levels in the Flash PPP interface is not used.
		/// All level 2 (transport+thermal) and level 1 (thermal only) properties
		/// can be obtained with this function.
		/// </summary>
		/// <param name="Stream"></param>
		/// <param name="PT"></param>
		/// <param name="phasetype"></param>
		/// <returns></returns>
		double CalculateProperty(IFlowStream Stream, PropertyType PT, PhaseType phasetype,
			FlashType flashtype, double data1, double data2);

		/// <summary>
		/// CalculateProperty: Given properties in the attached flow stream object
		/// and the PPP is the properly updated multiflash API, the function
		/// should just call the property specified.  If second call, the property should
		/// not be calculated.
		/// </summary>
		double CalculateProperty(IFlowStream Stream, PropertyType PT, PhaseType phasetype,
			FlashType flashtype);
		/// <summary>
		/// The function calculate the critical presure of the given stream.
		/// The basic form of this function is also a direct call of glvxAPI function with a
		/// call of multiflash function.
		/// </summary>
		/// <param name="Stream"></param>
		/// <param name="phasetype"></param>
		/// <returns></returns>
		double CalculateCriticalPressure(IFlowStream Stream, PhaseType phasetype);

		/// <summary>
		/// CalculateSurfaceTension
		/// </summary>
		/// <param name="Stream"></param>
		/// <param name="phasetype"></param>
		/// <param name="flashtype"></param>
		/// <param name="data1"></param>
		/// <param name="data2"></param>
		double CalculateSurfaceTension(IFlowStream Stream, PhaseType phasetype,
			FlashType flashtype, double data1, double data2);

		/// <summary>
		/// CalculateSurfaceTension (Override)
		/// </summary>
		/// <param name="Stream"></param>
		/// <param name="phasetype"></param>
		/// <param name="flashtype"></param>
		double CalculateSurfaceTension(IFlowStream Stream, PhaseType phasetype,
			FlashType flashtype);

		/// <summary>
		/// CalculateDewPoint
		/// </summary>
		/// <param name="Stream"></param>
		/// <param name="Pressure"></param>
		double CalculateDewPoint(IFlowStream Stream, double Pressure);

		/// <summary>
		/// Calculate dew point with same temp and pressure for all phases in stream
		/// </summary>
		/// <param name="Stream"></param>
		double CalculateDewPoint(IFlowStream Stream);

		/// <summary>
		/// CalculateBubblePoint
		/// </summary>
		/// <param name="Stream"></param>
		/// <param name="Pressure"></param>
		double CalculateBubblePoint(IFlowStream Stream, double Pressure);

		/// <summary>
		/// CalculateBubblePoint with same temp and pressure for all phases in stream
		/// </summary>
		/// <param name="Stream"></param>
		double CalculateBubblePoint(IFlowStream Stream);

		/// <summary>
		/// CalculateCv
		/// </summary>
		/// <param name="Stream"></param>
		/// <param name="PT"></param>
		double CalculateCv(IFlowStream Stream, PhaseType PT);

		/// <summary>
		/// CalculateDRhoDP
		/// </summary>
		/// <param name="Stream"></param>
		/// <param name="PT"></param>
		double CalculateDRhoDP(IFlowStream Stream, PhaseType PT);

		/// <summary>
		/// CalculateDRhoDT
		/// </summary>
		/// <param name="Stream"></param>
		/// <param name="PT"></param>
		double CalculateDRhoDT(IFlowStream Stream, PhaseType PT);

        ///<summary> Flash calculation level
        ///</summary>
        /// <remarks>
		/// Define how Multiflash package should flash and calculate
		/// the transport properties.  HYSYS always uses the thermodynamic network
		/// but only retrieve required properties from the network.
		/// </remarks>
        FlashCalculationLevelEnum FlashLevel { get; set; }
	} // interface IPhysicalPropertyPackage
}
