/*
 * Provides a physical property package that hands flash and property calculations to a native
 * library through P/Invoke. InitFromFile or LinkedFromHysys prepends install directories to the
 * process PATH, optionally loads a definition file, and copies the engine's component list into a
 * stream. FlashStream validates the stream against a cached reference component list and then
 * calls ReflashStreamWithSameComposition, whose DoFlash writes the flash results and per-phase
 * properties back into the stream. The Calculate* overrides go through calculatAPropertyByFlashing
 * instead, which flashes locally and returns one value without changing the stream. State shared
 * across calls includes refStream, mCheckDisable, mLastStreamID and base-class settings such as
 * thermoBase, mCalculatedPhases and flashLevel.
 */
using System;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;

using BelneLia.Hydraulics;
using BelneLia.Hydraulics.PropertyUtilities;
using BelneLia.Components.Utilities;
using Microsoft.Win32;

namespace BelneLia.Hydraulics.PropertyUtilities
{
    /// <summary>
    /// The fixed Guid and ProgId register the class with COM under stable identifiers, and
    /// ClassInterfaceType.None means COM clients reach it only through the interfaces it
    /// implements.
    /// </summary>
    [Guid("9DB93E09-2F29-47B3-AD63-C7BEE9B8D514")]
    [ProgId("BelneLia.Hydraulics.PropertyUtilities.AHPPPWithAspenProperties")]
    [ClassInterface(ClassInterfaceType.None)]
    public class AHPPPWithAspenProperties : AHPhysicalPropertyPackageBase, IPPPWithAspenProperties
    {
        #region DLLImport

        /// <summary>
        /// Changes the process environment block directly, so the PATH entries added here are in
        /// place when Windows resolves the native libraries that are loaded later.
        /// </summary>
        [DllImport("Kernel32.dll")]
        public static extern bool SetEnvironmentVariable([MarshalAs(UnmanagedType.LPStr)] string lpMyName, [MarshalAs(UnmanagedType.LPStr)] string lpMyValue);

        /// <summary>
        /// Loads a definition from the named file into the native engine; the buffer and its
        /// character count are passed separately.
        /// </summary>
        [DllImport("AspenPropertiesLink.dll", CharSet = CharSet.Ansi)]
        private static extern void INITFROMPDFFILE([MarshalAs(UnmanagedType.LPStr)] StringBuilder FileName, [MarshalAs(UnmanagedType.I4)] int length);

        /// <summary>
        /// Takes a 1-based component index and returns that component's molecular weight through
        /// mw. getComponents calls it right before GETCOMPONENTNAME, which takes no index, so those
        /// two calls must stay paired and in that order.
        /// </summary>
        [DllImport("AspenPropertiesLink.dll", CharSet = CharSet.Ansi)]
        private static extern void GETCOMPONENT(ref int index, ref double mw);

        /// <summary>
        /// Writes the number of components known to the engine into nComp.
        /// </summary>
        [DllImport("AspenPropertiesLink.dll", CharSet = CharSet.Ansi)]
        private static extern void GETNUMBEROFCOMPONENTS(ref int nComp);

        /// <summary>
        /// Fills the caller's buffer, up to the given length, with a component name.
        /// </summary>
        [DllImport("AspenPropertiesLink.dll", CharSet = CharSet.Ansi)]
        private static extern void GETCOMPONENTNAME([MarshalAs(UnmanagedType.LPStr)] StringBuilder Name, [MarshalAs(UnmanagedType.I4)] int length);

        [DllImport("AspenPropertiesLink.dll", CharSet = CharSet.Ansi)]
        private static extern void TESTSTRING([MarshalAs(UnmanagedType.LPStr)] StringBuilder FileName, [MarshalAs(UnmanagedType.I4)] int length);

        /// <summary>
        /// Calculates one property at a given temperature and pressure for a pinned mole-fraction
        /// array. The phase and property are passed as the integer values of the managed enums, and
        /// KBase carries thermoBase. This entry point serves Cp, viscosity and conductivity.
        /// </summary>
        [DllImport("AspenPropertiesLink.dll", CharSet = CharSet.Ansi)]
        private static extern unsafe void CALCULATEPROPERTY(ref int PhaseType, ref int PropType, ref double t, ref double p, double* MoleFrac, ref double result, ref int KBase, ref long ERR);

        /// <summary>
        /// Has the same signature as CALCULATEPROPERTY, but serves Cv, internal energy, the density
        /// and energy derivatives and sonic velocity.
        /// </summary>
        [DllImport("AspenPropertiesLink.dll", CharSet = CharSet.Ansi)]
        private static extern unsafe void CALCULATEPROPERTY2(ref int PhaseType, ref int PropType, ref double t, ref double p, double* MoleFrac, ref double result, ref int KBase, ref long ERR);

        /// <summary>
        /// Calculates surface tension from temperature, pressure and a pinned vapour composition
        /// and liquid composition.
        /// </summary>
        [DllImport("AspenPropertiesLink.dll", CharSet = CharSet.Ansi)]
        private static extern unsafe void CALCULATEST(ref double t, ref double p, double* vapourMF, double* liquidMF, ref double result, ref long ERR);

        /// <summary>
        /// Reads the per-phase results of the most recent DOFLASH: the solid and liquid phase
        /// fractions, plus enthalpy H, entropy S, volume V and molecular weight XMW for the vapour,
        /// the total liquid and the two liquid phases. It holds no inputs, so it has to follow a
        /// flash.
        /// </summary>
        [DllImport("AspenPropertiesLink.dll", CharSet = CharSet.Ansi)]
        private static extern void FLSH_GETPFPROP(ref double solidPhaseFrac, ref double liquidPhaseFrac,
                                        ref double HV, ref double HL, ref double HL1, ref double HL2,
                                        ref double SV, ref double SL, ref double SL1, ref double SL2,
                                        ref double VV, ref double VL, ref double VL1, ref double VL2,
                                        ref double XMWV, ref double XMWL, ref double XMWL1, ref double XMWL2);

        /// <summary>
        /// Runs a flash of type 1 to 6 from two specs and a pinned feed composition. It returns T,
        /// P, molar enthalpy, the vapour and liquid fractions, the phase compositions and the
        /// K-value arrays. error is negative on failure.
        /// </summary>
        [DllImport("AspenPropertiesLink.dll", CharSet = CharSet.Ansi)]
        private static extern unsafe void DOFLASH(ref int flashType, ref double spec1, ref double spec2,
                                                    double* moleFrac, ref int calculatedPhases, ref int whatPhase,
                                                    ref double t, ref double p, ref double h,
                                                    ref double vapourMoleFrac, ref double liquidMoleFrac,
                                                    double* liquidMF, double* liquid1MF, double* liquid2MF,
                                                    double* vapourMF, double* VLK, double* VLK2, ref int KBase, ref int error);

        #endregion

        /// <summary>
        /// Creates an unlinked package. InitFromFile or LinkedFromHysys is the step that sets PATH
        /// and fills the component list before any flash is run.
        /// </summary>
        public AHPPPWithAspenProperties()
        {
             
        }

        protected bool mPropPkgSet = false;

        /// <summary>
        /// A stream holding the engine's component list. Check builds it on first use, and both
        /// initialisers reset it to null so it is rebuilt against the newly loaded definition.
        /// </summary>
        private IFlowStream refStream;

        /// <summary>
        /// The order matters here: PATH is set before the first native call loads the library, the
        /// definition is loaded next, and only then are the components read into the caller's
        /// stream.
        /// </summary>
        public void InitFromFile(string fileName, IFlowStream stream)
        {
            try
            {
                initDefaults();

                // A StringBuilder gives the marshaller a mutable ANSI buffer, and its Length is
                // the character count of the file name.
                StringBuilder file = new StringBuilder(fileName);

                INITFROMPDFFILE(file, file.Length);
                // Drops the cached reference list so the next Check compares against the file just
                // loaded.
                refStream = null;

                // Replaces the components of the caller's overall phase with the engine's list.
                getComponents(stream);
            }
            catch (Exception e)
            {
                // Any failure, including one in PATH setup or the registry lookups, surfaces with
                // this message and the original exception as inner exception.
                throw new Exception("InitFromFile failed. ", e);
            }
        }

        /// <summary>
        /// Follows the same steps as InitFromFile but loads no file, so the component list comes
        /// from whatever definition the engine already holds.
        /// </summary>
        public void LinkedFromHysys(IFlowStream stream)
        {
            try
            {
                initDefaults();
                refStream = null;
                getComponents(stream);
            }
            catch (Exception e)
            {
                throw new Exception("LinkedFromHysys failed. ", e);
            }
        }

        /// <summary>
        /// Runs a PV flash at the given pressure with vapour fraction 0 on the overall composition.
        /// Flash type 3 always returns the flashed temperature, so the requested Temperature
        /// property only documents the intent.
        /// </summary>
        public override double CalculateBubblePoint(IFlowStream Stream, double Pressure)
        {
            try
            {
                return calculatAPropertyByFlashing(Stream, PhaseType.Overall,
                                                    FlashType.PVFlash, Pressure, 0.0,
                                                    PropertyType.Temperature);
            }
            catch (Exception e)
            {
                throw new Exception("CalculateBubblePoint failed. ", e);
            }

        }

        /// <summary>
        /// Works like CalculateBubblePoint with vapour fraction 1.0, so the flashed temperature is
        /// the dew point.
        /// </summary>
        public override double CalculateDewPoint(IFlowStream Stream, double Pressure)
        {
            try
            {

                return calculatAPropertyByFlashing(Stream, PhaseType.Overall,
                                                FlashType.PVFlash, Pressure, 1.0,
                                                PropertyType.Temperature);
            }
            catch (Exception e)
            {
                throw new Exception("CalculateDewPoint failed. ", e);
            }
        }

        /// <summary>
        /// data1 and data2 are passed through unchanged. Their meaning depends on FT, for example
        /// pressure then temperature for PTFlash, and the stream itself is not modified.
        /// </summary>
        public override double CalculateProperty(IFlowStream Stream, PropertyType RT, PhaseType PT, FlashType FT, double data1, double data2)
        {
            try
            {
                return calculatAPropertyByFlashing(Stream, PT, FT, data1, data2, RT);
            }
            catch (Exception e)
            {
                throw new Exception("Calculate Property Failure", e);
            }
        }

        /// <summary>
        /// Returns 0 for the vapour phase. For PTFlash it uses the stream's existing phase
        /// compositions; for other flash types it uses the flashed ones.
        /// </summary>
        public override double CalculateSurfaceTension(IFlowStream Stream, PhaseType PT, FlashType FT, double data1, double data2)
        {
            try
            {
                return calculatAPropertyByFlashing(Stream, PT, FT, data1, data2, PropertyType.SurfaceTension);
            }
            catch (Exception e)
            {
                throw new Exception("CalculateSurfaceTension failed. ", e);
            }
        }

        public override void FlashStream(IFlowStream Stream, FlashType FT, double data1, double data2)
        {
            try
            {
                // Validation runs only when the stream changes or the action asks to check the same
                // stream again. Check(Stream, true) then sets mCheckDisable, so later
                // Check(Stream, Disable) calls skip validation until the flag is cleared.
                if ((Stream.StreamID != mLastStreamID) || (mChangedComps == ChangedComponentsActionEnum.AlwaysCheckForIdenticalStreamId))
                {
                    Check(Stream, true);
                }

                // Runs whether or not validation ran. It records the stream ID, so the next
                // FlashStream call on the same stream skips Check unless mChangedComps asks for
                // it.
                ReflashStreamWithSameComposition(Stream, FT, data1, data2);
            }
            catch (Exception e)
            {
                throw new Exception("FlashStream Failed", e);
            }
        }

        /// <summary>
        /// Flashes the overall composition, compares the flashed spec variable with the requested
        /// value, and logs an error if they differ by more than 0.1 percent. It then overwrites
        /// that variable with the requested value so the overall phase holds the spec exactly. The
        /// base call runs first, and its mDoFlash decides whether any flash happens.
        /// </summary>
        public override void ReflashStreamWithSameComposition(IFlowStream Stream, FlashType FT, double data1, double data2)
        {
            // The FEMPTY and EMPTY sentinels let the failure log show whether the exception came
            // before the result check assigned a value.
            double check = RealValue.FEMPTY;
            int i = RealValue.EMPTY;
            int n = RealValue.EMPTY;
            string sMsg;
            try
            {
                base.ReflashStreamWithSameComposition(Stream, FT, data1, data2);
                if (mDoFlash == true)
                {
                    // Recorded so that FlashStream can tell on its next call whether the same
                    // stream is being flashed again.
                    mLastStreamID = Stream.StreamID;

                    DoFlash(Stream, FT, data1, data2);

                    // Check Result

                    switch (FT)
                    {
                        case FlashType.PHFlash:
                            // Phase ID 0 is read as the overall phase that DoFlash just wrote.
                            check = Stream.GetPhaseByID(0).Enthalpy.Value;

                            if (data2 != check)
                            {
                                // The relative error is taken against the larger magnitude of the
                                // two values. That value cannot be zero here because the values
                                // differ. Example: data2 = -250 and check = -249.5 gives |0.5 /
                                // 250| = 0.002, which is above 1E-3, so an error is logged.
                                if (Math.Abs(data2) > Math.Abs(check))
                                {
                                    if (Math.Abs((check - data2) / data2) > 1E-3)
                                    {
                                        LogMessage(MessageLogType.LogError, "Inaccurate PH Flash");
                                    }
                                }
                                else
                                {
                                    if (Math.Abs((check - data2) / check) > 1E-3)
                                    {
                                        LogMessage(MessageLogType.LogError, "Inaccurate PH Flash");
                                    }
                                }
                            }

                            // Replaces the flashed value with the requested spec after any log
                            // entry, so callers see the spec even when the flash was inaccurate.
                            Stream.GetPhaseByID(0).Enthalpy.Value = data2;
                            break;

                        case FlashType.PSFlash:
                            // Follows the same check and overwrite as the PH case, applied to
                            // entropy.
                            check = Stream.GetPhaseByID(0).Entropy.Value;

                            if (data2 != check)
                            {
                                if (Math.Abs(data2) > Math.Abs(check))
                                {
                                    if (Math.Abs((check - data2) / data2) > 1E-3)
                                    {
                                        LogMessage(MessageLogType.LogError, "Inaccurate PS Flash");
                                    }
                                }
                                else
                                {
                                    if (Math.Abs((check - data2) / check) > 1E-3)
                                    {
                                        LogMessage(MessageLogType.LogError, "Inaccurate PS Flash");
                                    }
                                }
                            }

                            Stream.GetPhaseByID(0).Entropy.Value = data2;
                            break;

                        case FlashType.PVFlash:
                            // For vapour fraction the divisor is check unless check is zero, in
                            // which case it is data2; data2 is non-zero because the two values
                            // differ. Example: data2 = 0.5 and check = 0.5004 gives 0.0004 /
                            // 0.5004, about 0.0008, so nothing is logged.
                            check = Stream.GetPhaseByID(0).MolarVapourFraction.Value;

                            if (data2 != check)
                            {
                                if (check == 0.0)
                                {
                                    if (Math.Abs((check - data2) / data2) > 1E-3)
                                    {
                                        LogMessage(MessageLogType.LogError, "Inaccurate PV Flash");
                                    }
                                }
                                else
                                {
                                    if (Math.Abs((check - data2) / check) > 1E-3)
                                    {
                                        LogMessage(MessageLogType.LogError, "Inaccurate PV Flash");
                                    }
                                }
                            }

                            // Pins the stored vapour fraction to the spec, for example exactly 0
                            // or 1 for bubble and dew conditions.
                            Stream.GetPhaseByID(0).MolarVapourFraction.Value = data2;
                            break;

                        default:
                            break;
                    }
                }
            }
            catch (Exception e)
            {
                // The failure dump is written only when a log is attached. Calc still shows the
                // FEMPTY sentinel if the exception happened before the result check, and
                // components are numbered from 1.
                if (mLog != null)
                {

                    LogMessage(MessageLogType.LogFailure, "Flash Failure");
                    sMsg = "Flash Type = " + FT.ToString();
                    LogMessage(MessageLogType.LogFailure, sMsg);
                    sMsg = "Data1 = " + data1.ToString("0.00000");
                    LogMessage(MessageLogType.LogFailure, sMsg);
                    sMsg = "Data2 = " + data2.ToString("0.00000");
                    LogMessage(MessageLogType.LogFailure, sMsg);
                    sMsg = "Calc = " + check.ToString("0.00000");
                    LogMessage(MessageLogType.LogFailure, sMsg);

                    n = Stream.GetPhaseByID(0).ComponentMoleFractions.Count;

                    for (i = 0; i < n; i++)
                    {
                        sMsg = "Comp = " + (i + 1).ToString() + " : Mole Fraction = " + Stream.GetPhaseByID(0).ComponentMoleFractions[i].Value.ToString("0.000000000");
                        LogMessage(MessageLogType.LogFailure, sMsg);
                    }
                }
                // Rethrows wrapped, with the original as inner exception, whether or not anything
                // was logged.
                throw new Exception("ReflashStreamWithSameComposition Failed", e);
            }
        }

        /// <summary>
        /// Validates a stream against the engine's component list. Only the compound counts of the
        /// two overall phases are compared, so a stream with the same number of components in a
        /// different order or with other names passes. On success mReady is set, and the finally
        /// block always clears mCheckDisable.
        /// </summary>
        protected override void Check(IFlowStream Stream)
        {
            try
            {
                // The reference stream is built once from the engine and reused until InitFromFile
                // or LinkedFromHysys drops it, so a new definition is checked against its own list.
                if (refStream == null)
                {
                    // Building the reference stream calls the native component functions, so the
                    // engine must already be initialised when this first runs.
                    refStream = new FlowStream();
                    getComponents(refStream);
                }

                IPhase phs = Stream.GetPhaseByType(PhaseType.Overall);
                IPhase phs1 = refStream.GetPhaseByType(PhaseType.Overall);

                // Example: an engine list of 5 components and a stream of 4 throws here, and
                // mReady is left unchanged.
                if (phs.NumberOfCompounds != phs1.NumberOfCompounds)
                {
                    throw new Exception("The stream has different number of components to the initialised component list. ");
                }
                mReady = true;
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                mCheckDisable = false;
            }
        }

        /// <summary>
        /// Skips validation while mCheckDisable is set, and afterwards leaves the flag equal to
        /// Disable whatever happened. Trace: Check(s, true) validates and sets the flag; a
        /// following Check(s, false) skips validation and clears it; the call after that validates
        /// again.
        /// </summary>
        protected override void Check(IFlowStream Stream, Boolean Disable)
        {
            try
            {
                if (mCheckDisable == false)
                {
                    // The one-argument Check clears the flag in its own finally block, but the
                    // outer finally block below then sets the final value.
                    Check(Stream);
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                mCheckDisable = false;
                if (Disable == true)
                    mCheckDisable = true;
            }
        }

        /// <summary>
        /// Rebuilds the overall phase's component list from the engine, adding each component with
        /// a 1-based ID, its trimmed name and its molecular weight.
        /// </summary>
        private void getComponents(IFlowStream stream)
        {
            IPhase phs = stream.GetPhaseByType(PhaseType.Overall);
            // The buffer is prefilled so that its Length gives the native routine room to write a
            // name. Trim then strips the padding left around the result.
            StringBuilder name = new StringBuilder("0                                                          ");
            int nComps = 0;
            double mw = 0.0;
            int alias = 0;

            try
            {
                // Components are cleared before the count is read, so an engine reporting zero
                // components leaves the phase empty.
                phs.RemoveAllComponents();

                GETNUMBEROFCOMPONENTS(ref nComps);

                for (int i = 0; i < nComps; i++)
                {
                    // The native index is 1-based and is passed by reference, so it is copied into
                    // a separate variable rather than passing the loop counter.
                    alias = i + 1;
                    GETCOMPONENT(ref alias, ref mw);

                    GETCOMPONENTNAME(name, name.Length);
                    phs.AddNewComponent((i + 1), name.ToString().Trim(), mw);

                    // Only the exact upper-case name WATER receives the Water alias. GetComponent
                    // is given the zero-based loop index, while AddNewComponent received i + 1.
                    if (name.ToString().Trim() == "WATER")
                    {
                        phs.GetComponent(i).Alias = "Water";
                    }
                }
            }
            catch (Exception e)
            {
                throw new Exception("GetComponents failed. ", e);
            }
        }

        /// <summary>
        /// Copies the fraction values, in order, into a new array that can be pinned and passed to
        /// native code. An empty list gives an empty array, and the later fixed statements that
        /// take &amp;array[0] then throw IndexOutOfRangeException.
        /// </summary>
        private double[] convertFromRealValueArray(IFractionList list)
        {
            int c = list.Count;
            double[] values = new double[c];

            for (int i = 0; i < c; i++)
            {
                values[i] = list[i].Value;
            }

            return values;
        }

        /// <summary>
        /// Computes a single property by flashing locally, without writing results back to the
        /// stream. PT requests flash only for enthalpy, entropy, molecular weight and density; the
        /// other properties use the given T and P.
        /// </summary>
        private double calculatAPropertyByFlashing(IFlowStream stream, PhaseType pt, FlashType ft, double data1, double data2, PropertyType proptype)
        {
            // Composition, molecular weight and component count come from the requested phase, not
            // always from the overall phase.
            IPhase phs = stream.GetPhaseByType(pt);
            int flashtype = 0;
            double spec1 = 0.0, spec2 = 0.0;

            int numc = phs.NumberOfCompounds;
            int calcPhases = 0, whichPhase = 0;
            // The native routines receive the managed enum values as plain integers.
            int ptype = (int)pt, proptypeint = (int)proptype;
            // Molecular weight of the requested phase, used to turn the molar results from the
            // engine into per-mass values.
            double molwt = phs.MolecularWeight.Value;

            double value = RealValue.FEMPTY;
            double temperature = 0, pressure = 0, h = 0, vf = 0, lf = 0;
            double[] lfrac = new double[numc];
            double[] l1frac = new double[numc];
            double[] l2frac = new double[numc];
            double[] vfrac = new double[numc];
            double[] vlk = new double[numc];
            double[] vlk2 = new double[numc];

            int error = 0;
            double solidPhaseFrac = 0.0, liquidPhaseFrac = 0.0, HV = 0, HL = 0, HL1 = 0,
            HL2 = 0, SV = 0, SL = 0, SL1 = 0, SL2 = 0, VV = 0, VL = 0, VL1 = 0,
            VL2 = 0, XMWV = 0, XMWL = 0, XMWL1 = 0, XMWL2 = 0;
            double outval = 0.0;
            long errStatus = 0;

            // existing state
            int existing_base = (int)thermoBase;

            // Check for valid Input Pkg

            Check(stream);

            // Check whether it is a flash 

            switch (ft)
            {
                // Maps flash types to the native codes 1 to 5. PSFlash is accepted by DoFlash as
                // code 6 but is not listed here, so it falls to the default and throws.
                case FlashType.PHFlash:
                    flashtype = 1;
                    break;
                case FlashType.PTFlash:
                    flashtype = 2;
                    break;
                case FlashType.PVFlash:
                    flashtype = 3;
                    break;
                case FlashType.THFlash:
                    flashtype = 4;
                    break;
                case FlashType.TVFlash:
                    flashtype = 5;
                    break;
                default:
                    throw new ArgumentException("Unsupported type", "FlashType");
            }

            // first arg int1 (temperature/ pressure) and 
            //second arg int2 (pressure / temperature) 

            if (flashtype == 2)
            {
                // For PT, data1 is pressure and data2 is temperature, and the native specs take
                // temperature first. Example: data1 = 101325 and data2 = 300 gives spec1 = 300 and
                // spec2 = 101325. T and P are preset here because a PT request may skip the flash.
                spec1 = data2;
                spec2 = data1;
                pressure = data1;
                temperature = data2;
            }
            else
            {
                spec1 = data1;
                // PH and TH take data2 as a per-mass value, and multiplying by molecular weight
                // gives the molar spec. Example: -2000 with a molecular weight of 18 becomes
                // -36000.
                if ((flashtype == 1) || (flashtype == 4))
                    spec2 = data2 * phs.MolecularWeight.Value;
                else
                    spec2 = data2;
            }

            // Fetch inputs

            double[] molarfrac = convertFromRealValueArray(phs.ComponentMoleFractions);

            // The overall phase is flashed with code 12 when vapour-liquid-liquid or variable
            // phases are set, otherwise with code 2. Any other phase is a single-phase flash (code
            // 1), with whichPhase 1 for vapour and 2 for every other phase type.
            if (pt == PhaseType.Overall)
            {
                if ((mCalculatedPhases == CalculatedPhasesEnum.VapourLiquidLiquid) || (mCalculatedPhases == CalculatedPhasesEnum.Variable /* Phases have not been specified */))
                {
                    calcPhases = 12;
                }
                else
                {
                    calcPhases = 2;
                }
            }
            else
            {
                calcPhases = 1;
                // single phase
                if (pt == PhaseType.Vapour)
                {
                    whichPhase = 1;
                }
                else
                {
                    whichPhase = 2;
                }
            }

            // call flash routine
            unsafe
            {
                // Get fraction pointers

                fixed (double* mf_ptr = &molarfrac[0])
                fixed (double* lf_ptr = &lfrac[0])
                fixed (double* l1f_ptr = &l1frac[0])
                fixed (double* l2f_ptr = &l2frac[0])
                fixed (double* vf_ptr = &vfrac[0])
                fixed (double* vlk_ptr = &vlk[0])
                fixed (double* vlk2_ptr = &vlk2[0])
                {
                    // Perform Flash calculation
                    // Do we need to do a flash? 

                    if ((flashtype != 2) || (proptype == PropertyType.Enthalpy) || (proptype == PropertyType.Entropy) || (proptype == PropertyType.MolecularWeight) || (proptype == PropertyType.Density))
                    {
                        // A PT request flashes only for the properties read from the flash
                        // results below. Otherwise temperature and pressure come from the specs,
                        // while h, the phase fractions and the fraction arrays stay zero.
                        DOFLASH(ref flashtype, ref spec1, ref spec2, mf_ptr, ref calcPhases,
                                ref whichPhase, ref temperature, ref pressure, ref h, ref vf,
                                ref lf, lf_ptr, l1f_ptr, l2f_ptr, vf_ptr, vlk_ptr, vlk2_ptr, ref existing_base, ref error);

                        // Only negative codes are treated as failure; zero or positive codes go on
                        // to read results.
                        if (error < 0)
                        {
                            throw new Exception("Flash failed in Aspen Properties. ");
                        }
                    }

                    // A PV flash always returns the flashed temperature, whatever property was
                    // requested. This is what makes the bubble and dew point calls work.
                    if (flashtype == 3)
                    {
                        value = temperature;
                    }
                    else
                    {
                        if (proptype == PropertyType.SurfaceTension)
                        {
                            // A vapour phase is given zero surface tension without any native
                            // call.
                            if (pt == PhaseType.Vapour)
                            {
                                value = 0;
                            }
                            else
                            {
                                // For PT the flash was skipped, so lfrac and vfrac are still zero.
                                // They are filled from this phase's and the stream's vapour
                                // phase's current fractions, and Math.Min stops a length mismatch
                                // from throwing. spec1 and spec2 hold temperature and pressure in
                                // the order CALCULATEST takes.
                                if (flashtype == 2)
                                {
                                    double[] liquidValues = convertFromRealValueArray(phs.ComponentMoleFractions);
                                    double[] vapourValues = convertFromRealValueArray(stream.GetPhaseByType(PhaseType.Vapour).ComponentMoleFractions);
                                    Array.Copy(liquidValues, lfrac, Math.Min(liquidValues.Length, lfrac.Length));
                                    Array.Copy(vapourValues, vfrac, Math.Min(vapourValues.Length, vfrac.Length));
                                    CALCULATEST(ref spec1, ref spec2, vf_ptr, lf_ptr, ref outval, ref errStatus);
                                }
                                else
                                {
                                    // Uses the compositions and the temperature and pressure that
                                    // this call's flash produced.
                                    CALCULATEST(ref temperature, ref pressure, vf_ptr, lf_ptr, ref outval, ref errStatus);
                                }

                                value = outval;
                            }
                        }
                        else if (proptype == PropertyType.Temperature)
                        {
                            // For PT this is data2 unchanged; for PH, TH and TV it is the flashed
                            // temperature.
                            value = temperature;
                        }
                        else if (proptype == PropertyType.Pressure)
                        {
                            value = pressure;
                        }
                        else if ((proptype == PropertyType.Enthalpy) || (proptype == PropertyType.Entropy) || (proptype == PropertyType.MolecularWeight) || (proptype == PropertyType.Density))
                        {
                            // These four properties always force the flash above, even for PT, so
                            // this reads the results of the DOFLASH just run in this call.
                            FLSH_GETPFPROP(ref solidPhaseFrac, ref liquidPhaseFrac,
                            ref HV, ref HL, ref HL1, ref HL2,
                            ref SV, ref SL, ref SL1, ref SL2,
                            ref VV, ref VL, ref VL1, ref VL2,
                            ref XMWV, ref XMWL, ref XMWL1, ref XMWL2);

                            if (pt == PhaseType.Vapour)
                            {
                                // Molar enthalpy and entropy divided by molecular weight give
                                // per-mass values, and density is molecular weight over molar
                                // volume. Example: XMWV = 18 and VV = 24 gives 0.75.
                                if (proptype == PropertyType.Enthalpy)
                                    outval = HV / XMWV;
                                else if (proptype == PropertyType.Entropy)
                                    outval = SV / XMWV;
                                else if (proptype == PropertyType.MolecularWeight)
                                    outval = XMWV;
                                else if (proptype == PropertyType.Density)
                                    outval = XMWV / VV;
                            }
                            else if (pt == PhaseType.Overall)
                            {
                                // The overall phase: the flash's molar enthalpy, and the vapour
                                // and the liquid weighted by the vapour fraction.
                                if (proptype == PropertyType.Enthalpy)
                                    outval = h / molwt;
                                else if (proptype == PropertyType.Entropy)
                                    outval = (vf * SV + (1 - vf) * SL) / molwt;
                                else if (proptype == PropertyType.MolecularWeight)
                                    outval = molwt;
                                else if (proptype == PropertyType.Density)
                                    outval = molwt / (vf * VV + (1 - vf) * VL);
                            }
                            else if (mCalculatedPhases != CalculatedPhasesEnum.VapourLiquidLiquid)
                            {
                                // Any phase other than vapour or overall uses the total-liquid
                                // results unless vapour-liquid-liquid phases are set; the Variable
                                // setting also lands here.
                                if (proptype == PropertyType.Enthalpy)
                                    outval = HL / XMWL;
                                else if (proptype == PropertyType.Entropy)
                                    outval = SL / XMWL;
                                else if (proptype == PropertyType.MolecularWeight)
                                    outval = XMWL;
                                else if (proptype == PropertyType.Density)
                                    outval = XMWL / VL;
                            }
                            else
                            {
                                // With vapour-liquid-liquid phases, Liquid maps to the first
                                // liquid's results and every other phase type, such as Aqueous,
                                // maps to the second liquid's.
                                if (pt == PhaseType.Liquid)
                                {
                                    if (proptype == PropertyType.Enthalpy)
                                        outval = HL1 / XMWL1;
                                    else if (proptype == PropertyType.Entropy)
                                        outval = SL1 / XMWL1;
                                    else if (proptype == PropertyType.MolecularWeight)
                                        outval = XMWL1;
                                    else if (proptype == PropertyType.Density)
                                        outval = XMWL1 / VL1;
                                }
                                else
                                {
                                    if (proptype == PropertyType.Enthalpy)
                                        outval = HL2 / XMWL2;
                                    else if (proptype == PropertyType.Entropy)
                                        outval = SL2 / XMWL2;
                                    else if (proptype == PropertyType.MolecularWeight)
                                        outval = XMWL2;
                                    else if (proptype == PropertyType.Density)
                                        outval = XMWL2 / VL2;
                                }
                            }

                            value = outval;
                        }

                        else if ((proptype == PropertyType.Cp) || (proptype == PropertyType.Conductivity) || (proptype == PropertyType.Viscosity))
                        {
                            // Uses the phase's own composition, not the flashed one. For PT,
                            // temperature and pressure are the specs; otherwise they are the
                            // flashed values. Only Cp is divided by molecular weight; viscosity
                            // and conductivity are returned as the engine gives them.
                            CALCULATEPROPERTY(ref ptype, ref proptypeint, ref temperature, ref pressure, mf_ptr, ref outval, ref existing_base, ref errStatus);
                            if (proptype == PropertyType.Cp)
                            {
                                value = outval / molwt;
                            }
                            else
                            {
                                value = outval;
                            }
                        }
                        else if ((proptype == PropertyType.Cv)
                                || (proptype == PropertyType.InternalEnergy)
                                || (proptype == PropertyType.DerivativeOfDensityToPressure)
                                || (proptype == PropertyType.DerivativeOfDensityToTemperature)
                                || (proptype == PropertyType.DerivativeOfInternalEnergyToPressure)
                                || (proptype == PropertyType.DerivativeOfInternalEnergyToTemperature)
                                || (proptype == PropertyType.SonicVelocity))
                        {
                            CALCULATEPROPERTY2(ref ptype, ref proptypeint, ref temperature, ref pressure, mf_ptr, ref outval, ref existing_base, ref errStatus);

                            switch (proptype)
                            {
                                case PropertyType.InternalEnergy:
                                case PropertyType.Cv:
                                case PropertyType.DerivativeOfInternalEnergyToPressure:
                                case PropertyType.DerivativeOfInternalEnergyToTemperature:
                                    // Energy quantities are divided by molecular weight; the
                                    // density derivatives below are divided by molecular weight
                                    // and then multiplied by 1000.
                                    value = outval / molwt;
                                    break;

                                case PropertyType.DerivativeOfDensityToPressure:
                                case PropertyType.DerivativeOfDensityToTemperature:
                                    value = outval / molwt * 1000;
                                    break;

                                case PropertyType.SonicVelocity:
                                    value = outval;
                                    break;
                            }
                        }
                        else
                        {
                            // Any property type not handled above throws, after the flash (if any)
                            // has already run.
                            throw new ArgumentOutOfRangeException("PropType", proptype, "is not supported");
                        }
                    }
                }
            }

            return value;
        }

        /// <summary>
        /// Flashes the stream's overall composition and writes the results back. The order is:
        /// flash, overall state, phase detection, then per-phase properties for each phase found,
        /// and finally UpdateOverallPhase. Unlike calculatAPropertyByFlashing it accepts PSFlash
        /// and always flashes the overall phase, so whichPhase stays 0.
        /// </summary>
        private void DoFlash(IFlowStream stream, FlashType ft, double data1, double data2)
        {
            IPhase factualphs = stream.GetPhaseByType(PhaseType.Overall);

            int flashtype = 0;
            double spec1 = 0.0, spec2 = 0.0;

            int numc = factualphs.NumberOfCompounds;
            int calcPhases = 0, whichPhase = 0;

            double temperature = 0, pressure = 0, h = 0, vf = 0, lf = 0;
            double[] lfrac = new double[numc];
            double[] l1frac = new double[numc];
            double[] l2frac = new double[numc];
            double[] vfrac = new double[numc];
            double[] vlk = new double[numc];
            double[] vlk2 = new double[numc];

            int error = 0;
            double solidPhaseFrac = 0.0, liquidPhaseFrac = 0.0, HV = 0, HL = 0, HL1 = 0,
            HL2 = 0, SV = 0, SL = 0, SL1 = 0, SL2 = 0, VV = 0, VL = 0, VL1 = 0,
            VL2 = 0, XMWV = 0, XMWL = 0, XMWL1 = 0, XMWL2 = 0;

            bool vPhaseExists = false, lPhaseExists = false, aqPhaseExists = false;
            int numberOfPhases = 0;
            double surfaceTension = 0.0;
            long errStatus = 0;

            // existing state
            int existing_base = (int)thermoBase;
            // Check whether it is a flash or not

            switch (ft)
            {
                case FlashType.PHFlash:
                    flashtype = 1;
                    break;
                case FlashType.PTFlash:
                    flashtype = 2;
                    break;
                case FlashType.PVFlash:
                    flashtype = 3;
                    break;
                case FlashType.THFlash:
                    flashtype = 4;
                    break;
                case FlashType.TVFlash:
                    flashtype = 5;
                    break;
                case FlashType.PSFlash:
                    flashtype = 6;
                    break;
                default:
                    throw new ArgumentException("Unsupported type", "FlashType");
            }

            // first arg int1 (temperature/ pressure) and second arg int2 (pressure / temperature) 

            if (flashtype == 2)
            {
                // Same spec order as in calculatAPropertyByFlashing: temperature first for PT.
                spec1 = data2;
                spec2 = data1;
            }
            else
            {
                spec1 = data1;
                switch (flashtype)
                {
                    case 1:
                    case 4:
                    case 6:
                        // PH, TH and PS take a per-mass data2, which is converted to molar using
                        // the overall molecular weight.
                        spec2 = data2 * factualphs.MolecularWeight.Value;
                        break;
                    default:
                        spec2 = data2;
                        break;
                }
            }

            // Fetch inputs
            double[] molarfrac = convertFromRealValueArray(factualphs.ComponentMoleFractions);

            // Uses code 12 when three phases are possible and code 2 otherwise. This choice also
            // decides further down which liquid results fill the Liquid phase.
            if ((mCalculatedPhases == CalculatedPhasesEnum.VapourLiquidLiquid) || (mCalculatedPhases == CalculatedPhasesEnum.Variable /* Phases have not been specified */))
            {
                calcPhases = 12;
            }
            else
            {
                calcPhases = 2;
            }
            // call flash functions

            unsafe
            {
                // Get fraction pointers

                fixed (double* molarfrac_ptr = &molarfrac[0])
                fixed (double* lfrac_ptr = &lfrac[0])
                fixed (double* l1frac_ptr = &l1frac[0])
                fixed (double* l2frac_ptr = &l2frac[0])
                fixed (double* vfrac_ptr = &vfrac[0])
                fixed (double* vlk_ptr = &vlk[0])
                fixed (double* vlk2_ptr = &vlk2[0])
                {
                    // Perform Flash calculation

                    DOFLASH(ref flashtype, ref spec1, ref spec2, molarfrac_ptr, ref calcPhases,
                            ref whichPhase, ref temperature, ref pressure, ref h, ref vf,
                            ref lf, lfrac_ptr, l1frac_ptr, l2frac_ptr, vfrac_ptr, vlk_ptr, vlk2_ptr,
                            ref existing_base, ref error);

                    // Check flash status

                    if (error < 0)
                    {
                        throw new Exception("Flash failed in Aspen Properties. ");
                    }

                    // Fetches the per-phase enthalpy, entropy, volume and molecular weight of the
                    // flash that just ran. These feed every phase filled below.
                    FLSH_GETPFPROP(ref solidPhaseFrac, ref liquidPhaseFrac, ref HV, ref HL, ref HL1, ref HL2,
                   ref SV, ref SL, ref SL1, ref SL2, ref VV, ref VL, ref VL1, ref VL2, ref XMWV, ref XMWL, ref XMWL1, ref XMWL2);

                    // Each case writes values produced by the flash into the overall phase, with
                    // molar h divided by molecular weight. PSFlash has no case here, so for it
                    // only the vapour fraction below is written at this point.
                    switch (ft)
                    {
                        case FlashType.PHFlash:
                            factualphs.Temperature.Value = temperature;
                            break;
                        case FlashType.PTFlash:
                            factualphs.Enthalpy.Value = h / factualphs.MolecularWeight.Value;
                            break;
                        case FlashType.PVFlash:
                            factualphs.Temperature.Value = temperature;
                            factualphs.Enthalpy.Value = h / factualphs.MolecularWeight.Value;
                            break;
                        case FlashType.THFlash:
                            factualphs.Pressure.Value = pressure;
                            factualphs.Temperature.Value = temperature;
                            break;
                        case FlashType.TVFlash:
                            factualphs.Pressure.Value = pressure;
                            factualphs.Enthalpy.Value = h / factualphs.MolecularWeight.Value;
                            break;
                    }

                    // set molar vapour fraction

                    factualphs.MolarVapourFraction.Value = vf;

                    // Phases count as present above a 1e-4 fraction. Example: vf = 0.3 and lf =
                    // 0.6 give vapour, liquid and aqueous, which is 3 phases. vf = 0.00005 gives
                    // no vapour. lf above 0.9999 gives liquid only, and lf below 1e-4 gives
                    // aqueous only.
                    if (vf > 1e-4)
                    {
                        vPhaseExists = true;
                        numberOfPhases++;
                    }
                    if (vf < (1 - 1e-4))
                    {
                        numberOfPhases++;
                        if (lf > (1 - 1e-4))
                        {
                            lPhaseExists = true;
                        }
                        else if (lf < 1e-4)
                        {
                            aqPhaseExists = true;
                        }
                        else
                        {
                            lPhaseExists = true;
                            aqPhaseExists = true;
                            numberOfPhases++;
                        }
                    }

                    // ensure the phases are in the stream

                    CheckStreamPhases(stream, numberOfPhases, vPhaseExists, lPhaseExists, aqPhaseExists);

                    // calculate properties

                    IPhase gphs;


                    // calculatePhaseProperties reads the phase's enthalpy, density and molecular
                    // weight, so it comes after SetPhaseThermalProperty has received this flash's
                    // values.
                    if (vPhaseExists == true)
                    {
                        gphs = stream.GetPhaseByType(PhaseType.Vapour);

                        SetPhaseThermalProperty(gphs, temperature, pressure, HV, SV, XMWV,
                        VV, vf, numc, vfrac);
                        calculatePhaseProperties(gphs, temperature, pressure, vfrac_ptr);
                    }


                    if (lPhaseExists == true)
                    {
                        // For a three-phase flash the liquid uses the first-liquid results with
                        // fraction lf times liquidPhaseFrac. Example: lf = 0.6 and liquidPhaseFrac
                        // = 0.5 give 0.3.
                        if (calcPhases == 12)
                        {
                            double liquidPhaseFraction = lf * liquidPhaseFrac;
                            // Calcualte Surface tension

                            surfaceTension = 0.0;
                            errStatus = 0;

                            IPhase l1phs = stream.GetPhaseByType(PhaseType.Liquid);

                            SetPhaseThermalProperty(l1phs, temperature, pressure, HL1, SL1, XMWL1,
                                VL1, liquidPhaseFraction, numc, l1frac);

                            // Surface tension is taken between this liquid's composition and the
                            // flashed vapour composition.
                            CALCULATEST(ref temperature, ref pressure, vfrac_ptr, l1frac_ptr, ref surfaceTension, ref errStatus);

                            l1phs.SurfaceTension.Value = surfaceTension;

                            calculatePhaseProperties(l1phs, temperature, pressure, l1frac_ptr);
                        }

                        else if (calcPhases == 2)
                        {
                            // For a two-phase flash the liquid fraction is the complement of vf.
                            // Example: vf = 0.25 gives 0.75, and the total-liquid results are
                            // used.
                            double liquidPhaseFraction = 1.0 - vf;

                            // Calcualte Surface tension

                            surfaceTension = 0.0;
                            errStatus = 0;

                            IPhase lphs = stream.GetPhaseByType(PhaseType.Liquid);

                            SetPhaseThermalProperty(lphs, temperature, pressure, HL, SL, XMWL,
                            VL, liquidPhaseFraction, numc, lfrac);

                            CALCULATEST(ref temperature, ref pressure, vfrac_ptr, lfrac_ptr, ref surfaceTension, ref errStatus);

                            lphs.SurfaceTension.Value = surfaceTension;

                            calculatePhaseProperties(lphs, temperature, pressure, lfrac_ptr);
                        }
                    }

                    if (aqPhaseExists == true)
                    {
                        IPhase aqphs;

                        // Uses the second-liquid results with fraction (1 - lf) times
                        // liquidPhaseFrac. Example: lf = 0.6 and liquidPhaseFrac = 0.5 give 0.2.
                        double aqPhaseFraction = (1.0 - lf) * liquidPhaseFrac;

                        surfaceTension = 0.0;
                        errStatus = 0;

                        aqphs = stream.GetPhaseByType(PhaseType.Aqueous);
                        // When no first liquid was detected, these results are written into the
                        // Liquid phase instead of the Aqueous one.
                        if (lPhaseExists == false)
                            aqphs = stream.GetPhaseByType(PhaseType.Liquid);

                        SetPhaseThermalProperty(aqphs, temperature, pressure, HL2, SL2, XMWL2,
                        VL2, aqPhaseFraction, numc, l2frac);

                        CALCULATEST(ref temperature, ref pressure, vfrac_ptr, l2frac_ptr, ref surfaceTension, ref errStatus);

                        aqphs.SurfaceTension.Value = surfaceTension;

                        calculatePhaseProperties(aqphs, temperature, pressure, l2frac_ptr);
                    }

                    // Runs last, once every phase that was found has been filled.
                    UpdateOverallPhase(stream, numberOfPhases);
                }
            }
        }

        /// <summary>
        /// Fills the derived properties of one phase. Which groups are computed depends on
        /// flashLevel: transport above Thermal, sonic velocity above ThermalAndTransport, and
        /// derivatives above PlusSonicVelocity.
        /// </summary>
        private unsafe void calculatePhaseProperties(IPhase phs, double t, double p, double* moleFrac)
        {
            double outval = 0.0;
            long err_status = 0;
            // The phase type integer tells the native routines which phase the composition belongs
            // to.
            int ptyp = (int)phs.PhaseType;
            int proptypeint = 0;
            // Molar engine results are divided or multiplied by this value. Internal energy below
            // is computed as enthalpy minus pressure over density, so the phase's Enthalpy and
            // Density must already hold this flash's values.
            double molwt = phs.MolecularWeight.Value;
            // existing state
            int existing_base = (int)thermoBase;

            // internal energy

            phs.InternalEnergy.Value = phs.Enthalpy.Value - p / phs.Density.Value;

            // calc Cv

            proptypeint = (int)PropertyType.Cv;

            CALCULATEPROPERTY2(ref ptyp, ref proptypeint, ref t, ref p, moleFrac, ref outval, ref existing_base, ref err_status);
            // Cv and Cp are computed at every level. Example: a molar Cp of 75.3 with a molecular
            // weight of 18.015 stores about 4.18.
            phs.Cv.Value = outval / molwt;

            // Cp

            proptypeint = (int)PropertyType.Cp;

            CALCULATEPROPERTY(ref ptyp, ref proptypeint, ref t, ref p, moleFrac, ref outval, ref existing_base, ref err_status);
            phs.Cp.Value = outval / molwt;

            // Transport properties are computed only above the Thermal level.
            if (flashLevel > FlashCalculationLevelEnum.Thermal)
            {
                // Viscosity

                proptypeint = (int)PropertyType.Viscosity;
                CALCULATEPROPERTY(ref ptyp, ref proptypeint, ref t, ref p, moleFrac, ref outval, ref existing_base, ref err_status);
                phs.Viscosity.Value = outval;

                // Conductivity

                proptypeint = (int)PropertyType.Conductivity;
                CALCULATEPROPERTY(ref ptyp, ref proptypeint, ref t, ref p, moleFrac, ref outval, ref existing_base, ref err_status);
                phs.Conductivity.Value = outval;
            }

            // The comparison is strict, so ThermalAndTransport itself stops before sonic velocity.
            if (flashLevel > FlashCalculationLevelEnum.ThermalAndTransport)
            {
                // Sound Speed

                proptypeint = (int)PropertyType.SonicVelocity;
                CALCULATEPROPERTY2(ref ptyp, ref proptypeint, ref t, ref p, moleFrac, ref outval, ref existing_base, ref err_status);
                phs.SonicVelocity.Value = outval;
            }

            if (flashLevel > FlashCalculationLevelEnum.PlusSonicVelocity)
            {
                // Derivatives

                proptypeint = (int)PropertyType.DerivativeOfDensityToPressure;
                CALCULATEPROPERTY2(ref ptyp, ref proptypeint, ref t, ref p, moleFrac, ref outval, ref existing_base, ref err_status);
                // Both density derivatives are multiplied by molecular weight, while the two
                // energy derivatives below are divided by it.
                phs.DerivativeOfDensityToPressure.Value = outval * molwt;

                proptypeint = (int)PropertyType.DerivativeOfDensityToTemperature;
                CALCULATEPROPERTY2(ref ptyp, ref proptypeint, ref t, ref p, moleFrac, ref outval, ref existing_base, ref err_status);
                phs.DerivativeOfDensityToTemperature.Value = outval * molwt;

                proptypeint = (int)PropertyType.DerivativeOfInternalEnergyToPressure;
                CALCULATEPROPERTY2(ref ptyp, ref proptypeint, ref t, ref p, moleFrac, ref outval, ref existing_base, ref err_status);
                phs.DerivativeOfInternalEnergyToPressure.Value = outval / molwt;

                proptypeint = (int)PropertyType.DerivativeOfInternalEnergyToTemperature;
                CALCULATEPROPERTY2(ref ptyp, ref proptypeint, ref t, ref p, moleFrac, ref outval, ref existing_base, ref err_status);
                phs.DerivativeOfInternalEnergyToTemperature.Value = outval / molwt;
            }
        }

        private static void SetAPRSystemPath()
        {
            try
            {
                Version version = typeof(AHPPPWithAspenProperties).Assembly.GetName().Version;

                String strVersion = version.Major.ToString() + "." + version.Minor.ToString();

                RegistryKey rk = Registry.LocalMachine.OpenSubKey("SOFTWARE\\BelneLia\\APrSystem\\" + strVersion + "\\aplus");

                if (rk == null)
                {
                    // A missing version key stops initialisation before PATH is touched.
                    throw new Exception("Can't find APrSystem key. APrSystem must be installed under BelneLia\\AprSystem. ");
                }

                // A missing ASPTOP value makes GetValue return null, so ToString throws
                // NullReferenceException.
                string prop_dir = rk.GetValue("ASPTOP").ToString() + "\\Xeq\\";
                rk.Close();
                string oldpath = System.Environment.GetEnvironmentVariable("PATH");

                string newpath = prop_dir + ";" + oldpath;

                // Prepending gives this directory precedence over the existing PATH entries when
                // the native libraries are resolved.
                SetEnvironmentVariable("PATH", newpath);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Follows the same steps as SetAPRSystemPath, using the OOMF key and its OOMFTOP value.
        /// </summary>
        private static void SetOOMFPath()
        {
            try
            {
                Version version = typeof(AHPPPWithAspenProperties).Assembly.GetName().Version;

                String strVersion = version.Major.ToString() + "." + version.Minor.ToString();

                RegistryKey rk = Registry.LocalMachine.OpenSubKey("SOFTWARE\\BelneLia\\OOMF\\" + strVersion);

                if (rk == null)
                {
                    throw new Exception("Can't find OOMF key. OOMF must be installed under BelneLia\\OOMF. ");
                }

                string prop_dir = rk.GetValue("OOMFTOP").ToString() + "\\Xeq\\";
                rk.Close();
                string oldpath = System.Environment.GetEnvironmentVariable("PATH");

                string newpath = prop_dir + ";" + oldpath;

                SetEnvironmentVariable("PATH", newpath);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// SetOOMFPath runs second, so its directory ends up first in PATH, ahead of the APrSystem
        /// one. Both must run before the first native call loads the library.
        /// </summary>
        private void initDefaults()
        {
            SetAPRSystemPath();
            SetOOMFPath();
        }
    }
}
