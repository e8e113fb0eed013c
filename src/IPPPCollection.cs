/*
 * Keeps physical property packages paired with flow streams in two parallel ArrayLists, so
 * position i in one list belongs with position i in the other. add and DeleteWithIndex change both
 * lists at the same position to keep that pairing. The getters, FlashIPPP and BlendIPPP all
 * address a pair by its position. FlashIPPP looks up both halves of a pair and has the package
 * flash its own paired stream.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace BelneLia.Hydraulics.PropertyUtilities
{
	/// <summary>
	/// The class that encapsulates all required/desired functionality
	/// </summary>
    [GuidAttribute("B6AE6FDB-2325-4B0A-B32A-0A22A64E3E33"),
    ClassInterface(ClassInterfaceType.None)
    ]
    public class IPPPCollection :	I_IPPPCollection
	{
		/// <summary>
		/// Parallel to refStreams: every add and delete touches both lists at the same index, so
		/// the two lists always have the same count.
		/// </summary>
		private ArrayList lclCollection;
        private ArrayList refStreams;

        /// <summary>
        /// Default Constructor.  This MUST be present.
        /// </summary>
		public IPPPCollection()
		{
			lclCollection = new ArrayList();
            refStreams = new ArrayList();
		}

        /// <summary>
        /// Appends to the end of both lists, so the new pair's position is the previous Count.
        /// </summary>
        public void add(IPhysicalPropertyPackage mIPPP, IFlowStream mIFS)
		{
			lclCollection.Add(mIPPP);
			refStreams.Add(mIFS);
		}

        /// <summary>
        /// Only the upper bound is checked here; a negative index reaches ArrayList.RemoveAt, which
        /// throws ArgumentOutOfRangeException.
        /// </summary>
        public void DeleteWithIndex(int i)
		{
			if (i < lclCollection.Count)
			{
				lclCollection.RemoveAt(i);
				refStreams.RemoveAt(i);
			}
			else
				throw new Exception("Index larger than count");
        }

        /// <summary>
        /// A negative position passes the Count check and reaches the ArrayList indexer, which
        /// throws ArgumentOutOfRangeException.
        /// </summary>
        public IPhysicalPropertyPackage getIPPP(int pos)
		{
			if (pos < Count)
				return lclCollection[pos] as IPhysicalPropertyPackage;
			else
                throw new Exception("Index larger than count");
        }

        public IFlowStream getStream(int pos)
		{
			if (pos < Count)
				return refStreams[pos] as IFlowStream;
			else
                throw new Exception("Index larger than count");
        }

		public int Count => lclCollection.Count;

        /// <summary>
        /// outStream is the same stored stream object that the package flashed, so the flash result
        /// is also seen later through getStream.
        /// </summary>
        public void FlashIPPP(int index, out IFlowStream outStream, FlashType typeOfFlash, double data1, double data2)
		{
			if (index > lclCollection.Count)
				throw new Exception("Index is larger than count");

			if (index < 0)
				throw new Exception("Index is negative");

			try
			{
				IPhysicalPropertyPackage ippp = getIPPP(index);
				IFlowStream fs = getStream(index);
				ippp.FlashStream(fs, typeOfFlash, data1, data2);
				outStream = fs;
			}
			catch (Exception ex)
			{
				throw ex;
			}
        }

        /// <summary>
        /// Blending two IPPPs makes no sense.  This isn't model manager
        /// </summary>
        /// <param name="indexA"></param>
        /// <param name="indexB"></param>
        public int BlendIPPP(int indexA, int indexB)
        {
			// Checks both indices against the collection's range, then returns -1 without using
			// them.
			if (indexA > lclCollection.Count)
				throw new Exception("Index A is larger than count");

			if (indexA < 0)
				throw new Exception("Index A is negative");

			if (indexB > lclCollection.Count)
				throw new Exception("Index B is larger than count");

			if (indexB < 0)
				throw new Exception("Index B is negative");

            return -1;
        }
	}
}
