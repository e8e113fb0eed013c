using System;
using System.Runtime.InteropServices;

namespace BelneLia.Hydraulics.PropertyUtilities
{
	/// <summary>
	/// Property package interpolating property tables
	/// </summary>
	[Guid("A7B7B91C-B24A-4D6B-8048-927D15D5B418")]
	public interface IPPPWithTableInterpolator : IPhysicalPropertyPackage
	{
		/// <summary>
		/// Initialise using a security object
		/// </summary>
		void Initialise(object HysysSecurity, InterpolatorOptions typeOfInterpolator,
			PropertyType typeOfxProperty, double[] xValue, double xGrid,
			PropertyType typeOfyProperty, double[] yValue, double yGrid, IFlowStream workStream);

		/// <summary>
		/// Initialise using a compound setup file
		/// </summary>
		void Initialise(string CTFFilePath, InterpolatorOptions typeOfInterpolator,
			PropertyType typeOfxProperty, double[] xValue, double xGrid,
			PropertyType typeOfyProperty, double[] yValue, double yGrid, IFlowStream workStream);

		/// <summary>
		/// Initialise using a property package
		/// </summary>
		void Initialise(PropertyPackage typeOfPPP, InterpolatorOptions typeOfInterpolator,
			PropertyType typeOfxProperty, double[] xValue, double xGrid,
			PropertyType typeOfyProperty, double[] yValue, double yGrid, IFlowStream workStream);

		/// <summary>
		/// Extend the table data
		/// </summary>
		[ComVisible(false)]
		void ExtendData(double xValue, double yValue);

		/// <summary>
		/// Extend the x data
		/// </summary>
		[ComVisible(false)]
		void ExtendXdata(double xValue);

		/// <summary>
		/// Extend the y data
		/// </summary>
		[ComVisible(false)]
		void ExtendYdata(double yValue);

		/// <summary>
		/// Generate the table
		/// </summary>
		void GenerateTable();

		/// <summary>
		/// Get the stream at the given values
		/// </summary>
		[ComVisible(false)]
		IFlowStream GetStream(double xValue, double yValue);

		/// <summary>
		/// Interpolate a property of a phase
		/// </summary>
		[ComVisible(false)]
		double InterpolateProperty(PropertyType typeOfProperty, PhaseType typeOfPhase, double xValue, double yValue);

		/// <summary>
		/// Interpolate a stream
		/// </summary>
		[ComVisible(false)]
		void InterpolateStream(IFlowStream workStream, double xValue, double yValue);

		/// <summary>
		/// Plot a property
		/// </summary>
		void PlotProperty(PropertyType typeOfyProperty, PhaseType typeOfPhase, ref double theValue,
			int xIndex, ref double xValue, int yIndex, ref double yValue);

		/// <summary>
		/// Read the ADM tables
		/// </summary>
		void ReadADMtable(string fNameHydrocarbon, string fNameWater);

		/// <summary>
		/// Modify single phase data
		/// </summary>
		void ModifySinglePhase();

		/// <summary>
		/// Reset the composition
		/// </summary>
		void ResetComposition(IFlowStream NewStreamBasis);

		/// <summary>
		/// Screen the data
		/// </summary>
		[ComVisible(false)]
		void ScreenData();

		/// <summary>
		/// Message log
		/// </summary>
		BelneLia.Components.Utilities.IMessageLog MessageLog {get; set;}

		/// <summary>
		/// X grid
		/// </summary>
		double XGrid {get; set;}

		/// <summary>
		/// Y grid
		/// </summary>
		double YGrid {get; set;}

		/// <summary>
		/// True when the table is ready
		/// </summary>
		bool IsReady {get;}

		/// <summary>
		/// Interpolator type
		/// </summary>
		InterpolatorOptions InterpolatorType {get; set;}

		/// <summary>
		/// Mode
		/// </summary>
		bool Mode {get; set;}

		/// <summary>
		/// Flash type
		/// </summary>
		FlashType FlashType {get;}

		/// <summary>
		/// Stream basis
		/// </summary>
		IFlowStream StreamBasis {get; set;}

		/// <summary>
		/// Property package type
		/// </summary>
		PropertyPackage PPPackageType {get; set;}

		/// <summary>
		/// X data
		/// </summary>
		double[] Xdata {get; set;}

		/// <summary>
		/// Y data
		/// </summary>
		double[] Ydata {get; set;}

		/// <summary>
		/// X data type
		/// </summary>
		PropertyType XdataType {get; set;}

		/// <summary>
		/// Y data type
		/// </summary>
		PropertyType YdataType {get; set;}

		/// <summary>
		/// X length
		/// </summary>
		int Xlength {get;}

		/// <summary>
		/// Y length
		/// </summary>
		int Ylength {get;}

		/// <summary>
		/// Path of the compound setup file
		/// </summary>
		string CTFPath {get; set;}

		/// <summary>
		/// Write the ADM table
		/// </summary>
		void WriteADMtable(int TableIdentifier);

		/// <summary>
		/// Set the license cookie
		/// </summary>
		int LicenseCookie {set;}

		/// <summary>
		/// Package base
		/// </summary>
		IPPPOptionalPackageBaseEnum PackageBase {get; set;}

		/// <summary>
		/// Initialise the package from the definition strings
		/// </summary>
		void InitFromStrings(IPPPOptionalPackageBaseEnum package, string sPropertyMgr,
			string sCompoundCollection, string sExtPackageDef, string sExtFlashdef, IFlowStream stream);

		/// <summary>
		/// Security object
		/// </summary>
		object HysysSecurity {get; set;}

		/// <summary>
		/// Switch for checking the enthalpy base
		/// </summary>
		BooleanSwitchEnum CheckEnthalpyBase {get; set;}

		/// <summary>
		/// Generate the table for the given phases
		/// </summary>
		void GenerateTable(CalculatedPhasesEnum CalcPhases);

		/// <summary>
		/// Reset the composition with phase settings
		/// </summary>
		void ResetComposition(IFlowStream newStreamBasis, CalculatedPhasesEnum cPEnum,
			CombinationMethodForLiquidPhases cMLPhases);

		/// <summary>
		/// Write the CSV table
		/// </summary>
		void WriteCSVtable(int TableIdentifier);

		/// <summary>
		/// Emulsion viscosity correlation
		/// </summary>
		IEmulsionViscosityCorrelation EmulsionViscosityCorrelation {get; set;}

		/// <summary>
		/// Internal property package
		/// </summary>
		IPhysicalPropertyPackage InternalPropPackage {get; set;}
	}
}
