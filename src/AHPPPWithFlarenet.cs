/*
 * Wraps the native FnCalc32.dll flash routines as a property package for flow streams. Initialize
 * copies the components of a stream's phase 0 and two binary interaction matrices into native form
 * and passes them to OpenProps, which must run before any flash. FlashStream checks the stream
 * against that component list. ReflashStreamWithSameComposition then calls DoFlash, which converts
 * the flash spec, calls Prop3 and hands its per-phase arrays to ExtractFlashResults to fill the
 * stream's vapour, liquid and aqueous phases with thermal and transport properties. The property
 * and bubble or dew point calculations flash a clone instead, so the caller's stream keeps its
 * values. The component list, the last stream ID and the check-disable flag carry state from one
 * call to the next.
 */
using System;
using System.Runtime.InteropServices;
using BelneLia.Components.Utilities;
using System.IO;

namespace BelneLia.Hydraulics.PropertyUtilities
{
	/// <summary>
	/// Exposed to COM under this ProgId and Guid with no generated class interface, so COM clients
	/// reach it through the interfaces it implements.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
	[ProgId("BelneLia.Hydraulics.PropertyUtilities.AHPPPWithFlarenet")]
	[Guid("BE32197C-1C15-4166-B7BC-4D3DBDE75936")]
	public class AHPPPWithFlarenet:AHPhysicalPropertyPackageBase, IPPPWithFlarenet
	{
		/// <summary>
		/// One native component record per compound, in the stream's phase-0 order; it stays null
		/// until Initialize, and Check compares its length with the stream's compound count.
		/// </summary>
		private FlarenetCompStructure[] mFlarenetComps;
		/// <summary>
		/// Passed by reference to every Prop3 call; the constructor gives it its values.
		/// </summary>
		private FlarenetFlashTolStructure mFlashTol;
		/// <summary>
		/// This and mEnthMethod are cast to int and passed as Prop3's first two arguments on each
		/// flash, so a change affects only later flashes.
		/// </summary>
		private FlarenetPropertyPkgType mPPkgType;
		private FlarenetEnthalpyMethodType mEnthMethod;

		/// <summary>
		/// Receives the component count, the component records and two flattened n-by-n interaction
		/// arrays, laid out row-major by Initialize.
		/// </summary>
		[DllImport("FnCalc32.dll", CharSet=CharSet.Ansi)]
		static extern void OpenProps ( int nc1,
			AHPPPWithFlarenet.FlarenetCompStructure [] cd1,
			double[] kij1, double[] kij2 );
		[DllImport("FnCalc32.dll", CharSet=CharSet.Ansi)]
		static extern void CloseProps ();

		/// <summary>
		/// Runs one flash. t and p are passed by reference, and DoFlash uses what comes back as the
		/// phase temperature and pressure. compf carries the feed mole fractions in, and the
		/// [In][Out] arrays carry per-phase results out. DoFlash treats a zero return as success.
		/// </summary>
		[DllImport("FnCalc32.dll", CharSet=CharSet.Ansi)]
		static extern int Prop3 (
			int prpack,
			int enpack,
			ref double t,
			ref double p,
			[In]
			double[] compf,
			[In]
			[Out]
			double[] compv,
			[In]
			[Out]
			double[] compl,
			[In]
			[Out]
			double[] compw,
			[In]
			[Out]
			double[] compm,
			[In]
			[Out]
			int[] phase,
			[In]
			[Out]
			double[] phfrac,
			[In]
			[Out]
			double[] hi,
			[In]
			[Out]
			double[] si,
			[In]
			[Out]
			double[] cp,
			[In]
			[Out]
			double[] vi,
			[In]
			[Out]
			double[] mw,
			double guess,
			ref FlarenetFlashTolStructure ft,
			int db );

		/// <summary>
		/// Each transport call takes one phase's composition, of the length given to OpenProps, and
		/// returns its value through the ref argument.
		/// </summary>
		[DllImport("FnCalc32.dll", CharSet=CharSet.Ansi)]
		static extern int ThermCondLiquid(double[] compl, double tk, ref double liqthermcond);
		[DllImport("FnCalc32.dll", CharSet=CharSet.Ansi)]
		static extern int ThermCondVapour(double[] compv, double tk, double density, ref double vapthermcond);
		[DllImport("FnCalc32.dll", CharSet=CharSet.Ansi)]
		static extern int SurfTenLiquid(double[] compl, double tk, ref double surften);
		[DllImport("FnCalc32.dll", CharSet=CharSet.Ansi)]
		static extern int ViscVapour(double[] compv, double tk, ref double vapvisc);
		[DllImport("FnCalc32.dll", CharSet=CharSet.Ansi)]
		static extern int ViscLiquid(double[] compl, double pr, double tk, double density, ref double liqvisc);

		/// <summary>
		/// Sequential with Pack=1, so field order and types fix the byte layout OpenProps receives;
		/// adding, removing or reordering fields changes what the native side reads.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack=1)]
		private struct FlarenetCompStructure
		{
			public int id;	    //  - Component ID
			public int type;	//  - Component type
			public double molwt;	// kg/kmol	- Molecular weight
			public double stdden;	// kg/m3	- Internal Use - Density of component at 20 C vapour pressure
			public double nbp;	// K		- Normal boiling point
			public double watson;	// -		- Watson K Factor
			public double pc;	// MPa (note: NOT KPA as in XML) - Critical Pressure
			public double tc;	// K		- Critical Temperature
			public double vc;	// m3/kmol	- Critical Volume
			public double vchar;	// m3/kmol	- Facility by which to extrapolate costald volumes (use 0)
			public double ac;	//	-	- Acentricity
			public double acsrk;	//	-	- Costald Acentricity
			public double entha;	// J/mol	- Ideal gas enthalpy coefficient A
			public double enthb;	// J/mol	- Ideal gas enthalpy coefficient B
			public double enthc;	// J/mol	- Ideal gas enthalpy coefficient C
			public double enthd;	// J/mol	- Ideal gas enthalpy coefficient D
			public double enthe;	// J/mol	- Ideal gas enthalpy coefficient E
			public double enthf;	// J/mol	- Ideal gas enthalpy coefficient F
			public double s;	// J/mol	- Ideal gas entropy	
			public double viscA;	//		- Liquid viscosity coefficient A
			public double viscB;	//		- Liquid viscosity coefficient B

			/// <summary>
			/// Scales critical pressure and the first six enthalpy coefficients by 1/1000
			/// (CriticalPressure 4600 gives pc 4.6), while the seventh coefficient goes into s
			/// unscaled. It returns true on every path, and an exception from any component getter
			/// reaches Initialize.
			/// </summary>
			public bool CopyHydraComponent(IComponent hComp)
			{
				bool retVal = true;
				id = hComp.ID;	// 			- Component ID
				type = hComp.ComponentType;	// 		- Component type
				molwt = hComp.MolecularWeight.Value;	//	- Molecular weight
				stdden = hComp.LiquidDensity.Value;	//	- Internal Use - Density of component at 20 C vapour pressure
				nbp = hComp.NormalBoilingPoint.Value;	//	- Normal boiling point
				watson = hComp.WatsonK.Value;	//		- Watson K Factor
				pc = hComp.CriticalPressure.Value / 1000.0;	//	- Critical Pressure
				tc = hComp.CriticalTemperature.Value;	//	- Critical Temperature
				vc = hComp.CriticalVolume.Value;	//	- Critical Volume
				vchar = hComp.CostaldVolume.Value;	//	- Facility by which to extrapolate costald volumes (use 0)
				ac = hComp.Acentricity.Value;	//		- Acentricity
				acsrk = hComp.CostaldAcentricity.Value;	//	- Costald Acentricity
				entha = hComp.VapourEnthalpyCoeff(0).Value / 1000.0; // 		- Ideal gas enthalpy coefficient A
				enthb = hComp.VapourEnthalpyCoeff(1).Value / 1000.0; // 		- Ideal gas enthalpy coefficient B
				enthc = hComp.VapourEnthalpyCoeff(2).Value / 1000.0; // 		- Ideal gas enthalpy coefficient C
				enthd = hComp.VapourEnthalpyCoeff(3).Value / 1000.0; // 		- Ideal gas enthalpy coefficient D
				enthe = hComp.VapourEnthalpyCoeff(4).Value / 1000.0; // 		- Ideal gas enthalpy coefficient E
				enthf = hComp.VapourEnthalpyCoeff(5).Value / 1000.0; // 		- Ideal gas enthalpy coefficient F
				s = hComp.VapourEnthalpyCoeff(6).Value; //		- Ideal gas entropy	
				viscA = hComp.ViscosityThetaA.Value;	//			- Liquid viscosity coefficient A
				viscB = hComp.ViscosityThetaB.Value; //			- Liquid viscosity coefficient B
				return retVal;
			}

		}

		/// <summary>
		/// Passed by reference to Prop3 with Pack=1, so these four doubles must keep this order.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack=1)]
		private struct FlarenetFlashTolStructure
		{
			public double temp; //		- Temperature convergence criteria (°C)
			public double enth; // 		- Enthalpy convergence criteria (kJ/kg)
			public double entr; // 		- Entropy convergence criteria (kJ/kg)
			public double vapf; // 		- Vapour fraction convergence criteria (mass%)
		}

		/// <summary>
		/// Peng-Robinson for both the package and the enthalpy method, plus the tolerances below;
		/// mFlarenetComps stays null until Initialize.
		/// </summary>
		public AHPPPWithFlarenet()
		{
			mPPkgType = FlarenetPropertyPkgType.PengRobinson;
			mEnthMethod = FlarenetEnthalpyMethodType.PengRobinson;
			mFlashTol.temp = 0.0001;
			mFlashTol.enth = 1.0;
			mFlashTol.entr = 0.01;
			mFlashTol.vapf = 0.000001;
		}

		public FlarenetPropertyPkgType PropertyPackage
		{
			get
			{
				return mPPkgType;
			}
			set
			{
				mPPkgType=value;
			}
		}

		public FlarenetEnthalpyMethodType EnthalpyMethod
		{
			get
			{
				return mEnthMethod;
			}
			set
			{
				mEnthMethod=value;
			}
		}

		public override double CalculateBubblePoint(IFlowStream Stream, double Pressure)
		{
			try
			{
				// A PV flash at vapour fraction 0 gives the temperature at which the first vapour
				// appears.
				return calculatAPropertyByFlashing(Stream, PhaseType.Overall, FlashType.PVFlash, Pressure, 0.0, PropertyType.Temperature);
			}
			catch(Exception ex)
			{
				throw new Exception("CalculateBubblePoint failed. ", ex);
			}
		}

		/// <summary>
		/// Vapour fraction 1 gives the temperature at which the last liquid disappears at this
		/// pressure.
		/// </summary>
		public override double CalculateDewPoint(IFlowStream Stream, double Pressure)
		{
			try
			{
				return calculatAPropertyByFlashing(Stream, PhaseType.Overall, FlashType.PVFlash, Pressure, 1.0, PropertyType.Temperature);
			}
			catch(Exception ex)
			{
				throw new Exception("CalculateDewPoint failed. ", ex);
			}
		}

		/// <summary>
		/// data1 and data2 carry the flash spec in the order DoFlash reads it for FT, for example
		/// pressure then temperature for PTFlash.
		/// </summary>
		public override double CalculateProperty(IFlowStream Stream, PropertyType RT, PhaseType PT, FlashType FT, double data1, double data2)
		{
			try
			{
				return calculatAPropertyByFlashing(Stream, PT, FT, data1, data2, RT);
			}
			catch(Exception ex)
			{
				throw new Exception("Calculate Property Failure", ex);
			}
		}

		public override double CalculateSurfaceTension(IFlowStream Stream, PhaseType PT, FlashType FT, double data1, double data2)
		{
			try
			{
				return calculatAPropertyByFlashing(Stream, PT, FT, data1, data2, PropertyType.SurfaceTension);
			}
			catch(Exception ex)
			{
				throw new Exception("CalculateSurfaceTension failed. ", ex);
			}
		}

		/// <summary>
		/// Flashes a copy of the stream, so the caller's stream keeps its state, and reads the
		/// property from the requested phase, which the flash must have found. A vapour has no
		/// surface tension (0); the overall phase's is that of the stream's liquid, which the flash
		/// gets from SurfTenLiquid.
		/// </summary>
		private double calculatAPropertyByFlashing(IFlowStream stream, PhaseType pt, FlashType ft, double data1, double data2, PropertyType proptype)
		{
			// The plain Check also clears the check-disable flag, so the next FlashStream can
			// check again.
			Check(stream);
			IFlowStream copy=(IFlowStream)stream.Clone();
			// Calls DoFlash directly, so mLastStreamID is not updated, mDoFlash is not consulted,
			// and the spec is not compared or reset as in ReflashStreamWithSameComposition.
			DoFlash(copy, ft, data1, data2);
			IPhase phase=copy.GetPhaseByType(pt);
			if(proptype==PropertyType.SurfaceTension&&pt==PhaseType.Vapour)
				return 0.0;
			// Overall is exempt from this presence test; for any other phase, a missing phase or a
			// fraction that is not above 0 throws.
			if(pt!=PhaseType.Overall&&(phase==null||!(phase.MolarFraction.Value>0.0)))
				throw new Exception("No "+pt.ToString()+" phase at the flash conditions.");
			if(proptype!=PropertyType.SurfaceTension)
				return phase.GetProperty(proptype);
			if(pt==PhaseType.Overall)
				return copy.CombinedLiquidPhase.SurfaceTension.Value;
			return phase.SurfaceTension.Value;
		}

		/// <summary>
		/// Runs Check when the stream differs from the last one flashed or when ChangedComponentsAction
		/// asks for a check on every flash. The true argument then disables further checks until
		/// Check runs again without it.
		/// </summary>
		public override void FlashStream(IFlowStream Stream, FlashType FT, double data1, double data2)
		{
			try
			{
				if(Stream.StreamID!=mLastStreamID||mChangedComps==ChangedComponentsActionEnum.AlwaysCheckForIdenticalStreamId)
					Check(Stream, true);
				ReflashStreamWithSameComposition(Stream,FT,data1,data2);
			}
			catch(Exception ex)
			{
				throw new Exception("FlashStream Failed", ex); 
			}
		}

		/// <summary>
		/// After the base call, flashes only when mDoFlash is true. It then compares the specified
		/// property with the flashed one and logs an error, without throwing, when their relative
		/// difference exceeds 0.1%. Finally it writes the requested value over the calculated one.
		/// </summary>
		public override void ReflashStreamWithSameComposition(IFlowStream Stream, FlashType FT, double data1, double data2)
		{
			// calcvalue is still RealValue.FEMPTY in the failure log when the flash throws before
			// the comparison.
			double calcvalue=RealValue.FEMPTY;
			int ii=RealValue.EMPTY, jj=RealValue.EMPTY;
			string err;

			try
			{
				base.ReflashStreamWithSameComposition(Stream, FT, data1, data2);
				if(mDoFlash==true)
				{
					// The ID is recorded before DoFlash, so it is kept even when the flash throws.
					mLastStreamID=Stream.StreamID;
					DoFlash(Stream, FT, data1, data2);
					switch(FT)
					{
						case FlashType.PHFlash:
							calcvalue=Stream.GetPhaseByID(0).Enthalpy.Value;
							if(data2!=calcvalue)
							{
								// The larger magnitude is the denominator, and it cannot be zero
								// because the two values differ: data2 = 100 and calcvalue = 100.2
								// give 0.2/100.2 ≈ 0.0020 > 0.001, so an error is logged.
								if(Math.Abs(data2)>Math.Abs(calcvalue))
								{
									if(Math.Abs((calcvalue-data2)/data2)>0.001) 
										LogMessage(MessageLogType.ERROR, "Inaccurate PH Flash");
								}
								else
								{
									if(Math.Abs((calcvalue-data2)/calcvalue)>0.001)
										LogMessage(MessageLogType.ERROR, "Inaccurate PH Flash");
								}
							}
							// The stream keeps the requested enthalpy exactly, not the flashed
							// value.
							Stream.GetPhaseByID(0).Enthalpy.Value=data2;
							break;
						case FlashType.PSFlash:
							calcvalue=Stream.GetPhaseByID(0).Entropy.Value;
							if(data2!=calcvalue)
							{
								if(Math.Abs(data2)>Math.Abs(calcvalue))
								{
									if(Math.Abs((calcvalue-data2)/data2)>0.001)
										LogMessage(MessageLogType.ERROR, "Inaccurate PS Flash");
								}
								else
								{
									if(Math.Abs((calcvalue-data2)/calcvalue)>0.001)
										LogMessage(MessageLogType.ERROR, "Inaccurate PS Flash");
								}
							}
							Stream.GetPhaseByID(0).Entropy.Value=data2;
							break;
						case FlashType.PVFlash:
							calcvalue=Stream.GetPhaseByID(0).MolarVapourFraction.Value;
							if(data2!=calcvalue)
							{
								// The calculated fraction is the denominator unless it is 0; then
								// data2 is used, which is nonzero because the values differ. data2
								// = 0.5 and calcvalue = 0 give 1 > 0.001.
								if(calcvalue==0.0)
								{
									if(Math.Abs((calcvalue-data2)/data2)>0.001)
										LogMessage(MessageLogType.ERROR, "Inaccurate PV Flash");
								}
								else
								{
									if(Math.Abs((calcvalue-data2)/calcvalue)>0.001)
										LogMessage(MessageLogType.ERROR, "Inaccurate PV Flash");
								}
							}
							Stream.GetPhaseByID(0).MolarVapourFraction.Value=data2;
							break;
						// PT and TV flashes are not compared, and their results stay as
						// ExtractFlashResults set them.
						default:
							break;
					}
				}
			}
			catch(Exception ex)
			{
				// Diagnostics are written only when a log is attached; the wrapped exception is
				// thrown either way.
				if(mLog!=null)
				{
					LogMessage(MessageLogType.FATAL, "Flash Failure");
					err="Flash Type = "+FT.ToString();
					LogMessage(MessageLogType.FATAL, err);
					err="Data1 = "+data1.ToString("0.00000");
					LogMessage(MessageLogType.FATAL, err);
					err="Data2 = "+data2.ToString("0.00000");
					LogMessage(MessageLogType.FATAL, err);
					err="Calc = "+calcvalue.ToString("0.00000");
					LogMessage(MessageLogType.FATAL, err); 
					jj=Stream.GetPhaseByID(0).ComponentMoleFractions.Count;
					ii=0;
					while(ii<jj)
					{
						// Components are numbered from 1 in the log.
						err="Comp = "+(ii+1).ToString()+" : Mole Fraction = "+Stream.GetPhaseByID(0).ComponentMoleFractions[ii].Value.ToString("0.000000000"); 
						LogMessage(MessageLogType.FATAL, err);
						ii++;
					}
				}
				throw new Exception("ReflashStreamWithSameComposition Failed", ex); 
			}
		}
		/// <summary>
		/// Throws when Initialize has not run or when the overall phase's compound count differs
		/// from the initialised list, and sets mReady on success. The finally clears mCheckDisable
		/// whether the check passes or throws.
		/// </summary>
		protected override void Check(IFlowStream Stream)
		{
			try
			{
				if(mFlarenetComps==null) throw new Exception("The Flarenet property package has not been set-up with any components.");
				if(Stream.GetPhaseByType(PhaseType.Overall).NumberOfCompounds !=
					mFlarenetComps.Length) throw new Exception("The stream has different number of components to the initialised component list. ");
				mReady=true;
			}
			catch (Exception ex)
			{
				throw ex;
			}
			finally
			{
				mCheckDisable=false;
			}
		}
		/// <summary>
		/// Skips the check while mCheckDisable is true, even for a new stream ID. The finally then
		/// sets the flag to Disable, also after a failed check, so FlashStream's true argument
		/// keeps later calls skipping until a plain Check clears it.
		/// </summary>
		protected override void Check(IFlowStream Stream, bool Disable)
		{
			try
			{
				if(mCheckDisable==false) Check(Stream);
			}
			catch (Exception ex)
			{
				throw ex;
			}
			finally
			{
				mCheckDisable=false;
				if(Disable==true) mCheckDisable=true;
			}
		}
		/// <summary>
		/// Builds Prop3's arguments from the stream's phase 0, runs the flash and writes the
		/// results back into the stream. data1 is pressure except for TVFlash, where it is
		/// temperature. Pressure is divided by 1000 on the way in, and ExtractFlashResults
		/// multiplies it back.
		/// </summary>
		internal void DoFlash(IFlowStream Stream, FlashType FT, double data1, double data2)
		{
			int PPkg=(int)mPPkgType;
			int EnPkg=(int)mEnthMethod;
			// Spec values not given by FT go in as RealValue.FEMPTY, as does the guess.
			double adPa=RealValue.FEMPTY, ptK=RealValue.FEMPTY;
			int ii=0;
			double gue=RealValue.FEMPTY;
			IPhase tPhase=Stream.GetPhaseByID(0);
			// Every composition array is sized to the stream's compound count, which Check
			// compares with the count given to OpenProps.
			double [] compf=new double [tPhase.NumberOfCompounds];
			double [] compv=new double [tPhase.NumberOfCompounds];
			double [] compl=new double [tPhase.NumberOfCompounds];
			double [] compw=new double [tPhase.NumberOfCompounds];
			double [] compm=new double [tPhase.NumberOfCompounds];
			double [] phf, hv, sv, cv, dv, mw;

			for(int i=0; i<tPhase.NumberOfCompounds; i++)
				compf[i]=tPhase.ComponentMoleFractions[i].Value;
			// ExtractFlashResults reads slots 0 to 2 as vapour, light liquid and heavy liquid, and
			// slot 3 as the overall mixture; every slot starts as RealValue.FEMPTY.
			phf=new double[5];
			hv=new double[5];
			sv=new double[5];
			cv=new double[5];
			dv=new double[5];
			mw=new double[5];
			for(int i=0; i<5; i++)
			{
				phf[i]=RealValue.FEMPTY;
				hv[i]=RealValue.FEMPTY;
				sv[i]=RealValue.FEMPTY;
				cv[i]=RealValue.FEMPTY;
				dv[i]=RealValue.FEMPTY;
				mw[i]=RealValue.FEMPTY;
			}
			int [] phase=new int[3];

			switch(FT)
			{
				case FlashType.PHFlash:
					adPa=data1/1000.0;
					// The enthalpy spec goes into the overall slot multiplied by the phase
					// molecular weight and divided by 1000: data2 = 250 and MW = 40 give 10.
					hv[3]=data2*tPhase.MolecularWeight.Value/1000.0;
					break;
				case FlashType.PTFlash:
					adPa=data1/1000.0;
					ptK=data2;
					break;
				case FlashType.PSFlash:
					adPa=data1/1000.0;
					sv[3]=data2*tPhase.MolecularWeight.Value/1000.0; 
					break;
				case FlashType.PVFlash:
					adPa=data1/1000.0;
					// The vapour-fraction spec goes into slot 0.
					phf[0]=data2;
					break;
				case FlashType.TVFlash:
					ptK=data1;
					phf[0]=data2;
					break;
			}
			int kk=Prop3(PPkg, EnPkg, ref ptK, ref adPa,
				compf, compv, compl, compw, compm,
				phase, phf, hv, sv, cv, dv, mw,
				gue, ref mFlashTol, ii);
			
			// Resets the spec slots to the requested values, so ExtractFlashResults sees them and
			// not what Prop3 wrote back. A PV flash at 0 therefore leaves phf[0] = 0, and no
			// vapour phase is filled.
			switch(FT)
			{
				case FlashType.PHFlash:
					hv[3]=data2*tPhase.MolecularWeight.Value/1000.0; 
					break;
				case FlashType.PSFlash:
					sv[3]=data2*tPhase.MolecularWeight.Value/1000.0; 
					break;
				case FlashType.PVFlash:
					phf[0]=data2;
					break;
				case FlashType.TVFlash:
					phf[0]=data2;
					break;
			}

			// A nonzero return is a failed flash: it throws, and the stream keeps its previous phase
			// values.
			if(kk!=0)
				throw new Exception("Flash failed in Flarenet. Error "+kk.ToString());
			ExtractFlashResults(Stream, ptK, adPa, compf, compv, compl, compw, compm, 
				phase, phf, hv, sv, cv, dv, mw);
		}
		/// <summary>
		/// A phase counts as present only when its fraction is above 0, and CheckStreamPhases gets
		/// the count and flags before any phase is written. Each present phase gets pressure ×1000
		/// and enthalpy and entropy ×1000. Cp and internal energy are divided by that phase's
		/// molecular weight, and transport properties are set last.
		/// </summary>
		internal void ExtractFlashResults(IFlowStream stream, double tk, double pkPa, double[] molefrac,
			double[] vapMF, double[] lgtLiqMF, double[] hvyLiqMF, double[] mixLiqMF, int[] phases, double [] fractions,
			double[] hh, double[] ss, double[] cc, double[] vv, double[] mw)
		{
			int NosCpts=stream.GetPhaseByID(0).NumberOfCompounds;
			bool havevapour=false, havelgtliq=false, havehvyliq=false;
			int nophases=0;

			if(fractions[0]>0)
			{
				havevapour=true;
				nophases++;
			}
			if(fractions[1]>0)
			{
				havelgtliq=true;
				nophases++;
			}
			if(fractions[2]>0)
			{
				havehvyliq=true;
				nophases++;
			}
			CheckStreamPhases(stream, nophases, havevapour, havelgtliq, havehvyliq);
			if(havevapour)
			{
				IPhase tPhase=stream.GetPhaseByType(PhaseType.Vapour);
				SetPhaseThermalProperty(tPhase, tk, pkPa*1000.0, hh[0]*1000.0, ss[0]*1000.0, mw[0], vv[0],
					fractions[0], NosCpts, vapMF);
				tPhase.Cp.Value=cc[0]*1000.0/mw[0];
				// U = H − PV on the scaled values: hh = 10, pkPa = 0.1, vv = 20 and mw = 20 give
				// (10000 − 2000)/20 = 400.
				tPhase.InternalEnergy.Value=(hh[0]*1000.0-pkPa*1000.0*vv[0])/mw[0];
				CalculatePhaseTransportProperties(tPhase, tk, pkPa, vapMF);
			}
			if(havelgtliq)
			{
				IPhase tPhase=stream.GetPhaseByType(PhaseType.Liquid);
				SetPhaseThermalProperty(tPhase, tk, pkPa*1000.0, hh[1]*1000.0, ss[1]*1000.0, mw[1], vv[1],
					fractions[1], NosCpts, lgtLiqMF);
				tPhase.Cp.Value=cc[1]*1000.0/mw[1];
				tPhase.InternalEnergy.Value=(hh[1]*1000.0-pkPa*1000.0*vv[1])/mw[1];
				CalculatePhaseTransportProperties(tPhase, tk, pkPa, lgtLiqMF);
			}
			if(havehvyliq)
			{
				IPhase tPhase=stream.GetPhaseByType(PhaseType.Aqueous);
				// Without a light liquid, the heavy liquid is stored as the stream's Liquid phase,
				// so a single liquid phase always lands in Liquid.
				if(havelgtliq==false) tPhase=stream.GetPhaseByType(PhaseType.Liquid);
				SetPhaseThermalProperty(tPhase, tk, pkPa*1000.0, hh[2]*1000.0, ss[2]*1000.0, mw[2], vv[2],
					fractions[2], NosCpts, hvyLiqMF);
				tPhase.Cp.Value=cc[2]*1000.0/mw[2];
				tPhase.InternalEnergy.Value=(hh[2]*1000.0-pkPa*1000.0*vv[2])/mw[2];
				CalculatePhaseTransportProperties(tPhase, tk, pkPa, hvyLiqMF);
			}
			// Only the overall phase's vapour fraction and Cp are set here; UpdateOverallPhase
			// receives the phase count.
			IPhase tOv=stream.GetPhaseByID(0);
			tOv.MolarVapourFraction.Value=fractions[0];
			tOv.Cp.Value=cc[3]*1000.0/mw[3];

			UpdateOverallPhase(stream, nophases);
			return;
		}
		/// <summary>
		/// Divides viscosity by 1000 and stores conductivity and surface tension as returned.
		/// Viscosity and conductivity calls read tPhase.Density as it stands, so this runs after
		/// SetPhaseThermalProperty. Vapour surface tension is set to RealValue.FEMPTY, and phases
		/// of other types are left untouched.
		/// </summary>
		private void CalculatePhaseTransportProperties(IPhase tPhase, double t, double pkPa, double[] molefrac)
		{
			double result=RealValue.FEMPTY;

			if(tPhase.PhaseType==PhaseType.Vapour)
			{
				ViscVapour(molefrac, t, ref result);
				tPhase.Viscosity.Value=result/1000.0;
				ThermCondVapour(molefrac, t, tPhase.Density.Value, ref result);
				tPhase.Conductivity.Value=result;
				tPhase.SurfaceTension.Value=RealValue.FEMPTY;
			}
			else if(tPhase.PhaseType==PhaseType.Liquid ||
				tPhase.PhaseType==PhaseType.Aqueous)
			{
				ViscLiquid(molefrac, pkPa, t, tPhase.Density.Value, ref result);
				tPhase.Viscosity.Value=result/1000.0;
				ThermCondLiquid(molefrac, t, ref result);
				tPhase.Conductivity.Value=result;
				SurfTenLiquid(molefrac, t, ref result);
				tPhase.SurfaceTension.Value=result;
			}
			return;
		}

		/// <summary>
		/// Fixes the component list that Check and every native call rely on, so it must run before
		/// flashing. Both matrices must be n-by-n for the n compounds of phase 0, or an
		/// ArgumentException is thrown inside the wrapping exception.
		/// </summary>
		public void Initialize(IFlowStream stream, double[,] kijPR, double[,] kijSRK)
		{
			try
			{
				// Get the components from the stream:
				int NosCpts=stream.GetPhaseByID(0).NumberOfCompounds;
				mFlarenetComps=new FlarenetCompStructure[NosCpts];
				for(int i=0; i<NosCpts; i++)
				{
					IComponent tCpt=stream.GetPhaseByID(0).GetComponent(i);
					mFlarenetComps[i].CopyHydraComponent(tCpt);
				}
				// Fill the BiP arrays
				if(kijPR.GetLength(0)!=NosCpts || kijPR.GetLength(1)!=NosCpts) throw new ArgumentException("Array length is mismatched", "kijPR");
				if(kijSRK.GetLength(0)!=NosCpts || kijSRK.GetLength(1)!=NosCpts) throw new ArgumentException("Array length is mismatched", "kijSRK");
				double[] pr_kij=new double[NosCpts*NosCpts];
				double[] srk_kij=new double[NosCpts*NosCpts];
				for(int iPair=0; iPair<NosCpts; iPair++)
					for(int jPair=0; jPair<NosCpts; jPair++)
					{
						// Row-major flattening puts [i,j] at i*n+j, so with n = 3 element [1,2]
						// lands at 5. Empty diagonal entries become 0, while empty off-diagonal
						// entries pass through as RealValue.FEMPTY.
						pr_kij[iPair*NosCpts+jPair]=kijPR[iPair,jPair];
						srk_kij[iPair*NosCpts+jPair]=kijSRK[iPair,jPair];
						if(iPair==jPair)
						{
							if(kijPR[iPair,jPair]==RealValue.FEMPTY) pr_kij[iPair*NosCpts+jPair]=0.0;
							if(kijSRK[iPair, jPair]==RealValue.FEMPTY) srk_kij[iPair*NosCpts+jPair]=0.0;
						}
					}
				OpenProps(NosCpts, mFlarenetComps, pr_kij, srk_kij);
			}
			catch (Exception ex)
			{
				throw new Exception("Flarenet Property Package Initialization failed. ", ex);
			}
		}
	}
}
