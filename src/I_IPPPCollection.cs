using System.Runtime.InteropServices;

namespace BelneLia.Hydraulics.PropertyUtilities
{
	/// <summary>
	/// Collection of property packages, each with the stream it flashes
	/// </summary>
	[Guid("0F4C6A4E-3B8E-4C55-9C9F-6A2C1E5B7D21")]
	public interface I_IPPPCollection
	{
		void add(IPhysicalPropertyPackage mIPPP, IFlowStream mIFS);
		void DeleteWithIndex(int i);
		IPhysicalPropertyPackage getIPPP(int pos);
		IFlowStream getStream(int pos);
		int Count { get; }
		void FlashIPPP(int index, out IFlowStream outStream, FlashType typeOfFlash, double data1, double data2);
		int BlendIPPP(int indexA, int indexB);
	}
}
