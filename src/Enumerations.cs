using System;
using System.Runtime.InteropServices;


namespace BelneLia.Hydraulics.PropertyUtilities
{
	/// <summary>
	/// Type of flash specification
	/// </summary>
	[Guid("43AC2172-B0BF-47BD-BCC8-1C74F0166BBA")]
	public enum FlashType
	{
		/// <summary>
		/// Unassigned
		/// </summary>
		UnknownFlash = 0,

		/// <summary>
		/// Pressure Temperature Flash
		/// </summary>
		PTFlash,

		/// <summary>
		/// Pressure Enthalpy Flash
		/// </summary>
		PHFlash,

		/// <summary>
		/// Pressure Entropy Flash
		/// </summary>
		PSFlash,

		/// <summary>
		/// Pressure Vapour Flash
		/// </summary>
		PVFlash,

		/// <summary>
		/// Temperature Enthalpy Flash
		/// </summary>
		THFlash,

		/// <summary>
		/// Temperature Entropy Flash
		/// </summary>
		TSFlash,

		/// <summary>
		/// Temperature Vapour Flash
		/// </summary>
		TVFlash,

		/// <summary>
		/// Enthalpy Vapour Flash
		/// </summary>
		HVFlash
	}

	/// <summary>
	/// <para>
	/// Unsupported flash calculation levels. 
	/// 
	/// For Flarenet case, the Transport Level calls function uses HV flash. However the 
	/// Derivative level will export the derivative of pressure, enthalpy and others.
	/// </para>
	/// </summary>
	[Guid("933E0F2E-EEBD-4A30-B4C2-495FB292E83D")]
	public enum FlashCalculationLevelEnum
	{
		/// <summary>
		/// Unsupported
		/// </summary>
		SingleProperty,
		/// <summary>
		/// Unsupported
		/// </summary>
		Thermal,
		/// <summary>
		/// Unsupported
		/// </summary>
		ThermalAndTransport,
		/// <summary>
		/// Unsupported
		/// </summary>
		PlusSonicVelocity,
		/// <summary>
		/// Unsupported
		/// </summary>
		PlusDerivertive,
		/// <summary>
		/// Unsupported
		/// </summary>
		FullSet,
		/// <summary>
		/// Full set plus sonic velocity
		/// </summary>
		FullWithSonicVelocity,
		/// <summary>
		/// Full set plus sonic velocity and derivatives
		/// </summary>
		FullWithDerivativeCalculation
	}

	/// <summary>
	/// Enumerator of the Flarenet property packages available
	/// </summary>
	public enum FlarenetPropertyPkgType:int
	{
		/// <summary>
		/// Compressible gas - Peng-Robinson EOS is used for enthalpy.
		/// </summary>
		CompressibleGas,
		/// <summary>
		/// Peng-Robinson is used for enthalpy.
		/// </summary>
		PengRobinson,
		/// <summary>
		/// Sove-Redlich-Kwong is used for enthalpy.
		/// </summary>
		SoaveRedlichKwong,
		/// <summary>
		/// Used for vapour pressure.
		/// </summary>
		VapourPressure
	};

	/// <summary>
	/// Enumerator of the Flarenet enthalpy methods available
	/// </summary>
	public enum FlarenetEnthalpyMethodType:int
	{
		/// <summary>
		/// Ideal gas enthalpy model is used
		/// </summary>
		IdealGas,		
		/// <summary>
		/// Peng-Robinson is used for enthalpy.
		/// </summary>
		PengRobinson,
		/// <summary>
		/// Sove-Redlich-Kwong is used for enthalpy.
		/// </summary>
		SoaveRedlichKwong,
		/// <summary>
		/// Lee-Kesler is used for enthalpy
		/// </summary>
		LeeKesler
	};


	/// <summary>
	/// These define the hydraulic property package that is available in Hysys
	/// </summary>
	[Guid("101BC29A-E4BD-4E15-8785-41505DD514CA")]
	public enum HysysPropertyPackage
	{
		/// <summary>
		/// Undefined
		/// </summary>
		Unknown = 0,

		/// <summary>
		/// Antoine vapour pressure
		/// Liquid = Unassigned
		/// Vapour = Ideal
		/// </summary>
		Antoine = 1,
		/// <summary>
		/// Limited-compounds
		/// Liquid = Unassigned
		/// Vapour = Ideal
		/// </summary>
		BraunK10,
		/// <summary>
		/// Liquid = Chien-Null
		/// Vapour = Ideal
		/// </summary>
		Chien_Ideal,
		/// <summary>
		/// Limited-compounds
		/// Liquid = Unassigned
		/// Vapour = Essotabular-Empirical
		/// </summary>
		Essotabular,
		/// <summary>
		/// Extended NRTL
		/// Liquid = Extended-NRTL
		/// Vapour = Ideal
		/// </summary>
		Extended,
		/// <summary>
		/// Hysys Peng-Robinson
		/// Liquid = Hysys-Peng-Robinson
		/// Vapour = Hysys-Peng-Robinson
		/// </summary>
		HysysPR,
		/// <summary>
		/// Limited-compounds
		/// Liquid = Unassigned
		/// Vapour = Ideal
		/// </summary>
		KD,
		/// <summary>
		/// Liquid = Lee-Kesler-Plocker
		/// Vapour = Lee-Kesler-Plocker
		/// </summary>
		LeeKeslerPlocker,
		/// <summary>
		/// Margules
		/// Liquid = Margules-Ideal
		/// Vapour = Ideal
		/// </summary>
		Margules_Ideal,
		/// <summary>
		/// NRTL
		/// Liquid = NRTL-Ideal
		/// Vapour = Ideal
		/// </summary>
		NRTL_Ideal,

		/// <summary>
		/// Peng Robinson
		/// Liquid = Peng-Robinson
		/// Vapour = Peng-Robinson
		/// </summary>
		PengRobinson,
		/// <summary>
		/// Peng-Robinson, original
		/// Liquid Ideal
		/// Vapour = Ideal
		/// </summary>
		PRSV,
		/// <summary>
		/// Robinson Kesler
		/// Liquid = Robinson-Kesler
		/// Vapour = Robinson-Kesler
		/// </summary>
		RobinsonKesler,
		/// <summary>
		/// Sour-water
		/// Liquid = Sour-Peng-Robinson
		/// Vapour = Soave-Redlich-Kwong
		/// </summary>
		SourPR,
		/// <summary>
		/// Soave-Redlich-Kwong
		/// Liquid = Soave-Redlich-Kwong
		/// Vapour = Soave-Redlich-Kwong
		/// </summary>
		SRK,
		/// <summary>
		/// Unequac
		/// Liquid = UNIQUAC-Ideal
		/// Vapour = Ideal
		/// </summary>
		Uniquac_Ideal,
		/// <summary>
		/// Van Laar
		/// Liquid = VanLaar-Ideal
		/// Vapour = Ideal
		/// </summary>
		VanLaar_Ideal,
		/// <summary>
		/// Wilson
		/// Liquid = Wilson-Ideal
		/// Vapour = Ideal
		/// </summary>
		Wilson_Ideal,
		/// <summary>
		/// Liquid = ZudkevitchJoffeeModifed
		/// Vapour = ZudkevitchJoffeeOriginal
		/// </summary>
		ZudkevitchJoffee
	}


	/// <summary>
	/// Tracks whats been changed
	/// </summary>
	[Guid("B9B5C9A1-122D-4FFE-B3F8-802D766C9100")]
	public enum ChangedComponentsActionEnum
	{
		/// <summary>
		/// Reinitialise the compound thermo with a new compound Ids/name. This
		/// scenario may occurs if a compatible Aspen Property Manager as in the
		/// standard HYSYS.
		/// </summary>
		ReInitComThermo,

		/// <summary>
		/// Throw an exception whenever a re-initialisation is required.
		/// </summary>
		ThrowException,

		/// <summary>
		/// Check the stream before every flash, even when its id is the one last seen.
		/// </summary>
		AlwaysCheckForIdenticalStreamId
	}

	/// <summary>
	/// Blackoil specific properties
	/// </summary>
	[Guid("A09E434C-ECE5-4DDC-9D73-382F11CC6D4A")]
	public enum BooleanSwitchEnum
	{
		/// <summary>
		/// Unassigned
		/// </summary>
		Undefined = -1,
		/// <summary>
		/// Off
		/// </summary>
		Off = 0,
		/// <summary>
		/// On
		/// </summary>
		On = 1
	}

	/// <summary>
	/// <para>
	/// Combination method applied to Multiflash water-oil two-phase liquid calc.
	/// </para>>
	/// <para>
	/// This enumerated figure determines the way the multi-phase separator algorithm handles
	/// the simulation of water-oil two phase systems.
	/// </para>
	/// </summary>
	[Guid("4914F91E-FF69-4B7A-9830-353D31D909FD")]
	public enum CombinationMethodForLiquidPhases
	{
		/// <summary>
		/// Do not combine -- Internal phases to reside together all the time. Both phases
		/// are separated all past the 3-phase separator. This is useful for troubleshoot
		/// of two-phase separation when using Multiflash en-block thermodynamics. Certain
		/// equipment in PIPESIM where 3phase is not availbale will set the value to 0 in order
		/// to get correct two-phase results.
		/// </summary>
		DoNotCombine = 0,
		/// <summary>
		/// Linear combine across the range of water cut, from 100% oil to 100% water
		/// with a oil-water mix at 50% watercut. Normally set by HYSYS and all other 3-phase separator
		/// simulation packages.
		/// </summary>
		LinearCombine,

		/// <summary>
		/// Method used in HYSYS: Where water-oil mix at and after the water cut >= 70%
		/// produces a higher water fraction than as set by the water cut value.
		/// </summary>
		HysysMethodForWater_Oil
	}

	/// <summary>
	/// Type of a phase. Liquid and Vapour are also the engine's property model slots.
	/// </summary>
	public enum PhaseType
	{
		/// <summary>
		/// Unassigned
		/// </summary>
		UnknownPhase = -1,
		/// <summary>
		/// Hydrocarbon liquid
		/// </summary>
		Liquid = 0,
		/// <summary>
		/// Vapour
		/// </summary>
		Vapour = 1,
		/// <summary>
		/// Water
		/// </summary>
		Aqueous,
		/// <summary>
		/// All phases together
		/// </summary>
		Overall
	}

	/// <summary>
	/// Method of interpolation of a phase zone
	/// </summary>
	public enum InterpolationMethod
	{
	}

	/// <summary>
	/// Base of the enthalpy: with or without the heat of formation
	/// </summary>
	public enum ThermoBaseEnum
	{
		IncludeHF = 0,
		NotIncludeHF,
		Normal
	}

	/// <summary>
	/// COMThermo property packages, in the order of their package files
	/// </summary>
	public enum PropertyPackage
	{
		Ideal_Ideal = 0,
		Ideal_Ideal_LK,
		NRTL_Ideal,
		NRTL_Ideal_LK,
		PengRobinson,
		PengRobinson_LK,
		PengRobinsonStryjekVera,
		PengRobinsonStryjekVera_LK,
		SoaveRedlichKwong,
		SoaveRedlichKwong_LK
	}

	/// <summary>
	/// Types of table interpolator
	/// </summary>
	public enum InterpolatorOptions
	{
		/// <summary>
		/// Linear interpolation in the property tables
		/// </summary>
		Linear = 0
	}

	/// <summary>
	/// Multiflash thermodynamic models
	/// </summary>
	public enum MultiflashThermodynamicPropertyModelEnum
	{
		Default = 0,
		RKS,
		RKSAPI,
		RKSAdvanced,
		RKSAdvancedInfochem,
		PR,
		PRAdvanced,
		LKP,
		BWRS,
		PSRK,
		AssociationCPAInfochem,
		LCVM
	}

	/// <summary>
	/// Multiflash transport models
	/// </summary>
	public enum MultiflashTransportPropertyModelEnum
	{
		Default = 0
	}

	/// <summary>
	/// Initial (unset) value and success code of the COMThermo packages
	/// </summary>
	public enum ERROR
	{
		INIT = -32767,
		SUCCESS = 0
	}
}
