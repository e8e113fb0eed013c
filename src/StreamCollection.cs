using System;
using System.Collections;

namespace BelneLia.Hydraulics.PropertyUtilities
{
	/// <summary>
	/// Collection of IFlowStreams.
	/// </summary>
	public class StreamCollection : System.Collections.CollectionBase
	{
		/// <summary>
		/// Add a flowStream to the collection.
		/// </summary>
		/// <param name="flowStream">an object compatible with IFlowStream.</param>
		public void Add (IFlowStream flowStream)
		{
			List.Add (flowStream);
		}

		/// <summary>
		///  Return the indexed object.
		/// </summary>
		/// <param name="index">a valid Collection index</param>
		/// <returns>object compatible with IFlowStream or null</returns>
		public IFlowStream Item (Int32 index)
		{
			if (0 <= index && index < Count)
			{
				return (IFlowStream)List [index];
			}
			else
			{
				return null;
			}
		}
	}
}
