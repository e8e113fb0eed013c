/*
 * Presents one physical property package to callers, including COM clients, and forwards the work
 * to one of two wrapped packages: a pure-component COMThermo package or a
 * Multiflash-through-COMThermo package. Once set up, pBase points at the active one; calculations
 * and flashes go through pBase, COMThermo-only settings through pCOMThermo, and Copy through
 * pMultiflash. Nearly every member first runs initWrapperMembers while isInitialised is false,
 * which creates a COMThermo package if none exists and stores default settings. packageSwitch
 * swaps the active package, disposes the old one and replays the stored settings. Multiflash entry
 * points switch when Multiflash is absent, and COMThermo-only members switch back the same way.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections;
using BelneLia.Hydraulics.PropertyUtilities;
using BelneLia.Components.Utilities;

namespace BelneLia.Hydraulics.PropertyUtilities
{
    /// <summary>
    /// The GUID and ProgId identify this class to COM clients, so changing either stops existing
    /// registrations from finding it. ClassInterfaceType.None exposes only the implemented
    /// interfaces to COM, not a generated class interface.
    /// </summary>
    [Guid("30E01490-59FC-486B-96F3-D2648518CAE2")]
    [ProgId("BelneLia.Hydraulics.PropertyUtilities.PPPCOMThermo"), ClassInterface(ClassInterfaceType.None)]
    public class ImpIPPPWithCOMThermo : IPPPWithCOMThermo, IPhysicalPropertyPackage, IDisposable
    {
        /// <summary>
        /// COM activation by ProgId needs this public parameterless constructor. It leaves every
        /// field at its default and creates no package; the first member that checks isInitialised
        /// sets one up lazily.
        /// </summary>
        public ImpIPPPWithCOMThermo()
        { }

        #region initialisation methods for IFlowStreamClient members

        /// <summary>
        /// Runs lazy setup, then Initialise on the active package. On a fresh object that is the
        /// COMThermo package made by initWrapperMembers. After a switch to Multiflash this
        /// initialises that package again, because packageSwitch already called Initialise on it.
        /// </summary>
        public void Initialise()
        {
            try
            {
                // attempt to create wrapper members, return if successful
                if (!isInitialised)
                {
                    initWrapperMembers();
                }

                pBase.Initialise();
            }
            catch (Exception hError)
            {
                throw hError;
            }
        }

        // Four Constructors exist to so that the object can be used with one Library,i.e. for it to be only used for pure components
        // The Constructor chosen defines the package and correct packages are created in the subsequent SetPropertyPackage methods

        public ImpIPPPWithCOMThermo(IFlowStream Stream)
        {
            try
            {
                // Only pCOMThermo is set here; pBase stays null and isInitialised stays false.
                // initWrapperMembers later keeps this instance, because it creates a package only
                // when pCOMThermo is null, and then points pBase at it. The stream and package
                // choices made here therefore survive lazy setup.
                this.pCOMThermo = new ImpIPPPWithCOMThermoPureComp(Stream);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        public ImpIPPPWithCOMThermo(IFlowStream Stream, PropertyPackage PP)
        {
            try
            {
                // As the stream-only constructor, with PP also passed to the wrapped package's
                // constructor; an exception from that constructor reaches the caller from here.
                this.pCOMThermo = new ImpIPPPWithCOMThermoPureComp(Stream, PP);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        public ImpIPPPWithCOMThermo(IFlowStream Stream, string PPName)
        {
            try
            {
                // Passes a property package name instead of an enum value; how the name is matched
                // is left to the wrapped package.
                this.pCOMThermo = new ImpIPPPWithCOMThermoPureComp(Stream, PPName);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        public ImpIPPPWithCOMThermo(IFlowStream Stream, string LiquidPP, string VapourPP)
        {
            try
            {
                // Passes separate liquid and vapour package names, the same two-name form accepted
                // later by SetPropertyPackage.
                this.pCOMThermo = new ImpIPPPWithCOMThermoPureComp(Stream, LiquidPP, VapourPP);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Works on whichever package is active and never switches. Any failure, including one from
        /// lazy setup, is rethrown as a new exception with the original as InnerException, so
        /// callers find the cause there.
        /// </summary>
        public void InitFromStream(IFlowStream Stream)
        {
            try
            {
                // attempt to create wrapper members, return if successful
                if (!isInitialised)
                {
                    initWrapperMembers();
                }

                pBase.InitFromStream(Stream);
            }
            catch (Exception InitFromStreamFailure)
            {
                throw new Exception("InitFromStream Failure", InitFromStreamFailure);
            }
        }

        public void InitFromCTF(Object HysysSecurity, String ctfPath, IFlowStream Stream)
        {
            try
            {
                // attempt to create wrapper members, return if successful
                if (!isInitialised)
                {
                    initWrapperMembers();
                }

                // After lazy setup pCOMThermo is non-null and pMultiflash is null, so this switch
                // moves to Multiflash. The COMThermo package is disposed and replaced, and the
                // stored settings are replayed onto the new package. If Multiflash is already
                // active, the existing package is reused.
                if (pMultiflash == null)
                {
                    packageSwitch();
                }
                // pBase now refers to the Multiflash package, so the security object is set on it
                // before InitFromCTF runs there with the given path and stream.
                pBase.HysysSecurity = HysysSecurity;
                pBase.InitFromCTF(ctfPath, Stream);
            }
            catch (Exception e)
            {
                throw new Exception("InitFromCTF failed. ", e);
            }
        }

        public void Copy(Object hysysSecurity, Object propertyManager, Object compoundCollection, IFlowStream Stream)
        {
            try
            {
                // attempt to create wrapper members, return if successful
                if (!isInitialised)
                {
                    initWrapperMembers();
                }

                if (pMultiflash == null)
                {
                    packageSwitch();
                }
                // pMultiflash is called directly rather than through pBase; the switch above
                // guarantees it is non-null here. The security object is passed as an argument
                // instead of being set on pBase.
                pMultiflash.Copy(hysysSecurity, propertyManager, compoundCollection, Stream);
            }
            catch (Exception e)
            {
                throw new Exception("Copy failed. ", e);
            }
        }

        public void InitMultiflash(Object HysysSecurity, IFlowStream Stream)
        {
            try
            {
                // attempt to create wrapper members, return if successful
                if (!isInitialised)
                {
                    initWrapperMembers();
                }

                if (pMultiflash == null)
                {
                    packageSwitch();
                }
                // Same switch-and-secure sequence as InitFromCTF, but the Multiflash package is
                // then initialised from the stream alone, through InitFromStream, rather than from
                // a file.
                pBase.HysysSecurity = HysysSecurity;

                pBase.InitFromStream(Stream);
            }
            catch (Exception e)
            {
                throw new Exception("Initialisation of Multiflash failed. ", e);
            }

        }

        #endregion // initialisation methods for IFlowStreamClient members

        #region IFlowStreamClient members

        public ChangedComponentsActionEnum ChangedComponentsAction
        {
            get
            {
                try
                {
                    // The getter skips lazy setup, so before any setup it returns the enum's
                    // default value, not the ThrowException value that initWrapperMembers stores.
                    return changedComponentsAction;
                }
                catch (Exception e)
                {
                    throw e;
                }
            }
            set
            {
                try
                {
                    if (!isInitialised)
                    {
                        initWrapperMembers();
                    }
                    // The value is cached before it is forwarded so that packageSwitch can replay
                    // it onto a new package. If forwarding throws, the cache already holds the new
                    // value.
                    changedComponentsAction = value;
                    pBase.ChangedComponentsAction = value;
                }
                catch (Exception e)
                {
                    throw e;
                }
            }
        }

        #endregion // IFlowStreamClient members

        #region IPPPWithCOMThermoCallBack members

        public string FlashOptions
        {
            // FlashOptions exists only on the COMThermo package. If Multiflash is active, even
            // this read switches back: it disposes the Multiflash package and creates a new
            // COMThermo one, so state held only by the Multiflash package is lost.
            get
            {
                try
                {
                    // attempt to create wrapper members, return if successful
                    if (!isInitialised)
                    {
                        initWrapperMembers();
                    }

                    if (pCOMThermo == null)
                    {
                        packageSwitch();
                    }

                    return pCOMThermo.FlashOptions;
                }
                catch (Exception e)
                {
                    throw e;
                }
            }
            // The value is not cached in this class, so it reaches only the current COMThermo
            // package; a later packageSwitch creates a package without it.
            set
            {
                try
                {
                    // attempt to create wrapper members, return if successful
                    if (!isInitialised)
                    {
                        initWrapperMembers();
                    }

                    if (pCOMThermo == null)
                    {
                        packageSwitch();
                    }

                    pCOMThermo.FlashOptions = value;
                }
                catch (Exception e)
                {
                    throw e;
                }
            }
        }

        public CombinationMethodForLiquidPhases LiquidPhaseCombination
        {
            get
            {
                try
                {
                    // Returns the cached value without lazy setup. After setup the default is
                    // HysysMethodForWater_Oil until a caller sets another value.
                    return combinationMethod;
                }
                catch (Exception e)
                {
                    throw e;
                }
            }
            set
            {
                try
                {
                    if (!isInitialised)
                    {
                        initWrapperMembers();
                    }
                    // Cached for packageSwitch, then forwarded to whichever package is active.
                    combinationMethod = value;
                    pBase.LiquidPhaseCombination = value;
                }
                catch (Exception e)
                {
                    throw e;
                }
            }
        }

        /// <summary>
        /// The setter is not wrapped in try/catch, so a failure reaches the caller unwrapped.
        /// packageSwitch copies this value onto a new package.
        /// </summary>
        public CalculatedPhasesEnum CalculatedPhases
        {
            get { return mCalculatedPhases; }
            set
            {
                if (!isInitialised)
                    initWrapperMembers();
                mCalculatedPhases = value;
                pBase.CalculatedPhases = value;
            }
        }

        /// <summary>
        /// If Multiflash is active, the switch first replaces it with a fresh COMThermo package
        /// carrying the cached settings; the selection then applies only to that new package.
        /// </summary>
        public void SetPropertyPackageByEnum(PropertyPackage PP)
        {
            try
            {
                // attempt to create wrapper members, return if successful
                if (!isInitialised)
                {
                    initWrapperMembers();
                }

                if (pCOMThermo == null)
                {
                    packageSwitch();
                }

                pCOMThermo.SetPropertyPackageByEnum(PP);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        public void SetPropertyPackageByEnumForHysysClients(HysysPropertyPackage PP)
        {
            try
            {
                // attempt to create wrapper members, return if successful
                if (!isInitialised)
                {
                    initWrapperMembers();
                }

                if (pCOMThermo == null)
                {
                    packageSwitch();
                }

                pCOMThermo.SetPropertyPackageByEnumForHysysClients(PP);
            }
            catch (Exception e)
            {
                // Of the four property-package setters, only this one wraps its failure in a new
                // exception, with the original as InnerException; the others rethrow the caught
                // exception itself.
                throw new Exception("SetPropertyPackageByEnumForHysysClients Failed", e);
            }
        }

        /// <summary>
        /// The chosen package name is not cached, so a switch to Multiflash and back produces a
        /// COMThermo package that starts without this selection.
        /// </summary>
        public void SetPropertyPackageByName(String name)
        {
            try
            {
                // attempt to create wrapper members, return if successful
                if (!isInitialised)
                {
                    initWrapperMembers();
                }

                if (pCOMThermo == null)
                {
                    packageSwitch();
                }

                pCOMThermo.SetPropertyPackageByName(name);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// LPP and VPP go to the COMThermo package in the same order as the two names given to the
        /// four-argument constructor.
        /// </summary>
        public void SetPropertyPackage(String LPP, String VPP)
        {
            try
            {
                // attempt to create wrapper members, return if successful
                if (!isInitialised)
                {
                    initWrapperMembers();
                }

                if (pCOMThermo == null)
                {
                    packageSwitch();
                }

                pCOMThermo.SetPropertyPackage(LPP, VPP);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Validation goes to the active package without any switch, so the active package alone
        /// decides the result.
        /// </summary>
        public bool Validate(IFlowStream Stream)
        {
            try
            {
                // attempt to create wrapper members, return if successful
                if (!isInitialised)
                {
                    initWrapperMembers();
                }

                return pBase.Validate(Stream);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        public bool ValidateFlowStreamByComposition
        {
            get
            {
                try
                {
                    // attempt to create wrapper members, return if successful
                    if (!isInitialised)
                    {
                        initWrapperMembers();
                    }

                    // This flag is not cached in this class: it lives only in the active package,
                    // so after packageSwitch the new package keeps whatever setting it starts
                    // with.
                    return pBase.ValidateFlowStreamByComposition;
                }
                catch (Exception e)
                {
                    throw e;
                }
            }
            set
            {
                try
                {
                    // attempt to create wrapper members, return if successful
                    if (!isInitialised)
                    {
                        initWrapperMembers();
                    }

                    pBase.ValidateFlowStreamByComposition = value;
                }
                catch (Exception e)
                {
                    throw e;
                }
            }
        }

        /// <summary>
        /// ComVisible(false) keeps this ArrayList member out of the COM interface while .NET
        /// callers still see it. Reading it can switch the active package back to COMThermo.
        /// </summary>
        [ComVisible(false)]
        public ArrayList FlashFileList
        {
            get
            {
                try
                {
                    // attempt to create wrapper members, return if successful
                    if (!isInitialised)
                    {
                        initWrapperMembers();
                    }

                    if (pCOMThermo == null)
                    {
                        packageSwitch();
                    }

                    return pCOMThermo.FlashFileList;
                }
                catch (Exception e)
                {
                    throw e;
                }
            }
        }

        /// <summary>
        /// Same pattern as FlashFileList: lazy setup, a switch to COMThermo if Multiflash is
        /// active, then the list that package provides.
        /// </summary>
        [ComVisible(false)]
        public ArrayList PropertyPackageFileList
        {
            get
            {
                try
                {
                    // attempt to create wrapper members, return if successful
                    if (!isInitialised)
                    {
                        initWrapperMembers();
                    }

                    if (pCOMThermo == null)
                    {
                        packageSwitch();
                    }

                    return pCOMThermo.PropertyPackageFileList;
                }
                catch (Exception e)
                {
                    throw e;
                }
            }
        }

        /// <summary>
        /// Liquid-phase counterpart of the list above, subject to the same possible switch back to
        /// COMThermo.
        /// </summary>
        [ComVisible(false)]
        public ArrayList LiquidPhaseFileList
        {
            get
            {
                try
                {
                    // attempt to create wrapper members, return if successful
                    if (!isInitialised)
                    {
                        initWrapperMembers();
                    }

                    if (pCOMThermo == null)
                    {
                        packageSwitch();
                    }

                    return pCOMThermo.LiquidPhaseFileList;
                }
                catch (Exception e)
                {
                    throw e;
                }
            }
        }

        /// <summary>
        /// Vapour-phase counterpart, read from the COMThermo package after the same checks.
        /// </summary>
        [ComVisible(false)]
        public ArrayList VapourPhaseFileList
        {

            get
            {
                try
                {
                    // attempt to create wrapper members, return if successful
                    if (!isInitialised)
                    {
                        initWrapperMembers();
                    }

                    if (pCOMThermo == null)
                    {
                        packageSwitch();
                    }

                    return pCOMThermo.VapourPhaseFileList;
                }
                catch (Exception e)
                {
                    throw e;
                }
            }
        }

        public FlashCalculationLevelEnum FlashLevel
        {
            get
            {
                try
                {

                    // Returns the cached level without lazy setup; initWrapperMembers stores
                    // FullSet as the default.
                    return flashLevel;
                }
                catch (Exception e)
                {
                    throw e;
                }
            }

            set
            {
                try
                {
                    // attempt to create wrapper members, return if successful
                    if (!isInitialised)
                    {
                        initWrapperMembers();
                    }

                    // Cached for replay by packageSwitch, then forwarded to the active package.
                    flashLevel = value;
                    pBase.FlashLevel = value;
                }
                catch (Exception e)
                {
                    throw e;
                }
            }
        }

        /// <summary>
        /// This member has no try/catch. A failure from lazy setup or packageSwitch arrives with
        /// their own wrapping, and one from pCOMThermo arrives unwrapped.
        /// </summary>
        [ComVisible(false)]
        public ArrayList GetModelOption(PhaseType phsType, PropertyType propType)
        {
            {
                // attempt to create wrapper members, return if successful
                if (!isInitialised)
                {
                    initWrapperMembers();
                }

                if (pCOMThermo == null)
                {
                    packageSwitch();
                }

                return pCOMThermo.GetModelOption(phsType, propType);
            }
        }

        public void SetModelOption(PhaseType phsType, PropertyType propType, String optionName)
        {
            try
            { // attempt to create wrapper members, return if successful
                if (!isInitialised)
                {
                    initWrapperMembers();
                }

                if (pCOMThermo == null)
                {
                    packageSwitch();
                }

                // Model options are not cached, so switching to Multiflash and back leaves the new
                // COMThermo package without them.
                pCOMThermo.SetModelOption(phsType, propType, optionName);
            }
            catch (Exception e)
            {
                throw new Exception("SetModelOption failed. ", e);
            }
        }
        #endregion // IPPPWithCOMThermoCallBack members

        #region IPhysicalPropertyPkg members

        /// <summary>
        /// Caclulates the Bubble Point using T.
        /// </summary>
        /// <param name="Stream">IflowStream object.</param>
        /// <returns>Calculated Bubble Point.</returns>
        public double CalculateBubblePoint(IFlowStream Stream)
        {
            try
            {
                // attempt to create wrapper members, return if successful
                if (!isInitialised)
                {
                    initWrapperMembers();
                }

                // Goes to pBase without switching, so the active package does the calculation. Any
                // failure is rethrown wrapped, with the original exception as InnerException.
                return pBase.CalculateBubblePoint(Stream);
            }
            catch (Exception e)
            {
                throw new Exception("CalculateBubblePoint failed. ", e);
            }
        }

        /// <summary>
        /// Caclulates the Bubble Point using given P.
        /// </summary>
        /// <param name="Stream">IflowStream object.</param>
        /// <param name="Pressure">Pressure to use for flash.</param>
        /// <returns>Calculated Bubble Point.</returns>
        public double CalculateBubblePoint(IFlowStream Stream, double Pressure)
        {

            try
            {
                // attempt to create wrapper members, return if successful
                if (!isInitialised)
                {
                    initWrapperMembers();
                }

                // The pressure is forwarded unchanged; this overload differs from the one above
                // only by passing it.
                return pBase.CalculateBubblePoint(Stream, Pressure);
            }
            catch (Exception e)
            {
                throw new Exception("CalculateBubblePoint failed. ", e);
            }
        }

        /// <summary>
        /// Calculates Cv.
        /// </summary>
        public double CalculateCv(IFlowStream Stream, PhaseType PT)
        {
            try
            {
                // attempt to create wrapper members, return if successful
                if (!isInitialised)
                {
                    initWrapperMembers();
                }

                // PT selects the phase for the active package's calculation; lazy setup runs
                // first, as in the other calculation members.
                return pBase.CalculateCv(Stream, PT);
            }
            catch (Exception e)
            {
                throw new Exception("CalculateBubblePoint failed. ", e);
            }

        }

        /// <summary>
        /// Calculates dRho/dP.
        /// </summary>
        /// <param name="Stream">IflowStream object.</param>
        /// <param name="PT">Phase to use for nominator.</param>
        /// <returns>Calculated drho/dp.</returns>
        public double CalculateDRhoDP(IFlowStream Stream, PhaseType PT)
        {
            try
            {
                // attempt to create wrapper members, return if successful
                if (!isInitialised)
                {
                    initWrapperMembers();
                }

                // Forwarded to the active package with the phase unchanged; failures are wrapped,
                // with the original as InnerException.
                return pBase.CalculateDRhoDP(Stream, PT);
            }
            catch (Exception e)
            {
                throw new Exception("CalculateBubblePoint failed. ", e);
            }
        }

        /// <summary>
        /// Calculates dRho/dT.
        /// </summary>
        /// <param name="Stream">IflowStream object.</param>
        /// <param name="PT">Phase to use for nominator.</param>
        /// <returns>Calculated drho/dt.</returns>
        public double CalculateDRhoDT(IFlowStream Stream, PhaseType PT)
        {
            try
            {
                // attempt to create wrapper members, return if successful
                if (!isInitialised)
                {
                    initWrapperMembers();
                }

                // Temperature counterpart of CalculateDRhoDP, with the same delegation and
                // wrapping.
                return pBase.CalculateDRhoDT(Stream, PT);
            }
            catch (Exception e)
            {
                throw new Exception("CalculateBubblePoint failed. ", e);
            }
        }

        /// <summary>
        /// Critical pressure is not supported by this package.
        /// </summary>
        /// <param name="Stream">IflowStream object.</param>
        /// <param name="PT">Phase to use.</param>
        /// <returns>Never returns; always throws.</returns>
        public double CalculateCriticalPressure(IFlowStream Stream, PhaseType PT)
        {
            try
            {
                throw new Exception("Critical Pressure Not Yet Implemented");
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Calculates Dew Point using T.
        /// </summary>
        /// <param name="Stream">IflowStream object.</param>
        /// <returns>Calculated Dew Point.</returns>
        public double CalculateDewPoint(IFlowStream Stream)
        {
            try
            {
                // attempt to create wrapper members, return if successful
                if (!isInitialised)
                {
                    initWrapperMembers();
                }

                // Dew point from the active package using the stream's own state; no switch takes
                // place.
                return pBase.CalculateDewPoint(Stream);
            }
            catch (Exception e)
            {
                throw new Exception("CalculateDewPoint failed. ", e);
            }
        }

        /// <summary>
        /// Calculates Dew Point using given P.
        /// </summary>
        /// <param name="Stream">IflowStream object.</param>
        /// <param name="Pressure">Pressure to use in Flash.</param>
        /// <returns>Calculated Dew Point.</returns>
        public double CalculateDewPoint(IFlowStream Stream, double Pressure)
        {
            try
            {
                // attempt to create wrapper members, return if successful
                if (!isInitialised)
                {
                    initWrapperMembers();
                }

                // As above, with the pressure passed through unchanged.
                return pBase.CalculateDewPoint(Stream, Pressure);
            }
            catch (Exception e)
            {
                throw new Exception("CalculateDewPoint failed. ", e);
            }
        }

        public double CalculateProperty(IFlowStream Stream, PropertyType RT, PhaseType PT, FlashType FT)
        {
            try
            {
                // attempt to create wrapper members, return if successful
                if (!isInitialised)
                {
                    initWrapperMembers();
                }

                // RT, PT and FT reach the active package unchanged; this class adds only lazy
                // setup and exception wrapping.
                return pBase.CalculateProperty(Stream, RT, PT, FT);
            }
            catch (Exception e)
            {
                throw new Exception("CalculateProperty failed. ", e);
            }
        }

        public double CalculateProperty(IFlowStream Stream, PropertyType RT, PhaseType PT, FlashType FT, double data1, double data2)
        {
            try
            {
                // attempt to create wrapper members, return if successful
                if (!isInitialised)
                {
                    initWrapperMembers();
                }

                // data1 and data2 are passed through as they are; their meaning depends on the
                // FlashType handled by the active package.
                return pBase.CalculateProperty(Stream, RT, PT, FT, data1, data2);
            }
            catch (Exception e)
            {
                throw new Exception("Calculate Property Failure", e);
            }
        }

        /// <summary>
        /// Calculates Surface Tension.
        /// </summary>
        /// <param name="Stream">IflowStream object.</param>
        /// <param name="PT">Calculate using this phase.</param>
        /// <param name="FT">Calculate using this flash of input data.</param>
        /// <returns>Calculated Surface Tension.</returns>
        public double CalculateSurfaceTension(IFlowStream Stream, PhaseType PT, FlashType FT)
        {
            try
            {
                // attempt to create wrapper members, return if successful
                if (!isInitialised)
                {
                    initWrapperMembers();
                }

                // Surface tension from the active package for the chosen phase and flash type.
                return pBase.CalculateSurfaceTension(Stream, PT, FT);
            }
            catch (Exception e)
            {
                throw new Exception("CalculateSurfaceTension failed. ", e);
            }
        }

        public double CalculateSurfaceTension(IFlowStream Stream, PhaseType PT, FlashType FT, double data1, double data2)
        {
            try
            {
                // attempt to create wrapper members, return if successful
                if (!isInitialised)
                {
                    initWrapperMembers();
                }

                // Same as the overload above, with data1 and data2 passed through for the flash.
                return pBase.CalculateSurfaceTension(Stream, PT, FT, data1, data2);
            }
            catch (Exception e)
            {
                throw new Exception("CalculateSurfaceTension failed. ", e);
            }
        }

        /// <summary>
        /// Calculates Flash with Known Quantities From Stream.
        /// </summary>
        /// <param name="Stream">IflowStream object.</param>
        /// <param name="FT">Flash Type.</param>
        public void FlashStream(IFlowStream Stream, FlashType FT)
        {
            try
            {
                // attempt to create wrapper members, return if successful
                if (!isInitialised)
                {
                    initWrapperMembers();
                }

                // Flashes with the active package and never switches, so after InitFromCTF or
                // InitMultiflash this runs on Multiflash, and otherwise on COMThermo.
                pBase.FlashStream(Stream, FT);
            }
            catch (Exception e)
            {
                throw new Exception("FlashStream Failed", e);
            }
        }

        /// <summary>
        /// Performs a flash of the flow stream using the specified pressure and enthalpy..
        /// </summary>
        /// <param name="Stream">IflowStream object.</param>
        /// <param name="FT">Flash Type.</param>
        /// <param name="data1">Pressure to use in flash.</param>
        /// <param name="data2">Enthalpy to use in flash.</param>
        public void FlashStream(IFlowStream Stream, FlashType FT, double data1, double data2)
        {
            try
            {
                // attempt to create wrapper members, return if successful
                if (!isInitialised)
                {
                    initWrapperMembers();
                }

                // data1 and data2 go to the active package unchanged.
                pBase.FlashStream(Stream, FT, data1, data2);
            }
            catch (Exception e)
            {
                throw new Exception("FlashStream Failed", e);
            }
        }

        public void NEL40Utility(IFlowStream Stream, FlashType FT)
        {
            try
            {
                // the method does not apply, not implemented
                throw new Exception("method not implemented.");
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        public void NEL40Utility(IFlowStream Stream, FlashType FT, double data1, double data2)
        {

            try
            {
                // the method does not apply, not implemented 
                throw new Exception("method not implemented.");
            }
            catch (Exception e)
            {
                throw e;
            }


        }

        /// <summary>
        /// Re-performs a flash of the flow stream using the specified flash type.
        /// </summary>
        /// <param name="Stream">IflowStream object.</param>
        /// <param name="FT">Flash Type.</param>
        public void ReflashStreamWithSameComposition(IFlowStream Stream, FlashType FT)
        {
            try
            {
                // attempt to create wrapper members, return if successful
                if (!isInitialised)
                {
                    initWrapperMembers();
                }

                // Uses the same delegation and exception wrapping as FlashStream; this class
                // performs no composition check of its own.
                pBase.ReflashStreamWithSameComposition(Stream, FT);
            }
            catch (Exception e)
            {
                throw new Exception("ReflashStreamWithSameComposition Failed", e);
            }
        }

        public void ReflashStreamWithSameComposition(IFlowStream Stream, FlashType FT, double data1, double data2)
        {
            try
            {
                // attempt to create wrapper members, return if successful
                if (!isInitialised)
                {
                    initWrapperMembers();
                }

                // Four-argument form, with data1 and data2 forwarded unchanged to the active
                // package.
                pBase.ReflashStreamWithSameComposition(Stream, FT, data1, data2);
            }
            catch (Exception e)
            {
                throw new Exception("ReflashStreamWithSameComposition Failed", e);
            }
        }
        #endregion //IPhysicalPropertyPkg members

        #region Property Access

        /// <summary>
        /// Returns/Sets Pressure Estimate Tolerance.
        /// </summary>
        public double PressureEstimate
        {
            // Estimate, step and tolerance settings live only on the COMThermo package. Reading or
            // writing any of them while Multiflash is active first switches back to COMThermo.
            // None of them is cached here, so after any switch the new package starts with its own
            // values.
            get
            {
                try
                {
                    // attempt to create wrapper members, return if successful
                    if (!isInitialised)
                    {
                        initWrapperMembers();
                    }

                    if (pCOMThermo == null)
                    {
                        packageSwitch();
                    }

                    return pCOMThermo.PressureEstimate;
                }
                catch (Exception e)
                {
                    throw e;
                }
            }
            set
            {
                try
                {
                    // attempt to create wrapper members, return if successful
                    if (!isInitialised)
                    {
                        initWrapperMembers();
                    }

                    if (pCOMThermo == null)
                    {
                        packageSwitch();
                    }

                    // Written straight to the current COMThermo package and not kept in this
                    // class.
                    pCOMThermo.PressureEstimate = value;
                }
                catch (Exception e)
                {
                    throw e;
                }
            }

        }

        /// <summary>
        /// Returns/Sets Pressure Step.
        /// </summary>
        public double PressureStep
        {
            get
            {
                try
                {
                    // attempt to create wrapper members, return if successful
                    if (!isInitialised)
                    {
                        initWrapperMembers();
                    }

                    if (pCOMThermo == null)
                    {
                        packageSwitch();
                    }

                    // Same switch-back rule as PressureEstimate, reading from the current
                    // COMThermo package.
                    return pCOMThermo.PressureStep;
                }
                catch (Exception e)
                {
                    throw e;
                }
            }
            set
            {
                try
                {
                    // attempt to create wrapper members, return if successful
                    if (!isInitialised)
                    {
                        initWrapperMembers();
                    }

                    if (pCOMThermo == null)
                    {
                        packageSwitch();
                    }

                    pCOMThermo.PressureStep = value;
                }
                catch (Exception e)
                {
                    throw e;
                }
            }

        }

        /// <summary>
        /// Returns/Sets Pressure Tol.
        /// </summary>
        public double PressureTol
        {
            get
            {
                try
                {
                    // attempt to create wrapper members, return if successful
                    if (!isInitialised)
                    {
                        initWrapperMembers();
                    }

                    if (pCOMThermo == null)
                    {
                        packageSwitch();
                    }

                    // Same COMThermo-only routing; a value set before a switch is not carried to
                    // the new package.
                    return pCOMThermo.PressureTol;
                }
                catch (Exception e)
                {
                    throw e;
                }
            }
            set
            {
                try
                {
                    // attempt to create wrapper members, return if successful
                    if (!isInitialised)
                    {
                        initWrapperMembers();
                    }

                    if (pCOMThermo == null)
                    {
                        packageSwitch();
                    }

                    pCOMThermo.PressureTol = value;
                }
                catch (Exception e)
                {
                    throw e;
                }
            }

        }

        /// <summary>
        /// Returns/Sets Temperature Estimate Tolerance.
        /// </summary>
        public double TemperatureEstimate
        {
            get
            {
                try
                {

                    // attempt to create wrapper members, return if successful
                    if (!isInitialised)
                    {
                        initWrapperMembers();
                    }

                    if (pCOMThermo == null)
                    {
                        packageSwitch();
                    }

                    // Temperature counterpart of PressureEstimate, using the same routing and
                    // switch-back rule.
                    return pCOMThermo.TemperatureEstimate;
                }
                catch (Exception e)
                {
                    throw e;
                }
            }
            set
            {
                try
                {

                    // attempt to create wrapper members, return if successful
                    if (!isInitialised)
                    {
                        initWrapperMembers();
                    }

                    if (pCOMThermo == null)
                    {
                        packageSwitch();
                    }

                    pCOMThermo.TemperatureEstimate = value;
                }
                catch (Exception e)
                {
                    throw e;
                }
            }

        }

        /// <summary>
        /// Returns/Sets Temperature Step.
        /// </summary>
        public double TemperatureStep
        {
            get
            {
                try
                {

                    // attempt to create wrapper members, return if successful
                    if (!isInitialised)
                    {
                        initWrapperMembers();
                    }

                    if (pCOMThermo == null)
                    {
                        packageSwitch();
                    }

                    // Read from the COMThermo package after the same lazy setup and possible
                    // switch.
                    return pCOMThermo.TemperatureStep;
                }
                catch (Exception e)
                {
                    throw e;
                }
            }
            set
            {
                try
                {

                    // attempt to create wrapper members, return if successful
                    if (!isInitialised)
                    {
                        initWrapperMembers();
                    }

                    if (pCOMThermo == null)
                    {
                        packageSwitch();
                    }

                    pCOMThermo.TemperatureStep = value;
                }
                catch (Exception e)
                {
                    throw e;
                }
            }

        }

        /// <summary>
        /// Returns/Sets Temperature Tolerance.
        /// </summary>
        public double TemperatureTol
        {
            get
            {
                try
                {

                    // attempt to create wrapper members, return if successful
                    if (!isInitialised)
                    {
                        initWrapperMembers();
                    }

                    if (pCOMThermo == null)
                    {
                        packageSwitch();
                    }

                    // Same routing as the other temperature settings; not cached across switches.
                    return pCOMThermo.TemperatureTol;
                }
                catch (Exception e)
                {
                    throw e;
                }
            }
            set
            {
                try
                {

                    // attempt to create wrapper members, return if successful
                    if (!isInitialised)
                    {
                        initWrapperMembers();
                    }

                    if (pCOMThermo == null)
                    {
                        packageSwitch();
                    }

                    pCOMThermo.TemperatureTol = value;
                }
                catch (Exception e)
                {
                    throw e;
                }
            }

        }

        /// <summary>
        /// Returns/Sets UsePressureEstimate.
        /// </summary>
        public bool UsePressureEstimate
        {
            get
            {
                try
                {
                    // attempt to create wrapper members, return if successful
                    if (!isInitialised)
                    {
                        initWrapperMembers();
                    }

                    if (pCOMThermo == null)
                    {
                        packageSwitch();
                    }

                    // A flag held only by the COMThermo package; reading it may switch the active
                    // package back to COMThermo.
                    return pCOMThermo.UsePressureEstimate;
                }
                catch (Exception e)
                {
                    throw e;
                }
            }
            set
            {
                try
                {
                    // attempt to create wrapper members, return if successful
                    if (!isInitialised)
                    {
                        initWrapperMembers();
                    }

                    if (pCOMThermo == null)
                    {
                        packageSwitch();
                    }

                    pCOMThermo.UsePressureEstimate = value;
                }
                catch (Exception e)
                {
                    throw e;
                }

            }

        }

        /// <summary>
        /// Returns/Sets UseTemperatureEstimate.
        /// </summary>
        public bool UseTemperatureEstimate
        {
            get
            {
                try
                {
                    // attempt to create wrapper members, return if successful
                    if (!isInitialised)
                    {
                        initWrapperMembers();
                    }

                    if (pCOMThermo == null)
                    {
                        packageSwitch();
                    }

                    // Temperature counterpart of UsePressureEstimate, with the same routing.
                    return pCOMThermo.UseTemperatureEstimate;
                }
                catch (Exception e)
                {
                    throw e;
                }
            }
            set
            {
                try
                {
                    // attempt to create wrapper members, return if successful
                    if (!isInitialised)
                    {
                        initWrapperMembers();
                    }

                    if (pCOMThermo == null)
                    {
                        packageSwitch();
                    }

                    pCOMThermo.UseTemperatureEstimate = value;
                }
                catch (Exception e)
                {
                    throw e;
                }
            }

        }

        /// <summary>
        /// Returns/Sets the message log.
        /// </summary>
        public Object Log
        {
            get
            {
                try
                {
                    // Returns the cached log without lazy setup, so it is null before any log is
                    // set.
                    return mLog;
                }
                catch (Exception e)
                {
                    throw e;
                }
            }
            set
            {
                try
                {
                    // attempt to create wrapper members, return if successful
                    if (!isInitialised)
                    {
                        initWrapperMembers();
                    }

                    // The as-cast yields null for any object that doesn't implement IMessageLog.
                    // Passing such an object therefore clears the log here and on the package
                    // instead of throwing.
                    mLog = value as IMessageLog;
                    pBase.Log = value as IMessageLog;
                }
                catch (Exception e)
                {
                    throw e;
                }
            }
        }

        /// <summary>
        /// Caller's license cookie; Will be sent to all callbacks
        /// </summary>
        public int LicenseCookie
        {
            // Write-only and not wrapped in try/catch. The value is cached so packageSwitch can
            // give it to a new package before that package's Initialise runs.
            set
            {
                // attempt to create wrapper members, return if successful
                if (!isInitialised)
                    initWrapperMembers();
                licenseCookie = value;
                pBase.LicenseCookie = value;
            }
        }
        #endregion // Property Access

        #region misc. methods

        /// <summary>
        /// Releases the wrapped packages.
        /// </summary>
        public void Dispose()
        {
            // Disposes whichever wrapped packages exist by casting to their concrete classes; any
            // exception, including a failed cast, is swallowed. The fields keep their references,
            // so members called afterwards still reach the disposed packages.
            try
            {
                if (pCOMThermo != null)
                {
                    ((ImpIPPPWithCOMThermoPureComp)pCOMThermo).Dispose();
                }

                if (pMultiflash != null)
                {
                    ((ImpIPPPWithMultiflashThroughCOMThermo)pMultiflash).Dispose();
                }
            }
            catch
            {
                // shouldn't do anything for now, just want to not to throw any exceptions 
            }
        }


        /// <summary>
        /// Creates the Wrapper Objects
        /// </summary>
        private void initWrapperMembers()
        {
            // Creates a COMThermo package only when no constructor supplied one, points pBase at
            // it and stores defaults in the cache fields. The defaults are not pushed to the
            // package here; they reach a package only through the setters or packageSwitch.
            // pMultiflash is left as it is.
            try
            {
                if (pCOMThermo == null)
                {
                    pCOMThermo = new ImpIPPPWithCOMThermoPureComp();
                }

                package = IPPPOptionalPackageBaseEnum.Default;
                pBase = pCOMThermo;

                // "construction"
                changedComponentsAction = ChangedComponentsActionEnum.ThrowException;
                combinationMethod = CombinationMethodForLiquidPhases.HysysMethodForWater_Oil;
                flashLevel = FlashCalculationLevelEnum.FullSet;
                licenseCookie = 0;
                mLog = null;
                isInitialised = true;
                mCalculatedPhases = CalculatedPhasesEnum.Variable;
            }
            catch (Exception e)
            {
                throw new Exception("initWrapperMembers failed. ", e);
            }
        }

        /// <summary>
        /// Bit flags: eKeepState is 0x7F, the union of the seven flags from 0x01 to 0x40
        /// (1+2+4+8+16+32+64 = 127). eKeepComposition takes the next bit, 0x80, so it combines with
        /// eKeepState without overlap.
        /// </summary>
        private enum ResetPropertiesEnum
        {
            eKeepNothing = 0x00000000,
            eKeepStatus = 0x00000001,
            eKeepType = 0x00000002,
            eKeepFraction = 0x00000004,
            eKeepPressure = 0x00000008,
            eKeepTemperature = 0x00000010,
            eKeepEntropy = 0x00000020,
            eKeepEnthalpy = 0x00000040,
            eKeepState = 0x0000007F,
            eKeepComposition = 0x00000080,
        }

        /// <summary>
        /// Toggles between the two packages, so callers invoke it only after finding that the
        /// package they need is null. Exactly one of pCOMThermo and pMultiflash must be non-null;
        /// with both or neither set it throws, wrapped as packageSwitch failed.
        /// </summary>
        private void packageSwitch()
        {
            try
            {
                // Example: after initWrapperMembers, pCOMThermo is set and pMultiflash is null, so
                // a call from InitFromCTF takes the second branch and activates a new Multiflash
                // package. A later FlashOptions read finds pCOMThermo null and takes this branch
                // back.
                if (pCOMThermo == null && pMultiflash != null)
                {
                    ((ImpIPPPWithMultiflashThroughCOMThermo)pMultiflash).Dispose();
                    pMultiflash = null;
                    pCOMThermo = new ImpIPPPWithCOMThermoPureComp();
                    pBase = pCOMThermo;
                    package = IPPPOptionalPackageBaseEnum.COMThermoPureComp;
                }
                else if (pMultiflash == null && pCOMThermo != null)
                {
                    ((ImpIPPPWithCOMThermoPureComp)pCOMThermo).Dispose();
                    pCOMThermo = null;
                    pMultiflash = new ImpIPPPWithMultiflashThroughCOMThermo();
                    pBase = pMultiflash;
                    package = IPPPOptionalPackageBaseEnum.MultiflashThroughCOMThermo;
                }
                else
                {
                    throw new Exception("Can't do switch. ");
                }

                // setting stored parameters and flags
                pBase.LicenseCookie = licenseCookie;
                pBase.Initialise();
                pBase.ChangedComponentsAction = changedComponentsAction;
                pBase.LiquidPhaseCombination = combinationMethod;
                pBase.FlashLevel = flashLevel;
                pBase.CalculatedPhases = mCalculatedPhases;
                pBase.Log = mLog;
            }
            catch (Exception e)
            {
                throw new Exception("packageSwitch failed. ", e);
            }
        }

        #endregion // misc. methods

        #region private data members

        /// <summary>
        /// Tag for the active package: initWrapperMembers sets Default, and packageSwitch sets the
        /// kind it has just activated.
        /// </summary>
        private IPPPOptionalPackageBaseEnum package;
        private IPPPWithCOMThermoPureComp pCOMThermo;
        private IPPPWithMultiflashThroughCOMThermo pMultiflash;
        /// <summary>
        /// Alias of whichever of pCOMThermo and pMultiflash is active; after a switch one of them
        /// is null and pBase equals the other. It stays null until initWrapperMembers runs, even
        /// when a constructor has already created pCOMThermo.
        /// </summary>
        private IPPPWithCOMThermoBase pBase;
        /// <summary>
        /// Set to true only by initWrapperMembers and never reset, so lazy setup runs once per
        /// instance.
        /// </summary>
        private bool isInitialised;

        /// <summary>
        /// These cached settings let packageSwitch replay them onto a newly created package; each
        /// is written by its setter and by initWrapperMembers.
        /// </summary>
        private ChangedComponentsActionEnum changedComponentsAction;
        private CombinationMethodForLiquidPhases combinationMethod;
        private int licenseCookie;
        private IMessageLog mLog;
        private FlashCalculationLevelEnum flashLevel;
        private CalculatedPhasesEnum mCalculatedPhases;
        #endregion

    }
}
