// Stand-in for the COMThermo engine's interop types (no COM here): the interfaces and enumerations
// of its containers, property manager, flash, interaction parameters, XML parser and estimator
// that PropertyUtilities' COMThermo packages call. The classes behind them are in the other files
// of this folder.
using System.Xml;

namespace BelneLia.Interop.ThUtility
{
	public interface IRealArrayDisp
	{
		int Size { get; set; }
		double get_IthValue(int index);
		void set_IthValue(int index, double value);
	}

	public interface IPropertyEnumerationRegistry
	{
		int GetPropertyIDByName(string name);
		int AddPropertyByName(string name);
	}

	public interface COTHPropertyEnumerationRegistry : IPropertyEnumerationRegistry
	{
	}
}

namespace BelneLia.Interop.ThContainers
{
	/// <summary>The package code names a phase type both ways; the aliases share one value.</summary>
	public enum tagPhaseTypeEnum
	{
		PHASETYPEENUM_NONE = 0,
		Vapour = 1,
		PHASETYPEENUM_LIQUID = 2,
		Organic = PHASETYPEENUM_LIQUID,
		Aqueous = 4,
		PHASETYPEENUM_TOTALMOLAR = 8,
		Overall = PHASETYPEENUM_TOTALMOLAR
	}

	public enum tagGenPhaseTypeEnum { GENPHASETYPEENUM_GENERIC = 0 }

	public enum tagExtrapolationEnum { EXTRAPOLATIONENUM_COMCALCPK = 0 }

	public enum tagEquationShapeEnum
	{
		EQNSHAPEENUM_EXTENDEDANTOINE,
		EQNSHAPEENUM_SMITHVAN,
		EQNSHAPEENUM_HYSYSIDEALCP,
		EQNSHAPEENUM_HYSYSIDEALS
	}

	public enum tagResultTypeEnum { RESULTTYPEENUM_VALUE = 0 }

	public interface IRealArrayDisp
	{
		int Size { get; set; }
		double get_IthValue(int index);
		void set_IthValue(int index, double value);
	}

	public interface IXMLStore
	{
		string StoreAsXML();
	}

	public interface COTHCompound
	{
	}

	public interface IBasicCompound
	{
		int ZenrevikID { get; }
		double get_MW(double temperature, double pressure, tagExtrapolationEnum extrapolation, out int error);
		double get_IGHF25(double temperature, double pressure, tagExtrapolationEnum extrapolation, out int error);
	}

	public interface ICompoundID
	{
		string Name { get; }
		string CASN { get; }
	}

	public interface ICompoundIDPut
	{
		int ZenrevikID { set; }
	}

	public interface ICompoundFamilyPut
	{
		bool NonCondensable { set; }
	}

	public interface ICompoundPropPut
	{
		void FindProperty(string name, out byte fileID, out byte propertyID);
		void SetPointProperty(string name, byte propertyID, double value);
		void SetEquationProperty(string name, byte propertyID, tagEquationShapeEnum shape, double minTemperature,
			double maxTemperature, double minValue, double maxValue, IRealArrayDisp coefficients);
	}

	public interface ICompoundInitFromHypDB
	{
		void Init(string databasePath, int id);
	}

	public interface IRegisterableObject
	{
		void RegisterProperties(BelneLia.Interop.ThUtility.IPropertyEnumerationRegistry registry);
	}

	public interface IPhaseCollection
	{
		object LocatePhase(tagPhaseTypeEnum phaseType, int index);
		object GetEquilibriumPhase(int index);
		void Finalize(object compounds, int maxPhases, int genericPhaseType);
		void ResetCollection(tagPhaseTypeEnum phaseType);
	}

	public interface IBasicPhase
	{
		double Pressure { get; set; }
		double Temperature { get; set; }
		double Enthalpy { get; set; }
		double Entropy { get; set; }
		double PhaseFraction { get; set; }
		double PhaseMassFraction { get; }
		double MolecularWeight { get; set; }
		double MolarVolume { get; }
		double Cp { get; }
		tagPhaseTypeEnum PhaseType { get; set; }
		int NumberOfCompounds { get; }
		object MolarComposition { get; set; }
		void ResetProperties(int keep);
	}

	public interface IEnumeratedPropertyContainer
	{
		object GetPropertyValue(int propertyID);
		void PutPropertyValue(int propertyID, object value);
	}

	public interface IDerivativeProp
	{
		void ClearDerivativesProps();
		void AddDerivativeProp(int propertyID, int withRespectTo, tagResultTypeEnum getType, tagResultTypeEnum calcType, ref int derivativeID);
		void SetNeedDerivative(int derivativeID, int need);
		void GetPointDerivative(int derivativeID, ref double value);
	}
}

namespace BelneLia.Interop.ThFlash
{
	public interface IFlashControl
	{
		void GetVariable(int propertyID, ref double estimate, ref double lowBound, ref double upBound, ref double step, ref double tolerance);
		void PutVariable(int propertyID, double estimate, double lowBound, double upBound, double step, double tolerance);
	}
}

namespace BelneLia.Interop.ThFlashManager
{
	public interface IFlashManager
	{
		void Initialize(object propertyManager);
		void Flash(object phases);
	}
}

namespace BelneLia.Interop.ThIPManager
{
	public interface IIPManager
	{
		void SetPropertyManager(object propertyManager);
		void CreateIPs(object compounds, string databasePath);
		void LoadIPObjects(object compounds);
	}
}

namespace BelneLia.Interop.ThPropManager
{
	public enum NotifyChange { NOTIFYCHANGE_PM = 1 }

	/// <summary>Which model a default property method goes to: the open (liquid) or the hydrocarbon (vapour) one.</summary>
	public enum PackageType { OpenPkg = 0, HydrocarbonPkg = 1 }

	public interface IXMLStore
	{
		string StoreAsXML();
	}

	public interface IThermoProperty
	{
		void EvaluatePhaseProperty(int propertyID, object phase);
	}

	public interface IFlashProperties
	{
		object GetFlashControl();
	}

	public interface IDerivativeHandler
	{
		void TurnOnDerivative(int on);
	}

	public interface ICOTHHysysSecurity
	{
		void PutApplicationInterface(object application);
	}

	public interface IThermoPropertyManager1
	{
		void SetDefaultPropertyMethodCreateObject(int propertyID, short packageType, string className, object compounds, string databasePath, object ipManager);
	}

	public interface ICOMExtensionHandler
	{
		void GetPropCalcBase(string property, ref int calcBase);
		void PkgRecall(string state, ref bool recalled);
		void PkgSave(ref string state);
		void FlashRecall(string state);
		void FlashSave(ref string state);
		void UseExtendedPropPkg(ref byte use);
		void UseExtendedFlash(ref byte use);
		void IsPkgSetup(ref int notSetUp);
		void IsFlashSetup(ref int notSetUp);
		void GetExtendedPropPkg(ref object package);
		void GetExtendedFlash(ref object flash);
	}

	public interface IExtendedPropPackage
	{
		void PkgSave(ref string state);
	}

	public interface IExtendedFlash
	{
		string ExtFlashDB { set; }
		void SetupFlash(int option, object data, ref int error);
		void FlashSave(ref string state);
	}
}

namespace BelneLia.Interop.ThMultiflashExtPkg
{
	public interface ICOTHHydraulicsSecurity
	{
		void SetAsHydraulics(int mode);
	}
}

namespace BelneLia.Interop.Hyprotech
{
	public interface IRealMatrix
	{
		int NumberOfColumns { get; set; }
		int NumberOfRows { get; set; }
		void set_IJthValue(int row, int column, double value);
	}
}

namespace BelneLia.Interop.ZenrevikXML
{
	/// <summary>An object that takes its state from a parsed XML document.</summary>
	public interface XMLParserClient
	{
		void ReadXML(XmlElement root);
	}

	public interface XMLParser
	{
		void ReadText(string text, XMLParserClient client, bool validate, bool namespaces);
		void ReadFile(string path, XMLParserClient client, bool validate, bool namespaces);
	}
}

namespace BelneLia.Interop.ZenrevikEstimator
{
	public interface IPurePropEstimator
	{
		void EstUnknownProps(object compound, int option, object criteria, object tcEstimate, object acenEstimate, ref int error);
	}
}
