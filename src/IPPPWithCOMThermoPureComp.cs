using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace BelneLia.Hydraulics.PropertyUtilities
{
	/// <summary>
	/// COMThermo pure component property package interface
	/// </summary>
	[Guid("2AFA7F13-50DF-47DB-9763-E2F932419FA5")]
	public interface IPPPWithCOMThermoPureComp : IPPPWithCOMThermoBase
	{
		/// <summary>
		/// FlashOption: Set as a string of flash option
		/// </summary>
		string FlashOptions {get; set;}

		/// <summary>
		/// Set the liquid and vapour property package for HYSIM based programs
		/// </summary>
		void SetPropertyPackageByEnumForHysysClients(HysysPropertyPackage PP);

		/// <summary>
		/// Set the liquid and vapour property packages
		/// </summary>
		/// <param name="LPP">Liquid Property Package.</param>
		/// <param name="VPP">Vapour Property Package</param>
		void SetPropertyPackage(string LPP, string VPP);

		/// <summary>
		/// Array list of flash types
		/// </summary>
		[ComVisible(false)]
		System.Collections.ArrayList FlashFileList {get;}

		/// <summary>
		/// Array list of property packages
		/// </summary>
		[ComVisible(false)]
		System.Collections.ArrayList PropertyPackageFileList {get;}

		/// <summary>
		/// Array list of property packages for liquids
		/// </summary>
		[ComVisible(false)]
		System.Collections.ArrayList LiquidPhaseFileList {get;}

		/// <summary>
		/// Array list of property packages for vapours
		/// </summary>
		[ComVisible(false)]
		System.Collections.ArrayList VapourPhaseFileList {get;}

		/// <summary>
		/// Get selection of model option for a particular property and phase.
		/// </summary>
		[ComVisible(false)]
		System.Collections.ArrayList GetModelOption(PhaseType phsType, PropertyType propType);

		/// <summary>
		/// Set selection of model option for a particular property and phase.
		/// </summary>
		void SetModelOption(PhaseType phsType, PropertyType propType, string optionName);

		/// <summary>
		/// Pressure estimate used with the flash procedure
		/// </summary>
		double PressureEstimate {get; set;}

		/// <summary>
		/// Pressure step used with the flash procedure
		/// </summary>
		double PressureStep {get; set;}

		/// <summary>
		/// Pressure tolerance used with the flash procedure
		/// </summary>
		double PressureTol {get; set;}

		/// <summary>
		/// Temperature estimate used with the flash procedure
		/// </summary>
		double TemperatureEstimate {get; set;}

		/// <summary>
		/// Temperature step used with the flash procedure
		/// </summary>
		double TemperatureStep {get; set;}

		/// <summary>
		/// Temperature tolerance used with the flash procedure
		/// </summary>
		double TemperatureTol {get; set;}

		/// <summary>
		/// UsePressureEstimate
		/// </summary>
		bool UsePressureEstimate {get; set;}

		/// <summary>
		/// UseTemperatureEstimate
		/// </summary>
		bool UseTemperatureEstimate {get; set;}

		/// <summary>
		/// Pass the binary interaction parameters to the package
		/// </summary>
		void PassBinaryInteractionParameters(double[,] bipArray);
	}
}
