using System;
using System.Collections;

namespace BelneLia.Hydraulics.PropertyUtilities
{
	/// <summary>
	/// Collection of IRealValue.
	/// </summary>
	public class RealValueCollection : System.Collections.CollectionBase
	{
		/// <summary>
		/// Add a realValue to the collection.
		/// </summary>
		/// <param name="realValue">an object compatible with IframeRealValue</param>
		public void Add (IRealValue realValue)
		{
			List.Add (realValue);
		}

		/// <summary>
		///  Return the indexed object.
		/// </summary>
		/// <param name="index">a valid Collection index</param>
		/// <returns>object compatible with IframeRealValue or null</returns>
		public IRealValue Item (Int32 index)
		{
			if (0 <= index && index < Count)
			{
				return (IRealValue)List [index];
			}
			else
			{
				return null;
			}
		}
	}
}
