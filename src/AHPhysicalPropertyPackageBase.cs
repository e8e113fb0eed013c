/*
 * Provides the shared machinery for property packages that work on flow streams. In each stream,
 * phase 0 holds the overall state and phases 1 and up hold the individual phases. Derived classes
 * supply the flash, bubble point, dew point and property routines. This base adds overloads that
 * read the flash specification from phase 0 through GetData, finite-difference estimates of Cv and
 * of molar density slopes taken by reflashing at a shifted pressure or temperature, and a
 * no-reflash test driven by mZone, mReady and mLastStreamID. After a flash, UpdateOverallPhase
 * merges liquid phases through CombinePhases, lays out the stream's phase slots through the
 * AdjustEquilibriumPhases helpers according to mCalculatedPhases, and rebuilds phase 0; Dispose
 * revokes manager cookies through a server created by the LicenseCookie setter.
 */
using System;
using System.Runtime.InteropServices;

using BelneLia.One.Infrastructure;

namespace BelneLia.Hydraulics.PropertyUtilities
{
    /// <summary>
    /// Abstract base class for a typical properties estimation on Hydraulic Association (AH).
    /// It specifies and implents a large number of reusable methods like abstract class.
    /// It provides the basic implementation for methods described by the IAHPhysicalPropertyPackageBase specification.
    /// Inheriting classes are requested to overload certain methods regarding their needs.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("5DE90AC8-CB85-495C-914B-3A4A7C5A038E")]
    [ProgId("BelneLia.Hydraulics.PropertyUtilities.AHPhysicalPropertyPackageBase")]
    [ComVisible(false)]
    public abstract class AHPhysicalPropertyPackageBase: IAHPhysicalPropertyPackageBase, IPhysicalPropertyPackage, IDisposable
    {
        //Protected Members
        #region Protected Members
        protected ChangedComponentsActionEnum mChangedComps;
        protected bool mCheckDisable;
        /// <summary>
        /// Phase layout wanted after combination. UpdateOverallPhase calls the
        /// AdjustEquilibriumPhases helpers only when this is not VapourLiquid, and those helpers
        /// read it again to decide how the slots are filled.
        /// </summary>
        protected CalculatedPhasesEnum mCalculatedPhases;
        /// <summary>
        /// Liquid-combination method. CombineTransportProperty uses it to choose the viscosity,
        /// conductivity and surface tension mixing rule. In UpdateOverallPhase, any value other
        /// than DoNotCombine lets a merged liquid replace the separate phases in the stream.
        /// AdjustEquilibriumPhases2 and 3 overwrite it around one CombinePhases call and restore it
        /// afterwards, including in their catch blocks.
        /// </summary>
        protected CombinationMethodForLiquidPhases mCM;
        /// <summary>
        /// Optional correlation for the two-phase emulsion case in CombineTransportProperty; when
        /// it is null, a new default correlation object is created on every such call.
        /// </summary>
        protected IEmulsionViscosityCorrelation mEmulsionViscosityCorrelation;
        protected IComponent[] mComponents;
        protected bool mCvSupported;
        protected bool mValidateFlowStream;
        protected string mPropertyPackage;
        protected string mLiquidPkg;
        protected string mVapourPkg;
        /// <summary>
        /// Stream ID compared in ReflashStreamWithSameComposition; an incoming stream with a
        /// different StreamID clears mReady, so Check runs again for it.
        /// </summary>
        protected int mLastStreamID;

        protected FlashCalculationLevelEnum flashLevel;

        /// <summary>
        /// Optional message sink; LogMessage writes to it only when it is not null, and the Log
        /// setter stores null for any object that is not an IMessageLog.
        /// </summary>
        protected BelneLia.Components.Utilities.IMessageLog mLog;
        /// <summary>
        /// Stored by the LicenseCookie setter after it has created and loaded server; it is not
        /// passed to RevokeSoftLicense in Dispose.
        /// </summary>
        protected int licenseCookie;

        /// <summary>
        /// In Dispose, a nonzero value here or in propManagerCookie is passed to
        /// server.RevokeSoftLicense, each in its own try block; a zero value skips that call.
        /// </summary>
        protected int flashManagerCookie;
        protected int propManagerCookie;

        /// <summary>
        /// Created only in the LicenseCookie setter; while it is still null, Dispose makes no
        /// revocation calls.
        /// </summary>
        protected SLM.CSecServer server;

        protected object mHysysSecurity;

        protected bool mIsMaster;
        /// <summary>
        /// Holds the standard enthalpies of formation per component.
        /// </summary>
        protected double[] hfArray;
        #endregion

        //Other Members
        #region Other Members
        protected BooleanSwitchEnum checkHBase = BooleanSwitchEnum.Undefined;
        /// <summary>
        /// Defaults to IncludeHF; the ThermoBase setter accepts only IncludeHF or NotIncludeHF and
        /// rejects every other enum value.
        /// </summary>
        protected ThermoBaseEnum thermoBase = ThermoBaseEnum.IncludeHF;
        protected double hf = Constants.RealValue.FEMPTY;
        protected int whatBase = Constants.RealValue.EMPTY;
        /// <summary>
        /// Cleared by ReflashStreamWithSameComposition when the stream ID changes. While it is
        /// false, every reflash call runs Check first and the no-reflash zone test is skipped.
        /// </summary>
        protected bool mReady;
        /// <summary>
        /// Relative tolerance for the no-reflash zone. The NoReflashZone setter rejects negative
        /// values, and zero turns the test off because ReflashStreamWithSameComposition checks
        /// mZone &gt; 0.0 before comparing anything.
        /// </summary>
        protected double mZone;
        /// <summary>
        /// Result left by ReflashStreamWithSameComposition: set true on entry and cleared only when
        /// both requested specification values lie inside the no-reflash zone.
        /// </summary>
        protected bool mDoFlash;

        #endregion

        //Abstract methods
        #region Abstract Methods
        public abstract double CalculateBubblePoint(IFlowStream Stream, double Pressure);

        /// <summary>
        /// Implemented by derived packages; the one-argument overload below calls this with the
        /// pressure stored on phase 0.
        /// </summary>
        public abstract double CalculateDewPoint(IFlowStream Stream, double Pressure);

        /// <summary>
        /// Core property routine with an explicit flash specification; the overload without data1
        /// and data2 fills them from phase 0 through GetData for the given flash type.
        /// </summary>
        public abstract double CalculateProperty(IFlowStream Stream, PropertyType RT, PhaseType PT, FlashType FT, double data1, double data2);

        /// <summary>
        /// Derived routine; the three-argument overload below supplies data1 and data2 from phase 0
        /// through GetData.
        /// </summary>
        public abstract double CalculateSurfaceTension(IFlowStream Stream, PhaseType PT, FlashType FT, double data1, double data2);

        /// <summary>
        /// Performs the actual flash. CalculateCv and CalculateDRhoDP/DT call it with PTFlash,
        /// passing pressure as data1 and temperature as data2.
        /// </summary>
        public abstract void FlashStream(IFlowStream Stream, FlashType FT, double data1, double data2);

        /// <summary>
        /// Called by ReflashStreamWithSameComposition when the stream ID has changed, when mReady
        /// is false, or when ChangedComponentsAction is AlwaysCheckForIdenticalStreamId.
        /// </summary>
        protected abstract void Check(IFlowStream Stream);

        protected abstract void Check(IFlowStream Stream, bool Disable);
        #endregion

        //Constructors
        #region Constructors
        public AHPhysicalPropertyPackageBase()
        {

        }
        #endregion

        //Public-Properties
        #region Public Properties
        public ChangedComponentsActionEnum ChangedComponentsAction
        {
            get
            {
                try
                {
                    return this.mChangedComps;
                }
                catch (Exception E)
                {
                    throw E;
                }
            }
            set
            {
                try
                {
                    this.mChangedComps = value;
                }
                catch (Exception E)
                {
                    throw E;
                }
            }
        }
        /// <summary>
        /// Changing this affects the next CombinePhases call and whether UpdateOverallPhase
        /// collapses merged liquids into fewer phases; see mCM.
        /// </summary>
        public CombinationMethodForLiquidPhases LiquidPhaseCombination
        {
            get
            {
                try
                {
                    return this.mCM;
                }
                catch (Exception E)
                {
                    throw E;
                }
            }
            set
            {
                try
                {
                    this.mCM = value;
                }
                catch (Exception E)
                {
                    throw E;
                }
            }
        }

        /// <summary>
        /// Null is accepted; CombineTransportProperty then creates a default correlation each time
        /// the emulsion branch runs.
        /// </summary>
        public IEmulsionViscosityCorrelation EmulsionViscosityCorrelation
        {
            get
            {
                return this.mEmulsionViscosityCorrelation;
            }
            set
            {
                this.mEmulsionViscosityCorrelation = value;
            }
        }

        /// <summary>
        /// Read by UpdateOverallPhase and the AdjustEquilibriumPhases helpers to decide whether and
        /// how the stream's phase slots are padded after combination.
        /// </summary>
        public CalculatedPhasesEnum CalculatedPhases
        {
            get
            {
                return this.mCalculatedPhases;
            }
            set
            {
                this.mCalculatedPhases = value;
            }
        }

        public FlashCalculationLevelEnum FlashLevel
        {
            get
            {
                try
                {
                    return this.flashLevel;
                }
                catch (Exception E)
                {
                    throw E;
                }
            }
            set
            {
                try
                {
                    this.flashLevel = value;
                }
                catch (Exception E)
                {
                    throw E;
                }
            }
        }
        /// <summary>
        /// The setter uses an as-cast, so assigning an object that does not implement IMessageLog
        /// stores null and quietly turns logging off.
        /// </summary>
        public object Log
        {
            get
            {
                try
                {
                    return this.mLog;
                }
                catch (Exception E)
                {
                    throw E;
                }
            }
            set
            {
                try
                {
                    this.mLog = value as BelneLia.Components.Utilities.IMessageLog;
                }
                catch (Exception E)
                {
                    throw E;
                }
            }
        }
        /// <summary>
        /// Write-only. Each assignment replaces server with a new instance and calls Load before
        /// storing the cookie. After a failing Load, server holds the new instance while
        /// licenseCookie keeps its old value, and the error is wrapped with a message.
        /// </summary>
        public int LicenseCookie
        {
            set
            {
                try
                {
                    server = new SLM.CSecServer();
                    server.Load();
                    this.licenseCookie = value;
                }
                catch (Exception E)
                {
                    throw new Exception("Set License Cookie failed. ", E);
                }
            }
        }
        public object HysysSecurity
        {
            get
            {
                try
                {
                    return this.mHysysSecurity;
                }
                catch (Exception E)
                {
                    throw E;
                }
            }
            set
            {
                try
                {
                    this.mHysysSecurity = value;
                }
                catch (Exception E)
                {
                    throw E;
                }
            }
        }
        public BooleanSwitchEnum CheckEnthalpyBase
        {
            get
            {
                try
                {
                    return this.checkHBase;
                }
                catch (Exception E)
                {
                    throw E;
                }
            }
            set
            {
                try
                {
                    this.checkHBase = value;
                }
                catch (Exception E)
                {
                    throw E;
                }
            }
        }
        /// <summary>
        /// Example: 0.001 allows a reflash to be skipped when each specification value differs from
        /// the stream's current phase-0 value by at most 0.1 % of that current value.
        /// </summary>
        public double NoReflashZone
        {
            get
            {
                try
                {
                    return this.mZone;
                }
                catch (Exception E)
                {
                    throw E;
                }
            }
            set
            {
                try
                {
                    if (value >= 0)
                    {
                        this.mZone = value;
                    }
                    else
                    {
                        throw new ArgumentOutOfRangeException("NoReflashZone", value, "must be equal or bigger than zero");
                    }
                }
                catch (Exception E)
                {
                    throw E;
                }
            }
        }
        public ThermoBaseEnum ThermoBase
        {
            get
            {
                try
                {
                    return this.thermoBase;
                }
                catch (Exception E)
                {
                    throw E;
                }
            }
            set
            {
                try
                {
                    // Only these two values are stored; any other value, including an integer cast
                    // to the enum, raises ArgumentOutOfRangeException.
                    if (value == ThermoBaseEnum.NotIncludeHF || value == ThermoBaseEnum.IncludeHF)
                    {
                        this.thermoBase = value;

                    }
                    else
                    {
                        throw new ArgumentOutOfRangeException("ThermoBase", value, "must be IncludeHF or NotIncludeHF");
                    }
                }
                catch (Exception E)
                {
                    throw E;
                }
            }
        }
        #endregion

        //-Implemented-methods---
        #region Implemented Methods
        public double CalculateBubblePoint(IFlowStream Stream)
        {
            // Phase 0 holds the stream's overall state, which UpdateOverallPhase writes, so its
            // pressure serves as the stream pressure for the abstract overload.
            IPhase basePhase = null;

            try
            {
                basePhase = Stream.GetPhaseByID(0);
                return this.CalculateBubblePoint(Stream, basePhase.Pressure.Value);
            }
            catch (Exception E)
            {
                throw new Exception("CalculateBubblePoint failed. ", E);
            }
        }

        public double CalculateCriticalPressure(IFlowStream Stream, PhaseType PT)
        {
            try
            {
                throw new Exception("Critical Pressure Not Yet Implemented");
            }
            catch (Exception E)
            {
                throw E;
            }
        }

        public double CalculateDewPoint(IFlowStream Stream)
        {
            // Phase 0 holds the overall state, so its pressure is passed to the abstract dew point
            // overload.
            IPhase basePhase = null;

            try
            {
                basePhase = Stream.GetPhaseByID(0);
                return this.CalculateDewPoint(Stream, basePhase.Pressure.Value);
            }
            catch (Exception E)
            {
                throw new Exception("CalculateDewPoint failed. ", E);
            }
        }

        /// <summary>
        /// Estimates Cv of the PT phase by finite differences on a stream obtained from
        /// Stream.Clone. First it searches for a temperature step at constant pressure that
        /// actually changes density, then applies a pressure step at constant temperature, and
        /// combines both slopes with Cp. If no temperature step up to 2 changes density, it returns
        /// the Cv already on the phase. Any negative result is replaced by Cp.
        /// </summary>
        public double CalculateCv(IFlowStream Stream, PhaseType PT)
        {
            IPhase streamPhase = Stream.GetPhaseByType(PT);
            double oldPressure = streamPhase.Pressure.Value;
            double oldDensity = streamPhase.Density.Value;
            double presentDensity = oldDensity;
            double flashDensity = oldDensity;
            double oldTemperature = streamPhase.Temperature.Value;

            // Default pressure step for the pressure slope; a Liquid phase switches to +1000
            // below, and every other phase type keeps this negative step.
            double pressureStep = -100.0;
            IFlowStream spareStream = (IFlowStream)Stream.Clone();
            double cv = 0;
            bool firstLoopFlag = false;

            bool done = false;
            int loopTime;
            double tempChange = RealValue.FEMPTY;
            double tempChangeX = RealValue.FEMPTY;
            bool endLoop;
            bool areWePhases = false;
            double vapourFraction;

            areWePhases = false;

            // The search direction depends on how close the phase is to a single phase. Below 1e-4
            // vapour fraction it steps down by 0.1, above 0.99999 it steps up by 0.1, and in
            // between tempChangeX keeps RealValue.FEMPTY.
            vapourFraction = spareStream.GetPhaseByType(PT).MolarVapourFraction.Value;
            if (vapourFraction < 1e-4)
            {
                tempChangeX = -1e-1;
            }
            else if (vapourFraction > 9.9999e-01)
            {
                tempChangeX = 1e-1;
            }

            firstLoopFlag = true;

            done = false;
            loopTime = 0;
            // Each normal pass grows the offset linearly: with tempChangeX = -0.1 the offsets are
            // -0.1, -0.2, -0.3 and so on. The loop ends when density moves by more than 1e-6 from
            // the original, or when the offset exceeds 2 in magnitude.
            while (!done)
            {
                if (!areWePhases)
                {
                    loopTime = loopTime + 1;
                    tempChange = tempChangeX*loopTime;
                }
                else
                {
                    // After the first two-phase result, the step direction flips for later passes.
                    // tempChange is not recomputed on this pass, so the same offset is flashed
                    // once more before the new direction applies.
                    tempChangeX = tempChangeX*(-1);
                    areWePhases = false;
                }
                endLoop = Math.Abs(tempChange) > 2;
                if (endLoop)
                {
                    break;
                }

                this.FlashStream(spareStream, FlashType.PTFlash, oldPressure, oldTemperature + tempChange);
                presentDensity = spareStream.GetPhaseByType(PT).Density.Value;
                vapourFraction = spareStream.GetPhaseByType(PT).MolarVapourFraction.Value;
                // Only the first flash that lands strictly between vapour fraction 0 and 1
                // triggers the reversal; clearing firstLoopFlag prevents a second reversal.
                if (((vapourFraction > 0)
                     && (vapourFraction < 1))
                    && ((!areWePhases)
                        && (firstLoopFlag != false)))
                {
                    areWePhases = true;
                    firstLoopFlag = false;
                    continue;
                }

                // A density change above 1e-6 means the temperature offset is large enough to give
                // a usable slope, so the search stops with done set.
                if (Math.Abs(presentDensity - oldDensity) > 1e-6)
                {
                    done = true;
                    break;
                }
            }

            if (done)
            {
                // dVdTSquared is the squared slope of specific volume with temperature,
                // (d(1/rho)/dT)^2. With the pressure slope dVdP it gives
                // Cv = Cp + T*(dv/dT)^2/(dv/dP) as written.
                // For example, with dv/dT=1e-3, dv/dP=-1e-5 and T=300: Cv = Cp + 300*1e-6/-1e-5 =
                // Cp - 30.
                double dVdTSquared = Math.Pow((1.0/presentDensity - 1.0/oldDensity)/tempChange, 2);
                // Example: a Liquid phase at pressure 200000 is reflashed at 201000, while any
                // other phase type is reflashed at 199900.
                if (PT == PhaseType.Liquid)
                {
                    pressureStep = 10.0*100.0;
                }

                this.ReflashStreamWithSameComposition(
                    spareStream, FlashType.PTFlash, oldPressure + pressureStep, oldTemperature);
                flashDensity = spareStream.GetPhaseByType(PT).Density.Value;
                // If the pressure step leaves density unchanged, dividing by dVdP would divide by
                // zero, so Cp is returned unchanged.
                if (Math.Abs(flashDensity - oldDensity) < 1e-6)
                {
                    cv = streamPhase.Cp.Value;
                }
                else
                {
                    double dVdP = (1.0/flashDensity - 1.0/oldDensity)/pressureStep;
                    cv = streamPhase.Cp.Value + oldTemperature*dVdTSquared/dVdP;
                }
            }
            else
            {
                // No temperature offset changed density, so the Cv already stored on the original
                // stream's phase is returned, subject to the negativity check below.
                cv = Stream.GetPhaseByType(PT).Cv.Value;
            }

            // A negative estimate falls back to Cp. For instance, Cp = 20 with the correction of
            // -30 from the example above gives -10, so 20 is returned.
            if (cv < 0.0)
            {
                cv = streamPhase.Cp.Value;
            }

            return cv;
        }

        /// <summary>
        /// Finite-difference slope of molar density, which is density divided by molecular weight,
        /// against pressure. Unlike CalculateCv, it flashes Stream itself. At the end it writes the
        /// original pressure and temperature back into phase 0 without flashing again.
        /// </summary>
        public double CalculateDRhoDP(IFlowStream Stream, PhaseType PT)
        {
            double chgP = -100.0;
            double oldP = Stream.GetPhaseByID(0).Pressure.Value;
            double oldT = Stream.GetPhaseByID(0).Temperature.Value;

            this.FlashStream(Stream, FlashType.PTFlash, oldP, oldT);
            double vapourFraction = Stream.GetPhaseByID(0).MolarVapourFraction.Value;

            // Step size depends on the phase-0 vapour fraction. Below 0.5 the step is +100. Above
            // 0.99999 it is -oldP/1000, but never smaller than 100 in magnitude: oldP = 500000
            // gives -500, while oldP = 50000 gives -50, raised to -100. Below 1e-5 it is +1000.
            // Otherwise it stays -100.
            if (vapourFraction < 0.5)
            {
                chgP = -chgP;
            }

            if (vapourFraction > 0.99999)
            {
                chgP = -oldP/1000.0;
                if (chgP > -100.0)
                {
                    chgP = -100.0;
                }
            }

            if (vapourFraction < 1e-5)
            {
                chgP = 1000.0;
            }

            // Molar density at the reference point, read after the reference flash so both points
            // come from the same flash routine.
            double rho0 = Stream.GetPhaseByType(PT).Density.Value/Stream.GetPhaseByType(PT).MolecularWeight.Value;

            this.ReflashStreamWithSameComposition(Stream, FlashType.PTFlash, oldP + chgP, oldT);
            double dRhoDP = (Stream.GetPhaseByType(PT).Density.Value/Stream.GetPhaseByType(PT).MolecularWeight.Value -
                             rho0)/chgP;

            // Only the phase-0 pressure and temperature are put back; the phases keep the values
            // from the shifted reflash.
            Stream.GetPhaseByID(0).Pressure.Value = oldP;
            Stream.GetPhaseByID(0).Temperature.Value = oldT;

            return dRhoDP;
        }

        /// <summary>
        /// Same scheme as CalculateDRhoDP, but stepping temperature at constant pressure. The step
        /// is +0.1 when the phase-0 vapour fraction is at least 0.5, -0.1 below 0.5, and -1.0 below
        /// 1e-5; for example, a phase at vapour fraction 0 is reflashed 1.0 lower.
        /// </summary>
        public double CalculateDRhoDT(IFlowStream Stream, PhaseType PT)
        {
            double chgT = 0.1;
            double oldP = Stream.GetPhaseByID(0).Pressure.Value;
            double oldT = Stream.GetPhaseByID(0).Temperature.Value;

            this.FlashStream(Stream, FlashType.PTFlash, oldP, oldT);
            double vapourFraction = Stream.GetPhaseByID(0).MolarVapourFraction.Value;

            if (vapourFraction < 0.5)
            {
                chgT = -chgT;
                if (vapourFraction < 1e-5)
                {
                    chgT = -1.0;
                }
            }

            double rho0 = Stream.GetPhaseByType(PT).Density.Value/Stream.GetPhaseByType(PT).MolecularWeight.Value;

            this.ReflashStreamWithSameComposition(Stream, FlashType.PTFlash, oldP, oldT + chgT);
            double dRhoDT = (Stream.GetPhaseByType(PT).Density.Value/Stream.GetPhaseByType(PT).MolecularWeight.Value -
                             rho0)/chgT;

            // Restores the phase-0 state values only; no further flash is done, so phases 1 and up
            // still reflect the shifted temperature.
            Stream.GetPhaseByID(0).Pressure.Value = oldP;
            Stream.GetPhaseByID(0).Temperature.Value = oldT;

            return dRhoDT;
        }

        /// <summary>
        /// Reads the flash specification from phase 0 through GetData (for example, PHFlash yields
        /// pressure then enthalpy) and forwards it to the abstract overload. Any failure is wrapped
        /// with the method name.
        /// </summary>
        public double CalculateProperty(IFlowStream Stream, PropertyType RT, PhaseType PT, FlashType FT)
        {
            double data1 = RealValue.UNDEFINED;
            double data2 = RealValue.UNDEFINED;

            try
            {
                GetData(Stream, FT, out data1, out data2);

                return CalculateProperty(Stream, RT, PT, FT, data1, data2);
            }
            catch (Exception E)
            {
                throw new Exception("CalculateProperty failed. ", E);
            }
        }

        /// <summary>
        /// Same pattern as the CalculateProperty overload: the specification comes from phase 0
        /// through GetData, and any failure is wrapped with the method name.
        /// </summary>
        public double CalculateSurfaceTension(IFlowStream Stream, PhaseType PT, FlashType FT)
        {
            double data1 = RealValue.UNDEFINED;
            double data2 = RealValue.UNDEFINED;

            try
            {
                GetData(Stream, FT, out data1, out data2);
                return CalculateSurfaceTension(Stream, PT, FT, data1, data2);
            }
            catch (Exception E)
            {
                throw new Exception("CalculateSurfaceTension failed. ", E);
            }
        }

        /// <summary>
        /// Reflashes the stream at its own phase-0 specification; a flash type that GetData does
        /// not list passes 0.0 for both values.
        /// </summary>
        public void FlashStream(IFlowStream Stream, FlashType FT)
        {
            double data1 = RealValue.UNDEFINED;
            double data2 = RealValue.UNDEFINED;

            try
            {
                GetData(Stream, FT, out data1, out data2);
                FlashStream(Stream, FT, data1, data2);
            }
            catch (Exception E)
            {
                throw new Exception("FlashStream Failed", E);
            }
        }

        /// <summary>
        /// The requested values equal the stream's current phase-0 values. So when mReady is true
        /// after the Check step and the zone is positive, every relative difference is zero and
        /// mDoFlash ends false. The exceptions are a zero or RealValue.FEMPTY value, or a stream
        /// with no phases.
        /// </summary>
        public void ReflashStreamWithSameComposition(IFlowStream Stream, FlashType FT)
        {
            double data1 = RealValue.UNDEFINED;
            double data2 = RealValue.UNDEFINED;

            try
            {
                GetData(Stream, FT, out data1, out data2);
                ReflashStreamWithSameComposition(Stream, FT, data1, data2);
            }
            catch (Exception E)
            {
                throw new Exception("ReflashStreamWithSameComposition Failed", E);
            }
        }

        /// <summary>
        /// Decides whether a reflash is needed but performs no flash itself. It reruns Check when
        /// the stream identity has changed or the component-change mode demands it. It then
        /// compares the requested specification with the current phase-0 values and leaves the
        /// answer in mDoFlash.
        /// </summary>
        public virtual void ReflashStreamWithSameComposition(IFlowStream Stream, FlashType FT, double data1, double data2)
        {
            try
            {
                this.mDoFlash = true;

                if (Stream.StreamID != this.mLastStreamID)
                {
                    this.mReady = false;
                }

                // AlwaysCheckForIdenticalStreamId forces Check on every call, even for the same
                // stream with mReady still set.
                if ((this.mChangedComps == ChangedComponentsActionEnum.AlwaysCheckForIdenticalStreamId) || (!this.mReady))
                {
                    this.Check(Stream);
                }

                if (this.mZone > 0.0)
                {
                    if (this.mReady)
                    {
                        IPhase basePhase = Stream.GetPhaseByID(0);
                        double tmpData1, tmpData2;

                        // Reads the current values of the two specified variables from phase 0, in
                        // the same order GetData uses. HVFlash is not listed here, so with the
                        // zone active it reaches the default and throws.
                        switch (FT)
                        {
                            case FlashType.PTFlash:
                                tmpData1 = basePhase.Pressure.Value;
                                tmpData2 = basePhase.Temperature.Value;
                                break;
                            case FlashType.PHFlash:
                                tmpData1 = basePhase.Pressure.Value;
                                tmpData2 = basePhase.Enthalpy.Value;
                                break;
                            case FlashType.PSFlash:
                                tmpData1 = basePhase.Pressure.Value;
                                tmpData2 = basePhase.Entropy.Value;
                                break;
                            case FlashType.PVFlash:
                                tmpData1 = basePhase.Pressure.Value;
                                tmpData2 = basePhase.MolarVapourFraction.Value;
                                break;
                            case FlashType.THFlash:
                                tmpData1 = basePhase.Temperature.Value;
                                tmpData2 = basePhase.Enthalpy.Value;
                                break;
                            case FlashType.TSFlash:
                                tmpData1 = basePhase.Temperature.Value;
                                tmpData2 = basePhase.Entropy.Value;
                                break;
                            case FlashType.TVFlash:
                                tmpData1 = basePhase.Temperature.Value;
                                tmpData2 = basePhase.MolarVapourFraction.Value;
                                break;
                            default:
                                throw new Exception("Unsupport flash type detected. ");

                        }

                        // Zero and RealValue.FEMPTY are excluded because the current values are
                        // the divisors. Example with mZone = 0.001: current pressure 100000
                        // against a requested 100050 gives 0.0005, and temperature 300 against
                        // 300.2 gives about 0.00067. Both are within the zone, so mDoFlash becomes
                        // false.
                        if (tmpData1 != RealValue.FEMPTY && tmpData1 != 0.0 &&
                            tmpData2 != RealValue.FEMPTY && tmpData2 != 0.0 &&
                            Math.Abs((tmpData1 - data1)/tmpData1) <= this.mZone && 
                            Math.Abs((tmpData2 - data2)/tmpData2) <= this.mZone &&
                            Stream.NumberOfPhases>0)
                        {
                            this.mDoFlash = false;
                        }

                    }
                }

            }
            catch (Exception E)
            {
                throw new Exception("ReflashStream failed. " , E);
            }
        }

        /// <summary>
        /// Merges Phases into NewPhase as one Liquid. State parameters come first, then
        /// mass-weighted heat capacities, transport properties and molar-weighted composition.
        /// GetOverallStateParameters must run first because it sets NewPhase.MassFraction, the
        /// divisor for Cp and Cv.
        /// </summary>
        public virtual void CombinePhases(IPhase[] Phases, IPhase NewPhase)
        {
            double[] tmp = null;
            int i = RealValue.EMPTY;
            int nComps = RealValue.EMPTY;
            double ci = 0.0;

            try
            {
                this.GetOverallStateParameters(Phases, NewPhase);

                double ctemp = 0.0, ctempv = 0.0;
                for (i = 0; i < Phases.GetLength(0); i++)
                {
                    ctemp += Phases[i].MassFraction.Value * Phases[i].Cp.Value;
                    ctempv += Phases[i].MassFraction.Value * Phases[i].Cv.Value;

                }
                // Example: mass fractions 0.3 and 0.2 with Cp 2 and 4 give (0.6 + 0.8) / 0.5 =
                // 2.8.
                NewPhase.Cp.Value = ctemp / NewPhase.MassFraction.Value;
                NewPhase.Cv.Value = ctempv / NewPhase.MassFraction.Value;

                // The merged phase is typed Liquid whatever the input types are, including inputs
                // typed Aqueous.
                NewPhase.PhaseType = PhaseType.Liquid;

                // With three inputs this calls CombinePhases again on subsets, which rewrites
                // NewPhase's state values and composition; the composition loop below then
                // recomputes the composition from all inputs.
                this.CombineTransportProperty(Phases, NewPhase);

                // Every input must have at least NewPhase.NumberOfCompounds component entries, in
                // the same component order.
                nComps = NewPhase.NumberOfCompounds;
                tmp = new double[nComps];
                ci = 0.0;
                // Component amounts are weighted by each phase's MolarFraction and renormalised by
                // their sum ci. Example: MolarFraction 0.6 and 0.4 with compositions [0.5, 0.5]
                // and [1, 0] give [0.7, 0.3] and ci = 1.
                for (i = 0; i < nComps; i++)
                {
                    tmp[i] = 0.0;
                    for (int j = 0; j < Phases.GetLength(0); j++)
                    {
                        tmp[i] += Phases[j].ComponentMoleFractions[i].Value * Phases[j].MolarFraction.Value;
                    }
                    ci = ci + tmp[i];
                }
                for (i = 0; i < nComps; i++)
                {
                    NewPhase.ComponentMoleFractions[i].Value = tmp[i] / ci;
                }
            }
            catch (Exception E)
            {
                throw new Exception("CombinePhases Failed", E);
            }
        }

        /// <summary>
        /// Sets Viscosity, Conductivity and SurfaceTension on NewPhase. Three or more inputs are
        /// reduced to two by merging a pair first. Two inputs use the rule chosen by mCM, and only
        /// entries 0 and 1 are read in that case.
        /// </summary>
        public virtual void CombineTransportProperty(IPhase[] Phases, IPhase NewPhase)
        {
            IPhase hphs = null;
            IPhase wphs = null;
            IPhase ophs = null;
            double waterTolerance = 0.018016;

            try
            {
                // Only indices 0 to 2 are used. The first phase whose molecular weight is within
                // 0.018016 of 18.016, or that is typed Aqueous, is kept apart; the other two are
                // merged into hphs, and then the kept phase and hphs are merged into NewPhase. If
                // none matches, phases 0 and 1 form hphs and phase 2 is kept apart.
                if (Phases.GetLength(0) > 2)
                {
                    hphs = new Phase(Phases[0].NumberOfCompounds);
                    IPhase[] tmpphs = new Phase[2], tmpphs1 = new Phase[2];
                    if ((Math.Abs(Phases[0].MolecularWeight.Value - 18.016) < waterTolerance) || Phases[0].PhaseType == PhaseType.Aqueous)
                    {
                        wphs = Phases[0];
                        tmpphs[0] = Phases[1];
                        tmpphs[1] = Phases[2];
                        CombinePhases(tmpphs, hphs);
                        tmpphs1[0] = wphs;
                    }
                    else if ((Math.Abs(Phases[1].MolecularWeight.Value - 18.016) < waterTolerance) || Phases[1].PhaseType == PhaseType.Aqueous)
                    {
                        wphs = Phases[1];
                        tmpphs[0] = Phases[0];
                        tmpphs[1] = Phases[2];
                        CombinePhases(tmpphs, hphs);
                        tmpphs1[0] = wphs;
                    }
                    else if ((Math.Abs(Phases[2].MolecularWeight.Value - 18.016) < waterTolerance) || Phases[2].PhaseType == PhaseType.Aqueous)
                    {
                        wphs = Phases[2];
                        tmpphs[0] = Phases[0];
                        tmpphs[1] = Phases[1];
                        CombinePhases(tmpphs, hphs);
                        tmpphs1[0] = wphs;
                    }
                    else
                    {
                        tmpphs[0] = Phases[0];
                        tmpphs[1] = Phases[1];
                        CombinePhases(tmpphs, hphs);
                        tmpphs1[0] = Phases[2];
                    }
                    tmpphs1[1] = hphs;
                    CombinePhases(tmpphs1, NewPhase);
                }
                else
                {
                    // If either viscosity is RealValue.FEMPTY, NewPhase keeps its current
                    // transport values untouched.
                    if (Phases[0].Viscosity.Value == Constants.RealValue.FEMPTY || Phases[1].Viscosity.Value == Constants.RealValue.FEMPTY)
                    {
                        return;
                    }

                    // DoNotCombine shares the next case's branch, so a merged liquid still gets
                    // transport properties even when UpdateOverallPhase keeps the phases separate.
                    switch (this.mCM)
                    {
                        case CombinationMethodForLiquidPhases.DoNotCombine:
                        case CombinationMethodForLiquidPhases.HysysMethodForWater_Oil:

                            // The first of the two phases that passes the molecular-weight or
                            // Aqueous test becomes wphs and the other becomes ophs. If neither
                            // passes, wphs stays null and the non-polar mixing branch below runs.
                            if ((Math.Abs(Phases[0].MolecularWeight.Value - 18.016) < waterTolerance) || Phases[0].PhaseType == PhaseType.Aqueous)
                            {
                                wphs = Phases[0];
                                ophs = Phases[1];
                            }
                            else if ((Math.Abs(Phases[1].MolecularWeight.Value - 18.016) < waterTolerance) || Phases[1].PhaseType == PhaseType.Aqueous)
                            {
                                wphs = Phases[1];
                                ophs = Phases[0];
                            }

                            if (wphs != null)
                            {
                                IEmulsionViscosityCorrelation cor = this.mEmulsionViscosityCorrelation;

                                if (cor == null)
                                {
                                    cor = new HYSYSEmulsionViscosityCorrelation();
                                }

                                NewPhase.Viscosity.Value = cor.EmulsionViscosity(ophs, wphs);

                                // rv scales the viscosity ratio by the square root of the density
                                // ratio. Example: equal viscosities and densities give rv = 1, and
                                // the conductivity formula reduces to 2*k1*k2/(k1 + k2);
                                // conductivities 0.6 and 0.15 then give 0.24.
                                double rv = wphs.Viscosity.Value/ophs.Viscosity.Value*Math.Sqrt(ophs.Density.Value/wphs.Density.Value);

                                NewPhase.Conductivity.Value = ophs.Conductivity.Value*wphs.Conductivity.Value*
                                                              ((rv + 1.0)/(ophs.Conductivity.Value*rv + wphs.Conductivity.Value));

                                // Surface tension is taken whole from the phase with the larger
                                // volume share, computed as MassFraction/Density over the sum.
                                // Example: mass fractions 0.5 each at densities 1000 and 800 give
                                // wphs a share of 0.0005/0.001125 ≈ 0.44, so ophs supplies it. A
                                // share of exactly 0.5 also goes to ophs.
                                if (wphs.MassFraction.Value/wphs.Density.Value/
                                    (wphs.MassFraction.Value/wphs.Density.Value + ophs.MassFraction.Value/ophs.Density.Value) >
                                    0.5)
                                {
                                    NewPhase.SurfaceTension.Value = wphs.SurfaceTension.Value;
                                    break;
                                }

                                NewPhase.SurfaceTension.Value = ophs.SurfaceTension.Value;
                                break;

                            }
                            else
                            {
                                NewPhase.Viscosity.Value = ViscosityCalculator.NonPolarMixingViscosity(Phases[0], Phases[1]);

                                // rv here is the volume share of Phases[0], used to blend
                                // conductivity and surface tension linearly. Example: 0.5/1000
                                // against 0.5/800 gives rv ≈ 0.444, so conductivities 0.6 and 0.15
                                // blend to about 0.35.
                                double rv = Phases[0].MassFraction.Value/Phases[0].Density.Value;
                                rv /= Phases[0].MassFraction.Value/Phases[0].Density.Value +
                                      Phases[1].MassFraction.Value/Phases[1].Density.Value;

                                NewPhase.Conductivity.Value = Phases[0].Conductivity.Value*rv +
                                                              Phases[1].Conductivity.Value*(1.0 - rv);

                                NewPhase.SurfaceTension.Value = Phases[0].SurfaceTension.Value*rv +
                                                                Phases[1].SurfaceTension.Value*(1.0 - rv);
                                break;

                            }

                        // Every other method uses volume-weighted viscosity and the same
                        // volume-share blending for conductivity and surface tension.
                        default:
                            double Ratio = Phases[0].MassFraction.Value/Phases[0].Density.Value;
                            Ratio /= Phases[0].MassFraction.Value/Phases[0].Density.Value +
                                     Phases[1].MassFraction.Value/Phases[1].Density.Value;

                            NewPhase.Viscosity.Value = ViscosityCalculator.VolumeWeightedViscosity(Phases[0], Phases[1]);

                            NewPhase.Conductivity.Value = Phases[0].Conductivity.Value*Ratio +
                                                          Phases[1].Conductivity.Value*(1.0 - Ratio);

                            NewPhase.SurfaceTension.Value = Phases[0].SurfaceTension.Value*Ratio +
                                                            Phases[1].SurfaceTension.Value*(1.0 - Ratio);
                            break;

                    }
                }

            }
            catch (Exception E)
            {
                throw new Exception("CombineTransportProperty Failed", E);
            }
        }
        #endregion

        //-Protected-methods---
        #region Protected Methods
        protected void GetData(IFlowStream Stream, FlashType FT, out double data1, out double data2)
        {
            try
            {
                switch (FT)
                {
                    case FlashType.PHFlash:
                        data1 = Stream.GetPhaseByID(0).Pressure.Value;
                        data2 = Stream.GetPhaseByID(0).Enthalpy.Value;
                        break;
                    case FlashType.PTFlash:
                        data1 = Stream.GetPhaseByID(0).Pressure.Value;
                        data2 = Stream.GetPhaseByID(0).Temperature.Value;
                        break;
                    case FlashType.HVFlash:
                        data1 = Stream.GetPhaseByID(0).Enthalpy.Value;
                        data2 = Stream.GetPhaseByID(0).MolarVapourFraction.Value;
                        break;
                    case FlashType.PSFlash:
                        data1 = Stream.GetPhaseByID(0).Pressure.Value;
                        data2 = Stream.GetPhaseByID(0).Entropy.Value;
                        break;
                    case FlashType.PVFlash:
                        data1 = Stream.GetPhaseByID(0).Pressure.Value;
                        data2 = Stream.GetPhaseByID(0).MolarVapourFraction.Value;
                        break;
                    case FlashType.THFlash:
                        data1 = Stream.GetPhaseByID(0).Temperature.Value;
                        data2 = Stream.GetPhaseByID(0).Enthalpy.Value;
                        break;
                    case FlashType.TSFlash:
                        data1 = Stream.GetPhaseByID(0).Temperature.Value;
                        data2 = Stream.GetPhaseByID(0).Entropy.Value;
                        break;
                    case FlashType.TVFlash:
                        data1 = Stream.GetPhaseByID(0).Temperature.Value;
                        data2 = Stream.GetPhaseByID(0).MolarVapourFraction.Value;
                        break;
                    default:
                        data1 = 0.0;
                        data2 = 0.0;
                        break;
                }
            }
            catch (Exception E)
            {
                throw E;
            }
        }

        /// <summary>
        /// Builds overall values from phase values. Molar fractions are summed, molecular weight is
        /// the molar average, enthalpy, entropy and internal energy are mass averages, and density
        /// comes from summed specific volumes. Temperature and pressure are copied from Phases[0];
        /// the other phases' values are not read for them.
        /// </summary>
        protected virtual void GetOverallStateParameters(IPhase[] Phases, IPhase OverallPhase)
        {
            double v = RealValue.UNDEFINED;
            double h = RealValue.UNDEFINED;
            double s = RealValue.UNDEFINED;
            int i = RealValue.EMPTY;
            double u = RealValue.UNDEFINED;
            int n = RealValue.EMPTY;
            double m = RealValue.UNDEFINED;
            double nmw=0;
            double nmf=0;

            try
            {
                n = Phases.GetLength(0);
                h = 0.0;
                s = 0.0;
                u = 0.0;
                m = 0.0;
                v = 0.0;
                nmw = 0;
                nmf = 0;

                for (i = 0; i < n; i++)
                {
                    nmw = nmw + Phases[i].MolecularWeight.Value * Phases[i].MolarFraction.Value;
                    nmf += Phases[i].MolarFraction.Value;
                    h = h + Phases[i].Enthalpy.Value * Phases[i].MassFraction.Value;
                    s = s + Phases[i].Entropy.Value * Phases[i].MassFraction.Value;
                    u = u + Phases[i].InternalEnergy.Value * Phases[i].MassFraction.Value;

                    // Example: mass fractions 0.4 and 0.6 at densities 800 and 1000 give v =
                    // 0.0005 + 0.0006 = 0.0011 and an overall density of 0.4+0.6 over 0.0011,
                    // about 909.
                    v = v + Phases[i].MassFraction.Value/Phases[i].Density.Value;
                    m = m + Phases[i].MassFraction.Value;

                }
                OverallPhase.MolarFraction.Value = nmf;
                OverallPhase.MolecularWeight.Value = nmw / nmf;
                // Averages are divided by the summed mass fraction m, so inputs whose fractions
                // sum to less than 1 still give proper averages. MassFraction of the result is set
                // to that sum, and CombinePhases relies on it.
                h = h / m;
                s = s / m;
                u = u / m;
                OverallPhase.Density.Value = m / v;
                OverallPhase.Enthalpy.Value = h;
                OverallPhase.Entropy.Value = s;
                OverallPhase.InternalEnergy.Value = u;
                // With an empty array the divisions above yield NaN, and reading Phases[0] then
                // throws, which reaches the caller.
                OverallPhase.Temperature.Value = Phases[0].Temperature.Value;
                OverallPhase.Pressure.Value = Phases[0].Pressure.Value;
                OverallPhase.MassFraction.Value = m;

            }
            catch (Exception E)
            {
                throw E;
            }
        }

        /// <summary>
        /// Post-processes a flashed stream: it retags aqueous phases, recomputes mass fractions,
        /// and merges liquid phases by ActiveCount and mCM. When mCalculatedPhases is not
        /// VapourLiquid, it pads the stream through the AdjustEquilibriumPhases helpers. It then
        /// rebuilds phase 0 from the remaining phases. More than three active phases, or a
        /// prediction of several vapour phases, raises an exception.
        /// </summary>
        protected virtual void UpdateOverallPhase(IFlowStream Stream, int ActiveCount)
        {
            bool finite = false;
            int i = RealValue.EMPTY, j = RealValue.EMPTY, k = RealValue.EMPTY, l = RealValue.UNDEFINED, nph = RealValue.EMPTY;
            IPhase[] aphs = null;
            IPhase basePhase = null;
            IPhase aphase = null;
            IPhase[] newphases = null;
            IPhase[] doubleps = null;
            IPhase[] tphases = null;
            IPhase[] mixedphs = null;
            bool[] arrFlag = new bool[ActiveCount];

            double totalMW = Constants.RealValue.EMPTY;

            int nLiquidPhases = -1;

            try
            {
                nph = Stream.NumberOfPhases;

                // Phases reported by IsTrueAqueous are retagged Aqueous before the count below, so
                // they count as liquid. The cast requires each phase to be a concrete Phase.
                for (i = 0; i < nph; i++)
                {
                    aphase = Stream.GetPhaseByID(i + 1);
                    if (((Phase)aphase).IsTrueAqueous())
                    {
                        aphase.PhaseType = PhaseType.Aqueous;
                    }
                }

                nLiquidPhases = 0;

                nph = Stream.NumberOfPhases;

                totalMW = 0;

                for (i = 0; i < nph; i++)
                {
                    aphase = Stream.GetPhaseByID(i + 1);

                    // totalMW is the molar-average molecular weight over all phases, and each mass
                    // fraction follows as MW*x/totalMW. Example: MW 20 and 100 at molar fraction
                    // 0.5 each give totalMW 60 and mass fractions of about 0.167 and 0.833.
                    totalMW = totalMW + aphase.MolecularWeight.Value * aphase.MolarFraction.Value;

                    if (aphase.PhaseType == PhaseType.Liquid || aphase.PhaseType == PhaseType.Aqueous)
                    {
                        arrFlag[i] = true;
                        nLiquidPhases++;
                    }
                    else
                    {
                        arrFlag[i] = false;
                    }
                }

                for (i = 0; i < nph; i++)
                {
                    aphase = Stream.GetPhaseByID(i + 1);
                    aphase.MassFraction.Value = aphase.MolecularWeight.Value * aphase.MolarFraction.Value;
                    aphase.MassFraction.Value = aphase.MassFraction.Value / totalMW;
                }

                basePhase = Stream.GetPhaseByID(0);

                // A single active phase takes the whole stream: its fractions are set to 1, and
                // the base vapour fraction becomes 1 or 0 by its type. finite is set, so the
                // overall rebuild at the end is skipped for this case.
                if (ActiveCount < 2)
                {
                    newphases = new Phase[1];

                    newphases[0] = Stream.GetPhaseByID(1);
                    newphases[0].MolarFraction.Value = 1.0;
                    newphases[0].MassFraction.Value = 1.0;

                    newphases[0].CopyStateParameters(basePhase);

                    if (newphases[0].PhaseType == PhaseType.Vapour)
                    {
                        basePhase.MolarVapourFraction.Value = 1.0;

                    }
                    else
                    {
                        basePhase.MolarVapourFraction.Value = 0.0;
                    }
                    finite = true;
                    Stream.CombinedLiquidPhase = null;

                    if (this.mCalculatedPhases != CalculatedPhasesEnum.VapourLiquid)
                    {
                        AdjustEquilibriumPhases1(Stream);
                    }
                }
                else if (ActiveCount == 2)
                {
                    newphases = new Phase[2];
                    newphases[0] = (IPhase)Stream.GetPhaseByID(1).Clone();
                    newphases[1] = (IPhase)Stream.GetPhaseByID(2).Clone();

                    // Two phases of the same type, or two liquid-like phases of different types
                    // such as Liquid and Aqueous, are merged; two vapour phases are rejected.
                    if (newphases[0].PhaseType == newphases[1].PhaseType || nLiquidPhases > 1)
                    {
                        if (newphases[0].PhaseType == PhaseType.Vapour)
                        {
                            throw new Exception("Prediction Of Multiple Vapour Phases");
                        }
                        else
                        {
                            mixedphs = new Phase[1];
                            mixedphs[0] = (IPhase)Stream.GetPhaseByID(1).Clone();

                            CombinePhases(newphases, mixedphs[0]);
                            Stream.CombinedLiquidPhase = mixedphs[0];
                            // The stream collapses to one phase unless mCM is DoNotCombine and the
                            // pair is not two Liquid phases. In that case, for example Liquid plus
                            // Aqueous, both phases stay but CombinedLiquidPhase still holds the
                            // merge.
                            if ((this.mCM != CombinationMethodForLiquidPhases.DoNotCombine) || (newphases[0].PhaseType == PhaseType.Liquid && newphases[1].PhaseType == PhaseType.Liquid))
                            {

                                Stream.NumberOfPhases = 1;
                                Stream.SetPhaseValueByID(1, mixedphs[0]);
                            }
                        }
                    }
                    else
                    {
                        Stream.CombinedLiquidPhase = null;
                    }


                    if (this.mCalculatedPhases != CalculatedPhasesEnum.VapourLiquid)
                    {

                        if (Stream.NumberOfPhases == 1)
                        {
                            AdjustEquilibriumPhases1(Stream);
                        }
                        else
                        {
                            AdjustEquilibriumPhases2(Stream);
                        }
                    }
                    finite = false;
                }
                else if (ActiveCount == 3)
                {
                    newphases = new Phase[3];
                    newphases[0] = (IPhase)Stream.GetPhaseByID(1).Clone();
                    newphases[1] = (IPhase)Stream.GetPhaseByID(2).Clone();
                    newphases[2] = (IPhase)Stream.GetPhaseByID(3).Clone();

                    // When all three phases have one type, vapour is rejected; otherwise all three
                    // are merged into CombinedLiquidPhase, and the stream collapses to one phase
                    // only when mCM is not DoNotCombine.
                    if (newphases[0].PhaseType == newphases[1].PhaseType && newphases[1].PhaseType == newphases[2].PhaseType)
                    {
                        if (newphases[0].PhaseType == PhaseType.Vapour)
                        {
                            throw new Exception("Prediction Of Multiple Vapour Phases");
                        }
                        else
                        {
                            tphases = new Phase[1];
                            tphases[0] = (IPhase)Stream.GetPhaseByID(1).Clone();
                            CombinePhases(newphases, tphases[0]);
                            Stream.CombinedLiquidPhase = tphases[0];
                            if ((this.mCM != CombinationMethodForLiquidPhases.DoNotCombine))
                            {
                                Stream.NumberOfPhases = 1;
                                Stream.SetPhaseValueByID(1, tphases[0]);
                            }
                        }
                    }
                    else if (nLiquidPhases == 2)
                    {
                        // With two liquid-like phases among three, the flags pick the liquid pair
                        // i, j and the remaining phase k. The block below runs only when i differs
                        // from RealValue.EMPTY, the value it holds before the pair search.
                        i = RealValue.EMPTY;
                        j = RealValue.EMPTY;
                        if (arrFlag[0] && arrFlag[1])
                        {
                            i = 0;
                            j = 1;
                            k = 2;
                        }
                        if (arrFlag[0] && arrFlag[2])
                        {
                            i = 0;
                            j = 2;
                            k = 1;
                        }
                        if (arrFlag[1] && arrFlag[2])
                        {
                            i = 1;
                            j = 2;
                            k = 0;
                        }

                        if (i != RealValue.EMPTY)
                        {
                            if (newphases[i].PhaseType == PhaseType.Vapour)
                            {
                                throw new Exception("Prediction Of Multiple Vapour Phases");
                            }
                            else
                            {
                                // Example: flags [true, false, true] give i = 0, j = 2 and k = 1.
                                // When the stream collapses, slot 1 holds a clone of phase k and
                                // slot 2 holds the merged pair.
                                tphases = new Phase[2];

                                tphases[0] = (IPhase)newphases[k].Clone();

                                doubleps = new Phase[2];
                                doubleps[0] = newphases[i];
                                doubleps[1] = newphases[j];

                                tphases[1] = (IPhase)newphases[i].Clone();
                                CombinePhases(doubleps, tphases[1]);
                                Stream.CombinedLiquidPhase = tphases[1];
                                if ((this.mCM != CombinationMethodForLiquidPhases.DoNotCombine) || (newphases[i].PhaseType == PhaseType.Liquid && newphases[j].PhaseType == PhaseType.Liquid))
                                {
                                    Stream.NumberOfPhases = 2;
                                    Stream.SetPhaseValueByID(1, tphases[0]);
                                    Stream.SetPhaseValueByID(2, tphases[1]);
                                }


                            }
                        }

                    }
                    else if (nLiquidPhases == 3)
                    {
                        i = RealValue.EMPTY;
                        j = RealValue.EMPTY;
                        k = RealValue.EMPTY;

                        // With three liquid-like phases, the first Aqueous one becomes k and the
                        // other two are i and j. i and j are merged first, and that result is
                        // merged with k, so CombinedLiquidPhase describes all three. A collapsed
                        // stream keeps the i+j merge in slot 1 and k in slot 2.
                        if (newphases[0].PhaseType == PhaseType.Aqueous)
                        {
                            i = 1;
                            j = 2;
                            k = 0;
                        }
                        else if (newphases[1].PhaseType == PhaseType.Aqueous)
                        {
                            i = 0;
                            j = 2;
                            k = 1;

                        }
                        else if (newphases[2].PhaseType == PhaseType.Aqueous)
                        {
                            i = 0;
                            j = 1;
                            k = 2;
                        }

                        // k keeps RealValue.EMPTY when no phase is Aqueous, and the merging runs
                        // only when k differs from it.
                        if (k != RealValue.EMPTY)
                        {
                            tphases = new Phase[3];

                            tphases[0] = (IPhase)newphases[k].Clone();

                            doubleps = new Phase[2];
                            doubleps[0] = newphases[i];
                            doubleps[1] = newphases[j];

                            tphases[1] = (IPhase)newphases[i].Clone();
                            CombinePhases(doubleps, tphases[1]);

                            tphases[2] = (IPhase)newphases[k].Clone();
                            doubleps[0] = tphases[1];
                            doubleps[1] = newphases[k];
                            CombinePhases(doubleps, tphases[2]);

                            Stream.CombinedLiquidPhase = tphases[2];

                            if ((this.mCM != CombinationMethodForLiquidPhases.DoNotCombine) || (newphases[i].PhaseType == PhaseType.Liquid && newphases[j].PhaseType == PhaseType.Liquid))
                            {
                                Stream.NumberOfPhases = 2;
                                Stream.SetPhaseValueByID(1, tphases[1]);
                                Stream.SetPhaseValueByID(2, tphases[0]);
                            }
                        }

                    }


                    // The padding helper is chosen by the phase count left after any collapse.
                    if (this.mCalculatedPhases != CalculatedPhasesEnum.VapourLiquid)
                    {
                        if (Stream.NumberOfPhases == 1)
                        {
                            AdjustEquilibriumPhases1(Stream);
                        }
                        else if (Stream.NumberOfPhases == 2)
                        {
                            AdjustEquilibriumPhases2(Stream);
                        }
                        else
                        {
                            AdjustEquilibriumPhases3(Stream);
                        }
                    }
                    finite = false;
                }
                else
                {
                    throw new Exception("Prediction Of More Than 3 Phases");
                }

                // Rebuilds phase 0 from the phases now in the stream. The overall vapour fraction
                // is the vapour phase's MolarFraction, or 0 when GetPhaseByType finds no vapour
                // phase.
                if (!finite)
                {
                    nph = Stream.NumberOfPhases;
                    aphs = new IPhase[nph];
                    for (i = 0; i < Stream.NumberOfPhases; i++)
                    {
                        aphs[i] = Stream.GetPhaseByID(i + 1);

                    }


                    this.GetOverallStateParameters(aphs, basePhase);

                    aphase = Stream.GetPhaseByType(PhaseType.Vapour);
                    if (aphase == null)
                    {
                        basePhase.MolarVapourFraction.Value = 0.0;
                    }
                    else
                    {
                        basePhase.MolarVapourFraction.Value = aphase.MolarFraction.Value;
                    }
                }
            }
            catch (Exception E)
            {
                throw new Exception("UpdateOverallPhase Failed", E);
            }
        }

        /// <summary>
        /// Expands a one-phase stream into fixed slots, each starting as a copy of the original
        /// phase. Slot 1 is vapour and slots 2 and 3 are liquid; a slot that does not match the
        /// original type is emptied by zeroing MolarFraction and MassFraction. The clone is taken
        /// first because slot 1 itself is overwritten. Example: a single Liquid becomes an empty
        /// Vapour, the Liquid with its fractions, and an empty Liquid.
        /// </summary>
        private void AdjustEquilibriumPhases1(IFlowStream Stream)
        {
            int i = RealValue.EMPTY, n = RealValue.EMPTY;
            IPhase aphase = null;
            IPhase[] tmpphases = null;
            PhaseType tst = PhaseType.UnknownPhase;

            try
            {
                tmpphases = new Phase[1];
                tmpphases[0] = (IPhase)Stream.GetPhaseByID(1).Clone();
                tst = tmpphases[0].PhaseType;

                if (mCalculatedPhases == CalculatedPhasesEnum.VapourLiquid)
                {
                    Stream.NumberOfPhases = 2;
                }
                else
                {
                    Stream.NumberOfPhases = 3;
                }

                n = Stream.NumberOfPhases;
                for (i = 0; i < n; i++)
                {
                    aphase = Stream.GetPhaseByID(i + 1);
                    aphase.UpdatePhaseByValue(tmpphases[0]);
                    if (i == 0)
                    {
                        // MolarVapourFraction is fixed per slot: 1 for the first slot and 0 for
                        // the others, whatever the copied phase held.
                        aphase.MolarVapourFraction.Value = 1.0;
                        if (tst != PhaseType.Vapour)
                        {
                            aphase.MolarFraction.Value = 0.0;
                            aphase.MassFraction.Value = 0.0;
                            aphase.PhaseType = PhaseType.Vapour;
                        }
                    }
                    else if (i == 1)
                    {
                        aphase.MolarVapourFraction.Value = 0.0;
                        if (tst == PhaseType.Vapour)
                        {
                            aphase.MolarFraction.Value = 0.0;
                            aphase.MassFraction.Value = 0.0;
                            aphase.PhaseType = PhaseType.Liquid;
                        }
                        else if (tst != PhaseType.Liquid && tst == PhaseType.Aqueous && this.mCalculatedPhases != CalculatedPhasesEnum.VapourLiquid)
                        {
                            aphase.MolarFraction.Value = 0.0;
                            aphase.MassFraction.Value = 0.0;
                        }
                    }
                    else if (i == 2)
                    {
                        aphase.MolarVapourFraction.Value = 0.0;
                        if (tst == PhaseType.Vapour)
                        {
                            aphase.MolarFraction.Value = 0.0;
                            aphase.MassFraction.Value = 0.0;
                            aphase.PhaseType = PhaseType.Liquid;
                        }
                        else if (tst == PhaseType.Liquid)
                        {
                            aphase.MolarFraction.Value = 0.0;
                            aphase.MassFraction.Value = 0.0;
                            aphase.PhaseType = PhaseType.Liquid;
                        }
                    }
                }


            }
            catch (Exception E)
            {

                throw new Exception("AdjustEquilibriumPhases1", E);

            }
        }

        /// <summary>
        /// When mCalculatedPhases is VapourLiquidLiquid, lays out a two-phase stream in three
        /// slots: vapour in slot 1 and liquids in slots 2 and 3. An empty vapour or an empty
        /// companion liquid is created from a clone when the pair lacks one.
        /// </summary>
        private void AdjustEquilibriumPhases2(IFlowStream Stream)
        {
            CombinationMethodForLiquidPhases combOri = this.mCM;
            int i = 0;
            int n = 0;
            IPhase aphase = null;
            IPhase[] tmpphases = null;
            PhaseType[] tst = null;

            try
            {
                tmpphases = new Phase[2];

                tmpphases[0] = (IPhase)Stream.GetPhaseByID(1).Clone();
                tmpphases[1] = (IPhase)Stream.GetPhaseByID(2).Clone();
                tst = new PhaseType[2];
                tst[0] = tmpphases[0].PhaseType;
                tst[1] = tmpphases[1].PhaseType;

                if (this.mCalculatedPhases == CalculatedPhasesEnum.VapourLiquid)
                {
                    if (tst[0] != PhaseType.Vapour && tst[1] != PhaseType.Vapour)
                    {
                        // mCM is swapped temporarily so that CombinePhases uses the water-oil
                        // method. If CombinePhases throws, the catch below restores it.
                        combOri = this.mCM;
                        this.mCM = CombinationMethodForLiquidPhases.HysysMethodForWater_Oil;

                        aphase = new Phase();
                        aphase = (IPhase)tmpphases[0].Clone();
                        CombinePhases(tmpphases, aphase);

                        aphase.PhaseType = PhaseType.Liquid;
                        aphase.MolarFraction.Value = 1.0;
                        aphase.MassFraction.Value = 1.0;
                        aphase.MolarVapourFraction.Value = 0.0;
                        Stream.SetPhaseValueByID(2, aphase);

                        this.mCM = combOri;

                        aphase.PhaseType = PhaseType.Vapour;
                        aphase.MolarFraction.Value = 0.0;
                        aphase.MassFraction.Value = 0.0;
                        aphase.MolarVapourFraction.Value = 1.0;
                        Stream.SetPhaseValueByID(1, aphase);
                    }
                    else if (tst[0] == PhaseType.Aqueous || tst[1] == PhaseType.Aqueous)
                    {
                        aphase = Stream.GetPhaseByType(PhaseType.Aqueous);
                        aphase.PhaseType = PhaseType.Liquid;
                    }
                }

                if (this.mCalculatedPhases == CalculatedPhasesEnum.VapourLiquidLiquid)
                {
                    Stream.NumberOfPhases = 3;
                    if (tst[0] != PhaseType.Vapour && tst[1] != PhaseType.Vapour)
                    {
                        // For two liquids, n picks phase 0 when it is lighter and typed Liquid,
                        // otherwise index 1. A clone of phase n becomes the empty vapour in slot
                        // 1, phase n goes to slot 2, and the other phase goes to slot 3. Example:
                        // densities 700 (Liquid) and 1000 give n = 0.
                        if (tmpphases[0].Density.Value < tmpphases[1].Density.Value && tmpphases[0].PhaseType == PhaseType.Liquid)
                        {
                            n = 0;
                            aphase = (IPhase)tmpphases[n].Clone();
                        }
                        else
                        {
                            n = 1;
                            aphase = (IPhase)tmpphases[n].Clone();
                        }

                        aphase.PhaseType = PhaseType.Vapour;
                        aphase.MolarFraction.Value = 0.0;
                        aphase.MassFraction.Value = 0.0;
                        aphase.MolarVapourFraction.Value = 1.0;
                        Stream.SetPhaseValueByID(1, aphase);
                        aphase = tmpphases[n];
                        Stream.SetPhaseValueByID(2, aphase);
                        aphase = tmpphases[1 - n];
                        Stream.SetPhaseValueByID(3, aphase);
                    }
                    else
                    {
                        // One of the two phases is vapour and goes to slot 1; i becomes the index
                        // of its partner.
                        if (tst[0] == PhaseType.Vapour)
                        {
                            Stream.SetPhaseValueByID(1, tmpphases[0]);
                            i = 1;
                        }
                        else if (tst[1] == PhaseType.Vapour)
                        {
                            Stream.SetPhaseValueByID(1, tmpphases[1]);
                            i = 0;
                        }

                        // A Liquid partner is placed in slot 2, and after its fractions are zeroed
                        // the same object goes to slot 3. An Aqueous partner goes to slot 3 first,
                        // then is retagged Liquid, zeroed and placed in slot 2.
                        if (tst[i] == PhaseType.Liquid)
                        {
                            aphase = tmpphases[i];
                            Stream.SetPhaseValueByID(2, aphase);
                            aphase.MolarFraction.Value = 0.0;
                            aphase.MassFraction.Value = 0.0;
                            aphase.MolarVapourFraction.Value = 0.0;
                            Stream.SetPhaseValueByID(3, aphase);
                        }
                        else if (tst[i] == PhaseType.Aqueous)
                        {
                            aphase = tmpphases[i];
                            Stream.SetPhaseValueByID(3, aphase);
                            aphase.PhaseType = PhaseType.Liquid;
                            aphase.MolarFraction.Value = 0.0;
                            aphase.MassFraction.Value = 0.0;
                            aphase.MolarVapourFraction.Value = 0.0;
                            Stream.SetPhaseValueByID(2, aphase);
                        }
                    }
                }

            }
            catch (Exception E)
            {
                this.mCM = combOri;
                throw new Exception("AdjustEquilibriumPhases2", E);

            }
        }

        /// <summary>
        /// Requires exactly one vapour phase and two liquid-like phases, otherwise it throws. With
        /// VapourLiquidLiquid it orders them as vapour, then the lighter pair member when that
        /// member is typed Liquid, then the other.
        /// </summary>
        private void AdjustEquilibriumPhases3(IFlowStream Stream)
        {
            CombinationMethodForLiquidPhases combOri = this.mCM;
            int i = 0;
            int[] liqIdx = new int[2];
            int n = 0;
            IPhase[] doublePs = new IPhase[2];
            int n1 = 0, n2 = 0;
            IPhase aphase = null;
            IPhase[] tmpphases = new IPhase[3];
            PhaseType[] tst = new PhaseType[3];

            try
            {
                for (i = 0; i < 3; i++)
                {
                    tmpphases[i] = (IPhase)Stream.GetPhaseByID(i + 1).Clone();
                    tst[i] = tmpphases[i].PhaseType;
                }
                for (i = 0; i < 3; i++)
                {
                    if (tst[i] == PhaseType.Vapour)
                    {
                        n1++;
                        n = i;
                    }
                    else if (tst[i] == PhaseType.Liquid || tst[i] == PhaseType.Aqueous)
                    {
                        liqIdx[n2] = i;
                        doublePs[n2] = tmpphases[i];
                        n2++;
                    }
                }
                // Example: types [Liquid, Vapour, Aqueous] give n1 = 1, n = 1, n2 = 2, and
                // doublePs holding phases 0 and 2.
                if (n1 != 1 || n2 != 2)
                {
                    throw new Exception("Unexpected Phase Type In 3 Phases");
                }

                if (this.mCalculatedPhases == CalculatedPhasesEnum.VapourLiquid)
                {
                    Stream.NumberOfPhases = 2;
                    Stream.SetPhaseValueByID(1, tmpphases[n]);
                    combOri = this.mCM;
                    this.mCM = CombinationMethodForLiquidPhases.HysysMethodForWater_Oil;

                    aphase = new Phase();
                    aphase = (IPhase)tmpphases[0].Clone();
                    CombinePhases(doublePs, aphase);

                    aphase.PhaseType = PhaseType.Liquid;
                    aphase.MolarVapourFraction.Value = 0.0;
                    Stream.SetPhaseValueByID(2, aphase);

                    this.mCM = combOri;
                }
                else if (this.mCalculatedPhases == CalculatedPhasesEnum.VapourLiquidLiquid)
                {
                    Stream.SetPhaseValueByID(1, tmpphases[n]);

                    if (doublePs[0].Density.Value < doublePs[1].Density.Value && doublePs[0].PhaseType == PhaseType.Liquid)
                    {
                        Stream.SetPhaseValueByID(2, doublePs[0]);
                        Stream.SetPhaseValueByID(3, doublePs[1]);
                    }
                    else
                    {
                        Stream.SetPhaseValueByID(2, doublePs[1]);
                        Stream.SetPhaseValueByID(3, doublePs[0]);
                    }
                }
            }
            catch (Exception E)
            {
                this.mCM = combOri;
                throw new Exception("AdjustEquilibriumPhases3", E);

            }
        }

        /// <summary>
        /// Maps a property type to a display name for messages; any type not listed throws.
        /// </summary>
        protected string getPropertyNameByType(PropertyType propType)
        {
            string name = "";

            try
            {
                switch (propType)
                {
                    case PropertyType.Enthalpy:
                        name = "Enthalpy";
                        break;
                    case PropertyType.Entropy:
                        name = "Entropy";
                        break;
                    case PropertyType.Cp:
                        name = "Cp";
                        break;
                    case PropertyType.Cv:
                        name = "Cv";
                        break;
                    case PropertyType.Density:
                        name = "Molar Volume";
                        break;
                    case PropertyType.SurfaceTension:
                        name = "Surface Tension";
                        break;
                    case PropertyType.Conductivity:
                        name = "Thermal Conductivity";
                        break;
                    case PropertyType.Viscosity:
                        name = "Viscosity";
                        break;
                    case PropertyType.SonicVelocity:
                        name = "Sonic Velocity";
                        break;
                    case PropertyType.DerivativeOfDensityToPressure:
                        name = "dDensity/dP";
                        break;
                    case PropertyType.DerivativeOfDensityToTemperature:
                        name = "dDensity/dT";
                        break;
                    default:
                        throw new Exception("Unsupported property type.");
                }

                return name;
            }
            catch (Exception E)
            {
                throw E;
            }
        }

        /// <summary>
        /// Does nothing when no log is set, so callers need no null check of their own.
        /// </summary>
        protected void LogMessage(BelneLia.Components.Utilities.MessageLogType aType, string aMessage)
        {
            if (this.mLog != null)
            {
                this.mLog.Add(aType, aMessage);
            }
        }

        /// <summary>
        /// Fills a phase from calculated results. Enthalpy and entropy are divided by mw, and
        /// density is mw/v. Example: h = 36000, mw = 18 and v = 0.018 give enthalpy 2000 and
        /// density 1000. The phase type must be set beforehand because it decides the vapour
        /// fraction.
        /// </summary>
        protected void SetPhaseThermalProperty(IPhase phs, double t, double p, double h, double s, double mw, double v, double moleFrac, int nComp, double[] comp)
        {

            double summoleFrac = 0.0;
            phs.Temperature.Value = t;
            phs.Pressure.Value = p;
            phs.Enthalpy.Value = h / mw;
            phs.Entropy.Value = s / mw;
            phs.MolecularWeight.Value = mw;
            phs.Density.Value = mw / v;
            if (phs.PhaseType == PhaseType.Vapour)
            {
                phs.MolarVapourFraction.Value = 1.0;
            }
            else
            {
                phs.MolarVapourFraction.Value = 0.0;
            }
            phs.MolarFraction.Value = moleFrac;
            // The composition is written before the sum check, so a failing call still leaves the
            // new state values and fractions on the phase. The sum must be within 1e-4 of 1.
            for (int i = 0; i < nComp; i++)
            {
                phs.ComponentMoleFractions[i].Value = comp[i];
                summoleFrac += comp[i];
            }
            if (Math.Abs(summoleFrac - 1.0) > 1e-4)
            {
                throw new Exception("Mole fraction does not add to unit. Sum = " + summoleFrac.ToString());
            }
        }

        /// <summary>
        /// Resizes the stream to activePhases, types the slots, and gives every phase the component
        /// list of phase 0. One phase is Vapour or Liquid according to vpalive; two are
        /// Vapour/Liquid or Liquid/Aqueous; three are Vapour, Liquid, Aqueous. Any other count
        /// throws after NumberOfPhases has already been changed.
        /// </summary>
        protected void CheckStreamPhases(IFlowStream stream, int activePhases, bool vpalive, bool lp1alive, bool lp2alive)
        {
            try
            {
                if (stream.NumberOfPhases != activePhases)
                {

                    stream.NumberOfPhases = activePhases;
                }

                switch (activePhases)
                {
                    case 1:
                        if (vpalive)
                        {
                            stream.GetPhaseByID(1).PhaseType = PhaseType.Vapour;
                        }
                        else
                        {
                            stream.GetPhaseByID(1).PhaseType = PhaseType.Liquid;
                        }
                        break;

                    case 2:
                        if (vpalive)
                        {
                            stream.GetPhaseByID(1).PhaseType = PhaseType.Vapour;
                            stream.GetPhaseByID(2).PhaseType = PhaseType.Liquid;
                        }
                        else
                        {
                            stream.GetPhaseByID(1).PhaseType = PhaseType.Liquid;
                            stream.GetPhaseByID(2).PhaseType = PhaseType.Aqueous;
                        }
                        break;
                    case 3:
                        stream.GetPhaseByID(1).PhaseType = PhaseType.Vapour;
                        stream.GetPhaseByID(2).PhaseType = PhaseType.Liquid;
                        stream.GetPhaseByID(3).PhaseType = PhaseType.Aqueous;
                        break;
                    default:
                        throw new Exception("Unexpected unmber of phases, nPhases = " + activePhases.ToString());
                }

                IPhase tmpPhase;
                IPhase basePhase = stream.GetPhaseByID(0);
                int nComp = basePhase.NumberOfCompounds;
                // Components are cleared and re-added in phase-0 order, so index j in each phase
                // matches index j in the base phase.
                for (int i = 1; i <= activePhases; i++)
                {
                    tmpPhase = stream.GetPhaseByID(i);
                    tmpPhase.RemoveAllComponents();
                    for (int j = 0; j < nComp; j++)
                    {
                        tmpPhase.AddComponent(basePhase.GetComponent(j));
                    }

                }

            }
            catch (Exception E)
            {
                throw new Exception("check stream phases failed. ", E);
            }

        }
        #endregion
        #region IDisposable Members

        /// <summary>
        /// Revokes both manager cookies, but only if a server was created. Each revocation has its
        /// own try block, so a failure in the first does not skip the second, and errors are
        /// swallowed.
        /// </summary>
        public virtual void Dispose()
        {
            if (this.server != null)
            {
                try
                {
                    if (this.flashManagerCookie != 0)
                    {
                        if (this.server != null)
                        {
                            this.server.RevokeSoftLicense(this.flashManagerCookie);
                        }
                    }

                }
                catch
                {
                    // Do nothing
                }
                try
                {
                    if (this.propManagerCookie != 0)
                    {
                        if (this.server != null)
                        {
                            this.server.RevokeSoftLicense(this.propManagerCookie);
                        }
                    }
                }
                catch
                {
                    // Do nothing
                }
            }
        }

        #endregion	
    }
}
