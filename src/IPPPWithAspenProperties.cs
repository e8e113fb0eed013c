using System;
using System.Runtime.InteropServices;

namespace BelneLia.Hydraulics.PropertyUtilities
{
	/// <summary>
	/// Aspen Properties based property package interface
	/// </summary>
	[Guid("92BFE47B-EE33-4149-B537-E4F613555BE4")]
	public interface IPPPWithAspenProperties : IAHPhysicalPropertyPackageBase
	{
		/// <summary>
		/// Initialise the package from a file
		/// </summary>
		void InitFromFile(string fileName, IFlowStream stream);

		/// <summary>
		/// Link the package from HYSYS
		/// </summary>
		void LinkedFromHysys(IFlowStream stream);
	}
}
