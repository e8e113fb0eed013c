// Stand-in for the COMThermo engine's containers: compounds (from its database or put by the
// caller), the compound collection, real arrays and matrices, the property registry, and the phase
// collection whose phases hold the state, composition and evaluated properties of a flash.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using BelneLia.Interop.ThPropManager;
using BelneLia.Interop.ThUtility;
using BelneLia.Interop.ZenrevikXML;

namespace BelneLia.Interop.ThUtility
{
	public class COTHRealArrayClass : IRealArrayDisp, ThContainers.IRealArrayDisp
	{
		double[] values = new double[0];

		public int Size
		{
			get { return values.Length; }
			set { Array.Resize(ref values, value); }
		}

		public double get_IthValue(int index) { return values[index]; }

		public void set_IthValue(int index, double value) { values[index] = value; }
	}

	public class COTHPropertyEnumerationRegistryClass : COTHPropertyEnumerationRegistry
	{
		readonly List<string> names = new List<string>();

		/// <summary>IDs start at 1; an unknown name gives -1.</summary>
		public int GetPropertyIDByName(string name)
		{
			int i = names.IndexOf(name);
			return i >= 0 ? i + 1 : -1;
		}

		public int AddPropertyByName(string name)
		{
			if (!names.Contains(name))
				names.Add(name);
			return names.IndexOf(name) + 1;
		}

		internal string NameOf(int id)
		{
			if (id < 1 || id > names.Count)
				throw new ArgumentException("Unknown property ID " + id);
			return names[id - 1];
		}
	}
}

namespace BelneLia.Interop.Hyprotech
{
	public class COTHRealMatrixClass : IRealMatrix
	{
		double[,] values = new double[0, 0];

		public int NumberOfColumns
		{
			get { return values.GetLength(1); }
			set { values = new double[values.GetLength(0), value]; }
		}

		public int NumberOfRows
		{
			get { return values.GetLength(0); }
			set { values = new double[value, values.GetLength(1)]; }
		}

		public void set_IJthValue(int row, int column, double value) { values[row, column] = value; }
	}
}

namespace BelneLia.Interop.ThContainers
{
	internal sealed class Equation
	{
		public tagEquationShapeEnum Shape;
		public double MinT, MaxT, MinValue, MaxValue;
		public double[] Coefficients;
	}

	internal static class Xml
	{
		public static string S(double v) { return v.ToString("R", CultureInfo.InvariantCulture); }

		public static double D(string s) { return double.Parse(s, CultureInfo.InvariantCulture); }

		public static double D(XmlElement e, string name) { return D(e.GetAttribute(name)); }

		public static XmlElement Load(string path)
		{
			XmlDocument doc = new XmlDocument { XmlResolver = null };
			using (FileStream f = File.OpenRead(path))
				doc.Load(f);
			return doc.DocumentElement;
		}
	}

	public class COTHCompoundClass : COTHCompound, IBasicCompound, ICompoundID, ICompoundIDPut, ICompoundFamilyPut, ICompoundPropPut, ICompoundInitFromHypDB
	{
		static readonly string[] PointNames = { "MW", "TC", "PC", "VC", "ACEN", "NBP", "SLDN", "COSTALDACEN", "COSTALDVCHAR", "IGHF25", "THETAA", "THETAB" };
		static readonly string[] EquationNames = { "VAPS", "IGH", "IGCP", "IGS" };
		internal readonly Dictionary<string, double> Points = new Dictionary<string, double>();
		internal readonly Dictionary<string, Equation> Equations = new Dictionary<string, Equation>();

		public string Name { get; internal set; } = "";
		public string CASN { get; internal set; } = "";
		public int ZenrevikID { get; set; } = -32767;
		public bool NonCondensable { get; set; }

		internal double Point(string name)
		{
			double v;
			return Points.TryGetValue(name, out v) ? v : ThermoModel.Empty;
		}

		public double get_MW(double temperature, double pressure, tagExtrapolationEnum extrapolation, out int error)
		{
			error = Points.ContainsKey("MW") ? 0 : 1;
			return Point("MW");
		}

		public double get_IGHF25(double temperature, double pressure, tagExtrapolationEnum extrapolation, out int error)
		{
			error = Points.ContainsKey("IGHF25") ? 0 : 1;
			return error == 0 ? Point("IGHF25") : 0.0;
		}

		public void FindProperty(string name, out byte fileID, out byte propertyID)
		{
			int i = Array.IndexOf(PointNames, name), j = Array.IndexOf(EquationNames, name);
			if (i < 0 && j < 0)
				throw new ArgumentException("Unknown compound property " + name);
			fileID = (byte)(i >= 0 ? 0 : 1);
			propertyID = (byte)(i >= 0 ? i : j);
		}

		void Check(string name, byte propertyID, byte file)
		{
			byte f, p;
			FindProperty(name, out f, out p);
			if (f != file || p != propertyID)
				throw new ArgumentException("Property ID " + propertyID + " is not " + name);
		}

		public void SetPointProperty(string name, byte propertyID, double value)
		{
			Check(name, propertyID, 0);
			Points[name] = value;
		}

		public void SetEquationProperty(string name, byte propertyID, tagEquationShapeEnum shape, double minTemperature,
			double maxTemperature, double minValue, double maxValue, IRealArrayDisp coefficients)
		{
			Check(name, propertyID, 1);
			double[] a = new double[coefficients.Size];
			for (int i = 0; i < a.Length; i++)
				a[i] = coefficients.get_IthValue(i);
			Equations[name] = new Equation { Shape = shape, MinT = minTemperature, MaxT = maxTemperature, MinValue = minValue, MaxValue = maxValue, Coefficients = a };
		}

		/// <summary>Loads the compound with this ID from the database's compounds.xml.</summary>
		public void Init(string databasePath, int id)
		{
			XmlElement db = Xml.Load(Path.Combine(databasePath, "compounds.xml"));
			foreach (XmlElement e in db.GetElementsByTagName("Compound"))
				if (e.GetAttribute("ID") == id.ToString(CultureInfo.InvariantCulture))
				{
					ReadXML(e);
					return;
				}
			throw new ArgumentException("Compound " + id + " is not in the database " + databasePath);
		}

		internal void ReadXML(XmlElement e)
		{
			Points.Clear();
			Equations.Clear();
			foreach (XmlAttribute a in e.Attributes)
				switch (a.Name)
				{
					case "ID": ZenrevikID = int.Parse(a.Value, CultureInfo.InvariantCulture); break;
					case "NAME": Name = a.Value; break;
					case "CASN": CASN = a.Value; break;
					case "NONCONDENSABLE": NonCondensable = a.Value == "1"; break;
					default: Points[a.Name] = Xml.D(a.Value); break;
				}
			foreach (XmlElement q in e.GetElementsByTagName("Equation"))
				Equations[q.GetAttribute("NAME")] = new Equation
				{
					Shape = (tagEquationShapeEnum)Enum.Parse(typeof(tagEquationShapeEnum), q.GetAttribute("SHAPE")),
					MinT = Xml.D(q, "TMIN"), MaxT = Xml.D(q, "TMAX"), MinValue = Xml.D(q, "VMIN"), MaxValue = Xml.D(q, "VMAX"),
					Coefficients = q.GetAttribute("COEFFICIENTS").Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(Xml.D).ToArray()
				};
		}

		internal void WriteXML(XmlWriter w)
		{
			w.WriteStartElement("Compound");
			w.WriteAttributeString("ID", ZenrevikID.ToString(CultureInfo.InvariantCulture));
			w.WriteAttributeString("NAME", Name);
			w.WriteAttributeString("CASN", CASN);
			w.WriteAttributeString("NONCONDENSABLE", NonCondensable ? "1" : "0");
			foreach (KeyValuePair<string, double> p in Points)
				w.WriteAttributeString(p.Key, Xml.S(p.Value));
			foreach (KeyValuePair<string, Equation> q in Equations)
			{
				w.WriteStartElement("Equation");
				w.WriteAttributeString("NAME", q.Key);
				w.WriteAttributeString("SHAPE", q.Value.Shape.ToString());
				w.WriteAttributeString("TMIN", Xml.S(q.Value.MinT));
				w.WriteAttributeString("TMAX", Xml.S(q.Value.MaxT));
				w.WriteAttributeString("VMIN", Xml.S(q.Value.MinValue));
				w.WriteAttributeString("VMAX", Xml.S(q.Value.MaxValue));
				w.WriteAttributeString("COEFFICIENTS", string.Join(" ", q.Value.Coefficients.Select(Xml.S)));
				w.WriteEndElement();
			}
			w.WriteEndElement();
		}
	}

	public class COTHCompoundCollectionClass : IXMLStore, XMLParserClient
	{
		internal readonly List<COTHCompoundClass> Compounds = new List<COTHCompoundClass>();

		public int NumberOfCompounds { get { return Compounds.Count; } }

		/// <summary>Interaction parameters the liquid activity coefficients take (pane 0).</summary>
		public COTHInteractionParametersClass InteractionParameters { get; set; }

		public object get_Compound(int index) { return Compounds[index]; }

		public void GetBasicCompound(int index, out COTHCompound compound) { compound = Compounds[index]; }

		public void AddCompound(COTHCompound compound) { Compounds.Add((COTHCompoundClass)compound); }

		public void Reset()
		{
			Compounds.Clear();
			InteractionParameters = null;
		}

		public string StoreAsXML()
		{
			StringWriter s = new StringWriter(CultureInfo.InvariantCulture);
			using (XmlWriter w = XmlWriter.Create(s, new XmlWriterSettings { Indent = true, OmitXmlDeclaration = true }))
			{
				w.WriteStartElement("CompoundCollection");
				foreach (COTHCompoundClass c in Compounds)
					c.WriteXML(w);
				if (InteractionParameters != null)
					InteractionParameters.WriteXML(w);
				w.WriteEndElement();
			}
			return s.ToString();
		}

		public void ReadXML(XmlElement root)
		{
			if (root.Name != "CompoundCollection")
				throw new FormatException("Not a compound collection: " + root.Name);
			Reset();
			foreach (XmlElement e in root.ChildNodes.OfType<XmlElement>())
				if (e.Name == "Compound")
				{
					COTHCompoundClass c = new COTHCompoundClass();
					c.ReadXML(e);
					Compounds.Add(c);
				}
				else if (e.Name == "InteractionParameters")
					InteractionParameters = COTHInteractionParametersClass.FromXML(e);
		}

		internal PureConstants[] Constants()
		{
			return Compounds.Select(c => new PureConstants(c)).ToArray();
		}

		/// <summary>The interaction matrix of pane 0, or null without parameters.</summary>
		internal double[,] Interactions()
		{
			COTHInteractionParametersClass ip = InteractionParameters;
			if (ip == null || ip.NumberOfPanes < 1)
				return null;
			if (ip.Dimension != Compounds.Count)
				throw new InvalidOperationException("Interaction parameters are for " + ip.Dimension + " compounds, the collection holds " + Compounds.Count);
			double[,] a = new double[ip.Dimension, ip.Dimension];
			for (int i = 0; i < ip.Dimension; i++)
				for (int j = 0; j < ip.Dimension; j++)
					a[i, j] = ip.get_value(0, i, j);
			return a;
		}
	}

	/// <summary>A phase of the collection: its state, composition, and properties by registry name.</summary>
	internal sealed class COTHPhase : IBasicPhase, IEnumeratedPropertyContainer, IDerivativeProp
	{
		sealed class Derivative
		{
			public string Property, WithRespectTo;
			public bool Need;
			public double Value = ThermoModel.Empty;
		}

		internal readonly COTHPhaseCollectionClass Collection;
		readonly Dictionary<string, object> values = new Dictionary<string, object>();
		readonly List<Derivative> derivatives = new List<Derivative>();
		double[] composition;

		internal COTHPhase(COTHPhaseCollectionClass collection, int compounds)
		{
			Collection = collection;
			composition = Enumerable.Repeat(ThermoModel.Empty, compounds).ToArray();
		}

		internal double Get(string name)
		{
			object v;
			return values.TryGetValue(name, out v) ? (double)v : ThermoModel.Empty;
		}

		internal void Set(string name, double value) { values[name] = value; }

		internal double[] Composition { get { return composition; } set { composition = (double[])value.Clone(); } }

		public double Pressure { get { return Get("Pressure"); } set { Set("Pressure", value); } }
		public double Temperature { get { return Get("Temperature"); } set { Set("Temperature", value); } }
		public double Enthalpy { get { return Get("Enthalpy"); } set { Set("Enthalpy", value); } }
		public double Entropy { get { return Get("Entropy"); } set { Set("Entropy", value); } }
		public double PhaseFraction { get { return Get("PhaseFraction"); } set { Set("PhaseFraction", value); } }
		public double PhaseMassFraction { get { return Get("PhaseMassFraction"); } internal set { Set("PhaseMassFraction", value); } }
		public double MolecularWeight { get { return Get("MolecularWeight"); } set { Set("MolecularWeight", value); } }
		public double MolarVolume { get { return Get("MolarVolume"); } }
		public double Cp { get { return Get("Cp"); } }
		public tagPhaseTypeEnum PhaseType { get; set; }
		public int NumberOfCompounds { get { return composition.Length; } }

		/// <summary>A copy of the mole fractions; assigning an array sets them.</summary>
		public object MolarComposition
		{
			get
			{
				COTHRealArrayClass a = new COTHRealArrayClass { Size = composition.Length };
				for (int i = 0; i < composition.Length; i++)
					a.set_IthValue(i, composition[i]);
				return a;
			}
			set
			{
				ThUtility.IRealArrayDisp a = (ThUtility.IRealArrayDisp)value;
				if (a.Size != composition.Length)
					throw new ArgumentException("Composition of " + a.Size + " for a phase of " + composition.Length + " compounds");
				for (int i = 0; i < composition.Length; i++)
					composition[i] = a.get_IthValue(i);
			}
		}

		/// <summary>Clears the state that the flags (status 1, type 2, fraction 4, pressure 8,
		/// temperature 16, entropy 32, enthalpy 64, composition 128) do not keep, and every evaluated
		/// property.</summary>
		public void ResetProperties(int keep)
		{
			Dictionary<string, int> state = new Dictionary<string, int> { { "PhaseFraction", 4 }, { "Pressure", 8 }, { "Temperature", 16 }, { "Entropy", 32 }, { "Enthalpy", 64 } };
			foreach (string name in values.Keys.ToList())
			{
				int flag;
				if (!state.TryGetValue(name, out flag) || (keep & flag) == 0)
					values.Remove(name);
			}
			if ((keep & 2) == 0)
				PhaseType = tagPhaseTypeEnum.PHASETYPEENUM_NONE;
			if ((keep & 128) == 0)
				for (int i = 0; i < composition.Length; i++)
					composition[i] = ThermoModel.Empty;
			foreach (Derivative d in derivatives)
				d.Value = ThermoModel.Empty;
		}

		public object GetPropertyValue(int propertyID)
		{
			object v;
			return values.TryGetValue(Collection.Registry.NameOf(propertyID), out v) ? v : ThermoModel.Empty;
		}

		public void PutPropertyValue(int propertyID, object value) { values[Collection.Registry.NameOf(propertyID)] = value; }

		public void ClearDerivativesProps() { derivatives.Clear(); }

		public void AddDerivativeProp(int propertyID, int withRespectTo, tagResultTypeEnum getType, tagResultTypeEnum calcType, ref int derivativeID)
		{
			derivatives.Add(new Derivative { Property = Collection.Registry.NameOf(propertyID), WithRespectTo = Collection.Registry.NameOf(withRespectTo) });
			derivativeID = derivatives.Count;
		}

		public void SetNeedDerivative(int derivativeID, int need) { derivatives[derivativeID - 1].Need = need != 0; }

		public void GetPointDerivative(int derivativeID, ref double value) { value = derivatives[derivativeID - 1].Value; }

		/// <summary>The derivatives of a property that are asked for, as (with respect to, setter).</summary>
		internal IEnumerable<KeyValuePair<string, Action<double>>> Needed(string property)
		{
			return derivatives.Where(d => d.Need && d.Property == property)
				.Select(d => new KeyValuePair<string, Action<double>>(d.WithRespectTo, v => d.Value = v)).ToList();
		}

		internal bool IsLiquid { get { return PhaseType == tagPhaseTypeEnum.PHASETYPEENUM_LIQUID || PhaseType == tagPhaseTypeEnum.Aqueous; } }
	}

	public class COTHPhaseCollectionClass : IPhaseCollection, IRegisterableObject
	{
		static readonly string[] PhaseProperties = { "Temperature", "Pressure", "Enthalpy", "Entropy", "PhaseFraction", "PhaseMassFraction",
			"MolecularWeight", "MolarVolume", "Cp", "Cv", "Viscosity", "ThermalConductivity", "SurfaceTension", "SonicVelocity", "dT", "dP" };

		internal COTHPropertyEnumerationRegistryClass Registry;
		internal COTHCompoundCollectionClass Compounds;
		internal COTHPhase Total;
		internal COTHPhase[] Equilibrium;

		/// <summary>Until Finalize binds compounds, the collection holds a total and three equilibrium phases without compounds.</summary>
		public COTHPhaseCollectionClass()
		{
			Total = new COTHPhase(this, 0);
			Equilibrium = new[] { new COTHPhase(this, 0), new COTHPhase(this, 0), new COTHPhase(this, 0) };
		}

		public void RegisterProperties(IPropertyEnumerationRegistry registry)
		{
			foreach (string name in PhaseProperties)
				registry.AddPropertyByName(name);
			Registry = (COTHPropertyEnumerationRegistryClass)registry;
		}

		/// <summary>Binds the collection to its compounds and makes the total phase and maxPhases equilibrium phases.</summary>
		public void Finalize(object compounds, int maxPhases, int genericPhaseType)
		{
			if (Registry == null)
				throw new InvalidOperationException("Phase properties are not registered");
			Compounds = (COTHCompoundCollectionClass)compounds;
			Total = new COTHPhase(this, Compounds.NumberOfCompounds);
			Equilibrium = new COTHPhase[maxPhases];
			for (int i = 0; i < maxPhases; i++)
				Equilibrium[i] = new COTHPhase(this, Compounds.NumberOfCompounds);
		}

		/// <summary>The total phase, or the index-th equilibrium phase of the type (null if none).</summary>
		public object LocatePhase(tagPhaseTypeEnum phaseType, int index)
		{
			if (phaseType == tagPhaseTypeEnum.PHASETYPEENUM_TOTALMOLAR)
				return Total;
			return Equilibrium.Where(p => p.PhaseType == phaseType).Skip(index).FirstOrDefault();
		}

		public object GetEquilibriumPhase(int index) { return Equilibrium[index]; }

		/// <summary>Resets the equilibrium phases of a type (NONE: all of them); the total phase keeps its specification.</summary>
		public void ResetCollection(tagPhaseTypeEnum phaseType)
		{
			foreach (COTHPhase p in Equilibrium)
				if (phaseType == tagPhaseTypeEnum.PHASETYPEENUM_NONE || p.PhaseType == phaseType)
					p.ResetProperties(0);
		}
	}
}
