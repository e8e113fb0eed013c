using System.Runtime.InteropServices;

namespace BelneLia.Hydraulics.PropertyUtilities
{
	/// <summary>
	/// Callback without arguments
	/// </summary>
	public delegate void CallBackType();

	/// <summary>
	/// Event handler for real values
	/// </summary>
	[ComVisible(false)]
	public delegate void EventForRealValueHandler();

	/// <summary>
	/// Callback used to blend two entries
	/// </summary>
	[ComVisible(false)]
	public delegate int IPPPBlendCallBack(int indexA, int indexB);

	/// <summary>
	/// Callback used to flash an entry
	/// </summary>
	[ComVisible(false)]
	public delegate void IPPPFlashCallBack(int index, out IFlowStream outStream, FlashType typeOfFlash,
		double data1, double data2);
}
