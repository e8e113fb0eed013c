using System;
using System.Runtime.InteropServices;

namespace BelneLia.Hydraulics.PropertyUtilities
{
	/// <summary>
	/// Base interface of the COMThermo based property packages
	/// </summary>
	[Guid("D39CC104-A911-415B-8239-DB897CF56839")]
	public interface IPPPWithCOMThermoBase : IAHPhysicalPropertyPackageBase
	{
		/// <summary>
		/// Init the package from the hydraulic stream object.
		/// </summary>
		void InitFromStream(IFlowStream Stream);

		/// <summary>
		/// Initialise the property package from a compound setup file
		/// </summary>
		void InitFromCTF(string ctfPath, IFlowStream Stream);

		/// <summary>
		/// Set the property package using the enumerator
		/// </summary>
		void SetPropertyPackageByEnum(PropertyPackage PP);

		/// <summary>
		/// Set the property package by name
		/// </summary>
		/// <param name="PPName">FamilyName.PackageName</param>
		void SetPropertyPackageByName(string PPName);

		/// <summary>
		/// Validate the stream
		/// </summary>
		bool Validate(IFlowStream Stream);

		/// <summary>If compound set as used in the attached PPP matches the attached flowstream, this property is True
		/// </summary>
		bool ValidateFlowStreamByComposition {get; set;}

		/// <summary>
		/// Initialise
		/// </summary>
		void Initialise();

		/// <summary>
		/// Initialise the package from the COMThermo definition strings
		/// </summary>
		void InitFromStrings(string sPropertyMgr, string sCompoundCollection, string sExtPackageDef,
			string sExtFlashDef, IFlowStream stream);

		/// <summary>
		/// Get the COMThermo definition strings of the package
		/// </summary>
		void GetCOMThermoStrings(out string sPropertyMgr, out string sCompoundCollection,
			out string sExtPackageDef, out string sExtFlashDef);
	}
}
