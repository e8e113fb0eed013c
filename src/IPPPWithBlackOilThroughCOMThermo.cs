using System;
using System.Runtime.InteropServices;

namespace BelneLia.Hydraulics.PropertyUtilities
{
	/// <summary>
	/// Black oil package through COMThermo
	/// </summary>
	[Guid("13398A5F-47B4-462F-917B-DB1277116D7A")]
	public interface IPPPWithBlackOilThroughCOMThermo : IPPPWithCOMThermoBase
	{
	}
}
