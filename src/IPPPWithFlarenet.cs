using System;
using System.Runtime.InteropServices;

namespace BelneLia.Hydraulics.PropertyUtilities
{
	/// <summary>
	/// Flarenet property package interface
	/// </summary>
	[Guid("ADCA5FA8-BBA8-47CE-A114-643EA8B7AF43")]
	public interface IPPPWithFlarenet
	{
		/// <summary>
		/// Initialise the package with the binary interaction parameters
		/// </summary>
		void Initialize(IFlowStream stream, double[,] kijPR, double[,] kijSRK);

		/// <summary>
		/// Flarenet property package
		/// </summary>
		FlarenetPropertyPkgType PropertyPackage {get; set;}

		/// <summary>
		/// Enthalpy method
		/// </summary>
		FlarenetEnthalpyMethodType EnthalpyMethod {get; set;}
	}
}
