using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace BelneLia.Hydraulics.PropertyUtilities
{
	/// <summary>
	/// Property Package Interface for the calls from other
	/// </summary>
	[Guid("B8612E8C-DE45-42C8-9B2D-17BB7296B585")]
	public interface IPPPWithCOMThermo : IPhysicalPropertyPackage
	{
		/// <summary>
		/// ChangedComponentsAction: Internally by a phase, the composition is only informated
		/// as an array of double values.  This property is used by the phase when changed
		/// compounds are detected.
		/// Phase behaviour:
		/// Setting the Action 0: When setting compound array with a different compound IDs, flash
		/// variable is cleared such that the next flash request will cause reinitialisation.
		/// Setting the Action 1: When setting compound array with a different compound IDs, an
		/// exception is thrown.
		/// </summary>
		ChangedComponentsActionEnum ChangedComponentsAction {get;set;}

		/// <summary>
		/// LiquidPhaseCombination:
		/// Define the method of combining the liquid-liquid phases
		/// </summary>
        CombinationMethodForLiquidPhases LiquidPhaseCombination {get; set; }

		/// <summary>
		/// FlashOption: Set as a string of flash option
		/// </summary>
		string FlashOptions{set; get;}

		/// <summary>
		/// InitMultiflash
		/// initialise the packge that is based on Multiflash property method
		/// </summary>
		void InitMultiflash(object HysysSecurity, IFlowStream Stream);

		/// <summary>
		/// InitFromStream
		/// Init the package from the hydraulic stream object.
		/// The security object can be set from the global variable in calling modules such
		/// as HYSYS.
		/// </summary>
		void InitFromStream(IFlowStream Stream);

		/// <summary>
		/// InitFromCTF
		/// initialise the property package from a compound setup file such as
		/// HYSYS CTF file
		/// </summary>
		void InitFromCTF(object HysysSecurity, string ctfPath, IFlowStream Stream);

		/// <summary>
		/// Copy constructor for the package class
		/// </summary>
		void Copy(object HysysSecurity, object propertyManager,
			object compoundCollection, IFlowStream Stream);

		// A set of methods used to initialise the property packages

		/// <summary>
		/// <para>
		/// SetPropertyPackageByEnum
		/// For a hydraulic property package, set the liquid and
		/// vapour property package according to user selection: using enumerator
		/// where are have a simple selection of two packages.
		/// </para>
		/// </summary>
		void SetPropertyPackageByEnum(PropertyPackage PP);

		/// <summary>
		/// <para> SetPropertyPackageByEnumForHysysClients
		/// This function is to set the liquid and vapour property package
		/// according user selection.
		///
		/// This function is meant for HYSIM based programs instead of pipesim.
		/// Programs that simulates hydralics using
		/// HYSYS as the PhysicalPropertyPackage (via its  COM interface) call
		/// this interface to set the property packages. Applications calling
		/// this interface includes Pipephase, Hypipe, etc.,
		/// </para>
		/// </summary>
		void SetPropertyPackageByEnumForHysysClients(HysysPropertyPackage PP);

        /// <summary>
        /// SetPropertyPackageByName
        /// </summary>
        /// <param name="PPName">FamilyName.PackageName</param>
        void SetPropertyPackageByName(string PPName);
		/// <summary>
		/// SetPropertyPackage
		/// This function is to set the liquid and vapour property packages
		/// according user selection.
		///
		/// This function is intended for the use within pipephase or any
		/// non-HYSIM based applications.
		/// </summary>
		/// <param name="LPP">Liquid Property Package.</param>
		/// <param name="VPP">Vapour Property Package</param>
		void SetPropertyPackage(string LPP, string VPP);

		/// <summary>
		/// Validate
		/// 3 phase validation procedure
		/// </summary>
		bool Validate(IFlowStream Stream);

		/// <summary>If compound set as used in the attached PPP matches the attached flowstream, this property is True
		/// </summary>
		bool ValidateFlowStreamByComposition{set;get;}

		/// <summary>
		/// Array list of Multiflash flash types. Not available in HYSIM and using not-supported property types
		/// </summary>
		[ComVisible(false)]
		System.Collections.ArrayList FlashFileList{get;}

		/// <summary>
		/// Array list of property packages. Not available in HYSIM and using not-supported property types
		/// </summary>
		[ComVisible(false)]
		System.Collections.ArrayList PropertyPackageFileList{get;}

		/// <summary>
		/// Array list of property packages for liquids. Not available in HYSIM and using not-supported
		/// property types
		/// </summary>
		[ComVisible(false)]
		System.Collections.ArrayList LiquidPhaseFileList{get;}

		/// <summary>
		/// Array list of property packages for vapours. Not available in HYSIM and using not-supported
		/// property types
		/// </summary>
		[ComVisible(false)]
		System.Collections.ArrayList VapourPhaseFileList{get;}

		/// <summary>
		/// Get selection of model option for a particular property and phase.
		/// </summary>
		[ComVisible(false)]
		System.Collections.ArrayList GetModelOption(PhaseType phsType, PropertyType propType);

		/// <summary>
		/// Set selection of model option for a particular property and phase.
		/// </summary>
		void SetModelOption(PhaseType phsType, PropertyType propType,
			string optionName);

		/// <summary>
		/// Pressure estimate: to be used with the flash procedure.  Flash procedure
		/// may or may not report convergence or may not use the estimate.  Refer to
		/// flash file description for further information.
		/// </summary>
		double PressureEstimate {get; set; }

		/// <summary>
		/// Pressure step: to be used with the flash procedure.  Flash procedure
		/// may or may not report convergence or may not use the estimate.  Refer to
		/// flash file description for further information.
		/// </summary>
		double PressureStep {get; set; }

		/// <summary>
		/// Pressure tolerance: to be used with the flash procedure.  Flash procedure
		/// may or may not report convergence or may not use the estimate.  Refer to
		/// flash file description for further information.
		/// </summary>
		double PressureTol {get; set; }

		/// <summary>
		/// Temperature estimate: to be used with the flash procedure.  Flash procedure
		/// may or may not report convergence or may not use the estimate.  Refer to
		/// flash file description for further information.
		/// </summary>
		double TemperatureEstimate {get; set; }

		/// <summary>
		/// Temperature step: to be used with the flash procedure.  Flash procedure
		/// may or may not report convergence or may not use the estimate.  Refer to
		/// flash file description for further information.
		/// </summary>
		double TemperatureStep {get; set; }

		/// <summary>
		/// Temperature tolerance: to be used with the flash procedure.  Flash procedure
		/// may or may not report convergence or may not use the estimate.  Refer to
		/// flash file description for further information.
		/// </summary>
		double TemperatureTol {get; set; }

		/// <summary>
		/// UsePressureEstimate
		/// </summary>
		bool UsePressureEstimate {get; set; }

		/// <summary>
		/// UseTemperatureEstimate
		/// </summary>
		bool UseTemperatureEstimate {get; set; }

		/// <summary>
		/// Log: Allow user to "fetch" the Multiflash event log incase the client needs
		/// useful information to trace convergence problem during flash procedure
		/// </summary>
		object Log {get; set; }

        /// <summary>
        /// LicenceCookie: Set the license to get compoent data from sharelock
        /// </summary>
		int LicenseCookie {set;}

        /// <summary>
        /// Initialise 
        /// </summary>
        void Initialise();

		/// <summary>
		/// Define how phase is treated
		/// </summary>
        CalculatedPhasesEnum CalculatedPhases { get; set; }

	}
}
