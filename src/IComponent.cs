using System.Runtime.InteropServices;

namespace BelneLia.Hydraulics.PropertyUtilities
{
	/// <summary>
	/// Component interface, which provides access to the properties of the component.
	/// </summary>

	[Guid("86885A7D-2F97-4A2E-8773-E6D1567DD742")]

	public interface IComponent
	{
		/// <summary>
		/// ID
		/// </summary>
		int ID
		{
			// The ID is what GetComponentByID on a phase looks up, so it should be unique within a
			// phase.
			get;set;
		}

		/// <summary>
		/// Molecular Weight
		/// </summary>
		IRealValue MolecularWeight
		{
			// The property returns an IRealValue holder rather than a number, so read the number
			// through its Value.
			get;set;
		}

		/// <summary>
		/// Name
		/// </summary>
		string Name
		{
			get;set;
		}

		/// <summary>
		/// A hypothetical compound will have the value of true and
		/// a normal compound will have hte value of false
		/// </summary>
		bool IsHypothetical
		{
			get;set;
		}

		/// <summary>
		/// NBP
		/// </summary>
		IRealValue NormalBoilingPoint
		{
			get;set;
		}

		/// <summary>
		/// LiquidDensity
		/// </summary>
		IRealValue LiquidDensity
		{
			get;set;
		}

		/// <summary>
		/// Critical Pressure
		/// </summary>
		IRealValue CriticalPressure
		{
			get;set;
		}

		/// <summary>
		/// Critical Temperature
		/// </summary>
		IRealValue CriticalTemperature
		{
			get;set;
		}


		/// <summary>
		/// Critical Volume
		/// </summary>
		IRealValue CriticalVolume
		{
			get;set;
		}

		/// <summary>
		/// Acentric factor
		/// </summary>
		IRealValue Acentricity
		{
			get;set;
		}

		/// <summary>
		/// Costald acentric factor
		/// </summary>
		IRealValue CostaldAcentricity
		{
			get;set;
		}

		/// <summary>
		/// Costald critical volume
		/// </summary>
		IRealValue CostaldVolume
		{
			// This is separate from CriticalVolume, so both can hold different values for the same
			// component.
			get;set;
		}

		/// <summary>
		/// Vapour enthalpy coefficient
		/// </summary>
		IRealValue VapourEnthalpyCoeff(int index);

		/// <summary>
		/// Vapour pressure coefficient
		/// </summary>
		IRealValue VapourPressureCoeff(int index);

		/// <summary>
		/// Update the component object's data with the attach component object
		/// </summary>
		/// <param name="refComp">Input component allowing the class to be updated</param>
		void UpdateByValue(IComponent refComp);

		/// <summary>
		/// Alias Name
		/// </summary>
		string Alias
		{
			get;set;
		}

		/// <summary>
		/// Heat of Formation
		/// </summary>
		IRealValue HeatOfFormation
		{
			get;set;
		}

		/// <summary>
		/// Viscosity Theta A
		/// </summary>
		IRealValue ViscosityThetaA
		{
			get;set;
		}

		/// <summary>
		/// Viscosity Theta B
		/// </summary>
		IRealValue ViscosityThetaB
		{
			get;set;
		}

		/// <summary>
		/// Watson K
		/// </summary>
		IRealValue WatsonK
		{
			get;set;
		}

		/// <summary>
		/// Unique ComponentType
		/// </summary>
		int ComponentType
		{
			// This is a plain integer with no enumeration in this interface. Its meaning is set by
			// the implementing code.
			get;set;
		}
	}
}
