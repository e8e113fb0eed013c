using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace BelneLia.Hydraulics.PropertyUtilities
{
	/// <summary>
	/// <p>Interface that defines a phase.</p>
	/// </summary>
	[Guid("A31D9DDE-A959-4090-9316-F1936BA47965")]
	public interface IPhase: ICloneable
	{
		/// <summary>
		/// Component Fractions (Mass)
		/// </summary>
		IFractionList ComponentMassFractions	{set; get;}

		/// <summary>
		/// Component Fractions (Mole)
		/// </summary>
		IFractionList ComponentMoleFractions	{set; get;}

		/// <summary>
		/// Phase Conductivity
		/// </summary>
		IRealValue		Conductivity			 			{set; get;}

		/// <summary>
		/// Heat Capacity at Constant Pressure (Heat Capacity)
		/// </summary>
		IRealValue		Cp					 				{set; get;}

		/// <summary>
		/// Critical Pressure
		/// </summary>
		IRealValue		CriticalPressure	 	{set; get;}

		/// <summary>
		/// Heat Capacity at Constant Volume
		/// </summary>
		IRealValue		Cv					 				{set; get;}

		/// <summary>
		/// Phase Density
		/// </summary>
		IRealValue		Density					 		{set; get;}

		/// <summary>
		/// Phase Enthalpy
		/// </summary>
		IRealValue		Enthalpy				 			{set; get;}

		/// <summary>
		/// Phase Stagnation Enthalpy
		/// </summary>
		IRealValue		StagnationEnthalpy		{set; get;}

		/// <summary>
		/// Phase Entropy
		/// </summary>
		IRealValue		Entropy					 		{set; get;}

		/// <summary>
		/// Phase Internal energy
		/// </summary>
		IRealValue		InternalEnergy					 		{set; get;}

		/// <summary>
		/// Phase Mass Fraction
		/// </summary>
		IRealValue		MassFraction			 		{set; get;}

		/// <summary>
		/// Phase Molar Fraction
		/// </summary>
		IRealValue		MolarFraction			 		{get; set;}

		/// <summary>
		/// Molar Vapour Fraction
		/// </summary>
		IRealValue		MolarVapourFraction	 		{get; set;}

		/// <summary>
		/// Molecular Weight
		/// </summary>
		IRealValue		MolecularWeight			 		{set; get;}

		/// <summary>
		/// Number of Compounds
		/// </summary>
		int						NumberOfCompounds		 		{get;}

		/// <summary>
		/// Phase Type (Vapour or liquid)
		/// </summary>
		PhaseType			PhaseType							{set; get;}

		/// <summary>
		/// Phase Pressure
		/// </summary>
		IRealValue		Pressure				 			{set; get;}

		/// <summary>
		/// Phase Surface Tension
		/// </summary>
		IRealValue		SurfaceTension			 		{set; get;}

		/// <summary>
		/// Phase Temperature
		/// </summary>
		IRealValue		Temperature				 		{set; get;}

		/// <summary>
		/// Phase Viscosity
		/// </summary>
		IRealValue		Viscosity				 			{set; get;}

		/// <summary>
		/// Phase Sonic Velocity
		/// </summary>
		IRealValue		SonicVelocity				 	{set; get;}

		// ---- Derivatives

		/// <summary>
		/// Phase DerivativeOfDensityPressure
		/// </summary>
		IRealValue		DerivativeOfDensityToPressure				{get; set;}

		/// <summary>
		/// Phase DerivativeOfDensityTemperature
		/// </summary>
		IRealValue		DerivativeOfDensityToTemperature				 	  	{get; set;}

		/// <summary>
		/// Phase DerivativeOfInternalEnergyPressure
		/// </summary>
		IRealValue		DerivativeOfInternalEnergyToPressure					{get; set;}

		/// <summary>
		/// Phase DerivativeOfInternalEnergyTemperature
		/// </summary>
		IRealValue		DerivativeOfInternalEnergyToTemperature 					{get; set;}

		/// <summary>
		/// GetProperty
		/// Get a particular property (enumS from PropertyType)
		/// </summary>
		/// <param name="PropertyName">Property</param>
		double GetProperty(PropertyType PropertyName);

		/// <summary>
		/// AddComponent- Add a component to the array
		/// </summary>
		/// <param name="newComp"></param>
		int AddComponent(IComponent newComp);

		/// <summary>
		/// Add a new component from its values
		/// </summary>
		int AddNewComponent(int ID, string Name, double MoleWt);

		/// <summary>
		/// Copy the state parameters of another phase
		/// </summary>
		void CopyStateParameters(IPhase refPhase);

		/// <summary>
		/// Set the values of a component
		/// </summary>
		void SetComponentValues(int IComp, int ID, string Name, double MoleWt);

		/// <summary>
		/// Set a component
		/// </summary>
		void SetComponent(int IComp, IComponent Comp);

		/// <summary>
		/// Get the values of a component
		/// </summary>
		void GetComponentValues(int IComp, out int ID, out string Name, out double MoleWt);

		/// <summary>
		/// Get a component
		/// </summary>
		IComponent GetComponent(int IComp);

		/// <summary>
		/// GetCompByID - Get component by ID
		/// </summary>
		IComponent GetComponentByID(int anID);

		/// <summary>
		/// Remove all components
		/// </summary>
		void RemoveAllComponents();

		/// <summary>
		/// UpdatePhaseByValue: Update phase object
		/// </summary>
		void UpdatePhaseByValue(IPhase refPhase);

		/// <summary>
		/// AveragePhase: Method allows calling program
		/// to interpolate phase property values.
		/// </summary>
		/// <param name="phase1"></param>
		/// <param name="phase2"></param>
		/// <param name="localDistance"></param>
		/// <param name="totalDistance"></param>
		/// <param name="overrideExistingData"></param>
		void AvaragePhase(IPhase phase1, IPhase phase2,
						  double localDistance, double totalDistance,
						  bool overrideExistingData);

		/// <summary>
		/// Clear: erase all values
		/// </summary>
		void Erase();

		/// <summary>
		/// EraseState: erase all volatile and user inputs
		/// </summary>
		void EraseState();

		/// <summary>
		/// declares whether this phase contains a composition (false) or whether it is simply a blob, and the calling code should check the CombinationMethodForLiquidPhase flag of the ppp in order to calculate a compoisite liquid phase (true)
		/// </summary>
		bool				isMixture						{ get; }

		/// <summary>
		/// Phase Flowrate
		/// </summary>
		IRealValue		MassFlowrate							{set; get;}

		/// <summary>
		/// Volume Flowrate
		/// </summary>
		IRealValue		VolumeFlowrate						{set; get;}

		/// <summary>
		/// Volume Fraction
		/// </summary>
		IRealValue		VolumeFraction						{set; get;}

	} // IPhase
}
