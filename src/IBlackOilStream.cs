using System;
using System.Runtime.InteropServices;

namespace BelneLia.Hydraulics.PropertyUtilities
{
	/// <summary>
	/// IBlackOilStream is the interface for black oil fluid streams
	/// </summary>
	[Guid("894682E4-59DF-44C2-AD9E-C43AA7FC65B6")]
	public interface IBlackOilStream: IFlowStream, ICloneable
	{
		#region Defining properties that are in IBO2Stream

		/// <summary>
		/// Total liquid mass flow rate. This (or volume flowrate) must be defined before the model is flashed, but once is calculated, it is a read only value
		/// </summary>
		IRealValue			OilMassFlowrate						{ set; get; }

		/// <summary>
		/// Total liquid density. Total Liquid comprises all liquids in the flow - oil and water. This (or mass flowrate) must be defined before the model is flashed, towhich points it is calculated. The two parameters are related by the volume flowrate.
		/// </summary>
		IRealValue			OilGravity							{ set; get; }

		/// <summary>
		/// Beggs & Robinson Viscosity Parameter A.
		/// </summary>
		IRealValue			OilViscosityParamA  					{ set; get; }

		/// <summary>
		/// Beggs & Robinson Viscosity Parameter B.
		/// </summary>
		IRealValue			OilViscosityParamB  					{ set; get; }

		/// <summary>
		/// Defaults to 12.170 - 647K/S.G.
		/// </summary>
		IRealValue			 OilWatsonK							{ set; get; }

		/// <summary>
		///  The bubble pressure of the oil.  Read only calculated property. This will return an EMPTY RealValue until a CalcBubblePt method that takes no parameters is called, at whicy point, it is calculated. Its units are of type "PressAbsUnit". If you wish to obtain values for the bubblept of the oil at different pressure specifications, use method "CalcBubblePoint()".
		/// </summary>
		IRealValue			OilBubblePtCalPressure				{ set; get; }

		/// <summary>
		///  The bubble temperature of the oil.  Read-only calculated property. This will return an EMPTY RealValue until a CalcBubblePt method that takes no parameters is called, at whicy point, it is calculated. Its units are of type "TempUnit". If you wish to obtain values for the bubblept of the oil at different temperature specifications, use method "CalcBubblePoint()".
		/// </summary>
		IRealValue			OilBubblePtCalTemperature			{ set; get; }

		/// <summary>
		/// The solution gas-oil ratio of the oil at its bubble point.  read-only, calculated property. This will return an EMPTY RealValue until a CalcBubblePt method that takes no parameters is called, at whicy point, it is calculated. If you wish to obtain values for the bubblept of the oil at different specifications, use method "CalcBubblePoint()".
		/// </summary>
		IRealValue			OilBubblePtCalSolnGor				{ set; get; }

		/// <summary>
		/// The formation volume factor of the oil at its bubble point.  read-only, calculated property. This will return an EMPTY RealValue until a CalcBubblePt method that takes no parameters is called, at whicy point, it is calculated. If you wish to obtain values for the bubblept of the oil at different specifications, use method "CalcBubblePoint()".
		/// </summary>
		IRealValue			OilBubblePtCalFvf					{ set; get; }

		/// <summary>
		/// The viscosity of the live oil at its bubble point.  read-only, calculated property. This will return an EMPTY RealValue until a CalcBubblePt method that takes no parameters is called, at whicy point, it is calculated. If you wish to obtain values for the bubblept of the oil at different specifications, use method "CalcBubblePoint()".
		/// </summary>
		IRealValue			OilBubblePtCalLiveViscosity			{ set; get; }

		/// <summary>
		/// Total gas mass flow rate - this MUST be set by the user prior to calling flash.
		/// </summary>
		IRealValue			GasMassFlowrate						{ set; get; }

		/// <summary>
		///  gas gravity - this must be set, prior to flashing, to know the conditions of the gas the fluid's gas component.
		/// </summary>
		IRealValue			GasGravity							{ set; get; }

		/// <summary>
		/// Gas critical pressure.
		/// </summary>
		IRealValue			GasPc								{ set; get; }

		/// <summary>
		/// Gas critical temperature.
		/// </summary>
		IRealValue			GasTc								{ set; get; }

		/// <summary>
		/// Total water mass flow rate. This is generally used in water-cut simulations. In water-cut simulations, only the liquid mass flow rate is specified, and this property used to define how much of the oil of a fluid model is water. This (or volume flowrate) must be defined before the model is flashed, but once is calculated, it is a read only value. Use method "CalcWaterVolumeFractionByWaterCut" to specify it.
		/// </summary>
		IRealValue			WaterMassFlowrate					{ set; get; }

		/// <summary>
		/// Total water density. This (or mass flowrate) must be defined before the model is flashed, towhich points it is calculated. The two parameters are related by the volume flowrate.
		/// </summary>
		IRealValue			WaterGravity						{ set; get; }

		/// <summary>
		/// User specified surface tension.
		/// </summary>
		IRealValue			UserSpecifiedSurfaceTension			{ set; get; }

		/// <summary>
		/// Gets of Sets the number of viscosity points
		/// </summary>
		int					NumberOfViscosityPoints				{ set; get; }

		/// <summary>
		/// ViscosityPointValue
		/// </summary>
		/// <param name="index">Index where viscosity value is required</param>
		IRealValue ViscosityPointValue(int index);

		/// <summary>
		/// Temperature at Viscosity Point
		/// </summary>
		/// <param name="index">Index of which temperature value is required</param>
		IRealValue TemperatureAtViscosityPoint(int index);

		/// <summary>
		/// This is the function family name. For the 24 published correlations, this is
		/// set to "Viscosity Correlation Dead"
		/// </summary>
		String				DeadOilViscosityCorrelation			{ set; get; }

		/// <summary>
		/// returns true if this stream is still composed with the oil, gas and water pseudo-components.
		/// This is set to false by the user after a call to SetLimitedValidComponents. Since the oil, gas and water
		/// pseudo-components in such a stream are split into a vast array of hypothetical pure-component, once it is flashed, the composition of the stream
		/// becomes read only, and cannot be re-flashed without clearing the internal phases first.
		///
		/// Why is the clear of all phases required? IF a blackoil stream is clear of all phases, and is asked to flash, it will try to
		/// do so based on flash specifications. Since there is no composition information available (except for the number of oil, water and gas
		/// pseudo-cmponents) the flash result could be junk. This clear phases trick is used with heat exchangers of both types.
		/// </summary>
		bool				IsBlackOil							{ get; }

		/// <summary>
		/// Sets or gets the limited composition switch
		/// Clears phases is wanted
		/// </summary>
		bool				IsUsingLimitedComposition			{ set; get; }

		/// <summary>
		/// Read-only property. Returns instantaneous produce gas-oil ratio.
		/// </summary>
		IRealValue			ProducedGOR							{ set; get; }

		/// <summary>
		/// This allows the user to define properties of the C7+ component, although no C7+ component actually exists in a fluid model.
		/// The C7+ density has an affect upon the gamma ratio used in liquid density calculations. The default value is 45 kg/m3.
		/// </summary>
		IRealValue			C7PlusDensity						{ set; get; }

		/// <summary>
		/// This is the name of the dead oil viscosity method. Set this if you don't want the undead oil viscosity method to determine which dead oil
		/// viscosity calculation method you want to use.
		/// </summary>
		String				OilViscosityEquationName			{ set; get; }

		/// <summary>
		/// Read-only property defining fluid volume flowrate for the stream - From fluid mass flowrate and fluid density. Returns
		/// an empty RealValue if this information is unavailable.
		/// </summary>
		IRealValue			VolumeFlowrate						{ set; get; }

		/// <summary>
		/// Oil volume fraction of the stream. Returns
		/// an empty RealValue if this information is unavailable.
		/// </summary>
		IRealValue			OilVolumeFraction					{ set; get; }

		/// <summary>
		/// Gas volume fraction of the stream. Returns
		/// an empty RealValue if this information is unavailable.
		/// </summary>
		IRealValue			GasVolumeFraction					{ set; get; }

		/// <summary>
		/// Water volume fraction of the stream. Returns
		/// an empty RealValue if this information is unavailable.
		/// </summary>
		IRealValue			WaterVolumeFraction					{ set; get; }

		/// <summary>
		/// Copies the Black Oil Parameters from another stream.
		/// </summary>
		/// <param name="refStream">reference stream</param>
		void CopyBlackOilParameters(IBlackOilStream refStream);

		/// <summary>
		/// Assigned the oil specific volum of this stream
		/// </summary>
		IRealValue			OilSpecificVolume					{ set; get; }
		/// <summary>
		/// Assigned the gas specific volum of this stream
		/// </summary>
		IRealValue			GasSpecificVolume					{ set; get; }
		/// <summary>
		/// Assigned the water specific volum of this stream
		/// </summary>
		IRealValue			WaterSpecificVolume					{ set; get; }

		#endregion
	}
}
