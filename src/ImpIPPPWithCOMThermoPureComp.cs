/*
 * Configures a COM thermodynamic property manager for pure-component flashes and runs those
 * flashes on a flow stream. Initialise scans the thermo folder into four file lists by file-name
 * suffix, takes the first liquid and vapour files as defaults, and stores the default pressure and
 * temperature search settings from the flash control. The package setters (by enum, by package
 * name, or by a liquid and vapour pair) resolve names against those lists, so they depend on
 * Initialise having filled them. InitFromCTF rebuilds the COM objects from files named in an XML
 * case file. DoFlash can swap in caller-set search settings for one flash and then restore the
 * defaults.
 */
using System;
using System.Collections;
using System.IO;
using System.Xml;
using BelneLia.Components.Utilities;
using BelneLia.Interop.ThPropManager;
using BelneLia.Interop.ZenrevikXML;
using System.Runtime.InteropServices;

namespace BelneLia.Hydraulics.PropertyUtilities
{
	/// <summary>
	/// Implementation of PPPWithCOMThermoPureComp
	/// </summary>
    [ProgId("BelneLia.Hydraulics.PropertyUtilities.PPPCOMThermoPureComp")]
	[GuidAttribute("13895BA9-1DE2-4609-8B8A-2C968C23788D")]
	[ClassInterface(ClassInterfaceType.None)]
    public class ImpIPPPWithCOMThermoPureComp : ImpIPPPWithCOMThermoBase, IPPPWithCOMThermoPureComp
    {
        #region "Definition"
        /// <summary>
        /// Bare names of files ending "pkg.xml" in the thermo folder, plus entries prefixed
        /// "HTFSPkgs\\" from that subfolder; rebuilt by getFileList on each Initialise.
        /// </summary>
        private ArrayList mPackageFileList;
        /// <summary>
        /// Names of files ending "flash.xml"; FlashOptions and SetPropertyPackageByName accept a
        /// flash file only if its bare name is found here.
        /// </summary>
        private ArrayList mFlashFileList;
        /// <summary>
        /// Names of files ending "liquid.xml"; SetPropertyPackage falls back to this list when the
        /// given liquid path is not an existing file.
        /// </summary>
        private ArrayList mLiquidFileList;
        /// <summary>
        /// Names of files ending "vapor.xml" or "vapour.xml"; both spellings are collected.
        /// </summary>
        private ArrayList mVapourFileList;

        /// <summary>
        /// Default search settings read from the flash control in Initialise; DoFlash writes them
        /// back after any flash that used an override.
        /// </summary>
        private double mDefPressureEstimate;
        private double mDefPressureStep;
        private double mDefPressureTol;
        /// <summary>
        /// Caller-set working values; DoFlash sends them to the flash control only while the
        /// matching Use flag is true.
        /// </summary>
        private double mPressureEstimate;
        private double mPressureStep;
        private double mPressureTol;
        private double mDefTemperatureEstimate;
        private double mDefTemperatureStep;
        private double mDefTemperatureTol;
        private double mTemperatureEstimate;
        private double mTemperatureStep;
        private double mTemperatureTol;
        /// <summary>
        /// Both flags are cleared by Initialise, so an override must be re-enabled after every
        /// re-initialisation.
        /// </summary>
        private bool mUsePressureEstimate;
        private bool mUseTemperatureEstimate;
        /// <summary>
        /// Model name given to the interaction-parameter object; PassBinaryInteractionParameters
        /// refuses to run while it is null.
        /// </summary>
        private string HysysPPName = null;
        /// <summary>
        /// Pane count paired with HysysPPName; PassBinaryInteractionParameters accepts only the
        /// value 1.
        /// </summary>
        private int nPanes = 0;
        #endregion

        #region "Constructors"
        /// <summary>
        /// Constructor
        /// </summary>
        public ImpIPPPWithCOMThermoPureComp()
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="master"> indicator for master </param>
        internal ImpIPPPWithCOMThermoPureComp(bool master)
            : base(master)
        {
        }

        /// <summary>
        /// Initialize - this method overrides the method defined in the base class.
        /// </summary>
        public override void Initialise()
        {
            int id;
            // The bounds returned by GetVariable land here and are discarded; only estimate, step
            // and tolerance are kept.
            double lBnd = RealValue.FEMPTY, uBnd = RealValue.FEMPTY;

            try
            {
                // The base setup runs before the folder scan, which reads mThermoPath.
                base.Initialise();

                // Throws DirectoryNotFoundException when the thermo folder is missing; otherwise
                // the four lists are recreated, so repeated calls do not add duplicates.
                getFileList();

                // The default package is the first entry in the order DirectoryInfo.GetFiles
                // returned it, which is not guaranteed to be sorted.
                if (mPackageFileList.Count > 0)
                {
                    mPropertyPackage = mThermoPath + mPackageFileList[0];
                }
                else
                {
                    // A missing package file is only logged, while missing liquid or vapour files
                    // below are fatal.
                    LogMessage(MessageLogType.Debug, "No Property Packages");
                }
                if (mLiquidFileList.Count > 0)
                {
                    mLiquidPkg = mThermoPath + mLiquidFileList[0];
                }
                else
                {
                    LogMessage(MessageLogType.Debug, "No Liquid File");
                    throw new Exception("No liquid file");
                }
                if (mVapourFileList.Count > 0)
                {
                    mVapourPkg = mThermoPath + mVapourFileList[0];
                }
                else
                {
                    LogMessage(MessageLogType.Debug, "No Vapour File");
                    throw new Exception("No Vapour File");
                }

                // Without a flash control no defaults can be read, so initialisation fails instead
                // of leaving the search settings at zero.
                if (mFlashControl != null)
                {
                    id = mPER.GetPropertyIDByName("Pressure");
                    // GetVariable fills the estimate, step and tolerance for pressure through ref
                    // parameters.
                    mFlashControl.GetVariable(id, ref mDefPressureEstimate, ref lBnd, ref uBnd,
										  ref mDefPressureStep, ref mDefPressureTol);

					id = mPER.GetPropertyIDByName("Temperature");
					mFlashControl.GetVariable(id, ref mDefTemperatureEstimate, ref lBnd, ref uBnd,
										  ref mDefTemperatureStep, ref mDefTemperatureTol);								  
                    
                    // The working values start equal to the defaults, so switching a Use flag on
                    // without setting values reproduces the default search.
                    mPressureEstimate = mDefPressureEstimate;
                    mPressureStep = mDefPressureStep;
                    mPressureTol = mDefPressureTol;

				    mTemperatureEstimate = mDefTemperatureEstimate;
					mTemperatureStep = mDefTemperatureStep;
					mTemperatureTol = mDefTemperatureTol;

					// Clearing the flags and the interaction-parameter model means no override or
					// binary parameters survive a re-initialisation.
					mUsePressureEstimate = false;
					mUseTemperatureEstimate = false;
                    HysysPPName = null;
                    nPanes = 0;
                }
                else
                {
                    throw new Exception("Flash Control Not Initialised");
                }
            }
            catch (Exception e)
            {
                throw (e);
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="Stream"> feed stream </param>
        public ImpIPPPWithCOMThermoPureComp(IFlowStream Stream)
            : this(true)
        {
            // The parameterless-package form falls back to the PengRobinson enum, which
            // getPropertyPackageFileName maps to a pkg file that must be in mPackageFileList;
            // components are set up only after the package is in place.
            try
            {
                // Initialize the property package with the default package
                SetPropertyPackageByEnum(PropertyPackage.PengRobinson);
                InitComponents(Stream);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="Stream"> feed stream </param>
        /// <param name="PP"> thermo package </param>
        public ImpIPPPWithCOMThermoPureComp(IFlowStream Stream, PropertyPackage PP)
            : this(true)
        {
            // Same sequence as the default form, but the caller's enum chooses the pkg file; an
            // unmapped enum value throws.
            try
            {
                // Initialize the property package with the user specified package
                SetPropertyPackageByEnum(PP);

                InitComponents(Stream);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="Stream"> feed stream </param>
        /// <param name="PPName"> name of thermo package </param>
        public ImpIPPPWithCOMThermoPureComp(IFlowStream Stream, string PPName) : this(true)
        {
            // The name is matched by its bare file name against mPackageFileList; the package file
            // then supplies the liquid, vapour and flash file names.
            try
            {
                // Initialize the property package with the user specified package
                SetPropertyPackageByName(PPName);

                // Initialize the components
                InitComponents(Stream);
            }
            catch (Exception e)
            {
                throw e;
            }
        }
        #endregion

        #region "Overridden methods/functions"
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="Stream"> feed stream </param>
        /// <param name="LiquidPP"> liquid phase package </param>
        /// <param name="VapourPP"> vapour phase package </param>
        public ImpIPPPWithCOMThermoPureComp(IFlowStream Stream, string LiquidPP, string VapourPP) : this(true)
        {
            // The two arguments may be full paths or bare names from the liquid and vapour lists;
            // no package or flash file is involved.
            try
            {
                // Initialize the property package with the user specified package
                SetPropertyPackage(LiquidPP, VapourPP);

                // Initialize the components
                InitComponents(Stream);
            }
            catch (Exception e)
            {
                throw e;
            }

        }

        /// <summary>
        /// InitFromCTF - this method overrides the function defined in the base class.
        /// </summary>
		public override void InitFromCTF(string ctfPath, IFlowStream Stream)
		{
			// Rebuilds the case file's folder: every piece but the last, each followed by a
			// backslash. Example: "C:\\cases\\a.ctf" gives "C:\\cases\\". A path with no backslash
			// gives "", so referenced files resolve against the working directory.
			string[] str = ctfPath.Split('\\');
			string tmp = "";
			for (int i=0; i<str.Length-1;i++)
			{
				tmp = tmp + str[i] + "\\";
			}
			// An empty path means the element was absent, and initFromFiles then skips loading
			// that file.
			string propMgrPath, compCollPath, extPkgPath, extFlashPath;
		
			propMgrPath = "";
			compCollPath = "";
			extPkgPath = "";
			extFlashPath = "";
			try
			{
                // With XmlResolver null the reader does not fetch external resources such as a
                // DTD.
                XmlTextReader t = new XmlTextReader(ctfPath);
                t.XmlResolver = null;
                t.MoveToContent();
                // Every element is checked, so if one of the four names appears more than once the
                // last occurrence wins.
                while (!t.EOF)
				{
					if (t.NodeType == XmlNodeType.Element)
					{
						switch (t.Name)
						{
							case "PropertyManager":
								propMgrPath = tmp + t.GetAttribute("XMLFileName");
								break;
							case "CompoundCollection":
								compCollPath = tmp + t.GetAttribute("XMLFileName");
								break;
							case "IExtendedPkg":
								extPkgPath = tmp + t.GetAttribute("FileName");
								break;
							case "IExtendedFlsh":
								extFlashPath = tmp + t.GetAttribute("FileName");
								break;
						}
						// Read is called on both branches so the loop always advances toward EOF.
						t.Read();
					}
					else
					{
						t.Read();
					}
				}
				t.Close();
				t = null;
				// Cleared before loading; initFromFiles sets it true only when a compound
				// collection file is read.
				ccPopulated = false;
                // The COM objects are rebuilt first; property IDs, components and compound info
                // are then derived from the restored objects in that order.
                initFromFiles(mHysysSecurity, propMgrPath, compCollPath, extPkgPath, extFlashPath);
                GetPropertyID();
				InitComponents(Stream);
				setCompoundInfo(Stream);
			}
			catch (Exception e)
			{
				// Any failure is wrapped, keeping the original as the inner exception.
				throw new Exception("InitFromCTF failed. ", e);
			}
		}
        #endregion

        #region "Properties"
        /// <summary>
	    /// Get flash options
	    /// </summary>
	    public string FlashOptions
	    {
		    get
		    {
			    try
			    {
				    return mFlashOptions;
			    }
			    catch (Exception e)
			    {
				    throw(e);
			    }
		    }
		    set
		    {
                try
                {
                    // Accepts either a path that exists on disk or a name whose last path piece is
                    // in the flash list.
                    if (File.Exists(value) || checkFileNameFromFileList(mFlashFileList, value))
                    {
                        // Returns null when only File.Exists matched; the value is then kept as
                        // given. Example: "x_flash.xml" found in the list becomes mThermoPath +
                        // "x_flash.xml".
                        string flashFile = getFileNameFromFileList(mFlashFileList, value);
                        mFlashOptions = (flashFile != null) ? mThermoPath + flashFile : value;
                        // must re-initialize property manager
                        mPropertyManager = new COTHPropertyManagerClass();
                        mPropertyManager.SetPropertyEnumerationRegistry(mPER);
                        mIPM.SetPropertyManager(mPropertyManager);
                        mFlashManager.Initialize(mPropertyManager);
                        mThermoProperty = mPropertyManager;
                        mPropertyManager.SetPropertyModel(mVapourPkg, (byte)PhaseType.Vapour);
                        mPropertyManager.SetPropertyModel(mLiquidPkg, (byte)PhaseType.Liquid);
                        mPropertyManager.SetPropModelCreatePropObjects(mFlashOptions, (byte)0);
                        // Interaction-parameter objects are created only when the compound
                        // collection already holds compounds.
                        if (mCompoundCollection.NumberOfCompounds > 0)
                        {
                            mIPM.CreateIPs(mCompoundCollection, mDatabasePath);
                            mIPM.LoadIPObjects(mCompoundCollection);
                        }
                        // Notifies the manager of the change once all models are set.
                        mPropertyManager.HasModified(NotifyChange.NOTIFYCHANGE_PM);
                    }
                    else
                    {
                        throw new Exception("Flash Definition Does Not Exist");
                    }
                }
                catch (Exception e)
                {
                    throw (e);
                }
		    }
	    }

        /// <summary>
        /// Set the property package by enumeration
        /// </summary>
        /// <param name="PP"></param>
        public override void SetPropertyPackageByEnum(PropertyPackage PP)
		{
			string PPName = "";
			try
			{
				// An empty package list fails here; otherwise the mapped file name must still be
				// found by SetPropertyPackageByName.
				if(mPackageFileList.Count > 0)
				{
					PPName = getPropertyPackageFileName(PP);
					SetPropertyPackageByName(PPName);
				}
				else
				{
					throw new Exception("No Property package files. ");
				}
			}
			catch(Exception e)
			{
				throw (e);
			}
		}

        /// <summary>
        /// Set the Property Package By Enumeration for Hysys Clients - Input is in Hysys terms
        /// </summary>
        /// <param name="PP"></param>
        public void SetPropertyPackageByEnumForHysysClients(HysysPropertyPackage PP)
        {
            string liquidXmlFile = "";
            string vaporXmlFile = "";
            try{
                // Each case picks a liquid and vapour file and the model name and pane count used
                // later for binary parameters. Only HysysPR, LeeKeslerPlocker, PengRobinson, PRSV,
                // SRK and VanLaar_Ideal set a name with one pane, which is what
                // PassBinaryInteractionParameters accepts; NRTL_Ideal sets seven panes and is
                // refused there.
                switch ( PP ) {
                    case HysysPropertyPackage.Antoine:
                        liquidXmlFile = AppendToThermoPath("antoine_liquid.xml");
                        vaporXmlFile = AppendToThermoPath("antoine_vapor.xml");
                        HysysPPName = null;
                        nPanes = 0;
                        break; 
                    case HysysPropertyPackage.BraunK10:
                        liquidXmlFile = AppendToThermoPath("braunk10_liquid.xml");
                        vaporXmlFile = AppendToThermoPath("braunk10_vapor.xml");
                        HysysPPName = null;
                        nPanes = 0;
                        break;
                    case HysysPropertyPackage.Chien_Ideal:
                        liquidXmlFile = AppendToThermoPath("cn_liquid.xml");
                        vaporXmlFile = AppendToThermoPath("ideal_vapor.xml");
                        HysysPPName = null;
                        nPanes = 0;
                        break;
                    case HysysPropertyPackage.Essotabular:
                        liquidXmlFile = AppendToThermoPath("essotabular_liquid.xml");
                        vaporXmlFile = AppendToThermoPath("essotabular_vapor.xml");
                        HysysPPName = null;
                        break;
                    case HysysPropertyPackage.Extended:
                        liquidXmlFile = AppendToThermoPath("ext_liquid.xml");
                        vaporXmlFile = AppendToThermoPath("ext_vapor.xml");
                        HysysPPName = null;
                        nPanes = 0;
                        break;
                    case HysysPropertyPackage.HysysPR:
                        liquidXmlFile = AppendToThermoPath("hysyspr_liquid.xml");
                        vaporXmlFile = AppendToThermoPath("hysyspr_vapor.xml");
                        HysysPPName = "PR";
                        nPanes = 1;
                        break;
                    case HysysPropertyPackage.KD:
                        liquidXmlFile = AppendToThermoPath("kd_liquid.xml");
                        vaporXmlFile = AppendToThermoPath("kd_vapor.xml");
                        HysysPPName = null;
                        nPanes = 0;
                        break;
                    case HysysPropertyPackage.LeeKeslerPlocker:
                        liquidXmlFile = AppendToThermoPath("lkp_liquid.xml");
                        vaporXmlFile = AppendToThermoPath("lkp_vapor.xml");
                        HysysPPName = "LKP";
                        nPanes = 1;
                        break;
                    case HysysPropertyPackage.NRTL_Ideal:
                        liquidXmlFile = AppendToThermoPath("nrtl_liquid.xml");
                        vaporXmlFile = AppendToThermoPath("ideal_vapor.xml");
                        HysysPPName = "NRTL";
                        nPanes = 7;
                        break;
                    case HysysPropertyPackage.Margules_Ideal:
                        liquidXmlFile = AppendToThermoPath("margules_liquid.xml");
                        vaporXmlFile = AppendToThermoPath("ideal_vapor.xml");
                        HysysPPName = "MARGULES";
                        nPanes = 2;
                        break;
                    case HysysPropertyPackage.PengRobinson:
                        liquidXmlFile = AppendToThermoPath("pr_liquid.xml");
                        vaporXmlFile = AppendToThermoPath("pr_vapor.xml");
                        HysysPPName = "PR";
                        nPanes = 1;
                        break;
                    case HysysPropertyPackage.PRSV:
                        liquidXmlFile = AppendToThermoPath("prsv_liquid.xml");
                        vaporXmlFile = AppendToThermoPath("prsv_vapor.xml");
                        HysysPPName = "PRSV";
                        nPanes = 1;
                        break;
                    case HysysPropertyPackage.RobinsonKesler:
                        liquidXmlFile = AppendToThermoPath("rk_liquid.xml");
                        vaporXmlFile = AppendToThermoPath("rk_vapor.xml");
                        HysysPPName = null;
                        nPanes = 0;
                        break;
                    case HysysPropertyPackage.SourPR:
                        liquidXmlFile = AppendToThermoPath("sourpr_liquid.xml");
                        vaporXmlFile = AppendToThermoPath("sourpr_vapor.xml");
                        HysysPPName = null;
                        nPanes = 0;
                        break;
                    case HysysPropertyPackage.SRK:
                        liquidXmlFile = AppendToThermoPath("srk_liquid.xml");
                        vaporXmlFile = AppendToThermoPath("srk_vapor.xml");
                        HysysPPName = "SRK";
                        nPanes = 1;
                        break;
                    case HysysPropertyPackage.Uniquac_Ideal:
                        liquidXmlFile = AppendToThermoPath("uniquac_liquid.xml");
                        vaporXmlFile = AppendToThermoPath("ideal_vapor.xml");
                        HysysPPName = "UNIQUAC";
                        nPanes = 2;
                        break;
                    case HysysPropertyPackage.VanLaar_Ideal:
                        liquidXmlFile = AppendToThermoPath("vanlaar_liquid.xml");
                        vaporXmlFile = AppendToThermoPath("ideal_vapor.xml");
                        HysysPPName = "VANLAAR";
                        nPanes = 1;
                        break;
                    case HysysPropertyPackage.Wilson_Ideal:
                        liquidXmlFile = AppendToThermoPath("wilson_liquid.xml");
                        vaporXmlFile = AppendToThermoPath("ideal_vapor.xml");
                        HysysPPName = null;
                        nPanes = 0;
                        break;
                    case HysysPropertyPackage.ZudkevitchJoffee:
                        liquidXmlFile = AppendToThermoPath("zj_liquid.xml");
                        vaporXmlFile = AppendToThermoPath("zj_vapor.xml");
                        HysysPPName = null;
                        nPanes = 0;
                        break;
                    default:
                        throw new Exception("Property Package Not Supported"); 
                }

                // The paths come from AppendToThermoPath; SetPropertyPackage uses a path as given
                // if it exists, else looks up its bare name in the lists.
                SetPropertyPackage(liquidXmlFile, vaporXmlFile);

                // Runs after SetPropertyPackage because SetModelOption reads options from
                // mLiquidPkg, which that call has just set.
                if (PP == HysysPropertyPackage.HysysPR || PP == HysysPropertyPackage.SRK)
                {
                    SetModelOption(PhaseType.Liquid, PropertyType.Density, "Costald Molar Volume");
                }
            }
            catch (Exception e){
                // The original failure, including an unsupported enum value, is kept as the inner
                // exception.
                throw new Exception("SetPropertyPackageByEnumForHysysClients Failed", e);
            }
        }

		/// <summary>
		/// Set the property package by name
		/// </summary>
		/// <param name="name"></param>
		public override void SetPropertyPackageByName(string name)
		{
			string Liquid = "";
			string Vapour = "";
			string Flash = "";
			try
			{
				// Also sets mPropertyPackage to the matched package file as a side effect.
				GetPhaseXmlFiles(name, out Liquid, out Vapour, out Flash);
				// If the package names no flash file, Flash stays empty and no list entry built by
				// getFileList matches, so the call fails.
				if(checkFileNameFromFileList(mFlashFileList, Flash))
				{
					// The flash file is stored before the phase files are resolved and set up.
					mFlashOptions = mThermoPath + Flash;
				}
				else
				{
                    throw new Exception(Flash + " is not found in " + mThermoPath);
				}
				// finish up
				SetPropertyPackage(Liquid, Vapour);
			}
			catch(Exception e)
			{
				throw (e);
			}
		}

        /// <summary>
        /// Set the Property Package
        /// </summary>
        /// <param name="LPP"></param>
        /// <param name="VPP"></param>
        public void SetPropertyPackage(string LPP, string VPP)
        {
            try
            {
                // An existing path wins over a list lookup. Example: "pr_liquid.xml" not present
                // in the working directory but in the list becomes mThermoPath + "pr_liquid.xml".
                if (File.Exists(LPP))
                {
                    mLiquidPkg = LPP;
                }
                else if (checkFileNameFromFileList(mLiquidFileList, LPP))
                {
                    mLiquidPkg = mThermoPath + getFileNameFromFileList(mLiquidFileList, LPP);
                }
                else
                {
                    throw new Exception("Liquid Phase Property Package Definition Does Not Exist");
                }

                if (File.Exists(VPP))
                {
                    mVapourPkg = VPP;
                }
                else if (checkFileNameFromFileList(mVapourFileList, VPP))
                {
                    mVapourPkg = mThermoPath + getFileNameFromFileList(mVapourFileList, VPP);
                }
                else
                {
                    throw new Exception("Vapour Phase Property Package Definition Does Not Exist");
                }

                // finish up
                PropertyPackageSetup();
                mIsPPSet = true;
            }
            catch (Exception e)
            {
                throw (e);
            }
        }

        #endregion

		#region Properties

		/// <summary>
		/// Hidden from COM; the getter returns the live list, so changes made by a caller affect
		/// later name lookups.
		/// </summary>
		[ComVisible(false)]
		public ArrayList FlashFileList
		{
			get
			{
				try
				{
					return mFlashFileList;
				}
				catch(Exception e)
				{
					throw (e);
				}
			}
		}


		[ComVisible(false)]
        public ArrayList PropertyPackageFileList
		{
			get
			{
				try
				{
					return mPackageFileList;
				}
				catch(Exception e)
				{
					throw (e);
				}
			}
		}


		[ComVisible(false)]
		public ArrayList LiquidPhaseFileList
		{
			get
			{
				try
				{
					return mLiquidFileList;
				}
				catch(Exception e)
				{
					throw (e);
				}
			}
		}

		[ComVisible(false)]
		public ArrayList VapourPhaseFileList
		{
			get
			{
				try
				{
					return mVapourFileList;
				}
				catch(Exception e)
				{
					throw (e);
				}
			}
		}

        [ComVisible(false)]
		public ArrayList GetModelOption(PhaseType phsType, PropertyType propType)
		{
			// The class names gathered alongside are discarded; only option names are returned.
			ArrayList classList = new ArrayList();
			return GetModelOption(phsType, propType, classList);
		}

        public void SetModelOption(PhaseType phsType, PropertyType propType, string optionName)
        {
            bool found = false;
            ArrayList classList = new ArrayList();
            string className = "";
            try
            {
                // Option names and class names are filled in step, so index i in one matches index
                // i in the other.
                ArrayList list = GetModelOption(phsType, propType, classList);
                // With fewer than two options there is nothing to choose, and the method returns
                // without changes or error.
                if (list.Count >= 2)
                {
                    for (int i = 0; i < list.Count; i++)
                    {
                        // The match is exact and case-sensitive.
                        if ((string)list[i] == optionName)
                        {
                            className = (string)classList[i];
                            found = true;
                            break;
                        }
                    }
                    if (found)
                    {
                        // Liquid options go to the OpenPkg package type, vapour options to
                        // HydrocarbonPkg.
                        int prop = getPropertyIDByType(propType);
                        IThermoPropertyManager1 mgr = mPropertyManager;
                        if (phsType == PhaseType.Liquid)
                        {
                            mgr.SetDefaultPropertyMethodCreateObject(prop, (short)PackageType.OpenPkg, className, mCompoundCollection, mDatabasePath, mIPM);
                        }
                        else
                        {
                            mgr.SetDefaultPropertyMethodCreateObject(prop, (short)PackageType.HydrocarbonPkg, className, mCompoundCollection, mDatabasePath, mIPM);
                        }
                        mPropertyManager.HasModified(NotifyChange.NOTIFYCHANGE_PM);
                    }
                    else
                    {
                        throw new Exception("The option name specified is not available.");
                    }
                }
            }
            catch (Exception e)
            {
                // Wraps any failure, including an unknown option name.
                throw new Exception("SetModelOption failed. ", e);
            }
        }

        /// <summary>
        /// Pass Binary Interaction Parameters to COM/ActiveX-based Thermo
        /// </summary>
        /// <param name="bipArray"></param>
        public void PassBinaryInteractionParameters(double[,] bipArray)
        {
            COTHInteractionParametersClass interactionParameters = null;
            int dimension = 0;
            try
            {
               
                // Requires a model name and exactly one pane, as set by
                // SetPropertyPackageByEnumForHysysClients or cleared by Initialise.
                if (HysysPPName != null && nPanes == 1)
                {
                    // The matrix must be N by N for N components. Example: three components need a
                    // 3×3 array; a 3×4 array throws ArgumentException.
                    dimension = mComponents.Length;
                    if ((dimension != bipArray.GetLength(0)) || (dimension != bipArray.GetLength(1)))
                    {
                        throw (new ArgumentException("Array length is mismatched", "bipArray"));
                    }

                    interactionParameters = new COTHInteractionParametersClass();
                    interactionParameters.ModelName = HysysPPName;
                    interactionParameters.NumberOfPanes = nPanes;
                    interactionParameters.Dimension = dimension;

                    // With one pane the outer loop runs once, copying bipArray[j,k] into pane 0 at
                    // row j, column k.
                    for (int i = 0; i < nPanes; i++)
                    {
                        for (int j = 0; j < dimension; j++)
                        {
                            for (int k = 0; k < dimension; k++)
                            {
                                interactionParameters.set_value(i, j, k, bipArray[j, k]);
                            }
                        }
                    }

                    // Assigning the filled object hands the parameters to the compound collection.
                    mCompoundCollection.InteractionParameters = interactionParameters;
                }
                else
                {
                    throw (new Exception("Unsupported Property Package model for this method. "));
                }
            }
            catch (Exception e)
            {
                // Argument and model errors are both wrapped with the original as inner exception.
                throw (new Exception("PassBinaryInteractionParameters failed. ", e));
            }
        }
		#endregion

		#region Methods

		[ComVisible(false)]
		public void NEL40Utility(IFlowStream Stream, FlashType FT)
		{
			try
			{
				// GetData supplies the two flash specifications for FT from the stream before the
				// full overload runs.
				double data1;
				double data2;
				// get the data
				GetData(Stream, FT, out data1, out data2);
				NEL40Utility(Stream, FT, data1, data2);
			}
			catch (Exception e)
			{
				throw (e);
			}
		}

		[ComVisible(false)]
        	public void NEL40Utility(IFlowStream Stream, FlashType FT, double data1, double data2)
		{
			// Order matters: the stream is checked, the first phase's composition is loaded, the
			// flash runs through this class's DoFlash (with any search override), and the results
			// are written back to the stream.
			IPhase Phase = null;
			try
			{
				// check if all properties set
				Check(Stream);
				// get the first phase
				Phase = Stream.GetPhaseByID(0);
				// set the composition
				SetComposition(Phase);
				// do the flash
				DoFlash(FT, data1, data2);
				// update the stream
				UpdateStream(Stream, false);
			}
			catch (Exception e)
			{
				throw (e);
			}
		}

        /// <summary>
        /// Discards and recreates the COM thermo objects, then restores each part whose path is
        /// non-empty: manager XML, compound collection XML, extended package text, extended flash
        /// text.
        /// </summary>
        private void initFromFiles(object hysysSecurity, string propMgrPath, string compCollPath, string extPkgPath, string extFlashPath)
        {
            int b;
            string m_Pkg;
            string m_Flash;

            // COM objects
            XMLParser r;
            XMLParserClient o;
            ICOMExtensionHandler mER;

                        
            // One parser instance reads both XML files.
            r = new ZenrevikStreamingXMLParserClass();
            

            try
            {
                nullify();
                
                InitComThermoObjects();
                // The property manager must also implement the extension-handler interface, or the
                // cast throws InvalidCastException.
                mER = (ICOMExtensionHandler)mPropertyManager;
			
                if (propMgrPath != "")
                {
                    o = mPropertyManager as XMLParserClient;
                    // The manager receives the parsed content through its XMLParserClient
                    // interface.
                    r.ReadFile(propMgrPath, o, false, false);
                    o = null;
                }									
                ccPopulated = false;
                if (compCollPath != "")
                {
                    o = mCompoundCollection as XMLParserClient;
                    r.ReadFile(compCollPath, o, false, false);
                    o = null;
                    // Marks the compound collection as loaded only when its file was actually
                    // read.
                    ccPopulated = true;
                }

                if (extPkgPath != "")
                {			
                    // The whole package file is passed as text to PkgRecall; the recalled flag it
                    // returns is not examined.
                    System.IO.StreamReader t1 = new System.IO.StreamReader(extPkgPath);
                    bool recalled = false;
                    m_Pkg = t1.ReadToEnd();
                    t1.Close();
                    mER.PkgRecall(m_Pkg, ref recalled);
                }
                if (extFlashPath != "")
                {			
                    m_Flash= System.IO.File.ReadAllText(extFlashPath);            
                    mER.FlashRecall(m_Flash);						
                }
									
                ((ICOTHHysysSecurity)mPropertyManager).PutApplicationInterface(hysysSecurity);

                byte ExtPkg = 0;
                byte Flash = 0;
                bool bFlash;

                mER.UseExtendedPropPkg(ref ExtPkg);
                mER.UseExtendedFlash(ref Flash);
			
                // A byte value of 1 means the option is on; any other value means off.
                bool bPkg = (ExtPkg == 1) ? true : false;		
                bFlash = (Flash == 1) ? true : false;

                if (bPkg)
                {
                    Int32 a = 0;

                    mER.IsPkgSetup(ref a);
                    // A nonzero result from IsPkgSetup means the package is not ready.
                    if (a != 0)
                    {
                        throw new Exception("Property package not properly set up");
                    }
                }

                if (bFlash)
                {
                    object o1 = new object();
                    // GetExtendedFlash returns the flash object through a ref object, which is
                    // then cast to IExtendedFlash.
                    mER.GetExtendedFlash(ref o1);
                    IExtendedFlash mIF = (IExtendedFlash)o1;
                    // A fixed database file name is assigned before setup.
                    mIF.ExtFlashDB = "extended_flash_app_12.xml";
                    // b is reset before each call so each check sees only that call's result;
                    // setup and the later IsFlashSetup check are tested separately.
                    b = 0;
                    mIF.SetupFlash(0,null, ref b);
                    if ( b != 0)
                    {
                        throw new Exception("Error in setting up flash.");
                    }
                    b = 0;
                    mER.IsFlashSetup(ref b);
                    if (b != 0)
                    {
                        throw new Exception("Flash not properly set up");
                    }
                }  
            }
            catch (Exception e)
            {
                throw (e);
            }                
        }

		/// <summary>
		/// Scans every attribute of every element in the package file and sorts values by suffix; a
		/// later match overwrites an earlier one. Only "vapor.xml" is recognised here, not
		/// "vapour.xml".
		/// </summary>
		private void GetPhaseXmlFiles(string PPName, out string Liquid, out string Vapour, out string Flash)
		{
			string filename = "";
			Liquid = "";
			Vapour = "";
			Flash = "";
			try
			{
				if(checkFileNameFromFileList(mPackageFileList, PPName))
				{
					mPropertyPackage = mThermoPath + getFileNameFromFileList(mPackageFileList, PPName);

					// The package path built above is opened directly.
					FileStream ReadPkg = new FileStream(mPropertyPackage, FileMode.Open);
                    XmlTextReader PackageReader = new XmlTextReader(ReadPkg);
                    PackageReader.XmlResolver = null;
                    while (PackageReader.Read())
					{
						if (PackageReader.NodeType == XmlNodeType.Element)
						{
							for (int i=0; i<PackageReader.AttributeCount; i++)
							{
								filename = PackageReader.GetAttribute(i);
								if (filename.EndsWith ("liquid.xml")) 
									Liquid = filename;
								else if (filename.EndsWith("vapor.xml"))
									Vapour = filename;
								else if (filename.EndsWith("flash.xml"))
									Flash = filename;
							}
						}
					}
					PackageReader.Close();
					ReadPkg.Close();
				}
				else
				{
					// Raised when the name is not in mPackageFileList; wrapped as GetPhaseXmlFiles
					// Failed.
					throw new Exception("The property package file does not exist." + 
						" Property package files can be copied or installed by installing a HTFS product.");
				}
			}
			catch(Exception e)
			{
				throw new Exception ("GetPhaseXmlFiles Failed", e);
			}
		}

		/// <summary>
		/// Reads the pressure variable's current bounds and writes it back with the new start, step
		/// and tolerance, keeping the bounds unchanged.
		/// </summary>
		private void SetupPressureSearch(double Pstart, double Pstep, double Ptol)
		{
			double guess=RealValue.FEMPTY;
			double low = RealValue.FEMPTY;
			double high = RealValue.FEMPTY;
			double step = RealValue.FEMPTY;
			double tol = RealValue.FEMPTY;

			try
			{
				// Get the ID of Pressure
				mPER.GetPropertyIDByName("Pressure");
				// Read the IFlashInput object   
				mFlashControl.GetVariable(mID_P, ref guess, ref low, ref high, ref step, ref tol);
				// Set new constraints for iteration
				mFlashControl.PutVariable(mID_P, Pstart, low, high, Pstep, Ptol);
			}
			catch(Exception e)
			{
				throw new Exception("SetupPressureSearch Failed", e);
			}
		}

		/// <summary>
		/// Same as SetupPressureSearch, for the temperature variable.
		/// </summary>
		private void SetupTemperatureSearch(double Tstart, double Tstep, double Ttol)
		{
			double guess=RealValue.FEMPTY;
			double low = RealValue.FEMPTY;
			double high = RealValue.FEMPTY;
			double step = RealValue.FEMPTY;
			double tol = RealValue.FEMPTY;

			try
			{
				// Get the ID of Temperature
				mPER.GetPropertyIDByName("Temperature");
				// Read the IFlashInput object   
				mFlashControl.GetVariable(mID_T, ref guess, ref low, ref high, ref step, ref tol);
				// Set new constraints for iteration
				mFlashControl.PutVariable(mID_T, Tstart, low, high, Tstep, Ttol);
			}
			catch(Exception e)
			{
				throw new Exception("SetupTemperatureSearch Failed", e);
			}
		}

		/// <summary>
		/// The lists are recreated before the folder check, so they exist (empty) even when the
		/// folder is missing and an exception follows.
		/// </summary>
		private void getFileList()
		{
			mPackageFileList = new  ArrayList();
			mFlashFileList = new  ArrayList();
			mLiquidFileList = new  ArrayList();
			mVapourFileList = new  ArrayList();

			DirectoryInfo di = new DirectoryInfo(mThermoPath);
			if (!di.Exists) 
				throw new DirectoryNotFoundException("Folder not found: " + mThermoPath);
	
			try
			{
				string fname;
				foreach (FileInfo fi in di.GetFiles())
				{					
					fname = fi.Name.ToString();
					// Suffix tests run in this order and each file joins at most one list.
					// Example: "pr_liquid.xml" goes to the liquid list; "ideal_vapor.xml" to the
					// vapour list; other files are ignored.
					if(fname.EndsWith("pkg.xml"))
					{
						mPackageFileList.Add(fname);
					}
					else if(fname.EndsWith("flash.xml"))
					{
						mFlashFileList.Add(fname);
					}
					else if(fname.EndsWith("liquid.xml"))
					{
						 mLiquidFileList.Add(fname);
					}
					else if(fname.EndsWith("vapor.xml") || fname.EndsWith("vapour.xml"))
					{
						mVapourFileList.Add(fname);
					}
				}
				// Subfolder packages are appended after the main folder's entries, so a
				// main-folder package stays first for Initialise.
				getHTFSpkgFile();
			}
			catch(Exception e)
			{
				throw (e);
			}
		}

  
		private void getHTFSpkgFile()
		{
			// The subfolder is optional; entries keep a "HTFSPkgs\\" prefix so mThermoPath + entry
			// is a full path.
			DirectoryInfo di = new DirectoryInfo(mThermoPath + "HTFSPkgs");
			if (di.Exists)
			{       
				try
				{
					string fname;
					foreach (FileInfo fi in di.GetFiles())
					{					
						fname = fi.Name.ToString();
						if(fname.EndsWith("pkg.xml"))
						{
							mPackageFileList.Add("HTFSPkgs\\" + fname);
						}
					}
				}
				catch(Exception e)
				{
					throw (e);
				}
			}
		}
	
		/// <summary>
		/// Example: "C:\\any\\HTFSprpkg.xml" reduces to "HTFSprpkg.xml" and matches the entry
		/// "HTFSPkgs\\HTFSprpkg.xml".
		/// </summary>
		private bool checkFileNameFromFileList(ArrayList list, string fileName)
		{
			bool bFound = false;
			string path = "";

			// Only the text after the last backslash is compared, with an entry's name after its
			// subfolder prefix, and the match is exact and case-sensitive.
			string[] tmp = fileName.Split('\\');
			path = tmp[tmp.Length-1];
			for (int i=0; i<list.Count; i++)
			{
				if (list[i].ToString() == path || list[i].ToString().EndsWith("\\" + path))
				{
					bFound = true;
					break;
				}
			}
			return bFound;
		}

        /// <summary>
        /// Uses the same matching as checkFileNameFromFileList but returns the first matching
        /// entry, subfolder prefix included, or null when none matches; callers prepend
        /// mThermoPath.
        /// </summary>
        private string getFileNameFromFileList(ArrayList list, string fileName)
        {
            string path = null;
            string[] tmp = fileName.Split('\\');
            string file = tmp[tmp.Length - 1];
            for (int i = 0; i < list.Count; i++)
            {
                if ( file == list[i].ToString() || list[i].ToString().EndsWith("\\" + file) )
                {
                    path = list[i].ToString();
                    break;
                }
            }
            return path;
        }

        /// <summary>
        /// Maps each supported enum value to a package file name, which is later looked up by bare
        /// name in mPackageFileList, subfolder entries included.
        /// </summary>
        private string getPropertyPackageFileName(PropertyPackage PP)
        {
            try
            {
                string package;
                switch (PP)
                {
                    case PropertyPackage.Ideal_Ideal:
                        package = "HTFSidealpkg.xml";
                        break;
                    case PropertyPackage.Ideal_Ideal_LK:
                        package = "HTFSidealLKpkg.xml";
                        break;
                    case PropertyPackage.NRTL_Ideal:
                        package = "HTFShnrtl-idealpkg.xml";
                        break;
                    case PropertyPackage.NRTL_Ideal_LK:
                        package = "HTFShnrtl-idealLKpkg.xml";
                        break;
                    case PropertyPackage.PengRobinson:
                        package = "HTFSprpkg.xml";
                        break;
                    case PropertyPackage.PengRobinson_LK:
                        package = "HTFSprLKpkg.xml";
                        break;
                    case PropertyPackage.PengRobinsonStryjekVera:
                        package = "HTFSprsvpkg.xml";
                        break;
                    case PropertyPackage.PengRobinsonStryjekVera_LK:
                        package = "HTFSprsvLKpkg.xml";
                        break;
                    case PropertyPackage.SoaveRedlichKwong:
                        package = "HTFSsrkpkg.xml";
                        break;
                    case PropertyPackage.SoaveRedlichKwong_LK:
                        package = "HTFSsrkLKpkg.xml";
                        break;
                    default:
                        // Any other enum value throws and is wrapped as get property package name
                        // Failed.
                        throw new Exception("Property Package Not Supported");
                }
                return package;
            }
            catch (Exception e)
            {
                throw new Exception("get property package name Failed", e);
            }
        }

		/// <summary>
		/// Reads the current liquid or vapour model file. An attribute ending with the property
		/// name, but not equal to it or to "Solid " plus it, is an option; it is paired with the
		/// last "Class"-ending attribute seen earlier in the same element, or "" if none, so
		/// attribute order matters.
		/// </summary>
		private ArrayList GetModelOption(PhaseType phsType, PropertyType propType, ArrayList classList)
		{
			try
			{
				if(phsType == PhaseType.Liquid || phsType == PhaseType.Vapour)
				{
					ArrayList optionList = new ArrayList();
					string f = "";

					if(phsType == PhaseType.Liquid)
					{
						// Relies on SetPropertyPackage or Initialise having set the phase file
						// path.
						f = mLiquidPkg;
					}
					else
					{
						f = mVapourPkg;
					}

					FileStream fr = new FileStream(f, FileMode.Open, FileAccess.Read);
                    XmlTextReader reader = new XmlTextReader(fr);
                    reader.XmlResolver = null;
                    string propName = getPropertyNameByType(propType);
                    string att = "";
                    while (reader.Read()) 
					{
						// cname is reset for each node, so a class name never carries over from a
						// previous element.
						string cname = "";
						if (reader.NodeType == XmlNodeType.Element)
						{
							for (int i=0; i<reader.AttributeCount; i++)
							{
								att = reader.GetAttribute(i);
								if (att.EndsWith("Class"))
								{
									cname = att;
								}
								if (att != propName && att != ("Solid " + propName))
								{
									if(att.EndsWith(propName))
									{
										classList.Add(cname);
										optionList.Add(att);
									}
								}
							}
						}
					}

					reader.Close();
					fr.Close();

					return optionList;
				}
				else
				{
					// Other phase types are rejected before any file is opened.
					throw new Exception("Phase type must be either Liquid or Vapour.");
				}
			}
			catch(Exception e)
			{
				throw (e);
			}
		}

        protected override void DoFlash(FlashType FT, double data1, double data2)
        {
            try
            {
                // Pressure and temperature overrides are checked independently, so either can be
                // used alone.
                if (mUsePressureEstimate)
                {
                    SetupPressureSearch(mPressureEstimate, mPressureStep, mPressureTol);
                }
                if (mUseTemperatureEstimate)
                {
                    SetupTemperatureSearch(mTemperatureEstimate, mTemperatureStep, mTemperatureTol);
                }

                // The caller's estimate, step and tolerance go into the flash control for this one
                // flash only. Afterwards, even when it fails, the defaults read in Initialise are
                // written back, so a later flash with the flags off does not inherit them.
                base.DoFlash(FT, data1, data2);
            }
            catch (Exception e)
            {
                throw (e);
            }
            finally
            {
                if (mUsePressureEstimate)
                {
                    SetupPressureSearch(mDefPressureEstimate, mDefPressureStep, mDefPressureTol);
                }
                if (mUseTemperatureEstimate)
                {
                    SetupTemperatureSearch(mDefTemperatureEstimate, mDefTemperatureStep, mDefTemperatureTol);
                }
            }
        }
		#endregion

		#region Properties(2)

		/// <summary>
		/// Gets(Sets) PressureEstimate 
		/// </summary>
		public double PressureEstimate
		{
			get
			{
				try
				{
					// Used only while UsePressureEstimate is true; Initialise resets it to the
					// default from the flash control.
					return mPressureEstimate;
				}
				catch(Exception e)
				{
					throw (e);
				}
			}
			set
			{
				try
				{
					mPressureEstimate = value;
				}
				catch(Exception e)
				{
					throw (e);
				}
			}
		}

		/// <summary>
		/// Gets(Sets) PressureStep 
		/// </summary>
		public double PressureStep
		{
			get
			{
				try
				{
					// Sent as the pressure step only while UsePressureEstimate is true; reset by
					// Initialise.
					return mPressureStep;
				}
				catch(Exception e)
				{
					throw (e);
				}
			}
			set
			{
				try
				{
					mPressureStep = value;
				}
				catch(Exception e)
				{
					throw (e);
				}
			}
		}

		/// <summary>
		/// Gets(Sets) PressureTol 
		/// </summary>
		public double PressureTol
		{
			get
			{
				try
				{
					// Sent as the pressure tolerance only while UsePressureEstimate is true; reset
					// by Initialise.
					return mPressureTol;
				}
				catch(Exception e)
				{
					throw (e);
				}
			}
			set
			{
				try
				{
					mPressureTol = value;
				}
				catch(Exception e)
				{
					throw (e);
				}
			}
		}

		/// <summary>
		/// Gets(Sets) TemperatureEstimate 
		/// </summary>
		public double TemperatureEstimate
		{
			get
			{
				try
				{
					// Used only while UseTemperatureEstimate is true; Initialise resets it to the
					// default from the flash control.
					return mTemperatureEstimate;
				}
				catch(Exception e)
				{
					throw (e);
				}
			}
			set
			{
				try
				{
					mTemperatureEstimate = value;
				}
				catch(Exception e)
				{
					throw (e);
				}
			}
		}

		/// <summary>
		/// Gets(Sets) TemperatureStep 
		/// </summary>
		public double TemperatureStep
		{
			get
			{
				try
				{
					// Sent as the temperature step only while UseTemperatureEstimate is true;
					// reset by Initialise.
					return mTemperatureStep;
				}
				catch(Exception e)
				{
					throw (e);
				}
			}
			set
			{
				try
				{
					mTemperatureStep = value;
				}
				catch(Exception e)
				{
					throw (e);
				}
			}
		}

        /// <summary>
        /// Gets(Sets) TemperatureTol 
        /// </summary>
        public double TemperatureTol
        {
            get
            {
                try
                {
                    // Sent as the temperature tolerance only while UseTemperatureEstimate is true;
                    // reset by Initialise.
                    return mTemperatureTol;
                }
                catch (Exception e)
                {
                    throw (e);
                }
            }
            set
            {
                try
                {
                    mTemperatureTol = value;
                }
                catch (Exception e)
                {
                    throw (e);
                }
            }
        }

        /// <summary>
        /// Gets(Sets) UsePressureEstimate 
        /// </summary>
        public bool UsePressureEstimate
        {
            get
            {
                try
                {
                    // DoFlash reads this flag both before and after the flash, so changing it
                    // while a flash runs decides whether the defaults are restored.
                    return mUsePressureEstimate;
                }
                catch (Exception e)
                {
                    throw (e);
                }
            }
            set
            {
                try
                {
                    mUsePressureEstimate = value;
                }
                catch (Exception e)
                {
                    throw (e);
                }
            }
        }

		/// <summary>
		/// Gets(Sets) UseTemperatureEstimate 
		/// </summary>
		public bool UseTemperatureEstimate
		{
			get
			{
				try
				{
					// Same role as UsePressureEstimate for the temperature search; Initialise sets
					// it false.
					return mUseTemperatureEstimate;
				}
				catch(Exception e)
				{
					throw (e);
				}
			}
			set
			{
				try
				{
					mUseTemperatureEstimate = value;
				}
				catch(Exception e)
				{
					throw (e);
				}
			}
		}

		#endregion
    }
}
