// Stand-in for the COMThermo engine's property manager, flash manager, interaction-parameter
// manager and extended package/flash (the Multiflash extension). The property manager holds the
// liquid (slot 0) and vapour (slot 1) phase models read from the model files, the flash settings
// read from a flash file, and evaluates phase properties with ThermoModel; the flash manager flashes
// a phase collection's total phase on its two specifications.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using BelneLia.Interop.ThContainers;
using BelneLia.Interop.ThFlash;
using BelneLia.Interop.ThMultiflashExtPkg;
using BelneLia.Interop.ThUtility;
using BelneLia.Interop.ZenrevikXML;

namespace BelneLia.Interop.ThPropManager
{
	public class COTHInteractionParametersClass
	{
		double[,,] values = new double[0, 0, 0];

		public string ModelName { get; set; } = "";

		public int NumberOfPanes
		{
			get { return values.GetLength(0); }
			set { values = new double[value, Dimension, Dimension]; }
		}

		public int Dimension
		{
			get { return values.GetLength(1); }
			set { values = new double[NumberOfPanes, value, value]; }
		}

		public void set_value(int pane, int row, int column, double value) { values[pane, row, column] = value; }

		internal double get_value(int pane, int row, int column) { return values[pane, row, column]; }

		internal void WriteXML(XmlWriter w)
		{
			w.WriteStartElement("InteractionParameters");
			w.WriteAttributeString("MODEL", ModelName);
			w.WriteAttributeString("DIMENSION", Dimension.ToString(CultureInfo.InvariantCulture));
			for (int p = 0; p < NumberOfPanes; p++)
			{
				List<string> v = new List<string>();
				for (int i = 0; i < Dimension; i++)
					for (int j = 0; j < Dimension; j++)
						v.Add(Xml.S(values[p, i, j]));
				w.WriteElementString("Pane", string.Join(" ", v));
			}
			w.WriteEndElement();
		}

		internal static COTHInteractionParametersClass FromXML(XmlElement e)
		{
			List<XmlElement> panes = e.GetElementsByTagName("Pane").OfType<XmlElement>().ToList();
			COTHInteractionParametersClass ip = new COTHInteractionParametersClass { ModelName = e.GetAttribute("MODEL"), NumberOfPanes = panes.Count };
			ip.Dimension = int.Parse(e.GetAttribute("DIMENSION"), CultureInfo.InvariantCulture);
			for (int p = 0; p < panes.Count; p++)
			{
				double[] v = panes[p].InnerText.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(Xml.D).ToArray();
				for (int k = 0; k < v.Length; k++)
					ip.values[p, k / ip.Dimension, k % ip.Dimension] = v[k];
			}
			return ip;
		}
	}

	/// <summary>A phase model: the methods (classes) its file lists; the first of a property is its default.</summary>
	internal sealed class PhaseModel
	{
		internal const string Rackett = "COTHRackettVolume Class", Costald = "COTHCostaldVolume Class", IdealGas = "COTHIdealGasVolume Class";
		static readonly string[] VolumeClasses = { IdealGas, Rackett, Costald };

		public readonly string Description;
		public readonly XmlElement Source;
		public readonly List<string> Classes;
		public string VolumeClass;

		public PhaseModel(XmlElement source)
		{
			if (source.Name != "PhaseModel")
				throw new FormatException("Not a phase model: " + source.Name);
			Source = source;
			Description = source.GetAttribute("NAME");
			Classes = source.GetElementsByTagName("Method").OfType<XmlElement>().Select(m => m.GetAttribute("CLASS")).ToList();
			VolumeClass = Classes.FirstOrDefault(VolumeClasses.Contains);
		}

		/// <summary>The extended package's own model: Rackett liquid, ideal gas vapour.</summary>
		public PhaseModel(int slot)
		{
			Description = "ExtendedPkg";
			Classes = new List<string> { slot == 0 ? Rackett : IdealGas };
			VolumeClass = Classes[0];
		}

		/// <summary>Creates the property objects: each class the model lists must be one the engine has.</summary>
		public void Create()
		{
			foreach (string c in Classes)
				if (!VolumeClasses.Contains(c))
					throw new NotSupportedException("Unknown property class " + c);
		}

		public VolumeMethod Volume
		{
			get
			{
				int i = Array.IndexOf(VolumeClasses, VolumeClass);
				if (i < 0)
					throw new InvalidOperationException("Model " + Description + " has no molar volume method");
				return (VolumeMethod)i;
			}
		}
	}

	internal sealed class FlashControl : IFlashControl
	{
		readonly COTHPropertyManagerClass manager;
		internal readonly Dictionary<string, string> Settings = new Dictionary<string, string>();
		/// <summary>Search variables by name: estimate, lower and upper bound, step, relative tolerance.</summary>
		internal readonly Dictionary<string, double[]> Variables = new Dictionary<string, double[]>();
		internal string Family = "";

		internal FlashControl(COTHPropertyManagerClass manager) { this.manager = manager; }

		internal double[] Variable(string name)
		{
			double[] v;
			if (!Variables.TryGetValue(name, out v))
				throw new InvalidOperationException("The flash settings hold no " + name + " search");
			return v;
		}

		public void GetVariable(int propertyID, ref double estimate, ref double lowBound, ref double upBound, ref double step, ref double tolerance)
		{
			double[] v = Variable(manager.Registry.NameOf(propertyID));
			estimate = v[0];
			lowBound = v[1];
			upBound = v[2];
			step = v[3];
			tolerance = v[4];
		}

		public void PutVariable(int propertyID, double estimate, double lowBound, double upBound, double step, double tolerance)
		{
			Variables[manager.Registry.NameOf(propertyID)] = new[] { estimate, lowBound, upBound, step, tolerance };
		}
	}

	public class COTHExtendedFlashClass : IExtendedFlash
	{
		internal string Definition = "", Database = "";
		internal bool SetUp;

		public string ExtFlashDB { set { Database = value; } }

		public void SetupFlash(int option, object data, ref int error)
		{
			error = Definition.Length > 0 ? 0 : 1;
			SetUp = error == 0;
		}

		public void FlashSave(ref string state) { state = Definition; }
	}

	public class COTHPropertyManagerClass : IXMLStore, XMLParserClient, ICOMExtensionHandler, IThermoProperty, IFlashProperties,
		IDerivativeHandler, ICOTHHysysSecurity, IThermoPropertyManager1
	{
		internal COTHPropertyEnumerationRegistryClass Registry;
		internal readonly PhaseModel[] Models = new PhaseModel[2];
		internal readonly FlashControl Control;
		internal object Application;
		COTHMultiflashExtPkgClass extPkg;
		COTHExtendedFlashClass extFlash;
		bool derivatives, notify;
		readonly Dictionary<COTHCompoundClass, PureConstants> constants = new Dictionary<COTHCompoundClass, PureConstants>();

		public COTHPropertyManagerClass() { Control = new FlashControl(this); }

		public void SetPropertyEnumerationRegistry(object registry) { Registry = (COTHPropertyEnumerationRegistryClass)registry; }

		public void UseNotifyChange(int on) { notify = on != 0; }

		/// <summary>With change notices on, the constants derived from the compounds are derived again.</summary>
		public void HasModified(NotifyChange change)
		{
			if (notify)
				constants.Clear();
		}

		internal PureConstants[] Constants(COTHCompoundCollectionClass compounds)
		{
			return compounds.Compounds.Select(c =>
			{
				PureConstants k;
				if (!constants.TryGetValue(c, out k))
					constants[c] = k = new PureConstants(c);
				return k;
			}).ToArray();
		}

		/// <summary>Reads a flash settings file, or a phase model file into the slot of its PHASE;
		/// a non-zero create resolves the model's methods now.</summary>
		public void SetPropModelCreatePropObjects(string file, byte create)
		{
			XmlElement root = Xml.Load(file);
			if (root.Name == "PropManagerSettings")
				ReadXML(root);
			else
			{
				PhaseModel m = new PhaseModel(root);
				Models[root.GetAttribute("PHASE") == "Vapour" ? 1 : 0] = m;
				if (create != 0)
					m.Create();
			}
		}

		public void SetPropertyModel(string file, byte slot) { Models[slot] = new PhaseModel(Xml.Load(file)); }

		public void ReadXML(XmlElement root)
		{
			if (root.Name != "PropManagerSettings")
				throw new FormatException("Not property manager settings: " + root.Name);
			foreach (XmlElement e in root.GetElementsByTagName("FlashFamily"))
				Control.Family = e.GetAttribute("NAME");
			foreach (XmlElement e in root.GetElementsByTagName("Setting"))
				Control.Settings[e.GetAttribute("NAME")] = e.GetAttribute("VALUE");
			foreach (XmlElement e in root.GetElementsByTagName("SecantSetting"))
				Control.Variables[e.GetAttribute("PROPERTY")] = new[] { "DEFAULT", "LOWBOUND", "UPBOUND", "STEP", "TOL" }.Select(a => Xml.D(e, a)).ToArray();
			List<XmlElement> models = root.GetElementsByTagName("PMModel").OfType<XmlElement>().ToList();
			for (int slot = 0; slot < models.Count && slot < 2; slot++)
			{
				XmlElement source = models[slot].GetElementsByTagName("PhaseModel").OfType<XmlElement>().FirstOrDefault();
				if (source != null)
				{
					Models[slot] = new PhaseModel((XmlElement)source.CloneNode(true));
					if (models[slot].HasAttribute("VOLUMECLASS"))
						Models[slot].VolumeClass = models[slot].GetAttribute("VOLUMECLASS");
				}
				else if (models[slot].GetAttribute("MODELDESCRIPTION") == "ExtendedPkg")
					Models[slot] = new PhaseModel(slot);
			}
			foreach (XmlElement e in root.GetElementsByTagName("ExtPkgClassName"))
			{
				if (e.GetAttribute("NAME") != COTHMultiflashExtPkgClass.ClassName)
					throw new NotSupportedException("Unknown extended package " + e.GetAttribute("NAME"));
				extPkg = extPkg ?? new COTHMultiflashExtPkgClass();
				XmlElement ext = (XmlElement)e.ParentNode;
				foreach (XmlElement s in ext.GetElementsByTagName("ExtPkgSetup"))
					extPkg.Setup = s.GetAttribute("NAME");
				if (ext.HasAttribute("HYDRAULICS"))
					extPkg.Hydraulics = int.Parse(ext.GetAttribute("HYDRAULICS"), CultureInfo.InvariantCulture);
			}
		}

		public string StoreAsXML()
		{
			StringWriter s = new StringWriter(CultureInfo.InvariantCulture);
			using (XmlWriter w = XmlWriter.Create(s, new XmlWriterSettings { Indent = true, OmitXmlDeclaration = true }))
			{
				w.WriteStartElement("PropManagerSettings");
				w.WriteAttributeString("VERSION", "2");
				w.WriteStartElement("FlashSettings");
				w.WriteStartElement("FlashFamily");
				w.WriteAttributeString("NAME", Control.Family);
				w.WriteEndElement();
				w.WriteEndElement();
				w.WriteStartElement("FlashControl");
				foreach (KeyValuePair<string, string> e in Control.Settings)
				{
					w.WriteStartElement("Setting");
					w.WriteAttributeString("NAME", e.Key);
					w.WriteAttributeString("VALUE", e.Value);
					w.WriteEndElement();
				}
				foreach (KeyValuePair<string, double[]> e in Control.Variables)
				{
					w.WriteStartElement("SecantSetting");
					w.WriteAttributeString("PROPERTY", e.Key);
					string[] names = { "DEFAULT", "LOWBOUND", "UPBOUND", "STEP", "TOL" };
					for (int i = 0; i < names.Length; i++)
						w.WriteAttributeString(names[i], Xml.S(e.Value[i]));
					w.WriteEndElement();
				}
				w.WriteEndElement();
				w.WriteStartElement("PMModelTypes");
				foreach (PhaseModel m in Models)
				{
					w.WriteStartElement("PMModel");
					w.WriteAttributeString("MODELDESCRIPTION", m == null ? "" : m.Description);
					if (m != null && m.Source != null)
					{
						w.WriteAttributeString("VOLUMECLASS", m.VolumeClass ?? "");
						m.Source.WriteTo(w);
					}
					w.WriteEndElement();
				}
				w.WriteEndElement();
				if (extPkg != null)
				{
					w.WriteStartElement("ExtPkg");
					w.WriteAttributeString("HYDRAULICS", extPkg.Hydraulics.ToString(CultureInfo.InvariantCulture));
					w.WriteStartElement("ExtPkgClassName");
					w.WriteAttributeString("NAME", COTHMultiflashExtPkgClass.ClassName);
					w.WriteEndElement();
					w.WriteStartElement("ExtPkgSetup");
					w.WriteAttributeString("NAME", extPkg.Setup);
					w.WriteEndElement();
					w.WriteEndElement();
				}
				w.WriteEndElement();
			}
			return s.ToString();
		}

		/// <summary>Enthalpy and entropy are based on the ideal gas at 298.15 K without heats of formation.</summary>
		public void GetPropCalcBase(string property, ref int calcBase)
		{
			if (property != "Enthalpy" && property != "Entropy")
				throw new ArgumentException("No calculation base for " + property);
			calcBase = 0;
		}

		public void PkgRecall(string state, ref bool recalled)
		{
			extPkg = extPkg ?? new COTHMultiflashExtPkgClass();
			extPkg.Script = state;
			recalled = true;
		}

		public void PkgSave(ref string state)
		{
			if (extPkg != null)
				extPkg.PkgSave(ref state);
		}

		public void FlashRecall(string state)
		{
			extFlash = extFlash ?? new COTHExtendedFlashClass();
			extFlash.Definition = state;
			extFlash.SetUp = false;
		}

		public void FlashSave(ref string state)
		{
			if (extFlash != null)
				extFlash.FlashSave(ref state);
		}

		public void UseExtendedPropPkg(ref byte use) { use = (byte)(extPkg != null ? 1 : 0); }

		public void UseExtendedFlash(ref byte use) { use = (byte)(extFlash != null ? 1 : 0); }

		public void IsPkgSetup(ref int notSetUp) { notSetUp = extPkg != null && extPkg.Script.Length > 0 ? 0 : 1; }

		public void IsFlashSetup(ref int notSetUp) { notSetUp = extFlash != null && extFlash.SetUp ? 0 : 1; }

		public void GetExtendedPropPkg(ref object package) { package = extPkg; }

		public void GetExtendedFlash(ref object flash) { flash = extFlash; }

		public object GetFlashControl() { return Control; }

		public void TurnOnDerivative(int on) { derivatives = on != 0; }

		public void PutApplicationInterface(object application) { Application = application; }

		/// <summary>Chooses the molar volume method of the liquid (OpenPkg) or vapour model among those its file lists.</summary>
		public void SetDefaultPropertyMethodCreateObject(int propertyID, short packageType, string className, object compounds, string databasePath, object ipManager)
		{
			string name = Registry.NameOf(propertyID);
			PhaseModel m = Models[packageType == (short)PackageType.OpenPkg ? 0 : 1];
			if (m == null)
				throw new InvalidOperationException("No model for the package type " + packageType);
			if (name != "MolarVolume")
				throw new NotSupportedException("The models have one method for " + name);
			if (!m.Classes.Contains(className))
				throw new ArgumentException(className + " is not a method of " + m.Description);
			m.VolumeClass = className;
		}

		internal PhaseState State(COTHPhase phase)
		{
			if (phase.PhaseType != tagPhaseTypeEnum.Vapour && !phase.IsLiquid)
				throw new InvalidOperationException("The phase has no phase type");
			if (phase.Temperature == ThermoModel.Empty || phase.Pressure == ThermoModel.Empty || phase.Composition.Contains(ThermoModel.Empty))
				throw new InvalidOperationException("The phase state is not set");
			PhaseModel m = Models[phase.IsLiquid ? 0 : 1];
			if (m == null)
				throw new InvalidOperationException("No " + (phase.IsLiquid ? "liquid" : "vapour") + " model");
			return new PhaseState { C = Constants(phase.Collection.Compounds), X = phase.Composition, T = phase.Temperature, P = phase.Pressure, Liquid = phase.IsLiquid, Volume = m.Volume };
		}

		static Func<PhaseState, double> Function(string name)
		{
			switch (name)
			{
				case "MolarVolume": return ThermoModel.MolarVolume;
				case "MolecularWeight": return ThermoModel.MolecularWeight;
				case "Enthalpy": return ThermoModel.Enthalpy;
				case "Entropy": return ThermoModel.Entropy;
				case "Cp": return ThermoModel.Cp;
				case "Cv": return ThermoModel.Cv;
				case "Viscosity": return ThermoModel.Viscosity;
				case "ThermalConductivity": return ThermoModel.ThermalConductivity;
				case "SurfaceTension": return ThermoModel.SurfaceTension;
				case "SonicVelocity": return ThermoModel.SonicVelocity;
				default: throw new NotSupportedException(name + " is not a phase property the models evaluate");
			}
		}

		/// <summary>Evaluates a property of an equilibrium phase, or of the total phase as the
		/// fraction-weighted sum over its phases (properties that do not add need a single phase),
		/// with the derivatives asked for when derivatives are on.</summary>
		public void EvaluatePhaseProperty(int propertyID, object phase)
		{
			COTHPhase p = (COTHPhase)phase;
			string name = Registry.NameOf(propertyID);
			Func<PhaseState, double> f = Function(name);
			if (p == p.Collection.Total)
			{
				List<COTHPhase> present = p.Collection.Equilibrium.Where(e => e.PhaseFraction > 0.0).ToList();
				bool adds = new[] { "MolarVolume", "MolecularWeight", "Enthalpy", "Entropy", "Cp", "Cv" }.Contains(name);
				if (present.Count == 0 || (present.Count > 1 && !adds))
					throw new InvalidOperationException(name + " of the total phase needs " + (present.Count == 0 ? "a flash" : "a single phase"));
				p.Set(name, present.Sum(e => e.PhaseFraction * f(State(e))));
				return;
			}
			PhaseState s = State(p);
			p.Set(name, f(s));
			if (!derivatives)
				return;
			foreach (KeyValuePair<string, Action<double>> d in p.Needed(name))
			{
				bool dt = d.Key == "dT";
				double h = 1e-4 * (dt ? s.T : s.P);
				d.Value((f(dt ? s.At(s.T + h, s.P) : s.At(s.T, s.P + h)) - f(dt ? s.At(s.T - h, s.P) : s.At(s.T, s.P - h))) / (2 * h));
			}
		}
	}
}

namespace BelneLia.Interop.ThMultiflashExtPkg
{
	/// <summary>The Multiflash extended package: it holds its setup and package script; the phases
	/// it serves are computed with the property manager's model.</summary>
	public class COTHMultiflashExtPkgClass : ICOTHHydraulicsSecurity, ThPropManager.IExtendedPropPackage
	{
		internal const string ClassName = "COTHMultiflashExtPkg Class";
		internal string Setup = "", Script = "";
		internal int Hydraulics = -1;

		public void SetAsHydraulics(int mode) { Hydraulics = mode; }

		public void PkgSave(ref string state) { state = Script; }
	}
}

namespace BelneLia.Interop.ThFlashManager
{
	public class COTHFlashManagerClass : IFlashManager
	{
		ThPropManager.COTHPropertyManagerClass manager;

		public void Initialize(object propertyManager) { manager = (ThPropManager.COTHPropertyManagerClass)propertyManager; }

		static double Mix(FlashResult r, PureConstants[] c, Func<PhaseState, double> f)
		{
			double v = 0.0;
			if (r.Beta > 0.0)
				v += r.Beta * f(new PhaseState { C = c, X = r.Y, T = r.T, P = r.P });
			if (r.Beta < 1.0)
				v += (1.0 - r.Beta) * f(new PhaseState { C = c, X = r.X, T = r.T, P = r.P, Liquid = true });
			return v;
		}

		/// <summary>Flashes the total phase on the two of pressure, temperature, enthalpy, entropy and
		/// vapour fraction it holds, and sets the equilibrium phases (vapour first).</summary>
		public void Flash(object phases)
		{
			COTHPhaseCollectionClass pc = (COTHPhaseCollectionClass)phases;
			COTHPhase total = pc.Total;
			double[] z = total.Composition;
			if (z.Contains(ThermoModel.Empty) || Math.Abs(z.Sum() - 1.0) > 1e-3)
				throw new InvalidOperationException("The total phase has no composition");
			z = z.Select(v => v / z.Sum()).ToArray();
			PureConstants[] c = manager.Constants(pc.Compounds);
			double[,] a = pc.Compounds.Interactions();
			double t = total.Temperature, p = total.Pressure, h = total.Enthalpy, s = total.Entropy, beta = total.PhaseFraction;
			bool hasT = t != ThermoModel.Empty, hasP = p != ThermoModel.Empty, hasH = h != ThermoModel.Empty, hasS = s != ThermoModel.Empty, hasB = beta != ThermoModel.Empty;
			Func<double, double, FlashResult> pt = (tt, pp) => FlashCore.PT(c, a, z, tt, pp);
			double[] tv = manager.Control.Variable("Temperature"), pv = manager.Control.Variable("Pressure");
			if (!hasT || !hasP)
			{
				if (hasP && hasH)
					t = FlashCore.Solve(x => Mix(pt(x, p), c, ThermoModel.Enthalpy) - h, tv, "temperature");
				else if (hasP && hasS)
					t = FlashCore.Solve(x => Mix(pt(x, p), c, ThermoModel.Entropy) - s, tv, "temperature");
				else if (hasP && hasB)
					t = FlashCore.Solve(x => FlashCore.FractionResidual(c, a, z, x, p, beta), tv, "temperature");
				else if (hasT && hasH)
					p = FlashCore.Solve(x => Mix(pt(t, x), c, ThermoModel.Enthalpy) - h, pv, "pressure");
				else if (hasT && hasS)
					p = FlashCore.Solve(x => Mix(pt(t, x), c, ThermoModel.Entropy) - s, pv, "pressure");
				else if (hasT && hasB)
					p = FlashCore.Solve(x => FlashCore.FractionResidual(c, a, z, t, x, beta), pv, "pressure");
				else
					throw new NotSupportedException("The total phase holds no pair of specifications this flash takes");
			}
			FlashResult r = pt(t, p);
			total.Temperature = t;
			total.Pressure = p;
			total.PhaseFraction = r.Beta;
			total.Enthalpy = Mix(r, c, ThermoModel.Enthalpy);
			total.Entropy = Mix(r, c, ThermoModel.Entropy);
			double mw = Mix(r, c, ThermoModel.MolecularWeight);
			total.MolecularWeight = mw;
			pc.ResetCollection(tagPhaseTypeEnum.PHASETYPEENUM_NONE);
			int k = 0;
			if (r.Beta > 0.0)
				Set(pc.Equilibrium[k++], tagPhaseTypeEnum.Vapour, r.Beta, r.Y, r, c, mw);
			if (r.Beta < 1.0)
				Set(pc.Equilibrium[k], tagPhaseTypeEnum.PHASETYPEENUM_LIQUID, 1.0 - r.Beta, r.X, r, c, mw);
		}

		static void Set(COTHPhase e, tagPhaseTypeEnum type, double fraction, double[] x, FlashResult r, PureConstants[] c, double mw)
		{
			e.PhaseType = type;
			e.PhaseFraction = fraction;
			e.Composition = x;
			e.Temperature = r.T;
			e.Pressure = r.P;
			e.MolecularWeight = ThermoModel.MolecularWeight(new PhaseState { C = c, X = x });
			e.PhaseMassFraction = fraction * e.MolecularWeight / mw;
		}
	}
}

namespace BelneLia.Interop.ThIPManager
{
	public class COTHIPManagerClass : IIPManager
	{
		ThPropManager.COTHPropertyManagerClass manager;

		public void SetPropertyManager(object propertyManager) { manager = (ThPropManager.COTHPropertyManagerClass)propertyManager; }

		/// <summary>Gives the compounds a zero parameter pane for the liquid model unless they hold
		/// parameters of their size (the database holds no pair data).</summary>
		public void CreateIPs(object compounds, string databasePath)
		{
			COTHCompoundCollectionClass cc = (COTHCompoundCollectionClass)compounds;
			if (cc.InteractionParameters == null || cc.InteractionParameters.Dimension != cc.NumberOfCompounds)
				cc.InteractionParameters = new ThPropManager.COTHInteractionParametersClass
				{
					ModelName = manager.Models[0] != null ? manager.Models[0].Description : "",
					NumberOfPanes = 1,
					Dimension = cc.NumberOfCompounds
				};
		}

		/// <summary>Checks that the compounds' parameters fit them before the models use them.</summary>
		public void LoadIPObjects(object compounds)
		{
			COTHCompoundCollectionClass cc = (COTHCompoundCollectionClass)compounds;
			if (cc.InteractionParameters == null)
				throw new InvalidOperationException("No interaction parameters were created");
			cc.Interactions();
		}
	}
}

namespace BelneLia.Interop.ZenrevikXML
{
	public class ZenrevikStreamingXMLParserClass : XMLParser
	{
		public void ReadText(string text, XMLParserClient client, bool validate, bool namespaces)
		{
			XmlDocument doc = new XmlDocument { XmlResolver = null };
			doc.LoadXml(text);
			client.ReadXML(doc.DocumentElement);
		}

		public void ReadFile(string path, XMLParserClient client, bool validate, bool namespaces) { client.ReadXML(Xml.Load(path)); }
	}
}

namespace BelneLia.Interop.ZenrevikEstimator
{
	/// <summary>Fills a compound's missing critical temperature and pressure (Riazi-Daubert),
	/// acentric factor (Edmister) and ideal-gas enthalpy (a linear mass heat capacity) from its
	/// molecular weight, normal boiling point and standard liquid density.</summary>
	public class ZenrevikEstimatorClass : IPurePropEstimator
	{
		public void EstUnknownProps(object compound, int option, object criteria, object tcEstimate, object acenEstimate, ref int error)
		{
			COTHCompoundClass c = (COTHCompoundClass)compound;
			double mw = c.Point("MW"), tb = c.Point("NBP"), sldn = c.Point("SLDN");
			if (mw == ThermoModel.Empty || tb == ThermoModel.Empty || sldn == ThermoModel.Empty)
			{
				error = 1;
				return;
			}
			double sg = sldn / 999.0, tbr = 1.8 * tb;
			if (!c.Points.ContainsKey("TC"))
				c.Points["TC"] = 24.2787 * Math.Pow(tbr, 0.58848) * Math.Pow(sg, 0.3596) / 1.8;
			if (!c.Points.ContainsKey("PC"))
				c.Points["PC"] = 3.12281e9 * Math.Pow(tbr, -2.3125) * Math.Pow(sg, 2.3201) * 6.894757;
			if (!c.Points.ContainsKey("ACEN"))
				c.Points["ACEN"] = 3.0 / 7.0 * Math.Log10(c.Points["PC"] / ThermoModel.P0) / (c.Points["TC"] / tb - 1.0) - 1.0;
			if (!c.Equations.ContainsKey("IGH"))
				c.Equations["IGH"] = new Equation { Shape = tagEquationShapeEnum.EQNSHAPEENUM_SMITHVAN, MinT = 2.0, MaxT = 5000.0,
					MinValue = ThermoModel.Empty, MaxValue = ThermoModel.Empty, Coefficients = new[] { 0.0, 0.6 * mw, 0.0018 * mw } };
			error = 0;
		}
	}
}
