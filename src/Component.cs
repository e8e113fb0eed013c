/*
 * Holds one component's identity (name, alias, ID, molecular weight) and the parameters property
 * packages read. These include critical constants, acentricities, Watson K and two ten-entry
 * coefficient lists, each stored as an IRealValue. Every constructor goes through Initialise,
 * which creates fresh value objects. The copy constructor and UpdateByValue then copy numbers from
 * another component into those objects. Property setters instead store the object they are given,
 * so the component then shares it with the caller.
 */
using System;
using System.Runtime.InteropServices;
using BelneLia.Components.Utilities;

namespace BelneLia.Hydraulics.PropertyUtilities
{

	/// <summary>
	/// Exposed to COM with no generated class interface, so clients work through IComponent.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
	[ProgId("Utility.Component")]
	[Guid("0C0F525A-BA5F-4CB8-8B48-51945F7C2A40")]
	public class Component:IComponent
	{
		private string m_Name;
		private string m_Alias;
		private int m_ID;
		private IRealValue m_MolecularWeight;
		private bool m_IsHypothetical;
		private IRealValue m_NormalBoilingPoint;
		private IRealValue m_LiquidDensity;
		private IRealValue m_CriticalPressure;
		private IRealValue m_CriticalTemperature;
		private IRealValue m_CriticalVolume;
		private IRealValue m_Acentricity;
		private IRealValue m_CostaldAcentricity;
		private IRealValue m_CostaldVolume;
		/// <summary>
		/// Both coefficient lists hold ten entries, indices 0 to 9, created in
		/// InitialiseHypotheticalParameters; nothing in this class adds or removes entries
		/// afterwards.
		/// </summary>
		private RealValueCollection m_VapourEnthalpyCoeff;
		private RealValueCollection m_VapourPressureCoeff;
		private IRealValue m_HeatOfFormation;
		private IRealValue m_ViscosityThetaA;
		private IRealValue m_ViscosityThetaB;
		private IRealValue m_WatsonK;
		/// <summary>
		/// Type code, 1 by default; CopyHydraComponent passes it unchanged into the native
		/// component record.
		/// </summary>
		private int m_CompType;

		/// <summary>
		/// ID is set from RealValue.FEMPTY cast to int, and molecular weight is left as
		/// RealValue.FEMPTY.
		/// </summary>
		public Component()
		{
			Initialise("", (int)RealValue.FEMPTY, RealValue.FEMPTY, "");
		}
		public Component(string aName, int anID, double aMolWt, string alias)
		{
			Initialise(aName, anID, aMolWt, alias);
		}
		public Component(string aName, int anID, double aMolWt)
		{
			Initialise(aName, anID, aMolWt, "");
		}
		public Component(string aName, int anID)
		{
			Initialise(aName, anID, RealValue.FEMPTY, "");
		}
		public Component(int anID)
		{
			Initialise("", anID, RealValue.FEMPTY, "");
		}

		/// <summary>
		/// Copies identity and every parameter into this component's own value objects rather than
		/// sharing existing's objects.
		/// </summary>
		public Component(Component existing)
		{
			Initialise(existing.m_Name, existing.m_ID, existing.m_MolecularWeight.Value, existing.Alias);
			copyHypotheticalParameters(existing);
		}

		/// <summary>
		/// Name and alias are stored as given, and every other parameter is reset to its default,
		/// so a call discards any earlier values.
		/// </summary>
		private void Initialise(string aName, int anID, double aMolWt, string alias)
		{
			try
			{
				m_Name=aName;
				m_ID=anID;
				m_MolecularWeight=new RealValue(aMolWt);
				m_Alias=alias;
				InitialiseHypotheticalParameters();
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// Sets the defaults: not hypothetical, type 1, each scalar parameter a new RealValue(),
		/// and each of the ten enthalpy and vapour-pressure coefficients 0.0.
		/// </summary>
		private void InitialiseHypotheticalParameters()
		{
			try
			{
				m_IsHypothetical=false;
				m_NormalBoilingPoint=new RealValue();
				m_LiquidDensity=new RealValue();
				m_CriticalPressure=new RealValue();
				m_CriticalTemperature=new RealValue();
				m_CriticalVolume=new RealValue();
				m_Acentricity=new RealValue();
				m_CostaldAcentricity=new RealValue();
				m_CostaldVolume=new RealValue();
				m_VapourEnthalpyCoeff=new RealValueCollection();
				m_VapourPressureCoeff=new RealValueCollection();
				for(int i=0; i<=9; i++)
				{
					m_VapourEnthalpyCoeff.Add(new RealValue(0.0));
					m_VapourPressureCoeff.Add(new RealValue(0.0));
				}
				m_HeatOfFormation=new RealValue();
				m_ViscosityThetaA=new RealValue();
				m_ViscosityThetaB=new RealValue();
				m_WatsonK=new RealValue();
				m_CompType=1;
			}
			catch (Exception ex)
			{
				throw new Exception("InitialiseHypotheticalParameters failed. ", ex);
			}
		}

		/// <summary>
		/// Copies numbers, not objects, so refComp must answer VapourEnthalpyCoeff and
		/// VapourPressureCoeff for indices 0 to 9. A failing getter stops the copy part-way, leaves
		/// the fields already copied changed, and is rethrown wrapped.
		/// </summary>
		private void copyHypotheticalParameters(IComponent refComp)
		{
			try
			{
				m_IsHypothetical=refComp.IsHypothetical;
				m_NormalBoilingPoint.Value=refComp.NormalBoilingPoint.Value;
				m_LiquidDensity.Value=refComp.LiquidDensity.Value;
				m_CriticalPressure.Value=refComp.CriticalPressure.Value;
				m_CriticalTemperature.Value=refComp.CriticalTemperature.Value;
				m_CriticalVolume.Value=refComp.CriticalVolume.Value;
				m_Acentricity.Value=refComp.Acentricity.Value;
				m_CostaldAcentricity.Value=refComp.CostaldAcentricity.Value;
				m_CostaldVolume.Value=refComp.CostaldVolume.Value;
					for(int i=0; i<=9; i++)
					{
						m_VapourEnthalpyCoeff.Item(i).Value = refComp.VapourEnthalpyCoeff(i).Value;
						m_VapourPressureCoeff.Item(i).Value = refComp.VapourPressureCoeff(i).Value;
					}
				m_HeatOfFormation.Value=refComp.HeatOfFormation.Value;
				m_ViscosityThetaA.Value=refComp.ViscosityThetaA.Value;
				m_ViscosityThetaB.Value=refComp.ViscosityThetaB.Value;
				m_WatsonK.Value=refComp.WatsonK.Value;
				m_CompType=refComp.ComponentType;
			}
			catch (Exception ex)
			{
				throw new Exception("copyHypotheticalParameters failed. ", ex);
			}
		}

		public string Name
		{
			get
			{
				try
				{
					return m_Name;
				}
				catch (Exception ex)
				{
					throw ex;
				}
			}
			set
			{
				try
				{
					m_Name=value;
				}
				catch (Exception ex)
				{
					throw ex;
				}
			}
		}

		public string Alias
		{
			get
			{
				try
				{
					return m_Alias;
				}
				catch (Exception ex)
				{
					throw ex;
				}
			}
			set
			{
				try
				{
					m_Alias=value;
				}
				catch (Exception ex)
				{
					throw ex;
				}
			}
		}

		public int ID
		{
			get
			{
				try
				{
					return m_ID;
				}
				catch (Exception ex)
				{
					throw ex;
				}
			}
			set
			{
				try
				{
					m_ID=value;
				}
				catch (Exception ex)
				{
					throw ex;
				}
			}
		}

		/// <summary>
		/// The setter stores the given object itself. The copy constructor and UpdateByValue both
		/// use this field's Value, so it must not be null when they run.
		/// </summary>
		public IRealValue MolecularWeight
		{
			get
			{
				try
				{
					return m_MolecularWeight;
				}
				catch (Exception ex)
				{
					throw ex;
				}
			}
			set
			{
				try
				{
					m_MolecularWeight=value;
				}
				catch (Exception ex)
				{
					throw ex;
				}
			}
		}

		/// <summary>
		/// Only copyHypotheticalParameters and this setter change it; the defaults leave it false.
		/// </summary>
		public bool IsHypothetical
		{
			get
			{
				try
				{
					return m_IsHypothetical;
				}
				catch (Exception ex)
				{
					throw ex;
				}
			}
			set
			{
				try
				{
					m_IsHypothetical=value;
				}
				catch (Exception ex)
				{
					throw ex;
				}
			}
		}

		public IRealValue NormalBoilingPoint
		{
			get
			{
				try
				{
					return m_NormalBoilingPoint;
				}
				catch (Exception ex)
				{
					throw ex;
				}
			}
			set
			{
				try
				{
					m_NormalBoilingPoint=value;
				}
				catch (Exception ex)
				{
					throw ex;
				}
			}
		}

		public IRealValue LiquidDensity
		{
			get
			{
				try
				{
					return m_LiquidDensity;
				}
				catch (Exception ex)
				{
					throw ex;
				}
			}
			set
			{
				try
				{
					m_LiquidDensity=value;
				}
				catch (Exception ex)
				{
					throw ex;
				}
			}
		}

		public IRealValue CriticalPressure
		{
			get
			{
				try
				{
					return m_CriticalPressure;
				}
				catch (Exception ex)
				{
					throw ex;
				}
			}
			set
			{
				try
				{
					m_CriticalPressure=value;
				}
				catch (Exception ex)
				{
					throw ex;
				}
			}
		}

		public IRealValue CriticalTemperature
		{
			get
			{
				try
				{
					return m_CriticalTemperature;
				}
				catch (Exception ex)
				{
					throw ex;
				}
			}
			set
			{
				try
				{
					m_CriticalTemperature=value;
				}
				catch (Exception ex)
				{
					throw ex;
				}
			}
		}

		public IRealValue CriticalVolume
		{
			get
			{
				try
				{
					return m_CriticalVolume;
				}
				catch (Exception ex)
				{
					throw ex;
				}
			}
			set
			{
				try
				{
					m_CriticalVolume=value;
				}
				catch (Exception ex)
				{
					throw ex;
				}
			}
		}

		public IRealValue Acentricity
		{
			get
			{
				try
				{
					return m_Acentricity;
				}
				catch (Exception ex)
				{
					throw ex;
				}
			}
			set
			{
				try
				{
					m_Acentricity=value;
				}
				catch (Exception ex)
				{
					throw ex;
				}
			}
		}

		public IRealValue CostaldAcentricity
		{
			get
			{
				try
				{
					return m_CostaldAcentricity;
				}
				catch (Exception ex)
				{
					throw ex;
				}
			}
			set
			{
				try
				{
					m_CostaldAcentricity=value;
				}
				catch (Exception ex)
				{
					throw ex;
				}
			}
		}

		public IRealValue CostaldVolume
		{
			get
			{
				try
				{
					return m_CostaldVolume;
				}
				catch (Exception ex)
				{
					throw ex;
				}
			}
			set
			{
				try
				{
					m_CostaldVolume=value;
				}
				catch (Exception ex)
				{
					throw ex;
				}
			}
		}

		/// <summary>
		/// index must lie in 0 to 9. The stored object itself is returned, so setting its Value
		/// changes this component.
		/// </summary>
		public IRealValue VapourEnthalpyCoeff(int index)
		{
			try
			{
				return m_VapourEnthalpyCoeff.Item(index);
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}
		
		/// <summary>
		/// Same index range and sharing as VapourEnthalpyCoeff.
		/// </summary>
		public IRealValue VapourPressureCoeff(int index)
		{
			try
			{
				return m_VapourPressureCoeff.Item(index);
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		public IRealValue HeatOfFormation
		{
			get
			{
				try
				{
					return m_HeatOfFormation;
				}
				catch (Exception ex)
				{
					throw ex;
				}
			}
			set
			{
				try
				{
					m_HeatOfFormation=value;
				}
				catch (Exception ex)
				{
					throw ex;
				}
			}
		}

		public IRealValue ViscosityThetaA
		{
			get
			{
				try
				{
					return m_ViscosityThetaA;
				}
				catch (Exception ex)
				{
					throw ex;
				}
			}
			set
			{
				try
				{
					m_ViscosityThetaA=value;
				}
				catch (Exception ex)
				{
					throw ex;
				}
			}
		}

		public IRealValue ViscosityThetaB
		{
			get
			{
				try
				{
					return m_ViscosityThetaB;
				}
				catch (Exception ex)
				{
					throw ex;
				}
			}
			set
			{
				try
				{
					m_ViscosityThetaB=value;
				}
				catch (Exception ex)
				{
					throw ex;
				}
			}
		}
		
		public IRealValue WatsonK
		{
			get
			{
				try
				{
					return m_WatsonK;
				}
				catch (Exception ex)
				{
					throw ex;
				}
			}
			set
			{
				try
				{
					m_WatsonK=value;
				}
				catch (Exception ex)
				{
					throw ex;
				}
			}
		}
		
		public int ComponentType
		{
			get
			{
				try
				{
					return m_CompType;
				}
				catch (Exception ex)
				{
					throw ex;
				}
			}
			set
			{
				try
				{
					m_CompType=value;
				}
				catch (Exception ex)
				{
					throw ex;
				}
			}
		}

		/// <summary>
		/// Overwrites identity and every parameter with refComp's values by writing into the
		/// existing value objects. Anyone holding this component's MolecularWeight or another of
		/// its IRealValue objects therefore sees the new numbers. A failure part-way leaves the
		/// fields copied so far changed.
		/// </summary>
		public void UpdateByValue(IComponent refComp)
		{
			try
			{
				m_ID=refComp.ID;
				m_Name=refComp.Name;
				m_MolecularWeight.Value=refComp.MolecularWeight.Value;
				m_Alias=refComp.Alias;
				copyHypotheticalParameters(refComp);
			}
			catch (Exception ex)
			{
				throw new Exception("UpdateByValue failed.", ex);
			}
		}
	}
}
