/*
 * Connects black oil streams to a COM thermodynamic property package. setupPhaseCollection copies
 * a stream's gas, oil and water rates, gravities, oil viscosity data and optional limited gas
 * composition into an overall phase and three equilibrium phases. The base class flashes those
 * phases, and EvaluatePhaseProperties writes the results back onto the stream's phases with unit
 * scaling. GetPropertyID registers every property handle by name, and Initialise loads the three
 * black oil package files. Validate compares a stream against the values already held in the
 * phases to decide whether they need reloading. mBasicPhase is shared by most methods as the
 * current package phase and is reassigned as a side effect.
 */
using System;
using System.Runtime.InteropServices;
using BelneLia.Interop.Hyprotech;
using BelneLia.Interop.ThContainers;
using BelneLia.Interop.ThFlashManager;
using BelneLia.Interop.ThFlash;
using BelneLia.Interop.ThIPManager;
using BelneLia.Interop.ThMultiflashExtPkg;
using BelneLia.Interop.ThPropManager;
using BelneLia.Interop.ThUtility;
using IRealArrayDisp = BelneLia.Interop.ThUtility.IRealArrayDisp;

namespace BelneLia.Hydraulics.PropertyUtilities
{
	/// <summary>
	/// Summary description for AHPPPWithBlackOilThroughCOMThermo.
	/// </summary>
	[Guid("9FA85230-02F6-4566-A106-377781064D6C")]
	[ProgId("BelneLia.Hydraulics.PropertyUtilities.AHPPPWithBlackOilThroughCOMThermo")]
	[ClassInterface(ClassInterfaceType.None)]
	public class AHPPPWithBlackOilThroughCOMThermo : ImpIPPPWithCOMThermoBase, IPPPWithBlackOilThroughCOMThermo
	{
		//int [] IDs for properties
		private int	hydraulicsCookie = 0;

		/// <summary>
		/// Each mID_ field holds the handle returned by mPER.AddPropertyByName in GetPropertyID. It
		/// stays 0 until that runs and is then the key for PutPropertyValue and GetPropertyValue on
		/// phase containers.
		/// </summary>
		private int mID_SpecificGravity = 0;
		private int mID_MassFlow = 0;

		/// <summary>
		/// Limited gas composition handles, written in setupPhaseCollection by component position 0
		/// to 13 only when the stream uses a limited composition.
		/// </summary>
		private int mID_HeComp = 0;
		private int mID_O2Comp = 0;
		private int mID_N2Comp = 0;
		private int mID_CO2Comp = 0;
		private int mID_H2SComp = 0;
		private int mID_C1Comp = 0;
		private int mID_C2Comp = 0;
		private int mID_C3Comp = 0;
		private int mID_IC4Comp = 0;
		private int mID_NC4Comp = 0;
		private int mID_IC5Comp = 0;
		private int mID_NC5Comp = 0;
		private int mID_NC6Comp = 0;
		private int mID_C7_plusComp = 0;

		/// <summary>
		/// C7+ characterisation handles: molecular weight comes from the last stream component, and
		/// specific gravity is derived from the stream's C7+ density.
		/// </summary>
		private int mID_C7_plusMoleWeight = 0;
		private int mID_C7_plusSpecificGravity = 0;

		/// <summary>
		/// Written as 1.0 for a gas described by gravity alone and overwritten with 2.0 when a
		/// limited composition is supplied.
		/// </summary>
		private int mID_GasPropertySelection = 0;

		private int mID_DeadOilViscosityCorrelation = 0;
		private int mID_CoeffA = 0;
		private int mID_CoeffB = 0;
		private int mID_ViscTempMatrixSize = 0;
		private int mID_ViscTempMatrix = 0;
		private int mID_WatsonK = 0;
		private int mID_SurfaceTension = 0;
		private int mID_BubblePressure = 0;
		private int mID_BubbleTemperature = 0;
		private int mID_SolutionGOR = 0;
		private int mID_MassDensity = 0;
		private int mID_Viscosity = 0;
		private int mID_ThermalCondMassBlend = 0;
		private int mID_ThermalCondVolBlend = 0;
		private int mID_ThermalConductivity = 0;
		private int mID_HeatCapacityRatio = 0;
		private int mID_NetHeatingValueMassFlow = 0;
		private int mID_ZFactor = 0;
		private int mID_CritTemp = 0;
		private int mID_CritPressure = 0;
		private int mID_OilFormationVolumeFactor = 0;
		private int mID_OilViscosity = 0;
		private int mID_ProducedGOR = 0;
		private int mID_WaterCut = 0;
		private int mID_WOR = 0;

		public AHPPPWithBlackOilThroughCOMThermo()
		{
		}

		/// <summary>
		/// The base initialisation runs before the black oil package files are set, and any failure
		/// is wrapped in one outer exception.
		/// </summary>
		public override void Initialise()
		{
			try
			{
				base.Initialise();

				SetPropertyPackage();
			}
			catch(Exception ex)
			{
				throw new Exception("Initialise failed. ", ex);
			}
		}

		/// <summary>
		/// Loading from a CTF file is not available for black oil and always throws.
		/// </summary>
		public override void InitFromCTF(string ctfPath, IFlowStream Stream)
		{
			throw new Exception("Unsopported function. ");
		}

		/// <summary>
		/// The stream type is checked first. The package is loaded only while mIsPPSet is false, so
		/// repeated calls do not reload it. The ArgumentException also ends up wrapped in the
		/// generic "Initialisation failed." exception.
		/// </summary>
		public override void InitFromStream(IFlowStream Stream)
		{
			try
			{
				if(!(Stream is IBlackOilStream))
					throw new System.ArgumentException("Can't accept a non balck oil stream", "Stream");

				if(!mIsPPSet)
					Initialise();

				setupPhaseCollection((IBlackOilStream) Stream);
			}
			catch(Exception ex)
			{
				throw new Exception("Initialisation failed. ", ex);
			}
		}

		/// <summary>
		/// The package is fixed to the black oil files, so choosing one by enum or by name always
		/// throws.
		/// </summary>
		public override void SetPropertyPackageByEnum(PropertyPackage PP)
		{
			throw new Exception("Unsopported function. ");
		}

		public override void SetPropertyPackageByName(string name) 
		{
			throw new Exception("Unsopported function. ");
		}


		protected override void getDerivatives(IPhase phs)
		{
			base.getDerivatives (phs);
		}

		/// <summary>
		/// Bubble and dew point calculations are not offered by this class and always throw.
		/// </summary>
		public override double CalculateBubblePoint(IFlowStream Stream, double Pressure)
		{
			throw new Exception("Unsopported function. ");
		}

		public override double CalculateDewPoint(IFlowStream Stream, double Pressure)
		{
			throw new Exception("Unsopported function. ");
		}

		/// <summary>
		/// Copies the package results in mBasicPhase onto stream phase PhaseID, so the caller must
		/// first point mBasicPhase at the matching package phase. The amount of work depends on
		/// FlashLevel.
		/// </summary>
		protected override void EvaluatePhaseProperties(IFlowStream Stream, int PhaseID, bool isFullSet)
		{
			IEnumeratedPropertyContainer mEPC = null;
			IPhase mThPhase = null;
			try
			{
				mThPhase = Stream.GetPhaseByID(PhaseID);
				// Pressure and enthalpy are multiplied by 1000 on the way to the stream. FEMPTY
				// passes through unchanged, so an unset package value stays unset instead of
				// becoming a scaled sentinel.
				mEPC = mBasicPhase as IEnumeratedPropertyContainer;

				//set TP of the phase we are about to flash
				if(mBasicPhase.Pressure != RealValue.FEMPTY)
					mThPhase.Pressure.Value = mBasicPhase.Pressure * 1000.0;
				else
					mThPhase.Pressure.Value = RealValue.FEMPTY;

				// Adding 273.15 converts Celsius to Kelvin, the reverse of SetParameters. An unset
				// temperature stays FEMPTY rather than becoming 273.15.
				if(mBasicPhase.Temperature != RealValue.FEMPTY)
					mThPhase.Temperature.Value = mBasicPhase.Temperature + 273.15;
				else
					mThPhase.Temperature.Value = RealValue.FEMPTY;

				mThPhase.PhaseType = ToPhaseType(mBasicPhase.PhaseType);
				mThPhase.MassFraction.Value = mBasicPhase.PhaseMassFraction;

				// Only a vapour phase receives entropy and a molar vapour fraction of 1. Every
				// other phase gets 0 and no entropy.
				if(mThPhase.PhaseType == PhaseType.Vapour)
				{
					mThPhase.MolarVapourFraction.Value = 1.0;

					mThPhase.Entropy.Value = mBasicPhase.Entropy;
				}
				else
				{
					mThPhase.MolarVapourFraction.Value = 0.0;
				}

				if (mThPhase.PhaseType == PhaseType.Aqueous)
				{
					// The aqueous phase is given the fixed molecular weight 18.016.
					mThPhase.MolecularWeight.Value = 18.016;
				}

				mThPhase.VolumeFraction.Value = mBasicPhase.PhaseFraction;

				if(mBasicPhase.Enthalpy != RealValue.FEMPTY)
					mThPhase.Enthalpy.Value = mBasicPhase.Enthalpy * 1000.0;
				else
					mThPhase.Enthalpy.Value = RealValue.FEMPTY;

				// Density is copied without scaling and is needed before internal energy can be
				// derived.
				mThPhase.Density.Value = (double) mEPC.GetPropertyValue(mID_MassDensity);

				// U = H - P/rho in stream units, for example 200000 - 100000/50 = 198000. The step
				// is skipped when density is unknown or enthalpy is unset.
				if((!mThPhase.Density.IsUnknown) && (mThPhase.Enthalpy.Value != RealValue.FEMPTY))
					mThPhase.InternalEnergy.Value = mThPhase.Enthalpy.Value - mThPhase.Pressure.Value / mThPhase.Density.Value;

				mThPhase.Cp.Value = mBasicPhase.Cp * 1000.0;

				// While mCvSupported is true, Cv is requested from the package. A value below zero
				// or above Cp is cleared and thrown, and the local catch then sets mCvSupported to
				// false. Every later call, for any phase, then takes the ratio path below.
				if(mCvSupported)
				{
					try
					{
						mThermoProperty.EvaluatePhaseProperty(mID_Cv, mBasicPhase);
						mThPhase.Cv.Value = (double) mEPC.GetPropertyValue(mID_Cv) * 1000.0;
						if(mThPhase.Cv.Value > mThPhase.Cp.Value || mThPhase.Cv.Value < 0.0)
						{
							string msg = "Cv = " + mThPhase.Cv.Value;
							mThPhase.Cv.Value = RealValue.FEMPTY;
							throw new System.Exception(msg);
						}
					}
					catch(System.Exception ex)
					{
						System.Console.WriteLine("Cv is NOT supported By the Property Package", ex.Message);
						mCvSupported = false;
					}
				}
				else
				{
					// Vapour Cv = Cp / heat capacity ratio, for example Cp 2.2 gives 2200 and 2200
					// / 1.3 ≈ 1692.3. Liquid Cv stays unset on this path.
					if(mThPhase.PhaseType == PhaseType.Vapour)
						mThPhase.Cv.Value = mBasicPhase.Cp * 1000.0 / (double) mEPC.GetPropertyValue(mID_HeatCapacityRatio);
					else
						mThPhase.Cv.Value = RealValue.FEMPTY;
				}

				// Surface tension is evaluated only for water and oil phases and is divided by
				// 1000 on the way to the stream.
				if((mBasicPhase.PhaseType == tagPhaseTypeEnum.Aqueous) || (mBasicPhase.PhaseType == tagPhaseTypeEnum.Organic))
				{
					mThermoProperty.EvaluatePhaseProperty(mID_SurfaceTension, mBasicPhase);
					mThPhase.SurfaceTension.Value = (double) mEPC.GetPropertyValue(mID_SurfaceTension) / 1000.0;
				}

				//consider flash level
				if(FlashLevel >= ImpIPPPWithCOMThermoBase.FlashLevelTransport)
				{
					// At transport level or above, conductivity is multiplied by 1000 and
					// viscosity by 0.001.
					mThPhase.Conductivity.Value = (double) mEPC.GetPropertyValue(mID_ThermalConductivity) * 1000.0;
					mThPhase.Viscosity.Value = (double) mEPC.GetPropertyValue(mID_Viscosity) * 0.001;
				}

				// Sonic velocity is evaluated only when the level allows it and the handle is
				// positive.
				if (FlashLevel >= ImpIPPPWithCOMThermoBase.FlashLevelSonic && mID_SV > 0)
				{
					mThermoProperty.EvaluatePhaseProperty(mID_SV, mBasicPhase);
					mThPhase.SonicVelocity.Value = (double) mEPC.GetPropertyValue(mID_SV);
				}

				//derivative
				if(FlashLevel >= ImpIPPPWithCOMThermoBase.FlashLevelDerivative)
				{
					// Derivatives are requested only at derivative level, after all state and
					// transport values have been written.
					getDerivatives(mThPhase);
				}
			}
			catch(Exception ex)
			{
				throw new Exception("EvaluatePhaseProperties failed. ", ex);
			}
		}

		/// <summary>
		/// GetOverallStateParameters must run first because it sets NewPhase.MassFraction, which is
		/// the divisor below. Cp and Cv are mass-weighted: with fractions 0.25 and 0.75 and Cp
		/// values 2000 and 4000, Cp = (500 + 3000) / 1.0 = 3500. The combined phase takes the type
		/// of the first phase.
		/// </summary>
		public override void CombinePhases(IPhase[] Phases, IPhase NewPhase)
		{
			int i = RealValue.EMPTY;
			try
			{
				GetOverallStateParameters(Phases, NewPhase);			

				double cp = 0.0;
				double cv = 0.0;

				for(i=0; i<Phases.GetLength(0); i++)
				{
					cp += Phases[i].MassFraction.Value * Phases[i].Cp.Value;
					cv += Phases[i].MassFraction.Value * Phases[i].Cv.Value;
				}
				NewPhase.Cp.Value = cp / NewPhase.MassFraction.Value;
				NewPhase.Cv.Value = cv / NewPhase.MassFraction.Value;
				NewPhase.PhaseType = Phases[0].PhaseType;

				CombineTransportProperty(Phases, NewPhase);
			}
			catch(Exception ex)
			{
				throw new Exception("CombinePhases Failed", ex);
			}
		}

		/// <summary>
		/// Enthalpy, entropy and internal energy are mass-fraction-weighted averages. Density is
		/// mixed harmonically as total mass divided by the sum of x/rho. For example, 0.5 at 800
		/// and 0.5 at 1000 give 1 / 0.001125 ≈ 888.9.
		/// </summary>
		protected override void GetOverallStateParameters(IPhase[] Phases, IPhase OverallPhase)
		{
			double denst = RealValue.FEMPTY;
			double overallEnthalpy = RealValue.FEMPTY;
			double overallEntropy = RealValue.FEMPTY;
			int i = RealValue.EMPTY;
			double overallUe = RealValue.FEMPTY;
			int validPhases = RealValue.EMPTY;
			double overallmass = RealValue.FEMPTY;
			try
			{
				// Every entry of the array is included, so an empty array leaves overallmass at 0
				// and the divisions below produce non-finite values.
				validPhases = Phases.GetLength(0);

				overallEnthalpy = 0.0;
				overallEntropy = 0.0;

				overallUe = 0.0;
				overallmass = 0.0;
				
				denst = 0.0;
				i = 0;
				for(;i<validPhases;i++)
				{
					overallEnthalpy += Phases[i].Enthalpy.Value * Phases[i].MassFraction.Value;
					overallEntropy += Phases[i].Entropy.Value * Phases[i].MassFraction.Value;
					overallUe += Phases[i].InternalEnergy.Value * Phases[i].MassFraction.Value;
					overallmass += Phases[i].MassFraction.Value;

					denst += Phases[i].MassFraction.Value / Phases[i].Density.Value;
				}

				overallEnthalpy /= overallmass;
				overallEntropy /= overallmass;
				overallUe /= overallmass;
					
				OverallPhase.Density.Value = overallmass / denst;
				OverallPhase.Enthalpy.Value = overallEnthalpy;
				OverallPhase.Entropy.Value = overallEntropy;
				OverallPhase.InternalEnergy.Value = overallUe;
				// The stored mass fraction is the sum of the inputs, so combining a subset of
				// phases keeps that subset's share of the stream.
				OverallPhase.MassFraction.Value = overallmass;
			}
			catch(Exception ex)
			{
				throw ex;
			}
		}

		//PropertyID
		//Call the base GetID First
		protected override void GetPropertyID()
		{
			try
			{
				base.GetPropertyID();

				// These strings must match the package's property names exactly, because each call
				// returns the handle that the rest of the class reads and writes by.
				mID_SpecificGravity = mPER.AddPropertyByName("Specific Gravity") ;
				mID_MassFlow = mPER.AddPropertyByName("Mass Flow"); 

				mID_HeComp = mPER.AddPropertyByName("Limited Composition - He");
				mID_O2Comp = mPER.AddPropertyByName("Limited Composition - 02");
				mID_N2Comp = mPER.AddPropertyByName("Limited Composition - N2");
				mID_CO2Comp = mPER.AddPropertyByName("Limited Composition - C02"); 
				mID_H2SComp = mPER.AddPropertyByName("Limited Composition - H2S"); 
				mID_C1Comp = mPER.AddPropertyByName("Limited Composition - C1"); 
				mID_C2Comp = mPER.AddPropertyByName("Limited Composition - C2"); 
				mID_C3Comp = mPER.AddPropertyByName("Limited Composition - C3"); 
				mID_IC4Comp = mPER.AddPropertyByName("Limited Composition - IC4"); 
				mID_NC4Comp = mPER.AddPropertyByName("Limited Composition - NC4"); 
				mID_IC5Comp = mPER.AddPropertyByName("Limited Composition - IC5"); 
				mID_NC5Comp = mPER.AddPropertyByName("Limited Composition - NC5"); 
				mID_NC6Comp = mPER.AddPropertyByName("Limited Composition - NC6");
				mID_C7_plusComp = mPER.AddPropertyByName("Limited Composition - C7+");

				mID_C7_plusMoleWeight = mPER.AddPropertyByName("Molecular Weight - C7+");
				mID_C7_plusSpecificGravity = mPER.AddPropertyByName("Specific Gravity - C7+");

				mID_GasPropertySelection = mPER.AddPropertyByName("Gas Property Selection") ;
				
				mID_DeadOilViscosityCorrelation = mPER.AddPropertyByName("Dead Oil Viscosity Correlation");
				mID_CoeffA = mPER.AddPropertyByName("CoefficientA") ;
				mID_CoeffB = mPER.AddPropertyByName("CoefficientB" ) ;
				mID_ViscTempMatrixSize = mPER.AddPropertyByName("Viscosity/Temperature Matrix Size");
				mID_ViscTempMatrix = mPER.AddPropertyByName("Viscosity/Temperature Matrix");
				mID_WatsonK = mPER.AddPropertyByName("Watson K Factor" );
				mID_SurfaceTension = mPER.AddPropertyByName("Surface Tension" );
				mID_BubblePressure = mPER.AddPropertyByName("Bubble Point Pressure");
				mID_BubbleTemperature = mPER.AddPropertyByName("Bubble Point Temperature");
				mID_SolutionGOR = mPER.AddPropertyByName("Solution Gas Oil Ratio" );
				mID_MassDensity = mPER.AddPropertyByName("Mass Density" );
				mID_Viscosity = mPER.AddPropertyByName("Viscosity");
				mID_ThermalCondMassBlend = mPER.AddPropertyByName("ThermalConductivityMassBlend" );
				mID_ThermalCondVolBlend = mPER.AddPropertyByName("ThermalConductivityVolBlend" );
				mID_ThermalConductivity = mPER.AddPropertyByName("ThermalConductivity" );
				mID_HeatCapacityRatio = mPER.AddPropertyByName("HeatCapacityRatio" );
				mID_NetHeatingValueMassFlow =  mPER.AddPropertyByName("NetHeatingValue" ); 
				mID_ZFactor = mPER.AddPropertyByName("zFactor" );
				mID_CritTemp = mPER.AddPropertyByName("Gas Critical Temperature");
				mID_CritPressure = mPER.AddPropertyByName("Gas Critical Pressure" );
				mID_OilFormationVolumeFactor = mPER.AddPropertyByName("Oil Formation Volume Factor");
				mID_OilViscosity = mPER.AddPropertyByName("Oil Viscosity") ;
				mID_ProducedGOR = mPER.AddPropertyByName("Produced GOR");
				mID_WaterCut = mPER.AddPropertyByName("Water Cut" );
				mID_WOR = mPER.AddPropertyByName("Water Oil Ratio" );
			}
			catch(Exception ex)
			{
				throw new Exception("GetPropertyID failed. ", ex);
			}
		}

		/// <summary>
		/// Equilibrium phases 0, 1 and 2 hold gas, oil and water, as setupPhaseCollection loads
		/// them. Mass flow and gravity fail when the relative difference exceeds 0.1%, for example
		/// stored 100.2 against 100 gives 0.002. A zero stream value skips its check.
		/// </summary>
		public override bool Validate(IFlowStream stream)
		{
			IBlackOilStream pStream = null;
			IEnumeratedPropertyContainer pEPC = null;
			double valueMass = 0.0;
			double valueGrav = 0.0;
			double gravity = 0.0, mass = 0.0;
			int n;
			double streamVal = 0.0;

			try
			{
				// A stream that is not black oil is rejected, and the rejection is wrapped by the
				// catch below.
				if(stream is IBlackOilStream)
				{
					pStream = stream as IBlackOilStream;

					for(int i=0; i<3; i++)
					{
						// This reassigns the shared mBasicPhase, so after Validate it points at
						// whichever phase was located last.
						mBasicPhase = (IBasicPhase) mPhaseCollection.GetEquilibriumPhase(i);
						pEPC = mBasicPhase as IEnumeratedPropertyContainer;
				
						valueMass = (double) pEPC.GetPropertyValue(mID_MassFlow);
						valueGrav = (double) pEPC.GetPropertyValue(mID_SpecificGravity);

						switch(i)
						{
							case 0:
								mass = pStream.GasMassFlowrate.Value;
								gravity = pStream.GasGravity.Value;
								break;
							case 1:
								mass = pStream.OilMassFlowrate.Value;
								gravity = pStream.OilGravity.Value;
								break;
							case 2:
								mass = pStream.WaterMassFlowrate.Value;
								gravity = pStream.WaterGravity.Value;
								break;
						}

						if((mass != 0.0) && (Math.Abs(valueMass / mass - 1.0) > 0.001))
							return false;
						
						if((gravity != 0.0) && (Math.Abs(valueGrav / gravity - 1.0) > 0.001))
							return false;					
					}

					//Oil
					mBasicPhase = (IBasicPhase) mPhaseCollection.LocatePhase(tagPhaseTypeEnum.Overall, 0);
					// The overall phase holds the oil viscosity coefficients, Watson K and surface
					// tension, compared with the same 0.1% relative tolerance and skipped when the
					// stream value is zero.
					pEPC = mBasicPhase as IEnumeratedPropertyContainer;

					streamVal = pStream.OilViscosityParamA.Value;
					if((streamVal != 0.0) && (Math.Abs(1.0 - ((double) pEPC.GetPropertyValue(mID_CoeffA)) / streamVal) > 0.001))
						return false;

					streamVal = pStream.OilViscosityParamB.Value;
					if((streamVal != 0.0) && (Math.Abs(1.0 - ((double) pEPC.GetPropertyValue(mID_CoeffB)) / streamVal) > 0.001))
						return false;

					streamVal = pStream.OilWatsonK.Value;
					if((streamVal != 0.0) && (Math.Abs(1.0 - ((double) pEPC.GetPropertyValue(mID_WatsonK)) / streamVal) > 0.001))
						return false;

					streamVal = pStream.UserSpecifiedSurfaceTension.Value;
					if((streamVal != 0.0) && (Math.Abs(1.0 - ((double) pEPC.GetPropertyValue(mID_SurfaceTension)) / streamVal) > 0.001))
						return false;

					mBasicPhase = (IBasicPhase) mPhaseCollection.LocatePhase(tagPhaseTypeEnum.Vapour, 0);
					//This is used to check that the HydSteam has been assigned 
					n = mBasicPhase.NumberOfCompounds;
					// A different component count between the package vapour phase and stream
					// phase 0 counts as a mismatch.
					if(n != pStream.GetPhaseByID(0).NumberOfCompounds)
						return false;

					IPhase overallPhase = pStream.GetPhaseByID(0);
					IRealArrayDisp composition = mBasicPhase.MolarComposition as IRealArrayDisp;
					// Mole fractions use an absolute tolerance of 0.0001 rather than a relative
					// one.
					for(int j=0; j<n; j++)
					{
						streamVal = overallPhase.ComponentMoleFractions[j].Value;
						double tpVal = composition.get_IthValue(j);
						if(Math.Abs(streamVal - tpVal) > 0.0001)
							return false;
					}

					return true;
				}
				else
					throw new System.ArgumentException("A black oil stream is required. ", "stream");
			}
			catch(Exception ex)
			{
				throw new Exception("Validate failed for black oil stream. ", ex);
			}
		}

		/// <summary>
		/// Checking happens only when it is not disabled and stream validation is enabled. On a
		/// mismatch the code either throws or clears mReady, depending on mChangedComps. The
		/// finally block re-enables checking, so a disable lasts for one Check call only.
		/// </summary>
		protected override void Check(IFlowStream Stream)
		{
			try
			{
				if(!mCheckDisable && mValidateFlowStream)
				{
					if(!Validate(Stream))
					{
						if(mChangedComps == ChangedComponentsActionEnum.ThrowException)
							throw new System.Exception("Component List Has Changed");
						else
							mReady = false;
					}
				}
			}
			catch(Exception ex)
			{
				throw ex;
			}
			finally
			{
				mCheckDisable = false;
			}
		}

		/// <summary>
		/// Every flash goes through the reflash path, which reloads the phases from the stream
		/// before flashing.
		/// </summary>
		public override void FlashStream(IFlowStream Stream, FlashType FT, double data1, double data2)
		{
			ReflashStreamWithSameComposition(Stream, FT, data1, data2);
		}
		
		/// <summary>
		/// The base call runs first, and the rest of the work proceeds only when mDoFlash is set.
		/// The phases are loaded from the stream, flashed, and the results are written back. The
		/// stream ID is then recorded as the last one seen.
		/// </summary>
		public override void ReflashStreamWithSameComposition(IFlowStream Stream, FlashType FT, double data1, double data2)
		{
			double enthalpy = RealValue.FEMPTY;
			try
			{
				base.ReflashStreamWithSameComposition(Stream, FT, data1, data2);

				if(mDoFlash)
				{
					setupPhaseCollection(Stream as IBlackOilStream);

					DoFlash(FT, data1, data2);

					UpdateStream(Stream, true);
					mLastStreamID = Stream.StreamID;

					// The PH result is accepted when its enthalpy is within 0.1% of the requested
					// value and is then overwritten with the exact request. For example, data2 =
					// -50000 and a result of -50020 give |-20 / -50000| = 0.0004, which passes.
					if(FT == FlashType.PHFlash)
					{
						enthalpy = Stream.GetPhaseByID(0).Enthalpy.Value;

						if(data2 != enthalpy)
						{
							if(Math.Abs(data2) > enthalpy)
							{
								if(Math.Abs((enthalpy - data2) / data2) > 0.001)
									throw new Exception("PH Flash Failure");
							}
							else
							{
								if(Math.Abs((enthalpy - data2) / enthalpy) > 0.001)
									throw new Exception("PH Flash Failure");
							}
						}

						Stream.GetPhaseByID(0).Enthalpy.Value = data2;
					}
				}
			}
			catch(Exception ex)
			{
				throw new Exception("ReflashStreamWithSameComposition Failed", ex);
			}
		}

		/// <summary>
		/// Only PT and PH flashes are accepted. For PH, dataT stays 0, so the temperature check
		/// always passes. Values are written to the overall phase with pressure times 0.001 and
		/// temperature minus 273.15, so 101325 and 300 become 101.325 and 26.85.
		/// </summary>
		protected override void SetParameters(FlashType FT, double data1, double data2)
		{
			double dataP = 0.0;
			double dataT = 0.0;

			try
			{
				switch(FT)
				{
					case FlashType.PTFlash:
						dataP = data1;
						dataT = data2;
						break;
					case FlashType.PHFlash:
						dataP = data1;
						break;
					default:
						throw new System.ArgumentException("Unsupported flash type. ", "FlashType");
				}

				if(dataP < 0.0)
					throw new Exception("Pressure can not be set less than zero. ");

				if(dataT < 0.0)
					throw new Exception("Temperature can not be set less than zero. ");

				mBasicPhase = mPhaseCollection.LocatePhase(tagPhaseTypeEnum.Overall, 0) as IBasicPhase;

				switch(FT)
				{
					case FlashType.PTFlash:
						mBasicPhase.Pressure = 0.001 * data1;
						mBasicPhase.Temperature = data2 - 273.15;
						break;
					case FlashType.PHFlash:
						mBasicPhase.Pressure = 0.001 * data1;
						mBasicPhase.Enthalpy = 0.001 * data2;
						break;
				}
			}
			catch(Exception ex)
			{
				throw new Exception("SetParameters Failed", ex);
			}
		}

		/// <summary>
		/// No components are read here. Clearing mReady and recording the stream ID means the
		/// phases must be loaded again before the next flash.
		/// </summary>
		internal override void getComponentsFromCOMThermo(IFlowStream stream)
		{
			try
			{
				mReady = false;

				mLastStreamID = stream.StreamID;
			}
			catch(Exception ex)
			{
				throw new Exception("getComponentsFromCOMThermo failed. ", ex);
			}
		}

		//set up property package
		private void SetPropertyPackage()
		{
			try
			{
				// The three package file names are built from mThermoPath and must be set before
				// PropertyPackageSetup reads them.
				mFlashOptions = mThermoPath + "NeotechBlackOil_flash.xml";
				mLiquidPkg = mThermoPath + "NeotechBlackOil_liquid.xml";
				mVapourPkg = mThermoPath + "NeotechBlackOil_vapour.xml";

				PropertyPackageSetup();

				// This flag is set only after a successful setup, so a failure makes
				// InitFromStream try again on its next call.
				mIsPPSet = true;
			}
			catch(Exception ex)
			{
				throw new Exception("SetPropertyPackage failed. ", ex);
			}
		}

		private void setupPhaseCollection(IBlackOilStream stream)
		{
			IEnumeratedPropertyContainer mEPC = null;
			IRealMatrix matrix;
			// This value is read before the try block, so a failure reading it is not wrapped like
			// the other errors.
			int numberOfPoints = stream.NumberOfViscosityPoints;

			//phase0	: gas
			//phase1	: oil
			//phase2	: water


			try
			{
				// The collection and the overall phase are reset first, so values from a previous
				// stream do not survive the reload.
				mPhaseCollection.ResetCollection(0);

				//set up overall phase
				mBasicPhase = (IBasicPhase) mPhaseCollection.LocatePhase(tagPhaseTypeEnum.Overall, 0);
				mBasicPhase.ResetProperties(0);
				mEPC = mBasicPhase as IEnumeratedPropertyContainer;

				//oil correlation
				double coeffA = stream.OilViscosityParamA.Value;
				double coeffB = stream.OilViscosityParamB.Value;
				string deadOilCorrelation = stream.DeadOilViscosityCorrelation;
				// The named correlation and its viscosity-temperature table are used only when
				// both coefficients are FEMPTY, and the correlation name must then be non-empty
				// and not "Specify Coefficients". Otherwise the coefficients are written even if
				// only one of them is set.
				if((coeffA == RealValue.FEMPTY) && (coeffB == RealValue.FEMPTY))
				{
					if((deadOilCorrelation == null) || (deadOilCorrelation == "") || (deadOilCorrelation == "Specify Coefficients"))
						throw new System.ArgumentNullException("Viscosity correlation or coefficients has not been set properly. ");

					mEPC.PutPropertyValue(mID_DeadOilViscosityCorrelation, deadOilCorrelation);

					mEPC.PutPropertyValue(mID_ViscTempMatrixSize, numberOfPoints);

					//load viscosity matrix
					matrix = new COTHRealMatrixClass();
					// Each row holds one point, with viscosity in column 0 and temperature in
					// column 1.
					matrix.NumberOfColumns =  2;    //HTASSAY_TABLECOLUMNS;
					matrix.NumberOfRows =  numberOfPoints;
					for(int i=0; i<numberOfPoints; i++)
					{
						matrix.set_IJthValue(i, 0, stream.ViscosityPointValue(i).Value);
						matrix.set_IJthValue(i, 1, stream.TemperatureAtViscosityPoint(i).Value);
					}

					mEPC.PutPropertyValue(mID_ViscTempMatrix, matrix);
				}
				else
				{
					deadOilCorrelation = "Specify Coefficients";
					mEPC.PutPropertyValue(mID_DeadOilViscosityCorrelation, deadOilCorrelation);
					mEPC.PutPropertyValue(mID_CoeffA, coeffA);
					mEPC.PutPropertyValue(mID_CoeffB, coeffB);
				}

				mEPC.PutPropertyValue(mID_WatsonK, stream.OilWatsonK.Value);
				mEPC.PutPropertyValue(mID_SurfaceTension, stream.UserSpecifiedSurfaceTension.Value);
				mEPC.PutPropertyValue(mID_BubblePressure, stream.OilBubblePtCalPressure.Value);
				mEPC.PutPropertyValue(mID_BubbleTemperature, stream.OilBubblePtCalTemperature.Value);

				double volume, volumeWater;
				// Volume is mass divided by gravity and stays FEMPTY when gravity is not positive.
				volume = stream.OilGravity.Value > 0.0 ? stream.OilMassFlowrate.Value / stream.OilGravity.Value : RealValue.FEMPTY;
				volumeWater = stream.WaterGravity.Value > 0.0 ? stream.WaterMassFlowrate.Value / stream.WaterGravity.Value : RealValue.FEMPTY;

				mEPC.PutPropertyValue(mID_SolutionGOR, stream.OilBubblePtCalSolnGor.Value);
				mEPC.PutPropertyValue(mID_OilFormationVolumeFactor, stream.OilBubblePtCalFvf.Value);
				mEPC.PutPropertyValue(mID_Viscosity, stream.OilBubblePtCalLiveViscosity.Value);
				mEPC.PutPropertyValue(mID_ProducedGOR, stream.ProducedGOR.Value);

				// Water cut is a percentage of total liquid volume. For oil 800 / 0.8 = 1000 and
				// water 500 / 1.0 = 500, the cut is 100 × 500 / 1500 ≈ 33.33 and the water oil
				// ratio is 0.5. Either volume being unset leaves both values unset.
				double waterCut = (((volumeWater != RealValue.FEMPTY) && (volume != RealValue.FEMPTY)) ? (100.0 * volumeWater / (volumeWater + volume)) : RealValue.FEMPTY);
				mEPC.PutPropertyValue(mID_WaterCut, waterCut);

				double wor = (((volumeWater != RealValue.FEMPTY) && (volume != RealValue.FEMPTY)) ? (volumeWater / volume) : RealValue.FEMPTY);
				mEPC.PutPropertyValue(mID_WOR, wor);

				// Each equilibrium phase is reset and typed here. The gas, oil and water order
				// fixes the indices that Validate relies on.
				for(int j=0; j<3; j++ )
				{
					mEPC = null;
					mBasicPhase = null;

					mBasicPhase = (IBasicPhase) mPhaseCollection.GetEquilibriumPhase(j);
					mBasicPhase.ResetProperties(0);
					mEPC = mBasicPhase as IEnumeratedPropertyContainer;
				
					switch(j)
					{
						case 0:
							mBasicPhase.PhaseType = tagPhaseTypeEnum.Vapour;
							mEPC.PutPropertyValue(mID_SpecificGravity, stream.GasGravity.Value) ;
							mEPC.PutPropertyValue(mID_GasPropertySelection, 1.0);
							if(stream.IsUsingLimitedComposition)
							{
								// Components must appear in this exact order with exactly these
								// names, or setupPhaseCollection throws. More than 14 components
								// reaches the default case and also throws.
								IPhase phase = stream.GetPhaseByType(PhaseType.Overall);
								int n = phase.NumberOfCompounds;

								for(int i=0; i<n; i++)
								{
									IComponent component = phase.GetComponent(i);
									double moleFrac = phase.ComponentMoleFractions[i].Value;

									switch(i)
									{
										case 0:
											if(component.Name == "Helium")
												mEPC.PutPropertyValue(mID_HeComp, moleFrac);
											else
												throw new Exception("Vapour phase composition mis-macthed");
											break;
										case 1:
											if(component.Name == "Oxygen")
												mEPC.PutPropertyValue(mID_O2Comp, moleFrac);
											else
												throw new Exception("Vapour phase composition mis-macthed");
											break;
										case 2:
											if(component.Name == "Nitrogen")
												mEPC.PutPropertyValue(mID_N2Comp, moleFrac);
											else
												throw new Exception("Vapour phase composition mis-macthed");
											break;
										case 3:
											if(component.Name == "CarbonDioxide")
												mEPC.PutPropertyValue(mID_CO2Comp, moleFrac);
											else
												throw new Exception("Vapour phase composition mis-macthed");
											break;
										case 4:
											if(component.Name == "HydrogenSulfide")
												mEPC.PutPropertyValue(mID_H2SComp, moleFrac);
											else
												throw new Exception("Vapour phase composition mis-macthed");
											break;
										case 5:
											if(component.Name == "Methane")
												mEPC.PutPropertyValue(mID_C1Comp, moleFrac);
											else
												throw new Exception("Vapour phase composition mis-macthed");
											break;
										case 6:
											if(component.Name == "Ethane")
												mEPC.PutPropertyValue(mID_C2Comp, moleFrac);
											else
												throw new Exception("Vapour phase composition mis-macthed");
											break;
										case 7:
											if(component.Name == "Propane")
												mEPC.PutPropertyValue(mID_C3Comp, moleFrac);
											else
												throw new Exception("Vapour phase composition mis-macthed");
											break;
										case 8:
											if(component.Name == "I-Butane")
												mEPC.PutPropertyValue(mID_IC4Comp, moleFrac);
											else
												throw new Exception("Vapour phase composition mis-macthed");
											break;
										case 9:
											if(component.Name == "n-Butane")
												mEPC.PutPropertyValue(mID_NC4Comp, moleFrac);
											else
												throw new Exception("Vapour phase composition mis-macthed");
											break;
										case 10:
											if(component.Name == "I-Pentane")
												mEPC.PutPropertyValue(mID_IC5Comp, moleFrac);
											else
												throw new Exception("Vapour phase composition mis-macthed");
											break;
										case 11:
											if(component.Name == "n-Pentane")
												mEPC.PutPropertyValue(mID_NC5Comp, moleFrac);
											else
												throw new Exception("Vapour phase composition mis-macthed");
											break;
										case 12:
											if(component.Name == "n-Hexane")
												mEPC.PutPropertyValue(mID_NC6Comp, moleFrac);
											else
												throw new Exception("Vapour phase composition mis-macthed");
											break;
										case 13:
											if(component.Name == "C7+")
												mEPC.PutPropertyValue(mID_C7_plusComp, moleFrac);
											else
												throw new Exception("Vapour phase composition mis-macthed");
											break;
										default:
											throw new Exception("Should never be here");
									}

								}
								
								// C7+
								mEPC.PutPropertyValue(mID_C7_plusMoleWeight, phase.GetComponent(n-1).MolecularWeight.Value);
								// The C7+ molecular weight comes from component n-1, and the C7+
								// specific gravity is the stream's C7+ density divided by 998.94.
								double sg = stream.C7PlusDensity.Value / 998.94;
								mEPC.PutPropertyValue(mID_C7_plusSpecificGravity, sg);
								mEPC.PutPropertyValue(mID_GasPropertySelection, 2.0);
							}

							mEPC.PutPropertyValue(mID_MassFlow, stream.GasMassFlowrate.Value);
							break;
						case 1:
							mBasicPhase.PhaseType = tagPhaseTypeEnum.Organic;
							mEPC.PutPropertyValue(mID_SpecificGravity, stream.OilGravity.Value);
							mEPC.PutPropertyValue(mID_MassFlow, stream.OilMassFlowrate.Value);
							break;
						case 2:
							mBasicPhase.PhaseType = tagPhaseTypeEnum.Aqueous;
							mEPC.PutPropertyValue(mID_SpecificGravity, stream.WaterGravity.Value);
							mEPC.PutPropertyValue(mID_MassFlow, stream.WaterMassFlowrate.Value);
							break;
					}
				}

				// mReady becomes true only after every phase is loaded. A failure above leaves it
				// unchanged.
				mReady = true;

			}
			catch(Exception ex)
			{
				throw new Exception("setupPhaseCollection failed. ", ex);
			}
		}

		public override void Dispose()
		{
			// Close the server
			try
			{
				// The server check-in runs only for a nonzero cookie and an existing server. Its
				// errors are swallowed so that base.Dispose always runs.
				if ( hydraulicsCookie != 0 && server != null)
				{
					server.CheckIn(hydraulicsCookie);
				}
			}
			catch
			{
			}

			base.Dispose();

		}
	}
}
