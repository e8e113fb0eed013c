using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace BelneLia.Hydraulics.PropertyUtilities
{
	/// <summary>
	/// A collection of Real Values used to represent a list (Array list) of fractions which can then have callback functions
	/// associated with them
	/// </summary>
	[Guid("A594F6C7-ACB9-4ECC-9E52-66C77C4A2A2A")]
	public interface IFractionList: IList, ICloneable
	{

		/// <summary>
		/// Normalise - For the list of components in this object to sum to one
		/// </summary>
		void Normalise();

		/// <summary>
		/// Indexer, used to get/set an item in the collection
		/// </summary>
		IRealValueWithCallBack this[int idx] {get; set;}
	}
}
