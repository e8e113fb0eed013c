/*
 * Connects a COM thermodynamics property manager to the extended flash package that the settings
 * call MultiFlash, for one flow stream, and exposes the result to COM clients. InitFromCTF and
 * Copy reach the same state from files: InitFromCTF reads file names from a case file, and Copy
 * writes an existing manager and its extensions to temporary files; both then call initFromFiles.
 * InitFromStream instead builds a settings document and a property script from the stream's
 * compounds in initMultiflash. Every path rebuilds the COM objects, recalls the package and flash,
 * attaches the security interface and checks that both report setup before property IDs and
 * compound data are read. Dispose checks a licence back in.
 */
using System;

using System.Globalization;
using System.Runtime.InteropServices;

using SLM;

using BelneLia.Interop.ZenrevikEstimator;

namespace BelneLia.Hydraulics.PropertyUtilities
{
	/// <summary>
	/// With ClassInterfaceType.None, COM clients get no generated class interface and reach the
	/// object only through the interfaces it implements, created by the fixed Guid or ProgId.
	/// </summary>
	[
	ClassInterface(ClassInterfaceType.None),
	Guid("FDA93339-9274-458F-9883-04B3EBCED46B"),
	ProgId("BelneLia.Hydraulics.PropertyUtilities.PPPMultiflashThroughCOMThermo")
	]
	public class ImpIPPPWithMultiflashThroughCOMThermo:ImpIPPPWithCOMThermoBase, IPPPWithMultiflashThroughCOMThermo
	{
		#region Private declarations
		/// <summary>
		/// Licence cookie for the CSecServer held by the base class; Dispose checks it back in only
		/// when it is nonzero.
		/// </summary>
		private int hydraulicsCookie;
		
		/// <summary>
		/// Written into the header comment of the generated property script by getMFLFileFirstPart.
		/// </summary>
		private string version;
		/// <summary>
		/// Chooses the model token that getMFLFileLastPart appends; unmapped values make that
		/// method throw.
		/// </summary>
		private MultiflashThermodynamicPropertyModelEnum thermoModel;
		private MultiflashTransportPropertyModelEnum transportModel;
		/// <summary>
		/// Set only by setDefault, so defaults are applied once. Values assigned through the
		/// properties before the first InitFromCTF or InitFromStream are replaced then, because the
		/// setters leave this flag false.
		/// </summary>
		private bool isInitialised;
		#endregion

		#region Constructors
		public ImpIPPPWithMultiflashThroughCOMThermo()
		{

		}
		#endregion

		#region IPPPWithMultiflashThroughCOMThermo Members
		/// <summary>
		/// Write-only; the value is read back only when the script header is built.
		/// </summary>
		public string MultiflashVersion
		{
			set
			{
				version = value;
			}
		}

		public MultiflashThermodynamicPropertyModelEnum ThermodynamicPropertyModel
		{
			get
			{
				return this.thermoModel;
			}
			set
			{
				thermoModel = value;
			}
		}

		public MultiflashTransportPropertyModelEnum TransportPropertyModel
		{
			get
			{
				return transportModel;
			}
			set
			{
				transportModel = value;
			}
		}
		#endregion

		#region IPPPWithCOMThermoBase Members

		/// <summary>
		/// Takes every data file name from the case file and resolves it against the case file's
		/// own folder. Any failure is wrapped in one exception whose inner exception holds the
		/// cause.
		/// </summary>
		public override void InitFromCTF(String ctfPath, IFlowStream Stream)
		{
			// Rebuilds the folder prefix from all segments but the last. For example,
			// "C:\cases\run.ctf" gives "C:\cases\". A path with no backslash gives "", so file
			// names stay relative to the working directory.
			string[] Temppath = ctfPath.Split('\\');
			string tempString = "";
			for(int i=0; i<Temppath.Length-1; i++)
				tempString += Temppath[i] + "\\";
			
			string propMgrPath = "" ;
			string compCollPath = "";
			string extPkgPath = "";
			string extFlashPath = "";
			
			try
			{
				// Copy does not make this call, so a copied object keeps whatever model settings
				// it already holds.
				if (!isInitialised)
					this.setDefault();
				
				// Setting XmlResolver to null stops the reader from fetching external resources
				// such as a DTD named in the case file.
				System.Xml.XmlTextReader xmlr = new System.Xml.XmlTextReader(ctfPath);
				xmlr.XmlResolver = null;
				xmlr.MoveToContent();
			
				// Every element in the document is checked, not only the root's children. If an
				// element name repeats, the last one wins. An element that never appears leaves
				// its path as "", which initFromFiles skips. If the attribute is missing,
				// GetAttribute returns null and the path becomes the folder prefix alone.
				while (!xmlr.EOF)
				{
					if (xmlr.NodeType == System.Xml.XmlNodeType.Element)
					{
						switch (xmlr.Name)
						{
							case "PropertyManager":
								propMgrPath = tempString + xmlr.GetAttribute("XMLFileName");
								break;
							case "CompoundCollection":
								compCollPath = tempString+ xmlr.GetAttribute("XMLFileName");
								break;
							case "IExtendedPkg":
								extPkgPath = tempString + xmlr.GetAttribute("FileName");
								break;
							case "IExtendedFlsh":
								extFlashPath = tempString + xmlr.GetAttribute("FileName");
								break;
						}
						xmlr.Read();
					}
					else
						xmlr.Read();
				}
				xmlr.Close();
				xmlr = null;

				// Cleared before loading; initFromFiles sets it again only when a compound
				// collection file is actually read.
				ccPopulated = false;
				// Uses the security object already held by the instance, whereas Copy passes the
				// caller's object.
				initFromFiles(mHysysSecurity, propMgrPath, compCollPath, extPkgPath, extFlashPath);
				this.GetPropertyID();
				
				this.InitComponents(Stream);
				setCompoundInfo(Stream);

			}
			catch(Exception ex)
			{
				throw new Exception("InitFromCTF failed. ",ex);
			}
			
		}
		/// <summary>
		/// Clones the state of another property manager by writing it to temporary files and
		/// loading them through the same initFromFiles path as InitFromCTF. Only the files actually
		/// created get paths; the rest stay "" and are neither loaded nor deleted.
		/// </summary>
		public void Copy(Object hysysSecurity, Object propertyManager, 
			Object compoundCollection, IFlowStream Stream)
		{
			string propMgrPath = System.IO.Path.GetTempFileName();
			string compCollPath = "";
			string extPkgPath = "";
			string extFlashPath = "";

			// Uses a cast with "as", so a property manager that lacks this interface gives null,
			// and the following call fails inside the try block.
			BelneLia.Interop.ThPropManager.IXMLStore ips = propertyManager as BelneLia.Interop.ThPropManager.IXMLStore;

			try
			{
				System.IO.StreamWriter sr = new System.IO.StreamWriter(propMgrPath, false);
				sr.Write(ips.StoreAsXML());
				sr.Flush();
				sr.Close();

				// Without a compound collection, compCollPath stays "", and initFromFiles leaves
				// ccPopulated false.
				if (compoundCollection != null)
				{
					BelneLia.Interop.ThContainers.IXMLStore ics = compoundCollection as BelneLia.Interop.ThContainers.IXMLStore;
					compCollPath = System.IO.Path.GetTempFileName();
					sr = new System.IO.StreamWriter(compCollPath, false);
					sr.Write(ics.StoreAsXML());
					sr.Flush();
					sr.Close();
				}

				// Each extension is serialized only when the manager reports it is in use, so
				// their temporary files exist only for active extensions.
				BelneLia.Interop.ThPropManager.ICOMExtensionHandler ceh = propertyManager as BelneLia.Interop.ThPropManager.ICOMExtensionHandler;	
			
				byte pkgb = 0;
				byte fshb = 0;
				bool pb;
				bool fb;
				ceh.UseExtendedPropPkg(ref pkgb);
				ceh.UseExtendedFlash(ref fshb);
			
				// Here any nonzero byte counts as in use, whereas initFromFiles and initMultiflash
				// test for exactly 1.
				pb = (pkgb==0) ? false : true;
				fb = (fshb==0) ? false : true;
			
				if (pb)
				{
					extPkgPath = System.IO.Path.GetTempFileName();
					Object EP = new Object();
					ceh.GetExtendedPropPkg(ref EP);
					BelneLia.Interop.ThPropManager.IExtendedPropPackage iep = EP as BelneLia.Interop.ThPropManager.IExtendedPropPackage;
					string temp = "";
					iep.PkgSave(ref temp);
					sr = new System.IO.StreamWriter(extPkgPath, false);
					sr.Write(temp);
					sr.Flush();
					sr.Close();

				}
				if (fb)
				{
					extFlashPath = System.IO.Path.GetTempFileName();
					Object Fsh = new Object();
					ceh.GetExtendedFlash(ref Fsh);
					BelneLia.Interop.ThPropManager.IExtendedFlash ie = Fsh as BelneLia.Interop.ThPropManager.IExtendedFlash;
					string temp = "";
					ie.FlashSave(ref temp);
					sr = new System.IO.StreamWriter(extFlashPath, false);
					sr.Write(temp);
					sr.Flush();
					sr.Close();
				}
				ccPopulated = false;
				initFromFiles(hysysSecurity, propMgrPath, compCollPath, extPkgPath, extFlashPath);
				// The temporary files are not needed once they have been read.
				foreach (string tmpPath in new string[] { propMgrPath, compCollPath, extPkgPath, extFlashPath })
					if (tmpPath != "") System.IO.File.Delete(tmpPath);
				// Property IDs and compound data are read only after the new objects are loaded
				// and checked, and this matches the order used in InitFromCTF.
				this.GetPropertyID();
				
				this.InitComponents(Stream);
				setCompoundInfo(Stream);
			}
			catch(Exception ex)
			{
				throw new Exception("Copy failed. ",ex);
			}
		}

		/// <summary>
		/// Builds the package from the stream itself rather than from files. mIsPPSet is raised
		/// before base.InitFromStream runs; property IDs and compound data follow last.
		/// </summary>
		public override void InitFromStream(IFlowStream Stream)
		{
			try
			{
				if(!isInitialised)
					this.setDefault();
				
				this.initMultiflash(Stream);
				mIsPPSet = true;
				base.InitFromStream(Stream);
				this.GetPropertyID();
				this.setCompoundInfo(Stream);
			}
			catch(Exception ex)
			{
				throw new Exception("Initialisation of Multiflash failed. ",ex);
			}
		}
		/// <summary>
		/// Only marks the package as set. The package actually used is the one loaded by
		/// initMultiflash, InitFromCTF or Copy.
		/// </summary>
		public override void SetPropertyPackageByEnum(PropertyPackage PP)
		{
			try
			{
				mIsPPSet = true;
			}
			catch(Exception ex)
			{
				throw ex;
			}
		}
		/// <summary>
		/// Like SetPropertyPackageByEnum, this only raises mIsPPSet.
		/// </summary>
		public override void SetPropertyPackageByName(string name)
		{
			try
			{
				mIsPPSet = true;
			}
			catch(Exception ex)
			{
				throw ex;
			}
		}
		
		#endregion

		#region Private functions
		/// <summary>
		/// Loads freshly created COM objects from up to four files; an empty path skips that part.
		/// It then attaches the security interface and checks the package and flash, throwing if
		/// either reports an unfinished setup.
		/// </summary>
		private void initFromFiles(Object hysysSecurity, string propMgrPath, string compCollPath, string extPkgPath, string extFlashPath)
		{

			string pkgTest;
			string flashTest;

			BelneLia.Interop.ZenrevikXML.XMLParser xml = new BelneLia.Interop.ZenrevikXML.ZenrevikStreamingXMLParserClass();

			BelneLia.Interop.ThPropManager.ICOMExtensionHandler ip;

			try
			{
				// Old COM objects are dropped and new ones created before any file is parsed, so
				// nothing from an earlier load remains.
				this.nullify();
				this.InitComThermoObjects();
				ip = mPropertyManager;
				if(propMgrPath != "")
				{			
					BelneLia.Interop.ZenrevikXML.XMLParserClient xmlPtr = mPropertyManager 
						as BelneLia.Interop.ZenrevikXML.XMLParserClient;
					xml.ReadFile(propMgrPath, xmlPtr, false, false);				
					xmlPtr = null;
				}

				// ccPopulated ends true only when a compound collection file was parsed, so later
				// steps can tell whether compounds came from a file.
				ccPopulated = false;
				if(compCollPath != "")
				{											
					BelneLia.Interop.ZenrevikXML.XMLParserClient xmlPtr = mCompoundCollection as BelneLia.Interop.ZenrevikXML.XMLParserClient;
					xml.ReadFile(compCollPath, xmlPtr, false, false);
					xmlPtr = null;

					ccPopulated = true;
				}
				// The saved package text is handed to PkgRecall as one string; recallOK is not
				// inspected afterwards.
				if(extPkgPath != "")
				{						
					bool recallOK = false;

					System.IO.StreamReader sr = new System.IO.StreamReader(extPkgPath);
					pkgTest = sr.ReadToEnd();
					sr.Close();
					ip.PkgRecall(pkgTest, ref recallOK);
				}
				if(extFlashPath != "")
				{						
					flashTest = System.IO.File.ReadAllText(extFlashPath);
					ip.FlashRecall(flashTest);
				}

				((BelneLia.Interop.ThPropManager.ICOTHHysysSecurity)mPropertyManager).PutApplicationInterface(hysysSecurity);
			
				// The same check sequence follows in initMultiflash: a flag of exactly 1 turns the
				// check on, and nonzero status codes from IsPkgSetup, SetupFlash or IsFlashSetup
				// become exceptions.
				byte pkgb = 0;
				byte fshb = 0;
				bool pb;
				bool fb;
				ip.UseExtendedPropPkg(ref pkgb);
				ip.UseExtendedFlash(ref fshb);
			
				pb = pkgb==1 ? true : false;
				fb = fshb==1 ? true : false;
			
				if (pb)
				{
					int index = 0;
					ip.IsPkgSetup(ref index);
					if (index != 0)
					{
						throw new Exception("Property package not properly set up");
					}
				}
			
				// SetupFlash must return 0 in test before IsFlashSetup is asked; either nonzero
				// result aborts the load.
				if (fb)
				{
					Object EF = new Object();
					ip.GetExtendedFlash(ref EF);
					BelneLia.Interop.ThPropManager.IExtendedFlash ief = EF as BelneLia.Interop.ThPropManager.IExtendedFlash;
					int test = 0;
					ief.SetupFlash(0,null,ref test);
				
					if (test != 0)
					{
						throw new Exception("Error in setting up flash.");
					}
				
					int index = 0;
					ip.IsFlashSetup(ref index);
				
					if (index != 0)
					{
						throw new Exception("Flash not properly set up");
					}
				}
			}
			catch(Exception ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// Configures the property manager entirely in code. It loads a fixed settings document,
		/// recalls a package script built from the stream, recalls the flash and then runs the same
		/// setup checks as initFromFiles.
		/// </summary>
		private void initMultiflash(IFlowStream myStream)
		{
			BelneLia.Interop.ZenrevikXML.XMLParser xml = new BelneLia.Interop.ZenrevikXML.ZenrevikStreamingXMLParserClass();

			string CR = "\r\n";
			// The settings pick the MultiFlash flash family, fixed iteration limits and
			// tolerances, and the extended package class used for Stream Type I. Each line ends in
			// CRLF.
			string xmlString = "<PropManagerSettings VERSION=\"2\">" + CR;
			xmlString += "<FlashSettings>" + CR;
			xmlString += "<FlashFamily NAME=\"MultiFlash\" />" + CR;
			xmlString += "</FlashSettings>" + CR;
			xmlString += "<FlashControl>" + CR;
			xmlString += "<Setting NAME=\"MaxIter\" VALUE=\"150\" />" + CR;
			xmlString += "<Setting NAME=\"AbsTol\" VALUE=\"1e-007\" />" + CR;
			xmlString += "<Setting NAME=\"RelTol\" VALUE=\"1e-008\" />" + CR;
			xmlString += "<Setting NAME=\"MinComp\" VALUE=\"1e-030\" />" + CR;
			xmlString += "<Setting NAME=\"MaxPhase\" VALUE=\"3\" />" + CR;
			xmlString += "<Setting NAME=\"StabTestMethod\" VALUE=\"xstLow\" />" + CR;
			xmlString += "<Setting NAME=\"PhFracTol\" VALUE=\"0.0001\" />" + CR;
			xmlString += "<Setting NAME=\"EnthTol\" VALUE=\"0.1\" />" + CR;
			xmlString += "<Setting NAME=\"EntrTol\" VALUE=\"0.001\" />" + CR;
			xmlString += "<SecantSetting PROPERTY=\"Temperature\" DEFAULT=\"423\" LOWBOUND=\"2\" UPBOUND=\"3000\" STEP=\"70\" TOL=\"0.0001\" />" + CR;
			xmlString += "<SecantSetting PROPERTY=\"Pressure\" DEFAULT=\"100\" LOWBOUND=\"0.0001\" UPBOUND=\"320000\" STEP=\"1.2\" TOL=\"0.0001\" />" + CR;
			xmlString += "<SecantSetting PROPERTY=\"StablePhaseCriterion\" DEFAULT=\"-32767\" LOWBOUND=\"-32767\" UPBOUND=\"-32767\" STEP=\"-32767\" TOL=\"0.0015\" />" + CR;
			xmlString += "<SecantSetting PROPERTY=\"I_O_PVSAT\" DEFAULT=\"1\" LOWBOUND=\"-32767\" UPBOUND=\"-32767\" STEP=\"-32767\" TOL=\"-32767\" />" + CR;
			xmlString += "<SecantSetting PROPERTY=\"I_O_TVSAT\" DEFAULT=\"0\" LOWBOUND=\"-32767\" UPBOUND=\"-32767\" STEP=\"-32767\" TOL=\"-32767\" />" + CR;
			xmlString += "<SecantSetting PROPERTY=\"TrivialKTol\" DEFAULT=\"-32767\" LOWBOUND=\"-32767\" UPBOUND=\"-32767\" STEP=\"-32767\" TOL=\"5e-005\" />" + CR;
			xmlString += "<SecantSetting PROPERTY=\"I_O_PVNONSAT\" DEFAULT=\"1\" LOWBOUND=\"-32767\" UPBOUND=\"-32767\" STEP=\"-32767\" TOL=\"-32767\" />" + CR;
			xmlString += "<SecantSetting PROPERTY=\"I_O_TVNONSAT\" DEFAULT=\"0\" LOWBOUND=\"-32767\" UPBOUND=\"-32767\" STEP=\"-32767\" TOL=\"-32767\" />" + CR;
			xmlString += "</FlashControl>" + CR;
			xmlString += "<PMModelTypes>" + CR;
			xmlString += "<PMModel MODELDESCRIPTION=\"ExtendedPkg\" />" + CR;
			xmlString += "<PMModel MODELDESCRIPTION=\"ExtendedPkg\" />" + CR;
			xmlString += "</PMModelTypes>" + CR;
			xmlString += "<ExtPkg>" + CR;
			xmlString += "<ExtPkgClassName NAME=\"COTHMultiflashExtPkg Class\" />" + CR;
			xmlString += "<ExtPkgSetup NAME=\"Stream Type I\" />" + CR;
			xmlString += "</ExtPkg>" + CR;
			xmlString += "</PropManagerSettings>" + CR;

			try
			{
				this.nullify();
				this.InitComThermoObjects();
				// Unlike initFromFiles, this path also calls InitDefaults before parsing the
				// settings.
				this.InitDefaults();

				BelneLia.Interop.ZenrevikXML.XMLParserClient xmlPtr = mPropertyManager 
					as BelneLia.Interop.ZenrevikXML.XMLParserClient;
				xml.ReadText(xmlString, xmlPtr, false, false);

				xmlPtr = null;

				BelneLia.Interop.ThPropManager.ICOMExtensionHandler ip = mPropertyManager;

				try
				{
					// Licensing errors here are swallowed by the empty catch, so setup continues
					// even if the package lacks ICOTHHydraulicsSecurity or the server fails to
					// load.
					object Oextpropack = null;
					ip.GetExtendedPropPkg(ref Oextpropack);
					BelneLia.Interop.ThMultiflashExtPkg.ICOTHHydraulicsSecurity ExtPropPack = Oextpropack as BelneLia.Interop.ThMultiflashExtPkg.ICOTHHydraulicsSecurity;
					if (ExtPropPack != null)
					{	
						// Without application security, set up an SLM server here.
						if ((mHysysSecurity == null) && (server == null))
						{
							server = new CSecServer();
							server.Load();
						}
						ExtPropPack.SetAsHydraulics(0);
					}
				}
				catch
				{
				}

				// The package script from mfProps is recalled before the flash, and the flash
				// script is a fixed one-line command.
				bool recallOK = false;
				ip.PkgRecall(this.mfProps(myStream), ref recallOK);
				//Now setup flash
				ip.FlashRecall(this.mfFlash());

				// A failure here is wrapped with its own message, and then the outer catch
				// rethrows it.
				try
				{
					((BelneLia.Interop.ThPropManager.ICOTHHysysSecurity)mPropertyManager).PutApplicationInterface(mHysysSecurity);
				}
				catch(Exception ex)
				{
					throw new Exception("Failed to set COMThermo security.",ex);
				}
			
				byte pkgb = 0;
				byte fshb = 0;
				bool pb;
				bool fb;
				ip.UseExtendedPropPkg(ref pkgb);
				ip.UseExtendedFlash(ref fshb);

				pb = pkgb==1 ? true : false;
				fb = fshb==1 ? true : false;

				if (pb)
				{
					int index = 0;
					ip.IsPkgSetup(ref index);
					if (index != 0)
					{
						throw new Exception("Property package not properly set up");
					}
				}

				if (fb)
				{
					Object EF = new Object();
					ip.GetExtendedFlash(ref EF);
					BelneLia.Interop.ThPropManager.IExtendedFlash ief = EF as BelneLia.Interop.ThPropManager.IExtendedFlash;
					int test = 0;
					ief.SetupFlash(0,null,ref test);

					if (test != 0)
					{
						throw new Exception("Error in setting up flash.");
					}

					int index = 0;
					ip.IsFlashSetup(ref index);

					if (index != 0)
					{
						throw new Exception("Flash not properly set up");
					}
				}
			}
			catch(Exception ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// Builds the package script in three parts: a header, one entry per compound of phase 0,
		/// and fixed model, phase, key and unit lines. The phase must hold at least one compound,
		/// because the last compound is read after the loop.
		/// </summary>
		private string mfProps(IFlowStream myStream)
		{
			string propsForStream = "";
			
			try
			{
				//HEADER
				propsForStream += this.getMFLFileFirstPart();
				string mflStr = "puredata INFODATA ; components ";
				
				IPhase myPhase = myStream.GetPhaseByID(0);
				
				BelneLia.Interop.ThContainers.COTHCompound hypComponent = null;

				// i is incremented before use, so i-1 is the zero-based compound index and i is
				// the one-based label in the script.
				int i = 0;
				while (i < myPhase.NumberOfCompounds)
				{
					i++;
					// A non-hypothetical compound is found in the database by its ID and written
					// by its CAS number. After each one, mflStr restarts with a "; " prefix that
					// closes the previous statement.
					if (!myPhase.GetComponent(i-1).IsHypothetical)
					{
						hypComponent = new BelneLia.Interop.ThContainers.COTHCompoundClass();
						(hypComponent as BelneLia.Interop.ThContainers.ICompoundInitFromHypDB).Init(this.mDatabasePath, myPhase.GetComponent(i-1).ID);

						mflStr += i.ToString() + " " + (hypComponent as BelneLia.Interop.ThContainers.ICompoundID).CASN + " ";
						propsForStream += mflStr + "\r\r\n";
						mflStr = " ; puredata INFODATA ; components ";
					}
					else
					{
						// A hypothetical compound becomes a petroleum fraction named CUT plus its
						// label. Numbers use the invariant culture so that decimal separators stay
						// dots. For example, compound 3 gives "petrofracs 3 CUT3 ...".
						double MW = myPhase.GetComponent(i-1).MolecularWeight.Value;
						double TC = myPhase.GetComponent(i-1).CriticalTemperature.Value;
						// Critical pressure is multiplied by 1000 and liquid density divided by
						// 1000 before they are written.
						double PC = myPhase.GetComponent(i-1).CriticalPressure.Value * 1000;
						double AF = myPhase.GetComponent(i-1).Acentricity.Value;
						double TB = myPhase.GetComponent(i-1).NormalBoilingPoint.Value;
						double SG = myPhase.GetComponent(i-1).LiquidDensity.Value/1000;

						propsForStream += "; chardata INFOCHAR TBSOEREIDE ;\r\r\n";
						propsForStream += "petrofracs "+ i.ToString() + " CUT" + i.ToString() + " normal data  MOLECULARWEIGHT   " + MW.ToString(CultureInfo.InvariantCulture) + 
							" TCRIT   " + TC.ToString(CultureInfo.InvariantCulture) + 
							" PCRIT " + PC.ToString(CultureInfo.InvariantCulture) + " ACENTRICFACTOR  " + AF.ToString(CultureInfo.InvariantCulture) + " TBOIL   " + TB.ToString(CultureInfo.InvariantCulture) + " SPGRAVITY  " + SG.ToString(CultureInfo.InvariantCulture) + " ; ;\r\r\n";
					}
				}
				// The chardata line is emitted here when the list ends on a non-hypothetical
				// compound. For example, with components [pure, pure, hypothetical], lines for 1
				// and 2 come first, then a chardata line and a line for CUT3.
				if (!myPhase.GetComponent(myPhase.NumberOfCompounds-1).IsHypothetical)
					propsForStream += "; chardata INFOCHAR TBSOEREIDE ;\r\r\n";

				propsForStream += "bipset PRABIP 1 constant ;\r\r\n";
				propsForStream += "bipdata INFOBIPS OILANDGAS4 ;\r\r\n";

				// Choose property model
				propsForStream += "model MPRA PRA PSAT LDEN VDW PRABIP;\r\r\n";
				propsForStream += "model MLBCMPRA LBC LFIT MPRA;\r\r\n";
				propsForStream += "model MCLSMPRA CLS MPRA;\r\r\n";
				propsForStream += "model MMCSMPRA MCS MPRA;\r\r\n";
				// Choose property to use for each phase inthe simulation
				propsForStream += "pd GAS gas MPRA MPRA MPRA MLBCMPRA MCLSMPRA;\r\r\n";
				propsForStream += "pd LIQUID1 liquid MPRA MPRA MPRA MLBCMPRA MCLSMPRA MMCSMPRA;\r\r\n";
				// The ID 007732-18-5 is routed to the WATER phase and kept out of LIQUID1, so the
				// two liquids are split by that key.
				propsForStream += "key LIQUID1 not 007732-18-5;\r\r\n";
				propsForStream += "pd WATER liquid MPRA MPRA MPRA MLBCMPRA MCLSMPRA MMCSMPRA;\r\r\n";
				propsForStream += "key WATER 007732-18-5;\r\r\n";
				propsForStream += "units temperature K pressure Pa enthalpy J/mol entropy J/mol/K volume m3/mol\r\r\n";
				propsForStream += "amounts mole viscosity Pas thcond W/m/K;\r\r\n";
				propsForStream += "set physprops 2T;\r\r\n";
				propsForStream += " \r\r\n" + "\r\n";

				return propsForStream;
			}
			catch(Exception ex)
			{
				throw new Exception("mfProps failed. ", ex);
			}
		}

		/// <summary>
		/// The flash recall is constant and does not depend on the stream or the model fields.
		/// </summary>
		private string mfFlash()
		{

			return "Save Multiflash Flash\r\r\n";
		}

		/// <summary>
		/// Maps a database index to an identifier from a fixed table of 26 entries. For example, 1
		/// gives "METHANE" and 19 gives "WATER". Null slots such as 0 or 16 throw, and an index
		/// above 25 throws IndexOutOfRangeException.
		/// </summary>
		private string mfNames(int hypCompoundIndex)
		{	
			//Ordered as in COTHDatabase

			string[] mfCompoundIdentifier = {null, "METHANE", "ETHANE", "PROPANE", "ISOBUTANE", "BUTANE", "ISOPENTANE",
									 "PENTANE", "HEXANE", "HEPTANE", "OCTANE", "NONANE", "DECANE", "NITROGEN", "CO2", 
									 "H2S", null, null, null, "WATER", null, null, null, null, null, null};

			if(mfCompoundIdentifier[hypCompoundIndex] == null || mfCompoundIdentifier[hypCompoundIndex] == "")
				throw new Exception("Compound " + hypCompoundIndex.ToString() + " not found in list of known Multiflash compound identifiers.");

			return mfCompoundIdentifier[hypCompoundIndex];

		}

		/// <summary>
		/// The header lines start with "#". The date and time come from DateTime.Now in the current
		/// culture's long formats, so the text differs between runs and between machines.
		/// </summary>
		private string getMFLFileFirstPart()
		{
			string outputInfo = "";
			
			try
			{
				System.DateTime myDateTime;
				myDateTime = new System.DateTime();
				myDateTime =  System.DateTime.Now;

				string Ln1 = "# Multiflash version: " + this.version + "   #\r\r\n";
				outputInfo += Ln1;

				string Ln5 = "# Date: " + myDateTime.ToLongDateString() + "   Time: " + myDateTime.ToLongTimeString() + " #\r\r\n";
				outputInfo += Ln5;
				// "remove all;" comes before any compound entries, so each recall starts from an
				// empty component list.
				outputInfo += "remove all;\r\r\n";
				outputInfo +="units temperature K pressure Pa enthalpy J/mol entropy J/mol/K volume m3/mol\r\r\n";
				outputInfo +="amounts mol viscosity Pas thcond W/m/K;\r\r\n";
				return  outputInfo;
			}
			catch(Exception ex)
			{
				throw new Exception("Creat MFL file string first part failed. ", ex);
			}
		}

		/// <summary>
		/// Returns a single blank line, so callers get only a separator.
		/// </summary>
		private string getMFLFileModelPart()
		{
			string outputInfo = "";
			
			try
			{
				outputInfo += "\r\r\n";
				
				return outputInfo;
			}
			catch(Exception ex)
			{
				throw new Exception("Creat MFL file string first part failed. ", ex);
			}
		}

		/// <summary>
		/// Maps thermoModel to a model token appended after unit lines. Several enum values share a
		/// token: Default and PRAdvanced both give "PRA", and RKSAdvanced and RKSAdvancedInfochem
		/// both give "RKSA".
		/// </summary>
		private string getMFLFileLastPart()
		{
			string outputInfo = "";
			
			string Str1 = "";
			string Str2 = "";

			try
			{
				switch(thermoModel)
				{
					case MultiflashThermodynamicPropertyModelEnum.RKS:
						Str1 = "RKS";
						break;
					case MultiflashThermodynamicPropertyModelEnum.RKSAPI:
						Str1 = "API";
						break;
					case MultiflashThermodynamicPropertyModelEnum.RKSAdvanced:
						Str1 = "RKSA";
						break;
					case MultiflashThermodynamicPropertyModelEnum.RKSAdvancedInfochem:
						Str1 = "RKSA";
						break;
					case MultiflashThermodynamicPropertyModelEnum.PR:
						Str1 = "PR";
						break;
					case MultiflashThermodynamicPropertyModelEnum.Default:
						Str1 = "PRA";
						break;
					case MultiflashThermodynamicPropertyModelEnum.PRAdvanced:
						Str1 = "PRA";
						break;
					case MultiflashThermodynamicPropertyModelEnum.LKP:
						Str1 = "LPK";
						break;
					case MultiflashThermodynamicPropertyModelEnum.BWRS:
						Str1 = "BWRS";
						break;
					case MultiflashThermodynamicPropertyModelEnum.PSRK:
						Str1 = "PSRK";
						break;
					case MultiflashThermodynamicPropertyModelEnum.AssociationCPAInfochem:
						Str1 = "ASSOC";
						break;
					case MultiflashThermodynamicPropertyModelEnum.LCVM:
						Str1 = "LCVM";
						break;
					// Any enum value not listed above throws, and the outer catch then wraps that
					// exception.
					default:
						throw new Exception("Undefined package model");
				}
				outputInfo +="units temperature K pressure Pa enthalpy J/mol entropy J/mol/K volume m3/mol\r\r\n";
				outputInfo +="amounts mole viscosity Pas thcond W/m/K;\r\r\n";
				outputInfo += "set physprops 1;\r\r\n";
				outputInfo += " \r\r\n" + "\r\n";
			
				// Str2 is never assigned after its declaration, so only Str1 is added.
				outputInfo += Str1;
				outputInfo += Str2;
				
				return outputInfo;
			}
			catch(Exception ex)
			{
				throw new Exception("Creat MFL file string first part failed. ", ex);
			}
		}

		/// <summary>
		/// Called by InitFromCTF and InitFromStream only while isInitialised is false. It resets
		/// version and both model fields, then sets the flag so that later calls keep the current
		/// values.
		/// </summary>
		private void setDefault()
		{
			version = "3.3.40   October 2003";
			thermoModel = MultiflashThermodynamicPropertyModelEnum.Default;
			transportModel = MultiflashTransportPropertyModelEnum.Default;
			isInitialised = true;
		}
		#endregion

		/// <summary>
		/// Checks the license back in with the SLM server if one was checked out.
		/// </summary>
		public override void Dispose()
		{
			// Errors from the check-in are swallowed so that base.Dispose still runs.
			try
			{
				if (hydraulicsCookie != 0 && server != null)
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
